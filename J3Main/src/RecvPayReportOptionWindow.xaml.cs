/*
 * Shows a two-checkbox settings dialog for the deposit or withdrawal report, chosen by the
 * business mode passed in. On load, each checkbox is filled through the option helper from a named
 * setting, and the same key is used again on save. Saving needs at least one change, and then sets
 * DialogResult to true. Closing the window any other way with unsaved changes asks the user first,
 * and a No answer cancels the close.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using J3Main.Modules;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>RecvPayReportOptionWindow에 대한 상호 작용 논리</summary>
    /// <remarks>환경설정 폼</remarks>
    public partial class RecvPayReportOptionWindow : Window
    {
        /// <summary>
        /// Reads and writes the checkbox settings through the same config manager that is passed to
        /// the shared load and close routines.
        /// </summary>
        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;
        private BizMode m_bizMode;

        #region F O R M   E V E N T

        /// <summary>생성자</summary>
        public RecvPayReportOptionWindow(IConfigManager _cfgForm, BizMode _bizMode)
        {
            InitializeComponent();

            this.m_helper = new OptionWindowHelper(_cfgForm);

            m_cfgForm = _cfgForm;
            m_bizMode = _bizMode;

            // Only BUY and SALE set a base title. Any other mode shows a message but still builds
            // the window, so the title is then only the appended suffix.
            switch(m_bizMode)
            {
                case BizMode.BUY:
                    this.Title = "출금현황 환경설정"; break;
                case BizMode.SALE:
                     this.Title = "입금현황 환경설정"; break;
                default: MessageBox.Show(Properties.Resources.Str04250); break;
            }

            this.Title += "(" + Properties.Resources.Str12002 + ")" ;
        }

        /// <summary>Window.Loaded 이벤트 핸들러</summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any setting is loaded, so
            // the checkbox Tags are never filled by LoadSettings.
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm)) { Close(); return; } 

            this.InitControls();
        }

        /// <summary>Window.Closing 이벤트 핸들러</summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A successful save sets DialogResult to true before the window closes, so that path
            // skips the unsaved-changes prompt. Esc, the close box and similar exits reach the
            // check.
            if (this.DialogResult != true && IsChanged() == true)
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    e.Cancel = true; 
                    return;
                }
            }
            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        /// <summary>단축키 처리</summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier key goes through the save button's click path, so the unchanged
            // and failed-save rules still apply.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }        
        }

        /// <summary>저장 / OK 버튼 이벤트 핸들러</summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, the dialog only reports this and stays open.
            if (!IsChanged())
            { 
                MsgBox.ShowInformation(Properties.Resources.Str00813); 
                return; 
            }

            if (!SaveSettings()) { return; }
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false);

            // Setting DialogResult is what closes the dialog. The Closing handler then sees true
            // and does not prompt.
            this.DialogResult = true;
        }

        #endregion F O R M   E V E N T

        #region M E T H O D

        /// <summary>컨트롤 초기화</summary>
        private bool InitControls()
        {
            LoadSettings();
            
            return true;
        }

        /// <summary>환경설정 로드</summary>
        private void LoadSettings()
        {
            // The key strings here must match the ones in SaveSettings exactly, or saved values
            // will not be read back.
            m_helper.LoadSettingCheckBox(this.chkIncludSumtoExcel, "엑셀출력시그룹별합계포함", false);
            m_helper.LoadSettingCheckBox(this.chkOneLineSummary, "입/출금현황 1건 소계숨김", false);

        }

        private bool IsChanged()
        {
            // Each Tag is unboxed as bool, so it must hold a bool or the cast throws. If IsChecked
            // is null, it compares as different from either value.
            if (((bool)this.chkIncludSumtoExcel.Tag) != this.chkIncludSumtoExcel.IsChecked) { return true; }

            if (((bool)this.chkOneLineSummary.Tag) != this.chkOneLineSummary.IsChecked) { return true; }

            return false;
        }

        /// <summary>입력된 값들의 유효성 검사</summary>
        private bool IsValid()
        {
            // No rules yet, so SaveSettings always goes on to write both values.
            return true;
        }

        /// <summary>환경설정 저장</summary>
        private bool SaveSettings()
        {
            if (!IsValid()) { return false; }

            m_helper.SaveSettingCheckBox(this.chkIncludSumtoExcel, "엑셀출력시그룹별합계포함");
            m_helper.SaveSettingCheckBox(this.chkOneLineSummary, "입/출금현황 1건 소계숨김");

            return true;
        }

        #endregion M E T H O D
    }
}
