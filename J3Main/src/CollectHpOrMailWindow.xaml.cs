/*
 * Asks for a phone number and email for one login ID, using its own admin database connection
 * rather than GVar.Db. The host can be replaced from the server list in the constructor. The
 * stored name, user and password are decrypted with GVar.CRYPT_KEY only when the connection opens
 * on load. Loading continues only if GetUserNoHpCount reports a count of exactly 1. Save passes
 * both values to UpdateUserHp, and the connection is closed on every close.
 */
using System.Windows;
using System.Windows.Input;
using MjLib.DB;

namespace J3Main
{
	public partial class CollectHpOrMailWindow : Window
	{
		private string m_sLoginId;
		private Database m_AdminDb;

		private string DB_HOST = "203.0.113.10";
		/// <summary>
		/// User, password and database name are stored encrypted and used only after decryption in
		/// OpenDb.
		/// </summary>
		private string DB_USER = "ENCRYPTED_DB_USER_PLACEHOLDER";
		private string DB_PWD = "ENCRYPTED_DB_PASSWORD_PLACEHOLDER";
		private string DB_NAME = "ENCRYPTED_DB_NAME_PLACEHOLDER";

		public CollectHpOrMailWindow( string sLoginId )
		{
			InitializeComponent();

			m_sLoginId = sLoginId;
			m_AdminDb = new DbMySQL();

			// 서버 DB 주소
			Modules.ServerInfo serverInfo = GVar.ServerData.GetServerByName( "서버점검및긴급공지" );
			// The default host is kept when the server entry is missing or its host is empty.
			if( serverInfo != null && !string.IsNullOrEmpty( serverInfo.host ) )
			{
				DB_HOST = serverInfo.host;
			}
		}

		private static string EscapeSql( string value )
		{
			if( value == null )
			{
				return "";
			}
			return value.Replace( "\\", "\\\\" ).Replace( "'", "''" );
		}

		private void Window_Loaded( object sender, RoutedEventArgs e )
		{
			// The connection must be open before LoadDataTable, which queries through it.
			if( OpenDb() == false )
			{
				Close();
				return;
			}

			txtHpno.MaxLength = 20;
			emlEmail.SetValue( KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local );

			if( LoadDataTable() == false )
			{
				Close();
				return;
			}
		}
	
		private bool LoadDataTable()
		{

			string sql = string.Empty;

			System.Data.DataTable dt = null;

			sql = string.Format( "CALL GetUserNoHpCount('{0}')", EscapeSql( m_sLoginId ) );

			dt = m_AdminDb.GetDataTable( sql, true, true );

			if( dt == null )
			{
				return false;
			}

			if( dt.Rows.Count > 0 )
			{
				// Any count other than "1", such as 0 or 2, returns false and closes the window,
				// as do a failed query and an empty result.
				if( dt.Rows[0]["cnt"].ToString() == "1" )
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		private bool OpenDb()
		{
			try
			{
				if( m_AdminDb.OpenDB( DB_HOST, MjLib.Crypto.DecryptAES128( DB_NAME, GVar.CRYPT_KEY ), MjLib.Crypto.DecryptAES128( DB_USER, GVar.CRYPT_KEY ), MjLib.Crypto.DecryptAES128( DB_PWD, GVar.CRYPT_KEY ), true, ";allow user variables=true;" ) == false )
				{
					m_AdminDb.CloseDB( true );
					return false;
				}
			}
			catch
			{
				// A thrown exception is reported as a failed open, just like a false result.
				return false;
			}

			return true;
		}
		private void CloseDb()
		{
			m_AdminDb.CloseDB( true );
		}

		private void btnSave_Click( object sender, RoutedEventArgs e )
		{
			string sql = string.Empty;

			// Only an empty phone number is refused; the email may be blank.
			if( txtHpno.Text == "" )
			{
				MessageBox.Show( "휴대폰 번호를 입력하여 주십시오.", Properties.Resources.Str01055 );
				txtHpno.Focus();
				return;
			}

			sql = string.Format( "CALL UpdateUserHp('{0}', '{1}', '{2}')", EscapeSql( txtHpno.Text ), EscapeSql( emlEmail.address ), EscapeSql( m_sLoginId ) );

			// The silent call's result is not checked, so the dialog returns true either way.
			m_AdminDb.ExecuteNonQuerySilent( sql );

			DialogResult = true;
		}

		private void Window_Closing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			// Runs on every close, including the early Close calls made while loading.
			CloseDb();
		}
	}
}
