/*
 * A settings dialog with one check box, chkViewHidden, stored through OptionWindowHelper under a
 * single config key. Save is refused when nothing changed. Closing with unsaved changes asks
 * first, and the common closing step runs only if the window really closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel;
using MjLib;
using MjWpfForms;
using J3Main.Properties;
using J3Main.BaseClasses;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// OrderProductOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class OrderProductOptionWindow : Window
    {
        IConfigManager m_cfgForm;
        OptionWindowHelper m_helper;

        public OrderProductOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_cfgForm = _cfgForm;

            m_helper = new OptionWindowHelper(m_cfgForm);

            // Adds a resource string in brackets to the title from XAML.
            this.Title += "(" + Properties.Resources.Str12002 + ")";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadSettings();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A window closed by Save has DialogResult true, so the prompt appears only for
            // changes that were not saved. Answering No keeps the window open and skips the common
            // closing step.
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

        void LoadSettings()
        {
            m_helper.LoadSettingCheckBox(chkViewHidden, "상품별주문현황_임의상품제외", false);
        }

        bool IsChanged()
        {
            // This assumes Tag holds a bool by the time it runs; the change check compares it with
            // the current check state.
            if (((bool)chkViewHidden.Tag) != chkViewHidden.IsChecked)
                return true;

            return false;
        }

        bool SaveSettings()
        {
            if (!IsValid())
                return false;

            m_helper.SaveSettingCheckBox(chkViewHidden, "상품별주문현황_임의상품제외");

            return true;
        }

        bool IsValid()
        {
            // Always passes, so SaveSettings fails only if this is changed.
            return true;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2 with no modifier keys acts as the Save button.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave); e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, an information message is shown and the window stays open.
            if (IsChanged() == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (SaveSettings() == false) return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

            // Setting DialogResult closes the window, and Window_Closing then skips the unsaved
            // prompt.
            this.DialogResult = true;
        }
    }
}
