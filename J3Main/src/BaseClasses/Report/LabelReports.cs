// 라벨 인쇄: 명세표 품목 라벨, 생산 로트 바코드 라벨, 포장라벨, EO 바코드 용지. Written from their callers, which hand
// them the row(s) to print.
using System.Data;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    /// <summary>
    /// 명세표 품목 라벨 (ReceiptManageUC, 라벨 종류 0): 공급자 상호와 전화, 품명, 규격, 수량.
    /// </summary>
    public class ReceiptLabelPrintReport : XtraReport
    {
        public ReceiptLabelPrintReport(DataRowView _drv, DataRow _office)
        {
            DataTable dt = new DataTable();
            foreach (string col in new[] { "comp_name", "telno1", "pname", "pnorm", "qty" })
                dt.Columns.Add(col, typeof(string));
            dt.Rows.Add(Field(_office, "comp_name"), Field(_office, "telno1"), Field(_drv.Row, "pname"), Field(_drv.Row, "pnorm"), Field(_drv.Row, "qty"));
            ReportLayout.Build(this, string.Empty, string.Empty, dt);
        }

        private static string Field(DataRow _row, string _col)
        {
            return (_row != null && _row.Table.Columns.Contains(_col)) ? _row[_col].ToString() : string.Empty;
        }
    }

    /// <summary>명세표 품목 라벨 (라벨 종류 1): 이 종류만의 양식은 남아 있지 않아 종류 0과 같은 칸으로 찍는다.</summary>
    public class ReceiptLabelPrintReport2 : ReceiptLabelPrintReport
    {
        public ReceiptLabelPrintReport2(DataRowView _drv, DataRow _office) : base(_drv, _office) { }
    }

    /// <summary>생산 로트 바코드 라벨 (lotno 열), 한 장에 하나 (라벨 프린터)</summary>
    public class ProdBarcode : XtraReport
    {
        public ProdBarcode(DataTable _dt) { ReportLayout.BuildLabels(this, _dt, "lotno", 1); }
    }

    /// <summary>생산 로트 바코드 라벨 (lotno 열), 한 장에 8개</summary>
    public class ProdBarcode_8 : XtraReport
    {
        public ProdBarcode_8(DataTable _dt) { ReportLayout.BuildLabels(this, _dt, "lotno", 8); }
    }

    /// <summary>포장라벨 (BritetiaProdPrintManageUC): 넘겨받은 한 줄의 열들</summary>
    public class BritetiaProdPaveReport : XtraReport
    {
        public BritetiaProdPaveReport(DataRow _row)
        {
            DataTable dt = _row.Table.Clone();
            dt.ImportRow(_row);
            ReportLayout.Build(this, "포장라벨", string.Empty, dt);
        }
    }

    /// <summary>
    /// 일반 바코드 용지 종류 4 (EO): 이 용지만의 양식은 남아 있지 않아 가장 가까운 40칸 용지(BarCodePrint_40)로 찍는다.
    /// </summary>
    public class BarCodePrint_EO : BarCodePrint_40
    {
        public BarCodePrint_EO(DataTable _dt, string _sViewTextSettings) : base(_dt, _sViewTextSettings) { }
    }
}
