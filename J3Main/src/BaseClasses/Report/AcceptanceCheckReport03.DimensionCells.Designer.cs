namespace J3Main.BaseClasses.Report
{
    // AcceptanceCheckReport03: the designer's second part is lost. Its plainest form: the name of each
    // check/value cell no other part names (FindControl looks them up by name) and the cells of the
    // thickness/width rows (Y row: caption cells, three values, the Y mark, the last cell; N row the
    // same with the N mark), laid out as the sibling acceptance reports have these rows.
    public partial class AcceptanceCheckReport03
    {
        private void InitializeComponentPart2()
        {
            this.cAppear3N.Name = "cAppear3N";
            this.cAppearN.Name = "cAppearN";
            this.cThickness1.Name = "cThickness1";
            this.cThickness2.Name = "cThickness2";
            this.cThickness3.Name = "cThickness3";
            this.cThicknessY.Name = "cThicknessY";
            this.cThicknessN.Name = "cThicknessN";
            this.cWidth1.Name = "cWidth1";
            this.cWidth2.Name = "cWidth2";
            this.cWidth3.Name = "cWidth3";
            this.cWidthY.Name = "cWidthY";
            this.xrTableRow52.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell91, this.xrTableCell110, this.xrTableCell143, this.xrTableCell142, this.xrTableCell112, this.xrTableCell113, this.cThickness1, this.cThickness2, this.cThickness3, this.cThicknessY, this.xrTableCell117});
            this.xrTableRow16.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell160, this.xrTableCell161, this.xrTableCell162, this.xrTableCell163, this.xrTableCell164, this.xrTableCell165, this.xrTableCell166, this.xrTableCell167, this.xrTableCell168, this.cThicknessN, this.xrTableCell169});
            this.xrTableRow53.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell118, this.xrTableCell119, this.xrTableCell144, this.xrTableCell145, this.xrTableCell120, this.xrTableCell121, this.cWidth1, this.cWidth2, this.cWidth3, this.cWidthY, this.xrTableCell125});
            this.xrTableRow57.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell170, this.xrTableCell171, this.xrTableCell172, this.xrTableCell173, this.xrTableCell174, this.xrTableCell175, this.xrTableCell176, this.xrTableCell177, this.xrTableCell178, this.cWidthN, this.xrTableCell179});
        }
    }
}
