/*
 * Backs a preferences panel for product and barcode options and for sharing product images over
 * FTP, reading every value from an Options store and writing it back. LoadSettings fills each
 * control from the store and copies the loaded value into the control's Tag, which then serves as
 * the baseline that IsChanged and Save compare against. LoadSettings must therefore run before
 * either of them, because unboxing a null Tag to bool throws. IsValid tests a live FTP connection
 * only when image sharing and the second server choice are both selected. The click handlers
 * switch which image group is visible, run connection tests and syncs, and show help text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Options = CallaVel.DbObject.Options;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// PrefPanel_09_DB.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_09_DB : UserControl, IPreferences
    {
        /// <summary>
        /// Options store handed in by the caller: LoadSettings reads from it, and Save writes to it
        /// and refreshes some cached Opt properties after a successful SetValue.
        /// </summary>
        private Options m_configDB;

        public PrefPanel_09_DB(Options _configDB)
        {
            InitializeComponent();

            m_configDB = _configDB;

            // Starts visible; SetImageFormMain, run at the end of LoadSettings, collapses it again
            // when image sharing is off.
            stpImage.Visibility = Visibility.Visible;
            
            // These two boxes are shown only with the matching add-on, but LoadSettings still
            // loads and tags them and IsChanged and Save still compare them, so a hidden box
            // simply keeps its loaded value.
            if (GVar.ConfigDB.AddonBoxManage2)
            {
                chkBoxAutoCalYn.Visibility = Visibility.Visible;
            }
            if (GVar.ConfigDB.AddonProductSet)
            {
                chkSetAutoCalYn.Visibility = Visibility.Visible;
            }
        }

        public bool IsValid()
        {
            // Only the second server choice with image sharing on needs a live check; with
            // radioButton1 selected or sharing off the method goes straight to true.
            if (chkProdImageFtp.IsChecked == true && radioButton2.IsChecked == true)
            {
                this.Cursor = Cursors.Wait;
                // The wait cursor and wait dialog cover the blocking connection attempt, and both
                // are undone on the failure path and the success path below.
                var waitWnd = new WaitDialog(System.Windows.Application.Current.MainWindow, Properties.Resources.Str06330);

                // Tests the values currently typed in the panel, not the stored ones; on failure a
                // message is shown and false is returned so the settings do not pass validation.
                if (ModProdImage.IsImageFtpConnect(radioButton1.IsChecked.Value, txtJuso.Text.ToString(), txtId.Text.ToString(), txtPassword.Password.ToString(), txtPort.Text.ToString(), txtRemote.Text.ToString(), chkPassive.IsChecked.Value, false) == false)
                {
                    MessageBox.Show(Properties.Resources.Str06376, Properties.Resources.Str01055);
                    this.Cursor = Cursors.Arrow;
                    waitWnd.Close();
                    waitWnd = null;
                    return false;
                }

                this.Cursor = Cursors.Arrow;
                waitWnd.Close();
                waitWnd = null;
            }

            return true;
        }

        /// <returns>true - 수정 false - 미수정</returns>
        public bool IsChanged()
        {
            // Each check box comparison unboxes the Tag set in LoadSettings; a null IsChecked
            // differs from either bool, so an indeterminate box counts as changed.
            if ((bool) chkProdFilterByOffice.Tag != chkProdFilterByOffice.IsChecked)
            {
                return true;
            }
            if ((bool) chkProdCategoryFilterByOffice.Tag != chkProdCategoryFilterByOffice.IsChecked)
            {
                return true;
            }

            if ((bool)chkProdFilterByCust.Tag != chkProdFilterByCust.IsChecked)
            {
                return true;
            }
            if ((bool)chkProdCategoryFilterByCust.Tag != chkProdCategoryFilterByCust.IsChecked)
            {
                return true;
            }
            if ((bool)chkBoxAutoCalYn.Tag != chkBoxAutoCalYn.IsChecked)
            {
                return true;
            }
            if ((bool)chkSetAutoCalYn.Tag != chkSetAutoCalYn.IsChecked)
            {
                return true;
            }
            if ((bool)chkIgnoreBarcode.Tag != chkIgnoreBarcode.IsChecked)
            {
                return true;
            }
            if ((bool)chkProdScode.Tag != chkProdScode.IsChecked)
            {
                return true;
            }

            // The barcode length has no Tag baseline and is compared with the cached
            // OptBarcodeAutoLen instead; this assumes an item is selected, since reading Tag from
            // a null SelectedItem throws.
            if (GMod.ConvertToInt(((System.Windows.Controls.ComboBoxItem)cmbBarcodeLen.SelectedItem).Tag.ToString()) != m_configDB.OptBarcodeAutoLen)
            {
                return true;
            }

            // The ten user-defined name boxes are found by the names txtUserDefine1 to
            // txtUserDefine10 and compared as text with the string stored in their Tag.
            for (var i = 1; i <= 10; i++)
            {
                var ctl = (MjTextBox)FindName("txtUserDefine" + i);

                if (ctl.Tag.ToString() != ctl.Text.ToString())
                {
                    return true;
                }
            }
            if ((bool)chkProductOnlyOfficeHidden.Tag != chkProductOnlyOfficeHidden.IsChecked)
            {
                return true;
            }
            if ((bool)chkIgnoreBarcode.Tag != chkIgnoreBarcode.IsChecked)
            {
                return true;
            }

            // This box is only loaded and tagged for admins, so the IsAdmin guard keeps non-admin
            // sessions from unboxing its null Tag.
            if (GVar.LoginUser.IsAdmin)
            {
                if ((bool) chkProdCode1ChangeYn.Tag != chkProdCode1ChangeYn.IsChecked)
                {
                    return true;
                }
            }

            if ((bool)chkLoadPalceByStore.Tag != chkLoadPalceByStore.IsChecked)
            {
                return true;
            }

            if ((bool)chkProdScode.Tag != chkProdScode.IsChecked)
            {
                return true;
            }

            if (txtLimitQty.Tag.ToString() != txtLimitQty.Text.ToString())
            {
                return true;
            }

            if ((Boolean)chkProdImageFtp.Tag != chkProdImageFtp.IsChecked)
            {
                return true;
            }

            // The server choice has no Tag either and is recomputed from the stored value: 0 gives
            // false and any other integer gives true (1 or 2 both give true), and int.Parse throws
            // on non-numeric text.
            Boolean tmpFtpYn;

            if (int.Parse(m_configDB.GetValue("MJ_FTP서버사용", "1")) == 0)
            {
                tmpFtpYn = false;
            }
            else
            {
                tmpFtpYn = true;
            }

            if (radioButton1.IsChecked.Value != tmpFtpYn)
            {
                return true;
            }


            // Text fields compare current text with the string Tag; the password box compares its
            // plain Password with the decrypted text that LoadSettings stored as Tag.
            if (txtJuso.Tag.ToString() != txtJuso.Text.ToString())
            {
                return true;
            }
            if (txtId.Tag.ToString() != txtId.Text.ToString())
            {
                return true;
            }
            if (txtPassword.Tag.ToString() != txtPassword.Password.ToString())
            {
                return true;
            }
            if (txtRemote.Tag.ToString() != txtRemote.Text.ToString())
            {
                return true;
            }
            if (txtPort.Tag.ToString() != txtPort.Text.ToString())
            {
                return true;
            }
            if ((bool)chkPassive.Tag != chkPassive.IsChecked)
            {
                return true;
            }

            if ((bool)chkProdViewLoacl.Tag != chkProdViewLoacl.IsChecked)
            {
                return true;
            }

            // Reached only when every compared control still matches its baseline.
            return false;
        }

        public void Save()
        {
            // Most settings are written only when the control differs from its Tag, as
            // IsChecked.ToString(), that is "True" or "False", which is the form LoadSettings
            // tests with == "True".
            if ((bool) chkProdFilterByOffice.Tag != chkProdFilterByOffice.IsChecked)
            {
                m_configDB.SetValue("사업장별지정상품만검색", chkProdFilterByOffice.IsChecked.ToString());
            }

            if ((bool)chkProdCategoryFilterByOffice.Tag != chkProdCategoryFilterByOffice.IsChecked)
            {
                m_configDB.SetValue("사업장별지정상품소분류만검색", chkProdCategoryFilterByOffice.IsChecked.ToString());
            }
         
            if ((bool) chkProdFilterByCust.Tag != chkProdFilterByCust.IsChecked)
            {
                m_configDB.SetValue("거래처별지정상품만검색", chkProdFilterByCust.IsChecked.ToString());
            }

            if ((bool)chkProdCategoryFilterByCust.Tag != chkProdCategoryFilterByCust.IsChecked)
            {
                m_configDB.SetValue("거래처별지정상품소분류만검색", chkProdCategoryFilterByCust.IsChecked.ToString());
            }

            if ((bool)chkBoxAutoCalYn.Tag != chkBoxAutoCalYn.IsChecked)
            {
                m_configDB.SetValue("신박스단가자동계산여부", chkBoxAutoCalYn.IsChecked.ToString());
            }

            if ((bool)chkSetAutoCalYn.Tag != chkSetAutoCalYn.IsChecked)
            {
                m_configDB.SetValue("세트상품단가자동계산여부", chkSetAutoCalYn.IsChecked.ToString());
            }

            if ((bool)chkIgnoreBarcode.Tag != chkIgnoreBarcode.IsChecked)
            {
                m_configDB.SetValue("바코드우선순위검색무시", chkIgnoreBarcode.IsChecked.ToString());
            }

            // This option is compared with the cached OptSetProdScode and stored as "1" or "0";
            // the cache is updated only when SetValue reports success, so a failed write leaves
            // the old cached value.
            var bGubun = chkProdScode.IsChecked.Value;
            if (bGubun != m_configDB.OptSetProdScode)
            {
                if (m_configDB.SetValue("상품별주창고지정", bGubun ? "1" : "0"))
                {
                    m_configDB.OptSetProdScode = bGubun;
                }
            }


            // Stores the selected item's Tag text and then caches its integer form; for a Tag of
            // "8", the key receives "8" and OptBarcodeAutoLen becomes 8.
            if (GMod.ConvertToInt(((System.Windows.Controls.ComboBoxItem)cmbBarcodeLen.SelectedItem).Tag.ToString()) != m_configDB.OptBarcodeAutoLen)
            {
                m_configDB.SetValue("바코드자동생성길이", ((System.Windows.Controls.ComboBoxItem)cmbBarcodeLen.SelectedItem).Tag.ToString());
                m_configDB.OptBarcodeAutoLen = GMod.ConvertToInt(((System.Windows.Controls.ComboBoxItem)cmbBarcodeLen.SelectedItem).Tag.ToString());
            }

            // Written on every save whether or not it changed, as are the ten user-defined names
            // below.
            m_configDB.SetValue("수량입력제한", txtLimitQty.Text.ToString());

            for (var i = 1; i <= 10; i++)
            {
                var ctl = (MjTextBox)FindName("txtUserDefine" + i);
                // Keys run from 상품추가항목명칭_1 to 상품추가항목명칭_10, the same keys LoadSettings reads into
                // the boxes.
                m_configDB.SetValue("상품추가항목명칭_" + i, ctl.Text);
            }

            if ((bool)chkProductOnlyOfficeHidden.Tag != chkProductOnlyOfficeHidden.IsChecked)
            {
                m_configDB.SetValue("로그인한사업장만지정", chkProductOnlyOfficeHidden.IsChecked.ToString());
            }

            // Same admin guard as in IsChanged, because non-admins have no Tag on this box.
            if (GVar.LoginUser.IsAdmin)
            {
                if ((bool) chkProdCode1ChangeYn.Tag != chkProdCode1ChangeYn.IsChecked)
                {
                    m_configDB.SetValue("상품코드수정허용", chkProdCode1ChangeYn.IsChecked.ToString());
                }
            }

            // Always written as "1" or "0", and cached in OptLoadplaceByStore only when the write
            // succeeds.
            if (m_configDB.SetValue("적재위치창고별표기", chkLoadPalceByStore.IsChecked.Value ? "1" : "0"))
            {
                m_configDB.OptLoadplaceByStore = chkLoadPalceByStore.IsChecked.Value;
            }

            if ((bool)chkProdScode.Tag != chkProdScode.IsChecked)
            {
                m_configDB.SetValue("상품별주창고지정", chkProdScode.IsChecked.ToString());
            }

            if ((Boolean)chkProdImageFtp.Tag != chkProdImageFtp.IsChecked)
            {
                m_configDB.SetValue("상품이미지웹공유", chkProdImageFtp.IsChecked.ToString());
            }

            // radioButton1 maps to "1" and radioButton2 to "0"; the key is written only when the
            // choice differs from the stored value, which is read the same way as in IsChanged.
            Boolean newFtpYn = radioButton1.IsChecked.Value;
            Boolean tmpFtpYn;

            if (int.Parse(m_configDB.GetValue("MJ_FTP서버사용", "1")) == 0)
            {
                tmpFtpYn = false;
            }
            else
            {
                tmpFtpYn = true;
            }

            if (newFtpYn != tmpFtpYn)
            {
                m_configDB.SetValue("MJ_FTP서버사용", newFtpYn ? "1" : "0");
            }

            // The encoding choice follows the same pattern: radioButton_FTP1 stores "1" and
            // radioButton_FTP2 stores "0".
            Boolean newUserFtpEncoding = radioButton_FTP1.IsChecked.Value;
            Boolean tmpUserFtpEncoding;

            if (int.Parse(m_configDB.GetValue("사용자FTP_인코딩", "1")) == 0)
            {
                tmpUserFtpEncoding = false;
            }
            else
            {
                tmpUserFtpEncoding = true;
            }

            if (newUserFtpEncoding != tmpUserFtpEncoding)
            {
                m_configDB.SetValue("사용자FTP_인코딩", newUserFtpEncoding ? "1" : "0");
            }

            if (txtJuso.Tag.ToString() != txtJuso.Text.ToString())
            {
                m_configDB.SetValue("사용자FTP_주소", txtJuso.Text);
            }
            if (txtId.Tag.ToString() != txtId.Text.ToString())
            {
                m_configDB.SetValue("사용자FTP_ID", txtId.Text);
            }
            if (txtPassword.Tag.ToString() != txtPassword.Password.ToString())
            {
                // The password goes through Crypto.EncryptAES128 with GVar.CRYPT_KEY before
                // storing, the counterpart of the DecryptAES128 call in LoadSettings.
                m_configDB.SetValue("사용자FTP_PWD", Crypto.EncryptAES128(txtPassword.Password.ToString(), GVar.CRYPT_KEY));
            }
            if (txtRemote.Tag.ToString() != txtRemote.Text.ToString())
            {
                m_configDB.SetValue("사용자FTP_Remote", txtRemote.Text);
            }
            if (txtPort.Tag.ToString() != txtPort.Text.ToString())
            {
                m_configDB.SetValue("사용자FTP_포트", txtPort.Text);
            }
            if ((bool)chkPassive.Tag != chkPassive.IsChecked)
            {
                m_configDB.SetValue("사용자FTP_PassMode", chkPassive.IsChecked.ToString());
            }
            if ((bool)chkProdViewLoacl.Tag != chkProdViewLoacl.IsChecked)
            {
                m_configDB.SetValue("상품추가이미지표기", chkProdViewLoacl.IsChecked.ToString());
            }
        }
       

        /// <summary>
        /// 환경 파일에 있는 설정값을 불러 옵니다.
        /// </summary>
        public void LoadSettings()
        {
            // Each boolean setting defaults to "False" and is checked only when the stored text is
            // exactly "True"; the loaded value is then copied to Tag as the baseline for IsChanged
            // and Save.
            chkProdFilterByOffice.IsChecked = m_configDB.GetValue("사업장별지정상품만검색", "False") == "True";
            chkProdFilterByOffice.Tag = chkProdFilterByOffice.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkProdFilterByOffice, false);

            chkProdCategoryFilterByOffice.IsChecked = m_configDB.GetValue("사업장별지정상품소분류만검색", "False") == "True";
            chkProdCategoryFilterByOffice.Tag = chkProdCategoryFilterByOffice.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkProdCategoryFilterByOffice, false);

            chkProdFilterByCust.IsChecked = m_configDB.GetValue("거래처별지정상품만검색", "False") == "True";
            chkProdFilterByCust.Tag = chkProdFilterByCust.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkProdFilterByCust, false);

            chkProdCategoryFilterByCust.IsChecked = m_configDB.GetValue("거래처별지정상품소분류만검색", "False") == "True";
            chkProdCategoryFilterByCust.Tag = chkProdCategoryFilterByCust.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkProdCategoryFilterByCust, false);

            chkBoxAutoCalYn.IsChecked = m_configDB.GetValue("신박스단가자동계산여부", "False") == "True";
            chkBoxAutoCalYn.Tag = chkBoxAutoCalYn.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkBoxAutoCalYn, false);

            chkSetAutoCalYn.IsChecked = m_configDB.GetValue("세트상품단가자동계산여부", "False") == "True";
            chkSetAutoCalYn.Tag = chkSetAutoCalYn.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkSetAutoCalYn, false);

            chkIgnoreBarcode.IsChecked = m_configDB.GetValue("바코드우선순위검색무시", "False") == "True";
            chkIgnoreBarcode.Tag = chkIgnoreBarcode.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkIgnoreBarcode, false);

            // Comes from the cached OptSetProdScode rather than from a key lookup, matching how
            // Save compares it.
            chkProdScode.IsChecked = m_configDB.OptSetProdScode;
            chkProdScode.Tag = chkProdScode.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkProdScode, false);

            chkProdScode.Content = chkProdScode.Content + "(매입매출 전표에 한함)";

            // With this add-on, the fifth barcode choice is shown and the combo box width is set
            // to 355.
            if (GVar.ConfigDB.AddonAllalor)
            {
                cmbBarcodeItem5.Visibility = Visibility.Visible;
                cmbBarcodeLen.Width = 355;
            }

            // Selects the item whose Tag text equals the cached length, and the last match wins;
            // when none matches, the selection is left as it was, while IsChanged and Save need
            // some item selected.
            foreach (ComboBoxItem cmbTemp in cmbBarcodeLen.Items)
            {
                if (cmbTemp.Tag.ToString().Equals(m_configDB.OptBarcodeAutoLen.ToString()))
                {
                    cmbBarcodeLen.SelectedItem = cmbTemp;
                }
            }

            for (var i = 1; i <= 10; i++)
            {
                var ctl = (MjTextBox)FindName("txtUserDefine" + i);
                ctl.Text = m_configDB.GetValue("상품추가항목명칭_" + i, "");
                ctl.Tag = ctl.Text;
            }


            chkProductOnlyOfficeHidden.IsChecked = m_configDB.GetValue("로그인한사업장만지정", "False") == "True";
            chkProductOnlyOfficeHidden.Tag = chkProductOnlyOfficeHidden.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkProductOnlyOfficeHidden, false);

            // Non-admins never see this box and it never gets a Tag, which is why IsChanged and
            // Save check IsAdmin before touching it.
            if (GVar.LoginUser.IsAdmin)
            {
                chkProdCode1ChangeYn.Visibility = Visibility.Visible;
                chkProdCode1ChangeYn.IsChecked = m_configDB.GetValue("상품코드수정허용", "False") == "True";
                chkProdCode1ChangeYn.Tag = chkProdCode1ChangeYn.IsChecked;
                PrefPanelHelper.DisplayDefaultIndicator(chkProdCode1ChangeYn, false);
            }

            chkLoadPalceByStore.IsChecked = GVar.ConfigDB.OptLoadplaceByStore;
            chkLoadPalceByStore.Tag = chkLoadPalceByStore.IsChecked;
            
            // The quantity limit defaults to "0" and is kept as text, with no parsing or range
            // check here.
            txtLimitQty.Text = m_configDB.GetValue("수량입력제한", "0");
            txtLimitQty.Tag = txtLimitQty.Text;

            stpImageMain.Visibility = Visibility.Visible;
            chkProdImageFtp.IsChecked = m_configDB.GetValue("상품이미지웹공유", "False") == "True";
            chkProdImageFtp.Tag = chkProdImageFtp.IsChecked;

            // A stored 1 selects radioButton1 and any other integer selects radioButton2;
            // non-numeric text makes int.Parse throw.
            if (int.Parse(m_configDB.GetValue("MJ_FTP서버사용", "1")) == 1)
            {
                radioButton1.IsChecked = true;
            } else
            {
                radioButton2.IsChecked = true;
            }

            if (int.Parse(m_configDB.GetValue("사용자FTP_인코딩", "1")) == 1)
            {
                radioButton_FTP1.IsChecked = true;
            }
            else
            {
                radioButton_FTP2.IsChecked = true;
            }

            txtJuso.Text = m_configDB.GetValue("사용자FTP_주소", "");
            txtJuso.Tag = txtJuso.Text;
            txtId.Text = m_configDB.GetValue("사용자FTP_ID", "");
            txtId.Tag = txtId.Text;
            // The stored password is decrypted for display, and the plain text is kept as the Tag
            // baseline.
            txtPassword.Password = Crypto.DecryptAES128(m_configDB.GetValue("사용자FTP_PWD", ""), GVar.CRYPT_KEY);
            txtPassword.Tag = txtPassword.Password;
            txtRemote.Text = m_configDB.GetValue("사용자FTP_Remote", "");
            txtRemote.Tag = txtRemote.Text;
            txtPort.Text = m_configDB.GetValue("사용자FTP_포트", "");
            txtPort.Tag = txtPort.Text;
            chkPassive.IsChecked = m_configDB.GetValue("사용자FTP_PassMode", "False") == "True";
            chkPassive.Tag = chkPassive.IsChecked;

            chkProdViewLoacl.IsChecked = m_configDB.GetValue("상품추가이미지표기", "False") == "True";
            chkProdViewLoacl.Tag = chkProdViewLoacl.IsChecked;            

            // Runs last, so the image group's visibility and usage display reflect the values just
            // loaded.
            SetImageFormMain();
     

        }

        /// <summary>
        /// Re-evaluates the image group each time image sharing is toggled.
        /// </summary>
        private void chkProdImageFtp_Click(object sender, RoutedEventArgs e)
        {
            SetImageFormMain();
        }

        private void btnProdImageFtp_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation first; answering No leaves the cursor and all data untouched.
            if (MsgBox.ShowYesNo(Properties.Resources.Str06325 + "\n\n" + Properties.Resources.Str06333, Properties.Resources.Str03400, false) == MessageBoxResult.No)
            {
                return;
            }

            var iCnt = 0;
            Cursor = Cursors.Wait;
            // Syncs using the values currently in the panel, so unsaved edits to the FTP fields
            // take effect here.
            iCnt = ModProdImage.ImageSync(radioButton1.IsChecked.Value, txtJuso.Text.ToString(), txtId.Text.ToString(), txtPassword.Password.ToString(), txtPort.Text.ToString(), txtRemote.Text.ToString(), chkPassive.IsChecked.Value);
            // A count of zero or less shows no message.
            if (iCnt > 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str06326, iCnt), GMod.GetApplicationProductName());
            }

            Cursor = Cursors.Arrow;
        }

        private void btnImageFtpConnect_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            var waitWnd = new WaitDialog(System.Windows.Application.Current.MainWindow, Properties.Resources.Str06330);

            // Uses the unsaved field values; only a successful connection produces a message in
            // this handler.
            if (ModProdImage.IsImageFtpConnect(radioButton1.IsChecked.Value, txtJuso.Text.ToString(), txtId.Text.ToString(), txtPassword.Password.ToString(), txtPort.Text.ToString(), txtRemote.Text.ToString(), chkPassive.IsChecked.Value, true))
            {
                MessageBox.Show(Properties.Resources.Str06331, Properties.Resources.Str01055);
            }

            waitWnd.Close();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Fills the usage bar: its maximum is the licensed limit and its value is the measured
        /// size, clamped to that limit so the bar cannot exceed its maximum.
        /// </summary>
        private void DisPlayImageDB()
        {
            double fSize = 0;
            double maxSize = 0;
            fSize = GMod.GetFileSizeTrans(ModProdImage.GetFileSize(true), 0); //MB
            maxSize = double.Parse(GVar.License.MaxImageSize.ToString()); //MB
            progDB.Maximum = maxSize;

            if (fSize > maxSize)
            {
                progDB.Value = maxSize;
                txtDbStatus.Text = string.Format("{0}/{0}MB", maxSize / 1024);
            }
            else
            {
                progDB.Value = fSize;
                txtDbStatus.Text = string.Format("{0:0.0}/{1}MB", fSize / 1024, maxSize / 1024);
            }

            // The maxSize check prevents a division by zero; at 90% or more the bar turns red, so
            // 900 of 1000 gives 0.9 and turns it red, while 899 leaves the colour unchanged.
            if (maxSize > 0)
            {
                if ((fSize / maxSize) >= 0.9)
                {
                    progDB.Foreground = System.Windows.Media.Brushes.Red;
                }
            }
        }

        /// <summary>
        /// With sharing on, this shows the image group, sets its sub-panels from the server choice
        /// and measures usage under a wait dialog; with sharing off, it only collapses the group.
        /// </summary>
        private void SetImageFormMain()
        {
            if (chkProdImageFtp.IsChecked == true)
            {
                
                SetImageFormSub();
                stpImage.Visibility = Visibility.Visible;
                var waitWnd = new WaitDialog(System.Windows.Application.Current.MainWindow, Properties.Resources.Str06329);
                DisPlayImageDB();

                if (waitWnd != null)
                {
                    waitWnd.Close();
                    waitWnd = null;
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
        /// radioButton1 hides the FTP settings and shows the usage display; radioButton2 does the
        /// reverse.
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
        /// Help text only; no settings are read or changed.
        /// </summary>
        private void btnJuso_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str06327 + "\n\n" + Properties.Resources.Str06328, Properties.Resources.Str01055);
        }

        private void btnRemote_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str06332 + "\n\n" + Properties.Resources.Str06334, Properties.Resources.Str01055);
        }

        private void btnIgnoreBarcode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("표에서 직접 상품을 검색할 때 바코드로 우선 검색하는 것을 무시합니다.\n\n적용화면\n견적서, 수/발주 등록, 매입/매출등록, 재고이동, AS등록관리, POS", Properties.Resources.Str01055);
        }

        private void btnLoadPalceByStore_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("적용화면\n수/발주 등록, 매입/매출등록", Properties.Resources.Str01055);
        }

        /// <summary>
        /// Passes the sender and a fixed string to GMod.MsgDevelopmentNumber on every mouse move
        /// over the box.
        /// </summary>
        private void chkLoadPalceByStore_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#18874");
        }

        private void btnProdScode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("사업장별 상품 입/출고창고 설정을 할 경우\n매입/출 등록 시 상품의 등록된 입/출고 창고로\n 전표가 등록됩니다.", Properties.Resources.Str01055);
        }

        private void chkProdScode_Click(object sender, RoutedEventArgs e)
        {
            // Click fires after the toggle, so bValue is the opposite of the new state: checking
            // this box disables the two store boxes, unchecking re-enables them, and an
            // indeterminate state counts as unchecked.
            bool bValue = !(chkProdScode.IsChecked == true);

            // The two boxes belong to the hosting window rather than this panel, so they are found
            // by name in its logical tree; with no window, or a box that is missing, nothing is
            // changed.
            var window = Window.GetWindow(this);
            if(window == null)
            {
                return;
            }

            var chkFixUserStore = LogicalTreeHelper.FindLogicalNode(window, "chkFixUserStore") as System.Windows.Controls.CheckBox;
            if (chkFixUserStore != null)
            {
                chkFixUserStore.IsEnabled = bValue;
            }

            var chkFixUserStoreAdmin = LogicalTreeHelper.FindLogicalNode(window, "chkFixUserStoreAdmin") as System.Windows.Controls.CheckBox;
            if(chkFixUserStoreAdmin != null)
            {
                chkFixUserStoreAdmin.IsEnabled = bValue;
            }
        }

        /// <summary>
        /// Help text only, describing the quantity limit stored from txtLimitQty.
        /// </summary>
        private void btnQLimitQty_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("전표에 일정 수량 이상 입력을 제한합니다.\n\n적용화면\n견적서, 매입/매출등록, 재고이동, POS", Properties.Resources.Str01055);
        }
    }
}
