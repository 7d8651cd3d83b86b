/*
 * Fills a DevExpress report for one purchase line's acceptance inspection. The constructor takes a
 * row carrying midx, seq and accept_ins_midx. It keeps the first two as integer keys and turns the
 * third into a string key that is "-1" when it is not positive. It then loads the inspection rows
 * for that key through the master-table object and calls RefreshData once. RefreshData queries the
 * purchase, product and inspection creator for the header cells; only when an inspection key
 * exists does it walk the loaded rows in order, writing each row's measurements into cells whose
 * names end in its 1-based position, with the first row alone also supplying judgments, result and
 * publication fields.
 */
using System;
using System.Data;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport17 : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Created in the constructor with GVar.Db and used there once, to load the inspection rows
        /// for m_sAcc_Midx into m_dtTable.
        /// </summary>
        private J3Main.DbObject.AcceptanceInspectionMstTable m_dbMst;

        /// <summary>
        /// The purchase-line row passed to the constructor. It must have midx, seq and
        /// accept_ins_midx columns, and midx and seq must hold boxed int values, because the
        /// constructor also unboxes them with (int) casts, which throw on any other type or on
        /// DBNull.
        /// </summary>
        public System.Data.DataRow m_Row = null;

        /// <summary>
        /// Inspection key as text. It stays "-1" unless the row's accept_ins_midx converts to a
        /// positive integer, so 57 gives "57" and 0 gives "-1". RefreshData compares against "-1"
        /// to skip the per-sample section.
        /// </summary>
        private string m_sAcc_Midx = "-1";
        /// <summary>
        /// Purchase master and line numbers taken from the row's midx and seq. RefreshData
        /// concatenates them into its WHERE clause, and because they are int they can only add
        /// digits and a sign to the SQL text.
        /// </summary>
        private int m_iBuy_Midx = 0;
        private int m_iBuy_Seq = 0;

        private System.ComponentModel.IContainer components;
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private PageHeaderBand PageHeader;
        private XRTable xrTable_PF;
        private XRTableRow xrTableRow10;
        private XRTable xrTable1;
        private XRTableRow xrTableRow2;
        private XRTableCell clotsize;
        private XRTableCell xrTableCell2;
        private XRTableCell pf_No;
        /// <summary>
        /// Filled from the first inspection row's Publisher column, together with cPubDate and
        /// cPubNum.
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
        /// Per-sample cells are declared for indices 1 to 3 only. RefreshData builds names such as
        /// cDl_Length2 from a prefix and its loop counter, so only the first three loaded rows have
        /// a matching field.
        /// </summary>
        private XRTableCell cDl_Length1;
        private XRTableCell cDl_Length2;
        private XRTableCell cDl_Length3;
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
        private XRTableCell cDl_Width1;
        private XRTableCell cDl_Width2;
        private XRTableCell cDl_Width3;
        private XRTableCell xrTableCell125;
        private XRTableRow xrTableRow57;
        private XRTableCell xrTableCell170;
        private XRTableCell xrTableCell171;
        private XRTableCell xrTableCell172;
        private XRTableCell xrTableCell174;
        private XRTableCell xrTableCell175;
        private XRTableCell cDfu_Length1;
        private XRTableCell cDfu_Length2;
        private XRTableCell cDfu_Length3;
        private XRTableRow xrTableRow55;
        private XRTableCell xrTableCell134;
        private XRTableCell xrTableCell135;
        private XRTableCell xrTableCell146;
        private XRTableCell xrTableCell136;
        private XRTableCell xrTableCell137;
        private XRTableCell cDfu_Thickness1;
        private XRTableCell cDfu_Thickness2;
        private XRTableCell cDfu_Thickness3;
        private XRTableCell xrTableCell141;
        private XRTableRow xrTableRow58;
        private XRTableCell xrTableCell180;
        private XRTableCell xrTableCell181;
        private XRTableCell xrTableCell182;
        private XRTableCell xrTableCell184;
        private XRTableCell xrTableCell185;
        private XRTableCell cDfd_Length1;
        private XRTableCell cDfd_Length2;
        private XRTableCell cDfd_Length3;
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
        /// Gets the charge column from RefreshData's header query, which is the employee name
        /// matched through the inspection's data_creator.
        /// </summary>
        private XRTableCell cCharge;
        private XRTableCell xrTableCell204;
        /// <summary>
        /// Shows the purchase master's dealdate, not a date from the inspection rows, formatted
        /// yyyy-MM-dd.
        /// </summary>
        private XRTableCell cCheckDate;
        private XRTableCell xrTableCell214;
        /// <summary>
        /// Gets lot_num from buy_d, the purchase line, rather than from the inspection rows.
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
        private XRTableCell cPname;
        private XRTableCell xrTableCell18;
        private XRTableCell cNorm;
        private XRTableCell xrTableCell23;
        /// <summary>
        /// Shows the purchase line's qty. Despite the 1 suffix it is set directly by the header
        /// query, not through the indexed loop.
        /// </summary>
        private XRTableCell cQty1;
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
        /// cResultY and cResultN are the only declared cells sharing the cResult prefix that
        /// RefreshData passes to SetCheckBox with the first row's result value.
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
        private XRTableCell cPubDate;
        private XRTableCell xrTableCell233;
        private XRTableCell xrTableCell234;
        private XRTableCell xrTableCell251;
        private XRTableRow xrTableRow34;
        private XRTableCell xrTableCell235;
        private XRTableCell xrTableCell87;
        private XRTableCell xrTableCell236;
        private XRTableCell xrTableCell237;
        private XRTableCell cResultN;
        private XRTableCell xrTableCell252;
        private XRTableRow xrTableRow36;
        private XRTableCell xrTableCell243;
        private XRTableCell xrTableCell247;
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
        private XRTableCell xrTableCell46;
        /// <summary>
        /// Each check prefix RefreshData uses, such as cAppear1 or cAppear, has a declared Y cell
        /// and N cell here, for example cAppear1Y with cAppear1N.
        /// </summary>
        private XRTableCell cAppear1Y;
        private XRTableCell cAppear2Y;
        private XRTableCell cAppear3Y;
        private XRTableCell cAppearY;
        private XRTableCell cAppear1N;
        private XRTableCell cAppear2N;
        private XRTableCell cAppear3N;
        private XRTableCell cAppearN;
        private XRTableCell cDlY;
        private XRTableCell xrTableCell44;
        private XRTableCell xrTableCell45;
        private XRTableCell cDfuN;
        private XRTableCell cDfdY;
        private XRTableCell cDurabilityY;
        private XRTableCell cDurabilityN;
        /// <summary>
        /// Only index 1 is declared for durability, matching RefreshData setting cDurability1 from
        /// the first row alone.
        /// </summary>
        private XRTableCell cDurability1Y;
        private XRTableCell cDurability1N;
        private XRTableCell xrTableCell57;
        private XRTableCell xrTableCell58;
        private XRTableCell xrTableCell59;
        private XRTableCell xrTableCell60;
        private XRTableCell xrTableCell63;
        private XRTableCell xrTableCell64;
        private XRTableRow xrTableRow13;
        private XRTableCell xrTableCell101;
        private XRTableCell xrTableCell102;
        private XRTableCell xrTableCell103;
        private XRTableCell xrTableCell104;
        private XRTableCell xrTableCell105;
        private XRTableCell xrTableCell126;
        private XRTableCell xrTableCell127;
        private XRTableCell xrTableCell128;
        private XRTableCell xrTableCell129;
        private XRTableCell cDlN;
        private XRTableCell xrTableCell131;
        private XRTableRow xrTableRow18;
        private XRTableCell xrTableCell193;
        private XRTableCell xrTableCell194;
        private XRTableCell xrTableCell195;
        private XRTableCell xrTableCell196;
        private XRTableCell xrTableCell197;
        private XRTableCell xrTableCell198;
        private XRTableCell cDl_Thickness1;
        private XRTableCell cDl_Thickness2;
        private XRTableCell cDl_Thickness3;
        private XRTableCell xrTableCell205;
        private XRTableCell xrTableCell206;
        private XRTableRow xrTableRow21;
        private XRTableCell xrTableCell221;
        private XRTableCell xrTableCell257;
        private XRTableCell xrTableCell258;
        private XRTableCell xrTableCell259;
        private XRTableCell xrTableCell260;
        private XRTableCell xrTableCell261;
        private XRTableCell xrTableCell262;
        private XRTableCell xrTableCell263;
        private XRTableCell xrTableCell264;
        private XRTableCell xrTableCell277;
        private XRTableCell xrTableCell265;
        /// <summary>
        /// cDfuY and cDfuN form the pair for the cDfu judgment prefix. No Dfu width cells are
        /// declared, and RefreshData reads only dfu_length and dfu_thickness for those samples.
        /// </summary>
        private XRTableCell cDfuY;
        private XRTableCell xrTableCell179;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell76;
        private XRTableCell xrTableCell77;
        private XRTableCell xrTableCell78;
        private XRTableCell xrTableCell79;
        private XRTableCell xrTableCell80;
        private XRTableCell xrTableCell93;
        private XRTableCell xrTableCell94;
        private XRTableCell xrTableCell95;
        private XRTableCell xrTableCell96;
        private XRTableCell xrTableCell99;
        private XRTableCell xrTableCell100;
        private XRTableRow xrTableRow5;
        private XRTableCell xrTableCell65;
        private XRTableCell xrTableCell66;
        private XRTableCell xrTableCell67;
        private XRTableCell xrTableCell68;
        private XRTableCell xrTableCell69;
        private XRTableCell xrTableCell70;
        private XRTableCell cDfd_Width1;
        private XRTableCell cDfd_Width2;
        private XRTableCell cDfd_Width3;
        private XRTableCell xrTableCell74;
        private XRTableCell xrTableCell75;
        private XRTableRow xrTableRow20;
        private XRTableCell xrTableCell207;
        private XRTableCell xrTableCell208;
        private XRTableCell xrTableCell209;
        private XRTableCell xrTableCell210;
        private XRTableCell xrTableCell211;
        private XRTableCell xrTableCell212;
        private XRTableCell xrTableCell216;
        private XRTableCell xrTableCell217;
        private XRTableCell xrTableCell218;
        private XRTableCell cDfdN;
        private XRTableCell xrTableCell220;
        private XRTableRow xrTableRow17;
        private XRTableCell xrTableCell132;
        private XRTableCell xrTableCell133;
        private XRTableCell xrTableCell142;
        private XRTableCell xrTableCell145;
        private XRTableCell xrTableCell147;
        private XRTableCell xrTableCell163;
        private XRTableCell cDfd_Thickness1;
        private XRTableCell cDfd_Thickness2;
        private XRTableCell cDfd_Thickness3;
        private XRTableCell xrTableCell191;
        private XRTableCell xrTableCell192;
        private XRTableRow xrTableRow22;
        private XRTableCell xrTableCell266;
        private XRTableCell xrTableCell267;
        private XRTableCell xrTableCell268;
        private XRTableCell xrTableCell269;
        private XRTableCell xrTableCell270;
        private XRTableCell xrTableCell271;
        private XRTableCell xrTableCell272;
        private XRTableCell xrTableCell273;
        private XRTableCell xrTableCell274;
        private XRTableCell xrTableCell275;
        private XRTableCell xrTableCell276;

        /// <summary>
        /// Inspection rows for m_sAcc_Midx, replaced in the constructor by LoadDataTable's result.
        /// Row order decides which indexed cells each row fills, and the buy_midx and buy_seq
        /// columns are appended after loading.
        /// </summary>
        private DataTable m_dtTable = new DataTable();

        public AcceptanceCheckReport17(System.Data.DataRow _nRow)
        {
            // InitializeComponent must run first so that the cell fields exist before RefreshData
            // writes to them.
            InitializeComponent();

            m_dbMst = new DbObject.AcceptanceInspectionMstTable(GVar.Db);

            m_Row = _nRow;

            // When the line has no positive inspection key, the string "-1" is still passed to
            // LoadDataTable below. The rows that call returns are never read, because RefreshData
            // returns before its loop.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            // The two added columns carry the purchase keys as default values. They take midx and
            // seq by direct unboxing rather than through ConvertToInt, so a column that is not
            // int, or holds DBNull, throws here.
            DataColumn Buy_Midx = new DataColumn("buy_midx", typeof(int));
            Buy_Midx.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(Buy_Midx);

            DataColumn Buy_Seq = new DataColumn("buy_seq", typeof(int));
            Buy_Seq.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(Buy_Seq);

            // Runs once. The report shows whatever this call writes into the cells.
            this.RefreshData();
        }

        /// <summary>
        /// Fills the report in two passes: header cells from a single query keyed by m_iBuy_Midx
        /// and m_iBuy_Seq, then sample and judgment cells from m_dtTable, but only when an
        /// inspection key exists.
        /// </summary>
        private void RefreshData()
        {
            string strSQL = string.Empty;

            // The INNER joins mean no row comes back when the line has no product_m record
            // matching its pcode. In that case the header cells keep their designer text.
            strSQL = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            strSQL += " FROM buy_m as m ";
            strSQL += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            strSQL += " INNER JOIN product_m as p ON d.pcode=p.code ";
            // The inspection and employee joins are LEFT, so a line with no inspection record or no
            // matching creator employee still returns its row, with an empty charge.
            strSQL += " LEFT JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            strSQL += " LEFT JOIN employees AS e ON i.data_creator = e.code ";
            // With m_iBuy_Midx 1203 and m_iBuy_Seq 2 the condition reads d.midx=1203 AND d.seq=2,
            // which selects one purchase line.
            strSQL += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            strSQL += "   AND d.seq=" + m_iBuy_Seq.ToString();

            // GetDataRow's result is checked for null before any header cell is written.
            DataRow row = GVar.Db.GetDataRow(strSQL);
            if (row != null)
            {
                this.cPname.Text = row["pname"].ToString();
                this.cNorm.Text = row["norm"].ToString();
                this.cQty1.Text = row["qty"].ToString();
                this.cCharge.Text = row["charge"].ToString();
                // dealdate must hold a non-null value that Convert.ToDateTime accepts. The time
                // part is dropped by the format.
                this.cCheckDate.Text = Convert.ToDateTime(row["dealdate"]).ToString("yyyy-MM-dd");
                this.cLot_Num.Text = row["lot_num"].ToString();
            }

            // Without an inspection key, the per-sample, judgment and publication cells are left
            // untouched.
            if (m_sAcc_Midx == "-1")
                return;

            // i is the 1-based sample position: the first row fills cells ending in 1, the second
            // cells ending in 2, and so on. The counter has no upper limit of its own.
            int i = 1;
            // Rows are read in the order LoadDataTable returned them, so that order decides which
            // sample column each row lands in.
            foreach (DataRow row2 in m_dtTable.Rows)
            {
                // The (bool) unboxing needs appearance_check to hold a non-null boolean. The same
                // holds for every flag read with a (bool) cast below.
                SetCheckBox("cAppear" + i.ToString(), (bool)row2["appearance_check"]);

                // Each measurement is passed as its column's ToString text, so a DBNull value
                // becomes an empty string and numbers keep their default formatting.
                SetTextBox("cDl_Length" + i.ToString(), (row2["dl_length"].ToString()));
                SetTextBox("cDl_Width" + i.ToString(), (row2["dl_width"].ToString()));
                SetTextBox("cDl_Thickness" + i.ToString(), (row2["dl_thickness"].ToString()));
                SetTextBox("cDfu_Length" + i.ToString(), (row2["dfu_length"].ToString()));
                SetTextBox("cDfu_Thickness" + i.ToString(), (row2["dfu_thickness"].ToString()));
                SetTextBox("cDfd_Length" + i.ToString(), (row2["dfd_length"].ToString()));
                SetTextBox("cDfd_Width" + i.ToString(), (row2["dfd_width"].ToString()));
                SetTextBox("cDfd_Thickness" + i.ToString(), (row2["dfd_thickness"].ToString()));

                // Judgment flags, the overall result, durability and publication details are read
                // from the first row only. Later rows with different values do not change them.
                if (i == 1)
                {
                    SetCheckBox("cDurability" + i.ToString(), (bool)row2["durability_check"]);
                    SetCheckBox("cAppear", (bool)row2["judg_appearance_check"]);
                    SetCheckBox("cDl", (bool)row2["judg_dl"]);
                    SetCheckBox("cDfu", (bool)row2["judg_dfu"]);
                    SetCheckBox("cDfd", (bool)row2["judg_dfd"]);
                    SetCheckBox("cDurability", (bool)row2["judg_durability_check"]);
                    SetCheckBox("cResult", (bool)row2["result"]);

                    // PubDate is formatted like the check date, so it too must be non-null and
                    // convertible.
                    this.cPubDate.Text = Convert.ToDateTime(row2["PubDate"]).ToString("yyyy-MM-dd");
                    this.cPublisher.Text = row2["Publisher"].ToString();
                    this.cPubNum.Text = row2["PubNum"].ToString();
                }

                i++;
            }
        }
    }
}
