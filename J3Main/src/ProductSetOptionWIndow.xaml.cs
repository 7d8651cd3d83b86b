/*
 * A settings dialog with one check box, chkOnlySet, stored in the form config under one key. Its
 * state is also kept in a one-element array that the caller reads through GetCheckValue. Clicks
 * mark the dialog as modified. Save writes the value straight to the config and closes, and
 * closing without saving asks first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel;
using MjLib;
using J3Main.Properties;
using J3Main.BaseClasses;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// ProductSetOptionWIndow.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ProductSetOptionWIndow : Window
    {
        IConfigManager m_cfgForm;
        bool isModified;

        /// <summary>
        /// The only element tracks chkOnlySet. It is loaded from config and updated on each click,
        /// whether or not the change is later saved.
        /// </summary>
        bool [] isChecked = new bool[1];

        OptionWindowHelper m_helper;

        public ProductSetOptionWIndow(IConfigManager cfgForm)
        {
            InitializeComponent();

            m_cfgForm = cfgForm;
            m_helper = new OptionWindowHelper(m_cfgForm);

            this.Title += "(" + Properties.Resources.Str12002 + ")";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            m_helper.LoadSettingCheckBox(chkOnlySet, "세트별매출현황_단품제외", false);

            // Reads the same key again so the array starts from the stored value, not from any
            // click.
            isChecked[0] = bool.Parse(m_cfgForm.GetValue("세트별매출현황_단품제외", false.ToString()));

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // After Save, DialogResult is true and isModified is false, so the prompt appears only
            // for unsaved clicks. No keeps the window open.
            if (DialogResult != true && isModified)
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName()) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

        }


        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            // Written directly to m_cfgForm instead of through m_helper.
            m_cfgForm.SetValue("세트별매출현황_단품제외", chkOnlySet.IsChecked.ToString());

            isModified = false;
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave); e.Handled = true;
            }
        }

        public bool [] GetCheckValue()
        {
            // Returns the same array the dialog updates, not a copy, so the caller sees the latest
            // click.
            return isChecked;
        }

        private void chkOnlySet_Click(object sender, RoutedEventArgs e)
        {
            // Reading IsChecked.Value assumes the check box has no third, null state.
            isChecked[0] = (bool)((CheckBox)sender).IsChecked.Value;

            isModified = true;

        }
    }
}
