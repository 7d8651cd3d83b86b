/*
 * Handles the lock and enable logic for the POS setup window's options, plus small handlers for
 * receipt ports and payment choices. The lock checkbox handler writes its state to the shared
 * config store. For users who are not admin or office admin, it then calls UpdateSetting to
 * disable or re-enable a long list of controls, while admins keep the controls as they are.
 * UpdateSetting gives most controls the requested state and opens a few only to admins. Other
 * handlers toggle dependent controls, show help text, copy receipt port settings or start a local
 * payment server process.
 */
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class PosSetUpWindow : Window
    {
        /// <summary>
        /// Copies the text of the three receipt port and rate combo boxes into the matching
        /// application settings; nothing here calls Save, so the values are only assigned in
        /// memory.
        /// </summary>
        private void savePortAndRate()
        {
            Properties.Settings.Default.POS_ReceiptPort = cmbPort_R.Text.ToString();
            Properties.Settings.Default.POS_ReceiptRate = cmbRate_R.Text.ToString();

            Properties.Settings.Default.POS_ReceiptPort2 = cmbPort_R2.Text.ToString();
            Properties.Settings.Default.POS_ReceiptRate2 = cmbRate_R2.Text.ToString();

            Properties.Settings.Default.POS_ReceiptPort3 = cmbPort_R3.Text.ToString();
            Properties.Settings.Default.POS_ReceiptRate3 = cmbRate_R3.Text.ToString();
        }
        private void chkPosLogoYn_Click(object sender, RoutedEventArgs e)
        {
         
        }

        private void btnProdSetType_Click(object sender, RoutedEventArgs e)
        { 
            // Opens a help page through the shell, so the default browser handles the address.
            Process.Start("http://guide.example/manage/guide_view.php?code=84");
        }
        private void chkChangeCustomer_Click(object sender, RoutedEventArgs e)
        {
            //해당 체크 버튼이 체크 해제된 경우 전동변경 체크 항목도 비활성화
            chkArbitraryProdReCalNot.IsEnabled = (chkChangeCustomer.IsChecked == true) ? true : false;
        }
        private void chk_lock_NotPCSetting_Click(object sender, RoutedEventArgs e)
        {
            //이미 설정된 값이 전파되어서 잠겼을 경우, 본점, 사무소 등 최대 관리자 그룹 권한자는 변경할 수 있도록 기능 추가
            GVar.ConfigDB.SetValue("POS_PC설정_제외한_설정_잠금", chk_lock_NotPCSetting.IsChecked.ToString());
    
            // Admin and office admin users skip the enable/disable step, so they can still edit
            // settings while the lock is on; for others, checked disables the controls and
            // unchecked enables them.
            if (GVar.LoginUser.IsAdminOrOfficeAdmin == false)
            {
                if (chk_lock_NotPCSetting.IsChecked == true)
                {
                    //체크인
                    UpdateSetting(false);
                }
                else
                {
                    //체크아웃
                    UpdateSetting(true);
                }
            }
        }
        /// <summary>
        /// With isEnable false every listed control is disabled. With isEnable true most are
        /// enabled, but chkLocalSet, chkPointYn, chkDCview and chkSaveTax open only for admin or
        /// office admin users; a regular user gets fbCustomer enabled and chkSaveTax disabled.
        /// </summary>
        private void UpdateSetting(bool isEnable)
        {
            //일부 항목은 관리자 그룹인 경우에만 활성화
            bool isEnable_IsAdmin = false;

            if (isEnable)
            {
                if (GVar.LoginUser.IsAdminOrOfficeAdmin)
                {
                    isEnable_IsAdmin = isEnable;
                }
                else
                {
                    isEnable_IsAdmin = false;
                }
            }

            // Each control below takes one of the two flags; a lockable option that is not listed
            // here stays editable when the lock is on.
            fbCustomer.IsEnabled                = isEnable;
            chkLocalSet.IsEnabled               = isEnable_IsAdmin;
            chkPointYn.IsEnabled                = isEnable_IsAdmin;
            chkAutoCustMemo.IsEnabled           = isEnable;
            chkNoQMsg.IsEnabled                 = isEnable;
            chkAddQty.IsEnabled                 = isEnable;
            chkNewSaleNoQust.IsEnabled          = isEnable;
            ChkViewStock.IsEnabled              = isEnable;
            ChkTotalView.IsEnabled              = isEnable;
            chkCRCardLodWrite.IsEnabled         = isEnable;
            chkAutoDC.IsEnabled                 = isEnable;
            chkDCview.IsEnabled                 = isEnable_IsAdmin;
            cmbDCFieldView.IsEnabled            = isEnable;
            chkChangeCustomer.IsEnabled         = isEnable;
            chkEditCustMsg.IsEnabled            = isEnable;
            chkAddOutstanding.IsEnabled         = isEnable;
            chkViewReceive.IsEnabled            = isEnable;
            chkNewSaleBefore.IsEnabled          = isEnable;
            chkSaleDirectSave.IsEnabled         = isEnable;
            chkSpecialPrice.IsEnabled           = isEnable;
            chkSaveTax.IsEnabled                = isEnable_IsAdmin;
            chkVatTypeUse.IsEnabled             = isEnable;
            chkSumTotalCash.IsEnabled           = isEnable;
            radiotaxType1.IsEnabled             = isEnable;
            radiotaxType2.IsEnabled             = isEnable;
            chkNotPrintRainCheck.IsEnabled      = isEnable;
            chkCheckQntZero.IsEnabled           = isEnable;
            chkSearchMyHoldData.IsEnabled       = isEnable;
            cmbIME.IsEnabled                    = isEnable;
            chkMisuZeroReceive.IsEnabled        = isEnable;
            cmbProdSchLen.IsEnabled             = isEnable;
            chkAmountPoint.IsEnabled            = isEnable;
            chkSearchPos.IsEnabled              = isEnable;
            chkKaKao.IsEnabled                  = isEnable;
            chkPosLogoYn.IsEnabled              = isEnable;
            chkFocusInput.IsEnabled             = isEnable;
            chkBeforeReceiptType.IsEnabled      = isEnable;
            chkChangeCustNewSale.IsEnabled      = isEnable;
            chkArbitraryProdReCalNot.IsEnabled  = isEnable;
            chkProdSetType.IsEnabled            = isEnable;
            ChkPosDisplay_Point.IsEnabled       = isEnable;
            chkOfficeCustomerBalanceShow.IsEnabled = isEnable;
            cmbReceiptType.IsEnabled            = isEnable;
            btnReceipt.IsEnabled                = isEnable;
            txtPosBillTitle.IsEnabled           = isEnable;
            txtCardNum1.IsEnabled               = isEnable;
            txtCardNum2.IsEnabled               = isEnable;
            txtCardNum3.IsEnabled               = isEnable;
            txtCardSimpleNum.IsEnabled          = isEnable;
            txtCashNum.IsEnabled                = isEnable;
            chk2Line.IsEnabled                  = isEnable;
            chkCardBillType.IsEnabled           = isEnable;
            chk2Line_OnlyPname.IsEnabled        = isEnable;
            chkRePrint.IsEnabled                = isEnable;
            chkPrintDc.IsEnabled                = isEnable;
            chkPrintNotIncludeDisCount.IsEnabled  = isEnable;
            txtBottomHeight.IsEnabled           = isEnable;
            chkCheckPrintCard.IsEnabled         = isEnable;
            chkReturnReceipt.IsEnabled          = isEnable;
            chkPrintOrderNumber.IsEnabled       = isEnable;
            chkReceiptNumAskYn.IsEnabled        = isEnable;
            chkReceipt.IsEnabled                = isEnable;
            chkChangeMes.IsEnabled              = isEnable;
            chkPosSeqYn.IsEnabled               = isEnable;
            chkSumQnt.IsEnabled                 = isEnable;
            rdoClose1.IsEnabled                 = isEnable;
            rdoClose2.IsEnabled                 = isEnable;
            rdoClose3.IsEnabled                 = isEnable;
            chkNoMsg.IsEnabled                  = isEnable;
            chkSumQnt.IsEnabled                 = isEnable;
            chkNoDc.IsEnabled                   = isEnable;
            btnViewProc.IsEnabled               = isEnable;
            chkFirstCursorCustomer.IsEnabled    = isEnable;
            chkSaleHoldCcode.IsEnabled          = isEnable;
            chkDefaultCardApprovalType.IsEnabled = isEnable;
            
        }

 
        private void btnSaleHoldCcode_Click(object sender, RoutedEventArgs e)
        {
            // Shows a fixed resource text with the product name as caption; no setting changes.
            MsgBox.ShowInformation(Properties.Resources.Str14214, GMod.GetApplicationProductName());
        }

        private void chkBestPay_Use_Money_IC_Click(object sender, RoutedEventArgs e)
        {
            // The IC type combo is usable only while this box is checked; null counts as
            // unchecked.
            if (chkBestPay_Use_Money_IC.IsChecked == true)
            {
                cmbMoney_IC_Type.IsEnabled = true;
            }
            else
            {
                cmbMoney_IC_Type.IsEnabled = false;
            }
        }

        private void btnH_BestPaySimplePayScanner_Click(object sender, RoutedEventArgs e)
        {
            // Help text only: scanning simple-payment barcodes with an external reader, and not
            // checking the option when the reader is used.
            MsgBox.ShowInformation("외부리더기를 이용하여 간편결제 바코드를 스캔합니다.\n리더기 사용시에는 체크하지마세요.", GMod.GetApplicationProductName());
        }

        /// <summary>
        /// Returns true when a process with that name is already running or when starting it
        /// succeeds; returns false only when Process.Start throws Win32Exception.
        /// </summary>
        private bool UsedTheBestPayPosLocalServer()
        {
            bool retVal = true;

            var sPro = Process.GetProcessesByName("VtrRestServer");

            if (sPro.Length < 1)
            {
                var proc = new ProcessStartInfo();
                proc.FileName = @"C:\Hanuriit\VtrRestServer.exe";
                // The runas verb together with UseShellExecute asks Windows to start the program
                // elevated, which raises a consent prompt; declining it throws Win32Exception.
                proc.Verb = "runas";
                proc.UseShellExecute = true;

                try
                {
                    Process.Start(proc);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    Console.WriteLine("관리자 권한 실행이 거부되었습니다.");
                    // Other exception types are not caught here and reach the caller.
                    retVal = false;
                }

            }
            return retVal;
        }

        #region 카드사별 인증방법
        private void chkOutsidePaymentlLock_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the outside payment lock clears the default card approval type box;
            // unchecking leaves it as it is.
            chkDefaultCardApprovalType.IsChecked = false;
        }
        #endregion
    }
}
