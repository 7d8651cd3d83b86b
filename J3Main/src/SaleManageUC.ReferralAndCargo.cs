/*
 * Moves the sale screen's selected sale lines into other documents: it copies them into a new
 * purchase through SaleToBuyDialog, and it issues, reprints or cancels factory referrals and cargo
 * invoices. Each action reads the grid's selected rows and copies them into a private table, so it
 * can sort and group them without reordering the grid. Issuing writes a header row into
 * sale_factory_referral or sale_cargoinvoice and stamps its number onto the matching sale_d lines.
 * It then builds one report per group, merges all pages into the first report and previews them.
 * If the print result is not true, the new headers and stamps are removed again. When a selected
 * line already carries a number, the action reprints those documents instead, and the two delete
 * handlers clear the numbers and headers of the selected lines.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using DevExpress.XtraReports.UI;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.BaseClasses;
using DevEWrap = DevExpress.Xpf.Editors;

namespace J3Main
{
    /// <summary>
    /// SaleManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleManageUC : MdiChildCommon
    {
        /// <summary>
        /// Copies the selected sale lines into a new purchase through SaleToBuyDialog and returns
        /// true only when that dialog closes with a true result. The office comes from the first
        /// row of m_dtTableMain, not from the selected rows, and the deal date is the current time.
        /// Returns false without opening the dialog in three cases: the table is empty, the user
        /// declines, or a selected line already has a row in sale_buy_sd with the same midx and
        /// seq.
        /// </summary>
        private bool ExportToBuy()
        {
            //1. 초기값 체크
            if (m_dtTableMain.Rows.Count < 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04228);
                return false;
            }

            //2. 선택된 행이 하나도 없을 경우 모두 선택        
            bool bSelectAll = false;
            var handle = dataGrid1.GetRowHandleByListIndex(m_dtTableMain.Rows.Count - 1);
            // With nothing selected, the whole grid is selected so that the action covers every
            // row; bSelectAll records this so that a refusal can put the selection back to empty.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                dataGrid1.SelectAll();
                bSelectAll = true;
            }

            //3. 선택된 항목에 대한 처리 의사 확인
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04226, dataGrid1.SelectedItems.Count), Properties.Resources.Str00059, false) == MessageBoxResult.No)
            {
                // Undoes only a selection this method made itself; a selection the user made stays
                // as it was.
                if (bSelectAll) dataGrid1.UnselectAll();
                return false;
            }

            //4. 매입참조
            SaleToBuyDialog.BuyMaster master = new SaleToBuyDialog.BuyMaster();
            master.CreateMode = SaleToBuyDialog.CreateModes.NEW_MODE;
            master.OfficeCode = (int)m_dtTableMain.Rows[0]["ocode"];
            master.DealDate = DateTime.Now;
            // The array is sized to the selection count and filled in order; i starts at -1 and is
            // incremented before each use, so the first item lands at index 0.
            SaleToBuyDialog.BuyItem[] items = new SaleToBuyDialog.BuyItem[dataGrid1.SelectedItems.Count];
            int i = -1;
            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                // The check runs line by line while the array is filled, so one already-copied
                // line ends the whole export before the dialog opens and drops any items filled so
                // far; this keeps a line from being copied to a purchase twice.
                if(GVar.Db.GetRowCount("sale_buy_sd", string.Format("midx = {0} AND seq = {1}", rowView["midx"], rowView["seq"]), false ) > 0)
                {
                    MessageBox.Show(Properties.Resources.Str06705+"\n"+Properties.Resources.Str06708, Properties.Resources.Str01055);
                    return false;
                }
                i++;
                items[i] = new SaleToBuyDialog.BuyItem();
                // These are unboxing casts, so each column must hold exactly the cast type (int or
                // double) or an InvalidCastException is thrown. tax_type instead goes through
                // Convert.ToSByte, which accepts any convertible numeric type, before it becomes a
                // TaxType.
                items[i].ProductCode = (int)rowView["pcode"];
                items[i].ProductName = rowView["pname"].ToString();
                items[i].ProductNorm = rowView["pnorm"].ToString();
                items[i].Quantity = (double)rowView["qty"];
                items[i].BoxQty = (double)rowView["box_qty"];
                items[i].BowlQty = (double)rowView["bowl_qty"];
                items[i].PieceQty = (double)rowView["pce_qty"];
                items[i].TaxType = (TaxType)Convert.ToSByte(rowView["tax_type"]);
                items[i].Remarks = rowView["remarks"].ToString();
                items[i].ChargeCode = (int)rowView["charge_code"];
                items[i].scode = (int)rowView["scode"];
                items[i].midx = (int)rowView["midx"];
                items[i].seq = (int)rowView["seq"];
            }

            // The dialog is modal and owned by this control's owner window. Any result other than
            // true, including null when the window is simply closed, counts as a cancellation and
            // returns false.
            if (new SaleToBuyDialog(master, items, false) { Owner = this.Owner }.ShowDialog() != true) return false;
            // The reported count is the grid's selection count, which equals the number of items
            // passed to the dialog.
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04229, dataGrid1.SelectedItems.Count));
            return true;
        }

        /// <summary>
        /// Issues factory referral documents for the selected sale lines, or reprints existing
        /// ones. If any selected line already has a positive factoryreferralno, only those existing
        /// referrals are reprinted and lines without a number are left as they are. Otherwise every
        /// selected line gets a new referral, grouped by deal date, sale master and scode.
        /// </summary>
        private void btnFactoryReferral_Click(object sender, RoutedEventArgs e)
        {
            //1. 초기값 체크
            if (m_dtTableMain.Rows.Count < 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04230);
                return;
            }

            //2. 선택된 행이 하나도 없을 경우 모두 선택        
            bool bSelectAll = false;
            var handle = dataGrid1.GetRowHandleByListIndex(m_dtTableMain.Rows.Count - 1);
            if (dataGrid1.SelectedItems.Count == 0)
            {
                dataGrid1.SelectAll();
                bSelectAll = true;
            }

            // The selected rows are copied into a table with the main table's schema, so they can
            // be sorted without touching the grid's order.
            DataTable dt = m_dtTableMain.Clone();
            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                dt.Rows.Add(rowView.Row.ItemArray);
            }

            DataView dv = dt.DefaultView;
            dv.Sort = "factoryreferralno ASC";
            dt = dv.ToTable();

            string mergeFactoryreferralno = string.Empty;
            string tempfactoryreferralno = string.Empty;
            List<string> list_factoryreferralno = new List<string>();

            // After the sort on factoryreferralno, equal numbers sit next to each other, so
            // comparing with the previously kept value is enough to keep each number once; values
            // that convert to zero or less are skipped. For example, selected numbers 5, 0, 7, 5
            // sort to 0, 5, 5, 7 and yield the list 5, 7.
            foreach (DataRow dr in dt.Rows)
            {
                if (GMod.ConvertToInt(dr["factoryreferralno"]) > 0 && dr["factoryreferralno"].ToString() != tempfactoryreferralno)
                {
                    list_factoryreferralno.Add(dr["factoryreferralno"].ToString());
                    tempfactoryreferralno = dr["factoryreferralno"].ToString();
                }
            }

            if (list_factoryreferralno != null && list_factoryreferralno.Count > 0)
            {
                // Joins the distinct numbers with commas, so the list 5, 7 becomes the text "5,7".
                // That text is placed directly inside the SQL IN lists below.
                for (int i = 0; i < list_factoryreferralno.Count; i++)
                {
                    if (mergeFactoryreferralno != "") mergeFactoryreferralno += ",";
                    mergeFactoryreferralno += list_factoryreferralno[i];
                }
            }

            string msg = Properties.Resources.Str04232;
            string title = Properties.Resources.Str00061;
            // A non-empty number list switches both the confirmation text and the title to the
            // reprint wording.
            if(mergeFactoryreferralno != string.Empty)
            {
                msg = Properties.Resources.Str06706 + "\n\n"+ Properties.Resources.Str06709 + "\n\n" +Properties.Resources.Str06707;
                title = Properties.Resources.Str04231;
            }

            //3. 선택된 항목에 대한 처리 의사 확인            
            if (MsgBox.ShowYesNo(msg, title, false) == MessageBoxResult.No)
            {
                // Declining undoes only a selection this method made; nothing has been written to
                // the database yet.
                if (bSelectAll) dataGrid1.UnselectAll();
                return;
            }

            //4. 발급 담당자 정보 저장
            if (!SetOfficeInfo()) return;

            //7. 도장 정보 가져오기
            ReceiptOptionWindow window_option = new ReceiptOptionWindow(-1, false);
            Dictionary<string, object> parms = new Dictionary<string, object>();
            // SealKind 0 selects OfficeSeal as the seal image path, and any other value selects
            // Seal. Without seal printing only the size key is added, as an empty string, so the
            // size key always exists while the path key exists only when a seal is printed.
            if(window_option.IsPrintSeal)
            {
                if (window_option.SealKind == 0 )
                    parms.Add("출고의뢰서_도장파일경로", window_option.OfficeSeal);
                else
                    parms.Add("출고의뢰서_도장파일경로", window_option.Seal);
                parms.Add("출고의뢰서_도장사이즈", window_option.SealSize);
            }
            else
            {
                parms.Add("출고의뢰서_도장사이즈", "");
            }

            //8. 출고의뢰서 출력
            if(mergeFactoryreferralno != string.Empty)
            {
                // Reprint branch: reads every sale_d line carrying one of the listed numbers,
                // including lines that were not selected. Each line is joined with its referral
                // header, its product, the product_d row for the current office and its maker.
                string factoryStr = string.Empty;
                factoryStr = "SELECT a.*, b.dealdate, c.code2 AS pcode2, e.name AS maker_name, c.prod_wt, c.color_name, d.loadplace AS sname";
                factoryStr += ", d.cust_buy_code_d";
                factoryStr += " FROM sale_d AS a";
                factoryStr += " INNER JOIN sale_factory_referral AS b ON a.factoryreferralno = b.midx";
                factoryStr += " INNER JOIN product_m AS c ON a.pcode = c.code";
                factoryStr += " INNER JOIN product_d AS d ON a.pcode = d.pcode AND d.ocode = " + m_dtRowOffice["code"];
                factoryStr += " INNER JOIN product_maker AS e ON c.maker_code = e.code";
                factoryStr += " WHERE b.midx in (" + mergeFactoryreferralno + ")";
                factoryStr += " ORDER BY a.factoryreferralno";

                DataTable factoryDT = GVar.Db.GetDataTable(factoryStr);

                // One report is built per distinct referral number. dt_tmp is reused: each pass
                // fills it with that number's rows from factoryDT, renders the report with
                // CreateDocument, then clears it for the next number.
                XtraReport[] xr = new XtraReport[list_factoryreferralno.Count];
                DataTable dt_tmp = factoryDT.Clone();
                for (int i = 0; i < list_factoryreferralno.Count; i++)
                {
                    foreach(DataRow row in factoryDT.Rows)
                    {
                        if (list_factoryreferralno[i] == row["factoryreferralno"].ToString() && GMod.ConvertToInt(row["factoryreferralno"]) > 0)
                        {
                            dt_tmp.Rows.Add(row.ItemArray);
                        }
                    }

                    // In this branch the customer comes from the customer picker fbCustomer, not
                    // from the lines. The master row is the MST_TABLE_NAME row for the group's
                    // first midx, with the updater and creator names joined in from employees.
                    DataRow cust = GVar.Db.GetDataRow("SELECT * FROM customers WHERE code = " + fbCustomer.Code);
                    StringBuilder sbQuery = new StringBuilder();
                    sbQuery.Append("select s.*");
                    sbQuery.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
                    sbQuery.AppendFormat(" from {0} s", MST_TABLE_NAME);
                    sbQuery.Append(" inner join employees e1 on s.data_updater=e1.code");
                    sbQuery.Append(" inner join employees e2 on s.data_creator=e2.code");
                    sbQuery.AppendFormat(" where s.midx={0}", dt_tmp.Rows[0]["midx"]);

                    string strSql = "";
                    strSql = sbQuery.ToString();

                    DataRow master = GVar.Db.GetDataRow(strSql);
                    // The last argument is true in this reprint branch and false when a referral
                    // is newly issued.
                    xr[i] = new BaseClasses.Report.FactoryReferral(m_dtRowOffice, cust, master, dt_tmp, dt_tmp.Rows[0]["factoryreferralno"].ToString(), parms, true);
                    xr[i].CreateDocument();

                    // Pages of every later report are appended to the first report, so a single
                    // preview shows all referrals; ContinuousPageNumbering then numbers them as
                    // one document.
                    if (i > 0)
                        xr[0].Pages.AddRange(xr[i].Pages);
                    dt_tmp.Clear();
                }
                xr[0].PrintingSystem.ContinuousPageNumbering = true;
                {
                    // Opens a modal, maximized preview owned by the containing window, with the
                    // open, save, document map and send buttons hidden. In the reprint branch
                    // nothing is refreshed or rolled back after the preview closes.
                    var preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
                    preview.Owner = Window.GetWindow(this);
                    MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(xr[0], preview);
                    model.IsOpenButtonVisible = false;
                    model.IsSaveButtonVisible = false;
                    model.IsDocumentMapVisible = false;
                    model.IsSendVisible = false;
                    preview.Model = model;
                    preview.WindowState = WindowState.Maximized;
                    preview.ShowDialog();
                }
            }
            else
            {
                // New-issue branch: the selection is sorted by dealdate, midx, scode and seq, so
                // rows of one group are adjacent and keep their line order inside each report.
                string strMergeFactoryreferralno = string.Empty;
                DataTable dtGridViewMain = m_dtTableMain.Clone();
                foreach (DataRowView rowView in dataGrid1.SelectedItems)
                {
                    dtGridViewMain.Rows.Add(rowView.Row.ItemArray);
                }

                dv = dtGridViewMain.DefaultView;
                dv.Sort = "dealdate ASC, midx ASC, scode ASC, seq ASC";
                dtGridViewMain = dv.ToTable();


                string temp_midx_scode = string.Empty;

                List<string> list_midx_scode = new List<string>();
                // A group key is the text of dealdate, midx and scode joined together. A key is
                // recorded whenever it differs from the previous row's key, and after the sort
                // this lists each group once. For example, rows (d, 10, 3), (d, 10, 3), (d, 10, 4)
                // give two groups.
                foreach (DataRow dr in dtGridViewMain.Rows)
                {
                    if (dr["dealdate"].ToString() + dr["midx"].ToString() + dr["scode"].ToString() != temp_midx_scode)
                    {
                        list_midx_scode.Add(dr["dealdate"].ToString() + dr["midx"].ToString() + dr["scode"].ToString());
                        temp_midx_scode = dr["dealdate"].ToString() + dr["midx"].ToString() + dr["scode"].ToString();
                    }
                }

                XtraReport[] xr = new XtraReport[list_midx_scode.Count];
                DataTable dt2 = dtGridViewMain.Clone();
                for (int i = 0; i < list_midx_scode.Count; i++)
                {
                    //2-5. 해당 그룹에 속하는 행으로 DataTable을 만든다.
                    foreach (DataRow row in dtGridViewMain.Rows)
                    {
                        if (list_midx_scode[i] == row["dealdate"].ToString() + row["midx"].ToString() + row["scode"].ToString())
                        {
                            dt2.Rows.Add(row.ItemArray);
                        }
                    }

                    // Here the customer comes from the group's own ccode, unlike the reprint
                    // branch; the master row is loaded the same way as there.
                    DataRow cust = GVar.Db.GetDataRow("SELECT * FROM customers WHERE code = " + dt2.Rows[0]["ccode"]);
                    StringBuilder sbQuery = new StringBuilder();
                    sbQuery.Append("select s.*");
                    sbQuery.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
                    sbQuery.AppendFormat(" from {0} s", MST_TABLE_NAME);
                    sbQuery.Append(" inner join employees e1 on s.data_updater=e1.code");
                    sbQuery.Append(" inner join employees e2 on s.data_creator=e2.code");
                    sbQuery.AppendFormat(" where s.midx={0}", dt2.Rows[0]["midx"]);

                    string strSql = "";
                    strSql = sbQuery.ToString();

                    DataRow master = GVar.Db.GetDataRow(strSql);
                    // The new number is one more than the current largest midx in
                    // sale_factory_referral. It is read again for each group, so each later group
                    // gets the number after the header just inserted.
                    int factoryreferralno = GMod.ConvertToInt(GVar.Db.GetMaxData("sale_factory_referral", "midx", "", false)) + 1;
                    {
                        strSql = "";
                        // Creates the referral header with the master's office and customer,
                        // stamping the current time and the logged-in user as both creator and
                        // updater.
                        strSql = " INSERT sale_factory_referral (midx, ocode, ccode, dealdate, data_created, data_creator, data_updater)";
                        strSql += " VALUES (";
                        strSql += string.Format("{0}, {1}, {2}, NOW(), NOW(), {3}, {3})"
                            , factoryreferralno, master["ocode"], master["ccode"], GVar.LoginUser.UserCode);
                        GVar.Db.ExecuteNonQuery(strSql);
                    }

                    // Stamps the new number on each line of the group by midx and seq; the loop
                    // stops at a row with an empty midx or when the number is zero.
                    foreach (DataRow row in dt2.Rows)
                    {
                        if (row["midx"].ToString() == string.Empty) break;
                        if (factoryreferralno == 0) break;
                        strSql = "";
                        strSql += string.Format(" UPDATE sale_d SET factoryreferralno = {0} WHERE midx = {1} AND seq = {2}", factoryreferralno, row["midx"], row["seq"]);
                        GVar.Db.ExecuteNonQuery(strSql);
                    }

                    // Collects every number issued in this run, so that all of them can be removed
                    // together if printing does not complete.
                    if (strMergeFactoryreferralno != "") strMergeFactoryreferralno += ",";
                    strMergeFactoryreferralno += factoryreferralno.ToString();

                    xr[i] = new BaseClasses.Report.FactoryReferral(m_dtRowOffice, cust, master, dt2, factoryreferralno.ToString(), parms, false);
                    xr[i].CreateDocument();

                    if (i > 0) xr[0].Pages.AddRange(xr[i].Pages);
                    dt2.Clear();
                }


                xr[0].PrintingSystem.ContinuousPageNumbering = true;
                {
                    var preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
                    preview.Owner = Window.GetWindow(this);
                    MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(xr[0], preview);
                    model.IsOpenButtonVisible = false;
                    model.IsSaveButtonVisible = false;
                    model.IsDocumentMapVisible = false;
                    model.IsSendVisible = false;
                    preview.Model = model;
                    preview.WindowState = WindowState.Maximized;
                    preview.ShowDialog();
                    // Only a true print result keeps the new referrals, refreshes the sheet and
                    // notifies SaleSaveUC. Otherwise the stamps on sale_d are cleared first and
                    // the headers deleted afterwards, removing what this run inserted.
                    if (model.bPrintResult == true)
                    {
                        DoRefreshSheet(false, -1, false);
                        SaleSaveUC.SendDataChangedMsg(m_bizMode, 1);
                    }
                    else if(strMergeFactoryreferralno != "")
                    {
                        string strDelSql = string.Empty;

                        strDelSql = "";
                        strDelSql += "UPDATE sale_d SET factoryreferralno = null WHERE factoryreferralno in (" + strMergeFactoryreferralno + ")";
                        GVar.Db.ExecuteNonQuery(strDelSql);
                        strDelSql = "";
                        strDelSql += "DELETE FROM sale_factory_referral WHERE midx in (" + strMergeFactoryreferralno + ")";
                        GVar.Db.ExecuteNonQuery(strDelSql);
                    }

                }
            }
            // Reached after either branch; every early return above happens before the option
            // window is created.
            window_option.Close();
        }

        /// <summary>
        /// Issues cargo invoices for the selected sale lines, or reprints existing ones, with the
        /// same select, confirm and number-collection steps as the factory referral handler. The
        /// reprint branch returns right after the preview. New invoices are grouped by gcode rather
        /// than by deal date, master and scode, and their header takes the office code from
        /// m_dtRowOffice instead of a sale master.
        /// </summary>
        private void btncargoinvoice_Click(object sender, RoutedEventArgs e)
        {
            //1. 초기값 체크
            if (m_dtTableMain.Rows.Count < 1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04235);
                return;
            }

            //2. 선택된 행이 하나도 없을 경우 모두 선택        
            bool bSelectAll = false;
            var handle = dataGrid1.GetRowHandleByListIndex(m_dtTableMain.Rows.Count - 1);
            if (dataGrid1.SelectedItems.Count == 0)
            {
                dataGrid1.SelectAll();
                bSelectAll = true;
            }

            // Collects each distinct positive cargoinvoiceno among the selected rows, as the
            // referral handler does; any such number switches the whole action to reprinting those
            // invoices.
            string mergeCargoinvoiceno = string.Empty;
            string tempCargoinvoiceno = string.Empty;
            List<string> list_cargoinvoiceno = new List<string>();

            DataTable dt = m_dtTableMain.Clone();
            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                dt.Rows.Add(rowView.Row.ItemArray);
            }
            DataView dv = dt.DefaultView;
            dv.Sort = "cargoinvoiceno ASC";
            dt = dv.ToTable();

            foreach (DataRow dr in dt.Rows)
            {
                if(GMod.ConvertToInt(dr["cargoinvoiceno"]) > 0 && dr["cargoinvoiceno"].ToString() != tempCargoinvoiceno)
                {
                    list_cargoinvoiceno.Add(dr["cargoinvoiceno"].ToString());
                    tempCargoinvoiceno = dr["cargoinvoiceno"].ToString();
                }
            }

            if (list_cargoinvoiceno != null && list_cargoinvoiceno.Count > 0)
            {
                for (int i = 0; i < list_cargoinvoiceno.Count; i++)
                {
                    if (mergeCargoinvoiceno != "") mergeCargoinvoiceno += ",";
                    mergeCargoinvoiceno += list_cargoinvoiceno[i];
                }
            }

            string msg = Properties.Resources.Str04233;
            string title = Properties.Resources.Str04234;

            if (mergeCargoinvoiceno != string.Empty)
            {
                msg = Properties.Resources.Str06711 + "\n\n"+Properties.Resources.Str06710+ "\n\n" + Properties.Resources.Str06707;
                title = Properties.Resources.Str04243;
            }

            //3. 선택된 항목에 대한 처리 의사 확인            
            if (MsgBox.ShowYesNo(msg, title, false) == MessageBoxResult.No)
            {
                if (bSelectAll) dataGrid1.UnselectAll();
                return;
            }

            //4. 발급 담당자 정보 저장
            if (!SetOfficeInfo()) return;

            //7. 출력
            string userConfigKey = "SaleSaveUC_";
            {
                // The key becomes "SaleSaveUC_" followed by the enum name of BizMode.SALE. The
                // memo is read from that user config, with Str04248 as the default, and is passed
                // to every invoice report of this run.
                BizMode bm = BizMode.SALE;
                userConfigKey += bm.ToString();
            }
            string userMemo = GMod.GetUserConfig(userConfigKey, 1).GetValue("화물송장비고", Properties.Resources.Str04248);
            // In both branches, the customer for every invoice comes from the customer picker
            // fbCustomer.
            DataRow cust = GVar.Db.GetDataRow("SELECT * FROM customers WHERE code = " + fbCustomer.Code);

            if (mergeCargoinvoiceno != string.Empty)
            {
                //9. 재출력
                string cargoinvoiceStr = string.Empty;
                // Reads every sale_d line carrying one of the listed invoice numbers, not only the
                // selected ones, so a reprint always shows each invoice in full.
                cargoinvoiceStr = "SELECT a.*, b.dealdate, c.code2 AS pcode2, e.name AS maker_name, c.prod_wt, c.color_name, d.loadplace AS sname";
                cargoinvoiceStr += " FROM sale_d AS a";
                cargoinvoiceStr +=" INNER JOIN sale_cargoinvoice AS b ON a.cargoinvoiceno = b.midx";
                cargoinvoiceStr += " INNER JOIN product_m AS c ON a.pcode = c.code";
                cargoinvoiceStr += " INNER JOIN product_d AS d ON a.pcode = d.pcode AND d.ocode = " + m_dtRowOffice["code"];
                cargoinvoiceStr += " INNER JOIN product_maker AS e ON c.maker_code = e.code";
                cargoinvoiceStr += " WHERE b.midx in (" + mergeCargoinvoiceno + ")";
                cargoinvoiceStr += " ORDER BY a.cargoinvoiceno";

                DataTable cargoinvoiceDT = GVar.Db.GetDataTable(cargoinvoiceStr);

                // One report is built per invoice number from a reused dt_tmp, which is filled,
                // rendered and cleared on each pass; the pages are merged into the first report.
                XtraReport[] xr = new XtraReport[list_cargoinvoiceno.Count];
                DataTable dt_tmp = cargoinvoiceDT.Clone();
                for (int i = 0; i < list_cargoinvoiceno.Count; i++)
                {
                    foreach (DataRow row in cargoinvoiceDT.Rows)
                    {
                        if (list_cargoinvoiceno[i] == row["cargoinvoiceno"].ToString() && GMod.ConvertToInt(row["cargoinvoiceno"]) > 0)
                        {
                            dt_tmp.Rows.Add(row.ItemArray);
                        }
                    }

                    xr[i] = new BaseClasses.Report.cargoinvoice(m_dtRowOffice, cust, dt_tmp, userMemo, dt_tmp.Rows[0]["cargoinvoiceno"].ToString(), true);
                    xr[i].CreateDocument();

                    if (i > 0)
                        xr[0].Pages.AddRange(xr[i].Pages);
                    dt_tmp.Clear();
                }

                xr[0].PrintingSystem.ContinuousPageNumbering = true;
                {
                    var preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
                    preview.Owner = Window.GetWindow(this);
                    MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(xr[0], preview);
                    model.IsOpenButtonVisible = false;
                    model.IsSaveButtonVisible = false;
                    model.IsDocumentMapVisible = false;
                    model.IsSendVisible = false;
                    preview.Model = model;
                    preview.WindowState = WindowState.Maximized;
                    preview.ShowDialog();
                }
                // A reprint skips the refresh and the notification, since it wrote nothing.
                return;
            }

            string strMergeCargoinvoiceno = string.Empty;
            DataTable dtGridViewMain = m_dtTableMain.Clone();
            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                dtGridViewMain.Rows.Add(rowView.Row.ItemArray);
            }

            dv = dtGridViewMain.DefaultView;
            // Sorting by gcode first puts the lines of each future invoice together; midx and seq
            // keep the original line order within it.
            dv.Sort = "gcode ASC, midx ASC, seq ASC";
            dtGridViewMain = dv.ToTable();


            string temp_gcode = string.Empty;

            List<string> list_gcode = new List<string>();
            // Records each gcode once, relying on the sort to make equal codes adjacent; every
            // distinct gcode becomes one new invoice.
            foreach (DataRow dr in dtGridViewMain.Rows)
            {
                if (dr["gcode"].ToString() != temp_gcode)
                {
                    list_gcode.Add(dr["gcode"].ToString());
                    temp_gcode = dr["gcode"].ToString();
                }
            }

            XtraReport[] xr2 = new XtraReport[list_gcode.Count];
            DataTable dt2 = dtGridViewMain.Clone();
            for (int i = 0; i < list_gcode.Count; i++)
            {
                //2-5. 해당 그룹에 속하는 행으로 DataTable을 만든다.
                foreach (DataRow row in dtGridViewMain.Rows)
                {
                    if (list_gcode[i] == row["gcode"].ToString())
                    {
                        dt2.Rows.Add(row.ItemArray);
                    }
                }

                // One more than the largest midx in sale_cargoinvoice, read again for each group
                // after the previous group's insert.
                int cargoinvoiceno = GMod.ConvertToInt(GVar.Db.GetMaxData("sale_cargoinvoice", "midx", "", false)) + 1;
                string strSql = string.Empty;
                {
                    strSql = "";
                    // The header's customer is the ccode of the group's first line.
                    strSql = " INSERT sale_cargoinvoice (midx, ocode, ccode, dealdate, data_created, data_creator, data_updater)";
                    strSql += " VALUES (";
                    strSql += string.Format("{0}, {1}, {2}, NOW(), NOW(), {3}, {3})"
                        , cargoinvoiceno, m_dtRowOffice["code"], dt2.Rows[0]["ccode"], GVar.LoginUser.UserCode);
                    GVar.Db.ExecuteNonQuery(strSql);
                }

                // Stamps the invoice number on each line of the group; an empty midx or a zero
                // number ends the loop.
                foreach (DataRow row in dt2.Rows)
                {
                    if (row["midx"].ToString() == string.Empty) break;
                    if (cargoinvoiceno == 0) break;
                    strSql = "";
                    strSql += string.Format(" UPDATE sale_d SET cargoinvoiceno = {0} WHERE midx = {1} AND seq = {2}", cargoinvoiceno, row["midx"], row["seq"]);
                    GVar.Db.ExecuteNonQuery(strSql);
                }

                if (strMergeCargoinvoiceno != "") strMergeCargoinvoiceno += ",";
                strMergeCargoinvoiceno += cargoinvoiceno.ToString();

                // false marks a newly issued invoice; the reprint branch passes true.
                xr2[i] = new BaseClasses.Report.cargoinvoice(m_dtRowOffice, cust, dt2, userMemo, cargoinvoiceno.ToString(), false);
                xr2[i].CreateDocument();

                if (i > 0)
                    xr2[0].Pages.AddRange(xr2[i].Pages);
                dt2.Clear();
            }

            xr2[0].PrintingSystem.ContinuousPageNumbering = true;
            {
                var preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
                preview.Owner = Window.GetWindow(this);
                MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(xr2[0], preview);
                model.IsOpenButtonVisible = false;
                model.IsSaveButtonVisible = false;
                model.IsDocumentMapVisible = false;
                model.IsSendVisible = false;
                preview.Model = model;
                preview.WindowState = WindowState.Maximized;
                preview.ShowDialog();

                // Keeps the invoices only on a true print result. Otherwise the lines are
                // unstamped and then the headers issued in this run are deleted, in that order.
                if (model.bPrintResult == true)
                {
                    DoRefreshSheet(false, -1, false);
                    SaleSaveUC.SendDataChangedMsg(m_bizMode, 1);
                }
                else
                {
                    if (strMergeCargoinvoiceno != "")
                    {
                        string strDelSql = string.Empty;

                        strDelSql = "";
                        strDelSql += "UPDATE sale_d SET cargoinvoiceno = null WHERE cargoinvoiceno in (" + strMergeCargoinvoiceno + ")";
                        GVar.Db.ExecuteNonQuery(strDelSql);
                        strDelSql = "";
                        strDelSql += "DELETE FROM sale_cargoinvoice WHERE midx in (" + strMergeCargoinvoiceno + ")";
                        GVar.Db.ExecuteNonQuery(strDelSql);
                    }
                }
            }
        }

        /// <summary>
        /// Cancels the factory referrals of the selected lines. Unlike the issuing handlers, it
        /// does not fall back to selecting all rows when nothing is selected.
        /// </summary>
        private void btnFactoryReferral_del_Click(object sender, RoutedEventArgs e)
        {
            //1. 선택된 행이 하나도 없을 경우 안내
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04258);
                return;
            }

            //2. 선택된 항목에 대한 처리 의사 확인
            string msg = Properties.Resources.Str04245;
            string title = Properties.Resources.Str00061;
            if (MsgBox.ShowYesNo(msg, title, false) == MessageBoxResult.No)
            {
                return;
            }


            string strDelSql = string.Empty;
            string tempFactoryreferralno = string.Empty;
            string mergeFactoryreferralno = string.Empty;

            DataTable dt = m_dtTableMain.Clone();
            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                dt.Rows.Add(rowView.Row.ItemArray);
            }

            DataView dv = dt.DefaultView;
            dv.Sort = "factoryreferralno ASC";
            dt = dv.ToTable();          

            // Builds a comma list of the distinct positive factoryreferralno values in the
            // selection, using the same sort and previous-value check as the issue handler.
            foreach (DataRow row in dt.Rows)
            {
                if (GMod.ConvertToInt(row["factoryreferralno"]) > 0 && row["factoryreferralno"].ToString() != tempFactoryreferralno)
                {
                    tempFactoryreferralno = row["factoryreferralno"].ToString();
                    if (mergeFactoryreferralno != "") mergeFactoryreferralno += ",";
                    mergeFactoryreferralno += tempFactoryreferralno;
                }
            }

            // The update clears the number on every sale_d line that has it, including lines
            // outside the selection, so a referral is cancelled as a whole before its header row
            // is deleted.
            if(mergeFactoryreferralno != "")
            {
                strDelSql += "UPDATE sale_d SET factoryreferralno = null WHERE factoryreferralno in (" + mergeFactoryreferralno + ")";
                GVar.Db.ExecuteNonQuery(strDelSql);
                strDelSql = "";
                strDelSql += "DELETE FROM sale_factory_referral WHERE midx in (" + mergeFactoryreferralno + ")";
                GVar.Db.ExecuteNonQuery(strDelSql);
            }
            else
            {
                // No selected line has a referral, so the user is told and the sheet is not
                // refreshed.
                MsgBox.ShowInformation(Properties.Resources.Str04261);
                return;
            }

            // The refresh and notification follow only a completed cancellation.
            DoRefreshSheet(false, -1, false);
            SaleSaveUC.SendDataChangedMsg(m_bizMode, 1);
        }

        /// <summary>
        /// Cancels the cargo invoices of the selected lines with the same steps as the referral
        /// cancel handler, but against cargoinvoiceno and sale_cargoinvoice.
        /// </summary>
        private void btncargoinvoice_del_Click(object sender, RoutedEventArgs e)
        {
            //1. 선택된 행이 하나도 없을 경우 안내
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04259);
                return;
            }

            //2. 선택된 항목에 대한 처리 의사 확인
            string msg = Properties.Resources.Str04244;
            string title = Properties.Resources.Str00066;
            if (MsgBox.ShowYesNo(msg, title, false) == MessageBoxResult.No)
            {
                return;
            }

            string strDelSql = string.Empty;
            string tempCargoinvoiceno = string.Empty;
            string mergeCargoinvoiceno = string.Empty;

            DataTable dt = m_dtTableMain.Clone();
            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                dt.Rows.Add(rowView.Row.ItemArray);
            }

            DataView dv = dt.DefaultView;
            dv.Sort = "cargoinvoiceno ASC";
            dt = dv.ToTable();

            foreach (DataRow row in dt.Rows)
            {
                if (GMod.ConvertToInt(row["cargoinvoiceno"]) > 0 && row["cargoinvoiceno"].ToString() != tempCargoinvoiceno)
                {
                    tempCargoinvoiceno = row["cargoinvoiceno"].ToString();
                    if (mergeCargoinvoiceno != "") mergeCargoinvoiceno += ",";
                    mergeCargoinvoiceno += tempCargoinvoiceno;
                }
            }

            if (mergeCargoinvoiceno != "")
            {
                // Every sale_d line with one of these invoice numbers is unstamped, not only the
                // selected ones, and then the headers are removed.
                strDelSql += "UPDATE sale_d SET cargoinvoiceno = null WHERE cargoinvoiceno in (" + mergeCargoinvoiceno + ")";
                GVar.Db.ExecuteNonQuery(strDelSql);
                strDelSql = "";
                strDelSql += "DELETE FROM sale_cargoinvoice WHERE midx in (" + mergeCargoinvoiceno + ")";
                GVar.Db.ExecuteNonQuery(strDelSql);
            }
            else
            {
                // Nothing to cancel: informs the user and skips the refresh.
                MsgBox.ShowInformation(Properties.Resources.Str04260);
                return;
            }

            DoRefreshSheet(false, -1, false);
            SaleSaveUC.SendDataChangedMsg(m_bizMode, 1);
        }
    }
}
