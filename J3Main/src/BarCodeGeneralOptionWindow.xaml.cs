/*
 * Edits the barcode printing options in a dialog and stores them through the shared
 * IConfigManager, using OptionWindowHelper for every read and write. On load, a common window
 * check runs first, then InitControls builds the tab-stop table for dataGrid1 and copies each
 * stored value into its control. IsChanged compares every control against its Tag and checks the
 * tab-stop table's first row. Saving, by button or F2, writes only when something differs. Closing
 * without a successful save asks for confirmation if there are pending edits.
 */
using System.Windows;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using MjLib.DB;
using System.Data;
using J3Main.Modules;

namespace J3Main {
    /// <summary>
    /// BarCodeGeneralOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BarCodeGeneralOptionWindow : Window {
        J3Main.OptionWindowHelper m_helper;

        IConfigManager m_cfgForm;
        DataTable m_dtTableTabStop;

        public BarCodeGeneralOptionWindow(IConfigManager _cfgForm) {
            InitializeComponent();

            m_helper = new J3Main.OptionWindowHelper((_cfgForm));

            m_cfgForm = _cfgForm;


        }
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // If the common load check fails, the window closes before any control is initialised.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
                Close();
                return;
            }

            InitControls();

        }
        

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {

            // DialogResult is true only after btnSave_Click succeeds, so the close that a save
            // triggers skips the unsaved-changes prompt; null or false still prompts.
            if (DialogResult != true) { 
                if (IsChanged()) {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No) {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {

            switch (e.Key) {
                case System.Windows.Input.Key.F2:
                    // Only a bare F2 saves; F2 with Ctrl, Shift or Alt passes through unhandled.
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) {
                        btnSave.PerformClick();
                        e.Handled = true;
                    }
                    break;
                default:
                    break;
            }
        }


        private void btnSave_Click(object sender, RoutedEventArgs e) {

            // With nothing changed, an information message is shown and the dialog stays open.
            if (IsChanged() == false) {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            } 

            if (SaveSettings() == false)
                return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            // On a window opened with ShowDialog, setting DialogResult also closes it.
            DialogResult = true;

        }

        /// <summary>
        /// The DataTable must exist before LoadSettings, because the helper fills it for the
        /// tab-stop grid.
        /// </summary>
        bool InitControls() {

            m_dtTableTabStop = new DataTable();
            m_helper.InitColumnTabStop(dataGrid1, m_dtTableTabStop);

            LoadSettings();

            return true;
        }

        void LoadSettings() {

            m_helper.LoadSettingCheckBox(chkWon, "바코드인쇄_단위표시", false);
            m_helper.LoadSettingCheckBox(chkPrice10PctUp, "바코드인쇄_인쇄단가올림", false);

            m_helper.LoadSettingColumnTabStop(dataGrid1, m_dtTableTabStop, "BarcodeGeneral_MainGrid_TabStop", "name;cnt");
            m_helper.LoadSettingCheckBox(chkMultiSelFocus, "상품다중등록후새줄포커스", false);

            m_helper.LoadSettingComboBoxIndex(cmbBoxbcodeSalePriceType, "바코드인쇄_박스바코드_매출단가_종류", "0");
            m_helper.LoadSettingCheckBox(chkUseBoxbcodeSalePriceType, "바코드인쇄_박스바코드_매출단가_종류_사용여부", false);

            m_helper.LoadSettingCheckBox(chkCheckAfterAddProd, "바코드인쇄_상품등록_선택박스_활성화", false);

            // The combo box is enabled only when its checkbox is checked, so this runs after both
            // have been loaded.
            cmbBoxbcodeSalePriceType.IsEnabled = chkUseBoxbcodeSalePriceType.IsChecked == true;

        }
        /// <summary>
        /// Each Tag is cast to bool or int, so every Tag must already hold a value of that type; a
        /// missing Tag makes the cast throw.
        /// </summary>
        bool IsChanged() {

            if ((bool)chkWon.Tag != chkWon.IsChecked) return true;

            if ((bool)chkPrice10PctUp.Tag != chkPrice10PctUp.IsChecked) return true;

            // Only row 0 is read, so the table must have at least one row, and only its Modified
            // state counts as a change.
            if (m_dtTableTabStop.Rows[0].RowState == DataRowState.Modified) return true;
            if ((bool)chkMultiSelFocus.Tag != chkMultiSelFocus.IsChecked) return true;

            if ((int)cmbBoxbcodeSalePriceType.Tag != cmbBoxbcodeSalePriceType.SelectedIndex) return true;
            if ((bool)chkUseBoxbcodeSalePriceType.Tag != chkUseBoxbcodeSalePriceType.IsChecked) return true;

            if ((bool)chkCheckAfterAddProd.Tag != chkCheckAfterAddProd.IsChecked) return true;
            return false;

        }

        bool IsValid() {

            return true;
        }

        bool SaveSettings() {

            // IsValid returns true unconditionally, so the writes below always run.
            if (IsValid() == false)
                return false;
 
            m_helper.SaveSettingCheckBox(chkWon, "바코드인쇄_단위표시");
            m_helper.SaveSettingCheckBox(chkPrice10PctUp, "바코드인쇄_인쇄단가올림");

            m_helper.SaveSettingColumnTabStop(m_dtTableTabStop, "BarcodeGeneral_MainGrid_TabStop");
            m_helper.SaveSettingCheckBox(chkMultiSelFocus, "상품다중등록후새줄포커스");

            m_helper.SaveSettingComboBoxIndex(cmbBoxbcodeSalePriceType, "바코드인쇄_박스바코드_매출단가_종류");
            m_helper.SaveSettingCheckBox(chkUseBoxbcodeSalePriceType, "바코드인쇄_박스바코드_매출단가_종류_사용여부");

            m_helper.SaveSettingCheckBox(chkCheckAfterAddProd, "바코드인쇄_상품등록_선택박스_활성화");

            return true;
        }

        private void chkUseBoxbcodeSalePriceType_Click(object sender, RoutedEventArgs e) {

            // Runs on each click so the combo box follows the checkbox at once, matching the rule
            // applied in LoadSettings.
            cmbBoxbcodeSalePriceType.IsEnabled = chkUseBoxbcodeSalePriceType.IsChecked == true;

        }

    }
}
