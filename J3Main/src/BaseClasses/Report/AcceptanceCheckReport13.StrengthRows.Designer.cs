using DevExpress.XtraPrinting;

namespace J3Main.BaseClasses.Report {
    partial class AcceptanceCheckReport13 {
        #region Designer generated code
        private void InitializeComponentPart3() {
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank22).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank22).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank22).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank22).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank22).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank22).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank22.Weight = 0.086374275287483841D;
            // 
            // cBlank23
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank23).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank23).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank23).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank23).Name = "cBlank23";
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank23).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank23).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank23).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank23).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank23).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank23).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank23.Weight = 0.086374275287483812D;
            // 
            // xrTableCell53
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell53).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell53).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell53).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell53).Name = "xrTableCell53";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell53).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell53).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell53).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell53).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell53).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell53).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.xrTableCell53.Weight = 0.021753521183514449D;
            // 
            // xrTableCell141
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell141).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell141).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell141).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell141).Name = "xrTableCell141";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell141).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell141).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell141).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell141).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell141).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell141).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            this.xrTableCell141.Weight = 0.064620754103969394D;
            // 
            // xrTableRow58
            // 
            this.xrTableRow58.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell180,
            this.xrTableCell181,
            this.xrTableCell182,
            this.xrTableCell184,
            this.xrTableCell185,
            this.cBlank31,
            this.cBlank32,
            this.cBlank33,
            this.xrTableCell54,
            this.xrTableCell189});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow58).Dpi = 100F;
            this.xrTableRow58.Name = "xrTableRow58";
            this.xrTableRow58.Weight = 0.37500000000000044D;
            // 
            // xrTableCell180
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell180).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell180).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell180).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell180).Name = "xrTableCell180";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell180).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell180).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell180).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell180).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell180).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell180).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell180.Weight = 0.044786661260176796D;
            // 
            // xrTableCell181
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell181).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell181).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell181).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell181).Name = "xrTableCell181";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell181).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell181).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell181).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell181).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell181).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell181).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell181.Weight = 0.10236951145183269D;
            // 
            // xrTableCell182
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell182).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell182).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell182).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell182).Name = "xrTableCell182";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell182).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell182).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell182).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell182).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell182).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell182).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell182.Weight = 0.076777133588874536D;
            // 
            // xrTableCell184
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell184).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell184).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell184).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell184).Name = "xrTableCell184";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell184).Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell184).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell184).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell184).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell184).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell184).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell184.Weight = 0.28151615649253994D;
            // 
            // xrTableCell185
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell185).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell185).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell185).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell185).Name = "xrTableCell185";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell185).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell185).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell185).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell185).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell185).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell185).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell185.Weight = 0.083175228054614084D;
            // 
            // cBlank31
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank31).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank31).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank31).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank31).Name = "cBlank31";
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank31).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank31).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank31).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank31).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank31).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank31).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank31.Weight = 0.086374275287483841D;
            // 
            // cBlank32
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank32).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank32).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank32).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank32).Name = "cBlank32";
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank32).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank32).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank32).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank32).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank32).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank32).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank32.Weight = 0.086374275287483841D;
            // 
            // cBlank33
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank33).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank33).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank33).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank33).Name = "cBlank33";
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank33).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank33).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank33).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank33).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank33).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cBlank33).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBlank33.Weight = 0.086374275287483812D;
            // 
            // xrTableCell54
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell54).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell54).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell54).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell54).Name = "xrTableCell54";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell54).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell54).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell54).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell54).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell54).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell54).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrTableCell54.Weight = 0.021753521183514449D;
            // 
            // xrTableCell189
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell189).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell189).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell189).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell189).Name = "xrTableCell189";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell189).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell189).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell189).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell189).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell189).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell189).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            this.xrTableCell189.Weight = 0.064620754103969394D;
            // 
            // xrTableRow11
            // 
            this.xrTableRow11.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell37,
            this.xrTableCell38,
            this.xrTableCell42,
            this.xrTableCell43,
            this.cSop1,
            this.cSop2,
            this.cSop3,
            this.cSopY,
            this.xrTableCell47});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow11).Dpi = 100F;
            this.xrTableRow11.Name = "xrTableRow11";
            this.xrTableRow11.Weight = 0.44999999999999996D;
            // 
            // xrTableCell37
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell37).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell37).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell37).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell37).Name = "xrTableCell37";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell37).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell37).RowSpan = 6;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell37).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell37).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell37).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell37).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell37).Text = "3";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell37).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell37.Weight = 0.044786661260176796D;
            // 
            // xrTableCell38
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell38).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell38).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell38).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRLabel)this.xrTableCell38).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell38).Name = "xrTableCell38";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell38).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell38).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell38).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell38).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell38).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell38).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell38).Text = "항복강도\r\n(N/㎜²)";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell38).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell38.Weight = 0.10236951145183268D;
            // 
            // xrTableCell42
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell42).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell42).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell42).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell42).Name = "xrTableCell42";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell42).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell42).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell42).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell42).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell42).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell42).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell42).Text = "(       ) 이상";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell42).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell42.Weight = 0.35829329008141448D;
            // 
            // xrTableCell43
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell43).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell43).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell43).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell43).Name = "xrTableCell43";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell43).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell43).RowSpan = 6;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell43).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell43).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell43).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell43).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell43).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell43.Weight = 0.083175228054614081D;
            // 
            // cSop1
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cSop1).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.cSop1).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop1).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cSop1).Name = "cSop1";
            ((DevExpress.XtraReports.UI.XRControl)this.cSop1).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cSop1).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop1).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop1).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop1).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop1).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop1).Text = "-";
            ((DevExpress.XtraReports.UI.XRControl)this.cSop1).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cSop1.Weight = 0.08637427528748384D;
            // 
            // cSop2
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cSop2).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.cSop2).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop2).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cSop2).Name = "cSop2";
            ((DevExpress.XtraReports.UI.XRControl)this.cSop2).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cSop2).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop2).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop2).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop2).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop2).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop2).Text = "-";
            ((DevExpress.XtraReports.UI.XRControl)this.cSop2).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cSop2.Weight = 0.08637427528748384D;
            // 
            // cSop3
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cSop3).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.cSop3).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop3).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cSop3).Name = "cSop3";
            ((DevExpress.XtraReports.UI.XRControl)this.cSop3).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cSop3).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop3).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop3).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop3).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop3).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSop3).Text = "-";
            ((DevExpress.XtraReports.UI.XRControl)this.cSop3).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cSop3.Weight = 0.08637427528748383D;
            // 
            // cSopY
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cSopY).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            ((DevExpress.XtraReports.UI.XRControl)this.cSopY).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cSopY).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)this.cSopY).Name = "cSopY";
            ((DevExpress.XtraReports.UI.XRControl)this.cSopY).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cSopY).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSopY).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSopY).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSopY).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSopY).Text = "□";
            ((DevExpress.XtraReports.UI.XRControl)this.cSopY).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cSopY.Weight = 0.021753521183514449D;
            // 
            // xrTableCell47
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell47).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell47).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell47).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell47).Name = "xrTableCell47";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell47).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell47).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell47).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell47).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell47).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell47).Text = "합   격";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell47).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            this.xrTableCell47.Weight = 0.064620754103969394D;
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
            this.cSopN,
            this.xrTableCell56});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow12).Dpi = 100F;
            this.xrTableRow12.Name = "xrTableRow12";
            this.xrTableRow12.Weight = 0.44999999999999996D;
            // 
            // xrTableCell49
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell49).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell49).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell49).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell49).Name = "xrTableCell49";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell49).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell49).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell49).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell49).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell49).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell49).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell49.Weight = 0.044786661260176796D;
            // 
            // xrTableCell50
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell50).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell50).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell50).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell50).Name = "xrTableCell50";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell50).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell50).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell50).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell50).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell50).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell50).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell50.Weight = 0.10236951145183268D;
            // 
            // xrTableCell51
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell51).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell51).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell51).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell51).Name = "xrTableCell51";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell51).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell51).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell51).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell51).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell51).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell51).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell51.Weight = 0.35829329008141448D;
            // 
            // xrTableCell52
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell52).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell52).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell52).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell52).Name = "xrTableCell52";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell52).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell52).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell52).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell52).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell52).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell52).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell52.Weight = 0.083175228054614081D;
            // 
            // xrTableCell128
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell128).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell128).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell128).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell128).Name = "xrTableCell128";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell128).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell128).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell128).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell128).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell128).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell128).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell128.Weight = 0.086374275287483841D;
            // 
            // xrTableCell98
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell98).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell98).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell98).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell98).Name = "xrTableCell98";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell98).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell98).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell98).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell98).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell98).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell98).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell98.Weight = 0.086374275287483841D;
            // 
            // xrTableCell55
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell55).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell55).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell55).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell55).Name = "xrTableCell55";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell55).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell55).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell55).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell55).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell55).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell55).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell55.Weight = 0.086374275287483812D;
            // 
            // cSopN
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cSopN).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.cSopN).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cSopN).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)this.cSopN).Name = "cSopN";
            ((DevExpress.XtraReports.UI.XRControl)this.cSopN).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cSopN).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSopN).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSopN).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSopN).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSopN).Text = "□";
            ((DevExpress.XtraReports.UI.XRControl)this.cSopN).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.cSopN.Weight = 0.021753521183514449D;
            // 
            // xrTableCell56
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell56).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell56).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell56).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell56).Name = "xrTableCell56";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell56).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell56).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell56).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell56).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell56).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell56).Text = "불합격";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell56).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopCenter;
            this.xrTableCell56.Weight = 0.064620754103969394D;
            // 
            // xrTableRow17
            // 
            this.xrTableRow17.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell65,
            this.xrTableCell66,
            this.xrTableCell67,
            this.xrTableCell68,
            this.cTensile1,
            this.cTensile2,
            this.cTensile3,
            this.cTensileY,
            this.xrTableCell72});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow17).Dpi = 100F;
            this.xrTableRow17.Name = "xrTableRow17";
            this.xrTableRow17.Weight = 0.44999999999999996D;
            // 
            // xrTableCell65
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell65).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell65).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell65).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell65).Name = "xrTableCell65";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell65).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell65).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell65).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell65).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell65).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell65).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell65.Weight = 0.044786661260176796D;
            // 
            // xrTableCell66
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell66).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell66).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell66).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRLabel)this.xrTableCell66).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell66).Name = "xrTableCell66";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell66).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell66).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell66).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell66).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell66).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell66).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell66).Text = "인장강도\r\n(N/㎜²)";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell66).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell66.Weight = 0.10236951145183268D;
            // 
            // xrTableCell67
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell67).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell67).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell67).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell67).Name = "xrTableCell67";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell67).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell67).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell67).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell67).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell67).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell67).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell67).Text = "( 270 ) 이상";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell67).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell67.Weight = 0.35829329008141448D;
            // 
            // xrTableCell68
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell68).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell68).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell68).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell68).Name = "xrTableCell68";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell68).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell68).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell68).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell68).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell68).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell68).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell68.Weight = 0.083175228054614081D;
            // 
            // cTensile1
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile1).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile1).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile1).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile1).Name = "cTensile1";
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile1).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile1).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile1).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile1).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile1).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile1).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile1).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            this.cTensile1.Weight = 0.086374275287483841D;
            // 
            // cTensile2
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile2).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile2).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile2).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile2).Name = "cTensile2";
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile2).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile2).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile2).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile2).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile2).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile2).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile2).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            this.cTensile2.Weight = 0.086374275287483841D;
            // 
            // cTensile3
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile3).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile3).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile3).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile3).Name = "cTensile3";
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile3).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile3).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile3).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile3).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile3).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile3).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensile3).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            this.cTensile3.Weight = 0.086374275287483812D;
            // 
            // cTensileY
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cTensileY).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            ((DevExpress.XtraReports.UI.XRControl)this.cTensileY).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensileY).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)this.cTensileY).Name = "cTensileY";
            ((DevExpress.XtraReports.UI.XRControl)this.cTensileY).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cTensileY).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensileY).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensileY).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensileY).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cTensileY).Text = "□";
            ((DevExpress.XtraReports.UI.XRControl)this.cTensileY).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cTensileY.Weight = 0.021753521183514449D;
            // 
            // xrTableCell72
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell72).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell72).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell72).Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell72).Name = "xrTableCell72";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell72).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell72).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell72).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell72).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell72).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell72).Text = "합   격";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell72).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
            this.xrTableCell72.Weight = 0.064620754103969394D;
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
            this.cTensileN,
            this.xrTableCell64});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow13).Dpi = 100F;
            this.xrTableRow13.Name = "xrTableRow13";
            this.xrTableRow13.Weight = 0.44999999999999996D;
            // 
            // xrTableCell57
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell57).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell57).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell57).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell57).Name = "xrTableCell57";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell57).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell57).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell57).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell57).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell57).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell57).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell57.Weight = 0.044786661260176796D;
            // 
            // xrTableCell58
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell58).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell58).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell58).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell58).Name = "xrTableCell58";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell58).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell58).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell58).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell58).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell58).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell58).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell58.Weight = 0.10236951145183268D;
            // 
            // xrTableCell59
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell59).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell59).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell59).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell59).Name = "xrTableCell59";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell59).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell59).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell59).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell59).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell59).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell59).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell59.Weight = 0.35829329008141448D;
            // 
            // xrTableCell60
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell60).Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell60).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell60).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell60).Name = "xrTableCell60";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell60).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell60).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell60).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell60).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell60).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell60).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell60.Weight = 0.083175228054614081D;
            // 
            // xrTableCell129
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell129).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell129).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell129).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell129).Name = "xrTableCell129";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell129).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell129).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell129).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell129).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell129).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell129).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell129.Weight = 0.086374275287483841D;
            // 
            // xrTableCell102
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell102).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell102).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell102).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell102).Name = "xrTableCell102";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell102).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell102).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell102).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell102).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell102).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell102).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell102.Weight = 0.086374275287483841D;
            // 
            // xrTableCell63
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell63).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell63).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell63).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell63).Name = "xrTableCell63";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell63).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell63).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell63).StylePriority.UseFont = false;
        }

        #endregion
    }
}
