// The card terminal (VAN) steps of PosVanCommonWindow that run here. ModVan itself (the *_TEXT layouts and the
// *_RECVTEXT readers) can't load under Mono: its request type is PosVanCommonWindow.VanRequestType, nested in a
// WPF Window. What runs: the frame the KSNET payment sends a request text in, and the vanindata request row the
// window inserts, updates and deletes.
using System.Data;
using System.Text;
using J3Main;
using J3Main.BaseClasses;
using J3Main.DbObject;
using Xunit;

namespace Tests.J3MainTests
{
	public class VanTextTests
	{
		[Fact]
		public void AKsnetRequestTextGoesToTheTerminalFramedWithItsLengthAndLrc()
		{
			string text = "a100  000011000000001000000000000000000000" + "               " + "0001";   // KS_KCP card approval of 11000, VAT 1000

			byte[] frame = ModksNet_Dongle.MakeTextPacket(text);

			Assert.Equal("\x02" + "0062" + text + "\x03" + "\x77", Encoding.ASCII.GetString(frame));   // STX, length + 1, text, ETX, XOR of length..ETX
		}

		[Fact]
		public void TheLengthOfAKsnetTextWithKoreanCountsItsBytesNotItsCharacters()
		{
			byte[] frame = ModksNet_Dongle.MakeTextPacket("상품A");   // 5 bytes in code page 949

			Assert.Equal("0006", Encoding.ASCII.GetString(frame, 1, 4));   // the text's bytes + 1
		}

		[Fact]
		public void TheRequestRowTheWindowInsertsIsTheOneItsUpdateAndDeleteFind()
		{
			J3App.Open("CREATE TABLE IF NOT EXISTS vanindata (code INT AUTO_INCREMENT PRIMARY KEY, ocode INT, dealidx INT, cashcard INT, sno VARCHAR(100), cardno VARCHAR(100), price DOUBLE, vat DOUBLE, allot VARCHAR(2), agreeno VARCHAR(20), agreedate VARCHAR(20), cashtype INT, data_creator INT, data_updater INT)");
			VanInDataTable table = new VanInDataTable(GVar.Db);
			DataTable vanInTable = GVar.Db.GetDataTable("SELECT * FROM vanindata where code = -1", true, false);   // as ModVan.SetVanSetup reads it
			vanInTable.Columns.Add("cnDealidx");                                                                    // as SetVanDB adds it
			DataRow vanIn = table.GetNewRow(vanInTable);
			vanIn["price"] = 5000; vanIn["vat"] = 455;

			Assert.True(table.InsertRow(vanInTable.Rows[0], true));   // DbInsertVanIn
			string code = vanIn["code"].ToString();
			vanIn["agreeno"] = "30012345";
			Assert.True(table.UpdateRow(vanInTable.Rows[0], true));   // DbUpdateVanIn, after the reply
			Assert.Equal("30012345", TestDb.Scalar("SELECT agreeno FROM vanindata WHERE code = " + code));

			Assert.True(table.DeleteRow(code, false));                 // DbDeleteVanIn, when the payment fails
			Assert.Equal(0L, TestDb.Scalar("SELECT COUNT(*) FROM vanindata WHERE code = " + code));
		}
	}
}
