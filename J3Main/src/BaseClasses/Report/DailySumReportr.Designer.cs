namespace J3Main.BaseClasses.Report
{
    partial class DailySumReportr
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.buyTable_D = new DevExpress.XtraReports.UI.XRTable();
            this.xrTbRow = new DevExpress.XtraReports.UI.XRTableRow();
            this.d_cname = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_sale = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_dc = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_cash = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_bank = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_card = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_bill = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_totrecv = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_sangge = new DevExpress.XtraReports.UI.XRTableCell();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            this.lblDate = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblOffices = new DevExpress.XtraReports.UI.XRLabel();
            this.buyTable_Report = new DevExpress.XtraReports.UI.DetailReportBand();
            this.Detail1 = new DevExpress.XtraReports.UI.DetailBand();
            this.GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.buyTable_H = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            this.ph_cname = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_sale = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_dc = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_cash = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_bank = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_card = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_bill = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_totrecv = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_sangge = new DevExpress.XtraReports.UI.XRTableCell();
            this.saleTable_Report = new DevExpress.XtraReports.UI.DetailReportBand();
            this.Detail2 = new DevExpress.XtraReports.UI.DetailBand();
            this.saleTable_D = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
            this.d_cname2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_sale2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_dc2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_cash2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_bank2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_card2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_bill2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_totrecv2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_sangge2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.GroupHeader2 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.saleTable_H = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            this.ph_cname2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_sale2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_dc2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_cash2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_bank2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_card2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_bill2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_totrecv2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_sangge2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            this.txtLastdayBank = new DevExpress.XtraReports.UI.XRLabel();
            this.txtLastdayArrear = new DevExpress.XtraReports.UI.XRLabel();
            this.xrPanel1 = new DevExpress.XtraReports.UI.XRPanel();
            this.txtAllCash = new DevExpress.XtraReports.UI.XRLabel();
            this.txtAllBank = new DevExpress.XtraReports.UI.XRLabel();
            this.txtAllUnpaid = new DevExpress.XtraReports.UI.XRLabel();
            this.txtAllArrear = new DevExpress.XtraReports.UI.XRLabel();
            this.txtLastdayUnpaid = new DevExpress.XtraReports.UI.XRLabel();
            this.txtThedayUnpaid = new DevExpress.XtraReports.UI.XRLabel();
            this.txtThedayArrear = new DevExpress.XtraReports.UI.XRLabel();
            this.txtThedayBank = new DevExpress.XtraReports.UI.XRLabel();
            this.txtThedayCash = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel10 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel11 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel12 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel13 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel8 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel9 = new DevExpress.XtraReports.UI.XRLabel();
            this.txtLastdayCash = new DevExpress.XtraReports.UI.XRLabel();
            this.xrPanel2 = new DevExpress.XtraReports.UI.XRPanel();
            this.incomeTable_Report = new DevExpress.XtraReports.UI.DetailReportBand();
            this.Detail3 = new DevExpress.XtraReports.UI.DetailBand();
            this.xrTable2 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow5 = new DevExpress.XtraReports.UI.XRTableRow();
            this.income_acntname = new DevExpress.XtraReports.UI.XRTableCell();
            this.income_1_d = new DevExpress.XtraReports.UI.XRTableCell();
            this.income_cash = new DevExpress.XtraReports.UI.XRTableCell();
            this.income_bank = new DevExpress.XtraReports.UI.XRTableCell();
            this.income_card = new DevExpress.XtraReports.UI.XRTableCell();
            this.income_tot = new DevExpress.XtraReports.UI.XRTableCell();
            this.income_2_d = new DevExpress.XtraReports.UI.XRTableCell();
            this.GroupHeader3 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.xrTable1 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow();
            this.income_acntname_H = new DevExpress.XtraReports.UI.XRTableCell();
            this.income_1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.income_cash_H = new DevExpress.XtraReports.UI.XRTableCell();
            this.income_bank_H = new DevExpress.XtraReports.UI.XRTableCell();
            this.income_card_H = new DevExpress.XtraReports.UI.XRTableCell();
            this.income_tot_H = new DevExpress.XtraReports.UI.XRTableCell();
            this.income_2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.outlayTable_Report = new DevExpress.XtraReports.UI.DetailReportBand();
            this.Detail4 = new DevExpress.XtraReports.UI.DetailBand();
            this.xrTable3 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            this.outlay_acntname = new DevExpress.XtraReports.UI.XRTableCell();
            this.outlay_1_d = new DevExpress.XtraReports.UI.XRTableCell();
            this.outlay_cash = new DevExpress.XtraReports.UI.XRTableCell();
            this.outlay_bank = new DevExpress.XtraReports.UI.XRTableCell();
            this.outlay_card = new DevExpress.XtraReports.UI.XRTableCell();
            this.outlay_tot = new DevExpress.XtraReports.UI.XRTableCell();
            this.outlay_2_d = new DevExpress.XtraReports.UI.XRTableCell();
            this.GroupHeader4 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.xrTable4 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow7 = new DevExpress.XtraReports.UI.XRTableRow();
            this.outlay_acntname_H = new DevExpress.XtraReports.UI.XRTableCell();
            this.outlay_1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.outlay_cash_H = new DevExpress.XtraReports.UI.XRTableCell();
            this.outlay_bank_H = new DevExpress.XtraReports.UI.XRTableCell();
            this.outlay_card_H = new DevExpress.XtraReports.UI.XRTableCell();
            this.outlay_tot_H = new DevExpress.XtraReports.UI.XRTableCell();
            this.outlay_2_H = new DevExpress.XtraReports.UI.XRTableCell();
            this.GroupFooter1 = new DevExpress.XtraReports.UI.GroupFooterBand();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.txtPrintDate = new DevExpress.XtraReports.UI.XRLabel();
            this.xrPageInfo1 = new DevExpress.XtraReports.UI.XRPageInfo();
            this.GroupFooter2 = new DevExpress.XtraReports.UI.GroupFooterBand();
            this.xrPanel3 = new DevExpress.XtraReports.UI.XRPanel();
            this.xrPanel4 = new DevExpress.XtraReports.UI.XRPanel();
            this.xrCrossBandBox1 = new DevExpress.XtraReports.UI.XRCrossBandBox();
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.lblPHOffices = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabel14 = new DevExpress.XtraReports.UI.XRLabel();
            this.lblPHDate = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this.buyTable_D)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buyTable_H)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.saleTable_D)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.saleTable_H)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.Detail.Dpi = 100F;
            this.Detail.HeightF = 0F;
            this.Detail.MultiColumn.Mode = DevExpress.XtraReports.UI.MultiColumnMode.UseColumnCount;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.StylePriority.UseBorders = false;
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // buyTable_D
            // 
            this.buyTable_D.BorderColor = System.Drawing.Color.Silver;
            this.buyTable_D.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.buyTable_D.Dpi = 100F;
            this.buyTable_D.LocationFloat = new DevExpress.Utils.PointFloat(2.083618F, 0F);
            this.buyTable_D.Name = "buyTable_D";
            this.buyTable_D.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTbRow});
            this.buyTable_D.SizeF = new System.Drawing.SizeF(1096.916F, 25F);
            this.buyTable_D.StylePriority.UseBorderColor = false;
            this.buyTable_D.StylePriority.UseBorders = false;
            // 
            // xrTbRow
            // 
            this.xrTbRow.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTbRow.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.d_cname,
            this.d_sale,
            this.d_dc,
            this.d_cash,
            this.d_bank,
            this.d_card,
            this.d_bill,
            this.d_totrecv,
            this.d_sangge});
            this.xrTbRow.Dpi = 100F;
            this.xrTbRow.Name = "xrTbRow";
            this.xrTbRow.StylePriority.UseBorders = false;
            this.xrTbRow.Weight = 2.4615384615384617D;
            // 
            // d_cname
            // 
            this.d_cname.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_cname.Dpi = 100F;
            this.d_cname.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_cname.Name = "d_cname";
            this.d_cname.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.d_cname.StylePriority.UseBorders = false;
            this.d_cname.StylePriority.UseFont = false;
            this.d_cname.StylePriority.UsePadding = false;
            this.d_cname.StylePriority.UseTextAlignment = false;
            this.d_cname.Text = "d_cname";
            this.d_cname.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.d_cname.Weight = 3.332171266520254D;
            // 
            // d_sale
            // 
            this.d_sale.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_sale.Dpi = 100F;
            this.d_sale.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_sale.Name = "d_sale";
            this.d_sale.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_sale.StylePriority.UseBorders = false;
            this.d_sale.StylePriority.UseFont = false;
            this.d_sale.StylePriority.UsePadding = false;
            this.d_sale.StylePriority.UseTextAlignment = false;
            this.d_sale.Text = "d_sale";
            this.d_sale.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_sale.Weight = 0.006176884410343202D;
            // 
            // d_dc
            // 
            this.d_dc.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_dc.Dpi = 100F;
            this.d_dc.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_dc.Name = "d_dc";
            this.d_dc.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_dc.StylePriority.UseBorders = false;
            this.d_dc.StylePriority.UseFont = false;
            this.d_dc.StylePriority.UsePadding = false;
            this.d_dc.StylePriority.UseTextAlignment = false;
            this.d_dc.Text = "d_dc";
            this.d_dc.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_dc.Weight = 0.012353391813581274D;
            // 
            // d_cash
            // 
            this.d_cash.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_cash.Dpi = 100F;
            this.d_cash.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_cash.Name = "d_cash";
            this.d_cash.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_cash.StylePriority.UseBorders = false;
            this.d_cash.StylePriority.UseFont = false;
            this.d_cash.StylePriority.UsePadding = false;
            this.d_cash.StylePriority.UseTextAlignment = false;
            this.d_cash.Text = "d_cash";
            this.d_cash.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_cash.Weight = 0.0061768844103431975D;
            // 
            // d_bank
            // 
            this.d_bank.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_bank.Dpi = 100F;
            this.d_bank.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_bank.Name = "d_bank";
            this.d_bank.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_bank.StylePriority.UseBorders = false;
            this.d_bank.StylePriority.UseFont = false;
            this.d_bank.StylePriority.UsePadding = false;
            this.d_bank.StylePriority.UseTextAlignment = false;
            this.d_bank.Text = "d_bank";
            this.d_bank.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_bank.Weight = 0.0061768844103431975D;
            // 
            // d_card
            // 
            this.d_card.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_card.Dpi = 100F;
            this.d_card.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_card.Name = "d_card";
            this.d_card.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_card.StylePriority.UseBorders = false;
            this.d_card.StylePriority.UseFont = false;
            this.d_card.StylePriority.UsePadding = false;
            this.d_card.StylePriority.UseTextAlignment = false;
            this.d_card.Text = "d_card";
            this.d_card.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_card.Weight = 0.0061768844103431975D;
            // 
            // d_bill
            // 
            this.d_bill.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_bill.Dpi = 100F;
            this.d_bill.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_bill.Name = "d_bill";
            this.d_bill.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_bill.StylePriority.UseBorders = false;
            this.d_bill.StylePriority.UseFont = false;
            this.d_bill.StylePriority.UsePadding = false;
            this.d_bill.StylePriority.UseTextAlignment = false;
            this.d_bill.Text = "d_bill";
            this.d_bill.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_bill.Weight = 0.0061768844103431975D;
            // 
            // d_totrecv
            // 
            this.d_totrecv.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_totrecv.Dpi = 100F;
            this.d_totrecv.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_totrecv.Name = "d_totrecv";
            this.d_totrecv.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_totrecv.StylePriority.UseBorders = false;
            this.d_totrecv.StylePriority.UseFont = false;
            this.d_totrecv.StylePriority.UsePadding = false;
            this.d_totrecv.StylePriority.UseTextAlignment = false;
            this.d_totrecv.Text = "d_totrecv";
            this.d_totrecv.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_totrecv.Weight = 0.0061768844103431975D;
            // 
            // d_sangge
            // 
            this.d_sangge.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_sangge.Dpi = 100F;
            this.d_sangge.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_sangge.Name = "d_sangge";
            this.d_sangge.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_sangge.StylePriority.UseBorders = false;
            this.d_sangge.StylePriority.UseFont = false;
            this.d_sangge.StylePriority.UsePadding = false;
            this.d_sangge.StylePriority.UseTextAlignment = false;
            this.d_sangge.Text = "d_sangge";
            this.d_sangge.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_sangge.Weight = 0.006176884410343201D;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 100F;
            this.TopMargin.HeightF = 20F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 100F;
            this.BottomMargin.HeightF = 20F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // ReportHeader
            // 
            this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblDate,
            this.xrLabel1,
            this.lblOffices});
            this.ReportHeader.Dpi = 100F;
            this.ReportHeader.HeightF = 53.125F;
            this.ReportHeader.Name = "ReportHeader";
            // 
            // lblDate
            // 
            this.lblDate.Dpi = 100F;
            this.lblDate.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.lblDate.LocationFloat = new DevExpress.Utils.PointFloat(2.083588F, 27.08333F);
            this.lblDate.Name = "lblDate";
            this.lblDate.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.lblDate.SizeF = new System.Drawing.SizeF(1099.916F, 26.04166F);
            this.lblDate.StylePriority.UseFont = false;
            this.lblDate.StylePriority.UseTextAlignment = false;
            this.lblDate.Text = "(  일자 : 2017-03-14  )";
            this.lblDate.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel1
            // 
            this.xrLabel1.Dpi = 100F;
            this.xrLabel1.Font = new System.Drawing.Font("굴림", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(1.999982F, 0F);
            this.xrLabel1.Name = "xrLabel1";
            this.xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel1.SizeF = new System.Drawing.SizeF(1100F, 27.08334F);
            this.xrLabel1.StylePriority.UseFont = false;
            this.xrLabel1.StylePriority.UseTextAlignment = false;
            this.xrLabel1.Text = "일 계 표";
            this.xrLabel1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblOffices
            // 
            this.lblOffices.Dpi = 100F;
            this.lblOffices.LocationFloat = new DevExpress.Utils.PointFloat(1.999982F, 27.08333F);
            this.lblOffices.Name = "lblOffices";
            this.lblOffices.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.lblOffices.SizeF = new System.Drawing.SizeF(190.625F, 26.04167F);
            this.lblOffices.Text = "lblOffices";
            // 
            // buyTable_Report
            // 
            this.buyTable_Report.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail1,
            this.GroupHeader1});
            this.buyTable_Report.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.buyTable_Report.Dpi = 100F;
            this.buyTable_Report.Level = 0;
            this.buyTable_Report.Name = "buyTable_Report";
            // 
            // Detail1
            // 
            this.Detail1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.Detail1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.buyTable_D});
            this.Detail1.Dpi = 100F;
            this.Detail1.HeightF = 25F;
            this.Detail1.Name = "Detail1";
            this.Detail1.StylePriority.UseBorders = false;
            // 
            // GroupHeader1
            // 
            this.GroupHeader1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.buyTable_H});
            this.GroupHeader1.Dpi = 100F;
            this.GroupHeader1.HeightF = 25F;
            this.GroupHeader1.Name = "GroupHeader1";
            this.GroupHeader1.RepeatEveryPage = true;
            // 
            // buyTable_H
            // 
            this.buyTable_H.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.buyTable_H.Dpi = 100F;
            this.buyTable_H.LocationFloat = new DevExpress.Utils.PointFloat(2.083618F, 0F);
            this.buyTable_H.Name = "buyTable_H";
            this.buyTable_H.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow1});
            this.buyTable_H.SizeF = new System.Drawing.SizeF(1096.916F, 25F);
            this.buyTable_H.StylePriority.UseBorders = false;
            // 
            // xrTableRow1
            // 
            this.xrTableRow1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.xrTableRow1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.ph_cname,
            this.ph_sale,
            this.ph_dc,
            this.ph_cash,
            this.ph_bank,
            this.ph_card,
            this.ph_bill,
            this.ph_totrecv,
            this.ph_sangge});
            this.xrTableRow1.Dpi = 100F;
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.StylePriority.UseBackColor = false;
            this.xrTableRow1.StylePriority.UseBorders = false;
            this.xrTableRow1.Weight = 2.4615384615384617D;
            // 
            // ph_cname
            // 
            this.ph_cname.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_cname.Dpi = 100F;
            this.ph_cname.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_cname.Name = "ph_cname";
            this.ph_cname.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.ph_cname.StylePriority.UseBorders = false;
            this.ph_cname.StylePriority.UseFont = false;
            this.ph_cname.StylePriority.UsePadding = false;
            this.ph_cname.StylePriority.UseTextAlignment = false;
            this.ph_cname.Text = J3Main.Properties.Resources.Str00624;
            this.ph_cname.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_cname.Weight = 3.332170512506043D;
            // 
            // ph_sale
            // 
            this.ph_sale.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_sale.Dpi = 100F;
            this.ph_sale.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_sale.Name = "ph_sale";
            this.ph_sale.StylePriority.UseBorders = false;
            this.ph_sale.StylePriority.UseFont = false;
            this.ph_sale.StylePriority.UseTextAlignment = false;
            this.ph_sale.Text = J3Main.Properties.Resources.Str00623;
            this.ph_sale.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_sale.Weight = 0.012353768820686398D;
            // 
            // ph_dc
            // 
            this.ph_dc.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_dc.Dpi = 100F;
            this.ph_dc.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_dc.Name = "ph_dc";
            this.ph_dc.StylePriority.UseBorders = false;
            this.ph_dc.StylePriority.UseFont = false;
            this.ph_dc.StylePriority.UseTextAlignment = false;
            this.ph_dc.Text = J3Main.Properties.Resources.Str00625;
            this.ph_dc.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_dc.Weight = 0.012353768820686398D;
            // 
            // ph_cash
            // 
            this.ph_cash.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_cash.Dpi = 100F;
            this.ph_cash.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_cash.Name = "ph_cash";
            this.ph_cash.StylePriority.UseBorders = false;
            this.ph_cash.StylePriority.UseFont = false;
            this.ph_cash.StylePriority.UseTextAlignment = false;
            this.ph_cash.Text = J3Main.Properties.Resources.Str00608;
            this.ph_cash.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_cash.Weight = 0.0061768844103431975D;
            // 
            // ph_bank
            // 
            this.ph_bank.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_bank.Dpi = 100F;
            this.ph_bank.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_bank.Name = "ph_bank";
            this.ph_bank.StylePriority.UseBorders = false;
            this.ph_bank.StylePriority.UseFont = false;
            this.ph_bank.StylePriority.UseTextAlignment = false;
            this.ph_bank.Text = J3Main.Properties.Resources.Str00626;
            this.ph_bank.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_bank.Weight = 0.0061768844103431975D;
            // 
            // ph_card
            // 
            this.ph_card.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_card.Dpi = 100F;
            this.ph_card.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_card.Name = "ph_card";
            this.ph_card.StylePriority.UseBorders = false;
            this.ph_card.StylePriority.UseFont = false;
            this.ph_card.StylePriority.UseTextAlignment = false;
            this.ph_card.Text = J3Main.Properties.Resources.Str00630;
            this.ph_card.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_card.Weight = 0.0061768844103431975D;
            // 
            // ph_bill
            // 
            this.ph_bill.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_bill.Dpi = 100F;
            this.ph_bill.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_bill.Name = "ph_bill";
            this.ph_bill.StylePriority.UseBorders = false;
            this.ph_bill.StylePriority.UseFont = false;
            this.ph_bill.StylePriority.UseTextAlignment = false;
            this.ph_bill.Text = J3Main.Properties.Resources.Str00627;
            this.ph_bill.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_bill.Weight = 0.0061768844103431975D;
            // 
            // ph_totrecv
            // 
            this.ph_totrecv.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_totrecv.Dpi = 100F;
            this.ph_totrecv.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_totrecv.Name = "ph_totrecv";
            this.ph_totrecv.StylePriority.UseBorders = false;
            this.ph_totrecv.StylePriority.UseFont = false;
            this.ph_totrecv.StylePriority.UseTextAlignment = false;
            this.ph_totrecv.Text = J3Main.Properties.Resources.Str00628;
            this.ph_totrecv.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_totrecv.Weight = 0.0061768844103431975D;
            // 
            // ph_sangge
            // 
            this.ph_sangge.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_sangge.Dpi = 100F;
            this.ph_sangge.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_sangge.Name = "ph_sangge";
            this.ph_sangge.StylePriority.UseBorders = false;
            this.ph_sangge.StylePriority.UseFont = false;
            this.ph_sangge.StylePriority.UseTextAlignment = false;
            this.ph_sangge.Text = J3Main.Properties.Resources.Str00629;
            this.ph_sangge.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_sangge.Weight = 0.006176884410343204D;
            // 
            // saleTable_Report
            // 
            this.saleTable_Report.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail2,
            this.GroupHeader2});
            this.saleTable_Report.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.saleTable_Report.Dpi = 100F;
            this.saleTable_Report.Level = 1;
            this.saleTable_Report.Name = "saleTable_Report";
            // 
            // Detail2
            // 
            this.Detail2.BorderColor = System.Drawing.Color.Silver;
            this.Detail2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.Detail2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.saleTable_D});
            this.Detail2.Dpi = 100F;
            this.Detail2.HeightF = 25F;
            this.Detail2.Name = "Detail2";
            this.Detail2.StylePriority.UseBorderColor = false;
            this.Detail2.StylePriority.UseBorders = false;
            // 
            // saleTable_D
            // 
            this.saleTable_D.Dpi = 100F;
            this.saleTable_D.LocationFloat = new DevExpress.Utils.PointFloat(2.083618F, 0F);
            this.saleTable_D.Name = "saleTable_D";
            this.saleTable_D.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow3});
            this.saleTable_D.SizeF = new System.Drawing.SizeF(1096.916F, 25F);
            // 
            // xrTableRow3
            // 
            this.xrTableRow3.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.d_cname2,
            this.d_sale2,
            this.d_dc2,
            this.d_cash2,
            this.d_bank2,
            this.d_card2,
            this.d_bill2,
            this.d_totrecv2,
            this.d_sangge2});
            this.xrTableRow3.Dpi = 100F;
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.StylePriority.UseBorders = false;
            this.xrTableRow3.Weight = 2.4615384615384617D;
            // 
            // d_cname2
            // 
            this.d_cname2.BorderColor = System.Drawing.Color.Silver;
            this.d_cname2.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_cname2.Dpi = 100F;
            this.d_cname2.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_cname2.Name = "d_cname2";
            this.d_cname2.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.d_cname2.StylePriority.UseBorderColor = false;
            this.d_cname2.StylePriority.UseBorders = false;
            this.d_cname2.StylePriority.UseFont = false;
            this.d_cname2.StylePriority.UsePadding = false;
            this.d_cname2.StylePriority.UseTextAlignment = false;
            this.d_cname2.Text = "d_cname";
            this.d_cname2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.d_cname2.Weight = 3.3321708895131485D;
            // 
            // d_sale2
            // 
            this.d_sale2.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_sale2.Dpi = 100F;
            this.d_sale2.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_sale2.Name = "d_sale2";
            this.d_sale2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_sale2.StylePriority.UseBorders = false;
            this.d_sale2.StylePriority.UseFont = false;
            this.d_sale2.StylePriority.UsePadding = false;
            this.d_sale2.StylePriority.UseTextAlignment = false;
            this.d_sale2.Text = "d_sale";
            this.d_sale2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_sale2.Weight = 0.00617726141744832D;
            // 
            // d_dc2
            // 
            this.d_dc2.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_dc2.Dpi = 100F;
            this.d_dc2.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_dc2.Name = "d_dc2";
            this.d_dc2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_dc2.StylePriority.UseBorders = false;
            this.d_dc2.StylePriority.UseFont = false;
            this.d_dc2.StylePriority.UsePadding = false;
            this.d_dc2.StylePriority.UseTextAlignment = false;
            this.d_dc2.Text = "0,0";
            this.d_dc2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_dc2.Weight = 0.012353391813581277D;
            // 
            // d_cash2
            // 
            this.d_cash2.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_cash2.Dpi = 100F;
            this.d_cash2.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_cash2.Name = "d_cash2";
            this.d_cash2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_cash2.StylePriority.UseBorders = false;
            this.d_cash2.StylePriority.UseFont = false;
            this.d_cash2.StylePriority.UsePadding = false;
            this.d_cash2.StylePriority.UseTextAlignment = false;
            this.d_cash2.Text = "d_cash";
            this.d_cash2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_cash2.Weight = 0.0061768844103431975D;
            // 
            // d_bank2
            // 
            this.d_bank2.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_bank2.Dpi = 100F;
            this.d_bank2.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_bank2.Name = "d_bank2";
            this.d_bank2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_bank2.StylePriority.UseBorders = false;
            this.d_bank2.StylePriority.UseFont = false;
            this.d_bank2.StylePriority.UsePadding = false;
            this.d_bank2.StylePriority.UseTextAlignment = false;
            this.d_bank2.Text = "d_bank";
            this.d_bank2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_bank2.Weight = 0.0061768844103431975D;
            // 
            // d_card2
            // 
            this.d_card2.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_card2.Dpi = 100F;
            this.d_card2.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_card2.Name = "d_card2";
            this.d_card2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_card2.StylePriority.UseBorders = false;
            this.d_card2.StylePriority.UseFont = false;
            this.d_card2.StylePriority.UsePadding = false;
            this.d_card2.StylePriority.UseTextAlignment = false;
            this.d_card2.Text = "d_card";
            this.d_card2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_card2.Weight = 0.0061768844103431975D;
            // 
            // d_bill2
            // 
            this.d_bill2.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_bill2.Dpi = 100F;
            this.d_bill2.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_bill2.Name = "d_bill2";
            this.d_bill2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_bill2.StylePriority.UseBorders = false;
            this.d_bill2.StylePriority.UseFont = false;
            this.d_bill2.StylePriority.UsePadding = false;
            this.d_bill2.StylePriority.UseTextAlignment = false;
            this.d_bill2.Text = "d_bill";
            this.d_bill2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_bill2.Weight = 0.0061768844103431975D;
            // 
            // d_totrecv2
            // 
            this.d_totrecv2.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_totrecv2.Dpi = 100F;
            this.d_totrecv2.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_totrecv2.Name = "d_totrecv2";
            this.d_totrecv2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_totrecv2.StylePriority.UseBorders = false;
            this.d_totrecv2.StylePriority.UseFont = false;
            this.d_totrecv2.StylePriority.UsePadding = false;
            this.d_totrecv2.StylePriority.UseTextAlignment = false;
            this.d_totrecv2.Text = "d_totrecv";
            this.d_totrecv2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_totrecv2.Weight = 0.006176884410343202D;
            // 
            // d_sangge2
            // 
            this.d_sangge2.BorderColor = System.Drawing.Color.Silver;
            this.d_sangge2.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.d_sangge2.Dpi = 100F;
            this.d_sangge2.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.d_sangge2.Name = "d_sangge2";
            this.d_sangge2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_sangge2.StylePriority.UseBorderColor = false;
            this.d_sangge2.StylePriority.UseBorders = false;
            this.d_sangge2.StylePriority.UseFont = false;
            this.d_sangge2.StylePriority.UsePadding = false;
            this.d_sangge2.StylePriority.UseTextAlignment = false;
            this.d_sangge2.Text = "d_sangge";
            this.d_sangge2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_sangge2.Weight = 0.006176884410343204D;
            // 
            // GroupHeader2
            // 
            this.GroupHeader2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.saleTable_H});
            this.GroupHeader2.Dpi = 100F;
            this.GroupHeader2.HeightF = 25F;
            this.GroupHeader2.Name = "GroupHeader2";
            this.GroupHeader2.RepeatEveryPage = true;
            // 
            // saleTable_H
            // 
            this.saleTable_H.Dpi = 100F;
            this.saleTable_H.LocationFloat = new DevExpress.Utils.PointFloat(2.083618F, 0F);
            this.saleTable_H.Name = "saleTable_H";
            this.saleTable_H.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow2});
            this.saleTable_H.SizeF = new System.Drawing.SizeF(1096.916F, 25F);
            // 
            // xrTableRow2
            // 
            this.xrTableRow2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.xrTableRow2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.ph_cname2,
            this.ph_sale2,
            this.ph_dc2,
            this.ph_cash2,
            this.ph_bank2,
            this.ph_card2,
            this.ph_bill2,
            this.ph_totrecv2,
            this.ph_sangge2});
            this.xrTableRow2.Dpi = 100F;
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.StylePriority.UseBackColor = false;
            this.xrTableRow2.StylePriority.UseBorders = false;
            this.xrTableRow2.Weight = 2.4615384615384617D;
            // 
            // ph_cname2
            // 
            this.ph_cname2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_cname2.Dpi = 100F;
            this.ph_cname2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_cname2.Name = "ph_cname2";
            this.ph_cname2.StylePriority.UseBorders = false;
            this.ph_cname2.StylePriority.UseFont = false;
            this.ph_cname2.StylePriority.UseTextAlignment = false;
            this.ph_cname2.Text = J3Main.Properties.Resources.Str00635;
            this.ph_cname2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_cname2.Weight = 3.3321712665202536D;
            // 
            // ph_sale2
            // 
            this.ph_sale2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_sale2.Dpi = 100F;
            this.ph_sale2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_sale2.Name = "ph_sale2";
            this.ph_sale2.StylePriority.UseBorders = false;
            this.ph_sale2.StylePriority.UseFont = false;
            this.ph_sale2.StylePriority.UseTextAlignment = false;
            this.ph_sale2.Text = J3Main.Properties.Resources.Str01380;
            this.ph_sale2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_sale2.Weight = 0.006176884410343202D;
            // 
            // ph_dc2
            // 
            this.ph_dc2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_dc2.Dpi = 100F;
            this.ph_dc2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_dc2.Name = "ph_dc2";
            this.ph_dc2.StylePriority.UseBorders = false;
            this.ph_dc2.StylePriority.UseFont = false;
            this.ph_dc2.StylePriority.UseTextAlignment = false;
            this.ph_dc2.Text = J3Main.Properties.Resources.Str00625;
            this.ph_dc2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_dc2.Weight = 0.012353391813581274D;
            // 
            // ph_cash2
            // 
            this.ph_cash2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_cash2.Dpi = 100F;
            this.ph_cash2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_cash2.Name = "ph_cash2";
            this.ph_cash2.StylePriority.UseBorders = false;
            this.ph_cash2.StylePriority.UseFont = false;
            this.ph_cash2.StylePriority.UseTextAlignment = false;
            this.ph_cash2.Text = J3Main.Properties.Resources.Str00638;
            this.ph_cash2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_cash2.Weight = 0.0061768844103431975D;
            // 
            // ph_bank2
            // 
            this.ph_bank2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_bank2.Dpi = 100F;
            this.ph_bank2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_bank2.Name = "ph_bank2";
            this.ph_bank2.StylePriority.UseBorders = false;
            this.ph_bank2.StylePriority.UseFont = false;
            this.ph_bank2.StylePriority.UseTextAlignment = false;
            this.ph_bank2.Text = J3Main.Properties.Resources.Str00637;
            this.ph_bank2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_bank2.Weight = 0.0061768844103431975D;
            // 
            // ph_card2
            // 
            this.ph_card2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_card2.Dpi = 100F;
            this.ph_card2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_card2.Name = "ph_card2";
            this.ph_card2.StylePriority.UseBorders = false;
            this.ph_card2.StylePriority.UseFont = false;
            this.ph_card2.StylePriority.UseTextAlignment = false;
            this.ph_card2.Text = J3Main.Properties.Resources.Str00639;
            this.ph_card2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_card2.Weight = 0.0061768844103431975D;
            // 
            // ph_bill2
            // 
            this.ph_bill2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_bill2.Dpi = 100F;
            this.ph_bill2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_bill2.Name = "ph_bill2";
            this.ph_bill2.StylePriority.UseBorders = false;
            this.ph_bill2.StylePriority.UseFont = false;
            this.ph_bill2.StylePriority.UseTextAlignment = false;
            this.ph_bill2.Text = J3Main.Properties.Resources.Str00640;
            this.ph_bill2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_bill2.Weight = 0.0061768844103431975D;
            // 
            // ph_totrecv2
            // 
            this.ph_totrecv2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_totrecv2.Dpi = 100F;
            this.ph_totrecv2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_totrecv2.Name = "ph_totrecv2";
            this.ph_totrecv2.StylePriority.UseBorders = false;
            this.ph_totrecv2.StylePriority.UseFont = false;
            this.ph_totrecv2.StylePriority.UseTextAlignment = false;
            this.ph_totrecv2.Text = J3Main.Properties.Resources.Str00641;
            this.ph_totrecv2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_totrecv2.Weight = 0.0061768844103431975D;
            // 
            // ph_sangge2
            // 
            this.ph_sangge2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.ph_sangge2.Dpi = 100F;
            this.ph_sangge2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.ph_sangge2.Name = "ph_sangge2";
            this.ph_sangge2.StylePriority.UseBorders = false;
            this.ph_sangge2.StylePriority.UseFont = false;
            this.ph_sangge2.StylePriority.UseTextAlignment = false;
            this.ph_sangge2.Text = J3Main.Properties.Resources.Str00629;
            this.ph_sangge2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_sangge2.Weight = 0.006176884410343201D;
            // 
            // xrLabel5
            // 
            this.xrLabel5.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel5.Dpi = 100F;
            this.xrLabel5.Font = new System.Drawing.Font("굴림체", 9.75F);
            this.xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(2.083439F, 107.375F);
            this.xrLabel5.Name = "xrLabel5";
            this.xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel5.SizeF = new System.Drawing.SizeF(72.87498F, 24.47911F);
            this.xrLabel5.StylePriority.UseBorders = false;
            this.xrLabel5.StylePriority.UseFont = false;
            this.xrLabel5.StylePriority.UseTextAlignment = false;
            this.xrLabel5.Text = "당일미수:";
            this.xrLabel5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel4
            // 
            this.xrLabel4.BorderColor = System.Drawing.Color.Black;
            this.xrLabel4.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel4.Dpi = 100F;
            this.xrLabel4.Font = new System.Drawing.Font("굴림체", 9.75F);
            this.xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(2.083344F, 80.29169F);
            this.xrLabel4.Name = "xrLabel4";
            this.xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel4.SizeF = new System.Drawing.SizeF(72.875F, 27.08333F);
            this.xrLabel4.StylePriority.UseBorderColor = false;
            this.xrLabel4.StylePriority.UseBorders = false;
            this.xrLabel4.StylePriority.UseFont = false;
            this.xrLabel4.StylePriority.UseTextAlignment = false;
            this.xrLabel4.Text = "당일미불:";
            this.xrLabel4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel3
            // 
            this.xrLabel3.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel3.Dpi = 100F;
            this.xrLabel3.Font = new System.Drawing.Font("굴림체", 9.75F);
            this.xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(1.999991F, 53.20833F);
            this.xrLabel3.Name = "xrLabel3";
            this.xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel3.SizeF = new System.Drawing.SizeF(72.95834F, 27.08333F);
            this.xrLabel3.StylePriority.UseBorders = false;
            this.xrLabel3.StylePriority.UseFont = false;
            this.xrLabel3.StylePriority.UseTextAlignment = false;
            this.xrLabel3.Text = "당일통장:";
            this.xrLabel3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel2
            // 
            this.xrLabel2.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel2.Dpi = 100F;
            this.xrLabel2.Font = new System.Drawing.Font("굴림체", 9.75F);
            this.xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(2.083343F, 26.12498F);
            this.xrLabel2.Name = "xrLabel2";
            this.xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel2.SizeF = new System.Drawing.SizeF(72.87499F, 27.08333F);
            this.xrLabel2.StylePriority.UseBorders = false;
            this.xrLabel2.StylePriority.UseFont = false;
            this.xrLabel2.StylePriority.UseTextAlignment = false;
            this.xrLabel2.Text = "당일현금:";
            this.xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // txtLastdayBank
            // 
            this.txtLastdayBank.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.txtLastdayBank.Dpi = 100F;
            this.txtLastdayBank.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtLastdayBank.LocationFloat = new DevExpress.Utils.PointFloat(378.4791F, 50.60084F);
            this.txtLastdayBank.Name = "txtLastdayBank";
            this.txtLastdayBank.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtLastdayBank.SizeF = new System.Drawing.SizeF(150F, 27.08664F);
            this.txtLastdayBank.StylePriority.UseBorders = false;
            this.txtLastdayBank.StylePriority.UseFont = false;
            this.txtLastdayBank.StylePriority.UseTextAlignment = false;
            this.txtLastdayBank.Text = "txtLastdayBank";
            this.txtLastdayBank.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // txtLastdayArrear
            // 
            this.txtLastdayArrear.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.txtLastdayArrear.Dpi = 100F;
            this.txtLastdayArrear.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtLastdayArrear.LocationFloat = new DevExpress.Utils.PointFloat(378.4791F, 104.7741F);
            this.txtLastdayArrear.Name = "txtLastdayArrear";
            this.txtLastdayArrear.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtLastdayArrear.SizeF = new System.Drawing.SizeF(150F, 27.08F);
            this.txtLastdayArrear.StylePriority.UseBorders = false;
            this.txtLastdayArrear.StylePriority.UseFont = false;
            this.txtLastdayArrear.StylePriority.UseTextAlignment = false;
            this.txtLastdayArrear.Text = "txtLastdayArrear";
            this.txtLastdayArrear.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrPanel1
            // 
            this.xrPanel1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrPanel1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.txtAllCash,
            this.txtAllBank,
            this.txtAllUnpaid,
            this.txtAllArrear,
            this.txtLastdayUnpaid,
            this.txtThedayUnpaid,
            this.txtThedayArrear,
            this.txtThedayBank,
            this.txtThedayCash,
            this.xrLabel10,
            this.xrLabel11,
            this.xrLabel12,
            this.xrLabel13,
            this.xrLabel6,
            this.xrLabel7,
            this.xrLabel8,
            this.xrLabel9,
            this.txtLastdayCash,
            this.xrLabel2,
            this.txtLastdayBank,
            this.xrLabel3,
            this.xrLabel4,
            this.txtLastdayArrear,
            this.xrLabel5,
            this.xrPanel2});
            this.xrPanel1.Dpi = 100F;
            this.xrPanel1.KeepTogether = false;
            this.xrPanel1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrPanel1.Name = "xrPanel1";
            this.xrPanel1.SizeF = new System.Drawing.SizeF(1099F, 133.3334F);
            this.xrPanel1.StylePriority.UseBorders = false;
            // 
            // txtAllCash
            // 
            this.txtAllCash.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.txtAllCash.Dpi = 100F;
            this.txtAllCash.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtAllCash.LocationFloat = new DevExpress.Utils.PointFloat(677.4791F, 23.52083F);
            this.txtAllCash.Name = "txtAllCash";
            this.txtAllCash.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtAllCash.SizeF = new System.Drawing.SizeF(150F, 27.08F);
            this.txtAllCash.StylePriority.UseBorders = false;
            this.txtAllCash.StylePriority.UseFont = false;
            this.txtAllCash.StylePriority.UseTextAlignment = false;
            this.txtAllCash.Text = "txtAllCash";
            this.txtAllCash.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // txtAllBank
            // 
            this.txtAllBank.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.txtAllBank.Dpi = 100F;
            this.txtAllBank.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtAllBank.LocationFloat = new DevExpress.Utils.PointFloat(677.4791F, 50.60417F);
            this.txtAllBank.Name = "txtAllBank";
            this.txtAllBank.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtAllBank.SizeF = new System.Drawing.SizeF(150F, 27.08F);
            this.txtAllBank.StylePriority.UseBorders = false;
            this.txtAllBank.StylePriority.UseFont = false;
            this.txtAllBank.StylePriority.UseTextAlignment = false;
            this.txtAllBank.Text = "txtAllBank";
            this.txtAllBank.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // txtAllUnpaid
            // 
            this.txtAllUnpaid.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.txtAllUnpaid.Dpi = 100F;
            this.txtAllUnpaid.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtAllUnpaid.LocationFloat = new DevExpress.Utils.PointFloat(677.4791F, 77.69411F);
            this.txtAllUnpaid.Name = "txtAllUnpaid";
            this.txtAllUnpaid.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtAllUnpaid.SizeF = new System.Drawing.SizeF(150F, 27.08F);
            this.txtAllUnpaid.StylePriority.UseBorders = false;
            this.txtAllUnpaid.StylePriority.UseFont = false;
            this.txtAllUnpaid.StylePriority.UseTextAlignment = false;
            this.txtAllUnpaid.Text = "txtAllUnpaid";
            this.txtAllUnpaid.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // txtAllArrear
            // 
            this.txtAllArrear.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.txtAllArrear.Dpi = 100F;
            this.txtAllArrear.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtAllArrear.LocationFloat = new DevExpress.Utils.PointFloat(677.4791F, 104.7741F);
            this.txtAllArrear.Name = "txtAllArrear";
            this.txtAllArrear.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtAllArrear.SizeF = new System.Drawing.SizeF(150F, 27.08F);
            this.txtAllArrear.StylePriority.UseBorders = false;
            this.txtAllArrear.StylePriority.UseFont = false;
            this.txtAllArrear.StylePriority.UseTextAlignment = false;
            this.txtAllArrear.Text = "txtAllArrear";
            this.txtAllArrear.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // txtLastdayUnpaid
            // 
            this.txtLastdayUnpaid.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.txtLastdayUnpaid.Dpi = 100F;
            this.txtLastdayUnpaid.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtLastdayUnpaid.LocationFloat = new DevExpress.Utils.PointFloat(378.4791F, 77.69083F);
            this.txtLastdayUnpaid.Name = "txtLastdayUnpaid";
            this.txtLastdayUnpaid.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtLastdayUnpaid.SizeF = new System.Drawing.SizeF(150F, 27.08F);
            this.txtLastdayUnpaid.StylePriority.UseBorders = false;
            this.txtLastdayUnpaid.StylePriority.UseFont = false;
            this.txtLastdayUnpaid.StylePriority.UseTextAlignment = false;
            this.txtLastdayUnpaid.Text = "txtLastdayUnpaid";
            this.txtLastdayUnpaid.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // txtThedayUnpaid
            // 
            this.txtThedayUnpaid.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.txtThedayUnpaid.Dpi = 100F;
            this.txtThedayUnpaid.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtThedayUnpaid.LocationFloat = new DevExpress.Utils.PointFloat(74.95834F, 80.29166F);
            this.txtThedayUnpaid.Name = "txtThedayUnpaid";
            this.txtThedayUnpaid.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtThedayUnpaid.SizeF = new System.Drawing.SizeF(150.1992F, 27.08333F);
            this.txtThedayUnpaid.StylePriority.UseBorders = false;
            this.txtThedayUnpaid.StylePriority.UseFont = false;
            this.txtThedayUnpaid.StylePriority.UseTextAlignment = false;
            this.txtThedayUnpaid.Text = "txtThedayUnpaid";
            this.txtThedayUnpaid.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // txtThedayArrear
            // 
            this.txtThedayArrear.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.txtThedayArrear.Dpi = 100F;
            this.txtThedayArrear.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtThedayArrear.LocationFloat = new DevExpress.Utils.PointFloat(74.95837F, 107.375F);
            this.txtThedayArrear.Name = "txtThedayArrear";
            this.txtThedayArrear.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtThedayArrear.SizeF = new System.Drawing.SizeF(150F, 24.47911F);
            this.txtThedayArrear.StylePriority.UseBorders = false;
            this.txtThedayArrear.StylePriority.UseFont = false;
            this.txtThedayArrear.StylePriority.UseTextAlignment = false;
            this.txtThedayArrear.Text = "txtThedayArrear";
            this.txtThedayArrear.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // txtThedayBank
            // 
            this.txtThedayBank.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.txtThedayBank.Dpi = 100F;
            this.txtThedayBank.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtThedayBank.LocationFloat = new DevExpress.Utils.PointFloat(74.95834F, 53.20832F);
            this.txtThedayBank.Name = "txtThedayBank";
            this.txtThedayBank.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtThedayBank.SizeF = new System.Drawing.SizeF(150.1992F, 27.08333F);
            this.txtThedayBank.StylePriority.UseBorders = false;
            this.txtThedayBank.StylePriority.UseFont = false;
            this.txtThedayBank.StylePriority.UseTextAlignment = false;
            this.txtThedayBank.Text = "txtThedayBank";
            this.txtThedayBank.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // txtThedayCash
            // 
            this.txtThedayCash.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.txtThedayCash.Dpi = 100F;
            this.txtThedayCash.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.txtThedayCash.LocationFloat = new DevExpress.Utils.PointFloat(74.95834F, 26.12498F);
            this.txtThedayCash.Name = "txtThedayCash";
            this.txtThedayCash.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtThedayCash.SizeF = new System.Drawing.SizeF(150.1992F, 27.08333F);
            this.txtThedayCash.StylePriority.UseBorders = false;
            this.txtThedayCash.StylePriority.UseFont = false;
            this.txtThedayCash.StylePriority.UseTextAlignment = false;
            this.txtThedayCash.Text = "txtThedayCash";
            this.txtThedayCash.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel10
            // 
            this.xrLabel10.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel10.Dpi = 100F;
            this.xrLabel10.Font = new System.Drawing.Font("굴림체", 9.75F);
            this.xrLabel10.LocationFloat = new DevExpress.Utils.PointFloat(603.5208F, 23.52084F);
            this.xrLabel10.Name = "xrLabel10";
            this.xrLabel10.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel10.SizeF = new System.Drawing.SizeF(73.95833F, 27.08333F);
            this.xrLabel10.StylePriority.UseBorders = false;
            this.xrLabel10.StylePriority.UseFont = false;
            this.xrLabel10.StylePriority.UseTextAlignment = false;
            this.xrLabel10.Text = "총 현금:";
            this.xrLabel10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel11
            // 
            this.xrLabel11.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel11.Dpi = 100F;
            this.xrLabel11.Font = new System.Drawing.Font("굴림체", 9.75F);
            this.xrLabel11.LocationFloat = new DevExpress.Utils.PointFloat(603.5208F, 50.60417F);
            this.xrLabel11.Name = "xrLabel11";
            this.xrLabel11.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel11.SizeF = new System.Drawing.SizeF(73.95833F, 27.08333F);
            this.xrLabel11.StylePriority.UseBorders = false;
            this.xrLabel11.StylePriority.UseFont = false;
            this.xrLabel11.StylePriority.UseTextAlignment = false;
            this.xrLabel11.Text = "총 통장:";
            this.xrLabel11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel12
            // 
            this.xrLabel12.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel12.Dpi = 100F;
            this.xrLabel12.Font = new System.Drawing.Font("굴림체", 9.75F);
            this.xrLabel12.LocationFloat = new DevExpress.Utils.PointFloat(603.5208F, 77.6875F);
            this.xrLabel12.Name = "xrLabel12";
            this.xrLabel12.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel12.SizeF = new System.Drawing.SizeF(73.95833F, 27.08333F);
            this.xrLabel12.StylePriority.UseBorders = false;
            this.xrLabel12.StylePriority.UseFont = false;
            this.xrLabel12.StylePriority.UseTextAlignment = false;
            this.xrLabel12.Text = "총 미불:";
            this.xrLabel12.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel13
            // 
            this.xrLabel13.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel13.Dpi = 100F;
            this.xrLabel13.Font = new System.Drawing.Font("굴림체", 9.75F);
            this.xrLabel13.LocationFloat = new DevExpress.Utils.PointFloat(603.5208F, 104.7708F);
            this.xrLabel13.Name = "xrLabel13";
            this.xrLabel13.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel13.SizeF = new System.Drawing.SizeF(73.95833F, 27.08333F);
            this.xrLabel13.StylePriority.UseBorders = false;
            this.xrLabel13.StylePriority.UseFont = false;
            this.xrLabel13.StylePriority.UseTextAlignment = false;
            this.xrLabel13.Text = "총 미수:";
            this.xrLabel13.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel6
            // 
            this.xrLabel6.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel6.Dpi = 100F;
            this.xrLabel6.Font = new System.Drawing.Font("굴림체", 9.75F);
            this.xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(304.5208F, 23.52084F);
            this.xrLabel6.Name = "xrLabel6";
            this.xrLabel6.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel6.SizeF = new System.Drawing.SizeF(73.95833F, 27.08333F);
            this.xrLabel6.StylePriority.UseBorders = false;
            this.xrLabel6.StylePriority.UseFont = false;
            this.xrLabel6.StylePriority.UseTextAlignment = false;
            this.xrLabel6.Text = "전일현금:";
            this.xrLabel6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel7
            // 
            this.xrLabel7.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel7.Dpi = 100F;
            this.xrLabel7.Font = new System.Drawing.Font("굴림체", 9.75F);
            this.xrLabel7.LocationFloat = new DevExpress.Utils.PointFloat(304.5208F, 50.60417F);
            this.xrLabel7.Name = "xrLabel7";
            this.xrLabel7.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel7.SizeF = new System.Drawing.SizeF(73.95833F, 27.08333F);
            this.xrLabel7.StylePriority.UseBorders = false;
            this.xrLabel7.StylePriority.UseFont = false;
            this.xrLabel7.StylePriority.UseTextAlignment = false;
            this.xrLabel7.Text = "전일통장:";
            this.xrLabel7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel8
            // 
            this.xrLabel8.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel8.Dpi = 100F;
            this.xrLabel8.Font = new System.Drawing.Font("굴림체", 9.75F);
            this.xrLabel8.LocationFloat = new DevExpress.Utils.PointFloat(304.5208F, 77.6875F);
            this.xrLabel8.Name = "xrLabel8";
            this.xrLabel8.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel8.SizeF = new System.Drawing.SizeF(73.95833F, 27.08333F);
            this.xrLabel8.StylePriority.UseBorders = false;
            this.xrLabel8.StylePriority.UseFont = false;
            this.xrLabel8.StylePriority.UseTextAlignment = false;
            this.xrLabel8.Text = "전일미불:";
            this.xrLabel8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel9
            // 
            this.xrLabel9.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabel9.Dpi = 100F;
            this.xrLabel9.Font = new System.Drawing.Font("굴림체", 9.75F);
            this.xrLabel9.LocationFloat = new DevExpress.Utils.PointFloat(304.5208F, 104.7708F);
            this.xrLabel9.Name = "xrLabel9";
            this.xrLabel9.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel9.SizeF = new System.Drawing.SizeF(73.95833F, 27.08333F);
            this.xrLabel9.StylePriority.UseBorders = false;
            this.xrLabel9.StylePriority.UseFont = false;
            this.xrLabel9.StylePriority.UseTextAlignment = false;
            this.xrLabel9.Text = "전일미수:";
            this.xrLabel9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // txtLastdayCash
            // 
            this.txtLastdayCash.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.txtLastdayCash.Dpi = 100F;
            this.txtLastdayCash.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtLastdayCash.LocationFloat = new DevExpress.Utils.PointFloat(378.4791F, 23.52083F);
            this.txtLastdayCash.Name = "txtLastdayCash";
            this.txtLastdayCash.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtLastdayCash.SizeF = new System.Drawing.SizeF(150F, 27.08F);
            this.txtLastdayCash.StylePriority.UseBorders = false;
            this.txtLastdayCash.StylePriority.UseFont = false;
            this.txtLastdayCash.StylePriority.UseTextAlignment = false;
            this.txtLastdayCash.Text = "txtLastdayCash";
            this.txtLastdayCash.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrPanel2
            // 
            this.xrPanel2.Dpi = 100F;
            this.xrPanel2.LocationFloat = new DevExpress.Utils.PointFloat(1.999985F, 1.330011F);
            this.xrPanel2.Name = "xrPanel2";
            this.xrPanel2.SizeF = new System.Drawing.SizeF(1095F, 22.19084F);
            // 
            // incomeTable_Report
            // 
            this.incomeTable_Report.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail3,
            this.GroupHeader3});
            this.incomeTable_Report.Dpi = 100F;
            this.incomeTable_Report.Level = 2;
            this.incomeTable_Report.Name = "incomeTable_Report";
            // 
            // Detail3
            // 
            this.Detail3.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable2});
            this.Detail3.Dpi = 100F;
            this.Detail3.HeightF = 25F;
            this.Detail3.Name = "Detail3";
            // 
            // xrTable2
            // 
            this.xrTable2.BorderColor = System.Drawing.Color.Silver;
            this.xrTable2.Dpi = 100F;
            this.xrTable2.LocationFloat = new DevExpress.Utils.PointFloat(2.083496F, 0F);
            this.xrTable2.Name = "xrTable2";
            this.xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow5});
            this.xrTable2.SizeF = new System.Drawing.SizeF(1096.917F, 25F);
            this.xrTable2.StylePriority.UseBorderColor = false;
            // 
            // xrTableRow5
            // 
            this.xrTableRow5.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.income_acntname,
            this.income_1_d,
            this.income_cash,
            this.income_bank,
            this.income_card,
            this.income_tot,
            this.income_2_d});
            this.xrTableRow5.Dpi = 100F;
            this.xrTableRow5.Name = "xrTableRow5";
            this.xrTableRow5.Weight = 0.6666666666666667D;
            // 
            // income_acntname
            // 
            this.income_acntname.BorderColor = System.Drawing.Color.Silver;
            this.income_acntname.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.income_acntname.Dpi = 100F;
            this.income_acntname.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.income_acntname.Name = "income_acntname";
            this.income_acntname.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.income_acntname.StylePriority.UseBorderColor = false;
            this.income_acntname.StylePriority.UseBorders = false;
            this.income_acntname.StylePriority.UseFont = false;
            this.income_acntname.StylePriority.UsePadding = false;
            this.income_acntname.StylePriority.UseTextAlignment = false;
            this.income_acntname.Text = "income_acntname";
            this.income_acntname.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.income_acntname.Weight = 2.9451766565130226D;
            // 
            // income_1_d
            // 
            this.income_1_d.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.income_1_d.Dpi = 100F;
            this.income_1_d.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.income_1_d.Name = "income_1_d";
            this.income_1_d.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.income_1_d.StylePriority.UseBorders = false;
            this.income_1_d.StylePriority.UseFont = false;
            this.income_1_d.StylePriority.UsePadding = false;
            this.income_1_d.StylePriority.UseTextAlignment = false;
            this.income_1_d.Text = "income_1_d";
            this.income_1_d.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.income_1_d.Weight = 0.010701090124545032D;
            // 
            // income_cash
            // 
            this.income_cash.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.income_cash.Dpi = 100F;
            this.income_cash.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.income_cash.Name = "income_cash";
            this.income_cash.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.income_cash.StylePriority.UseBorders = false;
            this.income_cash.StylePriority.UseFont = false;
            this.income_cash.StylePriority.UsePadding = false;
            this.income_cash.StylePriority.UseTextAlignment = false;
            this.income_cash.Text = "income_cash";
            this.income_cash.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.income_cash.Weight = 0.016596786318528192D;
            // 
            // income_bank
            // 
            this.income_bank.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.income_bank.Dpi = 100F;
            this.income_bank.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.income_bank.Name = "income_bank";
            this.income_bank.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.income_bank.StylePriority.UseBorders = false;
            this.income_bank.StylePriority.UseFont = false;
            this.income_bank.StylePriority.UsePadding = false;
            this.income_bank.StylePriority.UseTextAlignment = false;
            this.income_bank.Text = "income_bank";
            this.income_bank.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.income_bank.Weight = 0.005459508644222011D;
            // 
            // income_card
            // 
            this.income_card.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.income_card.Dpi = 100F;
            this.income_card.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.income_card.Name = "income_card";
            this.income_card.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.income_card.StylePriority.UseBorders = false;
            this.income_card.StylePriority.UseFont = false;
            this.income_card.StylePriority.UsePadding = false;
            this.income_card.StylePriority.UseTextAlignment = false;
            this.income_card.Text = "income_card";
            this.income_card.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.income_card.Weight = 0.005459508644222011D;
            // 
            // income_tot
            // 
            this.income_tot.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.income_tot.Dpi = 100F;
            this.income_tot.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.income_tot.Name = "income_tot";
            this.income_tot.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.income_tot.StylePriority.UseBorders = false;
            this.income_tot.StylePriority.UseFont = false;
            this.income_tot.StylePriority.UsePadding = false;
            this.income_tot.StylePriority.UseTextAlignment = false;
            this.income_tot.Text = "income_tot";
            this.income_tot.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.income_tot.Weight = 0.005459508644222025D;
            // 
            // income_2_d
            // 
            this.income_2_d.BorderColor = System.Drawing.Color.Silver;
            this.income_2_d.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.income_2_d.Dpi = 100F;
            this.income_2_d.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.income_2_d.Name = "income_2_d";
            this.income_2_d.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.income_2_d.StylePriority.UseBorderColor = false;
            this.income_2_d.StylePriority.UseBorders = false;
            this.income_2_d.StylePriority.UseFont = false;
            this.income_2_d.StylePriority.UsePadding = false;
            this.income_2_d.StylePriority.UseTextAlignment = false;
            this.income_2_d.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.income_2_d.Weight = 0.005459508644222025D;
            // 
            // GroupHeader3
            // 
            this.GroupHeader3.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable1});
            this.GroupHeader3.Dpi = 100F;
            this.GroupHeader3.HeightF = 25F;
            this.GroupHeader3.Name = "GroupHeader3";
            this.GroupHeader3.RepeatEveryPage = true;
            // 
            // xrTable1
            // 
            this.xrTable1.BorderColor = System.Drawing.Color.Black;
            this.xrTable1.Dpi = 100F;
            this.xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(2.083496F, 0F);
            this.xrTable1.Name = "xrTable1";
            this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow4});
            this.xrTable1.SizeF = new System.Drawing.SizeF(1096.917F, 25F);
            this.xrTable1.StylePriority.UseBorderColor = false;
            // 
            // xrTableRow4
            // 
            this.xrTableRow4.BackColor = System.Drawing.Color.WhiteSmoke;
            this.xrTableRow4.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.xrTableRow4.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.income_acntname_H,
            this.income_1,
            this.income_cash_H,
            this.income_bank_H,
            this.income_card_H,
            this.income_tot_H,
            this.income_2});
            this.xrTableRow4.Dpi = 100F;
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.StylePriority.UseBackColor = false;
            this.xrTableRow4.StylePriority.UseBorders = false;
            this.xrTableRow4.Weight = 0.6666666666666667D;
            // 
            // income_acntname_H
            // 
            this.income_acntname_H.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.income_acntname_H.Dpi = 100F;
            this.income_acntname_H.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.income_acntname_H.Name = "income_acntname_H";
            this.income_acntname_H.StylePriority.UseBorders = false;
            this.income_acntname_H.StylePriority.UseFont = false;
            this.income_acntname_H.StylePriority.UseTextAlignment = false;
            this.income_acntname_H.Text = J3Main.Properties.Resources.Str00646;
            this.income_acntname_H.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.income_acntname_H.Weight = 2.945177296056218D;
            // 
            // income_1
            // 
            this.income_1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.income_1.Dpi = 100F;
            this.income_1.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.income_1.Name = "income_1";
            this.income_1.StylePriority.UseBorders = false;
            this.income_1.StylePriority.UseFont = false;
            this.income_1.StylePriority.UseTextAlignment = false;
            this.income_1.Text = "계정명";
            this.income_1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.income_1.Weight = 0.01070042368061874D;
            // 
            // income_cash_H
            // 
            this.income_cash_H.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.income_cash_H.Dpi = 100F;
            this.income_cash_H.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.income_cash_H.Name = "income_cash_H";
            this.income_cash_H.StylePriority.UseBorders = false;
            this.income_cash_H.StylePriority.UseFont = false;
            this.income_cash_H.StylePriority.UseTextAlignment = false;
            this.income_cash_H.Text = J3Main.Properties.Resources.Str00644;
            this.income_cash_H.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.income_cash_H.Weight = 0.01637852593266604D;
            // 
            // income_bank_H
            // 
            this.income_bank_H.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.income_bank_H.Dpi = 100F;
            this.income_bank_H.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.income_bank_H.Name = "income_bank_H";
            this.income_bank_H.StylePriority.UseBorders = false;
            this.income_bank_H.StylePriority.UseFont = false;
            this.income_bank_H.StylePriority.UseTextAlignment = false;
            this.income_bank_H.Text = J3Main.Properties.Resources.Str00645;
            this.income_bank_H.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.income_bank_H.Weight = 0.005459508644222011D;
            // 
            // income_card_H
            // 
            this.income_card_H.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.income_card_H.Dpi = 100F;
            this.income_card_H.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.income_card_H.Name = "income_card_H";
            this.income_card_H.StylePriority.UseBorders = false;
            this.income_card_H.StylePriority.UseFont = false;
            this.income_card_H.StylePriority.UseTextAlignment = false;
            this.income_card_H.Text = J3Main.Properties.Resources.Str00647;
            this.income_card_H.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.income_card_H.Weight = 0.005459508644222011D;
            // 
            // income_tot_H
            // 
            this.income_tot_H.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.income_tot_H.Dpi = 100F;
            this.income_tot_H.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.income_tot_H.Name = "income_tot_H";
            this.income_tot_H.StylePriority.UseBorders = false;
            this.income_tot_H.StylePriority.UseFont = false;
            this.income_tot_H.StylePriority.UseTextAlignment = false;
            this.income_tot_H.Text = J3Main.Properties.Resources.Str00648;
            this.income_tot_H.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.income_tot_H.Weight = 0.0054595086442220195D;
            // 
            // income_2
            // 
            this.income_2.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.income_2.Dpi = 100F;
            this.income_2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.income_2.Name = "income_2";
            this.income_2.StylePriority.UseBorders = false;
            this.income_2.StylePriority.UseFont = false;
            this.income_2.StylePriority.UseTextAlignment = false;
            this.income_2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.income_2.Weight = 0.005677795930815549D;
            // 
            // outlayTable_Report
            // 
            this.outlayTable_Report.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail4,
            this.GroupHeader4});
            this.outlayTable_Report.Dpi = 100F;
            this.outlayTable_Report.Level = 3;
            this.outlayTable_Report.Name = "outlayTable_Report";
            // 
            // Detail4
            // 
            this.Detail4.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable3});
            this.Detail4.Dpi = 100F;
            this.Detail4.HeightF = 25F;
            this.Detail4.Name = "Detail4";
            // 
            // xrTable3
            // 
            this.xrTable3.BorderColor = System.Drawing.Color.Silver;
            this.xrTable3.Dpi = 100F;
            this.xrTable3.LocationFloat = new DevExpress.Utils.PointFloat(2.083618F, 0F);
            this.xrTable3.Name = "xrTable3";
            this.xrTable3.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow6});
            this.xrTable3.SizeF = new System.Drawing.SizeF(1096.916F, 25F);
            this.xrTable3.StylePriority.UseBorderColor = false;
            // 
            // xrTableRow6
            // 
            this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.outlay_acntname,
            this.outlay_1_d,
            this.outlay_cash,
            this.outlay_bank,
            this.outlay_card,
            this.outlay_tot,
            this.outlay_2_d});
            this.xrTableRow6.Dpi = 100F;
            this.xrTableRow6.Name = "xrTableRow6";
            this.xrTableRow6.Weight = 0.6666666666666667D;
            // 
            // outlay_acntname
            // 
            this.outlay_acntname.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.outlay_acntname.Dpi = 100F;
            this.outlay_acntname.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.outlay_acntname.Name = "outlay_acntname";
            this.outlay_acntname.Padding = new DevExpress.XtraPrinting.PaddingInfo(10, 0, 0, 0, 100F);
            this.outlay_acntname.StylePriority.UseBorders = false;
            this.outlay_acntname.StylePriority.UseFont = false;
            this.outlay_acntname.StylePriority.UsePadding = false;
            this.outlay_acntname.StylePriority.UseTextAlignment = false;
            this.outlay_acntname.Text = "ouylay_acntname";
            this.outlay_acntname.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.outlay_acntname.Weight = 2.9451769897349864D;
            // 
            // outlay_1_d
            // 
            this.outlay_1_d.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.outlay_1_d.Dpi = 100F;
            this.outlay_1_d.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.outlay_1_d.Name = "outlay_1_d";
            this.outlay_1_d.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.outlay_1_d.StylePriority.UseBorders = false;
            this.outlay_1_d.StylePriority.UseFont = false;
            this.outlay_1_d.StylePriority.UsePadding = false;
            this.outlay_1_d.StylePriority.UseTextAlignment = false;
            this.outlay_1_d.Text = "outlay_1_d";
            this.outlay_1_d.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.outlay_1_d.Weight = 0.005459508644222021D;
            // 
            // outlay_cash
            // 
            this.outlay_cash.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.outlay_cash.Dpi = 100F;
            this.outlay_cash.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.outlay_cash.Name = "outlay_cash";
            this.outlay_cash.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.outlay_cash.StylePriority.UseBorders = false;
            this.outlay_cash.StylePriority.UseFont = false;
            this.outlay_cash.StylePriority.UsePadding = false;
            this.outlay_cash.StylePriority.UseTextAlignment = false;
            this.outlay_cash.Text = "outlay_cash";
            this.outlay_cash.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.outlay_cash.Weight = 0.021837701354924913D;
            // 
            // outlay_bank
            // 
            this.outlay_bank.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.outlay_bank.Dpi = 100F;
            this.outlay_bank.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.outlay_bank.Name = "outlay_bank";
            this.outlay_bank.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.outlay_bank.StylePriority.UseBorders = false;
            this.outlay_bank.StylePriority.UseFont = false;
            this.outlay_bank.StylePriority.UsePadding = false;
            this.outlay_bank.StylePriority.UseTextAlignment = false;
            this.outlay_bank.Text = "outlay_bank";
            this.outlay_bank.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.outlay_bank.Weight = 0.005459508644222011D;
            // 
            // outlay_card
            // 
            this.outlay_card.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.outlay_card.Dpi = 100F;
            this.outlay_card.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.outlay_card.Name = "outlay_card";
            this.outlay_card.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.outlay_card.StylePriority.UseBorders = false;
            this.outlay_card.StylePriority.UseFont = false;
            this.outlay_card.StylePriority.UsePadding = false;
            this.outlay_card.StylePriority.UseTextAlignment = false;
            this.outlay_card.Text = "outlay_card";
            this.outlay_card.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.outlay_card.Weight = 0.005459508644222011D;
            // 
            // outlay_tot
            // 
            this.outlay_tot.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.outlay_tot.Dpi = 100F;
            this.outlay_tot.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.outlay_tot.Name = "outlay_tot";
            this.outlay_tot.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.outlay_tot.StylePriority.UseBorders = false;
            this.outlay_tot.StylePriority.UseFont = false;
            this.outlay_tot.StylePriority.UsePadding = false;
            this.outlay_tot.StylePriority.UseTextAlignment = false;
            this.outlay_tot.Text = "outlay_tot";
            this.outlay_tot.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.outlay_tot.Weight = 0.005459508644222025D;
            // 
            // outlay_2_d
            // 
            this.outlay_2_d.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right));
            this.outlay_2_d.Dpi = 100F;
            this.outlay_2_d.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.outlay_2_d.Name = "outlay_2_d";
            this.outlay_2_d.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.outlay_2_d.StylePriority.UseBorders = false;
            this.outlay_2_d.StylePriority.UseFont = false;
            this.outlay_2_d.StylePriority.UsePadding = false;
            this.outlay_2_d.StylePriority.UseTextAlignment = false;
            this.outlay_2_d.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.outlay_2_d.Weight = 0.005459508644222025D;
            // 
            // GroupHeader4
            // 
            this.GroupHeader4.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable4});
            this.GroupHeader4.Dpi = 100F;
            this.GroupHeader4.HeightF = 25F;
            this.GroupHeader4.Name = "GroupHeader4";
            this.GroupHeader4.RepeatEveryPage = true;
            // 
            // xrTable4
            // 
            this.xrTable4.Dpi = 100F;
            this.xrTable4.LocationFloat = new DevExpress.Utils.PointFloat(2.083374F, 0F);
            this.xrTable4.Name = "xrTable4";
            this.xrTable4.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow7});
            this.xrTable4.SizeF = new System.Drawing.SizeF(1096.917F, 25F);
            // 
            // xrTableRow7
            // 
            this.xrTableRow7.BackColor = System.Drawing.Color.WhiteSmoke;
            this.xrTableRow7.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.outlay_acntname_H,
            this.outlay_1,
            this.outlay_cash_H,
            this.outlay_bank_H,
            this.outlay_card_H,
            this.outlay_tot_H,
            this.outlay_2_H});
            this.xrTableRow7.Dpi = 100F;
            this.xrTableRow7.Name = "xrTableRow7";
            this.xrTableRow7.StylePriority.UseBackColor = false;
            this.xrTableRow7.Weight = 0.6666666666666667D;
            // 
            // outlay_acntname_H
            // 
            this.outlay_acntname_H.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.outlay_acntname_H.Dpi = 100F;
            this.outlay_acntname_H.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.outlay_acntname_H.Name = "outlay_acntname_H";
            this.outlay_acntname_H.StylePriority.UseBorders = false;
            this.outlay_acntname_H.StylePriority.UseFont = false;
            this.outlay_acntname_H.StylePriority.UseTextAlignment = false;
            this.outlay_acntname_H.Text = J3Main.Properties.Resources.Str00653;
            this.outlay_acntname_H.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.outlay_acntname_H.Weight = 2.945176989734987D;
            // 
            // outlay_1
            // 
            this.outlay_1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.outlay_1.Dpi = 100F;
            this.outlay_1.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.outlay_1.Name = "outlay_1";
            this.outlay_1.StylePriority.UseBorders = false;
            this.outlay_1.StylePriority.UseFont = false;
            this.outlay_1.StylePriority.UseTextAlignment = false;
            this.outlay_1.Text = "계정명";
            this.outlay_1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.outlay_1.Weight = 0.005460175088148306D;
            // 
            // outlay_cash_H
            // 
            this.outlay_cash_H.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.outlay_cash_H.Dpi = 100F;
            this.outlay_cash_H.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.outlay_cash_H.Name = "outlay_cash_H";
            this.outlay_cash_H.StylePriority.UseBorders = false;
            this.outlay_cash_H.StylePriority.UseFont = false;
            this.outlay_cash_H.StylePriority.UseTextAlignment = false;
            this.outlay_cash_H.Text = J3Main.Properties.Resources.Str00652;
            this.outlay_cash_H.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.outlay_cash_H.Weight = 0.021837701354924924D;
            // 
            // outlay_bank_H
            // 
            this.outlay_bank_H.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.outlay_bank_H.Dpi = 100F;
            this.outlay_bank_H.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.outlay_bank_H.Name = "outlay_bank_H";
            this.outlay_bank_H.StylePriority.UseBorders = false;
            this.outlay_bank_H.StylePriority.UseFont = false;
            this.outlay_bank_H.StylePriority.UseTextAlignment = false;
            this.outlay_bank_H.Text = J3Main.Properties.Resources.Str00650;
            this.outlay_bank_H.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.outlay_bank_H.Weight = 0.005459508644222011D;
            // 
            // outlay_card_H
            // 
            this.outlay_card_H.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.outlay_card_H.Dpi = 100F;
            this.outlay_card_H.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.outlay_card_H.Name = "outlay_card_H";
            this.outlay_card_H.StylePriority.UseBorders = false;
            this.outlay_card_H.StylePriority.UseFont = false;
            this.outlay_card_H.StylePriority.UseTextAlignment = false;
            this.outlay_card_H.Text = J3Main.Properties.Resources.Str00649;
            this.outlay_card_H.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.outlay_card_H.Weight = 0.005459508644222011D;
            // 
            // outlay_tot_H
            // 
            this.outlay_tot_H.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.outlay_tot_H.Dpi = 100F;
            this.outlay_tot_H.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.outlay_tot_H.Name = "outlay_tot_H";
            this.outlay_tot_H.StylePriority.UseBorders = false;
            this.outlay_tot_H.StylePriority.UseFont = false;
            this.outlay_tot_H.StylePriority.UseTextAlignment = false;
            this.outlay_tot_H.Text = J3Main.Properties.Resources.Str00651;
            this.outlay_tot_H.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.outlay_tot_H.Weight = 0.005459508644222025D;
            // 
            // outlay_2_H
            // 
            this.outlay_2_H.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.outlay_2_H.Dpi = 100F;
            this.outlay_2_H.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold);
            this.outlay_2_H.Name = "outlay_2_H";
            this.outlay_2_H.StylePriority.UseBorders = false;
            this.outlay_2_H.StylePriority.UseFont = false;
            this.outlay_2_H.StylePriority.UseTextAlignment = false;
            this.outlay_2_H.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.outlay_2_H.Weight = 0.005459508644222025D;
            // 
            // GroupFooter1
            // 
            this.GroupFooter1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPanel1});
            this.GroupFooter1.Dpi = 100F;
            this.GroupFooter1.HeightF = 136.0294F;
            this.GroupFooter1.Level = 1;
            this.GroupFooter1.Name = "GroupFooter1";
            // 
            // PageFooter
            // 
            this.PageFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.txtPrintDate,
            this.xrPageInfo1});
            this.PageFooter.Dpi = 100F;
            this.PageFooter.HeightF = 30.20833F;
            this.PageFooter.Name = "PageFooter";
            // 
            // txtPrintDate
            // 
            this.txtPrintDate.Dpi = 100F;
            this.txtPrintDate.LocationFloat = new DevExpress.Utils.PointFloat(1.999919F, 0F);
            this.txtPrintDate.Name = "txtPrintDate";
            this.txtPrintDate.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.txtPrintDate.SizeF = new System.Drawing.SizeF(1095F, 30.20833F);
            this.txtPrintDate.StylePriority.UseTextAlignment = false;
            this.txtPrintDate.Text = "출력일:2017.03.20";
            this.txtPrintDate.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrPageInfo1
            // 
            this.xrPageInfo1.Dpi = 100F;
            this.xrPageInfo1.Format = "Page: {0}/{1}";
            this.xrPageInfo1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrPageInfo1.Name = "xrPageInfo1";
            this.xrPageInfo1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrPageInfo1.SizeF = new System.Drawing.SizeF(72.91666F, 30.20833F);
            this.xrPageInfo1.StylePriority.UseTextAlignment = false;
            this.xrPageInfo1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // GroupFooter2
            // 
            this.GroupFooter2.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom));
            this.GroupFooter2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPanel3});
            this.GroupFooter2.Dpi = 100F;
            this.GroupFooter2.HeightF = 136.0294F;
            this.GroupFooter2.Name = "GroupFooter2";
            this.GroupFooter2.StylePriority.UseBorders = false;
            // 
            // xrPanel3
            // 
            this.xrPanel3.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom));
            this.xrPanel3.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPanel4});
            this.xrPanel3.Dpi = 100F;
            this.xrPanel3.KeepTogether = false;
            this.xrPanel3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrPanel3.Name = "xrPanel3";
            this.xrPanel3.SizeF = new System.Drawing.SizeF(1099F, 2F);
            this.xrPanel3.StylePriority.UseBorders = false;
            // 
            // xrPanel4
            // 
            this.xrPanel4.Dpi = 100F;
            this.xrPanel4.LocationFloat = new DevExpress.Utils.PointFloat(2.000004F, 1.329987F);
            this.xrPanel4.Name = "xrPanel4";
            this.xrPanel4.SizeF = new System.Drawing.SizeF(1096.307F, 2F);
            // 
            // xrCrossBandBox1
            // 
            this.xrCrossBandBox1.BorderWidth = 2F;
            this.xrCrossBandBox1.Dpi = 100F;
            this.xrCrossBandBox1.EndBand = this.GroupFooter1;
            this.xrCrossBandBox1.EndPointFloat = new DevExpress.Utils.PointFloat(0F, 135.4167F);
            this.xrCrossBandBox1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrCrossBandBox1.Name = "xrCrossBandBox1";
            this.xrCrossBandBox1.StartBand = this.Detail;
            this.xrCrossBandBox1.StartPointFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrCrossBandBox1.WidthF = 1099.917F;
            // 
            // PageHeader
            // 
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblPHOffices,
            this.xrLabel14,
            this.lblPHDate});
            this.PageHeader.Dpi = 100F;
            this.PageHeader.HeightF = 53.125F;
            this.PageHeader.Name = "PageHeader";
            this.PageHeader.PrintOn = DevExpress.XtraReports.UI.PrintOnPages.NotWithReportFooter;
            // 
            // lblPHOffices
            // 
            this.lblPHOffices.Dpi = 100F;
            this.lblPHOffices.LocationFloat = new DevExpress.Utils.PointFloat(2.000046F, 27.08333F);
            this.lblPHOffices.Name = "lblPHOffices";
            this.lblPHOffices.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.lblPHOffices.SizeF = new System.Drawing.SizeF(190.625F, 26.04167F);
            this.lblPHOffices.Text = "lblOffices";
            // 
            // xrLabel14
            // 
            this.xrLabel14.Dpi = 100F;
            this.xrLabel14.Font = new System.Drawing.Font("굴림", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrLabel14.LocationFloat = new DevExpress.Utils.PointFloat(2F, 0F);
            this.xrLabel14.Name = "xrLabel14";
            this.xrLabel14.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrLabel14.SizeF = new System.Drawing.SizeF(1100F, 27.08334F);
            this.xrLabel14.StylePriority.UseFont = false;
            this.xrLabel14.StylePriority.UseTextAlignment = false;
            this.xrLabel14.Text = "일 계 표";
            this.xrLabel14.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // lblPHDate
            // 
            this.lblPHDate.Dpi = 100F;
            this.lblPHDate.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.lblPHDate.LocationFloat = new DevExpress.Utils.PointFloat(1.999919F, 27.08F);
            this.lblPHDate.Name = "lblPHDate";
            this.lblPHDate.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.lblPHDate.SizeF = new System.Drawing.SizeF(1100F, 26.04166F);
            this.lblPHDate.StylePriority.UseFont = false;
            this.lblPHDate.StylePriority.UseTextAlignment = false;
            this.lblPHDate.Text = "(  일자 : 2017-03-14  )";
            this.lblPHDate.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // DailySumReportr
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.ReportHeader,
            this.buyTable_Report,
            this.saleTable_Report,
            this.incomeTable_Report,
            this.outlayTable_Report,
            this.GroupFooter1,
            this.PageFooter,
            this.GroupFooter2,
            this.PageHeader});
            this.CrossBandControls.AddRange(new DevExpress.XtraReports.UI.XRCrossBandControl[] {
            this.xrCrossBandBox1});
            this.Landscape = true;
            this.Margins = new System.Drawing.Printing.Margins(28, 36, 20, 20);
            this.PageHeight = 827;
            this.PageWidth = 1169;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Version = "15.2";
            ((System.ComponentModel.ISupportInitialize)(this.buyTable_D)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buyTable_H)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.saleTable_D)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.saleTable_H)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
    }
}
