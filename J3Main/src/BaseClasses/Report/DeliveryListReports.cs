// 배송(피킹) 목록 인쇄. Written from their callers (the delivery-list screens), which hand each report one group of rows,
// the slip keys of the group (they mark those slips printed themselves) and the grid's font size.
using System.Data;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    internal static class DeliveryListLayout
    {
        /// <summary>목록 본문 글자 크기를 화면 표의 크기로</summary>
        public static void Build(XtraReport _report, string _title, string _sub, DataTable _dt, string _sFontSize)
        {
            DetailBand detail = ReportLayout.Build(_report, _title, _sub, _dt);
            float size = (float)GMod.ConvertToDouble(_sFontSize);
            if (size <= 0) return;
            foreach (XRControl table in detail.Controls)
                foreach (XRTableRow row in ((XRTable)table).Rows)
                    foreach (XRTableCell cell in row.Cells)
                        cell.Font = new System.Drawing.Font("맑은 고딕", size);
        }
    }

    public class ZalletraDeliveryListReport : XtraReport
    {
        public ZalletraDeliveryListReport(DataTable _dt, string _sKey, string _sFontSize) { DeliveryListLayout.Build(this, "배송목록", string.Empty, _dt, _sFontSize); }
    }

    public class MelsaviaListReport : XtraReport
    {
        public MelsaviaListReport(DataTable _dt, string _sKey, string _sFontSize) { DeliveryListLayout.Build(this, "배송목록", string.Empty, _dt, _sFontSize); }
    }

    /// <summary>피킹목록 (A4)</summary>
    public class MarsaDeliveryListReport : XtraReport
    {
        public MarsaDeliveryListReport(DataTable _dt, string _sKey, string _sFontSize) { DeliveryListLayout.Build(this, "피킹목록", string.Empty, _dt, _sFontSize); }
    }

    /// <summary>배송목록; _iType: 호출부의 두 목록 (0, 1); _sDealDate: "(시작 ~ 끝)"</summary>
    public class IxradexShippingListReport : XtraReport
    {
        public IxradexShippingListReport(DataTable _dt, int _iType, string _sDealDate, string _sFontSize) { DeliveryListLayout.Build(this, "배송목록", _sDealDate, _dt, _sFontSize); }
    }
}
