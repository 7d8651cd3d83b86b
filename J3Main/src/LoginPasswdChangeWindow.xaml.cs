/*
 * Lets the logged-in employee change their login password, stored as a hash in the employees
 * table. On load, the user whose UserCode is 1 gets a reset button and no old-password panel,
 * while every other user must type the old password. The visibility of that panel is the flag
 * IsValidate reads later. Saving, by button or by a plain F2, runs IsValidate, then writes the
 * Crypto.GetSHA256Hash of the new password and closes the window. Reset instead overwrites row
 * code 1 using the database's own SHA2 function.
 */
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using System.Windows;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// LoginPasswdChangeWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LoginPasswdChangeWindow : Window
    {
        public LoginPasswdChangeWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Picks the mode for the window. Setting pnlLoginPasswdOld visible here is what turns on
        /// the old-password checks in IsValidate, so user code 1 skips them.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GVar.LoginUser.UserCode == 1)
            {
                btnLoginPasswdReset.Visibility = Visibility.Visible;
                txtLoginPasswd.Focus();
                return;
            }

            pnlLoginPasswdOld.Visibility = Visibility.Visible;
            txtLoginPasswdOld.Focus();
        }


        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // [F2] 저장
                case Key.F2:
                    // Only a bare F2 saves; Shift+F2 or Ctrl+F2 falls through unhandled.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;
            }   
        }

        private void btnLoginPasswdReset_Click(object sender, RoutedEventArgs e)
        {
            // Repeats the user-code check, so the handler does nothing for any other user even if
            // it is raised.
            if (GVar.LoginUser.UserCode != 1)
            {
                return;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.Str04548, GMod.GetApplicationProductName(), false) == MessageBoxResult.Yes)
            {
                string szSql;

                // The database computes the hash with SHA2 at 256 bits, not Crypto, and the typed
                // password fields are ignored.
                szSql = "UPDATE employees SET login_passwd = SHA2('', 256) WHERE code = 1";

                // An affected-row count of zero or less counts as failure.
                if (GVar.Db.ExecuteNonQuery(szSql) <= 0)
                {
                    MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                    return;
                }

                // Unlike passwdSave, the window stays open after a reset.
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            }
        }

        private void txtLoginPasswdOld_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // When MyMoveFocus reports it handled the key, the event is marked handled so the
            // password box does not also process it.
            if (ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }   
        }

        private void txtLoginPasswd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }   
        }

        private void txtLoginPasswdConfirm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            passwdSave();
            
        }

        private void passwdSave()
        {
            // IsValidate shows its own message and sets focus, so this method simply stops on
            // failure.
            if (IsValidate() == false)
            {
                return;
            }


            string szSql;

            // The hash must come from the same Crypto.GetSHA256Hash that IsValidate uses for the
            // old password, or the old-password lookup would stop matching.
            szSql = string.Format("UPDATE employees SET login_passwd = '{0}' WHERE code = {1}",
                                            Crypto.GetSHA256Hash(txtLoginPasswd.Password), GVar.LoginUser.UserCode);

            if (GVar.Db.ExecuteNonQuery(szSql) <= 0)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            // The window closes only after a successful update.
            Close();
        }
        
        /// <summary>
        /// Runs checks in a fixed order and stops at the first failure: empty new, empty confirm,
        /// mismatch, reuse of old, old password not found, then DataVerify's rule.
        /// </summary>
        private bool IsValidate()
        {
            if (string.IsNullOrEmpty(txtLoginPasswd.Password))
            {
                MessageBox.Show(Properties.Resources.Str04528);
                txtLoginPasswd.Focus();
                return false;
            }

            if (string.IsNullOrEmpty(txtLoginPasswdConfirm.Password))
            {
                MessageBox.Show(Properties.Resources.Str04551);
                txtLoginPasswdConfirm.Focus();
                return false;
            }

            if (txtLoginPasswd.Password.Equals(txtLoginPasswdConfirm.Password) == false)
            {
                MessageBox.Show(Properties.Resources.Str04550);
                txtLoginPasswd.Focus();
                return false;
            }

            // Reuse is judged by comparing the plain-text old and new boxes, and only in the
            // old-password mode.
            if (pnlLoginPasswdOld.Visibility == Visibility.Visible && txtLoginPasswdOld.Password.Equals(txtLoginPasswd.Password))
            {
                MessageBox.Show(Properties.Resources.Str04539);
                txtLoginPasswdConfirm.Focus();
                return false;
            }

            if (pnlLoginPasswdOld.Visibility == Visibility.Visible)
            {
                string szWhere = string.Format("code = {0} AND login_passwd = '{1}'",
                    GVar.LoginUser.UserCode, Crypto.GetSHA256Hash(txtLoginPasswdOld.Password));

                // The old password is accepted only if a row exists with both this user's code and
                // that hash.
                if (GVar.Db.IsExistRow("employees", szWhere) == false)
                {
                    MessageBox.Show(Properties.Resources.Str04541);
                    txtLoginPasswdOld.Focus();
                    return false;
                }
            }

            // No message is shown here when the rule fails; focus simply returns to the
            // new-password box.
            if (DataVerify.IsValidPassword(txtLoginPasswd.Password, false) == false)
            {
                txtLoginPasswd.Focus();
                return false;
            }

            return true;
        }
    }
}
