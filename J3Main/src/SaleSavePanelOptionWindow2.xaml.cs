/*
 * Option dialog for sale or purchase slip entry that edits up to two combo-box settings, each
 * shown only when its add-on flag is set in GVar.ConfigDB. The constructor picks the visible panel
 * and builds the title from the business mode. LoadSettings loads each enabled combo's index
 * through the helper, IsChanged compares SelectedIndex with the Tag left by that load, and
 * SaveSettings writes the same keys back. The same add-on flags gate all three steps, so a combo
 * whose add-on is off is never read or stored.
 */
using System.Data;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Drawing.Printing;
using System.Printing;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.DbObject;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Properties;
using ICSharpCode.SharpZipLib.Zip;
using DevExpress.Xpf.Grid;
using DevExpress.XtraReports.UI;

namespace J3Main
{
    /// <summary>
    /// 매출전표 등록 옵션설저창.
    /// </summary>
    public partial class SaleSavePanelOptionWindow2 : Window
    {
        #region Member_Variable

        /// <summary>
        /// Reads and writes combo indexes under string keys in m_cfgForm.
        /// </summary>
        OptionWindowHelper m_helper = null;
        private IConfigManager m_cfgForm = null;       // 윈도우 설정

        private BizMode m_bizMode;     // 매입, 매출


        #endregion

        public SaleSavePanelOptionWindow2(IConfigManager _cfgForm, BizMode _bizMode)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);

            m_cfgForm = _cfgForm;

            m_bizMode = _bizMode;

            // When both flags are set, the AddonAnimalTrace block runs second and wins: the animal
            // panel is visible and the box-type panel collapsed.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                spAnimalBox.Visibility = System.Windows.Visibility.Collapsed;
                spfbboxType.Visibility = System.Windows.Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                spAnimalBox.Visibility = System.Windows.Visibility.Visible;
                spfbboxType.Visibility = System.Windows.Visibility.Collapsed;
            }

            // BUY replaces the title, SALE keeps the XAML title, and any other mode shows a
            // message but the window still opens.
            switch (m_bizMode)
            {

                case BizMode.BUY:
                    this.Title = Properties.Resources.Str06786;
                    break;

                case BizMode.SALE:
                    break;
                default:
                    System.Windows.MessageBox.Show(Properties.Resources.Str04250);
                    break;

            }

            // Appended for every mode, after the switch has set the base title.
            this.Title = this.Title + "(" + Properties.Resources.Str12002 + ")";


        }

        #region Control_Event

        /// <summary>
        /// 폼 로드
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 폼 로드 공통작업 수행
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }


            // 초기화
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// 폼 닫을때.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // Only a close without a successful save, with pending edits, asks for confirmation;
            // No cancels the close.
            if (DialogResult != true && IsChanged() &&
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
            {
                e.Cancel = true;   // 폼 닫기 취소
                return;
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }


        /// <summary>
        /// F2키로 반영하기.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier triggers Save from any focused child; Handled stops the key
            // going further.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 저장하기 버튼
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, show a notice and keep the window open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (!SaveSettings())
            {
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

            // Closes the modal window; Window_Closing then skips the unsaved prompt.
            this.DialogResult = true;
        }
        #endregion

        #region -Abstract- Init, IsValid, IsChanged, LoadSetting, SaveSettings

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        /// 
        private bool InitControls()
        {
            string str = GVar.ConfigPC.GetValue("매출전표등록방식", "0");
            //매출전표등록방식 : 0 - 동시, 2 - 별도


            LoadSettings();

            return true;
        }

        private void LoadSettings()
        {
            if (GVar.ConfigDB.AddonRenlevik)
            {
                // Index 0 is used when nothing is stored; IsChanged casts the Tag to int, so this
                // load must leave an int there.
                m_helper.LoadSettingComboBoxIndex(cmbfbboxType, "검색박스종류", "0");
            }

            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                m_helper.LoadSettingComboBoxIndex(cmbAnimalBox, "이력번호등록", "0");
            }

        }

        /// <summary>
        /// 변경사항 체크
        /// </summary>
        private bool IsChanged()
        {

            if (GVar.ConfigDB.AddonRenlevik)
            {
                // Checked under the same flag as in LoadSettings, so the Tag is read only after it
                // was set.
                if ((int)cmbfbboxType.Tag != cmbfbboxType.SelectedIndex)
                {
                    return true;
                }
            }

            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                if ((int)cmbAnimalBox.Tag != cmbAnimalBox.SelectedIndex)
                {
                    return true;
                }
            }

            // With neither add-on on, this always returns false and Save only shows the no-change
            // notice.
            return false;
        }

        /// <summary>
        /// 유효성 체크
        /// </summary>
        private bool IsValid()
        {

            return true;
        }

        /// <summary>
        /// 설정값 파일에 저장.
        /// </summary>
        private bool SaveSettings()
        {
            if (!IsValid()) return false;



            // With both flags on, both combos are saved in one call, although only the animal
            // panel is visible.
            if (GVar.ConfigDB.AddonRenlevik)
            {
                m_helper.SaveSettingComboBoxIndex(cmbfbboxType, "검색박스종류");
            }

            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                m_helper.SaveSettingComboBoxIndex(cmbAnimalBox, "이력번호등록");
            }

            return true;
        }
        #endregion



    }
}
