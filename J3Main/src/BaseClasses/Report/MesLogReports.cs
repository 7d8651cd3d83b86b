// MES 작업일지 인쇄 (절단, 배합, 압출, 조립). Written from their caller (MakeSlipManageUC.MesPrinting), which queries the rows of
// the chosen slips and hands each report its table.
using System.Data;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    /// <summary>절단일지</summary>
    public class CuttingLogReport : XtraReport
    {
        public CuttingLogReport(DataTable _dt) { ReportLayout.Build(this, "절단일지", string.Empty, _dt); }
    }

    /// <summary>배합 작업일지 (호출부에 제목 글이 없다)</summary>
    public class MixtureLogReport : XtraReport
    {
        public MixtureLogReport(DataTable _dt) { ReportLayout.Build(this, string.Empty, string.Empty, _dt); }
    }

    /// <summary>압출 작업일지 (호출부에 제목 글이 없다)</summary>
    public class ExtrusionLogReport : XtraReport
    {
        public ExtrusionLogReport(DataTable _dt) { ReportLayout.Build(this, string.Empty, string.Empty, _dt); }
    }

    /// <summary>조립일지</summary>
    public class AssemblyLogReport : XtraReport
    {
        public AssemblyLogReport(DataTable _dt) { ReportLayout.Build(this, "조립일지", string.Empty, _dt); }
    }
}
