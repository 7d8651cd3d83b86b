namespace J3Main.BaseClasses.Report
{
    partial class BradazaScheduleListReport
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code

        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.xrTable_D = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow_D = new DevExpress.XtraReports.UI.XRTableRow();
            this.d_seq = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_hidden = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_type = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_subject = new DevExpress.XtraReports.UI.XRTableCell();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.ph_office = new DevExpress.XtraReports.UI.XRLabel();
            this.ph_title = new DevExpress.XtraReports.UI.XRLabel();
            this.xrTable1 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow = new DevExpress.XtraReports.UI.XRTableRow();
            this.Cell_Title = new DevExpress.XtraReports.UI.XRTableCell();
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.xrTable12 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow20 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell20 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell81 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell84 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell87 = new DevExpress.XtraReports.UI.XRTableCell();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.ph_printData = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable_D)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable_D});
            this.Detail.Dpi = 100F;
            this.Detail.HeightF = 18.00924F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrTable_D
            // 
            this.xrTable_D.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTable_D.Dpi = 100F;
            this.xrTable_D.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable_D.Name = "xrTable_D";
            this.xrTable_D.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow_D});
            this.xrTable_D.SizeF = new System.Drawing.SizeF(1093F, 18.00924F);
            this.xrTable_D.StylePriority.UseBorders = false;
            // 
            // xrTableRow_D
            // 
            this.xrTableRow_D.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableRow_D.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.d_seq,
            this.d_hidden,
            this.d_type,
            this.d_subject});
            this.xrTableRow_D.Dpi = 100F;
            this.xrTableRow_D.Name = "xrTableRow_D";
            this.xrTableRow_D.StylePriority.UseBorders = false;
            this.xrTableRow_D.Weight = 1D;
            // 
            // d_seq
            // 
            this.d_seq.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_seq.Dpi = 100F;
            this.d_seq.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.d_seq.Name = "d_seq";
            this.d_seq.StylePriority.UseBorders = false;
            this.d_seq.StylePriority.UseFont = false;
            this.d_seq.StylePriority.UseTextAlignment = false;
            this.d_seq.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.d_seq.Weight = 0.14501449399879718D;
            // 
            // d_hidden
            // 
            this.d_hidden.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_hidden.Dpi = 100F;
            this.d_hidden.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.d_hidden.Name = "d_hidden";
            this.d_hidden.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 0, 0, 0, 100F);
            this.d_hidden.StylePriority.UseBorders = false;
            this.d_hidden.StylePriority.UseFont = false;
            this.d_hidden.StylePriority.UsePadding = false;
            this.d_hidden.StylePriority.UseTextAlignment = false;
            this.d_hidden.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.d_hidden.Weight = 0.2138098576949207D;
            // 
            // d_type
            // 
            this.d_type.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_type.Dpi = 100F;
            this.d_type.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.d_type.Name = "d_type";
            this.d_type.StylePriority.UseBorders = false;
            this.d_type.StylePriority.UseFont = false;
            this.d_type.StylePriority.UseTextAlignment = false;
            this.d_type.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.d_type.Weight = 0.39009623026116663D;
            // 
            // d_subject
            // 
            this.d_subject.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_subject.Dpi = 100F;
            this.d_subject.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.d_subject.Name = "d_subject";
            this.d_subject.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 0, 0, 0, 100F);
            this.d_subject.StylePriority.UseBorders = false;
            this.d_subject.StylePriority.UseFont = false;
            this.d_subject.StylePriority.UsePadding = false;
            this.d_subject.StylePriority.UseTextAlignment = false;
            this.d_subject.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.d_subject.Weight = 2.2181214669783262D;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 100F;
            this.TopMargin.HeightF = 27.58333F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 100F;
            this.BottomMargin.HeightF = 34.375F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // ReportHeader
            // 
            this.ReportHeader.Dpi = 100F;
            this.ReportHeader.HeightF = 0F;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // ph_office
            // 
            this.ph_office.Dpi = 100F;
            this.ph_office.Font = new System.Drawing.Font("맑은 고딕", 15F);
            this.ph_office.LocationFloat = new DevExpress.Utils.PointFloat(0F, 63.8333F);
            this.ph_office.Name = "ph_office";
            this.ph_office.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.ph_office.SizeF = new System.Drawing.SizeF(302.0833F, 43.75F);
            this.ph_office.StylePriority.UseFont = false;
            this.ph_office.StylePriority.UseTextAlignment = false;
            this.ph_office.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // ph_title
            // 
            this.ph_title.Dpi = 100F;
            this.ph_title.Font = new System.Drawing.Font("맑은 고딕", 15F);
            this.ph_title.LocationFloat = new DevExpress.Utils.PointFloat(363.8621F, 63.8333F);
            this.ph_title.Name = "ph_title";
            this.ph_title.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.ph_title.SizeF = new System.Drawing.SizeF(376.0417F, 43.75F);
            this.ph_title.StylePriority.UseFont = false;
            this.ph_title.StylePriority.UseTextAlignment = false;
            this.ph_title.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrTable1
            // 
            this.xrTable1.Dpi = 100F;
            this.xrTable1.Font = new System.Drawing.Font("맑은 고딕", 30F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable1.Name = "xrTable1";
            this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow});
            this.xrTable1.SizeF = new System.Drawing.SizeF(1093F, 41.91874F);
            this.xrTable1.StylePriority.UseFont = false;
            // 
            // xrTableRow
            // 
            this.xrTableRow.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.Cell_Title});
            this.xrTableRow.Dpi = 100F;
            this.xrTableRow.Name = "xrTableRow";
            this.xrTableRow.Weight = 1D;
            // 
            // Cell_Title
            // 
            this.Cell_Title.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.Cell_Title.Dpi = 100F;
            this.Cell_Title.Font = new System.Drawing.Font("맑은 고딕", 20.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.Cell_Title.Name = "Cell_Title";
            this.Cell_Title.StylePriority.UseBorders = false;
            this.Cell_Title.StylePriority.UseFont = false;
            this.Cell_Title.StylePriority.UseTextAlignment = false;
            this.Cell_Title.Text = "스케줄";
            this.Cell_Title.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.Cell_Title.Weight = 0.9702457956015524D;
            // 
            // PageHeader
            // 
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable12,
            this.xrTable1,
            this.ph_title,
            this.ph_office});
            this.PageHeader.Dpi = 100F;
            this.PageHeader.HeightF = 152.3674F;
            this.PageHeader.Name = "PageHeader";
            // 
            // xrTable12
            // 
            this.xrTable12.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.xrTable12.Dpi = 100F;
            this.xrTable12.LocationFloat = new DevExpress.Utils.PointFloat(0F, 126.0417F);
            this.xrTable12.Name = "xrTable12";
            this.xrTable12.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow20});
            this.xrTable12.SizeF = new System.Drawing.SizeF(1093F, 26.32576F);
            this.xrTable12.StylePriority.UseBackColor = false;
            // 
            // xrTableRow20
            // 
            this.xrTableRow20.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell20,
            this.xrTableCell81,
            this.xrTableCell84,
            this.xrTableCell87});
            this.xrTableRow20.Dpi = 100F;
            this.xrTableRow20.Name = "xrTableRow20";
            this.xrTableRow20.Weight = 2D;
            // 
            // xrTableCell20
            // 
            this.xrTableCell20.BackColor = System.Drawing.Color.LightGray;
            this.xrTableCell20.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell20.BorderWidth = 1F;
            this.xrTableCell20.Dpi = 100F;
            this.xrTableCell20.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Bold);
            this.xrTableCell20.Name = "xrTableCell20";
            this.xrTableCell20.StylePriority.UseBackColor = false;
            this.xrTableCell20.StylePriority.UseBorders = false;
            this.xrTableCell20.StylePriority.UseBorderWidth = false;
            this.xrTableCell20.StylePriority.UseFont = false;
            this.xrTableCell20.StylePriority.UseTextAlignment = false;
            this.xrTableCell20.Text = "순번";
            this.xrTableCell20.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell20.Weight = 0.10393059497949218D;
            // 
            // xrTableCell81
            // 
            this.xrTableCell81.BackColor = System.Drawing.Color.LightGray;
            this.xrTableCell81.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell81.BorderWidth = 1F;
            this.xrTableCell81.Dpi = 100F;
            this.xrTableCell81.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Bold);
            this.xrTableCell81.Name = "xrTableCell81";
            this.xrTableCell81.StylePriority.UseBackColor = false;
            this.xrTableCell81.StylePriority.UseBorders = false;
            this.xrTableCell81.StylePriority.UseBorderWidth = false;
            this.xrTableCell81.StylePriority.UseFont = false;
            this.xrTableCell81.StylePriority.UseTextAlignment = false;
            this.xrTableCell81.Text = "종결";
            this.xrTableCell81.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell81.Weight = 0.15323565626262675D;
            // 
            // xrTableCell84
            // 
            this.xrTableCell84.BackColor = System.Drawing.Color.LightGray;
            this.xrTableCell84.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell84.BorderWidth = 1F;
            this.xrTableCell84.Dpi = 100F;
            this.xrTableCell84.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Bold);
            this.xrTableCell84.Name = "xrTableCell84";
            this.xrTableCell84.StylePriority.UseBackColor = false;
            this.xrTableCell84.StylePriority.UseBorders = false;
            this.xrTableCell84.StylePriority.UseBorderWidth = false;
            this.xrTableCell84.StylePriority.UseFont = false;
            this.xrTableCell84.StylePriority.UseTextAlignment = false;
            this.xrTableCell84.Text = "일정구분";
            this.xrTableCell84.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell84.Weight = 0.2795782899076801D;
            // 
            // xrTableCell87
            // 
            this.xrTableCell87.BackColor = System.Drawing.Color.LightGray;
            this.xrTableCell87.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell87.BorderWidth = 1F;
            this.xrTableCell87.Dpi = 100F;
            this.xrTableCell87.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Bold);
            this.xrTableCell87.Name = "xrTableCell87";
            this.xrTableCell87.StylePriority.UseBackColor = false;
            this.xrTableCell87.StylePriority.UseBorders = false;
            this.xrTableCell87.StylePriority.UseBorderWidth = false;
            this.xrTableCell87.StylePriority.UseFont = false;
            this.xrTableCell87.StylePriority.UseTextAlignment = false;
            this.xrTableCell87.Text = "제목";
            this.xrTableCell87.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell87.Weight = 1.589708095305988D;
            // 
            // PageFooter
            // 
            this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.ph_printData});
            this.PageFooter.Dpi = 100F;
            this.PageFooter.HeightF = 100F;
            this.PageFooter.Name = "PageFooter";
            // 
            // ph_printData
            // 
            this.ph_printData.BackColor = System.Drawing.Color.Transparent;
            this.ph_printData.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.ph_printData.Dpi = 100F;
            this.ph_printData.Font = new System.Drawing.Font("맑은 고딕", 10F);
            this.ph_printData.LocationFloat = new DevExpress.Utils.PointFloat(425F, 0F);
            this.ph_printData.Name = "ph_printData";
            this.ph_printData.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.ph_printData.SizeF = new System.Drawing.SizeF(255.2083F, 34.375F);
            this.ph_printData.StylePriority.UseBackColor = false;
            this.ph_printData.StylePriority.UseBorders = false;
            this.ph_printData.StylePriority.UseFont = false;
            this.ph_printData.StylePriority.UsePadding = false;
            this.ph_printData.StylePriority.UseTextAlignment = false;
            this.ph_printData.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // BradazaScheduleListReport
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.ReportHeader,
            this.PageHeader,
            this.PageFooter});
            this.Landscape = true;
            this.Margins = new System.Drawing.Printing.Margins(38, 38, 28, 34);
            this.PageHeight = 827;
            this.PageWidth = 1169;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Version = "15.2";
            ((System.ComponentModel.ISupportInitialize)(this.xrTable_D)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion

        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.XRTable xrTable_D;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow_D;
        private DevExpress.XtraReports.UI.XRTableCell d_seq;
        private DevExpress.XtraReports.UI.XRTableCell d_hidden;
        private DevExpress.XtraReports.UI.XRTableCell d_type;
        private DevExpress.XtraReports.UI.XRTableCell d_subject;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRTable xrTable12;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell81;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell84;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell87;
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow;
        private DevExpress.XtraReports.UI.XRTableCell Cell_Title;
        private DevExpress.XtraReports.UI.XRLabel ph_office;
        private DevExpress.XtraReports.UI.XRLabel ph_title;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRLabel ph_printData;
    }
}
