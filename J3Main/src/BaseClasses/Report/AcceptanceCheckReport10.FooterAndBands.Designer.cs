namespace J3Main.BaseClasses.Report {
    partial class AcceptanceCheckReport10 {
    
    	#region Designer generated code
    
    	/// <summary>
    	/// Method required to support the Designer
    	/// Do not modify the contents of this method with the code editor.
    	/// </summary>
    	private void InitializeComponentPart6() {
    		((DevExpress.XtraReports.UI.XRControl)(this.piclogo)).SizeF = new System.Drawing.SizeF(34F, 34F);
    		this.piclogo.Sizing = DevExpress.XtraPrinting.ImageSizeMode.StretchImage;
    		((DevExpress.XtraReports.UI.XRControl)(this.piclogo)).StylePriority.UseBorders = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.piclogo)).StylePriority.UsePadding = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.ReportFooter)).Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
    this.hline_footer_top,
    this.hline_footer_bottom,
    this.vline_footer_right,
    this.vline_footer_left,
    this.xrLabel6,
    this.xrLabel5,
    this.xrTable_PF});
    		((DevExpress.XtraReports.UI.XRControl)(this.ReportFooter)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.ReportFooter)).HeightF = 490F;
    		((DevExpress.XtraReports.UI.XRControl)(this.ReportFooter)).Name = "ReportFooter";
    		((DevExpress.XtraReports.UI.XRControl)(this.hline_footer_top)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.hline_footer_top)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
    		((DevExpress.XtraReports.UI.XRControl)(this.hline_footer_top)).Name = "hline_footer_top";
    		this.hline_footer_top.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
    this.xrTableRow23});
    		((DevExpress.XtraReports.UI.XRControl)(this.hline_footer_top)).SizeF = new System.Drawing.SizeF(730F, 2F);
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow23)).Borders = DevExpress.XtraPrinting.BorderSide.None;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow23)).BorderWidth = 1F;
    		this.xrTableRow23.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
    this.xrTableCell256});
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow23)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow23)).Name = "xrTableRow23";
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow23)).StylePriority.UseBorders = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow23)).StylePriority.UseBorderWidth = false;
    		this.xrTableRow23.Weight = 0.019515957051125382;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell256)).Borders = DevExpress.XtraPrinting.BorderSide.All;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell256)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell256)).Font = new System.Drawing.Font("맑은 고딕", 9F);
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell256)).Name = "xrTableCell256";
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell256)).StylePriority.UseBorders = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell256)).StylePriority.UseFont = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell256)).StylePriority.UseTextAlignment = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell256)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
    		this.xrTableCell256.Weight = 0.97107413787468984;
    		((DevExpress.XtraReports.UI.XRControl)(this.hline_footer_bottom)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.hline_footer_bottom)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 104F);
    		((DevExpress.XtraReports.UI.XRControl)(this.hline_footer_bottom)).Name = "hline_footer_bottom";
    		this.hline_footer_bottom.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
    this.xrTableRow31});
    		((DevExpress.XtraReports.UI.XRControl)(this.hline_footer_bottom)).SizeF = new System.Drawing.SizeF(730F, 2F);
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow31)).Borders = DevExpress.XtraPrinting.BorderSide.None;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow31)).BorderWidth = 1F;
    		this.xrTableRow31.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
    this.xrTableCell82});
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow31)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow31)).Name = "xrTableRow31";
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow31)).StylePriority.UseBorders = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow31)).StylePriority.UseBorderWidth = false;
    		this.xrTableRow31.Weight = 0.019515957051125382;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell82)).Borders = DevExpress.XtraPrinting.BorderSide.All;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell82)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell82)).Font = new System.Drawing.Font("맑은 고딕", 9F);
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell82)).Name = "xrTableCell82";
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell82)).StylePriority.UseBorders = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell82)).StylePriority.UseFont = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell82)).StylePriority.UseTextAlignment = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell82)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
    		this.xrTableCell82.Weight = 0.97107413787468984;
    		((DevExpress.XtraReports.UI.XRControl)(this.vline_footer_right)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.vline_footer_right)).LocationFloat = new DevExpress.Utils.PointFloat(728F, 0F);
    		((DevExpress.XtraReports.UI.XRControl)(this.vline_footer_right)).Name = "vline_footer_right";
    		this.vline_footer_right.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
    this.xrTableRow30});
    		((DevExpress.XtraReports.UI.XRControl)(this.vline_footer_right)).SizeF = new System.Drawing.SizeF(2.08F, 105F);
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow30)).Borders = DevExpress.XtraPrinting.BorderSide.All;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow30)).BorderWidth = 1F;
    		this.xrTableRow30.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
    this.xrTableCell81});
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow30)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow30)).Name = "xrTableRow30";
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow30)).StylePriority.UseBorders = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow30)).StylePriority.UseBorderWidth = false;
    		this.xrTableRow30.Weight = 0.0042284573610771659;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell81)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell81)).Font = new System.Drawing.Font("맑은 고딕", 9F);
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell81)).Name = "xrTableCell81";
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell81)).StylePriority.UseFont = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell81)).StylePriority.UseTextAlignment = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell81)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
    		this.xrTableCell81.Weight = 0.97107413787468984;
    		((DevExpress.XtraReports.UI.XRControl)(this.vline_footer_left)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.vline_footer_left)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
    		((DevExpress.XtraReports.UI.XRControl)(this.vline_footer_left)).Name = "vline_footer_left";
    		this.vline_footer_left.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
    this.xrTableRow29});
    		((DevExpress.XtraReports.UI.XRControl)(this.vline_footer_left)).SizeF = new System.Drawing.SizeF(2.08F, 105F);
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow29)).Borders = DevExpress.XtraPrinting.BorderSide.All;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow29)).BorderWidth = 1F;
    		this.xrTableRow29.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
    this.xrTableCell36});
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow29)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow29)).Name = "xrTableRow29";
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow29)).StylePriority.UseBorders = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableRow29)).StylePriority.UseBorderWidth = false;
    		this.xrTableRow29.Weight = 0.0042284573610771659;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell36)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell36)).Font = new System.Drawing.Font("맑은 고딕", 9F);
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell36)).Name = "xrTableCell36";
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell36)).StylePriority.UseFont = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell36)).StylePriority.UseTextAlignment = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrTableCell36)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
    		this.xrTableCell36.Weight = 0.97107413787468984;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel6)).Borders = DevExpress.XtraPrinting.BorderSide.None;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel6)).CanGrow = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel6)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel6)).Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel6)).LocationFloat = new DevExpress.Utils.PointFloat(481.1198F, 106F);
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel6)).Name = "xrLabel6";
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel6)).Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 10, 0, 0, 100F);
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel6)).SizeF = new System.Drawing.SizeF(249.8802F, 24.74999F);
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel6)).StylePriority.UseBorders = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel6)).StylePriority.UseFont = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel6)).StylePriority.UsePadding = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel6)).StylePriority.UseTextAlignment = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel6)).Text = "D-103-02 Rev.0";
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel6)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel5)).Borders = DevExpress.XtraPrinting.BorderSide.None;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel5)).CanGrow = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel5)).Dpi = 100F;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel5)).Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel5)).LocationFloat = new DevExpress.Utils.PointFloat(0F, 106F);
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel5)).Name = "xrLabel5";
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel5)).Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel5)).SizeF = new System.Drawing.SizeF(249.8802F, 24.74999F);
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel5)).StylePriority.UseBorders = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel5)).StylePriority.UseFont = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel5)).StylePriority.UsePadding = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel5)).StylePriority.UseTextAlignment = false;
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel5)).Text = "㈜가나다산업";
    		((DevExpress.XtraReports.UI.XRControl)(this.xrLabel5)).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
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
