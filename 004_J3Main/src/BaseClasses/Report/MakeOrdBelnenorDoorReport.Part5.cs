namespace J3Main.BaseClasses.Report
{
    // MakeOrdBelnenorDoorReport: the designer's fifth part is lost. Its plainest form: the cells of the
    // header rows under the title/sign row (sign cells under the approver titles, then document no. and
    // customer, work and delivery dates, the process marks), the footer table, the bands of the report,
    // and the names of the cells the code fills.
    public partial class MakeOrdBelnenorDoorReport
    {
        private void InitializeComponentPart5()
        {
            this.xrTableRow25.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell1, this.xrTableCell2, this.cSign1, this.cSign2, this.cSign3, this.cSign4});
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell15, this.cDocNo, this.xrTableCell20, this.cComp_Name});
            this.xrTableRow12.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell26, this.cDealDate, this.xrTableCell27, this.cDlvDate});
            this.xrTableRow13.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell28, this.cNCT, this.xrTableCell31, this.cForming, this.xrTableCell36, this.cSpot});
            this.xrTableRow14.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell39, this.cPaint, this.xrTableCell43, this.cOut, this.xrTableCell51, this.xrTableCell66});
            this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell68, this.xrTableCell69, this.xrTableCell70, this.xrTableCell71, this.xrTableCell73});
            this.xrTableRow15.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell74, this.xrTableCell77, this.xrTableCell80, this.xrTableCell204, this.xrTableCell213});
            this.xrTable5.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow6, this.xrTableRow15 });
            this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.xrTable5 });
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { this.Detail, this.TopMargin, this.BottomMargin, this.PageHeader, this.PageFooter });
            this.cComp_Name.Name = "cComp_Name";
            this.cDealDate.Name = "cDealDate";
            this.cDlvDate.Name = "cDlvDate";
            this.cDocNo.Name = "cDocNo";
            this.cForming.Name = "cForming";
            this.cNCT.Name = "cNCT";
            this.cOut.Name = "cOut";
            this.cPaint.Name = "cPaint";
            this.cSign1.Name = "cSign1";
            this.cSign2.Name = "cSign2";
            this.cSign3.Name = "cSign3";
            this.cSign4.Name = "cSign4";
            this.cSpot.Name = "cSpot";
            this.xrTable5.Name = "xrTable5";
            this.PageFooter.Name = "PageFooter";
            ((System.ComponentModel.ISupportInitialize)(this.xrTable4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
