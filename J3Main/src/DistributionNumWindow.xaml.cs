// DistributionNumWindow: 유통이력 신고번호를 입력받는다 (sResut_DistributionNum). 창 설정은 호출한 화면(_formName) 이름 아래에 둔다.
using System.Windows;
using MjLib;

namespace J3Main
{
    public partial class DistributionNumWindow : Window
    {
        /// <summary>
        /// Settings store keyed by the caller's form name plus this class name, e.g. _formName
        /// "SaleSaveUC" gives "SaleSaveUC_DistributionNumWindow", so each calling screen keeps its
        /// own window settings.
        /// </summary>
        private readonly IConfigManager m_cfgForm;

        public string sResut_DistributionNum = string.Empty;

        public DistributionNumWindow(string _formName)
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(_formName + "_" + GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the dialog closes at once and sResut_DistributionNum
            // stays empty.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
            txtDistributionNum.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only input is rejected. The stored value is trimmed, and setting
            // DialogResult closes the dialog.
            if (txtDistributionNum.Text.Trim() == string.Empty)
            {
                MessageBox.Show("신고번호를 입력하세요.", Title);
                txtDistributionNum.Focus();
                return;
            }

            sResut_DistributionNum = txtDistributionNum.Text.Trim();
            DialogResult = true;
        }
    }
}
