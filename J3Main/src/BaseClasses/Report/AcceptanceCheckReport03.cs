/*
 * Builds a printable acceptance-inspection sheet for one purchase line, with every cell filled
 * before the report is shown. The constructor reads the purchase keys and the inspection key from
 * the supplied row. It loads the inspection rows through AcceptanceInspectionMstTable, stamps them
 * with the purchase keys and then calls RefreshData once. RefreshData fills the header from a
 * joined query on the purchase, product, inspection and employee tables. When an inspection
 * exists, it then writes up to three samples' measurements, and the first row's judgments and
 * certificate fields, into cells reached by a name prefix. The cell fields, the three key fields
 * and m_dtTable are shared state, so RefreshData can only run after all of them are set.
 */
using DevExpress.XtraReports.UI;
using J3Main.DbObject;
using MjLib;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport03 : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Rows are read in order as samples 1, 2, 3 by RefreshData. The first row also supplies
        /// the judgments and the certificate issuer fields.
        /// </summary>
        DataTable m_dtTable = new DataTable();
        /// <summary>
        /// Helper built over GVar.Db in the constructor; in this class it is used only to load the
        /// inspection rows for m_sAcc_Midx.
        /// </summary>
        AcceptanceInspectionMstTable m_dbMst;
        /// <summary>
        /// Public, and kept for the report's lifetime; its midx, seq and accept_ins_midx cells are
        /// read during construction to derive the three key fields below.
        /// </summary>
        public DataRow m_Row;
        /// <summary>
        /// Inspection key as text: either the row's own positive value or the marker "-1". It
        /// decides which rows LoadDataTable returns and whether RefreshData goes on past the
        /// header.
        /// </summary>
        string m_sAcc_Midx;
        /// <summary>
        /// Purchase header key, read through GMod.ConvertToInt. Together with m_iBuy_Seq it picks
        /// the single buy_d line whose header data is printed.
        /// </summary>
        int m_iBuy_Midx;
        /// <summary>
        /// Line number within the purchase. It is paired with m_iBuy_Midx in the header query,
        /// because midx alone covers every line of the purchase.
        /// </summary>
        int m_iBuy_Seq;

        /// <summary>
        /// Designer container. The bands and cells declared below are the layout. RefreshData
        /// writes some of them directly by field, and others only through name strings built at run
        /// time.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRTable xrTable_PF;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow10;
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell cTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        private DevExpress.XtraReports.UI.XRTableCell pf_No;
        /// <summary>
        /// Issuer name cell, written from the first inspection row's Publisher column alongside
        /// cPubDate and cPubNum.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cPublisher;
        private DevExpress.XtraReports.UI.XRTableCell pf_Tax;
        private DevExpress.XtraReports.UI.XRTable xrTable2;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell7;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell9;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell12;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.XRTableCell cLogo;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow14;
        private DevExpress.XtraReports.UI.XRTableCell cmethod;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRTable xrTable20;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow51;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell108;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell106;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell107;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell86;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell109;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell89;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell111;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell85;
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
        /// The three sample cells of each measure follow the pattern prefix plus sample number,
        /// from 1 to 3. RefreshData refers to them only through built strings such as "cThickness"
        /// plus the number, so the compiler does not flag a rename here. The prefix strings in
        /// RefreshData must change with it.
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
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow54;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell126;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell128;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell129;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell132;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell133;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell10;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell48;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell17;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell14;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell16;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell21;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell22;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow11;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell37;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell38;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell103;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell101;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell102;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell42;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell43;
        private DevExpress.XtraReports.UI.XRTableCell cCompression1;
        private DevExpress.XtraReports.UI.XRTableCell cCompression2;
        private DevExpress.XtraReports.UI.XRTableCell cCompression3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell47;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow12;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell49;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell50;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell127;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell104;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell105;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell51;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell52;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell53;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell54;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell55;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell56;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow17;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell65;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell66;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell190;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell130;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell131;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell67;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell68;
        private DevExpress.XtraReports.UI.XRTableCell cWCompress1;
        private DevExpress.XtraReports.UI.XRTableCell cWCompress2;
        private DevExpress.XtraReports.UI.XRTableCell cWCompress3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell72;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow13;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell57;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell58;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell192;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell191;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell193;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell59;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell60;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell61;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell62;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell63;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell64;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow18;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell73;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell74;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell196;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell194;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell195;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell75;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell76;
        private DevExpress.XtraReports.UI.XRTableCell cDensity1;
        private DevExpress.XtraReports.UI.XRTableCell cDensity2;
        private DevExpress.XtraReports.UI.XRTableCell cDensity3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell80;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell93;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell94;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell199;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell197;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell198;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell95;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell96;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell97;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell98;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell99;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell100;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow21;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell200;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell201;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell205;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell206;
        private DevExpress.XtraReports.UI.XRTableCell cWeight1;
        private DevExpress.XtraReports.UI.XRTableCell cWeight2;
        private DevExpress.XtraReports.UI.XRTableCell cWeight3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell210;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow22;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell211;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell212;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell216;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell217;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell218;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell219;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell220;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell221;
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
        private DevExpress.XtraReports.UI.XRTableCell cCharge;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell204;
        /// <summary>
        /// Shows the purchase's dealdate from buy_m, formatted yyyy-MM-dd, rather than any date
        /// stored on the inspection record.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cCheckDate;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell214;
        /// <summary>
        /// Lot number of the purchase line, taken from buy_d.lot_num as plain text.
        /// </summary>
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
        /// Product name; cNorm below holds the product's norm. Both come from product_m through the
        /// line's pcode.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cPname;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell18;
        private DevExpress.XtraReports.UI.XRTableCell cNorm;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell23;
        private DevExpress.XtraReports.UI.XRTableCell cQty2;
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
        private DevExpress.XtraReports.UI.XRTable vline_footer_left;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow29;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell36;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell33;
        /// <summary>
        /// Overall pass/fail pair. Like the other Y/N cells, it is set by passing only the prefix
        /// "cResult" and a bool from the first inspection row.
        /// </summary>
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
        /// <summary>
        /// Issue date from the first inspection row's PubDate column, printed as yyyy-MM-dd.
        /// </summary>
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
        private DevExpress.XtraReports.UI.XRTable hline_footer_top;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow23;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell256;
        /// <summary>
        /// Appearance pair for sample 1. Samples 2 and 3 use cAppear2Y/cAppear2N and
        /// cAppear3Y/cAppear3N, each fed from that row's own appearance_check value.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cAppear1Y;
        private DevExpress.XtraReports.UI.XRTableCell cAppear2Y;
        private DevExpress.XtraReports.UI.XRTableCell cAppear3Y;
        private DevExpress.XtraReports.UI.XRTableCell cAppearY;
        private DevExpress.XtraReports.UI.XRTableCell cAppear1N;
        private DevExpress.XtraReports.UI.XRTableCell cAppear2N;
        private DevExpress.XtraReports.UI.XRTableCell cAppear3N;
        private DevExpress.XtraReports.UI.XRTableCell cAppearN;
        private DevExpress.XtraReports.UI.XRTableCell cThicknessY;
        private DevExpress.XtraReports.UI.XRTableCell cThicknessN;
        private DevExpress.XtraReports.UI.XRTableCell cWidthY;
        private DevExpress.XtraReports.UI.XRTableCell cWidthN;
        private DevExpress.XtraReports.UI.XRTableCell cLengthY;
        private DevExpress.XtraReports.UI.XRTableCell cLengthN;
        private DevExpress.XtraReports.UI.XRTableCell cCompressionY;
        private DevExpress.XtraReports.UI.XRTableCell cCompressionN;
        private DevExpress.XtraReports.UI.XRTableCell cWCompressY;
        private DevExpress.XtraReports.UI.XRTableCell cWCompressN;
        private DevExpress.XtraReports.UI.XRTableCell cDensityY;
        private DevExpress.XtraReports.UI.XRTableCell cDensityN;
        private DevExpress.XtraReports.UI.XRTableCell cWeightY;
        private DevExpress.XtraReports.UI.XRTableCell cWeightN;
        /// <summary>
        /// Receives buy_d.qty as plain text from RefreshData; no number format is applied to it.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cQty1;

        /// <summary>
        /// Builds the sheet for one purchase line. _nRow must have "midx", "seq" and
        /// "accept_ins_midx" columns. All cells are filled here, before the report is shown, so
        /// later changes to the row do not reach the printout.
        /// </summary>
        public AcceptanceCheckReport03(DataRow _nRow)
        {
            // Must stay first. RefreshData writes to the cell fields, and they stay null until the
            // designer code creates them.
            InitializeComponent();
            // Created per report over the shared GVar.Db connection object. The same GVar.Db runs
            // the header query in RefreshData.
            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            // Stored before the reads below, which all go through this field. A row lacking any of
            // the midx, seq or accept_ins_midx columns makes the DataRow indexer throw an
            // ArgumentException here, in the constructor.
            m_Row = _nRow;
            // An inspection key of zero or below becomes the marker "-1". RefreshData compares
            // against that exact string to skip the sample section, and the same string is passed
            // to LoadDataTable. A positive key is passed as its own text, so 57 becomes "57".
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            // These two ints are the only values put into the header query's WHERE clause.
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            // Example: midx 120 and seq 3 set m_iBuy_Midx to 120 and m_iBuy_Seq to 3. The header
            // query then filters on d.midx=120 AND d.seq=3.
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            // Runs even when the key is the marker "-1". In that case RefreshData returns before
            // the sample loop, so whatever rows come back are not printed.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            // Adding a column with a DefaultValue to a table that already has rows fills those
            // rows with the default. Every loaded inspection row, and any row added later,
            // therefore carries the purchase keys. The direct (int) cast, unlike the ConvertToInt
            // reads above, throws unless the cell holds a boxed Int32; DBNull also throws.
            DataColumn cl_midx = new DataColumn("buy_midx", typeof(int));
            cl_midx.DefaultValue = (int)m_Row["midx"];
            // Adding fails if the loaded table already has a column named buy_midx, because a
            // DataTable holds each column name once.
            m_dtTable.Columns.Add(cl_midx);
            // Same rule as buy_midx: the "seq" cell must hold a boxed Int32.
            DataColumn cl_seq = new DataColumn("buy_seq", typeof(int));
            cl_seq.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(cl_seq);

            // Must run last. It reads m_iBuy_Midx, m_iBuy_Seq, m_sAcc_Midx and m_dtTable, all of
            // which are set by the steps above.
            RefreshData();
        }

        /// <summary>
        /// Fills the header (product, spec, quantity, inspector, date, lot) first. It then fills
        /// the sample section only when an inspection exists.
        /// </summary>
        void RefreshData()
        {
            // The query is built in fragments. Each fragment begins with a space, so adjacent
            // keywords and names stay separated when the pieces are joined.
            string query = string.Empty;
            // The aliases pname and charge are the names read back from rowitem below. Changing an
            // alias here needs the same change in those lookups, or the DataRow indexer throws.
            query = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            query += " FROM buy_m as m ";
            // Each buy_d line is joined to its buy_m header, which supplies the dealdate shown as
            // the check date.
            query += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            query += " INNER JOIN product_m as p ON d.pcode=p.code ";
            // The product join is INNER, so a purchase line with no matching product returns no
            // row and the header cells are left unchanged. The inspection and employee joins are
            // LEFT, so a line with no inspection record or no matching creator employee still
            // returns its row, with an empty charge.
            query += " LEFT JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            // The inspector shown is the employee who created the inspection record, not one
            // stored on the purchase line.
            query += " LEFT JOIN employees AS e ON i.data_creator = e.code ";
            // Both values are ints formatted with ToString, so the text holds only digits and an
            // optional minus sign.
            query += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            // The seq filter narrows the purchase to one line. Without it, every line of the
            // purchase with midx 120 would match.
            query += "   AND d.seq=" + m_iBuy_Seq.ToString();
            DataRow rowitem = GVar.Db.GetDataRow(query);
            // When no row matches, the header is skipped but the sample section below still runs
            // if an inspection key exists.
            if (rowitem != null) {
                // Each header value is turned into text with ToString. A DBNull name, norm, qty,
                // charge or lot number therefore prints as an empty cell instead of throwing; only
                // dealdate is converted more strictly.
                cPname.Text = rowitem["pname"].ToString();
                cNorm.Text = rowitem["norm"].ToString();
                // Only cQty1 is written from the query; the qty value is printed as the database
                // type's ToString gives it.
                cQty1.Text = rowitem["qty"].ToString();
                cCharge.Text = rowitem["charge"].ToString();
                // Convert.ToDateTime throws on DBNull, so a purchase without dealdate stops the
                // report from being built.
                cCheckDate.Text = Convert.ToDateTime(rowitem["dealdate"]).ToString("yyyy-MM-dd");
                cLot_Num.Text = rowitem["lot_num"].ToString();
            }
            // Without an inspection, the sheet prints with header data only. Samples, judgments
            // and issuer fields stay as designed.
            if (m_sAcc_Midx == "-1") { return; }

            // Sample numbers start at 1 to match the cell names, for example cWidth1 to cWidth3.
            // This class declares cells only for samples 1 to 3, so a fourth row would ask for
            // names such as cWidth4 that it does not declare.
            int DataNo = 1;
            // Rows are taken in the order m_dtTable holds them. That order decides which row
            // becomes sample 1 and also supplies the judgments and certificate fields. Example:
            // with two rows, samples 1 and 2 are written and the sample 3 cells keep their
            // designed content. With no rows at all, the sheet shows only the header values.
            foreach (DataRow itemrow in m_dtTable.Rows) {
                // The name passed is a prefix. This class declares the cells cAppear1Y and
                // cAppear1N but none named exactly cAppear1. The (bool) unboxing throws when
                // appearance_check is DBNull or not a bool.
                SetCheckBox("cAppear" + DataNo.ToString(), (bool)itemrow["appearance_check"]);
                // Values are printed with the cell's default ToString, so DBNull prints as an
                // empty string and numbers keep the current culture's formatting.
                SetTextBox("cThickness" + DataNo.ToString(), itemrow["basesize_thickness"].ToString());
                // Every measure uses the same numbering. Row 2, for instance, writes cThickness2,
                // cWidth2, cLength2 and so on through cWeight2.
                SetTextBox("cWidth" + DataNo.ToString(), itemrow["basesize_width"].ToString());
                SetTextBox("cLength" + DataNo.ToString(), itemrow["basesize_length"].ToString());
                // The compression and w_compress values go to separate prefixes, cCompression and
                // cWCompress, each with its own three sample cells.
                SetTextBox("cCompression" + DataNo.ToString(), itemrow["compression"].ToString());
                SetTextBox("cWCompress" + DataNo.ToString(), itemrow["w_compress"].ToString());
                SetTextBox("cDensity" + DataNo.ToString(), itemrow["density"].ToString());
                // Column names and cell prefixes differ in places: basis_weight feeds the cWeight
                // prefix, and the basesize_ columns feed cThickness, cWidth and cLength.
                SetTextBox("cWeight" + DataNo.ToString(), itemrow["basis_weight"].ToString());

                // Judgments, the overall result and the certificate fields are read only from the
                // first row. Values for these columns in later rows never reach the sheet.
                if (DataNo == 1) {
                    // As with the per-sample checks, each prefix pairs with declared Y and N
                    // cells, such as cAppearY and cAppearN. Every judg_ column must hold a bool,
                    // because the cast throws on DBNull.
                    SetCheckBox("cAppear", (bool)itemrow["judg_appearance_check"]);
                    // Each judgment column is the per-sample column name with judg_ in front. The
                    // cell prefix is the same one used for that measure's sample values, so the
                    // prefix names both the sample cells and the judgment pair.
                    SetCheckBox("cThickness", (bool)itemrow["judg_basesize_thickness"]);
                    SetCheckBox("cWidth", (bool)itemrow["judg_basesize_width"]);
                    SetCheckBox("cLength", (bool)itemrow["judg_basesize_length"]);
                    SetCheckBox("cCompression", (bool)itemrow["judg_compression"]);
                    SetCheckBox("cWCompress", (bool)itemrow["judg_w_compress"]);
                    SetCheckBox("cDensity", (bool)itemrow["judg_density"]);
                    // Basis weight judgment. Like the others, it is read once, from the first row,
                    // whatever the later rows hold.
                    SetCheckBox("cWeight", (bool)itemrow["judg_basis_weight"]);
                    // Overall pass/fail goes to the cResultY and cResultN pair in the footer.
                    SetCheckBox("cResult", (bool)itemrow["result"]);
                    
                    // Throws on DBNull, so the first inspection row must have an issue date.
                    cPubDate.Text = Convert.ToDateTime(itemrow["PubDate"]).ToString("yyyy-MM-dd");
                    // Publisher and PubNum use ToString, so unlike PubDate they print as empty on
                    // DBNull instead of stopping the build.
                    cPublisher.Text = itemrow["Publisher"].ToString();
                    // The certificate number comes from the inspection rows loaded by
                    // LoadDataTable, not from the purchase tables queried above.
                    cPubNum.Text = itemrow["PubNum"].ToString();
                }
                // Incremented after every row, including the first, so the DataNo == 1 block runs
                // once per call. Example: rows 1, 2 and 3 pass DataNo 1, 2 and 3 to the prefix
                // builders.
                DataNo++;
            }
        }
    }
}
