// 작업지시서 인쇄. Written from their callers (ProdPlanSaveWindow, ProdPlanUC, ProdOrderReportUC, ProdReportUC), which hand
// them a work-order key or a plan date: the orders are read with the columns ProdOrderReportUC lists them with.
using System;
using System.Data;
using System.Data.Common;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    internal static class ProdOrderQuery
    {
        /// <summary>작업지시 목록 (prod_order와 그 계획, 제품, 설비); _where는 @key 파라미터 하나를 쓴다.</summary>
        public static DataTable Get(string _where, object _key)
        {
            string sql = "SELECT a.midx, a.order_no, CONCAT(a.order_no, '_L', a.orderseq) AS order_lot, p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm,"
                + " a.order_qty, CONCAT(b.plandate, ' ', CAST(b.plan_hour as signed INTEGER), '시 ', CAST(b.plan_minute as signed INTEGER), '분') AS plan_hour_s,"
                + " CONCAT(b.plandate_end, ' ', CAST(b.plan_hour_end as signed INTEGER), '시 ', CAST(b.plan_minute_end as signed INTEGER), '분') AS plan_hour_e,"
                + " e.equip_name, b.color_name"
                + " FROM prod_order AS a INNER JOIN prodplan_mmdd AS b ON a.plan_midx = b.midx INNER JOIN product_m AS p ON a.code = p.code"
                + " INNER JOIN equip AS e ON a.equip_code = e.equip_code WHERE " + _where + " ORDER BY a.order_no, a.orderseq";
            return GVar.Db.GetDataTable(sql, new DbParameter[] { GVar.Db.CreateDbParameter("@key", _key) }) ?? new DataTable();
        }
    }

    /// <summary>작업지시서: _bPlanKey false면 _sKey는 작업지시 번호(prod_order.midx), true면 생산계획 번호(plan_midx)</summary>
    public class ProdReportNew1 : XtraReport
    {
        public ProdReportNew1(string _sKey, bool _bPlanKey)
        {
            ReportLayout.Build(this, "작업지시서", string.Empty, ProdOrderQuery.Get(_bPlanKey ? "a.plan_midx = @key" : "a.midx = @key", GMod.ConvertToInt(_sKey)));
        }
    }

    /// <summary>작업지시서: 계획일(_dtDate)의 작업지시 모두. _bReserve: 호출부는 false만 넘긴다.</summary>
    public class ProdOrderReport : XtraReport
    {
        public ProdOrderReport(DateTime _dtDate, bool _bReserve = false)
        {
            ReportLayout.Build(this, "작업지시서", _dtDate.ToString("yyyy-MM-dd"), ProdOrderQuery.Get("b.plandate = @key", _dtDate.Date));
        }
    }
}
