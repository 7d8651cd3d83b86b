// BarCodePrint_Receipt: 영수증·송장에 넣는 바코드 한 장. Written from its callers (ReceiptPrint, SaleOrderSaveUC,
// Cafe24/Godo5 invoice output), which hand it rows of name_1 and pce_bcode_1 and export it to an image.
using System.Data;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public class BarCodePrint_Receipt : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.XRLabel xrName;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode1;

        /// <summary>
        /// _printQty가 1보다 크면 줄마다 그 매수만큼 찍는다.
        /// </summary>
        public BarCodePrint_Receipt(DataTable _dt, int _printQty = 0)
        {
            InitializeComponent();

            // The copy already holds each row once, so the loop appends _printQty − 1 more per
            // row; 0 or 1 adds nothing. Copies go to the end, so rows A and B with _printQty 3
            // print as A, B, A, A, B, B.
            DataTable dt = _dt.Copy();
            foreach (DataRow row in _dt.Rows)
                for (int i = 1; i < _printQty; i++)
                    dt.ImportRow(row);

            this.DataSource = dt;
            // Both bindings point at the expanded table, so each copy gets its own name label and
            // Code128 barcode.
            this.xrName.DataBindings.Add("Text", this.DataSource, "name_1");
            this.xrBarCode1.DataBindings.Add("Text", this.DataSource, "pce_bcode_1");
        }

        private void InitializeComponent()
        {
            this.Detail = new DetailBand() { Name = "Detail", HeightF = 100F };
            this.TopMargin = new TopMarginBand() { Name = "TopMargin", HeightF = 10F };
            this.BottomMargin = new BottomMarginBand() { Name = "BottomMargin", HeightF = 10F };
            this.xrName = new XRLabel() { Name = "xrName", LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F), SizeF = new System.Drawing.SizeF(300F, 20F) };
            this.xrBarCode1 = new XRBarCode() { Name = "xrBarCode1", LocationFloat = new DevExpress.Utils.PointFloat(0F, 20F), SizeF = new System.Drawing.SizeF(300F, 80F), Symbology = new Code128Generator(), ShowText = true };
            this.Detail.Controls.AddRange(new XRControl[] { this.xrName, this.xrBarCode1 });
            this.Bands.AddRange(new Band[] { this.TopMargin, this.Detail, this.BottomMargin });
            this.Margins = new System.Drawing.Printing.Margins(10, 10, 10, 10);
        }
    }
}
