/*
 * Fills a DevExpress report with one purchase line's acceptance inspection. The sheet has a
 * product header taken from the purchase tables, and up to three sample columns plus pass/fail
 * marks taken from the inspection table. The constructor reads the line's keys from the caller's
 * DataRow and loads the inspection rows through AcceptanceInspectionMstTable into m_dtTable. It
 * then hands control to RefreshData, which writes cell text directly. RefreshData reaches most
 * cells not through their fields but by composing names such as "cWidth" plus a digit and passing
 * them to SetTextBox or SetCheckBox, which search the report with FindControl. The Name strings
 * assigned in InitializeComponent are therefore the link between the layout and the data code.
 */
using System;
using System.Data;
using J3Main.DbObject;

namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport04 : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Created in the constructor from GVar.Db and used there only once, to load m_dtTable.
        /// RefreshData does not touch it.
        /// </summary>
        AcceptanceInspectionMstTable m_dbMst;
        /// <summary>
        /// The empty table created here is replaced in the constructor by whatever LoadDataTable
        /// returns. RefreshData iterates that returned table, not this initial instance.
        /// </summary>
        System.Data.DataTable m_dtTable = new System.Data.DataTable();
        /// <summary>
        /// Holds the caller's row exactly as passed. The code here reads it only inside the
        /// constructor, for the three keys and the two default values.
        /// </summary>
        public DataRow m_Row;
        /// <summary>
        /// Stores the row value's ToString text rather than the converted integer. LoadDataTable
        /// therefore receives the key as the row formats it, and only the &gt; 0 test uses the
        /// numeric form.
        /// </summary>
        string m_sAcc_Midx;
        /// <summary>
        /// Converted once in the constructor and then appended as text into the WHERE clause of the
        /// header query in RefreshData.
        /// </summary>
        int m_iBuy_Midx;
        /// <summary>
        /// Paired with m_iBuy_Midx. Together they select a single buy_d line in the header query.
        /// </summary>
        int m_iBuy_Seq;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Detail holds the sheet body. This includes the criteria grid xrTable20, the logo
        /// picture, the two labels and the vertical border tables on both sides.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail;
        /// <summary>
        /// TopMargin and BottomMargin are registered in Bands but get no controls.
        /// </summary>
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        /// <summary>
        /// PageHeader holds the border tables and hline_pgheader_top, whose second row carries
        /// cPname, cNorm and cQty1.
        /// </summary>
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRTable xrTable_PF;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow10;
        /// <summary>
        /// A single-row footer table. Its cPublisher cell is written from the first inspection row,
        /// so it stays as designed when the line has no inspection.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell cTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        private DevExpress.XtraReports.UI.XRTableCell pf_No;
        private DevExpress.XtraReports.UI.XRTableCell cPublisher;
        private DevExpress.XtraReports.UI.XRTableCell pf_Tax;
        /// <summary>
        /// Two rows. The first ends with cLogo and the second holds only cmethod. Neither cell is
        /// written by the code here.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable2;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell7;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell9;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell12;
        /// <summary>
        /// Registered in Bands between TopMargin and PageHeader but given no controls.
        /// </summary>
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        /// <summary>
        /// Holds xrTable1 and the footer border tables. vline_footer_left carries cResultY,
        /// cResultN, cPubDate and cPubNum.
        /// </summary>
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.XRTableCell cLogo;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow14;
        private DevExpress.XtraReports.UI.XRTableCell cmethod;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        /// <summary>
        /// The criteria grid, with seventeen rows. The rows holding cThickness, cWidth, cLength,
        /// cSop, cTensile and cElongation cells with digits 1 to 3 receive per-sample values. Its
        /// last row holds cCharge, cCheckDate and cLot_Num.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable20;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow15;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell40;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell41;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell154;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell155;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell156;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell157;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell158;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell159;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow52;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell91;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell110;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell143;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell142;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell112;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell113;
        /// <summary>
        /// The sample cells are found at run time by their Name strings, not through these fields.
        /// Renaming a field still compiles, but changing the Name in InitializeComponent makes
        /// SetTextBox fail to find the cell.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cThickness1;
        private DevExpress.XtraReports.UI.XRTableCell cThickness2;
        private DevExpress.XtraReports.UI.XRTableCell cThickness3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell117;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow16;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell160;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell161;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell162;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell163;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell164;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell165;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell166;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell167;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell168;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell169;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow53;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell118;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell119;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell144;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell145;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell120;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell121;
        private DevExpress.XtraReports.UI.XRTableCell cWidth1;
        private DevExpress.XtraReports.UI.XRTableCell cWidth2;
        private DevExpress.XtraReports.UI.XRTableCell cWidth3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell125;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow57;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell170;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell171;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell172;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell173;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell174;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell175;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell176;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell177;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell178;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell179;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow55;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell134;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell135;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell146;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell147;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell136;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell137;
        private DevExpress.XtraReports.UI.XRTableCell cLength1;
        private DevExpress.XtraReports.UI.XRTableCell cLength2;
        private DevExpress.XtraReports.UI.XRTableCell cLength3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell141;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow58;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell180;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell181;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell182;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell183;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell184;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell185;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell186;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell187;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell188;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell189;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow11;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell37;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell38;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell42;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell43;
        /// <summary>
        /// cSop1 to cSop3 follow the same digit-suffix naming as the size cells. The loop in
        /// RefreshData depends on that suffix matching the row position.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cSop1;
        private DevExpress.XtraReports.UI.XRTableCell cSop2;
        private DevExpress.XtraReports.UI.XRTableCell cSop3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell47;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow12;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell49;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell50;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell51;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell52;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell53;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell54;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell55;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell56;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow17;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell65;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell66;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell67;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell68;
        private DevExpress.XtraReports.UI.XRTableCell cTensile1;
        private DevExpress.XtraReports.UI.XRTableCell cTensile2;
        private DevExpress.XtraReports.UI.XRTableCell cTensile3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell72;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow13;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell57;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell58;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell59;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell60;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell61;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell62;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell63;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell64;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow18;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell73;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell74;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell75;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell76;
        private DevExpress.XtraReports.UI.XRTableCell cElongation1;
        private DevExpress.XtraReports.UI.XRTableCell cElongation2;
        private DevExpress.XtraReports.UI.XRTableCell cElongation3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell80;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell93;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell94;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell95;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell96;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell97;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell98;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell99;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell100;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow56;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell148;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell149;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell150;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell151;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell11;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell39;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell152;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell153;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell26;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow27;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell30;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell224;
        private DevExpress.XtraReports.UI.XRTableCell cSign1;
        private DevExpress.XtraReports.UI.XRTableCell cSign2;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow26;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell225;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell229;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell28;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell230;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow25;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell202;
        /// <summary>
        /// Written from employees.name, reached through the inspection's data_creator. It stays
        /// empty when either LEFT JOIN finds no match.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cCharge;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell204;
        /// <summary>
        /// Filled from buy_m.dealdate, the purchase header's date, not from any column of the
        /// inspection table.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cCheckDate;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell214;
        private DevExpress.XtraReports.UI.XRTableCell cLot_Num;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell223;
        private DevExpress.XtraReports.UI.XRTable hline_header_top;
        private DevExpress.XtraReports.UI.XRTableRow line_top;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell222;
        private DevExpress.XtraReports.UI.XRPictureBox piclogo;
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
        private DevExpress.XtraReports.UI.XRTable vline_header_left;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell3;
        private DevExpress.XtraReports.UI.XRTable vline_detail_right;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow28;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell35;
        private DevExpress.XtraReports.UI.XRTable vline_detail_left;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow24;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell34;
        private DevExpress.XtraReports.UI.XRTable xrTable4;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow19;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell32;
        private DevExpress.XtraReports.UI.XRTable xrTable3;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow9;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell31;
        private DevExpress.XtraReports.UI.XRTable hline_pgheader_top;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell29;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell13;
        /// <summary>
        /// These three cells sit in the PageHeader band, so the product name, norm and quantity
        /// repeat at the top of each printed page.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cPname;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell18;
        private DevExpress.XtraReports.UI.XRTableCell cNorm;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell23;
        private DevExpress.XtraReports.UI.XRTableCell cQty1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell25;
        private DevExpress.XtraReports.UI.XRTable vline_header_right;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell4;
        private DevExpress.XtraReports.UI.XRTable hline_footer_bottom;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow31;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell82;
        private DevExpress.XtraReports.UI.XRTable vline_footer_right;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow30;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell81;
        /// <summary>
        /// Six rows that hold the overall result pair and the certificate fields. cResultY is in
        /// the first row and cResultN in the fourth, so SetCheckBox pairs them only by name, not by
        /// position.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable vline_footer_left;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow29;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell36;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell33;
        private DevExpress.XtraReports.UI.XRTableCell cResultY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell249;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow32;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell88;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell83;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell90;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell92;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell228;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell250;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow33;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell231;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell84;
        private DevExpress.XtraReports.UI.XRTableCell cPubDate;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell233;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell234;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell251;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow34;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell235;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell87;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell236;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell237;
        private DevExpress.XtraReports.UI.XRTableCell cResultN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell252;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow36;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell243;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell247;
        private DevExpress.XtraReports.UI.XRTableCell cPubNum;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell245;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell242;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell253;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow35;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell239;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell248;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell240;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell241;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell246;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell254;
        /// <summary>
        /// The second row, xrTableRow51, places every Y/N mark cell side by side: the per-sample
        /// appearance pairs followed by the judgement pairs.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable hline_footer_top;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow23;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell256;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow51;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell108;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell106;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell107;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell86;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell109;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell89;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell111;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell85;
        /// <summary>
        /// Per-sample appearance marks. The loop passes "cAppear" plus the row counter, so sample 2
        /// writes cAppear2Y and cAppear2N.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cAppear1Y;
        private DevExpress.XtraReports.UI.XRTableCell cAppear2Y;
        private DevExpress.XtraReports.UI.XRTableCell cAppear3Y;
        /// <summary>
        /// The judgement pair for appearance, selected by the prefix "cAppear" with no digit.
        /// FindControl matches whole names, so it does not collide with cAppear1Y.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cAppearY;
        private DevExpress.XtraReports.UI.XRTableCell cAppear1N;
        private DevExpress.XtraReports.UI.XRTableCell cAppear2N;
        private DevExpress.XtraReports.UI.XRTableCell cAppear3N;
        private DevExpress.XtraReports.UI.XRTableCell cAppearN;
        /// <summary>
        /// Only judgement pairs exist for the measured criteria. Per-sample thickness, width,
        /// length, SOP, tensile and elongation values go into text cells rather than Y/N marks.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cThicknessY;
        private DevExpress.XtraReports.UI.XRTableCell cThicknessN;
        private DevExpress.XtraReports.UI.XRTableCell cWidthY;
        private DevExpress.XtraReports.UI.XRTableCell cWidthN;
        private DevExpress.XtraReports.UI.XRTableCell cLengthY;
        private DevExpress.XtraReports.UI.XRTableCell cLengthN;
        private DevExpress.XtraReports.UI.XRTableCell cSopY;
        private DevExpress.XtraReports.UI.XRTableCell cSopN;
        private DevExpress.XtraReports.UI.XRTableCell cTensileY;
        private DevExpress.XtraReports.UI.XRTableCell cTensileN;
        private DevExpress.XtraReports.UI.XRTableCell cElongationY;
        private DevExpress.XtraReports.UI.XRTableCell cElongationN;

        /// <summary>
        /// The constructor needs a row that carries "accept_ins_midx", "midx" and "seq".
        /// InitializeComponent must run before RefreshData because RefreshData writes into the
        /// designer-created cells. The table load must also precede RefreshData, which reads from
        /// it.
        /// </summary>
        public AcceptanceCheckReport04(DataRow _nRow)
        {
            InitializeComponent();

            // GVar.Db is the same connection RefreshData later queries for the header, so both
            // reads go through one shared database object.
            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);

            // Stored before the key reads below, which all go through m_Row.
            m_Row = _nRow;

            // A missing, zero or negative inspection index becomes the sentinel "-1". RefreshData
            // checks for that exact string before filling the sample section, so the two places
            // must use the same value.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            // If "midx" is missing or unconvertible, the value ConvertToInt returns becomes part
            // of the WHERE clause, and the header query then matches whatever line carries that
            // key.
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            // The sentinel "-1" is passed here as well, so the load runs even when the purchase
            // line has no inspection.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            // These two columns carry the purchase line's key as their default value. They are
            // added after the load so that they sit alongside the inspection columns.
            DataColumn buy_midx = new DataColumn("buy_midx", typeof(int));
            // This is a direct unboxing cast, so the "midx" column must hold a boxed int. Any
            // other numeric type or a DBNull throws here, even though line 330 reads the same
            // column through ConvertToInt.
            buy_midx.DefaultValue = (int)m_Row["midx"];
            // Adding the column to a table that already has rows gives those rows the default
            // value. Adding fails if the loaded table already has a column named buy_midx.
            m_dtTable.Columns.Add(buy_midx);
            DataColumn buy_seq = new DataColumn("buy_seq", typeof(int));
            // The same rule applies here: "seq" must hold a boxed int for this cast to succeed.
            buy_seq.DefaultValue = (int)m_Row["seq"];
            // The same duplicate-name rule applies to buy_seq. RefreshData reads neither column,
            // so both are only carried on m_dtTable.
            m_dtTable.Columns.Add(buy_seq);

            // Runs once, at construction. Cell text is fixed from then on, and later changes to
            // m_Row or m_dtTable do not reach the report because RefreshData is private.
            RefreshData();
        }

        /// <summary>
        /// This fills the sheet in two stages. The header is read from the purchase line, and then
        /// the samples, judgements and certificate fields are filled from m_dtTable, which must
        /// already be loaded.
        /// </summary>
        void RefreshData()
        {
            // The query text is built by concatenation into this one variable, before the single
            // GetDataRow call.
            string SQL = string.Empty;

            #region [ 품명, 규격, 입고일, 입고품번, 입고수량, 담당자 ]
            SQL = " SELECT ";
            // The aliases pname and charge must match the names read below. A DataRow indexer with
            // an unknown column name throws ArgumentException.
            SQL += " p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            SQL += " FROM buy_m as m ";
            SQL += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            // Because these joins are INNER, a purchase line whose pcode has no product_m row, or
            // whose midx has no buy_m header, matches nothing.
            SQL += " INNER JOIN product_m as p ON d.pcode=p.code ";
            // The inspection and employee joins are LEFT, so a line with no inspection record or no
            // matching creator employee still returns its row, with an empty charge.
            SQL += " LEFT JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            SQL += " LEFT JOIN employees AS e ON i.data_creator = e.code ";
            // Both keys are ints obtained through ConvertToInt, so only digits and a possible
            // minus sign reach the SQL text.
            SQL += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            SQL += "   AND d.seq=" + m_iBuy_Seq.ToString();

            // The null check below is the only guard. When it fails, none of the six header cells
            // is written.
            DataRow nRow = GVar.Db.GetDataRow(SQL);
            if (nRow != null)
            {
                // ToString turns a DBNull into an empty string, so null product fields print as
                // blank cells rather than throwing.
                cPname.Text = nRow["pname"].ToString();
                cNorm.Text = nRow["norm"].ToString();
                // The quantity is printed through plain ToString, not the "#,###.#" pattern that
                // SetTextBox applies to sample values, so it shows the column's raw format.
                cQty1.Text = nRow["qty"].ToString();
                cCharge.Text = nRow["charge"].ToString();
                // Convert.ToDateTime throws on DBNull, so the matched purchase header must have a
                // deal date. The date is printed as year-month-day.
                cCheckDate.Text = System.Convert.ToDateTime(nRow["dealdate"]).ToString("yyyy-MM-dd");
                // lot_num comes from buy_d, the purchase line itself, and is written even when the
                // line has no inspection.
                cLot_Num.Text = nRow["lot_num"].ToString();
            }
            #endregion

            #region ▣합격품판정기준
            // An index of "-1" means the purchase line has no acceptance inspection. The sample,
            // judgement and certificate cells are then left as designed, while the header cells
            // above may already be filled.
            if (m_sAcc_Midx == "-1") return;

            // Sample cells are named with a 1-based suffix, such as cThickness1 to cThickness3.
            // The counter therefore starts at 1, and the sheet data is expected to hold at most
            // three rows, because no cell exists for a fourth index.
            int iIndex = 1;
            // Rows are taken in the order m_dtTable holds them. That order decides both the sample
            // column each row fills and which row supplies the judgements.
            foreach (DataRow nRow2 in m_dtTable.Rows)
            {
                // The cast requires appearance_check to be a non-null boolean. A DBNull in this
                // column throws rather than printing an empty mark.
                SetCheckBox("cAppear" + iIndex.ToString(), (bool)nRow2["appearance_check"]);
                // For the second row the name becomes "cThickness2", and the basesize_thickness
                // text is reparsed as a number before printing.
                SetTextBox("cThickness" + iIndex.ToString(), nRow2["basesize_thickness"].ToString());
                SetTextBox("cWidth" + iIndex.ToString(), nRow2["basesize_width"].ToString());
                SetTextBox("cLength" + iIndex.ToString(), nRow2["basesize_length"].ToString());
                // SetTextBox goes through ConvertToDouble, so these values print as numbers in the
                // same format as the size measurements.
                SetTextBox("cSop" + iIndex.ToString(), nRow2["sop_num"].ToString());
                SetTextBox("cTensile" + iIndex.ToString(), nRow2["tensile_num"].ToString());
                SetTextBox("cElongation" + iIndex.ToString(), nRow2["elongation_num"].ToString());

                // The per-criterion judgement marks, the overall result and the certificate
                // details are taken from the first row only. Later rows supply only their measured
                // values. Which row counts as first depends on the row order that LoadDataTable
                // returns.
                if (iIndex == 1)
                {
                    // Each judg_ column must be a non-null boolean for its cast to succeed. The
                    // prefixes here have no digit, which selects the judgement cells, such as
                    // cThicknessY and cThicknessN, rather than the per-sample cells.
                    SetCheckBox("cAppear", (bool)nRow2["judg_appearance_check"]);
                    SetCheckBox("cThickness", (bool)nRow2["judg_basesize_thickness"]);
                    SetCheckBox("cWidth", (bool)nRow2["judg_basesize_width"]);
                    SetCheckBox("cLength", (bool)nRow2["judg_basesize_length"]);
                    SetCheckBox("cSop", (bool)nRow2["judg_sop_num"]);
                    SetCheckBox("cTensile", (bool)nRow2["judg_tensile_num"]);
                    SetCheckBox("cElongation", (bool)nRow2["judg_elongation_num"]);
                    // "cResult" resolves to cResultY and cResultN in the footer, so the overall
                    // verdict uses the same Y/N pairing as the criteria.
                    SetCheckBox("cResult", (bool)nRow2["result"]);

                    // Convert.ToDateTime throws on DBNull, so a row that reaches this point must
                    // carry an issue date.
                    cPubDate.Text = System.Convert.ToDateTime(nRow2["PubDate"]).ToString("yyyy-MM-dd");
                    // cPublisher is in xrTable1 in the ReportFooter, although it is filled in this
                    // Detail-oriented loop.
                    cPublisher.Text = nRow2["Publisher"].ToString();
                    // PubNum and Publisher go through ToString, so null certificate fields print
                    // blank. Only PubDate requires a value.
                    cPubNum.Text = nRow2["PubNum"].ToString();
                }
                // The increment comes after the judgement block, so iIndex equals 1 only during
                // the first pass.
                iIndex++;
            } 
            #endregion
        }

        /// <summary>
        /// This marks one criterion as pass or fail. The name given is a prefix: the cells
        /// "&lt;prefix&gt;Y" and "&lt;prefix&gt;N" must both exist, and exactly one of them
        /// receives the filled square. For example, "cResult" with true fills cResultY and empties
        /// cResultN.
        /// </summary>
        void SetCheckBox(string sCheckBox, bool bChkY)
        {
            // The search is recursive because the cells sit inside table rows, tables and bands
            // rather than directly under the report.
            DevExpress.XtraReports.UI.XRTableCell objY = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sCheckBox + "Y", true);
            // Both names are looked up in the whole control tree. Each must exist and be an
            // XRTableCell, or the cast or the Text assignment below fails.
            DevExpress.XtraReports.UI.XRTableCell objN = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sCheckBox + "N", true);

            // When bChkY is false, the else branch gives N the filled square. For example, "cSop"
            // with false leaves cSopY as "□" and cSopN as "■".
            if (bChkY)
            {
                // Both cells are written on every call. A second call for the same prefix
                // therefore replaces the earlier marks rather than adding to them.
                objY.Text = "■";
                objN.Text = "□";
            }
            else
            {
                objY.Text = "□";
                objN.Text = "■";
            }
        }

        /// <summary>
        /// This writes one measured value into the cell with the exact name given. The value is
        /// passed through ConvertToDouble before formatting, so the text read from the row is
        /// always printed as a number.
        /// </summary>
        void SetTextBox(string sTextBox, string sValue)
        {
            // Unlike SetCheckBox, no suffix is appended here. The name passed must be the cell's
            // full Name, such as "cTensile3".
            DevExpress.XtraReports.UI.XRTableCell obj = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sTextBox, true);
            // The pattern "#,###.#" groups thousands using the current culture and rounds to one
            // decimal place. For example, 1234.56 prints as "1,234.6" and 12 prints as "12" with
            // no trailing separator. Because the pattern has no zero placeholder, a value of 0
            // prints as an empty cell rather than "0".
            obj.Text = string.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        /// <summary>
        /// components is disposed only on an explicit dispose and only when the designer created
        /// it. The base class still releases the report's own resources on every path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When Dispose is reached with disposing false, components is left alone and only the
            // base class cleanup runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Called on every path, after components, so the base report releases its bands and
            // controls whether or not components existed.
            base.Dispose(disposing);
        }

        /// <summary>
        /// 보고서 화면 구성: 밴드와 코드가 쓰는 컨트롤을 만들고 이름을 붙임 (이 클래스의 디자이너 파일이 없어 코드로 작성).
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand() { Name = "Detail" };
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand() { Name = "TopMargin" };
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand() { Name = "BottomMargin" };
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand() { Name = "PageHeader" };
            this.xrTable_PF = new DevExpress.XtraReports.UI.XRTable() { Name = "xrTable_PF" };
            this.xrTableRow10 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow10" };
            this.xrTable1 = new DevExpress.XtraReports.UI.XRTable() { Name = "xrTable1" };
            this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow2" };
            this.cTitle = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cTitle" };
            this.xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell2" };
            this.pf_No = new DevExpress.XtraReports.UI.XRTableCell() { Name = "pf_No" };
            this.cPublisher = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cPublisher" };
            this.pf_Tax = new DevExpress.XtraReports.UI.XRTableCell() { Name = "pf_Tax" };
            this.xrTable2 = new DevExpress.XtraReports.UI.XRTable() { Name = "xrTable2" };
            this.xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow6" };
            this.xrTableCell5 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell5" };
            this.xrTableCell6 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell6" };
            this.xrTableCell7 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell7" };
            this.xrTableCell8 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell8" };
            this.xrTableCell9 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell9" };
            this.xrTableCell12 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell12" };
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand() { Name = "ReportHeader" };
            this.ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand() { Name = "ReportFooter" };
            this.cLogo = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLogo" };
            this.xrTableRow14 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow14" };
            this.cmethod = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cmethod" };
            this.xrLabel5 = new DevExpress.XtraReports.UI.XRLabel() { Name = "xrLabel5" };
            this.xrTable20 = new DevExpress.XtraReports.UI.XRTable() { Name = "xrTable20" };
            this.xrTableRow15 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow15" };
            this.xrTableCell40 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell40" };
            this.xrTableCell41 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell41" };
            this.xrTableCell154 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell154" };
            this.xrTableCell155 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell155" };
            this.xrTableCell156 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell156" };
            this.xrTableCell157 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell157" };
            this.xrTableCell158 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell158" };
            this.xrTableCell159 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell159" };
            this.xrTableRow52 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow52" };
            this.xrTableCell91 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell91" };
            this.xrTableCell110 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell110" };
            this.xrTableCell143 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell143" };
            this.xrTableCell142 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell142" };
            this.xrTableCell112 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell112" };
            this.xrTableCell113 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell113" };
            this.cThickness1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cThickness1" };
            this.cThickness2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cThickness2" };
            this.cThickness3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cThickness3" };
            this.xrTableCell117 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell117" };
            this.xrTableRow16 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow16" };
            this.xrTableCell160 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell160" };
            this.xrTableCell161 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell161" };
            this.xrTableCell162 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell162" };
            this.xrTableCell163 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell163" };
            this.xrTableCell164 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell164" };
            this.xrTableCell165 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell165" };
            this.xrTableCell166 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell166" };
            this.xrTableCell167 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell167" };
            this.xrTableCell168 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell168" };
            this.xrTableCell169 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell169" };
            this.xrTableRow53 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow53" };
            this.xrTableCell118 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell118" };
            this.xrTableCell119 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell119" };
            this.xrTableCell144 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell144" };
            this.xrTableCell145 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell145" };
            this.xrTableCell120 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell120" };
            this.xrTableCell121 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell121" };
            this.cWidth1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cWidth1" };
            this.cWidth2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cWidth2" };
            this.cWidth3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cWidth3" };
            this.xrTableCell125 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell125" };
            this.xrTableRow57 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow57" };
            this.xrTableCell170 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell170" };
            this.xrTableCell171 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell171" };
            this.xrTableCell172 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell172" };
            this.xrTableCell173 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell173" };
            this.xrTableCell174 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell174" };
            this.xrTableCell175 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell175" };
            this.xrTableCell176 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell176" };
            this.xrTableCell177 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell177" };
            this.xrTableCell178 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell178" };
            this.xrTableCell179 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell179" };
            this.xrTableRow55 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow55" };
            this.xrTableCell134 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell134" };
            this.xrTableCell135 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell135" };
            this.xrTableCell146 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell146" };
            this.xrTableCell147 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell147" };
            this.xrTableCell136 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell136" };
            this.xrTableCell137 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell137" };
            this.cLength1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLength1" };
            this.cLength2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLength2" };
            this.cLength3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLength3" };
            this.xrTableCell141 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell141" };
            this.xrTableRow58 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow58" };
            this.xrTableCell180 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell180" };
            this.xrTableCell181 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell181" };
            this.xrTableCell182 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell182" };
            this.xrTableCell183 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell183" };
            this.xrTableCell184 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell184" };
            this.xrTableCell185 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell185" };
            this.xrTableCell186 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell186" };
            this.xrTableCell187 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell187" };
            this.xrTableCell188 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell188" };
            this.xrTableCell189 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell189" };
            this.xrTableRow11 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow11" };
            this.xrTableCell37 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell37" };
            this.xrTableCell38 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell38" };
            this.xrTableCell42 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell42" };
            this.xrTableCell43 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell43" };
            this.cSop1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cSop1" };
            this.cSop2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cSop2" };
            this.cSop3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cSop3" };
            this.xrTableCell47 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell47" };
            this.xrTableRow12 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow12" };
            this.xrTableCell49 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell49" };
            this.xrTableCell50 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell50" };
            this.xrTableCell51 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell51" };
            this.xrTableCell52 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell52" };
            this.xrTableCell53 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell53" };
            this.xrTableCell54 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell54" };
            this.xrTableCell55 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell55" };
            this.xrTableCell56 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell56" };
            this.xrTableRow17 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow17" };
            this.xrTableCell65 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell65" };
            this.xrTableCell66 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell66" };
            this.xrTableCell67 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell67" };
            this.xrTableCell68 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell68" };
            this.cTensile1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cTensile1" };
            this.cTensile2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cTensile2" };
            this.cTensile3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cTensile3" };
            this.xrTableCell72 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell72" };
            this.xrTableRow13 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow13" };
            this.xrTableCell57 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell57" };
            this.xrTableCell58 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell58" };
            this.xrTableCell59 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell59" };
            this.xrTableCell60 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell60" };
            this.xrTableCell61 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell61" };
            this.xrTableCell62 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell62" };
            this.xrTableCell63 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell63" };
            this.xrTableCell64 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell64" };
            this.xrTableRow18 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow18" };
            this.xrTableCell73 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell73" };
            this.xrTableCell74 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell74" };
            this.xrTableCell75 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell75" };
            this.xrTableCell76 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell76" };
            this.cElongation1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cElongation1" };
            this.cElongation2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cElongation2" };
            this.cElongation3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cElongation3" };
            this.xrTableCell80 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell80" };
            this.xrTableRow20 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow20" };
            this.xrTableCell93 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell93" };
            this.xrTableCell94 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell94" };
            this.xrTableCell95 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell95" };
            this.xrTableCell96 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell96" };
            this.xrTableCell97 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell97" };
            this.xrTableCell98 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell98" };
            this.xrTableCell99 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell99" };
            this.xrTableCell100 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell100" };
            this.xrTableRow56 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow56" };
            this.xrTableCell148 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell148" };
            this.xrTableCell149 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell149" };
            this.xrTableCell150 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell150" };
            this.xrTableCell151 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell151" };
            this.xrTableCell11 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell11" };
            this.xrTableCell39 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell39" };
            this.xrTableCell152 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell152" };
            this.xrTableCell153 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell153" };
            this.xrTableCell26 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell26" };
            this.xrTableRow27 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow27" };
            this.xrTableCell30 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell30" };
            this.xrTableCell224 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell224" };
            this.cSign1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cSign1" };
            this.cSign2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cSign2" };
            this.xrTableRow26 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow26" };
            this.xrTableCell225 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell225" };
            this.xrTableCell229 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell229" };
            this.xrTableCell28 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell28" };
            this.xrTableCell230 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell230" };
            this.xrTableRow25 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow25" };
            this.xrTableCell202 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell202" };
            this.cCharge = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cCharge" };
            this.xrTableCell204 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell204" };
            this.cCheckDate = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cCheckDate" };
            this.xrTableCell214 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell214" };
            this.cLot_Num = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLot_Num" };
            this.xrTableCell223 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell223" };
            this.hline_header_top = new DevExpress.XtraReports.UI.XRTable() { Name = "hline_header_top" };
            this.line_top = new DevExpress.XtraReports.UI.XRTableRow() { Name = "line_top" };
            this.xrTableCell222 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell222" };
            this.piclogo = new DevExpress.XtraReports.UI.XRPictureBox() { Name = "piclogo" };
            this.xrLabel6 = new DevExpress.XtraReports.UI.XRLabel() { Name = "xrLabel6" };
            this.vline_header_left = new DevExpress.XtraReports.UI.XRTable() { Name = "vline_header_left" };
            this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow1" };
            this.xrTableCell3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell3" };
            this.vline_detail_right = new DevExpress.XtraReports.UI.XRTable() { Name = "vline_detail_right" };
            this.xrTableRow28 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow28" };
            this.xrTableCell35 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell35" };
            this.vline_detail_left = new DevExpress.XtraReports.UI.XRTable() { Name = "vline_detail_left" };
            this.xrTableRow24 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow24" };
            this.xrTableCell34 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell34" };
            this.xrTable4 = new DevExpress.XtraReports.UI.XRTable() { Name = "xrTable4" };
            this.xrTableRow19 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow19" };
            this.xrTableCell32 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell32" };
            this.xrTable3 = new DevExpress.XtraReports.UI.XRTable() { Name = "xrTable3" };
            this.xrTableRow9 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow9" };
            this.xrTableCell31 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell31" };
            this.hline_pgheader_top = new DevExpress.XtraReports.UI.XRTable() { Name = "hline_pgheader_top" };
            this.xrTableRow8 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow8" };
            this.xrTableCell29 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell29" };
            this.xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow4" };
            this.xrTableCell13 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell13" };
            this.cPname = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cPname" };
            this.xrTableCell18 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell18" };
            this.cNorm = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cNorm" };
            this.xrTableCell23 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell23" };
            this.cQty1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cQty1" };
            this.xrTableCell25 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell25" };
            this.vline_header_right = new DevExpress.XtraReports.UI.XRTable() { Name = "vline_header_right" };
            this.xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow3" };
            this.xrTableCell4 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell4" };
            this.hline_footer_bottom = new DevExpress.XtraReports.UI.XRTable() { Name = "hline_footer_bottom" };
            this.xrTableRow31 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow31" };
            this.xrTableCell82 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell82" };
            this.vline_footer_right = new DevExpress.XtraReports.UI.XRTable() { Name = "vline_footer_right" };
            this.xrTableRow30 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow30" };
            this.xrTableCell81 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell81" };
            this.vline_footer_left = new DevExpress.XtraReports.UI.XRTable() { Name = "vline_footer_left" };
            this.xrTableRow29 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow29" };
            this.xrTableCell36 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell36" };
            this.xrTableCell33 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell33" };
            this.cResultY = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cResultY" };
            this.xrTableCell249 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell249" };
            this.xrTableRow32 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow32" };
            this.xrTableCell88 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell88" };
            this.xrTableCell83 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell83" };
            this.xrTableCell90 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell90" };
            this.xrTableCell92 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell92" };
            this.xrTableCell228 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell228" };
            this.xrTableCell250 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell250" };
            this.xrTableRow33 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow33" };
            this.xrTableCell231 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell231" };
            this.xrTableCell84 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell84" };
            this.cPubDate = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cPubDate" };
            this.xrTableCell233 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell233" };
            this.xrTableCell234 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell234" };
            this.xrTableCell251 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell251" };
            this.xrTableRow34 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow34" };
            this.xrTableCell235 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell235" };
            this.xrTableCell87 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell87" };
            this.xrTableCell236 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell236" };
            this.xrTableCell237 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell237" };
            this.cResultN = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cResultN" };
            this.xrTableCell252 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell252" };
            this.xrTableRow36 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow36" };
            this.xrTableCell243 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell243" };
            this.xrTableCell247 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell247" };
            this.cPubNum = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cPubNum" };
            this.xrTableCell245 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell245" };
            this.xrTableCell242 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell242" };
            this.xrTableCell253 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell253" };
            this.xrTableRow35 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow35" };
            this.xrTableCell239 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell239" };
            this.xrTableCell248 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell248" };
            this.xrTableCell240 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell240" };
            this.xrTableCell241 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell241" };
            this.xrTableCell246 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell246" };
            this.xrTableCell254 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell254" };
            this.hline_footer_top = new DevExpress.XtraReports.UI.XRTable() { Name = "hline_footer_top" };
            this.xrTableRow23 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow23" };
            this.xrTableCell256 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell256" };
            this.xrTableRow51 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow51" };
            this.xrTableCell108 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell108" };
            this.xrTableCell106 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell106" };
            this.xrTableCell107 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell107" };
            this.xrTableCell86 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell86" };
            this.xrTableCell109 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell109" };
            this.xrTableCell89 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell89" };
            this.xrTableCell111 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell111" };
            this.xrTableCell85 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell85" };
            this.cAppear1Y = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cAppear1Y" };
            this.cAppear2Y = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cAppear2Y" };
            this.cAppear3Y = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cAppear3Y" };
            this.cAppearY = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cAppearY" };
            this.cAppear1N = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cAppear1N" };
            this.cAppear2N = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cAppear2N" };
            this.cAppear3N = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cAppear3N" };
            this.cAppearN = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cAppearN" };
            this.cThicknessY = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cThicknessY" };
            this.cThicknessN = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cThicknessN" };
            this.cWidthY = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cWidthY" };
            this.cWidthN = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cWidthN" };
            this.cLengthY = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLengthY" };
            this.cLengthN = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLengthN" };
            this.cSopY = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cSopY" };
            this.cSopN = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cSopN" };
            this.cTensileY = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cTensileY" };
            this.cTensileN = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cTensileN" };
            this.cElongationY = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cElongationY" };
            this.cElongationN = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cElongationN" };
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cTitle, this.xrTableCell2, this.pf_No, this.cPublisher, this.pf_Tax });
            this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell5, this.xrTableCell6, this.xrTableCell7, this.xrTableCell8, this.xrTableCell9, this.xrTableCell12, this.cLogo });
            this.xrTableRow14.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cmethod });
            this.xrTableRow15.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell40, this.xrTableCell41, this.xrTableCell154, this.xrTableCell155, this.xrTableCell156, this.xrTableCell157, this.xrTableCell158, this.xrTableCell159 });
            this.xrTableRow52.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell91, this.xrTableCell110, this.xrTableCell143, this.xrTableCell142, this.xrTableCell112, this.xrTableCell113, this.cThickness1, this.cThickness2, this.cThickness3, this.xrTableCell117 });
            this.xrTableRow16.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell160, this.xrTableCell161, this.xrTableCell162, this.xrTableCell163, this.xrTableCell164, this.xrTableCell165, this.xrTableCell166, this.xrTableCell167, this.xrTableCell168, this.xrTableCell169 });
            this.xrTableRow53.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell118, this.xrTableCell119, this.xrTableCell144, this.xrTableCell145, this.xrTableCell120, this.xrTableCell121, this.cWidth1, this.cWidth2, this.cWidth3, this.xrTableCell125 });
            this.xrTableRow57.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell170, this.xrTableCell171, this.xrTableCell172, this.xrTableCell173, this.xrTableCell174, this.xrTableCell175, this.xrTableCell176, this.xrTableCell177, this.xrTableCell178, this.xrTableCell179 });
            this.xrTableRow55.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell134, this.xrTableCell135, this.xrTableCell146, this.xrTableCell147, this.xrTableCell136, this.xrTableCell137, this.cLength1, this.cLength2, this.cLength3, this.xrTableCell141 });
            this.xrTableRow58.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell180, this.xrTableCell181, this.xrTableCell182, this.xrTableCell183, this.xrTableCell184, this.xrTableCell185, this.xrTableCell186, this.xrTableCell187, this.xrTableCell188, this.xrTableCell189 });
            this.xrTableRow11.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell37, this.xrTableCell38, this.xrTableCell42, this.xrTableCell43, this.cSop1, this.cSop2, this.cSop3, this.xrTableCell47 });
            this.xrTableRow12.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell49, this.xrTableCell50, this.xrTableCell51, this.xrTableCell52, this.xrTableCell53, this.xrTableCell54, this.xrTableCell55, this.xrTableCell56 });
            this.xrTableRow17.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell65, this.xrTableCell66, this.xrTableCell67, this.xrTableCell68, this.cTensile1, this.cTensile2, this.cTensile3, this.xrTableCell72 });
            this.xrTableRow13.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell57, this.xrTableCell58, this.xrTableCell59, this.xrTableCell60, this.xrTableCell61, this.xrTableCell62, this.xrTableCell63, this.xrTableCell64 });
            this.xrTableRow18.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell73, this.xrTableCell74, this.xrTableCell75, this.xrTableCell76, this.cElongation1, this.cElongation2, this.cElongation3, this.xrTableCell80 });
            this.xrTableRow20.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell93, this.xrTableCell94, this.xrTableCell95, this.xrTableCell96, this.xrTableCell97, this.xrTableCell98, this.xrTableCell99, this.xrTableCell100 });
            this.xrTableRow56.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell148, this.xrTableCell149, this.xrTableCell150, this.xrTableCell151, this.xrTableCell11, this.xrTableCell39, this.xrTableCell152, this.xrTableCell153, this.xrTableCell26 });
            this.xrTableRow27.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell30, this.xrTableCell224, this.cSign1, this.cSign2 });
            this.xrTableRow26.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell225, this.xrTableCell229, this.xrTableCell28, this.xrTableCell230 });
            this.xrTableRow25.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell202, this.cCharge, this.xrTableCell204, this.cCheckDate, this.xrTableCell214, this.cLot_Num, this.xrTableCell223 });
            this.line_top.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell222 });
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell3 });
            this.xrTableRow28.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell35 });
            this.xrTableRow24.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell34 });
            this.xrTableRow19.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell32 });
            this.xrTableRow9.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell31 });
            this.xrTableRow8.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell29 });
            this.xrTableRow4.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell13, this.cPname, this.xrTableCell18, this.cNorm, this.xrTableCell23, this.cQty1, this.xrTableCell25 });
            this.xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell4 });
            this.xrTableRow31.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell82 });
            this.xrTableRow30.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell81 });
            this.xrTableRow29.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell36, this.xrTableCell33, this.cResultY, this.xrTableCell249 });
            this.xrTableRow32.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell88, this.xrTableCell83, this.xrTableCell90, this.xrTableCell92, this.xrTableCell228, this.xrTableCell250 });
            this.xrTableRow33.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell231, this.xrTableCell84, this.cPubDate, this.xrTableCell233, this.xrTableCell234, this.xrTableCell251 });
            this.xrTableRow34.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell235, this.xrTableCell87, this.xrTableCell236, this.xrTableCell237, this.cResultN, this.xrTableCell252 });
            this.xrTableRow36.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell243, this.xrTableCell247, this.cPubNum, this.xrTableCell245, this.xrTableCell242, this.xrTableCell253 });
            this.xrTableRow35.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell239, this.xrTableCell248, this.xrTableCell240, this.xrTableCell241, this.xrTableCell246, this.xrTableCell254 });
            this.xrTableRow23.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell256 });
            this.xrTableRow51.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell108, this.xrTableCell106, this.xrTableCell107, this.xrTableCell86, this.xrTableCell109, this.xrTableCell89, this.xrTableCell111, this.xrTableCell85, this.cAppear1Y, this.cAppear2Y, this.cAppear3Y, this.cAppearY, this.cAppear1N, this.cAppear2N, this.cAppear3N, this.cAppearN, this.cThicknessY, this.cThicknessN, this.cWidthY, this.cWidthN, this.cLengthY, this.cLengthN, this.cSopY, this.cSopN, this.cTensileY, this.cTensileN, this.cElongationY, this.cElongationN });
            this.xrTable_PF.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow10 });
            this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow2 });
            this.xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow6, this.xrTableRow14 });
            this.xrTable20.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow15, this.xrTableRow52, this.xrTableRow16, this.xrTableRow53, this.xrTableRow57, this.xrTableRow55, this.xrTableRow58, this.xrTableRow11, this.xrTableRow12, this.xrTableRow17, this.xrTableRow13, this.xrTableRow18, this.xrTableRow20, this.xrTableRow56, this.xrTableRow27, this.xrTableRow26, this.xrTableRow25 });
            this.hline_header_top.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.line_top });
            this.vline_header_left.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow1 });
            this.vline_detail_right.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow28 });
            this.vline_detail_left.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow24 });
            this.xrTable4.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow19 });
            this.xrTable3.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow9 });
            this.hline_pgheader_top.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow8, this.xrTableRow4 });
            this.vline_header_right.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow3 });
            this.hline_footer_bottom.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow31 });
            this.vline_footer_right.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow30 });
            this.vline_footer_left.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow29, this.xrTableRow32, this.xrTableRow33, this.xrTableRow34, this.xrTableRow36, this.xrTableRow35 });
            this.hline_footer_top.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow23, this.xrTableRow51 });
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.xrTable_PF, this.xrTable2, this.xrLabel5, this.xrTable20, this.piclogo, this.xrLabel6, this.vline_detail_right, this.vline_detail_left, this.xrTable4, this.xrTable3 });
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.hline_header_top, this.vline_header_left, this.hline_pgheader_top, this.vline_header_right });
            this.ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.xrTable1, this.hline_footer_bottom, this.vline_footer_right, this.vline_footer_left, this.hline_footer_top });
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { this.TopMargin, this.ReportHeader, this.PageHeader, this.Detail, this.ReportFooter, this.BottomMargin });
        }
    }
}
