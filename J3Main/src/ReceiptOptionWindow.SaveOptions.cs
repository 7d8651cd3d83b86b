/*
 * Shows, hides and enables the receipt option window's controls to match the selected print form,
 * and writes the window's settings to storage. IsChangeTitleFormType reads the numeric form id
 * from cmbForm and lays out the controls for that id. Ids above 1000 are user-defined forms looked
 * up in m_dtReceiptType, and their r_type decides further visibility. SaveOptions copies the state
 * of nearly every control into m_cfgForm, mostly through m_helper, puts the chosen printer into
 * Settings.Default and saves it. The seal check box handler enables the seal kind combo only while
 * sealing is checked.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MjLib;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.Properties;
using DevExpress.Xpf.Scheduler;
using Brushes = System.Windows.Media.Brushes;
using MessageBox = System.Windows.MessageBox;
using System.Linq;
using System.IO.Compression;

namespace J3Main
{
    public partial class ReceiptOptionWindow : Window
    {
        /// <summary>
        /// Sets visibility and enabled state of option controls from the form id in cmbForm.
        /// Controls a case does not assign keep the state an earlier call gave them, so the result
        /// depends on which form was selected before. For example, pnlA4print, lblpnlA4print and
        /// cmbWatermarkTarget are hidden by cases 8 and 9 and shown again only by the user-form
        /// branch at the end.
        /// </summary>
        private void IsChangeTitleFormType()
        {
            // The unboxing cast requires SelectedValue to hold an int; a null or non-int value
            // throws here. Ids above 1000 match no case, so they run the default layout first and
            // are then laid out again by the branch below.
            switch ((int)cmbForm.SelectedValue)
            {
                // Cases 1, 3, 7, 13 and 15 give the same layout: title row shown, output setup
                // button collapsed, two-line option hidden, printer selectable, bottom font shown,
                // and both the red-discount and 42-line-dot options collapsed.
                case 1:         // 거래명세표
                    dpReceiptTitle.Visibility = Visibility.Visible; lblReceiptTitle.Visibility = Visibility.Visible; btnOutPutSetUp.Visibility = Visibility.Collapsed;
                    lblReciptTitleName.Content = Properties.Resources.Str01969 + " " + Properties.Resources.Str01006;
                    chkTwoLn.Visibility = Visibility.Hidden; lblTwoLn.Visibility = Visibility.Hidden;
                    cmbPrinter.IsEnabled = true;
                    cmbBottomFont.Visibility = Visibility.Visible; lblBottomFont.Visibility = Visibility.Visible; dpBottomFont.Visibility = Visibility.Visible;
                    chkDcRed.Visibility = Visibility.Collapsed;

                    lbl42LineDot.Visibility = Visibility.Collapsed; chk42LineDot.Visibility = Visibility.Collapsed;
                    break;
                case 3:         // 출고명세표
                    dpReceiptTitle.Visibility = Visibility.Visible; lblReceiptTitle.Visibility = Visibility.Visible; btnOutPutSetUp.Visibility = Visibility.Collapsed;
                    lblReciptTitleName.Content = Properties.Resources.Str01969 + " " + Properties.Resources.Str01006;
                    chkTwoLn.Visibility = Visibility.Hidden; lblTwoLn.Visibility = Visibility.Hidden;
                    cmbPrinter.IsEnabled = true;
                    cmbBottomFont.Visibility = Visibility.Visible; lblBottomFont.Visibility = Visibility.Visible; dpBottomFont.Visibility = Visibility.Visible;
                    chkDcRed.Visibility = Visibility.Collapsed;

                    lbl42LineDot.Visibility = Visibility.Collapsed; chk42LineDot.Visibility = Visibility.Collapsed;
                    break;
                case 7:
                    dpReceiptTitle.Visibility = Visibility.Visible; lblReceiptTitle.Visibility = Visibility.Visible; btnOutPutSetUp.Visibility = Visibility.Collapsed;
                    lblReciptTitleName.Content = Properties.Resources.Str01969 + " " + Properties.Resources.Str01006;
                    chkTwoLn.Visibility = Visibility.Hidden; lblTwoLn.Visibility = Visibility.Hidden;
                    cmbPrinter.IsEnabled = true;
                    cmbBottomFont.Visibility = Visibility.Visible; lblBottomFont.Visibility = Visibility.Visible; dpBottomFont.Visibility = Visibility.Visible;
                    chkDcRed.Visibility = Visibility.Collapsed;

                    lbl42LineDot.Visibility = Visibility.Collapsed; chk42LineDot.Visibility = Visibility.Collapsed;
                    break;
                // Cases 8 and 9 share this layout. It shows the output setup button and the
                // two-line option, and uses a different title label resource. It hides the bottom
                // font, the A4 panel, the watermark target and the receipt remark-point option.
                case 8:         // 택시(A4 1/2)
                    dpReceiptTitle.Visibility = Visibility.Visible; lblReceiptTitle.Visibility = Visibility.Visible; btnOutPutSetUp.Visibility = Visibility.Visible;
                    lblReciptTitleName.Content = Properties.Resources.Str01999;
                    chkTwoLn.Visibility = Visibility.Visible; lblTwoLn.Visibility = Visibility.Visible;
                    chkPrintReceiveBigoPoint.Visibility = Visibility.Hidden;
                    // The printer combo is disabled only when Receipt_PrintType is 0. For any
                    // other print type this case leaves IsEnabled as it already was.
                    if (Settings.Default.Receipt_PrintType == 0)
                    {
                        cmbPrinter.IsEnabled = false;
                    }
                    cmbBottomFont.Visibility = Visibility.Collapsed; lblBottomFont.Visibility = Visibility.Collapsed; dpBottomFont.Visibility = Visibility.Collapsed;
                    // Only the user-form branch below makes these A4 and watermark controls
                    // visible again. Selecting another built-in case after 8 leaves them hidden.
                    pnlA4print.Visibility = Visibility.Hidden; lblpnlA4print.Visibility = Visibility.Hidden;
                    cmbWatermarkTarget.Visibility = Visibility.Collapsed;
                    chkDcRed.Visibility = Visibility.Collapsed;

                    lbl42LineDot.Visibility = Visibility.Collapsed; chk42LineDot.Visibility = Visibility.Collapsed;
                    break;
                case 9:         // 구역거리표
                    dpReceiptTitle.Visibility = Visibility.Visible; lblReceiptTitle.Visibility = Visibility.Visible; btnOutPutSetUp.Visibility = Visibility.Visible;
                    lblReciptTitleName.Content = Properties.Resources.Str01999;
                    chkTwoLn.Visibility = Visibility.Visible; lblTwoLn.Visibility = Visibility.Visible;
                    chkPrintReceiveBigoPoint.Visibility = Visibility.Hidden;
                    if (Settings.Default.Receipt_PrintType == 0)
                    {
                        cmbPrinter.IsEnabled = false;
                    }

                    cmbBottomFont.Visibility = Visibility.Collapsed; lblBottomFont.Visibility = Visibility.Collapsed; dpBottomFont.Visibility = Visibility.Collapsed;
                    pnlA4print.Visibility = Visibility.Hidden; lblpnlA4print.Visibility = Visibility.Hidden;
                    cmbWatermarkTarget.Visibility = Visibility.Collapsed;
                    chkDcRed.Visibility = Visibility.Collapsed;

                    lbl42LineDot.Visibility = Visibility.Collapsed; chk42LineDot.Visibility = Visibility.Collapsed;
                    break;
                // Forms 4 and 5 share the common layout of case 1. The only difference is that the
                // 42-line-dot option is shown, and it is set visible before the rest of the
                // layout.
                case 4:         // 작업명세표
                case 5:         // 반장
                    lbl42LineDot.Visibility = Visibility.Visible; chk42LineDot.Visibility = Visibility.Visible;
                    dpReceiptTitle.Visibility = Visibility.Visible; lblReceiptTitle.Visibility = Visibility.Visible; btnOutPutSetUp.Visibility = Visibility.Collapsed;
                    lblReciptTitleName.Content = Properties.Resources.Str01969 + " " + Properties.Resources.Str01006;
                    chkTwoLn.Visibility = Visibility.Hidden; lblTwoLn.Visibility = Visibility.Hidden;
                    cmbPrinter.IsEnabled = true;
                    cmbBottomFont.Visibility = Visibility.Visible; lblBottomFont.Visibility = Visibility.Visible; dpBottomFont.Visibility = Visibility.Visible;
                    chkDcRed.Visibility = Visibility.Collapsed;
                    break;
                case 13:                // 출고명세표(주문서양식)
                    dpReceiptTitle.Visibility = Visibility.Visible; lblReceiptTitle.Visibility = Visibility.Visible; btnOutPutSetUp.Visibility = Visibility.Collapsed;
                    lblReciptTitleName.Content = Properties.Resources.Str01969 + " " + Properties.Resources.Str01006;
                    chkTwoLn.Visibility = Visibility.Hidden; lblTwoLn.Visibility = Visibility.Hidden;
                    cmbPrinter.IsEnabled = true;
                    cmbBottomFont.Visibility = Visibility.Visible; lblBottomFont.Visibility = Visibility.Visible; dpBottomFont.Visibility = Visibility.Visible;
                    chkDcRed.Visibility = Visibility.Collapsed; lbl42LineDot.Visibility = Visibility.Collapsed; chk42LineDot.Visibility = Visibility.Collapsed;
                    break;
                case 15:                // 담당자별매출명세표
                    dpReceiptTitle.Visibility = Visibility.Visible; lblReceiptTitle.Visibility = Visibility.Visible; btnOutPutSetUp.Visibility = Visibility.Collapsed;
                    lblReciptTitleName.Content = Properties.Resources.Str01969 + " " + Properties.Resources.Str01006;
                    chkTwoLn.Visibility = Visibility.Hidden; lblTwoLn.Visibility = Visibility.Hidden;
                    cmbPrinter.IsEnabled = true;
                    cmbBottomFont.Visibility = Visibility.Visible; lblBottomFont.Visibility = Visibility.Visible; dpBottomFont.Visibility = Visibility.Visible;
                    chkDcRed.Visibility = Visibility.Collapsed; lbl42LineDot.Visibility = Visibility.Collapsed; chk42LineDot.Visibility = Visibility.Collapsed;
                    break;
                // Hides the title row but does not assign lblReciptTitleName, so the label keeps
                // its previous text. User-defined ids above 1000 also pass through here before
                // their own layout.
                default:
                    dpReceiptTitle.Visibility = Visibility.Hidden; lblReceiptTitle.Visibility = Visibility.Hidden; btnOutPutSetUp.Visibility = Visibility.Collapsed;
                    chkTwoLn.Visibility = Visibility.Hidden; lblTwoLn.Visibility = Visibility.Hidden;
                    cmbPrinter.IsEnabled = true;
                    cmbBottomFont.Visibility = Visibility.Visible; lblBottomFont.Visibility = Visibility.Visible; dpBottomFont.Visibility = Visibility.Visible;

                    chkDcRed.Visibility = Visibility.Collapsed; lbl42LineDot.Visibility = Visibility.Collapsed; chk42LineDot.Visibility = Visibility.Collapsed;
                    break;
            }


            // 양식에 따라서 설정 달리..
            if ((int)cmbForm.SelectedValue > 1000)
            {
                // A user form id is its nidx plus 1000. For example, a selected value of 1005
                // filters m_dtReceiptType on nidx = '5'. The following lines read drs[0], so a
                // matching row must exist.
                DataRow[] drs = m_dtReceiptType.Select("nidx = '" + ((int)cmbForm.SelectedValue - 1000).ToString() + "'");
                // Only the last two decimal digits of r_type select the receipt kind. For example,
                // an r_type of 203 gives 203 % 100 = 3, and that number is compared with the int
                // value of ReceiptType.ProductLst.
                if (((GMod.ConvertToInt(drs[0]["r_type"].ToString()) % 100) == (int)ReceiptType.ProductLst))
                {
                    // 품목내역서 양식
                    chkPrintFromCharge.Visibility = Visibility.Visible;
                    chkPrintAllCharge.Visibility = Visibility.Hidden;
                    chkPrintToCharge.Visibility = Visibility.Visible;
                    lblPrintToCharge.Visibility = Visibility.Visible;
                    // For a product list form, the charge combo is usable when either the supplier
                    // or the receiver charge option is checked.
                    if (
                        (chkPrintFromCharge.IsChecked == true) ||
                        (chkPrintToCharge.IsChecked == true)
                        )
                    {
                        cmbPrintCharge.IsEnabled = true;
                    }
                    else
                    {
                        cmbPrintCharge.IsEnabled = false;
                    }
                }
                else
                {
                    // 구역양식
                    chkPrintFromCharge.Visibility = Visibility.Hidden;
                    chkPrintAllCharge.Visibility = Visibility.Visible;
                    chkPrintToCharge.Visibility = Visibility.Hidden;
                    lblPrintToCharge.Visibility = Visibility.Hidden;
                    // For other user forms, only the all-charge check box governs the charge
                    // combo.
                    if (chkPrintAllCharge.IsChecked == true)
                    {
                        cmbPrintCharge.IsEnabled = true;
                    }
                    else
                    {
                        cmbPrintCharge.IsEnabled = false;
                    }
                }

                // Overrides the default-case layout applied above with the user-form layout. It
                // shows the A4 panel, the watermark target, the project name position, point
                // printing and the red-discount option. It also relabels the project name check
                // box.
                dpReceiptTitle.Visibility = Visibility.Visible; lblReceiptTitle.Visibility = Visibility.Visible; btnOutPutSetUp.Visibility = Visibility.Collapsed;
                lblReciptTitleName.Content = Properties.Resources.Str01969 + " " + Properties.Resources.Str01006;
                chkTwoLn.Visibility = Visibility.Hidden; lblTwoLn.Visibility = Visibility.Hidden;
                cmbPrinter.IsEnabled = true;
                cmbBottomFont.Visibility = Visibility.Visible; lblBottomFont.Visibility = Visibility.Visible; dpBottomFont.Visibility = Visibility.Visible;
                pnlA4print.Visibility = Visibility.Visible; lblpnlA4print.Visibility = Visibility.Visible;
                cmbWatermarkTarget.Visibility = Visibility.Visible;
                chkProjectNameView.Content = Properties.Resources.Str06911;
                cmbProjectNamePoint.Visibility = Visibility.Visible;
                chkPrintPoint.Visibility = Visibility.Visible; lblPrintPoint.Visibility = Visibility.Visible;
                chkDcRed.Visibility = Visibility.Visible;

                // Uses the same r_type % 100 value again. Kinds not listed return with the
                // remark-point option untouched and the 42-line dot collapsed, as the default case
                // left it.
                switch (GMod.ConvertToInt(drs[0]["r_type"].ToString()) % 100)
                {
                    default:
                        return;
                    // Priced normal and board list forms hide the receipt remark-point option.
                    case (int)ReceiptType.Normal:
                    case (int)ReceiptType.BoardLst:
                        chkPrintReceiveBigoPoint.Visibility = Visibility.Hidden;
                        return;
                    // The no-price variants show the receipt remark-point option and the
                    // 42-line-dot option. The break ends the method the same way the returns in
                    // the other cases do.
                    case (int)ReceiptType.NormalNoPrice:
                    case (int)ReceiptType.BoardLstNoPrice:
                        chkPrintReceiveBigoPoint.Visibility = Visibility.Visible;
                        lbl42LineDot.Visibility = Visibility.Visible; chk42LineDot.Visibility = Visibility.Visible;
                        break;
                }
            }
        }



        /// <summary>
        /// Writes every option on the window to m_cfgForm under Korean keys, either directly with
        /// SetValue or through m_helper's check box and combo helpers. It also writes the chosen
        /// printer to Settings.Default. Several calls convert SelectedValue with ToString and no
        /// null check, so cmbForm, cmbForm_email and cmbSealKind must have a selection or the
        /// method throws partway through. Keys written before the throw stay written.
        /// </summary>
        private void SaveOptions()
        {
            // In stock-move mode the paper form and mail form are stored under separate keys. This
            // lets the same window keep one form choice for stock moves and another for normal
            // receipts.
            if (m_StockMove == true)
            {
                m_cfgForm.SetValue("용지_출고명세표", cmbForm.SelectedValue.ToString());
                m_cfgForm.SetValue("메일양식_출고명세표", cmbForm_email.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("용지", cmbForm.SelectedValue.ToString());
                m_cfgForm.SetValue("메일양식", cmbForm_email.SelectedValue.ToString());
            }
            // m_helper.SaveSettingCheckBox and SaveSettingComboBoxIndex take a control and a key,
            // and store that control's state under the key.
            m_helper.SaveSettingCheckBox(chkPrintSeal, "도장인쇄");        // 도장인쇄
            m_cfgForm.SetValue("도장사이즈", txtSealSize.Text.ToString());        // 도장인쇄
            m_cfgForm.SetValue("도장종류", cmbSealKind.SelectedValue.ToString());        // 도장인쇄
            // The receipt printer is written only when one is selected. With no selection the
            // stored printer is kept. The value reaches disk through the Settings.Default.Save
            // call further down.
            if (cmbPrinter.SelectedItem != null)
            {
                Settings.Default.Printer_Receipt = cmbPrinter.SelectedItem.ToString();
            }
            m_helper.SaveSettingCheckBox(chkVatInclude, "부가세포함");

            // Any count that converts to zero or less is stored as 1. For example, "0" and "-3"
            // both save "1", while "4" saves "4".
            var tmpSheetCnt = GMod.ConvertToInt(txtPrintSheetCount.Text);
            if (tmpSheetCnt <= 0)
            {
                tmpSheetCnt = 1;
            }
            m_cfgForm.SetValue("인쇄매수", tmpSheetCnt.ToString());

            m_helper.SaveSettingCheckBox(chkContinuePrint, "연속인쇄");
            m_helper.SaveSettingCheckBox(chkSkipPreview, "미리보기생략");
            m_helper.SaveSettingCheckBox(chkUseNotice, "알림판사용");        // 알림판사용 
            m_helper.SaveSettingCheckBox(chkBankbook, "계좌번호인쇄");
            m_helper.SaveSettingCheckBox(chkCustBankBook, "거래처계좌번호인쇄");
            // Stores the selected index as text, so no selection is saved as "-1".
            m_cfgForm.SetValue("거래처계좌인쇄Type", cmbCustBankType.SelectedIndex.ToString());
            // A single account is stored only when account printing is on and the combo has a
            // selected item. In every other case the key is cleared to an empty string rather than
            // left with an old value.
            if ((chkBankbook.IsChecked == true) && (cmbBankbook.Items.Count > 0) && (cmbBankbook.SelectedIndex != -1))
            {
                m_cfgForm.SetValue("계좌번호", cmbBankbook.SelectedValue.ToString());        // 계좌번호
            }
            else
            {
                m_cfgForm.SetValue("계좌번호", string.Empty);        // 계좌번호
            }

            // The multi-select account list is stored as a comma-joined list built from the first
            // column of each selected row. If printing is off or nothing is selected, the key is
            // cleared.
            if ((chkBankbook.IsChecked == true) && (cmbBankbook2.SelectedItems.Count > 0) && (cmbBankbook2.SelectedIndex != -1))
            {
                string ret = string.Empty;
                string rets = string.Empty;
                System.Collections.ObjectModel.ObservableCollection<object> selectedBankList = cmbBankbook2.SelectedItems;
                for (int i = 0; i < selectedBankList.Count; i++)
                {
                    // Each selected item is expected to be a DataRowView. The first field of its
                    // row is the value that is saved.
                    ret = ((DataRowView)selectedBankList[i]).Row.ItemArray[0].ToString();
                    rets += (ret + ",");
                }
                // Removes the trailing comma added by the loop. For example, rows whose first
                // fields are 3 and 7 build "3,7," and this trims it to "3,7". The enclosing
                // condition guarantees at least one item, so the string is never empty at this
                // point.
                rets = rets.Substring(0, rets.Length - 1);
                m_cfgForm.SetValue("다중계좌번호", rets);
            }
            else
            {
                m_cfgForm.SetValue("다중계좌번호", string.Empty);
            }


            m_helper.SaveSettingComboBoxIndex(cmbBankbookFontSize, "계좌번호폰트");

            m_cfgForm.SetValue("화폐기호", txtUnit.Text.ToString());

            m_helper.SaveSettingComboBoxIndex(cmbPrintA4HalfPaperUpDown, "공급자공급받는자인쇄");
            m_helper.SaveSettingCheckBox(chkPrintA4HalfIssueDate, "반장발행시간인쇄");
            m_helper.SaveSettingCheckBox(chkLastPageUseNoticeView, "마지막페이지의알림판인쇄");

            m_cfgForm.SetValue("영수증프린터제목", txtReceiptTitle.Text.ToString());
            m_cfgForm.SetValue("피플앤피쉬알림판", txtPeplefishNotice.Text.ToString());
            m_helper.SaveSettingCheckBox(chkPrintSlipBigo, "전표비고인쇄");
            m_helper.SaveSettingComboBoxIndex(cmbSlipBigo, "비고인쇄유형");
            m_helper.SaveSettingCheckBox(chkPrintZeroAmount, "금액0인쇄");             // 금액0인쇄
            m_helper.SaveSettingCheckBox(chkShowZeroAmount, "금액0표시");             // 금액0표시
            m_helper.SaveSettingCheckBox(chkPrintZeroQty, "수량0발행제한");
            m_helper.SaveSettingCheckBox(chkSumAmt, "과면세합계금액인쇄");
            m_helper.SaveSettingCheckBox(chkSumAmtEach, "과면세공급가부가세액구분인쇄");
            m_helper.SaveSettingCheckBox(chkA4HalfPrintBankBook, "거래명세표_A4반장_공급자_계좌번호_인쇄");
            m_helper.SaveSettingCheckBox(chkPrintIssueDate, "발행일자인쇄");
            m_helper.SaveSettingCheckBox(chkPrintIssueDay, "발행일자_일자인쇄");
            m_helper.SaveSettingCheckBox(chkFreeIssueDate, "임의발행일자인쇄");
            m_cfgForm.SetValue("임의발행일자", dtpFreeIssueDate.DateText.ToString());
            m_helper.SaveSettingCheckBox(chkPrintDealNum, "일련번호인쇄");
            m_helper.SaveSettingComboBox(cmbOffice, "사업장");
            // Some keys, like this one, get two writes. The first is the raw bool? text from
            // SetValue ("True", "False", or "" when the state is null), and the second is the
            // helper call for the same key right after.
            m_cfgForm.SetValue("항상로그인사업장", chkLoginOffice.IsChecked.ToString());
            m_helper.SaveSettingCheckBox(chkLoginOffice, "항상로그인사업장");
            m_helper.SaveSettingCheckBox(chkPrintCustCode2, "거래처관리코드인쇄");

            m_helper.SaveSettingCheckBox(chkPrintCustMemo, "거래처메모인쇄");
            m_helper.SaveSettingCheckBox(chkPrintCustMemoTo, "거래처메모인쇄_공급받는자");

            m_helper.SaveSettingCheckBox(chkPrintFromInfo, "공급자정보인쇄");
            m_helper.SaveSettingCheckBox(chkPrintFromCharge, "공급자담당자인쇄");
            m_helper.SaveSettingCheckBox(chkPrintFromTel, "공급자연락처인쇄");
            m_helper.SaveSettingComboBoxIndex(cmbPrintFromTel, "공급자연락처");
            m_helper.SaveSettingComboBoxIndex(cmbPrintFromTelLoc, "공급자연락처위치");
            m_helper.SaveSettingComboBoxIndex(cmbToFontSize, "공급받는자폰트");

            m_helper.SaveSettingCheckBox(chkPrintToCharge, "공급받는자담당자인쇄");
            m_helper.SaveSettingCheckBox(chkPrintToTel, "공급받는자연락처인쇄");
            m_helper.SaveSettingComboBoxIndex(cmbPrintToTel, "공급받는자연락처");
            m_helper.SaveSettingComboBoxIndex(cmbPrintToTelLoc, "공급받는자연락처위치");

            m_helper.SaveSettingCheckBox(chkRcptBold, "영수증프린터진하게");
            // The special-notes option is saved only when the Marsa add-on is enabled. Without the
            // add-on, the stored value is left as it is.
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                m_helper.SaveSettingCheckBox(chkUseNote, "특이사항인쇄");
            }

            m_helper.SaveSettingCheckBox(chkProjectNameView, "프로젝트명으로인쇄");
            m_helper.SaveSettingComboBoxIndex(cmbProjectNamePoint, "프로젝트명인쇄위치");
            m_helper.SaveSettingCheckBox(chkProjectMail, "프로젝트메일로전송");
            m_helper.SaveSettingCheckBox(chkProjectInfoView, "프로젝트정보로출력");
            m_helper.SaveSettingCheckBox(chkProjectAddrView, "프로젝트주소인쇄");

            m_cfgForm.SetValue("부가세정보출력", chkVatTypeView.IsChecked.ToString());
            m_helper.SaveSettingCheckBox(chkVatTypeView, "부가세정보출력");


            m_helper.SaveSettingComboBoxIndex(cmbPrintCharge, "공급자담당자유형");
            m_helper.SaveSettingComboBoxIndex(cmbFromFontSize, "공급자폰트");
            m_helper.SaveSettingComboBoxIndex(cmbCompSnFontSize, "사업자번호폰트");
            m_helper.SaveSettingComboBoxIndex(cmbPrintCustCode2Supplier, "거래처코드인쇄위치");
            m_helper.SaveSettingComboBoxIndex(cmbCustMemoFont, "거래처비고폰트");

            m_helper.SaveSettingCheckBox(chk42LineDot, "거래명세표_42라인_점선추가");
            m_helper.SaveSettingCheckBox(chkSlipBigoFont, "거래명세표_전표비고폰트변경");
            m_helper.SaveSettingComboBoxIndex(cmbSlipBigoFont, "전표비고폰트");

            m_helper.SaveSettingCheckBox(chkPrintDealSeq, "거래순번인쇄");       // 거래순번인쇄
            m_helper.SaveSettingCheckBox(chkPrintDealdate, "일자인쇄");       // 일자인쇄

            m_cfgForm.SetValue("바코드인쇄", chkPrintBarcode.IsChecked.ToString());             // 바코드인쇄
            m_helper.SaveSettingCheckBox(chkPrintBarcode, "바코드인쇄");             // 바코드인쇄
            m_helper.SaveSettingComboBoxIndex(cmbPrintBarcodeType, "바코드종류");             // 바코드종류
            m_helper.SaveSettingComboBoxIndex(cmbPrintBarcodeNo, "바코드출력_번호");

            m_cfgForm.SetValue("상품명과규격분리", chkProdSplitNorm.IsChecked.ToString());            // 상품명과규격분리
            m_helper.SaveSettingCheckBox(chkProdSplitNorm, "상품명과규격분리");            // 상품명과규격분리
            m_cfgForm.SetValue("거래처별출력상품명", chkUseCustProdName.IsChecked.ToString());
            m_helper.SaveSettingCheckBox(chkUseCustProdName, "거래처별출력상품명");
            m_cfgForm.SetValue("규격넓이", txtNormLen.Text.ToString());            // 규격넓이
            m_helper.SaveSettingComboBox(cmbProdNameFont, "상품폰트");      // 상품폰트
            m_helper.SaveSettingComboBox(cmbPriceAmtFont, "상품명외폰트");
            m_helper.SaveSettingComboBox(cmbBottomFont, "하단폰트");
            m_cfgForm.SetValue("규격글자수", txtNormLen2.Text.ToString());            // 규격글자수

            m_helper.SaveSettingCheckBox(chkNormContainStock, "규격에현재고포함");            // 규격에현재고포함
            m_helper.SaveSettingCheckBox(chkPrintFromNorm, "공급자규격인쇄");           // 공급자규격인쇄
            m_cfgForm.SetValue("공급받는자규격인쇄", chkPrintToNorm.IsChecked.ToString());           // 공급받는자규격인쇄
            m_helper.SaveSettingCheckBox(chkPrintToNorm, "공급받는자규격인쇄");           // 공급받는자규격인쇄
            m_helper.SaveSettingCheckBox(chkPrintNormSideRemarks, "규격옆상품비고인쇄");           // 규격옆상품비고인쇄
            m_helper.SaveSettingCheckBox(chkPrintSameNorm, "동일상품한줄인쇄");          // 동일상품한줄인쇄
            m_helper.SaveSettingCheckBox(chkPrintReturnProduct, "반품건별도집계");          // 반품건별도집계
            m_helper.SaveSettingCheckBox(chkReturnColor, "반품내역수량색상구분");
            m_helper.SaveSettingCheckBox(chkPrintPrice, "단가인쇄");           // 단가인쇄
            m_helper.SaveSettingCheckBox(chkPrintAmount, "금액인쇄");           // 금액인쇄
            m_helper.SaveSettingCheckBox(chkAmountAddVat, "금액에세액을더하여표시");             // 금액에 세액을 더하여표시
            m_helper.SaveSettingCheckBox(chkPriceAddVat, "단가에세액을더하여표시");
            m_helper.SaveSettingCheckBox(chkPrintVat, "세액인쇄");             // 세액인쇄
            m_helper.SaveSettingCheckBox(chkPrintVatRemarks, "비고란비고인쇄");
            m_helper.SaveSettingComboBoxIndex(cmbPrintRemarksType, "비고유형");
            m_helper.SaveSettingComboBoxIndex(cmbPrintRemarksType1, "비고유형1");
            m_helper.SaveSettingComboBoxIndex(cmbPrintCustCode12, "거래처코드");

            m_cfgForm.SetValue("DC금액합계표시", chkDcChangeTotal.IsChecked.ToString());             // DC 금액 합계 표시
            m_helper.SaveSettingCheckBox(chkDcChangeTotal, "DC금액합계표시");             // DC 금액 합계 표시

            m_cfgForm.SetValue("수량합계인쇄", chkPrintQntSum.IsChecked.ToString());            // 수량합계인쇄
            m_helper.SaveSettingCheckBox(chkPrintQntSum, "수량합계인쇄");            // 수량합계인쇄

            m_cfgForm.SetValue("입금액인쇄", chkPrintReceive.IsChecked.ToString());        // 입금액인쇄
            m_helper.SaveSettingCheckBox(chkPrintReceive, "입금액인쇄");        // 입금액인쇄
            m_cfgForm.SetValue("입금액날짜인쇄", chkPrintReceiveDealDate.IsChecked.ToString());             // 입금액날짜인쇄
            m_helper.SaveSettingCheckBox(chkPrintReceiveDealDate, "입금액날짜인쇄");             // 입금액날짜인쇄

            m_cfgForm.SetValue("복합결제구분", chkReceiveDealType.IsChecked.ToString());        // 복합결제구분
            m_helper.SaveSettingCheckBox(chkReceiveDealType, "복합결제구분");        // 복합결제구분


            m_cfgForm.SetValue("매출구분인쇄", chkSliptypeView.IsChecked.ToString());        // 매출구분인쇄
            m_helper.SaveSettingCheckBox(chkSliptypeView, "매출구분인쇄");        // 매출구분인쇄
            m_cfgForm.SetValue("단위인쇄", chkPrintUnit_Recipt.IsChecked.ToString());        // 단위인쇄
            m_helper.SaveSettingCheckBox(chkPrintUnit_Recipt, "단위인쇄");        // 단위인쇄

            m_cfgForm.SetValue("매출구분정렬", chkSlipTypeSort.IsChecked.ToString());        // 매출구분정렬
            m_helper.SaveSettingCheckBox(chkSlipTypeSort, "매출구분정렬");        // 매출구분정렬

            m_cfgForm.SetValue("입금액인쇄_거래번호제외", chkPrintReceiveToday.IsChecked.ToString());        // 입금액인쇄_거래번호제외
            m_helper.SaveSettingCheckBox(chkPrintReceiveToday, "입금액인쇄_거래번호제외");        // 입금액인쇄_거래번호제외
            m_helper.SaveSettingCheckBox(chkPrintReceiveBigoPoint, "입금액비고란에인쇄");

            // Packs the color bytes in A, R, G, B order into one Int32 with the machine's byte
            // order. On a little-endian machine A becomes the lowest byte. For example, opaque red
            // (A=255, R=255, G=0, B=0) gives bytes FF FF 00 00, read as 0x0000FFFF = 65535.
            string colorBuffer = Convert.ToString(BitConverter.ToInt32(new byte[] { pceColor.Color.A, pceColor.Color.R, pceColor.Color.G, pceColor.Color.B }, 0));
            m_cfgForm.SetValue("입금액색상", colorBuffer);

            m_helper.SaveSettingCheckBox(chkBoxQtyView, "박스/낱개표시");
            m_helper.SaveSettingCheckBox(chkReceiveDC, "입금DC표시");

            m_cfgForm.SetValue("2줄인쇄", chkTwoLn.IsChecked.ToString());            //  2줄인쇄
            m_helper.SaveSettingCheckBox(chkTwoLn, "2줄인쇄");            // 2줄인쇄
            m_helper.SaveSettingCheckBox(chkQtyUint, "수량에단위인쇄");
            m_helper.SaveSettingComboBoxIndex(cmbPrevSalePrice, "매출가변동표시유형");

            m_helper.SaveSettingCheckBox(chkAllPntDealdate, "일자전체인쇄");
            // Lot printing is saved only with the Cp2201 add-on, and the minus-stock mark only
            // with the Garmelin add-on. Without the add-on the stored value is left as it is.
            if (GVar.ConfigDB.AddonCp2201Yn == true)
            {
                m_helper.SaveSettingCheckBox(chkPrintLot, "로트인쇄");
            }

            if (GVar.ConfigDB.AddonGarmelin == true)
            {
                m_helper.SaveSettingCheckBox(chkCurrentQtyMinus, "마이너스재고상품표기");
            }

            m_helper.SaveSettingCheckBox(chkAllDealdate, "일자년도포함인쇄");
            m_helper.SaveSettingCheckBox(chkPrintTotalAmount, "합계금액인쇄");


            m_helper.SaveSettingComboBoxIndex(cmbPrintTotalAmountType, "합계금액유형");

            m_helper.SaveSettingCheckBox(chkPrintSupplyPriceVat, "공급가부가세인쇄");

            m_helper.SaveSettingCheckBox(chkPrintReceivable, "미수금전미수인쇄");
            m_helper.SaveSettingCheckBox(chkPrintBeforeReceivable, "전미수인쇄");
            m_helper.SaveSettingCheckBox(chkShowLastReceivable, "최종미수금표시");
            m_helper.SaveSettingComboBoxIndex(cmbLastReceivableType, "최종미수금Type");

            m_helper.SaveSettingCheckBox(chkAutoCostOffset, "매입금차감");
            m_helper.SaveSettingComboBoxIndex(cmbAutoCostOffsetType, "자동상계Type");
            m_helper.SaveSettingCheckBox(chkReceivableContainReceive, "기간내외상입금합산");
            m_helper.SaveSettingCheckBox(chkPrintPoint, "포인트관련출력");

            m_helper.SaveSettingComboBoxIndex(cmbReceivableType, "전미수계산방법");

            m_helper.SaveSettingCheckBox(chkReCal, "합계금액부가세재계산");

            // The settings lock is written only through SetValue, as the bool? text of chkSetLock.
            m_cfgForm.SetValue("명세표설정잠금", chkSetLock.IsChecked.ToString());

            m_helper.SaveSettingCheckBox(chkCustomerAbbreviation1, "공급자_거래처약칭사용");
            m_helper.SaveSettingCheckBox(chkCustomerAbbreviation2, "공급받는자_거래처약칭사용");

            m_helper.SaveSettingCheckBox(chkBoxZeroView, "거래명세표_박스0표시");
            m_helper.SaveSettingCheckBox(chkBowlZeroView, "거래명세표_볼0표시");
            m_helper.SaveSettingCheckBox(chkPceZeroView, "거래명세표_낱개0표시");

            // Stores the text form of IsBigoYN, which reports whether the remark layout is in use.
            m_cfgForm.SetValue("거래명세표_비고양식여부", IsBigoYN.ToString());
            m_helper.SaveSettingCheckBox(chkSlipBigo, "거래명세표_전표비고인쇄");

            // Printer_Receipt is the only Settings.Default value this method changes, so this call
            // is what persists the selected printer. The helper calls after it write to the same
            // stores as the helper calls before it.
            Settings.Default.Save();

            m_helper.SaveSettingCheckBox(chkDcRed, "거래명세표_할인액빨간색인쇄");
            m_helper.SaveSettingCheckBox(chkDayoftheweek, "거래명세표_발행일자요일표시");
            m_helper.SaveSettingCheckBox(chkQntSumZeroView, "거래명세표_수량합계0표시");
            m_helper.SaveSettingCheckBox(chkAutoFontSize, "거래명세표_폰트자동조절");
            m_helper.SaveSettingCheckBox(chkTaxProductMark, "거래명세표_상품면세표시");

            m_helper.SaveSettingCheckBox(chkPrintAllCharge, "전지담당자인쇄");
            m_helper.SaveSettingComboBoxIndex(cmbReturnColorType, "반품색상유형");

            m_helper.SaveSettingCheckBox(chkNormToRcpersalarycode, "규격보험코드인쇄");
            m_helper.SaveSettingCheckBox(chkPrintUnit, "모든양식_단위인쇄");
            m_helper.SaveSettingCheckBox(chkUseWatermark, "워터마크인쇄");
            m_helper.SaveSettingComboBoxIndex(cmbWatermarkTarget, "워터마크인쇄대상");
        }

        #region ◈ controls ◈

        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #endregion

        #region ◈ event ◈

        /// <summary>
        /// Keeps the seal kind combo usable only while seal printing is on. An indeterminate (null)
        /// check state counts as off and disables it.
        /// </summary>
        private void chkPrintSeal_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (chkPrintSeal.IsChecked == true)
            {
                cmbSealKind.IsEnabled = true;
            }
            else
            {
                cmbSealKind.IsEnabled = false;
            }
        }

        #endregion
    }
}
