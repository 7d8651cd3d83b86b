// The J3Main state the tests run on, set as App.OpenMainDb sets it: GVar.Db opened with App's
// connection options on the run's database, GVar.ConfigDB the company options object over it.
// Options.LoadAllOptions itself can't run under Mono (it names AddonRegisterWindow), so ConfigDB
// holds what it leaves for an empty options table (부가세율 10, every add-on off).
using CallaVel.DbObject;
using J3Main;
using J3Main.DbObject;
using MjLib.DB;
using Xunit;

namespace Tests.J3MainTests
{
	static class J3App
	{
		static bool opened;

		public static void Open(params string[] createTables)
		{
			foreach (string sql in createTables)
				TestDb.Exec(sql);
			if (opened) return;
			TestDb.Exec("CREATE TABLE IF NOT EXISTS options (optname VARCHAR(100) NOT NULL PRIMARY KEY, optvalue TEXT)");
			GVar.Db = new DbMySQL();
			Assert.True(GVar.Db.OpenDB(TestDb.Host, TestDb.Name, TestDb.User, TestDb.Password, ";allow user variables=true;CharSet=utf8;default command timeout=0;"));
			GVar.License = new LicenseInfo { IsDemoUser = false };
			GVar.LoginUser = new LoginUserInfo { UserCode = 7, OfficeCode = 1 };
			GVar.ConfigDB = new Options(GVar.Db) { OptVatPercent = 10 };
			opened = true;
		}
	}
}
