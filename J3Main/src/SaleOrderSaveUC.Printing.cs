/*
 * Handles the print button of the sale order screen and turns the order on screen into a printed
 * document. After a permission check, SALE mode builds a master row and a filtered copy of the
 * detail rows, then shows them in a report preview whose page settings are saved and restored per
 * screen. Other modes either build a dedicated order report for a few named database users or
 * compose header text for a grid print and print dataGrid1 directly. The grid paths sort the grid
 * and then restore it. Every non-SALE path then falls through to a final step that writes print_yn
 * = True into the master table when the grid reports a completed print.
 */
using DevExpress.XtraPrinting;
using J3Main.BaseClasses;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Speech.Synthesis;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Resources;

namespace J3Main
{
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        /// <summary>
        /// The handler only reads the screen's controls, form fields and config stores; the only
        /// data it writes back is the printed flag at the end and the saved page settings in SALE
        /// mode. In the sorted grid print it also temporarily alters the grid's own table.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Holds the spelled-out amount line handed to the SALE report; the other paths never
            // read it.
            string vat;
            // Filled from m_dtTableMst.NewRow(), so it has the master table's columns. It is never
            // added to that table here; it only carries values to the report.
            DataRow _MstRow;
            // The permission check comes before anything else, so a user without print rights gets
            // only a message, and the printed flag at the end is never touched.
            if (GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE) == false)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;

            }
            // The SALE branch ends in its own return. Every other mode reaches the print_yn update
            // after the if/else.
            if (m_bizMode == BizMode.SALE)
            {

                // Counting the installed print queues lets the handler stop with a message when
                // there is nothing to print to, instead of failing later inside the report or
                // preview.
                PrintServer ps = new PrintServer();
                // 설치된 프린터들을 가져옵니다.
                int printInstalledCount = ps.GetPrintQueues().Count();
                if (printInstalledCount == 0)
                {
                    MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                    return;
                }

                // A customer must be chosen, because its text and code feed the comp_name column
                // and the customer lookup below.
                if (fbCustomer.Text == string.Empty)
                {
                    MjLib.MsgBox.ShowExclamation(Properties.Resources.Str04056);
                    return;
                }

                // Needs at least one detail row and a non-blank order number; the number is parsed
                // with int.Parse further down.
                if (m_dtTableDet.Rows.Count < 1 || txtMidx.Text.Trim().Equals(string.Empty))
                {
                    MjLib.MsgBox.ShowError(Properties.Resources.Str04054);
                    return;
                }

                // Runs before the report is built; a false result ends the handler without
                // printing and without touching any state.
                if (!SetOfficeInfo())
                    return;
                // Called before m_isPrintVat, m_PrintName, columnWidth, m_DataGridPrintWith and
                // m_Items are read below, so their values at that point are what the report uses.
                PrintSetting();

                // m_isPrintVat selects the VAT-inclusive total; otherwise the supply amount is
                // spelled out.
                if (m_isPrintVat == true)
                {
                    // The amount is parsed from the label text and truncated before being spelled
                    // out. For example, "12345.6" becomes 12345, which is passed to
                    // GetNumberToHangul, while the figure in brackets keeps the label text
                    // "12345.6" as it is.
                    var value = Math.Truncate(double.Parse(txtTotAmt.Content.ToString()));

                    // double.ToString of the truncated value has no fractional part, so the
                    // spelling routine receives plain digits such as "12345".
                    vat = StringUtil.GetNumberToHangul(value.ToString());
                    // The result reads "일금" + spelled amount + "원정  (\ " + figure + ")".
                    vat = "일금" + vat + "원정";
                    vat += "  (";
                    // The escaped literal is a single backslash character, placed between the
                    // opening bracket and the figure.
                    vat += "\\";
                    vat = vat + " " + txtTotAmt.Content.ToString() + ")";
                }
                else
                {

                    // Same shape as the VAT branch, but it reads txtTotSupl, the supply amount, in
                    // both the spelled part and the bracketed figure.
                    var value = Math.Truncate(double.Parse(txtTotSupl.Content.ToString()));

                    vat = StringUtil.GetNumberToHangul(value.ToString());
                    vat = "일금" + vat + "원정";
                    vat += "  (";
                    vat += "\\";
                    vat = vat + " " + txtTotSupl.Content.ToString() + ")";
                }
                _MstRow = m_dtTableMst.NewRow();
                // A DateTime cell is formatted as year-month-day; a DBNull cell has no format and
                // yields an empty string. The loaded master row is used here rather than the date
                // pickers.
                _MstRow["deliverydate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["deliverydate"]);
                _MstRow["orddate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["orddate"]);
                // Starts as the on-screen customer text and may be replaced by the database name
                // in the lookup below.
                _MstRow["comp_name"] = fbCustomer.Text;
                _MstRow["telno"] = txtTelNo1.Text;
                _MstRow["faxno"] = txtFaxNo.Text;
                // int.Parse throws on non-numeric text. Only an empty or blank value was ruled out
                // above.
                _MstRow["midx"] = int.Parse(txtMidx.Text.ToString());

                _MstRow["consignee_name"] = fbCustomer2.Text;
                _MstRow["tracking_number"] = txtTrackingNumber.Text;
                _MstRow["consignee_telno"] = txtConsigneeTelno.Text;
                _MstRow["consignee_hpno"] = txtConsigneeHpno.Text;
                _MstRow["consignee_zipcode"] = txtConsigneeZipcode.Text;
                _MstRow["consignee_addr_m"] = txtConsigneeAddrM.Text;
                _MstRow["consignee_addr_d"] = txtConsigneeAddrD.Text;
                _MstRow["transport_msg"] = txtTransportMsg.Text;
                // The charge person's name and mobile come from the loaded master row, not from
                // any control, so unsaved edits to them are not printed.
                _MstRow["charge_name"] = m_dtRowMst["charge_name"];
                _MstRow["charge_hp_no"] = m_dtRowMst["charge_hp_no"];

                // The name from customers replaces the on-screen customer text only when the code
                // parses as a number and a row comes back. Any failure is swallowed and the screen
                // text is kept.
                string compName = "";
                // Wraps the whole lookup, so a database error while reading the name leaves the
                // screen text in comp_name.
                try
                {
                    long custCode;
                    // Both tests are needed: a non-numeric code would otherwise be placed in the
                    // SQL text.
                    if (!string.IsNullOrEmpty(fbCustomer.Code) && long.TryParse(fbCustomer.Code, out custCode))
                    {
                        // m_IsPrintComplias chooses between the customer's alias and its
                        // registered name.
                        if (this.m_IsPrintComplias == false)
                        {
                            compName = "c.comp_name";
                        }
                        else
                        {
                            compName = "c.comp_alias";
                        }
                        // custCode is a long and compName is one of two fixed column names, so
                        // only those values reach the query text; for code 42 it reads "... WHERE
                        // c.code = 42".
                        string sqlQuery = string.Format("SELECT {0} AS name FROM customers AS c WHERE c.code = {1}", compName, custCode);
                        // A null row means no customer with that code exists, and comp_name keeps
                        // the screen text.
                        DataRow row = GVar.Db.GetDataRow(sqlQuery);
                        if (row != null)
                        {
                            _MstRow["comp_name"] = row["name"];
                        }
                    }
                }
                catch (Exception)
                {
                }
                
                // The empty DataTable is replaced at once by Copy, which duplicates both schema
                // and rows, so edits to _DetTable never reach m_dtTableDet or the grid.
                DataTable _DetTable = new DataTable();
                _DetTable = m_dtTableDet.Copy();
                // Counts rows already removed from the copy; it starts at zero for every print.
                int xxx = 0;
                // The loop stops one row short of the end, so the last detail row is neither
                // checked for cancellation nor has its prices cleared.
                for (int i = 0; i < m_dtTableDet.Rows.Count - 1; i++)
                {
                    // Marks whether this grid row was just removed, so the price blanking below
                    // skips it. After a removal i - xxx no longer points at this row but at the
                    // previous kept one, or at -1 when the first row was removed.
                    bool isCanceled = false;
                    // A row counts as cancelled only when its ord_status cell text equals "취소"
                    // exactly.
                    if (dataGrid1.GetCellValue(dataGrid1.GetRowHandleByListIndex(i), "ord_status").ToString() == "취소")
                    {

                        // Each removal shifts later rows of the copy up by one, so xxx counts
                        // removals and i - xxx maps the grid's list index onto the copy. Only the
                        // copy loses cancelled rows; the grid keeps them.
                        _DetTable.Rows.RemoveAt(i - xxx);

                        xxx++;
                        isCanceled = true;
                    }
                    // Users without buy-price rights get a sheet with prices blanked on every kept
                    // row, and the spelled-out amount line is emptied as well.
                    if (GVar.Auth.IsShowBuyPrice == false)
                    {
                        // Trace with the first row cancelled: at i = 0 the row is removed and xxx
                        // becomes 1, so i - xxx is -1. Skipping cancelled rows keeps that index
                        // from being used.
                        if (isCanceled == false)
                        {
                            // This test is always true here, since the whole block runs only in
                            // SALE mode.
                            if (m_bizMode == BizMode.SALE)
                            {
                                // Trace with rows 0 cancelled and 1 kept: at i = 1, xxx is 1, so
                                // index 0 of the copy is the row that was grid row 1, and its
                                // prices are the ones cleared.
                                _DetTable.Rows[i - xxx]["price"] = DBNull.Value;
                                _DetTable.Rows[i - xxx]["sup_amt"] = DBNull.Value;
                                _DetTable.Rows[i - xxx]["vat"] = DBNull.Value;
                                _DetTable.Rows[i - xxx]["dc"] = DBNull.Value;
                                _DetTable.Rows[i - xxx]["tot_amt"] = DBNull.Value;
                                // box_price is cleared only when the AddonBoxPrice setting is on;
                                // the other price columns are cleared regardless of it.
                                if (GVar.ConfigDB.AddonBoxPrice == true)
                                {
                                    _DetTable.Rows[i - xxx]["box_price"] = DBNull.Value;
                                }
                            }
                            // buyprice is blanked on every kept row, while the sales price columns
                            // are cleared only in SALE mode.
                            _DetTable.Rows[i - xxx]["buyprice"] = DBNull.Value;
                        }
                        // Because this sits inside the loop, the amount line is emptied only when
                        // the loop body runs at least once. With a single detail row the loop runs
                        // zero times and vat keeps its text.
                        vat = string.Empty;
                    }



                }
                // Called on the copy after the cancelled rows are gone, so it sees only the rows
                // that will print.
                UpdateDataGridIndex(_DetTable);

                // The report takes the filtered copy, so removing cancelled rows and blanking
                // prices never changes the grid.
                var SaleReport = new BaseClasses.Report.BuyOrdeReportr(_MstRow, _DetTable, null, m_dtRowOffice, vat, columnWidth, m_DataGridPrintWith, m_Items);

                // The first CreateDocument gives the report a PrintingSystem, so the command
                // visibility below can be set on it.
                SaleReport.CreateDocument();
                // The printer name is set here and again after the saved settings are applied, so
                // the final document build also uses it.
                SaleReport.PrinterName = m_PrintName;
                // Uses the same name the report carries, before the preview is opened.
                SetDefaultPrinter(m_PrintName);

                // PrintingSystem is read only after the first CreateDocument above.
                var ps1 = SaleReport.PrintingSystem;
                // Open is hidden only when it is not already hidden.
                if (ps1.GetCommandVisibility(PrintingSystemCommand.Open) != CommandVisibility.None)
                    ps1.SetCommandVisibility(PrintingSystemCommand.Open, CommandVisibility.None); //파일 불러오기(열기)
                if (ps1.GetCommandVisibility(PrintingSystemCommand.Save) != CommandVisibility.None)
                    ps1.SetCommandVisibility(PrintingSystemCommand.Open, CommandVisibility.None);

                // Setting Owner ties the preview to the window hosting this control, so ShowDialog
                // blocks that window until the preview closes.
                DevExpress.Xpf.Printing.DocumentPreviewWindow _preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow()
                {
                    Owner = Window.GetWindow(this),
                    WindowState = WindowState.Maximized
                };
                // The model hides the open, save, document map and send buttons, so the preview
                // offers only viewing, page setup and printing.
                var m = new MjWpfControls.MjXtraReportPreviewModel(SaleReport, _preview)
                {
                    IsOpenButtonVisible = false,
                    IsSaveButtonVisible = false,
                    IsDocumentMapVisible = false,
                    IsSendVisible = false
                };
                // The model must be attached before ShowDialog, because the window shows whatever
                // model it holds when it opens.
                _preview.Model = m;

                // Saved settings look like
                // "Landscape=True;LeftMargin=10;RightMargin=10;TopMargin=20;BottomMargin=20". The
                // first empty segment ends parsing, so a trailing ';' is harmless. A malformed
                // pair throws, which is logged, and whatever values were applied before it stay in
                // effect.
                string print_Content_Str = GVar.ConfigDB.GetValue(this.Name + "_PrintContent", string.Empty);
                try
                {
                    // Each segment is one "Key=Value" pair. Keys are matched exactly and
                    // case-sensitively, so a segment such as "Paper=A4" or "landscape=True" is
                    // skipped without effect.
                    foreach (string s1 in print_Content_Str.Split(';'))
                    {
                        if (s1 == string.Empty)
                            break;
                        // A segment without '=' yields one element, so reading s2[1] throws and is
                        // caught below. A value that fails bool.Parse or int.Parse is caught the
                        // same way.
                        string[] s2 = s1.Split('=');

                        if (s2[0] == "Landscape")
                        {
                            // bool.Parse accepts the "True" or "False" text that bool.ToString
                            // wrote when the settings were saved.
                            SaleReport.Landscape = bool.Parse(s2[1]);
                        }
                        else if (s2[0] == "LeftMargin")
                        {
                            SaleReport.Margins.Left = int.Parse(s2[1]);
                        }
                        else if (s2[0] == "RightMargin")
                        {
                            SaleReport.Margins.Right = int.Parse(s2[1]);
                        }
                        else if (s2[0] == "TopMargin")
                        {
                            SaleReport.Margins.Top = int.Parse(s2[1]);
                        }
                        else if (s2[0] == "BottomMargin")
                        {
                            SaleReport.Margins.Bottom = int.Parse(s2[1]);
                        }

                    }
                }
                catch (Exception ex)
                {
                    // The handler continues after logging, so the preview still opens with
                    // whatever values were restored before the failure.
                    GMod.ExceptionCommon(ex, true, "그리드 PrintContent 복원오류");
                }
                // Assigned again because the saved orientation and margins were applied after the
                // first assignment; the rebuild below then uses this printer.
                SaleReport.PrinterName = m_PrintName;
                // The document is rebuilt after the margins and orientation are restored so the
                // page count matches them.
                SaleReport.CreateDocument(false); ///페이지 계산 업데이트
                // Blocks until the user closes the preview, so the settings read afterwards
                // reflect any page setup changed there.
                _preview.ShowDialog();

                // This runs after the modal preview closes, so any margin or orientation changes
                // made in the preview are kept for the next print on this screen.
                GVar.ConfigDB.SetValue(this.Name + "_PrintContent", string.Format("Landscape={0};LeftMargin={1};RightMargin={2};TopMargin={3};BottomMargin={4}", SaleReport.PrintingSystem.PageSettings.Landscape.ToString(), SaleReport.PrintingSystem.PageSettings.LeftMargin.ToString(), SaleReport.PrintingSystem.PageSettings.RightMargin.ToString(), SaleReport.PrintingSystem.PageSettings.TopMargin.ToString(), SaleReport.PrintingSystem.PageSettings.BottomMargin.ToString()));
                // SALE mode returns here, so the print_yn update at the end never runs for this
                // path.
                return;
            }

            else
            {
                // When DbUser is one of these three names, a dedicated order report replaces the
                // grid print; the comparison is exact and case-sensitive.
                if (GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2" || GVar.Db.DbUser == "demo_user3")
                {
                    // As in SALE mode, a false result stops the handler here before any report is
                    // built.
                    if (!SetOfficeInfo())
                        return;

                    // Filled like the SALE master row, but without the charge fields and without
                    // the database customer-name lookup, so comp_name is always the screen text.
                    _MstRow = m_dtTableMst.NewRow();
                    _MstRow["deliverydate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["deliverydate"]);
                    _MstRow["orddate"] = string.Format("{0:yyyy-MM-dd}", m_dtRowMst["orddate"]);
                    _MstRow["comp_name"] = fbCustomer.Text;
                    _MstRow["telno"] = txtTelNo1.Text;
                    _MstRow["faxno"] = txtFaxNo.Text;
                    // An empty order number is stored as -1 instead of failing in int.Parse as in
                    // SALE mode.
                    if(!string.IsNullOrEmpty(txtMidx.Text))
                        _MstRow["midx"] = int.Parse(txtMidx.Text.ToString());
                    else
                        _MstRow["midx"] = -1;

                    // Without a loaded customer row the email column is left unset.
                    if (m_dtRowCust != null)
                    {
                        _MstRow["email"] = m_dtRowCust["email"].ToString();
                    }

                    _MstRow["consignee_name"] = fbCustomer2.Text;
                    _MstRow["tracking_number"] = txtTrackingNumber.Text;
                    _MstRow["consignee_telno"] = txtConsigneeTelno.Text;
                    _MstRow["consignee_hpno"] = txtConsigneeHpno.Text;
                    _MstRow["consignee_zipcode"] = txtConsigneeZipcode.Text;
                    _MstRow["consignee_addr_m"] = txtConsigneeAddrM.Text;
                    _MstRow["consignee_addr_d"] = txtConsigneeAddrD.Text;
                    _MstRow["transport_msg"] = txtTransportMsg.Text;

                    // This copy is not filtered: cancelled rows stay and no prices are blanked,
                    // whatever the user's rights.
                    DataTable _DetTable = new DataTable();
                    _DetTable = m_dtTableDet.Copy();
                    UpdateDataGridIndex(_DetTable);

                    string _sDeliveryPhoneNo = "";
                    // Example: zip "12345", main "Main St" and detail "3F" give "(12345)Main St
                    // 3F".
                    string _sAddrCombine = string.Format("({0}){1} {2}", txtConsigneeZipcode.Text, txtConsigneeAddrM.Text, txtConsigneeAddrD.Text);
                    // With all three address boxes empty the format gives "() ", which trims to
                    // "()" and is treated as having no address.
                    if (_sAddrCombine.Trim().Equals("()"))
                        _sAddrCombine = "";

                    // With both phones present they are joined as "tel,hp". With one missing, the
                    // other is used alone, and with both empty the result is an empty string.
                    if (!string.IsNullOrEmpty(txtConsigneeTelno.Text) && !string.IsNullOrEmpty(txtConsigneeHpno.Text))
                    {
                        // Example: tel "02-1234" and mobile "010-5678" give "02-1234,010-5678".
                        _sDeliveryPhoneNo = string.Format("{0},{1}",
                            txtConsigneeTelno.Text,
                            txtConsigneeHpno.Text);
                    }
                    else if(string.IsNullOrEmpty(txtConsigneeTelno.Text))
                    {
                        _sDeliveryPhoneNo = string.Format("{0}",
                            txtConsigneeHpno.Text);
                    }
                    else if (string.IsNullOrEmpty(txtConsigneeHpno.Text))
                    {
                        _sDeliveryPhoneNo = string.Format("{0}",
                            txtConsigneeTelno.Text);
                    }


                    // The config value is expected to hold a bankbook index; an empty or
                    // non-numeric value skips the lookup and no account text is printed.
                    string _sBankAcnt = m_cfgForm.GetValue("굿텍_은행계좌선택", "");
                    string _sBankbook = "";
                    long bankIdx;
                    // Only a numeric configured account index is looked up. An index with no
                    // matching bankbook row leaves the account text empty.
                    if(!string.IsNullOrEmpty(_sBankAcnt) && long.TryParse(_sBankAcnt, out bankIdx))
                    {
                        string sqlQuery = "";
                        // Joins bankbook to bank by bankcode and builds one display string: the
                        // bank name in parentheses, then the account number and the account
                        // holder.
                        sqlQuery = "SELECT b.nidx, CONCAT('(',bb.name, ')', b.acntnumber, ' 예금주 : ', b.accountholder) AS name";
                        sqlQuery += " FROM bankbook AS b";
                        sqlQuery += " INNER JOIN bank AS bb ON b.bankcode = bb.code";
                        sqlQuery += " WHERE";
                        // bankIdx is a long, so only digits are placed into the query text.
                        sqlQuery += string.Format(" b.nidx = {0}", bankIdx);
                        DataRow bankRow = GVar.Db.GetDataRow(sqlQuery);
                        if (bankRow != null)
                            _sBankbook = bankRow["name"].ToString();
                    }

                    // The report receives the unfiltered rows together with the delivery name,
                    // phone, address, message and bank text built above.
                    var _report = new BaseClasses.Report.PrineLorSaleOrdReport(_MstRow, _DetTable, m_dtRowOffice, m_dtRowCust, fbCustomer2.Text, _sDeliveryPhoneNo, _sAddrCombine, txtTransportMsg.Text, _sBankbook);

                    // The preview is set up the same way as in SALE mode, but here no page
                    // settings are restored or saved afterwards.
                    DevExpress.Xpf.Printing.DocumentPreviewWindow _preview = new DevExpress.Xpf.Printing.DocumentPreviewWindow()
                    {
                        Owner = Window.GetWindow(this),
                        WindowState = WindowState.Maximized
                    };
                    var _model = new MjWpfControls.MjXtraReportPreviewModel(_report, _preview)
                    {
                        IsOpenButtonVisible = false,
                        IsSaveButtonVisible = false,
                        IsDocumentMapVisible = false,
                        IsSendVisible = false
                    };
                    _preview.Model = _model;

                    // The document is built before ShowDialog so the preview opens with pages; no
                    // printer name is assigned in this path.
                    _report.CreateDocument(false);
                    _preview.ShowDialog();
                }
                else
                {
                    // Collects the header text and layout options that dataGrid1.PrintDialog uses
                    // when printing the grid.
                    var report = new MjWpfControls.MjDataGridPrintContent();
                    // This layout needs both SALE mode and the AddonWeblink setting; otherwise the
                    // generic layout in the else part is used.
                    if (m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonWeblink == true)
                    {
                        report.Header.Title = Properties.Resources.Str04275;
                        report.Header.LeftHTML = true;
                        report.AutoFitToPagesWidth = 0;
                        report.LeftHeaderOnly = true;
                        report.PageFooterView = false;
                        report.Margin.Left = 5;
                        report.Margin.Right = 5;
                        report.IsUseHeaderTop(13);
                        report.Header.FontSize = 9;
                        report.Header.LeftTextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
                        // When no consignee name or address is entered, the customer's own phone
                        // and address are used in the header; otherwise the consignee's details
                        // are used.
                        if (fbCustomer2.Text == string.Empty && txtConsigneeAddrM.Text == string.Empty && txtConsigneeAddrD.Text == string.Empty)
                        {

                            // The customer line goes into Header_Top, a block separate from
                            // Header.LeftText, which collects all the lines below.
                            report.Header_Top.LeftText += "\n" + Properties.Resources.Str04274 + fbCustomer.Text;
                            // data_created comes from the loaded master row and is formatted with
                            // hours and minutes.
                            report.Header.LeftText += "\n" + Properties.Resources.Str04272 + string.Format("{0:yyyy-MM-dd HH:mm}", m_dtRowMst["data_created"]) + "\n";
                            report.Header.LeftText += Properties.Resources.Str04273 + txtTelNo1.Text + "\n";
                            report.Header.LeftText += Properties.Resources.Str04277 + txtHpNo.Text + "\n";
                            // With no consignee entered, the customer's stored address in m_sAddrD
                            // is printed.
                            report.Header.LeftText += Properties.Resources.Str04278 + m_sAddrD + "\n";
                            if (!GVar.ConfigDB.AddonAllalor)
                            {
                                // The remarks label is always printed; text follows on the next
                                // line, indented by one space, only when the remarks are not
                                // blank.
                                if (txtRemarks.Text.ToString().Trim().Equals(string.Empty))
                                {
                                    report.Header.LeftText += Properties.Resources.Str04276 + "\n";
                                }
                                else
                                {
                                    report.Header.LeftText += Properties.Resources.Str04276 + "\n " + txtRemarks.Text + "\n";
                                }
                            }
                            if (txtTransportMsg.Text.ToString().Trim().Equals(string.Empty))
                            {
                                report.Header.LeftText += Properties.Resources.Str04279 + "\n";
                            }
                            else
                            {
                                report.Header.LeftText += Properties.Resources.Str04279 + "\n " + txtTransportMsg.Text;
                            }
                        }
                        else
                        {
                            // The consignee branch prints the consignee's phone, mobile and
                            // address instead of the customer's.
                            report.Header_Top.LeftText += "\n" + Properties.Resources.Str04274 + fbCustomer.Text;
                            report.Header.LeftText += "\n" + Properties.Resources.Str04272 + string.Format("{0:yyyy-MM-dd HH:mm}", m_dtRowMst["data_created"]) + "\n";
                            report.Header.LeftText += Properties.Resources.Str04273 + txtConsigneeTelno.Text + "\n";
                            report.Header.LeftText += Properties.Resources.Str04277 + txtConsigneeHpno.Text + "\n";
                            report.Header.LeftText += Properties.Resources.Str04278 + txtConsigneeAddrM.Text + " " + txtConsigneeAddrD.Text + "\n";
                            if (!GVar.ConfigDB.AddonAllalor)
                            {
                                if (GVar.ConfigDB.AddonWeblink == true)
                                {
                                    // The separator lines are added only when AddonWeblink is on,
                                    // dividing the remarks and transport message from the address
                                    // lines.
                                    report.Header.LeftText += "---------------------------------------" + "\n";
                                }
                                if (txtRemarks.Text.ToString().Trim().Equals(string.Empty))
                                {
                                    report.Header.LeftText += Properties.Resources.Str04276 + "\n";
                                }
                                else
                                {
                                    report.Header.LeftText += Properties.Resources.Str04276 + "\n " + txtRemarks.Text + "\n";
                                }
                            }
                            if (GVar.ConfigDB.AddonWeblink == true)
                            {
                                report.Header.LeftText += "---------------------------------------" + "\n";
                            }
                            if (txtTransportMsg.Text.ToString().Trim().Equals(string.Empty))
                            {
                                report.Header.LeftText += Properties.Resources.Str04279 + "\n";
                            }
                            else
                            {
                                report.Header.LeftText += Properties.Resources.Str04279 + "\n " + txtTransportMsg.Text + "\n";
                            }
                        }
                        // Adds the customer memo from the side panel below a separator line; an
                        // empty memo prints only its label.
                        if (GVar.ConfigDB.AddonWeblink == true && m_bizMode == BizMode.SALE)
                        {
                            report.Header.LeftText += "---------------------------------------" + "\n";
                            if (string.IsNullOrEmpty(ucSaleCustomerInfoPanel.txtMemo.Text))
                            {
                                report.Header.LeftText += (Properties.Resources.Str10061 + "\n");
                            }
                            else
                            {
                                // Only the first five lines of the memo are read. Blank lines
                                // still count toward the five but are not printed.
                                List<string> Lines = Regex.Split(ucSaleCustomerInfoPanel.txtMemo.Text, "\r\n").ToList();
                                string _txt = "";
                                int _index = 0;
                                // Example: the memo "a", "", "b", "c", "d", "e" prints a, b, c and
                                // d; the blank line uses one of the five slots and e is dropped.
                                // Only "\r\n" splits lines, so text joined by "\n" alone counts as
                                // a single line.
                                foreach (var item in Lines)
                                {
                                    if (_index >= 5)
                                        break;
                                    if (!string.IsNullOrEmpty(item))
                                        _txt += item + Environment.NewLine;
                                    _index++;
                                }
                                report.Header.LeftText += Properties.Resources.Str10061 + "\n " + _txt;
                            }
                        }

                        // The page size comes from the default print ticket in WPF units of 1/96
                        // inch; the int cast drops any fraction.
                        report.IsLandscape = false;
                        // The page size comes from the default print queue's default ticket, which
                        // may be a different printer from the one chosen in the dialog.
                        var settings = new LocalPrintServer().DefaultPrintQueue.DefaultPrintTicket; ///기본 용지설정
                        report.PageX = (int)settings.PageMediaSize.Width; ///너비
                        report.PageY = (int)settings.PageMediaSize.Height; ///높이
                        dataGrid1.PrintDialog(report, false, null, true); ///간단인쇄
                    }
                    else
                    {
                        // The title carries the logged-in user's office name after the order-form
                        // title.
                        report.Header.Title = Properties.Resources.Str04275 + " - " + GVar.LoginUser.OfficeName; // 사업장명 표시(수주발주서)
                        report.Header.CenterTextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
                        report.LeftHeaderOnly = true;
                        // The config value must parse as a bool, or bool.Parse throws. Its default
                        // is "False".
                        if (bool.Parse(m_cfgForm.GetValue("수주서인쇄_수주정보출력안함", false.ToString())) == false)
                        {
                            // When this option is on and AddonAllalor is off, the transport
                            // message is printed as well as the remarks, on its own line.
                            bool _bPrint = bool.Parse(m_cfgForm.GetValue("수주서인쇄_주문비고배송메모_모두_인쇄", false.ToString()));
                            // The same empty-consignee test as in the Weblink layout chooses
                            // between the customer's and the consignee's contact lines.
                            if (fbCustomer2.Text == string.Empty && txtConsigneeAddrM.Text == string.Empty && txtConsigneeAddrD.Text == string.Empty)
                            {
                                // With AddonGoldentr the order-number line also carries the total
                                // weight from txtTotWt, and the customer line also carries
                                // m_sCust_Code2.
                                if (GVar.ConfigDB.AddonGoldentr)
                                {
                                    report.Header.LeftText += "[" + Properties.Resources.Str00486 + "] " + txtMidx.Text + " / [전체 총 무게] " + txtTotWt.Content + "\n";
                                    report.Header.LeftText += Properties.Resources.Str04274 + fbCustomer.Text + " / [" + Properties.Resources.Str00085 + "] " + m_sCust_Code2 + "\n";
                                }
                                else
                                {
                                    report.Header.LeftText += "[" + Properties.Resources.Str00486 + "] " + txtMidx.Text + "\n";

                                    report.Header.LeftText += Properties.Resources.Str04274 + fbCustomer.Text + "\n";
                                }
                                // Any value other than "True" adds the total amount after padding,
                                // so hiding the total is the default.
                                if (GVar.ConfigDB.GetValue("합계금액숨김", "True") == "True")
                                {
                                    report.Header.LeftText += Properties.Resources.Str04281 + fbCustomer2.Text + "\n";
                                }
                                else
                                {
                                    // " ".PadLeft(40, ' ') yields 40 spaces, so the total amount
                                    // follows the consignee name after 40 spaces and a tab.
                                    report.Header.LeftText += Properties.Resources.Str04281 + fbCustomer2.Text + " ".PadLeft(40, ' ') + "\t[" + Properties.Resources.Str00120 + "]" + txtTotAmt.Content + "\n";
                                }
                                // The date pickers' display text is used as shown, unlike the SALE
                                // path, which formats the loaded master row's values.
                                report.Header.LeftText += Properties.Resources.Str04282 + dtpOrdDate.Text + "\n";

                                report.Header.LeftText += Properties.Resources.Str04283 + dtpDlivDate.Text + "\n";
                                // The customer's phone and fax are printed on one line, separated
                                // by a space.
                                report.Header.LeftText += Properties.Resources.Str04284 + txtTelNo1.Text + " " + txtFaxNo.Text + "\n";
                                report.Header.LeftText += Properties.Resources.Str04278 + m_sAddrD + "\n";
                                if (!GVar.ConfigDB.AddonAllalor)
                                {
                                    if (_bPrint)
                                    {
                                        report.Header.LeftText += Properties.Resources.Str04285 + txtRemarks.Text + "\n";
                                        if (!string.IsNullOrEmpty(txtTransportMsg.Text))
                                        {
                                            report.Header.LeftText += Properties.Resources.Str04279 + " " + txtTransportMsg.Text + "\n";
                                        }
                                    }
                                    else
                                    {
                                        report.Header.LeftText += Properties.Resources.Str04285 + txtRemarks.Text + "\n";
                                    }
                                }
                                // The customer remarks line is printed only when AddonGoldentr is
                                // on, after the order remarks.
                                if (GVar.ConfigDB.AddonGoldentr)
                                {
                                    report.Header.LeftText += "[거래처비고] " + m_sCust_Remarks + "\n";
                                }
                            }
                            else
                            {
                                if (GVar.ConfigDB.AddonGoldentr)
                                {
                                    report.Header.LeftText += "[" + Properties.Resources.Str00486 + "] " + txtMidx.Text + " / [전체 총 무게] " + txtTotWt.Content + "\n";
                                    report.Header.LeftText += Properties.Resources.Str04274 + fbCustomer.Text + " / [" + Properties.Resources.Str00085 + "] " + m_sCust_Code2 + "\n";
                                }
                                else
                                {
                                    report.Header.LeftText += "[" + Properties.Resources.Str00486 + "] " + txtMidx.Text + "\n";

                                    report.Header.LeftText += Properties.Resources.Str04274 + fbCustomer.Text + "\n";
                                }
                                if (GVar.ConfigDB.GetValue("합계금액숨김", "True") == "True")
                                {
                                    report.Header.LeftText += Properties.Resources.Str04281 + fbCustomer2.Text + "\n";
                                }
                                else
                                {
                                    report.Header.LeftText += Properties.Resources.Str04281 + fbCustomer2.Text + " ".PadLeft(40, ' ') + "\t[" + Properties.Resources.Str00120 + "]" + txtTotAmt.Content + "\n";
                                }
                                report.Header.LeftText += Properties.Resources.Str04282 + dtpOrdDate.Text + "\n";

                                report.Header.LeftText += Properties.Resources.Str04283 + dtpDlivDate.Text + "\n";
                                // The consignee branch prints the consignee's phone and mobile on
                                // this line instead of phone and fax.
                                report.Header.LeftText += Properties.Resources.Str04284 + txtConsigneeTelno.Text + " " + txtConsigneeHpno.Text + "\n";
                                report.Header.LeftText += Properties.Resources.Str04278 + txtConsigneeAddrM.Text + " " + txtConsigneeAddrD.Text + "\n";
                                if (!GVar.ConfigDB.AddonAllalor)
                                {
                                    if (_bPrint)
                                    {
                                        report.Header.LeftText += Properties.Resources.Str04285 + txtRemarks.Text + "\n";
                                        if (!string.IsNullOrEmpty(txtTransportMsg.Text))
                                        {
                                            report.Header.LeftText += Properties.Resources.Str04279 + " " + txtTransportMsg.Text + "\n";
                                        }
                                    }
                                    else
                                    {
                                        // When both are not printed, the consignee branch prints
                                        // the transport message under the remarks label, while the
                                        // other branch prints the remarks.
                                        report.Header.LeftText += Properties.Resources.Str04285 + txtTransportMsg.Text + "\n";
                                    }
                                }
                                if (GVar.ConfigDB.AddonGoldentr)
                                {
                                    report.Header.LeftText += "[거래처비고] " + m_sCust_Remarks + "\n";
                                }
                            }
                        }
                        // For these two DbUser names a memo section is added; the names are
                        // matched exactly.
                        if (GVar.Db.DbUser.Equals("demo_test") || GVar.Db.DbUser.Equals("demo_user4"))
                        {
                            if (m_bizMode == BizMode.SALE)
                            {
                                report.Header.LeftText += "---------------------------------------" + "\n";
                                report.Header.LeftText += Properties.Resources.Str10061 + "\n";
                                string memo = "";
                                string sqlQuery = "";
                                long custCode;
                                // The memo is read from the database, not from the panel, and only
                                // when the customer code is numeric.
                                if (long.TryParse(fbCustomer.Code, out custCode))
                                {
                                    sqlQuery = "SELECT memo";
                                    sqlQuery += " FROM customers";
                                    sqlQuery += " WHERE";
                                    sqlQuery += string.Format(" code = {0}", custCode);

                                    // A null result or an empty table leaves memo empty, so only
                                    // the label and separator print.
                                    var tbl = GVar.Db.GetDataTable(sqlQuery);
                                    if(tbl != null && tbl.Rows.Count > 0)
                                    {
                                        memo = tbl.Rows[0]["memo"].ToString();
                                    }
                                }

                                if (!string.IsNullOrEmpty(memo))
                                {
                                    // The same rule as the panel memo: the first five
                                    // CRLF-separated lines are read, and blank ones are not
                                    // printed.
                                    List<string> Lines = Regex.Split(memo, "\r\n").ToList();
                                    string _txt = "";
                                    int _index = 0;
                                    foreach (var item in Lines)
                                    {
                                        if (_index >= 5)
                                            break;
                                        if (!string.IsNullOrEmpty(item))
                                            _txt += item + Environment.NewLine;
                                        _index++;
                                    }
                                    report.Header.LeftText += _txt;
                                }
                            }
                        }

                        // Every grid print in this layout is landscape, whichever add-on branch
                        // follows.
                        report.IsLandscape = true; //인쇄 가로모드
                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            // Turned off before a right-side header text is placed below.
                            report.LeftHeaderOnly = false;
                            string _sOrdernum = string.Empty;
                            string _sBuynum = string.Empty;
                            if (txtMidx.Text != "")
                            {
                                string brCode = string.Empty;
                                _sOrdernum = GetGodoXCafe24Num(0);
                                _sBuynum = GetGodoXCafe24Num(1);
                                // An empty barcode text leaves the right side of the header unset.
                                CreateBrcodeAllalor(out brCode);
                                if (brCode != "") { report.Header.RightText = brCode; report.Header.RightTextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight; }
                            }
                            dataGrid1.PrintDialog(report, false, null, true);
                        }
                        else
                        {
                            // Stays empty when the configured print order is not one of the four
                            // known values.
                            string _columnname = string.Empty;
                            // An unknown config value leaves the column name empty for SortBy.
                            switch (m_cfgForm.GetValue("수발주인쇄순서", "0").ToString())
                            {
                                // Values "0" to "3" select seq, loadplace, pname or color_code;
                                // the default "0" keeps the entry order by seq.
                                case "0":
                                    _columnname = "seq";
                                    break;
                                case "1":
                                    _columnname = "loadplace";
                                    break;
                                case "2":
                                    _columnname = "pname";
                                    break;
                                case "3":
                                    _columnname = "color_code";
                                    break;
                            }
                            // This is the grid's own table, not a copy, so the row removal and
                            // sorting below change what the grid shows until they are undone after
                            // printing.
                            DataTable _dt = dataGrid1.ItemsSource as DataTable;
                            bool _bAddNew = false;
                            // The grid keeps a trailing blank entry row. It is removed before
                            // sorting and printing so it does not print, then added back
                            // afterwards.
                            if (_dt.Rows.Count > 0)
                            {
                                _dt.Rows.RemoveAt(_dt.Rows.Count - 1); ///마지막 새로운 행을 제거 함.
                                // Records that a row was taken out, so exactly one row is added
                                // back after printing.
                                _bAddNew = true;
                            }

                            // Sorting is applied to the grid itself, so the print follows the
                            // configured order.
                            dataGrid1.SortBy(_columnname);
                            if (m_bizMode == BizMode.SALE && GVar.ConfigDB.AddonGoldentr)
                            {
                                report.LeftHeaderOnly = false;
                                if (txtMidx.Text != "")
                                {
                                    string brCode = string.Empty;
                                    // Only attempted when an order number is present; an empty
                                    // result leaves the right header unset.
                                    CreateBrcodeAllalor(out brCode);
                                    if (brCode != "") { report.Header.RightText = brCode; report.Header.RightTextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight; }
                                }
                                dataGrid1.PrintDialog(report, false, null, true);
                            }
                            else
                            {
                                dataGrid1.PrintDialog(report, false, null, true);
                            }
                            // Sorting is cleared after printing so the on-screen order returns
                            // before the entry row is re-added.
                            dataGrid1.SortInfo.ClearSorting(); ///정렬 초기화
                            // AddNewRow is called only when a row was removed, so the grid ends
                            // with the same number of rows it had before printing.
                            if (_bAddNew)
                            {
                                AddNewRow(-1);///새로운 행을 추가함.
                            }
                        }
                    }
                }
                // Runs after either the dedicated report or the grid print, whether or not
                // anything was actually printed.
                if (GVar.ConfigDB.AddonAllalor)
                {
                    UpdateMasterUpPrintUp_Allalor();
                }
            }


                // Built only when the grid reports a print; it stays empty otherwise.
                string sQurText = string.Empty;
            // The print_yn flag is set only when the grid reports that printing happened. If the
            // update touches no row, an error is shown and the label stays unchanged.
            if (dataGrid1.PrintYN == true)
            {
                // MasterIndex is placed directly into the SQL text, and print_yn is set on the
                // master row whose midx matches it.
                sQurText = "UPDATE " + MST_TABLE_NAME + " SET print_yn = True WHERE midx = " + MasterIndex;
                // ExecuteNonQuery returns the number of affected rows, so zero means no master row
                // has that midx.
                if (GVar.Db.ExecuteNonQuery(sQurText) <= 0)
                {
                    MjLib.MsgBox.ShowError(Properties.Resources.Str04280);
                    return;
                }
                // The label shows the printed text in blue only after the update succeeds.
                lblPrintYn.Content = Properties.Resources.Str04188;
                lblPrintYn.Foreground = Brushes.Blue;
            }
        }

    }
}
