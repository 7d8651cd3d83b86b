/*
 * Lays out a printable DevExpress sheet for one master row and one detail row, entirely in code.
 * The constructor runs InitializeComponent, stores both rows in the public fields and then calls
 * RefreshReport with those fields already set. InitializeComponent creates every band, table, row
 * and cell with a Name equal to its field. It then adds cells to rows, rows to tables, all six
 * tables to the Detail band and the six bands to the report. The cells of one check are spread
 * over several rows and even several tables, so changing a check means editing the field list, the
 * construction block and the AddRange lists together.
 */
using System.ComponentModel;
using System.Data;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public partial class MakeOrdBelnenorResultDoorReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// One printable sheet per master/detail pair. The two rows are public, writable fields.
        /// Assigning a field runs no code, so a row swapped in after construction shows only after
        /// RefreshReport runs again.
        /// </summary>
        public System.Data.DataRow m_drMst;
        /// <summary>
        /// Follows the same rules as m_drMst. This class keeps it as a separate object and never
        /// checks it against the master row.
        /// </summary>
        public System.Data.DataRow m_drDet;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// This band and every control field below stay null until they are assigned. The
        /// constructor runs InitializeComponent before anything else touches them.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail;
        /// <summary>
        /// TopMargin, ReportHeader, PageHeader, ReportFooter and BottomMargin are created and added
        /// to Bands, but InitializeComponent puts no controls into any of them, and every table of
        /// the sheet goes into Detail. The Bands AddRange lists them as TopMargin, ReportHeader,
        /// PageHeader, Detail, ReportFooter, BottomMargin.
        /// </summary>
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        /// <summary>
        /// xrTable2 receives a single row, xrTableRow6, whose five cells are xrTableCell5, 6, 7, 9
        /// and 12 in that order. None of them is a c-prefixed value or mark cell.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable2;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell7;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell9;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell12;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        /// <summary>
        /// xrTable20 gets fifteen rows in one AddRange, and that list sets the top-to-bottom order,
        /// not the numeric suffix: 15, 52, 16, 57, 56, 25, 4, 51, 1, 14, 11, 53, 2, 5, 3. A new row
        /// must be created, given its cells and inserted into that list at its position, or it
        /// never reaches the sheet.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable20;
        /// <summary>
        /// First row of xrTable20, made of six plain cells with no c-prefixed field among them.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow15;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell40;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell41;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell154;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell156;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell157;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell159;
        /// <summary>
        /// Eight cells. cCut_Size1_Breadth_f and cCut_Size1_Breadth_r are the sixth and seventh,
        /// after five plain cells, and xrTableCell117 closes the row. The matching jY sits in
        /// xrTableRow51 and the jN in xrTableRow11, so this one dimension spans three rows of
        /// xrTable20.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow52;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell91;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell110;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell143;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell142;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell112;
        /// <summary>
        /// Cut-size cells for this dimension are the f and r cells plus a jY/jN pair, and the pair
        /// is declared further down. Any code that fills them by name breaks if one of these fields
        /// is renamed.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size1_Breadth_f;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size1_Breadth_r;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell117;
        /// <summary>
        /// Sixteen cells, twice the eight of rows 52 and 57, so one row carries two dimensions.
        /// cCut_Size1_Length_f and _r are at positions six and seven, followed by xrTableCell169
        /// and five more plain cells. cCut_Size2_Breadth_h and _m come at fourteen and fifteen, and
        /// xrTableCell125 is last. Removing either group shifts the position of every cell after
        /// it.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow16;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell160;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell161;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell162;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell163;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell164;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size1_Length_f;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size1_Length_r;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell169;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell118;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell119;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell144;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell145;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell120;
        /// <summary>
        /// Only this dimension has h and m cells as well as f and r. Code that fills the cut-size
        /// groups cannot assume every group has the same set of cells.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size2_Breadth_h;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size2_Breadth_m;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell125;
        /// <summary>
        /// Same eight-cell shape as xrTableRow52: five plain cells, cCut_Size2_Breadth_f and _r
        /// sixth and seventh, and xrTableCell179 last. Its h and m cells sit one row above in
        /// xrTableRow16, its jY in xrTableRow51 and its jN in xrTableRow2.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow57;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell170;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell171;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell172;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell173;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell174;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size2_Breadth_f;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size2_Breadth_r;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell179;
        /// <summary>
        /// Six plain cells, placed in xrTable20 between the cut-size rows and the header rows 25
        /// and 4.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow56;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell148;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell149;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell150;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell11;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell39;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell153;
        /// <summary>
        /// Six cells alternating plain and value: xrTableCell202, cModel, xrTableCell204, cNorm,
        /// xrTableCell214, cQty. Every value cell follows a plain cell, at positions two, four and
        /// six.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow25;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell202;
        /// <summary>
        /// These header cells each take one value, beside the order and customer cells declared
        /// next. They carry no Y/N pair.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cModel;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell204;
        private DevExpress.XtraReports.UI.XRTableCell cNorm;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell214;
        private DevExpress.XtraReports.UI.XRTableCell cQty;
        /// <summary>
        /// Same alternation as xrTableRow25: xrTableCell13, cInDate, xrTableCell18, cCname,
        /// xrTableCell23, cPname.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell13;
        private DevExpress.XtraReports.UI.XRTableCell cInDate;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell18;
        private DevExpress.XtraReports.UI.XRTableCell cCname;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell23;
        private DevExpress.XtraReports.UI.XRTableCell cPname;
        /// <summary>
        /// Sixteen cells. Six plain ones come first, then the six cut-look marks in the order fY,
        /// rY, jY, fN, rN, jN. Four cut-size marks follow: cCut_Size1_Breadth_jY,
        /// cCut_Size1_Length_jY, cCut_Size1_Length_jN and cCut_Size2_Breadth_jY. Size1 Length is
        /// the only dimension with both marks in this row. The other jN cells and both Size2 Length
        /// marks sit in rows 11, 2, 5 and 3.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow51;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell108;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell106;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell107;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell109;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell89;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell85;
        /// <summary>
        /// Each pass/fail mark uses two separate cells, a Y and an N, for the same check and
        /// suffix. Both are independent controls, so setting one does not clear the other.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cCut_Look_fY;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Look_rY;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Look_jY;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Look_fN;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Look_rN;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Look_jN;
        /// <summary>
        /// The j pass/fail pairs for cut sizes are declared apart from the f/r value cells of the
        /// same dimension. Declaration order does not group a dimension's cells together.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size1_Breadth_jY;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size1_Length_jY;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size1_Length_jN;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size2_Breadth_jY;
        /// <summary>
        /// Six cells: xrTableCell2, cOrdDate, xrTableCell4, cCharge, then the two plain cells
        /// xrTableCell28 and xrTableCell30. This row has two value cells where rows 25 and 4 have
        /// three.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        private DevExpress.XtraReports.UI.XRTableCell cOrdDate;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell4;
        private DevExpress.XtraReports.UI.XRTableCell cCharge;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell28;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell30;
        /// <summary>
        /// Holds the single cell xrTableCell182, the only one-cell row in xrTable20. It sits
        /// between xrTableRow1 and xrTableRow11.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow14;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell182;
        /// <summary>
        /// Nine cells, with cCut_Size1_Breadth_jN eighth after seven plain cells and xrTableCell20
        /// ninth. The Y mark for this dimension is in xrTableRow51, three rows higher in the
        /// xrTable20 order.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow11;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell10;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell14;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell15;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell16;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell17;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size1_Breadth_jN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell20;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow53;
        /// <summary>
        /// Mirrors xrTableRow11: seven plain cells, cCut_Size2_Breadth_jN eighth and xrTableCell31
        /// ninth. In xrTable20 it follows xrTableRow53 and precedes xrTableRow5.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell21;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell22;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell24;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell25;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell26;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell27;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size2_Breadth_jN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell31;
        /// <summary>
        /// Nine cells: five plain, then cCut_Size2_Length_f, _r and _jY at six, seven and eight,
        /// and xrTableCell52 last. This is the only cut-size row where a dimension's f, r and jY
        /// cells sit together. Its jN is in the next row, xrTableRow3.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell44;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell45;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell46;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell47;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell48;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size2_Length_f;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size2_Length_r;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size2_Length_jY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell52;
        /// <summary>
        /// Nine cells: seven plain, cCut_Size2_Length_jN eighth and xrTableCell43 ninth. The N mark
        /// therefore has the same cell index as the jY in xrTableRow5 just above it. This is the
        /// last row of xrTable20.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell32;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell33;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell34;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell35;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell36;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell37;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell38;
        private DevExpress.XtraReports.UI.XRTableCell cCut_Size2_Length_jN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell43;
        /// <summary>
        /// xrTable3 has just two rows, xrTableRow7 for the bend Y marks and xrTableRow8 for the N
        /// marks, in that order.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable3;
        /// <summary>
        /// Eight cells: two plain, then cBend_Way_fY, rY and jY at positions three, five and seven,
        /// each followed by a plain cell.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow7;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell53;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell54;
        /// <summary>
        /// The bending check has only the way cells: f, r and j, each in a Y and an N form. That
        /// makes six cells and no measured-size cells.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cBend_Way_fY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell57;
        private DevExpress.XtraReports.UI.XRTableCell cBend_Way_rY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell59;
        private DevExpress.XtraReports.UI.XRTableCell cBend_Way_jY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell61;
        /// <summary>
        /// Same pattern as xrTableRow7 but with the N marks, so each N cell has the same index as
        /// its Y cell one row above.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell62;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell63;
        private DevExpress.XtraReports.UI.XRTableCell cBend_Way_fN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell66;
        private DevExpress.XtraReports.UI.XRTableCell cBend_Way_rN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell68;
        private DevExpress.XtraReports.UI.XRTableCell cBend_Way_jN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell70;
        /// <summary>
        /// xrTable4 gets eighteen rows in Y/N pairs. Look uses rows 9 and 10 and way uses 12 and
        /// 13. The six assembly sizes run from 17 and 18 to 28 and 29, and the line check uses 30
        /// and 31. xrTableRow20 is listed before xrTableRow19, so Size1 Length keeps jY above jN
        /// even though the numbers run the other way.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable4;
        /// <summary>
        /// Nine cells: three plain, then cAssem_Look_fY, rY and jY at four, six and eight, each
        /// followed by a plain cell. That is one more leading cell than the bend rows of xrTable3.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow9;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell55;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell291;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell64;
        /// <summary>
        /// The assembly look check repeats the bending layout of f, r and j by Y and N, giving six
        /// cells.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Look_fY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell72;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Look_rY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell74;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Look_jY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell76;
        /// <summary>
        /// N-mark partner of xrTableRow9, with the same nine-cell pattern, so fN, rN and jN share
        /// indexes four, six and eight with the Y marks.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow10;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell77;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell256;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell78;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Look_fN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell80;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Look_rN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell82;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Look_jN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell84;
        /// <summary>
        /// Way Y marks in the same nine-cell pattern as xrTableRow9: cAssem_Way_fY, rY and jY at
        /// four, six and eight.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow12;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell86;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell257;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell87;
        /// <summary>
        /// The assembly way check has the same six-cell f/r/j by Y/N layout as the look check
        /// above.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Way_fY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell90;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Way_rY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell93;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Way_jY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell95;
        /// <summary>
        /// N-mark partner of xrTableRow12, with the way N marks at the same indexes.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow13;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell96;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell258;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell97;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Way_fN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell99;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Way_rN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell101;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Way_jN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell103;
        /// <summary>
        /// Seven cells, with cAssem_Size1_Breadth_jY sixth. Rows 17 through 29 all share this shape
        /// of five plain cells, one mark and one plain cell, so every assembly size mark sits at
        /// index six whatever its dimension. The value cells for these marks are not in xrTable4 at
        /// all but in xrTableRow33 of xrTable5.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow17;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell104;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell259;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell277;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell313;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell295;
        /// <summary>
        /// Assembly sizes have no f or r cells. Each dimension has one value cell, declared further
        /// down, plus a jY/jN pair. Two groups of Breadth, Length and Thickness give 6 value cells
        /// and 12 mark cells.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size1_Breadth_jY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell121;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow18;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell122;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell260;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell278;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell314;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell296;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size1_Breadth_jN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell130;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell139;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell261;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell279;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell315;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell297;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size1_Length_jY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell155;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow19;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell131;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell262;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell280;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell316;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell298;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size1_Length_jN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell138;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow21;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell158;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell263;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell281;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell317;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell299;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size1_Thickness_jY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell177;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow22;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell178;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell264;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell282;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell318;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell300;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size1_Thickness_jN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell187;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow23;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell188;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell265;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell283;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell319;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell301;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size2_Breadth_jY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell195;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow24;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell196;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell266;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell284;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell320;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell302;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size2_Breadth_jN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell205;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow26;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell206;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell267;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell285;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell321;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell303;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size2_Length_jY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell213;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow27;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell215;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell268;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell286;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell322;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell304;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size2_Length_jN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell222;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow28;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell223;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell269;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell287;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell323;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell305;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size2_Thickness_jY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell230;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow29;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell231;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell270;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell288;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell324;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell306;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size2_Thickness_jN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell238;
        /// <summary>
        /// Six cells: three plain, then cAssem_Line fourth and cAssem_Line_jY fifth, with
        /// xrTableCell246 last. Unlike the assembly sizes, this check keeps its value cell in the
        /// same row as its Y mark.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow30;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell239;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell271;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell240;
        /// <summary>
        /// The assembly line check has the same shape as an assembly size: one value cell plus a
        /// jY/jN pair.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Line;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Line_jY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell246;
        /// <summary>
        /// Partner of xrTableRow30. xrTableCell252 stands at the value position and cAssem_Line_jN
        /// is fifth, below cAssem_Line_jY.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow31;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell247;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell272;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell248;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell252;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Line_jN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell254;
        /// <summary>
        /// xrTable5 holds two rows, xrTableRow32 then xrTableRow33, and is the last table added to
        /// Detail.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable5;
        /// <summary>
        /// Six cells: two plain, cHeat_LookY third, xrTableCell124, cHeat_Look_jY fifth and
        /// xrTableCell127 last.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow32;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell105;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell111;
        /// <summary>
        /// The heat-treatment look has its own Y/N pair with no f/r split, plus a jY/jN pair,
        /// making four cells in all.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cHeat_LookY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell124;
        private DevExpress.XtraReports.UI.XRTableCell cHeat_Look_jY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell127;
        /// <summary>
        /// Twenty cells, the widest row. The first six mirror xrTableRow32, with cHeat_LookN third
        /// and cHeat_Look_jN fifth. Next come the six assembly size values, each followed by a
        /// plain cell, in the order Size1 Breadth, Length, Thickness, then Size2 Breadth, Length,
        /// Thickness. xrTableCell19 and xrTableCell29 end the row. Moving this row or xrTable5
        /// moves those values further from their jY/jN marks in xrTable4.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow33;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell132;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell133;
        private DevExpress.XtraReports.UI.XRTableCell cHeat_LookN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell141;
        private DevExpress.XtraReports.UI.XRTableCell cHeat_Look_jN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell147;
        /// <summary>
        /// These value cells belong to the assembly size mark pairs declared above. They are
        /// declared after those pairs, so changing one dimension means touching both places.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size1_Breadth;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell128;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size1_Length;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell136;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size1_Thickness;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell185;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size2_Breadth;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell201;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size2_Length;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell220;
        private DevExpress.XtraReports.UI.XRTableCell cAssem_Size2_Thickness;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell236;
        /// <summary>
        /// xrTableCell19 and xrTableCell29 are the last two cells of xrTableRow33, after the final
        /// assembly size value and its plain cell.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell19;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell29;

        /// <summary>
        /// Takes the master and detail rows and calls RefreshReport once at the end. No null check
        /// is made here, so what happens with a null row depends entirely on RefreshReport.
        /// </summary>
        public MakeOrdBelnenorResultDoorReport(System.Data.DataRow _drMst, System.Data.DataRow _drDet)
        {
            // Kept first so the designer-created bands and cells exist before the rows are applied
            // to them. Moving it after RefreshReport would leave the cell fields null during that
            // call.
            InitializeComponent();
            // Both rows are stored before RefreshReport so that call reads the rows passed in, not
            // null. Moving either assignment after RefreshReport would leave that field null while
            // it runs.
            m_drMst = _drMst;
            m_drDet = _drDet;
            // This is the only point inside the constructor where the rows are used. Later changes
            // to m_drMst or m_drDet need another call to RefreshReport to show on the sheet.
            RefreshReport();
        }

        /// <summary>
        /// 보고서 화면 구성: 밴드와 코드가 쓰는 컨트롤을 만들고 이름을 붙임 (이 클래스의 디자이너 파일이 없어 코드로 작성).
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DetailBand() { Name = "Detail" };
            this.TopMargin = new TopMarginBand() { Name = "TopMargin" };
            this.BottomMargin = new BottomMarginBand() { Name = "BottomMargin" };
            this.PageHeader = new PageHeaderBand() { Name = "PageHeader" };
            this.xrTable1 = new XRTable() { Name = "xrTable1" };
            this.xrTable2 = new XRTable() { Name = "xrTable2" };
            this.xrTableRow6 = new XRTableRow() { Name = "xrTableRow6" };
            this.xrTableCell5 = new XRTableCell() { Name = "xrTableCell5" };
            this.xrTableCell6 = new XRTableCell() { Name = "xrTableCell6" };
            this.xrTableCell7 = new XRTableCell() { Name = "xrTableCell7" };
            this.xrTableCell9 = new XRTableCell() { Name = "xrTableCell9" };
            this.xrTableCell12 = new XRTableCell() { Name = "xrTableCell12" };
            this.ReportHeader = new ReportHeaderBand() { Name = "ReportHeader" };
            this.ReportFooter = new ReportFooterBand() { Name = "ReportFooter" };
            this.xrTable20 = new XRTable() { Name = "xrTable20" };
            this.xrTableRow15 = new XRTableRow() { Name = "xrTableRow15" };
            this.xrTableCell40 = new XRTableCell() { Name = "xrTableCell40" };
            this.xrTableCell41 = new XRTableCell() { Name = "xrTableCell41" };
            this.xrTableCell154 = new XRTableCell() { Name = "xrTableCell154" };
            this.xrTableCell156 = new XRTableCell() { Name = "xrTableCell156" };
            this.xrTableCell157 = new XRTableCell() { Name = "xrTableCell157" };
            this.xrTableCell159 = new XRTableCell() { Name = "xrTableCell159" };
            this.xrTableRow52 = new XRTableRow() { Name = "xrTableRow52" };
            this.xrTableCell91 = new XRTableCell() { Name = "xrTableCell91" };
            this.xrTableCell110 = new XRTableCell() { Name = "xrTableCell110" };
            this.xrTableCell143 = new XRTableCell() { Name = "xrTableCell143" };
            this.xrTableCell142 = new XRTableCell() { Name = "xrTableCell142" };
            this.xrTableCell112 = new XRTableCell() { Name = "xrTableCell112" };
            this.cCut_Size1_Breadth_f = new XRTableCell() { Name = "cCut_Size1_Breadth_f" };
            this.cCut_Size1_Breadth_r = new XRTableCell() { Name = "cCut_Size1_Breadth_r" };
            this.xrTableCell117 = new XRTableCell() { Name = "xrTableCell117" };
            this.xrTableRow16 = new XRTableRow() { Name = "xrTableRow16" };
            this.xrTableCell160 = new XRTableCell() { Name = "xrTableCell160" };
            this.xrTableCell161 = new XRTableCell() { Name = "xrTableCell161" };
            this.xrTableCell162 = new XRTableCell() { Name = "xrTableCell162" };
            this.xrTableCell163 = new XRTableCell() { Name = "xrTableCell163" };
            this.xrTableCell164 = new XRTableCell() { Name = "xrTableCell164" };
            this.cCut_Size1_Length_f = new XRTableCell() { Name = "cCut_Size1_Length_f" };
            this.cCut_Size1_Length_r = new XRTableCell() { Name = "cCut_Size1_Length_r" };
            this.xrTableCell169 = new XRTableCell() { Name = "xrTableCell169" };
            this.xrTableCell118 = new XRTableCell() { Name = "xrTableCell118" };
            this.xrTableCell119 = new XRTableCell() { Name = "xrTableCell119" };
            this.xrTableCell144 = new XRTableCell() { Name = "xrTableCell144" };
            this.xrTableCell145 = new XRTableCell() { Name = "xrTableCell145" };
            this.xrTableCell120 = new XRTableCell() { Name = "xrTableCell120" };
            this.cCut_Size2_Breadth_h = new XRTableCell() { Name = "cCut_Size2_Breadth_h" };
            this.cCut_Size2_Breadth_m = new XRTableCell() { Name = "cCut_Size2_Breadth_m" };
            this.xrTableCell125 = new XRTableCell() { Name = "xrTableCell125" };
            this.xrTableRow57 = new XRTableRow() { Name = "xrTableRow57" };
            this.xrTableCell170 = new XRTableCell() { Name = "xrTableCell170" };
            this.xrTableCell171 = new XRTableCell() { Name = "xrTableCell171" };
            this.xrTableCell172 = new XRTableCell() { Name = "xrTableCell172" };
            this.xrTableCell173 = new XRTableCell() { Name = "xrTableCell173" };
            this.xrTableCell174 = new XRTableCell() { Name = "xrTableCell174" };
            this.cCut_Size2_Breadth_f = new XRTableCell() { Name = "cCut_Size2_Breadth_f" };
            this.cCut_Size2_Breadth_r = new XRTableCell() { Name = "cCut_Size2_Breadth_r" };
            this.xrTableCell179 = new XRTableCell() { Name = "xrTableCell179" };
            this.xrTableRow56 = new XRTableRow() { Name = "xrTableRow56" };
            this.xrTableCell148 = new XRTableCell() { Name = "xrTableCell148" };
            this.xrTableCell149 = new XRTableCell() { Name = "xrTableCell149" };
            this.xrTableCell150 = new XRTableCell() { Name = "xrTableCell150" };
            this.xrTableCell11 = new XRTableCell() { Name = "xrTableCell11" };
            this.xrTableCell39 = new XRTableCell() { Name = "xrTableCell39" };
            this.xrTableCell153 = new XRTableCell() { Name = "xrTableCell153" };
            this.xrTableRow25 = new XRTableRow() { Name = "xrTableRow25" };
            this.xrTableCell202 = new XRTableCell() { Name = "xrTableCell202" };
            this.cModel = new XRTableCell() { Name = "cModel" };
            this.xrTableCell204 = new XRTableCell() { Name = "xrTableCell204" };
            this.cNorm = new XRTableCell() { Name = "cNorm" };
            this.xrTableCell214 = new XRTableCell() { Name = "xrTableCell214" };
            this.cQty = new XRTableCell() { Name = "cQty" };
            this.xrTableRow4 = new XRTableRow() { Name = "xrTableRow4" };
            this.xrTableCell13 = new XRTableCell() { Name = "xrTableCell13" };
            this.cInDate = new XRTableCell() { Name = "cInDate" };
            this.xrTableCell18 = new XRTableCell() { Name = "xrTableCell18" };
            this.cCname = new XRTableCell() { Name = "cCname" };
            this.xrTableCell23 = new XRTableCell() { Name = "xrTableCell23" };
            this.cPname = new XRTableCell() { Name = "cPname" };
            this.xrTableRow51 = new XRTableRow() { Name = "xrTableRow51" };
            this.xrTableCell108 = new XRTableCell() { Name = "xrTableCell108" };
            this.xrTableCell106 = new XRTableCell() { Name = "xrTableCell106" };
            this.xrTableCell107 = new XRTableCell() { Name = "xrTableCell107" };
            this.xrTableCell109 = new XRTableCell() { Name = "xrTableCell109" };
            this.xrTableCell89 = new XRTableCell() { Name = "xrTableCell89" };
            this.xrTableCell85 = new XRTableCell() { Name = "xrTableCell85" };
            this.cCut_Look_fY = new XRTableCell() { Name = "cCut_Look_fY" };
            this.cCut_Look_rY = new XRTableCell() { Name = "cCut_Look_rY" };
            this.cCut_Look_jY = new XRTableCell() { Name = "cCut_Look_jY" };
            this.cCut_Look_fN = new XRTableCell() { Name = "cCut_Look_fN" };
            this.cCut_Look_rN = new XRTableCell() { Name = "cCut_Look_rN" };
            this.cCut_Look_jN = new XRTableCell() { Name = "cCut_Look_jN" };
            this.cCut_Size1_Breadth_jY = new XRTableCell() { Name = "cCut_Size1_Breadth_jY" };
            this.cCut_Size1_Length_jY = new XRTableCell() { Name = "cCut_Size1_Length_jY" };
            this.cCut_Size1_Length_jN = new XRTableCell() { Name = "cCut_Size1_Length_jN" };
            this.cCut_Size2_Breadth_jY = new XRTableCell() { Name = "cCut_Size2_Breadth_jY" };
            this.xrTableRow1 = new XRTableRow() { Name = "xrTableRow1" };
            this.xrTableCell2 = new XRTableCell() { Name = "xrTableCell2" };
            this.cOrdDate = new XRTableCell() { Name = "cOrdDate" };
            this.xrTableCell4 = new XRTableCell() { Name = "xrTableCell4" };
            this.cCharge = new XRTableCell() { Name = "cCharge" };
            this.xrTableCell28 = new XRTableCell() { Name = "xrTableCell28" };
            this.xrTableCell30 = new XRTableCell() { Name = "xrTableCell30" };
            this.xrTableRow14 = new XRTableRow() { Name = "xrTableRow14" };
            this.xrTableCell182 = new XRTableCell() { Name = "xrTableCell182" };
            this.xrTableRow11 = new XRTableRow() { Name = "xrTableRow11" };
            this.xrTableCell1 = new XRTableCell() { Name = "xrTableCell1" };
            this.xrTableCell3 = new XRTableCell() { Name = "xrTableCell3" };
            this.xrTableCell10 = new XRTableCell() { Name = "xrTableCell10" };
            this.xrTableCell14 = new XRTableCell() { Name = "xrTableCell14" };
            this.xrTableCell15 = new XRTableCell() { Name = "xrTableCell15" };
            this.xrTableCell16 = new XRTableCell() { Name = "xrTableCell16" };
            this.xrTableCell17 = new XRTableCell() { Name = "xrTableCell17" };
            this.cCut_Size1_Breadth_jN = new XRTableCell() { Name = "cCut_Size1_Breadth_jN" };
            this.xrTableCell20 = new XRTableCell() { Name = "xrTableCell20" };
            this.xrTableRow53 = new XRTableRow() { Name = "xrTableRow53" };
            this.xrTableRow2 = new XRTableRow() { Name = "xrTableRow2" };
            this.xrTableCell8 = new XRTableCell() { Name = "xrTableCell8" };
            this.xrTableCell21 = new XRTableCell() { Name = "xrTableCell21" };
            this.xrTableCell22 = new XRTableCell() { Name = "xrTableCell22" };
            this.xrTableCell24 = new XRTableCell() { Name = "xrTableCell24" };
            this.xrTableCell25 = new XRTableCell() { Name = "xrTableCell25" };
            this.xrTableCell26 = new XRTableCell() { Name = "xrTableCell26" };
            this.xrTableCell27 = new XRTableCell() { Name = "xrTableCell27" };
            this.cCut_Size2_Breadth_jN = new XRTableCell() { Name = "cCut_Size2_Breadth_jN" };
            this.xrTableCell31 = new XRTableCell() { Name = "xrTableCell31" };
            this.xrTableRow5 = new XRTableRow() { Name = "xrTableRow5" };
            this.xrTableCell44 = new XRTableCell() { Name = "xrTableCell44" };
            this.xrTableCell45 = new XRTableCell() { Name = "xrTableCell45" };
            this.xrTableCell46 = new XRTableCell() { Name = "xrTableCell46" };
            this.xrTableCell47 = new XRTableCell() { Name = "xrTableCell47" };
            this.xrTableCell48 = new XRTableCell() { Name = "xrTableCell48" };
            this.cCut_Size2_Length_f = new XRTableCell() { Name = "cCut_Size2_Length_f" };
            this.cCut_Size2_Length_r = new XRTableCell() { Name = "cCut_Size2_Length_r" };
            this.cCut_Size2_Length_jY = new XRTableCell() { Name = "cCut_Size2_Length_jY" };
            this.xrTableCell52 = new XRTableCell() { Name = "xrTableCell52" };
            this.xrTableRow3 = new XRTableRow() { Name = "xrTableRow3" };
            this.xrTableCell32 = new XRTableCell() { Name = "xrTableCell32" };
            this.xrTableCell33 = new XRTableCell() { Name = "xrTableCell33" };
            this.xrTableCell34 = new XRTableCell() { Name = "xrTableCell34" };
            this.xrTableCell35 = new XRTableCell() { Name = "xrTableCell35" };
            this.xrTableCell36 = new XRTableCell() { Name = "xrTableCell36" };
            this.xrTableCell37 = new XRTableCell() { Name = "xrTableCell37" };
            this.xrTableCell38 = new XRTableCell() { Name = "xrTableCell38" };
            this.cCut_Size2_Length_jN = new XRTableCell() { Name = "cCut_Size2_Length_jN" };
            this.xrTableCell43 = new XRTableCell() { Name = "xrTableCell43" };
            this.xrTable3 = new XRTable() { Name = "xrTable3" };
            this.xrTableRow7 = new XRTableRow() { Name = "xrTableRow7" };
            this.xrTableCell53 = new XRTableCell() { Name = "xrTableCell53" };
            this.xrTableCell54 = new XRTableCell() { Name = "xrTableCell54" };
            this.cBend_Way_fY = new XRTableCell() { Name = "cBend_Way_fY" };
            this.xrTableCell57 = new XRTableCell() { Name = "xrTableCell57" };
            this.cBend_Way_rY = new XRTableCell() { Name = "cBend_Way_rY" };
            this.xrTableCell59 = new XRTableCell() { Name = "xrTableCell59" };
            this.cBend_Way_jY = new XRTableCell() { Name = "cBend_Way_jY" };
            this.xrTableCell61 = new XRTableCell() { Name = "xrTableCell61" };
            this.xrTableRow8 = new XRTableRow() { Name = "xrTableRow8" };
            this.xrTableCell62 = new XRTableCell() { Name = "xrTableCell62" };
            this.xrTableCell63 = new XRTableCell() { Name = "xrTableCell63" };
            this.cBend_Way_fN = new XRTableCell() { Name = "cBend_Way_fN" };
            this.xrTableCell66 = new XRTableCell() { Name = "xrTableCell66" };
            this.cBend_Way_rN = new XRTableCell() { Name = "cBend_Way_rN" };
            this.xrTableCell68 = new XRTableCell() { Name = "xrTableCell68" };
            this.cBend_Way_jN = new XRTableCell() { Name = "cBend_Way_jN" };
            this.xrTableCell70 = new XRTableCell() { Name = "xrTableCell70" };
            this.xrTable4 = new XRTable() { Name = "xrTable4" };
            this.xrTableRow9 = new XRTableRow() { Name = "xrTableRow9" };
            this.xrTableCell55 = new XRTableCell() { Name = "xrTableCell55" };
            this.xrTableCell291 = new XRTableCell() { Name = "xrTableCell291" };
            this.xrTableCell64 = new XRTableCell() { Name = "xrTableCell64" };
            this.cAssem_Look_fY = new XRTableCell() { Name = "cAssem_Look_fY" };
            this.xrTableCell72 = new XRTableCell() { Name = "xrTableCell72" };
            this.cAssem_Look_rY = new XRTableCell() { Name = "cAssem_Look_rY" };
            this.xrTableCell74 = new XRTableCell() { Name = "xrTableCell74" };
            this.cAssem_Look_jY = new XRTableCell() { Name = "cAssem_Look_jY" };
            this.xrTableCell76 = new XRTableCell() { Name = "xrTableCell76" };
            this.xrTableRow10 = new XRTableRow() { Name = "xrTableRow10" };
            this.xrTableCell77 = new XRTableCell() { Name = "xrTableCell77" };
            this.xrTableCell256 = new XRTableCell() { Name = "xrTableCell256" };
            this.xrTableCell78 = new XRTableCell() { Name = "xrTableCell78" };
            this.cAssem_Look_fN = new XRTableCell() { Name = "cAssem_Look_fN" };
            this.xrTableCell80 = new XRTableCell() { Name = "xrTableCell80" };
            this.cAssem_Look_rN = new XRTableCell() { Name = "cAssem_Look_rN" };
            this.xrTableCell82 = new XRTableCell() { Name = "xrTableCell82" };
            this.cAssem_Look_jN = new XRTableCell() { Name = "cAssem_Look_jN" };
            this.xrTableCell84 = new XRTableCell() { Name = "xrTableCell84" };
            this.xrTableRow12 = new XRTableRow() { Name = "xrTableRow12" };
            this.xrTableCell86 = new XRTableCell() { Name = "xrTableCell86" };
            this.xrTableCell257 = new XRTableCell() { Name = "xrTableCell257" };
            this.xrTableCell87 = new XRTableCell() { Name = "xrTableCell87" };
            this.cAssem_Way_fY = new XRTableCell() { Name = "cAssem_Way_fY" };
            this.xrTableCell90 = new XRTableCell() { Name = "xrTableCell90" };
            this.cAssem_Way_rY = new XRTableCell() { Name = "cAssem_Way_rY" };
            this.xrTableCell93 = new XRTableCell() { Name = "xrTableCell93" };
            this.cAssem_Way_jY = new XRTableCell() { Name = "cAssem_Way_jY" };
            this.xrTableCell95 = new XRTableCell() { Name = "xrTableCell95" };
            this.xrTableRow13 = new XRTableRow() { Name = "xrTableRow13" };
            this.xrTableCell96 = new XRTableCell() { Name = "xrTableCell96" };
            this.xrTableCell258 = new XRTableCell() { Name = "xrTableCell258" };
            this.xrTableCell97 = new XRTableCell() { Name = "xrTableCell97" };
            this.cAssem_Way_fN = new XRTableCell() { Name = "cAssem_Way_fN" };
            this.xrTableCell99 = new XRTableCell() { Name = "xrTableCell99" };
            this.cAssem_Way_rN = new XRTableCell() { Name = "cAssem_Way_rN" };
            this.xrTableCell101 = new XRTableCell() { Name = "xrTableCell101" };
            this.cAssem_Way_jN = new XRTableCell() { Name = "cAssem_Way_jN" };
            this.xrTableCell103 = new XRTableCell() { Name = "xrTableCell103" };
            this.xrTableRow17 = new XRTableRow() { Name = "xrTableRow17" };
            this.xrTableCell104 = new XRTableCell() { Name = "xrTableCell104" };
            this.xrTableCell259 = new XRTableCell() { Name = "xrTableCell259" };
            this.xrTableCell277 = new XRTableCell() { Name = "xrTableCell277" };
            this.xrTableCell313 = new XRTableCell() { Name = "xrTableCell313" };
            this.xrTableCell295 = new XRTableCell() { Name = "xrTableCell295" };
            this.cAssem_Size1_Breadth_jY = new XRTableCell() { Name = "cAssem_Size1_Breadth_jY" };
            this.xrTableCell121 = new XRTableCell() { Name = "xrTableCell121" };
            this.xrTableRow18 = new XRTableRow() { Name = "xrTableRow18" };
            this.xrTableCell122 = new XRTableCell() { Name = "xrTableCell122" };
            this.xrTableCell260 = new XRTableCell() { Name = "xrTableCell260" };
            this.xrTableCell278 = new XRTableCell() { Name = "xrTableCell278" };
            this.xrTableCell314 = new XRTableCell() { Name = "xrTableCell314" };
            this.xrTableCell296 = new XRTableCell() { Name = "xrTableCell296" };
            this.cAssem_Size1_Breadth_jN = new XRTableCell() { Name = "cAssem_Size1_Breadth_jN" };
            this.xrTableCell130 = new XRTableCell() { Name = "xrTableCell130" };
            this.xrTableRow20 = new XRTableRow() { Name = "xrTableRow20" };
            this.xrTableCell139 = new XRTableCell() { Name = "xrTableCell139" };
            this.xrTableCell261 = new XRTableCell() { Name = "xrTableCell261" };
            this.xrTableCell279 = new XRTableCell() { Name = "xrTableCell279" };
            this.xrTableCell315 = new XRTableCell() { Name = "xrTableCell315" };
            this.xrTableCell297 = new XRTableCell() { Name = "xrTableCell297" };
            this.cAssem_Size1_Length_jY = new XRTableCell() { Name = "cAssem_Size1_Length_jY" };
            this.xrTableCell155 = new XRTableCell() { Name = "xrTableCell155" };
            this.xrTableRow19 = new XRTableRow() { Name = "xrTableRow19" };
            this.xrTableCell131 = new XRTableCell() { Name = "xrTableCell131" };
            this.xrTableCell262 = new XRTableCell() { Name = "xrTableCell262" };
            this.xrTableCell280 = new XRTableCell() { Name = "xrTableCell280" };
            this.xrTableCell316 = new XRTableCell() { Name = "xrTableCell316" };
            this.xrTableCell298 = new XRTableCell() { Name = "xrTableCell298" };
            this.cAssem_Size1_Length_jN = new XRTableCell() { Name = "cAssem_Size1_Length_jN" };
            this.xrTableCell138 = new XRTableCell() { Name = "xrTableCell138" };
            this.xrTableRow21 = new XRTableRow() { Name = "xrTableRow21" };
            this.xrTableCell158 = new XRTableCell() { Name = "xrTableCell158" };
            this.xrTableCell263 = new XRTableCell() { Name = "xrTableCell263" };
            this.xrTableCell281 = new XRTableCell() { Name = "xrTableCell281" };
            this.xrTableCell317 = new XRTableCell() { Name = "xrTableCell317" };
            this.xrTableCell299 = new XRTableCell() { Name = "xrTableCell299" };
            this.cAssem_Size1_Thickness_jY = new XRTableCell() { Name = "cAssem_Size1_Thickness_jY" };
            this.xrTableCell177 = new XRTableCell() { Name = "xrTableCell177" };
            this.xrTableRow22 = new XRTableRow() { Name = "xrTableRow22" };
            this.xrTableCell178 = new XRTableCell() { Name = "xrTableCell178" };
            this.xrTableCell264 = new XRTableCell() { Name = "xrTableCell264" };
            this.xrTableCell282 = new XRTableCell() { Name = "xrTableCell282" };
            this.xrTableCell318 = new XRTableCell() { Name = "xrTableCell318" };
            this.xrTableCell300 = new XRTableCell() { Name = "xrTableCell300" };
            this.cAssem_Size1_Thickness_jN = new XRTableCell() { Name = "cAssem_Size1_Thickness_jN" };
            this.xrTableCell187 = new XRTableCell() { Name = "xrTableCell187" };
            this.xrTableRow23 = new XRTableRow() { Name = "xrTableRow23" };
            this.xrTableCell188 = new XRTableCell() { Name = "xrTableCell188" };
            this.xrTableCell265 = new XRTableCell() { Name = "xrTableCell265" };
            this.xrTableCell283 = new XRTableCell() { Name = "xrTableCell283" };
            this.xrTableCell319 = new XRTableCell() { Name = "xrTableCell319" };
            this.xrTableCell301 = new XRTableCell() { Name = "xrTableCell301" };
            this.cAssem_Size2_Breadth_jY = new XRTableCell() { Name = "cAssem_Size2_Breadth_jY" };
            this.xrTableCell195 = new XRTableCell() { Name = "xrTableCell195" };
            this.xrTableRow24 = new XRTableRow() { Name = "xrTableRow24" };
            this.xrTableCell196 = new XRTableCell() { Name = "xrTableCell196" };
            this.xrTableCell266 = new XRTableCell() { Name = "xrTableCell266" };
            this.xrTableCell284 = new XRTableCell() { Name = "xrTableCell284" };
            this.xrTableCell320 = new XRTableCell() { Name = "xrTableCell320" };
            this.xrTableCell302 = new XRTableCell() { Name = "xrTableCell302" };
            this.cAssem_Size2_Breadth_jN = new XRTableCell() { Name = "cAssem_Size2_Breadth_jN" };
            this.xrTableCell205 = new XRTableCell() { Name = "xrTableCell205" };
            this.xrTableRow26 = new XRTableRow() { Name = "xrTableRow26" };
            this.xrTableCell206 = new XRTableCell() { Name = "xrTableCell206" };
            this.xrTableCell267 = new XRTableCell() { Name = "xrTableCell267" };
            this.xrTableCell285 = new XRTableCell() { Name = "xrTableCell285" };
            this.xrTableCell321 = new XRTableCell() { Name = "xrTableCell321" };
            this.xrTableCell303 = new XRTableCell() { Name = "xrTableCell303" };
            this.cAssem_Size2_Length_jY = new XRTableCell() { Name = "cAssem_Size2_Length_jY" };
            this.xrTableCell213 = new XRTableCell() { Name = "xrTableCell213" };
            this.xrTableRow27 = new XRTableRow() { Name = "xrTableRow27" };
            this.xrTableCell215 = new XRTableCell() { Name = "xrTableCell215" };
            this.xrTableCell268 = new XRTableCell() { Name = "xrTableCell268" };
            this.xrTableCell286 = new XRTableCell() { Name = "xrTableCell286" };
            this.xrTableCell322 = new XRTableCell() { Name = "xrTableCell322" };
            this.xrTableCell304 = new XRTableCell() { Name = "xrTableCell304" };
            this.cAssem_Size2_Length_jN = new XRTableCell() { Name = "cAssem_Size2_Length_jN" };
            this.xrTableCell222 = new XRTableCell() { Name = "xrTableCell222" };
            this.xrTableRow28 = new XRTableRow() { Name = "xrTableRow28" };
            this.xrTableCell223 = new XRTableCell() { Name = "xrTableCell223" };
            this.xrTableCell269 = new XRTableCell() { Name = "xrTableCell269" };
            this.xrTableCell287 = new XRTableCell() { Name = "xrTableCell287" };
            this.xrTableCell323 = new XRTableCell() { Name = "xrTableCell323" };
            this.xrTableCell305 = new XRTableCell() { Name = "xrTableCell305" };
            this.cAssem_Size2_Thickness_jY = new XRTableCell() { Name = "cAssem_Size2_Thickness_jY" };
            this.xrTableCell230 = new XRTableCell() { Name = "xrTableCell230" };
            this.xrTableRow29 = new XRTableRow() { Name = "xrTableRow29" };
            this.xrTableCell231 = new XRTableCell() { Name = "xrTableCell231" };
            this.xrTableCell270 = new XRTableCell() { Name = "xrTableCell270" };
            this.xrTableCell288 = new XRTableCell() { Name = "xrTableCell288" };
            this.xrTableCell324 = new XRTableCell() { Name = "xrTableCell324" };
            this.xrTableCell306 = new XRTableCell() { Name = "xrTableCell306" };
            this.cAssem_Size2_Thickness_jN = new XRTableCell() { Name = "cAssem_Size2_Thickness_jN" };
            this.xrTableCell238 = new XRTableCell() { Name = "xrTableCell238" };
            this.xrTableRow30 = new XRTableRow() { Name = "xrTableRow30" };
            this.xrTableCell239 = new XRTableCell() { Name = "xrTableCell239" };
            this.xrTableCell271 = new XRTableCell() { Name = "xrTableCell271" };
            this.xrTableCell240 = new XRTableCell() { Name = "xrTableCell240" };
            this.cAssem_Line = new XRTableCell() { Name = "cAssem_Line" };
            this.cAssem_Line_jY = new XRTableCell() { Name = "cAssem_Line_jY" };
            this.xrTableCell246 = new XRTableCell() { Name = "xrTableCell246" };
            this.xrTableRow31 = new XRTableRow() { Name = "xrTableRow31" };
            this.xrTableCell247 = new XRTableCell() { Name = "xrTableCell247" };
            this.xrTableCell272 = new XRTableCell() { Name = "xrTableCell272" };
            this.xrTableCell248 = new XRTableCell() { Name = "xrTableCell248" };
            this.xrTableCell252 = new XRTableCell() { Name = "xrTableCell252" };
            this.cAssem_Line_jN = new XRTableCell() { Name = "cAssem_Line_jN" };
            this.xrTableCell254 = new XRTableCell() { Name = "xrTableCell254" };
            this.xrTable5 = new XRTable() { Name = "xrTable5" };
            this.xrTableRow32 = new XRTableRow() { Name = "xrTableRow32" };
            this.xrTableCell105 = new XRTableCell() { Name = "xrTableCell105" };
            this.xrTableCell111 = new XRTableCell() { Name = "xrTableCell111" };
            this.cHeat_LookY = new XRTableCell() { Name = "cHeat_LookY" };
            this.xrTableCell124 = new XRTableCell() { Name = "xrTableCell124" };
            this.cHeat_Look_jY = new XRTableCell() { Name = "cHeat_Look_jY" };
            this.xrTableCell127 = new XRTableCell() { Name = "xrTableCell127" };
            this.xrTableRow33 = new XRTableRow() { Name = "xrTableRow33" };
            this.xrTableCell132 = new XRTableCell() { Name = "xrTableCell132" };
            this.xrTableCell133 = new XRTableCell() { Name = "xrTableCell133" };
            this.cHeat_LookN = new XRTableCell() { Name = "cHeat_LookN" };
            this.xrTableCell141 = new XRTableCell() { Name = "xrTableCell141" };
            this.cHeat_Look_jN = new XRTableCell() { Name = "cHeat_Look_jN" };
            this.xrTableCell147 = new XRTableCell() { Name = "xrTableCell147" };
            this.cAssem_Size1_Breadth = new XRTableCell() { Name = "cAssem_Size1_Breadth" };
            this.xrTableCell128 = new XRTableCell() { Name = "xrTableCell128" };
            this.cAssem_Size1_Length = new XRTableCell() { Name = "cAssem_Size1_Length" };
            this.xrTableCell136 = new XRTableCell() { Name = "xrTableCell136" };
            this.cAssem_Size1_Thickness = new XRTableCell() { Name = "cAssem_Size1_Thickness" };
            this.xrTableCell185 = new XRTableCell() { Name = "xrTableCell185" };
            this.cAssem_Size2_Breadth = new XRTableCell() { Name = "cAssem_Size2_Breadth" };
            this.xrTableCell201 = new XRTableCell() { Name = "xrTableCell201" };
            this.cAssem_Size2_Length = new XRTableCell() { Name = "cAssem_Size2_Length" };
            this.xrTableCell220 = new XRTableCell() { Name = "xrTableCell220" };
            this.cAssem_Size2_Thickness = new XRTableCell() { Name = "cAssem_Size2_Thickness" };
            this.xrTableCell236 = new XRTableCell() { Name = "xrTableCell236" };
            this.xrTableCell19 = new XRTableCell() { Name = "xrTableCell19" };
            this.xrTableCell29 = new XRTableCell() { Name = "xrTableCell29" };
            this.xrTableRow6.Cells.AddRange(new XRTableCell[] { this.xrTableCell5, this.xrTableCell6, this.xrTableCell7, this.xrTableCell9, this.xrTableCell12 });
            this.xrTableRow15.Cells.AddRange(new XRTableCell[] { this.xrTableCell40, this.xrTableCell41, this.xrTableCell154, this.xrTableCell156, this.xrTableCell157, this.xrTableCell159 });
            this.xrTableRow52.Cells.AddRange(new XRTableCell[] { this.xrTableCell91, this.xrTableCell110, this.xrTableCell143, this.xrTableCell142, this.xrTableCell112, this.cCut_Size1_Breadth_f, this.cCut_Size1_Breadth_r, this.xrTableCell117 });
            this.xrTableRow16.Cells.AddRange(new XRTableCell[] { this.xrTableCell160, this.xrTableCell161, this.xrTableCell162, this.xrTableCell163, this.xrTableCell164, this.cCut_Size1_Length_f, this.cCut_Size1_Length_r, this.xrTableCell169, this.xrTableCell118, this.xrTableCell119, this.xrTableCell144, this.xrTableCell145, this.xrTableCell120, this.cCut_Size2_Breadth_h, this.cCut_Size2_Breadth_m, this.xrTableCell125 });
            this.xrTableRow57.Cells.AddRange(new XRTableCell[] { this.xrTableCell170, this.xrTableCell171, this.xrTableCell172, this.xrTableCell173, this.xrTableCell174, this.cCut_Size2_Breadth_f, this.cCut_Size2_Breadth_r, this.xrTableCell179 });
            this.xrTableRow56.Cells.AddRange(new XRTableCell[] { this.xrTableCell148, this.xrTableCell149, this.xrTableCell150, this.xrTableCell11, this.xrTableCell39, this.xrTableCell153 });
            this.xrTableRow25.Cells.AddRange(new XRTableCell[] { this.xrTableCell202, this.cModel, this.xrTableCell204, this.cNorm, this.xrTableCell214, this.cQty });
            this.xrTableRow4.Cells.AddRange(new XRTableCell[] { this.xrTableCell13, this.cInDate, this.xrTableCell18, this.cCname, this.xrTableCell23, this.cPname });
            this.xrTableRow51.Cells.AddRange(new XRTableCell[] { this.xrTableCell108, this.xrTableCell106, this.xrTableCell107, this.xrTableCell109, this.xrTableCell89, this.xrTableCell85, this.cCut_Look_fY, this.cCut_Look_rY, this.cCut_Look_jY, this.cCut_Look_fN, this.cCut_Look_rN, this.cCut_Look_jN, this.cCut_Size1_Breadth_jY, this.cCut_Size1_Length_jY, this.cCut_Size1_Length_jN, this.cCut_Size2_Breadth_jY });
            this.xrTableRow1.Cells.AddRange(new XRTableCell[] { this.xrTableCell2, this.cOrdDate, this.xrTableCell4, this.cCharge, this.xrTableCell28, this.xrTableCell30 });
            this.xrTableRow14.Cells.AddRange(new XRTableCell[] { this.xrTableCell182 });
            this.xrTableRow11.Cells.AddRange(new XRTableCell[] { this.xrTableCell1, this.xrTableCell3, this.xrTableCell10, this.xrTableCell14, this.xrTableCell15, this.xrTableCell16, this.xrTableCell17, this.cCut_Size1_Breadth_jN, this.xrTableCell20 });
            this.xrTableRow2.Cells.AddRange(new XRTableCell[] { this.xrTableCell8, this.xrTableCell21, this.xrTableCell22, this.xrTableCell24, this.xrTableCell25, this.xrTableCell26, this.xrTableCell27, this.cCut_Size2_Breadth_jN, this.xrTableCell31 });
            this.xrTableRow5.Cells.AddRange(new XRTableCell[] { this.xrTableCell44, this.xrTableCell45, this.xrTableCell46, this.xrTableCell47, this.xrTableCell48, this.cCut_Size2_Length_f, this.cCut_Size2_Length_r, this.cCut_Size2_Length_jY, this.xrTableCell52 });
            this.xrTableRow3.Cells.AddRange(new XRTableCell[] { this.xrTableCell32, this.xrTableCell33, this.xrTableCell34, this.xrTableCell35, this.xrTableCell36, this.xrTableCell37, this.xrTableCell38, this.cCut_Size2_Length_jN, this.xrTableCell43 });
            this.xrTableRow7.Cells.AddRange(new XRTableCell[] { this.xrTableCell53, this.xrTableCell54, this.cBend_Way_fY, this.xrTableCell57, this.cBend_Way_rY, this.xrTableCell59, this.cBend_Way_jY, this.xrTableCell61 });
            this.xrTableRow8.Cells.AddRange(new XRTableCell[] { this.xrTableCell62, this.xrTableCell63, this.cBend_Way_fN, this.xrTableCell66, this.cBend_Way_rN, this.xrTableCell68, this.cBend_Way_jN, this.xrTableCell70 });
            this.xrTableRow9.Cells.AddRange(new XRTableCell[] { this.xrTableCell55, this.xrTableCell291, this.xrTableCell64, this.cAssem_Look_fY, this.xrTableCell72, this.cAssem_Look_rY, this.xrTableCell74, this.cAssem_Look_jY, this.xrTableCell76 });
            this.xrTableRow10.Cells.AddRange(new XRTableCell[] { this.xrTableCell77, this.xrTableCell256, this.xrTableCell78, this.cAssem_Look_fN, this.xrTableCell80, this.cAssem_Look_rN, this.xrTableCell82, this.cAssem_Look_jN, this.xrTableCell84 });
            this.xrTableRow12.Cells.AddRange(new XRTableCell[] { this.xrTableCell86, this.xrTableCell257, this.xrTableCell87, this.cAssem_Way_fY, this.xrTableCell90, this.cAssem_Way_rY, this.xrTableCell93, this.cAssem_Way_jY, this.xrTableCell95 });
            this.xrTableRow13.Cells.AddRange(new XRTableCell[] { this.xrTableCell96, this.xrTableCell258, this.xrTableCell97, this.cAssem_Way_fN, this.xrTableCell99, this.cAssem_Way_rN, this.xrTableCell101, this.cAssem_Way_jN, this.xrTableCell103 });
            this.xrTableRow17.Cells.AddRange(new XRTableCell[] { this.xrTableCell104, this.xrTableCell259, this.xrTableCell277, this.xrTableCell313, this.xrTableCell295, this.cAssem_Size1_Breadth_jY, this.xrTableCell121 });
            this.xrTableRow18.Cells.AddRange(new XRTableCell[] { this.xrTableCell122, this.xrTableCell260, this.xrTableCell278, this.xrTableCell314, this.xrTableCell296, this.cAssem_Size1_Breadth_jN, this.xrTableCell130 });
            this.xrTableRow20.Cells.AddRange(new XRTableCell[] { this.xrTableCell139, this.xrTableCell261, this.xrTableCell279, this.xrTableCell315, this.xrTableCell297, this.cAssem_Size1_Length_jY, this.xrTableCell155 });
            this.xrTableRow19.Cells.AddRange(new XRTableCell[] { this.xrTableCell131, this.xrTableCell262, this.xrTableCell280, this.xrTableCell316, this.xrTableCell298, this.cAssem_Size1_Length_jN, this.xrTableCell138 });
            this.xrTableRow21.Cells.AddRange(new XRTableCell[] { this.xrTableCell158, this.xrTableCell263, this.xrTableCell281, this.xrTableCell317, this.xrTableCell299, this.cAssem_Size1_Thickness_jY, this.xrTableCell177 });
            this.xrTableRow22.Cells.AddRange(new XRTableCell[] { this.xrTableCell178, this.xrTableCell264, this.xrTableCell282, this.xrTableCell318, this.xrTableCell300, this.cAssem_Size1_Thickness_jN, this.xrTableCell187 });
            this.xrTableRow23.Cells.AddRange(new XRTableCell[] { this.xrTableCell188, this.xrTableCell265, this.xrTableCell283, this.xrTableCell319, this.xrTableCell301, this.cAssem_Size2_Breadth_jY, this.xrTableCell195 });
            this.xrTableRow24.Cells.AddRange(new XRTableCell[] { this.xrTableCell196, this.xrTableCell266, this.xrTableCell284, this.xrTableCell320, this.xrTableCell302, this.cAssem_Size2_Breadth_jN, this.xrTableCell205 });
            this.xrTableRow26.Cells.AddRange(new XRTableCell[] { this.xrTableCell206, this.xrTableCell267, this.xrTableCell285, this.xrTableCell321, this.xrTableCell303, this.cAssem_Size2_Length_jY, this.xrTableCell213 });
            this.xrTableRow27.Cells.AddRange(new XRTableCell[] { this.xrTableCell215, this.xrTableCell268, this.xrTableCell286, this.xrTableCell322, this.xrTableCell304, this.cAssem_Size2_Length_jN, this.xrTableCell222 });
            this.xrTableRow28.Cells.AddRange(new XRTableCell[] { this.xrTableCell223, this.xrTableCell269, this.xrTableCell287, this.xrTableCell323, this.xrTableCell305, this.cAssem_Size2_Thickness_jY, this.xrTableCell230 });
            this.xrTableRow29.Cells.AddRange(new XRTableCell[] { this.xrTableCell231, this.xrTableCell270, this.xrTableCell288, this.xrTableCell324, this.xrTableCell306, this.cAssem_Size2_Thickness_jN, this.xrTableCell238 });
            this.xrTableRow30.Cells.AddRange(new XRTableCell[] { this.xrTableCell239, this.xrTableCell271, this.xrTableCell240, this.cAssem_Line, this.cAssem_Line_jY, this.xrTableCell246 });
            this.xrTableRow31.Cells.AddRange(new XRTableCell[] { this.xrTableCell247, this.xrTableCell272, this.xrTableCell248, this.xrTableCell252, this.cAssem_Line_jN, this.xrTableCell254 });
            this.xrTableRow32.Cells.AddRange(new XRTableCell[] { this.xrTableCell105, this.xrTableCell111, this.cHeat_LookY, this.xrTableCell124, this.cHeat_Look_jY, this.xrTableCell127 });
            this.xrTableRow33.Cells.AddRange(new XRTableCell[] { this.xrTableCell132, this.xrTableCell133, this.cHeat_LookN, this.xrTableCell141, this.cHeat_Look_jN, this.xrTableCell147, this.cAssem_Size1_Breadth, this.xrTableCell128, this.cAssem_Size1_Length, this.xrTableCell136, this.cAssem_Size1_Thickness, this.xrTableCell185, this.cAssem_Size2_Breadth, this.xrTableCell201, this.cAssem_Size2_Length, this.xrTableCell220, this.cAssem_Size2_Thickness, this.xrTableCell236, this.xrTableCell19, this.xrTableCell29 });
            this.xrTable2.Rows.AddRange(new XRTableRow[] { this.xrTableRow6 });
            this.xrTable20.Rows.AddRange(new XRTableRow[] { this.xrTableRow15, this.xrTableRow52, this.xrTableRow16, this.xrTableRow57, this.xrTableRow56, this.xrTableRow25, this.xrTableRow4, this.xrTableRow51, this.xrTableRow1, this.xrTableRow14, this.xrTableRow11, this.xrTableRow53, this.xrTableRow2, this.xrTableRow5, this.xrTableRow3 });
            this.xrTable3.Rows.AddRange(new XRTableRow[] { this.xrTableRow7, this.xrTableRow8 });
            this.xrTable4.Rows.AddRange(new XRTableRow[] { this.xrTableRow9, this.xrTableRow10, this.xrTableRow12, this.xrTableRow13, this.xrTableRow17, this.xrTableRow18, this.xrTableRow20, this.xrTableRow19, this.xrTableRow21, this.xrTableRow22, this.xrTableRow23, this.xrTableRow24, this.xrTableRow26, this.xrTableRow27, this.xrTableRow28, this.xrTableRow29, this.xrTableRow30, this.xrTableRow31 });
            this.xrTable5.Rows.AddRange(new XRTableRow[] { this.xrTableRow32, this.xrTableRow33 });
            this.Detail.Controls.AddRange(new XRControl[] { this.xrTable1, this.xrTable2, this.xrTable20, this.xrTable3, this.xrTable4, this.xrTable5 });
            this.Bands.AddRange(new Band[] { this.TopMargin, this.ReportHeader, this.PageHeader, this.Detail, this.ReportFooter, this.BottomMargin });
        }
    }
}
