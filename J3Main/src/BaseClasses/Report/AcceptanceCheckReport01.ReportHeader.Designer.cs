namespace J3Main.BaseClasses.Report
{
    partial class AcceptanceCheckReport01
    {
        private void InitializeComponentPart6()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AcceptanceCheckReport01));
            this.xrTableCell249.StylePriority.UseTextAlignment = false;
            this.xrTableCell249.Text = "합   격";
            this.xrTableCell249.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            this.xrTableCell249.Weight = 0.13574211537487896D;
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
            this.xrTableCell250.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell250.StylePriority.UseBorders = false;
            this.xrTableCell250.StylePriority.UseFont = false;
            this.xrTableCell250.StylePriority.UsePadding = false;
            this.xrTableCell250.StylePriority.UseTextAlignment = false;
            this.xrTableCell250.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrTableCell250.Weight = 0.13574211537487896D;
            // 
            // xrTableRow33
            // 
            this.xrTableRow33.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell231,
            this.xrTableCell84,
            this.cPubDate,
            this.xrTableCell233,
            this.xrTableCell234,
            this.xrTableCell251});
            this.xrTableRow33.Dpi = 100F;
            this.xrTableRow33.Name = "xrTableRow33";
            this.xrTableRow33.Weight = 1.7916857695371635D;
            // 
            // xrTableCell231
            // 
            this.xrTableCell231.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell231.Dpi = 100F;
            this.xrTableCell231.Font = new System.Drawing.Font("Times New Roman", 9F);
            this.xrTableCell231.Name = "xrTableCell231";
            this.xrTableCell231.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell231.StylePriority.UseBorders = false;
            this.xrTableCell231.StylePriority.UseFont = false;
            this.xrTableCell231.StylePriority.UsePadding = false;
            this.xrTableCell231.StylePriority.UseTextAlignment = false;
            this.xrTableCell231.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell231.Weight = 0.05196070492209294D;
            // 
            // xrTableCell84
            // 
            this.xrTableCell84.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            this.xrTableCell84.Dpi = 100F;
            this.xrTableCell84.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell84.Name = "xrTableCell84";
            this.xrTableCell84.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 0, 100F);
            this.xrTableCell84.RowSpan = 2;
            this.xrTableCell84.StylePriority.UseBorders = false;
            this.xrTableCell84.StylePriority.UseFont = false;
            this.xrTableCell84.StylePriority.UsePadding = false;
            this.xrTableCell84.StylePriority.UseTextAlignment = false;
            this.xrTableCell84.Text = "발급일자 : ";
            this.xrTableCell84.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell84.Weight = 0.2226887492576956D;
            // 
            // cPubDate
            // 
            this.cPubDate.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            this.cPubDate.Dpi = 100F;
            this.cPubDate.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.cPubDate.Name = "cPubDate";
            this.cPubDate.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 5, 0, 100F);
            this.cPubDate.RowSpan = 2;
            this.cPubDate.StylePriority.UseBorders = false;
            this.cPubDate.StylePriority.UseFont = false;
            this.cPubDate.StylePriority.UsePadding = false;
            this.cPubDate.StylePriority.UseTextAlignment = false;
            this.cPubDate.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.cPubDate.Weight = 0.5084726431731842D;
            // 
            // xrTableCell233
            // 
            this.xrTableCell233.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell233.Dpi = 100F;
            this.xrTableCell233.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell233.Name = "xrTableCell233";
            this.xrTableCell233.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell233.StylePriority.UseBorders = false;
            this.xrTableCell233.StylePriority.UseFont = false;
            this.xrTableCell233.StylePriority.UsePadding = false;
            this.xrTableCell233.StylePriority.UseTextAlignment = false;
            this.xrTableCell233.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell233.Weight = 0.10020993539572118D;
            // 
            // xrTableCell234
            // 
            this.xrTableCell234.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell234.Dpi = 100F;
            this.xrTableCell234.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell234.Name = "xrTableCell234";
            this.xrTableCell234.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell234.StylePriority.UseBorders = false;
            this.xrTableCell234.StylePriority.UseFont = false;
            this.xrTableCell234.StylePriority.UsePadding = false;
            this.xrTableCell234.StylePriority.UseTextAlignment = false;
            this.xrTableCell234.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrTableCell234.Weight = 0.06467773462319706D;
            // 
            // xrTableCell251
            // 
            this.xrTableCell251.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell251.Dpi = 100F;
            this.xrTableCell251.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell251.Name = "xrTableCell251";
            this.xrTableCell251.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell251.StylePriority.UseBorders = false;
            this.xrTableCell251.StylePriority.UseFont = false;
            this.xrTableCell251.StylePriority.UsePadding = false;
            this.xrTableCell251.StylePriority.UseTextAlignment = false;
            this.xrTableCell251.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrTableCell251.Weight = 0.13574211537487893D;
            // 
            // xrTableRow34
            // 
            this.xrTableRow34.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell235,
            this.xrTableCell87,
            this.xrTableCell236,
            this.xrTableCell237,
            this.cResultN,
            this.xrTableCell252});
            this.xrTableRow34.Dpi = 100F;
            this.xrTableRow34.Name = "xrTableRow34";
            this.xrTableRow34.Weight = 1.791685769537163D;
            // 
            // xrTableCell235
            // 
            this.xrTableCell235.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell235.Dpi = 100F;
            this.xrTableCell235.Font = new System.Drawing.Font("Times New Roman", 9F);
            this.xrTableCell235.Name = "xrTableCell235";
            this.xrTableCell235.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell235.StylePriority.UseBorders = false;
            this.xrTableCell235.StylePriority.UseFont = false;
            this.xrTableCell235.StylePriority.UsePadding = false;
            this.xrTableCell235.StylePriority.UseTextAlignment = false;
            this.xrTableCell235.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell235.Weight = 0.05196070492209294D;
            // 
            // xrTableCell87
            // 
            this.xrTableCell87.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell87.Dpi = 100F;
            this.xrTableCell87.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell87.Name = "xrTableCell87";
            this.xrTableCell87.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell87.StylePriority.UseBorders = false;
            this.xrTableCell87.StylePriority.UseFont = false;
            this.xrTableCell87.StylePriority.UsePadding = false;
            this.xrTableCell87.StylePriority.UseTextAlignment = false;
            this.xrTableCell87.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell87.Weight = 0.2226887492576956D;
            // 
            // xrTableCell236
            // 
            this.xrTableCell236.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell236.Dpi = 100F;
            this.xrTableCell236.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell236.Name = "xrTableCell236";
            this.xrTableCell236.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell236.StylePriority.UseBorders = false;
            this.xrTableCell236.StylePriority.UseFont = false;
            this.xrTableCell236.StylePriority.UsePadding = false;
            this.xrTableCell236.StylePriority.UseTextAlignment = false;
            this.xrTableCell236.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell236.Weight = 0.5084726431731842D;
            // 
            // xrTableCell237
            // 
            this.xrTableCell237.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell237.Dpi = 100F;
            this.xrTableCell237.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell237.Name = "xrTableCell237";
            this.xrTableCell237.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell237.StylePriority.UseBorders = false;
            this.xrTableCell237.StylePriority.UseFont = false;
            this.xrTableCell237.StylePriority.UsePadding = false;
            this.xrTableCell237.StylePriority.UseTextAlignment = false;
            this.xrTableCell237.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell237.Weight = 0.10020993539572118D;
            // 
            // cResultN
            // 
            this.cResultN.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.cResultN.Dpi = 100F;
            this.cResultN.Font = new System.Drawing.Font("굴림", 17.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cResultN.Name = "cResultN";
            this.cResultN.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.cResultN.RowSpan = 3;
            this.cResultN.StylePriority.UseBorders = false;
            this.cResultN.StylePriority.UseFont = false;
            this.cResultN.StylePriority.UsePadding = false;
            this.cResultN.StylePriority.UseTextAlignment = false;
            this.cResultN.Text = "□";
            this.cResultN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.cResultN.Weight = 0.06467773462319706D;
            // 
            // xrTableCell252
            // 
            this.xrTableCell252.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell252.Dpi = 100F;
            this.xrTableCell252.Font = new System.Drawing.Font("굴림", 17.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell252.Name = "xrTableCell252";
            this.xrTableCell252.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell252.RowSpan = 3;
            this.xrTableCell252.StylePriority.UseBorders = false;
            this.xrTableCell252.StylePriority.UseFont = false;
            this.xrTableCell252.StylePriority.UsePadding = false;
            this.xrTableCell252.StylePriority.UseTextAlignment = false;
            this.xrTableCell252.Text = "불합격";
            this.xrTableCell252.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell252.Weight = 0.13574211537487893D;
            // 
            // xrTableRow36
            // 
            this.xrTableRow36.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell243,
            this.xrTableCell247,
            this.cPubNum,
            this.xrTableCell245,
            this.xrTableCell242,
            this.xrTableCell253});
            this.xrTableRow36.Dpi = 100F;
            this.xrTableRow36.Name = "xrTableRow36";
            this.xrTableRow36.Weight = 1.7916857695371626D;
            // 
            // xrTableCell243
            // 
            this.xrTableCell243.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell243.Dpi = 100F;
            this.xrTableCell243.Font = new System.Drawing.Font("Times New Roman", 9F);
            this.xrTableCell243.Name = "xrTableCell243";
            this.xrTableCell243.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell243.StylePriority.UseBorders = false;
            this.xrTableCell243.StylePriority.UseFont = false;
            this.xrTableCell243.StylePriority.UsePadding = false;
            this.xrTableCell243.StylePriority.UseTextAlignment = false;
            this.xrTableCell243.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell243.Weight = 0.05196070492209294D;
            // 
            // xrTableCell247
            // 
            this.xrTableCell247.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell247.Dpi = 100F;
            this.xrTableCell247.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell247.Name = "xrTableCell247";
            this.xrTableCell247.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 0, 100F);
            this.xrTableCell247.RowSpan = 2;
            this.xrTableCell247.StylePriority.UseBorders = false;
            this.xrTableCell247.StylePriority.UseFont = false;
            this.xrTableCell247.StylePriority.UsePadding = false;
            this.xrTableCell247.StylePriority.UseTextAlignment = false;
            this.xrTableCell247.Text = "발급번호 : ";
            this.xrTableCell247.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell247.Weight = 0.2226887492576956D;
            // 
            // cPubNum
            // 
            this.cPubNum.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.cPubNum.Dpi = 100F;
            this.cPubNum.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.cPubNum.Name = "cPubNum";
            this.cPubNum.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 5, 0, 100F);
            this.cPubNum.RowSpan = 2;
            this.cPubNum.StylePriority.UseBorders = false;
            this.cPubNum.StylePriority.UseFont = false;
            this.cPubNum.StylePriority.UsePadding = false;
            this.cPubNum.StylePriority.UseTextAlignment = false;
            this.cPubNum.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.cPubNum.Weight = 0.5084726431731842D;
            // 
            // xrTableCell245
            // 
            this.xrTableCell245.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell245.Dpi = 100F;
            this.xrTableCell245.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell245.Name = "xrTableCell245";
            this.xrTableCell245.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell245.StylePriority.UseBorders = false;
            this.xrTableCell245.StylePriority.UseFont = false;
            this.xrTableCell245.StylePriority.UsePadding = false;
            this.xrTableCell245.StylePriority.UseTextAlignment = false;
            this.xrTableCell245.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell245.Weight = 0.10020993539572118D;
            // 
            // xrTableCell242
            // 
            this.xrTableCell242.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell242.Dpi = 100F;
            this.xrTableCell242.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell242.Name = "xrTableCell242";
            this.xrTableCell242.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell242.StylePriority.UseBorders = false;
            this.xrTableCell242.StylePriority.UseFont = false;
            this.xrTableCell242.StylePriority.UsePadding = false;
            this.xrTableCell242.StylePriority.UseTextAlignment = false;
            this.xrTableCell242.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrTableCell242.Weight = 0.06467773462319706D;
            // 
            // xrTableCell253
            // 
            this.xrTableCell253.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell253.Dpi = 100F;
            this.xrTableCell253.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell253.Name = "xrTableCell253";
            this.xrTableCell253.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell253.StylePriority.UseBorders = false;
            this.xrTableCell253.StylePriority.UseFont = false;
            this.xrTableCell253.StylePriority.UsePadding = false;
            this.xrTableCell253.StylePriority.UseTextAlignment = false;
            this.xrTableCell253.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrTableCell253.Weight = 0.13574211537487893D;
            // 
            // xrTableRow35
            // 
            this.xrTableRow35.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell239,
            this.xrTableCell248,
            this.xrTableCell240,
            this.xrTableCell241,
            this.xrTableCell246,
            this.xrTableCell254});
            this.xrTableRow35.Dpi = 100F;
            this.xrTableRow35.Name = "xrTableRow35";
            this.xrTableRow35.Weight = 1.7916857695371635D;
            // 
            // xrTableCell239
            // 
            this.xrTableCell239.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell239.Dpi = 100F;
            this.xrTableCell239.Font = new System.Drawing.Font("Times New Roman", 9F);
            this.xrTableCell239.Name = "xrTableCell239";
            this.xrTableCell239.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell239.StylePriority.UseBorders = false;
            this.xrTableCell239.StylePriority.UseFont = false;
            this.xrTableCell239.StylePriority.UsePadding = false;
            this.xrTableCell239.StylePriority.UseTextAlignment = false;
            this.xrTableCell239.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell239.Weight = 0.05196070492209294D;
            // 
            // xrTableCell248
            // 
            this.xrTableCell248.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell248.Dpi = 100F;
            this.xrTableCell248.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell248.Name = "xrTableCell248";
            this.xrTableCell248.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell248.StylePriority.UseBorders = false;
            this.xrTableCell248.StylePriority.UseFont = false;
            this.xrTableCell248.StylePriority.UsePadding = false;
            this.xrTableCell248.StylePriority.UseTextAlignment = false;
            this.xrTableCell248.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell248.Weight = 0.2226887492576956D;
            // 
            // xrTableCell240
            // 
            this.xrTableCell240.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell240.Dpi = 100F;
            this.xrTableCell240.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell240.Name = "xrTableCell240";
            this.xrTableCell240.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell240.StylePriority.UseBorders = false;
            this.xrTableCell240.StylePriority.UseFont = false;
            this.xrTableCell240.StylePriority.UsePadding = false;
            this.xrTableCell240.StylePriority.UseTextAlignment = false;
            this.xrTableCell240.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell240.Weight = 0.5084726431731842D;
            // 
            // xrTableCell241
            // 
            this.xrTableCell241.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell241.Dpi = 100F;
            this.xrTableCell241.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell241.Name = "xrTableCell241";
            this.xrTableCell241.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell241.StylePriority.UseBorders = false;
            this.xrTableCell241.StylePriority.UseFont = false;
            this.xrTableCell241.StylePriority.UsePadding = false;
            this.xrTableCell241.StylePriority.UseTextAlignment = false;
            this.xrTableCell241.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell241.Weight = 0.10020993539572118D;
            // 
            // xrTableCell246
            // 
            this.xrTableCell246.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell246.Dpi = 100F;
            this.xrTableCell246.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell246.Name = "xrTableCell246";
            this.xrTableCell246.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell246.StylePriority.UseBorders = false;
            this.xrTableCell246.StylePriority.UseFont = false;
            this.xrTableCell246.StylePriority.UsePadding = false;
            this.xrTableCell246.StylePriority.UseTextAlignment = false;
            this.xrTableCell246.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrTableCell246.Weight = 0.06467773462319706D;
            // 
            // xrTableCell254
            // 
            this.xrTableCell254.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell254.Dpi = 100F;
            this.xrTableCell254.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell254.Name = "xrTableCell254";
            this.xrTableCell254.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell254.StylePriority.UseBorders = false;
            this.xrTableCell254.StylePriority.UseFont = false;
            this.xrTableCell254.StylePriority.UsePadding = false;
            this.xrTableCell254.StylePriority.UseTextAlignment = false;
            this.xrTableCell254.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrTableCell254.Weight = 0.13574211537487893D;
            // 
            // ReportHeader
            // 
            this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.vline_header_right,
            this.vline_header_left,
            this.hline_header_top,
            this.xrTable1,
            this.piclogo});
            this.ReportHeader.Dpi = 100F;
            this.ReportHeader.HeightF = 182F;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // vline_header_right
            // 
            this.vline_header_right.Dpi = 100F;
            this.vline_header_right.LocationFloat = new DevExpress.Utils.PointFloat(728F, 0F);
            this.vline_header_right.Name = "vline_header_right";
            this.vline_header_right.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow3});
            this.vline_header_right.SizeF = new System.Drawing.SizeF(2F, 182F);
            // 
            // xrTableRow3
            // 
            this.xrTableRow3.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableRow3.BorderWidth = 1F;
            this.xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell4});
            this.xrTableRow3.Dpi = 100F;
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.StylePriority.UseBorders = false;
            this.xrTableRow3.StylePriority.UseBorderWidth = false;
            this.xrTableRow3.Weight = 0.01973280101836011D;
            // 
            // xrTableCell4
            // 
            this.xrTableCell4.Dpi = 100F;
            this.xrTableCell4.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell4.Name = "xrTableCell4";
            this.xrTableCell4.StylePriority.UseFont = false;
            this.xrTableCell4.StylePriority.UseTextAlignment = false;
            this.xrTableCell4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell4.Weight = 0.9710741378746898D;
            // 
            // vline_header_left
            // 
            this.vline_header_left.Dpi = 100F;
            this.vline_header_left.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.vline_header_left.Name = "vline_header_left";
            this.vline_header_left.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow1});
            this.vline_header_left.SizeF = new System.Drawing.SizeF(2F, 182F);
            // 
            // xrTableRow1
            // 
            this.xrTableRow1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableRow1.BorderWidth = 1F;
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell3});
            this.xrTableRow1.Dpi = 100F;
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.StylePriority.UseBorders = false;
            this.xrTableRow1.StylePriority.UseBorderWidth = false;
            this.xrTableRow1.Weight = 0.01973280101836011D;
            // 
            // xrTableCell3
            // 
            this.xrTableCell3.Dpi = 100F;
            this.xrTableCell3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell3.Name = "xrTableCell3";
            this.xrTableCell3.StylePriority.UseFont = false;
            this.xrTableCell3.StylePriority.UseTextAlignment = false;
            this.xrTableCell3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell3.Weight = 0.9710741378746898D;
            // 
            // hline_header_top
            // 
            this.hline_header_top.Dpi = 100F;
            this.hline_header_top.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.hline_header_top.Name = "hline_header_top";
            this.hline_header_top.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.line_top});
            this.hline_header_top.SizeF = new System.Drawing.SizeF(730F, 2F);
            // 
            // line_top
            // 
            this.line_top.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.line_top.BorderWidth = 1F;
            this.line_top.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell222});
            this.line_top.Dpi = 100F;
            this.line_top.Name = "line_top";
            this.line_top.StylePriority.UseBorders = false;
            this.line_top.StylePriority.UseBorderWidth = false;
            this.line_top.Weight = 0.019515957051125382D;
            // 
            // xrTableCell222
            // 
            this.xrTableCell222.Dpi = 100F;
            this.xrTableCell222.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell222.Name = "xrTableCell222";
            this.xrTableCell222.StylePriority.UseFont = false;
            this.xrTableCell222.StylePriority.UseTextAlignment = false;
            this.xrTableCell222.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell222.Weight = 0.9710741378746898D;
            // 
            // piclogo
            // 
            this.piclogo.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.piclogo.Dpi = 100F;
            this.piclogo.Image = ((System.Drawing.Image)(resources.GetObject("piclogo.Image")));
            this.piclogo.ImageAlignment = DevExpress.XtraPrinting.ImageAlignment.MiddleLeft;
            this.piclogo.LocationFloat = new DevExpress.Utils.PointFloat(51.00005F, 8.00001F);
            this.piclogo.Name = "piclogo";
            this.piclogo.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.piclogo.SizeF = new System.Drawing.SizeF(34F, 34F);
        }
    }
}
