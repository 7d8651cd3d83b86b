namespace J3Main.BaseClasses.Report
{
    partial class AcceptanceCheckReport17
    {
        private void InitializeComponentPart3()
        {
        // 
        // xrTableCell128
        // 
        this.xrTableCell128.Name = "xrTableCell128";
        this.xrTableCell128.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell128.StylePriority.UseBorders = false;
        this.xrTableCell128.StylePriority.UseFont = false;
        this.xrTableCell128.StylePriority.UsePadding = false;
        this.xrTableCell128.StylePriority.UseTextAlignment = false;
        this.xrTableCell128.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell128.Weight = 0.086374275287483853;
        // 
        // xrTableCell129
        // 
        this.xrTableCell129.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell129.Dpi = 100F;
        this.xrTableCell129.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell129.Name = "xrTableCell129";
        this.xrTableCell129.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell129.StylePriority.UseBorders = false;
        this.xrTableCell129.StylePriority.UseFont = false;
        this.xrTableCell129.StylePriority.UsePadding = false;
        this.xrTableCell129.StylePriority.UseTextAlignment = false;
        this.xrTableCell129.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell129.Weight = 0.086374275287483809;
        // 
        // cDlN
        // 
        this.cDlN.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.cDlN.Dpi = 100F;
        this.cDlN.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
        this.cDlN.Name = "cDlN";
        this.cDlN.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
        this.cDlN.RowSpan = 3;
        this.cDlN.StylePriority.UseBorders = false;
        this.cDlN.StylePriority.UseFont = false;
        this.cDlN.StylePriority.UsePadding = false;
        this.cDlN.StylePriority.UseTextAlignment = false;
        this.cDlN.Text = "□";
        this.cDlN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
        this.cDlN.Weight = 0.021753521183514445;
        // 
        // xrTableCell131
        // 
        this.xrTableCell131.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell131.Dpi = 100F;
        this.xrTableCell131.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
        this.xrTableCell131.Name = "xrTableCell131";
        this.xrTableCell131.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 1, 100F);
        this.xrTableCell131.RowSpan = 3;
        this.xrTableCell131.StylePriority.UseBorders = false;
        this.xrTableCell131.StylePriority.UseFont = false;
        this.xrTableCell131.StylePriority.UsePadding = false;
        this.xrTableCell131.StylePriority.UseTextAlignment = false;
        this.xrTableCell131.Text = "불합격";
        this.xrTableCell131.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
        this.xrTableCell131.Weight = 0.064620754103969387;
        // 
        // xrTableRow18
        // 
        this.xrTableRow18.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell193,
            this.xrTableCell194,
            this.xrTableCell195,
            this.xrTableCell196,
            this.xrTableCell197,
            this.xrTableCell198,
            this.cDl_Thickness1,
            this.cDl_Thickness2,
            this.cDl_Thickness3,
            this.xrTableCell205,
            this.xrTableCell206});
        this.xrTableRow18.Dpi = 100F;
        this.xrTableRow18.Name = "xrTableRow18";
        this.xrTableRow18.Weight = 0.1875;
        // 
        // xrTableCell193
        // 
        this.xrTableCell193.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell193.Dpi = 100F;
        this.xrTableCell193.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell193.Name = "xrTableCell193";
        this.xrTableCell193.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell193.StylePriority.UseBorders = false;
        this.xrTableCell193.StylePriority.UseFont = false;
        this.xrTableCell193.StylePriority.UsePadding = false;
        this.xrTableCell193.StylePriority.UseTextAlignment = false;
        this.xrTableCell193.Text = "xrTableCell193";
        this.xrTableCell193.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell193.Weight = 0.04478666126017683;
        // 
        // xrTableCell194
        // 
        this.xrTableCell194.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell194.Dpi = 100F;
        this.xrTableCell194.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell194.Name = "xrTableCell194";
        this.xrTableCell194.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell194.StylePriority.UseBorders = false;
        this.xrTableCell194.StylePriority.UseFont = false;
        this.xrTableCell194.StylePriority.UsePadding = false;
        this.xrTableCell194.StylePriority.UseTextAlignment = false;
        this.xrTableCell194.Text = "xrTableCell194";
        this.xrTableCell194.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell194.Weight = 0.10236951145183268;
        // 
        // xrTableCell195
        // 
        this.xrTableCell195.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell195.Dpi = 100F;
        this.xrTableCell195.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell195.Name = "xrTableCell195";
        this.xrTableCell195.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell195.StylePriority.UseBorders = false;
        this.xrTableCell195.StylePriority.UseFont = false;
        this.xrTableCell195.StylePriority.UsePadding = false;
        this.xrTableCell195.StylePriority.UseTextAlignment = false;
        this.xrTableCell195.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell195.Weight = 0.089573322520353631;
        // 
        // xrTableCell196
        // 
        this.xrTableCell196.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell196.Dpi = 100F;
        this.xrTableCell196.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell196.Name = "xrTableCell196";
        this.xrTableCell196.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
        this.xrTableCell196.RowSpan = 2;
        this.xrTableCell196.StylePriority.UseBorders = false;
        this.xrTableCell196.StylePriority.UseFont = false;
        this.xrTableCell196.StylePriority.UsePadding = false;
        this.xrTableCell196.StylePriority.UseTextAlignment = false;
        this.xrTableCell196.Text = "두께";
        this.xrTableCell196.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell196.Weight = 0.08317522805461408;
        // 
        // xrTableCell197
        // 
        this.xrTableCell197.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell197.Dpi = 100F;
        this.xrTableCell197.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell197.Name = "xrTableCell197";
        this.xrTableCell197.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
        this.xrTableCell197.RowSpan = 2;
        this.xrTableCell197.StylePriority.UseBorders = false;
        this.xrTableCell197.StylePriority.UseFont = false;
        this.xrTableCell197.StylePriority.UsePadding = false;
        this.xrTableCell197.StylePriority.UseTextAlignment = false;
        this.xrTableCell197.Text = "8 ± 0.3 ㎜";
        this.xrTableCell197.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell197.Weight = 0.18554473950644676;
        // 
        // xrTableCell198
        // 
        this.xrTableCell198.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell198.Dpi = 100F;
        this.xrTableCell198.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell198.Name = "xrTableCell198";
        this.xrTableCell198.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell198.StylePriority.UseBorders = false;
        this.xrTableCell198.StylePriority.UseFont = false;
        this.xrTableCell198.StylePriority.UsePadding = false;
        this.xrTableCell198.StylePriority.UseTextAlignment = false;
        this.xrTableCell198.Text = "xrTableCell198";
        this.xrTableCell198.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell198.Weight = 0.08317522805461408;
        // 
        // cDl_Thickness1
        // 
        this.cDl_Thickness1.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.cDl_Thickness1.Dpi = 100F;
        this.cDl_Thickness1.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.cDl_Thickness1.Name = "cDl_Thickness1";
        this.cDl_Thickness1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.cDl_Thickness1.RowSpan = 2;
        this.cDl_Thickness1.StylePriority.UseBorders = false;
        this.cDl_Thickness1.StylePriority.UseFont = false;
        this.cDl_Thickness1.StylePriority.UsePadding = false;
        this.cDl_Thickness1.StylePriority.UseTextAlignment = false;
        this.cDl_Thickness1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.cDl_Thickness1.Weight = 0.086374275287483853;
        // 
        // cDl_Thickness2
        // 
        this.cDl_Thickness2.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.cDl_Thickness2.Dpi = 100F;
        this.cDl_Thickness2.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.cDl_Thickness2.Name = "cDl_Thickness2";
        this.cDl_Thickness2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.cDl_Thickness2.RowSpan = 2;
        this.cDl_Thickness2.StylePriority.UseBorders = false;
        this.cDl_Thickness2.StylePriority.UseFont = false;
        this.cDl_Thickness2.StylePriority.UsePadding = false;
        this.cDl_Thickness2.StylePriority.UseTextAlignment = false;
        this.cDl_Thickness2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.cDl_Thickness2.Weight = 0.086374275287483853;
        // 
        // cDl_Thickness3
        // 
        this.cDl_Thickness3.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.cDl_Thickness3.Dpi = 100F;
        this.cDl_Thickness3.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.cDl_Thickness3.Name = "cDl_Thickness3";
        this.cDl_Thickness3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.cDl_Thickness3.RowSpan = 2;
        this.cDl_Thickness3.StylePriority.UseBorders = false;
        this.cDl_Thickness3.StylePriority.UseFont = false;
        this.cDl_Thickness3.StylePriority.UsePadding = false;
        this.cDl_Thickness3.StylePriority.UseTextAlignment = false;
        this.cDl_Thickness3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.cDl_Thickness3.Weight = 0.086374275287483809;
        // 
        // xrTableCell205
        // 
        this.xrTableCell205.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
        this.xrTableCell205.Dpi = 100F;
        this.xrTableCell205.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
        this.xrTableCell205.Name = "xrTableCell205";
        this.xrTableCell205.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
        this.xrTableCell205.StylePriority.UseBorders = false;
        this.xrTableCell205.StylePriority.UseFont = false;
        this.xrTableCell205.StylePriority.UsePadding = false;
        this.xrTableCell205.StylePriority.UseTextAlignment = false;
        this.xrTableCell205.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
        this.xrTableCell205.Weight = 0.021753521183514445;
        // 
        // xrTableCell206
        // 
        this.xrTableCell206.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)));
        this.xrTableCell206.Dpi = 100F;
        this.xrTableCell206.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
        this.xrTableCell206.Name = "xrTableCell206";
        this.xrTableCell206.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
        this.xrTableCell206.StylePriority.UseBorders = false;
        this.xrTableCell206.StylePriority.UseFont = false;
        this.xrTableCell206.StylePriority.UsePadding = false;
        this.xrTableCell206.StylePriority.UseTextAlignment = false;
        this.xrTableCell206.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomCenter;
        this.xrTableCell206.Weight = 0.064620754103969387;
        // 
        // xrTableRow21
        // 
        this.xrTableRow21.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell221,
            this.xrTableCell257,
            this.xrTableCell258,
            this.xrTableCell259,
            this.xrTableCell260,
            this.xrTableCell261,
            this.xrTableCell262,
            this.xrTableCell263,
            this.xrTableCell264,
            this.xrTableCell277,
            this.xrTableCell265});
        this.xrTableRow21.Dpi = 100F;
        this.xrTableRow21.Name = "xrTableRow21";
        this.xrTableRow21.Weight = 0.1875;
        // 
        // xrTableCell221
        // 
        this.xrTableCell221.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell221.Dpi = 100F;
        this.xrTableCell221.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell221.Name = "xrTableCell221";
        this.xrTableCell221.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell221.StylePriority.UseBorders = false;
        this.xrTableCell221.StylePriority.UseFont = false;
        this.xrTableCell221.StylePriority.UsePadding = false;
        this.xrTableCell221.StylePriority.UseTextAlignment = false;
        this.xrTableCell221.Text = "xrTableCell221";
        this.xrTableCell221.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell221.Weight = 0.04478666126017683;
        // 
        // xrTableCell257
        // 
        this.xrTableCell257.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell257.Dpi = 100F;
        this.xrTableCell257.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell257.Name = "xrTableCell257";
        this.xrTableCell257.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell257.StylePriority.UseBorders = false;
        this.xrTableCell257.StylePriority.UseFont = false;
        this.xrTableCell257.StylePriority.UsePadding = false;
        this.xrTableCell257.StylePriority.UseTextAlignment = false;
        this.xrTableCell257.Text = "xrTableCell257";
        this.xrTableCell257.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell257.Weight = 0.10236951145183268;
        // 
        // xrTableCell258
        // 
        this.xrTableCell258.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell258.Dpi = 100F;
        this.xrTableCell258.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell258.Name = "xrTableCell258";
        this.xrTableCell258.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell258.StylePriority.UseBorders = false;
        this.xrTableCell258.StylePriority.UseFont = false;
        this.xrTableCell258.StylePriority.UsePadding = false;
        this.xrTableCell258.StylePriority.UseTextAlignment = false;
        this.xrTableCell258.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell258.Weight = 0.089573322520353631;
        // 
        // xrTableCell259
        // 
        this.xrTableCell259.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell259.Dpi = 100F;
        this.xrTableCell259.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell259.Name = "xrTableCell259";
        this.xrTableCell259.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
        this.xrTableCell259.StylePriority.UseBorders = false;
        this.xrTableCell259.StylePriority.UseFont = false;
        this.xrTableCell259.StylePriority.UsePadding = false;
        this.xrTableCell259.StylePriority.UseTextAlignment = false;
        this.xrTableCell259.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell259.Weight = 0.08317522805461408;
        // 
        // xrTableCell260
        // 
        this.xrTableCell260.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell260.Dpi = 100F;
        this.xrTableCell260.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell260.Name = "xrTableCell260";
        this.xrTableCell260.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
        this.xrTableCell260.StylePriority.UseBorders = false;
        this.xrTableCell260.StylePriority.UseFont = false;
        this.xrTableCell260.StylePriority.UsePadding = false;
        this.xrTableCell260.StylePriority.UseTextAlignment = false;
        this.xrTableCell260.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell260.Weight = 0.18554473950644676;
        // 
        // xrTableCell261
        // 
        this.xrTableCell261.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell261.Dpi = 100F;
        this.xrTableCell261.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell261.Name = "xrTableCell261";
        this.xrTableCell261.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell261.StylePriority.UseBorders = false;
        this.xrTableCell261.StylePriority.UseFont = false;
        this.xrTableCell261.StylePriority.UsePadding = false;
        this.xrTableCell261.StylePriority.UseTextAlignment = false;
        this.xrTableCell261.Text = "xrTableCell261";
        this.xrTableCell261.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell261.Weight = 0.08317522805461408;
        // 
        // xrTableCell262
        // 
        this.xrTableCell262.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell262.Dpi = 100F;
        this.xrTableCell262.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell262.Name = "xrTableCell262";
        this.xrTableCell262.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell262.StylePriority.UseBorders = false;
        this.xrTableCell262.StylePriority.UseFont = false;
        this.xrTableCell262.StylePriority.UsePadding = false;
        this.xrTableCell262.StylePriority.UseTextAlignment = false;
        this.xrTableCell262.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell262.Weight = 0.086374275287483853;
        // 
        // xrTableCell263
        // 
        this.xrTableCell263.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell263.Dpi = 100F;
        this.xrTableCell263.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell263.Name = "xrTableCell263";
        this.xrTableCell263.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell263.StylePriority.UseBorders = false;
        this.xrTableCell263.StylePriority.UseFont = false;
        this.xrTableCell263.StylePriority.UsePadding = false;
        this.xrTableCell263.StylePriority.UseTextAlignment = false;
        this.xrTableCell263.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell263.Weight = 0.086374275287483853;
        // 
        // xrTableCell264
        // 
        this.xrTableCell264.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell264.Dpi = 100F;
        this.xrTableCell264.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell264.Name = "xrTableCell264";
        this.xrTableCell264.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell264.StylePriority.UseBorders = false;
        this.xrTableCell264.StylePriority.UseFont = false;
        this.xrTableCell264.StylePriority.UsePadding = false;
        this.xrTableCell264.StylePriority.UseTextAlignment = false;
        this.xrTableCell264.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell264.Weight = 0.086374275287483809;
        // 
        // xrTableCell277
        // 
        this.xrTableCell277.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
        this.xrTableCell277.Dpi = 100F;
        this.xrTableCell277.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
        this.xrTableCell277.Name = "xrTableCell277";
        this.xrTableCell277.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
        this.xrTableCell277.StylePriority.UseBorders = false;
        this.xrTableCell277.StylePriority.UseFont = false;
        this.xrTableCell277.StylePriority.UsePadding = false;
        this.xrTableCell277.StylePriority.UseTextAlignment = false;
        this.xrTableCell277.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
        this.xrTableCell277.Weight = 0.021753521183514445;
        // 
        // xrTableCell265
        // 
        this.xrTableCell265.Borders = DevExpress.XtraPrinting.BorderSide.Top;
        this.xrTableCell265.Dpi = 100F;
        this.xrTableCell265.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
        this.xrTableCell265.Name = "xrTableCell265";
        this.xrTableCell265.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 1, 100F);
        this.xrTableCell265.StylePriority.UseBorders = false;
        this.xrTableCell265.StylePriority.UseFont = false;
        this.xrTableCell265.StylePriority.UsePadding = false;
        this.xrTableCell265.StylePriority.UseTextAlignment = false;
        this.xrTableCell265.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
        this.xrTableCell265.Weight = 0.064620754103969387;
        // 
        // xrTableRow57
        // 
        this.xrTableRow57.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell170,
            this.xrTableCell171,
            this.xrTableCell172,
            this.xrTableCell60,
            this.xrTableCell174,
            this.xrTableCell175,
            this.cDfu_Length1,
            this.cDfu_Length2,
            this.cDfu_Length3,
            this.cDfuY,
            this.xrTableCell179});
        this.xrTableRow57.Dpi = 100F;
        this.xrTableRow57.Name = "xrTableRow57";
        this.xrTableRow57.Weight = 0.375;
        // 
        // xrTableCell170
        // 
        this.xrTableCell170.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell170.Dpi = 100F;
        this.xrTableCell170.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell170.Name = "xrTableCell170";
        this.xrTableCell170.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell170.StylePriority.UseBorders = false;
        this.xrTableCell170.StylePriority.UseFont = false;
        this.xrTableCell170.StylePriority.UsePadding = false;
        this.xrTableCell170.StylePriority.UseTextAlignment = false;
        this.xrTableCell170.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell170.Weight = 0.04478666126017683;
        // 
        // xrTableCell171
        // 
        this.xrTableCell171.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell171.Dpi = 100F;
        this.xrTableCell171.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell171.Name = "xrTableCell171";
        this.xrTableCell171.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell171.StylePriority.UseBorders = false;
        this.xrTableCell171.StylePriority.UseFont = false;
        this.xrTableCell171.StylePriority.UsePadding = false;
        this.xrTableCell171.StylePriority.UseTextAlignment = false;
        this.xrTableCell171.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell171.Weight = 0.10236951145183268;
        // 
        // xrTableCell172
        // 
        this.xrTableCell172.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell172.Dpi = 100F;
        this.xrTableCell172.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell172.Name = "xrTableCell172";
        this.xrTableCell172.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell172.RowSpan = 2;
        this.xrTableCell172.StylePriority.UseBorders = false;
        this.xrTableCell172.StylePriority.UseFont = false;
        this.xrTableCell172.StylePriority.UsePadding = false;
        this.xrTableCell172.StylePriority.UseTextAlignment = false;
        this.xrTableCell172.Text = "문틀 상부";
        this.xrTableCell172.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell172.Weight = 0.089573322520353631;
        // 
        // xrTableCell60
        // 
        this.xrTableCell60.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell60.Dpi = 100F;
        this.xrTableCell60.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell60.Name = "xrTableCell60";
        this.xrTableCell60.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
        this.xrTableCell60.StylePriority.UseBorders = false;
        this.xrTableCell60.StylePriority.UseFont = false;
        this.xrTableCell60.StylePriority.UsePadding = false;
        this.xrTableCell60.StylePriority.UseTextAlignment = false;
        this.xrTableCell60.Text = "길이";
        this.xrTableCell60.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell60.Weight = 0.08317522805461408;
        // 
        // xrTableCell174
        // 
        this.xrTableCell174.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell174.Dpi = 100F;
        this.xrTableCell174.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell174.Name = "xrTableCell174";
        this.xrTableCell174.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
        this.xrTableCell174.StylePriority.UseBorders = false;
        this.xrTableCell174.StylePriority.UseFont = false;
        this.xrTableCell174.StylePriority.UsePadding = false;
        this.xrTableCell174.StylePriority.UseTextAlignment = false;
        this.xrTableCell174.Text = "77 ± 0.3 ㎜";
        this.xrTableCell174.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell174.Weight = 0.18554473950644676;
        // 
        // xrTableCell175
        // 
        this.xrTableCell175.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell175.Dpi = 100F;
        this.xrTableCell175.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell175.Name = "xrTableCell175";
        this.xrTableCell175.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell175.StylePriority.UseBorders = false;
        this.xrTableCell175.StylePriority.UseFont = false;
        this.xrTableCell175.StylePriority.UsePadding = false;
        this.xrTableCell175.StylePriority.UseTextAlignment = false;
        this.xrTableCell175.Text = "xrTableCell175";
        this.xrTableCell175.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell175.Weight = 0.08317522805461408;
        // 
        // cDfu_Length1
        // 
        this.cDfu_Length1.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.cDfu_Length1.Dpi = 100F;
        this.cDfu_Length1.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.cDfu_Length1.Name = "cDfu_Length1";
        this.cDfu_Length1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.cDfu_Length1.StylePriority.UseBorders = false;
        this.cDfu_Length1.StylePriority.UseFont = false;
        this.cDfu_Length1.StylePriority.UsePadding = false;
        this.cDfu_Length1.StylePriority.UseTextAlignment = false;
        this.cDfu_Length1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.cDfu_Length1.Weight = 0.086374275287483853;
        // 
        // cDfu_Length2
        // 
        this.cDfu_Length2.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.cDfu_Length2.Dpi = 100F;
        this.cDfu_Length2.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.cDfu_Length2.Name = "cDfu_Length2";
        this.cDfu_Length2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.cDfu_Length2.StylePriority.UseBorders = false;
        this.cDfu_Length2.StylePriority.UseFont = false;
        this.cDfu_Length2.StylePriority.UsePadding = false;
        this.cDfu_Length2.StylePriority.UseTextAlignment = false;
        this.cDfu_Length2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.cDfu_Length2.Weight = 0.086374275287483853;
        // 
        // cDfu_Length3
        // 
        this.cDfu_Length3.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.cDfu_Length3.Dpi = 100F;
        this.cDfu_Length3.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.cDfu_Length3.Name = "cDfu_Length3";
        this.cDfu_Length3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.cDfu_Length3.StylePriority.UseBorders = false;
        this.cDfu_Length3.StylePriority.UseFont = false;
        this.cDfu_Length3.StylePriority.UsePadding = false;
        this.cDfu_Length3.StylePriority.UseTextAlignment = false;
        this.cDfu_Length3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.cDfu_Length3.Weight = 0.086374275287483809;
        // 
        // cDfuY
        // 
        this.cDfuY.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
        this.cDfuY.Dpi = 100F;
        this.cDfuY.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
        this.cDfuY.Name = "cDfuY";
        this.cDfuY.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 2, 0, 100F);
        this.cDfuY.StylePriority.UseBorders = false;
        this.cDfuY.StylePriority.UseFont = false;
        this.cDfuY.StylePriority.UsePadding = false;
        this.cDfuY.StylePriority.UseTextAlignment = false;
        this.cDfuY.Text = "□";
        this.cDfuY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
        this.cDfuY.Weight = 0.021753521183514445;
        // 
        // xrTableCell179
        // 
        this.xrTableCell179.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)));
        this.xrTableCell179.Dpi = 100F;
        this.xrTableCell179.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
        this.xrTableCell179.Name = "xrTableCell179";
        this.xrTableCell179.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
        this.xrTableCell179.StylePriority.UseBorders = false;
        this.xrTableCell179.StylePriority.UseFont = false;
        this.xrTableCell179.StylePriority.UsePadding = false;
        this.xrTableCell179.StylePriority.UseTextAlignment = false;
        this.xrTableCell179.Text = "합   격";
        this.xrTableCell179.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
        this.xrTableCell179.Weight = 0.064620754103969387;
        // 
        // xrTableRow55
        // 
        this.xrTableRow55.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell134,
            this.xrTableCell135,
            this.xrTableCell146,
            this.xrTableCell63,
            this.xrTableCell136,
            this.xrTableCell137,
            this.cDfu_Thickness1,
            this.cDfu_Thickness2,
            this.cDfu_Thickness3,
            this.cDfuN,
            this.xrTableCell141});
        this.xrTableRow55.Dpi = 100F;
        this.xrTableRow55.Name = "xrTableRow55";
        this.xrTableRow55.Weight = 0.37500000000000022;
        // 
        // xrTableCell134
        // 
        this.xrTableCell134.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell134.Dpi = 100F;
        this.xrTableCell134.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell134.Name = "xrTableCell134";
        this.xrTableCell134.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell134.StylePriority.UseBorders = false;
        this.xrTableCell134.StylePriority.UseFont = false;
        this.xrTableCell134.StylePriority.UsePadding = false;
        this.xrTableCell134.StylePriority.UseTextAlignment = false;
        this.xrTableCell134.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell134.Weight = 0.04478666126017683;
        // 
        // xrTableCell135
        // 
        this.xrTableCell135.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell135.Dpi = 100F;
        this.xrTableCell135.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell135.Name = "xrTableCell135";
        this.xrTableCell135.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell135.StylePriority.UseBorders = false;
        this.xrTableCell135.StylePriority.UseFont = false;
        this.xrTableCell135.StylePriority.UsePadding = false;
        this.xrTableCell135.StylePriority.UseTextAlignment = false;
        this.xrTableCell135.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell135.Weight = 0.10236951145183268;
        // 
        // xrTableCell146
        // 
        this.xrTableCell146.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell146.Dpi = 100F;
        this.xrTableCell146.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell146.Name = "xrTableCell146";
        this.xrTableCell146.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell146.StylePriority.UseBorders = false;
        this.xrTableCell146.StylePriority.UseFont = false;
        this.xrTableCell146.StylePriority.UsePadding = false;
        this.xrTableCell146.StylePriority.UseTextAlignment = false;
        this.xrTableCell146.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell146.Weight = 0.089573322520353631;
        // 
        // xrTableCell63
        // 
        this.xrTableCell63.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell63.Dpi = 100F;
        this.xrTableCell63.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell63.Name = "xrTableCell63";
        this.xrTableCell63.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
        this.xrTableCell63.StylePriority.UseBorders = false;
        this.xrTableCell63.StylePriority.UseFont = false;
        this.xrTableCell63.StylePriority.UsePadding = false;
        this.xrTableCell63.StylePriority.UseTextAlignment = false;
        this.xrTableCell63.Text = "두께";
        this.xrTableCell63.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell63.Weight = 0.08317522805461408;
        // 
        // xrTableCell136
        // 
        this.xrTableCell136.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell136.Dpi = 100F;
        this.xrTableCell136.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell136.Name = "xrTableCell136";
        this.xrTableCell136.Padding = new DevExpress.XtraPrinting.PaddingInfo(3, 0, 0, 0, 100F);
        this.xrTableCell136.StylePriority.UseBorders = false;
        this.xrTableCell136.StylePriority.UseFont = false;
        this.xrTableCell136.StylePriority.UsePadding = false;
        this.xrTableCell136.StylePriority.UseTextAlignment = false;
        this.xrTableCell136.Text = "8 ± 0.3 ㎜";
        this.xrTableCell136.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell136.Weight = 0.18554473950644676;
        // 
        // xrTableCell137
        // 
        this.xrTableCell137.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.xrTableCell137.Dpi = 100F;
        this.xrTableCell137.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.xrTableCell137.Name = "xrTableCell137";
        this.xrTableCell137.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.xrTableCell137.StylePriority.UseBorders = false;
        this.xrTableCell137.StylePriority.UseFont = false;
        this.xrTableCell137.StylePriority.UsePadding = false;
        this.xrTableCell137.StylePriority.UseTextAlignment = false;
        this.xrTableCell137.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.xrTableCell137.Weight = 0.08317522805461408;
        // 
        // cDfu_Thickness1
        // 
        this.cDfu_Thickness1.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.cDfu_Thickness1.Dpi = 100F;
        this.cDfu_Thickness1.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.cDfu_Thickness1.Name = "cDfu_Thickness1";
        this.cDfu_Thickness1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.cDfu_Thickness1.StylePriority.UseBorders = false;
        this.cDfu_Thickness1.StylePriority.UseFont = false;
        this.cDfu_Thickness1.StylePriority.UsePadding = false;
        this.cDfu_Thickness1.StylePriority.UseTextAlignment = false;
        this.cDfu_Thickness1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.cDfu_Thickness1.Weight = 0.086374275287483853;
        // 
        // cDfu_Thickness2
        // 
        this.cDfu_Thickness2.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.cDfu_Thickness2.Dpi = 100F;
        this.cDfu_Thickness2.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.cDfu_Thickness2.Name = "cDfu_Thickness2";
        this.cDfu_Thickness2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.cDfu_Thickness2.StylePriority.UseBorders = false;
        this.cDfu_Thickness2.StylePriority.UseFont = false;
        this.cDfu_Thickness2.StylePriority.UsePadding = false;
        this.cDfu_Thickness2.StylePriority.UseTextAlignment = false;
        this.cDfu_Thickness2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.cDfu_Thickness2.Weight = 0.086374275287483853;
        // 
        // cDfu_Thickness3
        // 
        this.cDfu_Thickness3.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
                    | DevExpress.XtraPrinting.BorderSide.Right)
                    | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.cDfu_Thickness3.Dpi = 100F;
        this.cDfu_Thickness3.Font = new System.Drawing.Font("맑은 고딕", 9.0F);
        this.cDfu_Thickness3.Name = "cDfu_Thickness3";
        this.cDfu_Thickness3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
        this.cDfu_Thickness3.StylePriority.UseBorders = false;
        this.cDfu_Thickness3.StylePriority.UseFont = false;
        this.cDfu_Thickness3.StylePriority.UsePadding = false;
        this.cDfu_Thickness3.StylePriority.UseTextAlignment = false;
        this.cDfu_Thickness3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
        this.cDfu_Thickness3.Weight = 0.086374275287483809;
        // 
        // cDfuN
        // 
        this.cDfuN.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
        this.cDfuN.Dpi = 100F;
        this.cDfuN.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
        this.cDfuN.Name = "cDfuN";
        this.cDfuN.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
        this.cDfuN.StylePriority.UseBorders = false;
        this.cDfuN.StylePriority.UseFont = false;
        this.cDfuN.StylePriority.UsePadding = false;
        this.cDfuN.StylePriority.UseTextAlignment = false;
        this.cDfuN.Text = "□";
        }
    }
}
