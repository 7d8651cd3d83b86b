namespace J3Main.BaseClasses.Report
{
    public partial class MakeOrdBelnenorDoorReport : DevExpress.XtraReports.UI.XtraReport
    {
        #region Designer generated code

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.xrTable4 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
            this.cImg = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow7 = new DevExpress.XtraReports.UI.XRTableRow();
            this.cImage1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrPic1 = new DevExpress.XtraReports.UI.XRPictureBox();
            this.cImage2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrPic2 = new DevExpress.XtraReports.UI.XRPictureBox();
            this.cImage3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrPic3 = new DevExpress.XtraReports.UI.XRPictureBox();
            this.cImage4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrPic4 = new DevExpress.XtraReports.UI.XRPictureBox();
            this.cImage5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrPic5 = new DevExpress.XtraReports.UI.XRPictureBox();
            this.xrTableRow5 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell21 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.xrTable3 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cFront_tot = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRear_tot = new DevExpress.XtraReports.UI.XRTableCell();
            this.cWidth_tot = new DevExpress.XtraReports.UI.XRTableCell();
            this.cHeight_tot = new DevExpress.XtraReports.UI.XRTableCell();
            this.cKey_Loc_tot = new DevExpress.XtraReports.UI.XRTableCell();
            this.cLeft_tot = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRight_tot = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell61 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cSum = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell63 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell64 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable20 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow51 = new DevExpress.XtraReports.UI.XRTableRow();
            this.cGubun = new DevExpress.XtraReports.UI.XRTableCell();
            this.cFront1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRear1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cWidth1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cHeight1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cKey_Loc1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cLeft1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRight1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cBoth1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cTot1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cPname1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRemarks1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow8 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cFront2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRear2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cWidth2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cHeight2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cKey_Loc2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cLeft2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRight2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cBoth2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cTot2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cPname2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRemarks2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow9 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell35 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cFront3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRear3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cWidth3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cHeight3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cKey_Loc3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cLeft3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRight3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cBoth3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cTot3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cPname3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRemarks3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow10 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell54 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cFront4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRear4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cWidth4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cHeight4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cKey_Loc4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cLeft4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRight4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cBoth4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cTot4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cPname4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRemarks4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow11 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell76 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cFront5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRear5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cWidth5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cHeight5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cKey_Loc5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cLeft5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRight5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cBoth5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cTot5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cPname5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRemarks5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow16 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell91 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cFront6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRear6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cWidth6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cHeight6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cKey_Loc6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cLeft6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRight6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cBoth6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cTot6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cPname6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRemarks6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow17 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell103 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cFront7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRear7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cWidth7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cHeight7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cKey_Loc7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cLeft7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRight7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cBoth7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cTot7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cPname7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRemarks7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow18 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell115 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cFront8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRear8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cWidth8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cHeight8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cKey_Loc8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cLeft8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRight8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cBoth8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cTot8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cPname8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRemarks8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow20 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell139 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cFront9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRear9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cWidth9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cHeight9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cKey_Loc9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cLeft9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRight9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cBoth9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cTot9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cPname9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRemarks9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow19 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell127 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cFront10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRear10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cWidth10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cHeight10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cKey_Loc10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cLeft10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRight10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cBoth10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cTot10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cPname10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRemarks10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow21 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell156 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cFront11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRear11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cWidth11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cHeight11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cKey_Loc11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cLeft11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRight11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cBoth11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cTot11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cPname11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cRemarks11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable2 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow56 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell148 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell149 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell150 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell12 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell16 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell152 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell45 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell153 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable1 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell18 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell19 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell23 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell41 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell33 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell48 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow25 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell204 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell213 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cSign1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cSign2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cSign3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cSign4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cDealDate = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell26 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell28 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell43 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell36 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell51 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow12 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cDocNo = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell15 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cDlvDate = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow13 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell20 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cComp_Name = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell27 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell31 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow14 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell39 = new DevExpress.XtraReports.UI.XRTableCell();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.xrTable5 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell66 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell68 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell69 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell70 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell71 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell73 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell74 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow15 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell77 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cNCT = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell80 = new DevExpress.XtraReports.UI.XRTableCell();
            this.cForming = new DevExpress.XtraReports.UI.XRTableCell();
            this.cSpot = new DevExpress.XtraReports.UI.XRTableCell();
            this.cPaint = new DevExpress.XtraReports.UI.XRTableCell();
            this.cOut = new DevExpress.XtraReports.UI.XRTableCell();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable4});
            this.Detail.Dpi = 100F;
            this.Detail.DrillDownExpanded = false;
            this.Detail.HeightF = 483F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.SnapLinePadding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 0, 100F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.Detail.BeforePrint += new System.Drawing.Printing.PrintEventHandler(this.Detail_BeforePrint);
            // 
            // xrTable4
            // 
            this.xrTable4.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTable4.Dpi = 100F;
            this.xrTable4.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable4.Name = "xrTable4";
            this.xrTable4.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow3,
            this.xrTableRow7,
            this.xrTableRow5});
            this.xrTable4.SizeF = new System.Drawing.SizeF(730F, 483F);
            this.xrTable4.StylePriority.UseBorders = false;
            // 
            // xrTableRow3
            // 
            this.xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.cImg});
            this.xrTableRow3.Dpi = 100F;
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.Weight = 0.22145668999290694D;
            // 
            // cImg
            // 
            this.cImg.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right;
            this.cImg.Dpi = 100F;
            this.cImg.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cImg.Name = "cImg";
            this.cImg.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cImg.StylePriority.UseBorders = false;
            this.cImg.StylePriority.UseFont = false;
            this.cImg.StylePriority.UsePadding = false;
            this.cImg.StylePriority.UseTextAlignment = false;
            this.cImg.Text = "형태 (제작 DWG.)";
            this.cImg.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cImg.Weight = 0.9373208392308433D;
            // 
            // xrTableRow7
            // 
            this.xrTableRow7.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.cImage1,
            this.cImage2,
            this.cImage3,
            this.cImage4,
            this.cImage5});
            this.xrTableRow7.Dpi = 100F;
            this.xrTableRow7.Name = "xrTableRow7";
            this.xrTableRow7.Weight = 2.9075726325647686D;
            // 
            // cImage1
            // 
            this.cImage1.Borders = DevExpress.XtraPrinting.BorderSide.Left;
            this.cImage1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPic1});
            this.cImage1.Dpi = 100F;
            this.cImage1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cImage1.Name = "cImage1";
            this.cImage1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cImage1.StylePriority.UseBorders = false;
            this.cImage1.StylePriority.UseFont = false;
            this.cImage1.StylePriority.UsePadding = false;
            this.cImage1.StylePriority.UseTextAlignment = false;
            this.cImage1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cImage1.Weight = 0.18746416784616868D;
            // 
            // xrPic1
            // 
            this.xrPic1.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrPic1.Dpi = 100F;
            this.xrPic1.ImageAlignment = DevExpress.XtraPrinting.ImageAlignment.MiddleLeft;
            this.xrPic1.LocationFloat = new DevExpress.Utils.PointFloat(2.000046F, 10.00002F);
            this.xrPic1.Name = "xrPic1";
            this.xrPic1.Padding = new DevExpress.XtraPrinting.PaddingInfo(1, 1, 1, 1, 100F);
            this.xrPic1.SizeF = new System.Drawing.SizeF(144F, 345F);
            this.xrPic1.Sizing = DevExpress.XtraPrinting.ImageSizeMode.StretchImage;
            this.xrPic1.StylePriority.UseBorders = false;
            this.xrPic1.StylePriority.UsePadding = false;
            // 
            // cImage2
            // 
            this.cImage2.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.cImage2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPic2});
            this.cImage2.Dpi = 100F;
            this.cImage2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cImage2.Name = "cImage2";
            this.cImage2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cImage2.StylePriority.UseBorders = false;
            this.cImage2.StylePriority.UseFont = false;
            this.cImage2.StylePriority.UsePadding = false;
            this.cImage2.StylePriority.UseTextAlignment = false;
            this.cImage2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cImage2.Weight = 0.1874641678461687D;
            // 
            // xrPic2
            // 
            this.xrPic2.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrPic2.Dpi = 100F;
            this.xrPic2.ImageAlignment = DevExpress.XtraPrinting.ImageAlignment.MiddleLeft;
            this.xrPic2.LocationFloat = new DevExpress.Utils.PointFloat(1.000031F, 10.00002F);
            this.xrPic2.Name = "xrPic2";
            this.xrPic2.Padding = new DevExpress.XtraPrinting.PaddingInfo(1, 1, 1, 1, 100F);
            this.xrPic2.SizeF = new System.Drawing.SizeF(144F, 345F);
            this.xrPic2.Sizing = DevExpress.XtraPrinting.ImageSizeMode.StretchImage;
            this.xrPic2.StylePriority.UseBorders = false;
            this.xrPic2.StylePriority.UsePadding = false;
            // 
            // cImage3
            // 
            this.cImage3.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.cImage3.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPic3});
            this.cImage3.Dpi = 100F;
            this.cImage3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cImage3.Name = "cImage3";
            this.cImage3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cImage3.StylePriority.UseBorders = false;
            this.cImage3.StylePriority.UseFont = false;
            this.cImage3.StylePriority.UsePadding = false;
            this.cImage3.StylePriority.UseTextAlignment = false;
            this.cImage3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cImage3.Weight = 0.1874641678461687D;
            // 
            // xrPic3
            // 
            this.xrPic3.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrPic3.Dpi = 100F;
            this.xrPic3.ImageAlignment = DevExpress.XtraPrinting.ImageAlignment.MiddleLeft;
            this.xrPic3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 10.00008F);
            this.xrPic3.Name = "xrPic3";
            this.xrPic3.Padding = new DevExpress.XtraPrinting.PaddingInfo(1, 1, 1, 1, 100F);
            this.xrPic3.SizeF = new System.Drawing.SizeF(144F, 345F);
            this.xrPic3.Sizing = DevExpress.XtraPrinting.ImageSizeMode.StretchImage;
            this.xrPic3.StylePriority.UseBorders = false;
            this.xrPic3.StylePriority.UsePadding = false;
            // 
            // cImage4
            // 
            this.cImage4.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.cImage4.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPic4});
            this.cImage4.Dpi = 100F;
            this.cImage4.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cImage4.Name = "cImage4";
            this.cImage4.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cImage4.StylePriority.UseBorders = false;
            this.cImage4.StylePriority.UseFont = false;
            this.cImage4.StylePriority.UsePadding = false;
            this.cImage4.StylePriority.UseTextAlignment = false;
            this.cImage4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cImage4.Weight = 0.18746416784616868D;
            // 
            // xrPic4
            // 
            this.xrPic4.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrPic4.Dpi = 100F;
            this.xrPic4.ImageAlignment = DevExpress.XtraPrinting.ImageAlignment.MiddleLeft;
            this.xrPic4.LocationFloat = new DevExpress.Utils.PointFloat(0F, 10.00002F);
            this.xrPic4.Name = "xrPic4";
            this.xrPic4.Padding = new DevExpress.XtraPrinting.PaddingInfo(1, 1, 1, 1, 100F);
            this.xrPic4.SizeF = new System.Drawing.SizeF(144F, 345F);
            this.xrPic4.Sizing = DevExpress.XtraPrinting.ImageSizeMode.StretchImage;
            this.xrPic4.StylePriority.UseBorders = false;
            this.xrPic4.StylePriority.UsePadding = false;
            // 
            // cImage5
            // 
            this.cImage5.Borders = DevExpress.XtraPrinting.BorderSide.Right;
            this.cImage5.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPic5});
            this.cImage5.Dpi = 100F;
            this.cImage5.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cImage5.Name = "cImage5";
            this.cImage5.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cImage5.StylePriority.UseBorders = false;
            this.cImage5.StylePriority.UseFont = false;
            this.cImage5.StylePriority.UsePadding = false;
            this.cImage5.StylePriority.UseTextAlignment = false;
            this.cImage5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cImage5.Weight = 0.18746416784616868D;
            // 
            // xrPic5
            // 
            this.xrPic5.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrPic5.Dpi = 100F;
            this.xrPic5.ImageAlignment = DevExpress.XtraPrinting.ImageAlignment.MiddleLeft;
            this.xrPic5.LocationFloat = new DevExpress.Utils.PointFloat(0F, 10.0001F);
            this.xrPic5.Name = "xrPic5";
            this.xrPic5.Padding = new DevExpress.XtraPrinting.PaddingInfo(1, 1, 1, 1, 100F);
            this.xrPic5.SizeF = new System.Drawing.SizeF(144F, 345F);
            this.xrPic5.Sizing = DevExpress.XtraPrinting.ImageSizeMode.StretchImage;
            this.xrPic5.StylePriority.UseBorders = false;
            this.xrPic5.StylePriority.UsePadding = false;
            // 
            // xrTableRow5
            // 
            this.xrTableRow5.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell21,
            this.xrTableCell10});
            this.xrTableRow5.Dpi = 100F;
            this.xrTableRow5.Name = "xrTableRow5";
            this.xrTableRow5.Weight = 0.613707922561885D;
            // 
            // xrTableCell21
            // 
            this.xrTableCell21.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell21.Dpi = 100F;
            this.xrTableCell21.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell21.Name = "xrTableCell21";
            this.xrTableCell21.Padding = new DevExpress.XtraPrinting.PaddingInfo(50, 0, 0, 0, 100F);
            this.xrTableCell21.StylePriority.UseBorders = false;
            this.xrTableCell21.StylePriority.UseFont = false;
            this.xrTableCell21.StylePriority.UsePadding = false;
            this.xrTableCell21.StylePriority.UseTextAlignment = false;
            this.xrTableCell21.Text = "※ 요구사항:";
            this.xrTableCell21.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.xrTableCell21.Weight = 0.5906405288303944D;
            // 
            // xrTableCell10
            // 
            this.xrTableCell10.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell10.Dpi = 100F;
            this.xrTableCell10.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell10.Name = "xrTableCell10";
            this.xrTableCell10.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell10.StylePriority.UseBorders = false;
            this.xrTableCell10.StylePriority.UseFont = false;
            this.xrTableCell10.StylePriority.UsePadding = false;
            this.xrTableCell10.StylePriority.UseTextAlignment = false;
            this.xrTableCell10.Text = "장식:15*160";
            this.xrTableCell10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.BottomLeft;
            this.xrTableCell10.Weight = 0.3466803104004489D;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 100F;
            this.TopMargin.HeightF = 70.16665F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 100F;
            this.BottomMargin.HeightF = 50F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // PageHeader
            // 
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable3,
            this.xrTable20,
            this.xrTable2,
            this.xrTable1});
            this.PageHeader.Dpi = 100F;
            this.PageHeader.HeightF = 494F;
            this.PageHeader.Name = "PageHeader";
            // 
            // xrTable3
            // 
            this.xrTable3.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTable3.Dpi = 100F;
            this.xrTable3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 468F);
            this.xrTable3.Name = "xrTable3";
            this.xrTable3.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow2});
            this.xrTable3.SizeF = new System.Drawing.SizeF(730F, 26F);
            this.xrTable3.StylePriority.UseBorders = false;
            // 
            // xrTableRow2
            // 
            this.xrTableRow2.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell8,
            this.cFront_tot,
            this.cRear_tot,
            this.cWidth_tot,
            this.cHeight_tot,
            this.cKey_Loc_tot,
            this.cLeft_tot,
            this.cRight_tot,
            this.xrTableCell61,
            this.cSum,
            this.xrTableCell63,
            this.xrTableCell64});
            this.xrTableRow2.Dpi = 100F;
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.StylePriority.UseBorders = false;
            this.xrTableRow2.Weight = 0.23031495759262327D;
            // 
            // xrTableCell8
            // 
            this.xrTableCell8.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell8.Dpi = 100F;
            this.xrTableCell8.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell8.Name = "xrTableCell8";
            this.xrTableCell8.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell8.StylePriority.UseBorders = false;
            this.xrTableCell8.StylePriority.UseFont = false;
            this.xrTableCell8.StylePriority.UsePadding = false;
            this.xrTableCell8.StylePriority.UseTextAlignment = false;
            this.xrTableCell8.Text = "계";
            this.xrTableCell8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell8.Weight = 0.03852003373667457D;
            // 
            // cFront_tot
            // 
            this.cFront_tot.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cFront_tot.Dpi = 100F;
            this.cFront_tot.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cFront_tot.Name = "cFront_tot";
            this.cFront_tot.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cFront_tot.StylePriority.UseBorders = false;
            this.cFront_tot.StylePriority.UseFont = false;
            this.cFront_tot.StylePriority.UsePadding = false;
            this.cFront_tot.StylePriority.UseTextAlignment = false;
            this.cFront_tot.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.cFront_tot.Weight = 0.07704006845965107D;
            this.cFront_tot.WordWrap = false;
            // 
            // cRear_tot
            // 
            this.cRear_tot.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRear_tot.Dpi = 100F;
            this.cRear_tot.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRear_tot.Name = "cRear_tot";
            this.cRear_tot.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cRear_tot.StylePriority.UseBorders = false;
            this.cRear_tot.StylePriority.UseFont = false;
            this.cRear_tot.StylePriority.UsePadding = false;
            this.cRear_tot.StylePriority.UseTextAlignment = false;
            this.cRear_tot.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.cRear_tot.Weight = 0.07704007361684D;
            this.cRear_tot.WordWrap = false;
            // 
            // cWidth_tot
            // 
            this.cWidth_tot.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cWidth_tot.Dpi = 100F;
            this.cWidth_tot.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cWidth_tot.Name = "cWidth_tot";
            this.cWidth_tot.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cWidth_tot.StylePriority.UseBorders = false;
            this.cWidth_tot.StylePriority.UseFont = false;
            this.cWidth_tot.StylePriority.UsePadding = false;
            this.cWidth_tot.StylePriority.UseTextAlignment = false;
            this.cWidth_tot.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.cWidth_tot.Weight = 0.0642000572224514D;
            this.cWidth_tot.WordWrap = false;
            // 
            // cHeight_tot
            // 
            this.cHeight_tot.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cHeight_tot.Dpi = 100F;
            this.cHeight_tot.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cHeight_tot.Name = "cHeight_tot";
            this.cHeight_tot.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cHeight_tot.StylePriority.UseBorders = false;
            this.cHeight_tot.StylePriority.UseFont = false;
            this.cHeight_tot.StylePriority.UsePadding = false;
            this.cHeight_tot.StylePriority.UseTextAlignment = false;
            this.cHeight_tot.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cHeight_tot.Weight = 0.06420005696333816D;
            this.cHeight_tot.WordWrap = false;
            // 
            // cKey_Loc_tot
            // 
            this.cKey_Loc_tot.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cKey_Loc_tot.Dpi = 100F;
            this.cKey_Loc_tot.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cKey_Loc_tot.Name = "cKey_Loc_tot";
            this.cKey_Loc_tot.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cKey_Loc_tot.StylePriority.UseBorders = false;
            this.cKey_Loc_tot.StylePriority.UseFont = false;
            this.cKey_Loc_tot.StylePriority.UsePadding = false;
            this.cKey_Loc_tot.StylePriority.UseTextAlignment = false;
            this.cKey_Loc_tot.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cKey_Loc_tot.Weight = 0.14124012594121568D;
            this.cKey_Loc_tot.WordWrap = false;
            // 
            // cLeft_tot
            // 
            this.cLeft_tot.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cLeft_tot.Dpi = 100F;
            this.cLeft_tot.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cLeft_tot.Name = "cLeft_tot";
            this.cLeft_tot.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cLeft_tot.StylePriority.UseBorders = false;
            this.cLeft_tot.StylePriority.UseFont = false;
            this.cLeft_tot.StylePriority.UsePadding = false;
            this.cLeft_tot.StylePriority.UseTextAlignment = false;
            this.cLeft_tot.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLeft_tot.Weight = 0.06420005696333818D;
            this.cLeft_tot.WordWrap = false;
            // 
            // cRight_tot
            // 
            this.cRight_tot.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRight_tot.Dpi = 100F;
            this.cRight_tot.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRight_tot.Name = "cRight_tot";
            this.cRight_tot.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cRight_tot.StylePriority.UseBorders = false;
            this.cRight_tot.StylePriority.UseFont = false;
            this.cRight_tot.StylePriority.UsePadding = false;
            this.cRight_tot.StylePriority.UseTextAlignment = false;
            this.cRight_tot.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cRight_tot.Weight = 0.06420005696333816D;
            this.cRight_tot.WordWrap = false;
            // 
            // xrTableCell61
            // 
            this.xrTableCell61.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell61.Dpi = 100F;
            this.xrTableCell61.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell61.Name = "xrTableCell61";
            this.xrTableCell61.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell61.StylePriority.UseBorders = false;
            this.xrTableCell61.StylePriority.UseFont = false;
            this.xrTableCell61.StylePriority.UsePadding = false;
            this.xrTableCell61.StylePriority.UseTextAlignment = false;
            this.xrTableCell61.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell61.Weight = 0.03852003397071237D;
            this.xrTableCell61.WordWrap = false;
            // 
            // cSum
            // 
            this.cSum.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cSum.Dpi = 100F;
            this.cSum.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cSum.Name = "cSum";
            this.cSum.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cSum.StylePriority.UseBorders = false;
            this.cSum.StylePriority.UseFont = false;
            this.cSum.StylePriority.UsePadding = false;
            this.cSum.StylePriority.UseTextAlignment = false;
            this.cSum.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cSum.Weight = 0.06420005722245137D;
            this.cSum.WordWrap = false;
            // 
            // xrTableCell63
            // 
            this.xrTableCell63.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell63.Dpi = 100F;
            this.xrTableCell63.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell63.Name = "xrTableCell63";
            this.xrTableCell63.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.xrTableCell63.StylePriority.UseBorders = false;
            this.xrTableCell63.StylePriority.UseFont = false;
            this.xrTableCell63.StylePriority.UsePadding = false;
            this.xrTableCell63.StylePriority.UseTextAlignment = false;
            this.xrTableCell63.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell63.Weight = 0.09565816388718545D;
            this.xrTableCell63.WordWrap = false;
            // 
            // xrTableCell64
            // 
            this.xrTableCell64.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell64.Dpi = 100F;
            this.xrTableCell64.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell64.Name = "xrTableCell64";
            this.xrTableCell64.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.xrTableCell64.StylePriority.UseBorders = false;
            this.xrTableCell64.StylePriority.UseFont = false;
            this.xrTableCell64.StylePriority.UsePadding = false;
            this.xrTableCell64.StylePriority.UseTextAlignment = false;
            this.xrTableCell64.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.xrTableCell64.Weight = 0.14830205428364684D;
            this.xrTableCell64.WordWrap = false;
            // 
            // xrTable20
            // 
            this.xrTable20.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTable20.Dpi = 100F;
            this.xrTable20.LocationFloat = new DevExpress.Utils.PointFloat(0F, 182F);
            this.xrTable20.Name = "xrTable20";
            this.xrTable20.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow51,
            this.xrTableRow8,
            this.xrTableRow9,
            this.xrTableRow10,
            this.xrTableRow11,
            this.xrTableRow16,
            this.xrTableRow17,
            this.xrTableRow18,
            this.xrTableRow20,
            this.xrTableRow19,
            this.xrTableRow21});
            this.xrTable20.SizeF = new System.Drawing.SizeF(730.0001F, 286F);
            this.xrTable20.StylePriority.UseBorders = false;
            // 
            // xrTableRow51
            // 
            this.xrTableRow51.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrTableRow51.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.cGubun,
            this.cFront1,
            this.cRear1,
            this.cWidth1,
            this.cHeight1,
            this.cKey_Loc1,
            this.cLeft1,
            this.cRight1,
            this.cBoth1,
            this.cTot1,
            this.cPname1,
            this.cRemarks1});
            this.xrTableRow51.Dpi = 100F;
            this.xrTableRow51.Name = "xrTableRow51";
            this.xrTableRow51.StylePriority.UseBorders = false;
            this.xrTableRow51.Weight = 0.23031495759262327D;
            // 
            // cGubun
            // 
            this.cGubun.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cGubun.Dpi = 100F;
            this.cGubun.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cGubun.Name = "cGubun";
            this.cGubun.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cGubun.StylePriority.UseBorders = false;
            this.cGubun.StylePriority.UseFont = false;
            this.cGubun.StylePriority.UsePadding = false;
            this.cGubun.StylePriority.UseTextAlignment = false;
            this.cGubun.Text = "1";
            this.cGubun.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cGubun.Weight = 0.03852003373667457D;
            // 
            // cFront1
            // 
            this.cFront1.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cFront1.Dpi = 100F;
            this.cFront1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cFront1.Name = "cFront1";
            this.cFront1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cFront1.StylePriority.UseBorders = false;
            this.cFront1.StylePriority.UseFont = false;
            this.cFront1.StylePriority.UsePadding = false;
            this.cFront1.StylePriority.UseTextAlignment = false;
            this.cFront1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cFront1.Weight = 0.07704006845965107D;
            this.cFront1.WordWrap = false;
            // 
            // cRear1
            // 
            this.cRear1.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRear1.Dpi = 100F;
            this.cRear1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRear1.Name = "cRear1";
            this.cRear1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cRear1.StylePriority.UseBorders = false;
            this.cRear1.StylePriority.UseFont = false;
            this.cRear1.StylePriority.UsePadding = false;
            this.cRear1.StylePriority.UseTextAlignment = false;
            this.cRear1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cRear1.Weight = 0.07704007361684D;
            this.cRear1.WordWrap = false;
            // 
            // cWidth1
            // 
            this.cWidth1.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cWidth1.Dpi = 100F;
            this.cWidth1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cWidth1.Name = "cWidth1";
            this.InitializeComponentPart2();
            this.InitializeComponentPart3();
            this.InitializeComponentPart4();
            this.InitializeComponentPart5();
        }

        #endregion
    }
}
