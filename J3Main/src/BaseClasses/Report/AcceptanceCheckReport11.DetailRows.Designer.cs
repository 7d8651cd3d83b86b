namespace J3Main.BaseClasses.Report
{
	/// <summary>
	/// AcceptanceCheckReport10 에 표식자 용지 넓이 추가
	/// </summary>
	public partial class AcceptanceCheckReport11 : DevExpress.XtraReports.UI.XtraReport
	{
		/// <summary>
		/// Paired rows share column weights; RowSpan 2 cells also cover the 불합격 row.
		/// </summary>
		private void InitializeComponentPart2()
		{
			this.xrTableCell143.StylePriority.UseTextAlignment = false;
			this.xrTableCell143.Text = "나비";
			this.xrTableCell143.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell143.Weight = 0.076777133588874524D;
			// 
			// xrTableCell112
			// 
			this.xrTableCell112.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell112.Dpi = 100F;
			this.xrTableCell112.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell112.Name = "xrTableCell112";
			this.xrTableCell112.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
			this.xrTableCell112.RowSpan = 2;
			this.xrTableCell112.StylePriority.UseBorders = false;
			this.xrTableCell112.StylePriority.UseFont = false;
			this.xrTableCell112.StylePriority.UsePadding = false;
			this.xrTableCell112.StylePriority.UseTextAlignment = false;
			this.xrTableCell112.Text = "± 0.5";
			this.xrTableCell112.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell112.Weight = 0.2815161564925399D;
			// 
			// xrTableCell113
			// 
			this.xrTableCell113.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell113.Dpi = 100F;
			this.xrTableCell113.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell113.Name = "xrTableCell113";
			this.xrTableCell113.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell113.StylePriority.UseBorders = false;
			this.xrTableCell113.StylePriority.UseFont = false;
			this.xrTableCell113.StylePriority.UsePadding = false;
			this.xrTableCell113.StylePriority.UseTextAlignment = false;
			this.xrTableCell113.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell113.Weight = 0.083175228054614081D;
			// 
			// cWidth1
			// 
			this.cWidth1.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.cWidth1.Dpi = 100F;
			this.cWidth1.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cWidth1.Name = "cWidth1";
			this.cWidth1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cWidth1.RowSpan = 2;
			this.cWidth1.StylePriority.UseBorders = false;
			this.cWidth1.StylePriority.UseFont = false;
			this.cWidth1.StylePriority.UsePadding = false;
			this.cWidth1.StylePriority.UseTextAlignment = false;
			this.cWidth1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cWidth1.Weight = 0.086374275287483836D;
			// 
			// cWidth2
			// 
			this.cWidth2.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.cWidth2.Dpi = 100F;
			this.cWidth2.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cWidth2.Name = "cWidth2";
			this.cWidth2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cWidth2.RowSpan = 2;
			this.cWidth2.StylePriority.UseBorders = false;
			this.cWidth2.StylePriority.UseFont = false;
			this.cWidth2.StylePriority.UsePadding = false;
			this.cWidth2.StylePriority.UseTextAlignment = false;
			this.cWidth2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cWidth2.Weight = 0.086374275287483836D;
			// 
			// cWidth3
			// 
			this.cWidth3.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.cWidth3.Dpi = 100F;
			this.cWidth3.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cWidth3.Name = "cWidth3";
			this.cWidth3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cWidth3.RowSpan = 2;
			this.cWidth3.StylePriority.UseBorders = false;
			this.cWidth3.StylePriority.UseFont = false;
			this.cWidth3.StylePriority.UsePadding = false;
			this.cWidth3.StylePriority.UseTextAlignment = false;
			this.cWidth3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cWidth3.Weight = 0.086374275287483808D;
			// 
			// cWidthY
			// 
			this.cWidthY.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
			this.cWidthY.Dpi = 100F;
			this.cWidthY.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.cWidthY.Name = "cWidthY";
			this.cWidthY.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 2, 100F);
			this.cWidthY.StylePriority.UseBorders = false;
			this.cWidthY.StylePriority.UseFont = false;
			this.cWidthY.StylePriority.UsePadding = false;
			this.cWidthY.StylePriority.UseTextAlignment = false;
			this.cWidthY.Text = "□";
			this.cWidthY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
			this.cWidthY.Weight = 0.021753521183514452D;
			// 
			// xrTableCell117
			// 
			this.xrTableCell117.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
			this.xrTableCell117.Dpi = 100F;
			this.xrTableCell117.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell117.Name = "xrTableCell117";
			this.xrTableCell117.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 1, 100F);
			this.xrTableCell117.StylePriority.UseBorders = false;
			this.xrTableCell117.StylePriority.UseFont = false;
			this.xrTableCell117.StylePriority.UsePadding = false;
			this.xrTableCell117.StylePriority.UseTextAlignment = false;
			this.xrTableCell117.Text = "합   격";
			this.xrTableCell117.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
			this.xrTableCell117.Weight = 0.064620754103969387D;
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
			this.xrTableCell160.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell160.Dpi = 100F;
			this.xrTableCell160.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell160.Name = "xrTableCell160";
			this.xrTableCell160.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell160.StylePriority.UseBorders = false;
			this.xrTableCell160.StylePriority.UseFont = false;
			this.xrTableCell160.StylePriority.UsePadding = false;
			this.xrTableCell160.StylePriority.UseTextAlignment = false;
			this.xrTableCell160.Text = "xrTableCell160";
			this.xrTableCell160.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell160.Weight = 0.044786661260176812D;
			// 
			// xrTableCell161
			// 
			this.xrTableCell161.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell161.Dpi = 100F;
			this.xrTableCell161.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell161.Name = "xrTableCell161";
			this.xrTableCell161.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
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
			this.xrTableCell162.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell162.Dpi = 100F;
			this.xrTableCell162.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell162.Name = "xrTableCell162";
			this.xrTableCell162.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell162.StylePriority.UseBorders = false;
			this.xrTableCell162.StylePriority.UseFont = false;
			this.xrTableCell162.StylePriority.UsePadding = false;
			this.xrTableCell162.StylePriority.UseTextAlignment = false;
			this.xrTableCell162.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell162.Weight = 0.076777133588874524D;
			// 
			// xrTableCell164
			// 
			this.xrTableCell164.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell164.Dpi = 100F;
			this.xrTableCell164.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell164.Name = "xrTableCell164";
			this.xrTableCell164.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
			this.xrTableCell164.StylePriority.UseBorders = false;
			this.xrTableCell164.StylePriority.UseFont = false;
			this.xrTableCell164.StylePriority.UsePadding = false;
			this.xrTableCell164.StylePriority.UseTextAlignment = false;
			this.xrTableCell164.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.xrTableCell164.Weight = 0.2815161564925399D;
			// 
			// xrTableCell165
			// 
			this.xrTableCell165.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell165.Dpi = 100F;
			this.xrTableCell165.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell165.Name = "xrTableCell165";
			this.xrTableCell165.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell165.StylePriority.UseBorders = false;
			this.xrTableCell165.StylePriority.UseFont = false;
			this.xrTableCell165.StylePriority.UsePadding = false;
			this.xrTableCell165.StylePriority.UseTextAlignment = false;
			this.xrTableCell165.Text = "xrTableCell165";
			this.xrTableCell165.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell165.Weight = 0.083175228054614081D;
			// 
			// xrTableCell166
			// 
			this.xrTableCell166.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell166.Dpi = 100F;
			this.xrTableCell166.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell166.Name = "xrTableCell166";
			this.xrTableCell166.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell166.StylePriority.UseBorders = false;
			this.xrTableCell166.StylePriority.UseFont = false;
			this.xrTableCell166.StylePriority.UsePadding = false;
			this.xrTableCell166.StylePriority.UseTextAlignment = false;
			this.xrTableCell166.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell166.Weight = 0.086374275287483836D;
			// 
			// xrTableCell167
			// 
			this.xrTableCell167.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell167.Dpi = 100F;
			this.xrTableCell167.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell167.Name = "xrTableCell167";
			this.xrTableCell167.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell167.StylePriority.UseBorders = false;
			this.xrTableCell167.StylePriority.UseFont = false;
			this.xrTableCell167.StylePriority.UsePadding = false;
			this.xrTableCell167.StylePriority.UseTextAlignment = false;
			this.xrTableCell167.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell167.Weight = 0.086374275287483836D;
			// 
			// xrTableCell168
			// 
			this.xrTableCell168.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell168.Dpi = 100F;
			this.xrTableCell168.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell168.Name = "xrTableCell168";
			this.xrTableCell168.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell168.StylePriority.UseBorders = false;
			this.xrTableCell168.StylePriority.UseFont = false;
			this.xrTableCell168.StylePriority.UsePadding = false;
			this.xrTableCell168.StylePriority.UseTextAlignment = false;
			this.xrTableCell168.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell168.Weight = 0.086374275287483808D;
			// 
			// cWidthN
			// 
			this.cWidthN.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cWidthN.Dpi = 100F;
			this.cWidthN.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.cWidthN.Name = "cWidthN";
			this.cWidthN.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
			this.cWidthN.StylePriority.UseBorders = false;
			this.cWidthN.StylePriority.UseFont = false;
			this.cWidthN.StylePriority.UsePadding = false;
			this.cWidthN.StylePriority.UseTextAlignment = false;
			this.cWidthN.Text = "□";
			this.cWidthN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.cWidthN.Weight = 0.021753521183514452D;
			// 
			// xrTableCell169
			// 
			this.xrTableCell169.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell169.Dpi = 100F;
			this.xrTableCell169.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell169.Name = "xrTableCell169";
			this.xrTableCell169.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
			this.xrTableCell169.StylePriority.UseBorders = false;
			this.xrTableCell169.StylePriority.UseFont = false;
			this.xrTableCell169.StylePriority.UsePadding = false;
			this.xrTableCell169.StylePriority.UseTextAlignment = false;
			this.xrTableCell169.Text = "불합격";
			this.xrTableCell169.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			this.xrTableCell169.Weight = 0.064620754103969387D;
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
			this.xrTableCell118.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell118.Dpi = 100F;
			this.xrTableCell118.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell118.Name = "xrTableCell118";
			this.xrTableCell118.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell118.StylePriority.UseBorders = false;
			this.xrTableCell118.StylePriority.UseFont = false;
			this.xrTableCell118.StylePriority.UsePadding = false;
			this.xrTableCell118.StylePriority.UseTextAlignment = false;
			this.xrTableCell118.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell118.Weight = 0.044786661260176812D;
			// 
			// xrTableCell119
			// 
			this.xrTableCell119.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell119.Dpi = 100F;
			this.xrTableCell119.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell119.Name = "xrTableCell119";
			this.xrTableCell119.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell119.StylePriority.UseBorders = false;
			this.xrTableCell119.StylePriority.UseFont = false;
			this.xrTableCell119.StylePriority.UsePadding = false;
			this.xrTableCell119.StylePriority.UseTextAlignment = false;
			this.xrTableCell119.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell119.Weight = 0.1023695114518327D;
			// 
			// xrTableCell144
			// 
			this.xrTableCell144.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell144.Dpi = 100F;
			this.xrTableCell144.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell144.Name = "xrTableCell144";
			this.xrTableCell144.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell144.RowSpan = 2;
			this.xrTableCell144.StylePriority.UseBorders = false;
			this.xrTableCell144.StylePriority.UseFont = false;
			this.xrTableCell144.StylePriority.UsePadding = false;
			this.xrTableCell144.StylePriority.UseTextAlignment = false;
			this.xrTableCell144.Text = "높이";
			this.xrTableCell144.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell144.Weight = 0.076777133588874538D;
			// 
			// xrTableCell120
			// 
			this.xrTableCell120.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell120.Dpi = 100F;
			this.xrTableCell120.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell120.Name = "xrTableCell120";
			this.xrTableCell120.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
			this.xrTableCell120.RowSpan = 2;
			this.xrTableCell120.StylePriority.UseBorders = false;
			this.xrTableCell120.StylePriority.UseFont = false;
			this.xrTableCell120.StylePriority.UsePadding = false;
			this.xrTableCell120.StylePriority.UseTextAlignment = false;
			this.xrTableCell120.Text = "± 0.5";
			this.xrTableCell120.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell120.Weight = 0.2815161564925399D;
			// 
			// xrTableCell121
			// 
			this.xrTableCell121.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell121.Dpi = 100F;
			this.xrTableCell121.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell121.Name = "xrTableCell121";
			this.xrTableCell121.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell121.StylePriority.UseBorders = false;
			this.xrTableCell121.StylePriority.UseFont = false;
			this.xrTableCell121.StylePriority.UsePadding = false;
			this.xrTableCell121.StylePriority.UseTextAlignment = false;
			this.xrTableCell121.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell121.Weight = 0.083175228054614081D;
			// 
			// cHeight1
			// 
			this.cHeight1.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.cHeight1.Dpi = 100F;
			this.cHeight1.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cHeight1.Name = "cHeight1";
			this.cHeight1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cHeight1.RowSpan = 2;
			this.cHeight1.StylePriority.UseBorders = false;
			this.cHeight1.StylePriority.UseFont = false;
			this.cHeight1.StylePriority.UsePadding = false;
			this.cHeight1.StylePriority.UseTextAlignment = false;
			this.cHeight1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cHeight1.Weight = 0.086374275287483836D;
			// 
			// cHeight2
			// 
			this.cHeight2.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.cHeight2.Dpi = 100F;
			this.cHeight2.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cHeight2.Name = "cHeight2";
			this.cHeight2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cHeight2.RowSpan = 2;
			this.cHeight2.StylePriority.UseBorders = false;
			this.cHeight2.StylePriority.UseFont = false;
			this.cHeight2.StylePriority.UsePadding = false;
			this.cHeight2.StylePriority.UseTextAlignment = false;
			this.cHeight2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cHeight2.Weight = 0.086374275287483836D;
			// 
			// cHeight3
			// 
			this.cHeight3.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.cHeight3.Dpi = 100F;
			this.cHeight3.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cHeight3.Name = "cHeight3";
			this.cHeight3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cHeight3.RowSpan = 2;
			this.cHeight3.StylePriority.UseBorders = false;
			this.cHeight3.StylePriority.UseFont = false;
			this.cHeight3.StylePriority.UsePadding = false;
			this.cHeight3.StylePriority.UseTextAlignment = false;
			this.cHeight3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cHeight3.Weight = 0.086374275287483808D;
			// 
			// cHeightY
			// 
			this.cHeightY.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
			this.cHeightY.Dpi = 100F;
			this.cHeightY.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.cHeightY.Name = "cHeightY";
			this.cHeightY.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 2, 100F);
			this.cHeightY.StylePriority.UseBorders = false;
			this.cHeightY.StylePriority.UseFont = false;
			this.cHeightY.StylePriority.UsePadding = false;
			this.cHeightY.StylePriority.UseTextAlignment = false;
			this.cHeightY.Text = "□";
			this.cHeightY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
			this.cHeightY.Weight = 0.021753521183514452D;
			// 
			// xrTableCell125
			// 
			this.xrTableCell125.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
			this.xrTableCell125.Dpi = 100F;
			this.xrTableCell125.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell125.Name = "xrTableCell125";
			this.xrTableCell125.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 1, 100F);
			this.xrTableCell125.StylePriority.UseBorders = false;
			this.xrTableCell125.StylePriority.UseFont = false;
			this.xrTableCell125.StylePriority.UsePadding = false;
			this.xrTableCell125.StylePriority.UseTextAlignment = false;
			this.xrTableCell125.Text = "합   격";
			this.xrTableCell125.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
			this.xrTableCell125.Weight = 0.064620754103969387D;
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
			this.xrTableCell170.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell170.Dpi = 100F;
			this.xrTableCell170.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell170.Name = "xrTableCell170";
			this.xrTableCell170.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell170.StylePriority.UseBorders = false;
			this.xrTableCell170.StylePriority.UseFont = false;
			this.xrTableCell170.StylePriority.UsePadding = false;
			this.xrTableCell170.StylePriority.UseTextAlignment = false;
			this.xrTableCell170.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell170.Weight = 0.044786661260176812D;
			// 
			// xrTableCell171
			// 
			this.xrTableCell171.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell171.Dpi = 100F;
			this.xrTableCell171.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell171.Name = "xrTableCell171";
			this.xrTableCell171.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell171.StylePriority.UseBorders = false;
			this.xrTableCell171.StylePriority.UseFont = false;
			this.xrTableCell171.StylePriority.UsePadding = false;
			this.xrTableCell171.StylePriority.UseTextAlignment = false;
			this.xrTableCell171.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell171.Weight = 0.1023695114518327D;
			// 
			// xrTableCell172
			// 
			this.xrTableCell172.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell172.Dpi = 100F;
			this.xrTableCell172.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell172.Name = "xrTableCell172";
			this.xrTableCell172.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell172.StylePriority.UseBorders = false;
			this.xrTableCell172.StylePriority.UseFont = false;
			this.xrTableCell172.StylePriority.UsePadding = false;
			this.xrTableCell172.StylePriority.UseTextAlignment = false;
			this.xrTableCell172.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell172.Weight = 0.076777133588874538D;
			// 
			// xrTableCell174
			// 
			this.xrTableCell174.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell174.Dpi = 100F;
			this.xrTableCell174.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell174.Name = "xrTableCell174";
			this.xrTableCell174.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
			this.xrTableCell174.StylePriority.UseBorders = false;
			this.xrTableCell174.StylePriority.UseFont = false;
			this.xrTableCell174.StylePriority.UsePadding = false;
			this.xrTableCell174.StylePriority.UseTextAlignment = false;
			this.xrTableCell174.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.xrTableCell174.Weight = 0.2815161564925399D;
			// 
			// xrTableCell175
			// 
			this.xrTableCell175.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell175.Dpi = 100F;
			this.xrTableCell175.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell175.Name = "xrTableCell175";
			this.xrTableCell175.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell175.StylePriority.UseBorders = false;
			this.xrTableCell175.StylePriority.UseFont = false;
			this.xrTableCell175.StylePriority.UsePadding = false;
			this.xrTableCell175.StylePriority.UseTextAlignment = false;
			this.xrTableCell175.Text = "xrTableCell175";
			this.xrTableCell175.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell175.Weight = 0.083175228054614081D;
			// 
			// xrTableCell176
			// 
			this.xrTableCell176.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell176.Dpi = 100F;
			this.xrTableCell176.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell176.Name = "xrTableCell176";
			this.xrTableCell176.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell176.StylePriority.UseBorders = false;
			this.xrTableCell176.StylePriority.UseFont = false;
			this.xrTableCell176.StylePriority.UsePadding = false;
			this.xrTableCell176.StylePriority.UseTextAlignment = false;
			this.xrTableCell176.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell176.Weight = 0.086374275287483836D;
			// 
			// xrTableCell177
			// 
			this.xrTableCell177.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell177.Dpi = 100F;
			this.xrTableCell177.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell177.Name = "xrTableCell177";
			this.xrTableCell177.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell177.StylePriority.UseBorders = false;
			this.xrTableCell177.StylePriority.UseFont = false;
			this.xrTableCell177.StylePriority.UsePadding = false;
			this.xrTableCell177.StylePriority.UseTextAlignment = false;
			this.xrTableCell177.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell177.Weight = 0.086374275287483836D;
			// 
			// xrTableCell178
			// 
			this.xrTableCell178.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell178.Dpi = 100F;
			this.xrTableCell178.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell178.Name = "xrTableCell178";
			this.xrTableCell178.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell178.StylePriority.UseBorders = false;
			this.xrTableCell178.StylePriority.UseFont = false;
			this.xrTableCell178.StylePriority.UsePadding = false;
			this.xrTableCell178.StylePriority.UseTextAlignment = false;
			this.xrTableCell178.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell178.Weight = 0.086374275287483808D;
			// 
			// cHeightN
			// 
			this.cHeightN.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cHeightN.Dpi = 100F;
			this.cHeightN.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.cHeightN.Name = "cHeightN";
			this.cHeightN.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
			this.cHeightN.StylePriority.UseBorders = false;
			this.cHeightN.StylePriority.UseFont = false;
			this.cHeightN.StylePriority.UsePadding = false;
			this.cHeightN.StylePriority.UseTextAlignment = false;
			this.cHeightN.Text = "□";
			this.cHeightN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
			this.cHeightN.Weight = 0.021753521183514452D;
			// 
			// xrTableCell179
			// 
			this.xrTableCell179.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell179.Dpi = 100F;
			this.xrTableCell179.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell179.Name = "xrTableCell179";
			this.xrTableCell179.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
			this.xrTableCell179.StylePriority.UseBorders = false;
			this.xrTableCell179.StylePriority.UseFont = false;
			this.xrTableCell179.StylePriority.UsePadding = false;
			this.xrTableCell179.StylePriority.UseTextAlignment = false;
			this.xrTableCell179.Text = "불합격";
			this.xrTableCell179.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			this.xrTableCell179.Weight = 0.064620754103969387D;
			// 
			// TopMargin
			// 
			this.TopMargin.Dpi = 100F;
			this.TopMargin.HeightF = 70F;
			this.TopMargin.Name = "TopMargin";
			this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// BottomMargin
			// 
			this.BottomMargin.Dpi = 100F;
			this.BottomMargin.HeightF = 60F;
			this.BottomMargin.Name = "BottomMargin";
			this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			// 
			// PageHeader
			// 
			this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable4,
            this.xrTable3,
            this.hline_pgheader_top,
            this.xrTable2});
			this.PageHeader.Dpi = 100F;
			this.PageHeader.HeightF = 45F;
			this.PageHeader.Name = "PageHeader";
			// 
			// xrTable4
			// 
			this.xrTable4.Dpi = 100F;
			this.xrTable4.LocationFloat = new DevExpress.Utils.PointFloat(728F, 0F);
			this.xrTable4.Name = "xrTable4";
			this.xrTable4.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow19});
			this.xrTable4.SizeF = new System.Drawing.SizeF(2F, 45F);
			// 
			// xrTableRow19
			// 
			this.xrTableRow19.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableRow19.BorderWidth = 1F;
			this.xrTableRow19.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell32});
			this.xrTableRow19.Dpi = 100F;
			this.xrTableRow19.Name = "xrTableRow19";
			this.xrTableRow19.StylePriority.UseBorders = false;
			this.xrTableRow19.StylePriority.UseBorderWidth = false;
			this.xrTableRow19.Weight = 0.022199401145655124D;
			// 
			// xrTableCell32
			// 
			this.xrTableCell32.Dpi = 100F;
			this.xrTableCell32.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell32.Name = "xrTableCell32";
			this.xrTableCell32.StylePriority.UseFont = false;
			this.xrTableCell32.StylePriority.UseTextAlignment = false;
			this.xrTableCell32.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell32.Weight = 0.97107413787468975D;
			// 
			// xrTable3
			// 
			this.xrTable3.Dpi = 100F;
			this.xrTable3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
			this.xrTable3.Name = "xrTable3";
			this.xrTable3.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow9});
			this.xrTable3.SizeF = new System.Drawing.SizeF(2F, 45F);
			// 
			// xrTableRow9
			// 
			this.xrTableRow9.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableRow9.BorderWidth = 1F;
			this.xrTableRow9.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell31});
			this.xrTableRow9.Dpi = 100F;
			this.xrTableRow9.Name = "xrTableRow9";
			this.xrTableRow9.StylePriority.UseBorders = false;
			this.xrTableRow9.StylePriority.UseBorderWidth = false;
			this.xrTableRow9.Weight = 0.025370744166463D;
			// 
			// xrTableCell31
			// 
			this.xrTableCell31.Dpi = 100F;
			this.xrTableCell31.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell31.Name = "xrTableCell31";
			this.xrTableCell31.StylePriority.UseFont = false;
			this.xrTableCell31.StylePriority.UseTextAlignment = false;
			this.xrTableCell31.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell31.Weight = 0.97107413787468975D;
			// 
			// hline_pgheader_top
			// 
			this.hline_pgheader_top.Dpi = 100F;
			this.hline_pgheader_top.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
			this.hline_pgheader_top.Name = "hline_pgheader_top";
			this.hline_pgheader_top.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow8});
			this.hline_pgheader_top.SizeF = new System.Drawing.SizeF(730F, 2F);
			// 
			// xrTableRow8
			// 
			this.xrTableRow8.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableRow8.BorderWidth = 1F;
			this.xrTableRow8.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell29});
			this.xrTableRow8.Dpi = 100F;
			this.xrTableRow8.Name = "xrTableRow8";
			this.xrTableRow8.StylePriority.UseBorders = false;
			this.xrTableRow8.StylePriority.UseBorderWidth = false;
			this.xrTableRow8.Weight = 0.019515957051125382D;
			// 
			// xrTableCell29
			// 
			this.xrTableCell29.Dpi = 100F;
			this.xrTableCell29.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell29.Name = "xrTableCell29";
			this.xrTableCell29.StylePriority.UseFont = false;
			this.xrTableCell29.StylePriority.UseTextAlignment = false;
			this.xrTableCell29.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell29.Weight = 0.97107413787468975D;
			// 
			// xrTable2
			// 
			this.xrTable2.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTable2.Dpi = 100F;
			this.xrTable2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
			this.xrTable2.Name = "xrTable2";
			this.xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow6,
            this.xrTableRow56});
			this.xrTable2.SizeF = new System.Drawing.SizeF(730.0001F, 35F);
			this.xrTable2.StylePriority.UseBorders = false;
			// 
			// xrTableRow6
			// 
			this.xrTableRow6.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell5,
            this.xrTableCell6,
            this.xrTableCell7,
            this.xrTableCell8,
            this.xrTableCell9,
            this.xrTableCell12});
			this.xrTableRow6.Dpi = 100F;
			this.xrTableRow6.Name = "xrTableRow6";
			this.xrTableRow6.StylePriority.UseBorders = false;
			this.xrTableRow6.StylePriority.UseBorderWidth = false;
			this.xrTableRow6.Weight = 0.15478112334524252D;
			// 
			// xrTableCell5
			// 
			this.xrTableCell5.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell5.Dpi = 100F;
			this.xrTableCell5.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell5.Name = "xrTableCell5";
			this.xrTableCell5.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell5.RowSpan = 2;
			this.xrTableCell5.StylePriority.UseBorders = false;
			this.xrTableCell5.StylePriority.UseFont = false;
			this.xrTableCell5.StylePriority.UsePadding = false;
			this.xrTableCell5.StylePriority.UseTextAlignment = false;
			this.xrTableCell5.Text = "no";
			this.xrTableCell5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell5.Weight = 0.11620971167265517D;
			// 
			// xrTableCell6
			// 
			this.xrTableCell6.Dpi = 100F;
			this.xrTableCell6.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell6.Name = "xrTableCell6";
			this.xrTableCell6.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell6.RowSpan = 2;
			this.xrTableCell6.StylePriority.UseFont = false;
			this.xrTableCell6.StylePriority.UsePadding = false;
			this.xrTableCell6.StylePriority.UseTextAlignment = false;
			this.xrTableCell6.Text = "검사항목";
			this.xrTableCell6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell6.Weight = 0.26562220158884525D;
			// 
			// xrTableCell7
			// 
			this.xrTableCell7.Dpi = 100F;
			this.xrTableCell7.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell7.Name = "xrTableCell7";
			this.xrTableCell7.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell7.RowSpan = 2;
			this.xrTableCell7.StylePriority.UseFont = false;
			this.xrTableCell7.StylePriority.UsePadding = false;
			this.xrTableCell7.StylePriority.UseTextAlignment = false;
			this.xrTableCell7.Text = "품질기준";
			this.xrTableCell7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell7.Weight = 0.92967747417519583D;
			// 
			// xrTableCell8
			// 
			this.xrTableCell8.Borders = DevExpress.XtraPrinting.BorderSide.All;
		}
	}
}
