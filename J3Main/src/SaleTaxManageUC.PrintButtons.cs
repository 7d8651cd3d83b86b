/*
 * Drives the keyboard shortcuts and buttons of a sales tax invoice panel: querying, print setup,
 * Excel export, and the print path that issues, reprints or emails invoices. The reprint radio
 * picks between two flows: reprinting issued invoices from dataGrid1/m_dtTable, or issuing new
 * ones from dataGrid1_Select/m_dtTable_Select. The print click loads the issuing office row into
 * m_dtTable_From and opens SaleTaxPrintWindow. It then copies that dialog's choices into fields
 * and branches on its M_iResult. InnerPrn checks the selected rows and assigns numbers through
 * PrnTaxNO. PaperPrint fills and shows a print preview, can open an email window, and calls
 * UnTempPrnTaxNO when a temporary issue is not confirmed. SaleDataRefresh then reloads other open
 * sales panels that show the same master.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.Email;

namespace J3Main
{
    /// <summary>
    /// SaleTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Window_PreviewKeyDown
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A shortcut fires only when no modifier is held, so Ctrl+F5, Shift+F7 and similar
            // combinations pass through untouched; each handled key sets Handled so the key stops
            // routing here.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnQuery.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnPrint.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnExcel.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnSetupPrint.PerformClick();
                        e.Handled = true;
                    }
                    break;
                // Escape closes the panel but, unlike the function keys, leaves Handled false, so
                // the key event keeps routing after Close.
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnClose.PerformClick();
                    }
                    break;
                default:
                    break;
            }
        }

        #region 버튼 이벤트

        /// <summary>
        /// 인쇄
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // The setting is parsed with bool.Parse, so it must read True or False in any case;
            // when on, and only in new-issue mode, the grid is re-queried before printing and the
            // selection is rebuilt from the mkey values.
            if (bool.Parse(m_cfgForm.GetValue("chkReRefresh", "False")))
            {
                if (rdoRePrn_Take.IsChecked == false)
                {
                    // The keys are collected before btnQuery runs, because the re-query replaces
                    // the grid data and drops the current selection.
                    var selectedRowKeys = new List<RowKey>();
                    foreach (DataRowView view in dataGrid1_Select.SelectedItems)
                    {
                        object mkey = view.Row["mkey"];
                        selectedRowKeys.Add(new RowKey { Mkey = mkey });
                    }
                    // Grouping keeps the first key per mkey value; three selected rows with mkey
                    // 10 become one entry, since the re-select below picks every row with that key
                    // anyway.
                    var distinctRowKeys = (from x in selectedRowKeys
                                           group x by x.Mkey into g
                                           select g.First()).ToList();
                    btnQuery.PerformClick();

                    foreach (RowKey rowKey in distinctRowKeys)
                    {
                        // For each key, every row of the reloaded table with that mkey is found;
                        // its table index is turned into a grid row handle, because sorting or
                        // grouping in the grid can make the handle differ from the list index.
                        foreach (DataRow row in m_dtTable_Select.Select("mkey = " + rowKey.Mkey))
                        {
                            int rowHandle = dataGrid1_Select.GetRowHandleByListIndex(m_dtTable_Select.Rows.IndexOf(row));
                            dataGrid1_Select.SelectItem(rowHandle);
                        }
                    }
                }
            }

            string sCmd = string.Empty;
            // Set to false when ChkTaxYn reports true; that hides the NTS and email print buttons
            // in the dialog.
            bool bTaxFixYn = true;                      //강제 발행대상 여부
            bool bSingleCust_org = false;
            PrintServer printServer = new PrintServer();//인쇄 서버

            // Reprint flow: it works on invoices already shown in dataGrid1 and needs m_dtTable
            // loaded and at least one row selected.
            if (rdoRePrn_Take.IsChecked == true)
            {
                if (m_dtTable == null)
                {
                    MessageBox.Show(Properties.Resources.Str05344, Properties.Resources.Str01055);
                    return;
                }
                else if (dataGrid1.SelectedItems.Count == 0)
                {
                    MessageBox.Show(Properties.Resources.Str05999, Properties.Resources.Str01055);
                    return;
                }

                if (ChkTaxYn())
                {
                    MessageBox.Show(Properties.Resources.Str06001 + "\n\n" + Properties.Resources.Str06000, Properties.Resources.Str01055);
                    bTaxFixYn = false;
                }

                // The office code comes from the first reprint row; with an empty table it falls
                // back to the office combo, and then to the login office when nothing is selected
                // there.
                if (m_dtTable.Rows.Count > 0)
                {
                    m_sOcode = m_dtTable.Rows[0]["ocode"].ToString();
                }
                else
                {
                    if (cmbOffice.SelectedValue == null)
                        m_sOcode = GVar.LoginUser.OfficeCode.ToString();
                    else
                        m_sOcode = cmbOffice.SelectedValue.ToString();
                }

                // m_ChangeOcodeSearchYn is turned off only while the combo is set here to match
                // the invoice office, and is turned back on right after.
                m_ChangeOcodeSearchYn = false;
                cmbOffice.SelectedValue = m_sOcode;
                m_ChangeOcodeSearchYn = true;

                // ToOfficeCode turns the code into an integer before it goes into the query, so
                // non-numeric text becomes 0; when no office row comes back, the print stops with
                // a message.
                sCmd = " select * from offices where ";
                sCmd = sCmd + " code = " + ToOfficeCode(m_sOcode);

                // The previous office table is disposed before it is replaced, because each print
                // click reloads it.
                if (m_dtTable_From != null)
                {
                    m_dtTable_From.Dispose();
                }
                m_dtTable_From = GVar.Db.GetDataTable(sCmd, true, false);

                if (m_dtTable_From.Rows.Count == 0)
                {
                    MessageBox.Show(Properties.Resources.Str05998, Properties.Resources.Str01055);
                    return;
                }

                SaleTaxPrintWindow frm = null;
                // In email mode the dialog opens as SEND_EMAIL with isPublished true; otherwise it
                // opens in CANCEL mode, which offers the reprint and release actions read below.
                if (m_Ismail)
                {
                    frm = new SaleTaxPrintWindow(PublishMode.SEND_EMAIL);
                    frm.isPublished = true;
                }
                else
                {
                    frm = new SaleTaxPrintWindow(PublishMode.CANCEL);
                }
                frm.Owner = this.Owner;
                if (!bTaxFixYn)
                {
                    frm.btnNtsPrint.Visibility = Visibility.Collapsed;
                    frm.btnEmailPrint.Visibility = Visibility.Collapsed;
                }
                frm.isImmdYn = this.isImmdYn;
                bSingleCust_org = IsSingleCust(dataGrid1);
                frm.m_bSingleCust = bSingleCust_org;

                bool? bResult = frm.ShowDialog();
                if (bResult != true) { return; }

                // The sub-workplace settings are read only when IsSingleCust reported true for the
                // selected rows; s_SubComp is set only when that option is on.
                if (bSingleCust_org)
                {
                    m_bSingleCust_yn = Convert.ToBoolean(GVar.ConfigPC.GetValue("세금계산서_종사업장적용", "True"));
                    if (m_bSingleCust_yn)
                        s_SubComp = GVar.ConfigPC.GetValue("세금계산서_종사업장코드", "");
                }

                // 2 is a paper reprint, 3 an electronic reprint, 4 a paper reprint with email, and
                // 5 calls UnPrnTaxNO. Any other value, or a cancelled dialog, does nothing more.
                if (frm.M_iResult == 2)
                {
                    PaperPrint();
                }
                else if (frm.M_iResult == 3)
                {
                    ETaxRePrint();
                }
                else if (frm.M_iResult == 4)
                {
                    // bTempYn stays false here, so PaperPrint never calls UnTempPrnTaxNO for a
                    // reprint.
                    PaperPrint(false, true);
                }
                else if (frm.M_iResult == 5) //다날개 해제
                {

                    UnPrnTaxNO();
                }
            }
            else
            {
                // New-issue flow: it works on dataGrid1_Select and needs m_dtTable_Select loaded
                // with at least one selected row.
                if (m_dtTable_Select == null)
                {
                    MessageBox.Show(Properties.Resources.Str06005, Properties.Resources.Str01055);
                    return;
                }
                else if (dataGrid1_Select.SelectedItems.Count == 0)
                {
                    MessageBox.Show(Properties.Resources.Str06007, Properties.Resources.Str01055);
                    return;
                }

                SaleTaxPrintWindow frm = null;
                if (m_Ismail)
                {
                    frm = new SaleTaxPrintWindow(PublishMode.SEND_EMAIL);
                    frm.isPublished = false;
                }
                else
                {
                    frm = new SaleTaxPrintWindow(PublishMode.PUBLISH);
                }
                frm.Owner = this.Owner;
                // Both summed grid modes tell the dialog that the rows are totals (m_bSumYN).
                if (rdoGrid_Sum.IsChecked == true || rdoGrid_DealnumSum.IsChecked == true)
                {
                    frm.m_bSumYN = true;
                }

                bSingleCust_org = IsSingleCust(dataGrid1_Select);
                frm.m_bSingleCust = bSingleCust_org;

                // The printer names and the common remarks are taken even when the dialog is
                // cancelled; only the issuing steps below wait for a true result.
                bool? dr = frm.ShowDialog();

                m_sPname_TaxY = frm.sPname_TaxY;
                m_sPname_TaxN = frm.sPname_TaxN;

                UpdateRemarks(); // 공통비고 등록

                if (dr == true)
                {
                    // For new issues the office comes from the PC setting, with the login office
                    // as default, and not from the selected rows.
                    m_sOcode = GVar.ConfigPC.GetValue("세금계산서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString());
                    // Int32.Parse throws if the stored tax classification is not a whole number.
                    m_iTaxclassification = Int32.Parse(GVar.ConfigPC.GetValue("세금계산서회계_세무구분(매출)", "0"));

                    if (bSingleCust_org)
                    {
                        m_bSingleCust_yn = Convert.ToBoolean(GVar.ConfigPC.GetValue("세금계산서_종사업장적용", "True"));
                        if (m_bSingleCust_yn)
                            s_SubComp = GVar.ConfigPC.GetValue("세금계산서_종사업장코드", "");
                    }

                    sCmd = " select * from offices where ";
                    sCmd = sCmd + " code = " + ToOfficeCode(m_sOcode);

                    if (m_dtTable_From != null)
                    {
                        m_dtTable_From.Dispose();
                    }
                    m_dtTable_From = GVar.Db.GetDataTable(sCmd, true, false);

                    if (m_dtTable_From.Rows.Count == 0)
                    {
                        MessageBox.Show(Properties.Resources.Str05998, Properties.Resources.Str01055);
                        return;
                    }


                    // Card wins over cash when both are checked: card gives 1, cash 2, neither 0.
                    if (frm.chkCard.IsChecked == true) { m_iCard_yn = 1; }
                    else if (frm.chkCash.IsChecked == true) { m_iCard_yn = 2; }
                    else { m_iCard_yn = 0; }

                    // When neither bill-type radio is checked, m_iRecveid_yn keeps its earlier
                    // value.
                    if (frm.rdoBillType_Charge.IsChecked == true) { m_iRecveid_yn = 0; }
                    else if (frm.rdoBillType_Receipt.IsChecked == true) { m_iRecveid_yn = 1; }

                    // The custom write and deal dates are copied only when their boxes are
                    // checked; otherwise the date fields keep old values and only the flags become
                    // false.
                    m_bWritedate_yn = frm.chkPrnDateCust.IsChecked.Value;
                    if (m_bWritedate_yn) { m_dWritedate = frm.dtpPrndate.DateTime; }
                    m_bDealdate_yn = frm.chkDealDateCust.IsChecked.Value;
                    if (m_bDealdate_yn) { m_dDealdate = frm.dtpDealdate.DateTime; }

                    // Result 1 is internal issue. When the DB option is "1", a confirm box shows
                    // the selected count, the user and the start time, and No aborts before
                    // anything is numbered.
                    if (frm.M_iResult == 1) //국세청발행
                    {
                        if (GVar.ConfigDB.GetValue("계산서내부발행시_안내메세지", "0") == "1") //환경설정
                        {
                            if (MessageBox.Show(string.Format(
                                    "현재 선택한 {0}건에 대하여 내부발행 진행하시겠습니까? " + "\r\n\r\n" + "발행자 : [{1}]{2}" + "\r\n" + "발행시작 시간 : {3}" + "\r\n\r\n" + "발행건에 대한 로그 데이터가 남습니다.",
                                    dataGrid1_Select.SelectedItems.Count, GVar.LoginUser.UserCode, GVar.LoginUser.UserName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                                return;
                        }

                        if (InnerPrn() == true)
                        {

                            // The account book master is written only when m_MutilUseYn is false,
                            // and only after InnerPrn succeeded.
                            if (m_MutilUseYn == false)
                                InsertAccountbook_Mast();
                        }
                    }
                    else if (frm.M_iResult == 2) //양식인쇄
                    {
                        // Result 2: InnerPrn(true) numbers the invoices but skips the delete and
                        // refresh, which PaperPrint(true) does itself or undoes through
                        // UnTempPrnTaxNO, based on the preview result.
                        if (InnerPrn(true) == true)
                        {
                            if (m_MutilUseYn == false)
                                InsertAccountbook_Mast();

                            PaperPrint(true);
                        }
                    }
                    else if (frm.M_iResult == 3) //전자세금계산서
                    {
                        MessageBox.Show("전자세금계산서 발행 후 반드시 전자계산서 관리번호 생성여부를 확인하세요.(미생성시 비정상발행임)", Properties.Resources.Str01055);

                        // Result 3 runs the same row checks, then PrnTaxNO without the true
                        // argument, and sends the invoices to ETaxPrint only when numbering
                        // succeeded.
                        if (InnerPrn_Validate() == false)
                        {
                            return;
                        }

                        if (PrnTaxNO() == true)
                        {
                            ETaxPrint();

                            if (m_MutilUseYn == false)
                                InsertAccountbook_Mast();
                        }
                    }
                    else if (frm.M_iResult == 4) //양식인쇄(이메일)
                    {
                        // Result 4 follows result 2 but asks PaperPrint to send the printed form
                        // by email.
                        if (InnerPrn(true) == true)
                        {
                            if (m_MutilUseYn == false)
                                InsertAccountbook_Mast();

                            PaperPrint(true, true);
                        }
                    }
                }
            }

            // The error table is shown only for these two database accounts, and only when the
            // method reaches this line; every early return above skips it.
            if (GVar.Db.DbUser == "user0001" || GVar.Db.DbUser == "user0002")
            {
                m_ModAmaranth10.ShowErrDataTable(this.Owner);
            }
        }

        /// <summary>
        /// 사업장 코드를 숫자로 변환
        /// </summary>
        private static int ToOfficeCode(string sOcode)
        {
            // TryParse sets 0 on failure, so "12" gives 12 while "", null or "A1" give 0.
            int iOcode;
            int.TryParse(sOcode, out iOcode);
            return iOcode;
        }

        /// <summary>
        /// 인쇄설정
        /// </summary>
        private void btnSetupPrint_Click(object sender, RoutedEventArgs e)
        {
            // The setup dialog's result is ignored; the common remarks are saved after it closes
            // whether it was confirmed or not.
            SaleTaxPrintWindow frm = new SaleTaxPrintWindow(PublishMode.SETUP);
            frm.Owner = this.Owner;
            frm.isImmdYn = this.isImmdYn;
            if (rdoGrid_Sum.IsChecked == true || rdoGrid_DealnumSum.IsChecked == true)
            {
                frm.m_bSumYN = true;
            }

            frm.ShowDialog();
            //부가세전자계산서 발행 시 공통비고 저장화면에 호출
            UpdateRemarks();
        }

        /// <summary>
        /// 엑셀
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // In reprint mode col_dupcheck is shown only for the export and hidden again right
            // after, so the exported sheet carries that column while the grid does not.
            if (rdoRePrn_Take.IsChecked == true)
            {
                bool bEditor_Read_Only = false;

                col_dupcheck.Visible = true;
                GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, bEditor_Read_Only);
                col_dupcheck.Visible = false;
            }
            else
            {
                GMod.ExportToExcel(dataGrid1_Select, false, "", false, false, false, true, false, false);
            }
        }

        /// <summary>
        /// 닫기
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion 버튼 이벤트

        #region 체크되어있는것 제외삭제

        /// <summary>
        /// m_SaleMastNO of -1 means no source sale master, so nothing is refreshed. The sale-entry
        /// setting picks the per-office screen (value "0"), which reloads at once, or the
        /// customer-based screen, which is only flagged to reload. The immediate-issue screen is
        /// checked in both cases.
        /// </summary>
        private void SaleDataRefresh()
        {
            #region 매출화면
            MdiChildCommon panel = null;
            if (GVar.ConfigPC.GetValue("매출전표등록방식", "0") == "0")	//사업장별
            {
                panel = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC_SALE");
                // A panel reloads only when it shows the same master index, so other open
                // documents keep their state.
                if (panel != null && this.m_SaleMastNO != -1 && this.m_SaleMastNO == ((SaleSaveUC)panel).MasterIndex)
                {
                    ((SaleSaveUC)panel).RefreshDataTable(this.m_SaleMastNO);
                }

            }
            else //공급받는자
            {
                panel = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("SaleSaveUC2_SALE");
                if (panel != null && this.m_SaleMastNO != -1 && ((SaleSaveUC2)panel).IsExistMidx(this.m_SaleMastNO))
                {
                    ((SaleSaveUC2)panel).NeedRefreshState = 1;    // 계산서 발행에 따른 갱신: SaleSaveUC2는 0보다 크면 다시 읽는다
                }
            }
            #endregion
            #region 매출화면(즉시발행)
            panel = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("SaleImmdTaxManageUC_SALE");
            if (panel != null && this.m_SaleMastNO != -1 && this.m_SaleMastNO == ((SaleImmdTaxManageUC)panel).MasterIndex)
            {
                ((SaleImmdTaxManageUC)panel).RefreshDataTable(this.m_SaleMastNO);
            }
            #endregion
        }

        #endregion 체크되어있는것 제외삭제

        /// <summary>
        /// inner 국세청발행
        /// </summary>
        private bool InnerPrn(bool bTempYn = false)
        {
            // The wait cursor is reset to the arrow on both the failed-check return and the normal
            // exit.
            this.Cursor = Cursors.Wait;
            bool bResult = false;

            if (InnerPrn_Validate() == false)
            {
                this.Cursor = Cursors.Arrow;
                return bResult;
            }

            // 국세청 발행번호 채번
            if (PrnTaxNO(true) == false)
            {
                // A numbering failure shows a floating message for 1000 ms and returns false, and
                // the callers then skip the account book insert and any printing.
                bResult = false;
                MjWpfForms.FloatMsg.Show(Properties.Resources.Str06002, this, false, 1000);
            }
            else
            {
                bResult = true;

                // With bTempYn the issued rows stay in the grid, because PaperPrint still needs
                // them and deletes them itself once the preview is confirmed.
                if (!bTempYn)
                {
                    //체크제외한것 삭제
                    Delete_Selected();
                    //SaleSave 새로고침
                    SaleDataRefresh();
                    MjWpfForms.FloatMsg.Show(Properties.Resources.Str06006, this, false, 1000);
                }
            }
            this.Cursor = Cursors.Arrow;

            return bResult;
        }

        /// <summary>
        /// inner
        /// </summary>
        private bool InnerPrn_Validate()
        {
            // 세금계산서 합계금액 0원이지만 공급가합계는 0원이 아닐때
            foreach (DataRowView row in dataGrid1_Select.SelectedItems)
            {
                // Taxable rows (tax_yn "1") with zero VAT but a non-zero total are refused; for
                // example vat 0 and tot_amt 10000 stops the whole issue. double.Parse throws on an
                // empty cell.
                if (row.Row["tax_yn"].ToString() == "1")
                {
                    if (double.Parse(row.Row["vat"].ToString()) == 0 && double.Parse(row.Row["tot_amt"].ToString()) != 0)
                    {
                        MessageBox.Show(Properties.Resources.Str06266, Properties.Resources.Str01055);
                        return false;
                    }
                }

                // The recheck against current sales runs only when one of these five grid modes is
                // checked; a changed target stops the issue and asks for a new query.
                if (rdoGrid_Sum.IsChecked == true || rdoGrid_Product.IsChecked == true || rdoGrid_DealnumSum.IsChecked == true || rdoGrid_Detail.IsChecked == true || rdoGrid_Dealnum.IsChecked == true)
                {
                    if (ValidateIssueTargets(row.Row) == false)
                    {
                        MessageBox.Show("발행 대상 매출이 변경되었습니다.\n조회를 다시 해주세요.", Properties.Resources.Str01055);
                        return false;
                    }
                }

                // With the Melsavia add-on, summed modes pass the midx_list column and detail
                // modes the single midx to IsValidChanged_SignupIng, and a false result blocks the
                // issue.
                if (GVar.ConfigDB.AddonMelsavia == true)
                {
                    string m_sMidx = string.Empty;
                    if (rdoGrid_Sum.IsChecked == true) { m_sMidx = row.Row["midx_list"].ToString(); }
                    else if (rdoGrid_Detail.IsChecked == true) { m_sMidx = row.Row["midx"].ToString(); }
                    else if (rdoGrid_Product.IsChecked == true) { m_sMidx = row.Row["midx_list"].ToString(); }
                    else if (rdoGrid_Dealnum.IsChecked == true) { m_sMidx = row.Row["midx"].ToString(); }
                    else if (rdoGrid_DealnumSum.IsChecked == true) { m_sMidx = row.Row["midx_list"].ToString(); }
                    if (m_saleMstDbObject.IsValidChanged_SignupIng(m_sMidx) == false)
                    {
                        MessageBox.Show("매출처리가 진행중이여서 발행할 수 없습니다.\n조회를 다시 해주세요.", Properties.Resources.Str01055);
                        //포커스이동
                        int index = dataGrid1_Select.SelectedItems.IndexOf(row);
                        int rowHandle = dataGrid1_Select.View.DataControl.GetSelectedRowHandles()[index];
                        dataGrid1_Select.View.FocusedRowHandle = rowHandle;
                        dataGrid1_Select.View.ScrollIntoView(rowHandle);
                        return false;
                    }

                }
            }
            // True is returned only when every selected row passed all checks; an empty selection
            // also gives true.
            return true;
        }

        #region 인쇄

        /// <summary>
        ///  양식인쇄
        /// </summary>
        private void PaperPrint(bool bTempYn = false, bool bMail = false)
        {
            // Stays empty unless driver printing is on; a non-empty ETax printer setting always
            // overrides it, and with neither the preview gets an empty printer name.
            string sPrinter = "";

            PrintPreviewWindow frm = new PrintPreviewWindow(true);
            frm.Owner = this.Owner;
            frm.m_bTaxSendMail = bMail;

            // 드라이버 인쇄환경 사용 여부
            if (GMod.DrivePrintYn())
            {
                LocalPrintServer localPrintServer = new LocalPrintServer();
                // A machine with no default queue yields an empty name instead of null.
                sPrinter = localPrintServer.DefaultPrintQueue?.FullName ?? string.Empty;
            }

            if (J3Main.Properties.Settings.Default.Printer_ETax == "")
                frm.m_PrintName = sPrinter;
            else
                frm.m_PrintName = J3Main.Properties.Settings.Default.Printer_ETax;

            // SetPrnSetting runs first, so the email paper style replaces whatever style it
            // loaded; m_iPaperStyle stays changed after this call.
            SetPrnSetting();

            if (bMail)
                m_iPaperStyle = m_iPaperStyle_Email;

            frm.m_bPreviewSkip = m_bchkSkipPreview;
            if (bMail)
                frm.m_sendMail = true;

            #region 재인쇄
            // Reprint: RePrint fills the preview from the reprint data under a wait cursor, and
            // the email recipient name comes from the first row of m_dtTable.
            if (rdoRePrn_Take.IsChecked == true)
            {
                if (bMail)
                    frm.m_sEmail_CustNames = new string[] { m_dtTable.Rows[0]["comp_name"].ToString() };
                this.Cursor = Cursors.Wait;
                RePrint(frm);
                this.Cursor = Cursors.Arrow;

                if (frm.ShowDialog() == true)
                {
                    if (bMail) // 인쇄창 닫으며 거래명세서 전송
                    {
                        int Price = 0;
                        string[] pdfPath = null;

                        frm.Owner = this.Owner;
                        frm.m_PrintName = Settings.Default.Printer_ETax;
                        frm.m_sendMail = true;
                        pdfPath = frm.m_sEmailPdfPaths;

                        string em = string.Empty, cp = string.Empty, cd = string.Empty;
                        // The last selected row with a non-empty email wins; with rows A (email),
                        // B (empty), C (email), C's address, name and ccode are used.
                        foreach (DataRowView selectedItem in dataGrid1.SelectedItems)
                        {
                            if (selectedItem["email"].ToString() != string.Empty)
                            {
                                em = Convert.ToString(selectedItem["email"]);
                                cp = Convert.ToString(selectedItem["comp_name"]);
                                cd = selectedItem.Row["ccode"].ToString();
                            }
                        }

                        // 담당자 메일 리스트 조회
                        DataTable dataTable = CustomerContactTable.GetDataTableWithCustomerCode(cd);

                        // The mail goes out with price 0, the office name in the subject, and the
                        // first PDF path from the preview as the attachment.
                        MjWpfForms.Email.SendEmailWindow emailWindow = new MjWpfForms.Email.SendEmailWindow(GVar.ConfigEmail, GVar.LoginUser.OfficeName, cp, em, pdfPath[0], GVar.CRYPT_KEY, Price, string.Format("[{0}]세금계산서", GVar.LoginUser.OfficeName), true, "", dataTable, m_cfgGridMail, GVar.ConfigDB.OptMailCap);
                        emailWindow.Owner = Window.GetWindow(this);
                        this.Cursor = Cursors.Arrow;
                        emailWindow.m_nCurPoint = frm.m_nCurPoint;
                        emailWindow.m_bFixedPoint = frm.m_bFixedPoint;
                        emailWindow.m_sExprieDate = frm.m_sExprieDate;
                        emailWindow.m_sPtUserID = frm.m_sPtUserID;
                        emailWindow.m_sPtUserName = frm.m_sPtUserName;
                        emailWindow.ShowDialog();
                    }
                }

            }
            #endregion 재인쇄
            #region 새인쇄
            // New issue: Print fills the preview and m_dtTable_Print, so the recipient name is
            // read from its first row only after Print returns.
            if (rdoRePrn_Stand.IsChecked == true)
            {
                this.Cursor = Cursors.Wait;
                Print(frm);
                if (bMail)
                {
                    frm.m_sEmail_CustNames = new string[] { m_dtTable_Print.Rows[0]["comp_name"].ToString() };
                }
                this.Cursor = Cursors.Arrow;

                bool? dr = frm.ShowDialog();
                // Only temporary issues (bTempYn) act on the result: a confirmed preview finishes
                // the issue, anything else calls UnTempPrnTaxNO.
                if (bTempYn)
                {
                    if (dr == true) //발행확인
                    {
                        if (bMail) //이메일 발송하기
                        {
                            int Price = 0;
                            string[] pdfPath = null;

                            frm.Owner = this.Owner;
                            frm.m_PrintName = Settings.Default.Printer_ETax;
                            frm.m_sendMail = true;
                            pdfPath = frm.m_sEmailPdfPaths;

                            string em = string.Empty, cp = string.Empty, cd = string.Empty;
                            // Here the customer comes from m_dtTable_Select_Back, with the last
                            // row that has an email winning and its "code" column used as the
                            // customer code.
                            foreach (DataRow dataRow in m_dtTable_Select_Back.Rows)
                            {
                                if (dataRow["email"].ToString() != string.Empty)
                                {
                                    em = Convert.ToString(dataRow["email"]);
                                    cp = Convert.ToString(dataRow["comp_name"]);
                                    cd = Convert.ToString(dataRow["code"]);
                                }
                            }

                            // 담당자 메일 리스트 조회
                            DataTable dataTable = CustomerContactTable.GetDataTableWithCustomerCode(cd);

                            MjWpfForms.Email.SendEmailWindow emailWindow = new MjWpfForms.Email.SendEmailWindow(GVar.ConfigEmail, GVar.LoginUser.OfficeName, cp, em, pdfPath[0], GVar.CRYPT_KEY, Price, string.Format("[{0}]세금계산서", GVar.LoginUser.OfficeName), true, "", dataTable, m_cfgGridMail, GVar.ConfigDB.OptMailCap);
                            emailWindow.Owner = Window.GetWindow(this);
                            this.Cursor = Cursors.Arrow;
                            emailWindow.m_nCurPoint = frm.m_nCurPoint;
                            emailWindow.m_bFixedPoint = frm.m_bFixedPoint;
                            emailWindow.m_sExprieDate = frm.m_sExprieDate;
                            emailWindow.m_sPtUserID = frm.m_sPtUserID;
                            emailWindow.m_sPtUserName = frm.m_sPtUserName;
                            bool? MailDr = emailWindow.ShowDialog();
                            // Any result other than false falls through to the delete and refresh
                            // below, the same as a confirmed print without email.
                            if (MailDr == false) // 이메일 발송버튼 눌렀을 때 try catch로 인해 전송완료시 true 리턴을 하지못함
                            {
                                this.Cursor = Cursors.Wait;
                                UnTempPrnTaxNO();
                                this.Cursor = Cursors.Arrow;
                                return; // 전자계산서가 이메일 발송을 처리했으므로 하단부는 무시함
                            }
                        }

                        // 체크제외한것 삭제
                        Delete_Selected();
                        //SaleSave 새로고침
                        SaleDataRefresh();
                        MjWpfForms.FloatMsg.Show(Properties.Resources.Str06006, this, false, 1000);
                    }
                    else
                    {
                        // A cancelled or closed preview calls UnTempPrnTaxNO for the numbers
                        // InnerPrn(true) assigned, and the rows stay in the grid.
                        this.Cursor = Cursors.Wait;
                        UnTempPrnTaxNO();
                        this.Cursor = Cursors.Arrow;
                    }
                }
            }
            #endregion 새인쇄
        }
        #endregion 인쇄
    }
}
