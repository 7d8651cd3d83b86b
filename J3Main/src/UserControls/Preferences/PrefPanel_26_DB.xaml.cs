/*
 * Preference panel for text-message alerts on online orders, plus a grid of employees joined to
 * their offices. setCboSenderData checks the SMS account ID and password against the SMS API and
 * fills the sender phone list. It records in m_isAccountCheck, m_lastID and m_lastPwd which
 * credentials last passed, and IsChanged and IsAccountCheck compare the current fields with those
 * values and with the Tag snapshots taken in LoadSettings. Save writes the options to the Options
 * store, mirrors them into MainWindow's static fields and sends edited employee rows to the
 * database. Two buttons register this PC's MAC address as the sending PC.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Net.Mail;
using System.ComponentModel;

using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.UserControls.Preferences;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using db = MjLib.DB;
using System.Data.SqlTypes;
using System.Collections.Concurrent;
using DevExpress.Xpf.Printing;
using System.Diagnostics.Eventing.Reader;
using System.Dynamic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net.Http;
using System.Runtime.Remoting.Messaging;
using MjWpfForms.ZipCode;
using MjLib.DB;
using System.IO.Ports;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// Interaction logic for PrefPanel_26_DB.xaml </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_26_DB : UserControl, IPreferences
	{
		/// <summary>
		/// Credentials in effect at the last successful sender lookup; IsAccountCheck requires the
		/// current fields to equal them.
		/// </summary>
		private string m_lastID = "";
		private string m_lastPwd = "";

		CallaVel.DbObject.Options m_configDB;
		J3Main.DbObject.EmployeesTable m_dbObject;
		System.Data.DataTable m_dtTable;

		public static PrefPanel_26_DB OptionControl;
		private MjLib.IConfigManager m_cfgGrid;
		private MjLib.IConfigManager m_cfgForm;
		/// <summary>
		/// Set true after a lookup returns a sender table and false when the API reports an empty
		/// one; a failed request leaves it as it was.
		/// </summary>
		private bool m_isAccountCheck;

		public PrefPanel_26_DB(CallaVel.DbObject.Options _configDB)
        {
			InitializeComponent();

			m_dbObject = new EmployeesTable(GVar.Db);
			m_configDB = _configDB;
			OptionControl = this;
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            #region Grid
            // The inner join leaves out employees whose office code has no matching office, and
            // code > 0 drops rows with a code of zero or below.
            string q = "SELECT e.*, o.comp_name AS oname " +
				"FROM employees AS e INNER JOIN offices AS o ON e.ocode = o.code " +
				"WHERE e.code > 0";
			m_dtTable = GVar.Db.GetDataTable(q, true, false);
			// The grid edits this DataTable directly, so changed rows get a RowState other than
			// Unchanged, which Save looks for.
			dataGrid.ItemsSource = m_dtTable;
            #endregion
        }

        public void LoadSettings()
        {
			// The alert flag is stored as "1" or "0", and any other value loads as off.
			chkOrderSMS.IsChecked = "1".Equals(m_configDB.GetValue("ON주문시SMS알림", "0"));
			chkOrderSMS.Tag = chkOrderSMS.IsChecked;

			if (chkOrderSMS.IsChecked == true)
			{
				dcpSMSID.Visibility = Visibility.Visible;
				dcpSMSPwd.Visibility = Visibility.Visible;
				dcpRecvPhone.Visibility = Visibility.Visible;
				dcpSendPhone.Visibility = Visibility.Visible;
				dcpRecvPhoneGrid.Visibility = Visibility.Visible;
			}
			else
			{
				// Hidden keeps the fields' layout space while not showing them.
				dcpSMSID.Visibility = Visibility.Hidden;
				dcpSMSPwd.Visibility = Visibility.Hidden;
				dcpRecvPhone.Visibility = Visibility.Hidden;
				dcpSendPhone.Visibility = Visibility.Hidden;
				dcpRecvPhoneGrid.Visibility = Visibility.Hidden;
			}
			txtSMSID.Text = m_configDB.GetValue("ONSMSID", "");
			txtSMSID.Tag = txtSMSID.Text;

			// The password is stored AES-encrypted with GVar.CRYPT_KEY and decrypted for the box;
			// the Tag keeps the plain text for change checks.
			txtSMSPwd.Password = Crypto.DecryptAES128(m_configDB.GetValue("ONSMSPWD", ""), GVar.CRYPT_KEY);
			txtSMSPwd.Tag = txtSMSPwd.Password;

			// Runs after the ID and password are filled because setCboSenderData returns at once
			// when either is empty; true suppresses its success message.
			setCboSenderData(true);
			var selHP = m_configDB.GetValue("ONSMS보내는휴대폰", "");

			// The saved sender number is reselected when the fetched list still has it; otherwise
			// the first number is chosen.
			if (cboSender.Items.Contains(selHP))
			{
				cboSender.SelectedValue = selHP;
			}
			//2021-09-14 현재 데이터에 있는 전화번호가 없는 경우 디폴트 선택
            else if(cboSender.Items.Count > 0)
            {
				cboSender.SelectedIndex = 0;
            }

			// With no sender selected the Tag is left as it was, and the null-conditional
			// comparison in IsChanged copes with a null Tag.
			if (cboSender.SelectedValue != null)
			{
				cboSender.Tag = cboSender.SelectedValue.ToString();
			}
		}

		public void Save()
        {
			m_configDB.SetValue("ON주문시SMS알림", chkOrderSMS.IsChecked == true ? "1" : "0");

			// Action 플래그 인식 때문에 전역변수 연결
			MainWindow.g_bOrder_Alert_SMSYn = (bool)chkOrderSMS.IsChecked;

			// The account fields and sender number are written only while alerts are on; turning
			// alerts off leaves the stored values in place.
			if (chkOrderSMS.IsChecked == true)
			{
				m_configDB.SetValue("ONSMSID", txtSMSID.Text.ToString());
				MainWindow.g_bOrder_Alert_SMSID = txtSMSID.Text;

				// The password is encrypted before storing, and MainWindow receives the encrypted
				// form too.
				m_configDB.SetValue("ONSMSPWD", Crypto.EncryptAES128(txtSMSPwd.Password.ToString(), GVar.CRYPT_KEY));
				MainWindow.g_bOrder_Alert_SMSPW = Crypto.EncryptAES128(txtSMSPwd.Password.ToString(), GVar.CRYPT_KEY);

				// An empty sender selection is stored as an empty string.
				var hp = cboSender.SelectedValue == null ? string.Empty : cboSender.SelectedValue.ToString();
				m_configDB.SetValue("ONSMS보내는휴대폰", hp);
				MainWindow.g_bOrder_Alert_SMSFROMHP = hp;

			}

			// Only edited employee rows, such as a toggled newordsmsalert, are sent to the
			// database. The row holds the stored password hash, which UpdateRow would take for a new
			// password, so it is cleared and the stored password kept.
			foreach (System.Data.DataRow row0 in m_dtTable.Rows)
			{
				if (row0.RowState != System.Data.DataRowState.Unchanged)
				{
					row0["login_passwd"] = string.Empty;
					m_dbObject.UpdateRow(row0, true);
				}
			}
        }


        public bool IsValid() { return true; }

        public bool IsChanged()
        {
			// The Tag snapshots come from LoadSettings, which must have run first because unboxing
			// a null Tag fails.
			if ((bool)chkOrderSMS.Tag != chkOrderSMS.IsChecked)
			{
				return true;
			}

			bool isChgSMSID = !(txtSMSID.Text.ToString().Equals(txtSMSID.Tag.ToString()));
			bool isChgSMSPWD = !(txtSMSPwd.Password.ToString().Equals(txtSMSPwd.Tag.ToString()));

			if(isChgSMSID || isChgSMSPWD)
            {
				if(!this.m_isAccountCheck || 
				   txtSMSID.Text != m_lastID ||
				   txtSMSPwd.Password != m_lastPwd)
                {
					return true;
                }

            }

			// An ID or password that differs from its loaded value counts as a change here,
			// whether or not it was verified.
			if (!(txtSMSID.Text.ToString().Equals(txtSMSID.Tag.ToString()))) { return true; }
			if (!(txtSMSPwd.Password.ToString().Equals(txtSMSPwd.Tag.ToString()))) { return true; }

			// The ?. operator turns a missing Tag or selection into null, so two missing values
			// compare equal.
			if (cboSender.Tag?.ToString() != cboSender.SelectedValue?.ToString()) { return true; }
			return false;
		}

        private void chkOrderSMS_Click(object sender, RoutedEventArgs e)
        {
			if (chkOrderSMS.IsChecked == true)
			{
				dcpSMSID.Visibility = Visibility.Visible;
				dcpSMSPwd.Visibility = Visibility.Visible;
				dcpRecvPhone.Visibility = Visibility.Visible;
				dcpSendPhone.Visibility = Visibility.Visible;
				dcpRecvPhoneGrid.Visibility = Visibility.Visible;

				// Order_Alert is the per-PC setting saved by the PC preference panel, so it must
				// already be saved as on; otherwise the box is unchecked again with a message.
				if(!Properties.Settings.Default.Order_Alert)
				{
					MsgBox.ShowInformation("온라인주문 알림 설정을 먼저 설정해주세요.");
					chkOrderSMS.IsChecked = false;
					return;
				}
			}
			else
			{
				dcpSMSID.Visibility = Visibility.Hidden;
				dcpSMSPwd.Visibility = Visibility.Hidden;
				dcpRecvPhone.Visibility = Visibility.Hidden;
				dcpSendPhone.Visibility = Visibility.Hidden;
				dcpRecvPhoneGrid.Visibility = Visibility.Hidden;
			}
		}

        private void setCboSenderData(bool _fistLoad = false)
        {
			// Without both an ID and a password, no request is made and the current list is kept.
			if (string.IsNullOrEmpty(txtSMSID.Text) ||
				string.IsNullOrEmpty(txtSMSPwd.Password))
			{
				return;
			}

			// ItemsSource is cleared before Items.Clear because WPF does not allow Items to be
			// changed while an ItemsSource is bound.
			this.cboSender.ItemsSource = null;
			this.cboSender.Items.Clear();

			DataTable sTable = new DataTable();

			long cnt = 0;

			// ctime is the local time as 14 digits (yyyyMMddHHmmss). The signature is SHA1 of
			// ctime followed by SHA1 of the password, so the password itself is not posted and
			// each signature is tied to its timestamp.
			string userCtime = DateTime.Now.ToString("yyyyMMddHHmmss");
			string usign = Crypto.GetSHA1Hash(userCtime + Crypto.GetSHA1Hash(this.txtSMSPwd.Password));

			string jsonParam = $"&uid={txtSMSID.Text}&usign={usign}&ctime={userCtime}";

			// A failed request comes back as "{}", which parses to an object with Count 0 and ends
			// the method without a message, with the list already emptied.
			JObject jParsedData = JObject.Parse(GetWebPostResultSt("cert_tels.php", jsonParam, Encoding.UTF8, Encoding.UTF8));
			if (jParsedData== null)
			{
				cnt = 0;
			}
			else
			{
				cnt = jParsedData.Count;
			}

			if (cnt == 0) return;

			// An empty "table" value means the account has no registered sender numbers, and it
			// also marks the account as unchecked.
			var str_table = jParsedData.GetValue("table").ToString();
			if (str_table == string.Empty)
			{
				MsgBox.ShowInformation("등록된 SMS 정보가 없습니다. 다시 확인해주십시오.");
				m_isAccountCheck = false;
				return;
			}

			// The JSON table is deserialized into a DataTable, and each row's telno becomes a
			// combo item.
			sTable = JsonConvert.DeserializeObject<DataTable>(str_table);

			for (int i = 0; i < sTable.Rows.Count; ++i)
			{
				cboSender.Items.Add(sTable.Rows[i]["telno"]);
			}
			if (cboSender.Items.Count > 0)
			{
				cboSender.SelectedIndex = 0;
			}

			// Records which credentials passed, so a later edit to either field makes
			// IsAccountCheck fail again until the next check.
			m_isAccountCheck = true;
			m_lastID = txtSMSID.Text;
			m_lastPwd = txtSMSPwd.Password;

			// The confirmation appears only for a manual check, not during LoadSettings.
			if (!_fistLoad)
			{
				MsgBox.ShowInformation("SMS 계정 정보가 일치합니다.");
			}
		}

		/// <summary>
		/// Sends a form-encoded POST to the SMS API path given. On any exception it returns an
		/// empty JSON object instead of throwing.
		/// </summary>
		private string GetWebPostResultSt(string _url, string _postData, System.Text.Encoding _writeEncode, System.Text.Encoding _readEncode)
		{
			string resultSt = string.Empty;

			try
			{
				// ContentLength must match the encoded byte count and is set before the request
				// stream is opened.
				byte[] postBuffer = _writeEncode.GetBytes(_postData);
				System.Net.WebRequest requestStr = System.Net.WebRequest.Create("https://sms-api.example/api/" + _url);
				requestStr.Method = "POST";
				requestStr.ContentType = "application/x-www-form-urlencoded";
				requestStr.ContentLength = postBuffer.Length;
				System.IO.Stream writeStr = requestStr.GetRequestStream();
				writeStr.Write(postBuffer, 0, postBuffer.Length);
				writeStr.Close();
				System.Net.WebResponse responseStr = requestStr.GetResponse();
				System.IO.Stream responseResultStr = responseStr.GetResponseStream();
				System.IO.StreamReader Reader = new System.IO.StreamReader(responseResultStr, _readEncode);
				resultSt = Reader.ReadToEnd();
				Reader.Close();
				responseResultStr.Close();
				responseStr.Close();
			}
			catch (Exception exx)
			{
				System.Diagnostics.Debug.WriteLine(exx.ToString());
				// Returning "{}" gives the caller's JObject.Parse valid JSON instead of an empty
				// string.
				return "{}";
			}

			return resultSt;
		}

		private void btnSetSmsPC_Click(object sender, RoutedEventArgs e)
        {
			string strMsg = string.Empty;
			strMsg = "현재 PC를 문자 송신할 PC로 설정하시겠습니까?";
			// An empty stored MAC means no sending PC is registered yet, so the message shows only
			// this PC's MAC.
			if (m_configDB.GetValue("ON주문시SMS전송PC_MAC", "") != "") 
			{ 
				strMsg += "\r\n";
				strMsg += "내 PC MAC Address 값으로 덮어쓰기 처리됩니다.";
				strMsg += "\r\n" + "\r\n";
				strMsg += "※ 현재 등록된 PC MAC Address : ";
				strMsg += m_configDB.GetValue("ON주문시SMS전송PC_MAC", "");
			}
			strMsg += "\r\n";
			strMsg += "※ 내 PC MAC Address : ";
			strMsg += MyPC.GetMacAddress();

			// On Yes the MAC is written to the Options store at once, without waiting for Save.
			if (MsgBox.ShowYesNo(strMsg, Properties.Resources.Str01055) == MessageBoxResult.Yes)
			{
				// 내 컴퓨터 Mac Address 를 설정 한다.
				m_configDB.SetValue("ON주문시SMS전송PC_MAC", MyPC.GetMacAddress());
				FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);
			}
		}

		private void btnSetSmsPCHelp_Click(object sender, RoutedEventArgs e)
		{
			// Explains that only the registered PC sends order texts, so duplicate sends are
			// avoided, and shows the registered and current MAC addresses.
			string strMsg = string.Empty;
			strMsg = "해당 설정은 문자 전송을 중복으로 전송하는 현상을 " + "\r\n";
			strMsg += "방지하는 기능입니다." + "\r\n" + "\r\n";
			strMsg += "현재 PC로 설정 버튼을 클릭하면 " + "\r\n";
			strMsg += "PC정보가 저장되며 해당 PC에서 프로그램 실행 중에만" + "\r\n";
			strMsg += "주문등록 시 문자가 전송됩니다. " + "\r\n" + "\r\n";
			strMsg += "이미 PC설정 등록하였더라도 덮어쓰기 처리 가능하며" +"\r\n";
			strMsg += "해당 설정이 등록되어있지 않다면 문자 전송이 불가합니다.";
			if (m_configDB.GetValue("ON주문시SMS전송PC_MAC", "") != "")
			{
				strMsg += "\r\n" + "\r\n";
				strMsg += "※ 현재 등록된 PC MAC Address : ";
				strMsg += m_configDB.GetValue("ON주문시SMS전송PC_MAC", "");
			}
			strMsg += "\r\n";
			strMsg += "※ 내 PC MAC Address : ";
			strMsg += MyPC.GetMacAddress();
			MsgBox.ShowInformation(strMsg);
		}

        private void btnCheckSms_Click(object sender, RoutedEventArgs e)
        {
			// Called without arguments so the success message is shown after a manual check.
			setCboSenderData();
		}

		public bool IsAccountCheck()
		{
			// No check is needed when alerts are off, or when the ID and password are unchanged
			// since LoadSettings.
			if (chkOrderSMS.IsChecked != true) return true;

			bool isChgSMSID = !(txtSMSID.Text.Equals(txtSMSID.Tag?.ToString() ?? ""));
			bool isChgSMSPWD = !(txtSMSPwd.Password.Equals(txtSMSPwd.Tag?.ToString() ?? ""));

			if (!isChgSMSID && !isChgSMSPWD) return true;

			// Example: the user edits the password and presses check, so m_lastPwd equals it and
			// this returns true; editing the password again afterwards makes the values differ,
			// and this returns false until the next successful check.
			return m_isAccountCheck &&
				txtSMSID.Text == m_lastID &&
				txtSMSPwd.Password == m_lastPwd;
		}
    }
}
