using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MySqlConnector;
using ValdeTra;
using Xunit;

namespace Tests.ValdeTra
{
	/// <summary>
	/// The MES collector (003): one collection pass of DataCollect, started by the real MainFrom as
	/// the program starts it, against two fresh databases (main and MES) loaded from ValdeTra/schema.
	/// MainFrom is a Windows Forms form and DataCollect reports through its Invoke, so these tests need
	/// an X display (run under xvfb-run).
	/// </summary>
	public class ValdeTraTests
	{
		static readonly string MainDb = TestDb.Name + "_vt";
		static readonly string MesDb = TestDb.Name + "_vtmes";
		static readonly string Schema = Path.Combine(Path.GetDirectoryName(typeof(ValdeTraTests).Assembly.Location), "..", "..", "..", "ValdeTra", "schema");

		static ValdeTraTests()
		{
			AppDomain.CurrentDomain.DomainUnload += (s, e) => Exec("DROP DATABASE IF EXISTS `" + MainDb + "`; DROP DATABASE IF EXISTS `" + MesDb + "`", null);
		}

		static void Exec(string sql, string db)
		{
			using (var c = new MySqlConnection(TestDb.ServerConnectionString + (db == null ? "" : ";Database=" + db)))
			{
				c.Open();
				using (var cmd = new MySqlCommand(sql, c)) cmd.ExecuteNonQuery();
			}
		}

		static object Scalar(string sql, string db)
		{
			using (var c = new MySqlConnection(TestDb.ServerConnectionString + ";Database=" + db))
			{
				c.Open();
				using (var cmd = new MySqlCommand(sql, c)) return cmd.ExecuteScalar();
			}
		}

		static global::MjLib.DB.DbMySQL Open(string db)
		{
			var d = new global::MjLib.DB.DbMySQL();
			Assert.True(d.OpenDB(TestDb.Host, db, TestDb.User, TestDb.Password, ";allow user variables=true;CharSet=utf8;default command timeout=0;"));
			return d;
		}

		/// <summary>
		/// Fresh main and MES databases: schema, a finished product 101 (box 12, bowl 5) made of 201 and 202,
		/// customer 7, production sync on; MES lots 1 and 2 flagged and lot 3 not, all dated today.
		/// </summary>
		static void Seed(string options, int daysBack = 0)
		{
			Exec("DROP DATABASE IF EXISTS `" + MainDb + "`; DROP DATABASE IF EXISTS `" + MesDb + "`; CREATE DATABASE `" + MainDb + "` CHARACTER SET utf8mb4; CREATE DATABASE `" + MesDb + "` CHARACTER SET utf8mb4", null);
			Exec(File.ReadAllText(Path.Combine(Schema, "main.sql")), MainDb);
			Exec(File.ReadAllText(Path.Combine(Schema, "mes.sql")), MesDb);
			Exec("INSERT INTO options VALUES ('MES자동수집생산동기화여부', '1')" + options + ";"
				+ "INSERT INTO product_m (code, code1, name, packqty, bowlpackqty, mj_lot_yn) VALUES (101, 'P101', '두부', 12, 5, 1), (201, 'M201', '대두', 0, 0, 1), (202, 'M202', '응고제', 0, 0, 0);"
				+ "INSERT INTO product_d (pcode, ocode, buyprice, makeprice) VALUES (101, 1, 0, 900), (201, 1, 2000, 0), (202, 1, 10, 0);"
				+ "INSERT INTO customers (code) VALUES (7);"
				// material lot S-9: 10 in rack 3 (entered first), 10 in rack 0
				+ "INSERT INTO mj_lot_stock (dealdate, ocode, pcode, scode, rcode, lot_code, f_qty, c_qty, in_type) VALUES (NOW(), 1, 201, 1, 3, 'S-9', 10, 10, 1), (NOW(), 1, 201, 1, 0, 'S-9', 10, 10, 1)", MainDb);
			Exec("INSERT INTO make_lot_m (lidx, dealdate, mft_name, ccode, line_name, mj_sync_flag) VALUES"
				+ " (1, CURDATE() - INTERVAL " + daysBack + " DAY, '1공장', 7, 'A라인', 1), (2, CURDATE(), '1공장', NULL, 'B라인', 1), (3, CURDATE(), '1공장', NULL, 'A라인', 0);"
				+ "INSERT INTO make_lot_d (ldidx, lidx, lot_code, pcode, real_make_qty) VALUES (11, 1, 'L-001', 101, 29), (12, 2, 'L-002', 101, 40), (13, 3, 'L-003', 101, 50);"
				+ "INSERT INTO make_bom_d (ldidx, bom_ccode, bom_qty, real_bom_qty, bom_lotcode) VALUES (11, 201, 3, 3.2, 'S-9'), (11, 202, 50, 48, NULL), (12, 201, 4, 4, NULL), (13, 201, 5, 5, NULL)", MesDb);
			MySqlConnection.ClearAllPools();
		}

