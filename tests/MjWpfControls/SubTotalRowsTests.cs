// The subtotal and total rows MjDataGrid adds to report tables (SubTotalRows, free of WPF types).
using System.Data;
using System.Linq;
using MjWpfControls;
using Xunit;

namespace Tests.MjWpfControlsTests
{
    public class SubTotalRowsTests
    {
        static DataTable Sales()
        {
            var t = new DataTable();
            t.Columns.Add("cust", typeof(string));
            t.Columns.Add("day", typeof(string));
            t.Columns.Add("name", typeof(string));
            t.Columns.Add("qty", typeof(double));
            // Rows of the same customer, and of the same day within a customer, sit next to each
            // other.
            foreach (var r in new[] { new object[] { "A", "d1", "x", 1.0 }, new object[] { "A", "d1", "y", 2.0 }, new object[] { "A", "d2", "z", 4.0 }, new object[] { "B", "d1", "w", 8.0 } })
                t.Rows.Add(r);
            return t;
        }

        static string Lines(DataTable t)
        {
            // isSubTotal is not one of Sales' columns; it appears after AddSubTotals and AddTotal
            // run. Data rows read 0, subtotals 1 and the total 2.
            return string.Join("|", t.Rows.Cast<DataRow>().Select(r => r["isSubTotal"] + ":" + r["name"] + ":" + r["qty"]));
        }

        [Fact]
        public void SubtotalsCloseEachGroupAndTheTotalCountsDataRowsOnly()
        {
            var t = Sales();
            SubTotalRows.AddSubTotals(t, new[] { "cust" }, new[] { "qty" }, "소계", "name", false);
            // The total sums data rows only: 1 + 2 + 4 + 8 = 15, not the 30 that adding in the
            // subtotals would give.
            SubTotalRows.AddTotal(t, new[] { "qty" }, "합계", "name");
            Assert.Equal("0:x:1|0:y:2|0:z:4|1:소계:7|0:w:8|1:소계:8|2:합계:15", Lines(t));
        }

        [Fact]
        public void CoarserSubtotalsComeAfterTheFinerOnesOfTheirGroup()
        {
            var t = Sales();
            SubTotalRows.AddSubTotals(t, new[] { "cust", "day" }, new[] { "qty" }, "일계", "name", false);
            // Each customer subtotal goes after that customer's day subtotals. It sums only data
            // rows, so A gives 7, not the 14 it would give with its day subtotals added in.
            SubTotalRows.AddSubTotals(t, new[] { "cust" }, new[] { "qty" }, "업체계", "name", false);
            Assert.Equal("0:x:1|0:y:2|1:일계:3|0:z:4|1:일계:4|1:업체계:7|0:w:8|1:일계:8|1:업체계:8", Lines(t));
        }
    }
}
