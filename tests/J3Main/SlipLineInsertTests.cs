// 행삽입 in 매출/매입전표 등록 (SaleSaveUC2). Its detail lines are keyed by midx and seq
// (SaleSaveUC2.LoadDetail:1211, midx may be NULL) and end in an entry line of seq 0; AddNewRow(pos) takes a row from
// SaleDetTable.GetNewRow and then copies the neighbour's midx into it (SaleSaveUC2.AddNewRow:174).
using System;
using System.Data;
using J3Main;
using J3Main.DbObject;
using Xunit;

namespace Tests.J3MainTests
{
	public class SlipLineInsertTests
	{
		[Fact]
		public void ALineInsertedInASaleSlipTakesASeqBelowZeroBeforeItGetsTheSlipsMidx()
		{
			J3App.Open();
			SaleDetTable det = new SaleDetTable(GVar.Db, BizMode.SALE);
			DataTable dt = new DataTable();
			foreach (string name in new[] { "midx", "seq", "pcode", "taxno", "tax_type" })
				dt.Columns.Add(name, typeof(int));
			dt.Columns.Add("cost_amt", typeof(double));
			GVar.Db.CreateTablePrimaryKey(dt, new string[] { det.KeyField, det.KeyField2 });
			dt.Columns[det.KeyField].AllowDBNull = true;
			dt.Rows.Add(51, 1, 5101); dt.Rows.Add(51, 2, 5102);

			DataRow entry = det.GetNewRow(dt);          // the trailing entry line
			entry["midx"] = dt.Rows[1]["midx"];
			DataRow inserted = det.GetNewRow(dt, 1);    // 행삽입 on the second line, twice
			inserted["midx"] = dt.Rows[0]["midx"];
			DataRow inserted2 = det.GetNewRow(dt, 1);
			inserted2["midx"] = dt.Rows[0]["midx"];

			Assert.Equal(0, entry["seq"]);
			Assert.Equal(-1, inserted["seq"]);
			Assert.Equal(-2, inserted2["seq"]);
			Assert.Same(inserted, dt.Rows.Find(new object[] { 51, -1 }));
			Assert.Equal(new[] { 1, -2, -1, 2, 0 }, new[] { (int)dt.Rows[0]["seq"], (int)dt.Rows[1]["seq"], (int)dt.Rows[2]["seq"], (int)dt.Rows[3]["seq"], (int)dt.Rows[4]["seq"] });
		}
	}
}
