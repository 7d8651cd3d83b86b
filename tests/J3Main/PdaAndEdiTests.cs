// The CJ EDI database link (ModOracleConn) as the pick confirmation's EDI print calls it: the CJ
// server can't be had here, so its way up to that boundary (settings, the Oracle stand-in's refusal).
using System;
using System.Data;
using J3Main;
using J3Main.BaseClasses;
using MjLib;
using Xunit;

namespace Tests.J3MainTests
{
	public class PdaAndEdiTests
	{
		public PdaAndEdiTests()
		{
			J3App.Open();
		}

		[Fact]
		public void CjEdiWithoutItsServerGivesTheReasonOnTheRowAndIssuesNoNumber()
		{
			DataRow row = ModGodo5.GetGodo5CjDeliveryEmptyTable().NewRow();
			row["CUST_ID"] = "30001234";
			row["CUST_USE_NO"] = "15;1";

			GVar.ConfigDB.SetValue("CJ택배EDI서버", "");
			Assert.False(ModOracleConn.OpenDb_OPENDBT());
			Assert.Equal("CJ택배 EDI DB접속정보를 가져오지 못하였습니다.", ModOracleConn.CheckCjinvc_No(row));

			GVar.ConfigDB.SetValue("CJ택배EDI서버", "127.0.0.1:1521/OPENDBT");
			GVar.ConfigDB.SetValue("CJ택배EDIID", "edi");
			GVar.ConfigDB.SetValue("CJ택배EDIPASS", Crypto.EncryptAES128("pw", GVar.CRYPT_KEY));
			Assert.False(ModOracleConn.OpenDb_OPENDBT());
			Assert.StartsWith("CJ택배 EDI DB접속에 실패하였습니다.", ModOracleConn.CheckCjinvc_No(row));
			Assert.False(ModOracleConn.SaveCjRcpt(row));
			Assert.Throws<InvalidOperationException>(() => ModOracleConn.GetInvcUseYn("123456789011"));

			ModOracleConn.CloseDb_OPENDBT();
			Assert.Equal(ModOracleConn.NOT_CONNECTED, ModOracleConn.CheckCjinvc_No(row));
		}
	}
}
