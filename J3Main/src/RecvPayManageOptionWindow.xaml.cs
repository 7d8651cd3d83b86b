// RecvPayManageOptionWindow: the options RecvPayManageUC keeps in its form settings (open the entry window at once,
// show offset slips, default query period). Written from RecvPayManageUC, which opens it and reads these keys.
using System.Windows;
using System.Windows.Input;
using J3Main.Modules;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    public partial class RecvPayManageOptionWindow : Window
    {
        private readonly IConfigManager m_cfgForm;
        private readonly OptionWindowHelper m_helper;

        public RecvPayManageOptionWindow(IConfigManager _cfgForm, BizMode _bizMode)
        {
            InitializeComponent();

            m_cfgForm = _cfgForm;
            // The helper reads and writes controls under m_cfgForm keys; the keys in Window_Loaded
            // and btnSave_Click must match each other and the ones RecvPayManageUC reads.
            m_helper = new OptionWindowHelper(m_cfgForm);
            // SALE gets the 입금 suffix and any other mode gets 출금.
            this.Title += (_bizMode == BizMode.SALE) ? " (입금)" : " (출금)";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The last argument is the value used when the key has not been saved yet: unchecked
            // boxes and the first period entry.
            m_helper.LoadSettingCheckBox(chkOpenSaveWindow, "입출금전표_입력창바로띄움", false);
            m_helper.LoadSettingCheckBox(chkDealData, "입출금전표_상계자료조회", false);
            m_helper.LoadSettingCheckBox(chkBasicDate, "입출금전표_기본조회기간_사용", false);
            m_helper.LoadSettingComboBoxIndex(cmbBasicDate, "입출금전표_기본조회기간", "0");
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingCheckBox(chkOpenSaveWindow, "입출금전표_입력창바로띄움");
            m_helper.SaveSettingCheckBox(chkDealData, "입출금전표_상계자료조회");
            m_helper.SaveSettingCheckBox(chkBasicDate, "입출금전표_기본조회기간_사용");
            m_helper.SaveSettingComboBoxIndex(cmbBasicDate, "입출금전표_기본조회기간");

            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            // Setting DialogResult closes the modal window and tells the caller that the settings
            // were saved.
            this.DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F2 acts as Save; with Shift, Ctrl or Alt held, the key passes on.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }
    }
}
