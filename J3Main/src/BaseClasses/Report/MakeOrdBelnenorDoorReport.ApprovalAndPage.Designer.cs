namespace J3Main.BaseClasses.Report {
    partial class MakeOrdBelnenorDoorReport {
        
        private void InitializeComponentPart5() {
			this.xrTableCell41.Text = "NCT\r\n프로그램";
			this.xrTableCell41.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell41.Weight = 0.34167392673074416D;
			this.xrTableCell33.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell33.Dpi = 100F;
			this.xrTableCell33.Font = new System.Drawing.Font("맑은 고딕", 7F);
			this.xrTableCell33.Multiline = true;
			this.xrTableCell33.Name = "xrTableCell33";
			this.xrTableCell33.StylePriority.UseBorders = false;
			this.xrTableCell33.StylePriority.UseFont = false;
			this.xrTableCell33.StylePriority.UseTextAlignment = false;
			this.xrTableCell33.Text = "NCT\r\n오퍼";
			this.xrTableCell33.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell33.Weight = 0.34167392673074416D;
			this.xrTableCell48.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell48.Dpi = 100F;
			this.xrTableCell48.Font = new System.Drawing.Font("맑은 고딕", 7F);
			this.xrTableCell48.Multiline = true;
			this.xrTableCell48.Name = "xrTableCell48";
			this.xrTableCell48.StylePriority.UseBorders = false;
			this.xrTableCell48.StylePriority.UseFont = false;
			this.xrTableCell48.StylePriority.UseTextAlignment = false;
			this.xrTableCell48.Text = "도어\r\n생산";
			this.xrTableCell48.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell48.Weight = 0.3416747208169291D;
			this.xrTableRow25.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell204,
            this.xrTableCell213,
            this.cSign1,
            this.cSign2,
            this.cSign3,
            this.cSign4});
			this.xrTableRow25.Dpi = 100F;
			this.xrTableRow25.Name = "xrTableRow25";
			this.xrTableRow25.Weight = 0.43910903304237393D;
			this.xrTableCell204.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell204.Dpi = 100F;
			this.xrTableCell204.Font = new System.Drawing.Font("굴림", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell204.Name = "xrTableCell204";
			this.xrTableCell204.StylePriority.UseBorders = false;
			this.xrTableCell204.StylePriority.UseFont = false;
			this.xrTableCell204.StylePriority.UseTextAlignment = false;
			this.xrTableCell204.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell204.Weight = 3.5246366190255588D;
			this.xrTableCell213.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell213.Dpi = 100F;
			this.xrTableCell213.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell213.Name = "xrTableCell213";
			this.xrTableCell213.StylePriority.UseBorders = false;
			this.xrTableCell213.StylePriority.UseFont = false;
			this.xrTableCell213.StylePriority.UseTextAlignment = false;
			this.xrTableCell213.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell213.Weight = 0.35965654690174054D;
			this.cSign1.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.cSign1.Dpi = 100F;
			this.cSign1.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.cSign1.Name = "cSign1";
			this.cSign1.StylePriority.UseBorders = false;
			this.cSign1.StylePriority.UseFont = false;
			this.cSign1.StylePriority.UseTextAlignment = false;
			this.cSign1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cSign1.Weight = 0.34167393212727143D;
			this.cSign2.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.cSign2.Dpi = 100F;
			this.cSign2.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.cSign2.Name = "cSign2";
			this.cSign2.StylePriority.UseBorders = false;
			this.cSign2.StylePriority.UseFont = false;
			this.cSign2.StylePriority.UseTextAlignment = false;
			this.cSign2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cSign2.Weight = 0.3416739267307443D;
			this.cSign3.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.cSign3.Dpi = 100F;
			this.cSign3.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.cSign3.Name = "cSign3";
			this.cSign3.StylePriority.UseBorders = false;
			this.cSign3.StylePriority.UseFont = false;
			this.cSign3.StylePriority.UseTextAlignment = false;
			this.cSign3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cSign3.Weight = 0.3416739267307442D;
			this.cSign4.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.cSign4.Dpi = 100F;
			this.cSign4.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.cSign4.Name = "cSign4";
			this.cSign4.StylePriority.UseBorders = false;
			this.cSign4.StylePriority.UseFont = false;
			this.cSign4.StylePriority.UseTextAlignment = false;
			this.cSign4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cSign4.Weight = 0.341674720816929D;
			this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell2,
            this.cDealDate,
            this.xrTableCell26,
            this.xrTableCell28,
            this.xrTableCell43,
            this.xrTableCell36,
            this.xrTableCell51});
			this.xrTableRow1.Dpi = 100F;
			this.xrTableRow1.Name = "xrTableRow1";
			this.xrTableRow1.Weight = 0.19515956792253936D;
			this.xrTableCell2.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell2.Dpi = 100F;
			this.xrTableCell2.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.xrTableCell2.Name = "xrTableCell2";
			this.xrTableCell2.StylePriority.UseBorders = false;
			this.xrTableCell2.StylePriority.UseFont = false;
			this.xrTableCell2.StylePriority.UseTextAlignment = false;
			this.xrTableCell2.Text = "작 성 일 자";
			this.xrTableCell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell2.Weight = 1.4386270548175641D;
			this.cDealDate.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.cDealDate.Dpi = 100F;
			this.cDealDate.Font = new System.Drawing.Font("맑은 고딕", 9F);
			this.cDealDate.Name = "cDealDate";
			this.cDealDate.StylePriority.UseBorders = false;
			this.cDealDate.StylePriority.UseFont = false;
			this.cDealDate.StylePriority.UseTextAlignment = false;
			this.cDealDate.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cDealDate.Weight = 2.0860092349323915D;
			this.xrTableCell26.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell26.Dpi = 100F;
			this.xrTableCell26.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell26.Name = "xrTableCell26";
			this.xrTableCell26.StylePriority.UseBorders = false;
			this.xrTableCell26.StylePriority.UseFont = false;
			this.xrTableCell26.StylePriority.UseTextAlignment = false;
			this.xrTableCell26.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell26.Weight = 0.35965654690174054D;
			this.xrTableCell28.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell28.Dpi = 100F;
			this.xrTableCell28.Font = new System.Drawing.Font("맑은 고딕", 7F);
			this.xrTableCell28.Name = "xrTableCell28";
			this.xrTableCell28.StylePriority.UseBorders = false;
			this.xrTableCell28.StylePriority.UseFont = false;
			this.xrTableCell28.StylePriority.UseTextAlignment = false;
			this.xrTableCell28.Text = "/";
			this.xrTableCell28.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell28.Weight = 0.34167393212727143D;
			this.xrTableCell43.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell43.Dpi = 100F;
			this.xrTableCell43.Font = new System.Drawing.Font("맑은 고딕", 7F);
			this.xrTableCell43.Name = "xrTableCell43";
			this.xrTableCell43.StylePriority.UseBorders = false;
			this.xrTableCell43.StylePriority.UseFont = false;
			this.xrTableCell43.StylePriority.UseTextAlignment = false;
			this.xrTableCell43.Text = "/";
			this.xrTableCell43.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell43.Weight = 0.3416739267307442D;
			this.xrTableCell36.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell36.Dpi = 100F;
			this.xrTableCell36.Font = new System.Drawing.Font("맑은 고딕", 7F);
			this.xrTableCell36.Name = "xrTableCell36";
			this.xrTableCell36.StylePriority.UseBorders = false;
			this.xrTableCell36.StylePriority.UseFont = false;
			this.xrTableCell36.StylePriority.UseTextAlignment = false;
			this.xrTableCell36.Text = "/";
			this.xrTableCell36.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell36.Weight = 0.3416739267307443D;
			this.xrTableCell51.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell51.Dpi = 100F;
			this.xrTableCell51.Font = new System.Drawing.Font("맑은 고딕", 7F);
			this.xrTableCell51.Name = "xrTableCell51";
			this.xrTableCell51.StylePriority.UseBorders = false;
			this.xrTableCell51.StylePriority.UseFont = false;
			this.xrTableCell51.StylePriority.UseTextAlignment = false;
			this.xrTableCell51.Text = "/";
			this.xrTableCell51.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell51.Weight = 0.34167505009253324D;
			this.xrTableRow12.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell1,
            this.cDocNo,
            this.xrTableCell15,
            this.cDlvDate});
			this.xrTableRow12.Dpi = 100F;
			this.xrTableRow12.Name = "xrTableRow12";
			this.xrTableRow12.Weight = 0.29273937258234029D;
			this.xrTableCell1.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell1.Dpi = 100F;
			this.xrTableCell1.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell1.Name = "xrTableCell1";
			this.xrTableCell1.StylePriority.UseBorders = false;
			this.xrTableCell1.StylePriority.UseFont = false;
			this.xrTableCell1.StylePriority.UseTextAlignment = false;
			this.xrTableCell1.Text = "문 서 번 호";
			this.xrTableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell1.Weight = 1.0789702880871044D;
			this.cDocNo.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.cDocNo.Dpi = 100F;
			this.cDocNo.Font = new System.Drawing.Font("맑은 고딕", 15F, System.Drawing.FontStyle.Bold);
			this.cDocNo.Name = "cDocNo";
			this.cDocNo.StylePriority.UseBorders = false;
			this.cDocNo.StylePriority.UseFont = false;
			this.cDocNo.StylePriority.UseTextAlignment = false;
			this.cDocNo.Text = "2849";
			this.cDocNo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cDocNo.Weight = 1.8702151748941154D;
			this.xrTableCell15.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell15.Dpi = 100F;
			this.xrTableCell15.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell15.Name = "xrTableCell15";
			this.xrTableCell15.RowSpan = 2;
			this.xrTableCell15.StylePriority.UseBorders = false;
			this.xrTableCell15.StylePriority.UseFont = false;
			this.xrTableCell15.StylePriority.UseTextAlignment = false;
			this.xrTableCell15.Text = "납 기 일";
			this.xrTableCell15.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell15.Weight = 0.57545082645708587D;
			this.cDlvDate.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.cDlvDate.Dpi = 100F;
			this.cDlvDate.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.cDlvDate.Name = "cDlvDate";
			this.cDlvDate.RowSpan = 2;
			this.cDlvDate.StylePriority.UseBorders = false;
			this.cDlvDate.StylePriority.UseFont = false;
			this.cDlvDate.StylePriority.UseTextAlignment = false;
			this.cDlvDate.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cDlvDate.Weight = 1.726353382894683D;
			this.xrTableRow13.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell20,
            this.cComp_Name,
            this.xrTableCell27,
            this.xrTableCell31});
			this.xrTableRow13.Dpi = 100F;
			this.xrTableRow13.Name = "xrTableRow13";
			this.xrTableRow13.Weight = 0.29273935397047316D;
			this.xrTableCell20.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell20.Dpi = 100F;
			this.xrTableCell20.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell20.Name = "xrTableCell20";
			this.xrTableCell20.StylePriority.UseBorders = false;
			this.xrTableCell20.StylePriority.UseFont = false;
			this.xrTableCell20.StylePriority.UseTextAlignment = false;
			this.xrTableCell20.Text = "발주처 (거래처)";
			this.xrTableCell20.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell20.Weight = 1.0789702880871044D;
			this.cComp_Name.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.cComp_Name.Dpi = 100F;
			this.cComp_Name.Font = new System.Drawing.Font("맑은 고딕", 15F, System.Drawing.FontStyle.Bold);
			this.cComp_Name.Name = "cComp_Name";
			this.cComp_Name.StylePriority.UseBorders = false;
			this.cComp_Name.StylePriority.UseFont = false;
			this.cComp_Name.StylePriority.UseTextAlignment = false;
			this.cComp_Name.Text = "가나상사";
			this.cComp_Name.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cComp_Name.Weight = 1.8702150651355807D;
			this.xrTableCell27.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell27.Dpi = 100F;
			this.xrTableCell27.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell27.Name = "xrTableCell27";
			this.xrTableCell27.StylePriority.UseBorders = false;
			this.xrTableCell27.StylePriority.UseFont = false;
			this.xrTableCell27.StylePriority.UseTextAlignment = false;
			this.xrTableCell27.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell27.Weight = 0.57545082645708587D;
			this.xrTableCell31.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell31.Dpi = 100F;
			this.xrTableCell31.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell31.Name = "xrTableCell31";
			this.xrTableCell31.StylePriority.UseBorders = false;
			this.xrTableCell31.StylePriority.UseFont = false;
			this.xrTableCell31.StylePriority.UseTextAlignment = false;
			this.xrTableCell31.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell31.Weight = 1.7263534926532178D;
			this.xrTableRow14.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell39});
			this.xrTableRow14.Dpi = 100F;
			this.xrTableRow14.Name = "xrTableRow14";
			this.xrTableRow14.Weight = 0.019515953651275171D;
			this.xrTableCell39.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell39.Dpi = 100F;
			this.xrTableCell39.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.xrTableCell39.Name = "xrTableCell39";
			this.xrTableCell39.StylePriority.UseBorders = false;
			this.xrTableCell39.StylePriority.UseFont = false;
			this.xrTableCell39.StylePriority.UseTextAlignment = false;
			this.xrTableCell39.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell39.Weight = 5.250989672332988D;
			this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable5});
			this.PageFooter.Dpi = 100F;
			this.PageFooter.HeightF = 70F;
			this.PageFooter.Name = "PageFooter";
			// 
			// xrTable5
			// 
			this.xrTable5.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTable5.Dpi = 100F;
			this.xrTable5.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
			this.xrTable5.Name = "xrTable5";
			this.xrTable5.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow6,
            this.xrTableRow15});
			this.xrTable5.SizeF = new System.Drawing.SizeF(730F, 70F);
			this.xrTable5.StylePriority.UseBorders = false;
			// 
			// xrTableRow6
			// 
			this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell66,
            this.xrTableCell68,
            this.xrTableCell69,
            this.xrTableCell70,
            this.xrTableCell71,
            this.xrTableCell73,
            this.xrTableCell74});
			this.xrTableRow6.Dpi = 100F;
			this.xrTableRow6.Name = "xrTableRow6";
			this.xrTableRow6.Weight = 0.22111589049320363D;
			// 
			// xrTableCell66
			// 
			this.xrTableCell66.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell66.Dpi = 100F;
			this.xrTableCell66.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell66.Name = "xrTableCell66";
			this.xrTableCell66.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell66.RowSpan = 2;
			this.xrTableCell66.StylePriority.UseBorders = false;
			this.xrTableCell66.StylePriority.UseFont = false;
			this.xrTableCell66.StylePriority.UsePadding = false;
			this.xrTableCell66.StylePriority.UseTextAlignment = false;
			this.xrTableCell66.Text = "작업진행상황";
			this.xrTableCell66.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell66.Weight = 0.29882497436929025D;
			// 
			// xrTableCell68
			// 
			this.xrTableCell68.Dpi = 100F;
			this.xrTableCell68.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell68.Name = "xrTableCell68";
			this.xrTableCell68.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell68.StylePriority.UseFont = false;
			this.xrTableCell68.StylePriority.UsePadding = false;
			this.xrTableCell68.StylePriority.UseTextAlignment = false;
			this.xrTableCell68.Text = "NCT";
			this.xrTableCell68.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell68.Weight = 0.36523054693411816D;
			// 
			// xrTableCell69
			// 
			this.xrTableCell69.Dpi = 100F;
			this.xrTableCell69.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell69.Name = "xrTableCell69";
			this.xrTableCell69.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell69.StylePriority.UseFont = false;
			this.xrTableCell69.StylePriority.UsePadding = false;
			this.xrTableCell69.StylePriority.UseTextAlignment = false;
			this.xrTableCell69.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell69.Weight = 0.16601385296287563D;
			// 
			// xrTableCell70
			// 
			this.xrTableCell70.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell70.Dpi = 100F;
			this.xrTableCell70.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell70.Name = "xrTableCell70";
			this.xrTableCell70.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell70.StylePriority.UseBorders = false;
			this.xrTableCell70.StylePriority.UseFont = false;
			this.xrTableCell70.StylePriority.UsePadding = false;
			this.xrTableCell70.StylePriority.UseTextAlignment = false;
			this.xrTableCell70.Text = "포밍";
			this.xrTableCell70.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell70.Weight = 0.5312443958384753D;
			// 
			// xrTableCell71
			// 
			this.xrTableCell71.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell71.Dpi = 100F;
			this.xrTableCell71.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell71.Name = "xrTableCell71";
			this.xrTableCell71.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell71.StylePriority.UseBorders = false;
			this.xrTableCell71.StylePriority.UseFont = false;
			this.xrTableCell71.StylePriority.UsePadding = false;
			this.xrTableCell71.StylePriority.UseTextAlignment = false;
			this.xrTableCell71.Text = "시밍,스폿트";
			this.xrTableCell71.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell71.Weight = 0.26562219158631095D;
			// 
			// xrTableCell73
			// 
			this.xrTableCell73.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell73.Dpi = 100F;
			this.xrTableCell73.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell73.Name = "xrTableCell73";
			this.xrTableCell73.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell73.StylePriority.UseBorders = false;
			this.xrTableCell73.StylePriority.UseFont = false;
			this.xrTableCell73.StylePriority.UsePadding = false;
			this.xrTableCell73.StylePriority.UseTextAlignment = false;
			this.xrTableCell73.Text = "도장";
			this.xrTableCell73.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell73.Weight = 0.4814403141643791D;
			// 
			// xrTableCell74
			// 
			this.xrTableCell74.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.xrTableCell74.Dpi = 100F;
			this.xrTableCell74.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell74.Name = "xrTableCell74";
			this.xrTableCell74.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell74.StylePriority.UseBorders = false;
			this.xrTableCell74.StylePriority.UseFont = false;
			this.xrTableCell74.StylePriority.UsePadding = false;
			this.xrTableCell74.StylePriority.UseTextAlignment = false;
			this.xrTableCell74.Text = "출고";
			this.xrTableCell74.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell74.Weight = 0.31542625580937117D;
			// 
			// xrTableRow15
			// 
			this.xrTableRow15.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell77,
            this.cNCT,
            this.xrTableCell80,
            this.cForming,
            this.cSpot,
            this.cPaint,
            this.cOut});
			this.xrTableRow15.Dpi = 100F;
			this.xrTableRow15.Name = "xrTableRow15";
			this.xrTableRow15.Weight = 0.39800860288776645D;
			// 
			// xrTableCell77
			// 
			this.xrTableCell77.Dpi = 100F;
			this.xrTableCell77.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell77.Name = "xrTableCell77";
			this.xrTableCell77.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell77.StylePriority.UseFont = false;
			this.xrTableCell77.StylePriority.UsePadding = false;
			this.xrTableCell77.StylePriority.UseTextAlignment = false;
			this.xrTableCell77.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell77.Weight = 0.29882497436929025D;
			// 
			// cNCT
			// 
			this.cNCT.Dpi = 100F;
			this.cNCT.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.cNCT.Name = "cNCT";
			this.cNCT.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cNCT.StylePriority.UseFont = false;
			this.cNCT.StylePriority.UsePadding = false;
			this.cNCT.StylePriority.UseTextAlignment = false;
			this.cNCT.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cNCT.Weight = 0.36523054693411816D;
			// 
			// xrTableCell80
			// 
			this.xrTableCell80.Dpi = 100F;
			this.xrTableCell80.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.xrTableCell80.Name = "xrTableCell80";
			this.xrTableCell80.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.xrTableCell80.StylePriority.UseFont = false;
			this.xrTableCell80.StylePriority.UsePadding = false;
			this.xrTableCell80.StylePriority.UseTextAlignment = false;
			this.xrTableCell80.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.xrTableCell80.Weight = 0.16601385296287563D;
			// 
			// cForming
			// 
			this.cForming.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.cForming.Dpi = 100F;
			this.cForming.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.cForming.Name = "cForming";
			this.cForming.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cForming.StylePriority.UseBorders = false;
			this.cForming.StylePriority.UseFont = false;
			this.cForming.StylePriority.UsePadding = false;
			this.cForming.StylePriority.UseTextAlignment = false;
			this.cForming.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cForming.Weight = 0.5312443958384753D;
			// 
			// cSpot
			// 
			this.cSpot.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.cSpot.Dpi = 100F;
			this.cSpot.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.cSpot.Name = "cSpot";
			this.cSpot.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cSpot.StylePriority.UseBorders = false;
			this.cSpot.StylePriority.UseFont = false;
			this.cSpot.StylePriority.UsePadding = false;
			this.cSpot.StylePriority.UseTextAlignment = false;
			this.cSpot.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cSpot.Weight = 0.26562219158631095D;
			// 
			// cPaint
			// 
			this.cPaint.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.cPaint.Dpi = 100F;
			this.cPaint.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.cPaint.Name = "cPaint";
			this.cPaint.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cPaint.StylePriority.UseBorders = false;
			this.cPaint.StylePriority.UseFont = false;
			this.cPaint.StylePriority.UsePadding = false;
			this.cPaint.StylePriority.UseTextAlignment = false;
			this.cPaint.Text = "칼라";
			this.cPaint.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cPaint.Weight = 0.4814403141643791D;
			// 
			// cOut
			// 
			this.cOut.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
			this.cOut.Dpi = 100F;
			this.cOut.Font = new System.Drawing.Font("맑은 고딕", 9.75F);
			this.cOut.Name = "cOut";
			this.cOut.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			this.cOut.StylePriority.UseBorders = false;
			this.cOut.StylePriority.UseFont = false;
			this.cOut.StylePriority.UsePadding = false;
			this.cOut.StylePriority.UseTextAlignment = false;
			this.cOut.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
			this.cOut.Weight = 0.31542625580937117D;
			// 
			// MakeOrdBelnenorDoorReport
			// 
			this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.PageHeader,
            this.PageFooter});
			this.ExportOptions.Html.ExportMode = DevExpress.XtraPrinting.HtmlExportMode.SingleFilePageByPage;
			this.ExportOptions.Image.ExportMode = DevExpress.XtraPrinting.ImageExportMode.SingleFilePageByPage;
			this.ExportOptions.MailMessage.ExportMode = DevExpress.XtraPrinting.HtmlExportMode.SingleFilePageByPage;
			this.ExportOptions.Mht.ExportMode = DevExpress.XtraPrinting.HtmlExportMode.SingleFilePageByPage;
			this.ExportOptions.Xlsx.ExportMode = DevExpress.XtraPrinting.XlsxExportMode.SingleFilePageByPage;
			this.Margins = new System.Drawing.Printing.Margins(51, 45, 70, 50);
			this.PageHeight = 1169;
			this.PageWidth = 827;
			this.PaperKind = System.Drawing.Printing.PaperKind.A4;
			this.Version = "15.2";
			((System.ComponentModel.ISupportInitialize)(this.xrTable4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable20)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xrTable5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
