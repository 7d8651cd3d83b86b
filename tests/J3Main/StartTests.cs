// Tests of the J3Main start's rules that run without a window: the server address file
// (Modules/ServerAddressUtil), the per-user config store (Modules/UserConfig), the group rights
// (DbObject/Authority, answers that need no loaded rows), the licence counts (LicenseInfo.GetLicenseNum)
// and AppDbPatch's steps on MariaDB (CheckDBpatch/DbPatchStart and the flag parsing name WPF types).
using System;
using System.IO;
using System.Reflection;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib.DB;
using Xunit;

namespace Tests.J3MainTests
{
	/// <summary>
	/// Each test starts and ends with no settings file, because the constructor and Dispose both
	/// delete it; xUnit builds a new instance for every test, so a file written by one test never
	/// reaches the next.
	/// </summary>
	public class ServerAddressTests : IDisposable
	{
		/// <summary>
		/// The file sits in the assembly's base directory, where the tests expect LoadServerData
		/// and UpdateSettingFile to find it.
		/// </summary>
		static readonly string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server_address_setting.json");

		public ServerAddressTests() { File.Delete(file); }
		public void Dispose() { File.Delete(file); }

		[Fact]
		public void LoadsTheServersOfTheSavedFile()
		{
			File.WriteAllText(file, "{\"ver\":\"1.2\",\"servers\":[{\"name\":\"백업FTP\",\"host\":\"127.0.0.1\",\"host_back\":\"127.0.0.2\"}]}");

			ServerDataInfo data = ServerAddressUtil.LoadServerData();

			Assert.Equal("1.2", data.ver);
			// GetServerByName looks an entry up by its name field; the next assertion shows that a
			// name not in the list gives null rather than throwing.
			Assert.Equal("127.0.0.2", data.GetServerByName("백업FTP").host_back);
			Assert.Null(data.GetServerByName("OCR서버"));
		}

		[Theory]
		[InlineData(null)]
		[InlineData("{ not json")]
		public void MissingOrBrokenFileGivesNoServers(string content)
		{
			// The null case writes nothing, so the file stays deleted; both a missing file and an
			// unparsable one must come back as version "0.0" with an empty, non-null server list.
			if (content != null) File.WriteAllText(file, content);

			ServerDataInfo data = ServerAddressUtil.LoadServerData();

			Assert.Equal("0.0", data.ver);
			Assert.Empty(data.servers);
		}

		[Fact]
		public void BrokenFileStopsTheUpdateBeforeAnyRequest()
		{
			File.WriteAllText(file, "{ not json");

			// With an unparsable file UpdateSettingFile returns false, and the next line checks
			// that the file still holds exactly what was written.
			Assert.False(ServerAddressUtil.UpdateSettingFile(string.Empty));
			Assert.Equal("{ not json", File.ReadAllText(file));
		}
	}

	/// <summary>
	/// Makes user_config only if it is absent and opens a separate connection for each test;
	/// Dispose closes it.
	/// </summary>
	public class UserConfigTests : IDisposable
	{
		readonly DbMySQL db = new DbMySQL();

		public UserConfigTests()
		{
			TestDb.Exec("CREATE TABLE IF NOT EXISTS user_config (user_code INT NOT NULL, menu_name VARCHAR(100) NOT NULL, config_key VARCHAR(100) NOT NULL, config_val TEXT, PRIMARY KEY (user_code, menu_name, config_key))");
			Assert.True(db.OpenDB(TestDb.Host, TestDb.Name, TestDb.User, TestDb.Password, ";allow user variables=true;CharSet=utf8;default command timeout=0;"));
		}

		public void Dispose() { db.CloseDB(true); }

