using System.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    partial class IxradexReceiptReport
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

        private void InitializeComponent()
        {
            DevExpress.XtraReports.UI.XRSummary xrSummary1 = new DevExpress.XtraReports.UI.XRSummary();
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.xrTable17 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow14 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell15 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell17 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell18 = new DevExpress.XtraReports.UI.XRTableCell();
            this.m_remarks = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow17 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell23 = new DevExpress.XtraReports.UI.XRTableCell();
            this.rh_TotalSum = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable13 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow12 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable6 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow9 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell12 = new DevExpress.XtraReports.UI.XRTableCell();
            this.o_comp_sn = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell31 = new DevExpress.XtraReports.UI.XRTableCell();
            this.dealdate = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell35 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ccode1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow8 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.o_comp_name = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell24 = new DevExpress.XtraReports.UI.XRTableCell();
            this.o_ceo_name = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell32 = new DevExpress.XtraReports.UI.XRTableCell();
            this.c_comp_name = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow10 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell16 = new DevExpress.XtraReports.UI.XRTableCell();
            this.o_addr = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell30 = new DevExpress.XtraReports.UI.XRTableCell();
            this.c_telno = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow11 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell20 = new DevExpress.XtraReports.UI.XRTableCell();
            this.o_biz_status = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell26 = new DevExpress.XtraReports.UI.XRTableCell();
            this.o_biz_item = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell33 = new DevExpress.XtraReports.UI.XRTableCell();
            this.c_addr = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable16 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow7 = new DevExpress.XtraReports.UI.XRTableRow();
            this.rt_Oacount = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable7 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            this.rt_Oreceive = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable5 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow5 = new DevExpress.XtraReports.UI.XRTableRow();
            this.rh_OTel = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable15 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow23 = new DevExpress.XtraReports.UI.XRTableRow();
            this.rh_now = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable14 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow22 = new DevExpress.XtraReports.UI.XRTableRow();
            this.rh_temp = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable11 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow19 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable10 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow16 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrLine2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable9 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow15 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrLine1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable8 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow18 = new DevExpress.XtraReports.UI.XRTableRow();
            this.rh_Otitle = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable1 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            this.Cell_Title = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrControlStyle1 = new DevExpress.XtraReports.UI.XRControlStyle();
            this.xrControlStyle2 = new DevExpress.XtraReports.UI.XRControlStyle();
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.xrTable18 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow13 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell29 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable4 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell13 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell28 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.DetailReport = new DevExpress.XtraReports.UI.DetailReportBand();
            this.Detail1 = new DevExpress.XtraReports.UI.DetailBand();
            this.xrTable2 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            this.rownum = new DevExpress.XtraReports.UI.XRTableCell();
            this.pname = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.qty = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.pnorm = new DevExpress.XtraReports.UI.XRTableCell();
            this.price = new DevExpress.XtraReports.UI.XRTableCell();
            this.tot_amt = new DevExpress.XtraReports.UI.XRTableCell();
            this.remarks = new DevExpress.XtraReports.UI.XRTableCell();
            this.GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.xrTable3 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow();
            this.pc_name = new DevExpress.XtraReports.UI.XRTableCell();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.xrTable19 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow21 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell14 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell19 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell21 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell22 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell34 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow24 = new DevExpress.XtraReports.UI.XRTableRow();
            this.txt_BeforeRecvbl = new DevExpress.XtraReports.UI.XRTableCell();
            this.txt_TotalAmount = new DevExpress.XtraReports.UI.XRTableCell();
            this.txt_ReceiveTotal = new DevExpress.XtraReports.UI.XRTableCell();
            this.txt_Recvbl = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell38 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable12 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow20 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrPageInfo1 = new DevExpress.XtraReports.UI.XRPageInfo();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable18)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Dpi = 100F;
            this.Detail.HeightF = 0F;
            this.Detail.MultiColumn.Mode = MultiColumnMode.UseColumnCount;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.TextAlignment = TextAlignment.TopLeft;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 100F;
            this.TopMargin.HeightF = 23F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 100F;
            this.BottomMargin.HeightF = 23.95833F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = TextAlignment.TopLeft;
            // 
            // ReportHeader
            // 
            this.ReportHeader.BorderColor = Color.Black;
            this.ReportHeader.Borders = BorderSide.Top | BorderSide.Bottom;
            this.ReportHeader.Controls.AddRange(new XRControl[] {
            this.xrTable17,
            this.xrTable13,
            this.xrTable6,
            this.xrTable16,
            this.xrTable7,
            this.xrTable5,
            this.xrTable15,
            this.xrTable14,
            this.xrTable11,
            this.xrTable10,
            this.xrTable9,
            this.xrTable8,
            this.xrTable1});
            this.ReportHeader.Dpi = 100F;
            this.ReportHeader.HeightF = 370.0833F;
            this.ReportHeader.Name = "ReportHeader";
            this.ReportHeader.StylePriority.UseBorderColor = false;
            this.ReportHeader.StylePriority.UseBorders = false;
            this.ReportHeader.StylePriority.UseTextAlignment = false;
            this.ReportHeader.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrTable17
            // 
            this.xrTable17.Borders = BorderSide.All;
            this.xrTable17.Dpi = 100F;
            this.xrTable17.LocationFloat = new DevExpress.Utils.PointFloat(3.000005F, 303F);
            this.xrTable17.Name = "xrTable17";
            this.xrTable17.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow14,
            this.xrTableRow17});
            this.xrTable17.SizeF = new SizeF(744.9998F, 67.08331F);
            this.xrTable17.StylePriority.UseBorders = false;
            // 
            // xrTableRow14
            // 
            this.xrTableRow14.Cells.AddRange(new XRTableCell[] {
            this.xrTableCell15,
            this.xrTableCell17,
            this.xrTableCell18,
            this.m_remarks});
            this.xrTableRow14.Dpi = 100F;
            this.xrTableRow14.Name = "xrTableRow14";
            this.xrTableRow14.Weight = 0.8347828574337264D;
            // 
            // xrTableCell15
            // 
            this.xrTableCell15.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell15.BorderWidth = 1F;
            this.xrTableCell15.Dpi = 100F;
            this.xrTableCell15.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell15.Name = "xrTableCell15";
            this.xrTableCell15.StylePriority.UseBorders = false;
            this.xrTableCell15.StylePriority.UseBorderWidth = false;
            this.xrTableCell15.StylePriority.UseFont = false;
            this.xrTableCell15.StylePriority.UseTextAlignment = false;
            this.xrTableCell15.Text = "단체공지";
            this.xrTableCell15.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell15.Weight = 1.0130409378709397D;
            // 
            // xrTableCell17
            // 
            this.xrTableCell17.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell17.BorderWidth = 1F;
            this.xrTableCell17.Dpi = 100F;
            this.xrTableCell17.Font = new Font("굴림체", 8.25F);
            this.xrTableCell17.Multiline = true;
            this.xrTableCell17.Name = "xrTableCell17";
            this.xrTableCell17.StylePriority.UseBorders = false;
            this.xrTableCell17.StylePriority.UseBorderWidth = false;
            this.xrTableCell17.StylePriority.UseFont = false;
            this.xrTableCell17.StylePriority.UseTextAlignment = false;
            this.xrTableCell17.TextAlignment = TextAlignment.MiddleLeft;
            this.xrTableCell17.Weight = 2.3466717613319354D;
            // 
            // xrTableCell18
            // 
            this.xrTableCell18.Borders = BorderSide.All;
            this.xrTableCell18.BorderWidth = 1F;
            this.xrTableCell18.Dpi = 100F;
            this.xrTableCell18.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell18.Name = "xrTableCell18";
            this.xrTableCell18.StylePriority.UseBorders = false;
            this.xrTableCell18.StylePriority.UseBorderWidth = false;
            this.xrTableCell18.StylePriority.UseFont = false;
            this.xrTableCell18.StylePriority.UseTextAlignment = false;
            this.xrTableCell18.Text = "개별공지";
            this.xrTableCell18.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell18.Weight = 0.9174368188550073D;
            // 
            // m_remarks
            // 
            this.m_remarks.Borders = BorderSide.All;
            this.m_remarks.BorderWidth = 1F;
            this.m_remarks.Dpi = 100F;
            this.m_remarks.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.m_remarks.Name = "m_remarks";
            this.m_remarks.StylePriority.UseBorders = false;
            this.m_remarks.StylePriority.UseBorderWidth = false;
            this.m_remarks.StylePriority.UseFont = false;
            this.m_remarks.StylePriority.UseTextAlignment = false;
            this.m_remarks.TextAlignment = TextAlignment.MiddleLeft;
            this.m_remarks.Weight = 2.4106608398698786D;
            // 
            // xrTableRow17
            // 
            this.xrTableRow17.Cells.AddRange(new XRTableCell[] {
            this.xrTableCell23,
            this.rh_TotalSum});
            this.xrTableRow17.Dpi = 100F;
            this.xrTableRow17.Name = "xrTableRow17";
            this.xrTableRow17.Weight = 0.8347828574337264D;
            // 
            // xrTableCell23
            // 
            this.xrTableCell23.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;
            this.xrTableCell23.BorderWidth = 1F;
            this.xrTableCell23.Dpi = 100F;
            this.xrTableCell23.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell23.Name = "xrTableCell23";
            this.xrTableCell23.StylePriority.UseBorders = false;
            this.xrTableCell23.StylePriority.UseBorderWidth = false;
            this.xrTableCell23.StylePriority.UseFont = false;
            this.xrTableCell23.StylePriority.UseTextAlignment = false;
            this.xrTableCell23.Text = "당일합계금액";
            this.xrTableCell23.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell23.Weight = 1.0130409378709397D;
            // 
            // rh_TotalSum
            // 
            this.rh_TotalSum.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;
            this.rh_TotalSum.BorderWidth = 1F;
            this.rh_TotalSum.Dpi = 100F;
            this.rh_TotalSum.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.rh_TotalSum.Multiline = true;
            this.rh_TotalSum.Name = "rh_TotalSum";
            this.rh_TotalSum.Padding = new PaddingInfo(5, 0, 0, 0, 100F);
            this.rh_TotalSum.StylePriority.UseBorders = false;
            this.rh_TotalSum.StylePriority.UseBorderWidth = false;
            this.rh_TotalSum.StylePriority.UseFont = false;
            this.rh_TotalSum.StylePriority.UsePadding = false;
            this.rh_TotalSum.StylePriority.UseTextAlignment = false;
            this.rh_TotalSum.TextAlignment = TextAlignment.MiddleLeft;
            this.rh_TotalSum.Weight = 5.674769420056823D;
            // 
            // xrTable13
            // 
            this.xrTable13.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Bottom;
            this.xrTable13.Dpi = 100F;
            this.xrTable13.Font = new Font("맑은 고딕", 30F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTable13.LocationFloat = new DevExpress.Utils.PointFloat(3.000003F, 153.9744F);
            this.xrTable13.Name = "xrTable13";
            this.xrTable13.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow12});
            this.xrTable13.SizeF = new SizeF(20.15408F, 150.1922F);
            this.xrTable13.StylePriority.UseBorders = false;
            this.xrTable13.StylePriority.UseFont = false;
            // 
            // xrTableRow12
            // 
            this.xrTableRow12.Cells.AddRange(new XRTableCell[] {
            this.xrTableCell4});
            this.xrTableRow12.Dpi = 100F;
            this.xrTableRow12.Name = "xrTableRow12";
            this.xrTableRow12.Weight = 1D;
            // 
            // xrTableCell4
            // 
            this.xrTableCell4.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Bottom;
            this.xrTableCell4.Dpi = 100F;
            this.xrTableCell4.Font = new Font("맑은 고딕", 14F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell4.Name = "xrTableCell4";
            this.xrTableCell4.StylePriority.UseBorders = false;
            this.xrTableCell4.StylePriority.UseFont = false;
            this.xrTableCell4.StylePriority.UseTextAlignment = false;
            this.xrTableCell4.Text = "공급자";
            this.xrTableCell4.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell4.Weight = 0.9702457956015524D;
            // 
            // xrTable6
            // 
            this.xrTable6.Borders = BorderSide.All;
            this.xrTable6.Dpi = 100F;
            this.xrTable6.LocationFloat = new DevExpress.Utils.PointFloat(23.00001F, 153.9744F);
            this.xrTable6.Name = "xrTable6";
            this.xrTable6.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow9,
            this.xrTableRow8,
            this.xrTableRow10,
            this.xrTableRow11});
            this.xrTable6.SizeF = new SizeF(725F, 150.1922F);
            this.xrTable6.StylePriority.UseBorders = false;
            // 
            // xrTableRow9
            // 
            this.xrTableRow9.Cells.AddRange(new XRTableCell[] {
            this.xrTableCell12,
            this.o_comp_sn,
            this.xrTableCell31,
            this.dealdate,
            this.xrTableCell35,
            this.ccode1});
            this.xrTableRow9.Dpi = 100F;
            this.xrTableRow9.Name = "xrTableRow9";
            this.xrTableRow9.Weight = 0.8347828574337264D;
            // 
            // xrTableCell12
            // 
            this.xrTableCell12.Borders = BorderSide.All;
            this.xrTableCell12.BorderWidth = 1F;
            this.xrTableCell12.Dpi = 100F;
            this.xrTableCell12.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell12.Name = "xrTableCell12";
            this.xrTableCell12.StylePriority.UseBorders = false;
            this.xrTableCell12.StylePriority.UseBorderWidth = false;
            this.xrTableCell12.StylePriority.UseFont = false;
            this.xrTableCell12.StylePriority.UseTextAlignment = false;
            this.xrTableCell12.Text = "사업자번호";
            this.xrTableCell12.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell12.Weight = 1.75283058657731D;
            // 
            // o_comp_sn
            // 
            this.o_comp_sn.Borders = BorderSide.All;
            this.o_comp_sn.BorderWidth = 1F;
            this.o_comp_sn.Dpi = 100F;
            this.o_comp_sn.Font = new Font("굴림체", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.o_comp_sn.Name = "o_comp_sn";
            this.o_comp_sn.StylePriority.UseBorders = false;
            this.o_comp_sn.StylePriority.UseBorderWidth = false;
            this.o_comp_sn.StylePriority.UseFont = false;
            this.o_comp_sn.StylePriority.UseTextAlignment = false;
            this.o_comp_sn.TextAlignment = TextAlignment.MiddleCenter;
            this.o_comp_sn.Weight = 4.934979771350452D;
            // 
            // xrTableCell31
            // 
            this.xrTableCell31.Borders = BorderSide.Left;
            this.xrTableCell31.BorderWidth = 1F;
            this.xrTableCell31.Dpi = 100F;
            this.xrTableCell31.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell31.Name = "xrTableCell31";
            this.xrTableCell31.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.xrTableCell31.StylePriority.UseBorders = false;
            this.xrTableCell31.StylePriority.UseBorderWidth = false;
            this.xrTableCell31.StylePriority.UseFont = false;
            this.xrTableCell31.StylePriority.UsePadding = false;
            this.xrTableCell31.StylePriority.UseTextAlignment = false;
            this.xrTableCell31.Text = "일 자:";
            this.xrTableCell31.TextAlignment = TextAlignment.MiddleLeft;
            this.xrTableCell31.Weight = 1.418057294099993D;
            // 
            // dealdate
            // 
            this.dealdate.Borders = BorderSide.None;
            this.dealdate.BorderWidth = 1F;
            this.dealdate.Dpi = 100F;
            this.dealdate.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.dealdate.Name = "dealdate";
            this.dealdate.StylePriority.UseBorders = false;
            this.dealdate.StylePriority.UseBorderWidth = false;
            this.dealdate.StylePriority.UseFont = false;
            this.dealdate.StylePriority.UseTextAlignment = false;
            this.dealdate.TextAlignment = TextAlignment.MiddleLeft;
            this.dealdate.Weight = 1.8481369150471065D;
            // 
            // xrTableCell35
            // 
            this.xrTableCell35.Borders = BorderSide.None;
            this.xrTableCell35.BorderWidth = 1F;
            this.xrTableCell35.Dpi = 100F;
            this.xrTableCell35.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell35.Name = "xrTableCell35";
            this.xrTableCell35.StylePriority.UseBorders = false;
            this.xrTableCell35.StylePriority.UseBorderWidth = false;
            this.xrTableCell35.StylePriority.UseFont = false;
            this.xrTableCell35.StylePriority.UseTextAlignment = false;
            this.xrTableCell35.Text = "거래처코드 : ";
            this.xrTableCell35.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell35.Weight = 1.9639998312384166D;
            // 
            // ccode1
            // 
            this.ccode1.Borders = BorderSide.None;
            this.ccode1.BorderWidth = 1F;
            this.ccode1.Dpi = 100F;
            this.ccode1.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.ccode1.Name = "ccode1";
            this.ccode1.StylePriority.UseBorders = false;
            this.ccode1.StylePriority.UseBorderWidth = false;
            this.ccode1.StylePriority.UseFont = false;
            this.ccode1.StylePriority.UseTextAlignment = false;
            this.ccode1.TextAlignment = TextAlignment.MiddleLeft;
            this.ccode1.Weight = 1.7686981678978668D;
            // 
            // xrTableRow8
            // 
            this.xrTableRow8.Cells.AddRange(new XRTableCell[] {
            this.xrTableCell5,
            this.o_comp_name,
            this.xrTableCell24,
            this.o_ceo_name,
            this.xrTableCell32,
            this.c_comp_name});
            this.xrTableRow8.Dpi = 100F;
            this.xrTableRow8.Name = "xrTableRow8";
            this.xrTableRow8.Weight = 0.8347828574337264D;
            // 
            // xrTableCell5
            // 
            this.xrTableCell5.Borders = BorderSide.All;
            this.xrTableCell5.BorderWidth = 1F;
            this.xrTableCell5.Dpi = 100F;
            this.xrTableCell5.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell5.Name = "xrTableCell5";
            this.xrTableCell5.StylePriority.UseBorders = false;
            this.xrTableCell5.StylePriority.UseBorderWidth = false;
            this.xrTableCell5.StylePriority.UseFont = false;
            this.xrTableCell5.StylePriority.UseTextAlignment = false;
            this.xrTableCell5.Text = "상      호";
            this.xrTableCell5.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell5.Weight = 1.2807701810893988D;
            // 
            // o_comp_name
            // 
            this.o_comp_name.Borders = BorderSide.All;
            this.o_comp_name.BorderWidth = 1F;
            this.o_comp_name.Dpi = 100F;
            this.o_comp_name.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.o_comp_name.Multiline = true;
            this.o_comp_name.Name = "o_comp_name";
            this.o_comp_name.StylePriority.UseBorders = false;
            this.o_comp_name.StylePriority.UseBorderWidth = false;
            this.o_comp_name.StylePriority.UseFont = false;
            this.o_comp_name.StylePriority.UseTextAlignment = false;
            this.o_comp_name.TextAlignment = TextAlignment.MiddleCenter;
            this.o_comp_name.Weight = 1.2405951976441196D;
            // 
            // xrTableCell24
            // 
            this.xrTableCell24.Borders = BorderSide.All;
            this.xrTableCell24.BorderWidth = 1F;
            this.xrTableCell24.Dpi = 100F;
            this.xrTableCell24.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell24.Name = "xrTableCell24";
            this.xrTableCell24.StylePriority.UseBorders = false;
            this.xrTableCell24.StylePriority.UseBorderWidth = false;
            this.xrTableCell24.StylePriority.UseFont = false;
            this.xrTableCell24.StylePriority.UseTextAlignment = false;
            this.xrTableCell24.Text = "대  표  자";
            this.xrTableCell24.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell24.Weight = 1.1857460251726255D;
            // 
            // o_ceo_name
            // 
            this.o_ceo_name.Borders = BorderSide.All;
            this.o_ceo_name.BorderWidth = 1F;
            this.o_ceo_name.Dpi = 100F;
            this.o_ceo_name.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.o_ceo_name.Name = "o_ceo_name";
            this.o_ceo_name.StylePriority.UseBorders = false;
            this.o_ceo_name.StylePriority.UseBorderWidth = false;
            this.o_ceo_name.StylePriority.UseFont = false;
            this.o_ceo_name.StylePriority.UseTextAlignment = false;
            this.o_ceo_name.TextAlignment = TextAlignment.MiddleCenter;
            this.o_ceo_name.Weight = 1.1795832679377076D;
            // 
            // xrTableCell32
            // 
            this.xrTableCell32.Borders = BorderSide.Left;
            this.xrTableCell32.BorderWidth = 1F;
            this.xrTableCell32.Dpi = 100F;
            this.xrTableCell32.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell32.Name = "xrTableCell32";
            this.xrTableCell32.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.xrTableCell32.StylePriority.UseBorders = false;
            this.xrTableCell32.StylePriority.UseBorderWidth = false;
            this.xrTableCell32.StylePriority.UseFont = false;
            this.xrTableCell32.StylePriority.UsePadding = false;
            this.xrTableCell32.StylePriority.UseTextAlignment = false;
            this.xrTableCell32.Text = "거래처명 : ";
            this.xrTableCell32.TextAlignment = TextAlignment.MiddleLeft;
            this.xrTableCell32.Weight = 1.036155826034686D;
            // 
            // c_comp_name
            // 
            this.c_comp_name.Borders = BorderSide.None;
            this.c_comp_name.BorderWidth = 1F;
            this.c_comp_name.Dpi = 100F;
            this.c_comp_name.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.c_comp_name.Name = "c_comp_name";
            this.c_comp_name.StylePriority.UseBorders = false;
            this.c_comp_name.StylePriority.UseBorderWidth = false;
            this.c_comp_name.StylePriority.UseFont = false;
            this.c_comp_name.StylePriority.UseTextAlignment = false;
            this.c_comp_name.TextAlignment = TextAlignment.MiddleLeft;
            this.c_comp_name.Weight = 4.077842520025588D;
            // 
            // xrTableRow10
            // 
            this.xrTableRow10.Cells.AddRange(new XRTableCell[] {
            this.xrTableCell16,
            this.o_addr,
            this.xrTableCell30,
            this.c_telno});
            this.xrTableRow10.Dpi = 100F;
            this.xrTableRow10.Name = "xrTableRow10";
            this.xrTableRow10.Weight = 0.8347828574337264D;
            // 
            // xrTableCell16
            // 
            this.xrTableCell16.Borders = BorderSide.All;
            this.xrTableCell16.BorderWidth = 1F;
            this.xrTableCell16.Dpi = 100F;
            this.xrTableCell16.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell16.Name = "xrTableCell16";
            this.xrTableCell16.StylePriority.UseBorders = false;
            this.xrTableCell16.StylePriority.UseBorderWidth = false;
            this.xrTableCell16.StylePriority.UseFont = false;
            this.xrTableCell16.StylePriority.UseTextAlignment = false;
            this.xrTableCell16.Text = "주      소";
            this.xrTableCell16.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell16.Weight = 1.75283058657731D;
            // 
            // o_addr
            // 
            this.o_addr.Borders = BorderSide.All;
            this.o_addr.BorderWidth = 1F;
            this.o_addr.Dpi = 100F;
            this.o_addr.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.o_addr.Multiline = true;
            this.o_addr.Name = "o_addr";
            this.o_addr.StylePriority.UseBorders = false;
            this.o_addr.StylePriority.UseBorderWidth = false;
            this.o_addr.StylePriority.UseFont = false;
            this.o_addr.StylePriority.UseTextAlignment = false;
            this.o_addr.TextAlignment = TextAlignment.MiddleLeft;
            this.o_addr.Weight = 4.934979771350452D;
            // 
            // xrTableCell30
            // 
            this.xrTableCell30.Borders = BorderSide.Left;
            this.xrTableCell30.BorderWidth = 1F;
            this.xrTableCell30.Dpi = 100F;
            this.xrTableCell30.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell30.Name = "xrTableCell30";
            this.xrTableCell30.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.xrTableCell30.StylePriority.UseBorders = false;
            this.xrTableCell30.StylePriority.UseBorderWidth = false;
            this.xrTableCell30.StylePriority.UseFont = false;
            this.xrTableCell30.StylePriority.UsePadding = false;
            this.xrTableCell30.StylePriority.UseTextAlignment = false;
            this.xrTableCell30.Text = "T E L : ";
            this.xrTableCell30.TextAlignment = TextAlignment.MiddleLeft;
            this.xrTableCell30.Weight = 1.418056717982731D;
            // 
            // c_telno
            // 
            this.c_telno.Borders = BorderSide.None;
            this.c_telno.BorderWidth = 1F;
            this.c_telno.Dpi = 100F;
            this.c_telno.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.c_telno.Name = "c_telno";
            this.c_telno.StylePriority.UseBorders = false;
            this.c_telno.StylePriority.UseBorderWidth = false;
            this.c_telno.StylePriority.UseFont = false;
            this.c_telno.StylePriority.UseTextAlignment = false;
            this.c_telno.TextAlignment = TextAlignment.MiddleLeft;
            this.c_telno.Weight = 5.580835490300651D;
            // 
            // xrTableRow11
            // 
            this.xrTableRow11.Cells.AddRange(new XRTableCell[] {
            this.xrTableCell20,
            this.o_biz_status,
            this.xrTableCell26,
            this.o_biz_item,
            this.xrTableCell33,
            this.c_addr});
            this.xrTableRow11.Dpi = 100F;
            this.xrTableRow11.Name = "xrTableRow11";
            this.xrTableRow11.Weight = 0.8347828574337264D;
            // 
            // xrTableCell20
            // 
            this.xrTableCell20.Borders = BorderSide.All;
            this.xrTableCell20.BorderWidth = 1F;
            this.xrTableCell20.Dpi = 100F;
            this.xrTableCell20.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell20.Name = "xrTableCell20";
            this.xrTableCell20.StylePriority.UseBorders = false;
            this.xrTableCell20.StylePriority.UseBorderWidth = false;
            this.xrTableCell20.StylePriority.UseFont = false;
            this.xrTableCell20.StylePriority.UseTextAlignment = false;
            this.xrTableCell20.Text = "업      태";
            this.xrTableCell20.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell20.Weight = 1.2807701810893988D;
            // 
            // o_biz_status
            // 
            this.o_biz_status.Borders = BorderSide.All;
            this.o_biz_status.BorderWidth = 1F;
            this.o_biz_status.Dpi = 100F;
            this.o_biz_status.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.o_biz_status.Name = "o_biz_status";
            this.o_biz_status.StylePriority.UseBorders = false;
            this.o_biz_status.StylePriority.UseBorderWidth = false;
            this.o_biz_status.StylePriority.UseFont = false;
            this.o_biz_status.StylePriority.UseTextAlignment = false;
            this.o_biz_status.TextAlignment = TextAlignment.MiddleLeft;
            this.o_biz_status.Weight = 1.240594987163478D;
            // 
            // xrTableCell26
            // 
            this.xrTableCell26.Borders = BorderSide.All;
            this.xrTableCell26.BorderWidth = 1F;
            this.xrTableCell26.Dpi = 100F;
            this.xrTableCell26.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell26.Name = "xrTableCell26";
            this.xrTableCell26.StylePriority.UseBorders = false;
            this.xrTableCell26.StylePriority.UseBorderWidth = false;
            this.xrTableCell26.StylePriority.UseFont = false;
            this.xrTableCell26.StylePriority.UseTextAlignment = false;
            this.xrTableCell26.Text = "업      종";
            this.xrTableCell26.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell26.Weight = 1.1857460251726255D;
            // 
            // o_biz_item
            // 
            this.o_biz_item.Borders = BorderSide.All;
            this.o_biz_item.BorderWidth = 1F;
            this.o_biz_item.Dpi = 100F;
            this.o_biz_item.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.o_biz_item.Name = "o_biz_item";
            this.o_biz_item.StylePriority.UseBorders = false;
            this.o_biz_item.StylePriority.UseBorderWidth = false;
            this.o_biz_item.StylePriority.UseFont = false;
            this.o_biz_item.StylePriority.UseTextAlignment = false;
            this.o_biz_item.TextAlignment = TextAlignment.MiddleLeft;
            this.o_biz_item.Weight = 1.1795820050538575D;
            // 
            // xrTableCell33
            // 
            this.xrTableCell33.Borders = BorderSide.Left;
            this.xrTableCell33.BorderWidth = 1F;
            this.xrTableCell33.Dpi = 100F;
            this.xrTableCell33.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell33.Name = "xrTableCell33";
            this.xrTableCell33.Padding = new PaddingInfo(10, 0, 0, 0, 100F);
            this.xrTableCell33.StylePriority.UseBorders = false;
            this.xrTableCell33.StylePriority.UseBorderWidth = false;
            this.xrTableCell33.StylePriority.UseFont = false;
            this.xrTableCell33.StylePriority.UsePadding = false;
            this.xrTableCell33.StylePriority.UseTextAlignment = false;
            this.xrTableCell33.Text = "배 송 처 : ";
            this.xrTableCell33.TextAlignment = TextAlignment.MiddleLeft;
            this.xrTableCell33.Weight = 1.0361566679572527D;
            // 
            // c_addr
            // 
            this.c_addr.Borders = BorderSide.None;
            this.c_addr.BorderWidth = 1F;
            this.c_addr.Dpi = 100F;
            this.c_addr.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.c_addr.Name = "c_addr";
            this.c_addr.StylePriority.UseBorders = false;
            this.c_addr.StylePriority.UseBorderWidth = false;
            this.c_addr.StylePriority.UseFont = false;
            this.c_addr.StylePriority.UseTextAlignment = false;
            this.c_addr.TextAlignment = TextAlignment.MiddleLeft;
            this.c_addr.Weight = 4.077843151467514D;
            // 
            // xrTable16
            // 
            this.xrTable16.Dpi = 100F;
            this.xrTable16.LocationFloat = new DevExpress.Utils.PointFloat(342F, 45.99999F);
            this.xrTable16.Name = "xrTable16";
            this.xrTable16.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow7});
            this.xrTable16.SizeF = new SizeF(407.875F, 17.83331F);
            // 
            // xrTableRow7
            // 
            this.xrTableRow7.Cells.AddRange(new XRTableCell[] {
            this.rt_Oacount});
            this.xrTableRow7.Dpi = 100F;
            this.xrTableRow7.Name = "xrTableRow7";
            this.xrTableRow7.Weight = 1D;
            // 
            // rt_Oacount
            // 
            this.rt_Oacount.Borders = BorderSide.None;
            this.rt_Oacount.Dpi = 100F;
            this.rt_Oacount.Font = new Font("맑은 고딕", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.rt_Oacount.Name = "rt_Oacount";
            this.rt_Oacount.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.rt_Oacount.StylePriority.UseBorders = false;
            this.rt_Oacount.StylePriority.UseFont = false;
            this.rt_Oacount.StylePriority.UsePadding = false;
            this.rt_Oacount.StylePriority.UseTextAlignment = false;
            this.rt_Oacount.Text = "예 금 주 : 주식회사 샘플상사";
            this.rt_Oacount.TextAlignment = TextAlignment.MiddleLeft;
            this.rt_Oacount.Weight = 2.403025320712938D;
            // 
            // xrTable7
            // 
            this.xrTable7.Dpi = 100F;
            this.xrTable7.LocationFloat = new DevExpress.Utils.PointFloat(342F, 24F);
            this.xrTable7.Name = "xrTable7";
            this.xrTable7.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow6});
            this.xrTable7.SizeF = new SizeF(407.875F, 17.83331F);
            // 
            // xrTableRow6
            // 
            this.xrTableRow6.Cells.AddRange(new XRTableCell[] {
            this.rt_Oreceive});
            this.xrTableRow6.Dpi = 100F;
            this.xrTableRow6.Name = "xrTableRow6";
            this.xrTableRow6.Weight = 1D;
            // 
            // rt_Oreceive
            // 
            this.rt_Oreceive.Borders = BorderSide.None;
            this.rt_Oreceive.Dpi = 100F;
            this.rt_Oreceive.Font = new Font("맑은 고딕", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.rt_Oreceive.Name = "rt_Oreceive";
            this.rt_Oreceive.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.rt_Oreceive.StylePriority.UseBorders = false;
            this.rt_Oreceive.StylePriority.UseFont = false;
            this.rt_Oreceive.StylePriority.UsePadding = false;
            this.rt_Oreceive.StylePriority.UseTextAlignment = false;
            this.rt_Oreceive.Text = "입금계좌 : 국민은행 000000-00-000000 / 농협 000-0000-0000-00";
            this.rt_Oreceive.TextAlignment = TextAlignment.MiddleLeft;
            this.rt_Oreceive.Weight = 2.403025320712938D;
            // 
            // xrTable5
            // 
            this.xrTable5.Dpi = 100F;
            this.xrTable5.LocationFloat = new DevExpress.Utils.PointFloat(1.999998F, 45.99999F);
            this.xrTable5.Name = "xrTable5";
            this.xrTable5.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow5});
            this.xrTable5.SizeF = new SizeF(249.6668F, 17.83331F);
            // 
            // xrTableRow5
            // 
            this.xrTableRow5.Cells.AddRange(new XRTableCell[] {
            this.rh_OTel});
            this.xrTableRow5.Dpi = 100F;
            this.xrTableRow5.Name = "xrTableRow5";
            this.xrTableRow5.Weight = 1D;
            // 
            // rh_OTel
            // 
            this.rh_OTel.Borders = BorderSide.None;
            this.rh_OTel.Dpi = 100F;
            this.rh_OTel.Font = new Font("맑은 고딕", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.rh_OTel.Name = "rh_OTel";
            this.rh_OTel.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.rh_OTel.StylePriority.UseBorders = false;
            this.rh_OTel.StylePriority.UseFont = false;
            this.rh_OTel.StylePriority.UsePadding = false;
            this.rh_OTel.StylePriority.UseTextAlignment = false;
            this.rh_OTel.Text = "TEL : 0000-0000 FAX:(000)000-0000";
            this.rh_OTel.TextAlignment = TextAlignment.MiddleLeft;
            this.rh_OTel.Weight = 2.403025320712938D;
            // 
            // xrTable15
            // 
            this.xrTable15.Dpi = 100F;
            this.xrTable15.LocationFloat = new DevExpress.Utils.PointFloat(612F, 3F);
            this.xrTable15.Name = "xrTable15";
            this.xrTable15.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.xrTable15.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow23});
            this.xrTable15.SizeF = new SizeF(134.4531F, 17.83331F);
            this.xrTable15.StylePriority.UsePadding = false;
            this.xrTable15.StylePriority.UseTextAlignment = false;
            this.xrTable15.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrTableRow23
            // 
            this.xrTableRow23.Cells.AddRange(new XRTableCell[] {
            this.rh_now});
            this.xrTableRow23.Dpi = 100F;
            this.xrTableRow23.Name = "xrTableRow23";
            this.xrTableRow23.Weight = 1D;
            // 
            // rh_now
            // 
            this.rh_now.Borders = BorderSide.None;
            this.rh_now.Dpi = 100F;
            this.rh_now.Font = new Font("맑은 고딕", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.rh_now.Name = "rh_now";
            this.rh_now.StylePriority.UseBorders = false;
            this.rh_now.StylePriority.UseFont = false;
            this.rh_now.StylePriority.UseTextAlignment = false;
            this.rh_now.Text = "2021-04-22 15:06";
            this.rh_now.TextAlignment = TextAlignment.MiddleLeft;
            this.rh_now.Weight = 2.403025320712938D;
            // 
            // xrTable14
            // 
            this.xrTable14.Dpi = 100F;
            this.xrTable14.LocationFloat = new DevExpress.Utils.PointFloat(205.7863F, 123F);
            this.xrTable14.Name = "xrTable14";
            this.xrTable14.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow22});
            this.xrTable14.SizeF = new SizeF(345.9577F, 17.83331F);
            this.xrTable14.StylePriority.UseTextAlignment = false;
            this.xrTable14.TextAlignment = TextAlignment.MiddleCenter;
            // 
            // xrTableRow22
            // 
            this.xrTableRow22.Cells.AddRange(new XRTableCell[] {
            this.rh_temp});
            this.xrTableRow22.Dpi = 100F;
            this.xrTableRow22.Name = "xrTableRow22";
            this.xrTableRow22.Weight = 1D;
            // 
            // rh_temp
            // 
            this.rh_temp.Borders = BorderSide.None;
            this.rh_temp.Dpi = 100F;
            this.rh_temp.Font = new Font("맑은 고딕", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.rh_temp.Name = "rh_temp";
            this.rh_temp.StylePriority.UseBorders = false;
            this.rh_temp.StylePriority.UseFont = false;
            this.rh_temp.StylePriority.UseTextAlignment = false;
            this.rh_temp.Text = "(공급자보관용)";
            this.rh_temp.TextAlignment = TextAlignment.MiddleCenter;
            this.rh_temp.Weight = 2.403025320712938D;
            // 
            // xrTable11
            // 
            this.xrTable11.Dpi = 100F;
            this.xrTable11.LocationFloat = new DevExpress.Utils.PointFloat(538.9103F, 3.000005F);
            this.xrTable11.Name = "xrTable11";
            this.xrTable11.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow19});
            this.xrTable11.SizeF = new SizeF(70.32056F, 17.83331F);
            this.xrTable11.StylePriority.UseTextAlignment = false;
            this.xrTable11.TextAlignment = TextAlignment.MiddleCenter;
            // 
            // xrTableRow19
            // 
            this.xrTableRow19.Cells.AddRange(new XRTableCell[] {
            this.xrTableCell6});
            this.xrTableRow19.Dpi = 100F;
            this.xrTableRow19.Name = "xrTableRow19";
            this.xrTableRow19.Weight = 1D;
            // 
            // xrTableCell6
            // 
            this.xrTableCell6.Borders = BorderSide.None;
            this.xrTableCell6.Dpi = 100F;
            this.xrTableCell6.Font = new Font("맑은 고딕", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell6.Name = "xrTableCell6";
            this.xrTableCell6.StylePriority.UseBorders = false;
            this.xrTableCell6.StylePriority.UseFont = false;
            this.xrTableCell6.StylePriority.UseTextAlignment = false;
            this.xrTableCell6.Text = "발생일시 : ";
            this.xrTableCell6.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell6.Weight = 2.403025320712938D;
            // 
            // xrTable10
            // 
            this.xrTable10.Dpi = 100F;
            this.xrTable10.Font = new Font("맑은 고딕", 30F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTable10.LocationFloat = new DevExpress.Utils.PointFloat(0F, 116F);
            this.xrTable10.Name = "xrTable10";
            this.xrTable10.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow16});
            this.xrTable10.SizeF = new SizeF(750F, 4F);
            this.xrTable10.StylePriority.UseFont = false;
            // 
            // xrTableRow16
            // 
            this.xrTableRow16.Cells.AddRange(new XRTableCell[] {
            this.xrLine2});
            this.xrTableRow16.Dpi = 100F;
            this.xrTableRow16.Name = "xrTableRow16";
            this.xrTableRow16.Weight = 1D;
            // 
            // xrLine2
            // 
            this.xrLine2.Borders = BorderSide.Top | BorderSide.Bottom;
            this.xrLine2.Dpi = 100F;
            this.xrLine2.Font = new Font("맑은 고딕", 20.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrLine2.Name = "xrLine2";
            this.xrLine2.StylePriority.UseBorders = false;
            this.xrLine2.StylePriority.UseFont = false;
            this.xrLine2.StylePriority.UseTextAlignment = false;
            this.xrLine2.TextAlignment = TextAlignment.TopCenter;
            this.xrLine2.Weight = 0.9702457956015524D;
            // 
            // xrTable9
            // 
            this.xrTable9.Dpi = 100F;
            this.xrTable9.Font = new Font("맑은 고딕", 30F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTable9.LocationFloat = new DevExpress.Utils.PointFloat(0F, 67.83332F);
            this.xrTable9.Name = "xrTable9";
            this.xrTable9.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow15});
            this.xrTable9.SizeF = new SizeF(750F, 4F);
            this.xrTable9.StylePriority.UseFont = false;
            // 
            // xrTableRow15
            // 
            this.xrTableRow15.Cells.AddRange(new XRTableCell[] {
            this.xrLine1});
            this.xrTableRow15.Dpi = 100F;
            this.xrTableRow15.Name = "xrTableRow15";
            this.xrTableRow15.Weight = 1D;
            // 
            // xrLine1
            // 
            this.xrLine1.Borders = BorderSide.Top | BorderSide.Bottom;
            this.xrLine1.Dpi = 100F;
            this.xrLine1.Font = new Font("맑은 고딕", 20.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrLine1.Name = "xrLine1";
            this.xrLine1.StylePriority.UseBorders = false;
            this.xrLine1.StylePriority.UseFont = false;
            this.xrLine1.StylePriority.UseTextAlignment = false;
            this.xrLine1.TextAlignment = TextAlignment.TopCenter;
            this.xrLine1.Weight = 0.9702457956015524D;
            // 
            // xrTable8
            // 
            this.xrTable8.Dpi = 100F;
            this.xrTable8.LocationFloat = new DevExpress.Utils.PointFloat(1.999998F, 24F);
            this.xrTable8.Name = "xrTable8";
            this.xrTable8.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow18});
            this.xrTable8.SizeF = new SizeF(249.6668F, 17.83331F);
            // 
            // xrTableRow18
            // 
            this.xrTableRow18.Cells.AddRange(new XRTableCell[] {
            this.rh_Otitle});
            this.xrTableRow18.Dpi = 100F;
            this.xrTableRow18.Name = "xrTableRow18";
            this.xrTableRow18.Weight = 1D;
            // 
            // rh_Otitle
            // 
            this.rh_Otitle.Borders = BorderSide.None;
            this.rh_Otitle.Dpi = 100F;
            this.rh_Otitle.Font = new Font("맑은 고딕", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.rh_Otitle.Name = "rh_Otitle";
            this.rh_Otitle.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.rh_Otitle.StylePriority.UseBorders = false;
            this.rh_Otitle.StylePriority.UseFont = false;
            this.rh_Otitle.StylePriority.UsePadding = false;
            this.rh_Otitle.StylePriority.UseTextAlignment = false;
            this.rh_Otitle.Text = "네이버검색 : 샘플상사";
            this.rh_Otitle.TextAlignment = TextAlignment.MiddleLeft;
            this.rh_Otitle.Weight = 2.403025320712938D;
            // 
            // xrTable1
            // 
            this.xrTable1.Dpi = 100F;
            this.xrTable1.Font = new Font("맑은 고딕", 30F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(203F, 76.83332F);
            this.xrTable1.Name = "xrTable1";
            this.xrTable1.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow1});
            this.xrTable1.SizeF = new SizeF(348.744F, 34.37501F);
            this.xrTable1.StylePriority.UseFont = false;
            // 
            // xrTableRow1
            // 
            this.xrTableRow1.Cells.AddRange(new XRTableCell[] {
            this.Cell_Title});
            this.xrTableRow1.Dpi = 100F;
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Weight = 1D;
            // 
            // Cell_Title
            // 
            this.Cell_Title.Borders = BorderSide.None;
            this.Cell_Title.Dpi = 100F;
            this.Cell_Title.Font = new Font("맑은 고딕", 18F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.Cell_Title.Name = "Cell_Title";
            this.Cell_Title.StylePriority.UseBorders = false;
            this.Cell_Title.StylePriority.UseFont = false;
            this.Cell_Title.StylePriority.UseTextAlignment = false;
            this.Cell_Title.Text = "거 래 명 세 서";
            this.Cell_Title.TextAlignment = TextAlignment.TopCenter;
            this.Cell_Title.Weight = 0.9702457956015524D;
            // 
            // xrControlStyle1
            // 
            this.xrControlStyle1.Name = "xrControlStyle1";
            this.xrControlStyle1.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            // 
            // xrControlStyle2
            // 
            this.xrControlStyle2.BackColor = Color.Gainsboro;
            this.xrControlStyle2.Name = "xrControlStyle2";
            this.xrControlStyle2.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            // 
            // PageHeader
            // 
            this.PageHeader.Controls.AddRange(new XRControl[] {
            this.xrTable18,
            this.xrTable4});
            this.PageHeader.Dpi = 100F;
            this.PageHeader.HeightF = 23.45833F;
            this.PageHeader.Name = "PageHeader";
            // 
            // xrTable18
            // 
            this.xrTable18.Dpi = 100F;
            this.xrTable18.Font = new Font("맑은 고딕", 30F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTable18.LocationFloat = new DevExpress.Utils.PointFloat(3.000002F, 20.49999F);
            this.xrTable18.Name = "xrTable18";
            this.xrTable18.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow13});
            this.xrTable18.SizeF = new SizeF(744.9998F, 2.95834F);
            this.xrTable18.StylePriority.UseFont = false;
            // 
            // xrTableRow13
            // 
            this.xrTableRow13.Cells.AddRange(new XRTableCell[] {
            this.xrTableCell29});
            this.xrTableRow13.Dpi = 100F;
            this.xrTableRow13.Name = "xrTableRow13";
            this.xrTableRow13.Weight = 1D;
            // 
            // xrTableCell29
            // 
            this.xrTableCell29.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell29.Dpi = 100F;
            this.xrTableCell29.Font = new Font("맑은 고딕", 20.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell29.Name = "xrTableCell29";
            this.xrTableCell29.StylePriority.UseBorders = false;
            this.xrTableCell29.StylePriority.UseFont = false;
            this.xrTableCell29.StylePriority.UseTextAlignment = false;
            this.xrTableCell29.TextAlignment = TextAlignment.TopCenter;
            this.xrTableCell29.Weight = 0.9702457956015524D;
            // 
            // xrTable4
            // 
            this.xrTable4.Borders = BorderSide.All;
            this.xrTable4.Dpi = 100F;
            this.xrTable4.LocationFloat = new DevExpress.Utils.PointFloat(3.000005F, 0F);
            this.xrTable4.Name = "xrTable4";
            this.xrTable4.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow3});
            this.xrTable4.SizeF = new SizeF(744.9998F, 21.04167F);
            this.xrTable4.StylePriority.UseBorders = false;
            // 
            // xrTableRow3
            // 
            this.xrTableRow3.Cells.AddRange(new XRTableCell[] {
            this.xrTableCell1,
            this.xrTableCell11,
            this.xrTableCell10,
            this.xrTableCell2,
            this.xrTableCell13,
            this.xrTableCell28,
            this.xrTableCell3});
            this.xrTableRow3.Dpi = 100F;
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.Weight = 0.8347828574337264D;
            // 
            // xrTableCell1
            // 
            this.xrTableCell1.Borders = BorderSide.All;
            this.xrTableCell1.BorderWidth = 1F;
            this.xrTableCell1.Dpi = 100F;
            this.xrTableCell1.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell1.Name = "xrTableCell1";
            this.xrTableCell1.StylePriority.UseBorders = false;
            this.xrTableCell1.StylePriority.UseBorderWidth = false;
            this.xrTableCell1.StylePriority.UseFont = false;
            this.xrTableCell1.StylePriority.UseTextAlignment = false;
            this.xrTableCell1.Text = "No.";
            this.xrTableCell1.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell1.Weight = 0.517095530014757D;
            // 
            // xrTableCell11
            // 
            this.xrTableCell11.Borders = BorderSide.All;
            this.xrTableCell11.BorderWidth = 1F;
            this.xrTableCell11.Dpi = 100F;
            this.xrTableCell11.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell11.Name = "xrTableCell11";
            this.xrTableCell11.StylePriority.UseBorders = false;
            this.xrTableCell11.StylePriority.UseBorderWidth = false;
            this.xrTableCell11.StylePriority.UseFont = false;
            this.xrTableCell11.StylePriority.UseTextAlignment = false;
            this.xrTableCell11.Text = "품 명";
            this.xrTableCell11.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell11.Weight = 3.6945212717460034D;
            // 
            // xrTableCell10
            // 
            this.xrTableCell10.Borders = BorderSide.All;
            this.xrTableCell10.BorderWidth = 1F;
            this.xrTableCell10.Dpi = 100F;
            this.xrTableCell10.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell10.Name = "xrTableCell10";
            this.xrTableCell10.StylePriority.UseBorders = false;
            this.xrTableCell10.StylePriority.UseBorderWidth = false;
            this.xrTableCell10.StylePriority.UseFont = false;
            this.xrTableCell10.StylePriority.UseTextAlignment = false;
            this.xrTableCell10.Text = "수 량";
            this.xrTableCell10.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell10.Weight = 0.8620196951912531D;
            // 
            // xrTableCell2
            // 
            this.xrTableCell2.Borders = BorderSide.All;
            this.xrTableCell2.BorderWidth = 1F;
            this.xrTableCell2.Dpi = 100F;
            this.xrTableCell2.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell2.Multiline = true;
            this.xrTableCell2.Name = "xrTableCell2";
            this.xrTableCell2.StylePriority.UseBorders = false;
            this.xrTableCell2.StylePriority.UseBorderWidth = false;
            this.xrTableCell2.StylePriority.UseFont = false;
            this.xrTableCell2.StylePriority.UseTextAlignment = false;
            this.xrTableCell2.Text = "규 격";
            this.xrTableCell2.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell2.Weight = 1.1375532604631486D;
            // 
            // xrTableCell13
            // 
            this.xrTableCell13.Borders = BorderSide.All;
            this.xrTableCell13.BorderWidth = 1F;
            this.xrTableCell13.Dpi = 100F;
            this.xrTableCell13.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell13.Name = "xrTableCell13";
            this.xrTableCell13.StylePriority.UseBorders = false;
            this.xrTableCell13.StylePriority.UseBorderWidth = false;
            this.xrTableCell13.StylePriority.UseFont = false;
            this.xrTableCell13.StylePriority.UseTextAlignment = false;
            this.xrTableCell13.Text = "단 가";
            this.xrTableCell13.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell13.Weight = 0.9231456686845632D;
            // 
            // xrTableCell28
            // 
            this.xrTableCell28.Borders = BorderSide.All;
            this.xrTableCell28.BorderWidth = 1F;
            this.xrTableCell28.Dpi = 100F;
            this.xrTableCell28.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell28.Name = "xrTableCell28";
            this.xrTableCell28.StylePriority.UseBorders = false;
            this.xrTableCell28.StylePriority.UseBorderWidth = false;
            this.xrTableCell28.StylePriority.UseFont = false;
            this.xrTableCell28.StylePriority.UseTextAlignment = false;
            this.xrTableCell28.Text = "금 액";
            this.xrTableCell28.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell28.Weight = 1.664012661179021D;
            // 
            // xrTableCell3
            // 
            this.xrTableCell3.Borders = BorderSide.All;
            this.xrTableCell3.BorderWidth = 1F;
            this.xrTableCell3.Dpi = 100F;
            this.xrTableCell3.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell3.Name = "xrTableCell3";
            this.xrTableCell3.StylePriority.UseBorders = false;
            this.xrTableCell3.StylePriority.UseBorderWidth = false;
            this.xrTableCell3.StylePriority.UseFont = false;
            this.xrTableCell3.StylePriority.UseTextAlignment = false;
            this.xrTableCell3.Text = "비 고";
            this.xrTableCell3.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell3.Weight = 0.9135546243204216D;
            // 
            // DetailReport
            // 
            this.DetailReport.Bands.AddRange(new Band[] {
            this.Detail1,
            this.GroupHeader1});
            this.DetailReport.Dpi = 100F;
            this.DetailReport.Level = 0;
            this.DetailReport.Name = "DetailReport";
            // 
            // Detail1
            // 
            this.Detail1.Controls.AddRange(new XRControl[] {
            this.xrTable2});
            this.Detail1.Dpi = 100F;
            this.Detail1.HeightF = 17F;
            this.Detail1.Name = "Detail1";
            // 
            // xrTable2
            // 
            this.xrTable2.Dpi = 100F;
            this.xrTable2.Font = new Font("굴림", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.xrTable2.LocationFloat = new DevExpress.Utils.PointFloat(3.000001F, 0F);
            this.xrTable2.Name = "xrTable2";
            this.xrTable2.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow2});
            this.xrTable2.SizeF = new SizeF(744.9999F, 17F);
            this.xrTable2.StylePriority.UseFont = false;
            // 
            // xrTableRow2
            // 
            this.xrTableRow2.Cells.AddRange(new XRTableCell[] {
            this.rownum,
            this.pname,
            this.xrTableCell7,
            this.qty,
            this.xrTableCell8,
            this.pnorm,
            this.price,
            this.tot_amt,
            this.remarks});
            this.xrTableRow2.Dpi = 100F;
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.Weight = 0.7513045747523188D;
            // 
            // rownum
            // 
            this.rownum.Borders = BorderSide.Left | BorderSide.Bottom;
            this.rownum.BorderWidth = 1F;
            this.rownum.Dpi = 100F;
            this.rownum.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.rownum.Name = "rownum";
            this.rownum.StylePriority.UseBorders = false;
            this.rownum.StylePriority.UseBorderWidth = false;
            this.rownum.StylePriority.UseFont = false;
            this.rownum.StylePriority.UseTextAlignment = false;
            this.rownum.TextAlignment = TextAlignment.MiddleLeft;
            this.rownum.Weight = 0.4325340276398955D;
            // 
            // pname
            // 
            this.pname.Borders = BorderSide.Bottom;
            this.pname.BorderWidth = 1F;
            this.pname.Dpi = 100F;
            this.pname.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.pname.Name = "pname";
            this.pname.StylePriority.UseBorders = false;
            this.pname.StylePriority.UseBorderWidth = false;
            this.pname.StylePriority.UseFont = false;
            this.pname.StylePriority.UseTextAlignment = false;
            this.pname.TextAlignment = TextAlignment.MiddleLeft;
            this.pname.Weight = 3.1139938223071817D;
            // 
            // xrTableCell7
            // 
            this.xrTableCell7.Borders = BorderSide.Bottom;
            this.xrTableCell7.BorderWidth = 1F;
            this.xrTableCell7.Dpi = 100F;
            this.xrTableCell7.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell7.Name = "xrTableCell7";
            this.xrTableCell7.StylePriority.UseBorders = false;
            this.xrTableCell7.StylePriority.UseBorderWidth = false;
            this.xrTableCell7.StylePriority.UseFont = false;
            this.xrTableCell7.StylePriority.UseTextAlignment = false;
            this.xrTableCell7.Text = "[";
            this.xrTableCell7.TextAlignment = TextAlignment.MiddleRight;
            this.xrTableCell7.Weight = 0.07236231009637711D;
            // 
            // qty
            // 
            this.qty.Borders = BorderSide.Bottom;
            this.qty.BorderWidth = 1F;
            this.qty.Dpi = 100F;
            this.qty.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.qty.Name = "qty";
            this.qty.StylePriority.UseBorders = false;
            this.qty.StylePriority.UseBorderWidth = false;
            this.qty.StylePriority.UseFont = false;
            this.qty.StylePriority.UseTextAlignment = false;
            this.qty.TextAlignment = TextAlignment.MiddleCenter;
            this.qty.Weight = 0.5810602516648704D;
            // 
            // xrTableCell8
            // 
            this.xrTableCell8.Borders = BorderSide.Bottom;
            this.xrTableCell8.BorderWidth = 1F;
            this.xrTableCell8.Dpi = 100F;
            this.xrTableCell8.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell8.Name = "xrTableCell8";
            this.xrTableCell8.StylePriority.UseBorders = false;
            this.xrTableCell8.StylePriority.UseBorderWidth = false;
            this.xrTableCell8.StylePriority.UseFont = false;
            this.xrTableCell8.StylePriority.UseTextAlignment = false;
            this.xrTableCell8.Text = "]";
            this.xrTableCell8.TextAlignment = TextAlignment.MiddleLeft;
            this.xrTableCell8.Weight = 0.07246851869148009D;
            // 
            // pnorm
            // 
            this.pnorm.Borders = BorderSide.Bottom;
            this.pnorm.BorderWidth = 1F;
            this.pnorm.CanGrow = false;
            this.pnorm.Dpi = 100F;
            this.pnorm.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.pnorm.Name = "pnorm";
            this.pnorm.StylePriority.UseBorders = false;
            this.pnorm.StylePriority.UseBorderWidth = false;
            this.pnorm.StylePriority.UseFont = false;
            this.pnorm.StylePriority.UseTextAlignment = false;
            this.pnorm.TextAlignment = TextAlignment.MiddleRight;
            this.pnorm.Weight = 0.957913699872849D;
            // 
            // price
            // 
            this.price.Borders = BorderSide.Bottom;
            this.price.BorderWidth = 1F;
            this.price.CanGrow = false;
            this.price.Dpi = 100F;
            this.price.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.price.Name = "price";
            this.price.StylePriority.UseBorders = false;
            this.price.StylePriority.UseBorderWidth = false;
            this.price.StylePriority.UseFont = false;
            this.price.StylePriority.UseTextAlignment = false;
            this.price.TextAlignment = TextAlignment.MiddleRight;
            this.price.Weight = 0.7934934033337177D;
            // 
            // tot_amt
            // 
            this.tot_amt.Borders = BorderSide.Bottom;
            this.tot_amt.BorderWidth = 1F;
            this.tot_amt.CanGrow = false;
            this.tot_amt.Dpi = 100F;
            this.tot_amt.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tot_amt.Name = "tot_amt";
            this.tot_amt.StylePriority.UseBorders = false;
            this.tot_amt.StylePriority.UseBorderWidth = false;
            this.tot_amt.StylePriority.UseFont = false;
            this.tot_amt.StylePriority.UseTextAlignment = false;
            this.tot_amt.TextAlignment = TextAlignment.MiddleRight;
            this.tot_amt.Weight = 1.3851061463988479D;
            // 
            // remarks
            // 
            this.remarks.Borders = BorderSide.Right | BorderSide.Bottom;
            this.remarks.BorderWidth = 1F;
            this.remarks.CanGrow = false;
            this.remarks.Dpi = 100F;
            this.remarks.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.remarks.Name = "remarks";
            this.remarks.StylePriority.UseBorders = false;
            this.remarks.StylePriority.UseBorderWidth = false;
            this.remarks.StylePriority.UseFont = false;
            this.remarks.StylePriority.UseTextAlignment = false;
            this.remarks.TextAlignment = TextAlignment.MiddleLeft;
            this.remarks.Weight = 0.7692889929541153D;
            // 
            // GroupHeader1
            // 
            this.GroupHeader1.Controls.AddRange(new XRControl[] {
            this.xrTable3});
            this.GroupHeader1.Dpi = 100F;
            this.GroupHeader1.GroupFields.AddRange(new GroupField[] {
            new GroupField("", XRColumnSortOrder.Ascending)});
            this.GroupHeader1.HeightF = 17F;
            this.GroupHeader1.Name = "GroupHeader1";
            // 
            // xrTable3
            // 
            this.xrTable3.BackColor = Color.Transparent;
            this.xrTable3.Dpi = 100F;
            this.xrTable3.Font = new Font("굴림", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.xrTable3.LocationFloat = new DevExpress.Utils.PointFloat(3.000002F, 0F);
            this.xrTable3.Name = "xrTable3";
            this.xrTable3.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow4});
            this.xrTable3.SizeF = new SizeF(744.9998F, 17F);
            this.xrTable3.StylePriority.UseBackColor = false;
            this.xrTable3.StylePriority.UseFont = false;
            // 
            // xrTableRow4
            // 
            this.xrTableRow4.Cells.AddRange(new XRTableCell[] {
            this.pc_name});
            this.xrTableRow4.Dpi = 100F;
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.Weight = 0.7513045747523188D;
            // 
            // pc_name
            // 
            this.pc_name.BackColor = SystemColors.GradientInactiveCaption;
            this.pc_name.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.pc_name.BorderWidth = 1F;
            this.pc_name.CanGrow = false;
            this.pc_name.Dpi = 100F;
            this.pc_name.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.pc_name.Name = "pc_name";
            this.pc_name.StylePriority.UseBackColor = false;
            this.pc_name.StylePriority.UseBorders = false;
            this.pc_name.StylePriority.UseBorderWidth = false;
            this.pc_name.StylePriority.UseFont = false;
            this.pc_name.StylePriority.UseTextAlignment = false;
            xrSummary1.Func = SummaryFunc.Custom;
            this.pc_name.Summary = xrSummary1;
            this.pc_name.TextAlignment = TextAlignment.MiddleLeft;
            this.pc_name.Weight = 5.138472800127525D;
            // 
            // PageFooter
            // 
            this.PageFooter.Controls.AddRange(new XRControl[] {
            this.xrTable19,
            this.xrTable12,
            this.xrPageInfo1});
            this.PageFooter.Dpi = 100F;
            this.PageFooter.HeightF = 65.8333F;
            this.PageFooter.Name = "PageFooter";
            // 
            // xrTable19
            // 
            this.xrTable19.Borders = BorderSide.All;
            this.xrTable19.Dpi = 100F;
            this.xrTable19.LocationFloat = new DevExpress.Utils.PointFloat(3F, 0F);
            this.xrTable19.Name = "xrTable19";
            this.xrTable19.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow21,
            this.xrTableRow24});
            this.xrTable19.SizeF = new SizeF(743.4532F, 42.08334F);
            this.xrTable19.StylePriority.UseBorders = false;
            // 
            // xrTableRow21
            // 
            this.xrTableRow21.Cells.AddRange(new XRTableCell[] {
            this.xrTableCell14,
            this.xrTableCell19,
            this.xrTableCell21,
            this.xrTableCell22,
            this.xrTableCell34});
            this.xrTableRow21.Dpi = 100F;
            this.xrTableRow21.Name = "xrTableRow21";
            this.xrTableRow21.Weight = 0.8347828574337264D;
            // 
            // xrTableCell14
            // 
            this.xrTableCell14.Borders = BorderSide.All;
            this.xrTableCell14.BorderWidth = 1F;
            this.xrTableCell14.Dpi = 100F;
            this.xrTableCell14.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell14.Name = "xrTableCell14";
            this.xrTableCell14.StylePriority.UseBorders = false;
            this.xrTableCell14.StylePriority.UseBorderWidth = false;
            this.xrTableCell14.StylePriority.UseFont = false;
            this.xrTableCell14.StylePriority.UseTextAlignment = false;
            this.xrTableCell14.Text = "전미수액";
            this.xrTableCell14.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell14.Weight = 0.5067044796883969D;
            // 
            // xrTableCell19
            // 
            this.xrTableCell19.Borders = BorderSide.All;
            this.xrTableCell19.BorderWidth = 1F;
            this.xrTableCell19.Dpi = 100F;
            this.xrTableCell19.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell19.Name = "xrTableCell19";
            this.xrTableCell19.StylePriority.UseBorders = false;
            this.xrTableCell19.StylePriority.UseBorderWidth = false;
            this.xrTableCell19.StylePriority.UseFont = false;
            this.xrTableCell19.StylePriority.UseTextAlignment = false;
            this.xrTableCell19.Text = "금일합계";
            this.xrTableCell19.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell19.Weight = 0.5170955898707188D;
            // 
            // xrTableCell21
            // 
            this.xrTableCell21.Borders = BorderSide.All;
            this.xrTableCell21.BorderWidth = 1F;
            this.xrTableCell21.Dpi = 100F;
            this.xrTableCell21.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell21.Name = "xrTableCell21";
            this.xrTableCell21.StylePriority.UseBorders = false;
            this.xrTableCell21.StylePriority.UseBorderWidth = false;
            this.xrTableCell21.StylePriority.UseFont = false;
            this.xrTableCell21.StylePriority.UseTextAlignment = false;
            this.xrTableCell21.Text = "입금액";
            this.xrTableCell21.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell21.Weight = 0.5170953476713533D;
            // 
            // xrTableCell22
            // 
            this.xrTableCell22.Borders = BorderSide.All;
            this.xrTableCell22.BorderWidth = 1F;
            this.xrTableCell22.Dpi = 100F;
            this.xrTableCell22.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell22.Multiline = true;
            this.xrTableCell22.Name = "xrTableCell22";
            this.xrTableCell22.StylePriority.UseBorders = false;
            this.xrTableCell22.StylePriority.UseBorderWidth = false;
            this.xrTableCell22.StylePriority.UseFont = false;
            this.xrTableCell22.StylePriority.UseTextAlignment = false;
            this.xrTableCell22.Text = "총계";
            this.xrTableCell22.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell22.Weight = 0.5170953813251442D;
            // 
            // xrTableCell34
            // 
            this.xrTableCell34.Borders = BorderSide.All;
            this.xrTableCell34.BorderWidth = 1F;
            this.xrTableCell34.Dpi = 100F;
            this.xrTableCell34.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell34.Name = "xrTableCell34";
            this.xrTableCell34.StylePriority.UseBorders = false;
            this.xrTableCell34.StylePriority.UseBorderWidth = false;
            this.xrTableCell34.StylePriority.UseFont = false;
            this.xrTableCell34.StylePriority.UseTextAlignment = false;
            this.xrTableCell34.Text = "확인";
            this.xrTableCell34.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell34.Weight = 0.5170956919057392D;
            // 
            // xrTableRow24
            // 
            this.xrTableRow24.Cells.AddRange(new XRTableCell[] {
            this.txt_BeforeRecvbl,
            this.txt_TotalAmount,
            this.txt_ReceiveTotal,
            this.txt_Recvbl,
            this.xrTableCell38});
            this.xrTableRow24.Dpi = 100F;
            this.xrTableRow24.Name = "xrTableRow24";
            this.xrTableRow24.Weight = 0.8347828574337264D;
            // 
            // txt_BeforeRecvbl
            // 
            this.txt_BeforeRecvbl.Borders = BorderSide.All;
            this.txt_BeforeRecvbl.BorderWidth = 1F;
            this.txt_BeforeRecvbl.Dpi = 100F;
            this.txt_BeforeRecvbl.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.txt_BeforeRecvbl.Name = "txt_BeforeRecvbl";
            this.txt_BeforeRecvbl.Padding = new PaddingInfo(0, 1, 0, 0, 100F);
            this.txt_BeforeRecvbl.StylePriority.UseBorders = false;
            this.txt_BeforeRecvbl.StylePriority.UseBorderWidth = false;
            this.txt_BeforeRecvbl.StylePriority.UseFont = false;
            this.txt_BeforeRecvbl.StylePriority.UsePadding = false;
            this.txt_BeforeRecvbl.StylePriority.UseTextAlignment = false;
            this.txt_BeforeRecvbl.TextAlignment = TextAlignment.MiddleRight;
            this.txt_BeforeRecvbl.Weight = 0.5067044796883969D;
            // 
            // txt_TotalAmount
            // 
            this.txt_TotalAmount.Borders = BorderSide.All;
            this.txt_TotalAmount.BorderWidth = 1F;
            this.txt_TotalAmount.Dpi = 100F;
            this.txt_TotalAmount.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.txt_TotalAmount.Name = "txt_TotalAmount";
            this.txt_TotalAmount.Padding = new PaddingInfo(0, 1, 0, 0, 100F);
            this.txt_TotalAmount.StylePriority.UseBorders = false;
            this.txt_TotalAmount.StylePriority.UseBorderWidth = false;
            this.txt_TotalAmount.StylePriority.UseFont = false;
            this.txt_TotalAmount.StylePriority.UsePadding = false;
            this.txt_TotalAmount.StylePriority.UseTextAlignment = false;
            this.txt_TotalAmount.TextAlignment = TextAlignment.MiddleRight;
            this.txt_TotalAmount.Weight = 0.5170955898707188D;
            // 
            // txt_ReceiveTotal
            // 
            this.txt_ReceiveTotal.Borders = BorderSide.All;
            this.txt_ReceiveTotal.BorderWidth = 1F;
            this.txt_ReceiveTotal.Dpi = 100F;
            this.txt_ReceiveTotal.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.txt_ReceiveTotal.Name = "txt_ReceiveTotal";
            this.txt_ReceiveTotal.Padding = new PaddingInfo(0, 1, 0, 0, 100F);
            this.txt_ReceiveTotal.StylePriority.UseBorders = false;
            this.txt_ReceiveTotal.StylePriority.UseBorderWidth = false;
            this.txt_ReceiveTotal.StylePriority.UseFont = false;
            this.txt_ReceiveTotal.StylePriority.UsePadding = false;
            this.txt_ReceiveTotal.StylePriority.UseTextAlignment = false;
            this.txt_ReceiveTotal.TextAlignment = TextAlignment.MiddleRight;
            this.txt_ReceiveTotal.Weight = 0.5170953476713533D;
            // 
            // txt_Recvbl
            // 
            this.txt_Recvbl.Borders = BorderSide.All;
            this.txt_Recvbl.BorderWidth = 1F;
            this.txt_Recvbl.Dpi = 100F;
            this.txt_Recvbl.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.txt_Recvbl.Name = "txt_Recvbl";
            this.txt_Recvbl.Padding = new PaddingInfo(0, 1, 0, 0, 100F);
            this.txt_Recvbl.StylePriority.UseBorders = false;
            this.txt_Recvbl.StylePriority.UseBorderWidth = false;
            this.txt_Recvbl.StylePriority.UseFont = false;
            this.txt_Recvbl.StylePriority.UsePadding = false;
            this.txt_Recvbl.StylePriority.UseTextAlignment = false;
            this.txt_Recvbl.TextAlignment = TextAlignment.MiddleRight;
            this.txt_Recvbl.Weight = 0.5170953813251442D;
            // 
            // xrTableCell38
            // 
            this.xrTableCell38.Borders = BorderSide.All;
            this.xrTableCell38.BorderWidth = 1F;
            this.xrTableCell38.Dpi = 100F;
            this.xrTableCell38.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.xrTableCell38.Name = "xrTableCell38";
            this.xrTableCell38.StylePriority.UseBorders = false;
            this.xrTableCell38.StylePriority.UseBorderWidth = false;
            this.xrTableCell38.StylePriority.UseFont = false;
            this.xrTableCell38.StylePriority.UseTextAlignment = false;
            this.xrTableCell38.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell38.Weight = 0.5170956919057392D;
            // 
            // xrTable12
            // 
            this.xrTable12.Dpi = 100F;
            this.xrTable12.LocationFloat = new DevExpress.Utils.PointFloat(322.7469F, 47.8333F);
            this.xrTable12.Name = "xrTable12";
            this.xrTable12.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow20});
            this.xrTable12.SizeF = new SizeF(55.73718F, 17.83331F);
            // 
            // xrTableRow20
            // 
            this.xrTableRow20.Cells.AddRange(new XRTableCell[] {
            this.xrTableCell9});
            this.xrTableRow20.Dpi = 100F;
            this.xrTableRow20.Name = "xrTableRow20";
            this.xrTableRow20.Weight = 1D;
            // 
            // xrTableCell9
            // 
            this.xrTableCell9.Borders = BorderSide.None;
            this.xrTableCell9.Dpi = 100F;
            this.xrTableCell9.Font = new Font("맑은 고딕", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell9.Name = "xrTableCell9";
            this.xrTableCell9.StylePriority.UseBorders = false;
            this.xrTableCell9.StylePriority.UseFont = false;
            this.xrTableCell9.StylePriority.UseTextAlignment = false;
            this.xrTableCell9.Text = "페이지 : ";
            this.xrTableCell9.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell9.Weight = 2.403025320712938D;
            // 
            // xrPageInfo1
            // 
            this.xrPageInfo1.Borders = BorderSide.None;
            this.xrPageInfo1.Dpi = 100F;
            this.xrPageInfo1.Font = new Font("맑은 고딕", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrPageInfo1.LocationFloat = new DevExpress.Utils.PointFloat(382.2532F, 47.8333F);
            this.xrPageInfo1.Name = "xrPageInfo1";
            this.xrPageInfo1.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.xrPageInfo1.SizeF = new SizeF(132.9999F, 18F);
            this.xrPageInfo1.StylePriority.UseBorders = false;
            this.xrPageInfo1.StylePriority.UseFont = false;
            this.xrPageInfo1.StylePriority.UsePadding = false;
            this.xrPageInfo1.StylePriority.UseTextAlignment = false;
            this.xrPageInfo1.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // IxradexReceiptReport
            // 
            this.Bands.AddRange(new Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.ReportHeader,
            this.PageHeader,
            this.DetailReport,
            this.PageFooter});
            this.Margins = new System.Drawing.Printing.Margins(38, 39, 23, 24);
            this.PageHeight = 1169;
            this.PageWidth = 827;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.StyleSheet.AddRange(new XRControlStyle[] {
            this.xrControlStyle1,
            this.xrControlStyle2});
            this.Version = "15.2";
            ((System.ComponentModel.ISupportInitialize)(this.xrTable17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable18)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell Cell_Title;
        private DevExpress.XtraReports.UI.XRTable xrTable8;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow18;
        private DevExpress.XtraReports.UI.XRTableCell rh_Otitle;
        private DevExpress.XtraReports.UI.XRControlStyle xrControlStyle1;
        private DevExpress.XtraReports.UI.XRControlStyle xrControlStyle2;
        private DevExpress.XtraReports.UI.XRTable xrTable9;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow15;
        private DevExpress.XtraReports.UI.XRTableCell xrLine1;
        private DevExpress.XtraReports.UI.XRTable xrTable10;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow16;
        private DevExpress.XtraReports.UI.XRTableCell xrLine2;
        private DevExpress.XtraReports.UI.XRTable xrTable11;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow19;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell6;
        private DevExpress.XtraReports.UI.XRTable xrTable14;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow22;
        private DevExpress.XtraReports.UI.XRTableCell rh_temp;
        private DevExpress.XtraReports.UI.XRTable xrTable15;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow23;
        private DevExpress.XtraReports.UI.XRTableCell rh_now;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport;
        private DevExpress.XtraReports.UI.DetailBand Detail1;
        private DevExpress.XtraReports.UI.XRTable xrTable2;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell pnorm;
        private DevExpress.XtraReports.UI.XRTableCell price;
        private DevExpress.XtraReports.UI.XRTableCell tot_amt;
        private DevExpress.XtraReports.UI.XRTableCell remarks;
        private DevExpress.XtraReports.UI.XRTable xrTable4;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell10;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell3;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.XRTable xrTable3;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
        private DevExpress.XtraReports.UI.XRTableCell pc_name;
        private DevExpress.XtraReports.UI.XRTable xrTable16;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow7;
        private DevExpress.XtraReports.UI.XRTableCell rt_Oacount;
        private DevExpress.XtraReports.UI.XRTable xrTable7;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        private DevExpress.XtraReports.UI.XRTableCell rt_Oreceive;
        private DevExpress.XtraReports.UI.XRTable xrTable5;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow5;
        private DevExpress.XtraReports.UI.XRTableCell rh_OTel;
        private DevExpress.XtraReports.UI.XRTable xrTable6;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow9;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell12;
        private DevExpress.XtraReports.UI.XRTableCell o_comp_sn;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
        private DevExpress.XtraReports.UI.XRTableCell o_comp_name;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell24;
        private DevExpress.XtraReports.UI.XRTableCell o_ceo_name;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow10;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell16;
        private DevExpress.XtraReports.UI.XRTableCell o_addr;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow11;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell20;
        private DevExpress.XtraReports.UI.XRTableCell o_biz_status;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell26;
        private DevExpress.XtraReports.UI.XRTableCell o_biz_item;
        private DevExpress.XtraReports.UI.XRTable xrTable17;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow14;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell15;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell17;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell18;
        private DevExpress.XtraReports.UI.XRTableCell m_remarks;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow17;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell23;
        private DevExpress.XtraReports.UI.XRTableCell rh_TotalSum;
        private DevExpress.XtraReports.UI.XRTable xrTable13;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow12;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell4;
        private DevExpress.XtraReports.UI.XRTable xrTable18;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow13;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell29;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell11;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell13;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell28;
        private DevExpress.XtraReports.UI.XRTableCell rownum;
        private DevExpress.XtraReports.UI.XRTableCell pname;
        private DevExpress.XtraReports.UI.XRTableCell qty;
        private DevExpress.XtraReports.UI.PageFooterBand PageFooter;
        private DevExpress.XtraReports.UI.XRTable xrTable12;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell9;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell7;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell31;
        private DevExpress.XtraReports.UI.XRTableCell dealdate;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell35;
        private DevExpress.XtraReports.UI.XRTableCell ccode1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell32;
        private DevExpress.XtraReports.UI.XRTableCell c_comp_name;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell30;
        private DevExpress.XtraReports.UI.XRTableCell c_telno;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell33;
        private DevExpress.XtraReports.UI.XRTableCell c_addr;
        private DevExpress.XtraReports.UI.XRTable xrTable19;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow21;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell14;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell19;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell21;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell22;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell34;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow24;
        private DevExpress.XtraReports.UI.XRTableCell txt_BeforeRecvbl;
        private DevExpress.XtraReports.UI.XRTableCell txt_TotalAmount;
        private DevExpress.XtraReports.UI.XRTableCell txt_ReceiveTotal;
        private DevExpress.XtraReports.UI.XRTableCell txt_Recvbl;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell38;
    }
}
