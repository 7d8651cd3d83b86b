using System.Windows;
using System.Windows.Input;
using MjLib;
using J3Main.Properties;

namespace J3Main
{
    public partial class ReceiptOptionWindow: Window
    {
        #region 설정화면 변경 이벤트

        private void cmbReturnColorType_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#21495");
        }
        private void cmbCustMemoFont_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#21670");
        }

        private void cmbSlipBigoFontt_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#23101");
        }

        private void chkNormToRcpersalarycode_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#23429");
        }

        private void chkSlipBigoFont_Click(object sender, RoutedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            if (chkSlipBigoFont.IsChecked == true)
            {
                cmbSlipBigoFont.IsEnabled = true;
            }
            else
            {
                cmbSlipBigoFont.IsEnabled = false;
            }
        }

        private void SetUnitControlEnabled(bool bEnabled)
        {
            txtUnit.IsEnabled = bEnabled;
            btnUnitWon.IsEnabled = bEnabled;
            btnUnitDollar.IsEnabled = bEnabled;
            btnUnitEn.IsEnabled = bEnabled;
            btnUnitEmpty.IsEnabled = bEnabled;
        }

        private void chkCurrency_Unit_Click(object sender, RoutedEventArgs e)
        {
            bool bNoApplyFlag = (chkCurrency_Unit.IsChecked == true);

            SetUnitControlEnabled(!bNoApplyFlag);

            m_cfgForm.SetValue("화폐기호_거래처별적용", bNoApplyFlag.ToString());
        }

        private void chkPrintUnit_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#23448");
        }
        #endregion //설정화면 변경 이벤트

        #region ﻿UDI코드가 없이 보험코드만 있는 상품 표시용 설정 마우스드래그

        //UDI코드가 없이 보험코드만 있는 상품 표시용 설정 마우스드래그(B)
        private void btnNormToRcpersalarycode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("UDI코드가 없이 보험코드만 있는 상품 표시용 설정입니다. \r\n규격에 규격을 입력후 2칸을 띄운다음 보험코드를 입력하면 명세표 발행시 보험코드란에 표기됩니다.");
        }

        //UDI코드가 없이 보험코드만 있는 상품 표시용 설정 마우스드래그(E)
        #endregion ﻿UDI코드가 없이 보험코드만 있는 상품 표시용 설정 마우스드래그

        private void btnHelpWatermark_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str14291);
        }
        private void btnHelpCustProdName_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str14305);
        }
    }
}
