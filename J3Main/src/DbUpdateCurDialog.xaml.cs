/*
 * Shows the message in m_sMsg, which the caller sets before the window loads, and labels the two
 * buttons by dialog type. Only the OK button sets DialogResult to true, and only the close button
 * clears b_MjCloseBtn, so the caller can read both after the dialog ends.
 */
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjWpfForms;
using MjLib;
using Newtonsoft.Json.Linq;
using System.Windows;
using J3Main.UserControls;
using MjWpfControls;
using static MjWpfControls.MjDataGrid;

namespace J3Main {
    public partial class DbUpdateCurDialog : Window {
        public string m_sMsg { get; set; }
        public int m_iDialogType;       // (0) 적용 (1) 확인
        public DbUpdateCurDialog(int _iDialogType = 0) {
            InitializeComponent();
            m_iDialogType = _iDialogType;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            string strMsg1 = string.Empty;
            string strMsg2 = string.Empty;

            // When the shared load check fails, the window closes before the message or captions
            // are set.
            if(!GMod.WindowLoadedCommon(this))  {
                Close();
                return;
            }

            txtMsg.Text = m_sMsg;

            // Types 0 and 1 share the close caption and differ only in the OK caption; any other
            // type keeps the captions from the markup.
            if (m_iDialogType == 0) {
                strMsg1 = J3Main.Properties.Resources.Str08038;
                strMsg2 = J3Main.Properties.Resources.Str08039;
                this.txtOk.Text = strMsg1;
                this.txtClose.Text = strMsg2;
            } else if (m_iDialogType == 1) {
                strMsg1 = J3Main.Properties.Resources.Str08040;
                strMsg2 = J3Main.Properties.Resources.Str08039;
                this.txtOk.Text = strMsg1;
                this.txtClose.Text = strMsg2;
            }

            btnOk.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            GMod.WindowClosingCommon(this);
        }
        
        private void btnOk_Click(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }

        public bool b_MjCloseBtn = true;
        /// <summary>
        /// This handler sets no DialogResult and does not close the window; it only records that
        /// the close button was used.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            b_MjCloseBtn = false;
        }
    }

}
