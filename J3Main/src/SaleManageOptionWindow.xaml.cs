/*
 * Shows three checkbox options for the sale or buy management screen. It loads them through an
 * OptionWindowHelper built on the passed config manager and writes them back on save. IsChanged
 * compares each box's current IsChecked with the bool held in its Tag, and both the save button
 * and the closing prompt depend on that comparison. A successful save sets DialogResult to true,
 * which closes a window shown with ShowDialog and lets Window_Closing skip the unsaved-changes
 * question.
 */
using System.Windows;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// 2012-08-30 초기 작성
    /// salemanageoptionwindow.xaml.cs
    /// </summary>
    public partial class SaleManageOptionWindow : Window
    {
        #region << Constructor >>

        /// <summary>
        /// 생성자
        /// </summary>
        public SaleManageOptionWindow(IConfigManager _cfgForm, BizMode _bizMode)
        {
            InitializeComponent();

            // The helper is built from the same argument that is stored in m_cfgForm below, so
            // both use one config manager. Loading and saving of the checkboxes go only through
            // the helper.
            m_helper = new OptionWindowHelper(_cfgForm);

            //--------------------------------------------------------
            // 초기화
            //--------------------------------------------------------
            m_cfgForm = _cfgForm;
            m_bizMode = _bizMode;

            // Only BUY replaces the title from XAML and SALE keeps it. Any other mode shows a
            // message but still lets the window be built, with m_bizMode holding that value.
            switch (m_bizMode)
            {
                case BizMode.BUY:
                    Title = J3Main.Properties.Resources.Str06663;
                    break;
                case BizMode.SALE:
                    break;
                default:
                    MessageBox.Show(J3Main.Properties.Resources.Str04250);
                    break;
            }
        }
        #endregion

        #region << Window Loading >>

        #region --- Window_Loaded() ---------------------------------------------------------
        /// <summary>
        /// 윈도우 로딩
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>
        /// </remarks>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load step fails, the window closes before InitControls runs, so the
            // checkboxes are never filled from the stored settings.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitControls();
        }
        #endregion

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The prompt is skipped when DialogResult is already true, which is the case after
            // btnSave_Click succeeds. Otherwise, any difference from the loaded values asks the
            // user, and answering No cancels the close so the edits stay on screen.
            if (DialogResult != true && IsChanged())
            {
                if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Reached on every close that is not cancelled, including closes where nothing
            // changed.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2 saves only when no modifier keys are held. It goes through btnSave's click, so
            // the same change check and messages apply as with the mouse.
            if (e.Key == System.Windows.Input.Key.F2 &&
                e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        #endregion

        #region << 버튼 관련 >>

        #region --- btnSave_Click() ---------------------------------------------------------
        /// <summary>
        /// 저장
        /// </summary>
        /// <remarks>
        /// </remarks>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            #region ..<< 변경사항 확인 >>..

            // With nothing changed, the user is told so and no setting is written, so saving an
            // untouched dialog never closes it.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str00813);
                return;
            }

            #endregion

            // SaveSettings fails only when IsValid does, and in that case the window simply stays
            // open.
            if (!SaveSettings())
            {
                return;
            }

            // The confirmation floats over the owner window, because setting DialogResult on the
            // next line closes this dialog.
            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner, false);
            DialogResult = true;
        }
        #endregion



        #endregion

        private OptionWindowHelper m_helper = null;

        #region ---------------------------------- Init -----------------------------------------

        #region --- InitControls() ----------------------------------------------------------
        private bool InitControls()
        {
            // 기본값 가져오기
            LoadSettings();
            return true;
        }
        #endregion

        #region --- LoadSettings() ----------------------------------------------------------
        /// <summary>
        /// 저장된 값을 불러온다
        /// </summary>
        /// <remarks>
        /// </remarks>
        private void LoadSettings()
        {
            //--------------------------------------------------------
            // 공통 설정
            //--------------------------------------------------------
            m_helper.LoadSettingCheckBox(chkSkipAllCustSum, "전체거래처집계생략", true);
            // Each key string here must match the one used in SaveSettings, or a saved value would
            // not be read back into its checkbox.
            m_helper.LoadSettingCheckBox(chkTaxMoveStandOnlyYn, "일자조건대기건이동", false);
            m_helper.LoadSettingCheckBox(chkFindKeepCust, "전표검색거래처유지", false);
            //--------------------------------------------------------
        }
        #endregion

        #endregion // Init

        #region --------------------------------- Save ------------------------------------------

        #region --- IsChanged() -------------------------------------------------------------
        /// <summary>
        /// 변경여부 확인
        /// </summary>
        /// <remarks>
        /// </remarks>
        private bool IsChanged()
        {
            // Tag is cast straight to bool, so it must hold a bool before this runs. IsChecked is
            // a nullable bool, so a box in the null state never equals its Tag and counts as
            // changed. Example: Tag true and IsChecked false returns true at once, and the later
            // boxes are not examined.
            if ((bool)chkSkipAllCustSum.Tag != chkSkipAllCustSum.IsChecked)
            {
                return true;
            }

            if ((bool)chkTaxMoveStandOnlyYn.Tag != chkTaxMoveStandOnlyYn.IsChecked)
            {
                return true;
            }

            if ((bool)chkFindKeepCust.Tag != chkFindKeepCust.IsChecked)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region --- SaveSettings() ----------------------------------------------------------
        /// <summary>
        /// 설정 값을 저장한다
        /// </summary>
        /// <remarks>
        /// </remarks>
        private bool SaveSettings()
        {
            // IsValid returns true, so the three writes below always run.
            if (!IsValid())
            {
                return false;
            }

            //--------------------------------------------------------
            // 공통 설정
            //--------------------------------------------------------
            m_helper.SaveSettingCheckBox(chkSkipAllCustSum, "전체거래처집계생략");
            m_helper.SaveSettingCheckBox(chkTaxMoveStandOnlyYn, "일자조건대기건이동");
            m_helper.SaveSettingCheckBox(chkFindKeepCust, "전표검색거래처유지");
            return true;
        }
        #endregion

        #region --- IsValid() ---------------------------------------------------------------
        /// <summary>
        /// 유효성 점검
        /// </summary>
        /// <remarks>
        /// </remarks>
        private bool IsValid()
        {
            // Returning false here would make SaveSettings stop before writing anything and keep
            // the window open.
            return true;

        }
        #endregion

        #endregion // Save

        #region << Private 변수 >>

        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Starts as SALE but is set from the constructor argument. It is read only by the
        /// constructor's title switch.
        /// </summary>
        private BizMode m_bizMode = BizMode.SALE;

        #endregion
    }
}
