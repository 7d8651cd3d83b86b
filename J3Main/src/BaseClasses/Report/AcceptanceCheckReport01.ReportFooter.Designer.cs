namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport01 : global::DevExpress.XtraReports.UI.XtraReport
    {
        private void InitializeComponentPart7()
        {
            this.piclogo.Sizing = global::DevExpress.XtraPrinting.ImageSizeMode.StretchImage;
            this.piclogo.StylePriority.UseBorders = false;
            this.piclogo.StylePriority.UsePadding = false;
            //
            // ReportFooter
            //
            this.ReportFooter.Controls.AddRange(new global::DevExpress.XtraReports.UI.XRControl[] {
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
            this.hline_footer_top.LocationFloat = new global::DevExpress.Utils.PointFloat(0F, 0F);
            this.hline_footer_top.Name = "hline_footer_top";
            this.hline_footer_top.Rows.AddRange(new global::DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow23});
            this.hline_footer_top.SizeF = new global::System.Drawing.SizeF(730F, 2F);
            //
            // xrTableRow23
            //
            this.xrTableRow23.Borders = global::DevExpress.XtraPrinting.BorderSide.None;
            this.xrTableRow23.BorderWidth = 1F;
            this.xrTableRow23.Cells.AddRange(new global::DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell256});
            this.xrTableRow23.Dpi = 100F;
            this.xrTableRow23.Name = "xrTableRow23";
            this.xrTableRow23.StylePriority.UseBorders = false;
            this.xrTableRow23.StylePriority.UseBorderWidth = false;
            this.xrTableRow23.Weight = 0.019515957051125382D;
            //
            // xrTableCell256
            //
            this.xrTableCell256.Borders = global::DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell256.Dpi = 100F;
            this.xrTableCell256.Font = new global::System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell256.Name = "xrTableCell256";
            this.xrTableCell256.StylePriority.UseBorders = false;
            this.xrTableCell256.StylePriority.UseFont = false;
            this.xrTableCell256.StylePriority.UseTextAlignment = false;
            this.xrTableCell256.TextAlignment = global::DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell256.Weight = 0.9710741378746898D;
            //
            // hline_footer_bottom
            //
            this.hline_footer_bottom.Dpi = 100F;
            this.hline_footer_bottom.LocationFloat = new global::DevExpress.Utils.PointFloat(0F, 104F);
            this.hline_footer_bottom.Name = "hline_footer_bottom";
            this.hline_footer_bottom.Rows.AddRange(new global::DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow31});
            this.hline_footer_bottom.SizeF = new global::System.Drawing.SizeF(730F, 2F);
            //
            // xrTableRow31
            //
            this.xrTableRow31.Borders = global::DevExpress.XtraPrinting.BorderSide.None;
            this.xrTableRow31.BorderWidth = 1F;
            this.xrTableRow31.Cells.AddRange(new global::DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell82});
            this.xrTableRow31.Dpi = 100F;
            this.xrTableRow31.Name = "xrTableRow31";
            this.xrTableRow31.StylePriority.UseBorders = false;
            this.xrTableRow31.StylePriority.UseBorderWidth = false;
            this.xrTableRow31.Weight = 0.019515957051125382D;
            //
            // xrTableCell82
            //
            this.xrTableCell82.Borders = global::DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell82.Dpi = 100F;
            this.xrTableCell82.Font = new global::System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell82.Name = "xrTableCell82";
            this.xrTableCell82.StylePriority.UseBorders = false;
            this.xrTableCell82.StylePriority.UseFont = false;
            this.xrTableCell82.StylePriority.UseTextAlignment = false;
            this.xrTableCell82.TextAlignment = global::DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell82.Weight = 0.9710741378746898D;
            //
            // vline_footer_right
            //
            this.vline_footer_right.Dpi = 100F;
            this.vline_footer_right.LocationFloat = new global::DevExpress.Utils.PointFloat(728F, 0F);
            this.vline_footer_right.Name = "vline_footer_right";
            this.vline_footer_right.Rows.AddRange(new global::DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow30});
            this.vline_footer_right.SizeF = new global::System.Drawing.SizeF(2.08F, 105F);
            //
            // xrTableRow30
            //
            this.xrTableRow30.Borders = global::DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableRow30.BorderWidth = 1F;
            this.xrTableRow30.Cells.AddRange(new global::DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell81});
            this.xrTableRow30.Dpi = 100F;
            this.xrTableRow30.Name = "xrTableRow30";
            this.xrTableRow30.StylePriority.UseBorders = false;
            this.xrTableRow30.StylePriority.UseBorderWidth = false;
            this.xrTableRow30.Weight = 0.004228457361077166D;
            //
            // xrTableCell81
            //
            this.xrTableCell81.Dpi = 100F;
            this.xrTableCell81.Font = new global::System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell81.Name = "xrTableCell81";
            this.xrTableCell81.StylePriority.UseFont = false;
            this.xrTableCell81.StylePriority.UseTextAlignment = false;
            this.xrTableCell81.TextAlignment = global::DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell81.Weight = 0.9710741378746898D;
            //
            // vline_footer_left
            //
            this.vline_footer_left.Dpi = 100F;
            this.vline_footer_left.LocationFloat = new global::DevExpress.Utils.PointFloat(0F, 0F);
            this.vline_footer_left.Name = "vline_footer_left";
            this.vline_footer_left.Rows.AddRange(new global::DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow29});
            this.vline_footer_left.SizeF = new global::System.Drawing.SizeF(2.08F, 105F);
            //
            // xrTableRow29
            //
            this.xrTableRow29.Borders = global::DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableRow29.BorderWidth = 1F;
            this.xrTableRow29.Cells.AddRange(new global::DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell36});
            this.xrTableRow29.Dpi = 100F;
            this.xrTableRow29.Name = "xrTableRow29";
            this.xrTableRow29.StylePriority.UseBorders = false;
            this.xrTableRow29.StylePriority.UseBorderWidth = false;
            this.xrTableRow29.Weight = 0.004228457361077166D;
            //
            // xrTableCell36
            //
            this.xrTableCell36.Dpi = 100F;
            this.xrTableCell36.Font = new global::System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell36.Name = "xrTableCell36";
            this.xrTableCell36.StylePriority.UseFont = false;
            this.xrTableCell36.StylePriority.UseTextAlignment = false;
            this.xrTableCell36.TextAlignment = global::DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell36.Weight = 0.9710741378746898D;
            //
            // xrLabel6
            //
            this.xrLabel6.Borders = global::DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel6.CanGrow = false;
            this.xrLabel6.Dpi = 100F;
            this.xrLabel6.Font = new global::System.Drawing.Font("맑은 고딕", 9.75F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel6.LocationFloat = new global::DevExpress.Utils.PointFloat(481.1198F, 106F);
            this.xrLabel6.Name = "xrLabel6";
            this.xrLabel6.Padding = new global::DevExpress.XtraPrinting.PaddingInfo(0, 10, 0, 0, 100F);
            this.xrLabel6.SizeF = new global::System.Drawing.SizeF(249.8802F, 24.74999F);
            this.xrLabel6.StylePriority.UseBorders = false;
            this.xrLabel6.StylePriority.UseFont = false;
            this.xrLabel6.StylePriority.UsePadding = false;
            this.xrLabel6.StylePriority.UseTextAlignment = false;
            this.xrLabel6.Text = "D-107-01 Rev.0";
            this.xrLabel6.TextAlignment = global::DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            //
            // xrLabel5
            //
            this.xrLabel5.Borders = global::DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel5.CanGrow = false;
            this.xrLabel5.Dpi = 100F;
            this.xrLabel5.Font = new global::System.Drawing.Font("맑은 고딕", 9.75F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel5.LocationFloat = new global::DevExpress.Utils.PointFloat(0F, 106F);
            this.xrLabel5.Name = "xrLabel5";
            this.xrLabel5.Padding = new global::DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.xrLabel5.SizeF = new global::System.Drawing.SizeF(249.8802F, 24.74999F);
            this.xrLabel5.StylePriority.UseBorders = false;
            this.xrLabel5.StylePriority.UseFont = false;
            this.xrLabel5.StylePriority.UsePadding = false;
            this.xrLabel5.StylePriority.UseTextAlignment = false;
            this.xrLabel5.Text = "㈜가나다산업";
            this.xrLabel5.TextAlignment = global::DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            //
            // AcceptanceCheckReport01
            //
            this.Bands.AddRange(new global::DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.PageHeader,
            this.ReportHeader,
            this.ReportFooter});
            this.ExportOptions.Html.ExportMode = global::DevExpress.XtraPrinting.HtmlExportMode.SingleFilePageByPage;
            this.ExportOptions.Image.ExportMode = global::DevExpress.XtraPrinting.ImageExportMode.SingleFilePageByPage;
            this.ExportOptions.MailMessage.ExportMode = global::DevExpress.XtraPrinting.HtmlExportMode.SingleFilePageByPage;
            this.ExportOptions.Mht.ExportMode = global::DevExpress.XtraPrinting.HtmlExportMode.SingleFilePageByPage;
            this.ExportOptions.Xlsx.ExportMode = global::DevExpress.XtraPrinting.XlsxExportMode.SingleFilePageByPage;
            this.Margins = new global::System.Drawing.Printing.Margins(51, 44, 70, 60);
            this.PageHeight = 1169;
            this.PageWidth = 827;
            this.PaperKind = global::System.Drawing.Printing.PaperKind.A4;
            this.Version = "15.2";
            ((global::System.ComponentModel.ISupportInitialize)(this.vline_detail_right)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.vline_detail_left)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.xrTable20)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.xrTable4)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.xrTable3)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.hline_pgheader_top)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.xrTable2)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.xrTable_PF)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.vline_header_right)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.vline_header_left)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.hline_header_top)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.hline_footer_top)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.hline_footer_bottom)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.vline_footer_right)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.vline_footer_left)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}
