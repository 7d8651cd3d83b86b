namespace J3Main.BaseClasses.Report {
    
    public partial class AcceptanceCheckReport13 : DevExpress.XtraReports.UI.XtraReport {

        private void InitializeComponentPart5()
        {
            this.xrTableCell224.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell224.Weight = 3.3088422373486743D;
            // 
            // cSign1
            // 
            this.cSign1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cSign1.Dpi = 100F;
            this.cSign1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cSign1.Name = "cSign1";
            this.cSign1.RowSpan = 2;
            this.cSign1.StylePriority.UseBorders = false;
            this.cSign1.StylePriority.UseFont = false;
            this.cSign1.StylePriority.UseTextAlignment = false;
            this.cSign1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cSign1.Weight = 0.4855370689373449D;
            // 
            // cSign2
            // 
            this.cSign2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cSign2.Dpi = 100F;
            this.cSign2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cSign2.Name = "cSign2";
            this.cSign2.RowSpan = 2;
            this.cSign2.StylePriority.UseBorders = false;
            this.cSign2.StylePriority.UseFont = false;
            this.cSign2.StylePriority.UseTextAlignment = false;
            this.cSign2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cSign2.Weight = 0.4855370689373449D;
            // 
            // xrTableRow26
            // 
            this.xrTableRow26.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell225,
            this.xrTableCell229,
            this.xrTableCell28,
            this.xrTableCell230});
            this.xrTableRow26.Dpi = 100F;
            this.xrTableRow26.Name = "xrTableRow26";
            this.xrTableRow26.Weight = 0.19515960355058348D;
            // 
            // xrTableCell225
            // 
            this.xrTableCell225.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell225.Dpi = 100F;
            this.xrTableCell225.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell225.Multiline = true;
            this.xrTableCell225.Name = "xrTableCell225";
            this.xrTableCell225.StylePriority.UseBorders = false;
            this.xrTableCell225.StylePriority.UseFont = false;
            this.xrTableCell225.StylePriority.UseTextAlignment = false;
            this.xrTableCell225.Text = "㈜예시상사방화문";
            this.xrTableCell225.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell225.Weight = 0.9710732971096248D;
            // 
            // xrTableCell229
            // 
            this.xrTableCell229.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell229.Dpi = 100F;
            this.xrTableCell229.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell229.Name = "xrTableCell229";
            this.xrTableCell229.StylePriority.UseBorders = false;
            this.xrTableCell229.StylePriority.UseFont = false;
            this.xrTableCell229.StylePriority.UseTextAlignment = false;
            this.xrTableCell229.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell229.Weight = 3.3088422373486743D;
            // 
            // xrTableCell28
            // 
            this.xrTableCell28.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell28.Dpi = 100F;
            this.xrTableCell28.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell28.Name = "xrTableCell28";
            this.xrTableCell28.StylePriority.UseBorders = false;
            this.xrTableCell28.StylePriority.UseFont = false;
            this.xrTableCell28.StylePriority.UseTextAlignment = false;
            this.xrTableCell28.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell28.Weight = 0.4855370689373449D;
            // 
            // xrTableCell230
            // 
            this.xrTableCell230.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell230.Dpi = 100F;
            this.xrTableCell230.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell230.Name = "xrTableCell230";
            this.xrTableCell230.StylePriority.UseBorders = false;
            this.xrTableCell230.StylePriority.UseFont = false;
            this.xrTableCell230.StylePriority.UseTextAlignment = false;
            this.xrTableCell230.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell230.Weight = 0.4855370689373449D;
            // 
            // xrTableRow14
            // 
            this.xrTableRow14.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.cmethod});
            this.xrTableRow14.Dpi = 100F;
            this.xrTableRow14.Name = "xrTableRow14";
            this.xrTableRow14.Weight = 0.01951595760130298D;
            // 
            // cmethod
            // 
            this.cmethod.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cmethod.Dpi = 100F;
            this.cmethod.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cmethod.Name = "cmethod";
            this.cmethod.StylePriority.UseBorders = false;
            this.cmethod.StylePriority.UseFont = false;
            this.cmethod.StylePriority.UseTextAlignment = false;
            this.cmethod.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cmethod.Weight = 5.250989672332988D;
            // 
            // xrTableRow4
            // 
            this.xrTableRow4.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell13,
            this.cPname,
            this.xrTableCell18,
            this.cNorm,
            this.xrTableCell23,
            this.cQty1,
            this.cQty2,
            this.xrTableCell25});
            this.xrTableRow4.Dpi = 100F;
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.Weight = 0.5366888410002817D;
            // 
            // xrTableCell13
            // 
            this.xrTableCell13.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell13.Dpi = 100F;
            this.xrTableCell13.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell13.Name = "xrTableCell13";
            this.xrTableCell13.StylePriority.UseBorders = false;
            this.xrTableCell13.StylePriority.UseFont = false;
            this.xrTableCell13.StylePriority.UseTextAlignment = false;
            this.xrTableCell13.Text = "제 품 명";
            this.xrTableCell13.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell13.Weight = 0.3956224471368403D;
            // 
            // cPname
            // 
            this.cPname.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cPname.Dpi = 100F;
            this.cPname.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cPname.Multiline = true;
            this.cPname.Name = "cPname";
            this.cPname.StylePriority.UseBorders = false;
            this.cPname.StylePriority.UseFont = false;
            this.cPname.StylePriority.UseTextAlignment = false;
            this.cPname.Text = "전기아연도금\r\n강판 및 강대";
            this.cPname.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cPname.Weight = 0.9351076167032439D;
            // 
            // xrTableCell18
            // 
            this.xrTableCell18.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell18.Dpi = 100F;
            this.xrTableCell18.Font = new System.Drawing.Font("맑은 고딕", 8F);
            this.xrTableCell18.Name = "xrTableCell18";
            this.xrTableCell18.StylePriority.UseBorders = false;
            this.xrTableCell18.StylePriority.UseFont = false;
            this.xrTableCell18.StylePriority.UseTextAlignment = false;
            this.xrTableCell18.Text = "종류/규격";
            this.xrTableCell18.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell18.Weight = 0.4675538004829322D;
            // 
            // cNorm
            // 
            this.cNorm.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cNorm.Dpi = 100F;
            this.cNorm.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cNorm.Name = "cNorm";
            this.cNorm.StylePriority.UseBorders = false;
            this.cNorm.StylePriority.UseFont = false;
            this.cNorm.StylePriority.UseTextAlignment = false;
            this.cNorm.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cNorm.Weight = 1.0430045957670497D;
            // 
            // xrTableCell23
            // 
            this.xrTableCell23.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell23.Dpi = 100F;
            this.xrTableCell23.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell23.Name = "xrTableCell23";
            this.xrTableCell23.StylePriority.UseBorders = false;
            this.xrTableCell23.StylePriority.UseFont = false;
            this.xrTableCell23.StylePriority.UseTextAlignment = false;
            this.xrTableCell23.Text = "로트크기";
            this.xrTableCell23.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell23.Weight = 0.4675538004829322D;
            // 
            // cQty1
            // 
            this.cQty1.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.cQty1.Dpi = 100F;
            this.cQty1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cQty1.Name = "cQty1";
            this.cQty1.StylePriority.UseBorders = false;
            this.cQty1.StylePriority.UseFont = false;
            this.cQty1.StylePriority.UseTextAlignment = false;
            this.cQty1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cQty1.Weight = 0.5754508242345061D;
            // 
            // cQty2
            // 
            this.cQty2.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.cQty2.Dpi = 100F;
            this.cQty2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cQty2.Name = "cQty2";
            this.cQty2.StylePriority.UseBorders = false;
            this.cQty2.StylePriority.UseFont = false;
            this.cQty2.StylePriority.UseTextAlignment = false;
            this.cQty2.Text = "EA";
            this.cQty2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cQty2.Weight = 0.39562244086927634D;
            // 
            // xrTableCell25
            // 
            this.xrTableCell25.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell25.Dpi = 100F;
            this.xrTableCell25.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell25.Name = "xrTableCell25";
            this.xrTableCell25.StylePriority.UseBorders = false;
            this.xrTableCell25.StylePriority.UseFont = false;
            this.xrTableCell25.StylePriority.UseTextAlignment = false;
            this.xrTableCell25.Text = "검사방식";
            this.xrTableCell25.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell25.Weight = 0.9710741466562082D;
            // 
            // xrTableRow25
            // 
            this.xrTableRow25.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell202,
            this.cCharge,
            this.xrTableCell204,
            this.cCheckDate,
            this.xrTableCell214,
            this.cLot_Num,
            this.xrTableCell223});
            this.xrTableRow25.Dpi = 100F;
            this.xrTableRow25.Name = "xrTableRow25";
            this.xrTableRow25.Weight = 0.5366888201336398D;
            // 
            // xrTableCell202
            // 
            this.xrTableCell202.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell202.Dpi = 100F;
            this.xrTableCell202.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell202.Name = "xrTableCell202";
            this.xrTableCell202.StylePriority.UseBorders = false;
            this.xrTableCell202.StylePriority.UseFont = false;
            this.xrTableCell202.StylePriority.UseTextAlignment = false;
            this.xrTableCell202.Text = "검 사 자";
            this.xrTableCell202.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell202.Weight = 0.3956224471368403D;
            // 
            // cCharge
            // 
            this.cCharge.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cCharge.Dpi = 100F;
            this.cCharge.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cCharge.Name = "cCharge";
            this.cCharge.StylePriority.UseBorders = false;
            this.cCharge.StylePriority.UseFont = false;
            this.cCharge.StylePriority.UseTextAlignment = false;
            this.cCharge.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cCharge.Weight = 0.9351076167032439D;
            // 
            // xrTableCell204
            // 
            this.xrTableCell204.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell204.Dpi = 100F;
            this.xrTableCell204.Font = new System.Drawing.Font("맑은 고딕", 8F);
            this.xrTableCell204.Name = "xrTableCell204";
            this.xrTableCell204.StylePriority.UseBorders = false;
            this.xrTableCell204.StylePriority.UseFont = false;
            this.xrTableCell204.StylePriority.UseTextAlignment = false;
            this.xrTableCell204.Text = "검사일자";
            this.xrTableCell204.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell204.Weight = 0.4675538004829322D;
            // 
            // cCheckDate
            // 
            this.cCheckDate.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cCheckDate.Dpi = 100F;
            this.cCheckDate.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cCheckDate.Name = "cCheckDate";
            this.cCheckDate.StylePriority.UseBorders = false;
            this.cCheckDate.StylePriority.UseFont = false;
            this.cCheckDate.StylePriority.UseTextAlignment = false;
            this.cCheckDate.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cCheckDate.Weight = 1.0430045957670497D;
            // 
            // xrTableCell214
            // 
            this.xrTableCell214.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell214.Dpi = 100F;
            this.xrTableCell214.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell214.Name = "xrTableCell214";
            this.xrTableCell214.StylePriority.UseBorders = false;
            this.xrTableCell214.StylePriority.UseFont = false;
            this.xrTableCell214.StylePriority.UseTextAlignment = false;
            this.xrTableCell214.Text = "로트번호";
            this.xrTableCell214.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell214.Weight = 0.4675538004829322D;
            // 
            // cLot_Num
            // 
            this.cLot_Num.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.cLot_Num.Dpi = 100F;
            this.cLot_Num.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cLot_Num.Name = "cLot_Num";
            this.cLot_Num.StylePriority.UseBorders = false;
            this.cLot_Num.StylePriority.UseFont = false;
            this.cLot_Num.StylePriority.UseTextAlignment = false;
            this.cLot_Num.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLot_Num.Weight = 0.9710732651037824D;
            // 
            // xrTableCell223
            // 
            this.xrTableCell223.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableCell223.Dpi = 100F;
            this.xrTableCell223.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell223.Multiline = true;
            this.xrTableCell223.Name = "xrTableCell223";
            this.xrTableCell223.StylePriority.UseBorders = false;
            this.xrTableCell223.StylePriority.UseFont = false;
            this.xrTableCell223.StylePriority.UseTextAlignment = false;
            this.xrTableCell223.Text = "KS Q ISO 2859-1\r\nAQL 지표형샘플링검사\r\n(특별검사, S-1)";
            this.xrTableCell223.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell223.Weight = 0.9710741466562082D;
            // 
            // xrTable_PF
            // 
            this.xrTable_PF.Dpi = 100F;
            this.xrTable_PF.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable_PF.Name = "xrTable_PF";
            this.xrTable_PF.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow10,
            this.xrTableRow32,
            this.xrTableRow33,
            this.xrTableRow34,
            this.xrTableRow36,
            this.xrTableRow35});
            this.xrTable_PF.SizeF = new System.Drawing.SizeF(730F, 105F);
            // 
            // xrTableRow10
            // 
            this.xrTableRow10.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.pf_No,
            this.xrTableCell33,
            this.cPublisher,
            this.pf_Tax,
            this.cResultY,
            this.xrTableCell249});
            this.xrTableRow10.Dpi = 100F;
            this.xrTableRow10.Name = "xrTableRow10";
            this.xrTableRow10.Weight = 1.791685769537167D;
            // 
            // pf_No
            // 
            this.pf_No.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.pf_No.Dpi = 100F;
            this.pf_No.Font = new System.Drawing.Font("Times New Roman", 9F);
            this.pf_No.Name = "pf_No";
            this.pf_No.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.pf_No.RowSpan = 6;
            this.pf_No.StylePriority.UseBorders = false;
            this.pf_No.StylePriority.UseFont = false;
            this.pf_No.StylePriority.UsePadding = false;
            this.pf_No.StylePriority.UseTextAlignment = false;
            this.pf_No.Text = "비고";
            this.pf_No.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.pf_No.Weight = 0.05196070492209294D;
            // 
            // xrTableCell33
            // 
            this.xrTableCell33.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            this.xrTableCell33.Dpi = 100F;
            this.xrTableCell33.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell33.Name = "xrTableCell33";
            this.xrTableCell33.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 0, 100F);
            this.xrTableCell33.RowSpan = 2;
            this.xrTableCell33.StylePriority.UseBorders = false;
            this.xrTableCell33.StylePriority.UseFont = false;
            this.xrTableCell33.StylePriority.UsePadding = false;
            this.xrTableCell33.StylePriority.UseTextAlignment = false;
            this.xrTableCell33.Text = "성적서 발급기관 : ";
            this.xrTableCell33.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell33.Weight = 0.22268873908518383D;
            // 
            // cPublisher
            // 
            this.cPublisher.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            this.cPublisher.Dpi = 100F;
            this.cPublisher.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.cPublisher.Name = "cPublisher";
            this.cPublisher.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 5, 0, 100F);
            this.cPublisher.RowSpan = 2;
            this.cPublisher.StylePriority.UseBorders = false;
            this.cPublisher.StylePriority.UseFont = false;
            this.cPublisher.StylePriority.UsePadding = false;
            this.cPublisher.StylePriority.UseTextAlignment = false;
            this.cPublisher.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.cPublisher.Weight = 0.5084726080395554D;
            // 
            // pf_Tax
            // 
            this.pf_Tax.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.pf_Tax.Dpi = 100F;
            this.pf_Tax.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.pf_Tax.Multiline = true;
            this.pf_Tax.Name = "pf_Tax";
            this.pf_Tax.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.pf_Tax.RowSpan = 6;
            this.pf_Tax.StylePriority.UseBorders = false;
            this.pf_Tax.StylePriority.UseFont = false;
            this.pf_Tax.StylePriority.UsePadding = false;
            this.pf_Tax.StylePriority.UseTextAlignment = false;
            this.pf_Tax.Text = "검사\r\n결과";
            this.pf_Tax.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.pf_Tax.Weight = 0.10020993539572115D;
            // 
            // cResultY
            // 
            this.cResultY.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            this.cResultY.Dpi = 100F;
            this.cResultY.Font = new System.Drawing.Font("굴림", 17.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cResultY.Name = "cResultY";
            this.cResultY.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.cResultY.RowSpan = 3;
            this.cResultY.StylePriority.UseBorders = false;
            this.cResultY.StylePriority.UseFont = false;
            this.cResultY.StylePriority.UsePadding = false;
            this.cResultY.StylePriority.UseTextAlignment = false;
            this.cResultY.Text = "■";
            this.cResultY.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomRight;
            this.cResultY.Weight = 0.06467777992933779D;
            // 
            // xrTableCell249
            // 
            this.xrTableCell249.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            this.xrTableCell249.Dpi = 100F;
            this.xrTableCell249.Font = new System.Drawing.Font("굴림", 17.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell249.Name = "xrTableCell249";
            this.xrTableCell249.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell249.RowSpan = 3;
            this.xrTableCell249.StylePriority.UseBorders = false;
            this.xrTableCell249.StylePriority.UseFont = false;
            this.xrTableCell249.StylePriority.UsePadding = false;
            this.xrTableCell249.StylePriority.UseTextAlignment = false;
            this.xrTableCell249.Text = "합   격";
            this.xrTableCell249.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            this.xrTableCell249.Weight = 0.13574211537487896D;
            // 
            // xrTableRow32
            // 
            this.xrTableRow32.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell88,
            this.xrTableCell83,
            this.xrTableCell90,
            this.xrTableCell92,
            this.xrTableCell228,
            this.xrTableCell250});
            this.xrTableRow32.Dpi = 100F;
            this.xrTableRow32.Name = "xrTableRow32";
            this.xrTableRow32.Weight = 1.791685769537163D;
            // 
            // xrTableCell88
            // 
            this.xrTableCell88.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell88.Dpi = 100F;
            this.xrTableCell88.Font = new System.Drawing.Font("Times New Roman", 9F);
            this.xrTableCell88.Name = "xrTableCell88";
            this.xrTableCell88.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell88.StylePriority.UseBorders = false;
            this.xrTableCell88.StylePriority.UseFont = false;
            this.xrTableCell88.StylePriority.UsePadding = false;
            this.xrTableCell88.StylePriority.UseTextAlignment = false;
            this.xrTableCell88.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell88.Weight = 0.05196070492209294D;
            // 
            // xrTableCell83
            // 
            this.xrTableCell83.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell83.Dpi = 100F;
            this.xrTableCell83.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell83.Name = "xrTableCell83";
            this.xrTableCell83.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell83.StylePriority.UseBorders = false;
            this.xrTableCell83.StylePriority.UseFont = false;
            this.xrTableCell83.StylePriority.UsePadding = false;
            this.xrTableCell83.StylePriority.UseTextAlignment = false;
            this.xrTableCell83.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell83.Weight = 0.2226887492576956D;
            // 
            // xrTableCell90
            // 
            this.xrTableCell90.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell90.Dpi = 100F;
            this.xrTableCell90.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell90.Name = "xrTableCell90";
            this.xrTableCell90.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell90.StylePriority.UseBorders = false;
            this.xrTableCell90.StylePriority.UseFont = false;
            this.xrTableCell90.StylePriority.UsePadding = false;
            this.xrTableCell90.StylePriority.UseTextAlignment = false;
            this.xrTableCell90.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell90.Weight = 0.5084726431731843D;
            // 
            // xrTableCell92
            // 
            this.xrTableCell92.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell92.Dpi = 100F;
            this.xrTableCell92.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell92.Name = "xrTableCell92";
            this.xrTableCell92.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell92.StylePriority.UseBorders = false;
            this.xrTableCell92.StylePriority.UseFont = false;
            this.xrTableCell92.StylePriority.UsePadding = false;
            this.xrTableCell92.StylePriority.UseTextAlignment = false;
            this.xrTableCell92.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell92.Weight = 0.10020993539572115D;
            // 
            // xrTableCell228
            // 
            this.xrTableCell228.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell228.Dpi = 100F;
            this.xrTableCell228.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell228.Name = "xrTableCell228";
            this.xrTableCell228.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell228.StylePriority.UseBorders = false;
            this.xrTableCell228.StylePriority.UseFont = false;
            this.xrTableCell228.StylePriority.UsePadding = false;
            this.xrTableCell228.StylePriority.UseTextAlignment = false;
            this.xrTableCell228.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrTableCell228.Weight = 0.06467773462319705D;
            // 
            // xrTableCell250
            // 
            this.xrTableCell250.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell250.Dpi = 100F;
            this.xrTableCell250.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell250.Name = "xrTableCell250";
            this.xrTableCell250.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell250.StylePriority.UseBorders = false;
            this.xrTableCell250.StylePriority.UseFont = false;
            this.xrTableCell250.StylePriority.UsePadding = false;
            this.xrTableCell250.StylePriority.UseTextAlignment = false;
            this.xrTableCell250.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrTableCell250.Weight = 0.13574211537487896D;
            // 
            // xrTableRow33
            // 
            this.xrTableRow33.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell231,
            this.xrTableCell84,
            this.cPubDate,
            this.xrTableCell233,
            this.xrTableCell234,
            this.xrTableCell251});
            this.xrTableRow33.Dpi = 100F;
            this.xrTableRow33.Name = "xrTableRow33";
            this.xrTableRow33.Weight = 1.7916857695371635D;
            // 
            // xrTableCell231
            // 
            this.xrTableCell231.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell231.Dpi = 100F;
            this.xrTableCell231.Font = new System.Drawing.Font("Times New Roman", 9F);
            this.xrTableCell231.Name = "xrTableCell231";
            this.xrTableCell231.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell231.StylePriority.UseBorders = false;
            this.xrTableCell231.StylePriority.UseFont = false;
            this.xrTableCell231.StylePriority.UsePadding = false;
            this.xrTableCell231.StylePriority.UseTextAlignment = false;
            this.xrTableCell231.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell231.Weight = 0.05196070492209294D;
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
            this.xrTableCell84.Weight = 0.2226887492576956D;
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
            this.cPubDate.Weight = 0.5084726431731842D;
            // 
            // xrTableCell233
            // 
            this.xrTableCell233.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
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
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell234.Dpi = 100F;
            this.xrTableCell234.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell234.Name = "xrTableCell234";
            this.xrTableCell234.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell234.StylePriority.UseBorders = false;
            this.xrTableCell234.StylePriority.UseFont = false;
            this.xrTableCell234.StylePriority.UsePadding = false;
            this.xrTableCell234.StylePriority.UseTextAlignment = false;
            this.xrTableCell234.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.xrTableCell234.Weight = 0.06467773462319706D;
            // 
            // xrTableCell251
            // 
            this.xrTableCell251.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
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
            this.xrTableRow34.Weight = 1.791685769537163D;
            // 
            // xrTableCell235
            // 
            this.xrTableCell235.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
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
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell87.Dpi = 100F;
            this.xrTableCell87.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell87.Name = "xrTableCell87";
            this.xrTableCell87.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell87.StylePriority.UseBorders = false;
            this.xrTableCell87.StylePriority.UseFont = false;
            this.xrTableCell87.StylePriority.UsePadding = false;
            this.xrTableCell87.StylePriority.UseTextAlignment = false;
            this.xrTableCell87.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell87.Weight = 0.2226887492576956D;
            // 
            // xrTableCell236
            // 
            this.xrTableCell236.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell236.Dpi = 100F;
            this.xrTableCell236.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
            this.xrTableCell236.Name = "xrTableCell236";
            this.xrTableCell236.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.xrTableCell236.StylePriority.UseBorders = false;
            this.xrTableCell236.StylePriority.UseFont = false;
            this.xrTableCell236.StylePriority.UsePadding = false;
            this.xrTableCell236.StylePriority.UseTextAlignment = false;
            this.xrTableCell236.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell236.Weight = 0.5084726431731842D;
            // 
            // xrTableCell237
            // 
            this.xrTableCell237.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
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
            this.cResultN.Weight = 0.06467773462319706D;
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
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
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
            this.xrTableCell247.Weight = 0.2226887492576956D;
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
            this.cPubNum.Weight = 0.5084726431731842D;
            // 
            // xrTableCell245
            // 
            this.xrTableCell245.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)
            |
            DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.xrTableCell245.Dpi = 100F;
        }
    }
}
