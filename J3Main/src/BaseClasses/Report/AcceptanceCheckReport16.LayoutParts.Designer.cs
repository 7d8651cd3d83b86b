namespace J3Main.BaseClasses.Report
{
    // AcceptanceCheckReport16: the designer's parts 2-7 are lost. Their plainest form, laid out as the
    // sibling AcceptanceCheckReport17 (the same durability sheet; its Length/Width/Thickness cells are
    // this report's A/B/C cells, its sign cells this report's xrTableCell226/227): control names, cells
    // in rows, rows in tables, tables in bands, bands in the report, A4 paper.
    public partial class AcceptanceCheckReport16
    {
        // 이름 (표의 칸과 줄 말고): FindControl이 검사 칸을 이름으로 찾는다
        private void InitializeComponentPart2()
        {
            this.cAppear3N.Name = "cAppear3N";
            this.cAppearN.Name = "cAppearN";
            this.cDl_A1.Name = "cDl_A1";
            this.cDl_A2.Name = "cDl_A2";
            this.cDl_A3.Name = "cDl_A3";
            this.cDlY.Name = "cDlY";
            this.cDl_B1.Name = "cDl_B1";
            this.cDl_B2.Name = "cDl_B2";
            this.cDl_B3.Name = "cDl_B3";
            this.cDlN.Name = "cDlN";
            this.cDl_C1.Name = "cDl_C1";
            this.cDl_C2.Name = "cDl_C2";
            this.cDl_C3.Name = "cDl_C3";
            this.cDfu_A1.Name = "cDfu_A1";
            this.cDfu_A2.Name = "cDfu_A2";
            this.cDfu_A3.Name = "cDfu_A3";
            this.cDfuY.Name = "cDfuY";
            this.cDfu_C1.Name = "cDfu_C1";
            this.cDfu_C2.Name = "cDfu_C2";
            this.cDfu_C3.Name = "cDfu_C3";
            this.cDfuN.Name = "cDfuN";
            this.cDfd_A1.Name = "cDfd_A1";
            this.cDfd_A2.Name = "cDfd_A2";
            this.cDfd_A3.Name = "cDfd_A3";
            this.cDfdY.Name = "cDfdY";
            this.cDfd_B1.Name = "cDfd_B1";
            this.cDfd_B2.Name = "cDfd_B2";
            this.cDfd_B3.Name = "cDfd_B3";
            this.cDfdN.Name = "cDfdN";
            this.cDfd_C1.Name = "cDfd_C1";
            this.cDfd_C2.Name = "cDfd_C2";
            this.cDfd_C3.Name = "cDfd_C3";
            this.cDurability1Y.Name = "cDurability1Y";
            this.cDurabilityY.Name = "cDurabilityY";
            this.cDurability1N.Name = "cDurability1N";
            this.cDurabilityN.Name = "cDurabilityN";
            this.TopMargin.Name = "TopMargin";
            this.BottomMargin.Name = "BottomMargin";
            this.PageHeader.Name = "PageHeader";
            this.xrTable4.Name = "xrTable4";
            this.xrTable3.Name = "xrTable3";
            this.hline_pgheader_top.Name = "hline_pgheader_top";
            this.xrTable2.Name = "xrTable2";
            this.xrTable1.Name = "xrTable1";
            this.cLogo.Name = "cLogo";
            this.clotsize.Name = "clotsize";
            this.cmethod.Name = "cmethod";
            this.cPname.Name = "cPname";
            this.cNorm.Name = "cNorm";
            this.cQty1.Name = "cQty1";
            this.cCharge.Name = "cCharge";
            this.cCheckDate.Name = "cCheckDate";
            this.cLot_Num.Name = "cLot_Num";
            this.xrTable_PF.Name = "xrTable_PF";
            this.pf_No.Name = "pf_No";
            this.cPublisher.Name = "cPublisher";
            this.pf_Tax.Name = "pf_Tax";
            this.cResultY.Name = "cResultY";
            this.cPubDate.Name = "cPubDate";
            this.cResultN.Name = "cResultN";
            this.cPubNum.Name = "cPubNum";
            this.ReportHeader.Name = "ReportHeader";
            this.vline_header_right.Name = "vline_header_right";
            this.vline_header_left.Name = "vline_header_left";
            this.hline_header_top.Name = "hline_header_top";
            this.line_top.Name = "line_top";
            this.piclogo.Name = "piclogo";
            this.ReportFooter.Name = "ReportFooter";
            this.hline_footer_top.Name = "hline_footer_top";
            this.hline_footer_bottom.Name = "hline_footer_bottom";
            this.vline_footer_right.Name = "vline_footer_right";
            this.vline_footer_left.Name = "vline_footer_left";
            this.xrLabel6.Name = "xrLabel6";
            this.xrLabel5.Name = "xrLabel5";
        }

        // 칸을 줄에
        private void InitializeComponentPart3()
        {
            this.xrTableRow28.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell35});
            this.xrTableRow24.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell34});
            this.xrTableRow51.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell108, this.xrTableCell106, this.xrTableCell107, this.xrTableCell86, this.cAppear1Y, this.xrTableCell109, this.cAppear2Y, this.xrTableCell89, this.cAppear3Y, this.xrTableCell111, this.cAppearY, this.xrTableCell85});
            this.xrTableRow15.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell40, this.xrTableCell41, this.xrTableCell154, this.xrTableCell155, this.cAppear1N, this.xrTableCell156, this.cAppear2N, this.xrTableCell157, this.cAppear3N, this.xrTableCell158, this.cAppearN, this.xrTableCell159});
            this.xrTableRow22.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell266, this.xrTableCell267, this.xrTableCell268, this.xrTableCell269, this.xrTableCell270, this.xrTableCell271, this.xrTableCell272, this.xrTableCell273, this.xrTableCell274, this.xrTableCell275, this.xrTableCell276});
            this.xrTableRow11.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell37, this.xrTableCell38, this.xrTableCell42, this.xrTableCell43, this.cDurability1Y, this.xrTableCell46, this.cDurabilityY, this.xrTableCell47});
            this.xrTableRow12.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell49, this.xrTableCell50, this.xrTableCell51, this.xrTableCell52, this.cDurability1N, this.xrTableCell55, this.cDurabilityN, this.xrTableCell56});
            this.xrTableRow19.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell32});
            this.xrTableRow9.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell31});
            this.xrTableRow8.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell29});
            this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell5, this.xrTableCell6, this.xrTableCell7, this.xrTableCell8, this.xrTableCell9, this.xrTableCell12});
            this.xrTableRow52.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell91, this.xrTableCell110, this.xrTableCell143, this.xrTableCell57, this.xrTableCell112, this.xrTableCell113, this.cDl_A1, this.cDl_A2, this.cDl_A3, this.cDlY, this.xrTableCell117});
            this.xrTableRow16.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell160, this.xrTableCell161, this.xrTableCell162, this.xrTableCell58, this.xrTableCell164, this.xrTableCell165, this.xrTableCell166, this.xrTableCell167, this.xrTableCell168, this.xrTableCell44, this.xrTableCell169});
            this.xrTableRow53.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell118, this.xrTableCell119, this.xrTableCell144, this.xrTableCell59, this.xrTableCell120, this.xrTableCell121, this.cDl_B1, this.cDl_B2, this.cDl_B3, this.xrTableCell45, this.xrTableCell125});
            this.xrTableRow13.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell101, this.xrTableCell102, this.xrTableCell103, this.xrTableCell104, this.xrTableCell105, this.xrTableCell126, this.xrTableCell127, this.xrTableCell128, this.xrTableCell129, this.cDlN, this.xrTableCell131});
            this.xrTableRow18.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell193, this.xrTableCell194, this.xrTableCell195, this.xrTableCell196, this.xrTableCell197, this.xrTableCell198, this.cDl_C1, this.cDl_C2, this.cDl_C3, this.xrTableCell205, this.xrTableCell206});
            this.xrTableRow21.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell221, this.xrTableCell257, this.xrTableCell258, this.xrTableCell259, this.xrTableCell260, this.xrTableCell261, this.xrTableCell262, this.xrTableCell263, this.xrTableCell264, this.xrTableCell277, this.xrTableCell265});
            this.xrTableRow57.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell170, this.xrTableCell171, this.xrTableCell172, this.xrTableCell60, this.xrTableCell174, this.xrTableCell175, this.cDfu_A1, this.cDfu_A2, this.cDfu_A3, this.cDfuY, this.xrTableCell179});
            this.xrTableRow55.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell134, this.xrTableCell135, this.xrTableCell146, this.xrTableCell63, this.xrTableCell136, this.xrTableCell137, this.cDfu_C1, this.cDfu_C2, this.cDfu_C3, this.cDfuN, this.xrTableCell141});
            this.xrTableRow58.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell180, this.xrTableCell181, this.xrTableCell182, this.xrTableCell64, this.xrTableCell184, this.xrTableCell185, this.cDfd_A1, this.cDfd_A2, this.cDfd_A3, this.cDfdY, this.xrTableCell189});
            this.xrTableRow7.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell76, this.xrTableCell77, this.xrTableCell78, this.xrTableCell79, this.xrTableCell80, this.xrTableCell93, this.xrTableCell94, this.xrTableCell95, this.xrTableCell96, this.xrTableCell99, this.xrTableCell100});
            this.xrTableRow5.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell65, this.xrTableCell66, this.xrTableCell67, this.xrTableCell68, this.xrTableCell69, this.xrTableCell70, this.cDfd_B1, this.cDfd_B2, this.cDfd_B3, this.xrTableCell74, this.xrTableCell75});
            this.xrTableRow20.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell207, this.xrTableCell208, this.xrTableCell209, this.xrTableCell210, this.xrTableCell211, this.xrTableCell212, this.xrTableCell216, this.xrTableCell217, this.xrTableCell218, this.cDfdN, this.xrTableCell220});
            this.xrTableRow17.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell132, this.xrTableCell133, this.xrTableCell142, this.xrTableCell145, this.xrTableCell147, this.xrTableCell163, this.cDfd_C1, this.cDfd_C2, this.cDfd_C3, this.xrTableCell191, this.xrTableCell192});
            this.xrTableRow33.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell231, this.xrTableCell84, this.cPubDate, this.xrTableCell233, this.xrTableCell234, this.xrTableCell251});
            this.xrTableRow34.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell235, this.xrTableCell87, this.xrTableCell236, this.xrTableCell237, this.cResultN, this.xrTableCell252});
            this.xrTableRow36.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell243, this.xrTableCell247, this.cPubNum, this.xrTableCell245, this.xrTableCell242, this.xrTableCell253});
            this.xrTableRow35.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell239, this.xrTableCell248, this.xrTableCell240, this.xrTableCell241, this.xrTableCell246, this.xrTableCell254});
            this.xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell4});
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell3});
            this.line_top.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell222});
            this.xrTableRow23.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell256});
            this.xrTableRow31.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell82});
            this.xrTableRow30.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell81});
            this.xrTableRow29.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell36});
            this.xrTableRow56.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell148, this.xrTableCell149, this.xrTableCell150, this.xrTableCell151, this.xrTableCell11, this.xrTableCell39, this.xrTableCell152, this.xrTableCell153});
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.cLogo, this.clotsize, this.xrTableCell26, this.xrTableCell2});
            this.xrTableRow27.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell30, this.xrTableCell224, this.xrTableCell226, this.xrTableCell227});
            this.xrTableRow26.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell225, this.xrTableCell229, this.xrTableCell28, this.xrTableCell230});
            this.xrTableRow14.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.cmethod});
            this.xrTableRow4.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell13, this.cPname, this.xrTableCell18, this.cNorm, this.xrTableCell23, this.cQty1, this.xrTableCell25});
            this.xrTableRow25.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell202, this.cCharge, this.xrTableCell204, this.cCheckDate, this.xrTableCell214, this.cLot_Num, this.xrTableCell223});
            this.xrTableRow10.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.pf_No, this.xrTableCell33, this.cPublisher, this.pf_Tax, this.cResultY, this.xrTableCell249});
            this.xrTableRow32.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
                this.xrTableCell88, this.xrTableCell83, this.xrTableCell90, this.xrTableCell92, this.xrTableCell228, this.xrTableCell250});
        }

        // 줄을 표에
        private void InitializeComponentPart4()
        {
            this.vline_detail_right.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow28});
            this.vline_detail_left.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow24});
            this.xrTable20.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow51, this.xrTableRow15, this.xrTableRow52, this.xrTableRow16, this.xrTableRow53, this.xrTableRow13, this.xrTableRow18, this.xrTableRow21, this.xrTableRow57, this.xrTableRow55, this.xrTableRow58, this.xrTableRow7, this.xrTableRow5, this.xrTableRow20, this.xrTableRow17, this.xrTableRow22, this.xrTableRow11, this.xrTableRow12});
            this.xrTable4.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow19});
            this.xrTable3.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow9});
            this.hline_pgheader_top.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow8});
            this.xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow6, this.xrTableRow56});
            this.vline_header_right.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow3});
            this.vline_header_left.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow1});
            this.hline_header_top.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.line_top});
            this.hline_footer_top.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow23});
            this.hline_footer_bottom.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow31});
            this.vline_footer_right.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow30});
            this.vline_footer_left.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow29});
            this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow2, this.xrTableRow27, this.xrTableRow26, this.xrTableRow14, this.xrTableRow4, this.xrTableRow25});
            this.xrTable_PF.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
                this.xrTableRow10, this.xrTableRow32, this.xrTableRow33, this.xrTableRow34, this.xrTableRow36, this.xrTableRow35});
        }

        // 표와 그림을 밴드에
        private void InitializeComponentPart5()
        {
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                this.vline_detail_right, this.vline_detail_left, this.xrTable20});
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                this.xrTable4, this.xrTable3, this.hline_pgheader_top, this.xrTable2});
            this.ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                this.vline_header_right, this.vline_header_left, this.hline_header_top, this.xrTable1, this.piclogo});
            this.ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
                this.hline_footer_top, this.hline_footer_bottom, this.vline_footer_right, this.vline_footer_left, this.xrLabel6, this.xrLabel5, this.xrTable_PF});
        }

        // 밴드를 보고서에
        private void InitializeComponentPart6()
        {
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
                this.Detail, this.TopMargin, this.BottomMargin, this.PageHeader, this.ReportHeader, this.ReportFooter});
        }

        // 용지와 초기화 끝
        private void InitializeComponentPart7()
        {
            this.Margins = new System.Drawing.Printing.Margins(51, 45, 70, 60);
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            ((System.ComponentModel.ISupportInitialize)(this.vline_detail_right)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vline_detail_left)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hline_pgheader_top)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable_PF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vline_header_right)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vline_header_left)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hline_header_top)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hline_footer_top)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.hline_footer_bottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vline_footer_right)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vline_footer_left)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
