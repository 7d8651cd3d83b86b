// HasConTractReport: 견적서(계약) 인쇄. Written from its caller (EstimateSaveUC), which hands it the estimate head, its
// lines, the title and the print settings.
using System.Collections.Generic;
using System.Data;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public class HasConTractReport : XtraReport
    {
        public HasConTractReport(DataRow _dtRowMst, DataTable _dtTableDet, string _sTitle, Dictionary<string, object> _items)
        {
            string sub = string.Empty;
            if (_dtRowMst != null && _dtRowMst.Table.Columns.Contains("dealdate"))
                sub = string.Format("{0:yyyy-MM-dd}", _dtRowMst["dealdate"]);
            ReportLayout.Build(this, _sTitle, sub, _dtTableDet);
        }
    }
}
