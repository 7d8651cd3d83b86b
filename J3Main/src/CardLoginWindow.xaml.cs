/*
 * A dialog that collects an ID and password, prefilled from GVar.ConfigDB. Loading runs shared
 * window setup, fills both boxes and uppercases the ID box. The login button checks the ID, writes
 * the ID and encrypted password back to the config, then closes with DialogResult true. Enter in
 * the password box performs the same click, and Escape closes without a result.
 */
using MjWpfControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// CardLoginWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CardLoginWindow : Window
    {
        /// <summary>
        /// Holds the password exactly as read from config, which is the already encrypted value;
        /// IsLoginOk compares against it so that value is not encrypted a second time.
        /// </summary>
        private string savedPwd = string.Empty;
        public CardLoginWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load setup reports failure, the window closes before any field is
            // filled.
            if(!GMod.WindowLoadedCommon(this, null))
            {
                this.Close();
                return;
            }

            if (GVar.ConfigDB.GetValue("여신금융협회ID", string.Empty) != string.Empty)
            {
                txtUserID.Text = GVar.ConfigDB.GetValue("여신금융협회ID", string.Empty);
            }

            if (GVar.ConfigDB.GetValue("여신금융협회PWD", string.Empty) != string.Empty)
            {
                savedPwd = GVar.ConfigDB.GetValue("여신금융협회PWD", string.Empty);
                txtPassword.Password  = savedPwd;
            }

            // The ID control's template exposes its editable text box as PART_EditableTextBox;
            // when it is found, typed text is forced to upper case, otherwise casing stays as
            // typed.
            TextBox p = txtUserID.Template.FindName("PART_EditableTextBox", txtUserID) as TextBox;  // textbox
            if (p != null)
            {
                p.CharacterCasing = CharacterCasing.Upper;
            }

            // 커서 이동
            txtUserID.Focus();

        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (txtUserID.Text == string.Empty)
            {
                MessageBox.Show(Properties.Resources.Str04113);
                txtUserID.Focus();
                return;
            }

            // The comparison ignores case, so "abc" and "ABC" both match the current login user
            // and are rejected.
            if(string.Compare(txtUserID.Text, GVar.LoginUser.UserID, true) == 0)
            {
                MessageBox.Show(Properties.Resources.Str04112);
                txtUserID.Focus();
                return;
            }

            if (!this.IsLoginOk())
            {
                MessageBox.Show(Properties.Resources.Str04131, Properties.Resources.Str04115);
                txtPassword.Focus();
                return;
            }

            this.DialogResult = true;
        }

        // 지금은 의미없지만 실제 인증확인을 해야할 때 이용하기 위해 만들어 놓았다.
        private bool IsLoginOk()
        {
            GVar.ConfigDB.SetValue("여신금융협회ID", txtUserID.Text.ToString());
            // If the box still holds the loaded value, that stored string is saved unchanged; any
            // edited password, including an empty one, is encrypted with GVar.CRYPT_KEY.
            string pwd = (savedPwd != string.Empty && txtPassword.Password == savedPwd) ? savedPwd : Crypto.EncryptAES128(txtPassword.Password.ToString(), GVar.CRYPT_KEY);
            GVar.ConfigDB.SetValue("여신금융협회PWD", pwd);

            return true;
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnLogin);
                // Marking the key handled stops Enter from reaching other handlers after the
                // click.
                e.Handled = true;
            }
            else
            {
                GMod.CheckCapsLock(txtPassword);
            }
        }

        private void txtPassword_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            txtPassword.SelectAll();
        }

        private void txtPassword_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ControlsUtil.PreviewMouseLeftButtonDownCommon(sender, e);
        }

        private void txtPassword_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ControlsUtil.MyMoveFocus(sender, e, false);
        }
    }
}
