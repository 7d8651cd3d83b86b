using System.Drawing;

using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public partial class AllalorDeliveryRequest
    {
        private System.ComponentModel.IContainer components;
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private ReportHeaderBand ReportHeader;
        private XRTable xrTable1;
        private XRTableRow xrTableRow1;
        private XRTableCell Cell_Title;
        private XRControlStyle xrControlStyle1;
        private XRControlStyle xrControlStyle2;
        private PageHeaderBand PageHeader;
        private DetailReportBand DetailReport;
        private DetailBand Detail1;
        private XRTable xrTable2;
        private XRTableRow xrTableRow2;
        private XRTableCell vendor;
        private XRTableCell invoiceno_moto;
        private XRTableCell pname;
        private XRTableCell pnorm;
        private XRTable xrTable4;
        private XRTableRow xrTableRow3;
        private XRTableCell xrTableCell1;
        private XRTableCell xrTableCell10;
        private XRTableCell xrTableCell2;
        private XRTableCell xrTableCell3;
        private GroupHeaderBand GroupHeader1;
        private XRTable xrTable3;
        private XRTableRow xrTableRow4;
        private XRTableCell invoiceno_cnt;
        private XRTableCell group_qty2;
        private PageFooterBand PageFooter;
        private XRPageInfo xrPageInfo1;
        private XRTable xrTable7;
        private XRTableRow xrTableRow17;
        private XRTableCell xrTableCell41;
        private XRTableRow xrTableRow18;
        private XRTableCell rh_memo;
        private XRPictureBox xrPictureBox1;
        private XRTableCell xrTableCell43;
        private XRTableCell xrTableCell44;
        private XRTableCell qty;
        private XRTableCell deliverydate;
        private XRTable xrTable8;
        private XRTableRow xrTableRow19;
        private XRTableCell xrTableCell45;
        private XRControlStyle xrControlStyle3;
        private ReportFooterBand ReportFooter;
        private XRTable xrTable9;
        private XRTableRow xrTableRow20;
        private XRTableCell xrTableCell48;
        private XRTableCell xrTableCell49;
        private XRTableCell xrTableCell50;
        private XRTableCell xrTableCell51;
        private XRTableCell qty_sum;
        private XRTableCell xrTableCell53;
        private XRTableCell xrTableCell6;
        private GroupFooterBand GroupFooter1;
        private XRTable xrTable10;
        private XRTableRow xrTableRow21;
        private XRTableCell xrTableCell9;
        private XRTableCell xrTableCell13;
        private XRTableCell group_qty;
        private XRTableCell xrTableCell19;
        private XRTable xrTable19;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell8;
        private XRTableCell rh_O_addr;
        private XRTable xrTable20;
        private XRTableRow xrTableRow8;
        private XRTableCell xrTableCell12;
        private XRTableCell rh_O_Telno;
        private XRTable xrTable21;
        private XRTableRow xrTableRow9;
        private XRTableCell xrTableCell15;
        private XRTableCell rh_O_faxno;
        private XRTable xrTable22;
        private XRTableRow xrTableRow10;
        private XRTableCell xrTableCell18;
        private XRTableCell rh_O_email;
        private XRTable xrTable23;
        private XRTableRow xrTableRow29;
        private XRTableCell xrTableCell21;
        private XRTableCell rh_O_charge;
        private XRTable xrTable18;
        private XRTableRow xrTableRow6;
        private XRTableCell xrTableCell5;
        private XRTableCell rh_O_comp_name;
        private XRTable xrTable5;
        private XRTableRow xrTableRow5;
        private XRTableCell xrTableCell4;
        private XRTable xrTable17;
        private XRTableRow xrTableRow28;
        private XRTableCell xrTableCell52;
        private XRTableCell rh_C_charge;
        private XRTable xrTable16;
        private XRTableRow xrTableRow27;
        private XRTableCell xrTableCell46;
        private XRTableCell rh_C_email;
        private XRTable xrTable15;
        private XRTableRow xrTableRow26;
        private XRTableCell xrTableCell40;
        private XRTableCell rh_C_faxno;
        private XRTable xrTable14;
        private XRTableRow xrTableRow25;
        private XRTableCell xrTableCell34;
        private XRTableCell rh_C_Telno;
        private XRTable xrTable13;
        private XRTableRow xrTableRow24;
        private XRTableCell xrTableCell28;
        private XRTableCell rh_C_addr;
        private XRTable xrTable12;
        private XRTableRow xrTableRow23;
        private XRTableCell xrTableCell22;
        private XRTableCell rh_C_comp_name;
        private XRTable xrTable11;
        private XRTableRow xrTableRow22;
        private XRTableCell xrTableCell16;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AllalorDeliveryRequest));
            XRSummary xrSummary1 = new XRSummary();
            XRSummary xrSummary2 = new XRSummary();
            XRSummary xrSummary3 = new XRSummary();
            XRSummary xrSummary4 = new XRSummary();
            XRSummary xrSummary5 = new XRSummary();
            Detail = new DetailBand();
            TopMargin = new TopMarginBand();
            BottomMargin = new BottomMarginBand();
            ReportHeader = new ReportHeaderBand();
            xrTable19 = new XRTable();
            xrTableRow7 = new XRTableRow();
            xrTableCell8 = new XRTableCell();
            rh_O_addr = new XRTableCell();
            xrTable20 = new XRTable();
            xrTableRow8 = new XRTableRow();
            xrTableCell12 = new XRTableCell();
            rh_O_Telno = new XRTableCell();
            xrTable21 = new XRTable();
            xrTableRow9 = new XRTableRow();
            xrTableCell15 = new XRTableCell();
            rh_O_faxno = new XRTableCell();
            xrTable22 = new XRTable();
            xrTableRow10 = new XRTableRow();
            xrTableCell18 = new XRTableCell();
            rh_O_email = new XRTableCell();
            xrTable23 = new XRTable();
            xrTableRow29 = new XRTableRow();
            xrTableCell21 = new XRTableCell();
            rh_O_charge = new XRTableCell();
            xrTable18 = new XRTable();
            xrTableRow6 = new XRTableRow();
            xrTableCell5 = new XRTableCell();
            rh_O_comp_name = new XRTableCell();
            xrTable5 = new XRTable();
            xrTableRow5 = new XRTableRow();
            xrTableCell4 = new XRTableCell();
            xrTable17 = new XRTable();
            xrTableRow28 = new XRTableRow();
            xrTableCell52 = new XRTableCell();
            rh_C_charge = new XRTableCell();
            xrTable16 = new XRTable();
            xrTableRow27 = new XRTableRow();
            xrTableCell46 = new XRTableCell();
            rh_C_email = new XRTableCell();
            xrTable15 = new XRTable();
            xrTableRow26 = new XRTableRow();
            xrTableCell40 = new XRTableCell();
            rh_C_faxno = new XRTableCell();
            xrTable14 = new XRTable();
            xrTableRow25 = new XRTableRow();
            xrTableCell34 = new XRTableCell();
            rh_C_Telno = new XRTableCell();
            xrTable13 = new XRTable();
            xrTableRow24 = new XRTableRow();
            xrTableCell28 = new XRTableCell();
            rh_C_addr = new XRTableCell();
            xrTable12 = new XRTable();
            xrTableRow23 = new XRTableRow();
            xrTableCell22 = new XRTableCell();
            rh_C_comp_name = new XRTableCell();
            xrTable11 = new XRTable();
            xrTableRow22 = new XRTableRow();
            xrTableCell16 = new XRTableCell();
            xrTable7 = new XRTable();
            xrTableRow17 = new XRTableRow();
            xrTableCell41 = new XRTableCell();
            xrTableRow18 = new XRTableRow();
            rh_memo = new XRTableCell();
            xrPictureBox1 = new XRPictureBox();
            xrTable1 = new XRTable();
            xrTableRow1 = new XRTableRow();
            Cell_Title = new XRTableCell();
            xrControlStyle1 = new XRControlStyle();
            xrControlStyle2 = new XRControlStyle();
            PageHeader = new PageHeaderBand();
            xrTable4 = new XRTable();
            xrTableRow3 = new XRTableRow();
            xrTableCell1 = new XRTableCell();
            xrTableCell10 = new XRTableCell();
            xrTableCell2 = new XRTableCell();
            xrTableCell3 = new XRTableCell();
            xrTableCell43 = new XRTableCell();
            xrTableCell44 = new XRTableCell();
            DetailReport = new DetailReportBand();
            Detail1 = new DetailBand();
            xrTable2 = new XRTable();
            xrTableRow2 = new XRTableRow();
            vendor = new XRTableCell();
            invoiceno_moto = new XRTableCell();
            pname = new XRTableCell();
            pnorm = new XRTableCell();
            qty = new XRTableCell();
            deliverydate = new XRTableCell();
            GroupHeader1 = new GroupHeaderBand();
            xrTable8 = new XRTable();
            xrTableRow19 = new XRTableRow();
            xrTableCell45 = new XRTableCell();
            xrTable3 = new XRTable();
            xrTableRow4 = new XRTableRow();
            invoiceno_cnt = new XRTableCell();
            group_qty2 = new XRTableCell();
            xrTableCell6 = new XRTableCell();
            ReportFooter = new ReportFooterBand();
            xrTable9 = new XRTable();
            xrTableRow20 = new XRTableRow();
            xrTableCell48 = new XRTableCell();
            xrTableCell49 = new XRTableCell();
            xrTableCell50 = new XRTableCell();
            xrTableCell51 = new XRTableCell();
            qty_sum = new XRTableCell();
            xrTableCell53 = new XRTableCell();
            GroupFooter1 = new GroupFooterBand();
            xrTable10 = new XRTable();
            xrTableRow21 = new XRTableRow();
            xrTableCell9 = new XRTableCell();
            xrTableCell13 = new XRTableCell();
            group_qty = new XRTableCell();
            xrTableCell19 = new XRTableCell();
            PageFooter = new PageFooterBand();
            xrPageInfo1 = new XRPageInfo();
            xrControlStyle3 = new XRControlStyle();
            ((System.ComponentModel.ISupportInitialize)xrTable19).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable20).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable21).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable22).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable23).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable18).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable5).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable17).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable16).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable15).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable14).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable13).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable12).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable11).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable7).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable8).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable9).BeginInit();
            ((System.ComponentModel.ISupportInitialize)xrTable10).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            // 
            // Detail
            // 
            Detail.Dpi = 100F;
            Detail.HeightF = 0F;
            Detail.MultiColumn.Mode = MultiColumnMode.UseColumnCount;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // TopMargin
            // 
            TopMargin.Dpi = 100F;
            TopMargin.HeightF = 23F;
            TopMargin.Name = "TopMargin";
            TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            BottomMargin.Dpi = 100F;
            BottomMargin.HeightF = 19.41288F;
            BottomMargin.Name = "BottomMargin";
            BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // ReportHeader
            // 
            ReportHeader.BorderColor = Color.Black;
            ReportHeader.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            ReportHeader.Controls.AddRange(new XRControl[] {
                xrTable19, xrTable20, xrTable21, xrTable22, xrTable23, xrTable18, xrTable5, xrTable17,
                xrTable16, xrTable15, xrTable14, xrTable13, xrTable12, xrTable11, xrTable7, xrPictureBox1, xrTable1});
            ReportHeader.Dpi = 100F;
            ReportHeader.HeightF = 333F;
            ReportHeader.Name = "ReportHeader";
            ReportHeader.StylePriority.UseBorderColor = false;
            ReportHeader.StylePriority.UseBorders = false;
            ReportHeader.StylePriority.UseTextAlignment = false;
            ReportHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // xrTable19
            // 
            xrTable19.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable19.Dpi = 100F;
            xrTable19.LocationFloat = new DevExpress.Utils.PointFloat(457.34F, 168.5F);
            xrTable19.Name = "xrTable19";
            xrTable19.Rows.AddRange(new XRTableRow[] { xrTableRow7 });
            xrTable19.SizeF = new SizeF(282.8445F, 19.95834F);
            xrTable19.StylePriority.UseBorders = false;
            // 
            // xrTableRow7
            // 
            xrTableRow7.Cells.AddRange(new XRTableCell[] { xrTableCell8, rh_O_addr });
            xrTableRow7.Dpi = 100F;
            xrTableRow7.Name = "xrTableRow7";
            xrTableRow7.Weight = 0.8347828574337264D;
            // 
            // xrTableCell8
            // 
            xrTableCell8.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell8.BorderWidth = 1F;
            xrTableCell8.Dpi = 100F;
            xrTableCell8.Font = new Font("맑은 고딕", 8.25F);
            xrTableCell8.Multiline = true;
            xrTableCell8.Name = "xrTableCell8";
            xrTableCell8.StylePriority.UseBorders = false;
            xrTableCell8.StylePriority.UseBorderWidth = false;
            xrTableCell8.StylePriority.UseFont = false;
            xrTableCell8.StylePriority.UseTextAlignment = false;
            xrTableCell8.Text = "ㆍ주소:";
            xrTableCell8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell8.Weight = 0.5662642797718225D;
            // 
            // rh_O_addr
            // 
            rh_O_addr.Borders = DevExpress.XtraPrinting.BorderSide.None;
            rh_O_addr.BorderWidth = 1F;
            rh_O_addr.Dpi = 100F;
            rh_O_addr.Font = new Font("맑은 고딕", 6.75F);
            rh_O_addr.Name = "rh_O_addr";
            rh_O_addr.StylePriority.UseBorders = false;
            rh_O_addr.StylePriority.UseBorderWidth = false;
            rh_O_addr.StylePriority.UseFont = false;
            rh_O_addr.StylePriority.UseTextAlignment = false;
            rh_O_addr.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            rh_O_addr.Weight = 2.151995715741977D;
            rh_O_addr.WordWrap = false;
            // 
            // xrTable20
            // 
            xrTable20.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable20.Dpi = 100F;
            xrTable20.LocationFloat = new DevExpress.Utils.PointFloat(457.82F, 188.96F);
            xrTable20.Name = "xrTable20";
            xrTable20.Rows.AddRange(new XRTableRow[] { xrTableRow8 });
            xrTable20.SizeF = new SizeF(282.3654F, 20F);
            xrTable20.StylePriority.UseBorders = false;
            // 
            // xrTableRow8
            // 
            xrTableRow8.Cells.AddRange(new XRTableCell[] { xrTableCell12, rh_O_Telno });
            xrTableRow8.Dpi = 100F;
            xrTableRow8.Name = "xrTableRow8";
            xrTableRow8.Weight = 0.8347828574337264D;
            // 
            // xrTableCell12
            // 
            xrTableCell12.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell12.BorderWidth = 1F;
            xrTableCell12.Dpi = 100F;
            xrTableCell12.Font = new Font("맑은 고딕", 8.25F);
            xrTableCell12.Multiline = true;
            xrTableCell12.Name = "xrTableCell12";
            xrTableCell12.StylePriority.UseBorders = false;
            xrTableCell12.StylePriority.UseBorderWidth = false;
            xrTableCell12.StylePriority.UseFont = false;
            xrTableCell12.StylePriority.UseTextAlignment = false;
            xrTableCell12.Text = "ㆍ연락처:";
            xrTableCell12.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell12.Weight = 0.5616604748710874D;
            // 
            // rh_O_Telno
            // 
            rh_O_Telno.Borders = DevExpress.XtraPrinting.BorderSide.None;
            rh_O_Telno.BorderWidth = 1F;
            rh_O_Telno.Dpi = 100F;
            rh_O_Telno.Font = new Font("맑은 고딕", 8.25F);
            rh_O_Telno.Name = "rh_O_Telno";
            rh_O_Telno.StylePriority.UseBorders = false;
            rh_O_Telno.StylePriority.UseBorderWidth = false;
            rh_O_Telno.StylePriority.UseFont = false;
            rh_O_Telno.StylePriority.UseTextAlignment = false;
            rh_O_Telno.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            rh_O_Telno.Weight = 2.151995715741977D;
            // 
            // xrTable21
            // 
            xrTable21.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable21.Dpi = 100F;
            xrTable21.LocationFloat = new DevExpress.Utils.PointFloat(457.82F, 210.5F);
            xrTable21.Name = "xrTable21";
            xrTable21.Rows.AddRange(new XRTableRow[] { xrTableRow9 });
            xrTable21.SizeF = new SizeF(282.3654F, 20F);
            xrTable21.StylePriority.UseBorders = false;
            // 
            // xrTableRow9
            // 
            xrTableRow9.Cells.AddRange(new XRTableCell[] { xrTableCell15, rh_O_faxno });
            xrTableRow9.Dpi = 100F;
            xrTableRow9.Name = "xrTableRow9";
            xrTableRow9.Weight = 0.8347828574337264D;
            // 
            // xrTableCell15
            // 
            xrTableCell15.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell15.BorderWidth = 1F;
            xrTableCell15.Dpi = 100F;
            xrTableCell15.Font = new Font("맑은 고딕", 8.25F);
            xrTableCell15.Multiline = true;
            xrTableCell15.Name = "xrTableCell15";
            xrTableCell15.StylePriority.UseBorders = false;
            xrTableCell15.StylePriority.UseBorderWidth = false;
            xrTableCell15.StylePriority.UseFont = false;
            xrTableCell15.StylePriority.UseTextAlignment = false;
            xrTableCell15.Text = "ㆍ팩스:";
            xrTableCell15.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell15.Weight = 0.5616604748710874D;
            // 
            // rh_O_faxno
            // 
            rh_O_faxno.Borders = DevExpress.XtraPrinting.BorderSide.None;
            rh_O_faxno.BorderWidth = 1F;
            rh_O_faxno.Dpi = 100F;
            rh_O_faxno.Font = new Font("맑은 고딕", 8.25F);
            rh_O_faxno.Name = "rh_O_faxno";
            rh_O_faxno.StylePriority.UseBorders = false;
            rh_O_faxno.StylePriority.UseBorderWidth = false;
            rh_O_faxno.StylePriority.UseFont = false;
            rh_O_faxno.StylePriority.UseTextAlignment = false;
            rh_O_faxno.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            rh_O_faxno.Weight = 2.151995715741977D;
            // 
            // xrTable22
            // 
            xrTable22.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable22.Dpi = 100F;
            xrTable22.LocationFloat = new DevExpress.Utils.PointFloat(457.82F, 232.5F);
            xrTable22.Name = "xrTable22";
            xrTable22.Rows.AddRange(new XRTableRow[] { xrTableRow10 });
            xrTable22.SizeF = new SizeF(282.3654F, 20F);
            xrTable22.StylePriority.UseBorders = false;
            // 
            // xrTableRow10
            // 
            xrTableRow10.Cells.AddRange(new XRTableCell[] { xrTableCell18, rh_O_email });
            xrTableRow10.Dpi = 100F;
            xrTableRow10.Name = "xrTableRow10";
            xrTableRow10.Weight = 0.8347828574337264D;
            // 
            // xrTableCell18
            // 
            xrTableCell18.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell18.BorderWidth = 1F;
            xrTableCell18.Dpi = 100F;
            xrTableCell18.Font = new Font("맑은 고딕", 8.25F);
            xrTableCell18.Multiline = true;
            xrTableCell18.Name = "xrTableCell18";
            xrTableCell18.StylePriority.UseBorders = false;
            xrTableCell18.StylePriority.UseBorderWidth = false;
            xrTableCell18.StylePriority.UseFont = false;
            xrTableCell18.StylePriority.UseTextAlignment = false;
            xrTableCell18.Text = "ㆍ이메일:";
            xrTableCell18.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell18.Weight = 0.5616604748710874D;
            // 
            // rh_O_email
            // 
            rh_O_email.Borders = DevExpress.XtraPrinting.BorderSide.None;
            rh_O_email.BorderWidth = 1F;
            rh_O_email.Dpi = 100F;
            rh_O_email.Font = new Font("맑은 고딕", 8.25F);
            rh_O_email.Name = "rh_O_email";
            rh_O_email.StylePriority.UseBorders = false;
            rh_O_email.StylePriority.UseBorderWidth = false;
            rh_O_email.StylePriority.UseFont = false;
            rh_O_email.StylePriority.UseTextAlignment = false;
            rh_O_email.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            rh_O_email.Weight = 2.151995715741977D;
            // 
            // xrTable23
            // 
            xrTable23.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable23.Dpi = 100F;
            xrTable23.LocationFloat = new DevExpress.Utils.PointFloat(457.82F, 254.5F);
            xrTable23.Name = "xrTable23";
            xrTable23.Rows.AddRange(new XRTableRow[] { xrTableRow29 });
            xrTable23.SizeF = new SizeF(282.3654F, 20F);
            xrTable23.StylePriority.UseBorders = false;
            // 
            // xrTableRow29
            // 
            xrTableRow29.Cells.AddRange(new XRTableCell[] { xrTableCell21, rh_O_charge });
            xrTableRow29.Dpi = 100F;
            xrTableRow29.Name = "xrTableRow29";
            xrTableRow29.Weight = 0.8347828574337264D;
            // 
            // xrTableCell21
            // 
            xrTableCell21.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell21.BorderWidth = 1F;
            xrTableCell21.Dpi = 100F;
            xrTableCell21.Font = new Font("맑은 고딕", 8.25F);
            xrTableCell21.Multiline = true;
            xrTableCell21.Name = "xrTableCell21";
            xrTableCell21.StylePriority.UseBorders = false;
            xrTableCell21.StylePriority.UseBorderWidth = false;
            xrTableCell21.StylePriority.UseFont = false;
            xrTableCell21.StylePriority.UseTextAlignment = false;
            xrTableCell21.Text = "ㆍ담당자:";
            xrTableCell21.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell21.Weight = 0.5616604748710874D;
            // 
            // rh_O_charge
            // 
            rh_O_charge.Borders = DevExpress.XtraPrinting.BorderSide.None;
            rh_O_charge.BorderWidth = 1F;
            rh_O_charge.Dpi = 100F;
            rh_O_charge.Font = new Font("맑은 고딕", 8.25F);
            rh_O_charge.Name = "rh_O_charge";
            rh_O_charge.StylePriority.UseBorders = false;
            rh_O_charge.StylePriority.UseBorderWidth = false;
            rh_O_charge.StylePriority.UseFont = false;
            rh_O_charge.StylePriority.UseTextAlignment = false;
            rh_O_charge.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            rh_O_charge.Weight = 2.151995715741977D;
            // 
            // xrTable18
            // 
            xrTable18.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTable18.Dpi = 100F;
            xrTable18.LocationFloat = new DevExpress.Utils.PointFloat(457.34F, 147.5F);
            xrTable18.Name = "xrTable18";
            xrTable18.Rows.AddRange(new XRTableRow[] { xrTableRow6 });
            xrTable18.SizeF = new SizeF(282.3654F, 20F);
            xrTable18.StylePriority.UseBorders = false;
            // 
            // xrTableRow6
            // 
            xrTableRow6.Cells.AddRange(new XRTableCell[] { xrTableCell5, rh_O_comp_name });
            xrTableRow6.Dpi = 100F;
            xrTableRow6.Name = "xrTableRow6";
            xrTableRow6.Weight = 0.8347828574337264D;
            // 
            // xrTableCell5
            // 
            xrTableCell5.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell5.BorderWidth = 1F;
            xrTableCell5.Dpi = 100F;
            xrTableCell5.Font = new Font("맑은 고딕", 8.25F);
            xrTableCell5.Multiline = true;
            xrTableCell5.Name = "xrTableCell5";
            xrTableCell5.StylePriority.UseBorders = false;
            xrTableCell5.StylePriority.UseBorderWidth = false;
            xrTableCell5.StylePriority.UseFont = false;
            xrTableCell5.StylePriority.UseTextAlignment = false;
            xrTableCell5.Text = "ㆍ회사명:";
            xrTableCell5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell5.Weight = 0.5616604748710874D;
            // 
            // rh_O_comp_name
            // 
            rh_O_comp_name.Borders = DevExpress.XtraPrinting.BorderSide.None;
            rh_O_comp_name.BorderWidth = 1F;
            rh_O_comp_name.Dpi = 100F;
            rh_O_comp_name.Font = new Font("맑은 고딕", 8.25F);
            rh_O_comp_name.Name = "rh_O_comp_name";
            rh_O_comp_name.StylePriority.UseBorders = false;
            rh_O_comp_name.StylePriority.UseBorderWidth = false;
            rh_O_comp_name.StylePriority.UseFont = false;
            rh_O_comp_name.StylePriority.UseTextAlignment = false;
            rh_O_comp_name.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            rh_O_comp_name.Weight = 2.151995715741977D;
            // 
            // xrTable5
            // 
            xrTable5.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable5.Dpi = 100F;
            xrTable5.LocationFloat = new DevExpress.Utils.PointFloat(380.5F, 147.5F);
            xrTable5.Name = "xrTable5";
            xrTable5.Rows.AddRange(new XRTableRow[] { xrTableRow5 });
            xrTable5.SizeF = new SizeF(76.8382F, 20F);
            xrTable5.StylePriority.UseBorders = false;
            // 
            // xrTableRow5
            // 
            xrTableRow5.Cells.AddRange(new XRTableCell[] { xrTableCell4 });
            xrTableRow5.Dpi = 100F;
            xrTableRow5.Name = "xrTableRow5";
            xrTableRow5.Weight = 0.8347828574337264D;
            // 
            // xrTableCell4
            // 
            xrTableCell4.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell4.BorderWidth = 1F;
            xrTableCell4.Dpi = 100F;
            xrTableCell4.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold);
            xrTableCell4.Name = "xrTableCell4";
            xrTableCell4.StylePriority.UseBorders = false;
            xrTableCell4.StylePriority.UseBorderWidth = false;
            xrTableCell4.StylePriority.UseFont = false;
            xrTableCell4.StylePriority.UseTextAlignment = false;
            xrTableCell4.Text = "[입고처정보]";
            xrTableCell4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell4.Weight = 0.7849798836096261D;
            // 
            // xrTable17
            // 
            xrTable17.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable17.Dpi = 100F;
            xrTable17.LocationFloat = new DevExpress.Utils.PointFloat(87.63F, 254.5F);
            xrTable17.Name = "xrTable17";
            xrTable17.Rows.AddRange(new XRTableRow[] { xrTableRow28 });
            xrTable17.SizeF = new SizeF(282.3654F, 20F);
            xrTable17.StylePriority.UseBorders = false;
            // 
            // xrTableRow28
            // 
            xrTableRow28.Cells.AddRange(new XRTableCell[] { xrTableCell52, rh_C_charge });
            xrTableRow28.Dpi = 100F;
            xrTableRow28.Name = "xrTableRow28";
            xrTableRow28.Weight = 0.8347828574337264D;
            // 
            // xrTableCell52
            // 
            xrTableCell52.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell52.BorderWidth = 1F;
            xrTableCell52.Dpi = 100F;
            xrTableCell52.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 129);
            xrTableCell52.Multiline = true;
            xrTableCell52.Name = "xrTableCell52";
            xrTableCell52.StylePriority.UseBorders = false;
            xrTableCell52.StylePriority.UseBorderWidth = false;
            xrTableCell52.StylePriority.UseFont = false;
            xrTableCell52.StylePriority.UseTextAlignment = false;
            xrTableCell52.Text = "ㆍ담당자:";
            xrTableCell52.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell52.Weight = 0.5616604748710874D;
            // 
            // rh_C_charge
            // 
            rh_C_charge.Borders = DevExpress.XtraPrinting.BorderSide.None;
            rh_C_charge.BorderWidth = 1F;
            rh_C_charge.Dpi = 100F;
            rh_C_charge.Font = new Font("맑은 고딕", 8.25F);
            rh_C_charge.Name = "rh_C_charge";
            rh_C_charge.StylePriority.UseBorders = false;
            rh_C_charge.StylePriority.UseBorderWidth = false;
            rh_C_charge.StylePriority.UseFont = false;
            rh_C_charge.StylePriority.UseTextAlignment = false;
            rh_C_charge.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            rh_C_charge.Weight = 2.151995715741977D;
            // 
            // xrTable16
            // 
            xrTable16.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable16.Dpi = 100F;
            xrTable16.LocationFloat = new DevExpress.Utils.PointFloat(87.63F, 232.5F);
            xrTable16.Name = "xrTable16";
            xrTable16.Rows.AddRange(new XRTableRow[] { xrTableRow27 });
            xrTable16.SizeF = new SizeF(282.3654F, 20F);
            xrTable16.StylePriority.UseBorders = false;
            // 
            // xrTableRow27
            // 
            xrTableRow27.Cells.AddRange(new XRTableCell[] { xrTableCell46, rh_C_email });
            xrTableRow27.Dpi = 100F;
            xrTableRow27.Name = "xrTableRow27";
            xrTableRow27.Weight = 0.8347828574337264D;
            // 
            // xrTableCell46
            // 
            xrTableCell46.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell46.BorderWidth = 1F;
            xrTableCell46.Dpi = 100F;
            xrTableCell46.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 129);
            xrTableCell46.Multiline = true;
            xrTableCell46.Name = "xrTableCell46";
            xrTableCell46.StylePriority.UseBorders = false;
            xrTableCell46.StylePriority.UseBorderWidth = false;
            xrTableCell46.StylePriority.UseFont = false;
            xrTableCell46.StylePriority.UseTextAlignment = false;
            xrTableCell46.Text = "ㆍ이메일:";
            xrTableCell46.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell46.Weight = 0.5616604748710874D;
            // 
            // rh_C_email
            // 
            rh_C_email.Borders = DevExpress.XtraPrinting.BorderSide.None;
            rh_C_email.BorderWidth = 1F;
            rh_C_email.Dpi = 100F;
            rh_C_email.Font = new Font("맑은 고딕", 8.25F);
            rh_C_email.Name = "rh_C_email";
            rh_C_email.StylePriority.UseBorders = false;
            rh_C_email.StylePriority.UseBorderWidth = false;
            rh_C_email.StylePriority.UseFont = false;
            rh_C_email.StylePriority.UseTextAlignment = false;
            rh_C_email.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            rh_C_email.Weight = 2.151995715741977D;
            // 
            // xrTable15
            // 
            xrTable15.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable15.Dpi = 100F;
            xrTable15.LocationFloat = new DevExpress.Utils.PointFloat(87.63F, 210.5F);
            xrTable15.Name = "xrTable15";
            xrTable15.Rows.AddRange(new XRTableRow[] { xrTableRow26 });
            xrTable15.SizeF = new SizeF(282.3654F, 20F);
            xrTable15.StylePriority.UseBorders = false;
            // 
            // xrTableRow26
            // 
            xrTableRow26.Cells.AddRange(new XRTableCell[] { xrTableCell40, rh_C_faxno });
            xrTableRow26.Dpi = 100F;
            xrTableRow26.Name = "xrTableRow26";
            xrTableRow26.Weight = 0.8347828574337264D;
            // 
            // xrTableCell40
            // 
            xrTableCell40.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell40.BorderWidth = 1F;
            xrTableCell40.Dpi = 100F;
            xrTableCell40.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 129);
            xrTableCell40.Multiline = true;
            xrTableCell40.Name = "xrTableCell40";
            xrTableCell40.StylePriority.UseBorders = false;
            xrTableCell40.StylePriority.UseBorderWidth = false;
            xrTableCell40.StylePriority.UseFont = false;
            xrTableCell40.StylePriority.UseTextAlignment = false;
            xrTableCell40.Text = "ㆍ팩스:";
            xrTableCell40.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell40.Weight = 0.5616604748710874D;
            // 
            // rh_C_faxno
            // 
            rh_C_faxno.Borders = DevExpress.XtraPrinting.BorderSide.None;
            rh_C_faxno.BorderWidth = 1F;
            rh_C_faxno.Dpi = 100F;
            rh_C_faxno.Font = new Font("맑은 고딕", 8.25F);
            rh_C_faxno.Name = "rh_C_faxno";
            rh_C_faxno.StylePriority.UseBorders = false;
            rh_C_faxno.StylePriority.UseBorderWidth = false;
            rh_C_faxno.StylePriority.UseFont = false;
            rh_C_faxno.StylePriority.UseTextAlignment = false;
            rh_C_faxno.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            rh_C_faxno.Weight = 2.151995715741977D;
            // 
            // xrTable14
            // 
            xrTable14.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable14.Dpi = 100F;
            xrTable14.LocationFloat = new DevExpress.Utils.PointFloat(87.63F, 188.5F);
            xrTable14.Name = "xrTable14";
            xrTable14.Rows.AddRange(new XRTableRow[] { xrTableRow25 });
            xrTable14.SizeF = new SizeF(282.3654F, 20F);
            xrTable14.StylePriority.UseBorders = false;
            // 
            // xrTableRow25
            // 
            xrTableRow25.Cells.AddRange(new XRTableCell[] { xrTableCell34, rh_C_Telno });
            xrTableRow25.Dpi = 100F;
            xrTableRow25.Name = "xrTableRow25";
            xrTableRow25.Weight = 0.8347828574337264D;
            // 
            // xrTableCell34
            // 
            xrTableCell34.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell34.BorderWidth = 1F;
            xrTableCell34.Dpi = 100F;
            xrTableCell34.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 129);
            xrTableCell34.Multiline = true;
            xrTableCell34.Name = "xrTableCell34";
            xrTableCell34.StylePriority.UseBorders = false;
            xrTableCell34.StylePriority.UseBorderWidth = false;
            xrTableCell34.StylePriority.UseFont = false;
            xrTableCell34.StylePriority.UseTextAlignment = false;
            xrTableCell34.Text = "ㆍ연락처:";
            xrTableCell34.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell34.Weight = 0.5616604748710874D;
            // 
            // rh_C_Telno
            // 
            rh_C_Telno.Borders = DevExpress.XtraPrinting.BorderSide.None;
            rh_C_Telno.BorderWidth = 1F;
            rh_C_Telno.Dpi = 100F;
            rh_C_Telno.Font = new Font("맑은 고딕", 8.25F);
            rh_C_Telno.Name = "rh_C_Telno";
            rh_C_Telno.StylePriority.UseBorders = false;
            rh_C_Telno.StylePriority.UseBorderWidth = false;
            rh_C_Telno.StylePriority.UseFont = false;
            rh_C_Telno.StylePriority.UseTextAlignment = false;
            rh_C_Telno.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            rh_C_Telno.Weight = 2.151995715741977D;
            // 
            // xrTable13
            // 
            xrTable13.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable13.Dpi = 100F;
            xrTable13.LocationFloat = new DevExpress.Utils.PointFloat(87.63F, 168.5F);
            xrTable13.Name = "xrTable13";
            xrTable13.Rows.AddRange(new XRTableRow[] { xrTableRow24 });
            xrTable13.SizeF = new SizeF(282.3654F, 18.95834F);
            xrTable13.StylePriority.UseBorders = false;
            // 
            // xrTableRow24
            // 
            xrTableRow24.Cells.AddRange(new XRTableCell[] { xrTableCell28, rh_C_addr });
            xrTableRow24.Dpi = 100F;
            xrTableRow24.Name = "xrTableRow24";
            xrTableRow24.Weight = 0.8347828574337264D;
            // 
            // xrTableCell28
            // 
            xrTableCell28.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell28.BorderWidth = 1F;
            xrTableCell28.Dpi = 100F;
            xrTableCell28.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 129);
            xrTableCell28.Multiline = true;
            xrTableCell28.Name = "xrTableCell28";
            xrTableCell28.StylePriority.UseBorders = false;
            xrTableCell28.StylePriority.UseBorderWidth = false;
            xrTableCell28.StylePriority.UseFont = false;
            xrTableCell28.StylePriority.UseTextAlignment = false;
            xrTableCell28.Text = "ㆍ주소:";
            xrTableCell28.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell28.Weight = 0.5616604748710874D;
            // 
            // rh_C_addr
            // 
            rh_C_addr.Borders = DevExpress.XtraPrinting.BorderSide.None;
            rh_C_addr.BorderWidth = 1F;
            rh_C_addr.Dpi = 100F;
            rh_C_addr.Font = new Font("맑은 고딕", 6.75F);
            rh_C_addr.Name = "rh_C_addr";
            rh_C_addr.StylePriority.UseBorders = false;
            rh_C_addr.StylePriority.UseBorderWidth = false;
            rh_C_addr.StylePriority.UseFont = false;
            rh_C_addr.StylePriority.UseTextAlignment = false;
            rh_C_addr.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            rh_C_addr.Weight = 2.151995715741977D;
            // 
            // xrTable12
            // 
            xrTable12.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTable12.Dpi = 100F;
            xrTable12.LocationFloat = new DevExpress.Utils.PointFloat(87.63F, 147.5F);
            xrTable12.Name = "xrTable12";
            xrTable12.Rows.AddRange(new XRTableRow[] { xrTableRow23 });
            xrTable12.SizeF = new SizeF(282.3654F, 20F);
            xrTable12.StylePriority.UseBorders = false;
            // 
            // xrTableRow23
            // 
            xrTableRow23.Cells.AddRange(new XRTableCell[] { xrTableCell22, rh_C_comp_name });
            xrTableRow23.Dpi = 100F;
            xrTableRow23.Name = "xrTableRow23";
            xrTableRow23.Weight = 0.8347828574337264D;
            // 
            // xrTableCell22
            // 
            xrTableCell22.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell22.BorderWidth = 1F;
            xrTableCell22.Dpi = 100F;
            xrTableCell22.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 129);
            xrTableCell22.Multiline = true;
            xrTableCell22.Name = "xrTableCell22";
            xrTableCell22.StylePriority.UseBorders = false;
            xrTableCell22.StylePriority.UseBorderWidth = false;
            xrTableCell22.StylePriority.UseFont = false;
            xrTableCell22.StylePriority.UseTextAlignment = false;
            xrTableCell22.Text = "ㆍ회사명:";
            xrTableCell22.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell22.Weight = 0.5616604748710874D;
            // 
            // rh_C_comp_name
            // 
            rh_C_comp_name.Borders = DevExpress.XtraPrinting.BorderSide.None;
            rh_C_comp_name.BorderWidth = 1F;
            rh_C_comp_name.Dpi = 100F;
            rh_C_comp_name.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 129);
            rh_C_comp_name.Name = "rh_C_comp_name";
            rh_C_comp_name.StylePriority.UseBorders = false;
            rh_C_comp_name.StylePriority.UseBorderWidth = false;
            rh_C_comp_name.StylePriority.UseFont = false;
            rh_C_comp_name.StylePriority.UseTextAlignment = false;
            rh_C_comp_name.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            rh_C_comp_name.Weight = 2.151995715741977D;
            // 
            // xrTable11
            // 
            xrTable11.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable11.Dpi = 100F;
            xrTable11.LocationFloat = new DevExpress.Utils.PointFloat(10F, 147.5F);
            xrTable11.Name = "xrTable11";
            xrTable11.Rows.AddRange(new XRTableRow[] { xrTableRow22 });
            xrTable11.SizeF = new SizeF(77.62851F, 20F);
            xrTable11.StylePriority.UseBorders = false;
            // 
            // xrTableRow22
            // 
            xrTableRow22.Cells.AddRange(new XRTableCell[] { xrTableCell16 });
            xrTableRow22.Dpi = 100F;
            xrTableRow22.Name = "xrTableRow22";
            xrTableRow22.Weight = 0.8347828574337264D;
            // 
            // xrTableCell16
            // 
            xrTableCell16.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell16.BorderWidth = 1F;
            xrTableCell16.Dpi = 100F;
            xrTableCell16.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 129);
            xrTableCell16.Name = "xrTableCell16";
            xrTableCell16.StylePriority.UseBorders = false;
            xrTableCell16.StylePriority.UseBorderWidth = false;
            xrTableCell16.StylePriority.UseFont = false;
            xrTableCell16.StylePriority.UseTextAlignment = false;
            xrTableCell16.Text = "[출고처정보]";
            xrTableCell16.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell16.Weight = 0.7849798836096261D;
            // 
            // xrTable7
            // 
            xrTable7.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable7.Dpi = 100F;
            xrTable7.LocationFloat = new DevExpress.Utils.PointFloat(14F, 293F);
            xrTable7.Name = "xrTable7";
            xrTable7.Rows.AddRange(new XRTableRow[] { xrTableRow17, xrTableRow18 });
            xrTable7.SizeF = new SizeF(725.994F, 40F);
            xrTable7.StylePriority.UseBorders = false;
            // 
            // xrTableRow17
            // 
            xrTableRow17.Cells.AddRange(new XRTableCell[] { xrTableCell41 });
            xrTableRow17.Dpi = 100F;
            xrTableRow17.Name = "xrTableRow17";
            xrTableRow17.Weight = 0.8347828574337264D;
            // 
            // xrTableCell41
            // 
            xrTableCell41.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            xrTableCell41.BorderWidth = 1F;
            xrTableCell41.Dpi = 100F;
            xrTableCell41.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);
            xrTableCell41.Name = "xrTableCell41";
            xrTableCell41.StylePriority.UseBorders = false;
            xrTableCell41.StylePriority.UseBorderWidth = false;
            xrTableCell41.StylePriority.UseFont = false;
            xrTableCell41.StylePriority.UseTextAlignment = false;
            xrTableCell41.Text = " [주의사항]";
            xrTableCell41.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            xrTableCell41.Weight = 0.7849798836096261D;
            // 
            // xrTableRow18
            // 
            xrTableRow18.Cells.AddRange(new XRTableCell[] { rh_memo });
            xrTableRow18.Dpi = 100F;
            xrTableRow18.Name = "xrTableRow18";
            xrTableRow18.Weight = 0.8347828574337264D;
            // 
            // rh_memo
            // 
            rh_memo.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            rh_memo.BorderWidth = 1F;
            rh_memo.Dpi = 100F;
            rh_memo.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);
            rh_memo.Multiline = true;
            rh_memo.Name = "rh_memo";
            rh_memo.StylePriority.UseBorders = false;
            rh_memo.StylePriority.UseBorderWidth = false;
            rh_memo.StylePriority.UseFont = false;
            rh_memo.StylePriority.UseTextAlignment = false;
            rh_memo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            rh_memo.Weight = 0.7849798836096261D;
            // 
            // xrPictureBox1
            // 
            xrPictureBox1.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrPictureBox1.Dpi = 100F;
            xrPictureBox1.Image = (Image)resources.GetObject("xrPictureBox1.Image");
            xrPictureBox1.ImageAlignment = DevExpress.XtraPrinting.ImageAlignment.MiddleCenter;
            xrPictureBox1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrPictureBox1.Name = "xrPictureBox1";
            xrPictureBox1.SizeF = new SizeF(137.2115F, 114.5149F);
            xrPictureBox1.Sizing = DevExpress.XtraPrinting.ImageSizeMode.StretchImage;
            xrPictureBox1.StylePriority.UseBorders = false;
            // 
            // xrTable1
            // 
            xrTable1.Dpi = 100F;
            xrTable1.Font = new Font("맑은 고딕", 30F, FontStyle.Bold, GraphicsUnit.Point, 129);
            xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(203F, 5.000003F);
            xrTable1.Name = "xrTable1";
            xrTable1.Rows.AddRange(new XRTableRow[] { xrTableRow1 });
            xrTable1.SizeF = new SizeF(348.744F, 91.91874F);
            xrTable1.StylePriority.UseFont = false;
            // 
            // xrTableRow1
            // 
            xrTableRow1.Cells.AddRange(new XRTableCell[] { Cell_Title });
            xrTableRow1.Dpi = 100F;
            xrTableRow1.Name = "xrTableRow1";
            xrTableRow1.Weight = 1D;
            // 
            // Cell_Title
            // 
            Cell_Title.Borders = DevExpress.XtraPrinting.BorderSide.None;
            Cell_Title.Dpi = 100F;
            Cell_Title.Font = new Font("맑은 고딕", 24F, FontStyle.Bold, GraphicsUnit.Point, 129);
            Cell_Title.Name = "Cell_Title";
            Cell_Title.StylePriority.UseBorders = false;
            Cell_Title.StylePriority.UseFont = false;
            Cell_Title.StylePriority.UseTextAlignment = false;
            Cell_Title.Text = "납품 요청서";
            Cell_Title.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            Cell_Title.Weight = 0.9702457956015524D;
            // 
            // xrControlStyle1
            // 
            xrControlStyle1.Name = "xrControlStyle1";
            xrControlStyle1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            // 
            // xrControlStyle2
            // 
            xrControlStyle2.BackColor = Color.Gainsboro;
            xrControlStyle2.Name = "xrControlStyle2";
            xrControlStyle2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            // 
            // PageHeader
            // 
            PageHeader.Controls.AddRange(new XRControl[] { xrTable4 });
            PageHeader.Dpi = 100F;
            PageHeader.HeightF = 44F;
            PageHeader.Name = "PageHeader";
            PageHeader.SnapLinePadding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 0, 100F);
            PageHeader.StylePriority.UseBorderDashStyle = false;
            PageHeader.StylePriority.UseBorderWidth = false;
            // 
            // xrTable4
            // 
            xrTable4.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable4.BorderWidth = 1F;
            xrTable4.Dpi = 100F;
            xrTable4.LocationFloat = new DevExpress.Utils.PointFloat(14F, 16F);
            xrTable4.Name = "xrTable4";
            xrTable4.Rows.AddRange(new XRTableRow[] { xrTableRow3 });
            xrTable4.SizeF = new SizeF(725.99F, 28F);
            xrTable4.StylePriority.UseBorders = false;
            xrTable4.StylePriority.UseBorderWidth = false;
            // 
            // xrTableRow3
            // 
            xrTableRow3.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            xrTableRow3.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            xrTableRow3.BorderWidth = 2F;
            xrTableRow3.Cells.AddRange(new XRTableCell[] { xrTableCell1, xrTableCell10, xrTableCell2, xrTableCell3, xrTableCell43, xrTableCell44 });
            xrTableRow3.Dpi = 100F;
            xrTableRow3.Name = "xrTableRow3";
            xrTableRow3.StylePriority.UseBorderDashStyle = false;
            xrTableRow3.StylePriority.UseBorders = false;
            xrTableRow3.StylePriority.UseBorderWidth = false;
            xrTableRow3.Weight = 0.8478026937567351D;
            // 
            // xrTableCell1
            // 
            xrTableCell1.BackColor = Color.Gainsboro;
            xrTableCell1.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            xrTableCell1.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            xrTableCell1.BorderWidth = 2F;
            xrTableCell1.Dpi = 100F;
            xrTableCell1.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);
            xrTableCell1.Name = "xrTableCell1";
            xrTableCell1.StylePriority.UseBackColor = false;
            xrTableCell1.StylePriority.UseBorderDashStyle = false;
            xrTableCell1.StylePriority.UseBorders = false;
            xrTableCell1.StylePriority.UseBorderWidth = false;
            xrTableCell1.StylePriority.UseFont = false;
            xrTableCell1.StylePriority.UseTextAlignment = false;
            xrTableCell1.Text = "최종납품처";
            xrTableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell1.Weight = 0.8575576863835823D;
            // 
            // xrTableCell10
            // 
            xrTableCell10.BackColor = Color.Gainsboro;
            xrTableCell10.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            xrTableCell10.BorderWidth = 2F;
            xrTableCell10.Dpi = 100F;
            xrTableCell10.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);
            xrTableCell10.Name = "xrTableCell10";
            xrTableCell10.StylePriority.UseBackColor = false;
            xrTableCell10.StylePriority.UseBorderColor = false;
            xrTableCell10.StylePriority.UseBorders = false;
            xrTableCell10.StylePriority.UseBorderWidth = false;
            xrTableCell10.StylePriority.UseFont = false;
            xrTableCell10.StylePriority.UseTextAlignment = false;
            xrTableCell10.Text = "발주 인보이스";
            xrTableCell10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell10.Weight = 0.7345411224711096D;
            // 
            // xrTableCell2
            // 
            xrTableCell2.BackColor = Color.Gainsboro;
            xrTableCell2.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            xrTableCell2.BorderWidth = 2F;
            xrTableCell2.Dpi = 100F;
            xrTableCell2.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);
            xrTableCell2.Multiline = true;
            xrTableCell2.Name = "xrTableCell2";
            xrTableCell2.StylePriority.UseBackColor = false;
            xrTableCell2.StylePriority.UseBorderColor = false;
            xrTableCell2.StylePriority.UseBorders = false;
            xrTableCell2.StylePriority.UseBorderWidth = false;
            xrTableCell2.StylePriority.UseFont = false;
            xrTableCell2.StylePriority.UseTextAlignment = false;
            xrTableCell2.Text = "상품명";
            xrTableCell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell2.Weight = 1.9523197400420886D;
            // 
            // xrTableCell3
            // 
            xrTableCell3.BackColor = Color.Gainsboro;
            xrTableCell3.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            xrTableCell3.BorderWidth = 2F;
            xrTableCell3.Dpi = 100F;
            xrTableCell3.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);
            xrTableCell3.Name = "xrTableCell3";
            xrTableCell3.StylePriority.UseBackColor = false;
            xrTableCell3.StylePriority.UseBorderColor = false;
            xrTableCell3.StylePriority.UseBorders = false;
            xrTableCell3.StylePriority.UseBorderWidth = false;
            xrTableCell3.StylePriority.UseFont = false;
            xrTableCell3.StylePriority.UseTextAlignment = false;
            xrTableCell3.Text = "규격";
            xrTableCell3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell3.Weight = 0.7790295780482891D;
            // 
            // xrTableCell43
            // 
            xrTableCell43.BackColor = Color.Gainsboro;
            xrTableCell43.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            xrTableCell43.BorderWidth = 2F;
            xrTableCell43.Dpi = 100F;
            xrTableCell43.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);
            xrTableCell43.Name = "xrTableCell43";
            xrTableCell43.StylePriority.UseBackColor = false;
            xrTableCell43.StylePriority.UseBorderColor = false;
            xrTableCell43.StylePriority.UseBorders = false;
            xrTableCell43.StylePriority.UseBorderWidth = false;
            xrTableCell43.StylePriority.UseFont = false;
            xrTableCell43.StylePriority.UseTextAlignment = false;
            xrTableCell43.Text = "QTY";
            xrTableCell43.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell43.Weight = 0.7713676977097752D;
            // 
            // xrTableCell44
            // 
            xrTableCell44.BackColor = Color.Gainsboro;
            xrTableCell44.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            xrTableCell44.BorderWidth = 2F;
            xrTableCell44.Dpi = 100F;
            xrTableCell44.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);
            xrTableCell44.Name = "xrTableCell44";
            xrTableCell44.StylePriority.UseBackColor = false;
            xrTableCell44.StylePriority.UseBorderColor = false;
            xrTableCell44.StylePriority.UseBorders = false;
            xrTableCell44.StylePriority.UseBorderWidth = false;
            xrTableCell44.StylePriority.UseFont = false;
            xrTableCell44.StylePriority.UseTextAlignment = false;
            xrTableCell44.Text = "본사 입고일";
            xrTableCell44.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell44.Weight = 0.7790298866864388D;
            // 
            // DetailReport
            // 
            DetailReport.Bands.AddRange(new Band[] { Detail1, GroupHeader1, ReportFooter, GroupFooter1 });
            DetailReport.Dpi = 100F;
            DetailReport.Level = 0;
            DetailReport.Name = "DetailReport";
            // 
            // Detail1
            // 
            Detail1.Controls.AddRange(new XRControl[] { xrTable2 });
            Detail1.Dpi = 100F;
            Detail1.HeightF = 25.52273F;
            Detail1.Name = "Detail1";
            // 
            // xrTable2
            // 
            xrTable2.Dpi = 100F;
            xrTable2.Font = new Font("굴림", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            xrTable2.LocationFloat = new DevExpress.Utils.PointFloat(12.99999F, 0F);
            xrTable2.Name = "xrTable2";
            xrTable2.Rows.AddRange(new XRTableRow[] { xrTableRow2 });
            xrTable2.SizeF = new SizeF(726.994F, 25.52273F);
            xrTable2.StylePriority.UseFont = false;
            // 
            // xrTableRow2
            // 
            xrTableRow2.Cells.AddRange(new XRTableCell[] { vendor, invoiceno_moto, pname, pnorm, qty, deliverydate });
            xrTableRow2.Dpi = 100F;
            xrTableRow2.Name = "xrTableRow2";
            xrTableRow2.Weight = 0.7513045747523188D;
            // 
            // vendor
            // 
            vendor.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            vendor.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            vendor.BorderWidth = 1F;
            vendor.CanGrow = false;
            vendor.Dpi = 100F;
            vendor.Font = new Font("맑은 고딕", 8.25F);
            vendor.Name = "vendor";
            vendor.StylePriority.UseBorderDashStyle = false;
            vendor.StylePriority.UseBorders = false;
            vendor.StylePriority.UseBorderWidth = false;
            vendor.StylePriority.UseFont = false;
            vendor.StylePriority.UseTextAlignment = false;
            vendor.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            vendor.Weight = 0.8679202550305736D;
            // 
            // invoiceno_moto
            // 
            invoiceno_moto.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            invoiceno_moto.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            invoiceno_moto.BorderWidth = 1F;
            invoiceno_moto.CanGrow = false;
            invoiceno_moto.Dpi = 100F;
            invoiceno_moto.Font = new Font("맑은 고딕", 8.25F);
            invoiceno_moto.Name = "invoiceno_moto";
            invoiceno_moto.StylePriority.UseBorderDashStyle = false;
            invoiceno_moto.StylePriority.UseBorders = false;
            invoiceno_moto.StylePriority.UseBorderWidth = false;
            invoiceno_moto.StylePriority.UseFont = false;
            invoiceno_moto.StylePriority.UseTextAlignment = false;
            invoiceno_moto.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            invoiceno_moto.Weight = 0.7364688227254578D;
            // 
            // pname
            // 
            pname.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            pname.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            pname.BorderWidth = 1F;
            pname.CanGrow = false;
            pname.Dpi = 100F;
            pname.Font = new Font("맑은 고딕", 8.25F);
            pname.Name = "pname";
            pname.StylePriority.UseBorderDashStyle = false;
            pname.StylePriority.UseBorders = false;
            pname.StylePriority.UseBorderWidth = false;
            pname.StylePriority.UseFont = false;
            pname.StylePriority.UseTextAlignment = false;
            pname.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            pname.Weight = 1.9574430290146019D;
            // 
            // pnorm
            // 
            pnorm.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            pnorm.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            pnorm.BorderWidth = 1F;
            pnorm.CanGrow = false;
            pnorm.Dpi = 100F;
            pnorm.Font = new Font("맑은 고딕", 8.25F);
            pnorm.Name = "pnorm";
            pnorm.StylePriority.UseBorderDashStyle = false;
            pnorm.StylePriority.UseBorders = false;
            pnorm.StylePriority.UseBorderWidth = false;
            pnorm.StylePriority.UseFont = false;
            pnorm.StylePriority.UseTextAlignment = false;
            pnorm.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            pnorm.Weight = 0.7810737136139576D;
            // 
            // qty
            // 
            qty.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            qty.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            qty.BorderWidth = 1F;
            qty.Dpi = 100F;
            qty.Font = new Font("맑은 고딕", 8.25F);
            qty.Name = "qty";
            qty.StylePriority.UseBorderDashStyle = false;
            qty.StylePriority.UseBorders = false;
            qty.StylePriority.UseBorderWidth = false;
            qty.StylePriority.UseFont = false;
            qty.StylePriority.UseTextAlignment = false;
            qty.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            qty.Weight = 0.7733925305329952D;
            // 
            // deliverydate
            // 
            deliverydate.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            deliverydate.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            deliverydate.BorderWidth = 1F;
            deliverydate.Dpi = 100F;
            deliverydate.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold);
            deliverydate.Name = "deliverydate";
            deliverydate.StylePriority.UseBorderDashStyle = false;
            deliverydate.StylePriority.UseBorders = false;
            deliverydate.StylePriority.UseBorderWidth = false;
            deliverydate.StylePriority.UseFont = false;
            deliverydate.StylePriority.UseTextAlignment = false;
            deliverydate.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            deliverydate.Weight = 0.7810742706205701D;
            // 
            // GroupHeader1
            // 
            GroupHeader1.Controls.AddRange(new XRControl[] { xrTable8, xrTable3 });
            GroupHeader1.Dpi = 100F;
            GroupHeader1.GroupFields.AddRange(new GroupField[] {
                new GroupField("", XRColumnSortOrder.Ascending)});
            GroupHeader1.HeightF = 24.57579F;
            GroupHeader1.Name = "GroupHeader1";
            // 
            // xrTable8
            // 
            xrTable8.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable8.Dpi = 100F;
            xrTable8.LocationFloat = new DevExpress.Utils.PointFloat(14F, 0F);
            xrTable8.Name = "xrTable8";
            xrTable8.Rows.AddRange(new XRTableRow[] { xrTableRow19 });
            xrTable8.SizeF = new SizeF(105.9922F, 24.57579F);
            xrTable8.StylePriority.UseBorders = false;
            // 
            // xrTableRow19
            // 
            xrTableRow19.Cells.AddRange(new XRTableCell[] { xrTableCell45 });
            xrTableRow19.Dpi = 100F;
            xrTableRow19.Name = "xrTableRow19";
            xrTableRow19.Weight = 0.8347828574337264D;
            // 
            // xrTableCell45
            // 
            xrTableCell45.BackColor = SystemColors.GradientInactiveCaption;
            xrTableCell45.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            xrTableCell45.BorderWidth = 1F;
            xrTableCell45.Dpi = 100F;
            xrTableCell45.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold);
            xrTableCell45.Name = "xrTableCell45";
            xrTableCell45.StylePriority.UseBackColor = false;
            xrTableCell45.StylePriority.UseBorders = false;
            xrTableCell45.StylePriority.UseBorderWidth = false;
            xrTableCell45.StylePriority.UseFont = false;
            xrTableCell45.StylePriority.UseTextAlignment = false;
            xrTableCell45.Text = "수출 인보이스:";
            xrTableCell45.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell45.Weight = 0.7849798836096261D;
            // 
            // xrTable3
            // 
            xrTable3.BackColor = Color.Transparent;
            xrTable3.Dpi = 100F;
            xrTable3.Font = new Font("굴림", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            xrTable3.LocationFloat = new DevExpress.Utils.PointFloat(119.9922F, 0F);
            xrTable3.Name = "xrTable3";
            xrTable3.Rows.AddRange(new XRTableRow[] { xrTableRow4 });
            xrTable3.SizeF = new SizeF(618.5018F, 24.57579F);
            xrTable3.StylePriority.UseBackColor = false;
            xrTable3.StylePriority.UseFont = false;
            // 
            // xrTableRow4
            // 
            xrTableRow4.Cells.AddRange(new XRTableCell[] { invoiceno_cnt, group_qty2, xrTableCell6 });
            xrTableRow4.Dpi = 100F;
            xrTableRow4.Name = "xrTableRow4";
            xrTableRow4.Weight = 0.7513045747523188D;
            // 
            // invoiceno_cnt
            // 
            invoiceno_cnt.BackColor = SystemColors.GradientInactiveCaption;
            invoiceno_cnt.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            invoiceno_cnt.BorderWidth = 1F;
            invoiceno_cnt.CanGrow = false;
            invoiceno_cnt.Dpi = 100F;
            invoiceno_cnt.Font = new Font("맑은 고딕", 8.25F);
            invoiceno_cnt.Name = "invoiceno_cnt";
            invoiceno_cnt.StylePriority.UseBackColor = false;
            invoiceno_cnt.StylePriority.UseBorders = false;
            invoiceno_cnt.StylePriority.UseBorderWidth = false;
            invoiceno_cnt.StylePriority.UseFont = false;
            invoiceno_cnt.StylePriority.UseTextAlignment = false;
            xrSummary1.Func = SummaryFunc.Custom;
            invoiceno_cnt.Summary = xrSummary1;
            invoiceno_cnt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            invoiceno_cnt.Weight = 3.439302508726654D;
            // 
            // group_qty2
            // 
            group_qty2.BackColor = SystemColors.GradientInactiveCaption;
            group_qty2.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            group_qty2.BorderWidth = 1F;
            group_qty2.CanGrow = false;
            group_qty2.Dpi = 100F;
            group_qty2.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            group_qty2.Name = "group_qty2";
            group_qty2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            group_qty2.StylePriority.UseBackColor = false;
            group_qty2.StylePriority.UseBorders = false;
            group_qty2.StylePriority.UseBorderWidth = false;
            group_qty2.StylePriority.UseFont = false;
            group_qty2.StylePriority.UsePadding = false;
            group_qty2.StylePriority.UseTextAlignment = false;
            xrSummary2.FormatString = "{0:#,#}";
            group_qty2.Summary = xrSummary2;
            group_qty2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            group_qty2.Weight = 0.765449511411946D;
            // 
            // xrTableCell6
            // 
            xrTableCell6.BackColor = SystemColors.GradientInactiveCaption;
            xrTableCell6.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            xrTableCell6.BorderWidth = 1F;
            xrTableCell6.Dpi = 100F;
            xrTableCell6.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            xrTableCell6.Name = "xrTableCell6";
            xrTableCell6.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            xrTableCell6.StylePriority.UseBackColor = false;
            xrTableCell6.StylePriority.UseBorders = false;
            xrTableCell6.StylePriority.UseBorderWidth = false;
            xrTableCell6.StylePriority.UseFont = false;
            xrTableCell6.StylePriority.UsePadding = false;
            xrTableCell6.StylePriority.UseTextAlignment = false;
            xrTableCell6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            xrTableCell6.Weight = 0.761009815776338D;
            // 
            // ReportFooter
            // 
            ReportFooter.Controls.AddRange(new XRControl[] { xrTable9 });
            ReportFooter.Dpi = 100F;
            ReportFooter.HeightF = 27.57576F;
            ReportFooter.Name = "ReportFooter";
            // 
            // xrTable9
            // 
            xrTable9.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable9.BorderWidth = 2F;
            xrTable9.Dpi = 100F;
            xrTable9.LocationFloat = new DevExpress.Utils.PointFloat(12.5F, 0F);
            xrTable9.Name = "xrTable9";
            xrTable9.Rows.AddRange(new XRTableRow[] { xrTableRow20 });
            xrTable9.SizeF = new SizeF(725.994F, 27.57576F);
            xrTable9.StylePriority.UseBorders = false;
            xrTable9.StylePriority.UseBorderWidth = false;
            // 
            // xrTableRow20
            // 
            xrTableRow20.Cells.AddRange(new XRTableCell[] { xrTableCell48, xrTableCell49, xrTableCell50, xrTableCell51, qty_sum, xrTableCell53 });
            xrTableRow20.Dpi = 100F;
            xrTableRow20.Name = "xrTableRow20";
            xrTableRow20.Weight = 0.8347828574337264D;
            // 
            // xrTableCell48
            // 
            xrTableCell48.BackColor = Color.Gainsboro;
            xrTableCell48.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTableCell48.BorderWidth = 1F;
            xrTableCell48.Dpi = 100F;
            xrTableCell48.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);
            xrTableCell48.Name = "xrTableCell48";
            xrTableCell48.StylePriority.UseBackColor = false;
            xrTableCell48.StylePriority.UseBorders = false;
            xrTableCell48.StylePriority.UseBorderWidth = false;
            xrTableCell48.StylePriority.UseFont = false;
            xrTableCell48.StylePriority.UseTextAlignment = false;
            xrTableCell48.Text = "총 합계";
            xrTableCell48.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell48.Weight = 0.6729885081812144D;
            // 
            // xrTableCell49
            // 
            xrTableCell49.BackColor = Color.Gainsboro;
            xrTableCell49.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTableCell49.BorderWidth = 1F;
            xrTableCell49.Dpi = 100F;
            xrTableCell49.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);
            xrTableCell49.Name = "xrTableCell49";
            xrTableCell49.StylePriority.UseBackColor = false;
            xrTableCell49.StylePriority.UseBorderColor = false;
            xrTableCell49.StylePriority.UseBorders = false;
            xrTableCell49.StylePriority.UseBorderWidth = false;
            xrTableCell49.StylePriority.UseFont = false;
            xrTableCell49.StylePriority.UseTextAlignment = false;
            xrTableCell49.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell49.Weight = 0.9191103006734775D;
            // 
            // xrTableCell50
            // 
            xrTableCell50.BackColor = Color.Gainsboro;
            xrTableCell50.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTableCell50.BorderWidth = 1F;
            xrTableCell50.Dpi = 100F;
            xrTableCell50.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);
            xrTableCell50.Multiline = true;
            xrTableCell50.Name = "xrTableCell50";
            xrTableCell50.StylePriority.UseBackColor = false;
            xrTableCell50.StylePriority.UseBorderColor = false;
            xrTableCell50.StylePriority.UseBorders = false;
            xrTableCell50.StylePriority.UseBorderWidth = false;
            xrTableCell50.StylePriority.UseFont = false;
            xrTableCell50.StylePriority.UseTextAlignment = false;
            xrTableCell50.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell50.Weight = 1.9523197400420886D;
            // 
            // xrTableCell51
            // 
            xrTableCell51.BackColor = Color.Gainsboro;
            xrTableCell51.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTableCell51.BorderWidth = 1F;
            xrTableCell51.Dpi = 100F;
            xrTableCell51.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);
            xrTableCell51.Name = "xrTableCell51";
            xrTableCell51.StylePriority.UseBackColor = false;
            xrTableCell51.StylePriority.UseBorderColor = false;
            xrTableCell51.StylePriority.UseBorders = false;
            xrTableCell51.StylePriority.UseBorderWidth = false;
            xrTableCell51.StylePriority.UseFont = false;
            xrTableCell51.StylePriority.UseTextAlignment = false;
            xrTableCell51.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell51.Weight = 0.7911667105369774D;
            // 
            // qty_sum
            // 
            qty_sum.BackColor = Color.Gainsboro;
            qty_sum.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            qty_sum.BorderWidth = 1F;
            qty_sum.Dpi = 100F;
            qty_sum.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);
            qty_sum.Name = "qty_sum";
            qty_sum.StylePriority.UseBackColor = false;
            qty_sum.StylePriority.UseBorderColor = false;
            qty_sum.StylePriority.UseBorders = false;
            qty_sum.StylePriority.UseBorderWidth = false;
            qty_sum.StylePriority.UseFont = false;
            qty_sum.StylePriority.UseTextAlignment = false;
            qty_sum.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            qty_sum.Weight = 0.7713671428413522D;
            // 
            // xrTableCell53
            // 
            xrTableCell53.BackColor = Color.Gainsboro;
            xrTableCell53.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTableCell53.BorderWidth = 1F;
            xrTableCell53.Dpi = 100F;
            xrTableCell53.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);
            xrTableCell53.Name = "xrTableCell53";
            xrTableCell53.StylePriority.UseBackColor = false;
            xrTableCell53.StylePriority.UseBorderColor = false;
            xrTableCell53.StylePriority.UseBorders = false;
            xrTableCell53.StylePriority.UseBorderWidth = false;
            xrTableCell53.StylePriority.UseFont = false;
            xrTableCell53.StylePriority.UseTextAlignment = false;
            xrTableCell53.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell53.Weight = 0.7668933090661734D;
            // 
            // GroupFooter1
            // 
            GroupFooter1.Controls.AddRange(new XRControl[] { xrTable10 });
            GroupFooter1.Dpi = 100F;
            GroupFooter1.HeightF = 34.99247F;
            GroupFooter1.Name = "GroupFooter1";
            // 
            // xrTable10
            // 
            xrTable10.BackColor = Color.Transparent;
            xrTable10.Dpi = 100F;
            xrTable10.Font = new Font("굴림", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            xrTable10.LocationFloat = new DevExpress.Utils.PointFloat(14F, 0F);
            xrTable10.Name = "xrTable10";
            xrTable10.Rows.AddRange(new XRTableRow[] { xrTableRow21 });
            xrTable10.SizeF = new SizeF(724.494F, 24.57579F);
            xrTable10.StylePriority.UseBackColor = false;
            xrTable10.StylePriority.UseFont = false;
            // 
            // xrTableRow21
            // 
            xrTableRow21.Cells.AddRange(new XRTableCell[] { xrTableCell9, xrTableCell13, group_qty, xrTableCell19 });
            xrTableRow21.Dpi = 100F;
            xrTableRow21.Name = "xrTableRow21";
            xrTableRow21.Weight = 0.7513045747523188D;
            // 
            // xrTableCell9
            // 
            xrTableCell9.BackColor = Color.Transparent;
            xrTableCell9.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell9.BorderWidth = 1F;
            xrTableCell9.CanGrow = false;
            xrTableCell9.Dpi = 100F;
            xrTableCell9.Font = new Font("맑은 고딕", 9F, FontStyle.Bold);
            xrTableCell9.Name = "xrTableCell9";
            xrTableCell9.StylePriority.UseBackColor = false;
            xrTableCell9.StylePriority.UseBorders = false;
            xrTableCell9.StylePriority.UseBorderWidth = false;
            xrTableCell9.StylePriority.UseFont = false;
            xrTableCell9.StylePriority.UseTextAlignment = false;
            xrSummary3.Func = SummaryFunc.Custom;
            xrTableCell9.Summary = xrSummary3;
            xrTableCell9.Text = "소계";
            xrTableCell9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell9.Weight = 0.7891012681617893D;
            // 
            // xrTableCell13
            // 
            xrTableCell13.BackColor = Color.Transparent;
            xrTableCell13.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell13.BorderWidth = 1F;
            xrTableCell13.CanGrow = false;
            xrTableCell13.Dpi = 100F;
            xrTableCell13.Font = new Font("맑은 고딕", 8.25F);
            xrTableCell13.Name = "xrTableCell13";
            xrTableCell13.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            xrTableCell13.StylePriority.UseBackColor = false;
            xrTableCell13.StylePriority.UseBorders = false;
            xrTableCell13.StylePriority.UseBorderWidth = false;
            xrTableCell13.StylePriority.UseFont = false;
            xrTableCell13.StylePriority.UsePadding = false;
            xrTableCell13.StylePriority.UseTextAlignment = false;
            xrSummary4.FormatString = "{0:#,#}";
            xrTableCell13.Summary = xrSummary4;
            xrTableCell13.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            xrTableCell13.Weight = 3.18921926311051D;
            // 
            // group_qty
            // 
            group_qty.BackColor = Color.Transparent;
            group_qty.Borders = DevExpress.XtraPrinting.BorderSide.None;
            group_qty.BorderWidth = 1F;
            group_qty.Dpi = 100F;
            group_qty.Font = new Font("맑은 고딕", 9F, FontStyle.Bold);
            group_qty.Name = "group_qty";
            group_qty.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            group_qty.StylePriority.UseBackColor = false;
            group_qty.StylePriority.UseBorders = false;
            group_qty.StylePriority.UseBorderWidth = false;
            group_qty.StylePriority.UseFont = false;
            group_qty.StylePriority.UsePadding = false;
            group_qty.StylePriority.UseTextAlignment = false;
            xrSummary5.FormatString = "{0:#,#}";
            xrSummary5.Running = SummaryRunning.Group;
            group_qty.Summary = xrSummary5;
            group_qty.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            group_qty.Weight = 0.7097911355012012D;
            // 
            // xrTableCell19
            // 
            xrTableCell19.BackColor = Color.Transparent;
            xrTableCell19.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrTableCell19.BorderWidth = 1F;
            xrTableCell19.Dpi = 100F;
            xrTableCell19.Font = new Font("맑은 고딕", 8.25F);
            xrTableCell19.Name = "xrTableCell19";
            xrTableCell19.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            xrTableCell19.StylePriority.UseBackColor = false;
            xrTableCell19.StylePriority.UseBorders = false;
            xrTableCell19.StylePriority.UseBorderWidth = false;
            xrTableCell19.StylePriority.UseFont = false;
            xrTableCell19.StylePriority.UsePadding = false;
            xrTableCell19.StylePriority.UseTextAlignment = false;
            xrTableCell19.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            xrTableCell19.Weight = 0.7056738110339689D;
            // 
            // PageFooter
            // 
            PageFooter.Controls.AddRange(new XRControl[] { xrPageInfo1 });
            PageFooter.Dpi = 100F;
            PageFooter.HeightF = 18.75F;
            PageFooter.Name = "PageFooter";
            // 
            // xrPageInfo1
            // 
            xrPageInfo1.Borders = DevExpress.XtraPrinting.BorderSide.None;
            xrPageInfo1.Dpi = 100F;
            xrPageInfo1.Font = new Font("맑은 고딕", 9F, FontStyle.Regular, GraphicsUnit.Point, 129);
            xrPageInfo1.LocationFloat = new DevExpress.Utils.PointFloat(14F, 0F);
            xrPageInfo1.Name = "xrPageInfo1";
            xrPageInfo1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 0, 0, 0, 100F);
            xrPageInfo1.SizeF = new SizeF(724.994F, 18F);
            xrPageInfo1.StylePriority.UseBorders = false;
            xrPageInfo1.StylePriority.UseFont = false;
            xrPageInfo1.StylePriority.UsePadding = false;
            xrPageInfo1.StylePriority.UseTextAlignment = false;
            xrPageInfo1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrControlStyle3
            // 
            xrControlStyle3.Name = "xrControlStyle3";
            xrControlStyle3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            // 
            // AllalorDeliveryRequest
            // 
            Bands.AddRange(new Band[] { Detail, TopMargin, BottomMargin, ReportHeader, PageHeader, DetailReport, PageFooter });
            Margins = new System.Drawing.Printing.Margins(38, 39, 23, 19);
            PageHeight = 1169;
            PageWidth = 827;
            PaperKind = System.Drawing.Printing.PaperKind.A4;
            StyleSheet.AddRange(new XRControlStyle[] { xrControlStyle1, xrControlStyle2, xrControlStyle3 });
            Version = "15.2";
            ((System.ComponentModel.ISupportInitialize)xrTable19).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable20).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable21).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable22).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable23).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable18).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable5).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable17).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable16).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable15).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable14).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable13).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable12).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable11).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable7).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable1).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable4).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable2).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable8).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable3).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable9).EndInit();
            ((System.ComponentModel.ISupportInitialize)xrTable10).EndInit();
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }
    }
}
