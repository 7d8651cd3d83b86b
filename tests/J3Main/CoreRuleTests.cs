// J3Main's core rules that run without a window: the member login reply (LoginReply), ...
using System;
using J3Main;
using J3Main.DbObject;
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
	}
}
