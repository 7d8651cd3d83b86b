/*
 * Merges the rows of two DataTables into a new table, or returns the first table itself when the
 * second has no rows.
 */
using System.Data;
using System.Linq;
using System.Windows;

namespace J3Main {
    /// <summary>
    /// 품목별입출고현황 컨트롤
    /// </summary>
    public partial class ProductIOReportUC : MdiChildCommon {
        #region 검색조건, 컨트롤 정보 가져오기
        private DataTable Union(DataTable First, DataTable Second) {
            // Guarantees a non-empty sequence, since CopyToDataTable throws on none.
            if (Second.Rows.Count > 0) {
                // Union compares DataRow instances by reference, so rows with equal values from
                // different tables are both kept.
                DataTable rn = First.AsEnumerable().Union(Second.AsEnumerable()).CopyToDataTable();
                return rn;
            }
            return First;
        }
        #endregion
    }
}
