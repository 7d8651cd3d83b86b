using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report {
    public partial class cargoinvoice {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            XRSummary xrSummary1 = new XRSummary();
            XRSummary xrSummary2 = new XRSummary();
            XRSummary xrSummary3 = new XRSummary();
            this.Detail = new DetailBand();
            this.xrTable2 = new XRTable();
            this.xrTableRow32 = new XRTableRow();
            this.d_no = new XRTableCell();
            this.d_pname = new XRTableCell();
            this.d_pnorm = new XRTableCell();
            this.d_color_name = new XRTableCell();
            this.d_prod_wt = new XRTableCell();
            this.d_prod_unit2 = new XRTableCell();
            this.d_qty = new XRTableCell();
            this.d_pcode2 = new XRTableCell();
            this.d_sname = new XRTableCell();
            this.d_maker_name = new XRTableCell();
            this.d_prod_wt_sum = new XRTableCell();
            this.d_prod_unit = new XRTableCell();
            this.TopMargin = new TopMarginBand();
            this.BottomMargin = new BottomMarginBand();
            this.PageHeader = new PageHeaderBand();
            this.xrTable1 = new XRTable();
            this.xrTableRow1 = new XRTableRow();
            this.xrTableCell1 = new XRTableCell();
            this.xrTableCell11 = new XRTableCell();
            this.xrTableCell7 = new XRTableCell();
            this.xrTableCell2 = new XRTableCell();
            this.xrTableCell4 = new XRTableCell();
            this.xrTableCell5 = new XRTableCell();
            this.ph_const_name = new XRTableCell();
            this.xrTableRow5 = new XRTableRow();
            this.ph_outdate1 = new XRTableCell();
            this.xrTableCell51 = new XRTableCell();
            this.xrTableCell52 = new XRTableCell();
            this.xrTableCell53 = new XRTableCell();
            this.xrTableCell54 = new XRTableCell();
            this.ph_const_telno = new XRTableCell();
            this.xrTableRow9 = new XRTableRow();
            this.ph_outdate = new XRTableCell();
            this.ph_outdate12 = new XRTableCell();
            this.xrTableCell92 = new XRTableCell();
            this.xrTableCell102 = new XRTableCell();
            this.xrTableCell93 = new XRTableCell();
            this.xrTableCell94 = new XRTableCell();
            this.xrTableCell95 = new XRTableCell();
            this.xrTableCell96 = new XRTableCell();
            this.xrTableCell97 = new XRTableCell();
            this.xrTableCell98 = new XRTableCell();
            this.ph_const_faxno = new XRTableCell();
            this.xrTableRow8 = new XRTableRow();
            this.xrTableCell78 = new XRTableCell();
            this.xrTableCell79 = new XRTableCell();
            this.ph_comp_sn = new XRTableCell();
            this.xrTableCell84 = new XRTableCell();
            this.xrTableCell85 = new XRTableCell();
            this.ph_comp_sn2 = new XRTableCell();
            this.xrTableRow7 = new XRTableRow();
            this.xrTableCell67 = new XRTableCell();
            this.xrTableCell68 = new XRTableCell();
            this.ph_comp_name = new XRTableCell();
            this.xrTableCell104 = new XRTableCell();
            this.ph_ceo_name = new XRTableCell();
            this.xrTableCell73 = new XRTableCell();
            this.xrTableCell74 = new XRTableCell();
            this.ph_comp_name2 = new XRTableCell();
            this.xrTableCell76 = new XRTableCell();
            this.ph_ceo_name2 = new XRTableCell();
            this.xrTableRow6 = new XRTableRow();
            this.xrTableCell56 = new XRTableCell();
            this.xrTableCell57 = new XRTableCell();
            this.ph_addr = new XRTableCell();
            this.xrTableCell62 = new XRTableCell();
            this.xrTableCell63 = new XRTableCell();
            this.ph_addr2 = new XRTableCell();
            this.xrTableRow4 = new XRTableRow();
            this.xrTableCell34 = new XRTableCell();
            this.xrTableCell35 = new XRTableCell();
            this.ph_biz_status = new XRTableCell();
            this.xrTableCell106 = new XRTableCell();
            this.ph_biz_item = new XRTableCell();
            this.xrTableCell40 = new XRTableCell();
            this.xrTableCell41 = new XRTableCell();
            this.ph_biz_status2 = new XRTableCell();
            this.xrTableCell43 = new XRTableCell();
            this.ph_biz_item2 = new XRTableCell();
            this.xrTableRow3 = new XRTableRow();
            this.xrTableCell23 = new XRTableCell();
            this.xrTableCell24 = new XRTableCell();
            this.ph_telno = new XRTableCell();
            this.xrTableCell107 = new XRTableCell();
            this.ph_faxno = new XRTableCell();
            this.xrTableCell29 = new XRTableCell();
            this.xrTableCell30 = new XRTableCell();
            this.ph_telno2 = new XRTableCell();
            this.xrTableCell32 = new XRTableCell();
            this.ph_faxno2 = new XRTableCell();
            this.xrTableRow2 = new XRTableRow();
            this.xrTableCell12 = new XRTableCell();
            this.xrTableCell13 = new XRTableCell();
            this.xrTableCell15 = new XRTableCell();
            this.xrTableCell17 = new XRTableCell();
            this.xrTableCell14 = new XRTableCell();
            this.xrTableCell18 = new XRTableCell();
            this.xrTableCell19 = new XRTableCell();
            this.xrTableCell20 = new XRTableCell();
            this.xrTableCell21 = new XRTableCell();
            this.xrTableCell22 = new XRTableCell();
            this.PageFooter = new PageFooterBand();
            this.xrTable4 = new XRTable();
            this.xrTableRow10 = new XRTableRow();
            this.xrTableCell16 = new XRTableCell();
            this.xrTableCell25 = new XRTableCell();
            this.pf_total_qty = new XRTableCell();
            this.xrTableCell27 = new XRTableCell();
            this.xrTableCell28 = new XRTableCell();
            this.xrTableCell8 = new XRTableCell();
            this.total_unit = new XRTableCell();
            this.xrTableRow11 = new XRTableRow();
            this.xrTableCell36 = new XRTableCell();
            this.xrTableCell46 = new XRTableCell();
            this.xrTableCell47 = new XRTableCell();
            this.xrTableCell48 = new XRTableCell();
            this.xrTableCell49 = new XRTableCell();
            this.xrTableCell50 = new XRTableCell();
            this.xrTableRow15 = new XRTableRow();
            this.pf_bigo = new XRTableCell();
            this.ReportFooter = new ReportFooterBand();
            this.xrTable3 = new XRTable();
            this.xrTableRow12 = new XRTableRow();
            this.xrTableCell3 = new XRTableCell();
            this.xrTableCell6 = new XRTableCell();
            this.rf_total_qty = new XRTableCell();
            this.xrTableCell9 = new XRTableCell();
            this.xrTableCell10 = new XRTableCell();
            this.rf_total_wt = new XRTableCell();
            this.rf_total_unit = new XRTableCell();
            this.xrTableRow13 = new XRTableRow();
            this.xrTableCell26 = new XRTableCell();
            this.xrTableCell31 = new XRTableCell();
            this.xrTableCell33 = new XRTableCell();
            this.xrTableCell37 = new XRTableCell();
            this.xrTableCell38 = new XRTableCell();
            this.xrTableCell39 = new XRTableCell();
            this.xrTableRow14 = new XRTableRow();
            this.rf_bigo = new XRTableCell();
            this.xrTableRow16 = new XRTableRow();
            this.rf_cargoinvoiceno = new XRTableCell();
            this.xrTableRow17 = new XRTableRow();
            this.pf_cargoinvoiceno = new XRTableCell();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new XRControl[] { this.xrTable2 });
            this.Detail.Dpi = 100F;
            this.Detail.HeightF = 34.3F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.TextAlignment = TextAlignment.TopLeft;
            // 
            // xrTable2
            // 
            this.xrTable2.Dpi = 100F;
            this.xrTable2.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTable2.LocationFloat = new PointFloat(0F, 0F);
            this.xrTable2.Name = "xrTable2";
            this.xrTable2.Rows.AddRange(new XRTableRow[] { this.xrTableRow32 });
            this.xrTable2.SizeF = new SizeF(730.0001F, 34.3F);
            this.xrTable2.StylePriority.UseFont = false;
            this.xrTable2.StylePriority.UseTextAlignment = false;
            this.xrTable2.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrTableRow32
            // 
            this.xrTableRow32.Cells.AddRange(new XRTableCell[] {
                this.d_no,
                this.d_pname,
                this.d_pnorm,
                this.d_color_name,
                this.d_prod_wt,
                this.d_prod_unit2,
                this.d_qty,
                this.d_pcode2,
                this.d_sname,
                this.d_maker_name,
                this.d_prod_wt_sum,
                this.d_prod_unit });
            this.xrTableRow32.Dpi = 100F;
            this.xrTableRow32.Name = "xrTableRow32";
            this.xrTableRow32.Weight = 0.4365715536966885D;
            // 
            // d_no
            // 
            this.d_no.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.d_no.CanGrow = false;
            this.d_no.Dpi = 100F;
            this.d_no.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.d_no.Name = "d_no";
            this.d_no.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.d_no.StylePriority.UseBorders = false;
            this.d_no.StylePriority.UseFont = false;
            this.d_no.StylePriority.UsePadding = false;
            this.d_no.StylePriority.UseTextAlignment = false;
            this.d_no.TextAlignment = TextAlignment.MiddleCenter;
            this.d_no.Weight = 0.4115953480977824D;
            // 
            // d_pname
            // 
            this.d_pname.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_pname.CanGrow = false;
            this.d_pname.Dpi = 100F;
            this.d_pname.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.d_pname.Name = "d_pname";
            this.d_pname.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.d_pname.StylePriority.UseBorders = false;
            this.d_pname.StylePriority.UseFont = false;
            this.d_pname.StylePriority.UsePadding = false;
            this.d_pname.StylePriority.UseTextAlignment = false;
            this.d_pname.TextAlignment = TextAlignment.MiddleCenter;
            this.d_pname.Weight = 1.295998568552181D;
            // 
            // d_pnorm
            // 
            this.d_pnorm.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_pnorm.CanGrow = false;
            this.d_pnorm.Dpi = 100F;
            this.d_pnorm.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.d_pnorm.Name = "d_pnorm";
            this.d_pnorm.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.d_pnorm.StylePriority.UseBorders = false;
            this.d_pnorm.StylePriority.UseFont = false;
            this.d_pnorm.StylePriority.UsePadding = false;
            this.d_pnorm.StylePriority.UseTextAlignment = false;
            this.d_pnorm.TextAlignment = TextAlignment.MiddleCenter;
            this.d_pnorm.Weight = 0.7660052391833274D;
            // 
            // d_color_name
            // 
            this.d_color_name.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_color_name.CanGrow = false;
            this.d_color_name.Dpi = 100F;
            this.d_color_name.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.d_color_name.Name = "d_color_name";
            this.d_color_name.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.d_color_name.StylePriority.UseBorders = false;
            this.d_color_name.StylePriority.UseFont = false;
            this.d_color_name.StylePriority.UsePadding = false;
            this.d_color_name.StylePriority.UseTextAlignment = false;
            this.d_color_name.TextAlignment = TextAlignment.MiddleCenter;
            this.d_color_name.Weight = 0.6956162343415658D;
            // 
            // d_prod_wt
            // 
            this.d_prod_wt.Borders = BorderSide.Bottom;
            this.d_prod_wt.CanGrow = false;
            this.d_prod_wt.Dpi = 100F;
            this.d_prod_wt.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_prod_wt.Name = "d_prod_wt";
            this.d_prod_wt.Padding = new PaddingInfo(0, 2, 0, 0, 100F);
            this.d_prod_wt.StylePriority.UseBorders = false;
            this.d_prod_wt.StylePriority.UseFont = false;
            this.d_prod_wt.StylePriority.UsePadding = false;
            this.d_prod_wt.StylePriority.UseTextAlignment = false;
            this.d_prod_wt.TextAlignment = TextAlignment.MiddleRight;
            this.d_prod_wt.Weight = 0.34780794476348853D;
            // 
            // d_prod_unit2
            // 
            this.d_prod_unit2.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_prod_unit2.CanGrow = false;
            this.d_prod_unit2.Dpi = 100F;
            this.d_prod_unit2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_prod_unit2.Name = "d_prod_unit2";
            this.d_prod_unit2.Padding = new PaddingInfo(0, 4, 0, 0, 100F);
            this.d_prod_unit2.StylePriority.UseBorders = false;
            this.d_prod_unit2.StylePriority.UseFont = false;
            this.d_prod_unit2.StylePriority.UsePadding = false;
            this.d_prod_unit2.StylePriority.UseTextAlignment = false;
            this.d_prod_unit2.TextAlignment = TextAlignment.MiddleRight;
            this.d_prod_unit2.Weight = 0.19874785062467004D;
            // 
            // d_qty
            // 
            this.d_qty.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_qty.CanGrow = false;
            this.d_qty.Dpi = 100F;
            this.d_qty.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_qty.Name = "d_qty";
            this.d_qty.Padding = new PaddingInfo(0, 4, 0, 0, 100F);
            this.d_qty.StylePriority.UseBorders = false;
            this.d_qty.StylePriority.UseFont = false;
            this.d_qty.StylePriority.UsePadding = false;
            this.d_qty.StylePriority.UseTextAlignment = false;
            this.d_qty.TextAlignment = TextAlignment.MiddleRight;
            this.d_qty.Weight = 0.5051488237208076D;
            // 
            // d_pcode2
            // 
            this.d_pcode2.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_pcode2.CanGrow = false;
            this.d_pcode2.Dpi = 100F;
            this.d_pcode2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.d_pcode2.Name = "d_pcode2";
            this.d_pcode2.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.d_pcode2.StylePriority.UseBorders = false;
            this.d_pcode2.StylePriority.UseFont = false;
            this.d_pcode2.StylePriority.UsePadding = false;
            this.d_pcode2.StylePriority.UseTextAlignment = false;
            this.d_pcode2.TextAlignment = TextAlignment.MiddleCenter;
            this.d_pcode2.Weight = 0.7867089506948923D;
            // 
            // d_sname
            // 
            this.d_sname.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_sname.CanGrow = false;
            this.d_sname.Dpi = 100F;
            this.d_sname.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_sname.Name = "d_sname";
            this.d_sname.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.d_sname.StylePriority.UseBorders = false;
            this.d_sname.StylePriority.UseFont = false;
            this.d_sname.StylePriority.UsePadding = false;
            this.d_sname.StylePriority.UseTextAlignment = false;
            this.d_sname.TextAlignment = TextAlignment.MiddleCenter;
            this.d_sname.Weight = 0.8094822762844182D;
            // 
            // d_maker_name
            // 
            this.d_maker_name.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_maker_name.CanGrow = false;
            this.d_maker_name.Dpi = 100F;
            this.d_maker_name.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_maker_name.Name = "d_maker_name";
            this.d_maker_name.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.d_maker_name.StylePriority.UseBorders = false;
            this.d_maker_name.StylePriority.UseFont = false;
            this.d_maker_name.StylePriority.UsePadding = false;
            this.d_maker_name.StylePriority.UseTextAlignment = false;
            this.d_maker_name.TextAlignment = TextAlignment.MiddleCenter;
            this.d_maker_name.Weight = 0.6314363867563036D;
            // 
            // d_prod_wt_sum
            // 
            this.d_prod_wt_sum.Borders = BorderSide.Bottom;
            this.d_prod_wt_sum.CanGrow = false;
            this.d_prod_wt_sum.Dpi = 100F;
            this.d_prod_wt_sum.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_prod_wt_sum.Name = "d_prod_wt_sum";
            this.d_prod_wt_sum.Padding = new PaddingInfo(0, 2, 0, 0, 100F);
            this.d_prod_wt_sum.StylePriority.UseBorders = false;
            this.d_prod_wt_sum.StylePriority.UseFont = false;
            this.d_prod_wt_sum.StylePriority.UsePadding = false;
            this.d_prod_wt_sum.StylePriority.UseTextAlignment = false;
            this.d_prod_wt_sum.TextAlignment = TextAlignment.MiddleRight;
            this.d_prod_wt_sum.Weight = 0.5684898559880288D;
            // 
            // d_prod_unit
            // 
            this.d_prod_unit.Borders = BorderSide.Right | BorderSide.Bottom;
            this.d_prod_unit.CanGrow = false;
            this.d_prod_unit.Dpi = 100F;
            this.d_prod_unit.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.d_prod_unit.Name = "d_prod_unit";
            this.d_prod_unit.Padding = new PaddingInfo(0, 4, 0, 0, 100F);
            this.d_prod_unit.StylePriority.UseBorders = false;
            this.d_prod_unit.StylePriority.UseFont = false;
            this.d_prod_unit.StylePriority.UsePadding = false;
            this.d_prod_unit.StylePriority.UseTextAlignment = false;
            this.d_prod_unit.TextAlignment = TextAlignment.MiddleRight;
            this.d_prod_unit.Weight = 0.2372437871120475D;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 100F;
            this.TopMargin.HeightF = 61F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 100F;
            this.BottomMargin.HeightF = 52F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = TextAlignment.TopLeft;
            // 
            // PageHeader
            // 
            this.PageHeader.Controls.AddRange(new XRControl[] { this.xrTable1 });
            this.PageHeader.Dpi = 100F;
            this.PageHeader.HeightF = 281.87F;
            this.PageHeader.Name = "PageHeader";
            // 
            // xrTable1
            // 
            this.xrTable1.Dpi = 100F;
            this.xrTable1.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTable1.LocationFloat = new PointFloat(0F, 0F);
            this.xrTable1.Name = "xrTable1";
            this.xrTable1.Rows.AddRange(new XRTableRow[] {
                this.xrTableRow1,
                this.xrTableRow5,
                this.xrTableRow9,
                this.xrTableRow8,
                this.xrTableRow7,
                this.xrTableRow6,
                this.xrTableRow4,
                this.xrTableRow3,
                this.xrTableRow2 });
            this.xrTable1.SizeF = new SizeF(730.0001F, 281.87F);
            this.xrTable1.StylePriority.UseFont = false;
            this.xrTable1.StylePriority.UseTextAlignment = false;
            this.xrTable1.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrTableRow1
            // 
            this.xrTableRow1.Cells.AddRange(new XRTableCell[] {
                this.xrTableCell1,
                this.xrTableCell11,
                this.xrTableCell7,
                this.xrTableCell2,
                this.xrTableCell4,
                this.xrTableCell5,
                this.ph_const_name });
            this.xrTableRow1.Dpi = 100F;
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Weight = 0.3473479358316321D;
            // 
            // xrTableCell1
            // 
            this.xrTableCell1.Dpi = 100F;
            this.xrTableCell1.Name = "xrTableCell1";
            this.xrTableCell1.Weight = 1D;
            // 
            // xrTableCell11
            // 
            this.xrTableCell11.Dpi = 100F;
            this.xrTableCell11.Name = "xrTableCell11";
            this.xrTableCell11.Weight = 0.7602738550443873D;
            // 
            // xrTableCell7
            // 
            this.xrTableCell7.Dpi = 100F;
            this.xrTableCell7.Name = "xrTableCell7";
            this.xrTableCell7.Weight = 0.7602738704280477D;
            // 
            // xrTableCell2
            // 
            this.xrTableCell2.Borders = BorderSide.All;
            this.xrTableCell2.Dpi = 100F;
            this.xrTableCell2.Font = new Font("맑은 고딕", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell2.Name = "xrTableCell2";
            this.xrTableCell2.RowSpan = 2;
            this.xrTableCell2.StylePriority.UseBorders = false;
            this.xrTableCell2.StylePriority.UseFont = false;
            this.xrTableCell2.StylePriority.UseTextAlignment = false;
            this.xrTableCell2.Text = "화물송장";
            this.xrTableCell2.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell2.Weight = 3.2311634625543943D;
            // 
            // xrTableCell4
            // 
            this.xrTableCell4.Borders = BorderSide.Right;
            this.xrTableCell4.Dpi = 100F;
            this.xrTableCell4.Name = "xrTableCell4";
            this.xrTableCell4.StylePriority.UseBorders = false;
            this.xrTableCell4.Weight = 0.7602738894343214D;
            // 
            // xrTableCell5
            // 
            this.xrTableCell5.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell5.Dpi = 100F;
            this.xrTableCell5.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell5.Name = "xrTableCell5";
            this.xrTableCell5.RowSpan = 3;
            this.xrTableCell5.StylePriority.UseBorders = false;
            this.xrTableCell5.StylePriority.UseFont = false;
            this.xrTableCell5.StylePriority.UseTextAlignment = false;
            this.xrTableCell5.Text = "화물";
            this.xrTableCell5.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell5.Weight = 0.7602738184531899D;
            // 
            // ph_const_name
            // 
            this.ph_const_name.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_const_name.CanGrow = false;
            this.ph_const_name.Dpi = 100F;
            this.ph_const_name.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_const_name.Name = "ph_const_name";
            this.ph_const_name.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_const_name.StylePriority.UseBorders = false;
            this.ph_const_name.StylePriority.UseFont = false;
            this.ph_const_name.StylePriority.UsePadding = false;
            this.ph_const_name.StylePriority.UseTextAlignment = false;
            this.ph_const_name.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_const_name.Weight = 1.9777411040856592D;
            // 
            // xrTableRow5
            // 
            this.xrTableRow5.Cells.AddRange(new XRTableCell[] {
                this.ph_outdate1,
                this.xrTableCell51,
                this.xrTableCell52,
                this.xrTableCell53,
                this.xrTableCell54,
                this.ph_const_telno });
            this.xrTableRow5.Dpi = 100F;
            this.xrTableRow5.Name = "xrTableRow5";
            this.xrTableRow5.Weight = 0.34734795224150833D;
            // 
            // ph_outdate1
            // 
            this.ph_outdate1.CanGrow = false;
            this.ph_outdate1.Dpi = 100F;
            this.ph_outdate1.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.ph_outdate1.Name = "ph_outdate1";
            this.ph_outdate1.StylePriority.UseFont = false;
            this.ph_outdate1.StylePriority.UseTextAlignment = false;
            this.ph_outdate1.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_outdate1.Weight = 2.520547725472435D;
            // 
            // xrTableCell51
            // 
            this.xrTableCell51.Borders = BorderSide.All;
            this.xrTableCell51.Dpi = 100F;
            this.xrTableCell51.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell51.Name = "xrTableCell51";
            this.xrTableCell51.StylePriority.UseBorders = false;
            this.xrTableCell51.StylePriority.UseFont = false;
            this.xrTableCell51.StylePriority.UseTextAlignment = false;
            this.xrTableCell51.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell51.Weight = 3.2311634625543943D;
            // 
            // xrTableCell52
            // 
            this.xrTableCell52.Borders = BorderSide.Right;
            this.xrTableCell52.Dpi = 100F;
            this.xrTableCell52.Name = "xrTableCell52";
            this.xrTableCell52.StylePriority.UseBorders = false;
            this.xrTableCell52.Weight = 0.7602738894343214D;
            // 
            // xrTableCell53
            // 
            this.xrTableCell53.Dpi = 100F;
            this.xrTableCell53.Name = "xrTableCell53";
            this.xrTableCell53.StylePriority.UseTextAlignment = false;
            this.xrTableCell53.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell53.Weight = 0.7602738184531899D;
            // 
            // xrTableCell54
            // 
            this.xrTableCell54.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell54.Dpi = 100F;
            this.xrTableCell54.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell54.Name = "xrTableCell54";
            this.xrTableCell54.StylePriority.UseBorders = false;
            this.xrTableCell54.StylePriority.UseFont = false;
            this.xrTableCell54.StylePriority.UseTextAlignment = false;
            this.xrTableCell54.Text = "전화";
            this.xrTableCell54.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell54.Weight = 0.950342265032664D;
            // 
            // ph_const_telno
            // 
            this.ph_const_telno.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_const_telno.CanGrow = false;
            this.ph_const_telno.Dpi = 100F;
            this.ph_const_telno.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_const_telno.Name = "ph_const_telno";
            this.ph_const_telno.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_const_telno.StylePriority.UseBorders = false;
            this.ph_const_telno.StylePriority.UseFont = false;
            this.ph_const_telno.StylePriority.UsePadding = false;
            this.ph_const_telno.StylePriority.UseTextAlignment = false;
            this.ph_const_telno.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_const_telno.Weight = 1.0273988390529953D;
            // 
            // xrTableRow9
            // 
            this.xrTableRow9.Cells.AddRange(new XRTableCell[] {
                this.ph_outdate,
                this.ph_outdate12,
                this.xrTableCell92,
                this.xrTableCell102,
                this.xrTableCell93,
                this.xrTableCell94,
                this.xrTableCell95,
                this.xrTableCell96,
                this.xrTableCell97,
                this.xrTableCell98,
                this.ph_const_faxno });
            this.xrTableRow9.Dpi = 100F;
            this.xrTableRow9.Name = "xrTableRow9";
            this.xrTableRow9.Weight = 0.34734794010311304D;
            // 
            // ph_outdate
            // 
            this.ph_outdate.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;
            this.ph_outdate.Dpi = 100F;
            this.ph_outdate.Font = new Font("맑은 고딕", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.ph_outdate.Name = "ph_outdate";
            this.ph_outdate.Padding = new PaddingInfo(3, 0, 0, 0, 100F);
            this.ph_outdate.StylePriority.UseBorders = false;
            this.ph_outdate.StylePriority.UseFont = false;
            this.ph_outdate.StylePriority.UsePadding = false;
            this.ph_outdate.StylePriority.UseTextAlignment = false;
            this.ph_outdate.Text = "일자 : 2018-04-18";
            this.ph_outdate.TextAlignment = TextAlignment.MiddleLeft;
            this.ph_outdate.Weight = 1.7602740430198254D;
            // 
            // ph_outdate12
            // 
            this.ph_outdate12.Borders = BorderSide.None;
            this.ph_outdate12.Dpi = 100F;
            this.ph_outdate12.Font = new Font("굴림체", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.ph_outdate12.Name = "ph_outdate12";
            this.ph_outdate12.Padding = new PaddingInfo(3, 0, 0, 0, 100F);
            this.ph_outdate12.StylePriority.UseBorders = false;
            this.ph_outdate12.StylePriority.UseFont = false;
            this.ph_outdate12.StylePriority.UsePadding = false;
            this.ph_outdate12.StylePriority.UseTextAlignment = false;
            this.ph_outdate12.TextAlignment = TextAlignment.MiddleLeft;
            this.ph_outdate12.Weight = 0.7602736824526097D;
            // 
            // xrTableCell92
            // 
            this.xrTableCell92.Dpi = 100F;
            this.xrTableCell92.Name = "xrTableCell92";
            this.xrTableCell92.Weight = 0.6335615571836879D;
            // 
            // xrTableCell102
            // 
            this.xrTableCell102.Dpi = 100F;
            this.xrTableCell102.Name = "xrTableCell102";
            this.xrTableCell102.Weight = 0.38013694037508583D;
            // 
            // xrTableCell93
            // 
            this.xrTableCell93.Dpi = 100F;
            this.xrTableCell93.Name = "xrTableCell93";
            this.xrTableCell93.Weight = 0.506848811960181D;
            // 
            // xrTableCell94
            // 
            this.xrTableCell94.Dpi = 100F;
            this.xrTableCell94.Name = "xrTableCell94";
            this.xrTableCell94.Weight = 0.6969176871710926D;
            // 
            // xrTableCell95
            // 
            this.xrTableCell95.Dpi = 100F;
            this.xrTableCell95.Name = "xrTableCell95";
            this.xrTableCell95.Weight = 1.013698465864347D;
            // 
            // xrTableCell96
            // 
            this.xrTableCell96.Borders = BorderSide.Right;
            this.xrTableCell96.Dpi = 100F;
            this.xrTableCell96.Name = "xrTableCell96";
            this.xrTableCell96.StylePriority.UseBorders = false;
            this.xrTableCell96.Weight = 0.7602738894343214D;
            // 
            // xrTableCell97
            // 
            this.xrTableCell97.Dpi = 100F;
            this.xrTableCell97.Name = "xrTableCell97";
            this.xrTableCell97.Weight = 0.7602738184531899D;
            // 
            // xrTableCell98
            // 
            this.xrTableCell98.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell98.Dpi = 100F;
            this.xrTableCell98.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell98.Name = "xrTableCell98";
            this.xrTableCell98.StylePriority.UseBorders = false;
            this.xrTableCell98.StylePriority.UseFont = false;
            this.xrTableCell98.StylePriority.UseTextAlignment = false;
            this.xrTableCell98.Text = "팩스";
            this.xrTableCell98.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell98.Weight = 0.950342265032664D;
            // 
            // ph_const_faxno
            // 
            this.ph_const_faxno.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_const_faxno.CanGrow = false;
            this.ph_const_faxno.Dpi = 100F;
            this.ph_const_faxno.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_const_faxno.Name = "ph_const_faxno";
            this.ph_const_faxno.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_const_faxno.StylePriority.UseBorders = false;
            this.ph_const_faxno.StylePriority.UseFont = false;
            this.ph_const_faxno.StylePriority.UsePadding = false;
            this.ph_const_faxno.StylePriority.UseTextAlignment = false;
            this.ph_const_faxno.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_const_faxno.Weight = 1.0273988390529953D;
            // 
            // xrTableRow8
            // 
            this.xrTableRow8.Cells.AddRange(new XRTableCell[] {
                this.xrTableCell78,
                this.xrTableCell79,
                this.ph_comp_sn,
                this.xrTableCell84,
                this.xrTableCell85,
                this.ph_comp_sn2 });
            this.xrTableRow8.Dpi = 100F;
            this.xrTableRow8.Name = "xrTableRow8";
            this.xrTableRow8.Weight = 0.3818408988732312D;
            // 
            // xrTableCell78
            // 
            this.xrTableCell78.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;
            this.xrTableCell78.CanGrow = false;
            this.xrTableCell78.Dpi = 100F;
            this.xrTableCell78.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell78.Name = "xrTableCell78";
            this.xrTableCell78.RowSpan = 5;
            this.xrTableCell78.StylePriority.UseBorders = false;
            this.xrTableCell78.StylePriority.UseFont = false;
            this.xrTableCell78.StylePriority.UseTextAlignment = false;
            this.xrTableCell78.Text = "공급자";
            this.xrTableCell78.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell78.Weight = 1D;
            // 
            // xrTableCell79
            // 
            this.xrTableCell79.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell79.CanGrow = false;
            this.xrTableCell79.Dpi = 100F;
            this.xrTableCell79.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell79.Name = "xrTableCell79";
            this.xrTableCell79.StylePriority.UseBorders = false;
            this.xrTableCell79.StylePriority.UseFont = false;
            this.xrTableCell79.StylePriority.UseTextAlignment = false;
            this.xrTableCell79.Text = "등록번호";
            this.xrTableCell79.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell79.Weight = 0.7602739517182059D;
            // 
            // ph_comp_sn
            // 
            this.ph_comp_sn.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_comp_sn.CanGrow = false;
            this.ph_comp_sn.Dpi = 100F;
            this.ph_comp_sn.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_comp_sn.Name = "ph_comp_sn";
            this.ph_comp_sn.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_comp_sn.StylePriority.UseBorders = false;
            this.ph_comp_sn.StylePriority.UseFont = false;
            this.ph_comp_sn.StylePriority.UsePadding = false;
            this.ph_comp_sn.StylePriority.UseTextAlignment = false;
            this.ph_comp_sn.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_comp_sn.Weight = 2.9777383837490015D;
            // 
            // xrTableCell84
            // 
            this.xrTableCell84.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell84.CanGrow = false;
            this.xrTableCell84.Dpi = 100F;
            this.xrTableCell84.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell84.Name = "xrTableCell84";
            this.xrTableCell84.RowSpan = 5;
            this.xrTableCell84.StylePriority.UseBorders = false;
            this.xrTableCell84.StylePriority.UseFont = false;
            this.xrTableCell84.StylePriority.UseTextAlignment = false;
            this.xrTableCell84.Text = "공급받는자";
            this.xrTableCell84.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell84.Weight = 1.0136984658643473D;
            // 
            // xrTableCell85
            // 
            this.xrTableCell85.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell85.CanGrow = false;
            this.xrTableCell85.Dpi = 100F;
            this.xrTableCell85.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell85.Name = "xrTableCell85";
            this.xrTableCell85.StylePriority.UseBorders = false;
            this.xrTableCell85.StylePriority.UseFont = false;
            this.xrTableCell85.StylePriority.UseTextAlignment = false;
            this.xrTableCell85.Text = "등록번호";
            this.xrTableCell85.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell85.Weight = 0.7602738894343215D;
            // 
            // ph_comp_sn2
            // 
            this.ph_comp_sn2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_comp_sn2.CanGrow = false;
            this.ph_comp_sn2.Dpi = 100F;
            this.ph_comp_sn2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_comp_sn2.Name = "ph_comp_sn2";
            this.ph_comp_sn2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_comp_sn2.StylePriority.UseBorders = false;
            this.ph_comp_sn2.StylePriority.UseFont = false;
            this.ph_comp_sn2.StylePriority.UsePadding = false;
            this.ph_comp_sn2.StylePriority.UseTextAlignment = false;
            this.ph_comp_sn2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_comp_sn2.Weight = 2.738015309234124D;
            // 
            // xrTableRow7
            // 
            this.xrTableRow7.Cells.AddRange(new XRTableCell[] {
                this.xrTableCell67,
                this.xrTableCell68,
                this.ph_comp_name,
                this.xrTableCell104,
                this.ph_ceo_name,
                this.xrTableCell73,
                this.xrTableCell74,
                this.ph_comp_name2,
                this.xrTableCell76,
                this.ph_ceo_name2 });
            this.xrTableRow7.Dpi = 100F;
            this.xrTableRow7.Name = "xrTableRow7";
            this.xrTableRow7.Weight = 0.44548103250549104D;
            // 
            // xrTableCell67
            // 
            this.xrTableCell67.CanGrow = false;
            this.xrTableCell67.Dpi = 100F;
            this.xrTableCell67.Name = "xrTableCell67";
            this.xrTableCell67.Weight = 1D;
            // 
            // xrTableCell68
            // 
            this.xrTableCell68.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell68.CanGrow = false;
            this.xrTableCell68.Dpi = 100F;
            this.xrTableCell68.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell68.Name = "xrTableCell68";
            this.xrTableCell68.StylePriority.UseBorders = false;
            this.xrTableCell68.StylePriority.UseFont = false;
            this.xrTableCell68.StylePriority.UseTextAlignment = false;
            this.xrTableCell68.Text = "상호";
            this.xrTableCell68.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell68.Weight = 0.7602735650229311D;
            // 
            // ph_comp_name
            // 
            this.ph_comp_name.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_comp_name.CanGrow = false;
            this.ph_comp_name.Dpi = 100F;
            this.ph_comp_name.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_comp_name.Name = "ph_comp_name";
            this.ph_comp_name.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_comp_name.StylePriority.UseBorders = false;
            this.ph_comp_name.StylePriority.UseFont = false;
            this.ph_comp_name.StylePriority.UsePadding = false;
            this.ph_comp_name.StylePriority.UseTextAlignment = false;
            this.ph_comp_name.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_comp_name.Weight = 1.3938353792748266D;
            // 
            // xrTableCell104
            // 
            this.xrTableCell104.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell104.CanGrow = false;
            this.xrTableCell104.Dpi = 100F;
            this.xrTableCell104.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell104.Name = "xrTableCell104";
            this.xrTableCell104.StylePriority.UseBorders = false;
            this.xrTableCell104.StylePriority.UseFont = false;
            this.xrTableCell104.StylePriority.UseTextAlignment = false;
            this.xrTableCell104.Text = "성명";
            this.xrTableCell104.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell104.Weight = 0.3801369403750859D;
            // 
            // ph_ceo_name
            // 
            this.ph_ceo_name.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_ceo_name.CanGrow = false;
            this.ph_ceo_name.Dpi = 100F;
            this.ph_ceo_name.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_ceo_name.Name = "ph_ceo_name";
            this.ph_ceo_name.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_ceo_name.StylePriority.UseBorders = false;
            this.ph_ceo_name.StylePriority.UseFont = false;
            this.ph_ceo_name.StylePriority.UsePadding = false;
            this.ph_ceo_name.StylePriority.UseTextAlignment = false;
            this.ph_ceo_name.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_ceo_name.Weight = 1.2037676108801878D;
            // 
            // xrTableCell73
            // 
            this.xrTableCell73.CanGrow = false;
            this.xrTableCell73.Dpi = 100F;
            this.xrTableCell73.Name = "xrTableCell73";
            this.xrTableCell73.Text = "xrTableCell73";
            this.xrTableCell73.Weight = 1.0136980791690724D;
            // 
            // xrTableCell74
            // 
            this.xrTableCell74.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell74.CanGrow = false;
            this.xrTableCell74.Dpi = 100F;
            this.xrTableCell74.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell74.Name = "xrTableCell74";
            this.xrTableCell74.StylePriority.UseBorders = false;
            this.xrTableCell74.StylePriority.UseFont = false;
            this.xrTableCell74.StylePriority.UseTextAlignment = false;
            this.xrTableCell74.Text = "상호";
            this.xrTableCell74.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell74.Weight = 0.7602738894343214D;
            // 
            // ph_comp_name2
            // 
            this.ph_comp_name2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_comp_name2.CanGrow = false;
            this.ph_comp_name2.Dpi = 100F;
            this.ph_comp_name2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_comp_name2.Name = "ph_comp_name2";
            this.ph_comp_name2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_comp_name2.StylePriority.UseBorders = false;
            this.ph_comp_name2.StylePriority.UseFont = false;
            this.ph_comp_name2.StylePriority.UsePadding = false;
            this.ph_comp_name2.StylePriority.UseTextAlignment = false;
            this.ph_comp_name2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_comp_name2.Weight = 1.2354449718719693D;
            // 
            // xrTableCell76
            // 
            this.xrTableCell76.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell76.CanGrow = false;
            this.xrTableCell76.Dpi = 100F;
            this.xrTableCell76.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell76.Name = "xrTableCell76";
            this.xrTableCell76.StylePriority.UseBorders = false;
            this.xrTableCell76.StylePriority.UseFont = false;
            this.xrTableCell76.StylePriority.UseTextAlignment = false;
            this.xrTableCell76.Text = "성명";
            this.xrTableCell76.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell76.Weight = 0.47517115995079434D;
            // 
            // ph_ceo_name2
            // 
            this.ph_ceo_name2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_ceo_name2.CanGrow = false;
            this.ph_ceo_name2.Dpi = 100F;
            this.ph_ceo_name2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_ceo_name2.Name = "ph_ceo_name2";
            this.ph_ceo_name2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_ceo_name2.StylePriority.UseBorders = false;
            this.ph_ceo_name2.StylePriority.UseFont = false;
            this.ph_ceo_name2.StylePriority.UsePadding = false;
            this.ph_ceo_name2.StylePriority.UseTextAlignment = false;
            this.ph_ceo_name2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_ceo_name2.Weight = 1.0273984040208115D;
            // 
            // xrTableRow6
            // 
            this.xrTableRow6.Cells.AddRange(new XRTableCell[] {
                this.xrTableCell56,
                this.xrTableCell57,
                this.ph_addr,
                this.xrTableCell62,
                this.xrTableCell63,
                this.ph_addr2 });
            this.xrTableRow6.Dpi = 100F;
            this.xrTableRow6.Name = "xrTableRow6";
            this.xrTableRow6.Weight = 0.4454810318647914D;
            // 
            // xrTableCell56
            // 
            this.xrTableCell56.CanGrow = false;
            this.xrTableCell56.Dpi = 100F;
            this.xrTableCell56.Name = "xrTableCell56";
            this.xrTableCell56.Weight = 1D;
            // 
            // xrTableCell57
            // 
            this.xrTableCell57.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell57.CanGrow = false;
            this.xrTableCell57.Dpi = 100F;
            this.xrTableCell57.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell57.Name = "xrTableCell57";
            this.xrTableCell57.StylePriority.UseBorders = false;
            this.xrTableCell57.StylePriority.UseFont = false;
            this.xrTableCell57.StylePriority.UseTextAlignment = false;
            this.xrTableCell57.Text = "주소";
            this.xrTableCell57.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell57.Weight = 0.7602739517182059D;
            // 
            // ph_addr
            // 
            this.ph_addr.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_addr.CanGrow = false;
            this.ph_addr.Dpi = 100F;
            this.ph_addr.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_addr.Name = "ph_addr";
            this.ph_addr.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_addr.StylePriority.UseBorders = false;
            this.ph_addr.StylePriority.UseFont = false;
            this.ph_addr.StylePriority.UsePadding = false;
            this.ph_addr.StylePriority.UseTextAlignment = false;
            this.ph_addr.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_addr.Weight = 2.977739157139551D;
            // 
            // xrTableCell62
            // 
            this.xrTableCell62.CanGrow = false;
            this.xrTableCell62.Dpi = 100F;
            this.xrTableCell62.Name = "xrTableCell62";
            this.xrTableCell62.Text = "xrTableCell62";
            this.xrTableCell62.Weight = 1.0136992392548962D;
            // 
            // xrTableCell63
            // 
            this.xrTableCell63.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell63.CanGrow = false;
            this.xrTableCell63.Dpi = 100F;
            this.xrTableCell63.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell63.Name = "xrTableCell63";
            this.xrTableCell63.StylePriority.UseBorders = false;
            this.xrTableCell63.StylePriority.UseFont = false;
            this.xrTableCell63.StylePriority.UseTextAlignment = false;
            this.xrTableCell63.Text = "주소";
            this.xrTableCell63.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell63.Weight = 0.7602738894343215D;
            // 
            // ph_addr2
            // 
            this.ph_addr2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_addr2.CanGrow = false;
            this.ph_addr2.Dpi = 100F;
            this.ph_addr2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_addr2.Name = "ph_addr2";
            this.ph_addr2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_addr2.StylePriority.UseBorders = false;
            this.ph_addr2.StylePriority.UseFont = false;
            this.ph_addr2.StylePriority.UsePadding = false;
            this.ph_addr2.StylePriority.UseTextAlignment = false;
            this.ph_addr2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_addr2.Weight = 2.7380137624530256D;
            // 
            // xrTableRow4
            // 
            this.xrTableRow4.Cells.AddRange(new XRTableCell[] {
                this.xrTableCell34,
                this.xrTableCell35,
                this.ph_biz_status,
                this.xrTableCell106,
                this.ph_biz_item,
                this.xrTableCell40,
                this.xrTableCell41,
                this.ph_biz_status2,
                this.xrTableCell43,
                this.ph_biz_item2 });
            this.xrTableRow4.Dpi = 100F;
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.Weight = 0.4454810412231477D;
            // 
            // xrTableCell34
            // 
            this.xrTableCell34.CanGrow = false;
            this.xrTableCell34.Dpi = 100F;
            this.xrTableCell34.Name = "xrTableCell34";
            this.xrTableCell34.Weight = 1D;
            // 
            // xrTableCell35
            // 
            this.xrTableCell35.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell35.CanGrow = false;
            this.xrTableCell35.Dpi = 100F;
            this.xrTableCell35.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell35.Name = "xrTableCell35";
            this.xrTableCell35.StylePriority.UseBorders = false;
            this.xrTableCell35.StylePriority.UseFont = false;
            this.xrTableCell35.StylePriority.UseTextAlignment = false;
            this.xrTableCell35.Text = "업태";
            this.xrTableCell35.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell35.Weight = 0.7602738550443873D;
            // 
            // ph_biz_status
            // 
            this.ph_biz_status.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_biz_status.CanGrow = false;
            this.ph_biz_status.Dpi = 100F;
            this.ph_biz_status.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_biz_status.Name = "ph_biz_status";
            this.ph_biz_status.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_biz_status.StylePriority.UseBorders = false;
            this.ph_biz_status.StylePriority.UseFont = false;
            this.ph_biz_status.StylePriority.UsePadding = false;
            this.ph_biz_status.StylePriority.UseTextAlignment = false;
            this.ph_biz_status.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_biz_status.Weight = 1.393835475948645D;
            // 
            // xrTableCell106
            // 
            this.xrTableCell106.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell106.CanGrow = false;
            this.xrTableCell106.Dpi = 100F;
            this.xrTableCell106.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell106.Name = "xrTableCell106";
            this.xrTableCell106.StylePriority.UseBorders = false;
            this.xrTableCell106.StylePriority.UseFont = false;
            this.xrTableCell106.StylePriority.UseTextAlignment = false;
            this.xrTableCell106.Text = "종목";
            this.xrTableCell106.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell106.Weight = 0.3801369403750858D;
            // 
            // ph_biz_item
            // 
            this.ph_biz_item.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_biz_item.CanGrow = false;
            this.ph_biz_item.Dpi = 100F;
            this.ph_biz_item.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_biz_item.Name = "ph_biz_item";
            this.ph_biz_item.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_biz_item.StylePriority.UseBorders = false;
            this.ph_biz_item.StylePriority.UseFont = false;
            this.ph_biz_item.StylePriority.UsePadding = false;
            this.ph_biz_item.StylePriority.UseTextAlignment = false;
            this.ph_biz_item.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_biz_item.Weight = 1.2037668374896389D;
            // 
            // xrTableCell40
            // 
            this.xrTableCell40.CanGrow = false;
            this.xrTableCell40.Dpi = 100F;
            this.xrTableCell40.Name = "xrTableCell40";
            this.xrTableCell40.Text = "xrTableCell40";
            this.xrTableCell40.Weight = 1.013698465864347D;
            // 
            // xrTableCell41
            // 
            this.xrTableCell41.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell41.CanGrow = false;
            this.xrTableCell41.Dpi = 100F;
            this.xrTableCell41.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell41.Name = "xrTableCell41";
            this.xrTableCell41.StylePriority.UseBorders = false;
            this.xrTableCell41.StylePriority.UseFont = false;
            this.xrTableCell41.StylePriority.UseTextAlignment = false;
            this.xrTableCell41.Text = "업태";
            this.xrTableCell41.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell41.Weight = 0.7602738894343215D;
            // 
            // ph_biz_status2
            // 
            this.ph_biz_status2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_biz_status2.CanGrow = false;
            this.ph_biz_status2.Dpi = 100F;
            this.ph_biz_status2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_biz_status2.Name = "ph_biz_status2";
            this.ph_biz_status2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_biz_status2.StylePriority.UseBorders = false;
            this.ph_biz_status2.StylePriority.UseFont = false;
            this.ph_biz_status2.StylePriority.UsePadding = false;
            this.ph_biz_status2.StylePriority.UseTextAlignment = false;
            this.ph_biz_status2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_biz_status2.Weight = 1.2354449718719693D;
            // 
            // xrTableCell43
            // 
            this.xrTableCell43.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell43.CanGrow = false;
            this.xrTableCell43.Dpi = 100F;
            this.xrTableCell43.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell43.Name = "xrTableCell43";
            this.xrTableCell43.StylePriority.UseBorders = false;
            this.xrTableCell43.StylePriority.UseFont = false;
            this.xrTableCell43.StylePriority.UseTextAlignment = false;
            this.xrTableCell43.Text = "종목";
            this.xrTableCell43.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell43.Weight = 0.4751711599507943D;
            // 
            // ph_biz_item2
            // 
            this.ph_biz_item2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_biz_item2.CanGrow = false;
            this.ph_biz_item2.Dpi = 100F;
            this.ph_biz_item2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_biz_item2.Name = "ph_biz_item2";
            this.ph_biz_item2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_biz_item2.StylePriority.UseBorders = false;
            this.ph_biz_item2.StylePriority.UseFont = false;
            this.ph_biz_item2.StylePriority.UsePadding = false;
            this.ph_biz_item2.StylePriority.UseTextAlignment = false;
            this.ph_biz_item2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_biz_item2.Weight = 1.0273984040208115D;
            // 
            // xrTableRow3
            // 
            this.xrTableRow3.Cells.AddRange(new XRTableCell[] {
                this.xrTableCell23,
                this.xrTableCell24,
                this.ph_telno,
                this.xrTableCell107,
                this.ph_faxno,
                this.xrTableCell29,
                this.xrTableCell30,
                this.ph_telno2,
                this.xrTableCell32,
                this.ph_faxno2 });
            this.xrTableRow3.Dpi = 100F;
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.Weight = 0.38184089347515066D;
            // 
            // xrTableCell23
            // 
            this.xrTableCell23.CanGrow = false;
            this.xrTableCell23.Dpi = 100F;
            this.xrTableCell23.Name = "xrTableCell23";
            this.xrTableCell23.Weight = 1D;
            // 
            // xrTableCell24
            // 
            this.xrTableCell24.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell24.CanGrow = false;
            this.xrTableCell24.Dpi = 100F;
            this.xrTableCell24.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell24.Name = "xrTableCell24";
            this.xrTableCell24.StylePriority.UseBorders = false;
            this.xrTableCell24.StylePriority.UseFont = false;
            this.xrTableCell24.StylePriority.UseTextAlignment = false;
            this.xrTableCell24.Text = "전화";
            this.xrTableCell24.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell24.Weight = 0.7602738550443873D;
            // 
            // ph_telno
            // 
            this.ph_telno.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_telno.CanGrow = false;
            this.ph_telno.Dpi = 100F;
            this.ph_telno.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_telno.Name = "ph_telno";
            this.ph_telno.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_telno.StylePriority.UseBorders = false;
            this.ph_telno.StylePriority.UseFont = false;
            this.ph_telno.StylePriority.UsePadding = false;
            this.ph_telno.StylePriority.UseTextAlignment = false;
            this.ph_telno.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_telno.Weight = 1.393835475948645D;
            // 
            // xrTableCell107
            // 
            this.xrTableCell107.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell107.CanGrow = false;
            this.xrTableCell107.Dpi = 100F;
            this.xrTableCell107.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell107.Name = "xrTableCell107";
            this.xrTableCell107.StylePriority.UseBorders = false;
            this.xrTableCell107.StylePriority.UseFont = false;
            this.xrTableCell107.StylePriority.UseTextAlignment = false;
            this.xrTableCell107.Text = "팩스";
            this.xrTableCell107.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell107.Weight = 0.3801369403750858D;
            // 
            // ph_faxno
            // 
            this.ph_faxno.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_faxno.CanGrow = false;
            this.ph_faxno.Dpi = 100F;
            this.ph_faxno.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_faxno.Name = "ph_faxno";
            this.ph_faxno.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_faxno.StylePriority.UseBorders = false;
            this.ph_faxno.StylePriority.UseFont = false;
            this.ph_faxno.StylePriority.UsePadding = false;
            this.ph_faxno.StylePriority.UseTextAlignment = false;
            this.ph_faxno.Text = "000-000-0000";
            this.ph_faxno.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_faxno.Weight = 1.2037664507943642D;
            // 
            // xrTableCell29
            // 
            this.xrTableCell29.CanGrow = false;
            this.xrTableCell29.Dpi = 100F;
            this.xrTableCell29.Name = "xrTableCell29";
            this.xrTableCell29.Text = "xrTableCell29";
            this.xrTableCell29.Weight = 1.0137000126454454D;
            // 
            // xrTableCell30
            // 
            this.xrTableCell30.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell30.CanGrow = false;
            this.xrTableCell30.Dpi = 100F;
            this.xrTableCell30.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell30.Name = "xrTableCell30";
            this.xrTableCell30.StylePriority.UseBorders = false;
            this.xrTableCell30.StylePriority.UseFont = false;
            this.xrTableCell30.StylePriority.UseTextAlignment = false;
            this.xrTableCell30.Text = "전화";
            this.xrTableCell30.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell30.Weight = 0.7602738894343214D;
            // 
            // ph_telno2
            // 
            this.ph_telno2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_telno2.CanGrow = false;
            this.ph_telno2.Dpi = 100F;
            this.ph_telno2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_telno2.Name = "ph_telno2";
            this.ph_telno2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_telno2.StylePriority.UseBorders = false;
            this.ph_telno2.StylePriority.UseFont = false;
            this.ph_telno2.StylePriority.UsePadding = false;
            this.ph_telno2.StylePriority.UseTextAlignment = false;
            this.ph_telno2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_telno2.Weight = 1.235443425090871D;
            // 
            // xrTableCell32
            // 
            this.xrTableCell32.Borders = BorderSide.Top | BorderSide.Right;
            this.xrTableCell32.CanGrow = false;
            this.xrTableCell32.Dpi = 100F;
            this.xrTableCell32.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell32.Name = "xrTableCell32";
            this.xrTableCell32.StylePriority.UseBorders = false;
            this.xrTableCell32.StylePriority.UseFont = false;
            this.xrTableCell32.StylePriority.UseTextAlignment = false;
            this.xrTableCell32.Text = "팩스";
            this.xrTableCell32.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell32.Weight = 0.47517115995079395D;
            // 
            // ph_faxno2
            // 
            this.ph_faxno2.Borders = BorderSide.Top | BorderSide.Right;
            this.ph_faxno2.CanGrow = false;
            this.ph_faxno2.Dpi = 100F;
            this.ph_faxno2.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.ph_faxno2.Name = "ph_faxno2";
            this.ph_faxno2.Padding = new PaddingInfo(2, 0, 0, 0, 100F);
            this.ph_faxno2.StylePriority.UseBorders = false;
            this.ph_faxno2.StylePriority.UseFont = false;
            this.ph_faxno2.StylePriority.UsePadding = false;
            this.ph_faxno2.StylePriority.UseTextAlignment = false;
            this.ph_faxno2.TextAlignment = TextAlignment.MiddleCenter;
            this.ph_faxno2.Weight = 1.027398790716086D;
            // 
            // xrTableRow2
            // 
            this.xrTableRow2.Cells.AddRange(new XRTableCell[] {
                this.xrTableCell12,
                this.xrTableCell13,
                this.xrTableCell15,
                this.xrTableCell17,
                this.xrTableCell14,
                this.xrTableCell18,
                this.xrTableCell19,
                this.xrTableCell20,
                this.xrTableCell21,
                this.xrTableCell22 });
            this.xrTableRow2.Dpi = 100F;
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.Weight = 0.44548092355709423D;
            // 
            // xrTableCell12
            // 
            this.xrTableCell12.Borders = BorderSide.All;
            this.xrTableCell12.CanGrow = false;
            this.xrTableCell12.Dpi = 100F;
            this.xrTableCell12.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell12.Name = "xrTableCell12";
            this.xrTableCell12.StylePriority.UseBorders = false;
            this.xrTableCell12.StylePriority.UseFont = false;
            this.xrTableCell12.StylePriority.UseTextAlignment = false;
            this.xrTableCell12.Text = "번호";
            this.xrTableCell12.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell12.Weight = 0.5248288949181301D;
            // 
            // xrTableCell13
            // 
            this.xrTableCell13.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell13.CanGrow = false;
            this.xrTableCell13.Dpi = 100F;
            this.xrTableCell13.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell13.Name = "xrTableCell13";
            this.xrTableCell13.StylePriority.UseBorders = false;
            this.xrTableCell13.StylePriority.UseFont = false;
            this.xrTableCell13.StylePriority.UseTextAlignment = false;
            this.xrTableCell13.Text = "상품명";
            this.xrTableCell13.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell13.Weight = 1.652539510339872D;
            // 
            // xrTableCell15
            // 
            this.xrTableCell15.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell15.CanGrow = false;
            this.xrTableCell15.Dpi = 100F;
            this.xrTableCell15.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell15.Name = "xrTableCell15";
            this.xrTableCell15.StylePriority.UseBorders = false;
            this.xrTableCell15.StylePriority.UseFont = false;
            this.xrTableCell15.StylePriority.UseTextAlignment = false;
            this.xrTableCell15.Text = "규격";
            this.xrTableCell15.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell15.Weight = 0.9767402490182996D;
            // 
            // xrTableCell17
            // 
            this.xrTableCell17.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell17.CanGrow = false;
            this.xrTableCell17.Dpi = 100F;
            this.xrTableCell17.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell17.Name = "xrTableCell17";
            this.xrTableCell17.StylePriority.UseBorders = false;
            this.xrTableCell17.StylePriority.UseFont = false;
            this.xrTableCell17.StylePriority.UseTextAlignment = false;
            this.xrTableCell17.Text = "임의규격";
            this.xrTableCell17.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell17.Weight = 0.8869865695529415D;
            // 
            // xrTableCell14
            // 
            this.xrTableCell14.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell14.Dpi = 100F;
            this.xrTableCell14.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell14.Name = "xrTableCell14";
            this.xrTableCell14.StylePriority.UseBorders = false;
            this.xrTableCell14.StylePriority.UseFont = false;
            this.xrTableCell14.StylePriority.UseTextAlignment = false;
            this.xrTableCell14.Text = "무게";
            this.xrTableCell14.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell14.Weight = 0.696916920909136D;
            // 
            // xrTableCell18
            // 
            this.xrTableCell18.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell18.CanGrow = false;
            this.xrTableCell18.Dpi = 100F;
            this.xrTableCell18.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell18.Name = "xrTableCell18";
            this.xrTableCell18.StylePriority.UseBorders = false;
            this.xrTableCell18.StylePriority.UseFont = false;
            this.xrTableCell18.StylePriority.UseTextAlignment = false;
            this.xrTableCell18.Text = "수량";
            this.xrTableCell18.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell18.Weight = 0.6441216084167132D;
            // 
            // xrTableCell19
            // 
            this.xrTableCell19.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell19.CanGrow = false;
            this.xrTableCell19.Dpi = 100F;
            this.xrTableCell19.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell19.Multiline = true;
            this.xrTableCell19.Name = "xrTableCell19";
            this.xrTableCell19.StylePriority.UseBorders = false;
            this.xrTableCell19.StylePriority.UseFont = false;
            this.xrTableCell19.StylePriority.UseTextAlignment = false;
            this.xrTableCell19.Text = "입고일";
            this.xrTableCell19.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell19.Weight = 1.0031401284766317D;
            // 
            // xrTableCell20
            // 
            this.xrTableCell20.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell20.CanGrow = false;
            this.xrTableCell20.Dpi = 100F;
            this.xrTableCell20.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell20.Multiline = true;
            this.xrTableCell20.Name = "xrTableCell20";
            this.xrTableCell20.StylePriority.UseBorders = false;
            this.xrTableCell20.StylePriority.UseFont = false;
            this.xrTableCell20.StylePriority.UseTextAlignment = false;
            this.xrTableCell20.Text = "창고";
            this.xrTableCell20.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell20.Weight = 1.0321782624242637D;
            // 
            // xrTableCell21
            // 
            this.xrTableCell21.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell21.CanGrow = false;
            this.xrTableCell21.Dpi = 100F;
            this.xrTableCell21.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell21.Name = "xrTableCell21";
            this.xrTableCell21.StylePriority.UseBorders = false;
            this.xrTableCell21.StylePriority.UseFont = false;
            this.xrTableCell21.StylePriority.UseTextAlignment = false;
            this.xrTableCell21.Text = "원산지";
            this.xrTableCell21.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell21.Weight = 0.8051494035862917D;
            // 
            // xrTableCell22
            // 
            this.xrTableCell22.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell22.CanGrow = false;
            this.xrTableCell22.Dpi = 100F;
            this.xrTableCell22.Font = new Font("맑은 고딕", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell22.Name = "xrTableCell22";
            this.xrTableCell22.StylePriority.UseBorders = false;
            this.xrTableCell22.StylePriority.UseFont = false;
            this.xrTableCell22.StylePriority.UseTextAlignment = false;
            this.xrTableCell22.Text = "총무게";
            this.xrTableCell22.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell22.Weight = 1.0273984523577209D;
            // 
            // PageFooter
            // 
            this.PageFooter.Controls.AddRange(new XRControl[] { this.xrTable4 });
            this.PageFooter.Dpi = 100F;
            this.PageFooter.HeightF = 88F;
            this.PageFooter.Name = "PageFooter";
            this.PageFooter.PrintOn = PrintOnPages.NotWithReportFooter;
            // 
            // xrTable4
            // 
            this.xrTable4.Dpi = 100F;
            this.xrTable4.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTable4.LocationFloat = new PointFloat(0F, 0F);
            this.xrTable4.Name = "xrTable4";
            this.xrTable4.Rows.AddRange(new XRTableRow[] {
                this.xrTableRow10,
                this.xrTableRow11,
                this.xrTableRow15,
                this.xrTableRow17 });
            this.xrTable4.SizeF = new SizeF(730.0002F, 88F);
            this.xrTable4.StylePriority.UseFont = false;
            this.xrTable4.StylePriority.UseTextAlignment = false;
            this.xrTable4.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrTableRow10
            // 
            this.xrTableRow10.Cells.AddRange(new XRTableCell[] {
                this.xrTableCell16,
                this.xrTableCell25,
                this.pf_total_qty,
                this.xrTableCell27,
                this.xrTableCell28,
                this.xrTableCell8,
                this.total_unit });
            this.xrTableRow10.Dpi = 100F;
            this.xrTableRow10.Name = "xrTableRow10";
            this.xrTableRow10.Weight = 0.30244831061583477D;
            // 
            // xrTableCell16
            // 
            this.xrTableCell16.Borders = BorderSide.Left;
            this.xrTableCell16.Dpi = 100F;
            this.xrTableCell16.Name = "xrTableCell16";
            this.xrTableCell16.StylePriority.UseBorders = false;
            this.xrTableCell16.StylePriority.UseTextAlignment = false;
            this.xrTableCell16.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell16.Weight = 0.7556562751104644D;
            // 
            // xrTableCell25
            // 
            this.xrTableCell25.Borders = BorderSide.Bottom;
            this.xrTableCell25.Dpi = 100F;
            this.xrTableCell25.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell25.Name = "xrTableCell25";
            this.xrTableCell25.StylePriority.UseBorders = false;
            this.xrTableCell25.StylePriority.UseFont = false;
            this.xrTableCell25.StylePriority.UseTextAlignment = false;
            this.xrTableCell25.Text = "수량합계";
            this.xrTableCell25.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell25.Weight = 0.25737756548511104D;
            // 
            // pf_total_qty
            // 
            this.pf_total_qty.Borders = BorderSide.Bottom;
            this.pf_total_qty.Dpi = 100F;
            this.pf_total_qty.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.pf_total_qty.Name = "pf_total_qty";
            this.pf_total_qty.StylePriority.UseBorders = false;
            this.pf_total_qty.StylePriority.UseFont = false;
            this.pf_total_qty.StylePriority.UseTextAlignment = false;
            this.pf_total_qty.TextAlignment = TextAlignment.MiddleCenter;
            this.pf_total_qty.Weight = 0.2167387164001085D;
            // 
            // xrTableCell27
            // 
            this.xrTableCell27.Borders = BorderSide.None;
            this.xrTableCell27.Dpi = 100F;
            this.xrTableCell27.Name = "xrTableCell27";
            this.xrTableCell27.StylePriority.UseBorders = false;
            this.xrTableCell27.StylePriority.UseTextAlignment = false;
            this.xrTableCell27.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell27.Weight = 0.3251074028313767D;
            // 
            // xrTableCell28
            // 
            this.xrTableCell28.Borders = BorderSide.Bottom;
            this.xrTableCell28.Dpi = 100F;
            this.xrTableCell28.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell28.Name = "xrTableCell28";
            this.xrTableCell28.StylePriority.UseBorders = false;
            this.xrTableCell28.StylePriority.UseFont = false;
            this.xrTableCell28.StylePriority.UseTextAlignment = false;
            this.xrTableCell28.Text = "총중량";
            this.xrTableCell28.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell28.Weight = 0.20319265384973484D;
            // 
            // xrTableCell8
            // 
            this.xrTableCell8.Borders = BorderSide.Bottom;
            this.xrTableCell8.Dpi = 100F;
            this.xrTableCell8.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell8.Name = "xrTableCell8";
            this.xrTableCell8.StylePriority.UseBorders = false;
            this.xrTableCell8.StylePriority.UseFont = false;
            this.xrTableCell8.StylePriority.UseTextAlignment = false;
            this.xrTableCell8.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell8.Weight = 0.15498817933595643D;
            // 
            // total_unit
            // 
            this.total_unit.Borders = BorderSide.Right | BorderSide.Bottom;
            this.total_unit.CanGrow = false;
            this.total_unit.Dpi = 100F;
            this.total_unit.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.total_unit.Name = "total_unit";
            this.total_unit.StylePriority.UseBorders = false;
            this.total_unit.StylePriority.UseFont = false;
            this.total_unit.StylePriority.UseTextAlignment = false;
            this.total_unit.Text = "KG";
            this.total_unit.TextAlignment = TextAlignment.MiddleCenter;
            this.total_unit.Weight = 0.06467992437763342D;
            // 
            // xrTableRow11
            // 
            this.xrTableRow11.Cells.AddRange(new XRTableCell[] {
                this.xrTableCell36,
                this.xrTableCell46,
                this.xrTableCell47,
                this.xrTableCell48,
                this.xrTableCell49,
                this.xrTableCell50 });
            this.xrTableRow11.Dpi = 100F;
            this.xrTableRow11.Name = "xrTableRow11";
            this.xrTableRow11.Weight = 0.06048966187505638D;
            // 
            // xrTableCell36
            // 
            this.xrTableCell36.Borders = BorderSide.Left | BorderSide.Bottom;
            this.xrTableCell36.Dpi = 100F;
            this.xrTableCell36.Name = "xrTableCell36";
            this.xrTableCell36.StylePriority.UseBorders = false;
            this.xrTableCell36.StylePriority.UseTextAlignment = false;
            this.xrTableCell36.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell36.Weight = 0.7556562751104644D;
            // 
            // xrTableCell46
            // 
            this.xrTableCell46.Borders = BorderSide.Bottom;
            this.xrTableCell46.Dpi = 100F;
            this.xrTableCell46.Name = "xrTableCell46";
            this.xrTableCell46.StylePriority.UseBorders = false;
            this.xrTableCell46.StylePriority.UseTextAlignment = false;
            this.xrTableCell46.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell46.Weight = 0.25737756548511104D;
            // 
            // xrTableCell47
            // 
            this.xrTableCell47.Borders = BorderSide.Bottom;
            this.xrTableCell47.Dpi = 100F;
            this.xrTableCell47.Name = "xrTableCell47";
            this.xrTableCell47.StylePriority.UseBorders = false;
            this.xrTableCell47.StylePriority.UseTextAlignment = false;
            this.xrTableCell47.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell47.Weight = 0.2167387164001085D;
            // 
            // xrTableCell48
            // 
            this.xrTableCell48.Borders = BorderSide.Bottom;
            this.xrTableCell48.Dpi = 100F;
            this.xrTableCell48.Name = "xrTableCell48";
            this.xrTableCell48.StylePriority.UseBorders = false;
            this.xrTableCell48.StylePriority.UseTextAlignment = false;
            this.xrTableCell48.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell48.Weight = 0.3251074028313767D;
            // 
            // xrTableCell49
            // 
            this.xrTableCell49.Borders = BorderSide.Bottom;
            this.xrTableCell49.Dpi = 100F;
            this.xrTableCell49.Name = "xrTableCell49";
            this.xrTableCell49.StylePriority.UseBorders = false;
            this.xrTableCell49.StylePriority.UseTextAlignment = false;
            this.xrTableCell49.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell49.Weight = 0.20319265384973484D;
            // 
            // xrTableCell50
            // 
            this.xrTableCell50.Borders = BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell50.Dpi = 100F;
            this.xrTableCell50.Name = "xrTableCell50";
            this.xrTableCell50.StylePriority.UseBorders = false;
            this.xrTableCell50.StylePriority.UseTextAlignment = false;
            this.xrTableCell50.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell50.Weight = 0.21966810371358986D;
            // 
            // xrTableRow15
            // 
            this.xrTableRow15.Cells.AddRange(new XRTableCell[] { this.pf_bigo });
            this.xrTableRow15.Dpi = 100F;
            this.xrTableRow15.Name = "xrTableRow15";
            this.xrTableRow15.Weight = 0.4597214296564339D;
            // 
            // pf_bigo
            // 
            this.pf_bigo.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.pf_bigo.Dpi = 100F;
            this.pf_bigo.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.pf_bigo.Name = "pf_bigo";
            this.pf_bigo.StylePriority.UseBorders = false;
            this.pf_bigo.StylePriority.UseFont = false;
            this.pf_bigo.StylePriority.UseTextAlignment = false;
            this.pf_bigo.Text = "상기 물품은 발주와 동시에 상.하차 등 운송과 관련된 모든 사항을 운송업체가 책임지고 처리한다.";
            this.pf_bigo.TextAlignment = TextAlignment.MiddleCenter;
            this.pf_bigo.Weight = 1.9777407173903854D;
            // 
            // ReportFooter
            // 
            this.ReportFooter.Controls.AddRange(new XRControl[] { this.xrTable3 });
            this.ReportFooter.Dpi = 100F;
            this.ReportFooter.HeightF = 88F;
            this.ReportFooter.Name = "ReportFooter";
            // 
            // xrTable3
            // 
            this.xrTable3.Dpi = 100F;
            this.xrTable3.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrTable3.LocationFloat = new PointFloat(0F, 0F);
            this.xrTable3.Name = "xrTable3";
            this.xrTable3.Rows.AddRange(new XRTableRow[] {
                this.xrTableRow12,
                this.xrTableRow13,
                this.xrTableRow14,
                this.xrTableRow16 });
            this.xrTable3.SizeF = new SizeF(730.0002F, 88F);
            this.xrTable3.StylePriority.UseFont = false;
            this.xrTable3.StylePriority.UseTextAlignment = false;
            this.xrTable3.TextAlignment = TextAlignment.MiddleLeft;
            // 
            // xrTableRow12
            // 
            this.xrTableRow12.Cells.AddRange(new XRTableCell[] {
                this.xrTableCell3,
                this.xrTableCell6,
                this.rf_total_qty,
                this.xrTableCell9,
                this.xrTableCell10,
                this.rf_total_wt,
                this.rf_total_unit });
            this.xrTableRow12.Dpi = 100F;
            this.xrTableRow12.Name = "xrTableRow12";
            this.xrTableRow12.Weight = 0.30244831061583477D;
            // 
            // xrTableCell3
            // 
            this.xrTableCell3.Borders = BorderSide.Left;
            this.xrTableCell3.Dpi = 100F;
            this.xrTableCell3.Name = "xrTableCell3";
            this.xrTableCell3.StylePriority.UseBorders = false;
            this.xrTableCell3.StylePriority.UseTextAlignment = false;
            this.xrTableCell3.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell3.Weight = 0.7556562751104644D;
            // 
            // xrTableCell6
            // 
            this.xrTableCell6.Borders = BorderSide.Bottom;
            this.xrTableCell6.Dpi = 100F;
            this.xrTableCell6.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell6.Name = "xrTableCell6";
            this.xrTableCell6.StylePriority.UseBorders = false;
            this.xrTableCell6.StylePriority.UseFont = false;
            this.xrTableCell6.StylePriority.UseTextAlignment = false;
            this.xrTableCell6.Text = "수량합계";
            this.xrTableCell6.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell6.Weight = 0.25737756548511104D;
            // 
            // rf_total_qty
            // 
            this.rf_total_qty.Borders = BorderSide.Bottom;
            this.rf_total_qty.Dpi = 100F;
            this.rf_total_qty.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.rf_total_qty.Name = "rf_total_qty";
            this.rf_total_qty.StylePriority.UseBorders = false;
            this.rf_total_qty.StylePriority.UseFont = false;
            this.rf_total_qty.StylePriority.UseTextAlignment = false;
            xrSummary1.FormatString = "{0:#,#}";
            xrSummary1.IgnoreNullValues = true;
            xrSummary1.Running = SummaryRunning.Report;
            this.rf_total_qty.Summary = xrSummary1;
            this.rf_total_qty.TextAlignment = TextAlignment.MiddleCenter;
            this.rf_total_qty.Weight = 0.2167387164001085D;
            // 
            // xrTableCell9
            // 
            this.xrTableCell9.Borders = BorderSide.None;
            this.xrTableCell9.Dpi = 100F;
            this.xrTableCell9.Name = "xrTableCell9";
            this.xrTableCell9.StylePriority.UseBorders = false;
            this.xrTableCell9.StylePriority.UseTextAlignment = false;
            this.xrTableCell9.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell9.Weight = 0.3251074028313767D;
            // 
            // xrTableCell10
            // 
            this.xrTableCell10.Borders = BorderSide.Bottom;
            this.xrTableCell10.Dpi = 100F;
            this.xrTableCell10.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell10.Name = "xrTableCell10";
            this.xrTableCell10.StylePriority.UseBorders = false;
            this.xrTableCell10.StylePriority.UseFont = false;
            this.xrTableCell10.StylePriority.UseTextAlignment = false;
            this.xrTableCell10.Text = "총중량";
            this.xrTableCell10.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell10.Weight = 0.20319265384973484D;
            // 
            // rf_total_wt
            // 
            this.rf_total_wt.Borders = BorderSide.Bottom;
            this.rf_total_wt.Dpi = 100F;
            this.rf_total_wt.Font = new Font("굴림체", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.rf_total_wt.Name = "rf_total_wt";
            this.rf_total_wt.StylePriority.UseBorders = false;
            this.rf_total_wt.StylePriority.UseFont = false;
            this.rf_total_wt.StylePriority.UseTextAlignment = false;
            xrSummary2.FormatString = "{0:#,0.00}";
            xrSummary2.IgnoreNullValues = true;
            xrSummary2.Running = SummaryRunning.Report;
            this.rf_total_wt.Summary = xrSummary2;
            this.rf_total_wt.TextAlignment = TextAlignment.MiddleCenter;
            this.rf_total_wt.Weight = 0.15498815866614762D;
            // 
            // rf_total_unit
            // 
            this.rf_total_unit.Borders = BorderSide.Right | BorderSide.Bottom;
            this.rf_total_unit.CanGrow = false;
            this.rf_total_unit.Dpi = 100F;
            this.rf_total_unit.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.rf_total_unit.Name = "rf_total_unit";
            this.rf_total_unit.StylePriority.UseBorders = false;
            this.rf_total_unit.StylePriority.UseFont = false;
            this.rf_total_unit.StylePriority.UseTextAlignment = false;
            xrSummary3.FormatString = "{0:#,#}";
            xrSummary3.IgnoreNullValues = true;
            this.rf_total_unit.Summary = xrSummary3;
            this.rf_total_unit.Text = "KG";
            this.rf_total_unit.TextAlignment = TextAlignment.MiddleCenter;
            this.rf_total_unit.Weight = 0.06467994504744223D;
            // 
            // xrTableRow13
            // 
            this.xrTableRow13.Cells.AddRange(new XRTableCell[] {
                this.xrTableCell26,
                this.xrTableCell31,
                this.xrTableCell33,
                this.xrTableCell37,
                this.xrTableCell38,
                this.xrTableCell39 });
            this.xrTableRow13.Dpi = 100F;
            this.xrTableRow13.Name = "xrTableRow13";
            this.xrTableRow13.Weight = 0.06048966187505638D;
            // 
            // xrTableCell26
            // 
            this.xrTableCell26.Borders = BorderSide.Left | BorderSide.Bottom;
            this.xrTableCell26.Dpi = 100F;
            this.xrTableCell26.Name = "xrTableCell26";
            this.xrTableCell26.StylePriority.UseBorders = false;
            this.xrTableCell26.StylePriority.UseTextAlignment = false;
            this.xrTableCell26.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell26.Weight = 0.7556562751104644D;
            // 
            // xrTableCell31
            // 
            this.xrTableCell31.Borders = BorderSide.Bottom;
            this.xrTableCell31.Dpi = 100F;
            this.xrTableCell31.Name = "xrTableCell31";
            this.xrTableCell31.StylePriority.UseBorders = false;
            this.xrTableCell31.StylePriority.UseTextAlignment = false;
            this.xrTableCell31.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell31.Weight = 0.25737756548511104D;
            // 
            // xrTableCell33
            // 
            this.xrTableCell33.Borders = BorderSide.Bottom;
            this.xrTableCell33.Dpi = 100F;
            this.xrTableCell33.Name = "xrTableCell33";
            this.xrTableCell33.StylePriority.UseBorders = false;
            this.xrTableCell33.StylePriority.UseTextAlignment = false;
            this.xrTableCell33.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell33.Weight = 0.2167387164001085D;
            // 
            // xrTableCell37
            // 
            this.xrTableCell37.Borders = BorderSide.Bottom;
            this.xrTableCell37.Dpi = 100F;
            this.xrTableCell37.Name = "xrTableCell37";
            this.xrTableCell37.StylePriority.UseBorders = false;
            this.xrTableCell37.StylePriority.UseTextAlignment = false;
            this.xrTableCell37.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell37.Weight = 0.3251074028313767D;
            // 
            // xrTableCell38
            // 
            this.xrTableCell38.Borders = BorderSide.Bottom;
            this.xrTableCell38.Dpi = 100F;
            this.xrTableCell38.Name = "xrTableCell38";
            this.xrTableCell38.StylePriority.UseBorders = false;
            this.xrTableCell38.StylePriority.UseTextAlignment = false;
            this.xrTableCell38.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell38.Weight = 0.20319265384973484D;
            // 
            // xrTableCell39
            // 
            this.xrTableCell39.Borders = BorderSide.Right | BorderSide.Bottom;
            this.xrTableCell39.Dpi = 100F;
            this.xrTableCell39.Name = "xrTableCell39";
            this.xrTableCell39.StylePriority.UseBorders = false;
            this.xrTableCell39.StylePriority.UseTextAlignment = false;
            this.xrTableCell39.TextAlignment = TextAlignment.MiddleCenter;
            this.xrTableCell39.Weight = 0.21966810371358986D;
            // 
            // xrTableRow14
            // 
            this.xrTableRow14.Cells.AddRange(new XRTableCell[] { this.rf_bigo });
            this.xrTableRow14.Dpi = 100F;
            this.xrTableRow14.Name = "xrTableRow14";
            this.xrTableRow14.Weight = 0.4597214296564339D;
            // 
            // rf_bigo
            // 
            this.rf_bigo.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
            this.rf_bigo.Dpi = 100F;
            this.rf_bigo.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(129)));
            this.rf_bigo.Name = "rf_bigo";
            this.rf_bigo.StylePriority.UseBorders = false;
            this.rf_bigo.StylePriority.UseFont = false;
            this.rf_bigo.StylePriority.UseTextAlignment = false;
            this.rf_bigo.Text = "상기 물품은 발주와 동시에 상.하차 등 운송과 관련된 모든 사항을 운송업체가 책임지고 처리한다.";
            this.rf_bigo.TextAlignment = TextAlignment.MiddleCenter;
            this.rf_bigo.Weight = 1.9777407173903854D;
            // 
            // xrTableRow16
            // 
            this.xrTableRow16.Cells.AddRange(new XRTableCell[] { this.rf_cargoinvoiceno });
            this.xrTableRow16.Dpi = 100F;
            this.xrTableRow16.Name = "xrTableRow16";
            this.xrTableRow16.Weight = 0.24195864689730504D;
            // 
            // rf_cargoinvoiceno
            // 
            this.rf_cargoinvoiceno.Borders = BorderSide.None;
            this.rf_cargoinvoiceno.Dpi = 100F;
            this.rf_cargoinvoiceno.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.rf_cargoinvoiceno.Name = "rf_cargoinvoiceno";
            this.rf_cargoinvoiceno.StylePriority.UseBorders = false;
            this.rf_cargoinvoiceno.StylePriority.UseFont = false;
            this.rf_cargoinvoiceno.StylePriority.UseTextAlignment = false;
            this.rf_cargoinvoiceno.Text = "00000001";
            this.rf_cargoinvoiceno.TextAlignment = TextAlignment.BottomLeft;
            this.rf_cargoinvoiceno.Weight = 1.9777407173903854D;
            // 
            // xrTableRow17
            // 
            this.xrTableRow17.Cells.AddRange(new XRTableCell[] { this.pf_cargoinvoiceno });
            this.xrTableRow17.Dpi = 100F;
            this.xrTableRow17.Name = "xrTableRow17";
            this.xrTableRow17.Weight = 0.24195864689730504D;
            // 
            // pf_cargoinvoiceno
            // 
            this.pf_cargoinvoiceno.Borders = BorderSide.None;
            this.pf_cargoinvoiceno.Dpi = 100F;
            this.pf_cargoinvoiceno.Font = new Font("맑은 고딕", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.pf_cargoinvoiceno.Name = "pf_cargoinvoiceno";
            this.pf_cargoinvoiceno.StylePriority.UseBorders = false;
            this.pf_cargoinvoiceno.StylePriority.UseFont = false;
            this.pf_cargoinvoiceno.StylePriority.UseTextAlignment = false;
            this.pf_cargoinvoiceno.Text = "00000001";
            this.pf_cargoinvoiceno.TextAlignment = TextAlignment.BottomLeft;
            this.pf_cargoinvoiceno.Weight = 1.9777407173903854D;
            // 
            // cargoinvoice
            // 
            this.Bands.AddRange(new Band[] {
                this.Detail,
                this.TopMargin,
                this.BottomMargin,
                this.PageHeader,
                this.PageFooter,
                this.ReportFooter });
            this.Font = new Font("굴림체", 18F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.Margins = new System.Drawing.Printing.Margins(54, 41, 61, 52);
            this.PageHeight = 1169;
            this.PageWidth = 827;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Version = "15.2";
            ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private PageHeaderBand PageHeader;
        private XRTable xrTable1;
        private XRTableRow xrTableRow1;
        private XRTableCell xrTableCell1;
        private XRTableCell xrTableCell11;
        private XRTableCell xrTableCell7;
        private XRTableCell xrTableCell2;
        private XRTableCell xrTableCell4;
        private XRTableCell xrTableCell5;
        private XRTableCell ph_const_name;
        private XRTableRow xrTableRow5;
        private XRTableCell ph_outdate1;
        private XRTableCell xrTableCell51;
        private XRTableCell xrTableCell52;
        private XRTableCell xrTableCell53;
        private XRTableCell xrTableCell54;
        private XRTableCell ph_const_telno;
        private XRTableRow xrTableRow9;
        private XRTableCell ph_outdate12;
        private XRTableCell xrTableCell92;
        private XRTableCell xrTableCell93;
        private XRTableCell xrTableCell94;
        private XRTableCell xrTableCell95;
        private XRTableCell xrTableCell96;
        private XRTableCell xrTableCell97;
        private XRTableCell xrTableCell98;
        private XRTableCell ph_const_faxno;
        private XRTableRow xrTableRow8;
        private XRTableCell xrTableCell78;
        private XRTableCell xrTableCell79;
        private XRTableCell ph_comp_sn;
        private XRTableCell xrTableCell84;
        private XRTableCell xrTableCell85;
        private XRTableCell ph_comp_sn2;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell67;
        private XRTableCell xrTableCell68;
        private XRTableCell ph_ceo_name;
        private XRTableCell xrTableCell73;
        private XRTableCell xrTableCell74;
        private XRTableCell ph_comp_name2;
        private XRTableCell xrTableCell76;
        private XRTableCell ph_ceo_name2;
        private XRTableRow xrTableRow6;
        private XRTableCell xrTableCell56;
        private XRTableCell xrTableCell57;
        private XRTableCell ph_addr;
        private XRTableCell xrTableCell62;
        private XRTableCell xrTableCell63;
        private XRTableCell ph_addr2;
        private XRTableRow xrTableRow4;
        private XRTableCell xrTableCell34;
        private XRTableCell xrTableCell35;
        private XRTableCell ph_biz_item;
        private XRTableCell xrTableCell40;
        private XRTableCell xrTableCell41;
        private XRTableCell ph_biz_status2;
        private XRTableCell xrTableCell43;
        private XRTableCell ph_biz_item2;
        private XRTableRow xrTableRow3;
        private XRTableCell xrTableCell23;
        private XRTableCell xrTableCell24;
        private XRTableCell ph_faxno;
        private XRTableCell xrTableCell29;
        private XRTableCell xrTableCell30;
        private XRTableCell ph_telno2;
        private XRTableCell xrTableCell32;
        private XRTableCell ph_faxno2;
        private XRTableRow xrTableRow2;
        private XRTableCell xrTableCell12;
        private XRTableCell xrTableCell13;
        private XRTableCell xrTableCell15;
        private XRTableCell xrTableCell17;
        private XRTableCell xrTableCell18;
        private XRTableCell xrTableCell19;
        private XRTableCell xrTableCell20;
        private XRTableCell xrTableCell21;
        private XRTableCell xrTableCell22;
        private XRTableCell xrTableCell102;
        private XRTableCell xrTableCell104;
        private XRTableCell xrTableCell106;
        private XRTableCell xrTableCell107;
        private XRTableCell ph_comp_name;
        private XRTableCell ph_biz_status;
        private XRTableCell ph_telno;
        private XRTable xrTable2;
        private XRTableRow xrTableRow32;
        private XRTableCell d_no;
        private XRTableCell d_pname;
        private XRTableCell d_pnorm;
        private XRTableCell d_color_name;
        private XRTableCell d_qty;
        private XRTableCell d_pcode2;
        private XRTableCell d_sname;
        private XRTableCell d_maker_name;
        private XRTableCell d_prod_unit;
        private PageFooterBand PageFooter;
        private XRTableCell ph_outdate;
        private XRTable xrTable4;
        private XRTableRow xrTableRow10;
        private XRTableCell xrTableCell16;
        private XRTableCell xrTableCell25;
        private XRTableCell pf_total_qty;
        private XRTableCell xrTableCell27;
        private XRTableCell xrTableCell28;
        private XRTableCell total_unit;
        private XRTableRow xrTableRow11;
        private XRTableCell xrTableCell36;
        private XRTableCell xrTableCell46;
        private XRTableCell xrTableCell47;
        private XRTableCell xrTableCell48;
        private XRTableCell xrTableCell49;
        private XRTableCell xrTableCell50;
        private XRTableRow xrTableRow15;
        private XRTableCell pf_bigo;
        private ReportFooterBand ReportFooter;
        private XRTable xrTable3;
        private XRTableRow xrTableRow12;
        private XRTableCell xrTableCell3;
        private XRTableCell xrTableCell6;
        private XRTableCell rf_total_qty;
        private XRTableCell xrTableCell9;
        private XRTableCell xrTableCell10;
        private XRTableCell rf_total_unit;
        private XRTableRow xrTableRow13;
        private XRTableCell xrTableCell26;
        private XRTableCell xrTableCell31;
        private XRTableCell xrTableCell33;
        private XRTableCell xrTableCell37;
        private XRTableCell xrTableCell38;
        private XRTableCell xrTableCell39;
        private XRTableRow xrTableRow14;
        private XRTableCell rf_bigo;
        private XRTableCell d_prod_wt_sum;
        private XRTableCell xrTableCell8;
        private XRTableCell rf_total_wt;
        private XRTableCell d_prod_wt;
        private XRTableCell d_prod_unit2;
        private XRTableCell xrTableCell14;
        private XRTableRow xrTableRow17;
        private XRTableCell pf_cargoinvoiceno;
        private XRTableRow xrTableRow16;
        private XRTableCell rf_cargoinvoiceno;
    }
}
