// A BOM exported to Excel (BomListManageUC.SetBoxTrees btnExcel_Click through TreeViewDataConverter) whose tree is
// more than ten levels deep.
using System.Data;
using J3Main;
using J3Main.BaseClasses;
using Xunit;

namespace Tests.J3MainTests
{
	public class BomExcelExportTests
	{
		[Fact]
		public void ABomDeeperThanTenLevelsIsExportedWithTheFirstTenLevelsOfEachPath()
		{
			BomListTreeObject top = new BomListTreeObject(1, 1, "L1", 1, 0, 1, "", "", "");
			BomListTreeObject node = top;
			for (int lv = 2; lv <= 12; lv++)
			{
				BomListTreeObject child = new BomListTreeObject(lv, lv, "L" + lv, lv, lv - 1, 1, "", "", "");
				node.Children.Add(child);
				node = child;
			}

			DataTable dt = new TreeViewDataConverter().ConvertTreeViewDataToDataTable(new[] { top });

			Assert.Equal(12, dt.Rows.Count);
			Assert.Equal("L12", dt.Rows[11]["name"]);
			Assert.Equal("L10", dt.Rows[11]["Level10"]);
		}
	}
}
