// 행삽입 in 생산의뢰 (MakeRequestManageUC) and 생산계획 (MakePlanManageUC). The screens key
// their lines by seq (RefreshSheet's primary key) and keep a trailing entry line; a line inserted above it
// (AddNewRow(pos) -> TableBase.GetNewRow) takes a key below 0, which DeleteDetail drops locally and the
// detail table's insert numbers anew. makerequest_d as AddonRegisterWindow creates it (without its keys).
using System;
using System.Data;
using J3Main;
using J3Main.DbObject;
using Xunit;

namespace Tests.J3MainTests
{
	public class ProductionLineInsertTests
	{
		[Fact]
		public void ARowInsertedAboveTheEntryLineTakesAKeyBelowZeroAndSavesAsTheNextSeq()
		{
			J3App.Open("CREATE TABLE IF NOT EXISTS product_m (code INT PRIMARY KEY)",
				"ALTER TABLE product_m ADD COLUMN IF NOT EXISTS code1 VARCHAR(20) NOT NULL DEFAULT '', ADD COLUMN IF NOT EXISTS code2 VARCHAR(20) NOT NULL DEFAULT ''",
				"CREATE TABLE IF NOT EXISTS makerequest_d (midx INT NOT NULL, seq INT NOT NULL DEFAULT 0, progress_type TINYINT NOT NULL DEFAULT 0, pcode INT NOT NULL, pname VARCHAR(100) NOT NULL DEFAULT '', pnorm VARCHAR(100) NOT NULL DEFAULT '', qty DOUBLE NOT NULL DEFAULT 0, ordqty DOUBLE NOT NULL DEFAULT 0, remarks VARCHAR(100) NOT NULL DEFAULT '', input_type TINYINT NOT NULL DEFAULT 0, data_created DATETIME NOT NULL, data_creator INT NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT 0, PRIMARY KEY (midx, seq))");
			TestDb.Exec("INSERT INTO product_m (code, code1) VALUES (4501, 'P4501'), (4502, 'P4502'), (4503, 'P4503')");
			TestDb.Exec("INSERT INTO makerequest_d (midx, seq, pcode, pname, qty, data_created) VALUES (45, 1, 4501, '두부', 10, NOW()), (45, 2, 4502, '콩물', 5, NOW())");

			// RefreshSheet's detail query and key, then its trailing entry line (AddNewRow())
			MakeRequestDetTable det = new MakeRequestDetTable(GVar.Db);
			DataTable dt = GVar.Db.GetDataTable("select a.*, b.code1 AS pcode1, b.code2 AS pcode2  FROM makerequest_d AS a INNER JOIN product_m AS b ON a.pcode = b.code where a.midx = 45 order by a.seq", true);
			GVar.Db.CreateTablePrimaryKey(dt, "seq");
			DataRow entry = det.GetNewRow(dt);
			entry["midx"] = 45;
			Assert.Equal(0, entry["seq"]);

			// 행삽입 on the second line, twice (AddNewRow(iPos)): keys below 0, no ConstraintException
			DataRow inserted = det.GetNewRow(dt, 1);
			DataRow inserted2 = det.GetNewRow(dt, 1);
			Assert.Equal(-1, inserted["seq"]);
			Assert.Equal(-2, inserted2["seq"]);
			Assert.Same(inserted2, dt.Rows[1]);
			Assert.Same(inserted, dt.Rows[2]);

			// DeleteDetail's unsaved-line branch drops -2 locally
			Assert.True(GVar.Db.DataRowDelete(dt, -2));

			// a product chosen on the inserted line: CellValueChanged saves it through InsertRow as seq 3
			inserted["midx"] = 45; inserted["pcode"] = 4503; inserted["pname"] = "유부"; inserted["qty"] = 2.0;
			inserted["input_type"] = 1; inserted["data_creator"] = 7; inserted["data_updater"] = 7;
			Assert.True(det.InsertRow(inserted, null));
			Assert.Equal(3, inserted["seq"]);
			Assert.Equal(4503, TestDb.Scalar("SELECT pcode FROM makerequest_d WHERE midx = 45 AND seq = 3"));
			Assert.Equal(0, entry["seq"]);
		}
	}
}
