namespace J3Main.BaseClasses.Report {
    partial class AcceptanceCheckReport03 {

        #region Designer generated code

        /// <summary> 
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
    private void InitializeComponentPart3 ()
    {
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell178)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell178)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell178)).Name = "xrTableCell178";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell178)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell178)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell178)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell178)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell178)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell178)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell178.Weight = 0.08637427528748381;
      ((DevExpress.XtraReports.UI.XRControl)(this.cWidthN)).Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
      ((DevExpress.XtraReports.UI.XRControl)(this.cWidthN)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.cWidthN)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
      ((DevExpress.XtraReports.UI.XRControl)(this.cWidthN)).Name = "cWidthN";
      ((DevExpress.XtraReports.UI.XRControl)(this.cWidthN)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.cWidthN)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cWidthN)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cWidthN)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cWidthN)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cWidthN)).Text = "□";
      ((DevExpress.XtraReports.UI.XRControl)(this.cWidthN)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
      this.cWidthN.Weight = 0.02175352118351445;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell179)).Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Right;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell179)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell179)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell179)).Name = "xrTableCell179";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell179)).Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell179)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell179)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell179)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell179)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell179)).Text = "불합격";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell179)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
      this.xrTableCell179.Weight = 0.06462075410396939;
      // 
      // xrTableRow55
      // 
      this.xrTableRow55.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell134,
            this.xrTableCell135,
            this.xrTableCell146,
            this.xrTableCell147,
            this.xrTableCell136,
            this.xrTableCell137,
            this.cLength1,
            this.cLength2,
            this.cLength3,
            this.cLengthY,
            this.xrTableCell141});
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow55)).Dpi = 100F;
      this.xrTableRow55.Name = "xrTableRow55";
      this.xrTableRow55.Weight = 0.37500000000000022;
      // 
      // xrTableCell134
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell134)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell134)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell134)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell134)).Name = "xrTableCell134";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell134)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell134)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell134)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell134)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell134)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell134)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell134.Weight = 0.0447866612601768;
      // 
      // xrTableCell135
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell135)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell135)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell135)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell135)).Name = "xrTableCell135";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell135)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell135)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell135)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell135)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell135)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell135)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell135.Weight = 0.1023695114518327;
      // 
      // xrTableCell146
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell146)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell146)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell146)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell146)).Name = "xrTableCell146";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell146)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell146)).RowSpan = 2;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell146)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell146)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell146)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell146)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell146)).Text = "길이";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell146)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell146.Weight = 0.07677713358887454;
      // 
      // xrTableCell147
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).Name = "xrTableCell147";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).RowSpan = 2;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell147)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell147.Weight = 0.14075807824626996;
      // 
      // xrTableCell136
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell136)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell136)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell136)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell136)).Name = "xrTableCell136";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell136)).Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell136)).RowSpan = 2;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell136)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell136)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell136)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell136)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell136)).Text = "± 1";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell136)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
      this.xrTableCell136.Weight = 0.14075807824626996;
      // 
      // xrTableCell137
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell137)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell137)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell137)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell137)).Name = "xrTableCell137";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell137)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell137)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell137)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell137)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell137)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell137)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell137.Weight = 0.08317522805461408;
      // 
      // cLength1
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength1)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength1)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength1)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength1)).Name = "cLength1";
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength1)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength1)).RowSpan = 2;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength1)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength1)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength1)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength1)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength1)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.cLength1.Weight = 0.08637427528748384;
      // 
      // cLength2
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength2)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength2)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength2)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength2)).Name = "cLength2";
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength2)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength2)).RowSpan = 2;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength2)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength2)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength2)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength2)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength2)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.cLength2.Weight = 0.08637427528748384;
      // 
      // cLength3
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength3)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength3)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength3)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength3)).Name = "cLength3";
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength3)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength3)).RowSpan = 2;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength3)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength3)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength3)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength3)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLength3)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.cLength3.Weight = 0.08637427528748381;
      // 
      // cLengthY
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthY)).Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthY)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthY)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthY)).Name = "cLengthY";
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthY)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 2, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthY)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthY)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthY)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthY)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthY)).Text = "□";
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthY)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
      this.cLengthY.Weight = 0.02175352118351445;
      // 
      // xrTableCell141
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell141)).Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell141)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell141)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell141)).Name = "xrTableCell141";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell141)).Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 1, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell141)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell141)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell141)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell141)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell141)).Text = "합   격";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell141)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
      this.xrTableCell141.Weight = 0.06462075410396939;
      // 
      // xrTableRow58
      // 
      this.xrTableRow58.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell180,
            this.xrTableCell181,
            this.xrTableCell182,
            this.xrTableCell183,
            this.xrTableCell184,
            this.xrTableCell185,
            this.xrTableCell186,
            this.xrTableCell187,
            this.xrTableCell188,
            this.cLengthN,
            this.xrTableCell189});
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow58)).Dpi = 100F;
      this.xrTableRow58.Name = "xrTableRow58";
      this.xrTableRow58.Weight = 0.37500000000000044;
      // 
      // xrTableCell180
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell180)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell180)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell180)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell180)).Name = "xrTableCell180";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell180)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell180)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell180)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell180)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell180)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell180)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell180.Weight = 0.0447866612601768;
      // 
      // xrTableCell181
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell181)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell181)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell181)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell181)).Name = "xrTableCell181";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell181)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell181)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell181)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell181)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell181)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell181)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell181.Weight = 0.1023695114518327;
      // 
      // xrTableCell182
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell182)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell182)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell182)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell182)).Name = "xrTableCell182";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell182)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell182)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell182)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell182)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell182)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell182)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell182.Weight = 0.07677713358887454;
      // 
      // xrTableCell183
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell183)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell183)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell183)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell183)).Name = "xrTableCell183";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell183)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell183)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell183)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell183)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell183)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell183)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell183.Weight = 0.14075807824626996;
      // 
      // xrTableCell184
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell184)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell184)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell184)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell184)).Name = "xrTableCell184";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell184)).Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell184)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell184)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell184)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell184)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell184)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
      this.xrTableCell184.Weight = 0.14075807824626996;
      // 
      // xrTableCell185
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell185)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell185)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell185)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell185)).Name = "xrTableCell185";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell185)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell185)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell185)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell185)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell185)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell185)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell185.Weight = 0.08317522805461408;
      // 
      // xrTableCell186
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell186)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell186)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell186)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell186)).Name = "xrTableCell186";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell186)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell186)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell186)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell186)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell186)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell186)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell186.Weight = 0.08637427528748384;
      // 
      // xrTableCell187
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell187)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell187)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell187)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell187)).Name = "xrTableCell187";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell187)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell187)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell187)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell187)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell187)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell187)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell187.Weight = 0.08637427528748384;
      // 
      // xrTableCell188
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell188)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell188)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell188)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell188)).Name = "xrTableCell188";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell188)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell188)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell188)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell188)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell188)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell188)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell188.Weight = 0.08637427528748381;
      // 
      // cLengthN
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthN)).Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthN)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthN)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthN)).Name = "cLengthN";
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthN)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthN)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthN)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthN)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthN)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthN)).Text = "□";
      ((DevExpress.XtraReports.UI.XRControl)(this.cLengthN)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
      this.cLengthN.Weight = 0.02175352118351445;
      // 
      // xrTableCell189
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell189)).Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Right;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell189)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell189)).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell189)).Name = "xrTableCell189";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell189)).Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell189)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell189)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell189)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell189)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell189)).Text = "불합격";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell189)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
      this.xrTableCell189.Weight = 0.06462075410396939;
      // 
      // xrTableRow54
      // 
      this.xrTableRow54.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell126,
            this.xrTableCell128,
            this.xrTableCell129,
            this.xrTableCell132,
            this.xrTableCell133});
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow54)).Dpi = 100F;
      this.xrTableRow54.Name = "xrTableRow54";
      this.xrTableRow54.Weight = 0.37499999999999994;
      // 
      // xrTableCell126
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell126)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell126)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell126)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell126)).Name = "xrTableCell126";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell126)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell126)).RowSpan = 10;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell126)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell126)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell126)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell126)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell126)).Text = "3";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell126)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell126.Weight = 0.0447866612601768;
      // 
      // xrTableCell128
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell128)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell128)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell128)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell128)).Name = "xrTableCell128";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell128)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell128)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell128)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell128)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell128)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell128)).Text = "허니콤";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell128)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell128.Weight = 0.4606628015332472;
      // 
      // xrTableCell129
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell129)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell129)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell129)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRLabel)(this.xrTableCell129)).Multiline = true;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell129)).Name = "xrTableCell129";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell129)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell129)).RowSpan = 10;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell129)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell129)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell129)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell129)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell129)).Text = "체크검사\r\n\r\nn = 1\r\nAc = 0\r\nRe = 1\r\n\r\n1회/년\r";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell129)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell129.Weight = 0.08317522805461408;
      // 
      // xrTableCell132
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell132)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell132)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell132)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell132)).Name = "xrTableCell132";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell132)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell132)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell132)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell132)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell132)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell132)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell132.Weight = 0.2591228258624515;
      // 
      // xrTableCell133
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).Name = "xrTableCell133";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell133)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell133.Weight = 0.08637427528748384;
      // 
      // xrTableRow5
      // 
      this.xrTableRow5.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell1,
            this.xrTableCell10,
            this.xrTableCell48,
            this.xrTableCell17,
            this.xrTableCell20,
            this.xrTableCell14,
            this.xrTableCell16,
            this.xrTableCell21,
            this.xrTableCell22});
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow5)).Dpi = 100F;
      this.xrTableRow5.Name = "xrTableRow5";
      this.xrTableRow5.Weight = 0.37499999999999994;
      // 
      // xrTableCell1
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell1)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell1)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell1)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell1)).Name = "xrTableCell1";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell1)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell1)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell1)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell1)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell1)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell1)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell1.Weight = 0.0447866612601768;
      // 
      // xrTableCell10
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell10)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell10)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell10)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell10)).Name = "xrTableCell10";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell10)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell10)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell10)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell10)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell10)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell10)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell10.Weight = 0.1023695114518327;
      // 
      // xrTableCell48
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell48)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell48)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell48)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell48)).Name = "xrTableCell48";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell48)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell48)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell48)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell48)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell48)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell48)).Text = "1종";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell48)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell48.Weight = 0.08957332252035362;
      // 
      // xrTableCell17
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell17)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell17)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell17)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell17)).Name = "xrTableCell17";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell17)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell17)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell17)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell17)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell17)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell17)).Text = "2종";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell17)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell17.Weight = 0.08957332252035362;
      // 
      // xrTableCell20
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell20)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell20)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell20)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell20)).Name = "xrTableCell20";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell20)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell20)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell20)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell20)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell20)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell20)).Text = "3종";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell20)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell20.Weight = 0.08957332252035362;
      // 
      // xrTableCell14
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell14)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell14)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell14)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell14)).Name = "xrTableCell14";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell14)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell14)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell14)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell14)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell14)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell14)).Text = "4종";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell14)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell14.Weight = 0.08957332252035362;
      // 
      // xrTableCell16
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell16)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell16)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell16)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell16)).Name = "xrTableCell16";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell16)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell16)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell16)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell16)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell16)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell16)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell16.Weight = 0.08317522805461408;
      // 
      // xrTableCell21
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell21)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell21)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell21)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell21)).Name = "xrTableCell21";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell21)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell21)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell21)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell21)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell21)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell21)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell21.Weight = 0.2591228258624515;
      // 
      // xrTableCell22
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell22)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell22)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell22)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell22)).Name = "xrTableCell22";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell22)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell22)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell22)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell22)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell22)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell22)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell22.Weight = 0.08637427528748384;
      // 
      // xrTableRow11
      // 
      this.xrTableRow11.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell37,
            this.xrTableCell38,
            this.xrTableCell103,
            this.xrTableCell101,
            this.xrTableCell102,
            this.xrTableCell42,
            this.xrTableCell43,
            this.cCompression1,
            this.cCompression2,
            this.cCompression3,
            this.cCompressionY,
            this.xrTableCell47});
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow11)).Dpi = 100F;
      this.xrTableRow11.Name = "xrTableRow11";
      this.xrTableRow11.Weight = 0.44999999999999996;
      // 
      // xrTableCell37
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).Name = "xrTableCell37";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell37)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell37.Weight = 0.0447866612601768;
      // 
      // xrTableCell38
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRLabel)(this.xrTableCell38)).Multiline = true;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).Name = "xrTableCell38";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).RowSpan = 2;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).Text = "압축강도\r\n(N/㎝²)";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell38)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell38.Weight = 0.1023695114518327;
      // 
      // xrTableCell103
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell103)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell103)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell103)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell103)).Name = "xrTableCell103";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell103)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell103)).RowSpan = 2;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell103)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell103)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell103)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell103)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell103)).Text = "0.60 이상";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell103)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell103.Weight = 0.08957332252035362;
      // 
      // xrTableCell101
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell101)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell101)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell101)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell101)).Name = "xrTableCell101";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell101)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell101)).RowSpan = 2;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell101)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell101)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell101)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell101)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell101)).Text = "0.40 이상";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell101)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell101.Weight = 0.08957332252035362;
      // 
      // xrTableCell102
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell102)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell102)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell102)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell102)).Name = "xrTableCell102";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell102)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell102)).RowSpan = 2;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell102)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell102)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell102)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell102)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell102)).Text = "0.20 이상";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell102)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell102.Weight = 0.08957332252035362;
      // 
      // xrTableCell42
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).Name = "xrTableCell42";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).RowSpan = 2;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).Text = "0.10 이상";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell42)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell42.Weight = 0.08957332252035362;
      // 
      // xrTableCell43
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).Name = "xrTableCell43";
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).StylePriority.UseBorders = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).StylePriority.UseFont = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).StylePriority.UsePadding = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).StylePriority.UseTextAlignment = false;
      ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell43)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
      this.xrTableCell43.Weight = 0.08317522805461408;
      // 
      // cCompression1
      // 
      ((DevExpress.XtraReports.UI.XRControl)(this.cCompression1)).Borders = DevExpress.XtraPrinting.BorderSide.All;
      ((DevExpress.XtraReports.UI.XRControl)(this.cCompression1)).Dpi = 100F;
      ((DevExpress.XtraReports.UI.XRControl)(this.cCompression1)).Font = new System.Drawing.Font("맑은 고딕", 9F);
      ((DevExpress.XtraReports.UI.XRControl)(this.cCompression1)).Name = "cCompression1";
    }

        #endregion
    }
}