		[Fact]
		public void ReadsTheUsersValuesOfOneMenu()
		{
			// The table persists between runs and its key is (user_code, menu_name, config_key),
			// so a random user code keeps a repeated insert from clashing with rows from an
			// earlier run.
			int user = new Random().Next(100000, 900000);
			// Only the first row matches both the user and the menu, so reading "1" shows that
			// UserConfig filters on both; a wrong filter would read "2" or "3".
			TestDb.Exec($"INSERT INTO user_config VALUES ({user}, 'SaleSaveUC', '정렬', '1'), ({user}, 'OtherUC', '정렬', '2'), ({user + 1}, 'SaleSaveUC', '정렬', '3')");

			UserConfig cfg = new UserConfig(db, user, "SaleSaveUC");

			Assert.Equal("SaleSaveUC", cfg.GetID());
			Assert.Equal("1", cfg.GetValue("정렬", "0"));
			// IsLastValueDefault reports on the latest GetValue call: false after a stored key is
			// found, true after the fallback "9" is returned.
			Assert.False(cfg.IsLastValueDefault());
			Assert.Equal("9", cfg.GetValue("없는키", "9"));
			Assert.True(cfg.IsLastValueDefault());
		}
	}

	public class AuthorityTests
	{
		[Theory]
		[InlineData(1, "mnuSaleSave", true)]                    // 관리자: every item
		[InlineData(2, "mnuSaleSave", true)]                    // 사업장관리자: every item ...
		[InlineData(2, "(GV)AllOfficeStockView", false)]        // ... but the other offices' stock and the few kept to the group's rows
		[InlineData(5, "mnuSaleSave", false)]                   // other groups: only their rows
		public void AGroupsRightsFollowItsCode(int group, string item, bool allowed)
		{
			// The Authority gets no database, so these answers come from the group code alone.
			Authority auth = new Authority(null, group);

			Assert.Equal(allowed, auth.GetValue(item, AuthorityType.VIEW_OR_USE, false, true));
		}
	}

	public class LicenseTests
	{
		[Theory]
		[InlineData("05", false, 1, 5)]
		[InlineData("00", true, 1, 1)]         // a demo user gets the PDA default when the count is 0 ...
		[InlineData("00", false, 1, 0)]        // ... others don't
		[InlineData("00", true, -1, 0)]        // online banking has no demo default
		public void LicenceCountsComeFromTheirTwoDigits(string digits, bool demo, int demoDefault, int expected)
		{
			LicenseInfo license = new LicenseInfo { IsDemoUser = demo };

			// GetLicenseNum is non-public, so it is reached by reflection; the result comes back
			// boxed and is compared with the boxed int expected. For example, "00" with a demo
			// user and default 1 gives 1, but with default -1 it gives 0.
			object num = typeof(LicenseInfo).GetMethod("GetLicenseNum", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(license, new object[] { "", digits, demoDefault });

			Assert.Equal(expected, num);
		}
	}

	public class AppDbPatchTests
	{
		static readonly BindingFlags inst = BindingFlags.NonPublic | BindingFlags.Instance;

		static AppDbPatch Patch()
		{
			J3App.Open("CREATE TABLE IF NOT EXISTS db_version (code VARCHAR(10) PRIMARY KEY, ver INT NOT NULL)",
				"CREATE TABLE IF NOT EXISTS db_version_history (code VARCHAR(10), ver INT, ver_name VARCHAR(20), worker_pc_name VARCHAR(50), data_created DATETIME)",
				"INSERT IGNORE INTO db_version VALUES ('main', 131)");
			AppDbPatch patch = new AppDbPatch();
			typeof(AppDbPatch).GetField("m_db", inst).SetValue(patch, GVar.Db);
			typeof(AppDbPatch).GetField("m_myPCName", inst).SetValue(patch, "PC-7");
			return patch;
		}

		static object Call(AppDbPatch patch, string method, params object[] args) => typeof(AppDbPatch).GetMethod(method, inst).Invoke(patch, args);

		/// <summary>
		/// COUNT(*) comes back as a 64-bit integer, so counts are converted to long and compared
		/// with long literals.
		/// </summary>
		static long Count(string sql) => Convert.ToInt64(TestDb.Scalar(sql));

