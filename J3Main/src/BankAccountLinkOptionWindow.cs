/*
 * Option dialog for bank-account settings. On load it runs the shared window check and fills the
 * default-term combo. It reveals the account-link controls when the db_version row for 'bank' has
 * a version above zero, and the accounting check box when the licence allows it, then loads five
 * settings through OptionWindowHelper. Saving, by button or F2, writes the same five keys back,
 * but only when IsChanged finds a control whose value differs from its Tag. Closing without a true
 * DialogResult asks before discarding such changes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
namespace J3Main
{
    public partial class BankAccountLinkOptionWindow : Window
    {
        #region 생성자, 소멸자
        /// <summary>
        /// Reads and writes the option values for the controls; it is built from the same config
        /// manager the window receives.
        /// </summary>
        OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;

        public BankAccountLinkOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }
        #endregion

        #region 화면 이벤트
        /// <summary>
        /// If the shared load step fails, the window closes before any control is filled.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            InitControls();
        }

        /// <summary>
        /// Asks only when the dialog was not accepted and a value differs. Answering No cancels the
        /// close and also skips the shared closing step, which then runs only when the window
        /// really closes.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (DialogResult != true)
            {
                if (IsChanged() == true)
                {
                    if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// F2 with no modifier keys acts as the save button; marking the event handled stops the
        /// key from reaching the focused control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.F2) && (e.KeyboardDevice.Modifiers == ModifierKeys.None))
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }
        #endregion

        #region 내부 이벤트
        /// <summary>
        /// With nothing changed it only informs and leaves the dialog open. After a save, setting
        /// DialogResult to true closes the dialog and lets Window_Closing skip the unsaved-changes
        /// prompt.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (IsChanged() == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (SaveSettings() == false)
                return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            DialogResult = true;
        }
        #endregion

        #region 내부 함수
        /// <summary>
        /// Always returns true; Window_Loaded ignores the value.
        /// </summary>
        private bool InitControls()
        {
            cmbTermDefault1.ItemsSource = GVar.TermSettingItems;

            var sqlStr = string.Empty;
            var bankVer = 0;
            sqlStr = @"SELECT ver FROM db_version WHERE code='bank'";
            // 계좌 버전이 0 이상인경우 계좌연동
            var row = GVar.Db.GetDataRow(sqlStr);
            // A missing db_version row leaves bankVer at 0, so the link controls keep the
            // visibility set in the markup.
            if (row != null)
            {
                bankVer = ((int)row["ver"]);
            }

            // Example: ver = 2 shows both link controls; ver = 0 or no row changes nothing.
            if (bankVer > 0)
            {
                chkBankAccountLink.Visibility = Visibility.Visible;
                btnBankAccountLink.Visibility = Visibility.Visible;
            }

            // 계좌관리 사용, 미사용
            if (GVar.License.IsAcntLicensed == true)
            {
                chkBankbookAcntBookUseGubun.Visibility = Visibility.Visible;
            }

            // Runs after ItemsSource is set, so the combo has items to select from when its stored
            // value is applied.
            LoadSettings();

            return true;
        }

        private void LoadSettings()
        {
            m_helper.LoadSettingComboBox(cmbTermDefault1, "기본검색기간1", TermSettingType.TODAY.ToString("D"));
            m_helper.LoadSettingCheckBox(chkBankAccountLink, "의뢰인/수취인-거래처연결_사용여부", false);
            m_helper.LoadSettingCheckBox(chkShowHidden, "은행계좌관리_숨김계좌조회", false);
            m_helper.LoadSettingCheckBox(chkMinusFee, "은행계좌관리_수수료차감", false);
            m_helper.LoadSettingCheckBox(chkBankbookAcntBookUseGubun, "회계전표_적요_거래처명_대신_의뢰인/수취인명_넣기", false);//#18899
        }

        /// <summary>
        /// Returns true at the first control whose current value differs from its Tag. The check
        /// boxes cast Tag to bool, so each needs a bool Tag before this runs.
        /// </summary>
        private bool IsChanged()
        {
            if (cmbTermDefault1.Tag != cmbTermDefault1.SelectedValue)
                return true;
            if ((bool)chkBankAccountLink.Tag != chkBankAccountLink.IsChecked)
                return true;
            if ((bool)chkShowHidden.Tag != chkShowHidden.IsChecked)
                return true;
            if ((bool)chkMinusFee.Tag != chkMinusFee.IsChecked)
                return true;
            if ((bool)chkBankbookAcntBookUseGubun.Tag != chkBankbookAcntBookUseGubun.IsChecked)//#18899
                return true;

            return false;
        }

        private bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Writes the same five keys that LoadSettings reads, and returns false only if IsValid
        /// rejects.
        /// </summary>
        private bool SaveSettings()
        {
            if (IsValid() == false)
                return false;

            m_helper.SaveSettingComboBox(cmbTermDefault1, "기본검색기간1");
            m_helper.SaveSettingCheckBox(chkBankAccountLink, "의뢰인/수취인-거래처연결_사용여부");
            m_helper.SaveSettingCheckBox(chkShowHidden, "은행계좌관리_숨김계좌조회");
            m_helper.SaveSettingCheckBox(chkMinusFee, "은행계좌관리_수수료차감");
            m_helper.SaveSettingCheckBox(chkBankbookAcntBookUseGubun, "회계전표_적요_거래처명_대신_의뢰인/수취인명_넣기");//#18899

            return true;
        }

        #endregion
       

        /// <summary>
        /// Only shows a caution message; it changes no setting.
        /// </summary>
        private void btnBankAccountLink_Click(object sender, RoutedEventArgs e)
        {            
            MsgBox.ShowInformation("의뢰인/수취인이 같을 경우 잘못된 거래처로 등록될 수 있으니 확인바랍니다.", Properties.Resources.Str01055);
        }

        private void chkShowHidden_Click(object sender, RoutedEventArgs e)
        {
           
        }
        #region #18899
        /// <summary>
        /// Passes the sender and the tag string to GMod.MsgDevelopmentNumber on every mouse move
        /// over the check box.
        /// </summary>
        private void chkMinusFee_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#18899");
        }
        #endregion
    }
}
