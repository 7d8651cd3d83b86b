// BritetiaEstimateReport: 전용 견적서 인쇄. Written from its caller (EstimateSaveUC.EstimatePrint_Britetia), which hands it the
// estimate number (estimate_m.midx), whether only the blank form is wanted, and the design mode of one database user.
using System.Data;
using System.Data.Common;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public class BritetiaEstimateReport : XtraReport
    {
        /// <param name="_bFormOnly">true: 자료 없이 양식만 (빈 견적서)</param>
        /// <param name="_bDesignMode">호출부가 한 DB 사용자에게만 켜는 디자인 모드: 이 보고서에서는 화면 구성이 같다</param>
        public BritetiaEstimateReport(string _sMidx, bool _bFormOnly, bool _bDesignMode)
        {
            DbParameter[] prms = { GVar.Db.CreateDbParameter("@midx", GMod.ConvertToInt(_sMidx)) };
            DataTable det = GVar.Db.GetDataTable("SELECT pname, pnorm, unit, qty, price, sup_amt, vat, tot_amt, remarks FROM estimate_d"
                + " WHERE midx = @midx" + (_bFormOnly ? " AND 1 = 0" : string.Empty) + " ORDER BY seq", prms) ?? new DataTable();
            string sub = string.Empty;
            if (!_bFormOnly)
            {
                DataRow mst = GVar.Db.GetDataTable("SELECT estidate, comp_name, title FROM estimate_m WHERE midx = @midx",
                    new DbParameter[] { GVar.Db.CreateDbParameter("@midx", GMod.ConvertToInt(_sMidx)) }) is DataTable m && m.Rows.Count > 0 ? m.Rows[0] : null;
                if (mst != null)
                    sub = string.Format("{0:yyyy-MM-dd} {1} {2}", mst["estidate"], mst["comp_name"], mst["title"]);
            }
            ReportLayout.Build(this, "견적서", sub, det);
        }
    }
}
