extern alias OffLineSync;

using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using MySqlConnector;
using Xunit;
using Off = OffLineSync::J3Main;

namespace Tests.OffLineSync
{
	/// <summary>
	/// The offline sync program (002) on its server side: the login user it loads, the tables it
	/// copies down, and the server query of one table, against MariaDB.
	/// Its own database (the run's name + "_off"), so its employees/options tables meet no other area's.
	/// </summary>
	public class OffLineSyncTests
	{
		static readonly string DbName = TestDb.Name + "_off";

		static readonly Lazy<MjLib.DB.DbMySQL> server = new Lazy<MjLib.DB.DbMySQL>(() =>
		{
			Exec("CREATE DATABASE `" + DbName + "` CHARACTER SET utf8mb4", TestDb.ServerConnectionString);
			AppDomain.CurrentDomain.DomainUnload += (s, e) => Exec("DROP DATABASE IF EXISTS `" + DbName + "`", TestDb.ServerConnectionString);
			string db = TestDb.ServerConnectionString + ";Database=" + DbName;
			Exec("CREATE TABLE offices (code INT PRIMARY KEY, comp_name VARCHAR(50))", db);
			Exec("CREATE TABLE storehouses (code INT PRIMARY KEY, name VARCHAR(50))", db);
			Exec("CREATE TABLE employees (code INT PRIMARY KEY, name VARCHAR(50), login_id VARCHAR(50), ocode INT, scode INT, auth_group_code INT, hidden TINYINT(1) NOT NULL DEFAULT 0)", db);
			Exec("CREATE TABLE options (optname VARCHAR(50) PRIMARY KEY, optvalue VARCHAR(200))", db);
			Exec("INSERT INTO offices VALUES (1, '본사')", db);
			Exec("INSERT INTO storehouses VALUES (5, '창고A')", db);
			Exec("INSERT INTO employees VALUES (1, '홍길동', 'hong', 1, 0, 1, 0), (2, '김철수', 'kim', 7, 0, 1, 0), (3, '이영희', 'lee', 1, 5, 2, 0)", db);
			var d = new MjLib.DB.DbMySQL();
			Assert.True(d.OpenDB(TestDb.Host, DbName, TestDb.User, TestDb.Password, ";allow user variables=true;CharSet=utf8;default command timeout=0;"));
			return d;
		});

		static void Exec(string sql, string conn)
		{
			using (var c = new MySqlConnection(conn))
			{
				c.Open();
				using (var cmd = new MySqlCommand(sql, c)) cmd.ExecuteNonQuery();
			}
		}

		static object Call(object o, string method, params object[] args) =>
			o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);

		static object Get(object o, string field) =>
			o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);

		// GMod.LoadLoginUserInfo: the user is found with its office (INNER JOIN), else nothing is loaded.
		[Theory]
		[InlineData(1, true, "hong", "본사")]
		[InlineData(2, false, null, null)]     // office 7 has no row
		[InlineData(9, false, null, null)]     // no such employee
		public void LoadsLoginUserWithItsOffice(int code, bool found, string loginId, string office)
		{
			Off.GVar.Db = server.Value;
			Off.GVar.LoginUser = null;

			Assert.Equal(found, Off.GMod.LoadLoginUserInfo(code));
			Assert.Equal(loginId, Off.GVar.LoginUser?.UserID);
			Assert.Equal(office, Off.GVar.LoginUser?.OfficeName);
		}

		// GMod.LoadLoginUserInfo also keeps the user's storehouse and admin flags (group 1 admin, 2 office admin).
		[Theory]
		[InlineData(1, 0, "", true, false)]
		[InlineData(3, 5, "창고A", false, true)]
		public void LoadsLoginUserStorehouseAndAdminFlags(int code, int scode, string sname, bool admin, bool officeAdmin)
		{
			Off.GVar.Db = server.Value;

			Assert.True(Off.GMod.LoadLoginUserInfo(code));
			var u = Off.GVar.LoginUser;
			Assert.Equal(scode, u.StoreHouseCode);
			Assert.Equal(sname, u.StoreHouseName);
			Assert.Equal(admin, u.IsAdmin);
			Assert.Equal(officeAdmin, u.IsOfficeAdmin);
			Assert.True(u.IsAdminOrOfficeAdmin);
		}

		// The download list: 32 tables, stock_current left out when the sixth argument (excludeStock) is true.
		[Theory]
		[InlineData(false, 32)]
		[InlineData(true, 31)]
		public void DownloadListFollowsExcludeStock(bool excludeStock, int count)
		{
			Off.GVar.OffLineSyncSetInfo.CurrntStockEx = excludeStock;
			var sync = new Off.OffLineSync();
			Call(sync, "GetTableInfo");
			var names = ((IEnumerable)Get(sync, "m_DownLoadList")).Cast<object>().Select(t => (string)Get(t, "sTableName")).ToList();

			Assert.Equal(count, names.Count);
			Assert.Equal(!excludeStock, names.Contains("stock_current"));
		}

		// The server query of the options table leaves out the addon_ rows on MariaDB: with only those
		// rows nothing goes on to the Access side; with another row it does (and fails here, having no Access).
		[Theory]
		[InlineData("addon_shop", false)]
		[InlineData("company_name", true)]
		public void OptionsDownloadSkipsAddonRows(string optname, bool reachesAccess)
		{
			var db = server.Value;
			db.ExecuteNonQuery("DELETE FROM options");
			db.ExecuteNonQuery("INSERT INTO options VALUES ('addon_x', '1'), ('" + optname + "', '1')");
			var sync = new Off.OffLineSync { m_dbOffMysql = db };

			var console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			object rows;
			try
			{
				rows = Call(sync, "Data_Download_Sub", "options", "optname", "Str00340", "", "", true, false, true, 1);
			}
			finally
			{
				Console.SetOut(console);
			}

			Assert.Equal(0, rows);
			Assert.Contains("sqlDt : SELECT * FROM options WHERE optname NOT LIKE 'addon_%'", output.ToString());
			Assert.Equal(reachesAccess, output.ToString().Contains("OLEDB Connection FAILED"));
		}
	}
}
