// AcntReport: 회계전표 인쇄. Written from its callers (AcntBookSaveUC, AcntBookMultiPrintWindow, AcntBookManageUC), which hand
// it the slip head (dealdate, dealnum, comp_name, remarks, data_creator_name, data_created_m), its lines and the print settings
// ("회계전표_..." options).
using System.Collections.Generic;
using System.Data;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public class AcntReport : XtraReport
    {
        public AcntReport(DataTable _dtMst, DataTable _dtDet, Dictionary<string, object> _items)
        {
            string sub = string.Empty;
            if (_dtMst != null && _dtMst.Rows.Count > 0)
            {
                DataRow mst = _dtMst.Rows[0];
                sub = string.Format("{0:yyyy-MM-dd} {1} {2} {3}", mst["dealdate"], mst["dealnum"], mst["comp_name"], mst["remarks"]);
                object showCreated;
                // 회계전표_등록일시표시: 작성자와 등록일시를 부제에 붙인다
                if (_items != null && _items.TryGetValue("회계전표_등록일시표시", out showCreated) && GMod.ConvertToBool(showCreated))
                    sub += string.Format("  {0} {1:yyyy-MM-dd HH:mm}", mst["data_creator_name"], mst["data_created_m"]);
            }
            ReportLayout.Build(this, "회계전표", sub, _dtDet);
        }
    }
}
