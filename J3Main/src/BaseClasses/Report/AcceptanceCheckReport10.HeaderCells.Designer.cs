namespace J3Main.BaseClasses.Report
{
    partial class AcceptanceCheckReport10
    {
        #region Designer generated code
        private void InitializeComponentPart4()
        {
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell32).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell32).Name = "xrTableCell32";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell32).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell32).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell32).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell32.Weight = 0.97107413787468968;
            // 
            // xrTable3
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable3).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable3).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable3).Name = "xrTable3";
            this.xrTable3.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow9});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable3).SizeF = new System.Drawing.SizeF(2F, 45F);
            // 
            // xrTableRow9
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow9).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow9).BorderWidth = 1F;
            this.xrTableRow9.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell31});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow9).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow9).Name = "xrTableRow9";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow9).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow9).StylePriority.UseBorderWidth = false;
            this.xrTableRow9.Weight = 0.025370744166463004;
            // 
            // xrTableCell31
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell31).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell31).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell31).Name = "xrTableCell31";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell31).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell31).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell31).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell31.Weight = 0.97107413787468968;
            // 
            // hline_pgheader_top
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.hline_pgheader_top).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.hline_pgheader_top).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            ((DevExpress.XtraReports.UI.XRControl)this.hline_pgheader_top).Name = "hline_pgheader_top";
            this.hline_pgheader_top.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow8});
            ((DevExpress.XtraReports.UI.XRControl)this.hline_pgheader_top).SizeF = new System.Drawing.SizeF(730F, 2F);
            // 
            // xrTableRow8
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow8).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow8).BorderWidth = 1F;
            this.xrTableRow8.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell29});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow8).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow8).Name = "xrTableRow8";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow8).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow8).StylePriority.UseBorderWidth = false;
            this.xrTableRow8.Weight = 0.019515957051125381;
            // 
            // xrTableCell29
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell29).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell29).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell29).Name = "xrTableCell29";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell29).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell29).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell29).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell29.Weight = 0.97107413787468968;
            // 
            // xrTable2
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable2).Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable2).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable2).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable2).Name = "xrTable2";
            this.xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow6,
            this.xrTableRow56});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable2).SizeF = new System.Drawing.SizeF(730.0001F, 35F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable2).StylePriority.UseBorders = false;
            // 
            // xrTableRow6
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow6).Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell5,
            this.xrTableCell6,
            this.xrTableCell7,
            this.xrTableCell8,
            this.xrTableCell9,
            this.xrTableCell12});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow6).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow6).Name = "xrTableRow6";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow6).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow6).StylePriority.UseBorderWidth = false;
            this.xrTableRow6.Weight = 0.15478112334524252;
            // 
            // xrTableCell5
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell5).Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell5).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell5).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell5).Name = "xrTableCell5";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell5).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell5).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell5).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell5).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell5).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell5).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell5).Text = "no";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell5).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell5.Weight = 0.11620971167265517;
            // 
            // xrTableCell6
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell6).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell6).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell6).Name = "xrTableCell6";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell6).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell6).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell6).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell6).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell6).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell6).Text = "검사항목";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell6).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell6.Weight = 0.26562220158884525;
            // 
            // xrTableCell7
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell7).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell7).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell7).Name = "xrTableCell7";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell7).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell7).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell7).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell7).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell7).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell7).Text = "품질기준";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell7).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell7.Weight = 0.9296774741751959;
            // 
            // xrTableCell8
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell8).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell8).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell8).Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            ((DevExpress.XtraReports.UI.XRLabel)this.xrTableCell8).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell8).Name = "xrTableCell8";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell8).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell8).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell8).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell8).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell8).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell8).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell8).Text = "검사         조건";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell8).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell8.Weight = 0.21581803938486716;
            // 
            // xrTableCell9
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell9).Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell9).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell9).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell9).Name = "xrTableCell9";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell9).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell9).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell9).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell9).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell9).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell9).Text = "측정결과";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell9).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell9.Weight = 0.6723561797362801;
            // 
            // xrTableCell12
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell12).Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell12).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell12).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell12).Name = "xrTableCell12";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell12).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell12).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell12).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell12).StylePriority.UseBorderWidth = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell12).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell12).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell12).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell12).Text = "판정";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell12).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell12.Weight = 0.22411933575535112;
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
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow56).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow56).Name = "xrTableRow56";
            this.xrTableRow56.Weight = 0.15478112334524252;
            // 
            // xrTableCell148
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell148).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell148).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell148).Name = "xrTableCell148";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell148).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell148).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell148).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell148).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell148).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell148.Weight = 0.11620971167265517;
            // 
            // xrTableCell149
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell149).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell149).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell149).Name = "xrTableCell149";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell149).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell149).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell149).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell149).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell149).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell149.Weight = 0.26562220158884525;
            // 
            // xrTableCell150
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell150).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell150).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell150).Name = "xrTableCell150";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell150).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell150).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell150).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell150).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell150).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell150.Weight = 0.9296774741751959;
            // 
            // xrTableCell151
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell151).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell151).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell151).Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell151).Name = "xrTableCell151";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell151).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell151).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell151).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell151).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell151).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell151).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell151.Weight = 0.21581803938486716;
            // 
            // xrTableCell11
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell11).Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell11).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell11).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell11).Name = "xrTableCell11";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell11).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell11).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell11).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell11).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell11).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell11).Text = "n1";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell11).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell11.Weight = 0.2241187259997171;
            // 
            // xrTableCell39
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell39).Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell39).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell39).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell39).Name = "xrTableCell39";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell39).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell39).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell39).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell39).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell39).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell39).Text = "n2";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell39).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell39.Weight = 0.22411872686828155;
            // 
            // xrTableCell152
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell152).Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell152).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell152).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell152).Name = "xrTableCell152";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell152).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell152).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell152).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell152).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell152).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell152).Text = "n3";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell152).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell152.Weight = 0.2241187268682815;
            // 
            // xrTableCell153
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell153).Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell153).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell153).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell153).Name = "xrTableCell153";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell153).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell153).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell153).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell153).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell153).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell153).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell153.Weight = 0.22411933575535112;
            // 
            // xrTable1
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable1).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable1).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable1).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable1).Name = "xrTable1";
            this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow2,
            this.xrTableRow27,
            this.xrTableRow26,
            this.xrTableRow14,
            this.xrTableRow4,
            this.xrTableRow25});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable1).SizeF = new System.Drawing.SizeF(730.0001F, 182F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable1).StylePriority.UseBorders = false;
            // 
            // xrTableRow2
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow2).Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.cLogo,
            this.clotsize,
            this.xrTableCell26,
            this.xrTableCell2});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow2).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow2).Name = "xrTableRow2";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow2).StylePriority.UseBorders = false;
            this.xrTableRow2.Weight = 0.19515956632684891;
            // 
            // cLogo
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cLogo).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Left)));
            ((DevExpress.XtraReports.UI.XRControl)this.cLogo).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cLogo).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cLogo).Name = "cLogo";
            ((DevExpress.XtraReports.UI.XRControl)this.cLogo).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.cLogo).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cLogo).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cLogo).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cLogo).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLogo.Weight = 0.97107329710962481;
            // 
            // clotsize
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.clotsize).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.clotsize).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.clotsize).Font = new System.Drawing.Font("맑은 고딕", 18F, System.Drawing.FontStyle.Bold);
            ((DevExpress.XtraReports.UI.XRControl)this.clotsize).Name = "clotsize";
            ((DevExpress.XtraReports.UI.XRControl)this.clotsize).RowSpan = 3;
            ((DevExpress.XtraReports.UI.XRControl)this.clotsize).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.clotsize).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.clotsize).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.clotsize).Text = "열간압연 강판 (외주) 인수검사 성적서";
            ((DevExpress.XtraReports.UI.XRControl)this.clotsize).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.clotsize.Weight = 3.308842237348674;
            // 
            // xrTableCell26
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell26).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Left)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell26).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell26).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell26).Name = "xrTableCell26";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell26).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell26).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell26).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell26).Text = "작 성";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell26).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell26.Weight = 0.48553706893734489;
            // 
            // xrTableCell2
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell2).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Left)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell2).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell2).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell2).Name = "xrTableCell2";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell2).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell2).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell2).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell2).Text = "승 인";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell2).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell2.Weight = 0.48553706893734489;
            // 
            // xrTableRow27
            // 
            this.xrTableRow27.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell30,
            this.xrTableCell224,
            this.cSign1,
            this.cSign2});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow27).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow27).Name = "xrTableRow27";
            this.xrTableRow27.Weight = 0.29273935310591428;
            // 
            // xrTableCell30
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell30).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Left)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell30).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell30).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell30).Name = "xrTableCell30";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell30).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell30).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell30).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell30).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell30.Weight = 0.97107329710962481;
            // 
            // xrTableCell224
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell224).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell224).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell224).Font = new System.Drawing.Font("맑은 고딕", 18F, System.Drawing.FontStyle.Bold);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell224).Name = "xrTableCell224";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell224).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell224).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell224).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell224).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell224.Weight = 3.308842237348674;
            // 
            // cSign1
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cSign1).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.cSign1).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cSign1).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cSign1).Name = "cSign1";
            ((DevExpress.XtraReports.UI.XRControl)this.cSign1).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.cSign1).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSign1).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSign1).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSign1).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cSign1.Weight = 0.48553706893734489;
            // 
            // cSign2
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cSign2).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.cSign2).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cSign2).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cSign2).Name = "cSign2";
            ((DevExpress.XtraReports.UI.XRControl)this.cSign2).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.cSign2).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSign2).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSign2).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cSign2).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cSign2.Weight = 0.48553706893734489;
            // 
            // xrTableRow26
            // 
            this.xrTableRow26.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell225,
            this.xrTableCell229,
            this.xrTableCell28,
            this.xrTableCell230});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow26).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow26).Name = "xrTableRow26";
            this.xrTableRow26.Weight = 0.19515960355058348;
            // 
            // xrTableCell225
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell225).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell225).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell225).Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRLabel)this.xrTableCell225).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell225).Name = "xrTableCell225";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell225).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell225).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell225).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell225).Text = "㈜belrodor방화문";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell225).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell225.Weight = 0.97107329710962481;
            // 
            // xrTableCell229
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell229).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell229).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell229).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell229).Name = "xrTableCell229";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell229).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell229).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell229).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell229).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell229.Weight = 3.308842237348674;
            // 
            // xrTableCell28
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell28).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell28).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell28).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell28).Name = "xrTableCell28";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell28).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell28).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell28).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell28).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell28.Weight = 0.48553706893734489;
            // 
            // xrTableCell230
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell230).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell230).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell230).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell230).Name = "xrTableCell230";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell230).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell230).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell230).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell230).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell230.Weight = 0.48553706893734489;
            // 
            // xrTableRow14
            // 
            this.xrTableRow14.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.cmethod});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow14).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow14).Name = "xrTableRow14";
            this.xrTableRow14.Weight = 0.019515957601302978;
            // 
            // cmethod
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cmethod).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.cmethod).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cmethod).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cmethod).Name = "cmethod";
            ((DevExpress.XtraReports.UI.XRControl)this.cmethod).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cmethod).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cmethod).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cmethod).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cmethod.Weight = 5.2509896723329879;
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
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow4).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow4).Name = "xrTableRow4";
            this.xrTableRow4.Weight = 0.53668884100028174;
            // 
            // xrTableCell13
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell13).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell13).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell13).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell13).Name = "xrTableCell13";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell13).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell13).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell13).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell13).Text = "제 품 명";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell13).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell13.Weight = 0.39562244713684031;
            // 
            // cPname
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cPname).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.cPname).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cPname).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRLabel)this.cPname).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)this.cPname).Name = "cPname";
            ((DevExpress.XtraReports.UI.XRControl)this.cPname).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cPname).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cPname).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cPname).Text = "열간압연 연강판\r\n외주가공품";
            ((DevExpress.XtraReports.UI.XRControl)this.cPname).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cPname.Weight = 0.93510761670324386;
            // 
            // xrTableCell18
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell18).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell18).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell18).Font = new System.Drawing.Font("맑은 고딕", 8F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell18).Name = "xrTableCell18";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell18).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell18).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell18).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell18).Text = "종류/규격";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell18).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell18.Weight = 0.46755380048293219;
            // 
            // cNorm
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cNorm).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.cNorm).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cNorm).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cNorm).Name = "cNorm";
            ((DevExpress.XtraReports.UI.XRControl)this.cNorm).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cNorm).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cNorm).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cNorm).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cNorm.Weight = 1.0430045957670497;
            // 
            // xrTableCell23
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell23).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell23).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell23).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell23).Name = "xrTableCell23";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell23).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell23).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell23).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell23).Text = "로트크기";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell23).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell23.Weight = 0.46755380048293219;
            // 
            // cQty1
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cQty1).Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            ((DevExpress.XtraReports.UI.XRControl)this.cQty1).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cQty1).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cQty1).Name = "cQty1";
            ((DevExpress.XtraReports.UI.XRControl)this.cQty1).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cQty1).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cQty1).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cQty1).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.cQty1.Weight = 0.50351947088841416;
            // 
            // cQty2
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cQty2).Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            ((DevExpress.XtraReports.UI.XRControl)this.cQty2).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cQty2).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cQty2).Name = "cQty2";
            ((DevExpress.XtraReports.UI.XRControl)this.cQty2).Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cQty2).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cQty2).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cQty2).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cQty2).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cQty2).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.cQty2.Weight = 0.46755379421536825;
            // 
            // xrTableCell25
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell25).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell25).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell25).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell25).Name = "xrTableCell25";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell25).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell25).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell25).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell25).Text = "검사방식";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell25).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell25.Weight = 0.97107414665620822;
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
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow25).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow25).Name = "xrTableRow25";
            this.xrTableRow25.Weight = 0.5366888201336398;
            // 
            // xrTableCell202
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell202).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell202).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell202).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell202).Name = "xrTableCell202";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell202).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell202).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell202).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell202).Text = "검 사 자";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell202).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell202.Weight = 0.39562244713684031;
            // 
            // cCharge
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cCharge).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.cCharge).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cCharge).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cCharge).Name = "cCharge";
            ((DevExpress.XtraReports.UI.XRControl)this.cCharge).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cCharge).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cCharge).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cCharge).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cCharge.Weight = 0.93510761670324386;
            // 
            // xrTableCell204
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell204).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell204).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell204).Font = new System.Drawing.Font("맑은 고딕", 8F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell204).Name = "xrTableCell204";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell204).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell204).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell204).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell204).Text = "검사일자";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell204).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell204.Weight = 0.46755380048293219;
            // 
            // cCheckDate
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cCheckDate).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.cCheckDate).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cCheckDate).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cCheckDate).Name = "cCheckDate";
            ((DevExpress.XtraReports.UI.XRControl)this.cCheckDate).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cCheckDate).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cCheckDate).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cCheckDate).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cCheckDate.Weight = 1.0430045957670497;
            // 
            // xrTableCell214
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell214).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell214).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell214).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell214).Name = "xrTableCell214";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell214).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell214).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell214).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell214).Text = "로트번호";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell214).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell214.Weight = 0.46755380048293219;
            // 
            // cLot_Num
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cLot_Num).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.cLot_Num).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cLot_Num).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.cLot_Num).Name = "cLot_Num";
            ((DevExpress.XtraReports.UI.XRControl)this.cLot_Num).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cLot_Num).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cLot_Num).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cLot_Num).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLot_Num.Weight = 0.97107326510378237;
            // 
            // xrTableCell223
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell223).Borders = DevExpress.XtraPrinting.BorderSide.All;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell223).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell223).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRLabel)this.xrTableCell223).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell223).Name = "xrTableCell223";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell223).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell223).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell223).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell223).Text = "KS Q ISO 2859-1\r\nAQL 지표형샘플링검사\r\n(특별검사, S-1)";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell223).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell223.Weight = 0.97107414665620822;
            // 
            // xrTable_PF
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable_PF).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable_PF).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable_PF).Name = "xrTable_PF";
            this.xrTable_PF.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow10,
            this.xrTableRow32,
            this.xrTableRow33,
            this.xrTableRow34,
            this.xrTableRow36,
            this.xrTableRow35});
            ((DevExpress.XtraReports.UI.XRControl)this.xrTable_PF).SizeF = new System.Drawing.SizeF(730F, 105F);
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
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow10).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableRow10).Name = "xrTableRow10";
            this.xrTableRow10.Weight = 1.7916857695371669;
            // 
            // pf_No
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.pf_No).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.pf_No).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.pf_No).Font = new System.Drawing.Font("Times New Roman", 9F);
            ((DevExpress.XtraReports.UI.XRControl)this.pf_No).Name = "pf_No";
            ((DevExpress.XtraReports.UI.XRControl)this.pf_No).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.pf_No).RowSpan = 6;
            ((DevExpress.XtraReports.UI.XRControl)this.pf_No).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.pf_No).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.pf_No).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.pf_No).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.pf_No).Text = "비고";
            ((DevExpress.XtraReports.UI.XRControl)this.pf_No).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.pf_No.Weight = 0.051960704922092941;
            // 
            // xrTableCell33
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell33).Borders = DevExpress.XtraPrinting.BorderSide.Left;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell33).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell33).Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell33).Name = "xrTableCell33";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell33).Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell33).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell33).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell33).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell33).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell33).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell33).Text = "성적서 발급기관 : ";
            ((DevExpress.XtraReports.UI.XRControl)this.xrTableCell33).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell33.Weight = 0.22268873908518383;
            // 
            // cPublisher
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.cPublisher).Borders = DevExpress.XtraPrinting.BorderSide.Right;
            ((DevExpress.XtraReports.UI.XRControl)this.cPublisher).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.cPublisher).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)this.cPublisher).Name = "cPublisher";
            ((DevExpress.XtraReports.UI.XRControl)this.cPublisher).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 5, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.cPublisher).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)this.cPublisher).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cPublisher).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cPublisher).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cPublisher).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.cPublisher).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.cPublisher.Weight = 0.50847260803955544;
            // 
            // pf_Tax
            // 
            ((DevExpress.XtraReports.UI.XRControl)this.pf_Tax).Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
            ((DevExpress.XtraReports.UI.XRControl)this.pf_Tax).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)this.pf_Tax).Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRLabel)this.pf_Tax).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)this.pf_Tax).Name = "pf_Tax";
            ((DevExpress.XtraReports.UI.XRControl)this.pf_Tax).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)this.pf_Tax).RowSpan = 6;
            ((DevExpress.XtraReports.UI.XRControl)this.pf_Tax).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)this.pf_Tax).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)this.pf_Tax).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)this.pf_Tax).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)this.pf_Tax).Text = "검사\r\n결과";
            ((DevExpress.XtraReports.UI.XRControl)this.pf_Tax).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        }
        #endregion
    }
}
