/*
 * A DevExpress report that prints an order request sheet from a caller-supplied table. The
 * constructor stores a copy of the table along with the name and date strings, builds the layout,
 * fills the report-header labels, and then binds the table so that each row prints as one two-cell
 * detail line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using DevExpress.Utils;

namespace J3Main.BaseClasses.Report
{
    public class TalderioOrderRequestReport_New : DevExpress.XtraReports.UI.XtraReport
    {
        private DataTable m_dtTable = null;
        private string m_sChargeName = string.Empty;
        private string m_sDate = string.Empty;

        private IContainer components = null;
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private XRPageInfo xrPageInfo1;
        private PageHeaderBand PageHeader;
        private XRTable xrTable2;
        private XRTableRow xrTableRow2;
        private XRTableCell t_comp_name;
        private XRTableCell t_qty;
        private XRTable xrTable17;
        private XRTableRow xrTableRow25;
        private XRTableCell d_comp_name;
        private ReportHeaderBand ReportHeader;
        private XRTableCell d_Prod_Total;
        private XRTable xrTable3;
        private XRTableRow xrTableRow3;
        private XRTableCell xrTableCell1;
        private XRLabel lblChargeName;
        private XRLabel xrLabel1;
        private XRLabel lblDate;
        private XRTable xrTable15;
        private XRTableRow xrTableRow23;
        private XRTableCell lblNow;

        public TalderioOrderRequestReport_New(DataTable _dtTable, string _sChargeName, string _sDate)
        {
            // Copying keeps later edits to the caller's table out of the report. A null table
            // throws at this point.
            m_dtTable = _dtTable.Copy();            
            m_sChargeName = _sChargeName;
            m_sDate = _sDate;
            // InitializeComponent creates the cells and labels, so it must run before the two
            // setters below, which assign to them.
            InitializeComponent();
            SetPageHeader();
            SetDetail();
        }

        private void SetPageHeader()
        {
            lblChargeName.Text = "담당자명 : " + m_sChargeName;
            lblDate.Text = "일자 : " + m_sDate;
            // The print stamp is taken when the report is constructed, not when the report is
            // printed.
            lblNow.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        }

        private void SetDetail()
        {
            DataSource = m_dtTable;

            // The table must have columns named d_comp_name and d_Prod_Total. Because the company
            // cell merges duplicates, consecutive rows with the same value print as one cell.
            d_comp_name.DataBindings.Add("Text", DataSource, "d_comp_name");
            d_Prod_Total.DataBindings.Add("Text", DataSource, "d_Prod_Total");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Detail = new DetailBand();
            this.xrTable17 = new XRTable();
            this.xrTableRow25 = new XRTableRow();
            this.d_comp_name = new XRTableCell();
            this.d_Prod_Total = new XRTableCell();
            this.TopMargin = new TopMarginBand();
            this.BottomMargin = new BottomMarginBand();
            this.xrPageInfo1 = new XRPageInfo();
            this.PageHeader = new PageHeaderBand();
            this.xrTable2 = new XRTable();
            this.xrTableRow2 = new XRTableRow();
            this.t_comp_name = new XRTableCell();
            this.t_qty = new XRTableCell();
            this.ReportHeader = new ReportHeaderBand();
            this.xrTable15 = new XRTable();
            this.xrTableRow23 = new XRTableRow();
            this.lblNow = new XRTableCell();
            this.xrLabel1 = new XRLabel();
            this.lblDate = new XRLabel();
            this.lblChargeName = new XRLabel();
            this.xrTable3 = new XRTable();
            this.xrTableRow3 = new XRTableRow();
            this.xrTableCell1 = new XRTableCell();
            ((ISupportInitialize)(this.xrTable17)).BeginInit();
            ((ISupportInitialize)(this.xrTable2)).BeginInit();
            ((ISupportInitialize)(this.xrTable15)).BeginInit();
            ((ISupportInitialize)(this.xrTable3)).BeginInit();
            ((ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new XRControl[] { this.xrTable17 });
            this.Detail.Dpi = 100F;
            this.Detail.HeightF = 28.00924F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.TextAlignment = TextAlignment.TopLeft;
            // 
            // xrTable17
            // 
            this.xrTable17.Borders = BorderSide.All;
            this.xrTable17.Dpi = 100F;
            this.xrTable17.LocationFloat = new PointFloat(0F, 0F);
            this.xrTable17.Name = "xrTable17";
            this.xrTable17.Rows.AddRange(new XRTableRow[] { this.xrTableRow25 });
            this.xrTable17.SizeF = new SizeF(751.0001F, 28.00924F);
            this.xrTable17.StylePriority.UseBorders = false;
            // 
            // xrTableRow25
            // 
            this.xrTableRow25.Cells.AddRange(new XRTableCell[] { this.d_comp_name, this.d_Prod_Total });
            this.xrTableRow25.Dpi = 100F;
            this.xrTableRow25.Name = "xrTableRow25";
            this.xrTableRow25.Weight = 1D;
            // 
            // d_comp_name
            // 
            this.d_comp_name.Borders = BorderSide.Left | BorderSide.Bottom;
            this.d_comp_name.Dpi = 100F;
            this.d_comp_name.Font = new Font("맑은 고딕", 9F);
            this.d_comp_name.Name = "d_comp_name";
            this.d_comp_name.ProcessDuplicatesMode = ProcessDuplicatesMode.Merge;
            this.d_comp_name.StylePriority.UseBorders = false;
            this.d_comp_name.StylePriority.UseFont = false;
            this.d_comp_name.StylePriority.UseTextAlignment = false;
            this.d_comp_name.TextAlignment = TextAlignment.MiddleLeft;
            this.d_comp_name.Weight = 0.4079872364620091D;
            // 
            // d_Prod_Total
            // 
            this.d_Prod_Total.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.d_Prod_Total.Dpi = 100F;
            this.d_Prod_Total.Font = new Font("맑은 고딕", 9F);
            this.d_Prod_Total.Multiline = true;
            this.d_Prod_Total.Name = "d_Prod_Total";
            this.d_Prod_Total.StylePriority.UseBorders = false;
            this.d_Prod_Total.StylePriority.UseFont = false;
            this.d_Prod_Total.StylePriority.UseTextAlignment = false;
            this.d_Prod_Total.TextAlignment = TextAlignment.MiddleLeft;
            this.d_Prod_Total.Weight = 1.8002903591344692D;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 100F;
            this.TopMargin.HeightF = 26.83928F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Controls.AddRange(new XRControl[] { this.xrPageInfo1 });
            this.BottomMargin.Dpi = 100F;
            this.BottomMargin.HeightF = 29.41437F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = TextAlignment.TopLeft;
            // 
            // xrPageInfo1
            // 
            this.xrPageInfo1.Dpi = 100F;
            this.xrPageInfo1.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrPageInfo1.LocationFloat = new PointFloat(0F, 0F);
            this.xrPageInfo1.Name = "xrPageInfo1";
            this.xrPageInfo1.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            this.xrPageInfo1.SizeF = new SizeF(751.0001F, 29.41437F);
            this.xrPageInfo1.StylePriority.UseFont = false;
            this.xrPageInfo1.StylePriority.UseTextAlignment = false;
            this.xrPageInfo1.TextAlignment = TextAlignment.MiddleCenter;
            // 
            // PageHeader
            // 
            this.PageHeader.Controls.AddRange(new XRControl[] { this.xrTable2 });
            this.PageHeader.Dpi = 100F;
            this.PageHeader.HeightF = 34.375F;
            this.PageHeader.Name = "PageHeader";
            // 
            // xrTable2
            // 
            this.xrTable2.Dpi = 100F;
            this.xrTable2.LocationFloat = new PointFloat(0F, 0F);
            this.xrTable2.Name = "xrTable2";
            this.xrTable2.Rows.AddRange(new XRTableRow[] { this.xrTableRow2 });
            this.xrTable2.SizeF = new SizeF(751.0001F, 34.375F);
            // 
            // xrTableRow2
            // 
            this.xrTableRow2.Cells.AddRange(new XRTableCell[] { this.t_comp_name, this.t_qty });
            this.xrTableRow2.Dpi = 100F;
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.Weight = 1D;
            // 
            // t_comp_name
            // 
            this.t_comp_name.BackColor = SystemColors.GradientInactiveCaption;
            this.t_comp_name.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Bottom;
            this.t_comp_name.BorderWidth = 1F;
            this.t_comp_name.Dpi = 100F;
            this.t_comp_name.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.t_comp_name.Name = "t_comp_name";
            this.t_comp_name.StylePriority.UseBackColor = false;
            this.t_comp_name.StylePriority.UseBorders = false;
            this.t_comp_name.StylePriority.UseBorderWidth = false;
            this.t_comp_name.StylePriority.UseFont = false;
            this.t_comp_name.StylePriority.UseTextAlignment = false;
            this.t_comp_name.Text = "주문거래처";
            this.t_comp_name.TextAlignment = TextAlignment.MiddleCenter;
            this.t_comp_name.Weight = 0.7559138945011747D;
            // 
            // t_qty
            // 
            this.t_qty.BackColor = SystemColors.GradientInactiveCaption;
            this.t_qty.Borders = BorderSide.All;
            this.t_qty.BorderWidth = 1F;
            this.t_qty.Dpi = 100F;
            this.t_qty.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.t_qty.Name = "t_qty";
            this.t_qty.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.t_qty.StylePriority.UseBackColor = false;
            this.t_qty.StylePriority.UseBorders = false;
            this.t_qty.StylePriority.UseBorderWidth = false;
            this.t_qty.StylePriority.UseFont = false;
            this.t_qty.StylePriority.UsePadding = false;
            this.t_qty.StylePriority.UseTextAlignment = false;
            this.t_qty.Text = "품명(출고량)";
            this.t_qty.TextAlignment = TextAlignment.MiddleLeft;
            this.t_qty.Weight = 3.3355566442854103D;
            // 
            // ReportHeader
            // 
            this.ReportHeader.Controls.AddRange(new XRControl[] { this.xrTable15, this.xrLabel1, this.lblDate, this.lblChargeName, this.xrTable3 });
            this.ReportHeader.Dpi = 100F;
            this.ReportHeader.HeightF = 74.69698F;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // xrTable15
            // 
            this.xrTable15.Dpi = 100F;
            this.xrTable15.LocationFloat = new PointFloat(640.5F, 42.5F);
            this.xrTable15.Name = "xrTable15";
            this.xrTable15.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.xrTable15.Rows.AddRange(new XRTableRow[] { this.xrTableRow23 });
            this.xrTable15.SizeF = new SizeF(110.4583F, 30.69698F);
            this.xrTable15.StylePriority.UsePadding = false;
            this.xrTable15.StylePriority.UseTextAlignment = false;
            this.xrTable15.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrTableRow23
            // 
            this.xrTableRow23.Cells.AddRange(new XRTableCell[] { this.lblNow });
            this.xrTableRow23.Dpi = 100F;
            this.xrTableRow23.Name = "xrTableRow23";
            this.xrTableRow23.Weight = 1D;
            // 
            // lblNow
            // 
            this.lblNow.Borders = BorderSide.None;
            this.lblNow.Dpi = 100F;
            this.lblNow.Font = new Font("굴림체", 9F, FontStyle.Bold);
            this.lblNow.Name = "lblNow";
            this.lblNow.StylePriority.UseBorders = false;
            this.lblNow.StylePriority.UseFont = false;
            this.lblNow.StylePriority.UseTextAlignment = false;
            this.lblNow.TextAlignment = TextAlignment.MiddleLeft;
            this.lblNow.Weight = 2.403025320712938D;
            // 
            // xrLabel1
            // 
            this.xrLabel1.Dpi = 100F;
            this.xrLabel1.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel1.LocationFloat = new PointFloat(567.5F, 41.49999F);
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel1.SizeF = new SizeF(71.25006F, 32.19698F);
            this.xrLabel1.StylePriority.UseFont = false;
            this.xrLabel1.StylePriority.UseTextAlignment = false;
            this.xrLabel1.Text = "출력일자 :";
            this.xrLabel1.TextAlignment = TextAlignment.MiddleLeft;
            this.xrLabel1.WordWrap = false;
            // 
            // lblDate
            // 
            this.lblDate.Dpi = 100F;
            this.lblDate.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.lblDate.LocationFloat = new PointFloat(275.0001F, 42.5F);
            this.lblDate.Name = "lblDate";
            this.lblDate.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            this.lblDate.SizeF = new SizeF(203.7083F, 32.19698F);
            this.lblDate.StylePriority.UseFont = false;
            this.lblDate.StylePriority.UseTextAlignment = false;
            this.lblDate.Text = "일자 : 2201-01-01 ~ 2201-01-01";
            this.lblDate.TextAlignment = TextAlignment.MiddleLeft;
            this.lblDate.WordWrap = false;
            // 
            // lblChargeName
            // 
            this.lblChargeName.Dpi = 100F;
            this.lblChargeName.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.lblChargeName.LocationFloat = new PointFloat(0F, 41F);
            this.lblChargeName.Name = "lblChargeName";
            this.lblChargeName.Padding = new PaddingInfo(2, 2, 0, 0, 100F);
            this.lblChargeName.SizeF = new SizeF(260.75F, 32.19697F);
            this.lblChargeName.StylePriority.UseFont = false;
            this.lblChargeName.StylePriority.UseTextAlignment = false;
            this.lblChargeName.Text = "담당자명:";
            this.lblChargeName.TextAlignment = TextAlignment.MiddleLeft;
            this.lblChargeName.WordWrap = false;
            // 
            // xrTable3
            // 
            this.xrTable3.Dpi = 100F;
            this.xrTable3.Font = new Font("맑은 고딕", 35.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTable3.LocationFloat = new PointFloat(0F, 17F);
            this.xrTable3.Name = "xrTable3";
            this.xrTable3.Rows.AddRange(new XRTableRow[] { this.xrTableRow3 });
            this.xrTable3.SizeF = new SizeF(750F, 19.79167F);
            this.xrTable3.StylePriority.UseFont = false;
            // 
            // xrTableRow3
            // 
            this.xrTableRow3.Cells.AddRange(new XRTableCell[] { this.xrTableCell1 });
            this.xrTableRow3.Dpi = 100F;
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.Weight = 1D;
            // 
            // xrTableCell1
            // 
            this.xrTableCell1.Dpi = 100F;
            this.xrTableCell1.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell1.Name = "xrTableCell1";
            this.xrTableCell1.StylePriority.UseFont = false;
            this.xrTableCell1.StylePriority.UseTextAlignment = false;
            this.xrTableCell1.Text = "주 문 요 청 서";
            this.xrTableCell1.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell1.Weight = 0.9702457956015524D;
            // 
            // TalderioOrderRequestReport_New
            // 
            this.Bands.AddRange(new Band[] { this.Detail, this.TopMargin, this.BottomMargin, this.PageHeader, this.ReportHeader });
            this.Margins = new System.Drawing.Printing.Margins(38, 38, 27, 29);
            this.PageHeight = 1169;
            this.PageWidth = 827;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Version = "15.2";
            ((ISupportInitialize)(this.xrTable17)).EndInit();
            ((ISupportInitialize)(this.xrTable2)).EndInit();
            ((ISupportInitialize)(this.xrTable15)).EndInit();
            ((ISupportInitialize)(this.xrTable3)).EndInit();
            ((ISupportInitialize)(this)).EndInit();
        }
    }
}
