// ETaxV3IssueDiag1Window: 전자세금계산서를 발행하기 전에 구분을 고른다. 호출자가 공급받는자 사업자번호(m_sComNo),
// 과세구분(m_sInTaxType), 발행건수(m_iEtaxCnt)를 넘기고, 결과는 m_iEtaxType (0 일반, 1 수정)과 수정이면
// 사유(m_sTaxCngReason), 당초 승인번호(m_sTaxCngAPPV, 숫자만), 당초 작성일자(m_sTaxCngDate, yyyyMMdd).
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class ETaxV3IssueDiag1Window : Window
    {
        public string m_sComNo = "";
        public string m_sInTaxType = "";
        public int m_iEtaxCnt = 0;

        /// <summary>
        /// The caller reads these outputs only after DialogResult is true. For a normal issue the
        /// three change fields keep their empty defaults.
        /// </summary>
        public int m_iEtaxType = 0;
        public string m_sTaxCngReason = "";
        public string m_sTaxCngAPPV = "";
        public string m_sTaxCngDate = "";

        public ETaxV3IssueDiag1Window()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            labComNo.Content = m_sComNo;
            labTaxType.Content = m_sInTaxType;
            labCnt.Content = m_iEtaxCnt.ToString() + "건";
            // Preselecting the first reason makes sure cmbReason.SelectedItem is set when
            // btnSelect_Click casts it to ComboBoxItem.
            cmbReason.SelectedIndex = 0;
        }

        private void rdoType_Click(object sender, RoutedEventArgs e)
        {
            // The change-detail panel can be edited only while the change radio is checked.
            pnlChange.IsEnabled = rdoChange.IsChecked == true;
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // A normal issue returns at once, without checking the count or any change input.
            if (rdoNormal.IsChecked == true)
            {
                m_iEtaxType = 0;
                DialogResult = true;
                return;
            }

            // 수정세금계산서는 당초 계산서 한 건에 대해 발행한다.
            if (m_iEtaxCnt > 1)
            {
                MessageBox.Show("수정세금계산서는 한번에 한건씩 처리가능합니다.", Properties.Resources.Str01055);
                return;
            }

            // Dashes are stripped before the length test, so a number typed in dash-separated
            // groups passes when 24 characters remain.
            string sAppvNo = txtAppvNo.Text.Replace("-", "").Trim();
            if (sAppvNo.Length != 24)
            {
                MessageBox.Show("당초 승인번호(24자리)를 입력하세요.", Properties.Resources.Str01055);
                txtAppvNo.Focus();
                return;
            }

            if (dtpDate.SelectedDate == null)
            {
                MessageBox.Show("당초 작성일자를 입력하세요.", Properties.Resources.Str01055);
                dtpDate.Focus();
                return;
            }

            m_iEtaxType = 1;
            // The reason code comes from the selected item's Tag, not its text. The date is
            // written as yyyyMMdd, eight digits with no separators.
            m_sTaxCngReason = ((ComboBoxItem)cmbReason.SelectedItem).Tag.ToString();
            m_sTaxCngAPPV = sAppvNo;
            m_sTaxCngDate = dtpDate.SelectedDate.Value.ToString("yyyyMMdd");
            DialogResult = true;
        }
    }
}
