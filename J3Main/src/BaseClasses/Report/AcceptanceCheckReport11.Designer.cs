namespace J3Main.BaseClasses.Report {
    public partial class AcceptanceCheckReport11 : DevExpress.XtraReports.UI.XtraReport {
        #region Designer generated code

        private void InitializeComponent(){
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            vline_detail_right = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow28 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell35 = new DevExpress.XtraReports.UI.XRTableCell();
            vline_detail_left = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow24 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell34 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTable20 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow51 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell108 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell106 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell107 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell86 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppear1Y = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell109 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppear2Y = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell89 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppear3Y = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell111 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppearY = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell85 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow15 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell40 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell41 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell154 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell155 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppear1N = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell156 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppear2N = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell157 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppear3N = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell158 = new DevExpress.XtraReports.UI.XRTableCell();
            cAppearN = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell159 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow52 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell91 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell110 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell143 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell112 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell113 = new DevExpress.XtraReports.UI.XRTableCell();
            cWidth1 = new DevExpress.XtraReports.UI.XRTableCell();
            cWidth2 = new DevExpress.XtraReports.UI.XRTableCell();
            cWidth3 = new DevExpress.XtraReports.UI.XRTableCell();
            cWidthY = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell117 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow16 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell160 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell161 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell162 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell164 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell165 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell166 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell167 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell168 = new DevExpress.XtraReports.UI.XRTableCell();
            cWidthN = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell169 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow53 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell118 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell119 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell144 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell120 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell121 = new DevExpress.XtraReports.UI.XRTableCell();
            cHeight1 = new DevExpress.XtraReports.UI.XRTableCell();
            cHeight2 = new DevExpress.XtraReports.UI.XRTableCell();
            cHeight3 = new DevExpress.XtraReports.UI.XRTableCell();
            cHeightY = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell125 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow57 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell170 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell171 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell172 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell174 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell175 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell176 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell177 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell178 = new DevExpress.XtraReports.UI.XRTableCell();
            cHeightN = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell179 = new DevExpress.XtraReports.UI.XRTableCell();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            xrTable4 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow19 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell32 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTable3 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow9 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell31 = new DevExpress.XtraReports.UI.XRTableCell();
            hline_pgheader_top = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow8 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell29 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTable2 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell5 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell6 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell7 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell8 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell9 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell12 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow56 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell148 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell149 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell150 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell151 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell11 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell39 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell152 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell153 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTable1 = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            cLogo = new DevExpress.XtraReports.UI.XRTableCell();
            cTitle = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell26 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow27 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell30 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell224 = new DevExpress.XtraReports.UI.XRTableCell();
            cSign1 = new DevExpress.XtraReports.UI.XRTableCell();
            cSign2 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow26 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell225 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell229 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell28 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell230 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow14 = new DevExpress.XtraReports.UI.XRTableRow();
            cmethod = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell13 = new DevExpress.XtraReports.UI.XRTableCell();
            cPname = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell18 = new DevExpress.XtraReports.UI.XRTableCell();
            cNorm = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell23 = new DevExpress.XtraReports.UI.XRTableCell();
            cQty1 = new DevExpress.XtraReports.UI.XRTableCell();
            cQty2 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell25 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow25 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell202 = new DevExpress.XtraReports.UI.XRTableCell();
            cCharge = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell204 = new DevExpress.XtraReports.UI.XRTableCell();
            cCheckDate = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell214 = new DevExpress.XtraReports.UI.XRTableCell();
            cLot_Num = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell223 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTable_PF = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow10 = new DevExpress.XtraReports.UI.XRTableRow();
            pf_No = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell33 = new DevExpress.XtraReports.UI.XRTableCell();
            cPublisher = new DevExpress.XtraReports.UI.XRTableCell();
            pf_Tax = new DevExpress.XtraReports.UI.XRTableCell();
            cResultY = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell249 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow32 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell88 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell83 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell90 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell92 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell228 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell250 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow33 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell231 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell84 = new DevExpress.XtraReports.UI.XRTableCell();
            cPubDate = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell233 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell234 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell251 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow34 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell235 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell87 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell236 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell237 = new DevExpress.XtraReports.UI.XRTableCell();
            cResultN = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell252 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow36 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell243 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell247 = new DevExpress.XtraReports.UI.XRTableCell();
            cPubNum = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell245 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell242 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell253 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableRow35 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell239 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell248 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell240 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell241 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell246 = new DevExpress.XtraReports.UI.XRTableCell();
            xrTableCell254 = new DevExpress.XtraReports.UI.XRTableCell();
            ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            vline_header_right = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell4 = new DevExpress.XtraReports.UI.XRTableCell();
            vline_header_left = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell3 = new DevExpress.XtraReports.UI.XRTableCell();
            hline_header_top = new DevExpress.XtraReports.UI.XRTable();
            line_top = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell222 = new DevExpress.XtraReports.UI.XRTableCell();
            piclogo = new DevExpress.XtraReports.UI.XRPictureBox();
            ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
            hline_footer_top = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow23 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell256 = new DevExpress.XtraReports.UI.XRTableCell();
            hline_footer_bottom = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow31 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell82 = new DevExpress.XtraReports.UI.XRTableCell();
            vline_footer_right = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow30 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell81 = new DevExpress.XtraReports.UI.XRTableCell();
            vline_footer_left = new DevExpress.XtraReports.UI.XRTable();
            xrTableRow29 = new DevExpress.XtraReports.UI.XRTableRow();
            xrTableCell36 = new DevExpress.XtraReports.UI.XRTableCell();
            xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(vline_detail_right)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(vline_detail_left)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(hline_pgheader_top)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xrTable_PF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(vline_header_right)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(vline_header_left)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(hline_header_top)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(hline_footer_top)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(hline_footer_bottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(vline_footer_right)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(vline_footer_left)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            vline_detail_right,
            vline_detail_left,
            xrTable20});
            Detail.Dpi = 100F;
            Detail.DrillDownExpanded = false;
            Detail.HeightF = 150F;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            Detail.SnapLinePadding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 0, 100F);
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // vline_detail_right
            // 
            vline_detail_right.Dpi = 100F;
            vline_detail_right.LocationFloat = new DevExpress.Utils.PointFloat(728F, 0F);
            vline_detail_right.Name = "vline_detail_right";
            vline_detail_right.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            xrTableRow28});
            vline_detail_right.SizeF = new System.Drawing.SizeF(2.08F, 150F);
            // 
            // xrTableRow28
            // 
            xrTableRow28.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableRow28.BorderWidth = 1F;
            xrTableRow28.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            xrTableCell35});
            xrTableRow28.Dpi = 100F;
            xrTableRow28.Name = "xrTableRow28";
            xrTableRow28.StylePriority.UseBorders = false;
            xrTableRow28.StylePriority.UseBorderWidth = false;
            xrTableRow28.Weight = 0.01973280101836011D;
            // 
            // xrTableCell35
            // 
            xrTableCell35.Dpi = 100F;
            xrTableCell35.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell35.Name = "xrTableCell35";
            xrTableCell35.StylePriority.UseFont = false;
            xrTableCell35.StylePriority.UseTextAlignment = false;
            xrTableCell35.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell35.Weight = 0.9710741378746898D;
            // 
            // vline_detail_left
            // 
            vline_detail_left.Dpi = 100F;
            vline_detail_left.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            vline_detail_left.Name = "vline_detail_left";
            vline_detail_left.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            xrTableRow24});
            vline_detail_left.SizeF = new System.Drawing.SizeF(2.08F, 150F);
            // 
            // xrTableRow24
            // 
            xrTableRow24.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableRow24.BorderWidth = 1F;
            xrTableRow24.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            xrTableCell34});
            xrTableRow24.Dpi = 100F;
            xrTableRow24.Name = "xrTableRow24";
            xrTableRow24.StylePriority.UseBorders = false;
            xrTableRow24.StylePriority.UseBorderWidth = false;
            xrTableRow24.Weight = 0.01973280101836011D;
            // 
            // xrTableCell34
            // 
            xrTableCell34.Dpi = 100F;
            xrTableCell34.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell34.Name = "xrTableCell34";
            xrTableCell34.StylePriority.UseFont = false;
            xrTableCell34.StylePriority.UseTextAlignment = false;
            xrTableCell34.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell34.Weight = 0.9710741378746898D;
            // 
            // xrTable20
            // 
            xrTable20.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            xrTable20.Dpi = 100F;
            xrTable20.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrTable20.Name = "xrTable20";
            xrTable20.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            xrTableRow51,
            xrTableRow15,
            xrTableRow52,
            xrTableRow16,
            xrTableRow53,
            xrTableRow57});
            xrTable20.SizeF = new System.Drawing.SizeF(730F, 150F);
            xrTable20.StylePriority.UseBorders = false;
            // 
            // xrTableRow51
            // 
            xrTableRow51.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            xrTableCell108,
            xrTableCell106,
            xrTableCell107,
            xrTableCell86,
            cAppear1Y,
            xrTableCell109,
            cAppear2Y,
            xrTableCell89,
            cAppear3Y,
            xrTableCell111,
            cAppearY,
            xrTableCell85});
            xrTableRow51.Dpi = 100F;
            xrTableRow51.Name = "xrTableRow51";
            xrTableRow51.Weight = 0.375D;
            // 
            // xrTableCell108
            // 
            xrTableCell108.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell108.Dpi = 100F;
            xrTableCell108.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell108.Name = "xrTableCell108";
            xrTableCell108.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell108.RowSpan = 2;
            xrTableCell108.StylePriority.UseBorders = false;
            xrTableCell108.StylePriority.UseFont = false;
            xrTableCell108.StylePriority.UsePadding = false;
            xrTableCell108.StylePriority.UseTextAlignment = false;
            xrTableCell108.Text = "1";
            xrTableCell108.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell108.Weight = 0.044786661260176787D;
            // 
            // xrTableCell106
            // 
            xrTableCell106.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell106.Dpi = 100F;
            xrTableCell106.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell106.Name = "xrTableCell106";
            xrTableCell106.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell106.RowSpan = 2;
            xrTableCell106.StylePriority.UseBorders = false;
            xrTableCell106.StylePriority.UseFont = false;
            xrTableCell106.StylePriority.UsePadding = false;
            xrTableCell106.StylePriority.UseTextAlignment = false;
            xrTableCell106.Text = "겉모양";
            xrTableCell106.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell106.Weight = 0.10236951145183268D;
            // 
            // xrTableCell107
            // 
            xrTableCell107.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell107.Dpi = 100F;
            xrTableCell107.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell107.Multiline = true;
            xrTableCell107.Name = "xrTableCell107";
            xrTableCell107.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell107.RowSpan = 2;
            xrTableCell107.StylePriority.UseBorders = false;
            xrTableCell107.StylePriority.UseFont = false;
            xrTableCell107.StylePriority.UsePadding = false;
            xrTableCell107.StylePriority.UseTextAlignment = false;
            xrTableCell107.Text = "면이 깨끗하고 부식 및 흠집이 없어야 한다.";
            xrTableCell107.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell107.Weight = 0.35829329008141449D;
            // 
            // xrTableCell86
            // 
            xrTableCell86.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell86.Dpi = 100F;
            xrTableCell86.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell86.Multiline = true;
            xrTableCell86.Name = "xrTableCell86";
            xrTableCell86.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell86.RowSpan = 6;
            xrTableCell86.StylePriority.UseBorders = false;
            xrTableCell86.StylePriority.UseFont = false;
            xrTableCell86.StylePriority.UsePadding = false;
            xrTableCell86.StylePriority.UseTextAlignment = false;
            xrTableCell86.Text = "n = 3\r\nc = 0\r\n\r\n(매로트)";
            xrTableCell86.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell86.Weight = 0.083175228054614082D;
            // 
            // cAppear1Y
            // 
            cAppear1Y.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Left;
            cAppear1Y.Dpi = 100F;
            cAppear1Y.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            cAppear1Y.Name = "cAppear1Y";
            cAppear1Y.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 2, 100F);
            cAppear1Y.StylePriority.UseBorders = false;
            cAppear1Y.StylePriority.UseFont = false;
            cAppear1Y.StylePriority.UsePadding = false;
            cAppear1Y.StylePriority.UseTextAlignment = false;
            cAppear1Y.Text = "□";
            cAppear1Y.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            cAppear1Y.Weight = 0.021753521183514448D;
            // 
            // xrTableCell109
            // 
            xrTableCell109.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            xrTableCell109.Dpi = 100F;
            xrTableCell109.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell109.Name = "xrTableCell109";
            xrTableCell109.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 1, 100F);
            xrTableCell109.StylePriority.UseBorders = false;
            xrTableCell109.StylePriority.UseFont = false;
            xrTableCell109.StylePriority.UsePadding = false;
            xrTableCell109.StylePriority.UseTextAlignment = false;
            xrTableCell109.Text = "적   합";
            xrTableCell109.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            xrTableCell109.Weight = 0.064620754103969387D;
            // 
            // cAppear2Y
            // 
            cAppear2Y.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Left;
            cAppear2Y.Dpi = 100F;
            cAppear2Y.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            cAppear2Y.Name = "cAppear2Y";
            cAppear2Y.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 2, 100F);
            cAppear2Y.StylePriority.UseBorders = false;
            cAppear2Y.StylePriority.UseFont = false;
            cAppear2Y.StylePriority.UsePadding = false;
            cAppear2Y.StylePriority.UseTextAlignment = false;
            cAppear2Y.Text = "□";
            cAppear2Y.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            cAppear2Y.Weight = 0.021753521183514448D;
            // 
            // xrTableCell89
            // 
            xrTableCell89.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            xrTableCell89.Dpi = 100F;
            xrTableCell89.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell89.Name = "xrTableCell89";
            xrTableCell89.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 1, 100F);
            xrTableCell89.StylePriority.UseBorders = false;
            xrTableCell89.StylePriority.UseFont = false;
            xrTableCell89.StylePriority.UsePadding = false;
            xrTableCell89.StylePriority.UseTextAlignment = false;
            xrTableCell89.Text = "적   합";
            xrTableCell89.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            xrTableCell89.Weight = 0.064620754103969387D;
            // 
            // cAppear3Y
            // 
            cAppear3Y.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Left;
            cAppear3Y.Dpi = 100F;
            cAppear3Y.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            cAppear3Y.Name = "cAppear3Y";
            cAppear3Y.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 2, 100F);
            cAppear3Y.StylePriority.UseBorders = false;
            cAppear3Y.StylePriority.UseFont = false;
            cAppear3Y.StylePriority.UsePadding = false;
            cAppear3Y.StylePriority.UseTextAlignment = false;
            cAppear3Y.Text = "□";
            cAppear3Y.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            cAppear3Y.Weight = 0.021753521183514434D;
            // 
            // xrTableCell111
            // 
            xrTableCell111.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            xrTableCell111.Dpi = 100F;
            xrTableCell111.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell111.Name = "xrTableCell111";
            xrTableCell111.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 1, 100F);
            xrTableCell111.StylePriority.UseBorders = false;
            xrTableCell111.StylePriority.UseFont = false;
            xrTableCell111.StylePriority.UsePadding = false;
            xrTableCell111.StylePriority.UseTextAlignment = false;
            xrTableCell111.Text = "적   합";
            xrTableCell111.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            xrTableCell111.Weight = 0.064620754103969373D;
            // 
            // cAppearY
            // 
            cAppearY.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Left;
            cAppearY.Dpi = 100F;
            cAppearY.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            cAppearY.Name = "cAppearY";
            cAppearY.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 2, 100F);
            cAppearY.StylePriority.UseBorders = false;
            cAppearY.StylePriority.UseFont = false;
            cAppearY.StylePriority.UsePadding = false;
            cAppearY.StylePriority.UseTextAlignment = false;
            cAppearY.Text = "□";
            cAppearY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            cAppearY.Weight = 0.021753521183514448D;
            // 
            // xrTableCell85
            // 
            xrTableCell85.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
            xrTableCell85.Dpi = 100F;
            xrTableCell85.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell85.Name = "xrTableCell85";
            xrTableCell85.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 1, 100F);
            xrTableCell85.StylePriority.UseBorders = false;
            xrTableCell85.StylePriority.UseFont = false;
            xrTableCell85.StylePriority.UsePadding = false;
            xrTableCell85.StylePriority.UseTextAlignment = false;
            xrTableCell85.Text = "합   격";
            xrTableCell85.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            xrTableCell85.Weight = 0.064620754103969387D;
            xrTableCell85.WordWrap = false;
            // 
            // xrTableRow15
            // 
            xrTableRow15.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            xrTableCell40,
            xrTableCell41,
            xrTableCell154,
            xrTableCell155,
            cAppear1N,
            xrTableCell156,
            cAppear2N,
            xrTableCell157,
            cAppear3N,
            xrTableCell158,
            cAppearN,
            xrTableCell159});
            xrTableRow15.Dpi = 100F;
            xrTableRow15.Name = "xrTableRow15";
            xrTableRow15.Weight = 0.375D;
            // 
            // xrTableCell40
            // 
            xrTableCell40.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell40.Dpi = 100F;
            xrTableCell40.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell40.Name = "xrTableCell40";
            xrTableCell40.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell40.StylePriority.UseBorders = false;
            xrTableCell40.StylePriority.UseFont = false;
            xrTableCell40.StylePriority.UsePadding = false;
            xrTableCell40.StylePriority.UseTextAlignment = false;
            xrTableCell40.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell40.Weight = 0.044786661260176787D;
            // 
            // xrTableCell41
            // 
            xrTableCell41.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell41.Dpi = 100F;
            xrTableCell41.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell41.Name = "xrTableCell41";
            xrTableCell41.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell41.StylePriority.UseBorders = false;
            xrTableCell41.StylePriority.UseFont = false;
            xrTableCell41.StylePriority.UsePadding = false;
            xrTableCell41.StylePriority.UseTextAlignment = false;
            xrTableCell41.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell41.Weight = 0.10236951145183268D;
            // 
            // xrTableCell154
            // 
            xrTableCell154.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell154.Dpi = 100F;
            xrTableCell154.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell154.Name = "xrTableCell154";
            xrTableCell154.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell154.StylePriority.UseBorders = false;
            xrTableCell154.StylePriority.UseFont = false;
            xrTableCell154.StylePriority.UsePadding = false;
            xrTableCell154.StylePriority.UseTextAlignment = false;
            xrTableCell154.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell154.Weight = 0.35829329008141449D;
            // 
            // xrTableCell155
            // 
            xrTableCell155.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell155.Dpi = 100F;
            xrTableCell155.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell155.Name = "xrTableCell155";
            xrTableCell155.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell155.StylePriority.UseBorders = false;
            xrTableCell155.StylePriority.UseFont = false;
            xrTableCell155.StylePriority.UsePadding = false;
            xrTableCell155.StylePriority.UseTextAlignment = false;
            xrTableCell155.Text = "xrTableCell155";
            xrTableCell155.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell155.Weight = 0.083175228054614082D;
            // 
            // cAppear1N
            // 
            cAppear1N.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
            cAppear1N.Dpi = 100F;
            cAppear1N.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            cAppear1N.Name = "cAppear1N";
            cAppear1N.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            cAppear1N.StylePriority.UseBorders = false;
            cAppear1N.StylePriority.UseFont = false;
            cAppear1N.StylePriority.UsePadding = false;
            cAppear1N.StylePriority.UseTextAlignment = false;
            cAppear1N.Text = "□";
            cAppear1N.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            cAppear1N.Weight = 0.021753521183514448D;
            // 
            // xrTableCell156
            // 
            xrTableCell156.Borders = DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Right;
            xrTableCell156.Dpi = 100F;
            xrTableCell156.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell156.Name = "xrTableCell156";
            xrTableCell156.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
            xrTableCell156.StylePriority.UseBorders = false;
            xrTableCell156.StylePriority.UseFont = false;
            xrTableCell156.StylePriority.UsePadding = false;
            xrTableCell156.StylePriority.UseTextAlignment = false;
            xrTableCell156.Text = "부적합";
            xrTableCell156.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            xrTableCell156.Weight = 0.064620754103969387D;
            // 
            // cAppear2N
            // 
            cAppear2N.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
            cAppear2N.Dpi = 100F;
            cAppear2N.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            cAppear2N.Name = "cAppear2N";
            cAppear2N.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            cAppear2N.StylePriority.UseBorders = false;
            cAppear2N.StylePriority.UseFont = false;
            cAppear2N.StylePriority.UsePadding = false;
            cAppear2N.StylePriority.UseTextAlignment = false;
            cAppear2N.Text = "□";
            cAppear2N.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            cAppear2N.Weight = 0.021753521183514448D;
            // 
            // xrTableCell157
            // 
            xrTableCell157.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Right;
            xrTableCell157.Dpi = 100F;
            xrTableCell157.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell157.Name = "xrTableCell157";
            xrTableCell157.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
            xrTableCell157.StylePriority.UseBorders = false;
            xrTableCell157.StylePriority.UseFont = false;
            xrTableCell157.StylePriority.UsePadding = false;
            xrTableCell157.StylePriority.UseTextAlignment = false;
            xrTableCell157.Text = "부적합";
            xrTableCell157.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            xrTableCell157.Weight = 0.064620754103969387D;
            // 
            // cAppear3N
            // 
            cAppear3N.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
            cAppear3N.Dpi = 100F;
            cAppear3N.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            cAppear3N.Name = "cAppear3N";
            cAppear3N.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            cAppear3N.StylePriority.UseBorders = false;
            cAppear3N.StylePriority.UseFont = false;
            cAppear3N.StylePriority.UsePadding = false;
            cAppear3N.StylePriority.UseTextAlignment = false;
            cAppear3N.Text = "□";
            cAppear3N.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            cAppear3N.Weight = 0.021753521183514434D;
            // 
            // xrTableCell158
            // 
            xrTableCell158.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Right;
            xrTableCell158.Dpi = 100F;
            xrTableCell158.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell158.Name = "xrTableCell158";
            xrTableCell158.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
            xrTableCell158.StylePriority.UseBorders = false;
            xrTableCell158.StylePriority.UseFont = false;
            xrTableCell158.StylePriority.UsePadding = false;
            xrTableCell158.StylePriority.UseTextAlignment = false;
            xrTableCell158.Text = "부적합";
            xrTableCell158.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            xrTableCell158.Weight = 0.064620754103969373D;
            // 
            // cAppearN
            // 
            cAppearN.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
            cAppearN.Dpi = 100F;
            cAppearN.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            cAppearN.Name = "cAppearN";
            cAppearN.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 1, 0, 100F);
            cAppearN.StylePriority.UseBorders = false;
            cAppearN.StylePriority.UseFont = false;
            cAppearN.StylePriority.UsePadding = false;
            cAppearN.StylePriority.UseTextAlignment = false;
            cAppearN.Text = "□";
            cAppearN.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            cAppearN.Weight = 0.021753521183514448D;
            // 
            // xrTableCell159
            // 
            xrTableCell159.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Right;
            xrTableCell159.Dpi = 100F;
            xrTableCell159.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            xrTableCell159.Name = "xrTableCell159";
            xrTableCell159.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 1, 0, 100F);
            xrTableCell159.StylePriority.UseBorders = false;
            xrTableCell159.StylePriority.UseFont = false;
            xrTableCell159.StylePriority.UsePadding = false;
            xrTableCell159.StylePriority.UseTextAlignment = false;
            xrTableCell159.Text = "불합격";
            xrTableCell159.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            xrTableCell159.Weight = 0.064620754103969387D;
            // 
            // xrTableRow52
            // 
            xrTableRow52.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            xrTableCell91,
            xrTableCell110,
            xrTableCell143,
            xrTableCell112,
            xrTableCell113,
            cWidth1,
            cWidth2,
            cWidth3,
            cWidthY,
            xrTableCell117});
            xrTableRow52.Dpi = 100F;
            xrTableRow52.Name = "xrTableRow52";
            xrTableRow52.Weight = 0.375D;
            // 
            // xrTableCell91
            // 
            xrTableCell91.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell91.Dpi = 100F;
            xrTableCell91.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell91.Name = "xrTableCell91";
            xrTableCell91.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell91.RowSpan = 4;
            xrTableCell91.StylePriority.UseBorders = false;
            xrTableCell91.StylePriority.UseFont = false;
            xrTableCell91.StylePriority.UsePadding = false;
            xrTableCell91.StylePriority.UseTextAlignment = false;
            xrTableCell91.Text = "2";
            xrTableCell91.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell91.Weight = 0.044786661260176787D;
            // 
            // xrTableCell110
            // 
            xrTableCell110.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell110.Dpi = 100F;
            xrTableCell110.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell110.Multiline = true;
            xrTableCell110.Name = "xrTableCell110";
            xrTableCell110.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell110.RowSpan = 4;
            xrTableCell110.StylePriority.UseBorders = false;
            xrTableCell110.StylePriority.UseFont = false;
            xrTableCell110.StylePriority.UsePadding = false;
            xrTableCell110.StylePriority.UseTextAlignment = false;
            xrTableCell110.Text = "치수\r\n(㎜)";
            xrTableCell110.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrTableCell110.Weight = 0.10236951145183268D;
            // 
            // xrTableCell143
            // 
            xrTableCell143.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableCell143.Dpi = 100F;
            xrTableCell143.Font = new System.Drawing.Font("맑은 고딕", 9F);
            xrTableCell143.Name = "xrTableCell143";
            xrTableCell143.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            xrTableCell143.RowSpan = 2;
            xrTableCell143.StylePriority.UseBorders = false;
            xrTableCell143.StylePriority.UseFont = false;
            xrTableCell143.StylePriority.UsePadding = false;
            InitializeComponentPart2();
            InitializeComponentPart3();
            InitializeComponentPart4();
        }

        #endregion
    }
}
