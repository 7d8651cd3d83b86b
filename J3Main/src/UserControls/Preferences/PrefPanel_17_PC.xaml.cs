/*
 * Backs a preferences panel for caller ID device settings, reading from and writing to the
 * application's user settings. LoadSettings fills each control from settings and copies the loaded
 * value into that control's Tag. IsChanged compares current input against those Tags, and Save
 * writes the inputs back and persists them. The selected device value (0, 1 or 2), together with
 * the database user name, decides which panels are visible and which broadcast IP grid is used. A
 * semicolon-separated IP list in m_sIPList is split into grid rows by Refresh_Sheet and joined
 * back from non-empty rows by Save_IPList. The connect buttons save first, then ask the shared
 * client manager or the main window to connect or log in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System.Net.Sockets;
using System.Net;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// 사용자환경설정 : 전화표시기
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_17_PC : UserControl, IPreferences
    {
        /// <summary>
        /// 데이터 바인딩용 소스
        /// </summary>
        string m_sIPList = string.Empty;

        /// <summary>
        /// Config manager handed in by the constructor and kept for the panel's lifetime.
        /// </summary>
        MjLib.IConfigManager m_configFile; //기본 환경설정
        /// <summary>
        /// Per-user form configuration looked up for this panel type; its ID selects the grid
        /// configuration stored in m_cfgGrid.
        /// </summary>
        MjLib.IConfigManager m_cfgForm;
        MjLib.IConfigManager m_cfgGrid;
        
        /// <summary>
        /// Table most recently built by Refresh_Sheet and bound to one of the IP grids; AddNewRow
        /// replaces the field with a separate single-row table that is not bound.
        /// </summary>
        System.Data.DataTable m_dtTable;

        /// <summary>
        /// Only dataGrid_DCS receives the stored grid style. The IP list is read from settings
        /// once, here, and is then edited in memory until Save writes it back.
        /// </summary>
        public PrefPanel_17_PC(MjLib.IConfigManager _configFile)
        {
            InitializeComponent();

            m_configFile = _configFile;

			// The form config is looked up by the runtime class name, so renaming the class
			// changes which stored configuration is loaded.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			dataGrid_DCS.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);
            
            // The same setting feeds both the DCS grid and the Centrex grid; Refresh_Sheet decides
            // which grid shows it.
            m_sIPList = J3Main.Properties.Settings.Default.OpenSeeIDReceiveIPList_DCS;
        }

        #region IPreferences Interface

        /// <summary>
        /// 객체의 유효성을 체크한다
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            // Always reports valid; no input is checked before saving.
            return true;
        }

        /// <summary>
        /// 객체의 상태가 변경되었는지 여부를 체크한다.
        /// </summary>
        /// <returns></returns>
        public bool IsChanged()
        {
            //전화표시기 사용여부
            if (GMod.ConvertToInt(cmbCID_Device.Tag) != GMod.ConvertToInt(cmbCID_Device.SelectedValue))
                return true;

            //전파기능 사용
            if (((bool)chkBroadcast.Tag) != chkBroadcast.IsChecked)
                return true;

            //전파수신 사용
            if (((bool)chkReceiveBroadcast.Tag) != chkReceiveBroadcast.IsChecked)
                return true;

            //DCS IP
            if (txtDcsIP.Tag.ToString() != txtDcsIP.Text.ToString())
                return true;

            //아이디
            if (txtLoginID.Tag.ToString() != txtLoginID.Text.ToString())
                return true;

            //비밀번호
            if (txtLoginPW.Tag.ToString() != txtLoginPW.Password.ToString())
                return true;

            //전화표시기 포트번호1
            if (int.Parse(cmbCIDPortNo1.Tag.ToString()) != cmbCIDPortNo1.SelectedIndex)
                return true;

            //전화표시기 포트번호2
            if (int.Parse(cmbCIDPortNo2.Tag.ToString()) != cmbCIDPortNo2.SelectedIndex)
                return true;

            //원격 사용여부
            if (((bool)chkCIDRemoteUse.Tag) != chkCIDRemoteUse.IsChecked)
                return true;

            //원격 서버 IP
            if (txtCIDServerIP.Tag.ToString() != txtCIDServerIP.Text.ToString())
                return true;

            //서버/클라이언트
            if (int.Parse(cmbCIDType.Tag.ToString()) != cmbCIDType.SelectedIndex)
                return true;

            //전화표시기 화면표시
            if (((bool)chkCIDView.Tag) != chkCIDView.IsChecked)
                return true;

            #region DCS
            // Each comparison relies on LoadSettings having stored a baseline in the control's
            // Tag; the bool casts and ToString calls need those Tags to be set. DCS fields are
            // compared only when the DCS add-on flag is on, which matches the block in
            // LoadSettings that fills them.
            if (GVar.ConfigDB.AddonCID_DCS == true)
            {
                //DCS IP
                if (txtDcsIP_DCS.Tag.ToString() != txtDcsIP_DCS.Text.ToString())
                    return true;

                //아이디
                if (txtLoginID_DCS.Tag.ToString() != txtLoginID_DCS.Text.ToString())
                    return true;

                //비밀번호
                if (txtLoginPW_DCS.Tag.ToString() != txtLoginPW_DCS.Text.ToString())
                    return true;
                
                //팝업 타입
                if (int.Parse(cmbPopupType.Tag.ToString()) != cmbPopupType.SelectedIndex)
                    return true;

                // 자동팝업 닫기사용 여부
                if (int.Parse(cmbPopupCloseUse.Tag.ToString()) != cmbPopupCloseUse.SelectedIndex)
                    return true;

                // 자동팝업 닫기시간
                if (txtPopupCloseTime.Tag.ToString() != txtPopupCloseTime.Text.ToString())
                    return true;
                
                //전파기능 사용
                if (((bool)chkBroadcast_DCS.Tag) != chkBroadcast_DCS.IsChecked)
                    return true;

                //전파수신 사용
                if (((bool)chkReceiveBroadcast_DCS.Tag) != chkReceiveBroadcast_DCS.IsChecked)
                    return true;
            }
            #endregion

            #region Centrex

            // Centrex popup fields count only for the two named database users, and only while
            // device 1 is selected. This is the same condition LoadSettings uses to set their
            // Tags.
            if (GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b")
            {
                if (GMod.ConvertToInt(cmbCID_Device.SelectedValue) == 1)
                {
                    //팝업 타입
                    if (int.Parse(cmbPopupType_Centrex.Tag.ToString()) != cmbPopupType_Centrex.SelectedIndex)
                        return true;

                    // 자동팝업 닫기사용 여부
                    if (int.Parse(cmbPopupCloseUse_Centrex.Tag.ToString()) != cmbPopupCloseUse_Centrex.SelectedIndex)
                        return true;

                    // 자동팝업 닫기시간
                    if (txtPopupCloseTime_Centrex.Tag.ToString() != txtPopupCloseTime_Centrex.Text.ToString())
                        return true;
                }
            }
            #endregion
            // Reached only when no checked field differs from its loaded baseline.
            return false;
        }

        /// <summary>
        /// 객체의 정보를 저장한다.
        /// </summary>
        public void Save()
        {
            // Values are assigned to the in-memory settings object here, and Settings.Default.Save
            // further down persists them all together.
            Properties.Settings.Default.OpenSeeID_Device = GMod.ConvertToInt(cmbCID_Device.SelectedValue);
            Properties.Settings.Default.OpenSeeIDBroadcast = chkBroadcast.IsChecked.Value;
            Properties.Settings.Default.OpenSeeIDReceiveBroadcast = chkReceiveBroadcast.IsChecked.Value;

            Properties.Settings.Default.DcsIP_Centrex = txtDcsIP.Text.Trim();
            Properties.Settings.Default.LoginID_Centrex = txtLoginID.Text;
            // The password is stored encrypted with GVar.CRYPT_KEY; LoadSettings decrypts it with
            // the same key before showing it.
            Properties.Settings.Default.LoginPW_Centrex = MjLib.Crypto.EncryptAES128(txtLoginPW.Password, GVar.CRYPT_KEY);

            // Port combos store their selected index, not the item text, and LoadSettings restores
            // that index directly. For example, index 3 becomes the string "3" and then the short
            // 3.
            Properties.Settings.Default.OpenSeeIDPort1 = short.Parse(cmbCIDPortNo1.SelectedIndex.ToString());
            Properties.Settings.Default.OpenSeeIDPort2 = short.Parse(cmbCIDPortNo2.SelectedIndex.ToString());
            Properties.Settings.Default.OpenSeeIDUse = chkCIDRemoteUse.IsChecked.Value;
            Properties.Settings.Default.OpenSeeIDType = cmbCIDType.SelectedIndex;
            Properties.Settings.Default.OpenSeeIDServerIP = txtCIDServerIP.Text;
            Properties.Settings.Default.OpenSeeIDViewUse = chkCIDView.IsChecked.Value;

            #region DCS
            if (GVar.ConfigDB.AddonCID_DCS == true)
            {
                Properties.Settings.Default.DcsIP_DCS = txtDcsIP_DCS.Text.Trim();
                Properties.Settings.Default.LoginID_DCS = txtLoginID_DCS.Text;
                // The DCS password comes from a text box's Text, while the Centrex password above
                // comes from a password box's Password. Both are encrypted the same way.
                Properties.Settings.Default.LoginPW_DCS = MjLib.Crypto.EncryptAES128(txtLoginPW_DCS.Text, GVar.CRYPT_KEY);
                
                // Index 0 maps to true and any later index to false: index 0 gives 1, and 1 != 0
                // is true; index 1 gives 0, which is false. LoadSettings reverses this with true ?
                // 0 : 1.
                Properties.Settings.Default.PopupType_DCS = ((cmbPopupType.SelectedIndex >0) ? 0 : 1) != 0;
                Properties.Settings.Default.PopupCloseUSE_DCS = ((cmbPopupCloseUse.SelectedIndex > 0) ? 0 : 1) != 0;
                Properties.Settings.Default.PopupCloseTime_DCS = GMod.ConvertToInt(txtPopupCloseTime.Text);
                
                Properties.Settings.Default.OpenSeeIDBroadcast_DCS = chkBroadcast_DCS.IsChecked.Value;
                Properties.Settings.Default.OpenSeeIDReceiveBroadcast_DCS = chkReceiveBroadcast_DCS.IsChecked.Value;

                // Writes the list as last joined by Save_IPList, which runs only after a grid cell
                // edit.
                Properties.Settings.Default.OpenSeeIDReceiveIPList_DCS = m_sIPList;
            }
            #endregion

            #region Centrex
            // Runs after the DCS block. For these users with device 1 selected, the Centrex popup
            // controls overwrite the shared PopupType_DCS, PopupCloseUSE_DCS and
            // PopupCloseTime_DCS settings.
            if (GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b")
            {
                if (GMod.ConvertToInt(cmbCID_Device.SelectedValue) == 1)
                {
                    Properties.Settings.Default.PopupType_DCS = ((cmbPopupType_Centrex.SelectedIndex > 0) ? 0 : 1) != 0;
                    Properties.Settings.Default.PopupCloseUSE_DCS = ((cmbPopupCloseUse_Centrex.SelectedIndex > 0) ? 0 : 1) != 0;
                    Properties.Settings.Default.PopupCloseTime_DCS = GMod.ConvertToInt(txtPopupCloseTime_Centrex.Text);

                    Properties.Settings.Default.OpenSeeIDReceiveIPList_DCS = m_sIPList;
                }
            }
            #endregion

            // Persists every setting assigned above in one call.
            Properties.Settings.Default.Save();

            // cmbCIDType.Tag still holds the role loaded by LoadSettings. If the user switched
            // between server and client while remote use is on, any running server and client in
            // CIDManager are ended and cleared; the new role is not started here.
            if (J3Main.Properties.Settings.Default.OpenSeeIDUse == true && int.Parse(cmbCIDType.Tag.ToString()) != cmbCIDType.SelectedIndex)
            {
                if (CIDManager.CID_Server != null)
                {
                    CIDManager.CID_Server.End();
                    CIDManager.CID_Server = null;
                }
                if (CIDManager.CID_Client != null)
                {
                    CIDManager.CID_Client.End();
                    CIDManager.CID_Client = null;
                }
            }

        }

        /// <summary>
        /// cmbCID_Device SelectionChanged, LoadSettings
        /// </summary>
        private void SetCidDeviceUI()
        {
            // Shows and hides panel groups for the selected device value; any other value leaves
            // visibility as it is. dpLorroza is made visible only for device 1 with the two named
            // users, and is collapsed for all other users on devices 0 and 2.
            switch (GMod.ConvertToInt(cmbCID_Device.SelectedValue))
            {
                case 0: // Posphia
                    dpPosphiaPort.Visibility = System.Windows.Visibility.Visible;
                    dpPosphiaPort.Visibility = System.Windows.Visibility.Visible;
                    dplbl_2.Visibility = System.Windows.Visibility.Visible;
                    dpCIDSvr.Visibility = System.Windows.Visibility.Visible;
                    dpCIDRemoteUse.Visibility = System.Windows.Visibility.Visible;
                    dpBroadcast.Visibility = System.Windows.Visibility.Collapsed;

                    dpCentrexLogin.Visibility = System.Windows.Visibility.Collapsed;
                    dpDCSLogin.Visibility = System.Windows.Visibility.Collapsed;

                    chkCIDView.Visibility = System.Windows.Visibility.Visible;

                    if (GVar.Db.DbUser != "customer_a" && GVar.Db.DbUser != "customer_b")
                    {
                        dpLorroza.Visibility = System.Windows.Visibility.Collapsed;
                    }

                    break;

                case 1: // Centrex
                    dpPosphiaPort.Visibility = System.Windows.Visibility.Collapsed;
                    dpPosphiaPort.Visibility = System.Windows.Visibility.Collapsed;
                    dplbl_2.Visibility = System.Windows.Visibility.Collapsed;
                    dpCIDSvr.Visibility = System.Windows.Visibility.Collapsed;
                    dpCIDRemoteUse.Visibility = System.Windows.Visibility.Collapsed;
                    dpBroadcast.Visibility = System.Windows.Visibility.Visible;

                    dpCentrexLogin.Visibility = System.Windows.Visibility.Visible;
                    dpDCSLogin.Visibility = System.Windows.Visibility.Collapsed;

                    chkCIDView.Visibility = System.Windows.Visibility.Visible;

                    if (GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b")
                    {
                        dpLorroza.Visibility = System.Windows.Visibility.Visible;
                    }
                    break;

                case 2: // DCS
                    dpPosphiaPort.Visibility = System.Windows.Visibility.Collapsed;
                    dpPosphiaPort.Visibility = System.Windows.Visibility.Collapsed;
                    dplbl_2.Visibility = System.Windows.Visibility.Collapsed;
                    dpCIDSvr.Visibility = System.Windows.Visibility.Collapsed;
                    dpCIDRemoteUse.Visibility = System.Windows.Visibility.Collapsed;
                    dpBroadcast.Visibility = System.Windows.Visibility.Collapsed;

                    dpCentrexLogin.Visibility = System.Windows.Visibility.Collapsed;
                    dpDCSLogin.Visibility = System.Windows.Visibility.Visible;

                    chkCIDView.Visibility = System.Windows.Visibility.Collapsed;

                    // For device 2, the popup and broadcast panels are shown for three named
                    // users, one more than the dpLorroza checks include.
                    if (GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_c" || GVar.Db.DbUser == "customer_b")
                    {
                        dpPopupType_Label_DCS.Visibility = System.Windows.Visibility.Visible;
                        dpPopupType_Combo_DCS.Visibility = System.Windows.Visibility.Visible;

                        dpPopupClose_Label_DCS.Visibility = System.Windows.Visibility.Visible;
                        dpPopupClose_Combo_DCS.Visibility = System.Windows.Visibility.Visible;

                        dpBroadcast_DCS.Visibility = System.Windows.Visibility.Visible;
                        dpBroadcastList_DCS.Visibility = System.Windows.Visibility.Visible;
                        dpBroadcaseList_Grid_DCS.Visibility = System.Windows.Visibility.Visible;
                    }

                    if (GVar.Db.DbUser != "customer_a" && GVar.Db.DbUser != "customer_b")
                    {
                        dpLorroza.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    break;
            }
        }

        /// <summary>
        /// 아이템 소스를 바인딩 합니다.
        /// </summary>
        public void LoadSettings()
        {
            // Device list: value 0 is always present, 1 only with the Centrex add-on, and 2 only
            // with the DCS add-on.
            var items = new List<KeyValuePair<int, string>>();
            items.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str10008));

            if (GVar.ConfigDB.AddonCID_Centrex)
                items.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str10009));

            if (GVar.ConfigDB.AddonCID_DCS)
                items.Add(new KeyValuePair<int, string>(2, "DCS"));
            
            cmbCID_Device.DisplayMemberPath = "Value";
            cmbCID_Device.SelectedValuePath = "Key";
            cmbCID_Device.ItemsSource = items;
            // If the saved device is not in the list (for example, 2 was saved but the DCS add-on
            // is off), SelectedValue stays null and the first item, value 0, is selected instead.
            cmbCID_Device.SelectedValue = J3Main.Properties.Settings.Default.OpenSeeID_Device;
            if (cmbCID_Device.SelectedValue == null) cmbCID_Device.SelectedIndex = 0;

            // Baseline for IsChanged. The same pattern of copying the loaded value into Tag is
            // repeated for each control below.
            cmbCID_Device.Tag = cmbCID_Device.SelectedValue;

            // Called explicitly because the selection handler ignores a first selection that has
            // no removed item.
            SetCidDeviceUI();

            //전파기능 사용
            chkBroadcast.IsChecked = J3Main.Properties.Settings.Default.OpenSeeIDBroadcast;
            chkBroadcast.Tag = chkBroadcast.IsChecked;

            //전파수신 사용
            chkReceiveBroadcast.IsChecked = J3Main.Properties.Settings.Default.OpenSeeIDReceiveBroadcast;
            chkReceiveBroadcast.Tag = chkReceiveBroadcast.IsChecked;

            //DCS IP
            txtDcsIP.Text = J3Main.Properties.Settings.Default.DcsIP_Centrex;
            txtDcsIP.Tag = txtDcsIP.Text;

            //계정
            txtLoginID.Text = J3Main.Properties.Settings.Default.LoginID_Centrex;
            txtLoginID.Tag = txtLoginID.Text;

            //비밀번호
            txtLoginPW.Password = MjLib.Crypto.DecryptAES128(J3Main.Properties.Settings.Default.LoginPW_Centrex, GVar.CRYPT_KEY);
            txtLoginPW.Tag = txtLoginPW.Password;

            // Shows the status text last written to settings by the login flow.
            lblStatus.Content = J3Main.Properties.Settings.Default.CentrexStatus;

            //전화표시기 포트번호1
            cmbCIDPortNo1.Tag = J3Main.Properties.Settings.Default.OpenSeeIDPort1;
            cmbCIDPortNo1.SelectedIndex = J3Main.Properties.Settings.Default.OpenSeeIDPort1;

            //전화표시기 포트번호2
            cmbCIDPortNo2.Tag = J3Main.Properties.Settings.Default.OpenSeeIDPort2;
            cmbCIDPortNo2.SelectedIndex = J3Main.Properties.Settings.Default.OpenSeeIDPort2;

            //전화표시기 화면표시
            chkCIDView.IsChecked = J3Main.Properties.Settings.Default.OpenSeeIDViewUse;
            chkCIDView.Tag = chkCIDView.IsChecked;
            
            //원격 사용여부
            chkCIDRemoteUse.IsChecked = J3Main.Properties.Settings.Default.OpenSeeIDUse;
            chkCIDRemoteUse.Tag = chkCIDRemoteUse.IsChecked;
            
            //원격 서버 IP
            txtCIDServerIP.Text = J3Main.Properties.Settings.Default.OpenSeeIDServerIP;
            txtCIDServerIP.Tag = txtCIDServerIP.Text;

            //서버/클라이언트
            cmbCIDType.SelectedIndex = (int)J3Main.Properties.Settings.Default.OpenSeeIDType;
            cmbCIDType.Tag = cmbCIDType.SelectedIndex;

            if (cmbCIDType.SelectedIndex == 0) //Client?
            {
                lbl_2.Content = J3Main.Properties.Resources.Str06341;   // 클라이언트 Connect
                btnConnect.IsEnabled = true;
                lbl_1.Content = J3Main.Properties.Resources.Str03475;

                dpSetClient.Visibility = Visibility.Visible;
                dpSetServer.Visibility = Visibility.Collapsed;
            }
            else
            {
                lbl_2.Content = J3Main.Properties.Resources.Str06339;  // 연결된 표시기
                btnConnect.IsEnabled = false;
                lbl_1.Content = J3Main.Properties.Resources.Str06342;

                dpSetClient.Visibility = Visibility.Collapsed;
                dpSetServer.Visibility = Visibility.Visible;

                // In the server role, the local address is shown followed by a resource string.
                lblMyIP.Content = MyPC.GetLocalIPAddress() + J3Main.Properties.Resources.Str06340; 
            }

            #region DCS

            if (GVar.ConfigDB.AddonCID_DCS == true)
            {
                txtDcsIP_DCS.Text = J3Main.Properties.Settings.Default.DcsIP_DCS;
                txtDcsIP_DCS.Tag = txtDcsIP_DCS.Text;

                //계정
                txtLoginID_DCS.Text = J3Main.Properties.Settings.Default.LoginID_DCS;
                txtLoginID_DCS.Tag = txtLoginID_DCS.Text;

                //비밀번호
                txtLoginPW_DCS.Text = MjLib.Crypto.DecryptAES128(J3Main.Properties.Settings.Default.LoginPW_DCS, GVar.CRYPT_KEY);
                txtLoginPW_DCS.Tag = txtLoginPW_DCS.Text;

                lblStatus_DCS.Content = J3Main.Properties.Settings.Default.DCSStatus;

                // true selects index 0 and false selects index 1, the inverse of Save's mapping.
                cmbPopupType.SelectedIndex = J3Main.Properties.Settings.Default.PopupType_DCS ? 0 : 1;
                cmbPopupCloseUse.SelectedIndex = J3Main.Properties.Settings.Default.PopupCloseUSE_DCS ? 0 : 1;
                txtPopupCloseTime.Text = J3Main.Properties.Settings.Default.PopupCloseTime_DCS.ToString();
                cmbPopupType.Tag = cmbPopupType.SelectedIndex;
                cmbPopupCloseUse.Tag = cmbPopupCloseUse.SelectedIndex;
                txtPopupCloseTime.Tag = txtPopupCloseTime.Text;

                //전파기능 사용
                chkBroadcast_DCS.IsChecked = J3Main.Properties.Settings.Default.OpenSeeIDBroadcast_DCS;
                chkBroadcast_DCS.Tag = chkBroadcast_DCS.IsChecked;

                //전파수신 사용
                chkReceiveBroadcast_DCS.IsChecked = J3Main.Properties.Settings.Default.OpenSeeIDReceiveBroadcast_DCS;
                chkReceiveBroadcast_DCS.Tag = chkReceiveBroadcast_DCS.IsChecked;

                // Grid rows and the local IPv4 label are filled only when the DCS add-on is on.
                Refresh_Sheet();
                GetLocalIPAddr();
            }

            #endregion

            #region Centrex

            // The Centrex popup controls reuse the *_DCS settings, so both device modes share the
            // popup type, the auto-close flag and the close time.
            if (GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b")
            {
                if (GMod.ConvertToInt(cmbCID_Device.SelectedValue) == 1)
                {

                    cmbPopupType_Centrex.SelectedIndex = J3Main.Properties.Settings.Default.PopupType_DCS ? 0 : 1;
                    cmbPopupCloseUse_Centrex.SelectedIndex = J3Main.Properties.Settings.Default.PopupCloseUSE_DCS ? 0 : 1;
                    txtPopupCloseTime_Centrex.Text = J3Main.Properties.Settings.Default.PopupCloseTime_DCS.ToString();
                    cmbPopupType_Centrex.Tag = cmbPopupType_Centrex.SelectedIndex;
                    cmbPopupCloseUse_Centrex.Tag = cmbPopupCloseUse_Centrex.SelectedIndex;
                    txtPopupCloseTime_Centrex.Tag = txtPopupCloseTime_Centrex.Text;

                    // With these users and device 1, Refresh_Sheet binds the list to the Centrex
                    // grid rather than the DCS grid.
                    Refresh_Sheet();
                }
            }

            #endregion
        }

        #endregion

        #region Event

        /// <summary>
        /// 전화표시기 사용원격 사용 변경시 포트 자동 연결
        /// </summary>
        private void btnConnect_Click(object sender, RoutedEventArgs e)
        {
            // Connecting requires remote use to be checked; otherwise only an information message
            // is shown.
            if (chkCIDRemoteUse.IsChecked == true)
            {
                if (MsgBox.ShowYesNo(J3Main.Properties.Resources.Str06752 + "\n" +J3Main.Properties.Resources.Str06344,
                                    GMod.GetApplicationProductName(), true) == MessageBoxResult.Yes)
                {
                    // Read before Save, so it holds the previously saved server IP. Comparing it
                    // with the text box tells whether the target address has changed.
                    string sIp = J3Main.Properties.Settings.Default.OpenSeeIDServerIP;
                    Save();
                
                    // No client object exists yet, so one is created and started.
                    if (CIDManager.CID_Client == null)
                    {
                        CIDManager.CID_Client = new J3Main.Modules.CIDClient();
                        CIDManager.CID_Client.Start(true);
                    }
                    else
                    {
                        // A client exists and a connection attempt is in progress, so the user is
                        // only informed.
                        if (CIDManager.CID_Client.m_bConnecting == true)
                        {
                            MsgBox.ShowInformation(J3Main.Properties.Resources.Str06343, GMod.GetApplicationProductName());
                        }
                        else if (CIDManager.CID_Client.m_Socket != null && CIDManager.CID_Client.m_Socket.Connected)
                        {
                            // Already connected and the address is unchanged, so there is nothing
                            // to do.
                            if (sIp == txtCIDServerIP.Text)
                            {
                                MsgBox.ShowInformation(J3Main.Properties.Resources.Str06345, GMod.GetApplicationProductName());
                                return;
                            }

                            CIDManager.CID_Client.m_Socket.Close();
                            // The text must be a literal IP address, because IPAddress.Parse
                            // throws otherwise. The port is always CIDManager.CID_PORT_NUM.
                            IPEndPoint epServer = new IPEndPoint(IPAddress.Parse(txtCIDServerIP.Text), J3Main.Modules.CIDManager.CID_PORT_NUM);
                            CIDManager.CID_Client.Connect(epServer, true);
                        }
                        else
                        {
                            // The client exists but is neither connecting nor connected, so it is
                            // restarted.
                            CIDManager.CID_Client.ReStart(true);
                        }
                    }
                
                }
            }
            else
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str06346, GMod.GetApplicationProductName());
            }
        }
        /// <summary>
        /// Repeats the role branch from LoadSettings when the user switches role. A selection with
        /// no removed item is ignored because LoadSettings has already applied it.
        /// </summary>
        private void cmbCIDType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if (cmbCIDType.SelectedIndex == 0) //클라이언트
            {
                lbl_2.Content = J3Main.Properties.Resources.Str06341;   // 클라이언트 Connect
                btnConnect.IsEnabled = true;
                lbl_1.Content = J3Main.Properties.Resources.Str03475;

                dpSetClient.Visibility = Visibility.Visible;
                dpSetServer.Visibility = Visibility.Collapsed;
            }
            else
            {
                lbl_2.Content = J3Main.Properties.Resources.Str06339;  // 연결된 표시기
                btnConnect.IsEnabled = false;
                lbl_1.Content = J3Main.Properties.Resources.Str06342;

                dpSetClient.Visibility = Visibility.Collapsed;
                dpSetServer.Visibility = Visibility.Visible;

                lblMyIP.Content = MyPC.GetLocalIPAddress() + J3Main.Properties.Resources.Str06340;  
            }
        }

        /// <summary>
        /// Refreshes panel visibility when the user changes device; the initial selection is
        /// handled by LoadSettings.
        /// </summary>
        private void cmbCID_Device_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            SetCidDeviceUI();
        }

        private void cmbPopupType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }



        #endregion

        #region Methods

        private void Refresh_Sheet()
        {
            string[] arrTmp = m_sIPList.Split(';');

            m_dtTable = new DataTable();
            DataColumn column = new DataColumn("ip", typeof(System.String));
            m_dtTable.Columns.Add(column);

            for (int i = 0; i < arrTmp.Length; i++)
            {
                DataRow row = m_dtTable.NewRow();
                row["ip"] = arrTmp[i].ToString();
                m_dtTable.Rows.Add(row);
            }

            // The same user and device test used throughout picks which grid shows the table.
            if ((GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b") && GMod.ConvertToInt(cmbCID_Device.SelectedValue) == 1)
            {
                dataGrid_Centrex.ItemsSource = m_dtTable;
            }
            else
                dataGrid_DCS.ItemsSource = m_dtTable;
        }

        /// <summary>
        /// Joins every non-empty ip cell with a trailing ';'. For example, rows "a", "" and "b"
        /// give "a;b;". The result replaces m_sIPList and round-trips through Refresh_Sheet.
        /// </summary>
        private void Save_IPList()
        {
            string sValue = string.Empty;

            if ((GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b") && GMod.ConvertToInt(cmbCID_Device.SelectedValue) == 1)
            {
                for (int i = 0; i < dataGrid_Centrex.VisibleRowCount; i++)
                {
                    if (dataGrid_Centrex.GetCellValue(i, dataGrid_Centrex.Columns["ip"]).ToString() != string.Empty)
                        sValue = sValue + dataGrid_Centrex.GetCellValue(i, dataGrid_Centrex.Columns["ip"]).ToString() + ";";
                }
            }
            else
            {
                for (int i = 0; i < dataGrid_DCS.VisibleRowCount; i++)
                {
                    if (dataGrid_DCS.GetCellValue(i, dataGrid_DCS.Columns["ip"]).ToString() != string.Empty)
                        sValue = sValue + dataGrid_DCS.GetCellValue(i, dataGrid_DCS.Columns["ip"]).ToString() + ";";
                }
            }

            m_sIPList = sValue;
        }

        #endregion

        #region DataGrid

        /// <summary>
        /// After an edit, the grid contents are saved into m_sIPList before the table is rebuilt.
        /// This keeps the edit through the rebuild and leaves a trailing blank row for the next
        /// entry.
        /// </summary>
        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Skips null values and edits that leave the text unchanged.
            if (e.Value == null) return;
            if (e.OldValue.ToString() == e.Value.ToString())
                return;

            // The active grid's isCellValueChangedNotEvent flag marks changes that should not run
            // the save-and-rebuild steps.
            if ((GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b") && GMod.ConvertToInt(cmbCID_Device.SelectedValue) == 1)
            {
                if (dataGrid_Centrex.isCellValueChangedNotEvent) return;
            }
            else
            {
                if (dataGrid_DCS.isCellValueChangedNotEvent) return;
            }

            Save_IPList();
            Refresh_Sheet();
            AddNewRow();
        }

        /// <summary>
        /// Performs the same steps as dataview_CellValueChanged, wired to the second view.
        /// </summary>
        private void dataview2_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Value == null) return;
            if (e.OldValue.ToString() == e.Value.ToString())
                return;

            if ((GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b") && GMod.ConvertToInt(cmbCID_Device.SelectedValue) == 1)
            {
                if (dataGrid_Centrex.isCellValueChangedNotEvent) return;
            }
            else
            {
                if (dataGrid_DCS.isCellValueChangedNotEvent) return;
            }

            Save_IPList();
            Refresh_Sheet();
            AddNewRow();
        }

        private void ButtonInfo_Click(object sender, RoutedEventArgs e)
        {
            // Queued on the dispatcher so CellButtonClick runs after the current click event has
            // been processed.
            Dispatcher.BeginInvoke(new Action(CellButtonClick));
        }

        private void CellButtonClick()
        {
            // Reads the focused row from dataGrid_Centrex regardless of which grid is written
            // below; a negative handle means no data row is focused.
            if (dataGrid_Centrex.View.FocusedRowHandle < 0) return;

            int row = dataGrid_Centrex.View.FocusedRowHandle;

            if (MsgBox.ShowYesNo("IP [" + dataGrid_Centrex.GetCellValue(row, "ip") + "]을 전파목록에서 삭제하시겠습니까?",
                                "전파IP 삭제", false) == MessageBoxResult.No) return;

            // Here the grid is chosen by combo index, whereas the other methods test the selected
            // value.
            if ((GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b") && cmbCID_Device.SelectedIndex == 1)
            {
                // Deleting an entry means blanking its cell. Save_IPList skips blank cells, so the
                // IP drops out the next time the list is joined.
                dataGrid_Centrex.SetCellValue(row, "ip", "");
            }
            else
            {
                dataGrid_DCS.SetCellValue(row, "ip", "");
            }

            // Rebuilds the table from the current m_sIPList.
            Refresh_Sheet();
        }

        private void AddNewRow()
        {
            // The new table is not bound to any grid; the grid keeps the table set by
            // Refresh_Sheet.
            m_dtTable = new DataTable();
            DataColumn column = new DataColumn("ip", typeof(System.String));
            m_dtTable.Columns.Add(column);
            DataRow row = m_dtTable.NewRow();
            row["ip"] = string.Empty;

            m_dtTable.Rows.Add(row);

            if ((GVar.Db.DbUser == "customer_a" || GVar.Db.DbUser == "customer_b") && GMod.ConvertToInt(cmbCID_Device.SelectedValue) == 1)
            {
                // Moves focus to the last row, which after Refresh_Sheet is the blank entry row.
                dataview2.MoveLastRow();
            }
            else
                dataview.MoveLastRow();
        }

        private void GetLocalIPAddr()
        {
            IPHostEntry host;
            // Shows the first IPv4 address of the local host; if there is none, the label keeps
            // its content. Name resolution errors from Dns are not caught.
            host = Dns.GetHostEntry(Dns.GetHostName());

            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    lblIP.Content = ip.ToString();
                    break;
                }
            }
        }


        private void btnConnect_DCS_Click(object sender, RoutedEventArgs e)
        {
            // Save runs first, so the settings hold the current inputs when DCSLogin is called.
            if (MsgBox.ShowYesNo("DCS 방식으로 " + J3Main.Properties.Resources.Str06752 + "\n" + J3Main.Properties.Resources.Str06344,
                                    GMod.GetApplicationProductName(), true) == MessageBoxResult.Yes)
            {
                Save();

                MainWindow mainWindow = (MainWindow)App.Current.MainWindow;
                mainWindow.DCSLogin();

                // The login result is read back from the DCSStatus setting, and only the exact
                // text "On Line" counts as success.
                lblStatus_DCS.Content = J3Main.Properties.Settings.Default.DCSStatus;

                if (J3Main.Properties.Settings.Default.DCSStatus == "On Line")
                {
                    MessageBox.Show("DCS 로그인 성공!");

                    // UDP broadcast receiving is started only after a successful login with
                    // receiving enabled.
                    if (J3Main.Properties.Settings.Default.OpenSeeIDReceiveBroadcast_DCS == true)
                        mainWindow.ReceiverUDP_DCS();
                }
                else
                    MessageBox.Show("DCS 로그인 실패!");

            }
        }

        private void btnConnect_Centrex_Click(object sender, RoutedEventArgs e)
        {
            if (MsgBox.ShowYesNo("센트릭스 방식으로 " + J3Main.Properties.Resources.Str06752 + "\n" + J3Main.Properties.Resources.Str06344,
                    GMod.GetApplicationProductName(), true) == MessageBoxResult.Yes)
            {
                // After confirmation, an empty ID or password returns without saving or logging
                // in.
                if(txtLoginID.Text == "" || txtLoginPW.Password == "")
                    return;

                Save();

                MainWindow mainWindow = (MainWindow)App.Current.MainWindow;
                mainWindow.CentrexLogin();

                // Follows the same pattern as the DCS button, using CentrexStatus and the non-DCS
                // receive flag.
                lblStatus.Content = J3Main.Properties.Settings.Default.CentrexStatus;

                if (J3Main.Properties.Settings.Default.CentrexStatus == "On Line")
                {
                    MessageBox.Show("Centrex 로그인 성공!");

                    if (J3Main.Properties.Settings.Default.OpenSeeIDReceiveBroadcast == true)
                        mainWindow.ReceiverUDP();
                }
                else
                    MessageBox.Show("Centrex 로그인 실패!");

            }
        }        

        #endregion
    }
}
