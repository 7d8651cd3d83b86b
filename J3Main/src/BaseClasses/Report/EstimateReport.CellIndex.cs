namespace J3Main.BaseClasses.Report {
    using DevExpress.XtraPrinting;
    
    
    public partial class EstimateReport : DevExpress.XtraReports.UI.XtraReport {
        public enum CellIndex { NO, PNAME, NORM, UNIT, QTY, PACKQTY, DC, PRICE, SUP_AMT, VAT, TOT_AMT, REMARKS, PCODE2 };
    }
}
