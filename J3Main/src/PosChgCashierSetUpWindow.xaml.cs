/*
 * Loads the print options for a POS settlement report from a per-window user configuration into a
 * text box, check boxes and a three-button radio group, and writes them back on save. The
 * constructor fetches the configuration and groups the radio buttons. Window_Loaded runs the
 * shared load routine and fills the controls only if that succeeds, otherwise it closes the
 * window. Saving, by button or by bare F2, stores every value and sets DialogResult, which ends a
 * modal showing; Window_Closing runs the shared close routine with the same configuration object.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Diagnostics;
using System.ComponentModel;
using J3Main.Modules;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// PosChgCashierSetUpWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PosChgCashierSetUpWindow : Window
    {
        /// <summary>
        /// Configuration store for this window: read in InitControls, written in btnSave_Click, and
        /// handed to the common load and close routines.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// The array order is the stored index: 0, 1 and 2 map to rdoCategory1, rdoCategory2 and
        /// rdoCategory3.
        /// </summary>
        RadioButton[] m_rdoCategorys;

        public PosChgCashierSetUpWindow()
        {
            InitializeComponent();

            // Keyed by the runtime class name, so these settings are kept per window type.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            this.m_rdoCategorys = new RadioButton[] { rdoCategory1, rdoCategory2, rdoCategory3 };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the common load routine reports failure, the window closes before any control
            // is filled.
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                this.Close();
                return;
            }

            InitControls();
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Only a bare F2 saves; F2 with Ctrl, Shift or Alt is left unhandled.
                case Key.F2: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnSave); e.Handled = true; } break;
            }
        }

        private bool InitControls()
        {
            int nSelect = 0;

            this.txtTitle.Text = this.m_cfgForm.GetValue("POS_정산서제목", string.Empty);

            // Flags are stored as bool.ToString() text, and the comparison is exact: a missing key
            // yields "False" and leaves the box unchecked, while any other text, including "True"
            // or an empty string, checks it.
            if (this.m_cfgForm.GetValue("POS_정산서품목내역", false.ToString()) == false.ToString())
            {
                this.chkProd.IsChecked = false;
            }
            else
            {
                this.chkProd.IsChecked = true;
            }

            if (this.m_cfgForm.GetValue("POS_정산서결제내역", false.ToString()) == false.ToString())
            {
                this.chkApproval.IsChecked = false;
            }
            else
            {
                this.chkApproval.IsChecked = true;
            }

            if (this.m_cfgForm.GetValue("POS_정산서시재정보", false.ToString()) == false.ToString())
            {
                this.chkWorkShift.IsChecked = false;
            }
            else
            {
                this.chkWorkShift.IsChecked = true;
            }

            if (this.m_cfgForm.GetValue("POS_정산서화폐정보", false.ToString()) == false.ToString())
            {
                this.chkMoney.IsChecked = false;
            }
            else
            {
                this.chkMoney.IsChecked = true;
            }

            //rdoCategory
            nSelect = Convert.ToInt32(this.m_cfgForm.GetValue("POS_정산서품목집계", "0"));
            // The stored index is decimal text, defaulting to "0"; Convert.ToInt32 throws on
            // non-numeric text.
            ControlsUtil.SetRadioButtonCheckedIndex(m_rdoCategorys, nSelect);

            if (this.m_cfgForm.GetValue("POS_정산서미수금분리", false.ToString()) == false.ToString())
            {
                this.chkMisu.IsChecked = false;
            }
            else
            {
                this.chkMisu.IsChecked = true;
            }

            if (this.m_cfgForm.GetValue("POS_정산서인쇄여부", false.ToString()) == false.ToString())
            {
                this.chkSavePrintYn.IsChecked = false;
            }
            else
            {
                this.chkSavePrintYn.IsChecked = true;
            }

            // Unlike the other flags, this one is parsed with Boolean.Parse and defaults to
            // "True", so the box is checked when the key is missing; Boolean.Parse ignores case
            // but throws on any other text.
            chkPosStartDate.IsChecked = Boolean.Parse(this.m_cfgForm.GetValue("POS_정산서시작일자인쇄안함", "True"));

            return true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("POS_정산서제목", this.txtTitle.Text.ToString());
            // IsChecked is a bool?, so this writes "True" or "False", or an empty string if it
            // were null, which InitControls would then read back as checked.
            this.m_cfgForm.SetValue("POS_정산서품목내역", chkProd.IsChecked.ToString());
            this.m_cfgForm.SetValue("POS_정산서결제내역", chkApproval.IsChecked.ToString());
            this.m_cfgForm.SetValue("POS_정산서시재정보", chkWorkShift.IsChecked.ToString());
            this.m_cfgForm.SetValue("POS_정산서화폐정보", chkMoney.IsChecked.ToString());
            // Saves the checked radio button's position as text; InitControls reads it back
            // through the same array.
            this.m_cfgForm.SetValue("POS_정산서품목집계", ControlsUtil.GetRadioButtonCheckedIndex(this.m_rdoCategorys).ToString());
            this.m_cfgForm.SetValue("POS_정산서미수금분리", chkMisu.IsChecked.ToString());
            this.m_cfgForm.SetValue("POS_정산서인쇄여부", chkSavePrintYn.IsChecked.ToString());
            this.m_cfgForm.SetValue("POS_정산서시작일자인쇄안함", chkPosStartDate.IsChecked.ToString());

            // Setting DialogResult to true closes a window shown with ShowDialog and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }

        private void btnHelpPosStartDate_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start hands the help page address to the system's default handler.
            Process.Start("http://guide.example/manage/guide_view.php?code=99");
        }

        private void chkPosStartDate_MouseMove(object sender, MouseEventArgs e)
        {
            // Runs on every mouse move over the check box, passing it and a fixed tag to
            // GMod.MsgDevelopmentNumber.
            GMod.MsgDevelopmentNumber(chkPosStartDate, "#20443");
        }
    }
}
