/*
 * Edits one option, whether the deposit/withdrawal offset input window opens immediately, and
 * stores it through the given IConfigManager. Window_Loaded fills the checkbox from the stored
 * value, and each click marks the window as modified. Saving by the button or by F2 writes the
 * value and closes with DialogResult true. Closing any other way while modified asks before
 * discarding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using System.ComponentModel;
using J3Main.BaseClasses;
using System.Diagnostics;
using MjLib.DB;
using MjLib.Email;


namespace J3Main
{
    /// <summary>
    /// 입출금상계 설정 창입니다.
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class RecvPaySlipOptionWindow : Window
    {
        /// <summary>
        /// Config store read at load and written on save; the helper reads from it too.
        /// </summary>
        IConfigManager m_cfgForm;
        bool[] isChecked = new bool[1];


        /// <summary>
        /// Set by a checkbox click and cleared by a save; Window_Closing checks it to decide
        /// whether to prompt.
        /// </summary>
        bool isModified;

        OptionWindowHelper m_helper;

        string m_helpAddr = "http://guide.example/manage/guide_view.php?code=65";

        public RecvPaySlipOptionWindow(IConfigManager cfgForm)
        {
            InitializeComponent();

            m_cfgForm = cfgForm;

            m_helper = new OptionWindowHelper(m_cfgForm);

            this.Title = this.Title + "(" + Properties.Resources.Str12002 + ")";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_helper.LoadSettingCheckBox(this.chkLoadAddWindow, "입출금상계_입력창바로띄움", false, null);

            // A missing key defaults to "False"; bool.Parse accepts only true/false text, ignoring
            // case.
            this.isChecked[0] = bool.Parse(m_cfgForm.GetValue("입출금상계_입력창바로띄움", "False"));

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Saving sets DialogResult true before the close, so a saved window skips the prompt.
            if (DialogResult != true && isModified)
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName(), false) == MessageBoxResult.No)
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
            // Writes the checkbox state as text, which Window_Loaded parses back.
            m_cfgForm.SetValue("입출금상계_입력창바로띄움", this.chkLoadAddWindow.IsChecked.ToString());
            isModified = false;
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            // Setting DialogResult closes the dialog and raises Window_Closing.
            DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys runs the same path as clicking Save.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
                return;
            }
        }

        private void chkLoadAddWindow_Click(object sender, RoutedEventArgs e)
        {
            this.isChecked[0] = ((CheckBox)sender).IsChecked.Value;
            this.isModified = true;
        }

        private void btnLoadAddHelp_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("IEXPLORE.EXE", m_helpAddr);
        }
    }
}
