/*
 * Fills a DevExpress acceptance-inspection report for one purchase line, starting from a DataRow
 * passed to the constructor. The constructor reads the purchase keys and the inspection key from
 * that row, loads the inspection rows through the master-table object, and then calls RefreshData.
 * RefreshData runs one SQL query to fill the header cells (product name, norm, quantity, lot
 * number, deal date, charge). When an inspection key exists, it also writes each inspection row
 * into the cells for sample 1, 2 or 3. Cells are reached by building their names at run time and
 * looking them up with FindControl: SetTextBox handles numbers, and SetCheckBox handles Y/N pairs
 * drawn as filled and empty squares.
 */
using System;
using System.ComponentModel;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport13 : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Report bands that hold the table layout. The cell fields below are placed inside them,
        /// and RefreshData writes into those cells after InitializeComponent has run in the
        /// constructor.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRTable xrTable_PF;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow10;
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        /// <summary>
        /// Header cells with fixed names like this one are written directly by field in
        /// RefreshData. Cells whose names carry a sample or Y/N suffix are instead found by name,
        /// so their Name values must stay as they are.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell clotsize;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        private DevExpress.XtraReports.UI.XRTableCell pf_No;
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
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell113;
        /// <summary>
        /// cThickness1..3, cWidth1..3 and cLength1..3 are never used as fields in the shown code.
        /// SetTextBox finds them by the string "cThickness" plus the sample number, so renaming a
        /// control silently breaks the lookup.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cThickness1;
        private DevExpress.XtraReports.UI.XRTableCell cThickness2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell117;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow16;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell160;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell161;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell162;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell164;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell165;
        private DevExpress.XtraReports.UI.XRTableCell cWidth1;
        private DevExpress.XtraReports.UI.XRTableCell cWidth2;
        private DevExpress.XtraReports.UI.XRTableCell cWidth3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell169;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow53;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell118;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell119;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell144;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell120;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell121;
        private DevExpress.XtraReports.UI.XRTableCell cLength1;
        private DevExpress.XtraReports.UI.XRTableCell cLength2;
        private DevExpress.XtraReports.UI.XRTableCell cLength3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell125;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow57;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell170;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell171;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell172;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell174;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell175;
        /// <summary>
        /// Blank-measurement cells are named cBlank, then the blank column number, then the sample
        /// number. For example, cBlank12 is blank column 1 of sample 2, and it is filled from
        /// basesize_blank1 when iSeq is 2.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cBlank11;
        private DevExpress.XtraReports.UI.XRTableCell cBlank12;
        private DevExpress.XtraReports.UI.XRTableCell cBlank13;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell179;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow55;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell134;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell135;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell146;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell136;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell137;
        private DevExpress.XtraReports.UI.XRTableCell cBlank21;
        private DevExpress.XtraReports.UI.XRTableCell cBlank22;
        private DevExpress.XtraReports.UI.XRTableCell cBlank23;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell141;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow58;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell180;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell181;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell182;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell184;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell185;
        private DevExpress.XtraReports.UI.XRTableCell cBlank31;
        private DevExpress.XtraReports.UI.XRTableCell cBlank32;
        private DevExpress.XtraReports.UI.XRTableCell cBlank33;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell189;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow11;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell37;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell38;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell42;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell43;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell47;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow12;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell49;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell50;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell51;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell52;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell55;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell56;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow17;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell65;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell66;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell67;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell68;
        /// <summary>
        /// Third-sample tensile cell, reached by name as "cTensile" + "3" when the third inspection
        /// row is processed.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cTensile3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell72;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow13;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell57;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell58;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell59;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell60;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell63;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell64;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow18;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell73;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell74;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell75;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell76;
        /// <summary>
        /// Third-sample elongation cell, reached by name as "cElongation" + "3".
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cElongation3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell80;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell93;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell94;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell95;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell96;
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
        /// Header cells for the person in charge, the check date and the lot number. They are
        /// filled from the single row returned by the purchase query in RefreshData.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cCharge;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell204;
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
        /// Publication date, filled only from the first inspection row and formatted as
        /// year-month-day.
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
        /// <summary>
        /// Publication number, also taken only from the first inspection row.
        /// </summary>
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
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow51;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell108;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell106;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell107;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell86;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell109;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell89;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell111;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell85;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell143;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell112;
        private DevExpress.XtraReports.UI.XRTableCell cSop3;
        /// <summary>
        /// Per-sample appearance pairs. SetCheckBox("cAppear" + n) looks up cAppearnY and cAppearnN
        /// together, so each sample number needs both a Y cell and an N cell with matching names.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cAppear1Y;
        private DevExpress.XtraReports.UI.XRTableCell cAppear2Y;
        private DevExpress.XtraReports.UI.XRTableCell cAppear3Y;
        /// <summary>
        /// The overall appearance judgment pair, with no sample number. SetCheckBox("cAppear")
        /// resolves it to cAppearY and cAppearN, and only the first inspection row sets it.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cAppearY;
        private DevExpress.XtraReports.UI.XRTableCell cAppear1N;
        private DevExpress.XtraReports.UI.XRTableCell cAppear2N;
        private DevExpress.XtraReports.UI.XRTableCell cAppear3N;
        private DevExpress.XtraReports.UI.XRTableCell cAppearN;
        /// <summary>
        /// Overall judgment pairs for thickness, SOP, tensile and elongation follow the same prefix
        /// + Y/N naming as the appearance pair.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cThicknessY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell451;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell45;
        private DevExpress.XtraReports.UI.XRTableCell cThicknessN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell53;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell54;
        private DevExpress.XtraReports.UI.XRTableCell cSopY;
        private DevExpress.XtraReports.UI.XRTableCell cSopN;
        private DevExpress.XtraReports.UI.XRTableCell cTensileY;
        private DevExpress.XtraReports.UI.XRTableCell cTensileN;
        private DevExpress.XtraReports.UI.XRTableCell cElongationY;
        private DevExpress.XtraReports.UI.XRTableCell cElongationN;
        /// <summary>
        /// Quantity cell, filled with the raw qty text from the purchase query; it is not passed
        /// through SetTextBox.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cQty1;
        private DevExpress.XtraReports.UI.XRTableCell cSop1;
        private DevExpress.XtraReports.UI.XRTableCell cSop2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell128;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell98;
        private DevExpress.XtraReports.UI.XRTableCell cTensile1;
        private DevExpress.XtraReports.UI.XRTableCell cTensile2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell129;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell102;
        private DevExpress.XtraReports.UI.XRTableCell cElongation1;
        private DevExpress.XtraReports.UI.XRTableCell cElongation2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell131;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell104;
        private DevExpress.XtraReports.UI.XRTableCell cThickness3;

        /// <summary>
        /// Master-table access object built on the shared GVar.Db connection. The constructor uses
        /// it once to load the inspection rows for m_sAcc_Midx.
        /// </summary>
        private J3Main.DbObject.AcceptanceInspectionMstTable m_dbMst;
        /// <summary>
        /// Starts as an empty table and is replaced in the constructor by the result of
        /// LoadDataTable. RefreshData then walks its rows in order, and the row position becomes
        /// the sample number.
        /// </summary>
        private System.Data.DataTable m_dtTable = new System.Data.DataTable();
        /// <summary>
        /// The purchase-line row handed in by the caller. It must contain accept_ins_midx, midx and
        /// seq columns.
        /// </summary>
        public System.Data.DataRow m_Row;
        /// <summary>
        /// Inspection master key kept as text. It holds "-1" when the purchase line carries no
        /// positive inspection key, and RefreshData tests for that exact string.
        /// </summary>
        private string m_sAcc_Midx;
        /// <summary>
        /// Purchase master and detail keys, converted to int so they can be placed into the SQL
        /// text as plain numbers.
        /// </summary>
        private int m_iBuy_Midx;
        private int m_iBuy_Seq;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the report for one purchase line. The row must hold midx and seq as boxed Int32
        /// values, because they are unboxed directly further down.
        /// </summary>
        public AcceptanceCheckReport13(System.Data.DataRow _nRow)
        {
            // Must come first, because RefreshData writes to the cell fields and looks up cells by
            // name; both need the report's controls to exist already.
            InitializeComponent();

            m_dbMst = new J3Main.DbObject.AcceptanceInspectionMstTable(GVar.Db);
            m_Row = _nRow;

            // Keeps the key only when it converts to a positive number. For example,
            // accept_ins_midx 57 gives "57", while 0 gives "-1".
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            // Runs even when the key is "-1"; RefreshData then skips the inspection part
            // regardless of what comes back.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            // Buy_m, Buy_d와 조인하기 위한 칼럼 추가
            System.Data.DataColumn dcMIDX = new System.Data.DataColumn("buy_midx", System.Type.GetType("System.Int32"));
            // A direct (int) cast, unlike the GMod.ConvertToInt calls above. The stored value must
            // already be an Int32, or the cast throws InvalidCastException.
            dcMIDX.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(dcMIDX);
            System.Data.DataColumn dcSEQ = new System.Data.DataColumn("buy_seq", System.Type.GetType("System.Int32"));
            dcSEQ.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(dcSEQ);

            // Populates every cell now, so the report is filled before it is shown or exported.
            RefreshData();
        }

        /// <summary>
        /// Fills the header from the purchase tables, then fills the inspection cells from
        /// m_dtTable when an inspection key exists. The header query and the inspection loop are
        /// independent; a missing purchase row does not stop the inspection cells from being
        /// filled.
        /// </summary>
        private void RefreshData()
        {
            string sSql = string.Empty;

            // The inspection and employee joins are LEFT, so a line with no inspection record or no
            // matching creator employee still returns its row, with an empty charge.
            sSql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            sSql += " FROM buy_m as m ";
            // These joins are INNER, so a detail line whose product code has no product_m row
            // returns nothing. In that case rw is null, and the header cells keep the text set in
            // the designer.
            sSql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sSql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            sSql += " LEFT JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            sSql += " LEFT JOIN employees AS e ON i.data_creator = e.code ";
            // Both keys are ints, so ToString yields bare digits and no quoting is needed in the
            // SQL.
            sSql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sSql += "   AND d.seq=" + m_iBuy_Seq.ToString();

            System.Data.DataRow rw = GVar.Db.GetDataRow(sSql);

            // When the query finds no row, the header cells are simply left unchanged.
            if (rw != null)
            {
                cPname.Text         = rw["pname"].ToString();
                cNorm.Text          = rw["norm"].ToString();
                cQty1.Text          = rw["qty"].ToString();
                cCharge.Text        = rw["charge"].ToString();
                // Convert.ToDateTime throws on DBNull, so dealdate must be filled for any row the
                // query returns. The value is printed as four-digit year, two-digit month and
                // two-digit day, separated by dashes.
                cCheckDate.Text     = Convert.ToDateTime(rw["dealdate"]).ToString("yyyy-MM-dd");
                cLot_Num.Text       = rw["lot_num"].ToString();
            }

            // With no inspection record, every inspection cell keeps its designer text and the
            // loop below is skipped.
            if (m_sAcc_Midx == "-1") return;

            // Sample number for the current row. It starts at 1 and goes up by one per row, so the
            // first row fills the suffix-1 cells, the second row the suffix-2 cells, and so on.
            // Cells exist only for suffixes 1 to 3.
            int iSeq = 1; // inspection_seq
            foreach (System.Data.DataRow rw1 in m_dtTable.Rows)
            {
                // The (bool) unboxing requires appearance_check to hold a real boolean; DBNull
                // here would throw InvalidCastException.
                SetCheckBox("cAppear" + iSeq.ToString(), (bool)rw1["appearance_check"]);
                SetTextBox("cThickness" + iSeq.ToString(), rw1["basesize_thickness"].ToString());
                SetTextBox("cWidth" + iSeq.ToString(), rw1["basesize_width"].ToString());
                SetTextBox("cLength" + iSeq.ToString(), rw1["basesize_length"].ToString());
                // Trace for iSeq 2: this call targets cBlank12, the next targets cBlank22, and the
                // one after targets cBlank32. The first digit is the blank column and the second
                // is the sample.
                SetTextBox("cBlank1" + iSeq.ToString(), rw1["basesize_blank1"].ToString());
                SetTextBox("cBlank2" + iSeq.ToString(), rw1["basesize_blank2"].ToString());
                SetTextBox("cBlank3" + iSeq.ToString(), rw1["basesize_blank3"].ToString());
                SetTextBox("cSop" + iSeq.ToString(), rw1["sop_num"].ToString());
                SetTextBox("cTensile" + iSeq.ToString(), rw1["tensile_num"].ToString());
                SetTextBox("cElongation" + iSeq.ToString(), rw1["elongation_num"].ToString());

                // The overall judgments and the publication fields are read from the first row
                // only; the same columns in later rows are ignored.
                if (iSeq == 1)
                {
                    // These pairs have no sample number, so SetCheckBox resolves them to names
                    // like cAppearY and cAppearN.
                    SetCheckBox("cAppear", (bool)rw1["judg_appearance_check"]);
                    SetCheckBox("cThickness", (bool)rw1["judg_basesize_thickness"]);
                    SetCheckBox("cSop", (bool)rw1["judg_sop_num"]);
                    SetCheckBox("cTensile", (bool)rw1["judg_tensile_num"]);
                    SetCheckBox("cElongation", (bool)rw1["judg_elongation_num"]);

                    // PubDate also goes through Convert.ToDateTime, so the first inspection row
                    // needs a non-null PubDate or this line throws.
                    cPubDate.Text = Convert.ToDateTime(rw1["PubDate"]).ToString("yyyy-MM-dd");
                    cPublisher.Text = rw1["Publisher"].ToString();
                    cPubNum.Text = rw1["PubNum"].ToString();
                }

                iSeq += 1;
            }
        }
        /// <summary>
        /// Marks one of a Y/N pair of cells. The cells are found by appending "Y" and "N" to the
        /// given prefix, and the true argument makes FindControl search nested controls as well.
        /// Both cells are always written, so exactly one of the pair shows the filled square. For
        /// example, SetCheckBox("cAppear2", false) leaves cAppear2Y empty and cAppear2N filled.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            // The cast assumes the named control is an XRTableCell; a control of another type with
            // that name would make the cast throw.
            DevExpress.XtraReports.UI.XRTableCell sCheckBoxY = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sCheckBox + "Y", true);
            DevExpress.XtraReports.UI.XRTableCell sCheckBoxN = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sCheckBox + "N", true);

            // A true value fills the Y cell and clears the N cell; false does the reverse.
            if (bChkY)
            {
                sCheckBoxY.Text = "■";
                sCheckBoxN.Text = "□";
            }
            else
            {
                sCheckBoxY.Text = "□";
                sCheckBoxN.Text = "■";
            }
        }
        /// <summary>
        /// Writes a numeric value into the cell with the given name, searching nested controls. The
        /// text goes through GMod.ConvertToDouble first, so the cell shows a reformatted number
        /// rather than the raw text.
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            DevExpress.XtraReports.UI.XRTableCell sControl = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sTextBox, true);
            // The custom format adds thousands separators and keeps at most one decimal, rounding
            // the rest. For example, 1234.56 prints as "1,234.6" and 12 prints as "12". Because
            // every placeholder is #, a value of 0 prints as an empty cell.
            sControl.Text = String.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only for an explicit Dispose call, not from a
            // finalizer, then lets the XtraReport base release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
