/*
 * Shows and saves the offline-sync options: two checkboxes stored through OptionWindowHelper under
 * string keys, and an auto-sync flag kept in the application settings. LoadSettings fills the
 * controls once the shared load step succeeds. IsChanged compares each control with its loaded
 * value, and that comparison drives both the save button and the prompt shown on close.
 * SaveSettings writes all three values back and persists the application settings.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Core;

namespace J3Main
{
    /// <summary>
    /// OffLineSyncOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OffLineSyncOptionWindow : Window
    {
        #region 멤버 변수
        //재상용할 객체
        private OptionWindowHelper m_helper;
        /// <summary>
        /// Form configuration that is handed to GMod's shared load and closing steps and also backs
        /// the option helper.
        /// </summary>
        private IConfigManager m_cfgForm;
        #endregion

        public OffLineSyncOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any setting is read.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls())
            {
                Close();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //취소가 아니고 변경된 사항이 있을 경우 
            if (this.DialogResult != true && this.IsChanged() == true)
            {
                //저장하지 않고 창을 닫을 지를 물어봄.
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    // Cancelling keeps the window open with its edits. The shared closing step is
                    // skipped too, so it runs only when the window really closes.
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //F2키 확인
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // F2 with no modifier acts as the save button. Marking the key handled keeps it
                // from reaching the focused control.
                btnSave.PerformClick();
                e.Handled = true;
            }
        }

        #region 사용자 이벤트 핸들러
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving with nothing changed only shows a notice and leaves the window open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(this, Properties.Resources.Str00813, GMod.GetApplicationProductName());
                return;
            }

            if (!SaveSettings())
                return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            // A true DialogResult makes the closing handler skip the unsaved-changes prompt.
            DialogResult = true;
            Close();
        }
        #endregion

        #region 기타 함수
        private bool InitControls()
        {
            LoadSettings();

            return true;
        }

        private void LoadSettings()
        {
            // The helper reads these checkboxes under the same string keys that SaveSettings
            // writes back, so a key must match in both places.
            m_helper.LoadSettingCheckBox(chkCurrentStock, "현재고제외", true);
            m_helper.LoadSettingCheckBox(chkAll, "전체자료", false);
            chkAutoSync.IsChecked = Properties.Settings.Default.OffLineAutoSync;

            // 19-08-20 오프라인 물류 표시 시 현재고기준만 표기
            chkAll.Visibility = Visibility.Collapsed;
        }

        //체크 박스 변경 여부 검사
        private bool IsChanged()
        {
            // Tag holds the value read at load time, so LoadSettings must run before any
            // comparison. A null Tag would make the bool cast throw.
            if ((bool)chkCurrentStock.Tag != chkCurrentStock.IsChecked) return true;
            if ((bool)chkAll.Tag != chkAll.IsChecked) return true;
            if (chkAutoSync.IsChecked != Properties.Settings.Default.OffLineAutoSync) return true;

            return false;
        }

        private bool IsValid()
        {
            return true;
        }

        //Option 값을 저장
        private bool SaveSettings()
        {
            if (!IsValid())
                return false;

            m_helper.SaveSettingCheckBox(chkCurrentStock, "현재고제외");
            m_helper.SaveSettingCheckBox(chkAll, "전체자료");
            Properties.Settings.Default.OffLineAutoSync = chkAutoSync.IsChecked.Value;
            // Only the application settings are persisted here. The two checkbox values are
            // written by the helper calls above.
            Properties.Settings.Default.Save();

            return true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

        }
        #endregion
    }
}
