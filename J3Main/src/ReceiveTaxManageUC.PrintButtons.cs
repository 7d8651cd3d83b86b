/*
 * Drives the print and publish buttons of the receive tax list. It works in two modes chosen by
 * rdoRePrn_Take: reprinting rows already numbered in dataGrid1, or publishing rows picked in
 * dataGrid1_Select. Each path checks the selection, loads the issuing office row into
 * m_dtTable_From, opens SaleTaxPrintWindow and then branches on its M_iResult to assign numbers,
 * print on paper, issue electronically, mail, or revoke. SetPrnSetting fills the shared print
 * fields that PaperPrint and ETaxRePrint read. After a change, SaleDataRefresh reloads any open
 * sale panels, found by tag name.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.Email;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// ReceiveTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiveTaxManageUC : MdiChildCommon
    {
        #region 프린트 관련 함수

        /// <summary>
        /// Handles both modes. In reprint mode M_iResult 2 prints on paper, 3 reissues
        /// electronically, 4 prints for email and 5 calls UnPrnTaxNO. In publish mode 1 only
        /// assigns numbers, 2 assigns numbers and prints, 3 issues electronically and 4 assigns
        /// numbers and mails. Any other result does nothing.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string sSql = string.Empty;
            // Starts true and is cleared only when ChkTaxYn returns true. The dialog then hides
            // its electronic and email buttons.
            bool bETaxChk = true;
            bool bSingleCust = false;

            System.Printing.PrintServer objPrintServer = new System.Printing.PrintServer();

            // IsChecked is a nullable bool, so an unset radio (null) falls to the publish branch.
            if (rdoRePrn_Take.IsChecked == true)
            {
                if (m_dtTable == null)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05344, J3Main.Properties.Resources.Str01055);
                    return;
                }

                if (dataGrid1.SelectedItems.Count == 0)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05999, J3Main.Properties.Resources.Str01055);
                    return;
                }

                // When this check returns true, the message is only a warning and the flow goes
                // on. Only the electronic and email buttons of the dialog are hidden later.
                if (ChkTaxYn())
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str06001 + "\n\n" + J3Main.Properties.Resources.Str06000, J3Main.Properties.Resources.Str01055);
                    bETaxChk = false;
                }
                // Picks the office code in this order: the ocode of the first loaded row, then the
                // login user's office if the combo has no selection, then the combo value.
                if (m_dtTable.Rows.Count > 0) m_sOcode = m_dtTable.Rows[0]["ocode"].ToString();
                else if (cmbOffice.SelectedValue == null)
                    m_sOcode = GVar.LoginUser.OfficeCode.ToString();
                else
                    m_sOcode = cmbOffice.SelectedValue.ToString();
                // The flag is false only while the combo is set, so code that reads it can tell
                // this assignment apart from a user choice.
                m_ChangeOcodeSearchYn = false;
                cmbOffice.SelectedValue = m_sOcode;
                m_ChangeOcodeSearchYn = true;

                // The office code goes into the SQL unquoted, so it must be numeric text.
                sSql = " select * from offices where ";
                sSql = sSql + " code = " + m_sOcode;

                // Disposes the previous office table before it is replaced, because the field
                // keeps it between clicks.
                if (m_dtTable_From != null)
                    m_dtTable_From.Dispose();

                m_dtTable_From = GVar.Db.GetDataTable(sSql);

                // With no matching office row nothing can be printed, so the method stops before
                // any dialog opens.
                if (m_dtTable_From.Rows.Count == 0)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05998, J3Main.Properties.Resources.Str01055);
                    return;
                }

                SaleTaxPrintWindow dlg = null;
                // In email mode this branch marks the dialog as already published, while the
                // publish branch passes false. Otherwise the dialog opens in CANCEL mode.
                if (m_Ismail)
                {
                    dlg = new SaleTaxPrintWindow(SaleTaxManageUC.PublishMode.SEND_EMAIL) { isPublished = true };
                }
                else
                {
                    dlg = new SaleTaxPrintWindow(SaleTaxManageUC.PublishMode.CANCEL);
                }
                dlg.Owner = Owner;
                if (bETaxChk == false)
                {
                    dlg.btnNtsPrint.Visibility = Visibility.Collapsed;
                    dlg.btnEmailPrint.Visibility = Visibility.Collapsed;
                }

                // Tells the dialog whether the selected rows count as a single customer. The same
                // flag later decides whether the sub-business settings are read.
                bSingleCust = IsSingleCust(dataGrid1);

                dlg.m_bSingleCust = bSingleCust;

                // Only an explicit false from ShowDialog stops here.
                if (dlg.ShowDialog() == false) return;

                // The sub-business flag defaults to "True". When it is false, s_SubComp keeps
                // whatever value it already had.
                if (bSingleCust)
                {
                    m_bSingleCust_yn = Convert.ToBoolean(GVar.ConfigPC.GetValue("세금계산서_종사업장적용", "True"));
                    if (m_bSingleCust_yn)
                    {
                        s_SubComp = GVar.ConfigPC.GetValue("세금계산서_종사업장코드", "");
                    }
                }

                // Results 2 and 4 both print on paper without provisional numbering (bTempYn
                // false). Only 4 switches PaperPrint to email.
                if (dlg.M_iResult == 2)
                    PaperPrint(false, false);
                else if (dlg.M_iResult == 3)
                    ETaxRePrint();
                else if (dlg.M_iResult == 4)
                    PaperPrint(false, true);
                else if (dlg.M_iResult == 5)
                    UnPrnTaxNO();
            }
            else
            {
                // Publish mode works on the rows picked in dataGrid1_Select and backed by
                // m_dtTable_Select.
                if (m_dtTable_Select == null)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str06005, J3Main.Properties.Resources.Str01055);
                    return;
                }

                if (dataGrid1_Select.SelectedItems.Count == 0)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str06007, J3Main.Properties.Resources.Str01055);
                    return;
                }
                SaleTaxPrintWindow dlg = null;
                if (m_Ismail)
                {
                    dlg = new SaleTaxPrintWindow(SaleTaxManageUC.PublishMode.SEND_EMAIL) { isPublished = false };
                }
                else
                {
                    dlg = new SaleTaxPrintWindow(SaleTaxManageUC.PublishMode.PUBLISH);
                }
                dlg.Owner = Owner;
                bSingleCust = IsSingleCust(dataGrid1_Select);

                dlg.m_bSingleCust = bSingleCust;

                // Unlike the reprint branch, a null result here also cancels.
                if (dlg.ShowDialog() != true) return;

                // Here the office comes from the PC setting, with the login office as the default.
                // int.Parse throws if the stored tax classification is not numeric.
                m_sOcode = GVar.ConfigPC.GetValue("세금계산서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString());
                m_iTaxclassification = int.Parse(GVar.ConfigPC.GetValue("세금계산서회계_세무구분(매출)", "0"));

                if (bSingleCust)
                {
                    m_bSingleCust_yn = Convert.ToBoolean(GVar.ConfigPC.GetValue("세금계산서_종사업장적용", "True"));
                    if (m_bSingleCust_yn)
                    {
                        s_SubComp = GVar.ConfigPC.GetValue("세금계산서_종사업장코드", "");
                    }
                }

                sSql = " select * from offices where ";
                sSql = sSql + " code = " + m_sOcode;

                if (m_dtTable_From != null)
                    m_dtTable_From.Dispose();

                m_dtTable_From = GVar.Db.GetDataTable(sSql);

                if (m_dtTable_From.Rows.Count == 0)
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str05998, J3Main.Properties.Resources.Str01055);
                    return;
                }

                // Card wins over cash when both are checked: card gives 1, cash 2, neither 0.
                if (dlg.chkCard.IsChecked == true)
                    m_iCard_yn = 1;
                else if (dlg.chkCash.IsChecked == true)
                    m_iCard_yn = 2;
                else
                    m_iCard_yn = 0;

                // If neither bill type radio is checked, m_iRecveid_yn keeps its earlier value.
                if (dlg.rdoBillType_Charge.IsChecked == true)
                    m_iRecveid_yn = 0;
                else if (dlg.rdoBillType_Receipt.IsChecked == true)
                    m_iRecveid_yn = 1;

                // The custom date is copied only when its box is checked. Otherwise the flag is
                // false and the older m_dWritedate stays in place.
                m_bWritedate_yn = dlg.chkPrnDateCust.IsChecked.Value;
                if (m_bWritedate_yn == true)
                    m_dWritedate = dlg.dtpPrndate.DateTime;

                m_bDealdate_yn = dlg.chkDealDateCust.IsChecked.Value;
                if (m_bDealdate_yn == true)
                    m_dDealdate = dlg.dtpDealdate.DateTime;

                // Numbers are assigned and the rows leave the list, and only after that succeeds
                // is the account book entry written.
                if (dlg.M_iResult == 1)
                {
                    if (InnerPrn(false) == true) InsertAccountbook_Mast();
                }
                else if (dlg.M_iResult == 2)
                {
                    // InnerPrn(true) assigns numbers provisionally and keeps the rows.
                    // PaperPrint(true) then removes them after a successful print, or rolls back
                    // with UnTempPrnTaxNO.
                    if (InnerPrn(true) == true)
                    {
                        InsertAccountbook_Mast();
                        PaperPrint(true);
                    }
                }
                else if (dlg.M_iResult == 3)
                {
                    // PrnTaxNO(false) must succeed first. The electronic issue and the account
                    // book write then follow in that order.
                    if (PrnTaxNO(false) == true)
                    {
                        ETaxPrint();
                        InsertAccountbook_Mast();
                    }
                }
                else if (dlg.M_iResult == 4)
                {
                    // Same as result 2, but the printout goes to the email flow. The rows are
                    // removed only if the email dialog is not cancelled.
                    if (InnerPrn(true) == true)
                    {
                        InsertAccountbook_Mast();
                        PaperPrint(true, true);
                    }
                }
            }
        }

        /// <summary>
        /// 인쇄및 발행 설정 버튼 클릭
        /// </summary>
        private void btnSetupPrint_Click(object sender, RoutedEventArgs e)
        {
            // Setup mode only edits settings, so the dialog result is ignored.
            SaleTaxPrintWindow dlg = new SaleTaxPrintWindow(SaleTaxManageUC.PublishMode.SETUP) { Owner = Owner };
            dlg.ShowDialog();
        }

        /// <summary>
        /// Exports the grid that belongs to the current mode.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            if (rdoRePrn_Take.IsChecked == true)
                GMod.ExportToExcel(dataGrid1);
            else
                GMod.ExportToExcel(dataGrid1_Select);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Assigns invoice numbers to the selection through PrnTaxNO(true). On failure it shows
        /// Str06002 and returns false. On success, when bTempYn is false, it removes the selected
        /// rows, refreshes the sale panels and shows Str06006. When bTempYn is true the rows stay,
        /// so PaperPrint can finish or undo the numbering.
        /// </summary>
        private bool InnerPrn(bool bTempYn = false)
        {
            this.Cursor = Cursors.Wait;	            //작업중 커서

            bool bResult = false;

            if (PrnTaxNO(true) == false)
            {
                bResult = false;
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str06002, this, false, 1000);
            }
            else
            {
                bResult = true;
                if (bTempYn == false)
                {
                    Delete_Selected();
                    SaleDataRefresh(false);
                    MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str06006, this, false, 1000);
                }
            }

            // The wait cursor set at the start is restored on both the success and the failure
            // path.
            this.Cursor = Cursors.Arrow;	            //작업중 커서
            return bResult;
        }

        /// <summary>
        /// 매출전표쪽 정보 갱신
        /// </summary>
        private void SaleDataRefresh(bool _bDeleteYn = false)
        {
            // Reloads the open sale panels so they show the new tax state. Which panel class is
            // used depends on the sale entry setting, where "0" (the default) means SaleSaveUC and
            // anything else means SaleSaveUC2.
            MdiChildCommon panel = null;
            string sSql = string.Empty;

            // The receive/pay panel is refreshed only when it is open. Its row is matched by
            // m_ReceiveNO.
            panel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("RecvPayManageUC_SALE");
            if (panel != null)
                ((RecvPayManageUC)panel).RefreshBridgeSheetRow(m_ReceiveNO);

            int _iMidx = 0;
            // A value of -1 means no receive record is in focus, so the panel's current master is
            // simply reloaded, as the else branch does.
            if (m_ReceiveNO != -1)
            {
                // When true, the SQL lookup is skipped and the panel's current master or focused
                // row is reloaded.
                if (_bDeleteYn == true)
                {
                    if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                    {
                        panel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC_SALE");
                        if (panel != null)
                        {
                            _iMidx = ((SaleSaveUC)panel).MasterIndex;
                            ((SaleSaveUC)panel).RefreshDataTable(_iMidx, -1);
                        }
                    }
                    else
                    {
                        panel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC2_SALE");
                        if (panel != null)
                        {
                            _iMidx = ((SaleSaveUC2)panel).GetFocusedRowMidx();
                            ((SaleSaveUC2)panel).RefreshDataTable(_iMidx, -1, -1);
                        }
                    }
                }
                else
                {
                    // Looks up the sale master (midx) whose detail rows carry the tax number of
                    // receive record m_ReceiveNO. For example, nidx 57 with taxno 900 returns the
                    // midx of the sale_d rows that have taxno 900.
                    sSql = "";
                    sSql = sSql + " select midx from sale_d ";
                    sSql = sSql + " where ";
                    sSql = sSql + " taxno = (select taxno from receive where nidx = " + m_ReceiveNO;
                    sSql = sSql + " group by taxno) ";
                    sSql = sSql + " group by midx ";

                    string sIndex = GVar.Db.ExecuteScalar(sSql);
                    // An empty scalar means no sale is linked, so no sale panel is refreshed. A
                    // non-numeric result would make int.Parse throw.
                    if (sIndex == "") return;
                    _iMidx = int.Parse(sIndex);

                    if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                    {
                        panel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC_SALE");
                        if (panel != null && _iMidx != -1)
                        {
                            // Either way the panel reloads its own current master, because in the
                            // equal case _iMidx already holds that value.
                            if (_iMidx == ((SaleSaveUC)panel).MasterIndex)
                            {
                                ((SaleSaveUC)panel).RefreshDataTable(_iMidx, -1);
                            }
                            else
                            {
                                _iMidx = ((SaleSaveUC)panel).MasterIndex;
                                ((SaleSaveUC)panel).RefreshDataTable(_iMidx, -1);
                            }
                        }
                    }
                    else
                    {
                        panel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC2_SALE");
                        if (panel != null && _iMidx != -1)
                        {
                            // The focused row is used when the looked-up master is not loaded in
                            // this panel, so the refresh never targets a missing row.
                            if (((SaleSaveUC2)panel).IsExistMidx(_iMidx))
                            {
                                ((SaleSaveUC2)panel).RefreshDataTable(_iMidx, -1, -1);
                            }
                            else
                            {
                                _iMidx = ((SaleSaveUC2)panel).GetFocusedRowMidx();
                                ((SaleSaveUC2)panel).RefreshDataTable(_iMidx, -1, -1);
                            }
                        }
                    }
                }
            }
            else
            {
                if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")
                {
                    panel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC_SALE");
                    if (panel != null)
                    {
                        _iMidx = ((SaleSaveUC)panel).MasterIndex;
                        ((SaleSaveUC)panel).RefreshDataTable(_iMidx, -1);
                    }
                }
                else
                {
                    panel = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC2_SALE");
                    if (panel != null)
                    {
                        _iMidx = ((SaleSaveUC2)panel).GetFocusedRowMidx();
                        ((SaleSaveUC2)panel).RefreshDataTable(_iMidx, -1, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a print preview of the current mode's rows. When bMail is set it hands the first
        /// generated PDF to the email dialog. With bTempYn in publish mode it also finishes or
        /// rolls back provisional numbering, depending on the preview and email results.
        /// </summary>
        private void PaperPrint(bool bTempYn = false, bool bMail = false)
        {
            string sPrinterName = string.Empty;
            PrintPreviewWindow dlg = new PrintPreviewWindow(true) { Owner = Owner };
            // The default print queue is used only when GMod.DrivePrintYn allows it. A missing
            // queue gives an empty name instead of throwing.
            if (GMod.DrivePrintYn())
            {
                sPrinterName = new System.Printing.LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
            }

            // A stored tax printer name overrides the default queue. If both are empty, the
            // preview gets an empty printer name.
            if (J3Main.Properties.Settings.Default.Printer_ETax == "")
            {
                dlg.m_PrintName = sPrinterName;
            }
            else
            {
                dlg.m_PrintName = J3Main.Properties.Settings.Default.Printer_ETax;
            }

            // Must run before the next line: SetPrnSetting reloads m_iPaperStyle, so doing this
            // later would undo the email paper style.
            SetPrnSetting();

            if (bMail) m_iPaperStyle = m_iPaperStyle_Email;
            dlg.m_bPreviewSkip = m_bchkSkipPreview;
            if (bMail) dlg.m_sendMail = true;

            // Reprint mode. The preview is filled by RePrint before it is shown, and any email
            // goes to a customer taken from the reprint grid.
            if (rdoRePrn_Take.IsChecked == true)
            {
                // The customer name shown for email comes from the first loaded row, not from the
                // selection.
                if (bMail) dlg.m_sEmail_CustNames = new string[] { m_dtTable.Rows[0]["comp_name"].ToString() };
                this.Cursor = Cursors.Wait;	            //작업중 커서
                RePrint(dlg);
                this.Cursor = Cursors.Arrow;	            //작업중 커서

                bool? bPreviewResult = dlg.ShowDialog();
                if (bMail)
                {
                    if (bPreviewResult == true)
                    {
                        int i = 0;
                        string[] pdfList = null;
                        dlg.Owner = Owner;
                        dlg.m_PrintName = J3Main.Properties.Settings.Default.Printer_ETax;
                        dlg.m_sendMail = true;
                        pdfList = dlg.m_sEmailPdfPaths;

                        string sEmail = string.Empty;
                        string sCustName = string.Empty;
                        string sccode = string.Empty;
                        // When several selected rows have an email, the last one wins. For rows A
                        // (mail), B (empty), C (mail), C's address, name and code are used.
                        foreach (DataRowView dr in dataGrid1.SelectedItems)
                        {
                            if (dr.Row["email"].ToString() != string.Empty)
                            {
                                sEmail = Convert.ToString(dr.Row["email"]);
                                sCustName = Convert.ToString(dr.Row["comp_name"]);
                                sccode = Convert.ToString(dr.Row["ccode"]);
                            }
                        }
                        DataTable dt = CustomerContactTable.GetDataTableWithCustomerCode(sccode);
                        // Only the first PDF path is passed. The index starts at 0, and the
                        // subject embeds the login office name.
                        SendEmailWindow dlgEmail = new SendEmailWindow(GVar.ConfigEmail, GVar.LoginUser.OfficeName, sCustName, sEmail, pdfList[0], GVar.CRYPT_KEY, i, string.Format("[{0}]세금계산서", GVar.LoginUser.OfficeName), true, "", dt, m_cfgGridMail,GVar.ConfigDB.OptMailCap) { Owner = Window.GetWindow(this) };

                        this.Cursor = Cursors.Arrow;	            //작업중 커서

                        // Copies the point, expiry and user fields that the preview dialog
                        // collected into the email dialog.
                        dlgEmail.m_nCurPoint = dlg.m_nCurPoint;
                        dlgEmail.m_bFixedPoint = dlg.m_bFixedPoint;
                        dlgEmail.m_sExprieDate = dlg.m_sExprieDate;
                        dlgEmail.m_sPtUserID = dlg.m_sPtUserID;
                        dlgEmail.m_sPtUserName = dlg.m_sPtUserName;

                        dlgEmail.ShowDialog();
                    }
                }
            }

            // Publish mode. Print fills the preview from the selected rows, and the email customer
            // name is taken from the first row of m_dtTable_Print.
            if (rdoRePrn_Stand.IsChecked == true)
            {
                this.Cursor = Cursors.Wait;	            //작업중 커서
                Print(dlg);
                if (bMail) dlg.m_sEmail_CustNames = new string[] { m_dtTable_Print.Rows[0]["comp_name"].ToString() };
                this.Cursor = Cursors.Arrow;	            //작업중 커서
                bool? bPrintResult = dlg.ShowDialog();
                // Only provisional numbering needs follow-up. Without bTempYn the preview result
                // is not used.
                if (bTempYn == true)
                {
                    if (bPrintResult == true)
                    {
                        if (bMail)
                        {
                            int i = 0;
                            string[] pdfList = null;
                            dlg.Owner = Owner;
                            dlg.m_PrintName = J3Main.Properties.Settings.Default.Printer_ETax;
                            dlg.m_sendMail = true;
                            pdfList = dlg.m_sEmailPdfPaths;

                            string sEmail = string.Empty;
                            string sCustName = string.Empty;
                            string sccode = string.Empty;
                            // The recipient is looked up in dataGrid1_Select, the grid this
                            // branch prints rows from.
                            foreach (DataRowView dr in dataGrid1_Select.SelectedItems)
                            {
                                if (dr.Row["email"].ToString() != string.Empty)
                                {
                                    sEmail = Convert.ToString(dr.Row["email"]);
                                    sCustName = Convert.ToString(dr.Row["comp_name"]);
                                    sccode = Convert.ToString(dr.Row["ccode"]);
                                }
                            }
                            DataTable dt = CustomerContactTable.GetDataTableWithCustomerCode(sccode);
                            SendEmailWindow dlgEmail = new SendEmailWindow(GVar.ConfigEmail, GVar.LoginUser.OfficeName, sCustName, sEmail, pdfList[0], GVar.CRYPT_KEY, i, string.Format("[{0}]세금계산서", GVar.LoginUser.OfficeName), true, "", dt, m_cfgGridMail, GVar.ConfigDB.OptMailCap) { Owner = Window.GetWindow(this) };

                            this.Cursor = Cursors.Arrow;	            //작업중 커서

                            dlgEmail.m_nCurPoint = dlg.m_nCurPoint;
                            dlgEmail.m_bFixedPoint = dlg.m_bFixedPoint;
                            dlgEmail.m_sExprieDate = dlg.m_sExprieDate;
                            dlgEmail.m_sPtUserID = dlg.m_sPtUserID;
                            dlgEmail.m_sPtUserName = dlg.m_sPtUserName;

                            // Cancelling the email undoes the provisional numbers and returns, so
                            // the rows stay in the list.
                            if (dlgEmail.ShowDialog() == false)
                            {
                                this.Cursor = Cursors.Wait;	            //작업중 커서
                                UnTempPrnTaxNO();
                                this.Cursor = Cursors.Arrow;	            //작업중 커서
                                return;
                            }
                        }
                        // Runs after a successful print, or after a sent email, and finalizes the
                        // numbers by removing the rows from the list.
                        Delete_Selected();
                        SaleDataRefresh(false);
                        MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str06006, this, false, 1000);
                    }
                    else
                    {
                        // A cancelled preview releases the provisional numbers that InnerPrn(true)
                        // assigned.
                        UnTempPrnTaxNO();
                    }
                }
            }
        }
        #endregion

        #region 세금계산서인쇄_설정 함수

        /// <summary>
        /// PC 설정에서 세금계산서 인쇄 설정 값을 읽어 옴.
        /// </summary>
        private void SetPrnSetting()
        {
            // Each flag defaults to "False". bool.Parse throws if a stored value is not a boolean
            // word, in any letter case.
            m_bchkSMS = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_SMS발송", false.ToString()));
            m_bchkSeal = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_도장인쇄여부", false.ToString()));
            m_iSealKInd = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_도장종류", "0"));
            m_bchkFreeTaxForm = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_면세양식", false.ToString()));
            m_bchkSkipPreview = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_미리보기생략", false.ToString()));
            m_bchkPrnSerial = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_일련번호인쇄", false.ToString()));
            m_bchkPrnBookNo = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_책번호인쇄", false.ToString()));
            m_bchkZeroTaxForm = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_영세발행", false.ToString()));
            m_bchkCPPrn = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_공급자정보인쇄", false.ToString()));
            m_bchkDamDang = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_담당자인쇄", false.ToString()));
            m_bchkDamDangConfirmation = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_공급받는자확인생략", false.ToString()));
            m_bchk_Phone = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_공급자", false.ToString()));
            m_bchkTaxZero = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_부가세0표시", false.ToString()));
            m_bchkPrintBigo = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_비고표기", false.ToString()));
            m_bchkEtaxType = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_외 몇건으로 표기", false.ToString()));

            m_iPaperStyle = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_용지선택", "0"));
            m_iPaperStyle_Email = int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_이메일양식선택", "0"));
            // The item name font defaults to 7. The margins default to 0.
            m_dFontSize = double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_상품명폰트", "7"));
            m_dUpMargin = double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_위쪽여백", "0"));
            m_dLeftMargin = double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_왼쪽여백", "0"));
            m_bDetDateExcept = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_거래일자표기안함", false.ToString()));
            // The bank account key ends with the login office code and "_1". For office 3 the key
            // ends in "_3_1", and the default is empty.
            m_sBankAccount = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_1", "");
            // The first of three keys whose value is exactly "True" decides the value: the first
            // key gives 0, the second 1, the third 2. If none is "True" the value stays 1, and the
            // match is case-sensitive.
            m_iPrintDateType = 1;
            if (GVar.ConfigPC.GetValue("세금계산서인쇄_작성일자공란", false.ToString()) == true.ToString())
            {
                m_iPrintDateType = 0;
            }
            else if (GVar.ConfigPC.GetValue("세금계산서인쇄_작성일자그대로인쇄", false.ToString()) == true.ToString())
            {
                m_iPrintDateType = 1;
            }
            else if (GVar.ConfigPC.GetValue("세금계산서인쇄_작성일자년월만인쇄", false.ToString()) == true.ToString())
            {
                m_iPrintDateType = 2;
            }
            // Uses the same first-match rule as the date type above, on the three deal date keys,
            // and also defaults to 1.
            m_iDealDateType = 1;
            if (GVar.ConfigPC.GetValue("세금계산서인쇄_거래일자공란", false.ToString()) == true.ToString())
            {
                m_iDealDateType = 0;
            }
            else if (GVar.ConfigPC.GetValue("세금계산서인쇄_거래일자그대로인쇄", false.ToString()) == true.ToString())
            {
                m_iDealDateType = 1;
            }
            else if (GVar.ConfigPC.GetValue("세금계산서인쇄_거래일자월만인쇄", false.ToString()) == true.ToString())
            {
                m_iDealDateType = 2;
            }
            // Read last, with a default of false.
            m_HiddenZipCode = bool.Parse(GVar.ConfigPC.GetValue("세금계산서_우편번호생략", false.ToString()));
        }
        #endregion

        #region 전자세금계산서 재발행 함수

        /// <summary>
        /// 선택된 계산서를 전자세금계산서로 재발행
        /// </summary>
        private void ETaxRePrint()
        {
            // Reissues the selected reprint rows electronically. Only rows with no etax_srvc_no
            // are collected, as a comma-prefixed list of prnsn values: rows 101 and 102 give
            // ",101,102". The steps are validation, an optional preview, the issue type dialog, a
            // state update and then ETax_Main.
            ETaxV3IssueDiag1Window dlg = null;

            SetPrnSetting();
            m_sPrnno = string.Empty;
            // Cleared here because ETax_Main's outcome is judged afterwards by whether this list
            // is non-empty.
            m_sPrnno_Succ = string.Empty;

            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                if (dr.Row["etax_srvc_no"].ToString() == string.Empty)
                    m_sPrnno += string.Format(",{0}", dr.Row["prnsn"].ToString());
            }

            if (ETax_Validate() == false) return;

            // The preview runs only when skipping is off. Declining it stops the reissue before
            // any dialog.
            if (m_bchkSkipPreview == false && EtaxPreView() == false) return;

            // Cleared so that values from an earlier amended issue do not carry into a normal one.
            m_sTaxCngReason = "";
            m_sTaxCngAPPV = "";
            m_sTaxCngDate = "";
            m_sOriginTaxtype = "";

            dlg = new ETaxV3IssueDiag1Window { Owner = Owner };
            // The company number comes from the focused row, while the count comes from m_PrnCnt.
            dlg.m_sComNo = dataGrid1.GetFocusedRowCellValue("comp_sn").ToString();
            dlg.m_iEtaxCnt = m_PrnCnt;

            if (dlg.ShowDialog() == false) return;

            // A type of 0 is a normal issue. Any other type copies the reason, approval and date
            // from the dialog and marks the run as an amended issue.
            if (dlg.m_iEtaxType == 0)
            {
                m_bTaxKindChange = false;
            }
            else
            {
                m_sTaxCngReason = dlg.m_sTaxCngReason;
                m_sTaxCngAPPV = dlg.m_sTaxCngAPPV;
                m_sTaxCngDate = dlg.m_sTaxCngDate;
                m_bTaxKindChange = true;
            }

            // The issue state is updated before ETax_Main sends anything.
            IssueStateUpdate();

            // On failure the list is requeried only if some invoices succeeded. An amended issue
            // refreshes, shows Str06006, requeries and asks the follow-up questions. A normal
            // issue does the same without the message when anything succeeded. If nothing
            // succeeded and the issue is not amended, nothing happens.
            if (ETax_Main() == false)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str06008, this, false, 1000);
                if (m_sPrnno_Succ != "")
                    btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
            else if (m_bTaxKindChange)
            {
                SaleDataRefresh(false);
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str06006, this, false, 1000);
                btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                AskAfterETaxIssue();
            }
            else if (m_sPrnno_Succ != "")
            {
                SaleDataRefresh(false);
                btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                AskAfterETaxIssue();
            }
        }

        /// <summary>
        /// 발행 후 종이 인쇄 여부와 전자세금계산서 관리 화면 이동 여부를 확인
        /// </summary>
        private void AskAfterETaxIssue()
        {
            // Both prompts default to Yes. The paper print uses no provisional numbering, so
            // nothing is rolled back if it is cancelled.
            if (MessageBox.Show(J3Main.Properties.Resources.Str06009, J3Main.Properties.Resources.Str06027, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
            {
                PaperPrint(false, false);
            }

            if (MessageBox.Show(J3Main.Properties.Resources.Str06037 + "\n\n" + J3Main.Properties.Resources.Str06039 + "\n\n" + J3Main.Properties.Resources.Str06028, J3Main.Properties.Resources.Str06029, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
            {
                // Opens a new electronic tax management panel in the main window.
                MdiChildCommon panel = new ETaxV3ManageUC();
                ((MainWindow)Application.Current.MainWindow).MdiChildShow(panel);
            }
        }
        #endregion
    }
}
