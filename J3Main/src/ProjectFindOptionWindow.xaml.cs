/*
 * Edits project search options: a search-limit control plus two checkboxes, one excluding hidden
 * items and one for descending order, read and written through an OptionWindowHelper and the
 * config manager. Loading runs from Window_Loaded only after the common window-loading step
 * succeeds. It stores a baseline in each control's Tag: a searchLimitBoxTag snapshot for the limit
 * control, and for the checkboxes a value that IsChanged casts to bool. btnSave_Click calls
 * SaveSettings only when IsChanged finds a difference, then sets DialogResult to true so
 * Window_Closing skips its unsaved-changes prompt; F2 without modifiers is handed to the save
 * button.
 */
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// ProjectFindOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProjectFindOptionWindow : Window
    {
        private OptionWindowHelper m_helper;

        /// <summary>
        /// Used by the common load and close steps and passed to the search-limit control's Setting
        /// call.
        /// </summary>
        IConfigManager m_cfgForm;

        /// <summary>
        /// 생성자
        /// </summary>

        public ProjectFindOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            this.m_helper = new OptionWindowHelper(_cfgForm);

            m_cfgForm = _cfgForm;

            // The resource text is appended in parentheses to the title set in XAML.
            this.Title += "(" + J3Main.Properties.Resources.Str12002 + ")";
        }

        // Window_Loaded
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common loading step reports failure, the window closes at once and
            // InitControls is never reached.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            this.InitControls();
        }

        // Window_Closing
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A DialogResult of true means a save has just happened, so no prompt is shown;
            // otherwise unsaved changes ask first, and No cancels the close and skips the common
            // closing step.
            if (this.DialogResult != true && this.IsChanged())
            {
                if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Runs on every close that is not cancelled.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        //--------------------------------------------------------------------------------------------------------------
        // 이벤트

        // 창이 보여진후 단축키 처리
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys is handed to the save button; marking it handled keeps the
            // key from the focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                Modules.ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        // 버튼

        // 저장
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!this.IsChanged())
            {
                // Nothing differs from the loaded values, so an information message is shown and
                // the window stays open.
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str00813);
                return;
            }

            if (!this.SaveSettings())
            {
                return;
            }

            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner);

            // Closes a window shown with ShowDialog; Window_Closing then sees true and skips the
            // prompt.
            this.DialogResult = true;
        }

        //--------------------------------------------------------------------------------------------------------------
        // 사용자 함수

        // 컨트롤 초기화
        private bool InitControls()
        {
            this.LoadSettings();

            // Always true; Window_Loaded ignores the result.
            return true;
        }


        // 설정을 불러옵니다.
        private void LoadSettings()
        {
            // Setting runs before the snapshot below, so the baseline holds the state it loaded.
            this.searchLimitBox.Setting(m_cfgForm);
            // IsChanged compares this snapshot with the control field by field.
            this.searchLimitBox.Tag = new searchLimitBoxTag()
            {
                bIsChecked = this.searchLimitBox.IsChecked,
                iValue = this.searchLimitBox.Value
            };

            // 숨김 제외
            this.m_helper.LoadSettingCheckBox(chkHidden, "chkHidden");

            this.m_helper.LoadSettingCheckBox(chkOrderbyDESC, "chkOrderbyDESC");
        }

        /// <summary>
        /// Baseline for the search-limit control, stored in its Tag by LoadSettings and read back
        /// only by IsChanged.
        /// </summary>
        private class searchLimitBoxTag
        {
            public bool bIsChecked
            {
                get;
                set;
            }

            public decimal iValue
            {
                get;
                set;
            }
        }

        // 변경된 항목이 있는지 확인합니다.
        private bool IsChanged()
        {
            // A direct cast, so the Tag must already hold a searchLimitBoxTag; either a different
            // checked flag or a different value counts as a change, e.g. 100 loaded and 200
            // entered returns true here.
            var old = (searchLimitBoxTag)this.searchLimitBox.Tag;
            if (old.bIsChecked != this.searchLimitBox.IsChecked)
            {
                return true;
            }

            if (old.iValue != this.searchLimitBox.Value)
            {
                return true;
            }

            // 숨김 제외
            if ((bool)this.chkHidden.Tag != this.chkHidden.IsChecked)
            {
                // The comparison is bool against bool?, so a null IsChecked counts as a change.
                return true;
            }

            if ((bool)this.chkOrderbyDESC.Tag != this.chkOrderbyDESC.IsChecked)
            {
                return true;
            }


            // Both the search-limit snapshot and the two checkboxes match their baselines.
            return false;
        }

        // 항목들이 유효한지 확인합니다.
        private bool IsValid()
        {
            return true;
        }

        // 설정을 저장합니다.
        private bool SaveSettings()
        {
            if (!this.IsValid())
            {
                // IsValid returns true, so this branch is never taken.
                return false;
            }

            // 숨김 제외
            this.m_helper.SaveSettingCheckBox(chkHidden, "chkHidden");

            // Each checkbox is saved under the same key it was loaded from.
            this.m_helper.SaveSettingCheckBox(chkOrderbyDESC, "chkOrderbyDESC");

            return true;
        }
    }
}
