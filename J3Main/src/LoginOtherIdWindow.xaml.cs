/*
 * Shows a dialog that switches the session to another employee's login without closing the app. On
 * load it fills the editable ID combo from visible employees in visible offices, preselects the
 * current user and forces typed input to upper case. The login button checks the ID against that
 * loaded list, verifies the SHA-256 password hash in the database and loads the new user into the
 * shared login state. It then runs security and config resets and closes with DialogResult true.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using System.Windows.Controls;

using MjLib;
using J3Main.BaseClasses;
using J3Main.Modules;

namespace J3Main
{
	/// <summary>
	/// LoginOtherIdWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class LoginOtherIdWindow : Window
	{
		/// <summary>
		/// Filled by FillUserIds on load; IsLoginOk scans it, so it must be loaded before the login
		/// button is used.
		/// </summary>
		private DataTable m_dtUserIdTable;

		public LoginOtherIdWindow()
		{
			InitializeComponent();
		}

		#region 이벤트 Subroutine

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (GMod.WindowLoadedCommon(this) == false) { Close(); return; }

			FillUserIds();

			// Preselects the current ID; a different one must be entered, or the same-ID check
			// rejects the login.
			cmbUserID.Text = GVar.LoginUser.UserID;

			// cmbUserID 의 대문자 표시 방법
			TextBox tb = cmbUserID.Template.FindName("PART_EditableTextBox", cmbUserID) as TextBox;
			if (tb != null)
			{
				// The editable text box exists only once the template is applied, so the null
				// check skips casing if it is absent.
				tb.CharacterCasing = CharacterCasing.Upper;
			}

			cmbUserID.Focus();
		}

		private void FillUserIds()
		{
			// cmbUserID.Text는 적당한 값이 아니면 표시되지 않는다. DataTable에 DataView에 대해서 Filtering View를 사용해서 대체
			string szCmd = string.Empty;
			szCmd += "SELECT e.login_id";
			szCmd += " FROM employees AS e";
			szCmd += " INNER JOIN offices AS o ON (e.ocode = o.code)";
			szCmd += " WHERE e.hidden = 0";
			szCmd += " AND e.login_id <> ''";
			szCmd += " AND o.hidden = 0";
			szCmd += " ORDER BY e.login_id";

			m_dtUserIdTable = GVar.Db.GetDataTable(szCmd);

			// Binding the DefaultView lets the combo show free text not in the list.
			cmbUserID.ItemsSource = m_dtUserIdTable.DefaultView;
			cmbUserID.DisplayMemberPath = "login_id";
		}

		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape) { Close(); }
		}
		#endregion

		private void btnLogin_Click(object sender, RoutedEventArgs e)
		{
			if (cmbUserID.Text == string.Empty)
			{
				MessageBox.Show(J3Main.Properties.Resources.Str04113);
				cmbUserID.Focus();
				return;
			}
			// 동일 아이디 재등록 방지
			if (string.Compare(cmbUserID.Text, GVar.LoginUser.UserID, true) == 0)
			{
				MessageBox.Show(J3Main.Properties.Resources.Str04112);
				cmbUserID.Focus();
				return;
			}

			if (IsLoginOk() == false)
			{
				MessageBox.Show(J3Main.Properties.Resources.Str04131, J3Main.Properties.Resources.Str04115);
				txtPassword.Focus();
				return;
			}

			#region 로그인한 ID가 허가된 시스템 MAC 주소에서 로그인 하였는가 검증

			// By now IsLoginOk has already loaded the new account into GVar.LoginUser, so its code
			// is what gets checked.
			if (GMod.CheckSecurityAll(GVar.LoginUser.UserCode) == false) { return; }

			// 로그인 이벤트 기록
			GVar.ConnectMng.UpdateLoginInfo();

			#endregion

			#region e-Tax OpenNet 장비 인증을 위해 장비 고유값을 초기화함

			ModETax_OpenNet.IDinit();	// 환경설정 변경시마다 초기화 시키도록

			#endregion

			#region Allalor 전용이면 최종마감일자 초기화 (사번 1번 Allalor 관리자인 경우 현재 작업하는 날짜 기준으로)

			if (GVar.ConfigDB.AddonAllalor)
			{
				// User code 1 always gets the 1900-01-01 date; others read the stored value,
				// falling back to 1900-01-01 when it does not parse.
				if (GVar.LoginUser.UserCode == 1)
					GVar.ConfigDB.LastClosingDate = new DateTime(1900, 1, 1);
				else
				{
					if (!DateTime.TryParse(GVar.ConfigDB.GetValue("최종마감일자", "1900-01-01"), out var tempTime)) tempTime = new DateTime(1900, 1, 1);
					GVar.ConfigDB.LastClosingDate = tempTime;
				}
			}

			#endregion

			// 로그인 완료. MainWindow의 Timer 돌리기 위함
			MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.Str04111,false,1000);

			// Setting DialogResult closes the window and makes ShowDialog return true.
			DialogResult = true;
		}

		private bool IsLoginOk()
		{
			#region 사용자 ID 체크

			int i = 0;

			for (i = 0; i < m_dtUserIdTable.Rows.Count; i++)
			{
				// Exact, case-sensitive match; the loop leaves i equal to Count only when no row
				// matched, e.g. 3 rows and no match gives i = 3.
				if (m_dtUserIdTable.Rows[i]["login_id"].ToString() == cmbUserID.Text) { break; }
			}
			if (i == m_dtUserIdTable.Rows.Count) { return false; }

			#endregion

			#region 패스워드 체크

			string szCmd;
			DbDataReader rd;

			var sb = new System.Text.StringBuilder();
			sb.Append("SELECT e.code FROM employees e");
			sb.Append(" WHERE e.hidden=0");
			sb.AppendFormat(" AND e.login_id = '{0}'", GVar.Db.AddSlashes(cmbUserID.Text));
			// Only the hash is compared, so the stored passwd column must hold the same SHA-256
			// form.
			sb.AppendFormat(" AND e.login_passwd = '{0}'", Crypto.GetSHA256Hash(txtPassword.Password));
			szCmd = sb.ToString();

			if (GVar.Db.ExecuteReader(szCmd, out rd) == false) { return false; }
			if (rd.Read() == false) { rd.Close(); return false; }

			var nSno = (int)rd["code"];
			rd.Close();

			#endregion

			// Logged before LoadLoginUserInfo replaces the login user.
			GMod.WriteUserLog("◈로그아웃");

			return GMod.LoadLoginUserInfo(nSno);
		}

		private void txtPassword_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Enter submits the form like a click and is marked handled so it goes no further.
				ControlsUtil.PerformClick(btnLogin);
				e.Handled = true;
			}
			else
			{
				GMod.CheckCapsLock(txtPassword);
			}
		}

		private void txtPassword_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
		{
			txtPassword.SelectAll();
		}

		private void txtPassword_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			ControlsUtil.PreviewMouseLeftButtonDownCommon(sender, e);
		}

		private void txtPassword_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			ControlsUtil.MyMoveFocus(sender, e, false);
		}


	}
}
