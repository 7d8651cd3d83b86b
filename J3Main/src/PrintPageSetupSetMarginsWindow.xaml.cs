/*
 * Dialog for editing four print margins. The constructor stores the caller's values and config,
 * and Loaded copies the values into the text boxes and focuses the top margin. Saving, by button
 * or F2, sets DialogResult to true. The caller then reads the Margin properties, which parse the
 * text boxes at the time they are read.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

//비즈니스
using MjLib;

using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class PrintPageSetupSetMarginsWindow : Window
    {
        IConfigManager m_cfgForm;

        double dMarginLeft;
        double dMarginRight;
        double dMarginTop;
        double dMarginBottom;

        #region 프라퍼티

        /// <summary>
        /// Each read parses the current text with the current culture's number format rather than
        /// returning the stored initial value.
        /// </summary>
        public double MarginLeft
        {
            get { return double.Parse(txtLeftMargin.Text); }
        }

        public double MarginRight
        {
            get { return double.Parse(txtRightMargin.Text); }
        }

        public double MarginTop
        {
            get { return double.Parse(txtTopMargin.Text); }
        }

        public double MarginBottom
        {
            get { return double.Parse(txtBottomMargin.Text); }
        }

        #endregion

        public PrintPageSetupSetMarginsWindow(IConfigManager _cfgForm, double _dMarginLeft, double _dMarginRight, double _dMarginTop, double _dMarginBottom)
        {
            InitializeComponent();

            m_cfgForm = _cfgForm;
            dMarginLeft = _dMarginLeft;
            dMarginRight = _dMarginRight;
            dMarginTop = _dMarginTop;
            dMarginBottom = _dMarginBottom;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common window setup fails, the dialog closes before the text boxes are
            // filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            txtLeftMargin.Text = dMarginLeft.ToString();
            txtRightMargin.Text = dMarginRight.ToString();
            txtTopMargin.Text = dMarginTop.ToString();
            txtBottomMargin.Text = dMarginBottom.ToString();

            txtTopMargin.Focus();

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifiers clicks Save and is marked handled, so the key does not reach
            // other controls.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);

                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a dialog shown with ShowDialog and makes that call
            // return true.
            DialogResult = true;
        }

    }
}
