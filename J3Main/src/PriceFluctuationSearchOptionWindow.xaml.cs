/*
 * Lets the user edit three saved options of the price fluctuation lookup: whether a start-date
 * preset is used, which preset is chosen, and a multi-price double-click option. On load the
 * shared GMod setup runs first, then OptionWindowHelper reads each option into its control under a
 * fixed key, and saving writes the same keys back. IsChanged compares each control with its Tag,
 * so LoadSettings has to run before any save or close check. Closing with unsaved edits asks for
 * confirmation, unless the window is closing after a successful save.
 */
using System.Windows;
using System.Windows.Controls;

using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;

using MjLib;
using MjWpfForms;
using System.Windows.Input;
using J3Main.DbObject;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// PriceFluctuationSearchOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PriceFluctuationSearchOptionWindow : Window
    {
        /// <summary>
        /// Reads and writes the options through the config passed to the constructor. The same
        /// config is also handed to the GMod window load and close helpers.
        /// </summary>
        OptionWindowHelper m_helper = null;
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Only used to pick the title in the constructor.
        /// </summary>
        private BizMode m_bizMode = BizMode.BOTH;


        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// OptionWindow
        /// </summary>
        /// <param name="_cfgForm">외부에서 전달된 Window 정보</param>
        /// <param name="_bizMode"></param>
        /// ---------------------------------------------------------------------------------------
        public PriceFluctuationSearchOptionWindow(IConfigManager _cfgForm, BizMode _bizMode)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            m_bizMode = _bizMode;

            // Every branch assigns the same resource string, so the title does not vary with the
            // mode.
            switch (m_bizMode)
            {
                case BizMode.BUY: this.Title = Properties.Resources.Str00930; break;
                case BizMode.SALE: this.Title = Properties.Resources.Str00930; break;
                default: this.Title = Properties.Resources.Str00930; break;
            }
        }

        #region 윈도우 이벤트

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// Window_Loaded : 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// ---------------------------------------------------------------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before LoadSettings runs.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false) {
                Close();
                return;
            }
            InitControls();
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// Window_Closing : 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// ---------------------------------------------------------------------------------------
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A DialogResult of true means btnSave_Click already saved, so the unsaved-changes
            // prompt is skipped. Answering No cancels the close and also skips the common closing
            // step.
            if (this.DialogResult != true && IsChanged()) {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No) {
                    e.Cancel = true;
                    return;
                }
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// Window_PreviewKeyDown : 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        ///---------------------------------------------------------------------------------------- 
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys acts as a click on the save button, so it goes through the
            // same checks as a mouse click.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        #endregion

        #region 버튼 이벤트
        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// 저장
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// ---------------------------------------------------------------------------------------
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // When nothing has changed, the user is told so and the window stays open; a failed
            // save also keeps it open.
            if (IsChanged() == false) {
                MsgBox.ShowInformation(this, Properties.Resources.Str00813, GMod.GetApplicationProductName());
                return;
            }
            if (!SaveSettings()) {
                return;
            }

            // The message is shown over the owner because this window closes right after. Setting
            // DialogResult to true closes the dialog and makes Window_Closing skip the prompt.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false);
            this.DialogResult = true;
            this.Close();
        }
        #endregion

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// InitControls : 
        /// </summary>
        /// <returns></returns>
        /// ---------------------------------------------------------------------------------------
        private bool InitControls()
        {
            LoadSettings();
            return true;
        }


        private void LoadSettings()
        {
            // Each key string here must match the one used in SaveSettings, or saved values would
            // not be read back.
            m_helper.LoadSettingCheckBox(chkStrDt, "단가변동조회_시작일자설정사용", false);
            // The combo box is enabled only while the checkbox is checked; chkStrDt_Click keeps
            // this in step afterwards.
            cmbStrDt.IsEnabled = (bool)chkStrDt.IsChecked;
            m_helper.LoadSettingComboBoxIndex(cmbStrDt, "단가변동조회_시작일자설정", "0");
            m_helper.LoadSettingCheckBox(chkMultyPriceDoubleClick, "단가변동조회_다중단가더블클릭", false);
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// IsChanged : 
        /// </summary>
        /// <returns></returns>
        /// ---------------------------------------------------------------------------------------
        private bool IsChanged()
        {
            // Each control's Tag is expected to hold the value loaded by LoadSettings, and the
            // casts throw if a Tag was left null. The first difference found returns true.
            if ((bool)chkStrDt.Tag != chkStrDt.IsChecked) {
                return true;
            }
            if ((int)cmbStrDt.Tag != cmbStrDt.SelectedIndex) {
                return true;
            }
            if ((bool)chkMultyPriceDoubleClick.Tag != chkMultyPriceDoubleClick.IsChecked) {
                return true;
            }

            return false;
        }

        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// IsValid : 
        /// </summary>
        /// <returns></returns>
        /// ---------------------------------------------------------------------------------------
        private bool IsValid()
        {
            // No checks exist, so SaveSettings always goes on to write the three values.
            return true;
        }



        /// ---------------------------------------------------------------------------------------
        /// <summary>
        /// SaveSettings : 
        /// </summary>
        /// <returns></returns>
        /// ---------------------------------------------------------------------------------------
        private bool SaveSettings()
        {
            if (!IsValid()) {
                return false;
            }
            // Writes under the same keys that LoadSettings reads.
            m_helper.SaveSettingCheckBox(chkStrDt, "단가변동조회_시작일자설정사용");
            m_helper.SaveSettingComboBoxIndex(cmbStrDt, "단가변동조회_시작일자설정");
            m_helper.SaveSettingCheckBox(chkMultyPriceDoubleClick, "단가변동조회_다중단가더블클릭");

            return true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        private void chkStrDt_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the preset combo box usable only while the start-date option is checked.
            cmbStrDt.IsEnabled = (bool)chkStrDt.IsChecked;
            
        }

        #region 도움말
        /// <summary>
        /// Each mouse move passes a help code string and a control to GMod.MsgDevelopmentNumber.
        /// </summary>
        private void chkStrDt_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(chkStrDt, "#20936");
        }

        private void chkMultyPriceDoubleClick_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(chkStrDt, "#23794");
        }
        #endregion
    }
}
