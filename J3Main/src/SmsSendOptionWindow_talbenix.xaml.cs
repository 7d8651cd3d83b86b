/*
 * Edits the SMS sender account (ID, password, phone number) that is kept as three rows of the
 * options table. On load the rows are read and the password is decrypted with GVar.CRYPT_KEY. On
 * save (button or F2) the phone number is stripped of hyphens and the credentials are checked
 * through PhpBridgeDialog.GetSmsPoint. If they are accepted, the rows are inserted or updated with
 * the password re-encrypted, and the window closes with DialogResult true. Closing always ends in
 * GMod.WindowClosingCommon with the same config manager that was used on load.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.Modules;
using J3Main.BaseClasses;
using J3Main.Properties;
using DevExpress.Xpf.Core;
using MjWpfForms;
using MjWpfForms.PhpBridge;
using System.Diagnostics;

namespace J3Main
{
    /// <summary>
    /// SMS 전송 옵션
    /// </summary>
    public partial class SmsSendOptionWindow_talbenix : Window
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

        OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;

        /// <summary>
        /// SMS 전송 옵션
        /// </summary>
        public SmsSendOptionWindow_talbenix(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            this.m_cfgForm = _cfgForm;
        }

        #region Window events

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes at once and the fields are never
            // filled from the database.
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

        /// <summary>
        /// F2 with no modifier runs the same path as clicking Save, and marking the key handled
        /// keeps it from reaching the focused control.
        /// </summary>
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

        private void btnChangePW_Click(object sender, RoutedEventArgs e)
        {
            // Opens the password-change page with the typed ID URL-escaped, so characters such as
            // '&' or spaces cannot break the query string; a null ID is sent as empty.
            Process.Start("http://sms.example/sms/sms_pw.php?id=" + Uri.EscapeDataString(txtId.Text ?? string.Empty));
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Save continues only after IsValid has normalised the phone field, so the value
            // written below has no hyphens.
            if (!this.SaveSettings())
            {
                this.Focus();
                return;
            }

            long _point;
            // The credentials are checked against the SMS service before anything is stored; the
            // service returns the account's point balance, with -1 meaning the ID or password was
            // rejected.
            PhpBridgeDialog.GetSmsPoint(this.Owner, txtId.Text, txtPassword.Password, out _point);

            if (_point == -1)
            {
                MessageBox.Show("아이디나 비밀번호가 일치하지 않습니다.");
                return;
            }

            string sSql;

            sSql = "SELECT optname FROM options WHERE optname = '주문개발_SMS전송ID' OR optname = '주문개발_SMS전송PW' OR optname = '주문개발_SMS전송HPNO'";

            // The lookup's result is compared with an empty string: an empty result is taken to
            // mean none of the three rows exist, so all three are inserted; any other result takes
            // the UPDATE branch.
            if (GVar.Db.ExecuteScalar(sSql) == string.Empty)
            {
                string sSql2;
                sSql2 = "INSERT INTO options (optname, optvalue) VALUES ('주문개발_SMS전송ID', '" + SqlText(txtId.Text) + "'), ";
                // The password is stored only in encrypted form, then escaped like the other
                // values because the ciphertext is placed inside a quoted SQL literal.
                sSql2 += " ('주문개발_SMS전송PW', '" + SqlText(Crypto.EncryptAES128(txtPassword.Password, GVar.CRYPT_KEY)) + "'),";
                sSql2 += " ('주문개발_SMS전송HPNO', '" + SqlText(txtHpno.Text) + "')";
                try
                {
                    GVar.Db.ExecuteNonQuery(sSql2);
                }
                catch (Exception ex)
                {
                    // On a database error the shared exception handler runs and the method
                    // returns, so neither the success message nor the flag below is reached.
                    GMod.ExceptionCommon(ex);
                    return;
                }
            }
            else
            {
                string sSql2;
                // Each CASE sets optvalue only on the row whose optname matches and writes the
                // row's own value back on every other row.
                sSql2 = "UPDATE options SET optvalue = CASE optname WHEN '주문개발_SMS전송ID' THEN '" + SqlText(txtId.Text) + "' ELSE optvalue END,";
                sSql2 += " optvalue = CASE optname WHEN '주문개발_SMS전송PW' THEN '" + SqlText(Crypto.EncryptAES128(txtPassword.Password, GVar.CRYPT_KEY)) + "' ELSE optvalue END,";
                sSql2 += " optvalue = CASE optname WHEN '주문개발_SMS전송HPNO' THEN '" + SqlText(txtHpno.Text) + "' ELSE optvalue END";

                try
                {
                    GVar.Db.ExecuteNonQuery(sSql2);
                }
                catch (Exception ex)
                {
                    GMod.ExceptionCommon(ex);
                    return;
                }
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            // Static flag read by SmsSendWindow_talbenix; it is set only after the credentials were
            // accepted and the write succeeded.
            SmsSendWindow_talbenix.bSaveSetting = true;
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
            string sSmsId = "SELECT optvalue FROM options where optname = '주문개발_SMS전송ID'";
            string sSmsPw = "SELECT optvalue FROM options where optname = '주문개발_SMS전송PW'";
            string sSmsHpno = "SELECT optvalue FROM options where optname = '주문개발_SMS전송HPNO'";

            string sSmsId2 = GVar.Db.ExecuteScalar(sSmsId);
            string sSmsPw2 = GVar.Db.ExecuteScalar(sSmsPw);
            string sSmsHpno2 = GVar.Db.ExecuteScalar(sSmsHpno);

            // An empty result leaves the control at its designer default instead of overwriting it
            // with a blank value.
            if (sSmsId2 != string.Empty)
            {
                txtId.Text = sSmsId2;
            }

            if (sSmsPw2 != string.Empty)
            {
                // The stored value is the EncryptAES128 output written by Save, so it is reversed
                // with the same key.
                txtPassword.Password = Crypto.DecryptAES128(sSmsPw2, GVar.CRYPT_KEY);
            }

            if (sSmsHpno2 != string.Empty)
            {
                txtHpno.Text = sSmsHpno2;
            }
        }

        private bool IsChanged()
        {            
            return false;
        }

        private bool IsValid()
        {
            // Hyphens are removed in place, so "12-34-56" becomes "123456" both in the box and in
            // what gets saved.
            txtHpno.Text = txtHpno.Text.Replace("-", "");

            return true;
        }

        private bool SaveSettings()
        {
            if (!this.IsValid()) return false;

            return true;
        }

        /// <summary>
        /// Makes text fit inside a single-quoted SQL literal by doubling backslashes and single
        /// quotes, e.g. O'a\b becomes O''a\\b; null becomes an empty string.
        /// </summary>
        private static string SqlText(string sValue)
        {
            if (sValue == null) return string.Empty;

            return sValue.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion


    }
}
