/*
 * Builds a printed acceptance inspection sheet for one purchase detail line. The constructor reads
 * the inspection index and the buy line's midx and seq from the given row, loads that inspection's
 * sample rows through AcceptanceInspectionMstTable, then calls RefreshData. RefreshData fills the
 * header from a joined SQL query and then walks the sample rows into up to three numbered columns.
 * SetTextBox and SetCheckBox look up designer cells by a name built from a prefix, a sample number
 * and a Y or N suffix, so those strings must match the fields declared at the end of the class.
 * The fields set in the constructor are the only state RefreshData reads, so they must be assigned
 * before it runs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;
using J3Main.DbObject;

namespace J3Main.BaseClasses.Report {
    public partial class AcceptanceCheckReport01 : DevExpress.XtraReports.UI.XtraReport {

        /// <summary>
        /// Built on the shared GVar.Db connection and used only in the constructor to load the
        /// sample rows for one inspection.
        /// </summary>
        private AcceptanceInspectionMstTable m_dbMst;
        /// <summary>
        /// Public, so callers can read the row the report was built from; the constructor reads its
        /// keys once and then works from the fields below.
        /// </summary>
        public DataRow m_Row;

        /// <summary>
        /// Kept as a string because it is passed to LoadDataTable as is and compared with "-1" in
        /// RefreshData.
        /// </summary>
        private string m_sAcc_Midx;
        /// <summary>
        /// Together with m_iBuy_Seq this picks exactly one buy_d line in the header query's WHERE
        /// clause.
        /// </summary>
        private int m_iBuy_Midx;
        private int m_iBuy_Seq;
        /// <summary>
        /// The empty table set here is replaced in the constructor by the result of LoadDataTable.
        /// </summary>
        private DataTable m_dtTable = new DataTable();

        /// <summary>
        /// The row must carry accept_ins_midx, midx and seq. midx and seq are also read with direct
        /// casts further down.
        /// </summary>
        public AcceptanceCheckReport01(DataRow _nRow) {
            // Must run first: it creates the cells that RefreshData and the two Set helpers write
            // to, and FindControl can only find cells that already exist.
            InitializeComponent();

            // The same GVar.Db connection runs the header query in RefreshData.
            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);

            m_Row = _nRow;

            // Values of zero or below become the string "-1", which RefreshData checks so it can
            // skip the sample and judgment section for a line with no inspection record.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            // These two values are read through GMod.ConvertToInt and are used only to build the
            // header query.
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq  = GMod.ConvertToInt(m_Row["seq"]);

            // This runs even when the index is "-1". Rows loaded in that case are never shown,
            // because RefreshData returns before the sample loop.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);
             
            // buy_midx 추가
            DataColumn BuyCol = new DataColumn("buy_midx", typeof(int));
            // A direct unboxing cast needs the stored value to be exactly Int32. DBNull or another
            // numeric type throws here, while the fields above go through GMod.ConvertToInt.
            BuyCol.DefaultValue = (int)m_Row["midx"];
            // Each new column is typed int, so its DefaultValue has to be an Int32, which the cast
            // above supplies.
            m_dtTable.Columns.Add(BuyCol);

            // Buy_Seq 추가
            DataColumn SeqCol = new DataColumn("buy_seq", typeof(int));
            // Uses the same unboxing cast as midx, so seq must also be stored as Int32.
            SeqCol.DefaultValue = (int)m_Row["seq"];
            // Both columns are added after the load, so they are attached to whatever table
            // LoadDataTable returned.
            m_dtTable.Columns.Add(SeqCol);

            // Called last because it reads m_sAcc_Midx, the two buy keys and the loaded m_dtTable.
            RefreshData();
        }

        /// <summary>
        /// Fills the header from the buy line first and the inspection samples second. The early
        /// return below depends on this order.
        /// </summary>
        private void RefreshData() {

            // The empty string is replaced at once by the first piece of the query below.
            string sSql = string.Empty;

            // The employee name is aliased to charge so the header cell can read it by that column
            // name.
            sSql  = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            // The buy master row supplies dealdate, and the detail row supplies lot_num and qty.
            sSql += " FROM buy_m as m ";
            sSql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            // This is an inner join, so a detail line whose pcode has no product_m row returns
            // nothing, and the whole header then keeps its designer text.
            sSql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            // The outer joins still return the buy line when it has no inspection record or that
            // record's creator is not found in employees. The charge cell is then left empty.
            sSql += " LEFT JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            sSql += " LEFT JOIN employees AS e ON i.data_creator = e.code ";
            // Both values are ints turned into text with ToString, so the clause holds plain
            // numbers. For example, midx 120 and seq 3 give "WHERE d.midx=120 AND d.seq=3".
            sSql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sSql += "   AND d.seq=" + m_iBuy_Seq.ToString();

            // A null result skips the header block, and the sample section below still runs on its
            // own.
            DataRow nDataRow = GVar.Db.GetDataRow(sSql);
            if (nDataRow != null) {
                cPname.Text = nDataRow["pname"].ToString();
                cNorm.Text  = nDataRow["norm"].ToString();
                // The quantity goes only into cQty1; cQty2 is not written anywhere in this code.
                cQty1.Text  = nDataRow["qty"].ToString();

                cCharge.Text   = nDataRow["charge"].ToString();
                // Convert.ToDateTime throws on DBNull, so the deal date must be present whenever
                // the query finds the line.
                cDealDate.Text = Convert.ToDateTime(nDataRow["dealdate"]).ToString("yyyy-MM-dd");
                // ToString turns a DBNull lot number into an empty string, so a missing lot leaves
                // the cell blank.
                cLot_Num.Text  = nDataRow["lot_num"].ToString();
            }

            // This stops before the sample cells, so a line without an inspection prints only the
            // header fields.
            if (m_sAcc_Midx == "-1") return;


            // Starts at 1 because the sample cell names end in 1, 2 or 3, for example cWidth1.
            Int32 iRowIdx = 1;
            // Each row fills one sample column, numbered from 1. Only cells numbered 1 to 3 exist
            // on this report, so a fourth row would look up a cell that is not there and fail when
            // its text is set.
            foreach (DataRow xRow in m_dtTable.Rows) {

                // The unboxing cast to bool throws if the stored value is DBNull.
                SetCheckBox("cAppear" + iRowIdx.ToString(), (bool)xRow["appearance_check"]);
                // SetTextBox parses the ToString text again, so a numeric column keeps its value
                // but not its stored formatting. For example, 12.50 prints as 12.5.
                SetTextBox("cWidth" + iRowIdx.ToString(), xRow["basesize_width"].ToString());
                SetTextBox("cHeight" + iRowIdx.ToString(), xRow["basesize_height"].ToString());
                SetTextBox("cLength" + iRowIdx.ToString(), xRow["basesize_length"].ToString());
                SetTextBox("cTotal" + iRowIdx.ToString(), xRow["heat_total"].ToString());
                SetTextBox("cOver" + iRowIdx.ToString(), xRow["heat_over"].ToString());
                SetTextBox("cAfter" + iRowIdx.ToString(), xRow["after_check"].ToString());
                // The cas_hazard column feeds the cells named cGas1 to cGas3.
                SetTextBox("cGas" + iRowIdx.ToString(), xRow["cas_hazard"].ToString());

                // 첫 행에만
                if (iRowIdx == 1) {
                    // The judgement names carry no sample number, so this call marks the pair
                    // cAppearY and cAppearN. Each call here writes the single judgement column
                    // beside the samples.
                    SetCheckBox("cAppear", (bool)xRow["judg_appearance_check"]);
                    SetCheckBox("cWidth", (bool)xRow["judg_basesize_width"]);
                    SetCheckBox("cHeight", (bool)xRow["judg_basesize_height"]);
                    SetCheckBox("cLength", (bool)xRow["judg_basesize_length"]);
                    SetCheckBox("cTotal", (bool)xRow["judg_heat_total"]);
                    SetCheckBox("cOver", (bool)xRow["judg_heat_over"]);
                    SetCheckBox("cAfter", (bool)xRow["judg_after_check"]);
                    SetCheckBox("cGas", (bool)xRow["judg_cas_hazard"]);
                    // The overall result is drawn the same way, into cResultY and cResultN.
                    SetCheckBox("cResult", (bool)xRow["result"]);

                    // The certificate date is converted the same way and must not be DBNull on the
                    // first row.
                    cPubDate.Text   = Convert.ToDateTime(xRow["PubDate"]).ToString("yyyy-MM-dd");
                    // The publisher and the certificate number are also taken only from the first
                    // sample row; later rows do not overwrite them.
                    cPublisher.Text = xRow["Publisher"].ToString();
                    cPubNum.Text    = xRow["PubNum"].ToString();
                } 

                // The counter rises after both blocks, so the judgement block runs once, for the
                // first row in the table's order.
                iRowIdx++;
            }
        }

        /// <summary>
        /// Marks one of a Y/N cell pair: a filled square on the chosen side and an empty square on
        /// the other. For example, "cAppear1" with true fills cAppear1Y and clears cAppear1N. Both
        /// cells must exist on the report.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY) {
            // The second argument makes the search recursive, which it needs to be because the
            // cells sit inside tables and rows rather than directly on the report.
            XRTableCell nControlY = (XRTableCell)FindControl(sCheckBox + "Y", true);
            XRTableCell nControlN = (XRTableCell)FindControl(sCheckBox + "N", true);
            // Both cells are always written, so a pair never keeps a mark left over from the
            // designer.
            if (bChkY) {
                nControlY.Text = "■";
                nControlN.Text = "□";
            }
            else {
                nControlY.Text = "□";
                nControlN.Text = "■";
            }
        }

        /// <summary>
        /// The value is parsed and re-formatted rather than copied, so the number of decimals shown
        /// does not follow the source text.
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue) {
            // Uses the same recursive lookup as SetCheckBox; the name must match a designer cell
            // exactly, for example "cTotal2".
            XRTableCell nControl = (XRTableCell)FindControl(sTextBox, true);
            // The custom format drops a zero entirely, so 0 prints as an empty cell, 0.5 as ".5"
            // and 1234.56 as "1,234.6".
            nControl.Text = string.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        /// <summary>
        /// Frees the designer component container along with the report.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // The container is null when the designer created no components, so the check keeps
            // Dispose from being called on null.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // The base call then releases the report's own bands and controls.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Set up by InitializeComponent and released in Dispose above.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// The band and cell fields from here on are created by InitializeComponent. Only the ones
        /// written by name or by FindControl in this class take data.
        /// </summary>
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private PageHeaderBand PageHeader;
        private XRTable xrTable_PF;
        private XRTableRow xrTableRow10;
        private XRTable xrTable1;
        private XRTableRow xrTableRow2;
        private XRTableCell cTitle;
        private XRTableCell xrTableCell2;
        private XRTableCell pf_No;
        /// <summary>
        /// Filled from the Publisher column of the first sample row.
        /// </summary>
        private XRTableCell cPublisher;
        private XRTableCell pf_Tax;
        private XRTable xrTable2;
        private XRTableRow xrTableRow6;
        private XRTableCell xrTableCell5;
        private XRTableCell xrTableCell6;
        private XRTableCell xrTableCell7;
        private XRTableCell xrTableCell8;
        private XRTableCell xrTableCell9;
        private XRTableCell xrTableCell12;
        private ReportHeaderBand ReportHeader;
        private ReportFooterBand ReportFooter;
        private XRTableCell cLogo;
        private XRTableRow xrTableRow14;
        private XRTableCell cmethod;
        private XRLabel xrLabel5;
        private XRTable xrTable20;
        private XRTableRow xrTableRow15;
        private XRTableCell xrTableCell40;
        private XRTableCell xrTableCell41;
        private XRTableCell xrTableCell154;
        private XRTableCell xrTableCell155;
        private XRTableCell xrTableCell156;
        private XRTableCell xrTableCell157;
        private XRTableCell xrTableCell158;
        private XRTableCell xrTableCell159;
        private XRTableRow xrTableRow52;
        private XRTableCell xrTableCell91;
        private XRTableCell xrTableCell110;
        private XRTableCell xrTableCell113;
        /// <summary>
        /// Sample columns 1 to 3 for the width measurement, filled by SetTextBox("cWidth" + n) in
        /// the order the rows are read.
        /// </summary>
        private XRTableCell cWidth1;
        private XRTableCell cWidth2;
        private XRTableCell cWidth3;
        private XRTableCell xrTableCell117;
        private XRTableRow xrTableRow16;
        private XRTableCell xrTableCell160;
        private XRTableCell xrTableCell161;
        private XRTableCell xrTableCell162;
        private XRTableCell xrTableCell164;
        private XRTableCell xrTableCell165;
        private XRTableCell xrTableCell166;
        private XRTableCell xrTableCell167;
        private XRTableCell xrTableCell168;
        private XRTableCell xrTableCell169;
        private XRTableRow xrTableRow53;
        private XRTableCell xrTableCell118;
        private XRTableCell xrTableCell119;
        private XRTableCell xrTableCell144;
        private XRTableCell xrTableCell120;
        private XRTableCell xrTableCell121;
        /// <summary>
        /// Height samples follow the same numbering, so the row order decides which column each
        /// sample lands in.
        /// </summary>
        private XRTableCell cHeight1;
        private XRTableCell cHeight2;
        private XRTableCell cHeight3;
        private XRTableCell xrTableCell125;
        private XRTableRow xrTableRow57;
        private XRTableCell xrTableCell170;
        private XRTableCell xrTableCell171;
        private XRTableCell xrTableCell172;
        private XRTableCell xrTableCell174;
        private XRTableCell xrTableCell175;
        private XRTableCell xrTableCell176;
        private XRTableCell xrTableCell177;
        private XRTableCell xrTableCell178;
        private XRTableCell xrTableCell179;
        private XRTableRow xrTableRow55;
        private XRTableCell xrTableCell134;
        private XRTableCell xrTableCell135;
        private XRTableCell xrTableCell146;
        private XRTableCell xrTableCell136;
        private XRTableCell xrTableCell137;
        /// <summary>
        /// Length samples, filled from basesize_length.
        /// </summary>
        private XRTableCell cLength1;
        private XRTableCell cLength2;
        private XRTableCell cLength3;
        private XRTableCell xrTableCell141;
        private XRTableRow xrTableRow58;
        private XRTableCell xrTableCell180;
        private XRTableCell xrTableCell181;
        private XRTableCell xrTableCell182;
        private XRTableCell xrTableCell184;
        private XRTableCell xrTableCell185;
        private XRTableCell xrTableCell186;
        private XRTableCell xrTableCell187;
        private XRTableCell xrTableCell188;
        private XRTableCell xrTableCell189;
        private XRTableRow xrTableRow11;
        private XRTableCell xrTableCell37;
        private XRTableCell xrTableCell38;
        private XRTableCell xrTableCell42;
        private XRTableCell xrTableCell43;
        private XRTableCell xrTableCell47;
        private XRTableRow xrTableRow12;
        private XRTableCell xrTableCell49;
        private XRTableCell xrTableCell50;
        private XRTableCell xrTableCell51;
        private XRTableCell xrTableCell52;
        private XRTableCell xrTableCell55;
        private XRTableCell xrTableCell56;
        private XRTableRow xrTableRow17;
        private XRTableCell xrTableCell65;
        private XRTableCell xrTableCell66;
        private XRTableCell xrTableCell67;
        private XRTableCell xrTableCell68;
        /// <summary>
        /// The third overheating sample column; with cOver1 and cOver2 it receives heat_over.
        /// </summary>
        private XRTableCell cOver3;
        private XRTableCell xrTableCell72;
        private XRTableRow xrTableRow13;
        private XRTableCell xrTableCell57;
        private XRTableCell xrTableCell58;
        private XRTableCell xrTableCell59;
        private XRTableCell xrTableCell60;
        private XRTableCell xrTableCell63;
        private XRTableCell xrTableCell64;
        private XRTableRow xrTableRow18;
        private XRTableCell xrTableCell73;
        private XRTableCell xrTableCell74;
        private XRTableCell xrTableCell75;
        private XRTableCell xrTableCell76;
        private XRTableCell cAfter3;
        private XRTableCell xrTableCell80;
        private XRTableRow xrTableRow20;
        private XRTableCell xrTableCell93;
        private XRTableCell xrTableCell94;
        private XRTableCell xrTableCell95;
        private XRTableCell xrTableCell96;
        private XRTableCell xrTableCell99;
        private XRTableCell xrTableCell100;
        private XRTableRow xrTableRow56;
        private XRTableCell xrTableCell148;
        private XRTableCell xrTableCell149;
        private XRTableCell xrTableCell150;
        private XRTableCell xrTableCell151;
        private XRTableCell xrTableCell11;
        private XRTableCell xrTableCell39;
        private XRTableCell xrTableCell152;
        private XRTableCell xrTableCell153;
        private XRTableCell xrTableCell26;
        private XRTableRow xrTableRow27;
        private XRTableCell xrTableCell30;
        private XRTableCell xrTableCell224;
        private XRTableCell cSign1;
        private XRTableCell cSign2;
        private XRTableRow xrTableRow26;
        private XRTableCell xrTableCell225;
        private XRTableCell xrTableCell229;
        private XRTableCell xrTableCell28;
        private XRTableCell xrTableCell230;
        private XRTableRow xrTableRow25;
        private XRTableCell xrTableCell202;
        /// <summary>
        /// Takes the employee name from the header query and is left empty when the outer joins
        /// find no match.
        /// </summary>
        private XRTableCell cCharge;
        private XRTableCell xrTableCell204;
        /// <summary>
        /// Shows the master deal date in yyyy-MM-dd form, for example 2-Mar of a given year as
        /// "-03-02" after the year.
        /// </summary>
        private XRTableCell cDealDate;
        private XRTableCell xrTableCell214;
        /// <summary>
        /// Receives lot_num straight from the detail line.
        /// </summary>
        private XRTableCell cLot_Num;
        private XRTableCell xrTableCell223;
        private XRTable hline_header_top;
        private XRTableRow line_top;
        private XRTableCell xrTableCell222;
        private XRPictureBox piclogo;
        private XRLabel xrLabel6;
        private XRTable vline_header_left;
        private XRTableRow xrTableRow1;
        private XRTableCell xrTableCell3;
        private XRTable vline_detail_right;
        private XRTableRow xrTableRow28;
        private XRTableCell xrTableCell35;
        private XRTable vline_detail_left;
        private XRTableRow xrTableRow24;
        private XRTableCell xrTableCell34;
        private XRTable xrTable4;
        private XRTableRow xrTableRow19;
        private XRTableCell xrTableCell32;
        private XRTable xrTable3;
        private XRTableRow xrTableRow9;
        private XRTableCell xrTableCell31;
        private XRTable hline_pgheader_top;
        private XRTableRow xrTableRow8;
        private XRTableCell xrTableCell29;
        private XRTableRow xrTableRow4;
        private XRTableCell xrTableCell13;
        /// <summary>
        /// Product name from product_m, matched through the detail line's pcode.
        /// </summary>
        private XRTableCell cPname;
        private XRTableCell xrTableCell18;
        /// <summary>
        /// Product norm from the same product_m row.
        /// </summary>
        private XRTableCell cNorm;
        private XRTableCell xrTableCell23;
        /// <summary>
        /// Declared alongside cQty1 but not written by RefreshData.
        /// </summary>
        private XRTableCell cQty2;
        private XRTableCell xrTableCell25;
        private XRTable vline_header_right;
        private XRTableRow xrTableRow3;
        private XRTableCell xrTableCell4;
        private XRTable hline_footer_bottom;
        private XRTableRow xrTableRow31;
        private XRTableCell xrTableCell82;
        private XRTable vline_footer_right;
        private XRTableRow xrTableRow30;
        private XRTableCell xrTableCell81;
        private XRTable vline_footer_left;
        private XRTableRow xrTableRow29;
        private XRTableCell xrTableCell36;
        private XRTableCell xrTableCell33;
        /// <summary>
        /// Together with cResultN this is the pair drawn by SetCheckBox("cResult", ...) from the
        /// result column.
        /// </summary>
        private XRTableCell cResultY;
        private XRTableCell xrTableCell249;
        private XRTableRow xrTableRow32;
        private XRTableCell xrTableCell88;
        private XRTableCell xrTableCell83;
        private XRTableCell xrTableCell90;
        private XRTableCell xrTableCell92;
        private XRTableCell xrTableCell228;
        private XRTableCell xrTableCell250;
        private XRTableRow xrTableRow33;
        private XRTableCell xrTableCell231;
        private XRTableCell xrTableCell84;
        /// <summary>
        /// Receives the first sample row's PubDate in yyyy-MM-dd form.
        /// </summary>
        private XRTableCell cPubDate;
        private XRTableCell xrTableCell233;
        private XRTableCell xrTableCell234;
        private XRTableCell xrTableCell251;
        private XRTableRow xrTableRow34;
        private XRTableCell xrTableCell235;
        private XRTableCell xrTableCell87;
        private XRTableCell xrTableCell236;
        private XRTableCell xrTableCell237;
        /// <summary>
        /// The N half of the overall result pair; it gets the filled square when result is false.
        /// </summary>
        private XRTableCell cResultN;
        private XRTableCell xrTableCell252;
        private XRTableRow xrTableRow36;
        private XRTableCell xrTableCell243;
        private XRTableCell xrTableCell247;
        /// <summary>
        /// Receives the PubNum text of the first sample row unchanged.
        /// </summary>
        private XRTableCell cPubNum;
        private XRTableCell xrTableCell245;
        private XRTableCell xrTableCell242;
        private XRTableCell xrTableCell253;
        private XRTableRow xrTableRow35;
        private XRTableCell xrTableCell239;
        private XRTableCell xrTableCell248;
        private XRTableCell xrTableCell240;
        private XRTableCell xrTableCell241;
        private XRTableCell xrTableCell246;
        private XRTableCell xrTableCell254;
        private XRTable hline_footer_top;
        private XRTableRow xrTableRow23;
        private XRTableCell xrTableCell256;
        private XRTableRow xrTableRow51;
        private XRTableCell xrTableCell108;
        private XRTableCell xrTableCell106;
        private XRTableCell xrTableCell107;
        private XRTableCell xrTableCell86;
        private XRTableCell xrTableCell109;
        private XRTableCell xrTableCell89;
        private XRTableCell xrTableCell111;
        private XRTableCell xrTableCell85;
        private XRTableCell xrTableCell143;
        private XRTableCell xrTableCell112;
        private XRTableCell cTotal3;
        /// <summary>
        /// For sample 1, SetCheckBox("cAppear1", ...) marks this cell or cAppear1N; samples 2 and 3
        /// use the cells that follow.
        /// </summary>
        private XRTableCell cAppear1Y;
        private XRTableCell cAppear2Y;
        private XRTableCell cAppear3Y;
        /// <summary>
        /// The appearance judgement pair written only from the first row, with cAppearN.
        /// </summary>
        private XRTableCell cAppearY;
        private XRTableCell cAppear1N;
        private XRTableCell cAppear2N;
        private XRTableCell cAppear3N;
        private XRTableCell cAppearN;
        /// <summary>
        /// The judgement pairs for width, height, length, total, overheating and after-check
        /// follow, one Y and one N each, matching the names built in RefreshData.
        /// </summary>
        private XRTableCell cWidthY;
        private XRTableCell cWidthN;
        private XRTableCell cHeightY;
        private XRTableCell cHeightN;
        private XRTableCell cLengthY;
        private XRTableCell cLengthN;
        private XRTableCell cTotalY;
        private XRTableCell cTotalN;
        private XRTableCell cOverY;
        private XRTableCell cOverN;
        private XRTableCell cAfterY;
        private XRTableCell cAfterN;
        /// <summary>
        /// The only quantity cell that RefreshData fills, from buy_d.qty.
        /// </summary>
        private XRTableCell cQty1;
        private XRTableCell cTotal2;
        private XRTableCell xrTableCell128;
        private XRTableCell xrTableCell98;
        private XRTableCell cOver1;
        private XRTableCell cOver2;
        private XRTableCell xrTableCell129;
        private XRTableCell xrTableCell102;
        private XRTableCell cAfter1;
        private XRTableCell cAfter2;
        private XRTableCell xrTableCell131;
        private XRTableCell xrTableCell104;
        /// <summary>
        /// First of the three heat_total sample cells, matched by the name "cTotal1".
        /// </summary>
        private XRTableCell cTotal1;
        private XRTableRow xrTableRow5;
        private XRTableCell xrTableCell132;
        private XRTableCell xrTableCell133;
        private XRTableCell xrTableCell142;
        private XRTableCell xrTableCell145;
        /// <summary>
        /// Gas hazard sample cells, filled from cas_hazard for samples 1 to 3.
        /// </summary>
        private XRTableCell cGas1;
        private XRTableCell cGas2;
        private XRTableCell cGas3;
        /// <summary>
        /// With cGasN this is the gas hazard judgement pair, written from judg_cas_hazard on the
        /// first row.
        /// </summary>
        private XRTableCell cGasY;
        private XRTableCell xrTableCell190;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell191;
        private XRTableCell xrTableCell192;
        private XRTableCell xrTableCell193;
        private XRTableCell xrTableCell194;
        private XRTableCell xrTableCell195;
        private XRTableCell xrTableCell196;
        private XRTableCell xrTableCell197;
        /// <summary>
        /// The N half of the gas hazard pair; SetCheckBox needs both halves to exist or setting its
        /// text fails.
        /// </summary>
        private XRTableCell cGasN;
        private XRTableCell xrTableCell199;

    }
}