		/// <summary>
		/// Opens the databases and reads the add-ons as Program.Main does, shows MainFrom (which starts
		/// DataCollect.RepairMainStart on its worker thread), pumps the form until the pass is over and
		/// the loop rests, then stops the worker. Returns the form's status line and newest list line.
		/// </summary>
		static string[] RunOnePass()
		{
			GVar.logGlobal = new global::MjLib.LogFile(Path.Combine(Path.GetTempPath(), MainDb + ".log"));
			GVar.Db = Open(MainDb);
			GVar.Db_Mes = Open(MesDb);
			Program.SetAddonOptions();

			using (var form = new MainFrom())
			{
				form.Show();
				var worker = (Thread)typeof(MainFrom).GetField("m_thread", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
				DateTime until = DateTime.Now.AddSeconds(30);
				while (form.Controls["lblMsg"].Text != "휴식중..." && DateTime.Now < until)
				{
					Application.DoEvents();
					Thread.Sleep(20);
				}
				worker.Abort();
				while (worker.IsAlive)
				{
					Application.DoEvents();
				}
				var list = (ListBox)form.Controls["lstMsg"];
				string[] shown = { form.Controls["lblMsg"].Text, list.Items.Count > 0 ? list.Items[0].ToString() : "" };
				form.Close();
				Program.CloseMainDb_Total();
				return shown;
			}
		}

		static object Main(string sql) => Scalar(sql, MainDb);

		// The job: both flagged lots become production records (box/bowl/piece split, materials, unit price),
		// stock moves (product in, materials out), each is linked and flipped to 2; the unflagged lot stays.
		[Fact]
		public void CollectsFlaggedLotsIntoProductionRecords()
		{
			Seed("");
			string[] shown = RunOnePass();

			Assert.Equal("휴식중...", shown[0]);
			Assert.EndsWith("MES 자료 수집중", shown[1]);
			Assert.Equal("1:2,2:2,3:0", Scalar("SELECT GROUP_CONCAT(lidx, ':', mj_sync_flag ORDER BY lidx) FROM make_lot_m", MesDb));
			Assert.Equal("1:1,2:2", Main("SELECT GROUP_CONCAT(midx, ':', lidx ORDER BY midx) FROM mes_make_link"));
			// 29 = 2 boxes of 12 + 1 bowl of 5; 40 = 3 boxes + 4 pieces
			Assert.Equal("1/7/101/29/2/1/0,2/-/101/40/3/0/4", Main("SELECT GROUP_CONCAT(CONCAT_WS('/', midx, IFNULL(ccode, '-'), pcode, qty, qty_box, qty_bowl, qty_ea) ORDER BY midx) FROM makelist_m"));
			Assert.Equal("1/1/201/3.2/2000,1/2/202/48/10,2/1/201/4/2000", Main("SELECT GROUP_CONCAT(CONCAT_WS('/', midx, seq, pcode, qty, price) ORDER BY midx, seq) FROM makelist_d"));
			Assert.Equal(6880.0 / 29, (double)Main("SELECT price FROM makelist_m WHERE midx = 1"), 6);
			Assert.Equal("101:69,201:-7.2,202:-48", Main("SELECT GROUP_CONCAT(pcode, ':', qty ORDER BY pcode) FROM stock_current"));
		}

		// A made qty with a fraction enters stock as made, not rounded.
		[Fact]
		public void FractionalMadeQtyEntersStockAsMade()
		{
			Seed("");
			Exec("UPDATE make_lot_d SET real_make_qty = 29.5 WHERE ldidx = 11", MesDb);
			RunOnePass();

			Assert.Equal(69.5, (double)Main("SELECT qty FROM stock_current WHERE pcode = 101"));
		}

		// Lot management (addon_로트번호관리) and WMS (addon_WMS관리옵션) from the options: with lots on, the made
		// lot enters lot stock (in_type 5, linked from makelist_m) and 3.2 of material lot S-9 is drawn, first
		// entered first; with WMS on too, only from the line's rack (0); with lots off, no lot rows at all.
		[Theory]
		[InlineData(false, false, null, 0, "10/10")]     // c_qty of S-9 in rack 0 / rack 3
		[InlineData(true, false, "L-001", 1, "10/6.8")]
		[InlineData(true, true, "L-001", 1, "6.8/10")]
		public void LotStockFollowsLotAndWmsOptions(bool lot, bool wms, string lotCode, long made, string materialLeft)
		{
			Seed((lot ? ", ('addon_로트번호관리', '250510')" : "") + (wms ? ", ('addon_WMS관리옵션', '202201')" : ""));
			RunOnePass();

			Assert.Equal(lotCode, Main("SELECT lot_code FROM makelist_m WHERE midx = 1") as string);
			Assert.Equal(made, Main("SELECT COUNT(*) FROM mj_lot_stock a INNER JOIN makelist_m m ON m.mj_lot_midx = a.midx WHERE a.in_type = 5 AND a.lot_code = 'L-001' AND a.c_qty = 29 AND a.link_key_mast = '1'"));
			Assert.Equal(materialLeft, Main("SELECT GROUP_CONCAT(c_qty ORDER BY rcode SEPARATOR '/') FROM mj_lot_stock WHERE lot_code = 'S-9'"));
			Assert.Equal(made, Main("SELECT COUNT(*) FROM makelist_d_mj_lot WHERE midx = 1 AND seq = 1 AND lot_code = 'S-9' AND qty = 3.2"));
		}

		// The collection period (MES자동수집기간, days back from today; -1 when missing): a lot dated before it
		// is not collected and keeps its flag.
		[Theory]
		[InlineData("", 3, "1:1,2:2,3:0", 1)]
		[InlineData(", ('MES자동수집기간', '-7')", 3, "1:2,2:2,3:0", 2)]
		[InlineData(", ('MES자동수집기간', '-7')", 8, "1:1,2:2,3:0", 1)]
		[InlineData(", ('MES자동수집기간', '')", 0, "1:2,2:2,3:0", 2)]     // not a number: -1
		public void CollectsWithinThePeriodFromTheOptions(string options, int daysBack, string flags, long records)
		{
			Seed(options, daysBack);
			RunOnePass();

			Assert.Equal(flags, Scalar("SELECT GROUP_CONCAT(lidx, ':', mj_sync_flag ORDER BY lidx) FROM make_lot_m", MesDb));
			Assert.Equal(records, Main("SELECT COUNT(*) FROM makelist_m"));
		}

		// Nothing to collect: production sync off (its option missing is seeded as '0'), or no lot flagged.
		[Theory]
		[InlineData("DELETE FROM options", null, "1:1,2:1,3:0")]
		[InlineData(null, "UPDATE make_lot_m SET mj_sync_flag = 0", "1:0,2:0,3:0")]
		public void NothingToCollect(string mainSql, string mesSql, string flags)
		{
			Seed("");
			if (mainSql != null) Exec(mainSql, MainDb);
			if (mesSql != null) Exec(mesSql, MesDb);
			RunOnePass();

			Assert.Equal(flags, Scalar("SELECT GROUP_CONCAT(lidx, ':', mj_sync_flag ORDER BY lidx) FROM make_lot_m", MesDb));
			Assert.Equal(0L, Main("SELECT COUNT(*) FROM makelist_m"));
			Assert.Equal(0L, Main("SELECT COUNT(*) FROM mes_make_link"));
		}
	}
}
