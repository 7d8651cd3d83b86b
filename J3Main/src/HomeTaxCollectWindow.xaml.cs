// HomeTaxCollectWindow: 국세청 홈택스에서 기간(작성일자)의 매출/매입 전자(세금)계산서 목록을 가져와 sale_h_tax_m / buy_h_tax_m에
// 보관한다 (GetCrnRequest). 홈택스는 로그인 뒤의 밖의 서비스(stubs/HomeTax)라 여기서는 세션 확인에서 그 까닭을 알리고 멈춘다.
using System.Data;
using System.Windows;
using MjLib;

namespace J3Main
{
    public partial class HomeTaxCollectWindow : Window
    {
        /// <summary>
        /// Settings store looked up by this window's type name and shared by the common load and
        /// closing helpers.
        /// </summary>
        private readonly IConfigManager m_cfgForm;
        /// <summary>
        /// Chooses both the caption shown on load and the side, sales or purchase, passed to
        /// collection and saving.
        /// </summary>
        private readonly BizMode m_BizMode;

        public HomeTaxCollectWindow(BizMode _bizMode)
        {
            InitializeComponent();
            m_BizMode = _bizMode;
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any control is set up.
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
            // The session check runs first, so a missing login stops here with its message and
            // nothing is fetched or saved.
            if (!GetCrnRequest.HomeTaxSessionCheck(out sMsg))
            {
                MessageBox.Show(sMsg, Properties.Resources.Str01055);
                return;
            }

            // A null table means collection failed, and sMsg is reused to carry the reason.
            DataTable dtList = GetCrnRequest.EtaxCollect(m_BizMode, dtpDate.SelectedDate1, dtpDate.SelectedDate2, out sMsg);
            if (dtList == null)
            {
                MessageBox.Show(sMsg + "\n\n자료가 수집되지 않았습니다.", Properties.Resources.Str01055);
                return;
            }

            int nSaved = GetCrnRequest.InsertHomeTax_M(dtList, m_BizMode);
            // A negative count means the insert failed, and the window stays open with no summary.
            if (nSaved < 0) return;
            MessageBox.Show(string.Format("{0}건을 가져왔습니다. (새로 저장 {1}건)", dtList.Rows.Count, nSaved), Properties.Resources.Str01055);
            // Setting DialogResult closes a window shown with ShowDialog and reports success to
            // the caller.
            DialogResult = true;
        }
    }
}
