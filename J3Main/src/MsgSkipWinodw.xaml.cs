/*
 * A modal notice for one of three pricing cases that lets the user choose to stop seeing it. The
 * constructor stores the case and loads a per-window config. On load, shared window setup runs
 * first, then the title, label and checkbox are filled, and the checkbox gets its saved state from
 * a per-PC key for that case. That starting state is kept in the checkbox Tag, so OK (button or
 * F2) writes the key only if the user changed it, then closes with DialogResult true.
 */
using DevExpress.Xpf.Core;
using J3Main.Modules;
using MjLib;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace J3Main
{
    /// <summary>
    /// MsgSkipWinodw.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MsgSkipWinodw : Window
    {
        private IConfigManager m_cfgForm;
        private SkipType m_SkipType;
       
        #region ※ 생성자, Window 이벤트 (Window_Loaded/Closing, key) ---------------------------------------------------

        private const int GWL_STYLE = -16;
        private const uint WS_SYSMENU = 0x80000;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

        /// <summary>
        /// Clearing WS_SYSMENU removes the title-bar system menu and close box, so OK is the way
        /// out. This must happen here because the window handle does not exist before source
        /// initialization.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            var hwnd = new WindowInteropHelper(this).Handle;

            // getting existing window style
            var value = GetWindowLong(hwnd, GWL_STYLE);
            // modifying window style
            SetWindowLong(hwnd, GWL_STYLE, value & ~WS_SYSMENU);

            base.OnSourceInitialized(e);
        }
        /// <summary>
        /// A caller sets this after construction and before showing. If it stays empty, the label
        /// keeps its XAML text.
        /// </summary>
        public string m_SkipMsg { get; set; }

        public MsgSkipWinodw(SkipType _SkipType)
        {
            InitializeComponent();
            this.m_SkipType = _SkipType;
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_SkipMsg = "";
        }

        private bool InitControls()
        {
            Title = GMod.GetApplicationProductName();

            LoadSettings();

            return true;
        }

        private void LoadSettings()
        {
            if(m_SkipMsg != string.Empty)
            {
                this.lblContent.Content = m_SkipMsg;
            }
            switch (m_SkipType)
            {

                case SkipType.SPECIAL_PRICE:
                    this.lblTitle.Content = Properties.Resources.Str02113;
                    this.chkSkip.Content = Properties.Resources.Str03381;
                    // The value is stored as text, and only "True" checks the box. A missing key
                    // defaults to "False". The starting state is copied to Tag so btnOk_Click can
                    // detect a change.
                    this.chkSkip.IsChecked = GVar.ConfigPC.GetValue("특별단가MSGSKIP", "False") == "True";
                    this.chkSkip.Tag = this.chkSkip.IsChecked;
                    break;

                case SkipType.SPECIAL_DC:
                    this.lblTitle.Content = Properties.Resources.Str02096;
                    this.chkSkip.Content = Properties.Resources.Str03392;
                    this.chkSkip.IsChecked = GVar.ConfigPC.GetValue("특별할인MSGSKIP", "False") == "True";
                    this.chkSkip.Tag = this.chkSkip.IsChecked;
                    break;
                case SkipType.EVENT_PRICE:
                    this.lblTitle.Content = Properties.Resources.Str01866;
                    this.chkSkip.Content = Properties.Resources.Str01867;
                    this.chkSkip.IsChecked = GVar.ConfigPC.GetValue("행사단가MSGSKIP", "False") == "True";
                    this.chkSkip.Tag = this.chkSkip.IsChecked;
                    break;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared setup fails, the window closes before any control is filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls())
            {
                Close();
                return;
            }

            this.btnOk.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        #endregion

        #region ※ 버튼 클릭 (btnOk_Click) ----------------------------------------------------------------------

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Tag holds the state captured in LoadSettings, so the config is written only when the
            // checkbox differs from what was loaded. The key strings here must match those read in
            // LoadSettings.
            if ((bool)this.chkSkip.Tag != this.chkSkip.IsChecked)
            {
                switch (m_SkipType)
                {
                    case SkipType.SPECIAL_PRICE:
                        // ToString gives "True" or "False", which is the form LoadSettings
                        // compares against.
                        GVar.ConfigPC.SetValue("특별단가MSGSKIP", this.chkSkip.IsChecked.ToString());
                        break;
                    case SkipType.SPECIAL_DC:
                        GVar.ConfigPC.SetValue("특별할인MSGSKIP", this.chkSkip.IsChecked.ToString());
                        break;
                    case SkipType.EVENT_PRICE:
                        GVar.ConfigPC.SetValue("행사단가MSGSKIP", this.chkSkip.IsChecked.ToString());
                        break;
                    default:
                        break;

                }
            }
            // Setting DialogResult closes the dialog, and that raises Window_Closing.
            this.DialogResult = true;
        }

        #endregion

        #region ※ 폼컨트롤 (Window_PreviewKeyDown) -----------------------------------------------------------------
        /// <summary>
        /// Each value selects a config key and resource strings in both LoadSettings and
        /// btnOk_Click. A new value needs a case in both, or it shows default text and saves
        /// nothing.
        /// </summary>
        public enum SkipType
        {
            SPECIAL_PRICE,
            SPECIAL_DC,
            EVENT_PRICE
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier key acts as OK. Marking it handled keeps the key from reaching
            // the focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnOk);
                e.Handled = true;
            }
        }
        #endregion
    }
}
