/*
 * A one-checkbox options dialog that holds a single stored setting, which controls whether the
 * special-price search defaults to products assigned per customer. OptionWindowHelper loads the
 * setting into the checkbox with false as the default and writes it back under the same key.
 * IsChanged compares the checkbox's Tag with its current state, so it relies on LoadSettings
 * having first left the loaded value there as a bool. Save refuses to run when nothing changed,
 * and otherwise stores the value and closes with DialogResult true.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 단골거래처 특가 거래처별지정 옵션
    /// </summary>
    public partial class SpecialpriceOptionWindow : Window
    {
        private class searchLimitBoxTag
        {
            public bool bIsChecked
            {
                get;
                set;
            }

            public decimal iValue
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Reads and writes the checkbox setting through the config manager passed to the
        /// constructor.
        /// </summary>
        OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;

        /// <summary>
        /// 단골거래처 특가 거래처별지정 옵션
        /// </summary>
        public SpecialpriceOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            this.m_cfgForm = _cfgForm;

            // Appends a resource caption in parentheses to the XAML title, so the window text
            // shows both.
            this.Title += "(" + Properties.Resources.Str12002 + ")";
        }

        #region Window events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A failed shared load step closes the window before the checkbox is filled, so
            // IsChanged never runs on an unloaded Tag.
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                this.Close();
                return;
            }

            if (!this.InitControls()) return;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (this.DialogResult != true && this.IsChanged())
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl, Alt, Shift 키 무시
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
                return;
            }
        }

        #endregion

        #region Event handlers

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With no change the user only gets an information message and the dialog stays open;
            // nothing is written.
            if (!this.IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (!this.SaveSettings()) return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            this.DialogResult = true;
        }

        #endregion

        #region Methods

        private bool InitControls()
        {
            this.LoadSettings();
            return true;
        }

        private void LoadSettings()
        {
            // 주문옵션 : 특가 : 단골거래처별특가지정 : 특가관리 > 단골거래처 특가의 조회영역에 '단골거래처별지정상품만검색' 기본값의 단골거래처명 검색어 입력
            m_helper.LoadSettingCheckBox(this.chkCustomerProdView, "거래처별지정상품만검색", false);
        }

        private bool IsChanged()
        {
            // The cast to bool requires Tag to hold the value loaded in LoadSettings; if Tag were
            // null the cast would throw.
            if ((bool)this.chkCustomerProdView.Tag != this.chkCustomerProdView.IsChecked) return true;

            return false;
        }

        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings()
        {
            if (!this.IsValid()) return false;

            // Uses the same key string as LoadSettings, so the value written here is the one read
            // the next time the window opens.
            m_helper.SaveSettingCheckBox(this.chkCustomerProdView, "거래처별지정상품만검색");

            return true;
        }
        #endregion
                
        private void btnHelpProdView_Click(object sender, RoutedEventArgs e)
        {
            // The help text is shown only when the arguments carry a routed event, as they do for
            // a real button click.
            if (e.RoutedEvent == null) return;

            MsgBox.ShowInformation(Properties.Resources.Str12017);
        }
    }
}
