namespace J3Main.BaseClasses.Report
{

    public partial class AcceptanceCheckReport10 : DevExpress.XtraReports.UI.XtraReport
    {
        #region Designer generated code

        /// <summary>
        /// Each row repeats the same cell weights, so its columns line up with the other rows.
        /// </summary>
        private void InitializeComponentPart2()
        {
            xrTableCell159.StylePriority.UseTextAlignment = false;
            xrTableCell159.Text = "불합격";
            xrTableCell159.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            xrTableCell159.Weight = 0.06462075410396939;
            xrTableRow52.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell91,
            this.xrTableCell110,
            this.xrTableCell143,
            this.xrTableCell112,
            this.xrTableCell113,
            this.cBlank11,
            this.cBlank12,
            this.cBlank13,
            this.cBlankY,
            this.xrTableCell117});
            xrTableRow52.Dpi = 100F;
            xrTableRow52.Name = "xrTableRow52";
            xrTableRow52.Weight = 0.375D;
            // 
            // xrTableCell91
            // 
            this.xrTableCell91.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell91.Dpi = 100F;
            this.xrTableCell91.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell91.Name = "xrTableCell91";
            this.xrTableCell91.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell91.RowSpan = 6;
            this.xrTableCell91.StylePriority.UseBorders = false;
            this.xrTableCell91.StylePriority.UseFont = false;
            this.xrTableCell91.StylePriority.UsePadding = false;
            this.xrTableCell91.StylePriority.UseTextAlignment = false;
            this.xrTableCell91.Text = "2";
            this.xrTableCell91.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell91.Weight = 0.044786661260176802D;
            // 
            // xrTableCell110
            // 
            this.xrTableCell110.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell110.Dpi = 100F;
            this.xrTableCell110.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell110.Multiline = true;
            this.xrTableCell110.Name = "xrTableCell110";
            this.xrTableCell110.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell110.RowSpan = 6;
            this.xrTableCell110.StylePriority.UseBorders = false;
            this.xrTableCell110.StylePriority.UseFont = false;
            this.xrTableCell110.StylePriority.UsePadding = false;
            this.xrTableCell110.StylePriority.UseTextAlignment = false;
            this.xrTableCell110.Text = "치수\r\n(㎜)";
            this.xrTableCell110.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell110.Weight = 0.10236951145183272D;
            // 
            // xrTableCell143
            // 
            this.xrTableCell143.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell143.Dpi = 100F;
            this.xrTableCell143.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell143.Name = "xrTableCell143";
            this.xrTableCell143.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell143.StylePriority.UseBorders = false;
            this.xrTableCell143.StylePriority.UseFont = false;
            this.xrTableCell143.StylePriority.UsePadding = false;
            this.xrTableCell143.StylePriority.UseTextAlignment = false;
            this.xrTableCell143.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell143.Weight = 0.076777133588874531D;
            // 
            // xrTableCell112
            // 
            this.xrTableCell112.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell112.Dpi = 100F;
            this.xrTableCell112.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell112.Name = "xrTableCell112";
            this.xrTableCell112.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
            this.xrTableCell112.StylePriority.UseBorders = false;
            this.xrTableCell112.StylePriority.UseFont = false;
            this.xrTableCell112.StylePriority.UsePadding = false;
            this.xrTableCell112.StylePriority.UseTextAlignment = false;
            this.xrTableCell112.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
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
            this.xrTableCell113.Weight = 0.083175228054614083D;
            // 
            // cBlank11
            // 
            this.cBlank11.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank11.Dpi = 100F;
            this.cBlank11.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank11.Name = "cBlank11";
            this.cBlank11.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank11.StylePriority.UseBorders = false;
            this.cBlank11.StylePriority.UseFont = false;
            this.cBlank11.StylePriority.UsePadding = false;
            this.cBlank11.StylePriority.UseTextAlignment = false;
            this.cBlank11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank11.Weight = 0.086374275287483844D;
            // 
            // cBlank12
            // 
            this.cBlank12.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank12.Dpi = 100F;
            this.cBlank12.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank12.Name = "cBlank12";
            this.cBlank12.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank12.StylePriority.UseBorders = false;
            this.cBlank12.StylePriority.UseFont = false;
            this.cBlank12.StylePriority.UsePadding = false;
            this.cBlank12.StylePriority.UseTextAlignment = false;
            this.cBlank12.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank12.Weight = 0.086374275287483844D;
            // 
            // cBlank13
            // 
            this.cBlank13.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank13.Dpi = 100F;
            this.cBlank13.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank13.Name = "cBlank13";
            this.cBlank13.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank13.StylePriority.UseBorders = false;
            this.cBlank13.StylePriority.UseFont = false;
            this.cBlank13.StylePriority.UsePadding = false;
            this.cBlank13.StylePriority.UseTextAlignment = false;
            this.cBlank13.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank13.Weight = 0.08637427528748381D;
            // 
            // cBlankY
            // 
            this.cBlankY.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.cBlankY.Dpi = 100F;
            this.cBlankY.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cBlankY.Name = "cBlankY";
            this.cBlankY.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 2, 100F);
            this.cBlankY.RowSpan = 3;
            this.cBlankY.StylePriority.UseBorders = false;
            this.cBlankY.StylePriority.UseFont = false;
            this.cBlankY.StylePriority.UsePadding = false;
            this.cBlankY.StylePriority.UseTextAlignment = false;
            this.cBlankY.Text = "□";
            this.cBlankY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cBlankY.Weight = 0.021753521183514455D;
            // 
            // xrTableCell117
            // 
            this.xrTableCell117.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell117.Dpi = 100F;
            this.xrTableCell117.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell117.Name = "xrTableCell117";
            this.xrTableCell117.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 1, 100F);
            this.xrTableCell117.RowSpan = 3;
            this.xrTableCell117.StylePriority.UseBorders = false;
            this.xrTableCell117.StylePriority.UseFont = false;
            this.xrTableCell117.StylePriority.UsePadding = false;
            this.xrTableCell117.StylePriority.UseTextAlignment = false;
            this.xrTableCell117.Text = "합   격";
            this.xrTableCell117.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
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
            this.cBlank21,
            this.cBlank22,
            this.cBlank23,
            this.xrTableCell48,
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
            this.xrTableCell160.Weight = 0.044786661260176802D;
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
            this.xrTableCell161.Weight = 0.10236951145183272D;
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
            this.xrTableCell162.Weight = 0.076777133588874531D;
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
            this.xrTableCell165.Weight = 0.083175228054614083D;
            // 
            // cBlank21
            // 
            this.cBlank21.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank21.Dpi = 100F;
            this.cBlank21.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank21.Name = "cBlank21";
            this.cBlank21.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank21.StylePriority.UseBorders = false;
            this.cBlank21.StylePriority.UseFont = false;
            this.cBlank21.StylePriority.UsePadding = false;
            this.cBlank21.StylePriority.UseTextAlignment = false;
            this.cBlank21.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank21.Weight = 0.086374275287483844D;
            // 
            // cBlank22
            // 
            this.cBlank22.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank22.Dpi = 100F;
            this.cBlank22.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank22.Name = "cBlank22";
            this.cBlank22.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank22.StylePriority.UseBorders = false;
            this.cBlank22.StylePriority.UseFont = false;
            this.cBlank22.StylePriority.UsePadding = false;
            this.cBlank22.StylePriority.UseTextAlignment = false;
            this.cBlank22.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank22.Weight = 0.086374275287483844D;
            // 
            // cBlank23
            // 
            this.cBlank23.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank23.Dpi = 100F;
            this.cBlank23.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank23.Name = "cBlank23";
            this.cBlank23.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank23.StylePriority.UseBorders = false;
            this.cBlank23.StylePriority.UseFont = false;
            this.cBlank23.StylePriority.UsePadding = false;
            this.cBlank23.StylePriority.UseTextAlignment = false;
            this.cBlank23.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank23.Weight = 0.08637427528748381D;
            // 
            // xrTableCell48
            // 
            this.xrTableCell48.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell48.Dpi = 100F;
            this.xrTableCell48.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell48.Name = "xrTableCell48";
            this.xrTableCell48.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            this.xrTableCell48.StylePriority.UseBorders = false;
            this.xrTableCell48.StylePriority.UseFont = false;
            this.xrTableCell48.StylePriority.UsePadding = false;
            this.xrTableCell48.StylePriority.UseTextAlignment = false;
            this.xrTableCell48.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrTableCell48.Weight = 0.021753521183514455D;
            // 
            // xrTableCell169
            // 
            this.xrTableCell169.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell169.Dpi = 100F;
            this.xrTableCell169.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell169.Name = "xrTableCell169";
            this.xrTableCell169.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
            this.xrTableCell169.StylePriority.UseBorders = false;
            this.xrTableCell169.StylePriority.UseFont = false;
            this.xrTableCell169.StylePriority.UsePadding = false;
            this.xrTableCell169.StylePriority.UseTextAlignment = false;
            this.xrTableCell169.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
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
            this.cBlank31,
            this.cBlank32,
            this.cBlank33,
            this.xrTableCell101,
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
            this.xrTableCell118.Weight = 0.044786661260176802D;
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
            this.xrTableCell119.Weight = 0.10236951145183272D;
            // 
            // xrTableCell144
            // 
            this.xrTableCell144.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell144.Dpi = 100F;
            this.xrTableCell144.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell144.Name = "xrTableCell144";
            this.xrTableCell144.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell144.StylePriority.UseBorders = false;
            this.xrTableCell144.StylePriority.UseFont = false;
            this.xrTableCell144.StylePriority.UsePadding = false;
            this.xrTableCell144.StylePriority.UseTextAlignment = false;
            this.xrTableCell144.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell144.Weight = 0.076777133588874545D;
            // 
            // xrTableCell120
            // 
            this.xrTableCell120.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell120.Dpi = 100F;
            this.xrTableCell120.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell120.Name = "xrTableCell120";
            this.xrTableCell120.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
            this.xrTableCell120.StylePriority.UseBorders = false;
            this.xrTableCell120.StylePriority.UseFont = false;
            this.xrTableCell120.StylePriority.UsePadding = false;
            this.xrTableCell120.StylePriority.UseTextAlignment = false;
            this.xrTableCell120.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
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
            this.xrTableCell121.Weight = 0.083175228054614083D;
            // 
            // cBlank31
            // 
            this.cBlank31.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank31.Dpi = 100F;
            this.cBlank31.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank31.Name = "cBlank31";
            this.cBlank31.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank31.StylePriority.UseBorders = false;
            this.cBlank31.StylePriority.UseFont = false;
            this.cBlank31.StylePriority.UsePadding = false;
            this.cBlank31.StylePriority.UseTextAlignment = false;
            this.cBlank31.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank31.Weight = 0.086374275287483844D;
            // 
            // cBlank32
            // 
            this.cBlank32.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank32.Dpi = 100F;
            this.cBlank32.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank32.Name = "cBlank32";
            this.cBlank32.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank32.StylePriority.UseBorders = false;
            this.cBlank32.StylePriority.UseFont = false;
            this.cBlank32.StylePriority.UsePadding = false;
            this.cBlank32.StylePriority.UseTextAlignment = false;
            this.cBlank32.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank32.Weight = 0.086374275287483844D;
            // 
            // cBlank33
            // 
            this.cBlank33.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank33.Dpi = 100F;
            this.cBlank33.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank33.Name = "cBlank33";
            this.cBlank33.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank33.StylePriority.UseBorders = false;
            this.cBlank33.StylePriority.UseFont = false;
            this.cBlank33.StylePriority.UsePadding = false;
            this.cBlank33.StylePriority.UseTextAlignment = false;
            this.cBlank33.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank33.Weight = 0.08637427528748381D;
            // 
            // xrTableCell101
            // 
            this.xrTableCell101.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.xrTableCell101.Dpi = 100F;
            this.xrTableCell101.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell101.Name = "xrTableCell101";
            this.xrTableCell101.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 2, 100F);
            this.xrTableCell101.StylePriority.UseBorders = false;
            this.xrTableCell101.StylePriority.UseFont = false;
            this.xrTableCell101.StylePriority.UsePadding = false;
            this.xrTableCell101.StylePriority.UseTextAlignment = false;
            this.xrTableCell101.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.xrTableCell101.Weight = 0.021753521183514455D;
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
            this.xrTableCell125.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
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
            this.cBlank41,
            this.cBlank42,
            this.cBlank43,
            this.cBlankN,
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
            this.xrTableCell170.Weight = 0.044786661260176802D;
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
            this.xrTableCell171.Weight = 0.10236951145183272D;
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
            this.xrTableCell172.Weight = 0.076777133588874545D;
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
            this.xrTableCell175.Weight = 0.083175228054614083D;
            // 
            // cBlank41
            // 
            this.cBlank41.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank41.Dpi = 100F;
            this.cBlank41.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank41.Name = "cBlank41";
            this.cBlank41.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank41.StylePriority.UseBorders = false;
            this.cBlank41.StylePriority.UseFont = false;
            this.cBlank41.StylePriority.UsePadding = false;
            this.cBlank41.StylePriority.UseTextAlignment = false;
            this.cBlank41.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank41.Weight = 0.086374275287483844D;
            // 
            // cBlank42
            // 
            this.cBlank42.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank42.Dpi = 100F;
            this.cBlank42.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank42.Name = "cBlank42";
            this.cBlank42.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank42.StylePriority.UseBorders = false;
            this.cBlank42.StylePriority.UseFont = false;
            this.cBlank42.StylePriority.UsePadding = false;
            this.cBlank42.StylePriority.UseTextAlignment = false;
            this.cBlank42.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank42.Weight = 0.086374275287483844D;
            // 
            // cBlank43
            // 
            this.cBlank43.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank43.Dpi = 100F;
            this.cBlank43.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank43.Name = "cBlank43";
            this.cBlank43.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank43.StylePriority.UseBorders = false;
            this.cBlank43.StylePriority.UseFont = false;
            this.cBlank43.StylePriority.UsePadding = false;
            this.cBlank43.StylePriority.UseTextAlignment = false;
            this.cBlank43.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank43.Weight = 0.08637427528748381D;
            // 
            // cBlankN
            // 
            this.cBlankN.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cBlankN.Dpi = 100F;
            this.cBlankN.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cBlankN.Name = "cBlankN";
            this.cBlankN.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            this.cBlankN.RowSpan = 3;
            this.cBlankN.StylePriority.UseBorders = false;
            this.cBlankN.StylePriority.UseFont = false;
            this.cBlankN.StylePriority.UsePadding = false;
            this.cBlankN.StylePriority.UseTextAlignment = false;
            this.cBlankN.Text = "□";
            this.cBlankN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.cBlankN.Weight = 0.021753521183514455D;
            // 
            // xrTableCell179
            // 
            this.xrTableCell179.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell179.Dpi = 100F;
            this.xrTableCell179.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell179.Name = "xrTableCell179";
            this.xrTableCell179.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
            this.xrTableCell179.RowSpan = 3;
            this.xrTableCell179.StylePriority.UseBorders = false;
            this.xrTableCell179.StylePriority.UseFont = false;
            this.xrTableCell179.StylePriority.UsePadding = false;
            this.xrTableCell179.StylePriority.UseTextAlignment = false;
            this.xrTableCell179.Text = "불합격";
            this.xrTableCell179.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell179.Weight = 0.06462075410396939D;
            // 
            // xrTableRow7
            // 
            this.xrTableRow7.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell80,
            this.xrTableCell93,
            this.xrTableCell94,
            this.xrTableCell96,
            this.xrTableCell97,
            this.cBlank51,
            this.cBlank52,
            this.cBlank53,
            this.xrTableCell103,
            this.xrTableCell104});
            this.xrTableRow7.Dpi = 100F;
            this.xrTableRow7.Name = "xrTableRow7";
            this.xrTableRow7.Weight = 0.375D;
            // 
            // xrTableCell80
            // 
            this.xrTableCell80.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell80.Dpi = 100F;
            this.xrTableCell80.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell80.Name = "xrTableCell80";
            this.xrTableCell80.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell80.StylePriority.UseBorders = false;
            this.xrTableCell80.StylePriority.UseFont = false;
            this.xrTableCell80.StylePriority.UsePadding = false;
            this.xrTableCell80.StylePriority.UseTextAlignment = false;
            this.xrTableCell80.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell80.Weight = 0.044786661260176802D;
            // 
            // xrTableCell93
            // 
            this.xrTableCell93.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell93.Dpi = 100F;
            this.xrTableCell93.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell93.Name = "xrTableCell93";
            this.xrTableCell93.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell93.StylePriority.UseBorders = false;
            this.xrTableCell93.StylePriority.UseFont = false;
            this.xrTableCell93.StylePriority.UsePadding = false;
            this.xrTableCell93.StylePriority.UseTextAlignment = false;
            this.xrTableCell93.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell93.Weight = 0.10236951145183272D;
            // 
            // xrTableCell94
            // 
            this.xrTableCell94.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell94.Dpi = 100F;
            this.xrTableCell94.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell94.Name = "xrTableCell94";
            this.xrTableCell94.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell94.StylePriority.UseBorders = false;
            this.xrTableCell94.StylePriority.UseFont = false;
            this.xrTableCell94.StylePriority.UsePadding = false;
            this.xrTableCell94.StylePriority.UseTextAlignment = false;
            this.xrTableCell94.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell94.Weight = 0.076777133588874545D;
            // 
            // xrTableCell96
            // 
            this.xrTableCell96.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell96.Dpi = 100F;
            this.xrTableCell96.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell96.Name = "xrTableCell96";
            this.xrTableCell96.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
            this.xrTableCell96.StylePriority.UseBorders = false;
            this.xrTableCell96.StylePriority.UseFont = false;
            this.xrTableCell96.StylePriority.UsePadding = false;
            this.xrTableCell96.StylePriority.UseTextAlignment = false;
            this.xrTableCell96.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell96.Weight = 0.2815161564925399D;
            // 
            // xrTableCell97
            // 
            this.xrTableCell97.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell97.Dpi = 100F;
            this.xrTableCell97.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell97.Name = "xrTableCell97";
            this.xrTableCell97.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell97.StylePriority.UseBorders = false;
            this.xrTableCell97.StylePriority.UseFont = false;
            this.xrTableCell97.StylePriority.UsePadding = false;
            this.xrTableCell97.StylePriority.UseTextAlignment = false;
            this.xrTableCell97.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell97.Weight = 0.083175228054614083D;
            // 
            // cBlank51
            // 
            this.cBlank51.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank51.Dpi = 100F;
            this.cBlank51.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank51.Name = "cBlank51";
            this.cBlank51.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank51.StylePriority.UseBorders = false;
            this.cBlank51.StylePriority.UseFont = false;
            this.cBlank51.StylePriority.UsePadding = false;
            this.cBlank51.StylePriority.UseTextAlignment = false;
            this.cBlank51.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank51.Weight = 0.086374275287483844D;
            // 
            // cBlank52
            // 
            this.cBlank52.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank52.Dpi = 100F;
            this.cBlank52.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank52.Name = "cBlank52";
            this.cBlank52.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank52.StylePriority.UseBorders = false;
            this.cBlank52.StylePriority.UseFont = false;
            this.cBlank52.StylePriority.UsePadding = false;
            this.cBlank52.StylePriority.UseTextAlignment = false;
            this.cBlank52.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank52.Weight = 0.086374275287483844D;
            // 
            // cBlank53
            // 
            this.cBlank53.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cBlank53.Dpi = 100F;
            this.cBlank53.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBlank53.Name = "cBlank53";
            this.cBlank53.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBlank53.StylePriority.UseBorders = false;
            this.cBlank53.StylePriority.UseFont = false;
            this.cBlank53.StylePriority.UsePadding = false;
        }
        #endregion
    }
}
