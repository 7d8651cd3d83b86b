/*
 * Loads configuration values from the Options store into this preferences panel's controls, tracks
 * whether the user has edited them, and writes them back. LoadSettings fills each control and
 * copies the loaded value into the control's Tag (or into mBeforeIndex for the combo box), so it
 * must run before IsChanged or Save. Those two methods compare each control against that baseline.
 * IsValid tests the user FTP connection only when image sharing and the second server option are
 * both selected. SetImageFormMain and SetImageFormSub show or hide the image-sharing controls, and
 * the click handlers run a connection test, run an image sync, or show help messages.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjWpfControls;
using MjWpfForms;

using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Properties;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_20_DB : UserControl, J3Main.BaseClasses.IPreferences
    {
        /// <summary>
        /// Options store passed in by the caller; every read and write of the panel's values goes
        /// through it, while the addon flags are read from GVar.ConfigDB instead.
        /// </summary>
        private Options m_configDB = null;
        /// <summary>
        /// Combo box index recorded by LoadSettings; IsChanged compares cmbPtIndex.SelectedIndex
        /// against it because the combo box has no Tag baseline.
        /// </summary>
        private Int32 mBeforeIndex = 0;

        public PrefPanel_20_DB(Options _configDB)
        {
            InitializeComponent();
            m_configDB = _configDB;

            // The constructor only ever makes addon sections visible; when a flag is off it leaves
            // those sections as the markup declares them.
            stpImage.Visibility = System.Windows.Visibility.Visible;
			
			if(GVar.ConfigDB.AddonLebj6307) stc_leb.Visibility = Visibility.Visible;
            if (GVar.ConfigDB.AddonWeblink)
            {
                grdUserDefine9to16Pref.Visibility = Visibility.Visible;
                stpWeblink.Visibility = Visibility.Visible;
            }
            
        }

        #region IPreferences 멤버
        /// <summary>
        /// Returns false only when three things hold: image web sharing is checked, radioButton2 is
        /// checked, and IsImageFtpConnect fails with the typed values. Every other combination
        /// returns true without a connection attempt.
        /// </summary>
        public bool IsValid()
        {
            if (chkCustImageFtp.IsChecked == true && radioButton2.IsChecked == true)
            {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                WaitDialog wait = new WaitDialog(App.Current.MainWindow, Properties.Resources.Str06330);

                // Values come straight from the controls, so the connection test uses the unsaved
                // edits rather than the stored settings.
                bool eng = radioButton1.IsChecked.Value;
                string ftpAddr = this.txtJuso.Text.ToString();
                string userId = this.txtId.Text.ToString();
                string passwd = this.txtPassword.Password.ToString();
                string port = this.txtPort.Text.ToString();
                string dir = this.txtRemote.Text.ToString();
                bool mode = chkPassive.IsChecked.Value;

                // On failure, the cursor and wait dialog are restored before returning, just as
                // the success path does after the block.
                if (ModCustImage.IsImageFtpConnect(eng, ftpAddr, userId, passwd, port, dir, mode) == false)
                {
                    MessageBox.Show(Properties.Resources.Str06376, Properties.Resources.Str01055);

                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    wait.Close(); wait = null;
                    return false;
                }

                this.Cursor = System.Windows.Input.Cursors.Arrow;
                wait.Close(); wait = null;
            }
            return true;
        }


        /// <summary>
        /// Each check short-circuits, so the first control whose current value differs from the
        /// baseline set by LoadSettings returns true. Groups tied to an addon flag or a permission
        /// are checked only when that flag or permission is on, mirroring the branches in
        /// LoadSettings.
        /// </summary>
        public bool IsChanged()
        {
            // Controls are found by composed name; for example, i = 3 finds txtUserDefine3.
            for (Int32 i = 1; i <= 8; i++)
            {
                MjTextBox txtUserDefine = ((MjTextBox)this.FindName("txtUserDefine" + i.ToString()));
                if (txtUserDefine.Tag.ToString() != txtUserDefine.Text.ToString()) return true;
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                for (Int32 i = 9; i <= 16; i++)
                {
                    MjTextBox txtUserDefine = ((MjTextBox)this.FindName("txtUserDefine" + i.ToString()));
                    if (txtUserDefine.Tag.ToString() != txtUserDefine.Text.ToString()) return true;
                }

                for (Int32 i = 1; i <= 8; i++)
                {
                    MjTextBox txtUserDefine = ((MjTextBox)this.FindName("txtWlCharge" + i.ToString()));
                    if (txtUserDefine.Tag.ToString() != txtUserDefine.Text.ToString()) return true;
                }
            }

            // Point settings count only for users with this permission; without it, LoadSettings
            // collapses their panel and never assigns these Tags.
            if (GVar.Auth.GetValue("CustomersSaveWindow_Default_Save", AuthorityType.VIEW_OR_USE, false))
            {
                if (this.txtPtCash.Tag.Equals(this.txtPtCash.Text) == false)
                    return true;
                if (this.txtPtCard.Tag.Equals(this.txtPtCard.Text) == false)
                    return true;
                if (this.cmbPtIndex.SelectedIndex != mBeforeIndex)
                    return true;
            }
            #region 이미지 변경여부 검사
            // 거래처이미지웹공유
            if ((bool)chkCustImageFtp.Tag != chkCustImageFtp.IsChecked)
                return true;

            // The stored server option is reread instead of being kept in a Tag. A stored 0
            // corresponds to radioButton1 unchecked and any other number to checked, so a stored 1
            // with radioButton2 selected reports a change.
            bool eng;
            if (Int32.Parse(m_configDB.GetValue("MJ_FTP서버사용_거래처", "1")) == 0)
                eng = false;
            else
                eng = true;
            if (radioButton1.IsChecked.Value != eng)
                return true;
            if (this.txtJuso.Tag.ToString() != this.txtJuso.Text.ToString())
                return true;
            if (this.txtId.Tag.ToString() != this.txtId.Text.ToString())
                return true;
            // The password baseline is the decrypted plain text from LoadSettings, so this
            // compares plain text with plain text, not with the encrypted stored form.
            if (this.txtPassword.Tag.ToString() != this.txtPassword.Password.ToString())
                return true;
            if (this.txtRemote.Tag.ToString() != this.txtRemote.Text.ToString())
                return true;
            if (this.txtPort.Tag.ToString() != this.txtPort.Text.ToString())
                return true;
            if ((bool)chkPassive.Tag != chkPassive.IsChecked)
                return true;
            // Same pattern for the FTP encoding choice: radioButton_FTP1 checked corresponds to a
            // stored value other than 0.
            if ((radioButton_FTP1.IsChecked == true) != (Int32.Parse(m_configDB.GetValue("사용자FTP_인코딩_거래처", "1")) != 0))
                return true;
            if ((bool)chkCustViewLoacl.Tag != chkCustViewLoacl.IsChecked)
                return true;
            #endregion 이미지 변경여부 검사

            if (this.txtTadestopNotice.Tag.ToString() != this.txtTadestopNotice.Text) return true;
            if (GVar.ConfigDB.AddonLebj6307)
            {
                if (this.txtLebLowQty.Tag.ToString() != this.txtLebLowQty.Text) return true;
                if (this.txtLebLowDis.Tag.ToString() != this.txtLebLowDis.Text) return true;
                if (this.txtLebHighQty.Tag.ToString() != this.txtLebHighQty.Text) return true;
                if (this.txtLebHighDis.Tag.ToString() != this.txtLebHighDis.Text) return true;
                if (this.txtLebRecvQty.Tag.ToString() != this.txtLebRecvQty.Text) return true;
            }
            return false;
        }


        /// <summary>
        /// Writes the panel's values to m_configDB. The user-defined names are written every time,
        /// while most image and FTP values are written only when they differ from their baseline,
        /// so keys that were not edited keep their stored text untouched.
        /// </summary>
        public void Save()
        {
            for (Int32 i = 1; i <= 8; i++)
            {
                MjTextBox txtUserDefine = ((MjTextBox)this.FindName("txtUserDefine" + i.ToString()));
                m_configDB.SetValue("거래처추가항목명칭_" + i.ToString(), txtUserDefine.Text);
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                for (Int32 i = 9; i <= 16; i++)
                {
                    MjTextBox txtUserDefine = ((MjTextBox)this.FindName("txtUserDefine" + i.ToString()));
                    m_configDB.SetValue("거래처추가항목명칭_" + i.ToString(), txtUserDefine.Text);
                }

                for (Int32 i = 1; i <= 8; i++)
                {
                    MjTextBox txtUserDefine = ((MjTextBox)this.FindName("txtWlCharge" + i.ToString()));
                    m_configDB.SetValue("거래처담당자명칭_" + i.ToString(), txtUserDefine.Text);
                }
            }

            // Any exception in the point and discount writes is swallowed. A failure there skips
            // the remaining writes in this block, but the image settings below are still saved.
            try
            {
                // No selection (-1) is stored as "0", the same default LoadSettings reads back.
                if (this.cmbPtIndex.SelectedIndex == -1)
                    m_configDB.SetValue("거래처포인트기본적립방식", "0");
                else
                    m_configDB.SetValue("거래처포인트기본적립방식", this.cmbPtIndex.SelectedIndex.ToString());
                m_configDB.SetValue("거래처포인트기본적립률_현금", this.txtPtCash.Text);
                m_configDB.SetValue("거래처포인트기본적립률_카드", this.txtPtCard.Text);
				
				if(GVar.ConfigDB.AddonLebj6307)
				{
					m_configDB.SetValue("자동할인_최소수량", this.txtLebLowQty.Text);	
					m_configDB.SetValue("자동할인_최소수량할인", this.txtLebLowDis.Text);	
					m_configDB.SetValue("자동할인_최대수량", this.txtLebHighQty.Text);		
					m_configDB.SetValue("자동할인_최대수량할인", this.txtLebHighDis.Text);
					m_configDB.SetValue("자동할인_입금기간", this.txtLebRecvQty.Text);	
				}
            }
            catch (Exception) { }

            #region 거래처 추가이미지 저장
            // Calling ToString on a bool? yields "True" or "False", the exact strings LoadSettings
            // compares against.
            if ((bool)chkCustImageFtp.Tag != chkCustImageFtp.IsChecked)
                m_configDB.SetValue("거래처이미지웹공유", chkCustImageFtp.IsChecked.ToString());

            bool eng;
            if (radioButton1.IsChecked == true)
                eng = true;
            else
                eng = false;

            bool eng1;

            // Writes only when the selection differs from the stored value; for example, a stored
            // "1" with radioButton2 checked writes "0".
            if (Int32.Parse(m_configDB.GetValue("MJ_FTP서버사용_거래처", "1")) == 0)
                eng1 = false;
            else
                eng1 = true;

            if (eng != eng1)
                m_configDB.SetValue("MJ_FTP서버사용_거래처", eng ? "1" : "0");


            bool encoding;
            if (radioButton_FTP1.IsChecked == true)
                encoding = true;
            else
                encoding = false;

            bool encoding1;
            if (Int32.Parse(m_configDB.GetValue("사용자FTP_인코딩_거래처", "1")) == 0)
                encoding1 = false;
            else
                encoding1 = true;
               
            if (encoding != encoding1)
                m_configDB.SetValue("사용자FTP_인코딩_거래처", encoding ? "1" : "0");            

            if (this.txtJuso.Tag.ToString() != this.txtJuso.Text.ToString())
                m_configDB.SetValue("사용자FTP_주소_거래처", txtJuso.Text);
            if (this.txtId.Tag.ToString() != this.txtId.Text.ToString())
                m_configDB.SetValue("사용자FTP_ID_거래처", txtId.Text);
            // The password is stored AES-128 encrypted with GVar.CRYPT_KEY, matching the decrypt
            // call in LoadSettings.
            if (this.txtPassword.Tag.ToString() != this.txtPassword.Password.ToString())
                m_configDB.SetValue("사용자FTP_PWD_거래처", MjLib.Crypto.EncryptAES128(txtPassword.Password.ToString(), GVar.CRYPT_KEY));
            if (this.txtRemote.Tag.ToString() != this.txtRemote.Text.ToString())
                m_configDB.SetValue("사용자FTP_Remote_거래처", txtRemote.Text);
            if (this.txtPort.Tag.ToString() != this.txtPort.Text.ToString())
                m_configDB.SetValue("사용자FTP_포트_거래처", txtPort.Text);
            if ((bool)chkPassive.Tag != chkPassive.IsChecked)
                m_configDB.SetValue("사용자FTP_PassMode_거래처", chkPassive.IsChecked.ToString());

            if ((bool)chkCustViewLoacl.Tag != chkCustViewLoacl.IsChecked)
                m_configDB.SetValue("거래처추가이미지표기", chkCustViewLoacl.IsChecked.ToString());

            if (this.txtTadestopNotice.Tag.ToString() != this.txtTadestopNotice.Text)
                m_configDB.SetValue("거래처_거래중지문구", this.txtTadestopNotice.Text);

            #endregion
        }


        /// <summary>
        /// Fills each control from m_configDB, using a default when a key is absent, and copies the
        /// value into Tag as the baseline for IsChanged and Save. SetImageFormMain runs after the
        /// checkbox and radio buttons are set, because it reads their state.
        /// </summary>
        public void LoadSettings()
        {
            for (Int32 i = 1; i <= 8; i++)
            {
                MjTextBox txtUserDefine = ((MjTextBox)this.FindName("txtUserDefine" + i.ToString()));
                txtUserDefine.Text = m_configDB.GetValue("거래처추가항목명칭_" + i.ToString(), "");
                txtUserDefine.Tag  = txtUserDefine.Text;
            }

            if (GVar.ConfigDB.AddonWeblink)
            {
                for (Int32 i = 9; i <= 16; i++)
                {
                    MjTextBox txtUserDefine = ((MjTextBox)this.FindName("txtUserDefine" + i.ToString()));
                    txtUserDefine.Text = m_configDB.GetValue("거래처추가항목명칭_" + i.ToString(), "");
                    txtUserDefine.Tag = txtUserDefine.Text;
                }

                for (Int32 i = 1; i <= 8; i++)
                {
                    MjTextBox txtUserDefine = ((MjTextBox)this.FindName("txtWlCharge" + i.ToString()));
                    txtUserDefine.Text = m_configDB.GetValue("거래처담당자명칭_" + i.ToString(), "");
                    txtUserDefine.Tag = txtUserDefine.Text;
                }
            }

            if (GVar.Auth.GetValue("CustomersSaveWindow_Default_Save", AuthorityType.VIEW_OR_USE, false) == false)
            {
                this.SpCustomersDefaultPointSave.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The stored text is converted to an index; the default "0" selects the first item
                // and becomes the baseline for IsChanged.
                mBeforeIndex = System.Convert.ToInt32(m_configDB.GetValue("거래처포인트기본적립방식", "0"));
                this.cmbPtIndex.SelectedIndex = mBeforeIndex ;
                this.txtPtCash.Text = m_configDB.GetValue("거래처포인트기본적립률_현금", "0");
                this.txtPtCard.Text = m_configDB.GetValue("거래처포인트기본적립률_카드", "0");
                this.txtPtCash.Tag = this.txtPtCash.Text;
                this.txtPtCard.Tag = this.txtPtCard.Text;
            }
            #region 거래처 추가이미지
            stpImageMain.Visibility = Visibility.Visible;
            // 거래처이미지웹공유
            if(m_configDB.GetValue("거래처이미지웹공유", "False") == "True")
                chkCustImageFtp.IsChecked = true;
            else
                chkCustImageFtp.IsChecked = false;
            chkCustImageFtp.Tag = chkCustImageFtp.IsChecked;

            // Only a stored 1 selects radioButton1; any other number selects radioButton2. The
            // encoding option below follows the same rule.
            if (Int32.Parse(m_configDB.GetValue("MJ_FTP서버사용_거래처", "1")) == 1)
                radioButton1.IsChecked = true;
            else
                radioButton2.IsChecked = true;

            //사용자FTP
            if (Int32.Parse(m_configDB.GetValue("사용자FTP_인코딩_거래처", "1")) == 1)
                radioButton_FTP1.IsChecked = true;
            else
                radioButton_FTP2.IsChecked = true;

            this.txtJuso.Text = m_configDB.GetValue("사용자FTP_주소_거래처", "");
            this.txtJuso.Tag = this.txtJuso.Text;
            this.txtId.Text = m_configDB.GetValue("사용자FTP_ID_거래처", "");
            this.txtId.Tag = this.txtId.Text;
            // The stored password is decrypted here, and the plain text becomes the Tag baseline.
            this.txtPassword.Password = MjLib.Crypto.DecryptAES128(m_configDB.GetValue("사용자FTP_PWD_거래처", ""), GVar.CRYPT_KEY);
            this.txtPassword.Tag = this.txtPassword.Password;
            this.txtRemote.Text = m_configDB.GetValue("사용자FTP_Remote_거래처", "");
            this.txtRemote.Tag = this.txtRemote.Text;
            this.txtPort.Text = m_configDB.GetValue("사용자FTP_포트_거래처", "");
            this.txtPort.Tag = this.txtPort.Text;

            if (m_configDB.GetValue("사용자FTP_PassMode_거래처", "False") == "True")
                this.chkPassive.IsChecked = true;
            else
                this.chkPassive.IsChecked = false;
            this.chkPassive.Tag = this.chkPassive.IsChecked;

            if (m_configDB.GetValue("거래처추가이미지표기", "False") == "True")
                chkCustViewLoacl.IsChecked = true;
            else
                chkCustViewLoacl.IsChecked = false;
            chkCustViewLoacl.Tag = chkCustViewLoacl.IsChecked;

            // Applies the visibility rules for the values just loaded; with sharing on, this also
            // opens a wait dialog and reads the image storage usage.
            this.SetImageFormMain();
            #endregion 거래처 추가이미지

            this.txtTadestopNotice.Text = m_configDB.GetValue("거래처_거래중지문구", "");
            this.txtTadestopNotice.Tag = this.txtTadestopNotice.Text;
			
			if(GVar.ConfigDB.AddonLebj6307)
			{
				this.txtLebLowQty.Text = m_configDB.GetValue("자동할인_최소수량", "0");	
				this.txtLebLowDis.Text = m_configDB.GetValue("자동할인_최소수량할인", "0");	
				this.txtLebHighQty.Text = m_configDB.GetValue("자동할인_최대수량", "0");		
				this.txtLebHighDis.Text = m_configDB.GetValue("자동할인_최대수량할인", "0");	
                this.txtLebRecvQty.Text = m_configDB.GetValue("자동할인_입금기간", "0");	
			}
            // These Tags are assigned even when the addon is off, giving each box a baseline from
            // whatever text it already holds.
            this.txtLebLowQty.Tag = this.txtLebLowQty.Text;
            this.txtLebLowDis.Tag = this.txtLebLowDis.Text;
            this.txtLebHighQty.Tag = this.txtLebHighQty.Text;
            this.txtLebHighDis.Tag = this.txtLebHighDis.Text;
            this.txtLebRecvQty.Tag = this.txtLebRecvQty.Text;
        }
        #endregion
        private void cmbPtIndex_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (this.cmbPtIndex.SelectedIndex)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;
            }
        }

        #region 거래처 이미지 추가 함수
        private void btnCustImageFtp_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation first; answering No returns before any sync work or cursor
            // change.
            if (MjLib.MsgBox.ShowYesNo(Properties.Resources.Str06325 + "\n\n" + Properties.Resources.Str06333, Properties.Resources.Str03400) == MessageBoxResult.No)
                return;

            Int32 SyncCount = 0;


            this.Cursor = Cursors.Wait;

            // The sync uses the current, possibly unsaved, control values rather than the stored
            // settings; the returned count is reported only when it is positive.
            SyncCount = ModCustImage.ImageSync(radioButton1.IsChecked.Value, this.txtJuso.Text.ToString(), this.txtId.Text.ToString(), this.txtPassword.Password.ToString(), this.txtPort.Text.ToString(), this.txtRemote.Text.ToString(), chkPassive.IsChecked.Value);

            if (SyncCount > 0)
                MjLib.MsgBox.ShowInformation(string.Format(Properties.Resources.Str06326, SyncCount), GMod.GetApplicationProductName());

            this.Cursor = Cursors.Arrow;
        }


        private void chkCustImageFtp_Click(object sender, RoutedEventArgs e)
        {
            this.SetImageFormMain();
        }


        /// <summary>
        /// With sharing on, chooses the sub-form from the server option, shows the image panel, and
        /// refreshes the usage bar while a wait dialog is open; with sharing off, it only collapses
        /// the image panel.
        /// </summary>
        private void SetImageFormMain()
        {
            if (chkCustImageFtp.IsChecked == true)
            {
                this.SetImageFormSub();
                stpImage.Visibility = Visibility.Visible;

                WaitDialog wait = new WaitDialog(App.Current.MainWindow, Properties.Resources.Str06329);
                DisPlayImageDB();
                if (wait != null)
                {
                    wait.Close();
                    wait = null;
                }
            }
            else
            {
                stpImage.Visibility = Visibility.Collapsed;
            }
        }


        private void radioButton1_Click(object sender, RoutedEventArgs e)
        {
            SetImageFormSub();
        }


        private void radioButton2_Click(object sender, RoutedEventArgs e)
        {
            SetImageFormSub();
        }


        /// <summary>
        /// radioButton1 checked shows the usage area (ImageDB) and hides the FTP settings group;
        /// otherwise the reverse.
        /// </summary>
        private void SetImageFormSub()
        {
            if (radioButton1.IsChecked == true)
            {
                grp_FtpSet.Visibility = Visibility.Collapsed;
                ImageDB.Visibility = Visibility.Visible;
            }
            else
            {
                grp_FtpSet.Visibility = Visibility.Visible;
                ImageDB.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Sets the usage bar from the current image size against the license limit; both values
        /// are divided by 1024 for the MB label.
        /// </summary>
        private void DisPlayImageDB()
        {
            double MinSec = 0;
            double MaxSec = 0;

            MinSec = GMod.GetFileSizeTrans(ModCustImage.GetFileSize(true), 0);
            MaxSec = double.Parse(GVar.License.MaxImageSize.ToString());

            progDB.Maximum = MaxSec;
            // Usage above the limit is capped; for example, MinSec 3000 with MaxSec 2048 shows a
            // full bar and the text "2/2MB".
            if (MinSec > MaxSec)
            {
                progDB.Value = MaxSec;
                txtDbStatus.Text = string.Format("{0}/{0}MB", MaxSec / 1024);
            }
            else
            {
                progDB.Value = MinSec;
                txtDbStatus.Text = string.Format("{0:0.0}/{1}MB", MinSec / 1024, MaxSec / 1024);
            }

            // The bar turns red at 90% or more; for example, 1844/2048 ≈ 0.90 qualifies and
            // displays "1.8/2MB". The MaxSec > 0 guard avoids dividing by a zero limit.
            if (MaxSec > 0 && MinSec / MaxSec >= 0.9)
            {
                progDB.Foreground = System.Windows.Media.Brushes.Red;
            }
        }


        private void btnJuso_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(Properties.Resources.Str06327 + "\n\n" + Properties.Resources.Str06328, Properties.Resources.Str01055);
        }


        private void btnRemote_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(Properties.Resources.Str06332 + "\n\n" + Properties.Resources.Str06334, Properties.Resources.Str01055);
        }


        /// <summary>
        /// Runs the same connection test as IsValid but passes an extra true argument and shows a
        /// message only on success; the cursor and wait dialog are restored either way.
        /// </summary>
        private void btnImageFtpConnect_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            WaitDialog wait = new WaitDialog(App.Current.MainWindow, Properties.Resources.Str06330);

            bool eng = radioButton1.IsChecked.Value;
            string ftpAddr = this.txtJuso.Text.ToString();
            string userId = this.txtId.Text.ToString();
            string passwd = this.txtPassword.Password.ToString();
            string port = this.txtPort.Text.ToString();
            string dir = this.txtRemote.Text.ToString();
            bool mode = chkPassive.IsChecked.Value;

            if (ModCustImage.IsImageFtpConnect(eng, ftpAddr, userId, passwd, port, dir, mode, true))
                System.Windows.MessageBox.Show(Properties.Resources.Str06331, Properties.Resources.Str01055);

            wait.Close();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        #endregion 거래처 이미지 추가 함수
    }
}
