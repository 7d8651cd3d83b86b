/*
 * Dialog for picking a receipt number and, optionally, a port, both returned through public
 * properties. The caller sets m_iReceiptNum before showing the window, and ContentRendered copies
 * it into the text box. The Apply button, or any of the four receipt radio buttons, parses the
 * text back into m_iReceiptNum and closes with DialogResult true. The port panel is shown only
 * when both the multi-port setting and the addon flag are on. Each port radio writes a value from
 * 0 to 3 into m_iReceiptPort without closing.
 */
using MjWpfForms;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using AxKisPosAgentLib;

namespace J3Main
{
    /// <summary>
    /// PosReceiptNumWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosReceiptNumWindow : Window
    {
        IConfigManager m_cfgForm;
        /// <summary>
        /// 영수증 번호 프로퍼티
        /// </summary>
        public int m_iReceiptNum { get; set; }
        public int m_iReceiptPort { get; set; }

        /// <summary>
        /// 클래스 생성자
        /// </summary>
        public PosReceiptNumWindow()
        {
            InitializeComponent();
            // User config is looked up by this class's type name, "PosReceiptNumWindow".
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
        }

        /// <summary>
        /// 윈도우 로딩시 호출
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            txtReceiptNum.DecimalPlaces = 0;

            // Both conditions must hold for the port panel to appear.
            if (Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
            {
                dpSelectPort.Visibility = Visibility.Visible;
            }
        }

        #region "윈도우 클로즈"
        /// <summary>
        /// 윈도우 닫을시 호출
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        #region "윈도우 클로즈 단축키"
        /// <summary>
        /// 윈도우 클로즈 단축키
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion
        #endregion

        #region "컨턴트 렌더링시 호출"
        /// <summary>
        /// 컨턴트 렌더링시 호출
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // This runs after Loaded, so a value the caller set before showing the window is
            // displayed here. If the caller set nothing, the int default shows as "0".
            txtReceiptNum.Text = m_iReceiptNum.ToString();
        }
        #endregion

        #region "적용 버튼"
        /// <summary>
        /// 적용 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnApprove_Click(object sender, RoutedEventArgs e)
        {
            SetValue();
            // Setting DialogResult closes the dialog, and the caller reads m_iReceiptNum
            // afterwards.
            DialogResult = true;

        }

        private void SetValue()
        {
            // The property is taken from the text box, not from a separate counter. int.Parse
            // throws if the text is not an integer.
            m_iReceiptNum = int.Parse(txtReceiptNum.Text.ToString());
        }
        #endregion

        private void rdoReceipt1_Click(object sender, RoutedEventArgs e)
        {
            SetReceiptNum();
        }

        private void rdoReceipt2_Click(object sender, RoutedEventArgs e)
        {
            SetReceiptNum();
        }

        private void rdoReceipt3_Click(object sender, RoutedEventArgs e)
        {
            SetReceiptNum();
        }

        private void rdoReceipt4_Click(object sender, RoutedEventArgs e)
        {
            SetReceiptNum();
        }

        private void SetReceiptNum()
        {
            // Radios 1 to 4 map to receipt numbers 0 to 3. For example, choosing rdoReceipt3
            // writes "2", stores 2 and closes immediately, with no Apply needed.
            if (rdoReceipt1.IsChecked == true)
                txtReceiptNum.Text = "0";
            else if (rdoReceipt2.IsChecked == true)
                txtReceiptNum.Text = "1";
            else if (rdoReceipt3.IsChecked == true)
                txtReceiptNum.Text = "2";
            else if (rdoReceipt4.IsChecked == true)
                txtReceiptNum.Text = "3";

            SetValue();
            DialogResult = true;
        }

        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            // There is no upper bound here: 3 becomes 4.
            int receiptNum = int.Parse(txtReceiptNum.Text.ToString());

            receiptNum++;
            txtReceiptNum.Text = receiptNum.ToString();
        }

        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            int receiptNum = int.Parse(txtReceiptNum.Text.ToString());
            // Decrementing stops at zero. For example, 1 becomes 0, and pressing again leaves it
            // at 0.
            if (receiptNum == 0)
                return;

            receiptNum--;
            txtReceiptNum.Text = receiptNum.ToString();
        }

        private void rdoReceiptPort1_Click(object sender, RoutedEventArgs e)
        {
            // Port radios only set the property. If none is clicked, m_iReceiptPort keeps whatever
            // value it already had, which is 0 unless the caller set it.
            m_iReceiptPort = 0;
        }

        private void rdoReceiptPort2_Click(object sender, RoutedEventArgs e)
        {
            m_iReceiptPort = 1;
        }

        private void rdoReceiptPort3_Click(object sender, RoutedEventArgs e)
        {
            m_iReceiptPort = 2;
        }

        private void rdoReceiptPort4_Click(object sender, RoutedEventArgs e)
        {
            m_iReceiptPort = 3;
        }
    }
}
