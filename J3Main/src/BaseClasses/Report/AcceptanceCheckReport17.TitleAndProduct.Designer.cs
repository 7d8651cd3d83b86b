namespace J3Main.BaseClasses.Report {
    partial class AcceptanceCheckReport17
    {
        /// <summary>
        /// Cell weights are relative widths; row-spanned columns need matching weights below.
        /// </summary>
        private void InitializeComponentPart6()
        {
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            ((DevExpress.XtraReports.UI.XRLabel)(this.xrTableCell8)).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).Name = "xrTableCell8";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).Text = "검사         조건";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell8)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell8.Weight = 0.21581803938486719D;
            // 
            // xrTableCell9
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).Name = "xrTableCell9";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).Text = "측정결과";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell9)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell9.Weight = 0.67235617973628014D;
            // 
            // xrTableCell12
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).Borders = (DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).Name = "xrTableCell12";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).StylePriority.UseBorderWidth = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).Text = "판정";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell12)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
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
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow56)).Dpi = 100F;
            this.xrTableRow56.Name = "xrTableRow56";
            this.xrTableRow56.Weight = 0.15478112334524249D;
            // 
            // xrTableCell148
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).Name = "xrTableCell148";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell148)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell148.Weight = 0.11620971167265516D;
            // 
            // xrTableCell149
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).Name = "xrTableCell149";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell149)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell149.Weight = 0.26562220158884525D;
            // 
            // xrTableCell150
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).Name = "xrTableCell150";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell150)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell150.Weight = 0.92967747417519606D;
            // 
            // xrTableCell151
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).Name = "xrTableCell151";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell151)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell151.Weight = 0.21581803938486719D;
            // 
            // xrTableCell11
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).Name = "xrTableCell11";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).Text = "n1";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell11)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell11.Weight = 0.22411872599971711D;
            // 
            // xrTableCell39
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).Name = "xrTableCell39";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).Text = "n2";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell39)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell39.Weight = 0.22411872686828155D;
            // 
            // xrTableCell152
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).Name = "xrTableCell152";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).Text = "n3";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell152)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell152.Weight = 0.2241187268682815D;
            // 
            // xrTableCell153
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).Name = "xrTableCell153";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell153)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell153.Weight = 0.22411933575535112D;
            // 
            // xrTable1
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable1)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable1)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable1)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable1)).Name = "xrTable1";
            this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow2,
            this.xrTableRow27,
            this.xrTableRow26,
            this.xrTableRow14,
            this.xrTableRow4,
            this.xrTableRow25});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable1)).SizeF = new System.Drawing.SizeF(730.0001F, 182F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable1)).StylePriority.UseBorders = false;
            // 
            // xrTableRow2
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow2)).Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.cLogo,
            this.clotsize,
            this.xrTableCell26,
            this.xrTableCell2});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow2)).Dpi = 100F;
            this.xrTableRow2.Name = "xrTableRow2";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow2)).StylePriority.UseBorders = false;
            this.xrTableRow2.Weight = 0.19515956632684894D;
            // 
            // cLogo
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right));
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).Name = "cLogo";
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cLogo)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLogo.Weight = 0.97107329710962476D;
            // 
            // clotsize
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).Font = new System.Drawing.Font("맑은 고딕", 18F, System.Drawing.FontStyle.Bold);
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).Name = "clotsize";
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).RowSpan = 3;
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).Text = "힌지 인수검사 성적서";
            ((DevExpress.XtraReports.UI.XRControl)(this.clotsize)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.clotsize.Weight = 3.3088422373486743D;
            // 
            // xrTableCell26
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).Name = "xrTableCell26";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).Text = "작 성";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell26)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell26.Weight = 0.48553706893734489D;
            // 
            // xrTableCell2
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).Name = "xrTableCell2";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).Text = "승 인";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell2)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell2.Weight = 0.48553706893734489D;
            // 
            // xrTableRow27
            // 
            this.xrTableRow27.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell30,
            this.xrTableCell224,
            this.cSign1,
            this.cSign2});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow27)).Dpi = 100F;
            this.xrTableRow27.Name = "xrTableRow27";
            this.xrTableRow27.Weight = 0.2927393531059143D;
            // 
            // xrTableCell30
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).Name = "xrTableCell30";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell30)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell30.Weight = 0.97107329710962476D;
            // 
            // xrTableCell224
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).Font = new System.Drawing.Font("맑은 고딕", 18F, System.Drawing.FontStyle.Bold);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).Name = "xrTableCell224";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell224)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell224.Weight = 3.3088422373486743D;
            // 
            // cSign1
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign1)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign1)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign1)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign1)).Name = "cSign1";
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign1)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign1)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign1)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign1)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign1)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cSign1.Weight = 0.48553706893734489D;
            // 
            // cSign2
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign2)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign2)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign2)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign2)).Name = "cSign2";
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign2)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign2)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign2)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign2)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cSign2)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cSign2.Weight = 0.48553706893734489D;
            // 
            // xrTableRow26
            // 
            this.xrTableRow26.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell225,
            this.xrTableCell229,
            this.xrTableCell28,
            this.xrTableCell230});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow26)).Dpi = 100F;
            this.xrTableRow26.Name = "xrTableRow26";
            this.xrTableRow26.Weight = 0.19515960355058348D;
            // 
            // xrTableCell225
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell225)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell225)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell225)).Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRLabel)(this.xrTableCell225)).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell225)).Name = "xrTableCell225";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell225)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell225)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell225)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell225)).Text = "㈜예시산업";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell225)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell225.Weight = 0.97107329710962476D;
            // 
            // xrTableCell229
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell229)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell229)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell229)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell229)).Name = "xrTableCell229";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell229)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell229)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell229)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell229)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell229.Weight = 3.3088422373486743D;
            // 
            // xrTableCell28
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell28)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell28)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell28)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell28)).Name = "xrTableCell28";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell28)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell28)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell28)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell28)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell28.Weight = 0.48553706893734489D;
            // 
            // xrTableCell230
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell230)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell230)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell230)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell230)).Name = "xrTableCell230";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell230)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell230)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell230)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell230)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell230.Weight = 0.48553706893734489D;
            // 
            // xrTableRow14
            // 
            this.xrTableRow14.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.cmethod});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow14)).Dpi = 100F;
            this.xrTableRow14.Name = "xrTableRow14";
            this.xrTableRow14.Weight = 0.019515957601302982D;
            // 
            // cmethod
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cmethod)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.cmethod)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cmethod)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cmethod)).Name = "cmethod";
            ((DevExpress.XtraReports.UI.XRControl)(this.cmethod)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cmethod)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cmethod)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cmethod)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cmethod.Weight = 5.2509896723329879D;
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
            this.xrTableCell25});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow4)).Dpi = 100F;
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.Weight = 0.53668884100028168D;
            // 
            // xrTableCell13
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell13)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell13)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell13)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell13)).Name = "xrTableCell13";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell13)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell13)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell13)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell13)).Text = "제 품 명";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell13)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell13.Weight = 0.39562244713684029D;
            // 
            // cPname
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cPname)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.cPname)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cPname)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRLabel)(this.cPname)).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)(this.cPname)).Name = "cPname";
            ((DevExpress.XtraReports.UI.XRControl)(this.cPname)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cPname)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cPname)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cPname)).Text = "힌 지";
            ((DevExpress.XtraReports.UI.XRControl)(this.cPname)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cPname.Weight = 0.93510761670324389D;
            // 
            // xrTableCell18
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell18)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell18)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell18)).Font = new System.Drawing.Font("맑은 고딕", 8F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell18)).Name = "xrTableCell18";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell18)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell18)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell18)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell18)).Text = "종류/규격";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell18)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell18.Weight = 0.46755380048293212D;
            // 
            // cNorm
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cNorm)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.cNorm)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cNorm)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cNorm)).Name = "cNorm";
            ((DevExpress.XtraReports.UI.XRControl)(this.cNorm)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cNorm)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cNorm)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cNorm)).Text = "KST-5000";
            ((DevExpress.XtraReports.UI.XRControl)(this.cNorm)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cNorm.Weight = 1.0430045957670497D;
            // 
            // xrTableCell23
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell23)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell23)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell23)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell23)).Name = "xrTableCell23";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell23)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell23)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell23)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell23)).Text = "로트크기";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell23)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell23.Weight = 0.46755380048293212D;
            // 
            // cQty1
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cQty1)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.cQty1)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cQty1)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cQty1)).Name = "cQty1";
            ((DevExpress.XtraReports.UI.XRControl)(this.cQty1)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cQty1)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cQty1)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cQty1)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cQty1.Weight = 0.97107326510378238D;
            // 
            // xrTableCell25
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell25)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell25)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell25)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell25)).Name = "xrTableCell25";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell25)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell25)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell25)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell25)).Text = "검사방식";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell25)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell25.Weight = 0.97107414665620815D;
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
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow25)).Dpi = 100F;
            this.xrTableRow25.Name = "xrTableRow25";
            this.xrTableRow25.Weight = 0.53668882013363982D;
            // 
            // xrTableCell202
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell202)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell202)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell202)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell202)).Name = "xrTableCell202";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell202)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell202)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell202)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell202)).Text = "검 사 자";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell202)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell202.Weight = 0.39562244713684029D;
            // 
            // cCharge
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cCharge)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.cCharge)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCharge)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cCharge)).Name = "cCharge";
            ((DevExpress.XtraReports.UI.XRControl)(this.cCharge)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCharge)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCharge)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCharge)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cCharge.Weight = 0.93510761670324389D;
            // 
            // xrTableCell204
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell204)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell204)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell204)).Font = new System.Drawing.Font("맑은 고딕", 8F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell204)).Name = "xrTableCell204";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell204)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell204)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell204)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell204)).Text = "검사일자";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell204)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell204.Weight = 0.46755380048293212D;
            // 
            // cCheckDate
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cCheckDate)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.cCheckDate)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCheckDate)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cCheckDate)).Name = "cCheckDate";
            ((DevExpress.XtraReports.UI.XRControl)(this.cCheckDate)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCheckDate)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCheckDate)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cCheckDate)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cCheckDate.Weight = 1.0430045957670497D;
            // 
            // xrTableCell214
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell214)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell214)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell214)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell214)).Name = "xrTableCell214";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell214)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell214)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell214)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell214)).Text = "로트번호";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell214)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell214.Weight = 0.46755380048293212D;
            // 
            // cLot_Num
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cLot_Num)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.cLot_Num)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cLot_Num)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cLot_Num)).Name = "cLot_Num";
            ((DevExpress.XtraReports.UI.XRControl)(this.cLot_Num)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cLot_Num)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cLot_Num)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cLot_Num)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLot_Num.Weight = 0.97107326510378238D;
            // 
            // xrTableCell223
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell223)).Borders = (DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
                | DevExpress.XtraPrinting.BorderSide.Right) 
                | DevExpress.XtraPrinting.BorderSide.Bottom));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell223)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell223)).Font = new System.Drawing.Font("맑은 고딕", 9F);
            ((DevExpress.XtraReports.UI.XRLabel)(this.xrTableCell223)).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell223)).Name = "xrTableCell223";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell223)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell223)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell223)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell223)).Text = "체크검사(n = 3, c = 0)";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell223)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell223.Weight = 0.9710741466562082D;
            // 
            // xrTable_PF
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable_PF)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable_PF)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable_PF)).Name = "xrTable_PF";
            this.xrTable_PF.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow10,
            this.xrTableRow32,
            this.xrTableRow33,
            this.xrTableRow34,
            this.xrTableRow36,
            this.xrTableRow35});
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTable_PF)).SizeF = new System.Drawing.SizeF(730F, 105F);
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
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow10)).Dpi = 100F;
            this.xrTableRow10.Name = "xrTableRow10";
            this.xrTableRow10.Weight = 1.7916857695371669D;
            // 
            // pf_No
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_No)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom) 
                | DevExpress.XtraPrinting.BorderSide.Right));
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_No)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_No)).Font = new System.Drawing.Font("Times New Roman", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_No)).Name = "pf_No";
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_No)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_No)).RowSpan = 6;
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_No)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_No)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_No)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_No)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_No)).Text = "비고";
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_No)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.pf_No.Weight = 0.051960704922092937D;
            // 
            // xrTableCell33
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell33)).Borders = DevExpress.XtraPrinting.BorderSide.Left;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell33)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell33)).Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell33)).Name = "xrTableCell33";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell33)).Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell33)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell33)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell33)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell33)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell33)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell33)).Text = "성적서 발급기관 : ";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell33)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell33.Weight = 0.222688739085184D;
            // 
            // cPublisher
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cPublisher)).Borders = DevExpress.XtraPrinting.BorderSide.Right;
            ((DevExpress.XtraReports.UI.XRControl)(this.cPublisher)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cPublisher)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cPublisher)).Name = "cPublisher";
            ((DevExpress.XtraReports.UI.XRControl)(this.cPublisher)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 5, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cPublisher)).RowSpan = 2;
            ((DevExpress.XtraReports.UI.XRControl)(this.cPublisher)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cPublisher)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cPublisher)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cPublisher)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cPublisher)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.cPublisher.Weight = 0.50847260803955538D;
            // 
            // pf_Tax
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_Tax)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom) 
                | DevExpress.XtraPrinting.BorderSide.Right));
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_Tax)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_Tax)).Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRLabel)(this.pf_Tax)).Multiline = true;
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_Tax)).Name = "pf_Tax";
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_Tax)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_Tax)).RowSpan = 6;
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_Tax)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_Tax)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_Tax)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_Tax)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_Tax)).Text = "검사\r\n결과";
            ((DevExpress.XtraReports.UI.XRControl)(this.pf_Tax)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.pf_Tax.Weight = 0.10020993539572114D;
            // 
            // cResultY
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.cResultY)).Borders = DevExpress.XtraPrinting.BorderSide.Left;
            ((DevExpress.XtraReports.UI.XRControl)(this.cResultY)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.cResultY)).Font = new System.Drawing.Font("굴림", 17.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.cResultY)).Name = "cResultY";
            ((DevExpress.XtraReports.UI.XRControl)(this.cResultY)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.cResultY)).RowSpan = 3;
            ((DevExpress.XtraReports.UI.XRControl)(this.cResultY)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cResultY)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cResultY)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cResultY)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.cResultY)).Text = "■";
            ((DevExpress.XtraReports.UI.XRControl)(this.cResultY)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cResultY.Weight = 0.064677779929337789D;
            // 
            // xrTableCell249
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell249)).Borders = DevExpress.XtraPrinting.BorderSide.Right;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell249)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell249)).Font = new System.Drawing.Font("굴림", 17.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell249)).Name = "xrTableCell249";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell249)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell249)).RowSpan = 3;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell249)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell249)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell249)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell249)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell249)).Text = "합   격";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell249)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            this.xrTableCell249.Weight = 0.13574211537487893D;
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
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow32)).Dpi = 100F;
            this.xrTableRow32.Name = "xrTableRow32";
            this.xrTableRow32.Weight = 1.7916857695371633D;
            // 
            // xrTableCell88
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell88)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom) 
                | DevExpress.XtraPrinting.BorderSide.Right));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell88)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell88)).Font = new System.Drawing.Font("Times New Roman", 9F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell88)).Name = "xrTableCell88";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell88)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell88)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell88)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell88)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell88)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell88)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell88.Weight = 0.051960704922092937D;
            // 
            // xrTableCell83
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell83)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom) 
                | DevExpress.XtraPrinting.BorderSide.Right));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell83)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell83)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell83)).Name = "xrTableCell83";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell83)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell83)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell83)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell83)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell83)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell83)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell83.Weight = 0.2226887492576956D;
            // 
            // xrTableCell90
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell90)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom) 
                | DevExpress.XtraPrinting.BorderSide.Right));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell90)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell90)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell90)).Name = "xrTableCell90";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell90)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell90)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell90)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell90)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell90)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell90)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell90.Weight = 0.50847264317318429D;
            // 
            // xrTableCell92
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell92)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom) 
                | DevExpress.XtraPrinting.BorderSide.Right));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell92)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell92)).Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell92)).Name = "xrTableCell92";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell92)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell92)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell92)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell92)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell92)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell92)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell92.Weight = 0.10020993539572114D;
            // 
            // xrTableCell228
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell228)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom) 
                | DevExpress.XtraPrinting.BorderSide.Right));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell228)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell228)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell228)).Name = "xrTableCell228";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell228)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell228)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell228)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell228)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell228)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell228)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrTableCell228.Weight = 0.064677734623197043D;
            // 
            // xrTableCell250
            // 
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell250)).Borders = (DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom) 
                | DevExpress.XtraPrinting.BorderSide.Right));
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell250)).Dpi = 100F;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell250)).Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell250)).Name = "xrTableCell250";
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell250)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell250)).StylePriority.UseBorders = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell250)).StylePriority.UseFont = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell250)).StylePriority.UsePadding = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell250)).StylePriority.UseTextAlignment = false;
            ((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell250)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrTableCell250.Weight = 0.13574211537487893D;
        }
    }
}
