/*
 * Lets the user choose whether day sums and month sums are hidden in the cash book report, and
 * stores both choices through an OptionWindowHelper built on the supplied config manager. When the
 * window loads, the helper fills both check boxes. IsChanged treats each box's Tag as its loaded
 * value and compares it with IsChecked. Save (the button, or F2) does nothing when no box has
 * changed; otherwise it writes both boxes back and closes with DialogResult true. Closing without
 * saving asks for confirmation only when a box differs from its loaded state.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class CashBookReportOptionWindow : Window
    {
        /// <summary>
        /// Both fields use the same config manager: the helper handles loading and saving the check
        /// boxes, and m_cfgForm drives the shared window load and close steps.
        /// </summary>
        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;

        private DataTable m_dtTableTabStop;
        
        public CashBookReportOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);

            m_cfgForm = _cfgForm;

            this.Title += "(" + Properties.Resources.Str12002 + ")";
        }

        #region Event Handlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any check box is filled, so
            // no Tag is set.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // After a successful save DialogResult is true, so no prompt appears. Answering No to
            // the unsaved-changes prompt cancels the close, and the shared close step then does
            // not run.
            if (DialogResult != true && IsChanged() &&
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "", false) == MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys clicks Save, so the same no-change check applies as for a
            // mouse click.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        #endregion Event Handlers

        #region Functions

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, the user only sees an information message and the window stays
            // open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813); //변경된 사항이 없습니다!
                return;
            }
            
            if (!SaveSettings())
                return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            DialogResult = true;
        }

        private bool InitControls()
        {
            LoadSettings();

            return true;
        }

        private void LoadSettings()
        {
            m_helper.LoadSettingCheckBox(chkDaySumHidden, "계정별입출현황_일계생략");
            m_helper.LoadSettingCheckBox(chkMonthSumHidden, "계정별입출현황_월계생략");
        }

        private bool IsChanged()
        {
            // Tag is cast straight to bool, so loading must have stored a bool there. IsChecked is
            // bool?, so an indeterminate (null) box counts as changed.
            if ((bool)chkDaySumHidden.Tag != chkDaySumHidden.IsChecked) return true;
            if ((bool)chkMonthSumHidden.Tag != chkMonthSumHidden.IsChecked) return true;

            return false;
        }

        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings()
        {
            if (!IsValid())
                return false;

            // These keys must match the ones in LoadSettings, or the saved values would not be
            // read back on the next load.
            m_helper.SaveSettingCheckBox(chkDaySumHidden, "계정별입출현황_일계생략");
            m_helper.SaveSettingCheckBox(chkMonthSumHidden, "계정별입출현황_월계생략");

            return true;
        }

        #endregion Functions
    }
}
