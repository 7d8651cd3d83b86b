// OrdListReport: 주문 목록 인쇄. Written from its caller (OrderLIstReportUC), which hands it one page of order lines, the page
// text ("1/3"), the customer, the order date, its config key and the total amount.
using System.Data;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public class OrdListReport : XtraReport
    {
        public OrdListReport(DataTable _dt, string _sPage, string _sCompName, string _sOrderDate, string _sConfigKey, string _sTotalAmt)
        {
            ReportLayout.Build(this, _sCompName, string.Format("{0}  {1}  {2}", _sOrderDate, _sTotalAmt, _sPage), _dt);
        }
    }
}
