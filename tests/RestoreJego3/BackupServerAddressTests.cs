extern alias RestoreJego3;

using System;
using System.IO;
using System.Text;
using Xunit;
using ServerAddressUtil = RestoreJego3::J3Main.Modules.ServerAddressUtil;

namespace Tests.RestoreJego3
{
	/// <summary>
	/// The restore downloads from the "백업FTP" host of server_address_setting.json beside the
	/// program; a missing or broken file leaves no entry, so the built-in address is used.
	/// </summary>
	public class BackupServerAddressTests
	{
		[Theory]
		[InlineData("{\"ver\":\"1.2\",\"servers\":[{\"name\":\"정품확인_2차\",\"host\":\"127.0.0.2\"},{\"name\":\"백업FTP\",\"host\":\"127.0.0.1\"}]}", "127.0.0.1")]
		[InlineData("{\"ver\":\"1.2\",\"servers\":[{\"name\":\"정품확인_2차\",\"host\":\"127.0.0.2\"}]}", null)]
		[InlineData("{not json", null)]
		[InlineData(null, null)]
		public void BackupFtpHostComesFromTheSettingFile(string json, string host)
		{
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server_address_setting.json");
			try
			{
				if (json != null)
					File.WriteAllText(path, json, Encoding.UTF8);
				var server = ServerAddressUtil.LoadServerData().GetServerByName("백업FTP");
				Assert.Equal(host, server?.host);
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}
