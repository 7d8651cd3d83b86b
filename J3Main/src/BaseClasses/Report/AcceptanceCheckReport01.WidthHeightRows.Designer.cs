namespace J3Main.BaseClasses.Report
{
    using DevExpress.XtraReports.UI;
    using DevExpress.XtraPrinting;
    
    
    /// <summary>
    /// AcceptanceCheckReport01에 대한 요약 설명입니다.
    /// </summary>
    public partial class AcceptanceCheckReport01 : DevExpress.XtraReports.UI.XtraReport
    {
        #region 디자이너에서 생성한 코드

        /// <summary> 
        /// 디자이너 지원에 필요한 메서드입니다. 이 메서드의 내용을 
        /// 코드 편집기로 수정하지 마세요.
        /// </summary>
        private void InitializeComponentPart2()
        {
			// 
			// xrTableCell158
			// 
			this.xrTableCell158.Dpi = 100F;
			this.xrTableCell158.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell158.Name = "xrTableCell158";
			this.xrTableCell158.Padding = new PaddingInfo(0, 0, 1, 0, 100F);
			this.xrTableCell158.StylePriority.UseBorders = false;
			this.xrTableCell158.StylePriority.UseFont = false;
			this.xrTableCell158.StylePriority.UsePadding = false;
			this.xrTableCell158.StylePriority.UseTextAlignment = false;
			this.xrTableCell158.Text = "부적합";
			this.xrTableCell158.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			this.xrTableCell158.Weight = 0.06462075410396938D;
			// 
			// cAppearN
			// 
			this.cAppearN.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cAppearN.Dpi = 100F;
			this.cAppearN.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.cAppearN.Name = "cAppearN";
			this.cAppearN.Padding = new PaddingInfo(0, 0, 1, 0, 100F);
			this.cAppearN.StylePriority.UseBorders = false;
			this.cAppearN.StylePriority.UseFont = false;
			this.cAppearN.StylePriority.UsePadding = false;
			this.cAppearN.StylePriority.UseTextAlignment = false;
			this.cAppearN.Text = "□";
			this.cAppearN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.cAppearN.Weight = 0.021753521183514448D;
			// 
			// xrTableCell159
			// 
			this.xrTableCell159.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell159.Dpi = 100F;
			this.xrTableCell159.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell159.Name = "xrTableCell159";
			this.xrTableCell159.Padding = new PaddingInfo(0, 0, 1, 0, 100F);
			this.xrTableCell159.StylePriority.UseBorders = false;
			this.xrTableCell159.StylePriority.UseFont = false;
			this.xrTableCell159.StylePriority.UsePadding = false;
			this.xrTableCell159.StylePriority.UseTextAlignment = false;
			this.xrTableCell159.Text = "불합격";
			this.xrTableCell159.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			this.xrTableCell159.Weight = 0.06462075410396939D;
			// 
			// xrTableRow52
			// 
			this.xrTableRow52.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell91,
            this.xrTableCell110,
            this.xrTableCell143,
            this.xrTableCell112,
            this.xrTableCell113,
            this.cWidth1,
            this.cWidth2,
            this.cWidth3,
            this.cWidthY,
            this.xrTableCell117});
			this.xrTableRow52.Dpi = 100F;
			this.xrTableRow52.Name = "xrTableRow52";
			this.xrTableRow52.Weight = 0.375D;
			// 
			// xrTableCell91
			// 
			this.xrTableCell91.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell91.Dpi = 100F;
			this.xrTableCell91.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell91.Name = "xrTableCell91";
			this.xrTableCell91.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell91.RowSpan = 6;
			this.xrTableCell91.StylePriority.UseBorders = false;
			this.xrTableCell91.StylePriority.UseFont = false;
			this.xrTableCell91.StylePriority.UsePadding = false;
			this.xrTableCell91.StylePriority.UseTextAlignment = false;
			this.xrTableCell91.Text = "2";
			this.xrTableCell91.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell91.Weight = 0.0447866612601768D;
			// 
			// xrTableCell110
			// 
			this.xrTableCell110.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell110.Dpi = 100F;
			this.xrTableCell110.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell110.Multiline = true;
			this.xrTableCell110.Name = "xrTableCell110";
			this.xrTableCell110.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell110.RowSpan = 6;
			this.xrTableCell110.StylePriority.UseBorders = false;
			this.xrTableCell110.StylePriority.UseFont = false;
			this.xrTableCell110.StylePriority.UsePadding = false;
			this.xrTableCell110.StylePriority.UseTextAlignment = false;
			this.xrTableCell110.Text = "치수\r\n(㎜)";
			this.xrTableCell110.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell110.Weight = 0.1023695114518327D;
			// 
			// xrTableCell143
			// 
			this.xrTableCell143.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right)
						| DevExpress.XtraPrinting.BorderSide.Top);
			this.xrTableCell143.Dpi = 100F;
			this.xrTableCell143.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell143.Name = "xrTableCell143";
			this.xrTableCell143.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell143.RowSpan = 2;
			this.xrTableCell143.StylePriority.UseBorders = false;
			this.xrTableCell143.StylePriority.UseFont = false;
			this.xrTableCell143.StylePriority.UsePadding = false;
			this.xrTableCell143.StylePriority.UseTextAlignment = false;
			this.xrTableCell143.Text = "폭";
			this.xrTableCell143.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell143.Weight = 0.07677713358887453D;
			// 
			// xrTableCell112
			// 
			this.xrTableCell112.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right)
						| DevExpress.XtraPrinting.BorderSide.Top);
			this.xrTableCell112.Dpi = 100F;
			this.xrTableCell112.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell112.Name = "xrTableCell112";
			this.xrTableCell112.Padding = new PaddingInfo(3, 0, 0, 0, 100F);
			this.xrTableCell112.RowSpan = 2;
			this.xrTableCell112.StylePriority.UseBorders = false;
			this.xrTableCell112.StylePriority.UseFont = false;
			this.xrTableCell112.StylePriority.UsePadding = false;
			this.xrTableCell112.StylePriority.UseTextAlignment = false;
			this.xrTableCell112.Text = "± 2";
			this.xrTableCell112.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell112.Weight = 0.2815161564925399D;
			// 
			// xrTableCell113
			// 
			this.xrTableCell113.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell113.Dpi = 100F;
			this.xrTableCell113.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell113.Name = "xrTableCell113";
			this.xrTableCell113.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell113.StylePriority.UseBorders = false;
			this.xrTableCell113.StylePriority.UseFont = false;
			this.xrTableCell113.StylePriority.UsePadding = false;
			this.xrTableCell113.StylePriority.UseTextAlignment = false;
			this.xrTableCell113.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell113.Weight = 0.08317522805461408D;
			// 
			// cWidth1
			// 
			this.cWidth1.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right)
						| DevExpress.XtraPrinting.BorderSide.Top);
			this.cWidth1.Dpi = 100F;
			this.cWidth1.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cWidth1.Name = "cWidth1";
			this.cWidth1.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.cWidth1.RowSpan = 2;
			this.cWidth1.StylePriority.UseBorders = false;
			this.cWidth1.StylePriority.UseFont = false;
			this.cWidth1.StylePriority.UsePadding = false;
			this.cWidth1.StylePriority.UseTextAlignment = false;
			this.cWidth1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cWidth1.Weight = 0.08637427528748384D;
			// 
			// cWidth2
			// 
			this.cWidth2.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right)
						| DevExpress.XtraPrinting.BorderSide.Top);
			this.cWidth2.Dpi = 100F;
			this.cWidth2.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cWidth2.Name = "cWidth2";
			this.cWidth2.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.cWidth2.RowSpan = 2;
			this.cWidth2.StylePriority.UseBorders = false;
			this.cWidth2.StylePriority.UseFont = false;
			this.cWidth2.StylePriority.UsePadding = false;
			this.cWidth2.StylePriority.UseTextAlignment = false;
			this.cWidth2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cWidth2.Weight = 0.08637427528748384D;
			// 
			// cWidth3
			// 
			this.cWidth3.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right)
						| DevExpress.XtraPrinting.BorderSide.Top);
			this.cWidth3.Dpi = 100F;
			this.cWidth3.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cWidth3.Name = "cWidth3";
			this.cWidth3.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.cWidth3.RowSpan = 2;
			this.cWidth3.StylePriority.UseBorders = false;
			this.cWidth3.StylePriority.UseFont = false;
			this.cWidth3.StylePriority.UsePadding = false;
			this.cWidth3.StylePriority.UseTextAlignment = false;
			this.cWidth3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cWidth3.Weight = 0.08637427528748381D;
			// 
			// cWidthY
			// 
			this.cWidthY.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
			this.cWidthY.Dpi = 100F;
			this.cWidthY.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.cWidthY.Name = "cWidthY";
			this.cWidthY.Padding = new PaddingInfo(0, 0, 0, 1, 100F);
			this.cWidthY.StylePriority.UseBorders = false;
			this.cWidthY.StylePriority.UseFont = false;
			this.cWidthY.StylePriority.UsePadding = false;
			this.cWidthY.StylePriority.UseTextAlignment = false;
			this.cWidthY.Text = "□";
			this.cWidthY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
			this.cWidthY.Weight = 0.02175352118351445D;
			// 
			// xrTableCell117
			// 
			this.xrTableCell117.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
			this.xrTableCell117.Dpi = 100F;
			this.xrTableCell117.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell117.Name = "xrTableCell117";
			this.xrTableCell117.Padding = new PaddingInfo(0, 0, 0, 1, 100F);
			this.xrTableCell117.StylePriority.UseBorders = false;
			this.xrTableCell117.StylePriority.UseFont = false;
			this.xrTableCell117.StylePriority.UsePadding = false;
			this.xrTableCell117.StylePriority.UseTextAlignment = false;
			this.xrTableCell117.Text = "합   격";
			this.xrTableCell117.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
			this.xrTableCell117.Weight = 0.06462075410396939D;
			// 
			// xrTableRow16
			// 
			this.xrTableRow16.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell160,
            this.xrTableCell161,
            this.xrTableCell162,
            this.xrTableCell164,
            this.xrTableCell165,
            this.xrTableCell166,
            this.xrTableCell167,
            this.xrTableCell168,
            this.cWidthN,
            this.xrTableCell169});
			this.xrTableRow16.Dpi = 100F;
			this.xrTableRow16.Name = "xrTableRow16";
			this.xrTableRow16.Weight = 0.375D;
			// 
			// xrTableCell160
			// 
			this.xrTableCell160.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell160.Dpi = 100F;
			this.xrTableCell160.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell160.Name = "xrTableCell160";
			this.xrTableCell160.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell160.StylePriority.UseBorders = false;
			this.xrTableCell160.StylePriority.UseFont = false;
			this.xrTableCell160.StylePriority.UsePadding = false;
			this.xrTableCell160.StylePriority.UseTextAlignment = false;
			this.xrTableCell160.Text = "xrTableCell160";
			this.xrTableCell160.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell160.Weight = 0.0447866612601768D;
			// 
			// xrTableCell161
			// 
			this.xrTableCell161.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell161.Dpi = 100F;
			this.xrTableCell161.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell161.Name = "xrTableCell161";
			this.xrTableCell161.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell161.StylePriority.UseBorders = false;
			this.xrTableCell161.StylePriority.UseFont = false;
			this.xrTableCell161.StylePriority.UsePadding = false;
			this.xrTableCell161.StylePriority.UseTextAlignment = false;
			this.xrTableCell161.Text = "xrTableCell161";
			this.xrTableCell161.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell161.Weight = 0.1023695114518327D;
			// 
			// xrTableCell162
			// 
			this.xrTableCell162.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right)
						| DevExpress.XtraPrinting.BorderSide.Top);
			this.xrTableCell162.Dpi = 100F;
			this.xrTableCell162.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell162.Name = "xrTableCell162";
			this.xrTableCell162.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell162.StylePriority.UseBorders = false;
			this.xrTableCell162.StylePriority.UseFont = false;
			this.xrTableCell162.StylePriority.UsePadding = false;
			this.xrTableCell162.StylePriority.UseTextAlignment = false;
			this.xrTableCell162.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell162.Weight = 0.07677713358887453D;
			// 
			// xrTableCell164
			// 
			this.xrTableCell164.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right)
						| DevExpress.XtraPrinting.BorderSide.Top);
			this.xrTableCell164.Dpi = 100F;
			this.xrTableCell164.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell164.Name = "xrTableCell164";
			this.xrTableCell164.Padding = new PaddingInfo(3, 0, 0, 0, 100F);
			this.xrTableCell164.StylePriority.UseBorders = false;
			this.xrTableCell164.StylePriority.UseFont = false;
			this.xrTableCell164.StylePriority.UsePadding = false;
			this.xrTableCell164.StylePriority.UseTextAlignment = false;
			this.xrTableCell164.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.xrTableCell164.Weight = 0.2815161564925399D;
			// 
			// xrTableCell165
			// 
			this.xrTableCell165.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell165.Dpi = 100F;
			this.xrTableCell165.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell165.Name = "xrTableCell165";
			this.xrTableCell165.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell165.StylePriority.UseBorders = false;
			this.xrTableCell165.StylePriority.UseFont = false;
			this.xrTableCell165.StylePriority.UsePadding = false;
			this.xrTableCell165.StylePriority.UseTextAlignment = false;
			this.xrTableCell165.Text = "xrTableCell165";
			this.xrTableCell165.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell165.Weight = 0.08317522805461408D;
			// 
			// xrTableCell166
			// 
			this.xrTableCell166.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell166.Dpi = 100F;
			this.xrTableCell166.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell166.Name = "xrTableCell166";
			this.xrTableCell166.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell166.StylePriority.UseBorders = false;
			this.xrTableCell166.StylePriority.UseFont = false;
			this.xrTableCell166.StylePriority.UsePadding = false;
			this.xrTableCell166.StylePriority.UseTextAlignment = false;
			this.xrTableCell166.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell166.Weight = 0.08637427528748384D;
			// 
			// xrTableCell167
			// 
			this.xrTableCell167.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell167.Dpi = 100F;
			this.xrTableCell167.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell167.Name = "xrTableCell167";
			this.xrTableCell167.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell167.StylePriority.UseBorders = false;
			this.xrTableCell167.StylePriority.UseFont = false;
			this.xrTableCell167.StylePriority.UsePadding = false;
			this.xrTableCell167.StylePriority.UseTextAlignment = false;
			this.xrTableCell167.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell167.Weight = 0.08637427528748384D;
			// 
			// xrTableCell168
			// 
			this.xrTableCell168.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell168.Dpi = 100F;
			this.xrTableCell168.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell168.Name = "xrTableCell168";
			this.xrTableCell168.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell168.StylePriority.UseBorders = false;
			this.xrTableCell168.StylePriority.UseFont = false;
			this.xrTableCell168.StylePriority.UsePadding = false;
			this.xrTableCell168.StylePriority.UseTextAlignment = false;
			this.xrTableCell168.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell168.Weight = 0.08637427528748381D;
			// 
			// cWidthN
			// 
			this.cWidthN.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cWidthN.Dpi = 100F;
			this.cWidthN.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.cWidthN.Name = "cWidthN";
			this.cWidthN.Padding = new PaddingInfo(0, 0, 1, 0, 100F);
			this.cWidthN.StylePriority.UseBorders = false;
			this.cWidthN.StylePriority.UseFont = false;
			this.cWidthN.StylePriority.UsePadding = false;
			this.cWidthN.StylePriority.UseTextAlignment = false;
			this.cWidthN.Text = "□";
			this.cWidthN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.cWidthN.Weight = 0.02175352118351445D;
			// 
			// xrTableCell169
			// 
			this.xrTableCell169.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell169.Dpi = 100F;
			this.xrTableCell169.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell169.Name = "xrTableCell169";
			this.xrTableCell169.Padding = new PaddingInfo(0, 0, 1, 0, 100F);
			this.xrTableCell169.StylePriority.UseBorders = false;
			this.xrTableCell169.StylePriority.UseFont = false;
			this.xrTableCell169.StylePriority.UsePadding = false;
			this.xrTableCell169.StylePriority.UseTextAlignment = false;
			this.xrTableCell169.Text = "불합격";
			this.xrTableCell169.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			this.xrTableCell169.Weight = 0.06462075410396939D;
			// 
			// xrTableRow53
			// 
			this.xrTableRow53.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell118,
            this.xrTableCell119,
            this.xrTableCell144,
            this.xrTableCell120,
            this.xrTableCell121,
            this.cHeight1,
            this.cHeight2,
            this.cHeight3,
            this.cHeightY,
            this.xrTableCell125});
			this.xrTableRow53.Dpi = 100F;
			this.xrTableRow53.Name = "xrTableRow53";
			this.xrTableRow53.Weight = 0.375D;
			// 
			// xrTableCell118
			// 
			this.xrTableCell118.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell118.Dpi = 100F;
			this.xrTableCell118.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell118.Name = "xrTableCell118";
			this.xrTableCell118.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell118.StylePriority.UseBorders = false;
			this.xrTableCell118.StylePriority.UseFont = false;
			this.xrTableCell118.StylePriority.UsePadding = false;
			this.xrTableCell118.StylePriority.UseTextAlignment = false;
			this.xrTableCell118.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell118.Weight = 0.0447866612601768D;
			// 
			// xrTableCell119
			// 
			this.xrTableCell119.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell119.Dpi = 100F;
			this.xrTableCell119.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell119.Name = "xrTableCell119";
			this.xrTableCell119.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell119.StylePriority.UseBorders = false;
			this.xrTableCell119.StylePriority.UseFont = false;
			this.xrTableCell119.StylePriority.UsePadding = false;
			this.xrTableCell119.StylePriority.UseTextAlignment = false;
			this.xrTableCell119.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell119.Weight = 0.1023695114518327D;
			// 
			// xrTableCell144
			// 
			this.xrTableCell144.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right)
						| DevExpress.XtraPrinting.BorderSide.Top);
			this.xrTableCell144.Dpi = 100F;
			this.xrTableCell144.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell144.Name = "xrTableCell144";
			this.xrTableCell144.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell144.RowSpan = 2;
			this.xrTableCell144.StylePriority.UseBorders = false;
			this.xrTableCell144.StylePriority.UseFont = false;
			this.xrTableCell144.StylePriority.UsePadding = false;
			this.xrTableCell144.StylePriority.UseTextAlignment = false;
			this.xrTableCell144.Text = "높이";
			this.xrTableCell144.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell144.Weight = 0.07677713358887454D;
			// 
			// xrTableCell120
			// 
			this.xrTableCell120.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right)
						| DevExpress.XtraPrinting.BorderSide.Top);
			this.xrTableCell120.Dpi = 100F;
			this.xrTableCell120.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell120.Name = "xrTableCell120";
			this.xrTableCell120.Padding = new PaddingInfo(3, 0, 0, 0, 100F);
			this.xrTableCell120.RowSpan = 2;
			this.xrTableCell120.StylePriority.UseBorders = false;
			this.xrTableCell120.StylePriority.UseFont = false;
			this.xrTableCell120.StylePriority.UsePadding = false;
			this.xrTableCell120.StylePriority.UseTextAlignment = false;
			this.xrTableCell120.Text = "± 2";
			this.xrTableCell120.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell120.Weight = 0.2815161564925399D;
			// 
			// xrTableCell121
			// 
			this.xrTableCell121.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell121.Dpi = 100F;
			this.xrTableCell121.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell121.Name = "xrTableCell121";
			this.xrTableCell121.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell121.StylePriority.UseBorders = false;
			this.xrTableCell121.StylePriority.UseFont = false;
			this.xrTableCell121.StylePriority.UsePadding = false;
			this.xrTableCell121.StylePriority.UseTextAlignment = false;
			this.xrTableCell121.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell121.Weight = 0.08317522805461408D;
			// 
			// cHeight1
			// 
			this.cHeight1.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right)
						| DevExpress.XtraPrinting.BorderSide.Top);
			this.cHeight1.Dpi = 100F;
			this.cHeight1.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cHeight1.Name = "cHeight1";
			this.cHeight1.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.cHeight1.RowSpan = 2;
			this.cHeight1.StylePriority.UseBorders = false;
			this.cHeight1.StylePriority.UseFont = false;
			this.cHeight1.StylePriority.UsePadding = false;
			this.cHeight1.StylePriority.UseTextAlignment = false;
			this.cHeight1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cHeight1.Weight = 0.08637427528748384D;
			// 
			// cHeight2
			// 
			this.cHeight2.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right)
						| DevExpress.XtraPrinting.BorderSide.Top);
			this.cHeight2.Dpi = 100F;
			this.cHeight2.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cHeight2.Name = "cHeight2";
			this.cHeight2.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.cHeight2.RowSpan = 2;
			this.cHeight2.StylePriority.UseBorders = false;
			this.cHeight2.StylePriority.UseFont = false;
			this.cHeight2.StylePriority.UsePadding = false;
			this.cHeight2.StylePriority.UseTextAlignment = false;
			this.cHeight2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cHeight2.Weight = 0.08637427528748384D;
			// 
			// cHeight3
			// 
			this.cHeight3.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right)
						| DevExpress.XtraPrinting.BorderSide.Top);
			this.cHeight3.Dpi = 100F;
			this.cHeight3.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cHeight3.Name = "cHeight3";
			this.cHeight3.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.cHeight3.RowSpan = 2;
			this.cHeight3.StylePriority.UseBorders = false;
			this.cHeight3.StylePriority.UseFont = false;
			this.cHeight3.StylePriority.UsePadding = false;
			this.cHeight3.StylePriority.UseTextAlignment = false;
			this.cHeight3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cHeight3.Weight = 0.08637427528748381D;
			// 
			// cHeightY
			// 
			this.cHeightY.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
			this.cHeightY.Dpi = 100F;
			this.cHeightY.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.cHeightY.Name = "cHeightY";
			this.cHeightY.Padding = new PaddingInfo(0, 0, 0, 1, 100F);
			this.cHeightY.StylePriority.UseBorders = false;
			this.cHeightY.StylePriority.UseFont = false;
			this.cHeightY.StylePriority.UsePadding = false;
			this.cHeightY.StylePriority.UseTextAlignment = false;
			this.cHeightY.Text = "□";
			this.cHeightY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
			this.cHeightY.Weight = 0.02175352118351445D;
			// 
			// xrTableCell125
			// 
			this.xrTableCell125.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
			this.xrTableCell125.Dpi = 100F;
			this.xrTableCell125.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell125.Name = "xrTableCell125";
			this.xrTableCell125.Padding = new PaddingInfo(0, 0, 0, 1, 100F);
			this.xrTableCell125.StylePriority.UseBorders = false;
			this.xrTableCell125.StylePriority.UseFont = false;
			this.xrTableCell125.StylePriority.UsePadding = false;
			this.xrTableCell125.StylePriority.UseTextAlignment = false;
			this.xrTableCell125.Text = "합   격";
			this.xrTableCell125.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
			this.xrTableCell125.Weight = 0.06462075410396939D;
			// 
			// xrTableRow57
			// 
			this.xrTableRow57.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell170,
            this.xrTableCell171,
            this.xrTableCell172,
            this.xrTableCell174,
            this.xrTableCell175,
            this.xrTableCell176,
            this.xrTableCell177,
            this.xrTableCell178,
            this.cHeightN,
            this.xrTableCell179});
			this.xrTableRow57.Dpi = 100F;
			this.xrTableRow57.Name = "xrTableRow57";
			this.xrTableRow57.Weight = 0.375D;
			// 
			// xrTableCell170
			// 
			this.xrTableCell170.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell170.Dpi = 100F;
			this.xrTableCell170.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell170.Name = "xrTableCell170";
			this.xrTableCell170.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell170.StylePriority.UseBorders = false;
			this.xrTableCell170.StylePriority.UseFont = false;
			this.xrTableCell170.StylePriority.UsePadding = false;
			this.xrTableCell170.StylePriority.UseTextAlignment = false;
			this.xrTableCell170.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell170.Weight = 0.0447866612601768D;
			// 
			// xrTableCell171
			// 
			this.xrTableCell171.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell171.Dpi = 100F;
			this.xrTableCell171.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell171.Name = "xrTableCell171";
			this.xrTableCell171.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell171.StylePriority.UseBorders = false;
			this.xrTableCell171.StylePriority.UseFont = false;
			this.xrTableCell171.StylePriority.UsePadding = false;
			this.xrTableCell171.StylePriority.UseTextAlignment = false;
			this.xrTableCell171.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell171.Weight = 0.1023695114518327D;
			// 
			// xrTableCell172
			// 
			this.xrTableCell172.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right)
						| DevExpress.XtraPrinting.BorderSide.Top);
			this.xrTableCell172.Dpi = 100F;
			this.xrTableCell172.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell172.Name = "xrTableCell172";
			this.xrTableCell172.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell172.StylePriority.UseBorders = false;
			this.xrTableCell172.StylePriority.UseFont = false;
			this.xrTableCell172.StylePriority.UsePadding = false;
			this.xrTableCell172.StylePriority.UseTextAlignment = false;
			this.xrTableCell172.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell172.Weight = 0.07677713358887454D;
			// 
			// xrTableCell174
			// 
			this.xrTableCell174.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right)
						| DevExpress.XtraPrinting.BorderSide.Top);
			this.xrTableCell174.Dpi = 100F;
			this.xrTableCell174.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell174.Name = "xrTableCell174";
			this.xrTableCell174.Padding = new PaddingInfo(3, 0, 0, 0, 100F);
			this.xrTableCell174.StylePriority.UseBorders = false;
			this.xrTableCell174.StylePriority.UseFont = false;
			this.xrTableCell174.StylePriority.UsePadding = false;
			this.xrTableCell174.StylePriority.UseTextAlignment = false;
			this.xrTableCell174.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.xrTableCell174.Weight = 0.2815161564925399D;
			// 
			// xrTableCell175
			// 
			this.xrTableCell175.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell175.Dpi = 100F;
			this.xrTableCell175.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell175.Name = "xrTableCell175";
			this.xrTableCell175.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell175.StylePriority.UseBorders = false;
			this.xrTableCell175.StylePriority.UseFont = false;
			this.xrTableCell175.StylePriority.UsePadding = false;
			this.xrTableCell175.StylePriority.UseTextAlignment = false;
			this.xrTableCell175.Text = "xrTableCell175";
			this.xrTableCell175.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell175.Weight = 0.08317522805461408D;
			// 
			// xrTableCell176
			// 
			this.xrTableCell176.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell176.Dpi = 100F;
			this.xrTableCell176.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell176.Name = "xrTableCell176";
			this.xrTableCell176.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell176.StylePriority.UseBorders = false;
			this.xrTableCell176.StylePriority.UseFont = false;
			this.xrTableCell176.StylePriority.UsePadding = false;
			this.xrTableCell176.StylePriority.UseTextAlignment = false;
			this.xrTableCell176.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell176.Weight = 0.08637427528748384D;
			// 
			// xrTableCell177
			// 
			this.xrTableCell177.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell177.Dpi = 100F;
			this.xrTableCell177.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell177.Name = "xrTableCell177";
			this.xrTableCell177.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell177.StylePriority.UseBorders = false;
			this.xrTableCell177.StylePriority.UseFont = false;
			this.xrTableCell177.StylePriority.UsePadding = false;
			this.xrTableCell177.StylePriority.UseTextAlignment = false;
			this.xrTableCell177.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell177.Weight = 0.08637427528748384D;
			// 
			// xrTableCell178
			// 
			this.xrTableCell178.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell178.Dpi = 100F;
			this.xrTableCell178.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell178.Name = "xrTableCell178";
			this.xrTableCell178.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell178.StylePriority.UseBorders = false;
			this.xrTableCell178.StylePriority.UseFont = false;
			this.xrTableCell178.StylePriority.UsePadding = false;
			this.xrTableCell178.StylePriority.UseTextAlignment = false;
			this.xrTableCell178.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell178.Weight = 0.08637427528748381D;
			// 
			// cHeightN
			// 
			this.cHeightN.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cHeightN.Dpi = 100F;
			this.cHeightN.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.cHeightN.Name = "cHeightN";
			this.cHeightN.Padding = new PaddingInfo(0, 0, 1, 0, 100F);
			this.cHeightN.StylePriority.UseBorders = false;
			this.cHeightN.StylePriority.UseFont = false;
			this.cHeightN.StylePriority.UsePadding = false;
			this.cHeightN.StylePriority.UseTextAlignment = false;
			this.cHeightN.Text = "□";
			this.cHeightN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.cHeightN.Weight = 0.02175352118351445D;
			// 
			// xrTableCell179
			// 
			this.xrTableCell179.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell179.Dpi = 100F;
			this.xrTableCell179.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell179.Name = "xrTableCell179";
			this.xrTableCell179.Padding = new PaddingInfo(0, 0, 1, 0, 100F);
			this.xrTableCell179.StylePriority.UseBorders = false;
			this.xrTableCell179.StylePriority.UseFont = false;
			this.xrTableCell179.StylePriority.UsePadding = false;
			this.xrTableCell179.StylePriority.UseTextAlignment = false;
			this.xrTableCell179.Text = "불합격";
			this.xrTableCell179.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
			this.xrTableCell179.Weight = 0.06462075410396939D;
			// 
			// xrTableRow55
			// 
			this.xrTableRow55.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell134,
            this.xrTableCell135,
            this.xrTableCell146,
            this.xrTableCell136,
            this.xrTableCell137,
            this.cLength1,
            this.cLength2,
            this.cLength3,
            this.cLengthY,
            this.xrTableCell141});
			this.xrTableRow55.Dpi = 100F;
			this.xrTableRow55.Name = "xrTableRow55";
			this.xrTableRow55.Weight = 0.3750000000000002D;
			// 
			// xrTableCell134
			// 
			this.xrTableCell134.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell134.Dpi = 100F;
			this.xrTableCell134.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell134.Name = "xrTableCell134";
			this.xrTableCell134.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell134.StylePriority.UseBorders = false;
			this.xrTableCell134.StylePriority.UseFont = false;
			this.xrTableCell134.StylePriority.UsePadding = false;
			this.xrTableCell134.StylePriority.UseTextAlignment = false;
			this.xrTableCell134.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell134.Weight = 0.0447866612601768D;
			// 
			// xrTableCell135
			// 
			this.xrTableCell135.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell135.Dpi = 100F;
			this.xrTableCell135.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell135.Name = "xrTableCell135";
			this.xrTableCell135.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell135.StylePriority.UseBorders = false;
			this.xrTableCell135.StylePriority.UseFont = false;
			this.xrTableCell135.StylePriority.UsePadding = false;
			this.xrTableCell135.StylePriority.UseTextAlignment = false;
			this.xrTableCell135.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell135.Weight = 0.1023695114518327D;
			// 
			// xrTableCell146
			// 
			this.xrTableCell146.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell146.Dpi = 100F;
			this.xrTableCell146.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell146.Name = "xrTableCell146";
			this.xrTableCell146.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell146.RowSpan = 2;
			this.xrTableCell146.StylePriority.UseBorders = false;
			this.xrTableCell146.StylePriority.UseFont = false;
			this.xrTableCell146.StylePriority.UsePadding = false;
			this.xrTableCell146.StylePriority.UseTextAlignment = false;
			this.xrTableCell146.Text = "길이";
			this.xrTableCell146.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell146.Weight = 0.07677713358887454D;
			// 
			// xrTableCell136
			// 
			this.xrTableCell136.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)
						| DevExpress.XtraPrinting.BorderSide.Left)
						| DevExpress.XtraPrinting.BorderSide.Right);
			this.xrTableCell136.Dpi = 100F;
		}

        #endregion
	}
}
