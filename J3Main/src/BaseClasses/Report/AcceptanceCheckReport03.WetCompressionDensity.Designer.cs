namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport03 : DevExpress.XtraReports.UI.XtraReport
    {
        private void InitializeComponentPart4()
        {
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression1)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression1)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression1)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression1)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression1)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression1)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression1)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cCompression1.Weight = 0.086374275287483842D;

            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression2)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression2)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression2)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression2)).Name = "cCompression2";
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression2)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression2)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression2)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression2)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression2)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression2)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression2)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cCompression2.Weight = 0.086374275287483842D;

            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression3)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression3)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression3)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression3)).Name = "cCompression3";
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression3)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression3)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression3)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression3)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression3)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression3)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompression3)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cCompression3.Weight = 0.086374275287483814D;

            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionY)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionY)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionY)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionY)).Name = "cCompressionY";
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionY)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 2, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionY)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionY)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionY)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionY)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionY)).Text = "□";
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionY)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cCompressionY.Weight = 0.02175352118351445D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).Name = "xrTableCell47";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).Text = "합   격";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell47)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            this.xrTableCell47.Weight = 0.064620754103969389D;

            this.xrTableRow12.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
        this.xrTableCell49,
        this.xrTableCell50,
        this.xrTableCell127,
        this.xrTableCell104,
        this.xrTableCell105,
        this.xrTableCell51,
        this.xrTableCell52,
        this.xrTableCell53,
        this.xrTableCell54,
        this.xrTableCell55,
        this.cCompressionN,
        this.xrTableCell56});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow12)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow12)).Name = "xrTableRow12";
            this.xrTableRow12.Weight = 0.44999999999999996D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).Name = "xrTableCell49";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell49)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell49.Weight = 0.0447866612601768D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).Name = "xrTableCell50";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell50)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell50.Weight = 0.1023695114518327D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell127)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell127)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell127)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell127)).Name = "xrTableCell127";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell127)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell127)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell127)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell127)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell127)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell127)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell127.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).Name = "xrTableCell104";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell104.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell105)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell105)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell105)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell105)).Name = "xrTableCell105";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell105)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell105)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell105)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell105)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell105)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell105)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell105.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).Name = "xrTableCell51";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell51)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell51.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).Name = "xrTableCell52";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell52)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell52.Weight = 0.083175228054614077D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell53)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell53)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell53)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell53)).Name = "xrTableCell53";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell53)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell53)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell53)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell53)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell53)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell53)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell53.Weight = 0.086374275287483842D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell54)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell54)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell54)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell54)).Name = "xrTableCell54";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell54)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell54)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell54)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell54)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell54)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell54)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell54.Weight = 0.086374275287483842D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).Name = "xrTableCell55";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell55)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell55.Weight = 0.086374275287483814D;

            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionN)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionN)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionN)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionN)).Name = "cCompressionN";
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionN)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionN)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionN)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionN)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionN)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionN)).Text = "□";
            ((DevExpress.XtraReports.UI.XRControl)(this.cCompressionN)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.cCompressionN.Weight = 0.02175352118351445D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).Name = "xrTableCell56";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).Text = "불합격";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell56)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell56.Weight = 0.06462075410396939D;

            this.xrTableRow17.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
        this.xrTableCell65,
        this.xrTableCell66,
        this.xrTableCell190,
        this.xrTableCell130,
        this.xrTableCell131,
        this.xrTableCell67,
        this.xrTableCell68,
        this.cWCompress1,
        this.cWCompress2,
        this.cWCompress3,
        this.cWCompressY,
        this.xrTableCell72});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow17)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow17)).Name = "xrTableRow17";
            this.xrTableRow17.Weight = 0.44999999999999996D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell65)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell65)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell65)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell65)).Name = "xrTableCell65";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell65)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell65)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell65)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell65)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell65)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell65)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell65.Weight = 0.0447866612601768D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell66)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell66)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell66)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRLabel)(this.xrTableCell66)).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell66)).Name = "xrTableCell66";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell66)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell66)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell66)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell66)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell66)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell66)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell66)).Text = "습압축\r\n강도\r\n(N/㎝²)";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell66)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell66.Weight = 0.1023695114518327D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell190)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell190)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell190)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell190)).Name = "xrTableCell190";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell190)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell190)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell190)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell190)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell190)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell190)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell190)).Text = "0.15 이상";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell190)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell190.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell130)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell130)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell130)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell130)).Name = "xrTableCell130";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell130)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell130)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell130)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell130)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell130)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell130)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell130)).Text = "0.05 이상";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell130)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell130.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).Name = "xrTableCell131";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).Text = "0.01 이상";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell131.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell67)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell67)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell67)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell67)).Name = "xrTableCell67";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell67)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell67)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell67)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell67)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell67)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell67)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell67)).Text = "-";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell67)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell67.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell68)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell68)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell68)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell68)).Name = "xrTableCell68";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell68)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell68)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell68)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell68)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell68)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell68)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell68.Weight = 0.083175228054614077D;

            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress1)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress1)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress1)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress1)).Name = "cWCompress1";
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress1)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress1)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress1)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress1)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress1)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress1)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress1)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cWCompress1.Weight = 0.086374275287483842D;

            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress2)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress2)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress2)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress2)).Name = "cWCompress2";
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress2)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress2)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress2)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress2)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress2)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress2)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress2)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cWCompress2.Weight = 0.086374275287483842D;

            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress3)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress3)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress3)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress3)).Name = "cWCompress3";
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress3)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress3)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress3)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress3)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress3)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress3)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompress3)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cWCompress3.Weight = 0.086374275287483814D;

            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressY)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressY)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressY)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressY)).Name = "cWCompressY";
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressY)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 2, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressY)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressY)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressY)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressY)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressY)).Text = "□";
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressY)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cWCompressY.Weight = 0.02175352118351445D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell72)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell72)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell72)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell72)).Name = "xrTableCell72";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell72)).Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell72)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell72)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell72)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell72)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell72)).Text = "합   격";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell72)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            this.xrTableCell72.Weight = 0.064620754103969389D;

            this.xrTableRow13.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
        this.xrTableCell57,
        this.xrTableCell58,
        this.xrTableCell192,
        this.xrTableCell191,
        this.xrTableCell193,
        this.xrTableCell59,
        this.xrTableCell60,
        this.xrTableCell61,
        this.xrTableCell62,
        this.xrTableCell63,
        this.cWCompressN,
        this.xrTableCell64});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow13)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow13)).Name = "xrTableRow13";
            this.xrTableRow13.Weight = 0.44999999999999996D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell57)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell57)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell57)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell57)).Name = "xrTableCell57";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell57)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell57)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell57)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell57)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell57)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell57)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell57.Weight = 0.0447866612601768D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell58)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell58)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell58)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell58)).Name = "xrTableCell58";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell58)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell58)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell58)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell58)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell58)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell58)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell58.Weight = 0.1023695114518327D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).Name = "xrTableCell192";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell192)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell192.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).Name = "xrTableCell191";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell191)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell191.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell193)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell193)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell193)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell193)).Name = "xrTableCell193";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell193)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell193)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell193)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell193)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell193)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell193)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell193.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell59)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell59)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell59)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell59)).Name = "xrTableCell59";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell59)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell59)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell59)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell59)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell59)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell59)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell59.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell60)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell60)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell60)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell60)).Name = "xrTableCell60";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell60)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell60)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell60)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell60)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell60)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell60)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell60.Weight = 0.083175228054614077D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell61)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell61)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell61)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell61)).Name = "xrTableCell61";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell61)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell61)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell61)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell61)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell61)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell61)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell61.Weight = 0.086374275287483842D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell62)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell62)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell62)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell62)).Name = "xrTableCell62";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell62)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell62)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell62)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell62)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell62)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell62)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell62.Weight = 0.086374275287483842D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell63)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell63)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell63)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell63)).Name = "xrTableCell63";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell63)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell63)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell63)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell63)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell63)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell63)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell63.Weight = 0.086374275287483814D;

            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressN)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressN)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressN)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressN)).Name = "cWCompressN";
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressN)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressN)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressN)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressN)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressN)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressN)).Text = "□";
            ((DevExpress.XtraReports.UI.XRControl)(this.cWCompressN)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.cWCompressN.Weight = 0.02175352118351445D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).Name = "xrTableCell64";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).Text = "불합격";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell64.Weight = 0.06462075410396939D;

            this.xrTableRow18.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
        this.xrTableCell73,
        this.xrTableCell74,
        this.xrTableCell196,
        this.xrTableCell194,
        this.xrTableCell195,
        this.xrTableCell75,
        this.xrTableCell76,
        this.cDensity1,
        this.cDensity2,
        this.cDensity3,
        this.cDensityY,
        this.xrTableCell80});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow18)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow18)).Name = "xrTableRow18";
            this.xrTableRow18.Weight = 0.44999999999999973D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).Name = "xrTableCell73";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell73.Weight = 0.0447866612601768D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRLabel)(this.xrTableCell74)).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).Name = "xrTableCell74";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).Text = "밀도\r\n(㎏/㎝³)";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell74.Weight = 0.1023695114518327D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell196)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell196)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell196)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell196)).Name = "xrTableCell196";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell196)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell196)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell196)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell196)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell196)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell196)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell196)).Text = "65 이하";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell196)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell196.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell194)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell194)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell194)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell194)).Name = "xrTableCell194";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell194)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell194)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell194)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell194)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell194)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell194)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell194)).Text = "50 이하";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell194)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell194.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell195)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell195)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell195)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell195)).Name = "xrTableCell195";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell195)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell195)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell195)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell195)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell195)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell195)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell195)).Text = "50 이하";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell195)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell195.Weight = 0.08957332252035362D;

            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).Name = "xrTableCell75";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).StylePriority.UsePadding = false;
        }
    }
}
