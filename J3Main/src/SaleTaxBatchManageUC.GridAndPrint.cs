/*
 * Sets up the two result grids and drives issuing or reprinting tax invoices for the rows selected
 * in them. Which grid and which path apply depends on the rdoRePrn_Take and rdoRePrn_Stand radio
 * buttons: one works on issued rows in dataGrid1, the other on the summary rows in
 * dataGrid1_Select. btnPrint_Click gathers choices from a SaleTaxPrintWindow dialog into fields
 * such as m_sOcode, m_dtTable_From, m_iCard_yn, m_iRecveid_yn and the date overrides. It then
 * hands off to the routines that assign numbers, print and book entries, which read those fields.
 * Before each paper print, SetPrnSetting reloads the print options from PC config.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.Net.NetworkInformation;


using MjLib;
using MjLib.DB;
using MjWpfControls;

using DevExpress.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;

using FluentFTP;

using J3Main.Modules;
using J3Main.DbObject;

using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

using DevExpress.Xpf.Editors;


namespace J3Main
{
    /// <summary>
    /// SaleTaxBatchManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxBatchManageUC : MdiChildCommon
    {
        #region Initialize
        /// <summary>
        /// Spread 초기화
        /// </summary>
        private void InitSpread()
        {
            // Formats numeric columns using the configured decimal places: qty with OptQtyDecNum,
            // money columns with OptAmtDecNum. In dataGrid1, price and dc get formatting but no
            // summaries; only qty, sup_amt, vat and tot_amt are summed.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.COUNT);
            // Each combo column gets its own list from a separate call, so the creator and updater
            // columns do not share one items collection.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            // Group summaries are added only to dataGrid1; dataGrid1_Select gets total summaries
            // alone.
            dataGrid1.AddGroupSummary("qty", GVar.ConfigDB.OptQtyDecNum, false);
            dataGrid1.AddGroupSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid1.AddGroupSummary("vat", GVar.ConfigDB.OptAmtDecNum, false);
            dataGrid1.AddGroupSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, false);

            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);

            // dataGrid1_Select columns come in prefixed sets (n_, s_, tt_, t_, r_). Each set has
            // sup_amt, vat and tot_amt with amount decimals. Every set except n_ also has a cnt
            // column with quantity decimals, and s_ adds dc. n_tot_amt is later used to drop zero
            // rows from a selection.
            dataGrid1_Select.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.COUNT);
            dataGrid1_Select.SetColumnTypeNumber("n_sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("n_vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("n_tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("s_sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("s_vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("s_tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("s_dc", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("s_cnt", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("tt_sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("tt_vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("tt_tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("tt_cnt", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("t_sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("t_vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("t_tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("t_cnt", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("r_sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("r_vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("r_tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1_Select.SetColumnTypeNumber("r_cnt", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            // Each of the 20 columns formatted above also gets a total summary, so the two lists
            // must be kept in step when a column is added.
            dataGrid1_Select.AddTotalSummary("n_sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("n_vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("n_tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("s_sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("s_vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("s_tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("s_dc", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("s_cnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Select.AddTotalSummary("tt_sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("tt_vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("tt_tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("tt_cnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Select.AddTotalSummary("t_sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("t_vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("t_tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("t_cnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1_Select.AddTotalSummary("r_sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("r_vat", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("r_tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1_Select.AddTotalSummary("r_cnt", GVar.ConfigDB.OptQtyDecNum);
        }
        #endregion

        #region Window Event
        /// <summary>
        /// Runs once the window has rendered, not at construction. Without view/use rights under
        /// the key "SaleImmdTaxManageUC" in sale mode, the window closes and the focus step is
        /// skipped.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (GVar.Auth.CheckAuth("SaleImmdTaxManageUC", BizMode.SALE.ToString(), AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }

            // Lacking input rights only disables printing and deleting; query and Excel export
            // stay usable.
            if (GVar.Auth.GetValue("SaleImmdTaxManageUC", BizMode.SALE.ToString(), AuthorityType.INPUT, false, true) == false)
            {
                btnPrint.IsEnabled = false;
                btnDel.IsEnabled = false;
            }

            dtpDate.Focus();
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The product name typed for issuing is written into the form config before
            // ClosingCommon runs, so it is included in whatever that call persists.
            m_cfgForm.SetValue("발행상품명", txtProd.Text);

            ClosingCommon(m_cfgForm);

            // Both grids save their layouts separately, after the common closing steps.
            dataGrid1.MjSaveLayout();
            dataGrid1_Select.MjSaveLayout();
        }

        /// <summary>
        /// Shortcuts act only when no modifier key is held: F5 query, F7 print, F8 Excel, F9 print
        /// setup, Escape close. F6 is matched but does nothing.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Unlike the function keys, Escape is not marked handled, so the key keeps
                    // routing after the close click is raised.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnClose);
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F6:
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSetupPrint);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region Control Event

        /// <summary>
        /// Has two branches. In reprint mode it works on issued rows selected in dataGrid1, opening
        /// the dialog in CANCEL mode for paper reprint, electronic reprint or number cancellation.
        /// Otherwise it issues new invoices from the selected dataGrid1_Select rows, opening the
        /// dialog in PUBLISH mode. Each exit after a failed check is a plain return with a message
        /// box.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string sSQL = String.Empty;
            // Starts true and is cleared only when ChkTaxYn reports exceptions; false hides the
            // two electronic send buttons in the reprint dialog.
            bool bETax = true;
            bool bSingleCust = false;
            int nOcode = 0;

            PrintServer ps = new PrintServer();

            // 등록번호 부여 인쇄
            if (rdoRePrn_Take.IsChecked == true)
            {
                // The reprint path needs a queried table and at least one selected row in
                // dataGrid1; otherwise it stops before any dialog opens.
                if (m_dtTable == null)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str05344, Properties.Resources.Str01055);
                    return;
                }

                if (dataGrid1.SelectedItems.Count == 0)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str05999, Properties.Resources.Str01055);
                    return;
                }

                //전자발행의 예외건수가 있을경우 알림, 전자발행 체크 해제
                if (ChkTaxYn())
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str06001 + "\n\n" + Properties.Resources.Str06000, Properties.Resources.Str01055);
                    bETax = false;
                }

                // The office comes from the first row of the whole query result, not from the
                // selection. If the result is empty, it falls back to the office combo, then to
                // the login user's office.
                if (m_dtTable.Rows.Count > 0)
                {
                    m_sOcode = m_dtTable.Rows[0]["ocode"].ToString();
                }
                else
                {
                    if (cmbOffice.SelectedValue == null)
                    {
                        m_sOcode = GVar.LoginUser.OfficeCode.ToString();
                    }
                    else
                    {
                        m_sOcode = cmbOffice.SelectedValue.ToString();
                    }
                }

                // The flag is lowered only while the combo is synced to m_sOcode and restored
                // straight after. Anything that checks it sees false only during this assignment.
                m_ChangeOcodeSearchYn = false;
                cmbOffice.SelectedValue = m_sOcode;
                m_ChangeOcodeSearchYn = true;

                //발행화면 사업장 조회
                int.TryParse(m_sOcode, out nOcode);
                // If m_sOcode does not parse, nOcode stays 0 and the query looks up code 0. For
                // example, "12" gives "select * from offices where code = 12". The previous
                // m_dtTable_From is disposed before being replaced.
                sSQL = string.Empty
                      + " select * from offices where "
                      + " code = " + nOcode.ToString();

                if (m_dtTable_From != null) m_dtTable_From.Dispose();
                m_dtTable_From = GVar.Db.GetDataTable(sSQL, true, false);



                // With no matching office row the flow stops here, before the dialog is shown.
                if (m_dtTable_From.Rows.Count == 0)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str05998, Properties.Resources.Str01055);
                    return;
                }

                // The dialog is owned by this window's owner, not by this window.
                SaleTaxPrintWindow prwin = new SaleTaxPrintWindow(SaleTaxManageUC.PublishMode.CANCEL);
                prwin.Owner = this.Owner;
                if (!bETax)
                {
                    prwin.btnNtsPrint.Visibility = System.Windows.Visibility.Collapsed;
                    prwin.btnEmailPrint.Visibility = System.Windows.Visibility.Collapsed;
                }

                //하나의 거래처만 선택했는지 .
                bSingleCust = IsSingleCust(dataGrid1);

                // The single-customer flag is computed from the selected dataGrid1 rows and must
                // be set before ShowDialog so the dialog can use it.
                prwin.m_bSingleCust = bSingleCust;

                // A false result ends the reprint flow with no further action.
                if (prwin.ShowDialog() == false)
                {
                    return;
                }

                if (bSingleCust)
                {
                    //변경한 종사업장 다시 읽는다.
                    m_bSingleCust_yn = Convert.ToBoolean(GVar.ConfigPC.GetValue("세금계산서_종사업장적용", "True"));
                    if (m_bSingleCust_yn)
                    {
                        s_SubComp = GVar.ConfigPC.GetValue("세금계산서_종사업장코드", "");
                    }
                }


                //사전 등록번호 부여 후 인쇄
                if (prwin.M_iResult == 2)
                {
                    PaperPrint();
                    return;
                }
                else if (prwin.M_iResult == 3)
                {
                    ETaxRePrint();
                    return;
                }
                else if (prwin.M_iResult == 4)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str06003);
                    return;
                }
                //등록번호 취소
                else if (prwin.M_iResult == 5)
                {
                    UnPrnTaxNO();
                    return;
                }

            }
            // 신규발행
            else
            {
                // The issue path needs the summary table to exist before selection is checked.
                if (m_dtTable_Select == null)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str06005, Properties.Resources.Str01055);
                    return;
                }

                // 전체 0건인 row unselect
                foreach (int nRowHandle in this.dataGrid1_Select.GetSelectedRowHandles())
                {
                    // Selected rows whose n_tot_amt converts to 0 are unselected first. For
                    // example, if the only selected row has n_tot_amt "0", the count drops to zero
                    // and the next check stops the flow.
                    if (GMod.ConvertToDouble(this.dataGrid1_Select.GetCellValue(nRowHandle, "n_tot_amt").ToString()) == 0)
                    {
                        this.dataGrid1_Select.UnselectItem(nRowHandle);
                    }
                }

                if (dataGrid1_Select.SelectedItems.Count == 0)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str06007, Properties.Resources.Str01055);
                    return;
                }

                // An issued product name is required; the message here is a literal string rather
                // than a resource.
                if (txtProd.Text.ToString() == "")
                {
                    System.Windows.MessageBox.Show("[발행] 상품명을 기입하여 주십시오.", Properties.Resources.Str01055);
                    txtProd.Focus();
                    return;
                }


                // Unlike the reprint path, bETax is not consulted here, so the electronic buttons
                // stay visible.
                SaleTaxPrintWindow prwin = new SaleTaxPrintWindow(SaleTaxManageUC.PublishMode.PUBLISH);
                prwin.Owner = this.Owner;

                //하나의 거래처만 선택했는지 .
                bSingleCust = IsSingleCust(dataGrid1_Select);

                prwin.m_bSingleCust = bSingleCust;

                if (prwin.ShowDialog() == true)
                {
                    // For new issues the office comes from the PC print setting, defaulting to the
                    // login office, not from the grid rows.
                    this.m_sOcode = GVar.ConfigPC.GetValue("세금계산서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString());

                    //발행화면 사업장 조회
                    int.TryParse(m_sOcode, out nOcode);
                    sSQL = string.Empty
                          + " select * from offices where "
                          + " code = " + nOcode.ToString();

                    if (m_dtTable_From != null) m_dtTable_From.Dispose();
                    m_dtTable_From = GVar.Db.GetDataTable(sSQL, true, false);

                    if (m_dtTable_From.Rows.Count == 0)
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str05998, Properties.Resources.Str01055);
                        return;
                    }

                    if (bSingleCust)
                    {
                        //변경한 종사업장 다시 읽는다.
                        m_bSingleCust_yn = Convert.ToBoolean(GVar.ConfigPC.GetValue("세금계산서_종사업장적용", "True"));
                        if (m_bSingleCust_yn)
                        {
                            s_SubComp = GVar.ConfigPC.GetValue("세금계산서_종사업장코드", "");
                        }
                    }

                    // Card flag encoding: 1 when card is checked (it wins even if cash is also
                    // checked), 2 for cash only, 0 for neither.
                    if (prwin.chkCard.IsChecked == true)
                    {
                        m_iCard_yn = 1;
                    }
                    else
                    {
                        if (prwin.chkCash.IsChecked == true)
                        {
                            m_iCard_yn = 2;
                        }
                        else
                        {
                            m_iCard_yn = 0;
                        }
                    }

                    // Bill type encoding: 0 for charge, 1 for receipt. If neither radio is
                    // checked, m_iRecveid_yn keeps its previous value.
                    if (prwin.rdoBillType_Charge.IsChecked == true)
                    {
                        m_iRecveid_yn = 0;
                    }
                    else
                    {
                        if (prwin.rdoBillType_Receipt.IsChecked == true)
                        {
                            m_iRecveid_yn = 1;
                        }
                    }

                    // The override dates are copied only when their boxes are checked; otherwise
                    // m_dWritedate and m_dDealdate keep old values and only the flags change.
                    m_bWritedate_yn = prwin.chkPrnDateCust.IsChecked.Value;
                    if (m_bWritedate_yn)
                    {
                        m_dWritedate = prwin.dtpPrndate.DateTime;
                    }

                    m_bDealdate_yn = prwin.chkDealDateCust.IsChecked.Value;
                    if (m_bDealdate_yn)
                    {
                        m_dDealdate = prwin.dtpDealdate.DateTime;
                    }

                    // 임시쓰기
                    if (prwin.M_iResult == 1)
                    {
                        // Result 1 calls InnerPrn without the temp flag, so InnerPrn itself shows
                        // the success message and requeries. The account-book entry is inserted
                        // only when InnerPrn succeeds.
                        if (InnerPrn())
                        {
                            InsertAccountbook_Mast();
                            return;
                        }
                    }
                    // 쓰기
                    else if (prwin.M_iResult == 2)
                    {
                        // Result 2 calls InnerPrn(true), which suppresses its own message and
                        // requery. The account book is inserted before the paper print, and
                        // PaperPrint(true) then either confirms or undoes the numbers depending on
                        // how the preview closes.
                        if (InnerPrn(true))
                        {
                            InsertAccountbook_Mast();
                            PaperPrint(true);
                            return;
                        }
                    }
                    // 전자 발행
                    else if (prwin.M_iResult == 3)
                    {
                        // The electronic path validates and takes numbers with PrnTaxNO(false),
                        // not through InnerPrn. ETaxPrint runs before the account-book insert, and
                        // both are skipped if numbering fails.
                        System.Windows.MessageBox.Show("전자세금계산서 발행 후 반드시 전자계산서 관리번호 생성여부를 확인하세요.(미생성시 비정상발행임)", Properties.Resources.Str01055);
                        if (InnerPrn_Validate() == false)
                        {
                            return;
                        }

                        if (PrnTaxNO(false))
                        {
                            ETaxPrint();
                            InsertAccountbook_Mast();

                            return;
                        }
                    }
                    // 세금계산서 발행하지 않음
                    else if (prwin.M_iResult == 4)
                    {
                        // Result 4 only shows a message; nothing is numbered, printed or booked.
                        System.Windows.MessageBox.Show(Properties.Resources.Str06004);
                    }
                }
            }
        }

        private void btnSetupPrint_Click(object sender, RoutedEventArgs e)
        {
            // Opens the dialog in SETUP mode; its result is ignored, and its settings are picked
            // up later from config.
            SaleTaxPrintWindow prwin = new SaleTaxPrintWindow(SaleTaxManageUC.PublishMode.SETUP);
            prwin.Owner = this.Owner;
            prwin.ShowDialog();
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports whichever grid matches the current mode radio.
            if (rdoRePrn_Take.IsChecked == true)
            {
                GMod.ExportToExcel(dataGrid1);
            }
            else
            {
                GMod.ExportToExcel(dataGrid1_Select);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        #endregion

        #region 쓰기 Process

        /// <summary>
        /// 쓰기 Process
        /// </summary>
        /// <returns></returns>
        private bool InnerPrn(bool bTempYn = false)
        {
            // Validates the selected summary rows, then takes registration numbers with
            // PrnTaxNO(true). Returns true only when both succeed. The wait cursor is reset on
            // every return path.
            this.Cursor = Cursors.Wait;

            bool bRet = false;

            // 검증
            if (InnerPrn_Validate() == false)
            {
                this.Cursor = Cursors.Arrow;
                return bRet;
            }

            // 등록번호 가져오기
            if (PrnTaxNO(true) == false)
            {
                bRet = false;
                MjWpfForms.FloatMsg.Show(Properties.Resources.Str06002, this, false, 1000);
            }
            else
            {
                bRet = true;
                // With bTempYn true, the success message and requery are left to PaperPrint, which
                // shows them only after the preview is confirmed.
                if (!bTempYn)
                {
                    MjWpfForms.FloatMsg.Show(Properties.Resources.Str06006, this, false, 1000);
                    ControlsUtil.PerformClick(btnQuery);
                }
            }

            this.Cursor = Cursors.Arrow;

            return bRet;
        }

        /// <summary>
        /// 쓰기( 일반) 사전 유효성 검증
        /// </summary>
        /// <returns>true - 유효성 OK, false - 유효성 틀림 </returns>
        private bool InnerPrn_Validate()
        {
            // Stops at the first selected row with tax_yn "2", n_vat 0 and a nonzero n_tot_amt.
            // For example, n_vat 0 and n_tot_amt 50000 fails, but n_tot_amt 0 passes. double.Parse
            // reads the cell text, so both cells must hold numeric text.
            foreach (DataRowView row in this.dataGrid1_Select.SelectedItems)
            {
                //세금계산서발행유형이 2:영세 이고 세액0 일때 return false
                if (row.Row["tax_yn"].ToString() == "2" && double.Parse(row.Row["n_vat"].ToString()) == 0 && double.Parse(row.Row["n_tot_amt"].ToString()) != 0)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str06266, Properties.Resources.Str01055);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 쓰기 Process 인쇄
        /// </summary>
        private void PaperPrint(bool bTempYn = false, bool bMail = false)
        {
            string sPrnName = string.Empty;
            // Builds one preview window and fills it for either mode. The send-mail flag is set on
            // the viewer before any content is added.
            PrintPreviewWindow viewer = new PrintPreviewWindow(true);

            viewer.Owner = this.Owner;
            viewer.m_bTaxSendMail = bMail;


            //프린터 선택
            if (GMod.DrivePrintYn())
            {
                LocalPrintServer psf = new LocalPrintServer();
                sPrnName = psf.DefaultPrintQueue?.FullName ?? string.Empty;
            }
            if (Properties.Settings.Default.Printer_ETax == "")
            {
                viewer.m_PrintName = sPrnName;
            }
            else
            {
                viewer.m_PrintName = Properties.Settings.Default.Printer_ETax;
            }


            // Must run before the skip flag is read, because m_bchkSkipPreview and the other print
            // options are loaded only by SetPrnSetting.
            SetPrnSetting();
            viewer.m_bPreviewSkip = m_bchkSkipPreview;

            // The two mode checks are separate ifs. In reprint mode, mail is sent only when bMail
            // is set and the viewer returns true.
            if (rdoRePrn_Take.IsChecked == true)
            {
                this.Cursor = Cursors.Wait;
                RePrint(viewer, false);
                this.Cursor = Cursors.Arrow;

                bool? bRet = viewer.ShowDialog();

                if (bMail)
                {
                    if (bRet == true)
                    {
                        EMailTax_ST1_Main();
                    }
                }
            }

            // For a temporary issue, a true result shows success and requeries. A false or null
            // result calls UnTempPrnTaxNO for the numbers InnerPrn(true) took.
            if (rdoRePrn_Stand.IsChecked == true)
            {
                this.Cursor = Cursors.Wait;
                Print(viewer);
                this.Cursor = Cursors.Arrow;

                bool? bRet = viewer.ShowDialog();

                if (bTempYn)
                {
                    if (bRet == true)
                    {
                        MjWpfForms.FloatMsg.Show(Properties.Resources.Str06006, this, false, 1000);
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    else
                    {
                        this.Cursor = Cursors.Wait;
                        UnTempPrnTaxNO();
                        this.Cursor = Cursors.Arrow;
                    }
                }
            }
        }

        /// <summary>
        /// Reloads every print option from PC config. Boolean keys default to "False" and must hold
        /// text that bool.Parse accepts. Numeric defaults are paper style 0, font 7 and margins 0.
        /// The bank account key uses the login office, not m_sOcode; for example, office 3 reads
        /// "세금계산서인쇄_계좌번호_3_1".
        /// </summary>
        private void SetPrnSetting()
        {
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
            m_dFontSize = double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_상품명폰트", "7"));
            m_dUpMargin = Double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_위쪽여백", "0"));
            m_dLeftMargin = Double.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_왼쪽여백", "0"));

            m_bDetDateExcept = bool.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_거래일자표기안함", false.ToString()));

            m_sBankAccount = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_1", "");

            // 	- 작성일자(default : 1):변경 시 프린트할 때 월/일 표기 지정
            m_iPrintDateType = 1;
            // The flags are checked in order: blank (0), print as-is (1), year-month only (2), and
            // the first one equal to "True" wins. If both blank and year-month are "True", the
            // result is 0. If none matches, it stays 1. The comparison is exact text, so "true" in
            // lower case does not match.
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

            // 	- 거래일자(default : 1):변경 시 프린트할 때 월/일 표기 지정
            m_iDealDateType = 1;
            // The deal date follows the same first-match rule: blank gives 0, as-is gives 1, month
            // only gives 2, and the default is 1.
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
        }
        #endregion
    }
}
