/*
 * Sends the customer ledger by email and builds the transaction-ledger table for this screen. The
 * send handler gathers one or more customers and asks the user to log in to the mail service. It
 * then writes each customer's ledger to an .htm, .pdf or Excel file under the application folder
 * and opens a single or multi-recipient send window with those files. RefreshSheetTrans builds a
 * WHERE clause from the screen's filters, loads opening-balance rows through
 * Refresh_Sheet_1_RsBase_Trans, places the matching sale and receipt rows after each one and sorts
 * the result. These methods read and replace shared fields such as m_dtTable and m_dtTable_Trans,
 * so the order of refresh calls matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.Email;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.BaseClasses.Report;
using J3Main.UserControls;
using DevExpress.Xpf.Grid;
using DevExpress.XtraReports.UI;
using System.Windows.Media.Effects;

namespace J3Main
{
    /// <summary>
    /// CustomerLedgerReportUC.xaml에 대한 상호 작용 논리
    /// [매입 매출처원장 -> 거래 원장(보고서)]
    /// </summary>
    public partial class CustomerLedgerReportUC : MdiChildCommon
    {
        #region ShowForm : 매입/매출처원장 보고서를 창으로 보여주는 메소드 (객체 초기화 작업 포함)
        
        /// <summary>
        /// Two paths, chosen by the AddonWeblink or AddonLedgerReportMultiEmail options: a
        /// multi-customer path driven by the rows of m_dtTable, and a single-customer path driven
        /// by the customer in fbCustomersBuy. Each path attaches a grid export when
        /// m_bEmailNewReportYn is false and a CustomerLedgerListReport PDF when it is true, unless
        /// m_bIsEmailExcel swaps either one for an Excel export. Empty data, a cancelled login or a
        /// customer without an email address ends the method before any send window opens.
        /// </summary>
        private void btnSendEmail_Click(object sender, RoutedEventArgs e)
        {
            string strtemp_FileName = string.Empty;
            string midx = string.Empty;
            // nEmailPort stays 0 on both paths, and that 0 is what both send windows receive.
            int nEmailPort = 0;
            string[] strArrTemp_code;
            string[] strArrTemp_compName;
            string[] strArrTemp_email;
            string[] strArrTemp_FileName;
            string[] strArrTemp_title;

            if (GVar.ConfigDB.AddonWeblink || GVar.ConfigDB.AddonLedgerReportMultiEmail)
            {
                #region MultiEmail
                // Both paths need loaded ledger data; a null or empty m_dtTable shows the Str04998
                // message and nothing is sent.
                if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str04998, "");
                    return;
                }

                string strTemp_code;
                string strTemp_codeList;
                string strTemp_compName;
                string strTemp_custEmail;

                strTemp_code            = string.Empty;
                strTemp_codeList        = string.Empty;
                strTemp_compName        = string.Empty;
                strTemp_custEmail       = string.Empty;
                strtemp_FileName        = string.Empty;

                // Collects one entry per customer from the loaded ledger. strTemp_code holds the
                // last code taken, so only a run of consecutive rows with the same code is
                // collapsed; a code that appears again after another customer's rows is taken a
                // second time. Rows with an empty code or with pname "[전기이월]" are passed over.
                foreach (DataRow dr in m_dtTable.Rows)
                {
                    if ((dr["code"].ToString() != "") && (strTemp_code != dr["code"].ToString()) && (dr["pname"].ToString() != "[전기이월]"))
                    {
                        // One qualifying customer with an empty cust_email stops the whole send,
                        // even when every other customer has an address.
                        if (dr["cust_email"].ToString() == string.Empty)
                        {
                            MsgBox.ShowExclamation("이메일 주소가 입력되지 않은 거래처가 있습니다.", "");
                            return;
                        }

                        // Names, emails and codes are joined with ';' in the same step, so after
                        // the splits below, index i of each array refers to the same customer.
                        if (strTemp_compName != "") 
                            strTemp_compName += ";";
                        strTemp_compName += dr["comp_name"].ToString();

                        if (strTemp_custEmail != "")
                            strTemp_custEmail += ";";
                        strTemp_custEmail += dr["cust_email"].ToString();

                        if (strTemp_codeList != "")
                            strTemp_codeList += ";";
                        strTemp_codeList += dr["code"].ToString();

                        strTemp_code = dr["code"].ToString();
                    }
                }

                // If no row qualified, each joined string is empty and each Split returns one
                // empty element, so every array still has length 1.
                strArrTemp_code = strTemp_codeList.Split(';');
                strArrTemp_compName = strTemp_compName.Split(';');
                strArrTemp_email = strTemp_custEmail.Split(';');
                strArrTemp_FileName = null;
                strArrTemp_title = null;

                // The login dialog runs before any file is written. Its m_nCurPoint,
                // m_bFixedPoint, m_sExprieDate, m_sPtUserID and m_sPtUserName values are later
                // copied onto whichever send window opens.
                EmailLoginWindow wnd = new EmailLoginWindow();
                wnd.Owner = Window.GetWindow(this);
                bool? result = wnd.ShowDialog();

                if (result != true)
                    return;

                if (!m_bEmailNewReportYn)
                {
                    // A separate instance of this screen is created only for its dataGrid1, so the
                    // per-customer refreshes fill that grid and not this screen's own; InitSpread
                    // is applied to it before it is filled.
                    CustomerLedgerReportUC customerLedgerReportUC = new CustomerLedgerReportUC(m_BizMode, m_iOcode);   //mdichild화면
                    MjDataGrid dgTemp = new MjDataGrid();
                    dgTemp = customerLedgerReportUC.dataGrid1;
                    customerLedgerReportUC.InitSpread(dgTemp);

                    for (int i = 0; i < strArrTemp_compName.Length; i++)
                    {
                        
                        // Fills dgTemp with one customer's ledger; the third argument is that
                        // customer's code passed through GMod.ConvertToInt. This is this
                        // instance's RefreshSheet, so any fields it sets belong to this screen.
                        RefreshSheet(dgTemp, false, GMod.ConvertToInt(strArrTemp_code[i]), false);

                        MjDataGridPrintContent ct = new MjDataGridPrintContent();

                        // The title is m_PrintTitle when set and Title otherwise; with
                        // isChecked[14] the customer's name goes in front, e.g. name "A" and Title
                        // "Ledger" give "A Ledger".
                        if (m_PrintTitle == string.Empty)
                        {
                            if (isChecked[14] == true)
                                ct.Header.Title = strArrTemp_compName[i] + " " + Title;
                            else
                                ct.Header.Title = Title;
                        }
                        else
                        {
                            if (isChecked[14] == true)
                                ct.Header.Title = strArrTemp_compName[i] + " " + m_PrintTitle;
                            else
                                ct.Header.Title = m_PrintTitle;
                        }

                        ct.Header.LeftText = GVar.LoginUser.OfficeName;
                        // The centre text is Str04545, the two selected dates in short-date form
                        // joined by " ~ ", and a closing parenthesis.
                        ct.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
                        ct.Header.RightText = getCustomerAcnt(strArrTemp_code[i]);
                        ct.IsLandscape = true;
                        string expCustLedgerPath = AppDomain.CurrentDomain.BaseDirectory + "ExpCustLedger";
                        if (!Directory.Exists(expCustLedgerPath))
                        { Directory.CreateDirectory(expCustLedgerPath); }

                        // The .htm name carries a timestamp to the second plus the sanitised
                        // company name, so customers exported within the same second still get
                        // distinct files unless their sanitised names match.
                        strtemp_FileName = expCustLedgerPath + "\\Img" + DateTime.Now.ToString("yyMMdd_HHmmss") + "_" + GMod.SpecialCharChange(strArrTemp_compName[i], "") + ".htm";
                        // With m_bIsEmailExcel the .htm file is not written; when the export
                        // returns true, the path is replaced by the ExpExcel folder plus
                        // GVar.ExcelFileName.
                        if (m_bIsEmailExcel == true)
                        {
                            if (GMod.ExportToExcel(dgTemp, true, GMod.SpecialCharChange(strArrTemp_compName[i], ""), true, false, false, false, true, false, "", "", false))
                            {
                                string extension = string.Empty;
                                // Settings.Default.ExcelExtension 0 means .xlsx and any other
                                // value means .xls; each Excel branch in this method makes the
                                // same choice.
                                if (Settings.Default.ExcelExtension == 0)
                                {
                                    extension = ".xlsx";
                                }
                                else
                                {
                                    extension = ".xls";
                                }
                                strtemp_FileName = AppDomain.CurrentDomain.BaseDirectory + "\\ExpExcel\\" + GVar.ExcelFileName + extension;
                            }
                        }
                        else
                        {
                            // Writes the grid with header ct to the .htm path, which is the path
                            // handed to the send window.
                            dgTemp.SendEmail(ct, strtemp_FileName);
                        }

                        // This join leaves out the separator only while midx is still empty. Every
                        // name produced in this branch is non-empty, so positions still match the
                        // customer arrays.
                        if (midx != "")
                            midx += ";";
                        midx += strtemp_FileName;
                    }
                }
                else
                {
                    // The same heading text used for grid headers becomes each report's title.
                    string reportTitle = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";

                    CustomerLedgerReportUC customerLedgerReportUC = new CustomerLedgerReportUC(m_BizMode, m_iOcode);   //mdichild화면
                    MjDataGrid dgTemp = new MjDataGrid();
                    dgTemp = customerLedgerReportUC.dataGrid1;
                    customerLedgerReportUC.InitSpread(dgTemp);

                    for (int i = 0; i < strArrTemp_code.Length; i++)
                    {
                        // The second argument is true here and false in the grid branch. m_dtTable
                        // is read right after this call as the data for this customer's report.
                        RefreshSheet(dgTemp, true, GMod.ConvertToInt(strArrTemp_code[i]), false);
                        
                        if (m_dtTable != null)
                        {                            
                            strtemp_FileName = string.Empty;
                            DataTable temp = new DataTable();
                            // The report works on a copy, so disposing it below leaves m_dtTable
                            // itself untouched.
                            temp = m_dtTable.Copy();

                            if (m_bIsEmailExcel == true)
                            {
                                if (GMod.ExportToExcel(dgTemp, true, GMod.SpecialCharChange(strArrTemp_compName[i], ""), true, false, false, false, true, false, "", "", false))
                                {
                                    string extension = string.Empty;
                                    if (Settings.Default.ExcelExtension == 0)
                                    {
                                        extension = ".xlsx";
                                    }
                                    else
                                    {
                                        extension = ".xls";
                                    }
                                    strtemp_FileName = AppDomain.CurrentDomain.BaseDirectory + "\\ExpExcel\\" + GVar.ExcelFileName + extension;
                                }
                            }
                            else
                            {
                                // The customer report is rendered on its own and its pages are
                                // moved into an empty wrapper report, which is the one exported.
                                XtraReport xtraReport = new XtraReport();
                                XtraReport[] reports = new XtraReport[1];

                                // With the AddonMarsaYn option the office code comes from this
                                // screen's m_iOcode; otherwise it is the logged-in user's office.
                                if (GVar.ConfigDB.AddonMarsaYn)
                                    reports[0] = new CustomerLedgerListReport(temp, m_BizMode, m_iOcode, reportTitle, false);
                                else
                                    reports[0] = new CustomerLedgerListReport(temp, m_BizMode, GVar.LoginUser.OfficeCode, reportTitle, false);

                                // Page numbering runs continuously while the report is built, and
                                // A4 is set before CreateDocument so the pages are laid out at
                                // that size.
                                reports[0].PrintingSystem.ContinuousPageNumbering = true;
                                reports[0].PaperKind = System.Drawing.Printing.PaperKind.A4;
                                reports[0].CreateDocument();
                                xtraReport.Pages.AddRange(reports[0].Pages);
                                temp.Dispose();

                                xtraReport.PrintingSystem.ContinuousPageNumbering = false;
                                string custLedgerPath = AppDomain.CurrentDomain.BaseDirectory + "ExpCustLedger";
                                if (!Directory.Exists(custLedgerPath))
                                    Directory.CreateDirectory(custLedgerPath);
                                // PDF names use the customer code and a timestamp, e.g. code 15
                                // gives Img_15_ followed by the yyMMdd_HHmmss stamp and .pdf.
                                strtemp_FileName = custLedgerPath + "\\Img_" + strArrTemp_code[i] + "_" + DateTime.Now.ToString("yyMMdd_HHmmss") + ".pdf";
                                xtraReport.ExportToPdf(strtemp_FileName);
                            }

                        }
                        else
                        {
                            strtemp_FileName = string.Empty;
                        }

                        // An empty name means the Excel export failed or the refresh gave no
                        // table. That customer still adds an empty entry, so entry i stays
                        // with customer i.
                        if (i > 0)
                            midx += ";";
                        midx += strtemp_FileName;
                    }
                }

                // Splitting midx gives one file name per customer, matched to strArrTemp_compName
                // by index; an empty name is passed on unchanged.
                strArrTemp_FileName = midx.Split(';');
                strArrTemp_title = new string[strArrTemp_compName.Length];

                // Every title follows one rule. When the "매입_매출처원장_메일제목거래처" setting reads true,
                // the customer name goes between the brackets; otherwise the office name does. The
                // stored value must parse as a bool, and the default passed in is "False".
                for (int i = 0; i < strArrTemp_title.Length; i++)
                {
                    if (bool.Parse(m_cfgForm.GetValue("매입_매출처원장_메일제목거래처", false.ToString())))
                        strArrTemp_title[i] = String.Format("[{0}]거래원장", strArrTemp_compName[i]);
                    else
                        strArrTemp_title[i] = String.Format("[{0}]거래원장", GVar.LoginUser.OfficeName);
                }

                // More than one customer opens the multi-send window with all the arrays. Exactly
                // one customer opens the single send window with element 0 of each array, and this
                // includes the one-empty-element case above.
                if (strArrTemp_compName.Length > 1)
                {
                    Cursor = Cursors.Arrow;
                    SendMultiEmailWindow dlg = new SendMultiEmailWindow(GVar.ConfigEmail, GVar.LoginUser.OfficeName, strArrTemp_compName, strArrTemp_email, strArrTemp_FileName, GVar.CRYPT_KEY, nEmailPort, strArrTemp_title);
                    dlg.Owner = Window.GetWindow(this);
                    // The login dialog's results are handed on so the send window works with what
                    // that dialog returned.
                    dlg.m_nCurPoint = wnd.m_nCurPoint; dlg.m_bFixedPoint = wnd.m_bFixedPoint; dlg.m_sExprieDate = wnd.m_sExprieDate; dlg.m_sPtUserID = wnd.m_sPtUserID; dlg.m_sPtUserName = wnd.m_sPtUserName;
                    dlg.ShowDialog();
                }
                else
                {
                    bool bConnectPrint = true;

                    // With the AddonToolSmart option the send window gets false for bConnectPrint.
                    if (GVar.ConfigDB.AddonToolSmart)
                    {
                        bConnectPrint = false;
                    }

                    // Contacts are loaded for the one customer's code and passed to the send
                    // window.
                    DataTable ctTable = CustomerContactTable.GetDataTableWithCustomerCode(strArrTemp_code[0]);

                    string title;
                    if (bool.Parse(m_cfgForm.GetValue("매입_매출처원장_메일제목거래처", false.ToString())))
                        title = String.Format("[{0}]거래원장", strArrTemp_compName[0]);
                    else
                        title = String.Format("[{0}]거래원장", GVar.LoginUser.OfficeName);

                    // This window gets an empty string in the argument where the single-customer
                    // path passes the customer's email_add value.
                    SendEmailWindow emailWnd = new SendEmailWindow(GVar.ConfigEmail, GVar.LoginUser.OfficeName, strArrTemp_compName[0], strArrTemp_email[0], strArrTemp_FileName[0], GVar.CRYPT_KEY, nEmailPort, title, bConnectPrint, "", ctTable, m_cfgGridMail, GVar.ConfigDB.OptMailCap);
                    emailWnd.Owner = Window.GetWindow(this);
                    emailWnd.m_nCurPoint = wnd.m_nCurPoint; emailWnd.m_bFixedPoint = wnd.m_bFixedPoint; emailWnd.m_sExprieDate = wnd.m_sExprieDate; emailWnd.m_sPtUserID = wnd.m_sPtUserID; emailWnd.m_sPtUserName = wnd.m_sPtUserName;
                    emailWnd.ShowDialog();
                }

                // Reloads this screen's own grid with customer code 0 after the per-customer
                // RefreshSheet calls above.
                RefreshSheet(dataGrid1, false, 0, false);
                #endregion
            }
            else
            {
                #region 거래처 원장
                // The single-customer path needs loaded data and exactly one customer in
                // fbCustomersBuy; a multi-selection or no code shows Str05591. It also needs an
                // existing customers row and a non-empty, valid email.
                if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str04998, "");
                    return;
                }

                if ((fbCustomersBuy.ResultMutiCode != "") && (fbCustomersBuy.ResultMutiCode != null))
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str05591, "");
                    return;
                }

                if (fbCustomersBuy.Code == null || fbCustomersBuy.Code.Equals(""))
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str05591, "");
                    return;
                }

                // The code is passed through GMod.ConvertToInt before it is placed in the query
                // text.
                DataRow comInfo = GVar.Db.GetDataRow("SELECT * FROM customers WHERE code = " + GMod.ConvertToInt(fbCustomersBuy.Code));
                if (comInfo == null)
                {
                    MsgBox.ShowError(Properties.Resources.Str05575, "");
                    return;
                }

                if (comInfo["email"].ToString() == string.Empty)
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str05593, "");
                    return;
                }

                if (MjLib.DataVerify.IsValidEmail(comInfo["email"].ToString()) == false)
                {
                    MsgBox.ShowError(Properties.Resources.Str05592, "");
                    return;
                }

                nEmailPort = 0;
                EmailLoginWindow wnd = new EmailLoginWindow();
                wnd.Owner = Window.GetWindow(this);
                bool? result = wnd.ShowDialog();

                if (result != true)
                    return;

                string email = comInfo["email"].ToString();

                // The wait cursor covers the export and is set back to Arrow only at the end of
                // the method.
                Cursor = Cursors.Wait;

                if (isChecked[9] == true && m_bIsVisibleRemarks) // 비고가 보이지 않도록 임시 수정
                    dataGrid1.SetColumnHidden("remarks", true);

                // Grid branch: the export uses dataGrid1 directly, with the remarks column hidden
                // above when that condition held.
                if (!m_bEmailNewReportYn)
                {
                    MjDataGridPrintContent ct = new MjDataGridPrintContent();

                    if (m_PrintTitle == string.Empty)
                    {
                        // The prefix here is the find box's display text, used only when a code is
                        // set.
                        if (isChecked[14] == true && fbCustomersBuy.Code != string.Empty)
                            ct.Header.Title = fbCustomersBuy.Text + " " + Title;
                        else
                            ct.Header.Title = Title;
                    }
                    else
                    {
                        if (isChecked[14] == true && fbCustomersBuy.Code != string.Empty)
                            ct.Header.Title = fbCustomersBuy.Text + " " + m_PrintTitle;
                        else
                            ct.Header.Title = m_PrintTitle;
                    }


                    ct.Header.LeftText = GVar.LoginUser.OfficeName;
                    ct.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
                    ct.Header.RightText = getCustomerAcnt(fbCustomersBuy.Code);
                    ct.IsLandscape = true;
                    string expCustLedgerPath = AppDomain.CurrentDomain.BaseDirectory + "ExpCustLedger";
                    if (!Directory.Exists(expCustLedgerPath))

                    { Directory.CreateDirectory(expCustLedgerPath); }

                    // Single-customer .htm names carry only the timestamp, without a company name.
                    strtemp_FileName = expCustLedgerPath + "\\Img" + DateTime.Now.ToString("yyMMdd_HHmmss") + ".htm";
                    // The grid is exported to Excel here and the path is rebuilt from the
                    // current GVar.ExcelFileName.
                    if (m_bIsEmailExcel == true)
                    {
                        if (GMod.ExportToExcel(dataGrid1, true, GMod.SpecialCharChange(comInfo["comp_name"].ToString(), ""), true, false, false, false, true, false, "", "", false))
                        {
                            string extension = string.Empty;
                            if (Settings.Default.ExcelExtension == 0 )
                            {
                                extension = ".xlsx";
                            }
                            else
                            {
                                extension = ".xls";
                            }
                            strtemp_FileName = AppDomain.CurrentDomain.BaseDirectory + "\\ExpExcel\\" + GVar.ExcelFileName + extension;
                        }
                 

                    }
                    else
                    {
                        dataGrid1.SendEmail(ct, strtemp_FileName);
                    }
                }
                else
                {
                    string reportTitle = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";

                    // This path makes no refresh, so the report is built from a copy of the data
                    // already loaded in m_dtTable.
                    DataTable temp = new DataTable();
                    temp = m_dtTable.Copy();

                    // If the Excel export returns false, strtemp_FileName stays empty and the send
                    // window receives an empty path.
                    if (m_bIsEmailExcel == true)
                    {
                        if (GMod.ExportToExcel(dataGrid1, true, GMod.SpecialCharChange(comInfo["comp_name"].ToString(), ""), true, false, false, false, true, false, "", "", false))
                        {
                            string extension = string.Empty;
                            if (Settings.Default.ExcelExtension == 0)
                            {
                                extension = ".xlsx";
                            }
                            else
                            {
                                extension = ".xls";
                            }
                            strtemp_FileName = AppDomain.CurrentDomain.BaseDirectory + "\\ExpExcel\\" + GVar.ExcelFileName + extension;
                        }
                    }
                    else
                    {
                        XtraReport xtraReport = new XtraReport();
                        XtraReport[] reports = new XtraReport[1];
                        
                        if (GVar.ConfigDB.AddonMarsaYn)
                            reports[0] = new CustomerLedgerListReport(temp, m_BizMode, m_iOcode, reportTitle, false);
                        else
                            reports[0] = new CustomerLedgerListReport(temp, m_BizMode, GVar.LoginUser.OfficeCode, reportTitle, false);

                        reports[0].PrintingSystem.ContinuousPageNumbering = true;
                        reports[0].PaperKind = System.Drawing.Printing.PaperKind.A4;
                        reports[0].CreateDocument();
                        xtraReport.Pages.AddRange(reports[0].Pages);
                        temp.Dispose();

                        xtraReport.PrintingSystem.ContinuousPageNumbering = false;
                        string custLedgerPath = AppDomain.CurrentDomain.BaseDirectory + "ExpCustLedger";
                        if (!Directory.Exists(custLedgerPath))
                            Directory.CreateDirectory(custLedgerPath);
                        // The name is ExpCustLedger\Img plus the yyMMdd_HHmmss stamp and .pdf,
                        // with no customer code.
                        strtemp_FileName = custLedgerPath + "\\Img" + DateTime.Now.ToString("yyMMdd_HHmmss") + ".pdf";
                        xtraReport.ExportToPdf(strtemp_FileName);
                    }
                }

                // As in the multi path, the AddonToolSmart option passes false for bConnectPrint.
                bool bConnectPrint = true;

                if (GVar.ConfigDB.AddonToolSmart)
                {
                    bConnectPrint = false;
                }

                DataTable ctTable = CustomerContactTable.GetDataTableWithCustomerCode(fbCustomersBuy.Code);

                string title;
                // When the setting is on, the title uses comp_alias, not comp_name.
                if (bool.Parse(m_cfgForm.GetValue("매입_매출처원장_메일제목거래처", false.ToString())))
                    title = String.Format("[{0}]거래원장", comInfo["comp_alias"].ToString());
                else
                    title = String.Format("[{0}]거래원장", GVar.LoginUser.OfficeName);

                // The window gets comp_alias as the recipient name, the validated email, the
                // single attachment path and the row's email_add value.
                SendEmailWindow emailWnd = new SendEmailWindow(GVar.ConfigEmail, GVar.LoginUser.OfficeName, comInfo["comp_alias"].ToString(), email, strtemp_FileName, GVar.CRYPT_KEY, nEmailPort, title, bConnectPrint, comInfo["email_add"].ToString(), ctTable, m_cfgGridMail, GVar.ConfigDB.OptMailCap);
                emailWnd.Owner = Window.GetWindow(this);
                emailWnd.m_nCurPoint = wnd.m_nCurPoint; emailWnd.m_bFixedPoint = wnd.m_bFixedPoint; emailWnd.m_sExprieDate = wnd.m_sExprieDate; emailWnd.m_sPtUserID = wnd.m_sPtUserID; emailWnd.m_sPtUserName = wnd.m_sPtUserName;
                // email_send_date is stamped only when the window returns true; any other result
                // leaves it unchanged.
                if (emailWnd.ShowDialog() == true)
                {
                    string query = "update customers set email_send_date = now() where code=" + comInfo["code"].ToString();
                    GVar.Db.ExecuteNonQuery(query);
                }

                // Shows remarks again under the same condition that hid it, so the column is
                // hidden only while the file is produced.
                if (isChecked[9] == true && m_bIsVisibleRemarks)
                    dataGrid1.SetColumnHidden("remarks", false);
                #endregion
            }

            // Reached on both paths unless an earlier return fired; the multi path already set
            // Arrow before its multi-send window.
            Cursor = Cursors.Arrow;
        }

        // 매입/매출 계산서에서 매입/매출처 원장을 호출한다. (잔고행에 대해서만 choice 한다.)
        public void RefreshSheetFromCustomerBalance(string _code, string _name, bool _Visible, DateTime _dtpDate1, DateTime _dtpDate2)
        {
            // The customer box and date range are filled first, so a refresh made now or later
            // uses these values.
            fbCustomersBuy.SetTextCode(_code, _name);
            dtpDate.SelectedDate1 = _dtpDate1;
            dtpDate.SelectedDate2 = _dtpDate2;

            // When visible, the ledger reloads at once; otherwise only m_bRefresh is set and no
            // query runs here.
            if (_Visible)
            {
                RefreshSheet(dataGrid1, false, 0, false);           // 거래처 원장 출력함수
            }
            else
            {
                m_bRefresh = true;
            }
        }

        // 프로젝트별 보기 버튼을 클릭..
        private void chkShowProject_Click(object sender, RoutedEventArgs e)
        {
            // Saves the check state as text, and a null IsChecked is saved as an empty string.
            // RefreshSheetTrans reads chkShowProject.IsChecked directly, not this saved value.
            m_cfgForm.SetValue("매입_매출처원장_프로젝트별조회", chkShowProject.IsChecked.ToString());
        }
        #endregion

        #region Display_Work - 화면 디스플레이 작업 Opetion에 따라 쿼리를 구성 후 Sheet에 출력함.
        #region RefreshSheetTrans 매입 매출 거래원장에서 새액셀 만들기
        /// <summary>
        /// Builds m_dtTable_Trans as opening-balance rows per customer and transnum, each followed
        /// by its sale rows and then its receipt rows. The rows are sorted by the screen's order
        /// options, and Refresh_Sheet2_Trans finishes the work. Leaves m_dtTable_Trans null when
        /// filtering removes every row.
        /// </summary>
        private void RefreshSheetTrans()
        {
            // Clearing these first stops tables from an earlier run being matched against new base
            // rows. Receipts are loaded only without a product filter, so a stale
            // m_dt_RsRecv_Trans would otherwise be reused.
            m_dtTable_Trans = null;
            m_dtTable2_Trans = null;
            m_dt_RsSale_Trans = null;
            m_dt_RsRecv_Trans = null;

            string strWHERE = string.Empty;
            // sDateFrom goes to Refresh_Sheet_1_RsBase_Trans. sDateTo is the day before the start
            // date in yyyy-MM-dd form, e.g. a start on the 5th gives the 4th, and is used for
            // period totals.
            string sDateFrom = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1) + "-01";
            string sDateTo = GMod.AddDay(dtpDate.SelectedDate1, -1, "yyyy-MM-dd");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                if (chkShowProject.IsChecked == true)
                {
                    sDateFrom = "0000-00-01"; // 프로젝트별 원장을 보는 경우에는 전기이월(0000-00-00) 금액은 표시되지 않도록
                }
            }
            // FindBox의 ESC버튼을 누르거나 거래처 검색 코드가 없을 경우, Group Code로 조회
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                // A single chosen customer replaces the office, biztype and hidden filters; with
                // no customer, the list is limited to this office's customers or shared ones.
                if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                {
                    strWHERE += string.Format(" AND c.code = {0}", fbCustomersBuy.Code); // 거래처 검색
                }
                else
                {
                    // With AddonMarsaYn the office is the screen's m_iOcode; otherwise it is the
                    // login office.
                    if (GVar.ConfigDB.AddonMarsaYn)
                        strWHERE += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", m_iOcode);
                    else
                        strWHERE += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", GVar.LoginUser.OfficeCode);
                    // biztype 2 is included alongside the current m_BizMode value, e.g. an
                    // m_BizMode of 1 gives "biztype = 2 OR biztype = 1".
                    strWHERE += " AND (c.biztype = 2" +
                                " OR c.biztype = " + ((int)m_BizMode).ToString() + ")";
                    // Hidden customers are left out unless isChecked[11] is set.
                    if (!isChecked[11])
                        strWHERE += " AND c.hidden = 0";
                }
            }
            else
            {
                // ResultMutiCode is appended right after "c.code ", so it must carry its own
                // operator and value list.
                strWHERE += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
            }

            // cmbCharge index 0 filters on charge_code and index 1 on charge_code2; other indexes,
            // or an empty fbEmployees.Code, add nothing.
            switch (cmbCharge.SelectedIndex)
            {
                case 0:
                    if (fbEmployees.Code != string.Empty)
                    {
                        strWHERE = strWHERE + " AND c.charge_code = " + fbEmployees.Code;
                    }
                    break;
                case 1:
                    if (fbEmployees.Code != string.Empty)
                    {
                        strWHERE = strWHERE + " AND c.charge_code2 = " + fbEmployees.Code;
                    }
                    break;
            }

            // 원장 담당자표시 추가
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // Without the total-customer right, only customers whose charge_code is the
                // logged-in user remain.
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                    strWHERE += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
            }
            else
            {
                // Without the "(GV)OtherCustCharge_3CS" right, the user must be one of the two
                // charge people; the two appends form a single parenthesised OR.
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE))
                {
                    strWHERE += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    strWHERE += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }

            string sWHERE_PCODE = string.Empty;
            // The product filter is taken in this order: a multi-selection first, then a positive
            // product code, then the typed name.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sWHERE_PCODE = " AND b.pcode = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    // The name is matched with LIKE after backslashes are escaped and quotes
                    // doubled. No wildcards are added, so plain text matches only the whole name.
                    sWHERE_PCODE = " AND b.pname LIKE '" + (fbProduct.Text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";
                }
            }
            else
            {
                sWHERE_PCODE = string.Format(" AND b.pcode  {0}", fbProduct.ResultMutiCode);
            }
			
			// ---------------------------- [과세/ 비과세 / 영세] 조회 조건 추가 -----------------------------------
			// 부가세구분 ( 0 : 미수정 , 1 : 과세 , 2 : 비과세 , 3 : 영세 ) 
			if (cmbProdVat.SelectedIndex > 0)
            {
                // Index 0 means no VAT filter; otherwise tax_type is the index minus one, e.g.
                // index 2 filters tax_type 1.
                sWHERE_PCODE += " AND b.tax_type = " + (cmbProdVat.SelectedIndex - 1).ToString();
            }

            // Base rows use only the customer filter, while sale rows also get the product filter.
            Refresh_Sheet_1_RsBase_Trans(strWHERE, sDateFrom, sWHERE_PCODE);
            // Refresh2(해당 제품까지 조회된 상태에서 마지막 품목의 잔고이다. + 데이터가 없는 전기이월 발생)
            Refresh_Sheet_3_RsSale_Trans(strWHERE + sWHERE_PCODE);
            // Receipts load only without a product filter; with one, m_dt_RsRecv_Trans stays null
            // and only sales are attached.
            if (sWHERE_PCODE == string.Empty)
            {
                Refresh_Sheet_4_RsRecv_Trans(strWHERE);
            }

            // 옵션에 관련된 데이터테이블 넘기기
            int i = 0;
            DataRow[] rowTrans2 = null;
            DataRow[] rowTrans3 = null;
            DataColumn dataColumn = null;
            // These columns are added so that sale and receipt rows can be copied in through
            // ItemArray, which assigns values by position. The base columns plus these, including
            // the optional box_price, must therefore line up with the columns of those tables.
            dataColumn = new DataColumn("price", typeof(System.Double));
            m_dtTable_Trans.Columns.Add(dataColumn);
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                dataColumn = new DataColumn("box_price", typeof(System.Double));
                m_dtTable_Trans.Columns.Add(dataColumn);
            }
            dataColumn = new DataColumn("pricetype", typeof(System.String));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("qty", typeof(System.Double));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("sup_amt", typeof(System.Double));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("vat", typeof(System.Double));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("dc", typeof(System.Double));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("tot_amt", typeof(System.Double));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("box_qty", typeof(System.Double));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("bowl_qty", typeof(System.Double));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("pce_qty", typeof(System.Double));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("dc_1", typeof(double));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("amount", typeof(double));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("sumval", typeof(double));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("usepoint", typeof(double));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("data_created", typeof(string));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("data_updated", typeof(string));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("data_creator", typeof(int));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("data_updater", typeof(int));
            m_dtTable_Trans.Columns.Add(dataColumn);
            dataColumn = new DataColumn("remainAmount", typeof(double));        // [미수금] 컬럼으로 수기입력장을 대체
            m_dtTable_Trans.Columns.Add(dataColumn);

            // The loop walks base rows by index while rows are inserted and deleted, so i is moved
            // by hand.
            while (i < m_dtTable_Trans.Rows.Count)
            {
                // [옵션선택 : 미체크] 거래 내역이 없는 경우 매출 또는 매입 원장을 표시 제외하는 로직
                rowTrans2 = null;
                rowTrans3 = null;
                if (m_dt_RsSale_Trans != null)
                {
                    // Select matches on the base row's code and transnum, both placed unquoted in
                    // the filter text.
                    rowTrans2 = m_dt_RsSale_Trans.Select("code = " + m_dtTable_Trans.Rows[i]["code"] + " and transnum = " + m_dtTable_Trans.Rows[i]["transnum"]);
                }
                if (m_dt_RsRecv_Trans != null)
                {
                    rowTrans3 = m_dt_RsRecv_Trans.Select("code = " + m_dtTable_Trans.Rows[i]["code"] + " and transnum = " + m_dtTable_Trans.Rows[i]["transnum"]);
                }
                // [옵션 X : 미체크] 거래내역이 없는 경우 매출 또는 매입원장을 표시 제외하는 로직
                if (isChecked[10])
                {
                    // With isChecked[10] set and isChecked[21] not set, a base row with no sales
                    // and no receipts is deleted. AcceptChanges removes it, so i already points at
                    // the next row and is not increased.
                    if ((rowTrans2 == null || rowTrans2.Length == 0) && (rowTrans3 == null || rowTrans3.Length == 0) && !isChecked[21])
                    {
                        m_dtTable_Trans.Rows[i].Delete();
                        m_dtTable_Trans.AcceptChanges();
                        continue;
                    }
                }
				

				if (rowTrans2 != null) 
                {
                    for (int j = 0; j < rowTrans2.Length; j++)
                    {
                        DataRow dataRow = m_dtTable_Trans.NewRow();
                        dataRow.ItemArray = rowTrans2[j].ItemArray;
                        // Each copy goes right after the rows already placed. E.g. a base row at 0
                        // with two sales and one receipt puts them at 1, 2 and 3 and leaves i at
                        // 3, and the i++ below moves to the next base row at 4.
                        m_dtTable_Trans.Rows.InsertAt(dataRow, ++i);
                    }
                }
                if (rowTrans3 != null)
                {
                    for (int j = 0; j < rowTrans3.Length; j++)
                    {
                        DataRow dataRow = m_dtTable_Trans.NewRow();
                        dataRow.ItemArray = rowTrans3[j].ItemArray;
                        m_dtTable_Trans.Rows.InsertAt(dataRow, ++i);
                    }
                }
                i++;
            }
			
			// 옵션선택에 따른 sort문 작성 (Sheet정렬시 3250에서)

			string sSort = string.Empty; 
            // Builds the DataView sort key. Order 0, grouping 0, no product filter, no project
            // view and isChecked[5] off give " code, transnum, comp_name, comp_alias, dealdate,
            // data_type, midx, seq, data_created, balance".
            if (cmbOrderBY.SelectedIndex == 0)
            {
                sSort += " code, transnum, comp_name, comp_alias";
            }

            else if (cmbOrderBY.SelectedIndex == 1)
            {
                sSort += " comp_name, comp_alias, code";
            }
            else
            {
                // Order index 2 puts data_created first, and the check below keeps it from being
                // added a second time.
                sSort += "data_created, code, comp_name, comp_alias";
            }
            if (GVar.ConfigDB.AddonProjectManage)
            {
                if (chkShowProject.IsChecked == true)
                {
                    sSort += ", const_code "; // 프로젝트별 조회시 현장코드 추가
                }
            }
            sSort += ", dealdate";
            // dealnum is a sort key only when grouping index 0 is combined with isChecked[5].
            if (cmbGroupBy.SelectedIndex == 0 && isChecked[5])
            {
                sSort += ", dealnum";
            }
            if (sWHERE_PCODE == string.Empty)   //20200102, 매출계산서 제품별보기 관련 : 제품별 검색일 경우 데이터보기 타입보다 거래일시 순으로
            {
                sSort += ", data_type";
            }
            if (cmbGroupBy.SelectedIndex == 0)
            {
                sSort += ", midx, seq";
            }
            if (cmbOrderBY.SelectedIndex != 2)
            {
                sSort += ", data_created";
            }
            if (sWHERE_PCODE == string.Empty)
            {
                sSort += ", balance";
            }

            // Sorting through DefaultView and ToTable replaces m_dtTable_Trans with a new table in
            // that order; every column named in sSort must exist in it.
            DataView dv = m_dtTable_Trans.DefaultView;
            dv.Sort = sSort;
            m_dtTable_Trans = dv.ToTable();

            // With isChecked[10] set, an empty result stops here, before period totals, leaving
            // the table null.
            if (m_dtTable_Trans.Rows.Count == 0 && isChecked[10])
            {
                m_dtTable_Trans = null;
                return;
            }

            // Period totals load with the customer filter and the day before the start date.
            Refresh_Sheet2_Trans(strWHERE, sDateTo);        // 기간 합계
            // If the table is still empty after the totals, it is set to null.
            if (m_dtTable_Trans.Rows.Count == 0 && m_dtTable_Trans.Rows.Count == 0)
            {
                m_dtTable_Trans = null;
                return;
            }
        }
        #endregion
        /// <summary>
        /// Builds and runs the query for opening-balance rows, joining customers to
        /// customer_begin_balance_trans and to the charge employee, filtered by _sWHERE. Each
        /// detail column gets an empty or zero placeholder, so these rows share a column layout
        /// with the sale and receipt rows copied in later. The INNER JOIN on employees drops
        /// customers whose charge_code has no employees row.
        /// </summary>
        private void Refresh_Sheet_1_RsBase_Trans(string _sWHERE, string _sDateFrom, string _sWHERE_PCODE)
        {
            string sLoadSql = string.Empty;

            sLoadSql += " SELECT b.transnum, c.code";

            // With a product filter, or with a project chosen under AddonProjectManage, the
            // opening balance shows as zero; otherwise it comes from the column named by
            // m_sFieldName.
            if (_sWHERE_PCODE != string.Empty || GVar.ConfigDB.AddonProjectManage && (fbProject.Code != string.Empty))
            {
                sLoadSql += ", '0' + 0.0 AS balance";
            }
            else
            {
                sLoadSql += ", b." + m_sFieldName + " AS balance";
            }

            // data_type is 0 for every opening-balance row.
            sLoadSql += ", c.comp_name, c.comp_alias, c.telno, c.hpno, c.faxno, c.ceo_name, CONCAT(c.zipcode , ' ', c.addr_m , ' ', c.addr_d) AS address, 0 AS data_type ";
            sLoadSql += ", c.code2 AS ccode2";
            if (cmbGroupBy.SelectedIndex == 0 && isChecked[5])
            {
                // Optional placeholders follow fixed conditions: dealdate_recv with grouping 0 and
                // isChecked[5], project columns with AddonProjectManage, dealdate_month unless
                // isChecked[1], and rname and rcname with AddonWms.
                sLoadSql += ", '' AS dealdate_recv";
            }
            sLoadSql += ", '' AS dealdate, '' AS dealnum, '' AS remarks, '' AS pname, '' AS pnorm, '' AS unit";
            sLoadSql += ", '' AS midx, '0' + 0 AS seq, '' AS taxno, '' AS color, '' AS color_name";
            sLoadSql = sLoadSql + ", '' AS submemo, '' AS dealidx, '' AS nidx";

            if (GVar.ConfigDB.AddonProjectManage)
            {
                sLoadSql = sLoadSql + ", null AS const_code, '' AS const_name, 0 AS ord";
                sLoadSql = sLoadSql + ", '' AS cust_charge_name, '' as constrt_hpno";
            }

            if (!isChecked[1])
            {             // 기간 합계(월별계)
                sLoadSql = sLoadSql + ", '' AS dealdate_month";
            }

            sLoadSql += ", '' AS pcode, '' AS code1, '' AS code2, '' AS pce_bcode1";
            sLoadSql += ", '' AS sname";

            if (GVar.ConfigDB.AddonWms)
            {
                sLoadSql = sLoadSql + ", '' AS rname";         // 입고거래처 0,본점 or 지점
                sLoadSql = sLoadSql + ", '' AS rcname";        // 입고거래처 0,본점 or 지점
            }

            sLoadSql += ", '' AS taxno_yn";

            sLoadSql = sLoadSql + ", '' AS remarks_m";
            sLoadSql = sLoadSql + ", '' AS maker_name";
            // prod_wt, like seq and balance, uses a '0' + 0 expression, giving a numeric zero
            // where most placeholders are empty strings.
            sLoadSql += ", '0' + 0 AS prod_wt";
            // charge_name comes from the joined employees row; cust_email, user_define1 to
            // user_define8 and comp_code come from the customer.
            sLoadSql += ", em.name AS charge_name";
            sLoadSql += ", c.email AS cust_email";
            sLoadSql = sLoadSql + ", c.user_define1 AS user_define1, c.user_define2 AS user_define2";
            sLoadSql = sLoadSql + ", c.user_define3, c.user_define4, c.user_define5";
            sLoadSql = sLoadSql + ", c.user_define6, c.user_define7, c.user_define8";
            sLoadSql = sLoadSql + ", c.code1 AS comp_code";
            sLoadSql += " FROM ((customers AS c";
            sLoadSql = sLoadSql + " INNER JOIN customer_begin_balance_trans AS b ON c.code = b.ccode)";
            sLoadSql = sLoadSql + " INNER JOIN employees AS em ON c.charge_code = em.code)";
            // WHERE 1 = 1 lets every piece of _sWHERE begin with AND.
            sLoadSql += " WHERE 1 = 1";
            sLoadSql += _sWHERE;

            // The result replaces m_dtTable_Trans, which RefreshSheetTrans then extends with
            // columns and detail rows.
            m_dtTable_Trans = GVar.Db.GetDataTable(sLoadSql, true, false);
        }
        #endregion
    }
}