		[Fact]
		public void TheLastStepAddsThePriceTypeAndTheHiddenFlag()
		{
			AppDbPatch patch = Patch();
			TestDb.Exec("CREATE TABLE IF NOT EXISTS salehold (midx INT PRIMARY KEY)");
			// Dropping and recreating multi_price_name removes any hidden column left by an
			// earlier run. The rows are inserted before the step, so the test checks what existing
			// rows receive: an empty pricetype and hidden 0.
			TestDb.Exec("DROP TABLE IF EXISTS multi_price_name");
			TestDb.Exec("CREATE TABLE multi_price_name (code INT PRIMARY KEY)");
			TestDb.Exec("INSERT INTO salehold VALUES (1)");
			TestDb.Exec("INSERT INTO multi_price_name VALUES (1)");

			Assert.Equal(true, Call(patch, "Patch_v133"));

			Assert.Equal("", TestDb.Scalar("SELECT pricetype FROM salehold"));
			Assert.Equal(0L, Convert.ToInt64(TestDb.Scalar("SELECT hidden FROM multi_price_name")));
		}

		[Theory]
		[InlineData(132, 1)]   // a step below the last is logged as '00.00.00' ...
		[InlineData(133, 0)]   // ... the last one is not: CheckDBpatch renames the 'main_' marker into its entry
		public void EachStepRecordsItsVersion(int ver, long historyRows)
		{
			AppDbPatch patch = Patch();

			Assert.Equal(true, Call(patch, "UpdateVerValue", ver));

			Assert.Equal(ver, Convert.ToInt32(TestDb.Scalar("SELECT ver FROM db_version WHERE code = 'main'")));
			Assert.Equal(historyRows, Count($"SELECT COUNT(*) FROM db_version_history WHERE code = 'main' AND ver = {ver} AND ver_name = '00.00.00' AND worker_pc_name = 'PC-7'"));
		}

		[Fact]
		public void TheOrderAddonPatchRunsOnlyWithItsAddonAndOnce()
		{
			AppDbPatch patch = Patch();
			TestDb.Exec("CREATE TABLE IF NOT EXISTS employees (code INT PRIMARY KEY)");
			string column = "SELECT COUNT(*) FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'employees' AND COLUMN_NAME = 'price_info_limit'";

			// Without the addon flag the step adds nothing. With the flag it adds the column and
			// stores "1" under its version key. After the column is dropped, a third call leaves
			// it missing, because the stored version marks the step as done.
			Call(patch, "OrderDevPatch");
			Assert.Equal(0L, Count(column));

			// The flag is shared global state, so finally turns it off again for the other tests.
			GVar.ConfigDB.AddonSionsa8904 = true;
			try
			{
				Call(patch, "OrderDevPatch");
				Assert.Equal(1L, Count(column));
				Assert.Equal("1", GVar.ConfigDB.GetValue("시온산업DB_VER", "0"));

				TestDb.Exec("ALTER TABLE employees DROP COLUMN price_info_limit");
				Call(patch, "OrderDevPatch");
				Assert.Equal(0L, Count(column));
			}
			finally { GVar.ConfigDB.AddonSionsa8904 = false; }
		}
	}

	public class AuthorityPatchTests
	{
		[Fact]
		public void TheJhStepMarksTheCustomersByTheirBusinessNumber()
		{
			// A throwaway database holds a customers table with exactly these columns. finally
			// closes the connection and drops the database even if an assertion fails.
			string name = TestDb.Name + "_jh";
			TestDb.Exec("CREATE DATABASE " + name);
			DbMySQL db = new DbMySQL();
			try
			{
				Assert.True(db.OpenDB(TestDb.Host, name, TestDb.User, TestDb.Password, ";CharSet=utf8;"));
				db.ExecuteNonQuery("CREATE TABLE customers (code INT PRIMARY KEY, comp_name VARCHAR(70) NOT NULL, comp_sn VARCHAR(14) NOT NULL)");
				db.ExecuteNonQuery("INSERT INTO customers VALUES (1, '하나로마트', '800-12-34567'), (2, '8500상사', '123-45-67890'), (3, '농협마트', '899-98-76543')");

				// Customer 2 has a name that starts with digits but a business number that does
				// not match the other two, and it stays unmarked; the mark therefore follows
				// comp_sn, not comp_name.
				typeof(AuthorityPatch).GetMethod("JhServiceAuthority_Det", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new AuthorityPatch(db), new object[] { 1 });

				Assert.Equal("1,3", db.ExecuteScalar("SELECT GROUP_CONCAT(code ORDER BY code) FROM customers WHERE jhtype = 1"));
			}
			finally
			{
				db.CloseDB(true);
				TestDb.Exec("DROP DATABASE " + name);
			}
		}
	}
}
