namespace J3Main.BaseClasses.Report {
	partial class MakeOrdBelnenorDoorReport {
		
		private void InitializeComponentPart4() {
			// 
			// cHeight9
			// 
			this.cHeight9.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cHeight9.Name = "cHeight9";
			this.cHeight9.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cHeight9.StylePriority.UseBorders = false;
			this.cHeight9.StylePriority.UseFont = false;
			this.cHeight9.StylePriority.UsePadding = false;
			this.cHeight9.StylePriority.UseTextAlignment = false;
			this.cHeight9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cHeight9.Weight = 0.06420005696333816D;
			this.cHeight9.WordWrap = false;
			// 
			// cKey_Loc9
			// 
			this.cKey_Loc9.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cKey_Loc9.Dpi = 100F;
			this.cKey_Loc9.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cKey_Loc9.Name = "cKey_Loc9";
			this.cKey_Loc9.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cKey_Loc9.StylePriority.UseBorders = false;
			this.cKey_Loc9.StylePriority.UseFont = false;
			this.cKey_Loc9.StylePriority.UsePadding = false;
			this.cKey_Loc9.StylePriority.UseTextAlignment = false;
			this.cKey_Loc9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cKey_Loc9.Weight = 0.14124012594121568D;
			this.cKey_Loc9.WordWrap = false;
			// 
			// cLeft9
			// 
			this.cLeft9.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cLeft9.Dpi = 100F;
			this.cLeft9.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cLeft9.Name = "cLeft9";
			this.cLeft9.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cLeft9.StylePriority.UseBorders = false;
			this.cLeft9.StylePriority.UseFont = false;
			this.cLeft9.StylePriority.UsePadding = false;
			this.cLeft9.StylePriority.UseTextAlignment = false;
			this.cLeft9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cLeft9.Weight = 0.06420005696333818D;
			this.cLeft9.WordWrap = false;
			// 
			// cRight9
			// 
			this.cRight9.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cRight9.Dpi = 100F;
			this.cRight9.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cRight9.Name = "cRight9";
			this.cRight9.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cRight9.StylePriority.UseBorders = false;
			this.cRight9.StylePriority.UseFont = false;
			this.cRight9.StylePriority.UsePadding = false;
			this.cRight9.StylePriority.UseTextAlignment = false;
			this.cRight9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cRight9.Weight = 0.06420005696333816D;
			this.cRight9.WordWrap = false;
			// 
			// cBoth9
			// 
			this.cBoth9.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cBoth9.Dpi = 100F;
			this.cBoth9.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cBoth9.Name = "cBoth9";
			this.cBoth9.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cBoth9.StylePriority.UseBorders = false;
			this.cBoth9.StylePriority.UseFont = false;
			this.cBoth9.StylePriority.UsePadding = false;
			this.cBoth9.StylePriority.UseTextAlignment = false;
			this.cBoth9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cBoth9.Weight = 0.03852003397071237D;
			this.cBoth9.WordWrap = false;
			// 
			// cTot9
			// 
			this.cTot9.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cTot9.Dpi = 100F;
			this.cTot9.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cTot9.Name = "cTot9";
			this.cTot9.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cTot9.StylePriority.UseBorders = false;
			this.cTot9.StylePriority.UseFont = false;
			this.cTot9.StylePriority.UsePadding = false;
			this.cTot9.StylePriority.UseTextAlignment = false;
			this.cTot9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cTot9.Weight = 0.06420005722245137D;
			this.cTot9.WordWrap = false;
			// 
			// cPname9
			// 
			this.cPname9.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cPname9.Dpi = 100F;
			this.cPname9.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cPname9.Name = "cPname9";
			this.cPname9.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
			this.cPname9.StylePriority.UseBorders = false;
			this.cPname9.StylePriority.UseFont = false;
			this.cPname9.StylePriority.UsePadding = false;
			this.cPname9.StylePriority.UseTextAlignment = false;
			this.cPname9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.cPname9.Weight = 0.09565807927796108D;
			this.cPname9.WordWrap = false;
			// 
			// cRemarks9
			// 
			this.cRemarks9.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cRemarks9.Dpi = 100F;
			this.cRemarks9.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cRemarks9.Name = "cRemarks9";
			this.cRemarks9.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
			this.cRemarks9.StylePriority.UseBorders = false;
			this.cRemarks9.StylePriority.UseFont = false;
			this.cRemarks9.StylePriority.UsePadding = false;
			this.cRemarks9.StylePriority.UseTextAlignment = false;
			this.cRemarks9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.cRemarks9.Weight = 0.148302217262082D;
			this.cRemarks9.WordWrap = false;
			// 
			// xrTableRow19
			// 
			this.xrTableRow19.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell127,
            this.cFront10,
            this.cRear10,
            this.cWidth10,
            this.cHeight10,
            this.cKey_Loc10,
            this.cLeft10,
            this.cRight10,
            this.cBoth10,
            this.cTot10,
            this.cPname10,
            this.cRemarks10});
			this.xrTableRow19.Dpi = 100F;
			this.xrTableRow19.Name = "xrTableRow19";
			this.xrTableRow19.Weight = 0.23031495759262327D;
			// 
			// xrTableCell127
			// 
			this.xrTableCell127.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell127.Dpi = 100F;
			this.xrTableCell127.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell127.Name = "xrTableCell127";
			this.xrTableCell127.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell127.StylePriority.UseBorders = false;
			this.xrTableCell127.StylePriority.UseFont = false;
			this.xrTableCell127.StylePriority.UsePadding = false;
			this.xrTableCell127.StylePriority.UseTextAlignment = false;
			this.xrTableCell127.Text = "10";
			this.xrTableCell127.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell127.Weight = 0.03852003373667457D;
			// 
			// cFront10
			// 
			this.cFront10.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cFront10.Dpi = 100F;
			this.cFront10.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cFront10.Name = "cFront10";
			this.cFront10.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
			this.cFront10.StylePriority.UseBorders = false;
			this.cFront10.StylePriority.UseFont = false;
			this.cFront10.StylePriority.UsePadding = false;
			this.cFront10.StylePriority.UseTextAlignment = false;
			this.cFront10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cFront10.Weight = 0.07704006845965107D;
			this.cFront10.WordWrap = false;
			// 
			// cRear10
			// 
			this.cRear10.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cRear10.Dpi = 100F;
			this.cRear10.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cRear10.Name = "cRear10";
			this.cRear10.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
			this.cRear10.StylePriority.UseBorders = false;
			this.cRear10.StylePriority.UseFont = false;
			this.cRear10.StylePriority.UsePadding = false;
			this.cRear10.StylePriority.UseTextAlignment = false;
			this.cRear10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cRear10.Weight = 0.07704007361684D;
			this.cRear10.WordWrap = false;
			// 
			// cWidth10
			// 
			this.cWidth10.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cWidth10.Dpi = 100F;
			this.cWidth10.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cWidth10.Name = "cWidth10";
			this.cWidth10.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
			this.cWidth10.StylePriority.UseBorders = false;
			this.cWidth10.StylePriority.UseFont = false;
			this.cWidth10.StylePriority.UsePadding = false;
			this.cWidth10.StylePriority.UseTextAlignment = false;
			this.cWidth10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cWidth10.Weight = 0.0642000572224514D;
			this.cWidth10.WordWrap = false;
			// 
			// cHeight10
			// 
			this.cHeight10.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cHeight10.Dpi = 100F;
			this.cHeight10.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cHeight10.Name = "cHeight10";
			this.cHeight10.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cHeight10.StylePriority.UseBorders = false;
			this.cHeight10.StylePriority.UseFont = false;
			this.cHeight10.StylePriority.UsePadding = false;
			this.cHeight10.StylePriority.UseTextAlignment = false;
			this.cHeight10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cHeight10.Weight = 0.06420005696333816D;
			this.cHeight10.WordWrap = false;
			// 
			// cKey_Loc10
			// 
			this.cKey_Loc10.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cKey_Loc10.Dpi = 100F;
			this.cKey_Loc10.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cKey_Loc10.Name = "cKey_Loc10";
			this.cKey_Loc10.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cKey_Loc10.StylePriority.UseBorders = false;
			this.cKey_Loc10.StylePriority.UseFont = false;
			this.cKey_Loc10.StylePriority.UsePadding = false;
			this.cKey_Loc10.StylePriority.UseTextAlignment = false;
			this.cKey_Loc10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cKey_Loc10.Weight = 0.14124012594121568D;
			this.cKey_Loc10.WordWrap = false;
			// 
			// cLeft10
			// 
			this.cLeft10.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cLeft10.Dpi = 100F;
			this.cLeft10.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cLeft10.Name = "cLeft10";
			this.cLeft10.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cLeft10.StylePriority.UseBorders = false;
			this.cLeft10.StylePriority.UseFont = false;
			this.cLeft10.StylePriority.UsePadding = false;
			this.cLeft10.StylePriority.UseTextAlignment = false;
			this.cLeft10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cLeft10.Weight = 0.06420005696333818D;
			this.cLeft10.WordWrap = false;
			// 
			// cRight10
			// 
			this.cRight10.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cRight10.Dpi = 100F;
			this.cRight10.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cRight10.Name = "cRight10";
			this.cRight10.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cRight10.StylePriority.UseBorders = false;
			this.cRight10.StylePriority.UseFont = false;
			this.cRight10.StylePriority.UsePadding = false;
			this.cRight10.StylePriority.UseTextAlignment = false;
			this.cRight10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cRight10.Weight = 0.06420005696333816D;
			this.cRight10.WordWrap = false;
			// 
			// cBoth10
			// 
			this.cBoth10.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cBoth10.Dpi = 100F;
			this.cBoth10.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cBoth10.Name = "cBoth10";
			this.cBoth10.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cBoth10.StylePriority.UseBorders = false;
			this.cBoth10.StylePriority.UseFont = false;
			this.cBoth10.StylePriority.UsePadding = false;
			this.cBoth10.StylePriority.UseTextAlignment = false;
			this.cBoth10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cBoth10.Weight = 0.03852003397071237D;
			this.cBoth10.WordWrap = false;
			// 
			// cTot10
			// 
			this.cTot10.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cTot10.Dpi = 100F;
			this.cTot10.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cTot10.Name = "cTot10";
			this.cTot10.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cTot10.StylePriority.UseBorders = false;
			this.cTot10.StylePriority.UseFont = false;
			this.cTot10.StylePriority.UsePadding = false;
			this.cTot10.StylePriority.UseTextAlignment = false;
			this.cTot10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cTot10.Weight = 0.06420005722245137D;
			this.cTot10.WordWrap = false;
			// 
			// cPname10
			// 
			this.cPname10.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cPname10.Dpi = 100F;
			this.cPname10.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cPname10.Name = "cPname10";
			this.cPname10.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
			this.cPname10.StylePriority.UseBorders = false;
			this.cPname10.StylePriority.UseFont = false;
			this.cPname10.StylePriority.UsePadding = false;
			this.cPname10.StylePriority.UseTextAlignment = false;
			this.cPname10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.cPname10.Weight = 0.09565807927796108D;
			this.cPname10.WordWrap = false;
			// 
			// cRemarks10
			// 
			this.cRemarks10.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cRemarks10.Dpi = 100F;
			this.cRemarks10.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cRemarks10.Name = "cRemarks10";
			this.cRemarks10.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
			this.cRemarks10.StylePriority.UseBorders = false;
			this.cRemarks10.StylePriority.UseFont = false;
			this.cRemarks10.StylePriority.UsePadding = false;
			this.cRemarks10.StylePriority.UseTextAlignment = false;
			this.cRemarks10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.cRemarks10.Weight = 0.148302217262082D;
			this.cRemarks10.WordWrap = false;
			// 
			// xrTableRow21
			// 
			this.xrTableRow21.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell156,
            this.cFront11,
            this.cRear11,
            this.cWidth11,
            this.cHeight11,
            this.cKey_Loc11,
            this.cLeft11,
            this.cRight11,
            this.cBoth11,
            this.cTot11,
            this.cPname11,
            this.cRemarks11});
			this.xrTableRow21.Dpi = 100F;
			this.xrTableRow21.Name = "xrTableRow21";
			this.xrTableRow21.Weight = 0.23031495759262327D;
			// 
			// xrTableCell156
			// 
			this.xrTableCell156.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell156.Dpi = 100F;
			this.xrTableCell156.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell156.Name = "xrTableCell156";
			this.xrTableCell156.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell156.StylePriority.UseBorders = false;
			this.xrTableCell156.StylePriority.UseFont = false;
			this.xrTableCell156.StylePriority.UsePadding = false;
			this.xrTableCell156.StylePriority.UseTextAlignment = false;
			this.xrTableCell156.Text = "11";
			this.xrTableCell156.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell156.Weight = 0.03852003373667457D;
			// 
			// cFront11
			// 
			this.cFront11.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cFront11.Dpi = 100F;
			this.cFront11.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cFront11.Name = "cFront11";
			this.cFront11.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
			this.cFront11.StylePriority.UseBorders = false;
			this.cFront11.StylePriority.UseFont = false;
			this.cFront11.StylePriority.UsePadding = false;
			this.cFront11.StylePriority.UseTextAlignment = false;
			this.cFront11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cFront11.Weight = 0.07704006845965107D;
			this.cFront11.WordWrap = false;
			// 
			// cRear11
			// 
			this.cRear11.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cRear11.Dpi = 100F;
			this.cRear11.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cRear11.Name = "cRear11";
			this.cRear11.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
			this.cRear11.StylePriority.UseBorders = false;
			this.cRear11.StylePriority.UseFont = false;
			this.cRear11.StylePriority.UsePadding = false;
			this.cRear11.StylePriority.UseTextAlignment = false;
			this.cRear11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cRear11.Weight = 0.07704007361684D;
			this.cRear11.WordWrap = false;
			// 
			// cWidth11
			// 
			this.cWidth11.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cWidth11.Dpi = 100F;
			this.cWidth11.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cWidth11.Name = "cWidth11";
			this.cWidth11.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
			this.cWidth11.StylePriority.UseBorders = false;
			this.cWidth11.StylePriority.UseFont = false;
			this.cWidth11.StylePriority.UsePadding = false;
			this.cWidth11.StylePriority.UseTextAlignment = false;
			this.cWidth11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cWidth11.Weight = 0.0642000572224514D;
			this.cWidth11.WordWrap = false;
			// 
			// cHeight11
			// 
			this.cHeight11.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cHeight11.Dpi = 100F;
			this.cHeight11.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cHeight11.Name = "cHeight11";
			this.cHeight11.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cHeight11.StylePriority.UseBorders = false;
			this.cHeight11.StylePriority.UseFont = false;
			this.cHeight11.StylePriority.UsePadding = false;
			this.cHeight11.StylePriority.UseTextAlignment = false;
			this.cHeight11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cHeight11.Weight = 0.06420005696333816D;
			this.cHeight11.WordWrap = false;
			// 
			// cKey_Loc11
			// 
			this.cKey_Loc11.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cKey_Loc11.Dpi = 100F;
			this.cKey_Loc11.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cKey_Loc11.Name = "cKey_Loc11";
			this.cKey_Loc11.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cKey_Loc11.StylePriority.UseBorders = false;
			this.cKey_Loc11.StylePriority.UseFont = false;
			this.cKey_Loc11.StylePriority.UsePadding = false;
			this.cKey_Loc11.StylePriority.UseTextAlignment = false;
			this.cKey_Loc11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cKey_Loc11.Weight = 0.14124012594121568D;
			this.cKey_Loc11.WordWrap = false;
			// 
			// cLeft11
			// 
			this.cLeft11.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cLeft11.Dpi = 100F;
			this.cLeft11.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cLeft11.Name = "cLeft11";
			this.cLeft11.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cLeft11.StylePriority.UseBorders = false;
			this.cLeft11.StylePriority.UseFont = false;
			this.cLeft11.StylePriority.UsePadding = false;
			this.cLeft11.StylePriority.UseTextAlignment = false;
			this.cLeft11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cLeft11.Weight = 0.06420005696333818D;
			this.cLeft11.WordWrap = false;
			// 
			// cRight11
			// 
			this.cRight11.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cRight11.Dpi = 100F;
			this.cRight11.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cRight11.Name = "cRight11";
			this.cRight11.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cRight11.StylePriority.UseBorders = false;
			this.cRight11.StylePriority.UseFont = false;
			this.cRight11.StylePriority.UsePadding = false;
			this.cRight11.StylePriority.UseTextAlignment = false;
			this.cRight11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cRight11.Weight = 0.06420005696333816D;
			this.cRight11.WordWrap = false;
			// 
			// cBoth11
			// 
			this.cBoth11.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cBoth11.Dpi = 100F;
			this.cBoth11.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cBoth11.Name = "cBoth11";
			this.cBoth11.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cBoth11.StylePriority.UseBorders = false;
			this.cBoth11.StylePriority.UseFont = false;
			this.cBoth11.StylePriority.UsePadding = false;
			this.cBoth11.StylePriority.UseTextAlignment = false;
			this.cBoth11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cBoth11.Weight = 0.03852003397071237D;
			this.cBoth11.WordWrap = false;
			// 
			// cTot11
			// 
			this.cTot11.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cTot11.Dpi = 100F;
			this.cTot11.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cTot11.Name = "cTot11";
			this.cTot11.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cTot11.StylePriority.UseBorders = false;
			this.cTot11.StylePriority.UseFont = false;
			this.cTot11.StylePriority.UsePadding = false;
			this.cTot11.StylePriority.UseTextAlignment = false;
			this.cTot11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cTot11.Weight = 0.06420005722245137D;
			this.cTot11.WordWrap = false;
			// 
			// cPname11
			// 
			this.cPname11.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cPname11.Dpi = 100F;
			this.cPname11.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cPname11.Name = "cPname11";
			this.cPname11.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
			this.cPname11.StylePriority.UseBorders = false;
			this.cPname11.StylePriority.UseFont = false;
			this.cPname11.StylePriority.UsePadding = false;
			this.cPname11.StylePriority.UseTextAlignment = false;
			this.cPname11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.cPname11.Weight = 0.09565807927796108D;
			this.cPname11.WordWrap = false;
			// 
			// cRemarks11
			// 
			this.cRemarks11.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.cRemarks11.Dpi = 100F;
			this.cRemarks11.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cRemarks11.Name = "cRemarks11";
			this.cRemarks11.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
			this.cRemarks11.StylePriority.UseBorders = false;
			this.cRemarks11.StylePriority.UseFont = false;
			this.cRemarks11.StylePriority.UsePadding = false;
			this.cRemarks11.StylePriority.UseTextAlignment = false;
			this.cRemarks11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
			this.cRemarks11.Weight = 0.148302217262082D;
			this.cRemarks11.WordWrap = false;
			// 
			// xrTable2
			// 
			this.xrTable2.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTable2.Dpi = 100F;
			this.xrTable2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 157F);
			this.xrTable2.Name = "xrTable2";
			this.xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow56});
			this.xrTable2.SizeF = new System.Drawing.SizeF(730F, 25F);
			this.xrTable2.StylePriority.UseBorders = false;
			// 
			// xrTableRow56
			// 
			this.xrTableRow56.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell148,
            this.xrTableCell3,
            this.xrTableCell11,
            this.xrTableCell9,
            this.xrTableCell149,
            this.xrTableCell150,
            this.xrTableCell12,
            this.xrTableCell16,
            this.xrTableCell152,
            this.xrTableCell45,
            this.xrTableCell153});
			this.xrTableRow56.Dpi = 100F;
			this.xrTableRow56.Name = "xrTableRow56";
			this.xrTableRow56.Weight = 0.22111589049320363D;
			// 
			// xrTableCell148
			// 
			this.xrTableCell148.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell148.Dpi = 100F;
			this.xrTableCell148.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell148.Name = "xrTableCell148";
			this.xrTableCell148.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell148.StylePriority.UseBorders = false;
			this.xrTableCell148.StylePriority.UseFont = false;
			this.xrTableCell148.StylePriority.UsePadding = false;
			this.xrTableCell148.StylePriority.UseTextAlignment = false;
			this.xrTableCell148.Text = "NO";
			this.xrTableCell148.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell148.Weight = 0.09960832479871548D;
			// 
			// xrTableCell3
			// 
			this.xrTableCell3.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell3.Dpi = 100F;
			this.xrTableCell3.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell3.Name = "xrTableCell3";
			this.xrTableCell3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell3.StylePriority.UseBorders = false;
			this.xrTableCell3.StylePriority.UseFont = false;
			this.xrTableCell3.StylePriority.UsePadding = false;
			this.xrTableCell3.StylePriority.UseTextAlignment = false;
			this.xrTableCell3.Text = "전판";
			this.xrTableCell3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell3.Weight = 0.1992166480043896D;
			// 
			// xrTableCell11
			// 
			this.xrTableCell11.Dpi = 100F;
			this.xrTableCell11.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell11.Name = "xrTableCell11";
			this.xrTableCell11.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell11.StylePriority.UseFont = false;
			this.xrTableCell11.StylePriority.UsePadding = false;
			this.xrTableCell11.StylePriority.UseTextAlignment = false;
			this.xrTableCell11.Text = "후판";
			this.xrTableCell11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell11.Weight = 0.1992166480043896D;
			// 
			// xrTableCell9
			// 
			this.xrTableCell9.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell9.Dpi = 100F;
			this.xrTableCell9.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell9.Name = "xrTableCell9";
			this.xrTableCell9.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell9.StylePriority.UseBorders = false;
			this.xrTableCell9.StylePriority.UseFont = false;
			this.xrTableCell9.StylePriority.UsePadding = false;
			this.xrTableCell9.StylePriority.UseTextAlignment = false;
			this.xrTableCell9.Text = "제작";
			this.xrTableCell9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell9.Weight = 0.1660138735980221D;
			// 
			// xrTableCell149
			// 
			this.xrTableCell149.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell149.Dpi = 100F;
			this.xrTableCell149.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell149.Name = "xrTableCell149";
			this.xrTableCell149.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell149.StylePriority.UseBorders = false;
			this.xrTableCell149.StylePriority.UseFont = false;
			this.xrTableCell149.StylePriority.UsePadding = false;
			this.xrTableCell149.StylePriority.UseTextAlignment = false;
			this.xrTableCell149.Text = "SIZE";
			this.xrTableCell149.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell149.Weight = 0.1660138735980221D;
			// 
			// xrTableCell150
			// 
			this.xrTableCell150.Dpi = 100F;
			this.xrTableCell150.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell150.Name = "xrTableCell150";
			this.xrTableCell150.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell150.StylePriority.UseFont = false;
			this.xrTableCell150.StylePriority.UsePadding = false;
			this.xrTableCell150.StylePriority.UseTextAlignment = false;
			this.xrTableCell150.Text = "키위치";
			this.xrTableCell150.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell150.Weight = 0.36523052473278667D;
			// 
			// xrTableCell12
			// 
			this.xrTableCell12.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell12.Dpi = 100F;
			this.xrTableCell12.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell12.Name = "xrTableCell12";
			this.xrTableCell12.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell12.StylePriority.UseBorders = false;
			this.xrTableCell12.StylePriority.UseFont = false;
			this.xrTableCell12.StylePriority.UsePadding = false;
			this.xrTableCell12.StylePriority.UseTextAlignment = false;
			this.xrTableCell12.Text = "좌";
			this.xrTableCell12.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell12.Weight = 0.16601387736843373D;
			// 
			// xrTableCell16
			// 
			this.xrTableCell16.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell16.Dpi = 100F;
			this.xrTableCell16.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell16.Name = "xrTableCell16";
			this.xrTableCell16.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell16.StylePriority.UseBorders = false;
			this.xrTableCell16.StylePriority.UseFont = false;
			this.xrTableCell16.StylePriority.UsePadding = false;
			this.xrTableCell16.StylePriority.UseTextAlignment = false;
			this.xrTableCell16.Text = "우";
			this.xrTableCell16.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell16.Weight = 0.16601386836720872D;
			// 
			// xrTableCell152
			// 
			this.xrTableCell152.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell152.Dpi = 100F;
			this.xrTableCell152.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell152.Name = "xrTableCell152";
			this.xrTableCell152.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell152.StylePriority.UseBorders = false;
			this.xrTableCell152.StylePriority.UseFont = false;
			this.xrTableCell152.StylePriority.UsePadding = false;
			this.xrTableCell152.StylePriority.UseTextAlignment = false;
			this.xrTableCell152.Text = "양";
			this.xrTableCell152.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell152.Weight = 0.09960831955447398D;
			// 
			// xrTableCell45
			// 
			this.xrTableCell45.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell45.Dpi = 100F;
			this.xrTableCell45.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell45.Name = "xrTableCell45";
			this.xrTableCell45.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell45.StylePriority.UseBorders = false;
			this.xrTableCell45.StylePriority.UseFont = false;
			this.xrTableCell45.StylePriority.UsePadding = false;
			this.xrTableCell45.StylePriority.UseTextAlignment = false;
			this.xrTableCell45.Text = "매수";
			this.xrTableCell45.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell45.Weight = 0.1660138596416908D;
			// 
			// xrTableCell153
			// 
			this.xrTableCell153.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell153.Dpi = 100F;
			this.xrTableCell153.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell153.Name = "xrTableCell153";
			this.xrTableCell153.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell153.StylePriority.UseBorders = false;
			this.xrTableCell153.StylePriority.UseFont = false;
			this.xrTableCell153.StylePriority.UsePadding = false;
			this.xrTableCell153.StylePriority.UseTextAlignment = false;
			this.xrTableCell153.Text = "비고";
			this.xrTableCell153.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell153.Weight = 0.6308527139966877D;
			// 
			// xrTable1
			// 
			this.xrTable1.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTable1.Dpi = 100F;
			this.xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
			this.xrTable1.Name = "xrTable1";
			this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow4,
            this.xrTableRow25,
            this.xrTableRow1,
            this.xrTableRow12,
            this.xrTableRow13,
            this.xrTableRow14});
			this.xrTable1.SizeF = new System.Drawing.SizeF(730.0001F, 157F);
			this.xrTable1.StylePriority.UseBorders = false;
			// 
			// xrTableRow4
			// 
			this.xrTableRow4.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell18,
            this.xrTableCell19,
            this.xrTableCell23,
            this.xrTableCell41,
            this.xrTableCell33,
            this.xrTableCell48});
			this.xrTableRow4.Dpi = 100F;
			this.xrTableRow4.Name = "xrTableRow4";
			this.xrTableRow4.Weight = 0.29273935633507225D;
			// 
			// xrTableCell18
			// 
			this.xrTableCell18.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell18.Dpi = 100F;
			this.xrTableCell18.Font = new System.Drawing.Font("맑은 고딕", 25F);
			this.xrTableCell18.Name = "xrTableCell18";
			this.xrTableCell18.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 10, 0, 0, 100F);
			this.xrTableCell18.RowSpan = 2;
			this.xrTableCell18.StylePriority.UseBorders = false;
			this.xrTableCell18.StylePriority.UseFont = false;
			this.xrTableCell18.StylePriority.UsePadding = false;
			this.xrTableCell18.StylePriority.UseTextAlignment = false;
			this.xrTableCell18.Text = "작 업 지 시 서";
			this.xrTableCell18.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
			this.xrTableCell18.Weight = 3.524636619025559D;
			// 
			// xrTableCell19
			// 
			this.xrTableCell19.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell19.Dpi = 100F;
			this.xrTableCell19.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell19.Multiline = true;
			this.xrTableCell19.Name = "xrTableCell19";
			this.xrTableCell19.RowSpan = 3;
			this.xrTableCell19.StylePriority.UseBorders = false;
			this.xrTableCell19.StylePriority.UseFont = false;
			this.xrTableCell19.StylePriority.UseTextAlignment = false;
			this.xrTableCell19.Text = "검\r\n토";
			this.xrTableCell19.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell19.Weight = 0.35965654690174065D;
			// 
			// xrTableCell23
			// 
			this.xrTableCell23.Borders = DevExpress.XtraPrinting.BorderSide.All;
			this.xrTableCell23.Dpi = 100F;
			this.xrTableCell23.Font = new System.Drawing.Font("맑은 고딕", 7F);
			this.xrTableCell23.Name = "xrTableCell23";
			this.xrTableCell23.StylePriority.UseBorders = false;
			this.xrTableCell23.StylePriority.UseFont = false;
			this.xrTableCell23.StylePriority.UseTextAlignment = false;
			this.xrTableCell23.Text = "담당";
			this.xrTableCell23.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell23.Weight = 0.34167393212727143D;
			// 
			// xrTableCell41
			// 
			this.xrTableCell41.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
			this.xrTableCell41.Dpi = 100F;
			this.xrTableCell41.Font = new System.Drawing.Font("맑은 고딕", 7F);
			this.xrTableCell41.Multiline = true;
			this.xrTableCell41.Name = "xrTableCell41";
			this.xrTableCell41.StylePriority.UseBorders = false;
			this.xrTableCell41.StylePriority.UseFont = false;
			this.xrTableCell41.StylePriority.UseTextAlignment = false;
		}
	}
}
