/*
 * Fills a DevExpress acceptance-inspection report for one purchase receipt line, which the caller
 * passes in as a DataRow. The constructor reads the inspection master key and the receipt keys
 * from that row and loads the inspection rows through AcceptanceInspectionMstTable. It then
 * appends two receipt-key columns and calls RefreshData. RefreshData queries product, date, lot,
 * quantity and inspector data with a joined SQL statement and writes them into the header cells.
 * When an inspection key exists, it walks the inspection rows and fills numbered measurement cells
 * and paired Y/N mark cells. SetCheckBox and SetTextBox find cells by their name strings, so the
 * designer cell names form a contract with this code.
 */
using System;
using System.Data;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Printing;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.Xpf.Core;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport11 : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Data access object built in the constructor over the shared GVar.Db connection; the
        /// constructor uses it once to load the inspection rows into m_dtTable.
        /// </summary>
        private J3Main.DbObject.AcceptanceInspectionMstTable m_dbMst;
        /// <summary>
        /// Receipt line the report was built for, kept as passed in; it must carry accept_ins_midx,
        /// midx and seq columns or the constructor fails.
        /// </summary>
        public DataRow m_Row;
        /// <summary>
        /// Inspection master key held as text, because LoadDataTable takes a string; "-1" marks a
        /// line with no inspection, and RefreshData checks for that exact value to skip the
        /// inspection section.
        /// </summary>
        private string m_sAcc_Midx;
        /// <summary>
        /// Receipt master and sequence numbers; RefreshData splices them into its WHERE clause to
        /// pick exactly one buy_d line.
        /// </summary>
        private int m_iBuy_Midx;
        private int m_iBuy_Seq;
        /// <summary>
        /// Container that Dispose releases when it is non-null.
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
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell143;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell112;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell113;
        /// <summary>
        /// SetTextBox looks these cells up by the names "cWidth" plus a row number, as are cHeight1
        /// to cHeight3, so renaming them in the designer breaks the fill without a compile error.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cWidth1;
        private DevExpress.XtraReports.UI.XRTableCell cWidth2;
        private DevExpress.XtraReports.UI.XRTableCell cWidth3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell117;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow16;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell160;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell161;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell162;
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
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell120;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell121;
        private DevExpress.XtraReports.UI.XRTableCell cHeight1;
        private DevExpress.XtraReports.UI.XRTableCell cHeight2;
        private DevExpress.XtraReports.UI.XRTableCell cHeight3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell125;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow57;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell170;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell171;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell172;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell174;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell175;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell176;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell177;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell178;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell179;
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
        /// Y/N pairs looked up by name in SetCheckBox: the numbered ones carry per-row appearance
        /// marks and the unnumbered ones carry the first row's judgments; each pair must keep the
        /// same prefix with a Y and an N suffix.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cAppear1Y;
        private DevExpress.XtraReports.UI.XRTableCell cAppear2Y;
        private DevExpress.XtraReports.UI.XRTableCell cAppear3Y;
        private DevExpress.XtraReports.UI.XRTableCell cAppearY;
        private DevExpress.XtraReports.UI.XRTableCell cAppear1N;
        private DevExpress.XtraReports.UI.XRTableCell cAppear2N;
        private DevExpress.XtraReports.UI.XRTableCell cAppear3N;
        private DevExpress.XtraReports.UI.XRTableCell cAppearN;
        private DevExpress.XtraReports.UI.XRTableCell cWidthY;
        private DevExpress.XtraReports.UI.XRTableCell cWidthN;
        private DevExpress.XtraReports.UI.XRTableCell cHeightY;
        private DevExpress.XtraReports.UI.XRTableCell cHeightN;
        private DevExpress.XtraReports.UI.XRTableCell cQty1;
        /// <summary>
        /// Starts as an empty table so the field is never null, but the constructor replaces it
        /// with the loaded inspection rows before RefreshData reads it.
        /// </summary>
        private DataTable m_dtTable = new DataTable();

        /// <summary>
        /// Builds the report for one receipt line: it fixes the keys, loads the inspection rows and
        /// fills every cell at once, so the report is ready to print as soon as construction
        /// returns.
        /// </summary>
        public AcceptanceCheckReport11(DataRow _nRow)
        {
            // Creates the bands and cells; it must run first, because RefreshData writes into the
            // cell fields and FindControl searches the control tree this builds.
            InitializeComponent();
            m_dbMst = new J3Main.DbObject.AcceptanceInspectionMstTable(GVar.Db);

            m_Row = _nRow;
            // A positive key is kept as its text, so 57 becomes "57"; zero or a value GMod
            // converts to zero or less becomes "-1". LoadDataTable below is still called with
            // "-1".
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);
            // Row order from this load matters: RefreshData numbers rows from 1 in this order and
            // takes the judgment fields only from the first row.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            // The direct (int) cast unboxes, so unlike the GMod conversion above it needs the midx
            // and seq values stored as Int32; any other boxed type or DBNull throws
            // InvalidCastException here.
            DataColumn buyMidx = new DataColumn("buy_midx", typeof(int));
            buyMidx.DefaultValue = (int)m_Row["midx"];
            // Adds the column with the receipt key as its DefaultValue, so rows added to this
            // table carry the receipt line they belong to.
            m_dtTable.Columns.Add(buyMidx);

            DataColumn buySeq = new DataColumn("buy_seq", typeof(int));
            buySeq.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(buySeq);

            // Called last, after the table is loaded and extended, so the data it reads is
            // complete.
            RefreshData();
        }

        /// <summary>
        /// Fills the report in two stages: header cells from one SQL row keyed by the receipt line,
        /// then, only if an inspection key exists, the measurement and judgment cells from
        /// m_dtTable.
        /// </summary>
        private void RefreshData()
        {
            string sSql = string.Empty;
            // Aliases pname and charge are the names read back below; changing an alias means
            // changing the matching indexer.
            sSql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            sSql += " FROM buy_m as m ";
            sSql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sSql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            // The product join is INNER, so a receipt line with no product row returns nothing and
            // the header cells keep their designer text. The inspection and employee joins are
            // LEFT, so a line with no inspection record or no matching creator employee still
            // returns its row, with an empty charge.
            sSql += " LEFT JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            sSql += " LEFT JOIN employees AS e ON i.data_creator = e.code ";
            // The keys are ints turned to text, so only digits and an optional minus sign reach
            // the SQL text.
            sSql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sSql += "   AND d.seq=" + m_iBuy_Seq.ToString();
            DataRow resultRow = GVar.Db.GetDataRow(sSql);
            // With no matching row the header cells keep their designer text, and the method still
            // goes on to the inspection section.
            if(resultRow != null)
            {
                cPname.Text = resultRow["pname"].ToString();
                cNorm.Text = resultRow["norm"].ToString();
                cQty1.Text = resultRow["qty"].ToString();
                cCharge.Text = resultRow["charge"].ToString();
                // Convert.ToDateTime throws on a DBNull dealdate, so the receipt date must be
                // filled; the output is a zero-padded year-month-day string.
                cCheckDate.Text = Convert.ToDateTime(resultRow["dealdate"]).ToString("yyyy-MM-dd");
                cLot_Num.Text = resultRow["lot_num"].ToString();
            }

            // No inspection record: stop here, so the mark and measurement cells keep their
            // designer text instead of showing empty marks.
            if (m_sAcc_Midx == "-1") { return; }

            // Row counter that forms the cell names: the first row fills cAppear1, cWidth1 and
            // cHeight1, the second fills the cells with 2, and so on. The layout has numbered
            // cells only for 1 to 3, so a fourth row would ask for names with no matching cell.
            int i = 1;
            foreach (DataRow r in m_dtTable.Rows)
            {
                // The (bool) cast requires appearance_check to hold a boolean; DBNull throws
                // InvalidCastException.
                SetCheckBox("cAppear" + i.ToString(), (bool)r["appearance_check"]);
                // Width and height go through SetTextBox, so they show as formatted numbers rather
                // than the raw column text.
                SetTextBox("cWidth" + i.ToString(), r["basesize_width"].ToString());
                SetTextBox("cHeight" + i.ToString(), r["basesize_height"].ToString());

                // Judgments, overall result and publication fields exist once per inspection, so
                // they come only from the first row; the same columns on later rows are ignored.
                if (i == 1)
                {
                    // The unnumbered prefixes resolve to cAppearY/N, cWidthY/N, cHeightY/N and
                    // cResultY/N, the overall judgment pairs.
                    SetCheckBox("cAppear", (bool)r["judg_appearance_check"]);
                    SetCheckBox("cWidth", (bool)r["judg_basesize_width"]);
                    SetCheckBox("cHeight", (bool)r["judg_basesize_height"]);
                    SetCheckBox("cResult", (bool)r["result"]);

                    // As with dealdate, a DBNull PubDate makes Convert.ToDateTime throw, which
                    // stops the fill partway through.
                    cPubDate.Text = Convert.ToDateTime(r["PubDate"]).ToString("yyyy-MM-dd");
                    cPublisher.Text = r["Publisher"].ToString();
                    cPubNum.Text = r["PubNum"].ToString();
                }

                i++;
            }
        }

        /// <summary>
        /// Shows a boolean as a pair of boxes: it appends "Y" and "N" to the prefix, so "cResult"
        /// targets cResultY and cResultN. True fills the Y box and clears the N box, false does the
        /// reverse, so exactly one box in the pair is filled.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            // The recursive search (true) reaches cells nested inside bands, tables and rows. The
            // cast assumes the name belongs to an XRTableCell, and the Text writes below need the
            // lookup to find a cell.
            DevExpress.XtraReports.UI.XRTableCell Y = (DevExpress.XtraReports.UI.XRTableCell)FindControl(sCheckBox + "Y", true);
            DevExpress.XtraReports.UI.XRTableCell N = (DevExpress.XtraReports.UI.XRTableCell)FindControl(sCheckBox + "N", true);

            if (bChkY)
            {
                Y.Text = "■";
                N.Text = "□";
            }
            else
            {
                Y.Text = "□";
                N.Text = "■";
            }
        }

        /// <summary>
        /// Writes a number into the named cell using the custom format "#,###.#": 1234.56 shows as
        /// "1,234.6" and 0.5 as ".5". Because every digit position is optional, a value of 0 shows
        /// as an empty cell.
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            DevExpress.XtraReports.UI.XRTableCell Tcell = (DevExpress.XtraReports.UI.XRTableCell)FindControl(sTextBox, true);
            // The text is converted through GMod.ConvertToDouble before formatting, so what the
            // cell shows for non-numeric or empty input depends on what that conversion returns.
            Tcell.Text = string.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        /// <summary>
        /// Releases the components container only on an explicit dispose, then lets the base report
        /// release its bands and controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
