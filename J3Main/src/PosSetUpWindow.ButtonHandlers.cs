/*
 * Event handlers for the POS setup window. They save serial port and rate settings, then print
 * test slips through the static ModSerialPrint routines, which are called in the order open, init,
 * draw, end, close. The Save button runs a 64-bit VAN check and an optional terminal-number
 * request before it calls SetVan, SetMain and SetReceipt. The section checkboxes recolor groups of
 * controls. The remaining handlers open sub-dialogs or show help messages. State is shared through
 * Properties.Settings.Default, the GVar.ConfigDB add-on flags and the port state held inside
 * ModSerialPrint.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;

using MjLib;
using MjWpfForms;
using MjWpfControls;


namespace J3Main
{
	/// <summary>
	/// PosSetUpWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class PosSetUpWindow : Window
	{
		/// <summary>
		/// Stores the chosen port settings, then prints a short test slip on the receipt port. In
		/// multi-port mode it also prints on the second and third ports. Settings.Default.Save()
		/// runs before any port is opened, so the typed values are kept even when the test print
		/// cannot open the port.
		/// </summary>
		private void btnTest_Click(object sender, RoutedEventArgs e)
		{
            // Both conditions are needed: the multi-port setting and the add-on flag. When both
            // are true, savePortAndRate stores the ports. Otherwise only the receipt port and rate
            // are copied from the combo box text.
            if (Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                savePortAndRate();
            }
            else
            {
                Properties.Settings.Default.POS_ReceiptPort = this.cmbPort_R.Text.ToString();
                Properties.Settings.Default.POS_ReceiptRate = this.cmbRate_R.Text.ToString();
            }
            // This Save also writes POS_OpenMultiPort, which chkOpenMultiPort_Click only assigns
            // in memory.
            Properties.Settings.Default.Save();

            //LINE 프린트
            if (ModSerialPrint.OpenPortSerial(false,0))
			{
				// The drawing calls below run only when OpenPortSerial(false, 0) returned true. If
				// the port does not open, nothing is printed and the method goes straight to
				// ClosePortSerial.
				ModSerialPrint.PrintInit();//초기화

				// Each slip line is 41 characters wide. " ".PadLeft(41, ' ') gives 41 spaces and
				// "-".PadLeft(41, '-') gives a 41-dash rule. Only this first line passes true for
				// the first two flags; every later line passes false, false, true.
				ModSerialPrint.PrintDrawText(" ".PadLeft(41, ' '), true, true, true);//기본 폰트
				ModSerialPrint.PrintDrawText("-".PadLeft(41, '-'), false, false, true);
				ModSerialPrint.PrintDrawText(Properties.Resources.Str05362, false, false, true);
				// The slip stamps the current local time as yyyy-MM-dd HH:mm:ss, for example
				// 2000-01-31 14:05:09. Two prints from the same setup can therefore be told apart.
				ModSerialPrint.PrintDrawText(Properties.Resources.Str05363 + " " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), false, false, true);
				ModSerialPrint.PrintDrawText(Properties.Resources.Str05360, false, false, true);
				ModSerialPrint.PrintDrawText(Properties.Resources.Str05364 + " " + this.cmbPort_R.Text.ToString(), false, false, true);
				ModSerialPrint.PrintDrawText(Properties.Resources.Str05361 + " " + this.cmbRate_R.Text.ToString(), false, false, true);
				ModSerialPrint.PrintDrawText("-".PadLeft(41, '-'), false, false, true);
				// Six blank lines are printed here, against three in PrintSucc.
				for (int i = 0; i < 6; i++) ModSerialPrint.PrintDrawText(" ", false, false, true); //용지를 약간 이동시킴(마지막 글자가 너무 기니까 잘림)

				ModSerialPrint.PrintEnd();//끝내기
			}
			// ClosePortSerial is called whether or not the open succeeded, so the main port is
			// always released after a test.
			ModSerialPrint.ClosePortSerial();

            // The second and third ports are tested only under the same two conditions as the save
            // step at 26. Unlike the main port, each one is closed only inside its own success
            // branch.
            if (Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn == true)
            {
                if (ModSerialPrint.OpenPortSerial2(false))
                {
                    ModSerialPrint.PrintInit2();//초기화

                    // PrintDrawText2 and PrintDrawText3 take no arguments here, so the content of
                    // those slips comes from ModSerialPrint, not from this window.
                    ModSerialPrint.PrintDrawText2();

                    ModSerialPrint.PrintEnd2();//끝내기
                    ModSerialPrint.ClosePortSerial2();
                }
                // The third port is tried even when the second failed to open. Each port is tested
                // on its own.
                if (ModSerialPrint.OpenPortSerial3(false))
                {
                    ModSerialPrint.PrintInit3();//초기화

                    ModSerialPrint.PrintDrawText3();

                    ModSerialPrint.PrintEnd3();//끝내기
                    ModSerialPrint.ClosePortSerial3();
                }
            }
		}

		/// <summary>
		/// Opens the receipt setup dialog modally. Control returns here only after that dialog
		/// closes.
		/// </summary>
		private void btnReceipt_Click(object sender, RoutedEventArgs e)
		{
            PosReceiptSetUpWindow _SubWindow = new PosReceiptSetUpWindow();
            _SubWindow.Owner = this;
            _SubWindow.ShowDialog();

            // The receipt type combo box is refilled because the dialog may have changed the
            // receipt list. The previous SelectedValue is passed along with the new data from
            // ReceiptTable.GetFillComboBoxData2, with no "top" item added.
            FillComboBoxUtil.Fill(this.cmbReceiptType, ReceiptTable.GetFillComboBoxData2(), FillComboBoxUtil.TopItemType.NONE, this.cmbReceiptType.SelectedValue);
		}

        /// <summary>
        /// Prints a connection-success slip through the port opened by OpenKsNetPortSerial. The
        /// slip uses the Kcp port and rate combos rather than the receipt ones, and it is released
        /// with the same ClosePortSerial used by the receipt test.
        /// </summary>
        private void PrintSucc()
        {
            if (ModSerialPrint.OpenKsNetPortSerial())
            {
                ModSerialPrint.PrintInit();//초기화

                ModSerialPrint.PrintDrawText(" ".PadLeft(41, ' '), true, true, true);//기본 폰트
                ModSerialPrint.PrintDrawText("-".PadLeft(41, '-'), false, false, true);
				ModSerialPrint.PrintDrawText("연결테스트!!: 연결을 성공하였습니다.", false, false, true);
                ModSerialPrint.PrintDrawText(Properties.Resources.Str05364 + " " + this.cmbPort_Kcp.Text.ToString(), false, false, true);
                ModSerialPrint.PrintDrawText(Properties.Resources.Str05361 + " " + this.cmbRate_Kcp.Text.ToString(), false, false, true);
                ModSerialPrint.PrintDrawText("-".PadLeft(41, '-'), false, false, true);
                // Only three blank lines are fed here, compared with six in the receipt test slip.
                for (int i = 0; i < 3; i++) ModSerialPrint.PrintDrawText(" ", false, false, true); //용지를 약간 이동시킴(마지막 글자가 너무 기니까 잘림)

                ModSerialPrint.PrintEnd();//끝내기
            }
            // As in btnTest_Click, the close runs even when OpenKsNetPortSerial returned false.
            ModSerialPrint.ClosePortSerial();
        }

		/// <summary>
		/// Both print-type radio buttons share SetPrintType, which works out the choice from the
		/// window state rather than from the sender.
		/// </summary>
		private void rdoPrintType1_Click(object sender, RoutedEventArgs e)
		{
			SetPrintType();
		}

		private void rdoPrintType2_Click(object sender, RoutedEventArgs e)
		{
			SetPrintType();
		}

		/// <summary>
		/// Applies all settings. On 64-bit builds it first checks that the selected VAN is
		/// supported, then applies VAN, main and receipt settings in that order, and sets
		/// DialogResult to true.
		/// </summary>
		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			if (GVar.is64Bit)
			{
				// SelectedIndex is -1 when nothing is selected. Parsing its string form keeps -1,
				// which is not in the allowed set, so an empty VAN choice is blocked as well.
				int otherCardCompanyFlag = int.Parse(this.cmbVan.SelectedIndex.ToString());

				// On 64-bit builds only VAN indices 0, 1, 8, 10, 11 and 14 may be saved. For
				// example, index 8 passes, while index 3 shows the message and returns before
				// anything is applied.
				if (otherCardCompanyFlag != 0 && otherCardCompanyFlag != 1
					&& otherCardCompanyFlag != 8 && otherCardCompanyFlag != 10 
					&& otherCardCompanyFlag != 11 && otherCardCompanyFlag != 14)
				{
					// The message points the user to the 64-bit POS option in the start/exit
					// settings. The return that follows leaves DialogResult unset, so the window
					// stays open.
					MsgBox.ShowInformation("사용중인 밴사 카드결제 정상 사용을 위해서\n환경설정 > 1 - 1.시작 / 종료 >\n본프로그램 64비트용 대응 POS사용을 설정해주세요.", "확인");
					return;
				}
			}

			// The wait cursor covers SetVan, the optional terminal request and the SetMain and
			// SetReceipt calls.
			Cursor = Cursors.Wait;
			SetVan();

			// The terminal-number request runs only for VAN index 1, with a non-empty terminal
			// number and the verification checkbox ticked. It comes after SetVan, so the VAN
			// settings are applied before the request is made.
			if (this.cmbVan.SelectedIndex == 1 && this.txtTerminalNo.Text != string.Empty && this.chkTerminalChk.IsChecked == true)
			{             
				string errMsg = string.Empty;

				bool recallFlag = false;
				// recallFlag is true only when the terminal number in the text box differs from
				// the stored sTerminalNo value. Retyping the same number gives false.
				if (sTerminalNo != this.txtTerminalNo.Text)
				{
					recallFlag = true;
				}
				// A failed request only shows the error text under the Str09127 message. Saving
				// still continues with SetMain and SetReceipt.
				if (ModVan.VanOfficeNoRequest(recallFlag, ref errMsg) == false)
				{
					MsgBox.ShowInformation(Properties.Resources.Str09127 + "\n\n" + errMsg, GMod.GetApplicationProductName());
				}
			}

			SetMain();
			SetReceipt();

			Cursor = Cursors.Arrow;
			// Setting DialogResult on a window shown with ShowDialog closes it and returns true to
			// the caller.
			this.DialogResult = true;

		}

		/// <summary>
		/// This and the next two handlers only show a fixed help message. Nothing is changed.
		/// </summary>
		private void btnH_AutoDC_Click(object sender, RoutedEventArgs e)
		{
			MsgBox.ShowInformation(Properties.Resources.Str09122, GMod.GetApplicationProductName());
		}

		private void btnH_ChangeCustomer_Click(object sender, RoutedEventArgs e)
		{
			MsgBox.ShowInformation(Properties.Resources.Str09123, GMod.GetApplicationProductName());
		}

		private void btnH_SaveTax_Click(object sender, RoutedEventArgs e)
		{
			MsgBox.ShowInformation(Properties.Resources.Str09124, GMod.GetApplicationProductName());
		}

		/// <summary>
		/// Unticking the verification box shows the same Str09127 message used for a failed
		/// request. The box stays unticked, so btnSave_Click skips the request at 135.
		/// </summary>
		private void chkTerminalChk_Click(object sender, RoutedEventArgs e)
		{
			if (this.chkTerminalChk.IsChecked == false)
			{
				MsgBox.ShowInformation(Properties.Resources.Str09127, GMod.GetApplicationProductName());
			}
		}

		/// <summary>
		/// Recolors the controls in the PC-settings group. When the box is ticked, each control
		/// takes the checkbox's own Foreground brush; when it is cleared, each goes back to black.
		/// Both branches list the same 28 controls, so a control added to the group must be added
		/// to both.
		/// </summary>
		private void chk_SetPc_Click(object sender, RoutedEventArgs e)
		{
			if (this.chk_SetPc.IsChecked == true)
			{
				this.lab_Van.Foreground = this.chk_SetPc.Foreground;
				this.lab_TerminalNo.Foreground = this.chk_SetPc.Foreground;
                this.txt_OutsidePaymentlLock.Foreground = this.chk_SetPc.Foreground;
                this.ChkTerminalNoLock.Foreground = this.chk_SetPc.Foreground;
                this.chkNoSign.Foreground = this.chk_SetPc.Foreground;
                this.chkTerminalChk.Foreground = this.chk_SetPc.Foreground;
                this.lab_Prot_Kcp.Foreground = this.chk_SetPc.Foreground;
                this.lab_Rate_kcp.Foreground = this.chk_SetPc.Foreground;
                this.chkKcpSelfPrint.Foreground = this.chk_SetPc.Foreground;
                this.chkKcpPrintYn.Foreground = this.chk_SetPc.Foreground;
                this.lab_PrintType.Foreground = this.chk_SetPc.Foreground;
                this.lab_Prot_R.Foreground = this.chk_SetPc.Foreground;
                this.lab_Rate_R.Foreground = this.chk_SetPc.Foreground;
                this.lab_Prot_M.Foreground = this.chk_SetPc.Foreground;
                this.lab_Rate_M.Foreground = this.chk_SetPc.Foreground;
                this.lab_PosName.Foreground = this.chk_SetPc.Foreground;
                this.lab_Print_Setting.Foreground = this.chk_SetPc.Foreground;
                this.lab_UpMargin.Foreground = this.chk_SetPc.Foreground;
                this.lab_LeftMargin.Foreground = this.chk_SetPc.Foreground;
                this.ChkOpenCD.Foreground = this.chk_SetPc.Foreground;
                this.ChkPosDisplay.Foreground = this.chk_SetPc.Foreground;
                this.ChkPosDisplay_Misu.Foreground = this.chk_SetPc.Foreground;   
                this.chkWindowFix.Foreground = this.chk_SetPc.Foreground;
                this.lab_ReceiptMsgYn.Foreground = this.chk_SetPc.Foreground;
                this.chkChangeCharge.Foreground = this.chk_SetPc.Foreground;
                this.ChkPosDisplay_Point.Foreground = this.chk_SetPc.Foreground;
                this.ChkPosDisplay_HideAD.Foreground = this.chk_SetPc.Foreground;
                this.chkDefaultInputAutoPrice.Foreground = this.chk_SetPc.Foreground;
            }
            else
            {
                // Brushes.Black is a shared frozen brush, so assigning it to many controls is
                // fine.
                this.lab_Van.Foreground = Brushes.Black;
                this.lab_TerminalNo.Foreground = Brushes.Black;
                this.txt_OutsidePaymentlLock.Foreground = Brushes.Black;
                this.ChkTerminalNoLock.Foreground = Brushes.Black;
                this.chkNoSign.Foreground = Brushes.Black;
                this.chkTerminalChk.Foreground = Brushes.Black;
                this.lab_Prot_Kcp.Foreground = Brushes.Black;
                this.lab_Rate_kcp.Foreground = Brushes.Black;
                this.chkKcpSelfPrint.Foreground = Brushes.Black;
                this.chkKcpPrintYn.Foreground = Brushes.Black;
                this.lab_PrintType.Foreground = Brushes.Black;
                this.lab_Prot_R.Foreground = Brushes.Black;
                this.lab_Rate_R.Foreground = Brushes.Black;
                this.lab_Prot_M.Foreground = Brushes.Black;
                this.lab_Rate_M.Foreground = Brushes.Black;
                this.lab_PosName.Foreground = Brushes.Black;
                this.lab_Print_Setting.Foreground = Brushes.Black;
                this.lab_UpMargin.Foreground = Brushes.Black;
                this.lab_LeftMargin.Foreground = Brushes.Black;
                this.ChkOpenCD.Foreground = Brushes.Black;
                this.ChkPosDisplay.Foreground = Brushes.Black;
                this.ChkPosDisplay_Misu.Foreground = Brushes.Black;   
                this.chkWindowFix.Foreground = Brushes.Black;
                this.lab_ReceiptMsgYn.Foreground = Brushes.Black;
                this.chkChangeCharge.Foreground = Brushes.Black;
                this.ChkPosDisplay_Point.Foreground = Brushes.Black;
                this.ChkPosDisplay_HideAD.Foreground = Brushes.Black;
                this.chkDefaultInputAutoPrice.Foreground = Brushes.Black;
            }

		}

		/// <summary>
		/// Same recoloring scheme as chk_SetPc_Click, applied to the user-settings group. Any
		/// control added here must also be added to the else branch.
		/// </summary>
		private void chk_SetUser_Click(object sender, RoutedEventArgs e)
		{
			if (this.chk_SetUser.IsChecked == true)
			{
				this.chkNoQMsg.Foreground = chk_SetUser.Foreground;
				this.chkNewSaleNoQust.Foreground = chk_SetUser.Foreground;
				this.ChkViewStock.Foreground = chk_SetUser.Foreground;
				this.ChkTotalView.Foreground = chk_SetUser.Foreground;
				this.chkCRCardLodWrite.Foreground = chk_SetUser.Foreground;
				this.chkAutoDC.Foreground = chk_SetUser.Foreground;
				this.chkChangeCustomer.Foreground = chk_SetUser.Foreground;
				this.chkEditCustMsg.Foreground = chk_SetUser.Foreground;
				this.chkAddOutstanding.Foreground = chk_SetUser.Foreground;
				this.chkViewReceive.Foreground = chk_SetUser.Foreground;
				this.chkNewSaleBefore.Foreground = chk_SetUser.Foreground;
				this.chkSaleDirectSave.Foreground = chk_SetUser.Foreground;
				this.chkSpecialPrice.Foreground = chk_SetUser.Foreground;
				this.chkVatTypeUse.Foreground = chk_SetUser.Foreground;
				this.txt_Close.Foreground = chk_SetUser.Foreground;
				this.chkNoMsg.Foreground = chk_SetUser.Foreground;
				this.chkSumQnt.Foreground = chk_SetUser.Foreground;
				this.chkChangeMes.Foreground = chk_SetUser.Foreground;
				this.chkPosSeqYn.Foreground = chk_SetUser.Foreground;
				this.lab_ReceiptType.Foreground = chk_SetUser.Foreground;
				this.lab_PosBillTitle1.Foreground = chk_SetUser.Foreground;
				this.lab_PosBillTitle2.Foreground = chk_SetUser.Foreground;
				this.lab_CardNum1.Foreground = chk_SetUser.Foreground;
				this.lab_CardNum2.Foreground = chk_SetUser.Foreground;
				this.lab_CardNum3.Foreground = chk_SetUser.Foreground;
				this.lab_CardNum4.Foreground = chk_SetUser.Foreground;
				this.lab_CashNum1.Foreground = chk_SetUser.Foreground;
				this.lab_CashNum2.Foreground = chk_SetUser.Foreground;
				this.lab_CashNum3.Foreground = chk_SetUser.Foreground;
				this.lab_CashNum4.Foreground = chk_SetUser.Foreground;
				this.chkCardBillType.Foreground = chk_SetUser.Foreground;
				this.chkRePrint.Foreground = chk_SetUser.Foreground;
				this.chkPrintDc.Foreground = chk_SetUser.Foreground;
				this.chk2Line.Foreground = chk_SetUser.Foreground;
                this.chk2Line_OnlyPname.Foreground = chk_SetUser.Foreground;
				this.lab_BottomHeight.Foreground = chk_SetUser.Foreground;				
				this.chkReturnReceipt.Foreground = chk_SetUser.Foreground;
				this.chkReceiptNumAskYn.Foreground = chk_SetUser.Foreground;
				this.chkNoDc.Foreground = chk_SetUser.Foreground;
				this.chkSumTotalCash.Foreground = chk_SetUser.Foreground;
				this.chkNotPrintRainCheck.Foreground = chk_SetUser.Foreground;
                this.chkCheckQntZero.Foreground = chk_SetUser.Foreground;
                this.chkSearchMyHoldData.Foreground = chk_SetUser.Foreground;
                this.chkMisuZeroReceive.Foreground = chk_SetUser.Foreground;
                this.lblIME.Foreground = chk_SetUser.Foreground;
                this.chkAddQty.Foreground = chk_SetUser.Foreground;
                this.chkPrintOrderNumber.Foreground = chk_SetUser.Foreground;
                this.chkReceipt.Foreground = chk_SetUser.Foreground;
                this.chkCheckPrintCard.Foreground = chk_SetUser.Foreground;
                this.chkPrintNotIncludeDisCount.Foreground = chk_SetUser.Foreground;
                this.chkAutoCustMemo.Foreground = chk_SetUser.Foreground;
                this.chkKaKao.Foreground = chk_SetUser.Foreground;
                this.chkShowRcptBtn.Foreground = chk_SetUser.Foreground;
                this.chkArbitraryProdReCalNot.Foreground = chk_SetUser.Foreground;
                // chkOfficeCustomerBalanceShow is recolored only when the
                // AddonOfficeCustomerBalanceManage flag is on. With the flag off, its color is
                // left unchanged in both branches.
                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) { this.chkOfficeCustomerBalanceShow.Foreground = chk_SetUser.Foreground; }
                this.chk_lock_NotPCSetting.Foreground = chk_SetUser.Foreground;
                this.chkFirstCursorCustomer.Foreground = chk_SetUser.Foreground;
                this.chkSaleHoldCcode.Foreground = chk_SetUser.Foreground;
                this.chkDefaultCardApprovalType.Foreground = chk_SetUser.Foreground;
			}
			else
			{
				this.chkNoQMsg.Foreground = Brushes.Black;
				this.chkNewSaleNoQust.Foreground = Brushes.Black;
				this.ChkViewStock.Foreground = Brushes.Black;
				this.ChkTotalView.Foreground = Brushes.Black;
				this.chkCRCardLodWrite.Foreground = Brushes.Black;
				this.chkAutoDC.Foreground = Brushes.Black;
				this.chkChangeCustomer.Foreground = Brushes.Black;
				this.chkEditCustMsg.Foreground = Brushes.Black;
				this.chkAddOutstanding.Foreground = Brushes.Black;
				this.chkViewReceive.Foreground = Brushes.Black;
				this.chkNewSaleBefore.Foreground = Brushes.Black;
				this.chkSaleDirectSave.Foreground = Brushes.Black;
				this.chkSpecialPrice.Foreground = Brushes.Black;
				this.chkVatTypeUse.Foreground = Brushes.Black;
				this.txt_Close.Foreground = Brushes.Black;
				this.chkNoMsg.Foreground = Brushes.Black;
				this.chkSumQnt.Foreground = Brushes.Black;
				this.chkChangeMes.Foreground = Brushes.Black;
				this.chkPosSeqYn.Foreground = Brushes.Black;
				this.lab_ReceiptType.Foreground = Brushes.Black;
				this.lab_PosBillTitle1.Foreground = Brushes.Black;
				this.lab_PosBillTitle2.Foreground = Brushes.Black;
				this.lab_CardNum1.Foreground = Brushes.Black;
				this.lab_CardNum2.Foreground = Brushes.Black;
				this.lab_CardNum3.Foreground = Brushes.Black;
				this.lab_CardNum4.Foreground = Brushes.Black;
				this.lab_CashNum1.Foreground = Brushes.Black;
				this.lab_CashNum2.Foreground = Brushes.Black;
				this.lab_CashNum3.Foreground = Brushes.Black;
				this.lab_CashNum4.Foreground = Brushes.Black;
				this.chkCardBillType.Foreground = Brushes.Black;
				this.chkRePrint.Foreground = Brushes.Black;
				this.chkPrintDc.Foreground = Brushes.Black;
				this.chk2Line.Foreground = Brushes.Black;
                this.chk2Line_OnlyPname.Foreground = Brushes.Black;
				this.lab_BottomHeight.Foreground = Brushes.Black;
				this.chkReturnReceipt.Foreground = Brushes.Black;				
				this.chkReceiptNumAskYn.Foreground = Brushes.Black;
				this.chkNoDc.Foreground = Brushes.Black;
				this.chkSumTotalCash.Foreground = Brushes.Black;
				this.chkNotPrintRainCheck.Foreground = Brushes.Black;
                this.chkCheckQntZero.Foreground = Brushes.Black;
                this.chkSearchMyHoldData.Foreground = Brushes.Black;
                this.chkMisuZeroReceive.Foreground = Brushes.Black;
                this.lblIME.Foreground = Brushes.Black;
                this.chkAddQty.Foreground = Brushes.Black;
                this.chkPrintOrderNumber.Foreground = Brushes.Black;
                this.chkReceipt.Foreground = Brushes.Black;
                this.chkCheckPrintCard.Foreground = Brushes.Black;
                this.chkPrintNotIncludeDisCount.Foreground = Brushes.Black;
                this.chkAutoCustMemo.Foreground = Brushes.Black;
                this.chkKaKao.Foreground = Brushes.Black;
                this.chkShowRcptBtn.Foreground = Brushes.Black;
                this.chkArbitraryProdReCalNot.Foreground = Brushes.Black;
                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage) { this.chkOfficeCustomerBalanceShow.Foreground = Brushes.Black; }
                this.chk_lock_NotPCSetting.Foreground = Brushes.Black;
                this.chkFirstCursorCustomer.Foreground = Brushes.Black;
                this.chkSaleHoldCcode.Foreground = Brushes.Black;
                this.chkDefaultCardApprovalType.Foreground = Brushes.Black;
			}
		}

		/// <summary>
		/// Recolors the six common-settings controls. The else branch sets chkDCview and
		/// chkDCFieldview in the reverse order, which makes no difference.
		/// </summary>
		private void chk_SetCommon_Click(object sender, RoutedEventArgs e)
		{
			if (this.chk_SetCommon.IsChecked == true)
			{
				this.lab_Customer.Foreground = chk_SetCommon.Foreground;
				this.chkLocalSet.Foreground = chk_SetCommon.Foreground;
				this.chkPointYn.Foreground = chk_SetCommon.Foreground;
				this.chkSaveTax.Foreground = chk_SetCommon.Foreground;
				this.chkDCview.Foreground = chk_SetCommon.Foreground;
				this.chkDCFieldview.Foreground = chk_SetCommon.Foreground;
			}
			else
			{
				this.lab_Customer.Foreground = Brushes.Black;
				this.chkLocalSet.Foreground = Brushes.Black;
				this.chkPointYn.Foreground = Brushes.Black;
				this.chkSaveTax.Foreground = Brushes.Black;
				this.chkDCFieldview.Foreground = Brushes.Black;
				this.chkDCview.Foreground = Brushes.Black;

			}
		}

		/// <summary>
		/// The DC field help button and its combo box are shown only while chkDCFieldview is
		/// ticked. Collapsed also frees their layout space.
		/// </summary>
		private void chkDCFieldview_Click(object sender, RoutedEventArgs e)
		{
			if (this.chkDCFieldview.IsChecked == false)
			{
				this.btnH_DCFieldView.Visibility = System.Windows.Visibility.Collapsed;
				this.cmbDCFieldView.Visibility = System.Windows.Visibility.Collapsed;
			}
			else
			{
				this.btnH_DCFieldView.Visibility = System.Windows.Visibility.Visible;
				this.cmbDCFieldView.Visibility = System.Windows.Visibility.Visible;

			}
		}

		private void btnH_DCFieldView_Click(object sender, RoutedEventArgs e)
		{
			MsgBox.ShowInformation(Properties.Resources.Str08029, GMod.GetApplicationProductName());
		}

		/// <summary>
		/// In offline mode the electronic tax invoice option is disabled, and the tooltip gives the
		/// reason.
		/// </summary>
		private void visibleSetOfOfflineMode()
		{           
            this.chkSaveTax.IsEnabled = false; this.chkSaveTax.ToolTip = Properties.Resources.Offline00003; // 전자세금계산서미발행 사용(OFF 라인)
		}

		private void btnNoDc_Click(object sender, RoutedEventArgs e)
		{
			MsgBox.ShowInformation(Properties.Resources.Str08086, GMod.GetApplicationProductName());
		}

		/// <summary>
		/// Opens the receive procedure search window modally, owned by this window. Nothing is read
		/// back from it after it closes.
		/// </summary>
		private void btnViewProc_Click(object sender, RoutedEventArgs e)
		{
			var subWindow = new PosReceiveProcFindWindow();
			subWindow.Owner = this;
			subWindow.ShowDialog();
		}

        /// <summary>
        /// This and the following help buttons only show explanation messages, some from resources
        /// and some written inline.
        /// </summary>
        private void btnH_AddQty_Click(object sender, RoutedEventArgs e)
        {
			//총판재고추가버튼 통합설명
			MsgBox.ShowInformation(Properties.Resources.Str10112, GMod.GetApplicationProductName());
        }

        private void btnH_Receipt_Click(object sender, RoutedEventArgs e)
        {
            //결제 완료 후 거래명세표를 출력하는 기능입니다.
            MsgBox.ShowInformation("결제 완료 후 거래명세표를 내부발행하는 기능입니다.", GMod.GetApplicationProductName());
        }

        private void btnOnlyPname_Click(object sender, RoutedEventArgs e)
        {
            //품명 + 규격 ,가격 ,단가 출력 (영업관리 거래명세표 등... 별도 템플릿 있어야 출력됨)
            MsgBox.ShowInformation(Properties.Resources.Str10150, GMod.GetApplicationProductName());
        }

        /// <summary>
        /// The "product name only" option is enabled only while two-line printing is ticked. It is
        /// unticked on every click, so turning two-line printing off and on again always resets it.
        /// </summary>
        private void chk2Line_Click(object sender, RoutedEventArgs e)
        {
            if (this.chk2Line.IsChecked == true) this.chk2Line_OnlyPname.IsEnabled = true;
            else this.chk2Line_OnlyPname.IsEnabled = false;

            this.chk2Line_OnlyPname.IsChecked = false;
        }

        private void btnPrintNotIncludeDisCount_Click(object sender, RoutedEventArgs e)
        {
            //OEM 수정사항 > 비대상제외 금액 정산 출력부분 통합 체크옵션 
            //체크시, 출력물 좌측상단 운영상 별도의 정책 [비대상제외 상세 항목]을 보실 수가 있습니다.
            MsgBox.ShowInformation(Properties.Resources.Str10153, GMod.GetApplicationProductName());
        }

        private void btnOpenCustMemo_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("거래처 변경 시 거래처메모가 자동으로 활성화 되게 하는 설정입니다.", GMod.GetApplicationProductName());
        }

        private void btnProdSchLen_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str13027, GMod.GetApplicationProductName());
        }

        /// <summary>
        /// Shows or hides the four extra port panels. It sets the test-print panel's row span to 4
        /// or 2 to match the rows in view. It also stores the choice in POS_OpenMultiPort.
        /// </summary>
        private void chkOpenMultiPort_Click(object sender, RoutedEventArgs e)
        {
            if (this.chkOpenMultiPort.IsChecked == true)
            {
                dck_P2Type_3.Visibility = System.Windows.Visibility.Visible;
                dck_P2Type_4.Visibility = System.Windows.Visibility.Visible;
                dck_P2Type_5.Visibility = System.Windows.Visibility.Visible;
                dck_P2Type_6.Visibility = System.Windows.Visibility.Visible;

                Grid.SetRowSpan(this.dckTestPrint, 4);
            }
            else
            {
                dck_P2Type_3.Visibility = System.Windows.Visibility.Collapsed;
                dck_P2Type_4.Visibility = System.Windows.Visibility.Collapsed;
                dck_P2Type_5.Visibility = System.Windows.Visibility.Collapsed;
                dck_P2Type_6.Visibility = System.Windows.Visibility.Collapsed;

                Grid.SetRowSpan(this.dckTestPrint, 2);
            }
            // The setting is only assigned in memory here, but it changes the branch taken at once
            // by btnTest_Click, which also saves it.
            Properties.Settings.Default.POS_OpenMultiPort = (this.chkOpenMultiPort.IsChecked == true);
        }
    }
}
