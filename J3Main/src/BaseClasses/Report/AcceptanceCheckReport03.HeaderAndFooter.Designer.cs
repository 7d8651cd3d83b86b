namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport03
    {
        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponentPart7()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AcceptanceCheckReport03));
            // 
            // xrTableCell231
            // 
            this.xrTableCell231.StylePriority.UseTextAlignment = false;
            this.xrTableCell231.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell231.Weight = 0.051960704922092942D;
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
            this.xrTableCell84.Weight = 0.22268874925769559D;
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
            this.cPubDate.Weight = 0.50847264317318422D;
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
            this.xrTableCell234.Weight = 0.064677734623197065D;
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
            this.xrTableRow34.Weight = 1.7916857695371631D;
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
            this.xrTableCell87.Weight = 0.22268874925769559D;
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
            this.xrTableCell236.Weight = 0.50847264317318422D;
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
            this.cResultN.Weight = 0.064677734623197065D;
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
            this.xrTableCell247.Weight = 0.22268874925769559D;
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
            this.cPubNum.Weight = 0.50847264317318422D;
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
            this.xrTableCell242.Weight = 0.064677734623197065D;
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
            this.xrTableCell248.Weight = 0.22268874925769559D;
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
            this.xrTableCell240.Weight = 0.50847264317318422D;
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
            this.xrTableCell246.Weight = 0.064677734623197065D;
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
            this.xrTableCell4.Weight = 0.97107413787468981D;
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
            this.xrTableCell3.Weight = 0.97107413787468981D;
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
            this.xrTableCell222.Weight = 0.97107413787468981D;
            // 
            // piclogo
            // 
            this.piclogo.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.piclogo.Dpi = 100F;
            this.piclogo.Image = ((System.Drawing.Image)(resources.GetObject("piclogo.Image")));
            this.piclogo.ImageAlignment = DevExpress.XtraPrinting.ImageAlignment.MiddleLeft;
            this.piclogo.LocationFloat = new DevExpress.Utils.PointFloat(51F, 8F);
            this.piclogo.Name = "piclogo";
            this.piclogo.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.piclogo.SizeF = new System.Drawing.SizeF(34F, 34F);
            this.piclogo.Sizing = DevExpress.XtraPrinting.ImageSizeMode.StretchImage;
            this.piclogo.StylePriority.UseBorders = false;
            this.piclogo.StylePriority.UsePadding = false;
            // 
            // ReportFooter
            // 
            this.ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.hline_footer_top,
            this.hline_footer_bottom,
            this.vline_footer_right,
            this.vline_footer_left,
            this.xrLabel6,
            this.xrLabel5,
            this.xrTable_PF});
            this.ReportFooter.Dpi = 100F;
            this.ReportFooter.HeightF = 490F;
            this.ReportFooter.Name = "ReportFooter";
            // 
            // hline_footer_top
            // 
            this.hline_footer_top.Dpi = 100F;
            this.hline_footer_top.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.hline_footer_top.Name = "hline_footer_top";
            this.hline_footer_top.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow23});
            this.hline_footer_top.SizeF = new System.Drawing.SizeF(730F, 2F);
            // 
            // xrTableRow23
            // 
            this.xrTableRow23.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrTableRow23.BorderWidth = 1F;
            this.xrTableRow23.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell256});
            this.xrTableRow23.Dpi = 100F;
            this.xrTableRow23.Name = "xrTableRow23";
            this.xrTableRow23.StylePriority.UseBorders = false;
            this.xrTableRow23.StylePriority.UseBorderWidth = false;
            this.xrTableRow23.Weight = 0.019515957051125382D;
            // 
            // xrTableCell256
            // 
            this.xrTableCell256.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell256.Dpi = 100F;
            this.xrTableCell256.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell256.Name = "xrTableCell256";
            this.xrTableCell256.StylePriority.UseBorders = false;
            this.xrTableCell256.StylePriority.UseFont = false;
            this.xrTableCell256.StylePriority.UseTextAlignment = false;
            this.xrTableCell256.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell256.Weight = 0.97107413787468981D;
            // 
            // hline_footer_bottom
            // 
            this.hline_footer_bottom.Dpi = 100F;
            this.hline_footer_bottom.LocationFloat = new DevExpress.Utils.PointFloat(0F, 104F);
            this.hline_footer_bottom.Name = "hline_footer_bottom";
            this.hline_footer_bottom.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow31});
            this.hline_footer_bottom.SizeF = new System.Drawing.SizeF(730F, 2F);
            // 
            // xrTableRow31
            // 
            this.xrTableRow31.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrTableRow31.BorderWidth = 1F;
            this.xrTableRow31.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell82});
            this.xrTableRow31.Dpi = 100F;
            this.xrTableRow31.Name = "xrTableRow31";
            this.xrTableRow31.StylePriority.UseBorders = false;
            this.xrTableRow31.StylePriority.UseBorderWidth = false;
            this.xrTableRow31.Weight = 0.019515957051125382D;
            // 
            // xrTableCell82
            // 
            this.xrTableCell82.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell82.Dpi = 100F;
            this.xrTableCell82.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell82.Name = "xrTableCell82";
            this.xrTableCell82.StylePriority.UseBorders = false;
            this.xrTableCell82.StylePriority.UseFont = false;
            this.xrTableCell82.StylePriority.UseTextAlignment = false;
            this.xrTableCell82.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell82.Weight = 0.97107413787468981D;
            // 
            // vline_footer_right
            // 
            this.vline_footer_right.Dpi = 100F;
            this.vline_footer_right.LocationFloat = new DevExpress.Utils.PointFloat(728F, 0F);
            this.vline_footer_right.Name = "vline_footer_right";
            this.vline_footer_right.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow30});
            this.vline_footer_right.SizeF = new System.Drawing.SizeF(2.08F, 105F);
            // 
            // xrTableRow30
            // 
            this.xrTableRow30.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableRow30.BorderWidth = 1F;
            this.xrTableRow30.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell81});
            this.xrTableRow30.Dpi = 100F;
            this.xrTableRow30.Name = "xrTableRow30";
            this.xrTableRow30.StylePriority.UseBorders = false;
            this.xrTableRow30.StylePriority.UseBorderWidth = false;
            this.xrTableRow30.Weight = 0.0042284573610771659D;
            // 
            // xrTableCell81
            // 
            this.xrTableCell81.Dpi = 100F;
            this.xrTableCell81.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell81.Name = "xrTableCell81";
            this.xrTableCell81.StylePriority.UseFont = false;
            this.xrTableCell81.StylePriority.UseTextAlignment = false;
            this.xrTableCell81.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell81.Weight = 0.97107413787468981D;
            // 
            // vline_footer_left
            // 
            this.vline_footer_left.Dpi = 100F;
            this.vline_footer_left.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.vline_footer_left.Name = "vline_footer_left";
            this.vline_footer_left.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow29});
            this.vline_footer_left.SizeF = new System.Drawing.SizeF(2.08F, 105F);
            // 
            // xrTableRow29
            // 
            this.xrTableRow29.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableRow29.BorderWidth = 1F;
            this.xrTableRow29.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell36});
            this.xrTableRow29.Dpi = 100F;
            this.xrTableRow29.Name = "xrTableRow29";
            this.xrTableRow29.StylePriority.UseBorders = false;
            this.xrTableRow29.StylePriority.UseBorderWidth = false;
            this.xrTableRow29.Weight = 0.0042284573610771659D;
            // 
            // xrTableCell36
            // 
            this.xrTableCell36.Dpi = 100F;
            this.xrTableCell36.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell36.Name = "xrTableCell36";
            this.xrTableCell36.StylePriority.UseFont = false;
            this.xrTableCell36.StylePriority.UseTextAlignment = false;
            this.xrTableCell36.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell36.Weight = 0.97107413787468981D;
            // 
            // xrLabel6
            // 
            this.xrLabel6.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel6.CanGrow = false;
            this.xrLabel6.Dpi = 100F;
            this.xrLabel6.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(481.1198F, 106F);
            this.xrLabel6.Name = "xrLabel6";
            this.xrLabel6.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 10, 0, 0, 100F);
            this.xrLabel6.SizeF = new System.Drawing.SizeF(249.8802F, 24.74999F);
            this.xrLabel6.StylePriority.UseBorders = false;
            this.xrLabel6.StylePriority.UseFont = false;
            this.xrLabel6.StylePriority.UsePadding = false;
            this.xrLabel6.StylePriority.UseTextAlignment = false;
            this.xrLabel6.Text = "D-106-01 Rev.0";
            this.xrLabel6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel5
            // 
            this.xrLabel5.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel5.CanGrow = false;
            this.xrLabel5.Dpi = 100F;
            this.xrLabel5.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(0F, 106F);
            this.xrLabel5.Name = "xrLabel5";
            this.xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabel5.SizeF = new System.Drawing.SizeF(249.8802F, 24.74999F);
            this.xrLabel5.StylePriority.UseBorders = false;
            this.xrLabel5.StylePriority.UseFont = false;
            this.xrLabel5.StylePriority.UsePadding = false;
            this.xrLabel5.StylePriority.UseTextAlignment = false;
            this.xrLabel5.Text = "㈜예시산업";
            this.xrLabel5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // AcceptanceCheckReport03
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.PageHeader,
            this.ReportHeader,
            this.ReportFooter});
            this.ExportOptions.Html.ExportMode = DevExpress.XtraPrinting.HtmlExportMode.SingleFilePageByPage;
            this.ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.SingleFilePageByPage;
            this.ExportOptions.MailMessage.ExportMode = DevExpress.XtraPrinting.HtmlExportMode.SingleFilePageByPage;
            this.ExportOptions.Mht.ExportMode = DevExpress.XtraPrinting.HtmlExportMode.SingleFilePageByPage;
            this.ExportOptions.Xlsx.ExportMode = DevExpress.XtraPrinting.XlsxExportMode.SingleFilePageByPage;
            this.Margins = new System.Drawing.Printing.Margins(51, 45, 70, 60);
            this.PageHeight = 1169;
            this.PageWidth = 827;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Version = "15.2";
            ((System.ComponentModel.ISupportInitialize)(this.vline_detail_right)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vline_detail_left)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hline_pgheader_top)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable_PF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vline_header_right)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vline_header_left)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hline_header_top)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hline_footer_top)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hline_footer_bottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vline_footer_right)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vline_footer_left)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion
    }
}
