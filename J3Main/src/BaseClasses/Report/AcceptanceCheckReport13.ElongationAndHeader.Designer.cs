namespace J3Main.BaseClasses.Report {
    /// <summary>
    /// Summary description for AcceptanceCheckReport13.
    /// </summary>
    public partial class AcceptanceCheckReport13 : DevExpress.XtraReports.UI.XtraReport {
        private void InitializeComponentPart4() {
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell63)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell63)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell63)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(1));
            this.xrTableCell63.Weight = 0.086374275287483835;
            ((DevExpress.XtraReports.UI.XRControl)(this.cTensileN)).Borders = ((DevExpress.XtraPrinting.BorderSide)(11));
            ((DevExpress.XtraReports.UI.XRControl)(this.cTensileN)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cTensileN)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.cTensileN)).Name = "cTensileN";
            ((DevExpress.XtraReports.UI.XRControl)(this.cTensileN)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cTensileN)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cTensileN)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cTensileN)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cTensileN)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cTensileN)).Text = "□";
            ((DevExpress.XtraReports.UI.XRControl)(this.cTensileN)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(4));
            this.cTensileN.Weight = 0.021753521183514452;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).Borders = ((DevExpress.XtraPrinting.BorderSide)(14));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).Name = "xrTableCell64";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).Text = "불합격";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell64)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(2));
            this.xrTableCell64.Weight = 0.064620754103969385;
            // 
            // xrTableRow18
            // 
            this.xrTableRow18.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[9] {
            this.xrTableCell73,
            this.xrTableCell74,
            this.xrTableCell75,
            this.xrTableCell76,
            this.cElongation1,
            this.cElongation2,
            this.cElongation3,
            this.cElongationY,
            this.xrTableCell80});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow18)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow18)).Name = "xrTableRow18";
            this.xrTableRow18.Weight = 0.44999999999999973;
            // 
            // xrTableCell73
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).Name = "xrTableCell73";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell73)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell73.Weight = 0.04478666126017682;
            // 
            // xrTableCell74
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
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
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).Text = "연신율\r\n(%)";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell74)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell74.Weight = 0.10236951145183275;
            // 
            // xrTableCell75
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRLabel)(this.xrTableCell75)).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).Name = "xrTableCell75";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).Text = "두께 0.6 ㎜ 이상 ~ 1.0 ㎜ 미만 : (36%) 이상\r\n두께 1.0 ㎜ 이상 ~ 1.6 ㎜ 미만 : (37%) 이상\r" +
                "\n두께 1.6 ㎜ 이상 ~ 2.3 ㎜ 미만 : (38%) 이상";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell75)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell75.Weight = 0.3582932900814145;
            // 
            // xrTableCell76
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell76)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell76)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell76)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell76)).Name = "xrTableCell76";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell76)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell76)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell76)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell76)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell76)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell76)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell76.Weight = 0.083175228054614083;
            // 
            // cElongation1
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation1)).Borders = ((DevExpress.XtraPrinting.BorderSide)(14));
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation1)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation1)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation1)).Name = "cElongation1";
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation1)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation1)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation1)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation1)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation1)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation1)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation1)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(256));
            this.cElongation1.Weight = 0.086374275287483849;
            // 
            // cElongation2
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation2)).Borders = ((DevExpress.XtraPrinting.BorderSide)(14));
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation2)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation2)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation2)).Name = "cElongation2";
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation2)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation2)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation2)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation2)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation2)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation2)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation2)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(256));
            this.cElongation2.Weight = 0.086374275287483849;
            // 
            // cElongation3
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation3)).Borders = ((DevExpress.XtraPrinting.BorderSide)(14));
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation3)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation3)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation3)).Name = "cElongation3";
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation3)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation3)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation3)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation3)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation3)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation3)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongation3)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(256));
            this.cElongation3.Weight = 0.08637427528748383;
            // 
            // cElongationY
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationY)).Borders = ((DevExpress.XtraPrinting.BorderSide)(3));
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationY)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationY)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationY)).Name = "cElongationY";
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationY)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationY)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationY)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationY)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationY)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationY)).Text = "□";
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationY)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(1024));
            this.cElongationY.Weight = 0.021753521183514452;
            // 
            // xrTableCell80
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell80)).Borders = ((DevExpress.XtraPrinting.BorderSide)(6));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell80)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell80)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell80)).Name = "xrTableCell80";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell80)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell80)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell80)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell80)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell80)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell80)).Text = "합   격";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell80)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(512));
            this.xrTableCell80.Weight = 0.064620754103969385;
            // 
            // xrTableRow20
            // 
            this.xrTableRow20.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[9] {
            this.xrTableCell93,
            this.xrTableCell94,
            this.xrTableCell95,
            this.xrTableCell96,
            this.xrTableCell131,
            this.xrTableCell104,
            this.xrTableCell99,
            this.cElongationN,
            this.xrTableCell100});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow20)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow20)).Name = "xrTableRow20";
            this.xrTableRow20.Weight = 0.45000000000000107;
            // 
            // xrTableCell93
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell93)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell93)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell93)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell93)).Name = "xrTableCell93";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell93)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell93)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell93)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell93)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell93)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell93)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell93.Weight = 0.04478666126017682;
            // 
            // xrTableCell94
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell94)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell94)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell94)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell94)).Name = "xrTableCell94";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell94)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell94)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell94)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell94)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell94)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell94)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell94.Weight = 0.10236951145183275;
            // 
            // xrTableCell95
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell95)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell95)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell95)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell95)).Name = "xrTableCell95";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell95)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell95)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell95)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell95)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell95)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell95)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell95.Weight = 0.3582932900814145;
            // 
            // xrTableCell96
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell96)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell96)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell96)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell96)).Name = "xrTableCell96";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell96)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell96)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell96)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell96)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell96)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell96)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell96.Weight = 0.083175228054614083;
            // 
            // xrTableCell131
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).Borders = ((DevExpress.XtraPrinting.BorderSide)(14));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).Name = "xrTableCell131";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell131)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(1));
            this.xrTableCell131.Weight = 0.086374275287483849;
            // 
            // xrTableCell104
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).Borders = ((DevExpress.XtraPrinting.BorderSide)(14));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).Name = "xrTableCell104";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell104)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(1));
            this.xrTableCell104.Weight = 0.086374275287483849;
            // 
            // xrTableCell99
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell99)).Borders = ((DevExpress.XtraPrinting.BorderSide)(14));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell99)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell99)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell99)).Name = "xrTableCell99";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell99)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell99)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell99)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell99)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell99)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell99)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(1));
            this.xrTableCell99.Weight = 0.086374275287483835;
            // 
            // cElongationN
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationN)).Borders = ((DevExpress.XtraPrinting.BorderSide)(11));
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationN)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationN)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationN)).Name = "cElongationN";
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationN)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationN)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationN)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationN)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationN)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationN)).Text = "□";
            ((DevExpress.XtraReports.UI.XRControl)(this.cElongationN)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(4));
            this.cElongationN.Weight = 0.02175352118351445;
            // 
            // xrTableCell100
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell100)).Borders = ((DevExpress.XtraPrinting.BorderSide)(14));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell100)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell100)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell100)).Name = "xrTableCell100";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell100)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell100)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell100)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell100)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell100)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell100)).Text = "불합격";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell100)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(2));
            this.xrTableCell100.Weight = 0.064620754103969385;
            // 
            // TopMargin
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.TopMargin)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.TopMargin)).HeightF = 70F;
            ((DevExpress.XtraReports.UI.XRControl)(this.TopMargin)).Name = "TopMargin";
            ((DevExpress.XtraReports.UI.XRControl)(this.TopMargin)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.TopMargin)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(1));
            // 
            // BottomMargin
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.BottomMargin)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.BottomMargin)).HeightF = 60F;
            ((DevExpress.XtraReports.UI.XRControl)(this.BottomMargin)).Name = "BottomMargin";
            ((DevExpress.XtraReports.UI.XRControl)(this.BottomMargin)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.BottomMargin)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(1));
            // 
            // PageHeader
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.PageHeader)).Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable4,
            this.xrTable3,
            this.hline_pgheader_top,
            this.xrTable2});
            ((DevExpress.XtraReports.UI.XRControl)(this.PageHeader)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.PageHeader)).HeightF = 45F;
            ((DevExpress.XtraReports.UI.XRControl)(this.PageHeader)).Name = "PageHeader";
            // 
            // xrTable4
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable4)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable4)).LocationFloat = new DevExpress.Utils.PointFloat(728F, 0F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable4)).Name = "xrTable4";
            this.xrTable4.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[1] {
            this.xrTableRow19});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable4)).SizeF = new System.Drawing.SizeF(2F, 45F);
            // 
            // xrTableRow19
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow19)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow19)).BorderWidth = 1F;
            this.xrTableRow19.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[1] {
            this.xrTableCell32});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow19)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow19)).Name = "xrTableRow19";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow19)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow19)).StylePriority.UseBorderWidth = false;
            this.xrTableRow19.Weight = 0.022199401145655124;
            // 
            // xrTableCell32
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell32)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell32)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell32)).Name = "xrTableCell32";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell32)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell32)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell32)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell32.Weight = 0.9710741378746898;
            // 
            // xrTable3
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable3)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable3)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable3)).Name = "xrTable3";
            this.xrTable3.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[1] {
            this.xrTableRow9});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable3)).SizeF = new System.Drawing.SizeF(2F, 45F);
            // 
            // xrTableRow9
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow9)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow9)).BorderWidth = 1F;
            this.xrTableRow9.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[1] {
            this.xrTableCell31});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow9)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow9)).Name = "xrTableRow9";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow9)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow9)).StylePriority.UseBorderWidth = false;
            this.xrTableRow9.Weight = 0.025370744166463002;
            // 
            // xrTableCell31
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell31)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell31)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell31)).Name = "xrTableCell31";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell31)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell31)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell31)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell31.Weight = 0.9710741378746898;
            // 
            // hline_pgheader_top
            // 
            this.hline_pgheader_top.Dpi = 100F;
            this.hline_pgheader_top.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.hline_pgheader_top.Name = "hline_pgheader_top";
            this.hline_pgheader_top.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[1] {
            this.xrTableRow8});
            this.hline_pgheader_top.SizeF = new System.Drawing.SizeF(730F, 2F);
            // 
            // xrTableRow8
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow8)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow8)).BorderWidth = 1F;
            this.xrTableRow8.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[1] {
            this.xrTableCell29});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow8)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow8)).Name = "xrTableRow8";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow8)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow8)).StylePriority.UseBorderWidth = false;
            this.xrTableRow8.Weight = 0.019515957051125382;
            // 
            // xrTableCell29
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell29)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell29)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell29)).Name = "xrTableCell29";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell29)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell29)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell29)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell29.Weight = 0.9710741378746898;
            // 
            // xrTable2
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable2)).Borders = ((DevExpress.XtraPrinting.BorderSide)(12));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable2)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable2)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable2)).Name = "xrTable2";
            this.xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[2] {
            this.xrTableRow6,
            this.xrTableRow56});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable2)).SizeF = new System.Drawing.SizeF(730.0001F, 35F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable2)).StylePriority.UseBorders = false;
            // 
            // xrTableRow6
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow6)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[6] {
            this.xrTableCell5,
            this.xrTableCell6,
            this.xrTableCell7,
            this.xrTableCell8,
            this.xrTableCell9,
            this.xrTableCell12});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow6)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow6)).Name = "xrTableRow6";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow6)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow6)).StylePriority.UseBorderWidth = false;
            this.xrTableRow6.Weight = 0.15478112334524252;
            // 
            // xrTableCell5
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).Borders = ((DevExpress.XtraPrinting.BorderSide)(14));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).Name = "xrTableCell5";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).Text = "no";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell5)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell5.Weight = 0.11620971167265517;
            // 
            // xrTableCell6
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).Name = "xrTableCell6";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).Text = "검사항목";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell6)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell6.Weight = 0.26562220158884525;
            // 
            // xrTableCell7
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).Name = "xrTableCell7";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).Text = "품질기준";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell7)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell7.Weight = 0.9296774741751959;
            // 
            // xrTableCell8
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            ((DevExpress.XtraReports.UI.XRLabel)(this.xrTableCell8)).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).Name = "xrTableCell8";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).Text = "검사         조건";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell8.Weight = 0.21581803938486716;
            // 
            // xrTableCell9
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).Borders = ((DevExpress.XtraPrinting.BorderSide)(14));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).Name = "xrTableCell9";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).Text = "측정결과";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell9.Weight = 0.6723561797362801;
            // 
            // xrTableCell12
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).Borders = ((DevExpress.XtraPrinting.BorderSide)(10));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).Name = "xrTableCell12";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).StylePriority.UseBorderWidth = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).Text = "판정";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell12.Weight = 0.22411933575535112;
            // 
            // xrTableRow56
            // 
            this.xrTableRow56.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[8] {
            this.xrTableCell148,
            this.xrTableCell149,
            this.xrTableCell150,
            this.xrTableCell151,
            this.xrTableCell11,
            this.xrTableCell39,
            this.xrTableCell152,
            this.xrTableCell153});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow56)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow56)).Name = "xrTableRow56";
            this.xrTableRow56.Weight = 0.15478112334524252;
            // 
            // xrTableCell148
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).Name = "xrTableCell148";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell148.Weight = 0.11620971167265517;
            // 
            // xrTableCell149
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).Name = "xrTableCell149";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell149.Weight = 0.26562220158884525;
            // 
            // xrTableCell150
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).Name = "xrTableCell150";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell150.Weight = 0.9296774741751959;
            // 
            // xrTableCell151
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).Name = "xrTableCell151";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell151.Weight = 0.21581803938486716;
            // 
            // xrTableCell11
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).Borders = ((DevExpress.XtraPrinting.BorderSide)(14));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).Name = "xrTableCell11";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).Text = "n1";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell11.Weight = 0.22411872599971716;
            // 
            // xrTableCell39
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).Borders = ((DevExpress.XtraPrinting.BorderSide)(14));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).Name = "xrTableCell39";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).Text = "n2";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell39.Weight = 0.22411872686828155;
            // 
            // xrTableCell152
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).Borders = ((DevExpress.XtraPrinting.BorderSide)(14));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).Name = "xrTableCell152";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).Text = "n3";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell152.Weight = 0.22411872686828155;
            // 
            // xrTableCell153
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).Borders = ((DevExpress.XtraPrinting.BorderSide)(14));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).Name = "xrTableCell153";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell153.Weight = 0.22411933575535112;
            // 
            // xrTable1
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable1)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable1)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable1)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable1)).Name = "xrTable1";
            this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[6] {
            this.xrTableRow2,
            this.xrTableRow27,
            this.xrTableRow26,
            this.xrTableRow14,
            this.xrTableRow4,
            this.xrTableRow25});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable1)).SizeF = new System.Drawing.SizeF(730.0001F, 182F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable1)).StylePriority.UseBorders = false;
            // 
            // xrTableRow2
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow2)).Borders = ((DevExpress.XtraPrinting.BorderSide)(0));
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[4] {
            this.cLogo,
            this.clotsize,
            this.xrTableCell26,
            this.xrTableCell2});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow2)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow2)).Name = "xrTableRow2";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow2)).StylePriority.UseBorders = false;
            this.xrTableRow2.Weight = 0.19515956632684894;
            // 
            // cLogo
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).Borders = ((DevExpress.XtraPrinting.BorderSide)(7));
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).Name = "cLogo";
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.cLogo.Weight = 0.97107329710962485;
            // 
            // clotsize
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).Font = new System.Drawing.Font("맑은 고딕", 16.5F, System.Drawing.FontStyle.Bold);
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).Name = "clotsize";
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).RowSpan = 3;
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).Text = "전기아연도금강판(외주) 인수검사 성적서";
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.clotsize.Weight = 3.3088422373486743;
            // 
            // xrTableCell26
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).Borders = ((DevExpress.XtraPrinting.BorderSide)(7));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).Name = "xrTableCell26";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).Text = "작 성";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell26.Weight = 0.4855370689373449;
            // 
            // xrTableCell2
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).Borders = ((DevExpress.XtraPrinting.BorderSide)(7));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).Name = "xrTableCell2";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).Text = "승 인";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell2.Weight = 0.4855370689373449;
            // 
            // xrTableRow27
            // 
            this.xrTableRow27.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[4] {
            this.xrTableCell30,
            this.xrTableCell224,
            this.cSign1,
            this.cSign2});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow27)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow27)).Name = "xrTableRow27";
            this.xrTableRow27.Weight = 0.29273935310591432;
            // 
            // xrTableCell30
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).Borders = ((DevExpress.XtraPrinting.BorderSide)(7));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).Name = "xrTableCell30";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).TextAlignment = ((DevExpress.XtraPrinting.TextAlignment)(32));
            this.xrTableCell30.Weight = 0.97107329710962485;
            // 
            // xrTableCell224
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).Borders = ((DevExpress.XtraPrinting.BorderSide)(15));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).Font = new System.Drawing.Font("맑은 고딕", 18F, System.Drawing.FontStyle.Bold);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).Name = "xrTableCell224";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).StylePriority.UseTextAlignment = false;
        }
    }
}
