// ReportLayout: 디자이너 파일이 없는 목록 보고서들의 가장 평범한 화면 — 제목, 열 머리, 넘겨받은 자료의 열마다
// 데이터 소스에 묶인 칸 한 줄. Used by the report classes written from their callers (the callers hand them the rows).
using System.Data;
using System.Drawing;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    /// <summary>
    /// Lays out the reports built in code. Build fills a report with margin, title, column-caption,
    /// detail and page-number bands and binds it to the table the caller passes. BuildLabels fills
    /// a report with a single detail band holding one Code128 barcode per row. Both add their bands
    /// with AddRange and set DataSource, so each is called once on a new XtraReport from its
    /// constructor, as the picking reports do.
    /// </summary>
    internal static class ReportLayout
    {
        /// <summary>
        /// Title, subtitle, caption table, data table and page info all take this width, so they
        /// line up from band to band.
        /// </summary>
        private const float PAGE_WIDTH = 750F;

        /// <summary>
        /// A4 보고서: 보고서 머리에 제목(과 부제), 쪽 머리에 열 이름, 본문에 _data의 열(_fields; 없으면 모든 열)마다 묶인 칸.
        /// </summary>
        public static DetailBand Build(XtraReport _report, string _title, string _subTitle, DataTable _data, params string[] _fields)
        {
            // With no field list, the table's own columns are used in their order, which is how
            // every picking report calls this. The column names then double as the caption text.
            if (_fields == null || _fields.Length == 0)
            {
                _fields = new string[_data.Columns.Count];
                for (int i = 0; i < _fields.Length; i++)
                    _fields[i] = _data.Columns[i].ColumnName;
            }

            ReportHeaderBand header = new ReportHeaderBand() { Name = "ReportHeader", HeightF = 60F };
            header.Controls.Add(new XRLabel() { Name = "lblTitle", Text = _title, Font = new Font("맑은 고딕", 16F, FontStyle.Bold),
                LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F), SizeF = new SizeF(PAGE_WIDTH, 35F), TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter });
            header.Controls.Add(new XRLabel() { Name = "lblSubTitle", Text = _subTitle ?? string.Empty,
                LocationFloat = new DevExpress.Utils.PointFloat(0F, 35F), SizeF = new SizeF(PAGE_WIDTH, 25F) });

            PageHeaderBand pageHeader = new PageHeaderBand() { Name = "PageHeader", HeightF = 25F };
            DetailBand detail = new DetailBand() { Name = "Detail", HeightF = 25F };
            XRTableRow captionRow = new XRTableRow() { Name = "rowCaption" };
            XRTableRow dataRow = new XRTableRow() { Name = "rowData" };
            foreach (string field in _fields)
            {
                // Caption and data cells are added in the same pass, so the nth caption always
                // sits over the nth data cell. Captions show the raw field name.
                captionRow.Cells.Add(new XRTableCell() { Name = "h_" + field, Text = field, Borders = DevExpress.XtraPrinting.BorderSide.All });
                XRTableCell cell = new XRTableCell() { Name = "c_" + field, Borders = DevExpress.XtraPrinting.BorderSide.All };
                // A field missing from _data still gets a caption and an empty bordered cell,
                // which keeps the columns aligned, but nothing is bound to it.
                if (_data.Columns.Contains(field))
                    cell.DataBindings.Add("Text", _data, field);
                dataRow.Cells.Add(cell);
            }
            XRTable captionTable = new XRTable() { Name = "tblCaption", SizeF = new SizeF(PAGE_WIDTH, 25F) };
            captionTable.Rows.Add(captionRow);
            pageHeader.Controls.Add(captionTable);
            XRTable dataTable = new XRTable() { Name = "tblData", SizeF = new SizeF(PAGE_WIDTH, 25F) };
            dataTable.Rows.Add(dataRow);
            detail.Controls.Add(dataTable);

            PageFooterBand footer = new PageFooterBand() { Name = "PageFooter", HeightF = 25F };
            footer.Controls.Add(new XRPageInfo() { Name = "pageInfo", SizeF = new SizeF(PAGE_WIDTH, 25F), TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter });
            // Bands are added top to bottom: top margin, report header, page header, detail, page
            // footer, bottom margin. The caption row repeats on every page because it sits in the
            // page header.
            _report.Bands.AddRange(new Band[] { new TopMarginBand() { Name = "TopMargin", HeightF = 40F }, header, pageHeader, detail, footer,
                new BottomMarginBand() { Name = "BottomMargin", HeightF = 40F } });
            _report.DataSource = _data;
            _report.PaperKind = System.Drawing.Printing.PaperKind.A4;
            _report.Margins = new System.Drawing.Printing.Margins(40, 40, 40, 40);
            // Returns the detail band so a caller could add controls to each row; the picking
            // reports ignore it.
            return detail;
        }

        /// <summary>
        /// 바코드 라벨: 줄마다 _field 값의 Code128 바코드와 그 글 (_perPage개가 한 쪽을 나눠 쓴다).
        /// </summary>
        public static void BuildLabels(XtraReport _report, DataTable _data, string _field, int _perPage)
        {
            // A fixed height of 1000 is split among _perPage rows. With 4 per page, each detail
            // band is 250 high and the barcode 240, leaving a 10 gap between labels.
            float height = 1000F / _perPage;
            DetailBand detail = new DetailBand() { Name = "Detail", HeightF = height };
            XRBarCode barcode = new XRBarCode() { Name = "xrBarCode1", Symbology = new Code128Generator(), ShowText = true,
                LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F), SizeF = new SizeF(300F, height - 10F) };
            // The barcode's Text is bound to _field, and ShowText prints the same value under the
            // bars.
            barcode.DataBindings.Add("Text", _data, _field);
            detail.Controls.Add(barcode);
            // The label report has no header or footer bands and only 10-high margins, so the
            // detail rows use nearly the whole page.
            _report.Bands.AddRange(new Band[] { new TopMarginBand() { Name = "TopMargin", HeightF = 10F }, detail, new BottomMarginBand() { Name = "BottomMargin", HeightF = 10F } });
            _report.DataSource = _data;
            _report.Margins = new System.Drawing.Printing.Margins(10, 10, 10, 10);
        }
    }
}
