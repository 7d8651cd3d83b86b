// J3Main's core rules that run without a window: the member login reply (LoginReply), freeing a seat
// as the "too many users" dialog does (DbMySQL.KillSleepProcess with the licence's sleep timeout), ...
using System;
using J3Main;
using J3Main.DbObject;
using MjLib.DB;
using Xunit;

namespace Tests.J3MainTests
{
	public class CoreRuleTests
	{
		[Fact]
		public void LoginReplyGivesTheRegisteredIdAndItsDatabaseAndLeavesTheExpiryUnknown()
		{
			LicenseInfo license = LoginReply.Read("[ok];id=acme7;name=x;edate=2999-12-31;dbip=10.0.0.1");
			Assert.Equal("acme7", license.RegisterID);
			Assert.Equal("j3_acme7", license.RegisterDbName);
			Assert.True(license.ExpirationDate < DateTime.Today);   // the login's expiry check refuses it

			Assert.Null(LoginReply.Read("[err];msg=비밀번호가 틀립니다;cd=1"));
			Assert.Null(LoginReply.Read("[ok];name=x"));
		}

		[Fact]
		public void FreeingASeatEndsASleepingSessionTheLicenceCountStillCounts()
		{
			// A database of its own, so that only these sessions are in it.
			string name = TestDb.Name + "_seat";
			TestDb.Exec("CREATE DATABASE " + name);
			DbMySQL me = new DbMySQL(), old = new DbMySQL(), a = new DbMySQL(), b = new DbMySQL();
			try
			{
				Assert.True(old.OpenDB(TestDb.Host, name, TestDb.User, TestDb.Password, ";CharSet=utf8;"));
				System.Threading.Thread.Sleep(2200);   // idle past the timeout of 2 s: no longer counted
				foreach (DbMySQL d in new[] { me, a, b })
					Assert.True(d.OpenDB(TestDb.Host, name, TestDb.User, TestDb.Password, ";CharSet=utf8;"));

				// The dialog ends (connected - licensed) sessions: here one of the two counted sleepers.
				Assert.Equal(1, me.KillSleepProcess(2, 1, false));
				string alive = "SELECT COUNT(*) FROM information_schema.PROCESSLIST WHERE COMMAND <> 'Killed' AND ID IN ({0}, {1})";
				Assert.Equal("1", me.ExecuteScalar(string.Format(alive, a.GetConnectionID(), b.GetConnectionID())));
				Assert.Equal("1", me.ExecuteScalar(string.Format(alive, old.GetConnectionID(), 0)));
			}
			finally
			{
				foreach (DbMySQL d in new[] { me, old, a, b }) d.CloseDB(true);
				TestDb.Exec("DROP DATABASE " + name);
			}
		}
	}
}
