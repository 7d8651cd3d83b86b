namespace J3Main.BaseClasses.Report {
    partial class AcceptanceCheckReport01 {
        private void InitializeComponentPart3() {
            // 
            // xrTableCell136
            // 
            this.xrTableCell136.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell136.Name = "xrTableCell136";
            this.xrTableCell136.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
            this.xrTableCell136.RowSpan = 2;
            this.xrTableCell136.StylePriority.UseBorders = false;
            this.xrTableCell136.StylePriority.UseFont = false;
            this.xrTableCell136.StylePriority.UsePadding = false;
            this.xrTableCell136.StylePriority.UseTextAlignment = false;
            this.xrTableCell136.Text = "± 1";
            this.xrTableCell136.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell136.Weight = 0.28151615649253992D;
            // 
            // xrTableCell137
            // 
            this.xrTableCell137.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell137.Dpi = 100F;
            this.xrTableCell137.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell137.Name = "xrTableCell137";
            this.xrTableCell137.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell137.StylePriority.UseBorders = false;
            this.xrTableCell137.StylePriority.UseFont = false;
            this.xrTableCell137.StylePriority.UsePadding = false;
            this.xrTableCell137.StylePriority.UseTextAlignment = false;
            this.xrTableCell137.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell137.Weight = 0.083175228054614076D;
            // 
            // cLength1
            // 
            this.cLength1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cLength1.Dpi = 100F;
            this.cLength1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cLength1.Name = "cLength1";
            this.cLength1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cLength1.RowSpan = 2;
            this.cLength1.StylePriority.UseBorders = false;
            this.cLength1.StylePriority.UseFont = false;
            this.cLength1.StylePriority.UsePadding = false;
            this.cLength1.StylePriority.UseTextAlignment = false;
            this.cLength1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLength1.Weight = 0.086374275287483835D;
            // 
            // cLength2
            // 
            this.cLength2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cLength2.Dpi = 100F;
            this.cLength2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cLength2.Name = "cLength2";
            this.cLength2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cLength2.RowSpan = 2;
            this.cLength2.StylePriority.UseBorders = false;
            this.cLength2.StylePriority.UseFont = false;
            this.cLength2.StylePriority.UsePadding = false;
            this.cLength2.StylePriority.UseTextAlignment = false;
            this.cLength2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLength2.Weight = 0.086374275287483835D;
            // 
            // cLength3
            // 
            this.cLength3.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cLength3.Dpi = 100F;
            this.cLength3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cLength3.Name = "cLength3";
            this.cLength3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cLength3.RowSpan = 2;
            this.cLength3.StylePriority.UseBorders = false;
            this.cLength3.StylePriority.UseFont = false;
            this.cLength3.StylePriority.UsePadding = false;
            this.cLength3.StylePriority.UseTextAlignment = false;
            this.cLength3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLength3.Weight = 0.08637427528748381D;
            // 
            // cLengthY
            // 
            this.cLengthY.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.cLengthY.Dpi = 100F;
            this.cLengthY.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cLengthY.Name = "cLengthY";
            this.cLengthY.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.cLengthY.StylePriority.UseBorders = false;
            this.cLengthY.StylePriority.UseFont = false;
            this.cLengthY.StylePriority.UsePadding = false;
            this.cLengthY.StylePriority.UseTextAlignment = false;
            this.cLengthY.Text = "□";
            this.cLengthY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cLengthY.Weight = 0.021753521183514446D;
            // 
            // xrTableCell141
            // 
            this.xrTableCell141.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell141.Dpi = 100F;
            this.xrTableCell141.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell141.Name = "xrTableCell141";
            this.xrTableCell141.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.xrTableCell141.StylePriority.UseBorders = false;
            this.xrTableCell141.StylePriority.UseFont = false;
            this.xrTableCell141.StylePriority.UsePadding = false;
            this.xrTableCell141.StylePriority.UseTextAlignment = false;
            this.xrTableCell141.Text = "합   격";
            this.xrTableCell141.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            this.xrTableCell141.Weight = 0.064620754103969393D;
            // 
            // xrTableRow58
            // 
            this.xrTableRow58.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell180,
            this.xrTableCell181,
            this.xrTableCell182,
            this.xrTableCell184,
            this.xrTableCell185,
            this.xrTableCell186,
            this.xrTableCell187,
            this.xrTableCell188,
            this.cLengthN,
            this.xrTableCell189});
            this.xrTableRow58.Dpi = 100F;
            this.xrTableRow58.Name = "xrTableRow58";
            this.xrTableRow58.Weight = 0.37500000000000045D;
            // 
            // xrTableCell180
            // 
            this.xrTableCell180.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell180.Dpi = 100F;
            this.xrTableCell180.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell180.Name = "xrTableCell180";
            this.xrTableCell180.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell180.StylePriority.UseBorders = false;
            this.xrTableCell180.StylePriority.UseFont = false;
            this.xrTableCell180.StylePriority.UsePadding = false;
            this.xrTableCell180.StylePriority.UseTextAlignment = false;
            this.xrTableCell180.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell180.Weight = 0.044786661260176796D;
            // 
            // xrTableCell181
            // 
            this.xrTableCell181.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell181.Dpi = 100F;
            this.xrTableCell181.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell181.Name = "xrTableCell181";
            this.xrTableCell181.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell181.StylePriority.UseBorders = false;
            this.xrTableCell181.StylePriority.UseFont = false;
            this.xrTableCell181.StylePriority.UsePadding = false;
            this.xrTableCell181.StylePriority.UseTextAlignment = false;
            this.xrTableCell181.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell181.Weight = 0.1023695114518327D;
            // 
            // xrTableCell182
            // 
            this.xrTableCell182.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell182.Dpi = 100F;
            this.xrTableCell182.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell182.Name = "xrTableCell182";
            this.xrTableCell182.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell182.StylePriority.UseBorders = false;
            this.xrTableCell182.StylePriority.UseFont = false;
            this.xrTableCell182.StylePriority.UsePadding = false;
            this.xrTableCell182.StylePriority.UseTextAlignment = false;
            this.xrTableCell182.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell182.Weight = 0.076777133588874536D;
            // 
            // xrTableCell184
            // 
            this.xrTableCell184.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell184.Dpi = 100F;
            this.xrTableCell184.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell184.Name = "xrTableCell184";
            this.xrTableCell184.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
            this.xrTableCell184.StylePriority.UseBorders = false;
            this.xrTableCell184.StylePriority.UseFont = false;
            this.xrTableCell184.StylePriority.UsePadding = false;
            this.xrTableCell184.StylePriority.UseTextAlignment = false;
            this.xrTableCell184.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell184.Weight = 0.28151615649253992D;
            // 
            // xrTableCell185
            // 
            this.xrTableCell185.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell185.Dpi = 100F;
            this.xrTableCell185.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell185.Name = "xrTableCell185";
            this.xrTableCell185.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell185.StylePriority.UseBorders = false;
            this.xrTableCell185.StylePriority.UseFont = false;
            this.xrTableCell185.StylePriority.UsePadding = false;
            this.xrTableCell185.StylePriority.UseTextAlignment = false;
            this.xrTableCell185.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell185.Weight = 0.083175228054614076D;
            // 
            // xrTableCell186
            // 
            this.xrTableCell186.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell186.Dpi = 100F;
            this.xrTableCell186.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell186.Name = "xrTableCell186";
            this.xrTableCell186.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell186.StylePriority.UseBorders = false;
            this.xrTableCell186.StylePriority.UseFont = false;
            this.xrTableCell186.StylePriority.UsePadding = false;
            this.xrTableCell186.StylePriority.UseTextAlignment = false;
            this.xrTableCell186.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell186.Weight = 0.086374275287483835D;
            // 
            // xrTableCell187
            // 
            this.xrTableCell187.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell187.Dpi = 100F;
            this.xrTableCell187.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell187.Name = "xrTableCell187";
            this.xrTableCell187.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell187.StylePriority.UseBorders = false;
            this.xrTableCell187.StylePriority.UseFont = false;
            this.xrTableCell187.StylePriority.UsePadding = false;
            this.xrTableCell187.StylePriority.UseTextAlignment = false;
            this.xrTableCell187.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell187.Weight = 0.086374275287483835D;
            // 
            // xrTableCell188
            // 
            this.xrTableCell188.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell188.Dpi = 100F;
            this.xrTableCell188.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell188.Name = "xrTableCell188";
            this.xrTableCell188.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell188.StylePriority.UseBorders = false;
            this.xrTableCell188.StylePriority.UseFont = false;
            this.xrTableCell188.StylePriority.UsePadding = false;
            this.xrTableCell188.StylePriority.UseTextAlignment = false;
            this.xrTableCell188.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell188.Weight = 0.08637427528748381D;
            // 
            // cLengthN
            // 
            this.cLengthN.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cLengthN.Dpi = 100F;
            this.cLengthN.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cLengthN.Name = "cLengthN";
            this.cLengthN.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            this.cLengthN.StylePriority.UseBorders = false;
            this.cLengthN.StylePriority.UseFont = false;
            this.cLengthN.StylePriority.UsePadding = false;
            this.cLengthN.StylePriority.UseTextAlignment = false;
            this.cLengthN.Text = "□";
            this.cLengthN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.cLengthN.Weight = 0.021753521183514446D;
            // 
            // xrTableCell189
            // 
            this.xrTableCell189.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell189.Dpi = 100F;
            this.xrTableCell189.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell189.Name = "xrTableCell189";
            this.xrTableCell189.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            this.xrTableCell189.StylePriority.UseBorders = false;
            this.xrTableCell189.StylePriority.UseFont = false;
            this.xrTableCell189.StylePriority.UsePadding = false;
            this.xrTableCell189.StylePriority.UseTextAlignment = false;
            this.xrTableCell189.Text = "불합격";
            this.xrTableCell189.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            this.xrTableCell189.Weight = 0.064620754103969393D;
            // 
            // xrTableRow11
            // 
            this.xrTableRow11.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell37,
            this.xrTableCell38,
            this.xrTableCell42,
            this.xrTableCell43,
            this.cTotal1,
            this.cTotal2,
            this.cTotal3,
            this.cTotalY,
            this.xrTableCell47});
            this.xrTableRow11.Dpi = 100F;
            this.xrTableRow11.Name = "xrTableRow11";
            this.xrTableRow11.Weight = 0.44999999999999996D;
            // 
            // xrTableCell37
            // 
            this.xrTableCell37.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell37.Dpi = 100F;
            this.xrTableCell37.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell37.Name = "xrTableCell37";
            this.xrTableCell37.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell37.RowSpan = 2;
            this.xrTableCell37.StylePriority.UseBorders = false;
            this.xrTableCell37.StylePriority.UseFont = false;
            this.xrTableCell37.StylePriority.UsePadding = false;
            this.xrTableCell37.StylePriority.UseTextAlignment = false;
            this.xrTableCell37.Text = "3";
            this.xrTableCell37.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell37.Weight = 0.044786661260176796D;
            // 
            // xrTableCell38
            // 
            this.xrTableCell38.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell38.Dpi = 100F;
            this.xrTableCell38.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell38.Multiline = true;
            this.xrTableCell38.Name = "xrTableCell38";
            this.xrTableCell38.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell38.RowSpan = 2;
            this.xrTableCell38.StylePriority.UseBorders = false;
            this.xrTableCell38.StylePriority.UseFont = false;
            this.xrTableCell38.StylePriority.UsePadding = false;
            this.xrTableCell38.StylePriority.UseTextAlignment = false;
            this.xrTableCell38.Text = "총\r\n방출열량\r\n(MJ/m2)\r";
            this.xrTableCell38.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell38.Weight = 0.1023695114518327D;
            this.xrTableCell38.WordWrap = false;
            // 
            // xrTableCell42
            // 
            this.xrTableCell42.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell42.Dpi = 100F;
            this.xrTableCell42.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell42.Name = "xrTableCell42";
            this.xrTableCell42.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell42.RowSpan = 2;
            this.xrTableCell42.StylePriority.UseBorders = false;
            this.xrTableCell42.StylePriority.UseFont = false;
            this.xrTableCell42.StylePriority.UsePadding = false;
            this.xrTableCell42.StylePriority.UseTextAlignment = false;
            this.xrTableCell42.Text = "총 방출열량 8 MJ/㎡ 이하";
            this.xrTableCell42.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell42.Weight = 0.35829329008141451D;
            // 
            // xrTableCell43
            // 
            this.xrTableCell43.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell43.Dpi = 100F;
            this.xrTableCell43.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell43.Multiline = true;
            this.xrTableCell43.Name = "xrTableCell43";
            this.xrTableCell43.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell43.RowSpan = 8;
            this.xrTableCell43.StylePriority.UseBorders = false;
            this.xrTableCell43.StylePriority.UseFont = false;
            this.xrTableCell43.StylePriority.UsePadding = false;
            this.xrTableCell43.StylePriority.UseTextAlignment = false;
            this.xrTableCell43.Text = "체크검사\r\n\r\nn=1\r\nAc=0\r\nRe=1\r\n\r\n1회/년\r";
            this.xrTableCell43.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell43.Weight = 0.083175228054614076D;
            // 
            // cTotal1
            // 
            this.cTotal1.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cTotal1.Dpi = 100F;
            this.cTotal1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cTotal1.Name = "cTotal1";
            this.cTotal1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.cTotal1.RowSpan = 2;
            this.cTotal1.StylePriority.UseBorders = false;
            this.cTotal1.StylePriority.UseFont = false;
            this.cTotal1.StylePriority.UsePadding = false;
            this.cTotal1.StylePriority.UseTextAlignment = false;
            this.cTotal1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cTotal1.Weight = 0.086374275287483835D;
            // 
            // cTotal2
            // 
            this.cTotal2.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cTotal2.Dpi = 100F;
            this.cTotal2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cTotal2.Name = "cTotal2";
            this.cTotal2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.cTotal2.RowSpan = 2;
            this.cTotal2.StylePriority.UseBorders = false;
            this.cTotal2.StylePriority.UseFont = false;
            this.cTotal2.StylePriority.UsePadding = false;
            this.cTotal2.StylePriority.UseTextAlignment = false;
            this.cTotal2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cTotal2.Weight = 0.086374275287483835D;
            // 
            // cTotal3
            // 
            this.cTotal3.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cTotal3.Dpi = 100F;
            this.cTotal3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cTotal3.Name = "cTotal3";
            this.cTotal3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.cTotal3.RowSpan = 2;
            this.cTotal3.StylePriority.UseBorders = false;
            this.cTotal3.StylePriority.UseFont = false;
            this.cTotal3.StylePriority.UsePadding = false;
            this.cTotal3.StylePriority.UseTextAlignment = false;
            this.cTotal3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cTotal3.Weight = 0.086374275287483824D;
            // 
            // cTotalY
            // 
            this.cTotalY.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.cTotalY.Dpi = 100F;
            this.cTotalY.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cTotalY.Name = "cTotalY";
            this.cTotalY.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.cTotalY.StylePriority.UseBorders = false;
            this.cTotalY.StylePriority.UseFont = false;
            this.cTotalY.StylePriority.UsePadding = false;
            this.cTotalY.StylePriority.UseTextAlignment = false;
            this.cTotalY.Text = "□";
            this.cTotalY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cTotalY.Weight = 0.021753521183514446D;
            // 
            // xrTableCell47
            // 
            this.xrTableCell47.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell47.Dpi = 100F;
            this.xrTableCell47.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell47.Name = "xrTableCell47";
            this.xrTableCell47.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.xrTableCell47.StylePriority.UseBorders = false;
            this.xrTableCell47.StylePriority.UseFont = false;
            this.xrTableCell47.StylePriority.UsePadding = false;
            this.xrTableCell47.StylePriority.UseTextAlignment = false;
            this.xrTableCell47.Text = "합   격";
            this.xrTableCell47.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            this.xrTableCell47.Weight = 0.064620754103969393D;
            // 
            // xrTableRow12
            // 
            this.xrTableRow12.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell49,
            this.xrTableCell50,
            this.xrTableCell51,
            this.xrTableCell52,
            this.xrTableCell128,
            this.xrTableCell98,
            this.xrTableCell55,
            this.cTotalN,
            this.xrTableCell56});
            this.xrTableRow12.Dpi = 100F;
            this.xrTableRow12.Name = "xrTableRow12";
            this.xrTableRow12.Weight = 0.44999999999999996D;
            // 
            // xrTableCell49
            // 
            this.xrTableCell49.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell49.Dpi = 100F;
            this.xrTableCell49.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell49.Name = "xrTableCell49";
            this.xrTableCell49.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell49.StylePriority.UseBorders = false;
            this.xrTableCell49.StylePriority.UseFont = false;
            this.xrTableCell49.StylePriority.UsePadding = false;
            this.xrTableCell49.StylePriority.UseTextAlignment = false;
            this.xrTableCell49.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell49.Weight = 0.044786661260176796D;
            // 
            // xrTableCell50
            // 
            this.xrTableCell50.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell50.Dpi = 100F;
            this.xrTableCell50.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell50.Name = "xrTableCell50";
            this.xrTableCell50.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell50.StylePriority.UseBorders = false;
            this.xrTableCell50.StylePriority.UseFont = false;
            this.xrTableCell50.StylePriority.UsePadding = false;
            this.xrTableCell50.StylePriority.UseTextAlignment = false;
            this.xrTableCell50.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell50.Weight = 0.1023695114518327D;
            // 
            // xrTableCell51
            // 
            this.xrTableCell51.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell51.Dpi = 100F;
            this.xrTableCell51.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell51.Name = "xrTableCell51";
            this.xrTableCell51.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell51.StylePriority.UseBorders = false;
            this.xrTableCell51.StylePriority.UseFont = false;
            this.xrTableCell51.StylePriority.UsePadding = false;
            this.xrTableCell51.StylePriority.UseTextAlignment = false;
            this.xrTableCell51.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell51.Weight = 0.35829329008141451D;
            // 
            // xrTableCell52
            // 
            this.xrTableCell52.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell52.Dpi = 100F;
            this.xrTableCell52.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell52.Name = "xrTableCell52";
            this.xrTableCell52.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell52.StylePriority.UseBorders = false;
            this.xrTableCell52.StylePriority.UseFont = false;
            this.xrTableCell52.StylePriority.UsePadding = false;
            this.xrTableCell52.StylePriority.UseTextAlignment = false;
            this.xrTableCell52.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell52.Weight = 0.083175228054614076D;
            // 
            // xrTableCell128
            // 
            this.xrTableCell128.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell128.Dpi = 100F;
            this.xrTableCell128.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell128.Name = "xrTableCell128";
            this.xrTableCell128.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            this.xrTableCell128.StylePriority.UseBorders = false;
            this.xrTableCell128.StylePriority.UseFont = false;
            this.xrTableCell128.StylePriority.UsePadding = false;
            this.xrTableCell128.StylePriority.UseTextAlignment = false;
            this.xrTableCell128.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell128.Weight = 0.086374275287483835D;
            // 
            // xrTableCell98
            // 
            this.xrTableCell98.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell98.Dpi = 100F;
            this.xrTableCell98.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell98.Name = "xrTableCell98";
            this.xrTableCell98.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            this.xrTableCell98.StylePriority.UseBorders = false;
            this.xrTableCell98.StylePriority.UseFont = false;
            this.xrTableCell98.StylePriority.UsePadding = false;
            this.xrTableCell98.StylePriority.UseTextAlignment = false;
            this.xrTableCell98.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell98.Weight = 0.086374275287483835D;
            // 
            // xrTableCell55
            // 
            this.xrTableCell55.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell55.Dpi = 100F;
            this.xrTableCell55.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell55.Name = "xrTableCell55";
            this.xrTableCell55.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            this.xrTableCell55.StylePriority.UseBorders = false;
            this.xrTableCell55.StylePriority.UseFont = false;
            this.xrTableCell55.StylePriority.UsePadding = false;
            this.xrTableCell55.StylePriority.UseTextAlignment = false;
            this.xrTableCell55.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell55.Weight = 0.086374275287483824D;
            // 
            // cTotalN
            // 
            this.cTotalN.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cTotalN.Dpi = 100F;
            this.cTotalN.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cTotalN.Name = "cTotalN";
            this.cTotalN.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            this.cTotalN.StylePriority.UseBorders = false;
            this.cTotalN.StylePriority.UseFont = false;
            this.cTotalN.StylePriority.UsePadding = false;
            this.cTotalN.StylePriority.UseTextAlignment = false;
            this.cTotalN.Text = "□";
            this.cTotalN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.cTotalN.Weight = 0.021753521183514446D;
            // 
            // xrTableCell56
            // 
            this.xrTableCell56.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell56.Dpi = 100F;
            this.xrTableCell56.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell56.Name = "xrTableCell56";
            this.xrTableCell56.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            this.xrTableCell56.StylePriority.UseBorders = false;
            this.xrTableCell56.StylePriority.UseFont = false;
            this.xrTableCell56.StylePriority.UsePadding = false;
            this.xrTableCell56.StylePriority.UseTextAlignment = false;
            this.xrTableCell56.Text = "불합격";
            this.xrTableCell56.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            this.xrTableCell56.Weight = 0.064620754103969393D;
            // 
            // xrTableRow17
            // 
            this.xrTableRow17.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell65,
            this.xrTableCell66,
            this.xrTableCell67,
            this.xrTableCell68,
            this.cOver1,
            this.cOver2,
            this.cOver3,
            this.cOverY,
            this.xrTableCell72});
            this.xrTableRow17.Dpi = 100F;
            this.xrTableRow17.Name = "xrTableRow17";
            this.xrTableRow17.Weight = 0.6D;
            // 
            // xrTableCell65
            // 
            this.xrTableCell65.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell65.Dpi = 100F;
            this.xrTableCell65.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell65.Name = "xrTableCell65";
            this.xrTableCell65.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell65.RowSpan = 2;
            this.xrTableCell65.StylePriority.UseBorders = false;
            this.xrTableCell65.StylePriority.UseFont = false;
            this.xrTableCell65.StylePriority.UsePadding = false;
            this.xrTableCell65.StylePriority.UseTextAlignment = false;
            this.xrTableCell65.Text = "4";
            this.xrTableCell65.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell65.Weight = 0.044786661260176796D;
            // 
            // xrTableCell66
            // 
            this.xrTableCell66.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell66.Dpi = 100F;
            this.xrTableCell66.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell66.Multiline = true;
            this.xrTableCell66.Name = "xrTableCell66";
            this.xrTableCell66.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell66.RowSpan = 2;
            this.xrTableCell66.StylePriority.UseBorders = false;
            this.xrTableCell66.StylePriority.UseFont = false;
            this.xrTableCell66.StylePriority.UsePadding = false;
            this.xrTableCell66.StylePriority.UseTextAlignment = false;
            this.xrTableCell66.Text = "열방출률\r\n200\r\nKw/m2\r\n초과 시간(s)";
            this.xrTableCell66.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell66.Weight = 0.1023695114518327D;
            this.xrTableCell66.WordWrap = false;
            // 
            // xrTableCell67
            // 
            this.xrTableCell67.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell67.Dpi = 100F;
            this.xrTableCell67.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell67.Multiline = true;
            this.xrTableCell67.Name = "xrTableCell67";
            this.xrTableCell67.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell67.RowSpan = 2;
            this.xrTableCell67.StylePriority.UseBorders = false;
            this.xrTableCell67.StylePriority.UseFont = false;
            this.xrTableCell67.StylePriority.UsePadding = false;
            this.xrTableCell67.StylePriority.UseTextAlignment = false;
            this.xrTableCell67.Text = "열 방출율이 10 s 이상 연속으로\r\n200 kw/㎡을 초과하지 않을 것";
            this.xrTableCell67.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell67.Weight = 0.35829329008141451D;
            // 
            // xrTableCell68
            // 
            this.xrTableCell68.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell68.Dpi = 100F;
            this.xrTableCell68.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell68.Name = "xrTableCell68";
            this.xrTableCell68.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell68.StylePriority.UseBorders = false;
            this.xrTableCell68.StylePriority.UseFont = false;
            this.xrTableCell68.StylePriority.UsePadding = false;
            this.xrTableCell68.StylePriority.UseTextAlignment = false;
            this.xrTableCell68.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell68.Weight = 0.083175228054614076D;
            // 
            // cOver1
            // 
            this.cOver1.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cOver1.Dpi = 100F;
            this.cOver1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cOver1.Name = "cOver1";
            this.cOver1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.cOver1.RowSpan = 2;
            this.cOver1.StylePriority.UseBorders = false;
            this.cOver1.StylePriority.UseFont = false;
            this.cOver1.StylePriority.UsePadding = false;
            this.cOver1.StylePriority.UseTextAlignment = false;
            this.cOver1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cOver1.Weight = 0.086374275287483835D;
            // 
            // cOver2
            // 
            this.cOver2.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cOver2.Dpi = 100F;
            this.cOver2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cOver2.Name = "cOver2";
            this.cOver2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.cOver2.RowSpan = 2;
            this.cOver2.StylePriority.UseBorders = false;
            this.cOver2.StylePriority.UseFont = false;
            this.cOver2.StylePriority.UsePadding = false;
            this.cOver2.StylePriority.UseTextAlignment = false;
            this.cOver2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cOver2.Weight = 0.086374275287483835D;
            // 
            // cOver3
            // 
            this.cOver3.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cOver3.Dpi = 100F;
            this.cOver3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cOver3.Name = "cOver3";
            this.cOver3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.cOver3.RowSpan = 2;
            this.cOver3.StylePriority.UseBorders = false;
            this.cOver3.StylePriority.UseFont = false;
            this.cOver3.StylePriority.UsePadding = false;
            this.cOver3.StylePriority.UseTextAlignment = false;
            this.cOver3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cOver3.Weight = 0.086374275287483824D;
            // 
            // cOverY
            // 
            this.cOverY.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.cOverY.Dpi = 100F;
            this.cOverY.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cOverY.Name = "cOverY";
            this.cOverY.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.cOverY.StylePriority.UseBorders = false;
            this.cOverY.StylePriority.UseFont = false;
            this.cOverY.StylePriority.UsePadding = false;
            this.cOverY.StylePriority.UseTextAlignment = false;
            this.cOverY.Text = "□";
            this.cOverY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cOverY.Weight = 0.021753521183514446D;
            // 
            // xrTableCell72
            // 
            this.xrTableCell72.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell72.Dpi = 100F;
            this.xrTableCell72.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell72.Name = "xrTableCell72";
            this.xrTableCell72.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            this.xrTableCell72.StylePriority.UseBorders = false;
            this.xrTableCell72.StylePriority.UseFont = false;
            this.xrTableCell72.StylePriority.UsePadding = false;
            this.xrTableCell72.StylePriority.UseTextAlignment = false;
            this.xrTableCell72.Text = "합   격";
            this.xrTableCell72.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            this.xrTableCell72.Weight = 0.064620754103969393D;
            // 
            // xrTableRow13
            // 
            this.xrTableRow13.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell57,
            this.xrTableCell58,
            this.xrTableCell59,
            this.xrTableCell60,
            this.xrTableCell129,
            this.xrTableCell102,
            this.xrTableCell63,
            this.cOverN,
            this.xrTableCell64});
            this.xrTableRow13.Dpi = 100F;
            this.xrTableRow13.Name = "xrTableRow13";
            this.xrTableRow13.Weight = 0.6D;
            // 
            // xrTableCell57
            // 
            this.xrTableCell57.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell57.Dpi = 100F;
            this.xrTableCell57.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell57.Name = "xrTableCell57";
            this.xrTableCell57.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell57.StylePriority.UseBorders = false;
            this.xrTableCell57.StylePriority.UseFont = false;
            this.xrTableCell57.StylePriority.UsePadding = false;
            this.xrTableCell57.StylePriority.UseTextAlignment = false;
            this.xrTableCell57.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell57.Weight = 0.044786661260176796D;
            // 
            // xrTableCell58
            // 
            this.xrTableCell58.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell58.Dpi = 100F;
            this.xrTableCell58.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell58.Name = "xrTableCell58";
            this.xrTableCell58.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell58.StylePriority.UseBorders = false;
            this.xrTableCell58.StylePriority.UseFont = false;
            this.xrTableCell58.StylePriority.UsePadding = false;
            this.xrTableCell58.StylePriority.UseTextAlignment = false;
            this.xrTableCell58.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell58.Weight = 0.1023695114518327D;
            // 
            // xrTableCell59
            // 
            this.xrTableCell59.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell59.Dpi = 100F;
            this.xrTableCell59.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell59.Name = "xrTableCell59";
        }
    }
}
