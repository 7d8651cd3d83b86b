// ETaxV3IssueDiag3Window: 수정세금계산서 발행 사유를 고른다. m_sOptionCode: 수정사유코드 (01 기재사항 착오정정,
// 02 공급가액 변동, 03 재화환입, 04 계약의 해제, 06 착오에 의한 이중발급), ETaxV3ManageUC.ETax2_Change가 처리하는 것들.
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class ETaxV3IssueDiag3Window : Window
    {
        public string m_sOptionCode = "";

        public ETaxV3IssueDiag3Window()
        {
            InitializeComponent();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            foreach (RadioButton rdo in new[] { rdo01, rdo02, rdo03, rdo04, rdo06 })
            {
                if (rdo.IsChecked == true)
                    m_sOptionCode = rdo.Tag.ToString();
            }

            DialogResult = true;
        }
    }
}
