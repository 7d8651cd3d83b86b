/*
 * Shows a dialog for editing an up (Y) margin and a left (X) margin. The constructor stores the
 * starting values, and Window_Loaded writes them into the two text boxes and focuses the up box.
 * The Save button or F2 accepts the dialog only when both boxes parse as float. Callers then read
 * MarginY and MarginX, which parse the box text again instead of returning the stored fields.
 */
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.Properties;
using J3Main.Modules;


namespace J3Main
{
    /// <summary>
    /// 마진을 설정하는 폼
    /// </summary>
    public partial class EstimateSetMarginWindow
    {
        IConfigManager m_cfgForm = null;
        float fMarginY, fMarginX;

        /// <summary>
        /// Y축 마진
        /// </summary>
        public float MarginY
        {
            // The text is parsed on every read, so the value includes any edits made in the
            // dialog. btnSave_Click has checked that it parses only when DialogResult is true.
            get { return float.Parse(txtUpMargin.Text); }
        }
        /// <summary>
        /// X축 마진
        /// </summary>
        public float MarginX
        {
            get { return float.Parse(txtLeftMargin.Text); }
        }

        public EstimateSetMarginWindow(IConfigManager _cfgForm, float _fMarginY, float _fMarginX)
        {
            InitializeComponent();
            m_cfgForm = _cfgForm;
            fMarginY = _fMarginY;
            fMarginX = _fMarginX;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step reports failure, the dialog closes before any margin is
            // shown.
            if(!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            txtUpMargin.Text = fMarginY.ToString();
            txtLeftMargin.Text = fMarginX.ToString();
            txtUpMargin.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    // Only a bare F2 saves; F2 with Ctrl, Shift or Alt held is left unhandled.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnSave.PerformClick();
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            float fTmp;
            // Each box is checked in turn, and the first one that fails gets focus while the
            // dialog stays open. fTmp only receives the parse result.
            if (!float.TryParse(txtUpMargin.Text, out fTmp))
            {
                txtUpMargin.Focus();
                return;
            }
            if (!float.TryParse(txtLeftMargin.Text, out fTmp))
            {
                txtLeftMargin.Focus();
                return;
            }
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }
    }
}
