// CustomerLedgerListReport: 거래처 원장 목록 인쇄. Written from its callers (CustomerLedgerReportUC, CustomerLedgerReportUC_XAML),
// which hand it the ledger rows shown on screen, the slip kind, the office and the title.
using System.Data;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public class CustomerLedgerListReport : XtraReport
    {
        /// <param name="_bizMode">매출/매입 원장</param>
        /// <param name="_iOcode">사업장 코드: 부제에 사업장 이름</param>
        /// <param name="_bAllColumns">true: 원장의 모든 열을 찍는다 (호출부는 늘 true)</param>
        public CustomerLedgerListReport(DataTable _dtTable, BizMode _bizMode, int _iOcode, string _sTitle, bool _bAllColumns)
        {
            object office = GVar.Db.ExecuteScalarObject("SELECT comp_name FROM offices WHERE code = @code",
                new System.Data.Common.DbParameter[] { GVar.Db.CreateDbParameter("@code", _iOcode) });
            ReportLayout.Build(this, _sTitle, office == null ? string.Empty : office.ToString(), _dtTable);
        }
    }
}
