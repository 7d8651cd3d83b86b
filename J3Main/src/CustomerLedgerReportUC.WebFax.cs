/*
 * Handles toolbar actions of the customer ledger screen: opening a sale slip for the focused
 * ledger row, faxing the ledger through the fax sending service, showing the send log and help,
 * and saving the expiration-date option. The fax flow builds PDFs with CustomerLedgerListReport,
 * logs in through EmailLoginWindow, and compares the point balance with a per-page price from
 * PhpBridgeDialog.GetPrice. For each file it inserts a bizmoashot row, sends the file with
 * BizMoashot, and then either deducts points or flags the row for refund. The login result is
 * copied into the m_nCurPoint, m_bFixedPoint, m_sExprieDate, m_sPtUserID and m_sPtUserName fields
 * and handed to every later dialog, so the login has to come before the send windows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

using MjLib;

using MjWpfControls;

using DevExpress.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.TreeMap;
using DevExpress.Xpf.Charts;

using DevExpress.XtraEditors;

using DevExpress.XtraReports.UI;


using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.BaseClasses.Report;
using MjWpfForms;
using MjWpfForms.PhpBridge;
using MjWpfForms.Email;
using NAudio.CoreAudioApi;
using System.Linq;
using System.Net.Http.Headers;

namespace J3Main
{
    public partial class CustomerLedgerReportUC : MdiChildCommon
    {
        /// <summary>the point-price kinds of the sending service (PhpBridgeDialog.GetPrice / UseTotalPointSave): 6 팩스, as EstimateSaveUC passes it</summary>
        private enum CashInfomationSymbol { Fax = 6 }

        /// <summary>
        /// Opens a sale slip window for the customer of the focused ledger row, dated now. The PC
        /// config value 매출전표등록방식 picks SaleSaveUC for "0", which is also the default, and
        /// SaleSaveUC2 for any other value.
        /// </summary>
        private void bbtnAddSale_ItemClick(object sender, ItemClickEventArgs e)
        {
            DataRowView rv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            // Nothing is focused, or the focused item is not a DataRowView, so there is nothing to
            // open.
            if (rv == null)
                return;

            DataRow d = rv.Row;

            DateTime dealdate = DateTime.Now;
            int nCode = GMod.ConvertToInt(d["code"]);
            string sCompName = d["comp_name"].ToString();

            // A row with code 0 borrows the code of the first row in m_dtTable that has the same
            // comp_code and a nonzero code. Example: a row with comp_code "A1" and code 0 takes
            // code 12 from a row with comp_code "A1" and code 12.
            if (nCode == 0)
            {
                string compCode = d["comp_code"].ToString();
                if (!string.IsNullOrEmpty(compCode))
                {
                    // Null comp_code values compare as empty and null codes count as 0, so only
                    // rows with a real code can match.
                    var matchingRows = m_dtTable.AsEnumerable()
                        .Where(r => (r.Field<string>("comp_code") ?? "") == compCode && r.Field<int?>("code").GetValueOrDefault() != 0);

                    // CopyToDataTable throws on an empty sequence, so an empty clone of m_dtTable
                    // is used when nothing matches.
                    var dtMatching = matchingRows.Any()
                        ? matchingRows.CopyToDataTable()
                        : m_dtTable.Clone();

                    if (dtMatching.Rows.Count > 0)
                    {
                        nCode = GMod.ConvertToInt(dtMatching.Rows[0]["code"]);
                    }

                    dtMatching.Dispose();
                    dtMatching = null;
                }
            }
            // Still 0 after the lookup means no customer is known, so the user is asked to load
            // the sales customer first.
            if (nCode == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05104, ""); // 매출처 정보를 먼저 불러오십시요.
                return;
            }

            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
            {
                MdiChildCommon childWindow = new SaleSaveUC(m_BizMode, -1);
                // When the returned window is the one just created, it receives the date and
                // customer through SetArgs. When another SaleSaveUC instance comes back instead,
                // DoNewSlip starts a new slip in it.
                SaleSaveUC popup = ((MainWindow)Application.Current.MainWindow).MdiChildShow(childWindow, false, true) as SaleSaveUC;
                // A null result means no SaleSaveUC was shown, and the handler ends.
                if (popup == null) return;

                if (popup == childWindow)
                {
                    var args = new Dictionary<string, object>();
                    args.Add("dealdate", dealdate);
                    args.Add("custcode", nCode);
                    args.Add("custname", sCompName);
                    popup.SetArgs(args);
                }
                else
                    popup.DoNewSlip(dealdate, nCode, sCompName);
            }
            else
            {
                // Same flow for the second slip form, but its DoNewSlip is called without the
                // date.
                MdiChildCommon childWindow = new SaleSaveUC2(m_BizMode, -1);
                SaleSaveUC2 popup = ((MainWindow)Application.Current.MainWindow).MdiChildShow(childWindow, false, true) as SaleSaveUC2;
                if (popup == null) return;

                if (popup == childWindow)
                {
                    var args = new Dictionary<string, object>();
                    args.Add("dealdate", dealdate);
                    args.Add("custcode", nCode);
                    args.Add("custname", sCompName);
                    popup.SetArgs(args);
                }
                else
                    popup.DoNewSlip(nCode, sCompName);
            }
        }

        #region 웹팩스
        /// <summary>
        /// Faxes the ledger. Multi-customer path: builds one PDF per customer and sends each to
        /// that customer's fax number. Single-customer path: exports the current ledger once and
        /// sends it to the number entered in BizMoashotWindow. Both paths need a login, a price
        /// lookup and, unless the account has fixed points, enough points.
        /// </summary>
        private void btnShare_Click(object sender, RoutedEventArgs e)
        {
            // At least one grid row must be selected. The data that is sent comes from m_dtTable,
            // not from the selection.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str05435, ""); // 정보를 불러오지 못했습니다.
                return;
            }
            string path = string.Empty; //이미지 경로


            // xrpt collects the generated pages, and its page count is what the price is
            // multiplied by.
            XtraReport xrpt = new XtraReport();
            XtraReport[] dataPrint;

            dataPrint = new XtraReport[1];

            // Captured up front for the single-customer path, which refuses to run without a
            // customer code.
            string cuscode = this.fbCustomersBuy.Code;



            // 비고칸 숨기기
            if (isChecked[9] && m_bIsVisibleRemarks) dataGrid1.SetColumnHidden("remarks", true);


            // Maps a row index to the original pnorm of each payment row (data_type "1"), so that
            // pnorm can be blanked for the report and put back at the end, into this same table
            // even when a multi-customer send has reloaded m_dtTable since.
            Dictionary<int, string> dic = new Dictionary<int, string>();
            DataTable dtBlanked = m_dtTable;
            // When the form option 매입_매출처원장_인쇄시결제정보제외 (default "False") is on, each row with
            // data_type "1" has its pnorm saved in dic under its row index and is then blanked.
            // bool.Parse accepts only "True" or "False" in any letter case.
            if (m_dtTable != null && bool.Parse(m_cfgForm.GetValue("매입_매출처원장_인쇄시결제정보제외", "False")))
            {
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    if (m_dtTable.Rows[i]["data_type"].ToString() == "1")
                    {
                        dic.Add(i, m_dtTable.Rows[i]["pnorm"].ToString());
                        m_dtTable.Rows[i]["pnorm"] = "";
                    }
                }
            }
            // Multi-customer path: taken when either add-on is on and the customer box is empty or
            // holds a multi-selection in ResultMutiCode.
            if ((GVar.ConfigDB.AddonWeblink || GVar.ConfigDB.AddonLedgerReportMultiEmail) && (string.IsNullOrEmpty(fbCustomersBuy.Code) ||  !string.IsNullOrEmpty(fbCustomersBuy.ResultMutiCode)))
            {
                //여러 거래처 팩스발송
                EmailLoginWindow LoginWindow;
                bool? bResult;

                string[] cCodeArr, toname, faxno;

                // Without ledger rows there is no one to send to.
                if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str04998, ""); // 거래처 원장 데이터가 없습니다.
                    return;
                }

                #region 웹팩스 발송 로그인 처리창 출력
                string cCode = string.Empty;
                string strCusComp = string.Empty;
                string femailNo = string.Empty;
                string cuscCode = string.Empty;
                string sPdfPaths = string.Empty;
                // Builds three parallel ';'-joined lists of names, fax numbers and codes, with one
                // entry per customer. A row is skipped when its code matches the previous customer
                // added, so each customer's rows need to be adjacent in m_dtTable.
                foreach (DataRow dr in m_dtTable.Rows)
                {
                    if (dr["code"].ToString() == "") continue;

                    // cCode holds the last customer added. A [전기이월] row with zero remainAmount
                    // neither adds its customer nor updates cCode, so that customer's next row is
                    // tested again.
                    if (cCode == dr["code"].ToString()) continue;
                    else
                    {
                        //전기이월 제외
                        if (!(dr["pname"].ToString() == "[전기이월]" && GMod.ConvertDbToDouble(dr["remainAmount"]) == 0))
                        {
                            if (strCusComp != "")
                                strCusComp = strCusComp + ";" + dr["comp_name"].ToString();
                            else
                                strCusComp = dr["comp_name"].ToString();

                            // An empty fax number becomes a single space. Otherwise the femailNo
                            // != "" test would drop a separator and shift faxno against toname and
                            // cCodeArr.
                            string sFaxNo = dr["faxno"].ToString() == "" ? " " : dr["faxno"].ToString();
                            if (femailNo != "")
                                femailNo = femailNo + ";" + sFaxNo;
                            else
                                femailNo = "" + sFaxNo;

                            if (cuscCode != "")
                                cuscCode = cuscCode + ";" + dr["code"].ToString();
                            else
                                cuscCode = dr["code"].ToString();

                            cCode = dr["code"].ToString();
                        }
                    }
                }
                // Example: rows with codes 5, 5 and 8 give cuscCode "5;8", so cCodeArr is
                // ["5","8"], and toname and faxno also have two entries each.
                cCodeArr = cuscCode.Split(';');
                toname = strCusComp.Split(';');
                faxno = femailNo.Split(';');
                // Passed unchanged to BizMoashotWindow in the one-recipient case.
                int iResultTemp = 0;

                // Login dialog for the fax service. Only a true result continues; any other result
                // ends the handler here.
                LoginWindow = new EmailLoginWindow();
                LoginWindow.Owner = Window.GetWindow(this);
                LoginWindow.m_bChkLogin = true;
                LoginWindow.Title = "웹팩스 발송 서비스 로그인";
                LoginWindow.dpNoticeCS.Visibility = Visibility.Hidden;
                LoginWindow.lbNotice1.Content = "웹팩스 발송 서비스 도입 문의";
                LoginWindow.chkAutoLogin.Visibility = Visibility.Visible;
                LoginWindow.m_bFax = true;
                bResult = LoginWindow.ShowDialog();
                if (bResult == true)
                {
                    // The login's point and account state is stored on this control, so the send
                    // window and the point checks below use it.
                    m_nCurPoint = LoginWindow.m_nCurPoint;
                    m_bFixedPoint = LoginWindow.m_bFixedPoint;
                    m_sExprieDate = LoginWindow.m_sExprieDate;
                    m_sPtUserID = LoginWindow.m_sPtUserID;
                    m_sPtUserName = LoginWindow.m_sPtUserName;
                    // The balance is reloaded from the service by user ID, replacing the value the
                    // login returned.
                    PhpBridgeDialog.GetCurTotalPoint(this.Owner, m_sPtUserID, out m_nCurPoint);

                    // The user can edit the recipient lists. On OK the three arrays are replaced
                    // by the window's m_ToName, m_ToFaxno and m_ToCcode, which drive the rest of
                    // the send.
                    SendMultiFaxWindow wnd = new SendMultiFaxWindow(GVar.ConfigEmail, GVar.LoginUser.OfficeName, toname, faxno, cCodeArr);
                    wnd.Owner = Window.GetWindow(this);
                    Cursor = Cursors.Arrow;

                    wnd.m_nCurPoint = m_nCurPoint;
                    wnd.m_bFixedPoint = m_bFixedPoint;
                    wnd.m_sExprieDate = m_sExprieDate;
                    wnd.m_sPtUserID = m_sPtUserID;
                    wnd.m_sPtUserName = m_sPtUserName;
                    bResult = wnd.ShowDialog();
                    if (bResult == true)
                    {
                        toname = wnd.m_ToName;
                        faxno = wnd.m_ToFaxno;
                        cCodeArr = wnd.m_ToCcode;
                    }
                    else
                        return;
                }
                else
                    return;

                #endregion

                #region DataSource 이미지 생성 부분
                // Report title: resource text followed by the selected date range and a closing
                // ')'.
                string cfgTitle =
                Properties.Resources.Str04545 + " " 
                + dtpDate.SelectedDate1.ToShortDateString()
                + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
                // A second CustomerLedgerReportUC is created only to supply a grid, which
                // InitSpread prepares. This control's RefreshSheet is then called with that grid
                // and one customer code at a time, which reloads m_dtTable.
                CustomerLedgerReportUC cnt = new CustomerLedgerReportUC(this.m_BizMode, m_iOcode);
                MjDataGrid grid = new MjDataGrid();
                grid = cnt.dataGrid1;
                cnt.InitSpread(grid);

                // PDFs are built in cCodeArr order, so the i-th path pairs with the i-th recipient
                // in the send loop below.
                for (int i = 0; i < cCodeArr.Length; i++)
                {
                    RefreshSheet(grid, true, GMod.ConvertToInt(cCodeArr[i]), false);
                    // The reloaded table has fresh pnorm values, so payment rows are blanked again
                    // here. These values are not saved in dic and are not restored.
                    if (m_dtTable != null && bool.Parse(m_cfgForm.GetValue("매입_매출처원장_인쇄시결제정보제외", "False")))
                    {
                        foreach (DataRow drPay in m_dtTable.Rows)
                        {
                            if (drPay["data_type"].ToString() == "1")
                                drPay["pnorm"] = "";
                        }
                    }

                    // 화면 리스트 출력
                    if (m_dtTable != null)
                    {
                        // AddonMarsaYn decides which office code the report gets: m_iOcode when it
                        // is on, the login user's office code when it is off. The two branches are
                        // otherwise the same.
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            path = string.Empty;
                            DataTable dt = new DataTable();
                            // The report works on a copy of the table, which is disposed once
                            // CreateDocument has rendered it.
                            dt = m_dtTable.Copy();
                            // Clearing xrpt first leaves only this customer's pages in the
                            // exported PDF.
                            xrpt.Pages.Clear();
                            dataPrint[0] = new BaseClasses.Report.CustomerLedgerListReport(dt, m_BizMode, m_iOcode, cfgTitle, true);
                            //4. 출력 설정값을 변경하고자 할때 사용
                            dataPrint[0].PrintingSystem.ContinuousPageNumbering = true;
                            // The paper size is set before CreateDocument so the pages are laid
                            // out on A4.
                            dataPrint[0].PaperKind = System.Drawing.Printing.PaperKind.A4;
                            dataPrint[0].CreateDocument();
                            xrpt.Pages.AddRange(dataPrint[0].Pages);

                            dt.Dispose();
                        }
                        else
                        {
                            path = string.Empty;
                            DataTable dt = new DataTable();
                            dt = m_dtTable.Copy();
                            xrpt.Pages.Clear();
                            dataPrint[0] = new BaseClasses.Report.CustomerLedgerListReport(dt, m_BizMode, GVar.LoginUser.OfficeCode, cfgTitle, true);
                            //4. 출력 설정값을 변경하고자 할때 사용
                            dataPrint[0].PrintingSystem.ContinuousPageNumbering = true;
                            dataPrint[0].PaperKind = System.Drawing.Printing.PaperKind.A4;
                            dataPrint[0].CreateDocument();

                            xrpt.Pages.AddRange(dataPrint[0].Pages);

                            dt.Dispose();
                        }
                        xrpt.PrintingSystem.ContinuousPageNumbering = false;

                        // PDFs are written to an ExpCustLedger folder under the application
                        // directory, which is created on first use.
                        string dir = System.AppDomain.CurrentDomain.BaseDirectory + "ExpCustLedger";
                        if (!Directory.Exists(dir))
                        {
                            Directory.CreateDirectory(dir);
                        }
                        // The file name carries the customer code and a time stamp to the second.
                        // Example: code 12 gives Img_12_yyMMdd_HHmmss.pdf with the current time
                        // filled in.
                        path = dir + "\\Img_" + cCodeArr[i] + "_" + DateTime.Now.ToString("yyMMdd_HHmmss") +
                      ".pdf";
                        xrpt.ExportToPdf(path);


                        if (path != "")
                        {
                            if (sPdfPaths != "")
                                sPdfPaths = sPdfPaths + ";" + path;
                            else
                                sPdfPaths = "" + path;
                        }
                    }
                }

                #endregion

                // filePathArr[i] lines up with toname[i], faxno[i] and cCodeArr[i].
                string[] filePathArr = sPdfPaths.Split(';');
                string[] fromnameArr = new string[toname.Length];

                for (int i = 0; i < fromnameArr.Length; i++)
                {
                    fromnameArr[i] = string.Format("[{0}]거래원장", GVar.LoginUser.OfficeName);
                }
                // More than one recipient is faxed in the loop here. A single recipient goes
                // through BizMoashotWindow instead, where the sender and receiver numbers are
                // entered.
                if (toname.Length > 1)
                {
                    #region 팩스발송
                    ProgressDialog prgs = new ProgressDialog();
                    // The progress bar advances one step per recipient.
                    prgs.Show(this.Owner, "팩스 접수중입니다.", (double)toname.Length);

                    for (int i = 0; i < toname.Length; i++)
                    {
                        // The sender number is left empty for the multi-send, and the receiver is
                        // this recipient's fax number.
                        this.m_bBizMoashotFromTel = "";
                        this.m_bBizMoashotToTel = faxno[i];

                        int nMultiPage = xrpt.Pages.Count;
                        string[] toPathArr = { filePathArr[i] };
                        int ret = -1;
                        double amt = 0;
                        string szPrice;
                        // GetPrice returns a comma-separated string whose first field is the
                        // per-page price, and the amount needed is that price times the page
                        // count. Example: a first field of 50 and 3 pages give 150.
                        if (PhpBridgeDialog.GetPrice(this.Owner, m_sPtUserID, (int)CashInfomationSymbol.Fax, out szPrice))
                        {
                            amt = double.Parse(szPrice.Split(',')[0]) * nMultiPage;
                        }
                        else
                        {
                            MessageBox.Show("팩스 서비스 정보를 확인할 수 없습니다.", "확인");
                            prgs.Close();
                            return;
                        }
                        // Accounts with fixed points skip the balance check. Otherwise, a balance
                        // below amt stops the whole send, including recipients not yet processed,
                        // while faxes already accepted stay sent.
                        if (m_bFixedPoint == false && m_nCurPoint < amt)
                        {
                            MessageBox.Show("잔여포인트가 부족해서 팩스를 보낼 수 없습니다." + "잔여 포인트: " + m_nCurPoint.ToString() + "\n\n" + "필요 포인트:" + amt.ToString(), "확인"); // 잔여포인트가 부족해서 팩스를 보낼 수 없습니다.
                            prgs.Close();
                            return;
                        }

                        string sUsePointJson = string.Empty;
                        // toPathArr holds one file, so this loop runs once per recipient.
                        for (int j = 0; j < toPathArr.Length; j++)
                        {
                            string sql = string.Empty;


                            // The bizmoashot row is written before the send so its code can tag
                            // the fax. usepoint stores price times pages, and ccode stores this
                            // recipient's customer code.
                            sql = string.Format("INSERT INTO bizmoashot (gubun, biztype, midx, type, faxno, data_creator, data_created, usepoint, ccode) Values (7, -1, -1, 1, '{0}', {1}, NOW(), {2},{3})", EscapeSqlText(m_bBizMoashotToTel), GVar.LoginUser.UserCode, double.Parse(szPrice.Split(',')[0]) * nMultiPage, GMod.ConvertToInt(cCodeArr[i]));

                            GVar.Db.ExecuteNonQuery(sql);

                            // Read right after the INSERT so that it returns this row's code.
                            int iLastID = GVar.Db.GetLastInsertID();
                            // 64-bit and 32-bit processes call different entry points with the
                            // same arguments. The fax is tagged with the database user and the row
                            // code joined by "__".
                            if (GVar.is64Bit == true)
                            {
                                ret = CallaVel.BaseClasses.BizMoashot.MoashotSendFAX_64("ralnetia", Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY), m_bBizMoashotFromTel, m_bBizMoashotToTel, toPathArr[j], GVar.Db.DbUser + "__" + iLastID.ToString(), m_sPtUserID, "");
                            }
                            else
                            {
                                ret = CallaVel.BaseClasses.BizMoashot.MoashotSendFAX("ralnetia", Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY), m_bBizMoashotFromTel, m_bBizMoashotToTel, toPathArr[j], GVar.Db.DbUser + "__" + iLastID.ToString(), m_sPtUserID, "");
                            }

                            // A return of 0 counts as accepted, and only then are points deducted.
                            // Any other value sets result 2 and refund_yn 1 on the row and moves
                            // on to the next recipient.
                            if (ret == 0)
                            {
                                // If the deduction fails, the row is flagged for refund and the
                                // send stops. If it succeeds, titlename is set to the user ID and
                                // row code joined by "__".
                                if (PhpBridgeDialog.UseTotalPointSave(Owner, m_sPtUserID, double.Parse(szPrice.Split(',')[0]) * nMultiPage, (int)CashInfomationSymbol.Fax, iLastID.ToString(), toname[i] + " " + m_bBizMoashotToTel + " 원장", out sUsePointJson) == false)
                                {
                                    MessageBox.Show("통합포인트 차감시 오류가 발생하였습니다.", Properties.Resources.Str01055); // 웹메일서비스
                                    sql = string.Format("UPDATE bizmoashot SET refund_yn = 1 WHERE code = {0}", iLastID);
                                    GVar.Db.ExecuteNonQuery(sql);
                                    prgs.Close();
                                    return;
                                }
                                else
                                {
                                    sql = string.Format("UPDATE bizmoashot SET titlename = '{0}' WHERE code = {1}", EscapeSqlText(m_sPtUserID + "__" + iLastID.ToString()), iLastID);
                                    GVar.Db.ExecuteNonQuery(sql);
                                }
                            }
                            else
                            {
                                sql = string.Format("UPDATE bizmoashot SET result = 2, refund_yn = 1 WHERE code = {0}", iLastID);
                                GVar.Db.ExecuteNonQuery(sql);
                            }
                        }
                        prgs.Increase();
                    }
                    prgs.Close();
                    System.Windows.MessageBox.Show("팩스 접수가 완료되었습니다.", "확인");
                    #endregion 팩스발송
                }

                else
                {
                    #region 웹팩스 서비스
                    CustomerContactTable.GetDataTableWithCustomerCode(cCodeArr[0]);

                    // The receiver number is prefilled from the faxno cell of row 0 of dataGrid1.
                    BizMoashotWindow wndw = new BizMoashotWindow(GVar.ConfigDB,"", ((Object)dataGrid1.GetCellValue(0, "faxno")).ToString(), "", iResultTemp);
                    wndw.Owner = Window.GetWindow(this);
                    wndw.m_nCurPoint = m_nCurPoint;
                    wndw.m_bFixedPoint = m_bFixedPoint;
                    wndw.m_sExprieDate = m_sExprieDate;
                    wndw.m_sPtUserID = m_sPtUserID;
                    wndw.m_sPtUserName = m_sPtUserName;
                    bool? bResult1 = wndw.ShowDialog();

                    if (bResult1 == true)
                    {
                        // The numbers entered in the window replace the sender and receiver fields
                        // used in the send below.
                        m_bBizMoashotFromTel = wndw.m_FromTel;
                        m_bBizMoashotToTel = wndw.m_ToTel;
                        int nMultiPage = xrpt.Pages.Count;
                        // path is the last PDF written by the loop above.
                        string[] toPathArr = { path };
                        ProgressDialog prgs = new ProgressDialog();
                        // The progress total is the number of files, which is 1 here.
                        prgs.Show(this.Owner, "팩스 접수중입니다.", (double)toPathArr.Length);

                        int ret = -1;
                        double amt = 0;
                        string szPrice;
                        if (PhpBridgeDialog.GetPrice(this.Owner, m_sPtUserID, (int)CashInfomationSymbol.Fax, out szPrice))
                        {
                            amt = double.Parse(szPrice.Split(',')[0]) * nMultiPage;
                        }
                        else
                        {
                            MessageBox.Show("팩스 서비스 정보를 확인할 수 없습니다.", "확인");
                            prgs.Close();
                            return;
                        }
                        if (m_bFixedPoint == false && m_nCurPoint < amt)
                        {
                            MessageBox.Show("잔여포인트가 부족해서 팩스를 보낼 수 없습니다."  + "잔여 포인트: " + m_nCurPoint.ToString() + "\n\n" + "필요 포인트:" + amt.ToString(), "확인"); // 잔여포인트가 부족해서 팩스를 보낼 수 없습니다.
                            prgs.Close();
                            return;
                        }

                        string sUsePointJson = string.Empty;
                        for (int j = 0; j < toPathArr.Length; j++)
                        {
                            string sql = string.Empty;


                            // ccode is the single remaining customer's code, taken from
                            // cCodeArr[0].
                            sql = string.Format("INSERT INTO bizmoashot (gubun, biztype, midx, type, faxno, data_creator, data_created, usepoint, ccode) Values (7, -1, -1, 1, '{0}', {1}, NOW(), {2}, {3})", EscapeSqlText(m_bBizMoashotToTel), GVar.LoginUser.UserCode, double.Parse(szPrice.Split(',')[0]) * nMultiPage, GMod.ConvertToInt(cCodeArr[0]));

                            GVar.Db.ExecuteNonQuery(sql);

                            int iLastID = GVar.Db.GetLastInsertID();

                            if (GVar.is64Bit == true)
                            {
                                ret = CallaVel.BaseClasses.BizMoashot.MoashotSendFAX_64("ralnetia", Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY), m_bBizMoashotFromTel, m_bBizMoashotToTel, toPathArr[j], GVar.Db.DbUser + "__" + iLastID.ToString(), m_sPtUserID, "");
                            }
                            else
                            {
                                ret = CallaVel.BaseClasses.BizMoashot.MoashotSendFAX("ralnetia", Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY), m_bBizMoashotFromTel, m_bBizMoashotToTel, toPathArr[j], GVar.Db.DbUser + "__" + iLastID.ToString(), m_sPtUserID, "");
                            }

                            if (ret == 0)
                            {
                                // The text attached to the point use is built from the customer
                                // box text rather than from the recipient list.
                                if (PhpBridgeDialog.UseTotalPointSave(Owner, m_sPtUserID, double.Parse(szPrice.Split(',')[0]) * nMultiPage, (int)CashInfomationSymbol.Fax, iLastID.ToString(), this.fbCustomersBuy.Text + " " + m_bBizMoashotToTel + " 원장", out sUsePointJson) == false)
                                {
                                    MessageBox.Show("통합포인트 차감시 오류가 발생하였습니다.", Properties.Resources.Str01055); // 웹메일서비스
                                    sql = string.Format("UPDATE bizmoashot SET refund_yn = 1 WHERE code = {0}", iLastID);
                                    GVar.Db.ExecuteNonQuery(sql);
                                    prgs.Close();
                                    return;
                                }
                                else
                                {
                                    sql = string.Format("UPDATE bizmoashot SET titlename = '{0}' WHERE code = {1}", EscapeSqlText(m_sPtUserID + "__" + iLastID.ToString()), iLastID);
                                    GVar.Db.ExecuteNonQuery(sql);
                                }
                            }
                            else
                            {
                                sql = string.Format("UPDATE bizmoashot SET result = 2, refund_yn = 1 WHERE code = {0}", iLastID);
                                GVar.Db.ExecuteNonQuery(sql);
                            }
                            prgs.Increase();
                        }
                        prgs.Close();
                        System.Windows.MessageBox.Show("팩스 접수가 완료되었습니다.", "확인");
                    }
                    #endregion 웹팩스 서비스
                }
                // Reloads dataGrid1 through RefreshSheet with customer code 0 once the
                // multi-customer branch finishes.
                RefreshSheet(dataGrid1, false, 0, false);
            }
            else
            {
                #region 화면 리스트 출력
                // Single-customer path: needs ledger data, no multi-selection, and a customer code
                // that exists in customers.
                if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str04998, ""); // 거래처 원장 데이터가 없습니다.
                    return;
                }
                // Without the add-ons, a multi-selection cannot be faxed from here.
                if (fbCustomersBuy.ResultMutiCode != ""
                    && fbCustomersBuy.ResultMutiCode != null)
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str05591, ""); // 팩스로 보낼 원장을 먼저 조회해주세요.
                    return;
                }
                if (cuscode == null || cuscode.Equals(""))
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str05591, ""); // 팩스로 보낼 원장을 먼저 조회해주세요.
                    return;
                }

                // The code passes through ConvertToInt before it is placed into the query text.
                DataRow drCus = GVar.Db.GetDataRow("SELECT * FROM customers WHERE code = " + GMod.ConvertToInt(cuscode));
                if (drCus == null)
                {
                    MsgBox.ShowError(Properties.Resources.Str05575, ""); // 선택된 거래처가 없습니다.
                    return;
                }

                // Wait cursor while the file is prepared. It is set back to Arrow before the login
                // dialog.
                Cursor = Cursors.Wait;

                string cfgTitle =
                    Properties.Resources.Str04545 + " "
                    + dtpDate.SelectedDate1.ToShortDateString()
                    + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";

                DataTable dt = new DataTable();
                dt = m_dtTable.Copy();
                // With m_bIsEmailExcel set, no report is built. The fax sends the file at ExpExcel
                // under GVar.ExcelFileName, using the extension chosen by the ExcelExtension
                // setting, and this method does not write that file.
                if (m_bIsEmailExcel == true)
                {
                    string tmpExt = string.Empty;
                    if (global::J3Main.Properties.Settings.Default.ExcelExtension == 1) // 1: xlsx, 0: xls (GMod.ExportToExcel)
                    {
                        tmpExt = ".xlsx";
                    }
                    else
                    {
                        tmpExt = ".xls";
                    }
                    path = System.AppDomain.CurrentDomain.BaseDirectory + "\\ExpExcel\\" + GVar.ExcelFileName + tmpExt;
                }
                else
                {
                    // Same office code rule as in the multi-customer path.
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        dataPrint[0] = new BaseClasses.Report.CustomerLedgerListReport(dt, m_BizMode, m_iOcode, cfgTitle, true);
                    }
                    else
                    {
                        dataPrint[0] = new BaseClasses.Report.CustomerLedgerListReport(dt, m_BizMode, GVar.LoginUser.OfficeCode, cfgTitle, true);
                    }
                    //4. 출력 설정값을 변경하고자 할때 사용
                    dataPrint[0].PrintingSystem.ContinuousPageNumbering = true;
                    dataPrint[0].PaperKind = System.Drawing.Printing.PaperKind.A4;
                    dataPrint[0].CreateDocument();
                    xrpt.Pages.AddRange(dataPrint[0].Pages);

                    dt.Dispose();
                    xrpt.PrintingSystem.ContinuousPageNumbering = false;

                    string dir = System.AppDomain.CurrentDomain.BaseDirectory + "ExpCustLedger";
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    // One PDF named Img plus the current time stamp, written into the same
                    // ExpCustLedger folder.
                    path = dir + "\\Img" + DateTime.Now.ToString("yyMMdd_HHmmss") + ".pdf";
                    xrpt.ExportToPdf(path);
                }

                #endregion

                CustomerContactTable.GetDataTableWithCustomerCode(cuscode);

                // 비고칸 숨기기 해제
                if (isChecked[9] && m_bIsVisibleRemarks) dataGrid1.SetColumnHidden("remarks", false);

                #region 웹팩스 발송 서비스 도입
                // Here the login follows file creation, whereas the multi-customer path logs in
                // before any PDF is built.
                Cursor = Cursors.Arrow;
                EmailLoginWindow wnd = new EmailLoginWindow();
                wnd.Owner = this.Owner;
                wnd.m_bChkLogin = true;
                wnd.Title = "웹팩스 발송 서비스 로그인";
                wnd.dpNoticeCS.Visibility = Visibility.Hidden;
                wnd.lbNotice1.Content = "웹팩스 발송 서비스 도입 문의";
                wnd.chkAutoLogin.Visibility = Visibility.Visible;
                wnd.m_bFax = true;
                bool? iResult = wnd.ShowDialog();
                if (iResult == true)
                {
                    this.m_nCurPoint = wnd.m_nCurPoint;
                    this.m_bFixedPoint = wnd.m_bFixedPoint;
                    this.m_sExprieDate = wnd.m_sExprieDate;
                    this.m_sPtUserID = wnd.m_sPtUserID;
                    this.m_sPtUserName = wnd.m_sPtUserName;

                    int iResultTemp = 0;
                    // The balance is reloaded by user ID, replacing the value the login returned.
                    PhpBridgeDialog.GetCurTotalPoint(this.Owner, m_sPtUserID, out m_nCurPoint);

                    // The receiver number is prefilled from the faxno cell of row 0 of dataGrid1.
                    BizMoashotWindow wndw = new BizMoashotWindow(GVar.ConfigDB, "", ((Object)dataGrid1.GetCellValue(0, "faxno")).ToString(), "", iResultTemp);
                    wndw.Owner = Window.GetWindow(this);
                    wndw.m_nCurPoint = m_nCurPoint;
                    wndw.m_bFixedPoint = m_bFixedPoint;
                    wndw.m_sExprieDate = m_sExprieDate;
                    wndw.m_sPtUserID = m_sPtUserID;
                    wndw.m_sPtUserName = m_sPtUserName;
                    bool? bResult1 = wndw.ShowDialog();

                    if (bResult1 == true)
                    {
                        this.m_bBizMoashotFromTel = wndw.m_FromTel;
                        this.m_bBizMoashotToTel = wndw.m_ToTel;
                        // The page count of the single report is multiplied by the per-page price
                        // to get the amount needed.
                        int nMultiPage = xrpt.Pages.Count;
                        string[] toPathArr = { path };
                        ProgressDialog prgs = new ProgressDialog();
                        prgs.Show(this.Owner, "팩스 접수중입니다.", (double)toPathArr.Length);

                        int ret = -1;
                        double amt = 0;
                        string szPrice;
                        if (PhpBridgeDialog.GetPrice(this.Owner, m_sPtUserID, (int)CashInfomationSymbol.Fax, out szPrice))
                        {
                            amt = double.Parse(szPrice.Split(',')[0]) * nMultiPage;
                        }
                        else
                        {
                            MessageBox.Show("팩스 서비스 정보를 확인할 수 없습니다.", "확인");
                            prgs.Close();
                            return;
                        }
                        // Fixed-point accounts skip the balance check. Otherwise, too few points
                        // ends the send before any row is inserted.
                        if (m_bFixedPoint == false && m_nCurPoint < amt)
                        {
                            MessageBox.Show("잔여포인트가 부족해서 팩스를 보낼 수 없습니다." + "잔여 포인트: " + m_nCurPoint.ToString() + "\n\n" + "필요 포인트:" + amt.ToString(), "확인"); // 잔여포인트가 부족해서 팩스를 보낼 수 없습니다.
                            prgs.Close();
                            return;
                        }

                        string sUsePointJson = string.Empty;
                        for (int j = 0; j < toPathArr.Length; j++)
                        {
                            string sql = string.Empty;


                            // ccode is the code held in the customer box.
                            sql = string.Format("INSERT INTO bizmoashot (gubun, biztype, midx, type, faxno, data_creator, data_created, usepoint, ccode) Values (7, -1, -1, 1, '{0}', {1}, NOW(), {2}, {3})", EscapeSqlText(m_bBizMoashotToTel), GVar.LoginUser.UserCode, double.Parse(szPrice.Split(',')[0]) * nMultiPage, GMod.ConvertToInt(this.fbCustomersBuy.Code));

                            GVar.Db.ExecuteNonQuery(sql);

                            int iLastID = GVar.Db.GetLastInsertID();

                            if (GVar.is64Bit == true)
                            {
                                ret = CallaVel.BaseClasses.BizMoashot.MoashotSendFAX_64("ralnetia", Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY), m_bBizMoashotFromTel, m_bBizMoashotToTel, toPathArr[j], GVar.Db.DbUser + "__" + iLastID.ToString(), m_sPtUserID, "");
                            }
                            else
                            {
                                ret = CallaVel.BaseClasses.BizMoashot.MoashotSendFAX("ralnetia", Crypto.DecryptAES128(GVar.BIZMOA_PW, GVar.CRYPT_KEY), m_bBizMoashotFromTel, m_bBizMoashotToTel, toPathArr[j], GVar.Db.DbUser + "__" + iLastID.ToString(), m_sPtUserID, "");
                            }

                            // Same outcome handling as the other paths: deduct points on 0,
                            // otherwise mark result 2 and flag for refund.
                            if (ret == 0)
                            {
                                if (PhpBridgeDialog.UseTotalPointSave(Owner, m_sPtUserID, double.Parse(szPrice.Split(',')[0]) * nMultiPage, (int)CashInfomationSymbol.Fax, iLastID.ToString(), this.fbCustomersBuy.Text + " " + m_bBizMoashotToTel + " 원장", out sUsePointJson) == false)
                                {
                                    MessageBox.Show("통합포인트 차감시 오류가 발생하였습니다.", Properties.Resources.Str01055); // 웹메일서비스
                                    sql = string.Format("UPDATE bizmoashot SET refund_yn = 1 WHERE code = {0}", iLastID);
                                    GVar.Db.ExecuteNonQuery(sql);
                                    prgs.Close();
                                    return;
                                }
                                else
                                {
                                    sql = string.Format("UPDATE bizmoashot SET titlename = '{0}' WHERE code = {1}", EscapeSqlText(m_sPtUserID + "__" + iLastID.ToString()), iLastID);
                                    GVar.Db.ExecuteNonQuery(sql);
                                }
                            }
                            else
                            {
                                sql = string.Format("UPDATE bizmoashot SET result = 2, refund_yn = 1 WHERE code = {0}", iLastID);
                                GVar.Db.ExecuteNonQuery(sql);
                            }
                            prgs.Increase();
                        }
                        prgs.Close();
                        System.Windows.MessageBox.Show("팩스 접수가 완료되었습니다.", "확인");
                    }
                }
                #endregion
            }

            // Writes the saved pnorm values back into dtBlanked by row index, so rows must not be
            // reordered or removed in between. This runs only when no earlier return fired, and
            // dic is empty if nothing was blanked at the start.
            if (dtBlanked != null && bool.Parse(m_cfgForm.GetValue("매입_매출처원장_인쇄시결제정보제외", "False")))
            {
                foreach(var a in dic)
                {
                    dtBlanked.Rows[a.Key]["pnorm"] = a.Value;
                }
            }
        }

        /// <summary>
        /// Doubles backslashes and single quotes so a value can sit inside a single-quoted SQL
        /// literal, and turns null into empty. Example: ab'c becomes ab''c.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            if (value == null)
                return string.Empty;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
#endregion
        /// <summary>
        /// Opens the send log modally, passing 7 (the same literal the fax rows store in gubun) and
        /// the current business mode.
        /// </summary>
        private void btnBizMoashot_log_Click(object sender, RoutedEventArgs e)
        {
            // 마사 서비스 로그
            BizMoashotLOG wnd = new BizMoashotLOG(7, m_BizMode);
            wnd.Owner = this.Owner;
            wnd.ShowDialog();
        }

        /// <summary>
        /// Shows a fixed help text about the fax feature.
        /// </summary>
        private void btnhelp_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation("원장의 내용을 팩스로 보낼수 있는 기능입니다.\r\n신양식으로만 전송할 수 있습니다. \r\n1장에 50포인트가 필요합니다.", "");
        }

        /// <summary>
        /// Calls without a routed event are ignored. Otherwise the option 매입_매출처원장_소비기한포함 stores
        /// IsChecked as text: "True", "False", or empty when the state is null.
        /// </summary>
        private void chkExpriation_date_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            m_cfgForm.SetValue("매입_매출처원장_소비기한포함", chkExpriation_date.IsChecked.ToString());

        }
    }
}
