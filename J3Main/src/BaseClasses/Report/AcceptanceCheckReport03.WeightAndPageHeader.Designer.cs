using DevExpress.XtraReports.UI;
using System.Collections.Generic;
using System.Drawing;

namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport03 : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Pass boxes align bottom and fail boxes top, so each pair meets at the shared row border.
        /// </summary>
        private void InitializeComponentPart5()
        {
            this.xrTableCell75.StylePriority.UseTextAlignment = false;
            this.xrTableCell75.Text = "35";
            this.xrTableCell75.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell75.Weight = 0.089573322520353621D;
            // 
            // xrTableCell76
            // 
            this.xrTableCell76.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell76.Dpi = 100F;
            this.xrTableCell76.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell76.Name = "xrTableCell76";
            this.xrTableCell76.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell76.StylePriority.UseBorders = false;
            this.xrTableCell76.StylePriority.UseFont = false;
            this.xrTableCell76.StylePriority.UsePadding = false;
            this.xrTableCell76.StylePriority.UseTextAlignment = false;
            this.xrTableCell76.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell76.Weight = 0.08317522805461408D;
            // 
            // cDensity1
            // 
            this.cDensity1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cDensity1.Dpi = 100F;
            this.cDensity1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cDensity1.Name = "cDensity1";
            this.cDensity1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cDensity1.RowSpan = 2;
            this.cDensity1.StylePriority.UseBorders = false;
            this.cDensity1.StylePriority.UseFont = false;
            this.cDensity1.StylePriority.UsePadding = false;
            this.cDensity1.StylePriority.UseTextAlignment = false;
            this.cDensity1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cDensity1.Weight = 0.086374275287483844D;
            // 
            // cDensity2
            // 
            this.cDensity2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cDensity2.Dpi = 100F;
            this.cDensity2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cDensity2.Name = "cDensity2";
            this.cDensity2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cDensity2.RowSpan = 2;
            this.cDensity2.StylePriority.UseBorders = false;
            this.cDensity2.StylePriority.UseFont = false;
            this.cDensity2.StylePriority.UsePadding = false;
            this.cDensity2.StylePriority.UseTextAlignment = false;
            this.cDensity2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cDensity2.Weight = 0.086374275287483844D;
            // 
            // cDensity3
            // 
            this.cDensity3.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cDensity3.Dpi = 100F;
            this.cDensity3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cDensity3.Name = "cDensity3";
            this.cDensity3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cDensity3.RowSpan = 2;
            this.cDensity3.StylePriority.UseBorders = false;
            this.cDensity3.StylePriority.UseFont = false;
            this.cDensity3.StylePriority.UsePadding = false;
            this.cDensity3.StylePriority.UseTextAlignment = false;
            this.cDensity3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cDensity3.Weight = 0.08637427528748381D;
            // 
            // cDensityY
            // 
            this.cDensityY.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.cDensityY.Dpi = 100F;
            this.cDensityY.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cDensityY.Name = "cDensityY";
            this.cDensityY.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 2, 100F);
            this.cDensityY.StylePriority.UseBorders = false;
            this.cDensityY.StylePriority.UseFont = false;
            this.cDensityY.StylePriority.UsePadding = false;
            this.cDensityY.StylePriority.UseTextAlignment = false;
            this.cDensityY.Text = "□";
            this.cDensityY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cDensityY.Weight = 0.02175352118351445D;
            // 
            // xrTableCell80
            // 
            this.xrTableCell80.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell80.Dpi = 100F;
            this.xrTableCell80.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell80.Name = "xrTableCell80";
            this.xrTableCell80.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 1, 100F);
            this.xrTableCell80.StylePriority.UseBorders = false;
            this.xrTableCell80.StylePriority.UseFont = false;
            this.xrTableCell80.StylePriority.UsePadding = false;
            this.xrTableCell80.StylePriority.UseTextAlignment = false;
            this.xrTableCell80.Text = "합   격";
            this.xrTableCell80.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            this.xrTableCell80.Weight = 0.064620754103969392D;
            // 
            // xrTableRow20
            // 
            this.xrTableRow20.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell93,
            this.xrTableCell94,
            this.xrTableCell199,
            this.xrTableCell197,
            this.xrTableCell198,
            this.xrTableCell95,
            this.xrTableCell96,
            this.xrTableCell97,
            this.xrTableCell98,
            this.xrTableCell99,
            this.cDensityN,
            this.xrTableCell100});
            this.xrTableRow20.Dpi = 100F;
            this.xrTableRow20.Name = "xrTableRow20";
            this.xrTableRow20.Weight = 0.45000000000000107D;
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
            this.xrTableCell93.Weight = 0.0447866612601768D;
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
            this.xrTableCell94.Weight = 0.1023695114518327D;
            // 
            // xrTableCell199
            // 
            this.xrTableCell199.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell199.Dpi = 100F;
            this.xrTableCell199.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell199.Name = "xrTableCell199";
            this.xrTableCell199.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell199.StylePriority.UseBorders = false;
            this.xrTableCell199.StylePriority.UseFont = false;
            this.xrTableCell199.StylePriority.UsePadding = false;
            this.xrTableCell199.StylePriority.UseTextAlignment = false;
            this.xrTableCell199.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell199.Weight = 0.089573322520353621D;
            // 
            // xrTableCell197
            // 
            this.xrTableCell197.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell197.Dpi = 100F;
            this.xrTableCell197.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell197.Name = "xrTableCell197";
            this.xrTableCell197.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell197.StylePriority.UseBorders = false;
            this.xrTableCell197.StylePriority.UseFont = false;
            this.xrTableCell197.StylePriority.UsePadding = false;
            this.xrTableCell197.StylePriority.UseTextAlignment = false;
            this.xrTableCell197.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell197.Weight = 0.089573322520353621D;
            // 
            // xrTableCell198
            // 
            this.xrTableCell198.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell198.Dpi = 100F;
            this.xrTableCell198.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell198.Name = "xrTableCell198";
            this.xrTableCell198.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell198.StylePriority.UseBorders = false;
            this.xrTableCell198.StylePriority.UseFont = false;
            this.xrTableCell198.StylePriority.UsePadding = false;
            this.xrTableCell198.StylePriority.UseTextAlignment = false;
            this.xrTableCell198.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell198.Weight = 0.089573322520353621D;
            // 
            // xrTableCell95
            // 
            this.xrTableCell95.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell95.Dpi = 100F;
            this.xrTableCell95.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell95.Name = "xrTableCell95";
            this.xrTableCell95.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell95.StylePriority.UseBorders = false;
            this.xrTableCell95.StylePriority.UseFont = false;
            this.xrTableCell95.StylePriority.UsePadding = false;
            this.xrTableCell95.StylePriority.UseTextAlignment = false;
            this.xrTableCell95.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell95.Weight = 0.089573322520353621D;
            // 
            // xrTableCell96
            // 
            this.xrTableCell96.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell96.Dpi = 100F;
            this.xrTableCell96.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell96.Name = "xrTableCell96";
            this.xrTableCell96.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell96.StylePriority.UseBorders = false;
            this.xrTableCell96.StylePriority.UseFont = false;
            this.xrTableCell96.StylePriority.UsePadding = false;
            this.xrTableCell96.StylePriority.UseTextAlignment = false;
            this.xrTableCell96.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell96.Weight = 0.08317522805461408D;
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
            this.xrTableCell97.Weight = 0.086374275287483844D;
            // 
            // xrTableCell98
            // 
            this.xrTableCell98.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell98.Dpi = 100F;
            this.xrTableCell98.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell98.Name = "xrTableCell98";
            this.xrTableCell98.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell98.StylePriority.UseBorders = false;
            this.xrTableCell98.StylePriority.UseFont = false;
            this.xrTableCell98.StylePriority.UsePadding = false;
            this.xrTableCell98.StylePriority.UseTextAlignment = false;
            this.xrTableCell98.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell98.Weight = 0.086374275287483844D;
            // 
            // xrTableCell99
            // 
            this.xrTableCell99.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell99.Dpi = 100F;
            this.xrTableCell99.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell99.Name = "xrTableCell99";
            this.xrTableCell99.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell99.StylePriority.UseBorders = false;
            this.xrTableCell99.StylePriority.UseFont = false;
            this.xrTableCell99.StylePriority.UsePadding = false;
            this.xrTableCell99.StylePriority.UseTextAlignment = false;
            this.xrTableCell99.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell99.Weight = 0.08637427528748381D;
            // 
            // cDensityN
            // 
            this.cDensityN.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cDensityN.Dpi = 100F;
            this.cDensityN.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cDensityN.Name = "cDensityN";
            this.cDensityN.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            this.cDensityN.StylePriority.UseBorders = false;
            this.cDensityN.StylePriority.UseFont = false;
            this.cDensityN.StylePriority.UsePadding = false;
            this.cDensityN.StylePriority.UseTextAlignment = false;
            this.cDensityN.Text = "□";
            this.cDensityN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.cDensityN.Weight = 0.02175352118351445D;
            // 
            // xrTableCell100
            // 
            this.xrTableCell100.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell100.Dpi = 100F;
            this.xrTableCell100.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell100.Name = "xrTableCell100";
            this.xrTableCell100.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
            this.xrTableCell100.StylePriority.UseBorders = false;
            this.xrTableCell100.StylePriority.UseFont = false;
            this.xrTableCell100.StylePriority.UsePadding = false;
            this.xrTableCell100.StylePriority.UseTextAlignment = false;
            this.xrTableCell100.Text = "불합격";
            this.xrTableCell100.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell100.Weight = 0.064620754103969392D;
            // 
            // xrTableRow21
            // 
            this.xrTableRow21.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell200,
            this.xrTableCell201,
            this.xrTableCell205,
            this.xrTableCell206,
            this.cWeight1,
            this.cWeight2,
            this.cWeight3,
            this.cWeightY,
            this.xrTableCell210});
            this.xrTableRow21.Dpi = 100F;
            this.xrTableRow21.Name = "xrTableRow21";
            this.xrTableRow21.Weight = 0.4500000000000002D;
            // 
            // xrTableCell200
            // 
            this.xrTableCell200.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell200.Dpi = 100F;
            this.xrTableCell200.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell200.Name = "xrTableCell200";
            this.xrTableCell200.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell200.StylePriority.UseBorders = false;
            this.xrTableCell200.StylePriority.UseFont = false;
            this.xrTableCell200.StylePriority.UsePadding = false;
            this.xrTableCell200.StylePriority.UseTextAlignment = false;
            this.xrTableCell200.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell200.Weight = 0.0447866612601768D;
            // 
            // xrTableCell201
            // 
            this.xrTableCell201.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell201.Dpi = 100F;
            this.xrTableCell201.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell201.Multiline = true;
            this.xrTableCell201.Name = "xrTableCell201";
            this.xrTableCell201.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell201.RowSpan = 2;
            this.xrTableCell201.StylePriority.UseBorders = false;
            this.xrTableCell201.StylePriority.UseFont = false;
            this.xrTableCell201.StylePriority.UsePadding = false;
            this.xrTableCell201.StylePriority.UseTextAlignment = false;
            this.xrTableCell201.Text = "평량\r\n(g/m³)";
            this.xrTableCell201.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell201.Weight = 0.1023695114518327D;
            // 
            // xrTableCell205
            // 
            this.xrTableCell205.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell205.Dpi = 100F;
            this.xrTableCell205.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell205.Name = "xrTableCell205";
            this.xrTableCell205.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell205.RowSpan = 2;
            this.xrTableCell205.StylePriority.UseBorders = false;
            this.xrTableCell205.StylePriority.UseFont = false;
            this.xrTableCell205.StylePriority.UsePadding = false;
            this.xrTableCell205.StylePriority.UseTextAlignment = false;
            this.xrTableCell205.Text = "115 이상";
            this.xrTableCell205.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell205.Weight = 0.3582932900814145D;
            // 
            // xrTableCell206
            // 
            this.xrTableCell206.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell206.Dpi = 100F;
            this.xrTableCell206.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell206.Name = "xrTableCell206";
            this.xrTableCell206.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell206.StylePriority.UseBorders = false;
            this.xrTableCell206.StylePriority.UseFont = false;
            this.xrTableCell206.StylePriority.UsePadding = false;
            this.xrTableCell206.StylePriority.UseTextAlignment = false;
            this.xrTableCell206.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell206.Weight = 0.08317522805461408D;
            // 
            // cWeight1
            // 
            this.cWeight1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cWeight1.Dpi = 100F;
            this.cWeight1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cWeight1.Name = "cWeight1";
            this.cWeight1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cWeight1.RowSpan = 2;
            this.cWeight1.StylePriority.UseBorders = false;
            this.cWeight1.StylePriority.UseFont = false;
            this.cWeight1.StylePriority.UsePadding = false;
            this.cWeight1.StylePriority.UseTextAlignment = false;
            this.cWeight1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cWeight1.Weight = 0.086374275287483844D;
            // 
            // cWeight2
            // 
            this.cWeight2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cWeight2.Dpi = 100F;
            this.cWeight2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cWeight2.Name = "cWeight2";
            this.cWeight2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cWeight2.RowSpan = 2;
            this.cWeight2.StylePriority.UseBorders = false;
            this.cWeight2.StylePriority.UseFont = false;
            this.cWeight2.StylePriority.UsePadding = false;
            this.cWeight2.StylePriority.UseTextAlignment = false;
            this.cWeight2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cWeight2.Weight = 0.086374275287483844D;
            // 
            // cWeight3
            // 
            this.cWeight3.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cWeight3.Dpi = 100F;
            this.cWeight3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cWeight3.Name = "cWeight3";
            this.cWeight3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cWeight3.RowSpan = 2;
            this.cWeight3.StylePriority.UseBorders = false;
            this.cWeight3.StylePriority.UseFont = false;
            this.cWeight3.StylePriority.UsePadding = false;
            this.cWeight3.StylePriority.UseTextAlignment = false;
            this.cWeight3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cWeight3.Weight = 0.086374275287483811D;
            // 
            // cWeightY
            // 
            this.cWeightY.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top;
            this.cWeightY.Dpi = 100F;
            this.cWeightY.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cWeightY.Name = "cWeightY";
            this.cWeightY.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 2, 100F);
            this.cWeightY.StylePriority.UseBorders = false;
            this.cWeightY.StylePriority.UseFont = false;
            this.cWeightY.StylePriority.UsePadding = false;
            this.cWeightY.StylePriority.UseTextAlignment = false;
            this.cWeightY.Text = "□";
            this.cWeightY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cWeightY.Weight = 0.02175352118351445D;
            // 
            // xrTableCell210
            // 
            this.xrTableCell210.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell210.Dpi = 100F;
            this.xrTableCell210.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell210.Name = "xrTableCell210";
            this.xrTableCell210.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 1, 100F);
            this.xrTableCell210.StylePriority.UseBorders = false;
            this.xrTableCell210.StylePriority.UseFont = false;
            this.xrTableCell210.StylePriority.UsePadding = false;
            this.xrTableCell210.StylePriority.UseTextAlignment = false;
            this.xrTableCell210.Text = "합   격";
            this.xrTableCell210.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            this.xrTableCell210.Weight = 0.064620754103969392D;
            // 
            // xrTableRow22
            // 
            this.xrTableRow22.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell211,
            this.xrTableCell212,
            this.xrTableCell216,
            this.xrTableCell217,
            this.xrTableCell218,
            this.xrTableCell219,
            this.xrTableCell220,
            this.cWeightN,
            this.xrTableCell221});
            this.xrTableRow22.Dpi = 100F;
            this.xrTableRow22.Name = "xrTableRow22";
            this.xrTableRow22.Weight = 0.44999999999999973D;
            // 
            // xrTableCell211
            // 
            this.xrTableCell211.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell211.Dpi = 100F;
            this.xrTableCell211.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell211.Name = "xrTableCell211";
            this.xrTableCell211.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell211.StylePriority.UseBorders = false;
            this.xrTableCell211.StylePriority.UseFont = false;
            this.xrTableCell211.StylePriority.UsePadding = false;
            this.xrTableCell211.StylePriority.UseTextAlignment = false;
            this.xrTableCell211.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell211.Weight = 0.0447866612601768D;
            // 
            // xrTableCell212
            // 
            this.xrTableCell212.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell212.Dpi = 100F;
            this.xrTableCell212.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell212.Name = "xrTableCell212";
            this.xrTableCell212.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell212.StylePriority.UseBorders = false;
            this.xrTableCell212.StylePriority.UseFont = false;
            this.xrTableCell212.StylePriority.UsePadding = false;
            this.xrTableCell212.StylePriority.UseTextAlignment = false;
            this.xrTableCell212.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell212.Weight = 0.1023695114518327D;
            // 
            // xrTableCell216
            // 
            this.xrTableCell216.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell216.Dpi = 100F;
            this.xrTableCell216.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell216.Name = "xrTableCell216";
            this.xrTableCell216.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell216.StylePriority.UseBorders = false;
            this.xrTableCell216.StylePriority.UseFont = false;
            this.xrTableCell216.StylePriority.UsePadding = false;
            this.xrTableCell216.StylePriority.UseTextAlignment = false;
            this.xrTableCell216.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell216.Weight = 0.3582932900814145D;
            // 
            // xrTableCell217
            // 
            this.xrTableCell217.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell217.Dpi = 100F;
            this.xrTableCell217.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell217.Name = "xrTableCell217";
            this.xrTableCell217.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell217.StylePriority.UseBorders = false;
            this.xrTableCell217.StylePriority.UseFont = false;
            this.xrTableCell217.StylePriority.UsePadding = false;
            this.xrTableCell217.StylePriority.UseTextAlignment = false;
            this.xrTableCell217.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell217.Weight = 0.08317522805461408D;
            // 
            // xrTableCell218
            // 
            this.xrTableCell218.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell218.Dpi = 100F;
            this.xrTableCell218.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell218.Name = "xrTableCell218";
            this.xrTableCell218.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell218.StylePriority.UseBorders = false;
            this.xrTableCell218.StylePriority.UseFont = false;
            this.xrTableCell218.StylePriority.UsePadding = false;
            this.xrTableCell218.StylePriority.UseTextAlignment = false;
            this.xrTableCell218.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell218.Weight = 0.086374275287483844D;
            // 
            // xrTableCell219
            // 
            this.xrTableCell219.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell219.Dpi = 100F;
            this.xrTableCell219.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell219.Name = "xrTableCell219";
            this.xrTableCell219.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell219.StylePriority.UseBorders = false;
            this.xrTableCell219.StylePriority.UseFont = false;
            this.xrTableCell219.StylePriority.UsePadding = false;
            this.xrTableCell219.StylePriority.UseTextAlignment = false;
            this.xrTableCell219.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell219.Weight = 0.086374275287483844D;
            // 
            // xrTableCell220
            // 
            this.xrTableCell220.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell220.Dpi = 100F;
            this.xrTableCell220.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell220.Name = "xrTableCell220";
            this.xrTableCell220.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell220.StylePriority.UseBorders = false;
            this.xrTableCell220.StylePriority.UseFont = false;
            this.xrTableCell220.StylePriority.UsePadding = false;
            this.xrTableCell220.StylePriority.UseTextAlignment = false;
            this.xrTableCell220.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell220.Weight = 0.086374275287483811D;
            // 
            // cWeightN
            // 
            this.cWeightN.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cWeightN.Dpi = 100F;
            this.cWeightN.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cWeightN.Name = "cWeightN";
            this.cWeightN.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            this.cWeightN.StylePriority.UseBorders = false;
            this.cWeightN.StylePriority.UseFont = false;
            this.cWeightN.StylePriority.UsePadding = false;
            this.cWeightN.StylePriority.UseTextAlignment = false;
            this.cWeightN.Text = "□";
            this.cWeightN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.cWeightN.Weight = 0.02175352118351445D;
            // 
            // xrTableCell221
            // 
            this.xrTableCell221.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell221.Dpi = 100F;
            this.xrTableCell221.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell221.Name = "xrTableCell221";
            this.xrTableCell221.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
            this.xrTableCell221.StylePriority.UseBorders = false;
            this.xrTableCell221.StylePriority.UseFont = false;
            this.xrTableCell221.StylePriority.UsePadding = false;
            this.xrTableCell221.StylePriority.UseTextAlignment = false;
            this.xrTableCell221.Text = "불합격";
            this.xrTableCell221.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell221.Weight = 0.064620754103969392D;
            this.TopMargin.Dpi = 100F;
            this.TopMargin.HeightF = 70F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.BottomMargin.Dpi = 100F;
            this.BottomMargin.HeightF = 60F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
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
            this.xrTableRow19.Borders = DevExpress.XtraPrinting.BorderSide.All;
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
            this.xrTableCell32.Weight = 0.9710741378746898D;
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
            this.xrTableRow9.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableRow9.BorderWidth = 1F;
            this.xrTableRow9.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell31});
            this.xrTableRow9.Dpi = 100F;
            this.xrTableRow9.Name = "xrTableRow9";
            this.xrTableRow9.StylePriority.UseBorders = false;
            this.xrTableRow9.StylePriority.UseBorderWidth = false;
            this.xrTableRow9.Weight = 0.025370744166463002D;
            // 
            // xrTableCell31
            // 
            this.xrTableCell31.Dpi = 100F;
            this.xrTableCell31.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell31.Name = "xrTableCell31";
            this.xrTableCell31.StylePriority.UseFont = false;
            this.xrTableCell31.StylePriority.UseTextAlignment = false;
            this.xrTableCell31.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell31.Weight = 0.9710741378746898D;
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
            this.xrTableRow8.Borders = DevExpress.XtraPrinting.BorderSide.All;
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
            this.xrTableCell29.Weight = 0.9710741378746898D;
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
            this.xrTableRow6.Borders = DevExpress.XtraPrinting.BorderSide.All;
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
            this.xrTableCell7.Weight = 0.92967747417519588D;
            // 
            // xrTableCell8
            // 
            this.xrTableCell8.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell8.Dpi = 100F;
            this.xrTableCell8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.xrTableCell8.Multiline = true;
            this.xrTableCell8.Name = "xrTableCell8";
            this.xrTableCell8.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell8.RowSpan = 2;
            this.xrTableCell8.StylePriority.UseBorders = false;
            this.xrTableCell8.StylePriority.UseFont = false;
            this.xrTableCell8.StylePriority.UsePadding = false;
            this.xrTableCell8.StylePriority.UseTextAlignment = false;
            this.xrTableCell8.Text = "검사         조건";
            this.xrTableCell8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell8.Weight = 0.21581803938486716D;
            // 
            // xrTableCell9
            // 
            this.xrTableCell9.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell9.Dpi = 100F;
            this.xrTableCell9.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell9.Name = "xrTableCell9";
        }

    }
}
