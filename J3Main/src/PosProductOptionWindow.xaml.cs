/*
 * Edits six POS product-search settings in a modal dialog: two combo box indexes and four check
 * boxes, each stored under its own key. Window_Loaded runs the shared GMod setup and then loads
 * every control through OptionWindowHelper. IsChanged treats each control's Tag as its loaded
 * value and compares it with the current selection. Saving, by the Save button or a bare F2,
 * writes the same keys back and closes with DialogResult true. Closing any other way with unsaved
 * changes asks for confirmation first.
 */
using J3Main.BaseClasses;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// POS 상품 설정 창 클래스.
    /// </summary>
    public partial class PosProductOptionWindow : Window
    {
        #region 전역변수

        /// <summary>
        /// Reads and writes each control's setting by key, built from the same config manager that
        /// the GMod window routines receive.
        /// </summary>
        OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;

        #endregion
        #region 생성자

        public PosProductOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;

            Title += "(" + Properties.Resources.Str12002 + ")";
        }

        #endregion

        #region Window_Loaded, Window_Closing

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared setup reports failure, the window closes before any setting is loaded.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A successful save sets DialogResult to true before closing, so the unsaved-changes
            // prompt appears only when the dialog is dismissed some other way; answering No
            // cancels the close and skips the shared closing routine.
            if (DialogResult != true)
            {
                if (IsChanged())
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Preview handling sees F2 before the focused control does; only F2 with no modifier
            // counts, and marking it handled stops further routing.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                btnSave.PerformClick();
                e.Handled = true;
            }
        }

        #endregion
        #region btnSave_Click

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, only a notice is shown and the dialog stays open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(this, Properties.Resources.Str00813, GMod.GetApplicationProductName());
                return;
            }
            if (!SaveSettings())
            {
                return;
            }

            // The notice is placed over the owner window because this dialog is about to close.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);

            DialogResult = true;
            Close();
        }

        #endregion

        #region InitControls, LoadSettings

        /// <summary>
        /// 컨트롤들을 초기화한다.
        /// </summary>
        bool InitControls()
        {
            LoadSettings();

            return true;
        }

        /// <summary>
        /// 설정을 읽는다.
        /// </summary>
        void LoadSettings()
        {
            // The last argument is the value used when the key has nothing stored: index 2 for the
            // category combo and 0 for the sort order.
            m_helper.LoadSettingComboBoxIndex(cmbCategory, "POS_상품검색_카테고리", "2");
            m_helper.LoadSettingComboBoxIndex(cmbOrderBy, "POS_상품검색_정렬", "0");
            m_helper.LoadSettingCheckBox(chkOfficeProd, "POS_상품검색_사업장별상품지정반영", false);
            m_helper.LoadSettingCheckBox(chkOfficeProdCate, "POS_상품검색_사업장별상품소분류지정반영", false);
            m_helper.LoadSettingCheckBox(chkCustomerProd, "POS_상품검색_거래처별상품지정반영", false);
            m_helper.LoadSettingCheckBox(chkCustomerProdCate, "POS_상품검색_거래처별상품소분류지정반영", false);
        }

        #endregion
        #region IsChanged, IsValid, SaveSettings

        /// <summary>
        /// 변경된 항목이 있는지 여부를 반환한다.
        /// </summary>
        /// <returns></returns>
        bool IsChanged()
        {
            // Indexes are compared as text, so the Tag may hold either the number or its string
            // form; the first difference found is enough to report a change.
            if (cmbCategory.Tag.ToString() != cmbCategory.SelectedIndex.ToString())
                return true;
            if (cmbOrderBy.Tag.ToString() != cmbOrderBy.SelectedIndex.ToString())
                return true;
            // The Tag must hold a bool; IsChecked is a nullable bool, so an indeterminate (null)
            // box always compares as changed.
            if ((bool)chkOfficeProd.Tag != chkOfficeProd.IsChecked)
                return true;
            if ((bool)chkOfficeProdCate.Tag != chkOfficeProdCate.IsChecked)
                return true;
            if ((bool)chkCustomerProd.Tag != chkCustomerProd.IsChecked)
                return true;
            if ((bool)chkCustomerProdCate.Tag != chkCustomerProdCate.IsChecked)
                return true;
            return false;
        }

        /// <summary>
        /// 입력 값이 모두 유효한지 여부를 반환한다.
        /// </summary>
        /// <returns></returns>
        bool IsValid()
        {
            return true;
        }

        bool SaveSettings()
        {
            if (!IsValid())
                return false;

            // Each key must match the one used in LoadSettings, otherwise the value saved here
            // would not be the one read back on the next open.
            m_helper.SaveSettingComboBoxIndex(cmbCategory, "POS_상품검색_카테고리");
            m_helper.SaveSettingComboBoxIndex(cmbOrderBy, "POS_상품검색_정렬");
            m_helper.SaveSettingCheckBox(chkOfficeProd, "POS_상품검색_사업장별상품지정반영");
            m_helper.SaveSettingCheckBox(chkOfficeProdCate, "POS_상품검색_사업장별상품소분류지정반영");
            m_helper.SaveSettingCheckBox(chkCustomerProd, "POS_상품검색_거래처별상품지정반영");
            m_helper.SaveSettingCheckBox(chkCustomerProdCate, "POS_상품검색_거래처별상품소분류지정반영");

            return true;
        }
        #endregion
    }
}
