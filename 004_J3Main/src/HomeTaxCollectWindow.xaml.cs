// HomeTaxCollectWindow: 국세청 홈택스에서 기간의 매출/매입 전자(세금)계산서를 가져온다. 홈택스는 밖의 서비스라 여기서는
// 연결되지 않는다: 가져오기는 홈택스 세션 확인(GetCrnRequest.HomeTaxSessionCheck)에서 그 까닭을 알리고 멈춘다.
using System.Windows;
using MjLib;

namespace J3Main
{
    public partial class HomeTaxCollectWindow : Window
    {
        private readonly IConfigManager m_cfgForm;
        private readonly BizMode m_BizMode;

        public HomeTaxCollectWindow(BizMode _bizMode)
        {
            InitializeComponent();
            m_BizMode = _bizMode;
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
            labBizMode.Content = m_BizMode == BizMode.SALE ? "매출 계산서" : "매입 계산서";
            dtpDate.ThisMonth();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnCollect_Click(object sender, RoutedEventArgs e)
        {
            string sMsg;
            if (!GetCrnRequest.HomeTaxSessionCheck(out sMsg))
            {
                MessageBox.Show(sMsg, Properties.Resources.Str01055);
                return;
            }

            DialogResult = true;
        }
    }
}
