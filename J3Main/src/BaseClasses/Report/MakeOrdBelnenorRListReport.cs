// MakeOrdBelnenorRListReport: 출고증. Written from its caller (MakeOrdBelnenorReleaseList), which hands it a release number
// and the office: the lines of that release are read as the screen's release detail lists them (sale_ord_d by release_num).
using System.Data;
using System.Data.Common;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public class MakeOrdBelnenorRListReport : XtraReport
    {
        public MakeOrdBelnenorRListReport(string _sReleaseNum, int _iOcode)
        {
            string sql = "SELECT c.comp_name, p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm, p.unit, d.qty"
                + " FROM sale_ord_d AS d INNER JOIN sale_ord_m AS a ON d.midx = a.midx INNER JOIN product_m AS p ON d.pcode = p.code"
                + " INNER JOIN customers AS c ON a.ccode = c.code WHERE d.release_num = @release_num AND a.ocode = @ocode ORDER BY a.ccode, d.midx, d.seq";
            DataTable dt = GVar.Db.GetDataTable(sql, new DbParameter[] { GVar.Db.CreateDbParameter("@release_num", _sReleaseNum), GVar.Db.CreateDbParameter("@ocode", _iOcode) }) ?? new DataTable();
            ReportLayout.Build(this, "출고증", _sReleaseNum, dt);
        }
    }
}
