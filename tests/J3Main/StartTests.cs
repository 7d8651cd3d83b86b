// Tests of the J3Main start's rules that run without a window: the server address file
// (Modules/ServerAddressUtil), the per-user config store (Modules/UserConfig) on MariaDB, and the
// rights of the logged-in user's group (DbObject/Authority; its LoadAllAuthority runs AuthorityPatch,
// which names MessageBox, so only the answers that need no loaded rows are reached).
using System;
using System.IO;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib.DB;
using Xunit;

namespace Tests.J3MainTests
{
	public class ServerAddressTests : IDisposable
	{
		static readonly string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server_address_setting.json");

		public ServerAddressTests() { File.Delete(file); }
		public void Dispose() { File.Delete(file); }

		[Fact]
		public void LoadsTheServersOfTheSavedFile()
		{
			File.WriteAllText(file, "{\"ver\":\"1.2\",\"servers\":[{\"name\":\"백업FTP\",\"host\":\"127.0.0.1\",\"host_back\":\"127.0.0.2\"}]}");

			ServerDataInfo data = ServerAddressUtil.LoadServerData();

			Assert.Equal("1.2", data.ver);
			Assert.Equal("127.0.0.2", data.GetServerByName("백업FTP").host_back);
			Assert.Null(data.GetServerByName("OCR서버"));
		}

		[Theory]
		[InlineData(null)]
		[InlineData("{ not json")]
		public void MissingOrBrokenFileGivesNoServers(string content)
		{
			if (content != null) File.WriteAllText(file, content);

			ServerDataInfo data = ServerAddressUtil.LoadServerData();

			Assert.Equal("0.0", data.ver);
			Assert.Empty(data.servers);
		}

		[Fact]
		public void BrokenFileStopsTheUpdateBeforeAnyRequest()
		{
			File.WriteAllText(file, "{ not json");

			Assert.False(ServerAddressUtil.UpdateSettingFile(string.Empty));
			Assert.Equal("{ not json", File.ReadAllText(file));
		}
	}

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
			int user = new Random().Next(100000, 900000);
			TestDb.Exec($"INSERT INTO user_config VALUES ({user}, 'SaleSaveUC', '정렬', '1'), ({user}, 'OtherUC', '정렬', '2'), ({user + 1}, 'SaleSaveUC', '정렬', '3')");

			UserConfig cfg = new UserConfig(db, user, "SaleSaveUC");

			Assert.Equal("SaleSaveUC", cfg.GetID());
			Assert.Equal("1", cfg.GetValue("정렬", "0"));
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
			Authority auth = new Authority(null, group);

			Assert.Equal(allowed, auth.GetValue(item, AuthorityType.VIEW_OR_USE, false, true));
		}
	}
}
