using DevExpress.XtraReports.UI;
namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport13
    {
        #region 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마세요.
        /// </summary>
        private void InitializeComponentPart2()
        {
            //
            // cAppearN
            //
            cAppearN.Name = "cAppearN";
            cAppearN.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            cAppearN.StylePriority.UseBorders = false;
            cAppearN.StylePriority.UseFont = false;
            cAppearN.StylePriority.UsePadding = false;
            cAppearN.StylePriority.UseTextAlignment = false;
            cAppearN.Text = "□";
            cAppearN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            cAppearN.Weight = 0.021753521183514448D;
            //
            // xrTableCell159
            //
            xrTableCell159.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTableCell159.Dpi = 100F;
            xrTableCell159.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell159.Name = "xrTableCell159";
            xrTableCell159.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            xrTableCell159.StylePriority.UseBorders = false;
            xrTableCell159.StylePriority.UseFont = false;
            xrTableCell159.StylePriority.UsePadding = false;
            xrTableCell159.StylePriority.UseTextAlignment = false;
            xrTableCell159.Text = "불합격";
            xrTableCell159.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            xrTableCell159.Weight = 0.064620754103969392D;
            //
            // xrTableRow52
            //
            xrTableRow52.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            xrTableCell91,
            xrTableCell110,
            xrTableCell143,
            xrTableCell112,
            xrTableCell113,
            cThickness1,
            cThickness2,
            cThickness3,
            cThicknessY,
            xrTableCell117});
            xrTableRow52.Dpi = 100F;
            xrTableRow52.Name = "xrTableRow52";
            xrTableRow52.Weight = 0.375D;
            //
            // xrTableCell91
            //
            xrTableCell91.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell91.Dpi = 100F;
            xrTableCell91.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell91.Name = "xrTableCell91";
            xrTableCell91.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell91.RowSpan = 6;
            xrTableCell91.StylePriority.UseBorders = false;
            xrTableCell91.StylePriority.UseFont = false;
            xrTableCell91.StylePriority.UsePadding = false;
            xrTableCell91.StylePriority.UseTextAlignment = false;
            xrTableCell91.Text = "2";
            xrTableCell91.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell91.Weight = 0.044786661260176803D;
            //
            // xrTableCell110
            //
            xrTableCell110.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell110.Dpi = 100F;
            xrTableCell110.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell110.Multiline = true;
            xrTableCell110.Name = "xrTableCell110";
            xrTableCell110.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell110.RowSpan = 6;
            xrTableCell110.StylePriority.UseBorders = false;
            xrTableCell110.StylePriority.UseFont = false;
            xrTableCell110.StylePriority.UsePadding = false;
            xrTableCell110.StylePriority.UseTextAlignment = false;
            xrTableCell110.Text = "치수\r\n(㎜)";
            xrTableCell110.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell110.Weight = 0.10236951145183272D;
            //
            // xrTableCell143
            //
            xrTableCell143.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell143.Dpi = 100F;
            xrTableCell143.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell143.Name = "xrTableCell143";
            xrTableCell143.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell143.StylePriority.UseBorders = false;
            xrTableCell143.StylePriority.UseFont = false;
            xrTableCell143.StylePriority.UsePadding = false;
            xrTableCell143.StylePriority.UseTextAlignment = false;
            xrTableCell143.Text = "두께";
            xrTableCell143.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell143.Weight = 0.076777133588874529D;
            //
            // xrTableCell112
            //
            xrTableCell112.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell112.Dpi = 100F;
            xrTableCell112.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell112.Name = "xrTableCell112";
            xrTableCell112.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
            xrTableCell112.StylePriority.UseBorders = false;
            xrTableCell112.StylePriority.UseFont = false;
            xrTableCell112.StylePriority.UsePadding = false;
            xrTableCell112.StylePriority.UseTextAlignment = false;
            xrTableCell112.Text = "± 0.06 ㎜";
            xrTableCell112.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell112.Weight = 0.28151615649253992D;
            //
            // xrTableCell113
            //
            xrTableCell113.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell113.Dpi = 100F;
            xrTableCell113.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell113.Name = "xrTableCell113";
            xrTableCell113.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell113.StylePriority.UseBorders = false;
            xrTableCell113.StylePriority.UseFont = false;
            xrTableCell113.StylePriority.UsePadding = false;
            xrTableCell113.StylePriority.UseTextAlignment = false;
            xrTableCell113.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell113.Weight = 0.083175228054614075D;
            //
            // cThickness1
            //
            cThickness1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            cThickness1.Dpi = 100F;
            cThickness1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            cThickness1.Name = "cThickness1";
            cThickness1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            cThickness1.StylePriority.UseBorders = false;
            cThickness1.StylePriority.UseFont = false;
            cThickness1.StylePriority.UsePadding = false;
            cThickness1.StylePriority.UseTextAlignment = false;
            cThickness1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            cThickness1.Weight = 0.08637427528748384D;
            //
            // cThickness2
            //
            cThickness2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            cThickness2.Dpi = 100F;
            cThickness2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            cThickness2.Name = "cThickness2";
            cThickness2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            cThickness2.StylePriority.UseBorders = false;
            cThickness2.StylePriority.UseFont = false;
            cThickness2.StylePriority.UsePadding = false;
            cThickness2.StylePriority.UseTextAlignment = false;
            cThickness2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            cThickness2.Weight = 0.08637427528748384D;
            //
            // cThicknessY
            //
            cThicknessY.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            cThicknessY.Dpi = 100F;
            cThicknessY.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            cThicknessY.Name = "cThicknessY";
            cThicknessY.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            cThicknessY.RowSpan = 3;
            cThicknessY.StylePriority.UseBorders = false;
            cThicknessY.StylePriority.UseFont = false;
            cThicknessY.StylePriority.UsePadding = false;
            cThicknessY.StylePriority.UseTextAlignment = false;
            cThicknessY.Text = "□";
            cThicknessY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            cThicknessY.Weight = 0.021753521183514448D;
            //
            // xrTableCell117
            //
            xrTableCell117.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            xrTableCell117.Dpi = 100f;
            xrTableCell117.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell117.Name = "xrTableCell117";
            xrTableCell117.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100f);
            xrTableCell117.RowSpan = 3;
            xrTableCell117.StylePriority.UseBorders = false;
            xrTableCell117.StylePriority.UseFont = false;
            xrTableCell117.StylePriority.UsePadding = false;
            xrTableCell117.StylePriority.UseTextAlignment = false;
            xrTableCell117.Text = "합   격";
            xrTableCell117.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            xrTableCell117.Weight = 0.064620754103969392D;
            //
            // xrTableRow16
            //
            xrTableRow16.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            xrTableCell160,
            xrTableCell161,
            xrTableCell162,
            xrTableCell164,
            xrTableCell165,
            cWidth1,
            cWidth2,
            cWidth3,
            xrTableCell451,
            xrTableCell169});
            xrTableRow16.Dpi = 100F;
            xrTableRow16.Name = "xrTableRow16";
            xrTableRow16.Weight = 0.375D;
            //
            // xrTableCell160
            //
            xrTableCell160.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell160.Dpi = 100F;
            xrTableCell160.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell160.Name = "xrTableCell160";
            xrTableCell160.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell160.StylePriority.UseBorders = false;
            xrTableCell160.StylePriority.UseFont = false;
            xrTableCell160.StylePriority.UsePadding = false;
            xrTableCell160.StylePriority.UseTextAlignment = false;
            xrTableCell160.Text = "xrTableCell160";
            xrTableCell160.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell160.Weight = 0.044786661260176803D;
            //
            // xrTableCell161
            //
            xrTableCell161.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell161.Dpi = 100F;
            xrTableCell161.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell161.Name = "xrTableCell161";
            xrTableCell161.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell161.StylePriority.UseBorders = false;
            xrTableCell161.StylePriority.UseFont = false;
            xrTableCell161.StylePriority.UsePadding = false;
            xrTableCell161.StylePriority.UseTextAlignment = false;
            xrTableCell161.Text = "xrTableCell161";
            xrTableCell161.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell161.Weight = 0.10236951145183272D;
            //
            // xrTableCell162
            //
            xrTableCell162.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell162.Dpi = 100F;
            xrTableCell162.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell162.Name = "xrTableCell162";
            xrTableCell162.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell162.StylePriority.UseBorders = false;
            xrTableCell162.StylePriority.UseFont = false;
            xrTableCell162.StylePriority.UsePadding = false;
            xrTableCell162.StylePriority.UseTextAlignment = false;
            xrTableCell162.Text = "나비";
            xrTableCell162.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell162.Weight = 0.076777133588874529D;
            //
            // xrTableCell164
            //
            xrTableCell164.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell164.Dpi = 100F;
            xrTableCell164.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell164.Name = "xrTableCell164";
            xrTableCell164.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
            xrTableCell164.StylePriority.UseBorders = false;
            xrTableCell164.StylePriority.UseFont = false;
            xrTableCell164.StylePriority.UsePadding = false;
            xrTableCell164.StylePriority.UseTextAlignment = false;
            xrTableCell164.Text = "± 1 ㎜";
            xrTableCell164.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell164.Weight = 0.28151615649253992D;
            //
            // xrTableCell165
            //
            xrTableCell165.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell165.Dpi = 100F;
            xrTableCell165.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell165.Name = "xrTableCell165";
            xrTableCell165.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell165.StylePriority.UseBorders = false;
            xrTableCell165.StylePriority.UseFont = false;
            xrTableCell165.StylePriority.UsePadding = false;
            xrTableCell165.StylePriority.UseTextAlignment = false;
            xrTableCell165.Text = "xrTableCell165";
            xrTableCell165.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell165.Weight = 0.083175228054614075D;
            //
            // cWidth1
            //
            cWidth1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            cWidth1.Dpi = 100F;
            cWidth1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            cWidth1.Name = "cWidth1";
            cWidth1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            cWidth1.StylePriority.UseBorders = false;
            cWidth1.StylePriority.UseFont = false;
            cWidth1.StylePriority.UsePadding = false;
            cWidth1.StylePriority.UseTextAlignment = false;
            cWidth1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            cWidth1.Weight = 0.08637427528748384D;
            //
            // cWidth2
            //
            cWidth2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            cWidth2.Dpi = 100F;
            cWidth2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            cWidth2.Name = "cWidth2";
            cWidth2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            cWidth2.StylePriority.UseBorders = false;
            cWidth2.StylePriority.UseFont = false;
            cWidth2.StylePriority.UsePadding = false;
            cWidth2.StylePriority.UseTextAlignment = false;
            cWidth2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            cWidth2.Weight = 0.08637427528748384D;
            //
            // cWidth3
            //
            cWidth3.Borders = DevExpress.XtraPrinting.BorderSide.All;
            cWidth3.Dpi = 100F;
            cWidth3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            cWidth3.Name = "cWidth3";
            cWidth3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            cWidth3.StylePriority.UseBorders = false;
            cWidth3.StylePriority.UseFont = false;
            cWidth3.StylePriority.UsePadding = false;
            cWidth3.StylePriority.UseTextAlignment = false;
            cWidth3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            cWidth3.Weight = 0.08637427528748381D;
            //
            // xrTableCell451
            //
            xrTableCell451.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTableCell451.Dpi = 100F;
            xrTableCell451.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell451.Name = "xrTableCell451";
            xrTableCell451.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            xrTableCell451.StylePriority.UseBorders = false;
            xrTableCell451.StylePriority.UseFont = false;
            xrTableCell451.StylePriority.UsePadding = false;
            xrTableCell451.StylePriority.UseTextAlignment = false;
            xrTableCell451.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            xrTableCell451.Weight = 0.021753521183514448D;
            //
            // xrTableCell169
            //
            xrTableCell169.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTableCell169.Dpi = 100F;
            xrTableCell169.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell169.Name = "xrTableCell169";
            xrTableCell169.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            xrTableCell169.StylePriority.UseBorders = false;
            xrTableCell169.StylePriority.UseFont = false;
            xrTableCell169.StylePriority.UsePadding = false;
            xrTableCell169.StylePriority.UseTextAlignment = false;
            xrTableCell169.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            xrTableCell169.Weight = 0.064620754103969392D;
            //
            // xrTableRow53
            //
            xrTableRow53.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            xrTableCell118,
            xrTableCell119,
            xrTableCell144,
            xrTableCell120,
            xrTableCell121,
            cLength1,
            cLength2,
            cLength3,
            xrTableCell45,
            xrTableCell125});
            xrTableRow53.Dpi = 100F;
            xrTableRow53.Name = "xrTableRow53";
            xrTableRow53.Weight = 0.375D;
            //
            // xrTableCell118
            //
            xrTableCell118.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell118.Dpi = 100F;
            xrTableCell118.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell118.Name = "xrTableCell118";
            xrTableCell118.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell118.StylePriority.UseBorders = false;
            xrTableCell118.StylePriority.UseFont = false;
            xrTableCell118.StylePriority.UsePadding = false;
            xrTableCell118.StylePriority.UseTextAlignment = false;
            xrTableCell118.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell118.Weight = 0.044786661260176803D;
            //
            // xrTableCell119
            //
            xrTableCell119.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell119.Dpi = 100F;
            xrTableCell119.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell119.Name = "xrTableCell119";
            xrTableCell119.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell119.StylePriority.UseBorders = false;
            xrTableCell119.StylePriority.UseFont = false;
            xrTableCell119.StylePriority.UsePadding = false;
            xrTableCell119.StylePriority.UseTextAlignment = false;
            xrTableCell119.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell119.Weight = 0.10236951145183272D;
            //
            // xrTableCell144
            //
            xrTableCell144.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell144.Dpi = 100F;
            xrTableCell144.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell144.Name = "xrTableCell144";
            xrTableCell144.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell144.StylePriority.UseBorders = false;
            xrTableCell144.StylePriority.UseFont = false;
            xrTableCell144.StylePriority.UsePadding = false;
            xrTableCell144.StylePriority.UseTextAlignment = false;
            xrTableCell144.Text = "길이";
            xrTableCell144.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell144.Weight = 0.076777133588874543D;
            //
            // xrTableCell120
            //
            xrTableCell120.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell120.Dpi = 100F;
            xrTableCell120.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell120.Name = "xrTableCell120";
            xrTableCell120.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
            xrTableCell120.StylePriority.UseBorders = false;
            xrTableCell120.StylePriority.UseFont = false;
            xrTableCell120.StylePriority.UsePadding = false;
            xrTableCell120.StylePriority.UseTextAlignment = false;
            xrTableCell120.Text = "± 1 ㎜";
            xrTableCell120.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell120.Weight = 0.28151615649253992D;
            //
            // xrTableCell121
            //
            xrTableCell121.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell121.Dpi = 100F;
            xrTableCell121.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell121.Name = "xrTableCell121";
            xrTableCell121.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell121.StylePriority.UseBorders = false;
            xrTableCell121.StylePriority.UseFont = false;
            xrTableCell121.StylePriority.UsePadding = false;
            xrTableCell121.StylePriority.UseTextAlignment = false;
            xrTableCell121.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell121.Weight = 0.083175228054614075D;
            //
            // cLength1
            //
            cLength1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            cLength1.Dpi = 100F;
            cLength1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            cLength1.Name = "cLength1";
            cLength1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            cLength1.StylePriority.UseBorders = false;
            cLength1.StylePriority.UseFont = false;
            cLength1.StylePriority.UsePadding = false;
            cLength1.StylePriority.UseTextAlignment = false;
            cLength1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            cLength1.Weight = 0.08637427528748384D;
            //
            // cLength2
            //
            cLength2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            cLength2.Dpi = 100F;
            cLength2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            cLength2.Name = "cLength2";
            cLength2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            cLength2.StylePriority.UseBorders = false;
            cLength2.StylePriority.UseFont = false;
            cLength2.StylePriority.UsePadding = false;
            cLength2.StylePriority.UseTextAlignment = false;
            cLength2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            cLength2.Weight = 0.08637427528748384D;
            //
            // cLength3
            //
            cLength3.Borders = DevExpress.XtraPrinting.BorderSide.All;
            cLength3.Dpi = 100F;
            cLength3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            cLength3.Name = "cLength3";
            cLength3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            cLength3.StylePriority.UseBorders = false;
            cLength3.StylePriority.UseFont = false;
            cLength3.StylePriority.UsePadding = false;
            cLength3.StylePriority.UseTextAlignment = false;
            cLength3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            cLength3.Weight = 0.08637427528748381D;
            //
            // xrTableCell45
            //
            xrTableCell45.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            xrTableCell45.Dpi = 100F;
            xrTableCell45.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell45.Name = "xrTableCell45";
            xrTableCell45.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            xrTableCell45.StylePriority.UseBorders = false;
            xrTableCell45.StylePriority.UseFont = false;
            xrTableCell45.StylePriority.UsePadding = false;
            xrTableCell45.StylePriority.UseTextAlignment = false;
            xrTableCell45.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            xrTableCell45.Weight = 0.021753521183514448D;
            //
            // xrTableCell125
            //
            xrTableCell125.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            xrTableCell125.Dpi = 100F;
            xrTableCell125.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell125.Name = "xrTableCell125";
            xrTableCell125.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            xrTableCell125.StylePriority.UseBorders = false;
            xrTableCell125.StylePriority.UseFont = false;
            xrTableCell125.StylePriority.UsePadding = false;
            xrTableCell125.StylePriority.UseTextAlignment = false;
            xrTableCell125.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            xrTableCell125.Weight = 0.064620754103969392D;
            //
            // xrTableRow57
            //
            xrTableRow57.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            xrTableCell170,
            xrTableCell171,
            xrTableCell172,
            xrTableCell174,
            xrTableCell175,
            cBlank11,
            cBlank12,
            cBlank13,
            cThicknessN,
            xrTableCell179});
            xrTableRow57.Dpi = 100F;
            xrTableRow57.Name = "xrTableRow57";
            xrTableRow57.Weight = 0.375D;
            //
            // xrTableCell170
            //
            xrTableCell170.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell170.Dpi = 100F;
            xrTableCell170.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell170.Name = "xrTableCell170";
            xrTableCell170.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell170.StylePriority.UseBorders = false;
            xrTableCell170.StylePriority.UseFont = false;
            xrTableCell170.StylePriority.UsePadding = false;
            xrTableCell170.StylePriority.UseTextAlignment = false;
            xrTableCell170.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell170.Weight = 0.044786661260176803D;
            //
            // xrTableCell171
            //
            xrTableCell171.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell171.Dpi = 100F;
            xrTableCell171.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell171.Name = "xrTableCell171";
            xrTableCell171.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell171.StylePriority.UseBorders = false;
            xrTableCell171.StylePriority.UseFont = false;
            xrTableCell171.StylePriority.UsePadding = false;
            xrTableCell171.StylePriority.UseTextAlignment = false;
            xrTableCell171.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell171.Weight = 0.10236951145183272D;
            //
            // xrTableCell172
            //
            xrTableCell172.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell172.Dpi = 100F;
            xrTableCell172.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell172.Name = "xrTableCell172";
            xrTableCell172.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell172.StylePriority.UseBorders = false;
            xrTableCell172.StylePriority.UseFont = false;
            xrTableCell172.StylePriority.UsePadding = false;
            xrTableCell172.StylePriority.UseTextAlignment = false;
            xrTableCell172.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell172.Weight = 0.076777133588874543D;
            //
            // xrTableCell174
            //
            xrTableCell174.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell174.Dpi = 100F;
            xrTableCell174.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell174.Name = "xrTableCell174";
            xrTableCell174.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
            xrTableCell174.StylePriority.UseBorders = false;
            xrTableCell174.StylePriority.UseFont = false;
            xrTableCell174.StylePriority.UsePadding = false;
            xrTableCell174.StylePriority.UseTextAlignment = false;
            xrTableCell174.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell174.Weight = 0.28151615649253992D;
            //
            // xrTableCell175
            //
            xrTableCell175.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell175.Dpi = 100F;
            xrTableCell175.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell175.Name = "xrTableCell175";
            xrTableCell175.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell175.StylePriority.UseBorders = false;
            xrTableCell175.StylePriority.UseFont = false;
            xrTableCell175.StylePriority.UsePadding = false;
            xrTableCell175.StylePriority.UseTextAlignment = false;
            xrTableCell175.Text = "xrTableCell175";
            xrTableCell175.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell175.Weight = 0.083175228054614075D;
            //
            // cBlank11
            //
            cBlank11.Borders = DevExpress.XtraPrinting.BorderSide.All;
            cBlank11.Dpi = 100F;
            cBlank11.Font = new System.Drawing.Font("맑은 고딕", 9F);
            cBlank11.Name = "cBlank11";
            cBlank11.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            cBlank11.StylePriority.UseBorders = false;
            cBlank11.StylePriority.UseFont = false;
            cBlank11.StylePriority.UsePadding = false;
            cBlank11.StylePriority.UseTextAlignment = false;
            cBlank11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            cBlank11.Weight = 0.08637427528748384D;
            //
            // cBlank12
            //
            cBlank12.Borders = DevExpress.XtraPrinting.BorderSide.All;
            cBlank12.Dpi = 100F;
            cBlank12.Font = new System.Drawing.Font("맑은 고딕", 9F);
            cBlank12.Name = "cBlank12";
            cBlank12.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            cBlank12.StylePriority.UseBorders = false;
            cBlank12.StylePriority.UseFont = false;
            cBlank12.StylePriority.UsePadding = false;
            cBlank12.StylePriority.UseTextAlignment = false;
            cBlank12.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            cBlank12.Weight = 0.08637427528748384D;
            //
            // cBlank13
            //
            cBlank13.Borders = DevExpress.XtraPrinting.BorderSide.All;
            cBlank13.Dpi = 100F;
            cBlank13.Font = new System.Drawing.Font("맑은 고딕", 9F);
            cBlank13.Name = "cBlank13";
            cBlank13.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            cBlank13.StylePriority.UseBorders = false;
            cBlank13.StylePriority.UseFont = false;
            cBlank13.StylePriority.UsePadding = false;
            cBlank13.StylePriority.UseTextAlignment = false;
            cBlank13.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            cBlank13.Weight = 0.08637427528748381D;
            //
            // cThicknessN
            //
            cThicknessN.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            cThicknessN.Dpi = 100F;
            cThicknessN.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            cThicknessN.Name = "cThicknessN";
            cThicknessN.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            cThicknessN.RowSpan = 3;
            cThicknessN.StylePriority.UseBorders = false;
            cThicknessN.StylePriority.UseFont = false;
            cThicknessN.StylePriority.UsePadding = false;
            cThicknessN.StylePriority.UseTextAlignment = false;
            cThicknessN.Text = "□";
            cThicknessN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            cThicknessN.Weight = 0.021753521183514448D;
            //
            // xrTableCell179
            //
            xrTableCell179.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTableCell179.Dpi = 100f;
            xrTableCell179.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell179.Name = "xrTableCell179";
            xrTableCell179.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            xrTableCell179.RowSpan = 3;
            xrTableCell179.StylePriority.UseBorders = false;
            xrTableCell179.StylePriority.UseFont = false;
            xrTableCell179.StylePriority.UsePadding = false;
            xrTableCell179.StylePriority.UseTextAlignment = false;
            xrTableCell179.Text = "불합격";
            xrTableCell179.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            xrTableCell179.Weight = 0.064620754103969392D;
            //
            // xrTableRow55
            //
            xrTableRow55.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            xrTableCell134,
            xrTableCell135,
            xrTableCell146,
            xrTableCell136,
            xrTableCell137,
            cBlank21,
            cBlank22,
            cBlank23,
            xrTableCell53,
            xrTableCell141});
            xrTableRow55.Dpi = 100F;
            xrTableRow55.Name = "xrTableRow55";
            xrTableRow55.Weight = 0.37500000000000022D;
            //
            // xrTableCell134
            //
            xrTableCell134.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell134.Dpi = 100F;
            xrTableCell134.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell134.Name = "xrTableCell134";
            xrTableCell134.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell134.StylePriority.UseBorders = false;
            xrTableCell134.StylePriority.UseFont = false;
            xrTableCell134.StylePriority.UsePadding = false;
            xrTableCell134.StylePriority.UseTextAlignment = false;
            xrTableCell134.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell134.Weight = 0.044786661260176803D;
            //
            // xrTableCell135
            //
            xrTableCell135.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell135.Dpi = 100F;
            xrTableCell135.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell135.Name = "xrTableCell135";
            xrTableCell135.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell135.StylePriority.UseBorders = false;
            xrTableCell135.StylePriority.UseFont = false;
            xrTableCell135.StylePriority.UsePadding = false;
            xrTableCell135.StylePriority.UseTextAlignment = false;
            xrTableCell135.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell135.Weight = 0.10236951145183272D;
            //
            // xrTableCell146
            //
            xrTableCell146.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell146.Dpi = 100F;
            xrTableCell146.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell146.Name = "xrTableCell146";
            xrTableCell146.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell146.StylePriority.UseBorders = false;
            xrTableCell146.StylePriority.UseFont = false;
            xrTableCell146.StylePriority.UsePadding = false;
            xrTableCell146.StylePriority.UseTextAlignment = false;
            xrTableCell146.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell146.Weight = 0.076777133588874543D;
            //
            // xrTableCell136
            //
            xrTableCell136.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell136.Dpi = 100F;
            xrTableCell136.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell136.Name = "xrTableCell136";
            xrTableCell136.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
            xrTableCell136.StylePriority.UseBorders = false;
            xrTableCell136.StylePriority.UseFont = false;
            xrTableCell136.StylePriority.UsePadding = false;
            xrTableCell136.StylePriority.UseTextAlignment = false;
            xrTableCell136.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell136.Weight = 0.28151615649253992D;
            //
            // xrTableCell137
            //
            xrTableCell137.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell137.Dpi = 100F;
            xrTableCell137.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell137.Name = "xrTableCell137";
            xrTableCell137.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell137.StylePriority.UseBorders = false;
            xrTableCell137.StylePriority.UseFont = false;
            xrTableCell137.StylePriority.UsePadding = false;
            xrTableCell137.StylePriority.UseTextAlignment = false;
            xrTableCell137.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell137.Weight = 0.083175228054614075D;
            //
            // cBlank21
            //
            cBlank21.Borders = DevExpress.XtraPrinting.BorderSide.All;
            cBlank21.Dpi = 100F;
            cBlank21.Font = new System.Drawing.Font("맑은 고딕", 9F);
            cBlank21.Name = "cBlank21";
            cBlank21.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            cBlank21.StylePriority.UseBorders = false;
            cBlank21.StylePriority.UseFont = false;
            cBlank21.StylePriority.UsePadding = false;
            cBlank21.StylePriority.UseTextAlignment = false;
            cBlank21.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            cBlank21.Weight = 0.08637427528748384D;
            //
            // cBlank22
            //
            cBlank22.Borders = DevExpress.XtraPrinting.BorderSide.All;
            cBlank22.Dpi = 100F;
            cBlank22.Font = new System.Drawing.Font("맑은 고딕", 9F);
            cBlank22.Name = "cBlank22";
        }

        #endregion
    }
}
