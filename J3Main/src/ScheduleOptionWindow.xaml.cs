/*
 * Loads a small set of schedule options from the config manager into the window's controls,
 * detects unsaved edits and writes them back when the user saves. When loaded, the window runs the
 * common load step, fills the combo boxes and then loads stored values. The save button, or F2,
 * checks for changes, saves through the helper and sets DialogResult. Closing without a successful
 * save asks for confirmation if anything differs from the loaded state. A flag derived from the
 * database user decides whether the font-size, print and row-height controls take part in each
 * step or are hidden.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using J3Main.Modules;
using MjLib;
using J3Main.BaseClasses;

namespace J3Main
{
    public partial class ScheduleOptionWindow : Window
    {
        /// <summary>
        /// Helper built over the same config manager; it moves values between controls and config
        /// keys.
        /// </summary>
        OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;
        /// <summary>
        /// Set once in the constructor and read by InitControls, LoadSettings, IsChanged and
        /// SaveSettings, so all four agree on which controls are active.
        /// </summary>
        bool m_isBradaza;

        public ScheduleOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            // True only when the database user equals one of three fixed names.
            m_isBradaza = GVar.Db.DbUser == "sample_user01" ||
                        GVar.Db.DbUser == "sample_user02" ||
                        GVar.Db.DbUser == "sample_user03";
        }

        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step reports failure, the window closes before any control is
            // filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitControls();
            this.Title += "(" + Properties.Resources.Str12002 + ")";
        }

        void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A successful save sets DialogResult to true, which closes the dialog and skips this
            // prompt; answering No cancels the close and also skips the common closing step.
            if (DialogResult != true && IsChanged())
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F2 saves; F2 with Shift, Ctrl or Alt passes through unhandled.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, the user is told so and the window stays open.
            if (IsChanged() == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (SaveSettings() == false)
                return;

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            // Setting DialogResult on a dialog window closes it, which raises Window_Closing.
            DialogResult = true;
        }

        bool InitControls()
        {
            // Items use numeric keys for SelectedValuePath and text for display, so the selected
            // value is the numeric key.
            if (m_isBradaza)
            {
                var jList = new List<KeyValuePair<double, string>>();
                jList.Add(new KeyValuePair<double, string>(10, "10"));
                jList.Add(new KeyValuePair<double, string>(11, "11"));
                jList.Add(new KeyValuePair<double, string>(12, "12"));
                jList.Add(new KeyValuePair<double, string>(13, "13"));
                jList.Add(new KeyValuePair<double, string>(14, "14"));
                cmbDailyFontSize.DisplayMemberPath = "Value";
                cmbDailyFontSize.SelectedValuePath = "Key";
                cmbDailyFontSize.ItemsSource = jList;

                jList = new List<KeyValuePair<double, string>>();
                jList.Add(new KeyValuePair<double, string>(10, "10"));
                jList.Add(new KeyValuePair<double, string>(11, "11"));
                jList.Add(new KeyValuePair<double, string>(12, "12"));
                jList.Add(new KeyValuePair<double, string>(13, "13"));
                jList.Add(new KeyValuePair<double, string>(14, "14"));
                cmbMonthlyFontSize.DisplayMemberPath = "Value";
                cmbMonthlyFontSize.SelectedValuePath = "Key";
                cmbMonthlyFontSize.ItemsSource = jList;

                // The print list runs from 9 to 15, wider than the 10 to 14 range of the two
                // lookup lists.
                jList = new List<KeyValuePair<double, string>>();
                jList.Add(new KeyValuePair<double, string>(9, "9"));
                jList.Add(new KeyValuePair<double, string>(10, "10"));
                jList.Add(new KeyValuePair<double, string>(11, "11"));
                jList.Add(new KeyValuePair<double, string>(12, "12"));
                jList.Add(new KeyValuePair<double, string>(13, "13"));
                jList.Add(new KeyValuePair<double, string>(14, "14"));
                jList.Add(new KeyValuePair<double, string>(15, "15"));
                cmbPrintFontSize.DisplayMemberPath = "Value";
                cmbPrintFontSize.SelectedValuePath = "Key";
                cmbPrintFontSize.ItemsSource = jList;
            }
            else
            {
                // Hidden rather than Collapsed, so these controls keep their layout space.
                dpDailyFontSize.Visibility = System.Windows.Visibility.Hidden;
                dpMonthlyFontSize.Visibility = System.Windows.Visibility.Hidden;
                gbPrint.Visibility = System.Windows.Visibility.Hidden;
            }

            // Keys 0, 1 and 2 are the values stored for the default-charge option, shown through
            // resource strings.
            var list = new List<KeyValuePair<int, string>>();
            list.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str04728));
            list.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04729));
            list.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04756));
            cmbDefaultCharge.ItemsSource = list;
            cmbDefaultCharge.DisplayMemberPath = "Value";
            cmbDefaultCharge.SelectedValuePath = "Key";

            // Runs after every ItemsSource is set, so selected values can match existing items.
            LoadSettings();
            return true;
        }

        void LoadSettings()
        {
            if (m_isBradaza)
            {
                m_helper.LoadSettingComboBox(cmbDailyFontSize, "일별조회폰트크기", "12");
                m_helper.LoadSettingComboBox(cmbMonthlyFontSize, "월별조회폰트크기", "12");
                m_helper.LoadSettingComboBox(cmbPrintFontSize, "스케줄관리_목록조회인쇄폰트크기", "9");

                // Re-applies the stored value with the same defaults after the helper load, and
                // overrides any selection the helper made.
                cmbDailyFontSize.SelectedValue = m_cfgForm.GetValue("일별조회폰트크기", "12");
                cmbMonthlyFontSize.SelectedValue = m_cfgForm.GetValue("월별조회폰트크기", "12");
                cmbPrintFontSize.SelectedValue = m_cfgForm.GetValue("스케줄관리_목록조회인쇄폰트크기", "9");

                // The row height is read straight from config, not through the helper, so
                // IsChanged compares it against the config value again.
                txtRowHeight.Text = m_cfgForm.GetValue("스케줄관리_목록조회인쇄줄높이", "26");
            }            
            
            m_helper.LoadSettingCheckBox(chkEnableDefaultCharge, "스케줄관리_기본용도구분사용", false);
            m_helper.LoadSettingComboBox(cmbDefaultCharge, "스케줄관리_기본용도구분", "0");
            // The combo box is editable only while the checkbox is checked;
            // chkEnableDefaultCharge_Click keeps this in sync later.
            cmbDefaultCharge.IsEnabled = chkEnableDefaultCharge.IsChecked == true;
        }

        bool IsChanged()
        {
            if (m_isBradaza)
            {
                // Each check compares the control's Tag with its current value; the first
                // difference found reports a change.
                if (cmbDailyFontSize.Tag != cmbDailyFontSize.SelectedValue) return true;
                if (cmbMonthlyFontSize.Tag != cmbMonthlyFontSize.SelectedValue) return true;
                if (cmbPrintFontSize.Tag != cmbPrintFontSize.SelectedValue) return true;
                if (txtRowHeight.Text != m_cfgForm.GetValue("스케줄관리_목록조회인쇄줄높이", "26")) return true;
            }
            
            // The cast requires the checkbox's Tag to hold a bool by the time this runs.
            if ((bool)chkEnableDefaultCharge.Tag != chkEnableDefaultCharge.IsChecked) return true;
            if (cmbDefaultCharge.Tag != cmbDefaultCharge.SelectedValue) return true;

            return false;
        }

        bool SaveSettings()
        {
            // Keys saved here are the same ones LoadSettings reads, so a saved value comes back on
            // the next load.
            if (m_isBradaza)
            {
                m_helper.SaveSettingComboBox(cmbDailyFontSize, "일별조회폰트크기");
                m_helper.SaveSettingComboBox(cmbMonthlyFontSize, "월별조회폰트크기");
                m_helper.SaveSettingComboBox(cmbPrintFontSize, "스케줄관리_목록조회인쇄폰트크기");

                // Stores the raw text unchecked, so a non-numeric row height is saved as typed.
                m_cfgForm.SetValue("스케줄관리_목록조회인쇄줄높이", txtRowHeight.Text.ToString());
            }

            // Both default-charge values are saved even when the checkbox is off, so the combo
            // choice survives being disabled.
            m_helper.SaveSettingCheckBox(chkEnableDefaultCharge, "스케줄관리_기본용도구분사용");
            m_helper.SaveSettingComboBox(cmbDefaultCharge, "스케줄관리_기본용도구분");

            return true;
        }

        private void chkEnableDefaultCharge_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the rule in LoadSettings; an unchecked or indeterminate checkbox disables
            // the combo box.
            cmbDefaultCharge.IsEnabled = chkEnableDefaultCharge.IsChecked == true;
        }
    }
}
