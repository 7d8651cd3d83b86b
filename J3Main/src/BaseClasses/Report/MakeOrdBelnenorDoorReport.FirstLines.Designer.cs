namespace J3Main.BaseClasses.Report {
    partial class MakeOrdBelnenorDoorReport {
        private void InitializeComponentPart2() {
            this.cWidth1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cWidth1.StylePriority.UseBorders = false;
            this.cWidth1.StylePriority.UseFont = false;
            this.cWidth1.StylePriority.UsePadding = false;
            this.cWidth1.StylePriority.UseTextAlignment = false;
            this.cWidth1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cWidth1.Weight = 0.064200057222451396D;
            this.cWidth1.WordWrap = false;
            // 
            // cHeight1
            // 
            this.cHeight1.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cHeight1.Dpi = 100F;
            this.cHeight1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cHeight1.Name = "cHeight1";
            this.cHeight1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cHeight1.StylePriority.UseBorders = false;
            this.cHeight1.StylePriority.UseFont = false;
            this.cHeight1.StylePriority.UsePadding = false;
            this.cHeight1.StylePriority.UseTextAlignment = false;
            this.cHeight1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cHeight1.Weight = 0.064200056963338161D;
            this.cHeight1.WordWrap = false;
            // 
            // cKey_Loc1
            // 
            this.cKey_Loc1.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cKey_Loc1.Dpi = 100F;
            this.cKey_Loc1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cKey_Loc1.Name = "cKey_Loc1";
            this.cKey_Loc1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cKey_Loc1.StylePriority.UseBorders = false;
            this.cKey_Loc1.StylePriority.UseFont = false;
            this.cKey_Loc1.StylePriority.UsePadding = false;
            this.cKey_Loc1.StylePriority.UseTextAlignment = false;
            this.cKey_Loc1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cKey_Loc1.Weight = 0.14124012594121568D;
            this.cKey_Loc1.WordWrap = false;
            // 
            // cLeft1
            // 
            this.cLeft1.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cLeft1.Dpi = 100F;
            this.cLeft1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cLeft1.Name = "cLeft1";
            this.cLeft1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cLeft1.StylePriority.UseBorders = false;
            this.cLeft1.StylePriority.UseFont = false;
            this.cLeft1.StylePriority.UsePadding = false;
            this.cLeft1.StylePriority.UseTextAlignment = false;
            this.cLeft1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLeft1.Weight = 0.064200056963338175D;
            this.cLeft1.WordWrap = false;
            // 
            // cRight1
            // 
            this.cRight1.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRight1.Dpi = 100F;
            this.cRight1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRight1.Name = "cRight1";
            this.cRight1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cRight1.StylePriority.UseBorders = false;
            this.cRight1.StylePriority.UseFont = false;
            this.cRight1.StylePriority.UsePadding = false;
            this.cRight1.StylePriority.UseTextAlignment = false;
            this.cRight1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cRight1.Weight = 0.064200056963338161D;
            this.cRight1.WordWrap = false;
            // 
            // cBoth1
            // 
            this.cBoth1.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cBoth1.Dpi = 100F;
            this.cBoth1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBoth1.Name = "cBoth1";
            this.cBoth1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBoth1.StylePriority.UseBorders = false;
            this.cBoth1.StylePriority.UseFont = false;
            this.cBoth1.StylePriority.UsePadding = false;
            this.cBoth1.StylePriority.UseTextAlignment = false;
            this.cBoth1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBoth1.Weight = 0.038520033970712369D;
            this.cBoth1.WordWrap = false;
            // 
            // cTot1
            // 
            this.cTot1.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cTot1.Dpi = 100F;
            this.cTot1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cTot1.Name = "cTot1";
            this.cTot1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cTot1.StylePriority.UseBorders = false;
            this.cTot1.StylePriority.UseFont = false;
            this.cTot1.StylePriority.UsePadding = false;
            this.cTot1.StylePriority.UseTextAlignment = false;
            this.cTot1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cTot1.Weight = 0.064200057222451374D;
            this.cTot1.WordWrap = false;
            // 
            // cPname1
            // 
            this.cPname1.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cPname1.Dpi = 100F;
            this.cPname1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cPname1.Name = "cPname1";
            this.cPname1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cPname1.StylePriority.UseBorders = false;
            this.cPname1.StylePriority.UseFont = false;
            this.cPname1.StylePriority.UsePadding = false;
            this.cPname1.StylePriority.UseTextAlignment = false;
            this.cPname1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.cPname1.Weight = 0.09565807927796108D;
            this.cPname1.WordWrap = false;
            // 
            // cRemarks1
            // 
            this.cRemarks1.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRemarks1.Dpi = 100F;
            this.cRemarks1.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRemarks1.Name = "cRemarks1";
            this.cRemarks1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cRemarks1.StylePriority.UseBorders = false;
            this.cRemarks1.StylePriority.UseFont = false;
            this.cRemarks1.StylePriority.UsePadding = false;
            this.cRemarks1.StylePriority.UseTextAlignment = false;
            this.cRemarks1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.cRemarks1.Weight = 0.14830221726208201D;
            this.cRemarks1.WordWrap = false;
            // 
            // xrTableRow8
            // 
            this.xrTableRow8.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell4,
            this.cFront2,
            this.cRear2,
            this.cWidth2,
            this.cHeight2,
            this.cKey_Loc2,
            this.cLeft2,
            this.cRight2,
            this.cBoth2,
            this.cTot2,
            this.cPname2,
            this.cRemarks2});
            this.xrTableRow8.Dpi = 100F;
            this.xrTableRow8.Name = "xrTableRow8";
            this.xrTableRow8.Weight = 0.23031495759262327D;
            // 
            // xrTableCell4
            // 
            this.xrTableCell4.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell4.Dpi = 100F;
            this.xrTableCell4.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell4.Name = "xrTableCell4";
            this.xrTableCell4.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell4.StylePriority.UseBorders = false;
            this.xrTableCell4.StylePriority.UseFont = false;
            this.xrTableCell4.StylePriority.UsePadding = false;
            this.xrTableCell4.StylePriority.UseTextAlignment = false;
            this.xrTableCell4.Text = "2";
            this.xrTableCell4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell4.Weight = 0.03852003373667457D;
            // 
            // cFront2
            // 
            this.cFront2.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cFront2.Dpi = 100F;
            this.cFront2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cFront2.Name = "cFront2";
            this.cFront2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cFront2.StylePriority.UseBorders = false;
            this.cFront2.StylePriority.UseFont = false;
            this.cFront2.StylePriority.UsePadding = false;
            this.cFront2.StylePriority.UseTextAlignment = false;
            this.cFront2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cFront2.Weight = 0.07704006845965107D;
            this.cFront2.WordWrap = false;
            // 
            // cRear2
            // 
            this.cRear2.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRear2.Dpi = 100F;
            this.cRear2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRear2.Name = "cRear2";
            this.cRear2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cRear2.StylePriority.UseBorders = false;
            this.cRear2.StylePriority.UseFont = false;
            this.cRear2.StylePriority.UsePadding = false;
            this.cRear2.StylePriority.UseTextAlignment = false;
            this.cRear2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cRear2.Weight = 0.07704007361684D;
            this.cRear2.WordWrap = false;
            // 
            // cWidth2
            // 
            this.cWidth2.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cWidth2.Dpi = 100F;
            this.cWidth2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cWidth2.Name = "cWidth2";
            this.cWidth2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cWidth2.StylePriority.UseBorders = false;
            this.cWidth2.StylePriority.UseFont = false;
            this.cWidth2.StylePriority.UsePadding = false;
            this.cWidth2.StylePriority.UseTextAlignment = false;
            this.cWidth2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cWidth2.Weight = 0.064200057222451396D;
            this.cWidth2.WordWrap = false;
            // 
            // cHeight2
            // 
            this.cHeight2.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cHeight2.Dpi = 100F;
            this.cHeight2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cHeight2.Name = "cHeight2";
            this.cHeight2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cHeight2.StylePriority.UseBorders = false;
            this.cHeight2.StylePriority.UseFont = false;
            this.cHeight2.StylePriority.UsePadding = false;
            this.cHeight2.StylePriority.UseTextAlignment = false;
            this.cHeight2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cHeight2.Weight = 0.064200056963338161D;
            this.cHeight2.WordWrap = false;
            // 
            // cKey_Loc2
            // 
            this.cKey_Loc2.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cKey_Loc2.Dpi = 100F;
            this.cKey_Loc2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cKey_Loc2.Name = "cKey_Loc2";
            this.cKey_Loc2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cKey_Loc2.StylePriority.UseBorders = false;
            this.cKey_Loc2.StylePriority.UseFont = false;
            this.cKey_Loc2.StylePriority.UsePadding = false;
            this.cKey_Loc2.StylePriority.UseTextAlignment = false;
            this.cKey_Loc2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cKey_Loc2.Weight = 0.14124012594121568D;
            this.cKey_Loc2.WordWrap = false;
            // 
            // cLeft2
            // 
            this.cLeft2.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cLeft2.Dpi = 100F;
            this.cLeft2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cLeft2.Name = "cLeft2";
            this.cLeft2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cLeft2.StylePriority.UseBorders = false;
            this.cLeft2.StylePriority.UseFont = false;
            this.cLeft2.StylePriority.UsePadding = false;
            this.cLeft2.StylePriority.UseTextAlignment = false;
            this.cLeft2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLeft2.Weight = 0.064200056963338175D;
            this.cLeft2.WordWrap = false;
            // 
            // cRight2
            // 
            this.cRight2.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRight2.Dpi = 100F;
            this.cRight2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRight2.Name = "cRight2";
            this.cRight2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cRight2.StylePriority.UseBorders = false;
            this.cRight2.StylePriority.UseFont = false;
            this.cRight2.StylePriority.UsePadding = false;
            this.cRight2.StylePriority.UseTextAlignment = false;
            this.cRight2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cRight2.Weight = 0.064200056963338161D;
            this.cRight2.WordWrap = false;
            // 
            // cBoth2
            // 
            this.cBoth2.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cBoth2.Dpi = 100F;
            this.cBoth2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBoth2.Name = "cBoth2";
            this.cBoth2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBoth2.StylePriority.UseBorders = false;
            this.cBoth2.StylePriority.UseFont = false;
            this.cBoth2.StylePriority.UsePadding = false;
            this.cBoth2.StylePriority.UseTextAlignment = false;
            this.cBoth2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBoth2.Weight = 0.038520033970712369D;
            this.cBoth2.WordWrap = false;
            // 
            // cTot2
            // 
            this.cTot2.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cTot2.Dpi = 100F;
            this.cTot2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cTot2.Name = "cTot2";
            this.cTot2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cTot2.StylePriority.UseBorders = false;
            this.cTot2.StylePriority.UseFont = false;
            this.cTot2.StylePriority.UsePadding = false;
            this.cTot2.StylePriority.UseTextAlignment = false;
            this.cTot2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cTot2.Weight = 0.064200057222451374D;
            this.cTot2.WordWrap = false;
            // 
            // cPname2
            // 
            this.cPname2.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cPname2.Dpi = 100F;
            this.cPname2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cPname2.Name = "cPname2";
            this.cPname2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cPname2.StylePriority.UseBorders = false;
            this.cPname2.StylePriority.UseFont = false;
            this.cPname2.StylePriority.UsePadding = false;
            this.cPname2.StylePriority.UseTextAlignment = false;
            this.cPname2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.cPname2.Weight = 0.09565807927796108D;
            this.cPname2.WordWrap = false;
            // 
            // cRemarks2
            // 
            this.cRemarks2.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRemarks2.Dpi = 100F;
            this.cRemarks2.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRemarks2.Name = "cRemarks2";
            this.cRemarks2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cRemarks2.StylePriority.UseBorders = false;
            this.cRemarks2.StylePriority.UseFont = false;
            this.cRemarks2.StylePriority.UsePadding = false;
            this.cRemarks2.StylePriority.UseTextAlignment = false;
            this.cRemarks2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.cRemarks2.Weight = 0.14830221726208201D;
            this.cRemarks2.WordWrap = false;
            // 
            // xrTableRow9
            // 
            this.xrTableRow9.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell35,
            this.cFront3,
            this.cRear3,
            this.cWidth3,
            this.cHeight3,
            this.cKey_Loc3,
            this.cLeft3,
            this.cRight3,
            this.cBoth3,
            this.cTot3,
            this.cPname3,
            this.cRemarks3});
            this.xrTableRow9.Dpi = 100F;
            this.xrTableRow9.Name = "xrTableRow9";
            this.xrTableRow9.Weight = 0.23031495759262327D;
            // 
            // xrTableCell35
            // 
            this.xrTableCell35.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell35.Dpi = 100F;
            this.xrTableCell35.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell35.Name = "xrTableCell35";
            this.xrTableCell35.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell35.StylePriority.UseBorders = false;
            this.xrTableCell35.StylePriority.UseFont = false;
            this.xrTableCell35.StylePriority.UsePadding = false;
            this.xrTableCell35.StylePriority.UseTextAlignment = false;
            this.xrTableCell35.Text = "3";
            this.xrTableCell35.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell35.Weight = 0.03852003373667457D;
            // 
            // cFront3
            // 
            this.cFront3.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cFront3.Dpi = 100F;
            this.cFront3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cFront3.Name = "cFront3";
            this.cFront3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cFront3.StylePriority.UseBorders = false;
            this.cFront3.StylePriority.UseFont = false;
            this.cFront3.StylePriority.UsePadding = false;
            this.cFront3.StylePriority.UseTextAlignment = false;
            this.cFront3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cFront3.Weight = 0.07704006845965107D;
            this.cFront3.WordWrap = false;
            // 
            // cRear3
            // 
            this.cRear3.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRear3.Dpi = 100F;
            this.cRear3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRear3.Name = "cRear3";
            this.cRear3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cRear3.StylePriority.UseBorders = false;
            this.cRear3.StylePriority.UseFont = false;
            this.cRear3.StylePriority.UsePadding = false;
            this.cRear3.StylePriority.UseTextAlignment = false;
            this.cRear3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cRear3.Weight = 0.07704007361684D;
            this.cRear3.WordWrap = false;
            // 
            // cWidth3
            // 
            this.cWidth3.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cWidth3.Dpi = 100F;
            this.cWidth3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cWidth3.Name = "cWidth3";
            this.cWidth3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cWidth3.StylePriority.UseBorders = false;
            this.cWidth3.StylePriority.UseFont = false;
            this.cWidth3.StylePriority.UsePadding = false;
            this.cWidth3.StylePriority.UseTextAlignment = false;
            this.cWidth3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cWidth3.Weight = 0.064200057222451396D;
            this.cWidth3.WordWrap = false;
            // 
            // cHeight3
            // 
            this.cHeight3.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cHeight3.Dpi = 100F;
            this.cHeight3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cHeight3.Name = "cHeight3";
            this.cHeight3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cHeight3.StylePriority.UseBorders = false;
            this.cHeight3.StylePriority.UseFont = false;
            this.cHeight3.StylePriority.UsePadding = false;
            this.cHeight3.StylePriority.UseTextAlignment = false;
            this.cHeight3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cHeight3.Weight = 0.064200056963338161D;
            this.cHeight3.WordWrap = false;
            // 
            // cKey_Loc3
            // 
            this.cKey_Loc3.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cKey_Loc3.Dpi = 100F;
            this.cKey_Loc3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cKey_Loc3.Name = "cKey_Loc3";
            this.cKey_Loc3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cKey_Loc3.StylePriority.UseBorders = false;
            this.cKey_Loc3.StylePriority.UseFont = false;
            this.cKey_Loc3.StylePriority.UsePadding = false;
            this.cKey_Loc3.StylePriority.UseTextAlignment = false;
            this.cKey_Loc3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cKey_Loc3.Weight = 0.14124012594121568D;
            this.cKey_Loc3.WordWrap = false;
            // 
            // cLeft3
            // 
            this.cLeft3.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cLeft3.Dpi = 100F;
            this.cLeft3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cLeft3.Name = "cLeft3";
            this.cLeft3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cLeft3.StylePriority.UseBorders = false;
            this.cLeft3.StylePriority.UseFont = false;
            this.cLeft3.StylePriority.UsePadding = false;
            this.cLeft3.StylePriority.UseTextAlignment = false;
            this.cLeft3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLeft3.Weight = 0.064200056963338175D;
            this.cLeft3.WordWrap = false;
            // 
            // cRight3
            // 
            this.cRight3.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRight3.Dpi = 100F;
            this.cRight3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRight3.Name = "cRight3";
            this.cRight3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cRight3.StylePriority.UseBorders = false;
            this.cRight3.StylePriority.UseFont = false;
            this.cRight3.StylePriority.UsePadding = false;
            this.cRight3.StylePriority.UseTextAlignment = false;
            this.cRight3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cRight3.Weight = 0.064200056963338161D;
            this.cRight3.WordWrap = false;
            // 
            // cBoth3
            // 
            this.cBoth3.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cBoth3.Dpi = 100F;
            this.cBoth3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBoth3.Name = "cBoth3";
            this.cBoth3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBoth3.StylePriority.UseBorders = false;
            this.cBoth3.StylePriority.UseFont = false;
            this.cBoth3.StylePriority.UsePadding = false;
            this.cBoth3.StylePriority.UseTextAlignment = false;
            this.cBoth3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBoth3.Weight = 0.038520033970712369D;
            this.cBoth3.WordWrap = false;
            // 
            // cTot3
            // 
            this.cTot3.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cTot3.Dpi = 100F;
            this.cTot3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cTot3.Name = "cTot3";
            this.cTot3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cTot3.StylePriority.UseBorders = false;
            this.cTot3.StylePriority.UseFont = false;
            this.cTot3.StylePriority.UsePadding = false;
            this.cTot3.StylePriority.UseTextAlignment = false;
            this.cTot3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cTot3.Weight = 0.064200057222451374D;
            this.cTot3.WordWrap = false;
            // 
            // cPname3
            // 
            this.cPname3.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cPname3.Dpi = 100F;
            this.cPname3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cPname3.Name = "cPname3";
            this.cPname3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cPname3.StylePriority.UseBorders = false;
            this.cPname3.StylePriority.UseFont = false;
            this.cPname3.StylePriority.UsePadding = false;
            this.cPname3.StylePriority.UseTextAlignment = false;
            this.cPname3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.cPname3.Weight = 0.09565807927796108D;
            this.cPname3.WordWrap = false;
            // 
            // cRemarks3
            // 
            this.cRemarks3.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRemarks3.Dpi = 100F;
            this.cRemarks3.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRemarks3.Name = "cRemarks3";
            this.cRemarks3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cRemarks3.StylePriority.UseBorders = false;
            this.cRemarks3.StylePriority.UseFont = false;
            this.cRemarks3.StylePriority.UsePadding = false;
            this.cRemarks3.StylePriority.UseTextAlignment = false;
            this.cRemarks3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.cRemarks3.Weight = 0.14830221726208201D;
            this.cRemarks3.WordWrap = false;
            // 
            // xrTableRow10
            // 
            this.xrTableRow10.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell54,
            this.cFront4,
            this.cRear4,
            this.cWidth4,
            this.cHeight4,
            this.cKey_Loc4,
            this.cLeft4,
            this.cRight4,
            this.cBoth4,
            this.cTot4,
            this.cPname4,
            this.cRemarks4});
            this.xrTableRow10.Dpi = 100F;
            this.xrTableRow10.Name = "xrTableRow10";
            this.xrTableRow10.Weight = 0.23031495759262327D;
            // 
            // xrTableCell54
            // 
            this.xrTableCell54.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell54.Dpi = 100F;
            this.xrTableCell54.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell54.Name = "xrTableCell54";
            this.xrTableCell54.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell54.StylePriority.UseBorders = false;
            this.xrTableCell54.StylePriority.UseFont = false;
            this.xrTableCell54.StylePriority.UsePadding = false;
            this.xrTableCell54.StylePriority.UseTextAlignment = false;
            this.xrTableCell54.Text = "4";
            this.xrTableCell54.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell54.Weight = 0.03852003373667457D;
            // 
            // cFront4
            // 
            this.cFront4.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cFront4.Dpi = 100F;
            this.cFront4.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cFront4.Name = "cFront4";
            this.cFront4.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cFront4.StylePriority.UseBorders = false;
            this.cFront4.StylePriority.UseFont = false;
            this.cFront4.StylePriority.UsePadding = false;
            this.cFront4.StylePriority.UseTextAlignment = false;
            this.cFront4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cFront4.Weight = 0.07704006845965107D;
            this.cFront4.WordWrap = false;
            // 
            // cRear4
            // 
            this.cRear4.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRear4.Dpi = 100F;
            this.cRear4.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRear4.Name = "cRear4";
            this.cRear4.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cRear4.StylePriority.UseBorders = false;
            this.cRear4.StylePriority.UseFont = false;
            this.cRear4.StylePriority.UsePadding = false;
            this.cRear4.StylePriority.UseTextAlignment = false;
            this.cRear4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cRear4.Weight = 0.07704007361684D;
            this.cRear4.WordWrap = false;
            // 
            // cWidth4
            // 
            this.cWidth4.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cWidth4.Dpi = 100F;
            this.cWidth4.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cWidth4.Name = "cWidth4";
            this.cWidth4.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cWidth4.StylePriority.UseBorders = false;
            this.cWidth4.StylePriority.UseFont = false;
            this.cWidth4.StylePriority.UsePadding = false;
            this.cWidth4.StylePriority.UseTextAlignment = false;
            this.cWidth4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cWidth4.Weight = 0.064200057222451396D;
            this.cWidth4.WordWrap = false;
            // 
            // cHeight4
            // 
            this.cHeight4.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cHeight4.Dpi = 100F;
            this.cHeight4.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cHeight4.Name = "cHeight4";
            this.cHeight4.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cHeight4.StylePriority.UseBorders = false;
            this.cHeight4.StylePriority.UseFont = false;
            this.cHeight4.StylePriority.UsePadding = false;
            this.cHeight4.StylePriority.UseTextAlignment = false;
            this.cHeight4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cHeight4.Weight = 0.064200056963338161D;
            this.cHeight4.WordWrap = false;
            // 
            // cKey_Loc4
            // 
            this.cKey_Loc4.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cKey_Loc4.Dpi = 100F;
            this.cKey_Loc4.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cKey_Loc4.Name = "cKey_Loc4";
            this.cKey_Loc4.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cKey_Loc4.StylePriority.UseBorders = false;
            this.cKey_Loc4.StylePriority.UseFont = false;
            this.cKey_Loc4.StylePriority.UsePadding = false;
            this.cKey_Loc4.StylePriority.UseTextAlignment = false;
            this.cKey_Loc4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cKey_Loc4.Weight = 0.14124012594121568D;
            this.cKey_Loc4.WordWrap = false;
            // 
            // cLeft4
            // 
            this.cLeft4.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cLeft4.Dpi = 100F;
            this.cLeft4.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cLeft4.Name = "cLeft4";
            this.cLeft4.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cLeft4.StylePriority.UseBorders = false;
            this.cLeft4.StylePriority.UseFont = false;
            this.cLeft4.StylePriority.UsePadding = false;
            this.cLeft4.StylePriority.UseTextAlignment = false;
            this.cLeft4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cLeft4.Weight = 0.064200056963338175D;
            this.cLeft4.WordWrap = false;
            // 
            // cRight4
            // 
            this.cRight4.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRight4.Dpi = 100F;
            this.cRight4.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRight4.Name = "cRight4";
            this.cRight4.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cRight4.StylePriority.UseBorders = false;
            this.cRight4.StylePriority.UseFont = false;
            this.cRight4.StylePriority.UsePadding = false;
            this.cRight4.StylePriority.UseTextAlignment = false;
            this.cRight4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cRight4.Weight = 0.064200056963338161D;
            this.cRight4.WordWrap = false;
            // 
            // cBoth4
            // 
            this.cBoth4.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cBoth4.Dpi = 100F;
            this.cBoth4.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cBoth4.Name = "cBoth4";
            this.cBoth4.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cBoth4.StylePriority.UseBorders = false;
            this.cBoth4.StylePriority.UseFont = false;
            this.cBoth4.StylePriority.UsePadding = false;
            this.cBoth4.StylePriority.UseTextAlignment = false;
            this.cBoth4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cBoth4.Weight = 0.038520033970712369D;
            this.cBoth4.WordWrap = false;
            // 
            // cTot4
            // 
            this.cTot4.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cTot4.Dpi = 100F;
            this.cTot4.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cTot4.Name = "cTot4";
            this.cTot4.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.cTot4.StylePriority.UseBorders = false;
            this.cTot4.StylePriority.UseFont = false;
            this.cTot4.StylePriority.UsePadding = false;
            this.cTot4.StylePriority.UseTextAlignment = false;
            this.cTot4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cTot4.Weight = 0.064200057222451374D;
            this.cTot4.WordWrap = false;
            // 
            // cPname4
            // 
            this.cPname4.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cPname4.Dpi = 100F;
            this.cPname4.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cPname4.Name = "cPname4";
            this.cPname4.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cPname4.StylePriority.UseBorders = false;
            this.cPname4.StylePriority.UseFont = false;
            this.cPname4.StylePriority.UsePadding = false;
            this.cPname4.StylePriority.UseTextAlignment = false;
            this.cPname4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.cPname4.Weight = 0.09565807927796108D;
            this.cPname4.WordWrap = false;
            // 
            // cRemarks4
            // 
            this.cRemarks4.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRemarks4.Dpi = 100F;
            this.cRemarks4.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRemarks4.Name = "cRemarks4";
            this.cRemarks4.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cRemarks4.StylePriority.UseBorders = false;
            this.cRemarks4.StylePriority.UseFont = false;
            this.cRemarks4.StylePriority.UsePadding = false;
            this.cRemarks4.StylePriority.UseTextAlignment = false;
            this.cRemarks4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.cRemarks4.Weight = 0.14830221726208201D;
            this.cRemarks4.WordWrap = false;
            // 
            // xrTableRow11
            // 
            this.xrTableRow11.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell76,
            this.cFront5,
            this.cRear5,
            this.cWidth5,
            this.cHeight5,
            this.cKey_Loc5,
            this.cLeft5,
            this.cRight5,
            this.cBoth5,
            this.cTot5,
            this.cPname5,
            this.cRemarks5});
            this.xrTableRow11.Dpi = 100F;
            this.xrTableRow11.Name = "xrTableRow11";
            this.xrTableRow11.Weight = 0.23031495759262327D;
            // 
            // xrTableCell76
            // 
            this.xrTableCell76.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTableCell76.Dpi = 100F;
            this.xrTableCell76.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.xrTableCell76.Name = "xrTableCell76";
            this.xrTableCell76.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrTableCell76.StylePriority.UseBorders = false;
            this.xrTableCell76.StylePriority.UseFont = false;
            this.xrTableCell76.StylePriority.UsePadding = false;
            this.xrTableCell76.StylePriority.UseTextAlignment = false;
            this.xrTableCell76.Text = "5";
            this.xrTableCell76.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell76.Weight = 0.03852003373667457D;
            // 
            // cFront5
            // 
            this.cFront5.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cFront5.Dpi = 100F;
            this.cFront5.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cFront5.Name = "cFront5";
            this.cFront5.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cFront5.StylePriority.UseBorders = false;
            this.cFront5.StylePriority.UseFont = false;
            this.cFront5.StylePriority.UsePadding = false;
            this.cFront5.StylePriority.UseTextAlignment = false;
            this.cFront5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cFront5.Weight = 0.07704006845965107D;
            this.cFront5.WordWrap = false;
            // 
            // cRear5
            // 
            this.cRear5.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cRear5.Dpi = 100F;
            this.cRear5.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cRear5.Name = "cRear5";
            this.cRear5.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cRear5.StylePriority.UseBorders = false;
            this.cRear5.StylePriority.UseFont = false;
            this.cRear5.StylePriority.UsePadding = false;
            this.cRear5.StylePriority.UseTextAlignment = false;
            this.cRear5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.cRear5.Weight = 0.07704007361684D;
            this.cRear5.WordWrap = false;
            // 
            // cWidth5
            // 
            this.cWidth5.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            this.cWidth5.Dpi = 100F;
            this.cWidth5.Font = new System.Drawing.Font("맑은 고딕", 9F);
            this.cWidth5.Name = "cWidth5";
            this.cWidth5.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.cWidth5.StylePriority.UseBorders = false;
            this.cWidth5.StylePriority.UseFont = false;
            this.cWidth5.StylePriority.UsePadding = false;
            this.cWidth5.StylePriority.UseTextAlignment = false;
        }
    }
}
