using System.Windows;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using MjLib.DB;
using System.Collections.Generic;

namespace J3Main.BaseClasses.Report
{
    partial class AcceptanceCheckReport11
    {
        private void InitializeComponentPart3()
        {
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
            this.xrTableCell9.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell9.Dpi = 100F;
            this.xrTableCell9.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell9.Name = "xrTableCell9";
            this.xrTableCell9.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell9.StylePriority.UseBorders = false;
            this.xrTableCell9.StylePriority.UseFont = false;
            this.xrTableCell9.StylePriority.UsePadding = false;
            this.xrTableCell9.StylePriority.UseTextAlignment = false;
            this.xrTableCell9.Text = "측정결과";
            this.xrTableCell9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell9.Weight = 0.6723561797362801D;
            // 
            // xrTableCell12
            // 
            this.xrTableCell12.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell12.Dpi = 100F;
            this.xrTableCell12.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell12.Name = "xrTableCell12";
            this.xrTableCell12.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell12.RowSpan = 2;
            this.xrTableCell12.StylePriority.UseBorders = false;
            this.xrTableCell12.StylePriority.UseBorderWidth = false;
            this.xrTableCell12.StylePriority.UseFont = false;
            this.xrTableCell12.StylePriority.UsePadding = false;
            this.xrTableCell12.StylePriority.UseTextAlignment = false;
            this.xrTableCell12.Text = "판정";
            this.xrTableCell12.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell12.Weight = 0.22411933575535112D;
            // 
            // xrTableRow56
            // 
            this.xrTableRow56.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell148,
            this.xrTableCell149,
            this.xrTableCell150,
            this.xrTableCell151,
            this.xrTableCell11,
            this.xrTableCell39,
            this.xrTableCell152,
            this.xrTableCell153});
            this.xrTableRow56.Dpi = 100F;
            this.xrTableRow56.Name = "xrTableRow56";
            this.xrTableRow56.Weight = 0.15478112334524252D;
            // 
            // xrTableCell148
            // 
            this.xrTableCell148.Dpi = 100F;
            this.xrTableCell148.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell148.Name = "xrTableCell148";
            this.xrTableCell148.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell148.StylePriority.UseFont = false;
            this.xrTableCell148.StylePriority.UsePadding = false;
            this.xrTableCell148.StylePriority.UseTextAlignment = false;
            this.xrTableCell148.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell148.Weight = 0.11620971167265517D;
            // 
            // xrTableCell149
            // 
            this.xrTableCell149.Dpi = 100F;
            this.xrTableCell149.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell149.Name = "xrTableCell149";
            this.xrTableCell149.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell149.StylePriority.UseFont = false;
            this.xrTableCell149.StylePriority.UsePadding = false;
            this.xrTableCell149.StylePriority.UseTextAlignment = false;
            this.xrTableCell149.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell149.Weight = 0.26562220158884525D;
            // 
            // xrTableCell150
            // 
            this.xrTableCell150.Dpi = 100F;
            this.xrTableCell150.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell150.Name = "xrTableCell150";
            this.xrTableCell150.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell150.StylePriority.UseFont = false;
            this.xrTableCell150.StylePriority.UsePadding = false;
            this.xrTableCell150.StylePriority.UseTextAlignment = false;
            this.xrTableCell150.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell150.Weight = 0.9296774741751959D;
            // 
            // xrTableCell151
            // 
            this.xrTableCell151.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell151.Dpi = 100F;
            this.xrTableCell151.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.xrTableCell151.Name = "xrTableCell151";
            this.xrTableCell151.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell151.StylePriority.UseBorders = false;
            this.xrTableCell151.StylePriority.UseFont = false;
            this.xrTableCell151.StylePriority.UsePadding = false;
            this.xrTableCell151.StylePriority.UseTextAlignment = false;
            this.xrTableCell151.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell151.Weight = 0.21581803938486716D;
            // 
            // xrTableCell11
            // 
            this.xrTableCell11.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell11.Dpi = 100F;
            this.xrTableCell11.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell11.Name = "xrTableCell11";
            this.xrTableCell11.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell11.StylePriority.UseBorders = false;
            this.xrTableCell11.StylePriority.UseFont = false;
            this.xrTableCell11.StylePriority.UsePadding = false;
            this.xrTableCell11.StylePriority.UseTextAlignment = false;
            this.xrTableCell11.Text = "n1";
            this.xrTableCell11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell11.Weight = 0.2241187259997171D;
            // 
            // xrTableCell39
            // 
            this.xrTableCell39.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell39.Dpi = 100F;
            this.xrTableCell39.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell39.Name = "xrTableCell39";
            this.xrTableCell39.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell39.StylePriority.UseBorders = false;
            this.xrTableCell39.StylePriority.UseFont = false;
            this.xrTableCell39.StylePriority.UsePadding = false;
            this.xrTableCell39.StylePriority.UseTextAlignment = false;
            this.xrTableCell39.Text = "n2";
            this.xrTableCell39.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell39.Weight = 0.22411872686828155D;
            // 
            // xrTableCell152
            // 
            this.xrTableCell152.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell152.Dpi = 100F;
            this.xrTableCell152.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell152.Name = "xrTableCell152";
            this.xrTableCell152.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell152.StylePriority.UseBorders = false;
            this.xrTableCell152.StylePriority.UseFont = false;
            this.xrTableCell152.StylePriority.UsePadding = false;
            this.xrTableCell152.StylePriority.UseTextAlignment = false;
            this.xrTableCell152.Text = "n3";
            this.xrTableCell152.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell152.Weight = 0.2241187268682815D;
            // 
            // xrTableCell153
            // 
            this.xrTableCell153.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell153.Dpi = 100F;
            this.xrTableCell153.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell153.Name = "xrTableCell153";
            this.xrTableCell153.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell153.StylePriority.UseBorders = false;
            this.xrTableCell153.StylePriority.UseFont = false;
            this.xrTableCell153.StylePriority.UsePadding = false;
            this.xrTableCell153.StylePriority.UseTextAlignment = false;
            this.xrTableCell153.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell153.Weight = 0.22411933575535112D;
            // 
            // xrTable1
            // 
            this.xrTable1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTable1.Dpi = 100F;
            this.xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable1.Name = "xrTable1";
            this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow2,
            this.xrTableRow27,
            this.xrTableRow26,
            this.xrTableRow14,
            this.xrTableRow4,
            this.xrTableRow25});
            this.xrTable1.SizeF = new System.Drawing.SizeF(730.0001F, 182F);
            this.xrTable1.StylePriority.UseBorders = false;
            // 
            // xrTableRow2
            // 
            this.xrTableRow2.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.cLogo,
            this.cTitle,
            this.xrTableCell26,
            this.xrTableCell2});
            this.xrTableRow2.Dpi = 100F;
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.StylePriority.UseBorders = false;
            this.xrTableRow2.Weight = 0.19515956632684894D;
            // 
            // cLogo
            // 
            this.cLogo.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)));
            this.cLogo.Dpi = 100F;
            this.cLogo.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cLogo.Name = "cLogo";
            this.cLogo.RowSpan = 2;
            this.cLogo.StylePriority.UseBorders = false;
            this.cLogo.StylePriority.UseFont = false;
            this.cLogo.StylePriority.UseTextAlignment = false;
            this.cLogo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLogo.Weight = 0.9710732971096248D;
            // 
            // cTitle
            // 
            this.cTitle.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cTitle.Dpi = 100F;
            this.cTitle.Font = new System.Drawing.Font("맑은 고딕", 18F, System.Drawing.FontStyle.Bold);
            this.cTitle.Name = "cTitle";
            this.cTitle.RowSpan = 3;
            this.cTitle.StylePriority.UseBorders = false;
            this.cTitle.StylePriority.UseFont = false;
            this.cTitle.StylePriority.UseTextAlignment = false;
            this.cTitle.Text = "오르내리꽃이쇠 인수검사 성적서";
            this.cTitle.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cTitle.Weight = 3.3088422373486743D;
            // 
            // xrTableCell26
            // 
            this.xrTableCell26.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)));
            this.xrTableCell26.Dpi = 100F;
            this.xrTableCell26.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell26.Name = "xrTableCell26";
            this.xrTableCell26.StylePriority.UseBorders = false;
            this.xrTableCell26.StylePriority.UseFont = false;
            this.xrTableCell26.StylePriority.UseTextAlignment = false;
            this.xrTableCell26.Text = "작 성";
            this.xrTableCell26.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell26.Weight = 0.4855370689373449D;
            // 
            // xrTableCell2
            // 
            this.xrTableCell2.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)));
            this.xrTableCell2.Dpi = 100F;
            this.xrTableCell2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell2.Name = "xrTableCell2";
            this.xrTableCell2.StylePriority.UseBorders = false;
            this.xrTableCell2.StylePriority.UseFont = false;
            this.xrTableCell2.StylePriority.UseTextAlignment = false;
            this.xrTableCell2.Text = "승 인";
            this.xrTableCell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell2.Weight = 0.4855370689373449D;
            // 
            // xrTableRow27
            // 
            this.xrTableRow27.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell30,
            this.xrTableCell224,
            this.cSign1,
            this.cSign2});
            this.xrTableRow27.Dpi = 100F;
            this.xrTableRow27.Name = "xrTableRow27";
            this.xrTableRow27.Weight = 0.2927393531059143D;
            // 
            // xrTableCell30
            // 
            this.xrTableCell30.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Right)));
            this.xrTableCell30.Dpi = 100F;
            this.xrTableCell30.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell30.Name = "xrTableCell30";
            this.xrTableCell30.StylePriority.UseBorders = false;
            this.xrTableCell30.StylePriority.UseFont = false;
            this.xrTableCell30.StylePriority.UseTextAlignment = false;
            this.xrTableCell30.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell30.Weight = 0.9710732971096248D;
            // 
            // xrTableCell224
            // 
            this.xrTableCell224.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell224.Dpi = 100F;
            this.xrTableCell224.Font = new System.Drawing.Font("맑은 고딕", 18F, System.Drawing.FontStyle.Bold);
            this.xrTableCell224.Name = "xrTableCell224";
            this.xrTableCell224.StylePriority.UseBorders = false;
            this.xrTableCell224.StylePriority.UseFont = false;
            this.xrTableCell224.StylePriority.UseTextAlignment = false;
            this.xrTableCell224.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell224.Weight = 3.3088422373486743D;
            // 
            // cSign1
            // 
            this.cSign1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cSign1.Dpi = 100F;
            this.cSign1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cSign1.Name = "cSign1";
            this.cSign1.RowSpan = 2;
            this.cSign1.StylePriority.UseBorders = false;
            this.cSign1.StylePriority.UseFont = false;
            this.cSign1.StylePriority.UseTextAlignment = false;
            this.cSign1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cSign1.Weight = 0.4855370689373449D;
            // 
            // cSign2
            // 
            this.cSign2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cSign2.Dpi = 100F;
            this.cSign2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cSign2.Name = "cSign2";
            this.cSign2.RowSpan = 2;
            this.cSign2.StylePriority.UseBorders = false;
            this.cSign2.StylePriority.UseFont = false;
            this.cSign2.StylePriority.UseTextAlignment = false;
            this.cSign2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cSign2.Weight = 0.4855370689373449D;
            // 
            // xrTableRow26
            // 
            this.xrTableRow26.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell225,
            this.xrTableCell229,
            this.xrTableCell28,
            this.xrTableCell230});
            this.xrTableRow26.Dpi = 100F;
            this.xrTableRow26.Name = "xrTableRow26";
            this.xrTableRow26.Weight = 0.19515960355058348D;
            // 
            // xrTableCell225
            // 
            this.xrTableCell225.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell225.Dpi = 100F;
            this.xrTableCell225.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell225.Multiline = true;
            this.xrTableCell225.Name = "xrTableCell225";
            this.xrTableCell225.StylePriority.UseBorders = false;
            this.xrTableCell225.StylePriority.UseFont = false;
            this.xrTableCell225.StylePriority.UseTextAlignment = false;
            this.xrTableCell225.Text = "㈜가나다산업";
            this.xrTableCell225.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell225.Weight = 0.9710732971096248D;
            // 
            // xrTableCell229
            // 
            this.xrTableCell229.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell229.Dpi = 100F;
            this.xrTableCell229.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell229.Name = "xrTableCell229";
            this.xrTableCell229.StylePriority.UseBorders = false;
            this.xrTableCell229.StylePriority.UseFont = false;
            this.xrTableCell229.StylePriority.UseTextAlignment = false;
            this.xrTableCell229.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell229.Weight = 3.3088422373486743D;
            // 
            // xrTableCell28
            // 
            this.xrTableCell28.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell28.Dpi = 100F;
            this.xrTableCell28.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell28.Name = "xrTableCell28";
            this.xrTableCell28.StylePriority.UseBorders = false;
            this.xrTableCell28.StylePriority.UseFont = false;
            this.xrTableCell28.StylePriority.UseTextAlignment = false;
            this.xrTableCell28.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell28.Weight = 0.4855370689373449D;
            // 
            // xrTableCell230
            // 
            this.xrTableCell230.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell230.Dpi = 100F;
            this.xrTableCell230.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell230.Name = "xrTableCell230";
            this.xrTableCell230.StylePriority.UseBorders = false;
            this.xrTableCell230.StylePriority.UseFont = false;
            this.xrTableCell230.StylePriority.UseTextAlignment = false;
            this.xrTableCell230.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell230.Weight = 0.4855370689373449D;
            // 
            // xrTableRow14
            // 
            this.xrTableRow14.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.cmethod});
            this.xrTableRow14.Dpi = 100F;
            this.xrTableRow14.Name = "xrTableRow14";
            this.xrTableRow14.Weight = 0.01951595760130298D;
            // 
            // cmethod
            // 
            this.cmethod.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cmethod.Dpi = 100F;
            this.cmethod.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cmethod.Name = "cmethod";
            this.cmethod.StylePriority.UseBorders = false;
            this.cmethod.StylePriority.UseFont = false;
            this.cmethod.StylePriority.UseTextAlignment = false;
            this.cmethod.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cmethod.Weight = 5.250989672332988D;
            // 
            // xrTableRow4
            // 
            this.xrTableRow4.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell13,
            this.cPname,
            this.xrTableCell18,
            this.cNorm,
            this.xrTableCell23,
            this.cQty1,
            this.cQty2,
            this.xrTableCell25});
            this.xrTableRow4.Dpi = 100F;
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.Weight = 0.5366888410002817D;
            // 
            // xrTableCell13
            // 
            this.xrTableCell13.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell13.Dpi = 100F;
            this.xrTableCell13.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell13.Name = "xrTableCell13";
            this.xrTableCell13.StylePriority.UseBorders = false;
            this.xrTableCell13.StylePriority.UseFont = false;
            this.xrTableCell13.StylePriority.UseTextAlignment = false;
            this.xrTableCell13.Text = "제 품 명";
            this.xrTableCell13.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell13.Weight = 0.3956224471368403D;
            // 
            // cPname
            // 
            this.cPname.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cPname.Dpi = 100F;
            this.cPname.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cPname.Multiline = true;
            this.cPname.Name = "cPname";
            this.cPname.StylePriority.UseBorders = false;
            this.cPname.StylePriority.UseFont = false;
            this.cPname.StylePriority.UseTextAlignment = false;
            this.cPname.Text = "오르내리꽂이쇠";
            this.cPname.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cPname.Weight = 0.9351076167032439D;
            // 
            // xrTableCell18
            // 
            this.xrTableCell18.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell18.Dpi = 100F;
            this.xrTableCell18.Font = new System.Drawing.Font("맑은 고딕", 8F);
            this.xrTableCell18.Name = "xrTableCell18";
            this.xrTableCell18.StylePriority.UseBorders = false;
            this.xrTableCell18.StylePriority.UseFont = false;
            this.xrTableCell18.StylePriority.UseTextAlignment = false;
            this.xrTableCell18.Text = "종류/규격";
            this.xrTableCell18.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell18.Weight = 0.4675538004829322D;
            // 
            // cNorm
            // 
            this.cNorm.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cNorm.Dpi = 100F;
            this.cNorm.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cNorm.Name = "cNorm";
            this.cNorm.StylePriority.UseBorders = false;
            this.cNorm.StylePriority.UseFont = false;
            this.cNorm.StylePriority.UseTextAlignment = false;
            this.cNorm.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cNorm.Weight = 1.0430045957670497D;
            // 
            // xrTableCell23
            // 
            this.xrTableCell23.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell23.Dpi = 100F;
            this.xrTableCell23.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell23.Name = "xrTableCell23";
            this.xrTableCell23.StylePriority.UseBorders = false;
            this.xrTableCell23.StylePriority.UseFont = false;
            this.xrTableCell23.StylePriority.UseTextAlignment = false;
            this.xrTableCell23.Text = "로트크기";
            this.xrTableCell23.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell23.Weight = 0.4675538004829322D;
            // 
            // cQty1
            // 
            this.cQty1.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.cQty1.Dpi = 100F;
            this.cQty1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cQty1.Name = "cQty1";
            this.cQty1.StylePriority.UseBorders = false;
            this.cQty1.StylePriority.UseFont = false;
            this.cQty1.StylePriority.UseTextAlignment = false;
            this.cQty1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.cQty1.Weight = 0.5035194708884142D;
            // 
            // cQty2
            // 
            this.cQty2.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top)
                        | DevExpress.XtraPrinting.BorderSide.Bottom));
            this.cQty2.Dpi = 100F;
            this.cQty2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cQty2.Name = "cQty2";
            this.cQty2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cQty2.StylePriority.UseBorders = false;
            this.cQty2.StylePriority.UseFont = false;
            this.cQty2.StylePriority.UsePadding = false;
            this.cQty2.StylePriority.UseTextAlignment = false;
            this.cQty2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.cQty2.Weight = 0.46755379421536825D;
            // 
            // xrTableCell25
            // 
            this.xrTableCell25.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell25.Dpi = 100F;
            this.xrTableCell25.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell25.Name = "xrTableCell25";
            this.xrTableCell25.StylePriority.UseBorders = false;
            this.xrTableCell25.StylePriority.UseFont = false;
            this.xrTableCell25.StylePriority.UseTextAlignment = false;
            this.xrTableCell25.Text = "검사방식";
            this.xrTableCell25.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell25.Weight = 0.9710741466562082D;
            // 
            // xrTableRow25
            // 
            this.xrTableRow25.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell202,
            this.cCharge,
            this.xrTableCell204,
            this.cCheckDate,
            this.xrTableCell214,
            this.cLot_Num,
            this.xrTableCell223});
            this.xrTableRow25.Dpi = 100F;
            this.xrTableRow25.Name = "xrTableRow25";
            this.xrTableRow25.Weight = 0.5366888201336398D;
            // 
            // xrTableCell202
            // 
            this.xrTableCell202.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell202.Dpi = 100F;
            this.xrTableCell202.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell202.Name = "xrTableCell202";
            this.xrTableCell202.StylePriority.UseBorders = false;
            this.xrTableCell202.StylePriority.UseFont = false;
            this.xrTableCell202.StylePriority.UseTextAlignment = false;
            this.xrTableCell202.Text = "검 사 자";
            this.xrTableCell202.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell202.Weight = 0.3956224471368403D;
            // 
            // cCharge
            // 
            this.cCharge.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cCharge.Dpi = 100F;
            this.cCharge.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cCharge.Name = "cCharge";
            this.cCharge.StylePriority.UseBorders = false;
            this.cCharge.StylePriority.UseFont = false;
            this.cCharge.StylePriority.UseTextAlignment = false;
            this.cCharge.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cCharge.Weight = 0.9351076167032439D;
            // 
            // xrTableCell204
            // 
            this.xrTableCell204.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell204.Dpi = 100F;
            this.xrTableCell204.Font = new System.Drawing.Font("맑은 고딕", 8F);
            this.xrTableCell204.Name = "xrTableCell204";
            this.xrTableCell204.StylePriority.UseBorders = false;
            this.xrTableCell204.StylePriority.UseFont = false;
            this.xrTableCell204.StylePriority.UseTextAlignment = false;
            this.xrTableCell204.Text = "검사일자";
            this.xrTableCell204.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell204.Weight = 0.4675538004829322D;
            // 
            // cCheckDate
            // 
            this.cCheckDate.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cCheckDate.Dpi = 100F;
            this.cCheckDate.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cCheckDate.Name = "cCheckDate";
            this.cCheckDate.StylePriority.UseBorders = false;
            this.cCheckDate.StylePriority.UseFont = false;
            this.cCheckDate.StylePriority.UseTextAlignment = false;
            this.cCheckDate.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cCheckDate.Weight = 1.0430045957670497D;
            // 
            // xrTableCell214
            // 
            this.xrTableCell214.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell214.Dpi = 100F;
            this.xrTableCell214.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell214.Name = "xrTableCell214";
            this.xrTableCell214.StylePriority.UseBorders = false;
            this.xrTableCell214.StylePriority.UseFont = false;
            this.xrTableCell214.StylePriority.UseTextAlignment = false;
            this.xrTableCell214.Text = "로트번호";
            this.xrTableCell214.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell214.Weight = 0.4675538004829322D;
            // 
            // cLot_Num
            // 
            this.cLot_Num.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cLot_Num.Dpi = 100F;
            this.cLot_Num.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cLot_Num.Name = "cLot_Num";
            this.cLot_Num.StylePriority.UseBorders = false;
            this.cLot_Num.StylePriority.UseFont = false;
            this.cLot_Num.StylePriority.UseTextAlignment = false;
            this.cLot_Num.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLot_Num.Weight = 0.9710732651037824D;
            // 
            // xrTableCell223
            // 
            this.xrTableCell223.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell223.Dpi = 100F;
            this.xrTableCell223.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell223.Multiline = true;
            this.xrTableCell223.Name = "xrTableCell223";
            this.xrTableCell223.StylePriority.UseBorders = false;
            this.xrTableCell223.StylePriority.UseFont = false;
            this.xrTableCell223.StylePriority.UseTextAlignment = false;
            this.xrTableCell223.Text = "KS Q ISO 2859-1\r\nAQL 지표형샘플링검사\r\n(특별검사, S-1)";
            this.xrTableCell223.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell223.Weight = 0.9710741466562082D;
            // 
            // xrTable_PF
            // 
            this.xrTable_PF.Dpi = 100F;
            this.xrTable_PF.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable_PF.Name = "xrTable_PF";
            this.xrTable_PF.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow10,
            this.xrTableRow32,
            this.xrTableRow33,
            this.xrTableRow34,
            this.xrTableRow36,
            this.xrTableRow35});
            this.xrTable_PF.SizeF = new System.Drawing.SizeF(730F, 105F);
            // 
            // xrTableRow10
            // 
            this.xrTableRow10.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.pf_No,
            this.xrTableCell33,
            this.cPublisher,
            this.pf_Tax,
            this.cResultY,
            this.xrTableCell249});
            this.xrTableRow10.Dpi = 100F;
            this.xrTableRow10.Name = "xrTableRow10";
            this.xrTableRow10.Weight = 1.791685769537167D;
            // 
            // pf_No
            // 
            this.pf_No.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.pf_No.Dpi = 100F;
            this.pf_No.Font = new System.Drawing.Font("Times New Roman", 9F);
            this.pf_No.Name = "pf_No";
            this.pf_No.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.pf_No.RowSpan = 6;
            this.pf_No.StylePriority.UseBorders = false;
            this.pf_No.StylePriority.UseFont = false;
            this.pf_No.StylePriority.UsePadding = false;
            this.pf_No.StylePriority.UseTextAlignment = false;
            this.pf_No.Text = "비고";
            this.pf_No.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.pf_No.Weight = 0.05196070492209294D;
            // 
            // xrTableCell33
            // 
            this.xrTableCell33.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            this.xrTableCell33.Dpi = 100F;
            this.xrTableCell33.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell33.Name = "xrTableCell33";
            this.xrTableCell33.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 0, 100F);
            this.xrTableCell33.RowSpan = 2;
            this.xrTableCell33.StylePriority.UseBorders = false;
            this.xrTableCell33.StylePriority.UseFont = false;
            this.xrTableCell33.StylePriority.UsePadding = false;
            this.xrTableCell33.StylePriority.UseTextAlignment = false;
            this.xrTableCell33.Text = "성적서 발급기관 : ";
            this.xrTableCell33.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell33.Weight = 0.22268873908518383D;
            // 
            // cPublisher
            // 
            this.cPublisher.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            this.cPublisher.Dpi = 100F;
            this.cPublisher.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.cPublisher.Name = "cPublisher";
            this.cPublisher.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 5, 0, 100F);
            this.cPublisher.RowSpan = 2;
            this.cPublisher.StylePriority.UseBorders = false;
            this.cPublisher.StylePriority.UseFont = false;
            this.cPublisher.StylePriority.UsePadding = false;
            this.cPublisher.StylePriority.UseTextAlignment = false;
            this.cPublisher.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.cPublisher.Weight = 0.5084726080395554D;
            // 
            // pf_Tax
            // 
            this.pf_Tax.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.pf_Tax.Dpi = 100F;
            this.pf_Tax.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.pf_Tax.Multiline = true;
            this.pf_Tax.Name = "pf_Tax";
            this.pf_Tax.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.pf_Tax.RowSpan = 6;
            this.pf_Tax.StylePriority.UseBorders = false;
            this.pf_Tax.StylePriority.UseFont = false;
            this.pf_Tax.StylePriority.UsePadding = false;
            this.pf_Tax.StylePriority.UseTextAlignment = false;
            this.pf_Tax.Text = "검사\r\n결과";
            this.pf_Tax.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.pf_Tax.Weight = 0.10020993539572115D;
            // 
            // cResultY
            // 
            this.cResultY.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            this.cResultY.Dpi = 100F;
            this.cResultY.Font = new System.Drawing.Font("굴림", 17.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cResultY.Name = "cResultY";
            this.cResultY.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.cResultY.RowSpan = 3;
            this.cResultY.StylePriority.UseBorders = false;
            this.cResultY.StylePriority.UseFont = false;
            this.cResultY.StylePriority.UsePadding = false;
            this.cResultY.StylePriority.UseTextAlignment = false;
            this.cResultY.Text = "■";
            this.cResultY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cResultY.Weight = 0.06467777992933779D;
            // 
            // xrTableCell249
            // 
            this.xrTableCell249.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell249.Dpi = 100F;
            this.xrTableCell249.Font = new System.Drawing.Font("굴림", 17.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell249.Name = "xrTableCell249";
            this.xrTableCell249.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell249.RowSpan = 3;
            this.xrTableCell249.StylePriority.UseBorders = false;
            this.xrTableCell249.StylePriority.UseFont = false;
            this.xrTableCell249.StylePriority.UsePadding = false;
            this.xrTableCell249.StylePriority.UseTextAlignment = false;
            this.xrTableCell249.Text = "합   격";
            this.xrTableCell249.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            this.xrTableCell249.Weight = 0.13574211537487896D;
            // 
            // xrTableRow32
            // 
            this.xrTableRow32.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell88,
            this.xrTableCell83,
            this.xrTableCell90,
            this.xrTableCell92,
            this.xrTableCell228,
            this.xrTableCell250});
            this.xrTableRow32.Dpi = 100F;
            this.xrTableRow32.Name = "xrTableRow32";
            this.xrTableRow32.Weight = 1.791685769537163D;
            // 
            // xrTableCell88
            // 
            this.xrTableCell88.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell88.Dpi = 100F;
            this.xrTableCell88.Font = new System.Drawing.Font("Times New Roman", 9F);
            this.xrTableCell88.Name = "xrTableCell88";
            this.xrTableCell88.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell88.StylePriority.UseBorders = false;
            this.xrTableCell88.StylePriority.UseFont = false;
            this.xrTableCell88.StylePriority.UsePadding = false;
            this.xrTableCell88.StylePriority.UseTextAlignment = false;
            this.xrTableCell88.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell88.Weight = 0.05196070492209294D;
            // 
            // xrTableCell83
            // 
            this.xrTableCell83.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell83.Dpi = 100F;
            this.xrTableCell83.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell83.Name = "xrTableCell83";
            this.xrTableCell83.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell83.StylePriority.UseBorders = false;
            this.xrTableCell83.StylePriority.UseFont = false;
            this.xrTableCell83.StylePriority.UsePadding = false;
            this.xrTableCell83.StylePriority.UseTextAlignment = false;
            this.xrTableCell83.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell83.Weight = 0.2226887492576956D;
            // 
            // xrTableCell90
            // 
            this.xrTableCell90.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell90.Dpi = 100F;
            this.xrTableCell90.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell90.Name = "xrTableCell90";
            this.xrTableCell90.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell90.StylePriority.UseBorders = false;
            this.xrTableCell90.StylePriority.UseFont = false;
            this.xrTableCell90.StylePriority.UsePadding = false;
            this.xrTableCell90.StylePriority.UseTextAlignment = false;
            this.xrTableCell90.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell90.Weight = 0.5084726431731843D;
            // 
            // xrTableCell92
            // 
            this.xrTableCell92.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell92.Dpi = 100F;
            this.xrTableCell92.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell92.Name = "xrTableCell92";
            this.xrTableCell92.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell92.StylePriority.UseBorders = false;
            this.xrTableCell92.StylePriority.UseFont = false;
            this.xrTableCell92.StylePriority.UsePadding = false;
            this.xrTableCell92.StylePriority.UseTextAlignment = false;
            this.xrTableCell92.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell92.Weight = 0.10020993539572115D;
            // 
            // xrTableCell228
            // 
            this.xrTableCell228.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell228.Dpi = 100F;
            this.xrTableCell228.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell228.Name = "xrTableCell228";
            this.xrTableCell228.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell228.StylePriority.UseBorders = false;
            this.xrTableCell228.StylePriority.UseFont = false;
            this.xrTableCell228.StylePriority.UsePadding = false;
            this.xrTableCell228.StylePriority.UseTextAlignment = false;
            this.xrTableCell228.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrTableCell228.Weight = 0.06467773462319705D;
            // 
            // xrTableCell250
            // 
            this.xrTableCell250.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
                        | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell250.Dpi = 100F;
            this.xrTableCell250.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell250.Name = "xrTableCell250";
        }

    }
}
