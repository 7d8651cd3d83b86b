/*
 * Prints an acceptance inspection sheet for one purchase line as a DevExpress report, and fills it
 * completely during construction. The constructor reads the inspection key, the purchase master
 * index and the line sequence from the given row. It then loads the inspection rows into m_dtTable
 * through AcceptanceInspectionMstTable and calls RefreshData. RefreshData reads the header fields
 * with one SQL query through GVar.Db and writes each inspection row into numbered cells through
 * SetTextBox and SetCheckBox, which find cells by their Name strings. InitializeComponent builds
 * the tree of bands, tables, rows and cells under those names, and it has to run before any
 * lookup.
 */
using System;
using System.ComponentModel;
using System.Data;
using DevExpress.XtraReports.UI;
using J3Main.DbObject;

namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport02 : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Inspection table access built on the shared GVar.Db. The shown code uses it once, for
        /// LoadDataTable in the constructor.
        /// </summary>
        AcceptanceInspectionMstTable m_dbMst;
        /// <summary>
        /// Purchase line row handed to the constructor. It must carry the accept_ins_midx, midx and
        /// seq columns. It is read only in the constructor, so changing it later does not change
        /// the printed cells.
        /// </summary>
        public DataRow m_Row;

        /// <summary>
        /// Kept as a string because "-1" is the marker for "no inspection linked". It is also
        /// passed as is to LoadDataTable.
        /// </summary>
        string m_sAcc_Midx;
        /// <summary>
        /// Together with m_iBuy_Seq this selects the single buy_d row in RefreshData's WHERE
        /// clause. Both values come from GMod.ConvertToInt applied to the constructor row.
        /// </summary>
        int m_iBuy_Midx;
        int m_iBuy_Seq;
        /// <summary>
        /// The empty table here is only the starting value. The constructor replaces it with the
        /// result of LoadDataTable, and RefreshData turns each of its rows into one numbered
        /// sample.
        /// </summary>
        DataTable m_dtTable = new DataTable();

        /// <summary>
        /// Nothing in the shown code assigns this container, so Dispose skips it while it stays
        /// null.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// At the end of InitializeComponent the bands are added to Bands in this order: top
        /// margin, report header, page header, detail, report footer, bottom margin.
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
        /// Written directly from the first inspection row's Publisher value, unlike the sample
        /// cells, which are reached by name lookup.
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
        /// The numbered sample cells, such as cThickness1 to cThickness3, are never referenced
        /// through these fields. RefreshData builds their names as a prefix plus the sample number,
        /// so each Name string has to follow that pattern exactly.
        /// </summary>
        private XRTableCell cThickness1;
        private XRTableCell cThickness2;
        private XRTableCell cThickness3;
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
        private XRTableCell cWidth1;
        private XRTableCell cWidth2;
        private XRTableCell cWidth3;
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
        private XRTableCell cMineralWool2;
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
        /// cDensity3 and cTemp703 sit in their own rows of xrTable20, while the first two samples
        /// sit in xrTableRow51. The recursive name lookup finds them wherever they are placed.
        /// </summary>
        private XRTableCell cDensity3;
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
        private XRTableCell cTemp703;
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
        /// cCharge, cCheckDate and cLot_Num are written from the header query in RefreshData, not
        /// from the inspection rows.
        /// </summary>
        private XRTableCell cCharge;
        private XRTableCell xrTableCell204;
        private XRTableCell cCheckDate;
        private XRTableCell xrTableCell214;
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
        /// Each check has a Y/N pair for each sample, such as cAppear1Y and cAppear1N, and an
        /// overall pair without a digit, cAppearY and cAppearN. SetCheckBox appends Y and N to the
        /// prefix, so both names of every pair must exist.
        /// </summary>
        private XRTableCell cAppear1Y;
        private XRTableCell cAppear2Y;
        private XRTableCell cAppear3Y;
        private XRTableCell cAppearY;
        private XRTableCell cAppear1N;
        private XRTableCell cAppear2N;
        private XRTableCell cAppear3N;
        private XRTableCell cAppearN;
        private XRTableCell cThicknessY;
        private XRTableCell cThicknessN;
        private XRTableCell cWidthY;
        private XRTableCell cWidthN;
        private XRTableCell cLengthY;
        private XRTableCell cLengthN;
        private XRTableCell xrTableCell61;
        private XRTableCell xrTableCell62;
        private XRTableCell cDensityY;
        private XRTableCell cDensityN;
        private XRTableCell cTemp70Y;
        private XRTableCell cTemp70N;
        /// <summary>
        /// RefreshData writes the header query's qty value into this cell. The cell lives in the
        /// footer's xrTableRow51.
        /// </summary>
        private XRTableCell cQty1;
        private XRTableCell xrTableCell97;
        private XRTableCell xrTableCell128;
        private XRTableCell xrTableCell98;
        private XRTableCell cDensity1;
        private XRTableCell cDensity2;
        private XRTableCell xrTableCell129;
        private XRTableCell xrTableCell102;
        private XRTableCell cTemp701;
        private XRTableCell cTemp702;
        private XRTableCell xrTableCell131;
        private XRTableCell xrTableCell104;
        private XRTableCell xrTableCell126;
        private XRTableRow xrTableRow5;
        private XRTableCell xrTableCell132;
        private XRTableCell xrTableCell133;
        private XRTableCell xrTableCell142;
        private XRTableCell xrTableCell145;
        private XRTableCell cHotShrink1;
        private XRTableCell cHotShrink2;
        private XRTableCell cHotShrink3;
        /// <summary>
        /// cHotShrinkY sits in xrTableRow5 and its partner cHotShrinkN sits in xrTableRow7. The two
        /// are paired only through their names.
        /// </summary>
        private XRTableCell cHotShrinkY;
        private XRTableCell xrTableCell190;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell191;
        private XRTableCell xrTableCell192;
        private XRTableCell xrTableCell193;
        private XRTableCell xrTableCell194;
        private XRTableCell xrTableCell195;
        private XRTableCell xrTableCell196;
        private XRTableCell xrTableCell197;
        private XRTableCell cHotShrinkN;
        private XRTableCell xrTableCell199;
        private XRTableCell cMineralWool1;
        private XRTableCell xrTableCell201;
        private XRTableCell xrTableCell205;
        private XRTableCell xrTableCell206;
        private XRTableCell xrTableCell207;
        private XRTableCell xrTableCell208;

        /// <summary>
        /// Expects a non-null row. midx and seq are read twice: once through GMod.ConvertToInt for
        /// the query keys, and once by direct unboxing for the added columns.
        /// </summary>
        public AcceptanceCheckReport02(DataRow _nRow)
        {
            // The cells must exist before RefreshData looks them up by name, so this comes first.
            InitializeComponent();

            // This is the same database object that RefreshData later queries for the header
            // fields.
            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);

            m_Row = _nRow;
            // Any value that does not convert to a positive int becomes "-1", which RefreshData
            // treats as "no inspection yet". In that case only the header fields are filled.
            m_sAcc_Midx = (GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1");
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            // The key is passed even when it is "-1". The column additions that follow need this
            // call to return a table object.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            // The purchase master index and line sequence are attached to the loaded table as
            // extra columns. This has to happen after LoadDataTable, because that call replaces
            // the table.
            DataColumn tempColumn = new DataColumn("buy_midx", typeof(System.Int32));
            // These direct (int) unboxings need the row to hold Int32 values in midx and seq. They
            // do not go through GMod.ConvertToInt like the fields above.
            tempColumn.DefaultValue = (int)m_Row["midx"];
            // When a column with a DefaultValue is added to a table that already holds rows,
            // ADO.NET fills those rows with the default. So every loaded inspection row carries
            // the purchase keys: with midx 15 and seq 2, each row gets buy_midx 15 and buy_seq 2.
            m_dtTable.Columns.Add(tempColumn);

            DataColumn tempColumn2 = new DataColumn("buy_seq", typeof(System.Int32));
            tempColumn2.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(tempColumn2);

            // RefreshData is private and runs only here, so the report content is fixed once the
            // constructor returns.
            this.RefreshData();
        }

        /// <summary>
        /// Fills the header from the purchase line, then the sample values and marks from the
        /// inspection rows.
        /// </summary>
        private void RefreshData()
        {
            string sql = string.Empty;

            //제품명, 규격, 일자, 로트번호, 수량, 담당자
            sql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            sql += " FROM buy_m as m ";
            sql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            // The inspection and employee joins are LEFT, so a line with no inspection record or no
            // matching creator employee still returns its row, with an empty charge.
            sql += " LEFT JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            sql += " LEFT JOIN employees AS e ON i.data_creator = e.code ";
            // Both keys are ints taken from the constructor row, so only digits are appended to
            // the query.
            sql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            // With midx 15 and seq 2 the clause reads "WHERE d.midx=15 AND d.seq=2", which is
            // expected to match exactly one purchase line.
            sql += "   AND d.seq=" + m_iBuy_Seq.ToString();

            // Only a single row is used, so midx together with seq has to identify one line.
            DataRow tRow = GVar.Db.GetDataRow(sql);

            // When no row is found, the header cells are left as designed.
            if (tRow != null)
            {
                // ToString turns a DBNull in any of these columns into an empty string, so only
                // the date needs a value to be present.
                cPname.Text = tRow["pname"].ToString();
                cNorm.Text = tRow["norm"].ToString();
                cQty1.Text = tRow["qty"].ToString();
                cCharge.Text = tRow["charge"].ToString();
                // Convert.ToDateTime throws on a DBNull date, so dealdate must be present whenever
                // a row is returned.
                cCheckDate.Text = Convert.ToDateTime(tRow["dealdate"]).ToString("yyyy-MM-dd");
                cLot_Num.Text = tRow["lot_num"].ToString();
            }

            // With no inspection linked, the sample cells and marks keep their designer text.
            // Returning here also avoids the bool casts below.
            if (m_sAcc_Midx == "-1") 
                return;

            // Numbering starts at 1 because the sample cells are named with suffixes 1 to 3. The
            // sheet only has cells for three samples, so this loop expects at most three
            // inspection rows.
            int i = 1;
            
            // With an empty table the loop body never runs and only the header cells are filled.
            // With two inspection rows, the cells with suffixes 1 and 2 are filled, while
            // cThickness3, cAppear3Y and the other third-sample cells stay as designed.
            foreach (System.Data.DataRow dr in m_dtTable.Rows)
            {
                // The direct (bool) casts need non-null bit values. A DBNull here throws instead
                // of printing an empty box.
                this.SetCheckBox("cAppear" + i.ToString(), (bool)dr["appearance_check"]);//육안검사(외관)
                // Each measurement goes through SetTextBox, so it is reformatted there and a zero
                // prints as an empty cell.
                this.SetTextBox("cThickness" + i.ToString(), dr["basesize_thickness"].ToString());//규격이탈(두께)
                this.SetTextBox("cWidth" + i.ToString(), dr["basesize_width"].ToString());//규격이탈(폭)
                this.SetTextBox("cLength" + i.ToString(), dr["basesize_length"].ToString());//규격이탈(길이)
                this.SetTextBox("cDensity" + i.ToString(), dr["density"].ToString());//밀도(겉보기)
                // The prefix "cTemp70" plus the sample number gives cell names like "cTemp701" for
                // sample 1 at 70℃, not a reading of 701.
                this.SetTextBox("cTemp70" + i.ToString(), dr["temp_70"].ToString());//열전도율(70℃)
                this.SetTextBox("cHotShrink" + i.ToString(), dr["hotshrink"].ToString());//가열수축률
               
                // The per-check pass/fail marks, the overall result, the density grade and the
                // certificate fields are taken from the first row only. Values in later rows are
                // not printed.
                if (i == 1)
                {
                    // Without a digit the prefix resolves to the overall pair, cAppearY and
                    // cAppearN, not to a sample pair.
                    this.SetCheckBox("cAppear", (bool)dr["judg_appearance_check"]);//육안검사(외관)
                    this.SetCheckBox("cThickness", (bool)dr["judg_basesize_thickness"]);//규격이탈(두께)
                    this.SetCheckBox("cWidth", (bool)dr["judg_basesize_width"]);//규격이탈(폭)
                    this.SetCheckBox("cLength", (bool)dr["judg_basesize_length"]);//규격이탈(길이)
                    this.SetCheckBox("cDensity", (bool)dr["judg_density"]);//밀도(겉보기)
                    this.SetCheckBox("cTemp70", (bool)dr["judg_temp_70"]);//열전도율(70℃)
                    this.SetCheckBox("cHotShrink", (bool)dr["judg_hotshrink"]);//가열수축률
                    // cResultY and cResultN sit in separate rows of the footer table
                    // vline_footer_left, yet this one call sets both.
                    this.SetCheckBox("cResult", (bool)dr["result"]);//결과

                    // True marks the 100㎏/m³ grade and false marks the 120㎏/m³ grade. Exactly one
                    // box is filled either way.
                    if ((bool)dr["mineralwool_check"] == true)
                    {
                        cMineralWool1.Text = "■ 미네랄울 100㎏/m³";
                        cMineralWool2.Text = "□ 미네랄울 120㎏/m³";
                    }
                    else
                    {
                        cMineralWool1.Text = "□ 미네랄울 100㎏/m³";
                        cMineralWool2.Text = "■ 미네랄울 120㎏/m³";
                    }
                    //cPubDate, cPublisher, cPubNum
                    cPubDate.Text = Convert.ToDateTime(dr["PubDate"]).ToString("yyyy-MM-dd");
                    // Publisher and PubNum go through ToString, so null values print empty. The
                    // PubDate line above throws on a null date, just as dealdate does.
                    cPublisher.Text = dr["Publisher"].ToString();
                    cPubNum.Text = dr["PubNum"].ToString();

                }

                // The counter advances once per row whatever the row holds, so the row order from
                // LoadDataTable decides which sample column each row lands in.
                i++;
            }
        }
        /// <summary>
        /// Sets a Y/N pair of cells named by the prefix plus "Y" and "N". True fills Y and empties
        /// N, and false does the reverse.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            // FindControl is called with true so it searches the cells nested inside tables and
            // bands. The Y and N cells must both exist under these exact names.
            XRTableCell cY = (XRTableCell)(this.FindControl((sCheckBox + "Y"), true));
            // The result of FindControl is cast straight to XRTableCell, so each name must resolve
            // to a table cell and not to another control type.
            XRTableCell cN = (XRTableCell)(this.FindControl((sCheckBox + "N"), true));

            // Both cells are always written, so exactly one of the pair shows the filled mark.
            if (bChkY)
            {
                // "■" marks the chosen side and "□" the other. These two characters are the only
                // values SetCheckBox writes.
                cY.Text = "■";
                cN.Text = "□";
            }
            else
            {
                cY.Text = "□";
                cN.Text = "■";
            }
        }
        /// <summary>
        /// Writes a numeric measurement into the named cell, reformatted so that blanks and zeros
        /// print as empty.
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            // As in SetCheckBox, the name is searched through nested tables and bands and the
            // result is cast to XRTableCell.
            XRTableCell t = (XRTableCell)(this.FindControl(sTextBox, true));

            // The "#,###.#" pattern groups thousands and keeps one decimal, so 1234.56 prints as
            // "1,234.6" and 0.5 as ".5". Because every digit is optional, a zero value prints as
            // an empty cell rather than "0".
            t.Text = String.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        /// <summary>
        /// Follows the standard disposal pattern: the components container is disposed only on an
        /// explicit Dispose call, and base.Dispose runs in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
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
            this.xrTable_PF = new XRTable() { Name = "xrTable_PF" };
            this.xrTableRow10 = new XRTableRow() { Name = "xrTableRow10" };
            this.xrTable1 = new XRTable() { Name = "xrTable1" };
            this.xrTableRow2 = new XRTableRow() { Name = "xrTableRow2" };
            this.cTitle = new XRTableCell() { Name = "cTitle" };
            this.xrTableCell2 = new XRTableCell() { Name = "xrTableCell2" };
            this.pf_No = new XRTableCell() { Name = "pf_No" };
            this.cPublisher = new XRTableCell() { Name = "cPublisher" };
            this.pf_Tax = new XRTableCell() { Name = "pf_Tax" };
            this.xrTable2 = new XRTable() { Name = "xrTable2" };
            this.xrTableRow6 = new XRTableRow() { Name = "xrTableRow6" };
            this.xrTableCell5 = new XRTableCell() { Name = "xrTableCell5" };
            this.xrTableCell6 = new XRTableCell() { Name = "xrTableCell6" };
            this.xrTableCell7 = new XRTableCell() { Name = "xrTableCell7" };
            this.xrTableCell8 = new XRTableCell() { Name = "xrTableCell8" };
            this.xrTableCell9 = new XRTableCell() { Name = "xrTableCell9" };
            this.xrTableCell12 = new XRTableCell() { Name = "xrTableCell12" };
            this.ReportHeader = new ReportHeaderBand() { Name = "ReportHeader" };
            this.ReportFooter = new ReportFooterBand() { Name = "ReportFooter" };
            this.cLogo = new XRTableCell() { Name = "cLogo" };
            this.xrTableRow14 = new XRTableRow() { Name = "xrTableRow14" };
            this.cmethod = new XRTableCell() { Name = "cmethod" };
            this.xrLabel5 = new XRLabel() { Name = "xrLabel5" };
            this.xrTable20 = new XRTable() { Name = "xrTable20" };
            this.xrTableRow15 = new XRTableRow() { Name = "xrTableRow15" };
            this.xrTableCell40 = new XRTableCell() { Name = "xrTableCell40" };
            this.xrTableCell41 = new XRTableCell() { Name = "xrTableCell41" };
            this.xrTableCell154 = new XRTableCell() { Name = "xrTableCell154" };
            this.xrTableCell155 = new XRTableCell() { Name = "xrTableCell155" };
            this.xrTableCell156 = new XRTableCell() { Name = "xrTableCell156" };
            this.xrTableCell157 = new XRTableCell() { Name = "xrTableCell157" };
            this.xrTableCell158 = new XRTableCell() { Name = "xrTableCell158" };
            this.xrTableCell159 = new XRTableCell() { Name = "xrTableCell159" };
            this.xrTableRow52 = new XRTableRow() { Name = "xrTableRow52" };
            this.xrTableCell91 = new XRTableCell() { Name = "xrTableCell91" };
            this.xrTableCell110 = new XRTableCell() { Name = "xrTableCell110" };
            this.xrTableCell113 = new XRTableCell() { Name = "xrTableCell113" };
            this.cThickness1 = new XRTableCell() { Name = "cThickness1" };
            this.cThickness2 = new XRTableCell() { Name = "cThickness2" };
            this.cThickness3 = new XRTableCell() { Name = "cThickness3" };
            this.xrTableCell117 = new XRTableCell() { Name = "xrTableCell117" };
            this.xrTableRow16 = new XRTableRow() { Name = "xrTableRow16" };
            this.xrTableCell160 = new XRTableCell() { Name = "xrTableCell160" };
            this.xrTableCell161 = new XRTableCell() { Name = "xrTableCell161" };
            this.xrTableCell162 = new XRTableCell() { Name = "xrTableCell162" };
            this.xrTableCell164 = new XRTableCell() { Name = "xrTableCell164" };
            this.xrTableCell165 = new XRTableCell() { Name = "xrTableCell165" };
            this.xrTableCell166 = new XRTableCell() { Name = "xrTableCell166" };
            this.xrTableCell167 = new XRTableCell() { Name = "xrTableCell167" };
            this.xrTableCell168 = new XRTableCell() { Name = "xrTableCell168" };
            this.xrTableCell169 = new XRTableCell() { Name = "xrTableCell169" };
            this.xrTableRow53 = new XRTableRow() { Name = "xrTableRow53" };
            this.xrTableCell118 = new XRTableCell() { Name = "xrTableCell118" };
            this.xrTableCell119 = new XRTableCell() { Name = "xrTableCell119" };
            this.xrTableCell144 = new XRTableCell() { Name = "xrTableCell144" };
            this.xrTableCell120 = new XRTableCell() { Name = "xrTableCell120" };
            this.xrTableCell121 = new XRTableCell() { Name = "xrTableCell121" };
            this.cWidth1 = new XRTableCell() { Name = "cWidth1" };
            this.cWidth2 = new XRTableCell() { Name = "cWidth2" };
            this.cWidth3 = new XRTableCell() { Name = "cWidth3" };
            this.xrTableCell125 = new XRTableCell() { Name = "xrTableCell125" };
            this.xrTableRow57 = new XRTableRow() { Name = "xrTableRow57" };
            this.xrTableCell170 = new XRTableCell() { Name = "xrTableCell170" };
            this.xrTableCell171 = new XRTableCell() { Name = "xrTableCell171" };
            this.xrTableCell172 = new XRTableCell() { Name = "xrTableCell172" };
            this.xrTableCell174 = new XRTableCell() { Name = "xrTableCell174" };
            this.xrTableCell175 = new XRTableCell() { Name = "xrTableCell175" };
            this.xrTableCell176 = new XRTableCell() { Name = "xrTableCell176" };
            this.xrTableCell177 = new XRTableCell() { Name = "xrTableCell177" };
            this.xrTableCell178 = new XRTableCell() { Name = "xrTableCell178" };
            this.xrTableCell179 = new XRTableCell() { Name = "xrTableCell179" };
            this.xrTableRow55 = new XRTableRow() { Name = "xrTableRow55" };
            this.xrTableCell134 = new XRTableCell() { Name = "xrTableCell134" };
            this.xrTableCell135 = new XRTableCell() { Name = "xrTableCell135" };
            this.xrTableCell146 = new XRTableCell() { Name = "xrTableCell146" };
            this.xrTableCell136 = new XRTableCell() { Name = "xrTableCell136" };
            this.xrTableCell137 = new XRTableCell() { Name = "xrTableCell137" };
            this.cLength1 = new XRTableCell() { Name = "cLength1" };
            this.cLength2 = new XRTableCell() { Name = "cLength2" };
            this.cLength3 = new XRTableCell() { Name = "cLength3" };
            this.xrTableCell141 = new XRTableCell() { Name = "xrTableCell141" };
            this.xrTableRow58 = new XRTableRow() { Name = "xrTableRow58" };
            this.xrTableCell180 = new XRTableCell() { Name = "xrTableCell180" };
            this.xrTableCell181 = new XRTableCell() { Name = "xrTableCell181" };
            this.xrTableCell182 = new XRTableCell() { Name = "xrTableCell182" };
            this.xrTableCell184 = new XRTableCell() { Name = "xrTableCell184" };
            this.xrTableCell185 = new XRTableCell() { Name = "xrTableCell185" };
            this.xrTableCell186 = new XRTableCell() { Name = "xrTableCell186" };
            this.xrTableCell187 = new XRTableCell() { Name = "xrTableCell187" };
            this.xrTableCell188 = new XRTableCell() { Name = "xrTableCell188" };
            this.xrTableCell189 = new XRTableCell() { Name = "xrTableCell189" };
            this.xrTableRow11 = new XRTableRow() { Name = "xrTableRow11" };
            this.xrTableCell37 = new XRTableCell() { Name = "xrTableCell37" };
            this.xrTableCell38 = new XRTableCell() { Name = "xrTableCell38" };
            this.cMineralWool2 = new XRTableCell() { Name = "cMineralWool2" };
            this.xrTableCell43 = new XRTableCell() { Name = "xrTableCell43" };
            this.xrTableCell47 = new XRTableCell() { Name = "xrTableCell47" };
            this.xrTableRow12 = new XRTableRow() { Name = "xrTableRow12" };
            this.xrTableCell49 = new XRTableCell() { Name = "xrTableCell49" };
            this.xrTableCell50 = new XRTableCell() { Name = "xrTableCell50" };
            this.xrTableCell51 = new XRTableCell() { Name = "xrTableCell51" };
            this.xrTableCell52 = new XRTableCell() { Name = "xrTableCell52" };
            this.xrTableCell55 = new XRTableCell() { Name = "xrTableCell55" };
            this.xrTableCell56 = new XRTableCell() { Name = "xrTableCell56" };
            this.xrTableRow17 = new XRTableRow() { Name = "xrTableRow17" };
            this.xrTableCell65 = new XRTableCell() { Name = "xrTableCell65" };
            this.xrTableCell66 = new XRTableCell() { Name = "xrTableCell66" };
            this.xrTableCell67 = new XRTableCell() { Name = "xrTableCell67" };
            this.xrTableCell68 = new XRTableCell() { Name = "xrTableCell68" };
            this.cDensity3 = new XRTableCell() { Name = "cDensity3" };
            this.xrTableCell72 = new XRTableCell() { Name = "xrTableCell72" };
            this.xrTableRow13 = new XRTableRow() { Name = "xrTableRow13" };
            this.xrTableCell57 = new XRTableCell() { Name = "xrTableCell57" };
            this.xrTableCell58 = new XRTableCell() { Name = "xrTableCell58" };
            this.xrTableCell59 = new XRTableCell() { Name = "xrTableCell59" };
            this.xrTableCell60 = new XRTableCell() { Name = "xrTableCell60" };
            this.xrTableCell63 = new XRTableCell() { Name = "xrTableCell63" };
            this.xrTableCell64 = new XRTableCell() { Name = "xrTableCell64" };
            this.xrTableRow18 = new XRTableRow() { Name = "xrTableRow18" };
            this.xrTableCell73 = new XRTableCell() { Name = "xrTableCell73" };
            this.xrTableCell74 = new XRTableCell() { Name = "xrTableCell74" };
            this.xrTableCell75 = new XRTableCell() { Name = "xrTableCell75" };
            this.xrTableCell76 = new XRTableCell() { Name = "xrTableCell76" };
            this.cTemp703 = new XRTableCell() { Name = "cTemp703" };
            this.xrTableCell80 = new XRTableCell() { Name = "xrTableCell80" };
            this.xrTableRow20 = new XRTableRow() { Name = "xrTableRow20" };
            this.xrTableCell93 = new XRTableCell() { Name = "xrTableCell93" };
            this.xrTableCell94 = new XRTableCell() { Name = "xrTableCell94" };
            this.xrTableCell95 = new XRTableCell() { Name = "xrTableCell95" };
            this.xrTableCell96 = new XRTableCell() { Name = "xrTableCell96" };
            this.xrTableCell99 = new XRTableCell() { Name = "xrTableCell99" };
            this.xrTableCell100 = new XRTableCell() { Name = "xrTableCell100" };
            this.xrTableRow56 = new XRTableRow() { Name = "xrTableRow56" };
            this.xrTableCell148 = new XRTableCell() { Name = "xrTableCell148" };
            this.xrTableCell149 = new XRTableCell() { Name = "xrTableCell149" };
            this.xrTableCell150 = new XRTableCell() { Name = "xrTableCell150" };
            this.xrTableCell151 = new XRTableCell() { Name = "xrTableCell151" };
            this.xrTableCell11 = new XRTableCell() { Name = "xrTableCell11" };
            this.xrTableCell39 = new XRTableCell() { Name = "xrTableCell39" };
            this.xrTableCell152 = new XRTableCell() { Name = "xrTableCell152" };
            this.xrTableCell153 = new XRTableCell() { Name = "xrTableCell153" };
            this.xrTableCell26 = new XRTableCell() { Name = "xrTableCell26" };
            this.xrTableRow27 = new XRTableRow() { Name = "xrTableRow27" };
            this.xrTableCell30 = new XRTableCell() { Name = "xrTableCell30" };
            this.xrTableCell224 = new XRTableCell() { Name = "xrTableCell224" };
            this.cSign1 = new XRTableCell() { Name = "cSign1" };
            this.cSign2 = new XRTableCell() { Name = "cSign2" };
            this.xrTableRow26 = new XRTableRow() { Name = "xrTableRow26" };
            this.xrTableCell225 = new XRTableCell() { Name = "xrTableCell225" };
            this.xrTableCell229 = new XRTableCell() { Name = "xrTableCell229" };
            this.xrTableCell28 = new XRTableCell() { Name = "xrTableCell28" };
            this.xrTableCell230 = new XRTableCell() { Name = "xrTableCell230" };
            this.xrTableRow25 = new XRTableRow() { Name = "xrTableRow25" };
            this.xrTableCell202 = new XRTableCell() { Name = "xrTableCell202" };
            this.cCharge = new XRTableCell() { Name = "cCharge" };
            this.xrTableCell204 = new XRTableCell() { Name = "xrTableCell204" };
            this.cCheckDate = new XRTableCell() { Name = "cCheckDate" };
            this.xrTableCell214 = new XRTableCell() { Name = "xrTableCell214" };
            this.cLot_Num = new XRTableCell() { Name = "cLot_Num" };
            this.xrTableCell223 = new XRTableCell() { Name = "xrTableCell223" };
            this.hline_header_top = new XRTable() { Name = "hline_header_top" };
            this.line_top = new XRTableRow() { Name = "line_top" };
            this.xrTableCell222 = new XRTableCell() { Name = "xrTableCell222" };
            this.piclogo = new XRPictureBox() { Name = "piclogo" };
            this.xrLabel6 = new XRLabel() { Name = "xrLabel6" };
            this.vline_header_left = new XRTable() { Name = "vline_header_left" };
            this.xrTableRow1 = new XRTableRow() { Name = "xrTableRow1" };
            this.xrTableCell3 = new XRTableCell() { Name = "xrTableCell3" };
            this.vline_detail_right = new XRTable() { Name = "vline_detail_right" };
            this.xrTableRow28 = new XRTableRow() { Name = "xrTableRow28" };
            this.xrTableCell35 = new XRTableCell() { Name = "xrTableCell35" };
            this.vline_detail_left = new XRTable() { Name = "vline_detail_left" };
            this.xrTableRow24 = new XRTableRow() { Name = "xrTableRow24" };
            this.xrTableCell34 = new XRTableCell() { Name = "xrTableCell34" };
            this.xrTable4 = new XRTable() { Name = "xrTable4" };
            this.xrTableRow19 = new XRTableRow() { Name = "xrTableRow19" };
            this.xrTableCell32 = new XRTableCell() { Name = "xrTableCell32" };
            this.xrTable3 = new XRTable() { Name = "xrTable3" };
            this.xrTableRow9 = new XRTableRow() { Name = "xrTableRow9" };
            this.xrTableCell31 = new XRTableCell() { Name = "xrTableCell31" };
            this.hline_pgheader_top = new XRTable() { Name = "hline_pgheader_top" };
            this.xrTableRow8 = new XRTableRow() { Name = "xrTableRow8" };
            this.xrTableCell29 = new XRTableCell() { Name = "xrTableCell29" };
            this.xrTableRow4 = new XRTableRow() { Name = "xrTableRow4" };
            this.xrTableCell13 = new XRTableCell() { Name = "xrTableCell13" };
            this.cPname = new XRTableCell() { Name = "cPname" };
            this.xrTableCell18 = new XRTableCell() { Name = "xrTableCell18" };
            this.cNorm = new XRTableCell() { Name = "cNorm" };
            this.xrTableCell23 = new XRTableCell() { Name = "xrTableCell23" };
            this.cQty2 = new XRTableCell() { Name = "cQty2" };
            this.xrTableCell25 = new XRTableCell() { Name = "xrTableCell25" };
            this.vline_header_right = new XRTable() { Name = "vline_header_right" };
            this.xrTableRow3 = new XRTableRow() { Name = "xrTableRow3" };
            this.xrTableCell4 = new XRTableCell() { Name = "xrTableCell4" };
            this.hline_footer_bottom = new XRTable() { Name = "hline_footer_bottom" };
            this.xrTableRow31 = new XRTableRow() { Name = "xrTableRow31" };
            this.xrTableCell82 = new XRTableCell() { Name = "xrTableCell82" };
            this.vline_footer_right = new XRTable() { Name = "vline_footer_right" };
            this.xrTableRow30 = new XRTableRow() { Name = "xrTableRow30" };
            this.xrTableCell81 = new XRTableCell() { Name = "xrTableCell81" };
            this.vline_footer_left = new XRTable() { Name = "vline_footer_left" };
            this.xrTableRow29 = new XRTableRow() { Name = "xrTableRow29" };
            this.xrTableCell36 = new XRTableCell() { Name = "xrTableCell36" };
            this.xrTableCell33 = new XRTableCell() { Name = "xrTableCell33" };
            this.cResultY = new XRTableCell() { Name = "cResultY" };
            this.xrTableCell249 = new XRTableCell() { Name = "xrTableCell249" };
            this.xrTableRow32 = new XRTableRow() { Name = "xrTableRow32" };
            this.xrTableCell88 = new XRTableCell() { Name = "xrTableCell88" };
            this.xrTableCell83 = new XRTableCell() { Name = "xrTableCell83" };
            this.xrTableCell90 = new XRTableCell() { Name = "xrTableCell90" };
            this.xrTableCell92 = new XRTableCell() { Name = "xrTableCell92" };
            this.xrTableCell228 = new XRTableCell() { Name = "xrTableCell228" };
            this.xrTableCell250 = new XRTableCell() { Name = "xrTableCell250" };
            this.xrTableRow33 = new XRTableRow() { Name = "xrTableRow33" };
            this.xrTableCell231 = new XRTableCell() { Name = "xrTableCell231" };
            this.xrTableCell84 = new XRTableCell() { Name = "xrTableCell84" };
            this.cPubDate = new XRTableCell() { Name = "cPubDate" };
            this.xrTableCell233 = new XRTableCell() { Name = "xrTableCell233" };
            this.xrTableCell234 = new XRTableCell() { Name = "xrTableCell234" };
            this.xrTableCell251 = new XRTableCell() { Name = "xrTableCell251" };
            this.xrTableRow34 = new XRTableRow() { Name = "xrTableRow34" };
            this.xrTableCell235 = new XRTableCell() { Name = "xrTableCell235" };
            this.xrTableCell87 = new XRTableCell() { Name = "xrTableCell87" };
            this.xrTableCell236 = new XRTableCell() { Name = "xrTableCell236" };
            this.xrTableCell237 = new XRTableCell() { Name = "xrTableCell237" };
            this.cResultN = new XRTableCell() { Name = "cResultN" };
            this.xrTableCell252 = new XRTableCell() { Name = "xrTableCell252" };
            this.xrTableRow36 = new XRTableRow() { Name = "xrTableRow36" };
            this.xrTableCell243 = new XRTableCell() { Name = "xrTableCell243" };
            this.xrTableCell247 = new XRTableCell() { Name = "xrTableCell247" };
            this.cPubNum = new XRTableCell() { Name = "cPubNum" };
            this.xrTableCell245 = new XRTableCell() { Name = "xrTableCell245" };
            this.xrTableCell242 = new XRTableCell() { Name = "xrTableCell242" };
            this.xrTableCell253 = new XRTableCell() { Name = "xrTableCell253" };
            this.xrTableRow35 = new XRTableRow() { Name = "xrTableRow35" };
            this.xrTableCell239 = new XRTableCell() { Name = "xrTableCell239" };
            this.xrTableCell248 = new XRTableCell() { Name = "xrTableCell248" };
            this.xrTableCell240 = new XRTableCell() { Name = "xrTableCell240" };
            this.xrTableCell241 = new XRTableCell() { Name = "xrTableCell241" };
            this.xrTableCell246 = new XRTableCell() { Name = "xrTableCell246" };
            this.xrTableCell254 = new XRTableCell() { Name = "xrTableCell254" };
            this.hline_footer_top = new XRTable() { Name = "hline_footer_top" };
            this.xrTableRow23 = new XRTableRow() { Name = "xrTableRow23" };
            this.xrTableCell256 = new XRTableCell() { Name = "xrTableCell256" };
            this.xrTableRow51 = new XRTableRow() { Name = "xrTableRow51" };
            this.xrTableCell108 = new XRTableCell() { Name = "xrTableCell108" };
            this.xrTableCell106 = new XRTableCell() { Name = "xrTableCell106" };
            this.xrTableCell107 = new XRTableCell() { Name = "xrTableCell107" };
            this.xrTableCell86 = new XRTableCell() { Name = "xrTableCell86" };
            this.xrTableCell109 = new XRTableCell() { Name = "xrTableCell109" };
            this.xrTableCell89 = new XRTableCell() { Name = "xrTableCell89" };
            this.xrTableCell111 = new XRTableCell() { Name = "xrTableCell111" };
            this.xrTableCell85 = new XRTableCell() { Name = "xrTableCell85" };
            this.xrTableCell143 = new XRTableCell() { Name = "xrTableCell143" };
            this.xrTableCell112 = new XRTableCell() { Name = "xrTableCell112" };
            this.xrTableCell46 = new XRTableCell() { Name = "xrTableCell46" };
            this.cAppear1Y = new XRTableCell() { Name = "cAppear1Y" };
            this.cAppear2Y = new XRTableCell() { Name = "cAppear2Y" };
            this.cAppear3Y = new XRTableCell() { Name = "cAppear3Y" };
            this.cAppearY = new XRTableCell() { Name = "cAppearY" };
            this.cAppear1N = new XRTableCell() { Name = "cAppear1N" };
            this.cAppear2N = new XRTableCell() { Name = "cAppear2N" };
            this.cAppear3N = new XRTableCell() { Name = "cAppear3N" };
            this.cAppearN = new XRTableCell() { Name = "cAppearN" };
            this.cThicknessY = new XRTableCell() { Name = "cThicknessY" };
            this.cThicknessN = new XRTableCell() { Name = "cThicknessN" };
            this.cWidthY = new XRTableCell() { Name = "cWidthY" };
            this.cWidthN = new XRTableCell() { Name = "cWidthN" };
            this.cLengthY = new XRTableCell() { Name = "cLengthY" };
            this.cLengthN = new XRTableCell() { Name = "cLengthN" };
            this.xrTableCell61 = new XRTableCell() { Name = "xrTableCell61" };
            this.xrTableCell62 = new XRTableCell() { Name = "xrTableCell62" };
            this.cDensityY = new XRTableCell() { Name = "cDensityY" };
            this.cDensityN = new XRTableCell() { Name = "cDensityN" };
            this.cTemp70Y = new XRTableCell() { Name = "cTemp70Y" };
            this.cTemp70N = new XRTableCell() { Name = "cTemp70N" };
            this.cQty1 = new XRTableCell() { Name = "cQty1" };
            this.xrTableCell97 = new XRTableCell() { Name = "xrTableCell97" };
            this.xrTableCell128 = new XRTableCell() { Name = "xrTableCell128" };
            this.xrTableCell98 = new XRTableCell() { Name = "xrTableCell98" };
            this.cDensity1 = new XRTableCell() { Name = "cDensity1" };
            this.cDensity2 = new XRTableCell() { Name = "cDensity2" };
            this.xrTableCell129 = new XRTableCell() { Name = "xrTableCell129" };
            this.xrTableCell102 = new XRTableCell() { Name = "xrTableCell102" };
            this.cTemp701 = new XRTableCell() { Name = "cTemp701" };
            this.cTemp702 = new XRTableCell() { Name = "cTemp702" };
            this.xrTableCell131 = new XRTableCell() { Name = "xrTableCell131" };
            this.xrTableCell104 = new XRTableCell() { Name = "xrTableCell104" };
            this.xrTableCell126 = new XRTableCell() { Name = "xrTableCell126" };
            this.xrTableRow5 = new XRTableRow() { Name = "xrTableRow5" };
            this.xrTableCell132 = new XRTableCell() { Name = "xrTableCell132" };
            this.xrTableCell133 = new XRTableCell() { Name = "xrTableCell133" };
            this.xrTableCell142 = new XRTableCell() { Name = "xrTableCell142" };
            this.xrTableCell145 = new XRTableCell() { Name = "xrTableCell145" };
            this.cHotShrink1 = new XRTableCell() { Name = "cHotShrink1" };
            this.cHotShrink2 = new XRTableCell() { Name = "cHotShrink2" };
            this.cHotShrink3 = new XRTableCell() { Name = "cHotShrink3" };
            this.cHotShrinkY = new XRTableCell() { Name = "cHotShrinkY" };
            this.xrTableCell190 = new XRTableCell() { Name = "xrTableCell190" };
            this.xrTableRow7 = new XRTableRow() { Name = "xrTableRow7" };
            this.xrTableCell191 = new XRTableCell() { Name = "xrTableCell191" };
            this.xrTableCell192 = new XRTableCell() { Name = "xrTableCell192" };
            this.xrTableCell193 = new XRTableCell() { Name = "xrTableCell193" };
            this.xrTableCell194 = new XRTableCell() { Name = "xrTableCell194" };
            this.xrTableCell195 = new XRTableCell() { Name = "xrTableCell195" };
            this.xrTableCell196 = new XRTableCell() { Name = "xrTableCell196" };
            this.xrTableCell197 = new XRTableCell() { Name = "xrTableCell197" };
            this.cHotShrinkN = new XRTableCell() { Name = "cHotShrinkN" };
            this.xrTableCell199 = new XRTableCell() { Name = "xrTableCell199" };
            this.cMineralWool1 = new XRTableCell() { Name = "cMineralWool1" };
            this.xrTableCell201 = new XRTableCell() { Name = "xrTableCell201" };
            this.xrTableCell205 = new XRTableCell() { Name = "xrTableCell205" };
            this.xrTableCell206 = new XRTableCell() { Name = "xrTableCell206" };
            this.xrTableCell207 = new XRTableCell() { Name = "xrTableCell207" };
            this.xrTableCell208 = new XRTableCell() { Name = "xrTableCell208" };
            this.xrTableRow2.Cells.AddRange(new XRTableCell[] { this.cTitle, this.xrTableCell2, this.pf_No, this.cPublisher, this.pf_Tax });
            this.xrTableRow6.Cells.AddRange(new XRTableCell[] { this.xrTableCell5, this.xrTableCell6, this.xrTableCell7, this.xrTableCell8, this.xrTableCell9, this.xrTableCell12, this.cLogo });
            this.xrTableRow14.Cells.AddRange(new XRTableCell[] { this.cmethod });
            this.xrTableRow15.Cells.AddRange(new XRTableCell[] { this.xrTableCell40, this.xrTableCell41, this.xrTableCell154, this.xrTableCell155, this.xrTableCell156, this.xrTableCell157, this.xrTableCell158, this.xrTableCell159 });
            this.xrTableRow52.Cells.AddRange(new XRTableCell[] { this.xrTableCell91, this.xrTableCell110, this.xrTableCell113, this.cThickness1, this.cThickness2, this.cThickness3, this.xrTableCell117 });
            this.xrTableRow16.Cells.AddRange(new XRTableCell[] { this.xrTableCell160, this.xrTableCell161, this.xrTableCell162, this.xrTableCell164, this.xrTableCell165, this.xrTableCell166, this.xrTableCell167, this.xrTableCell168, this.xrTableCell169 });
            this.xrTableRow53.Cells.AddRange(new XRTableCell[] { this.xrTableCell118, this.xrTableCell119, this.xrTableCell144, this.xrTableCell120, this.xrTableCell121, this.cWidth1, this.cWidth2, this.cWidth3, this.xrTableCell125 });
            this.xrTableRow57.Cells.AddRange(new XRTableCell[] { this.xrTableCell170, this.xrTableCell171, this.xrTableCell172, this.xrTableCell174, this.xrTableCell175, this.xrTableCell176, this.xrTableCell177, this.xrTableCell178, this.xrTableCell179 });
            this.xrTableRow55.Cells.AddRange(new XRTableCell[] { this.xrTableCell134, this.xrTableCell135, this.xrTableCell146, this.xrTableCell136, this.xrTableCell137, this.cLength1, this.cLength2, this.cLength3, this.xrTableCell141 });
            this.xrTableRow58.Cells.AddRange(new XRTableCell[] { this.xrTableCell180, this.xrTableCell181, this.xrTableCell182, this.xrTableCell184, this.xrTableCell185, this.xrTableCell186, this.xrTableCell187, this.xrTableCell188, this.xrTableCell189 });
            this.xrTableRow11.Cells.AddRange(new XRTableCell[] { this.xrTableCell37, this.xrTableCell38, this.cMineralWool2, this.xrTableCell43, this.xrTableCell47 });
            this.xrTableRow12.Cells.AddRange(new XRTableCell[] { this.xrTableCell49, this.xrTableCell50, this.xrTableCell51, this.xrTableCell52, this.xrTableCell55, this.xrTableCell56 });
            this.xrTableRow17.Cells.AddRange(new XRTableCell[] { this.xrTableCell65, this.xrTableCell66, this.xrTableCell67, this.xrTableCell68, this.cDensity3, this.xrTableCell72 });
            this.xrTableRow13.Cells.AddRange(new XRTableCell[] { this.xrTableCell57, this.xrTableCell58, this.xrTableCell59, this.xrTableCell60, this.xrTableCell63, this.xrTableCell64 });
            this.xrTableRow18.Cells.AddRange(new XRTableCell[] { this.xrTableCell73, this.xrTableCell74, this.xrTableCell75, this.xrTableCell76, this.cTemp703, this.xrTableCell80 });
            this.xrTableRow20.Cells.AddRange(new XRTableCell[] { this.xrTableCell93, this.xrTableCell94, this.xrTableCell95, this.xrTableCell96, this.xrTableCell99, this.xrTableCell100 });
            this.xrTableRow56.Cells.AddRange(new XRTableCell[] { this.xrTableCell148, this.xrTableCell149, this.xrTableCell150, this.xrTableCell151, this.xrTableCell11, this.xrTableCell39, this.xrTableCell152, this.xrTableCell153, this.xrTableCell26 });
            this.xrTableRow27.Cells.AddRange(new XRTableCell[] { this.xrTableCell30, this.xrTableCell224, this.cSign1, this.cSign2 });
            this.xrTableRow26.Cells.AddRange(new XRTableCell[] { this.xrTableCell225, this.xrTableCell229, this.xrTableCell28, this.xrTableCell230 });
            this.xrTableRow25.Cells.AddRange(new XRTableCell[] { this.xrTableCell202, this.cCharge, this.xrTableCell204, this.cCheckDate, this.xrTableCell214, this.cLot_Num, this.xrTableCell223 });
            this.line_top.Cells.AddRange(new XRTableCell[] { this.xrTableCell222 });
            this.xrTableRow1.Cells.AddRange(new XRTableCell[] { this.xrTableCell3 });
            this.xrTableRow28.Cells.AddRange(new XRTableCell[] { this.xrTableCell35 });
            this.xrTableRow24.Cells.AddRange(new XRTableCell[] { this.xrTableCell34 });
            this.xrTableRow19.Cells.AddRange(new XRTableCell[] { this.xrTableCell32 });
            this.xrTableRow9.Cells.AddRange(new XRTableCell[] { this.xrTableCell31 });
            this.xrTableRow8.Cells.AddRange(new XRTableCell[] { this.xrTableCell29 });
            this.xrTableRow4.Cells.AddRange(new XRTableCell[] { this.xrTableCell13, this.cPname, this.xrTableCell18, this.cNorm, this.xrTableCell23, this.cQty2, this.xrTableCell25 });
            this.xrTableRow3.Cells.AddRange(new XRTableCell[] { this.xrTableCell4 });
            this.xrTableRow31.Cells.AddRange(new XRTableCell[] { this.xrTableCell82 });
            this.xrTableRow30.Cells.AddRange(new XRTableCell[] { this.xrTableCell81 });
            this.xrTableRow29.Cells.AddRange(new XRTableCell[] { this.xrTableCell36, this.xrTableCell33, this.cResultY, this.xrTableCell249 });
            this.xrTableRow32.Cells.AddRange(new XRTableCell[] { this.xrTableCell88, this.xrTableCell83, this.xrTableCell90, this.xrTableCell92, this.xrTableCell228, this.xrTableCell250 });
            this.xrTableRow33.Cells.AddRange(new XRTableCell[] { this.xrTableCell231, this.xrTableCell84, this.cPubDate, this.xrTableCell233, this.xrTableCell234, this.xrTableCell251 });
            this.xrTableRow34.Cells.AddRange(new XRTableCell[] { this.xrTableCell235, this.xrTableCell87, this.xrTableCell236, this.xrTableCell237, this.cResultN, this.xrTableCell252 });
            this.xrTableRow36.Cells.AddRange(new XRTableCell[] { this.xrTableCell243, this.xrTableCell247, this.cPubNum, this.xrTableCell245, this.xrTableCell242, this.xrTableCell253 });
            this.xrTableRow35.Cells.AddRange(new XRTableCell[] { this.xrTableCell239, this.xrTableCell248, this.xrTableCell240, this.xrTableCell241, this.xrTableCell246, this.xrTableCell254 });
            this.xrTableRow23.Cells.AddRange(new XRTableCell[] { this.xrTableCell256 });
            this.xrTableRow51.Cells.AddRange(new XRTableCell[] { this.xrTableCell108, this.xrTableCell106, this.xrTableCell107, this.xrTableCell86, this.xrTableCell109, this.xrTableCell89, this.xrTableCell111, this.xrTableCell85, this.xrTableCell143, this.xrTableCell112, this.xrTableCell46, this.cAppear1Y, this.cAppear2Y, this.cAppear3Y, this.cAppearY, this.cAppear1N, this.cAppear2N, this.cAppear3N, this.cAppearN, this.cThicknessY, this.cThicknessN, this.cWidthY, this.cWidthN, this.cLengthY, this.cLengthN, this.xrTableCell61, this.xrTableCell62, this.cDensityY, this.cDensityN, this.cTemp70Y, this.cTemp70N, this.cQty1, this.xrTableCell97, this.xrTableCell128, this.xrTableCell98, this.cDensity1, this.cDensity2, this.xrTableCell129, this.xrTableCell102, this.cTemp701, this.cTemp702, this.xrTableCell131, this.xrTableCell104, this.xrTableCell126 });
            this.xrTableRow5.Cells.AddRange(new XRTableCell[] { this.xrTableCell132, this.xrTableCell133, this.xrTableCell142, this.xrTableCell145, this.cHotShrink1, this.cHotShrink2, this.cHotShrink3, this.cHotShrinkY, this.xrTableCell190 });
            this.xrTableRow7.Cells.AddRange(new XRTableCell[] { this.xrTableCell191, this.xrTableCell192, this.xrTableCell193, this.xrTableCell194, this.xrTableCell195, this.xrTableCell196, this.xrTableCell197, this.cHotShrinkN, this.xrTableCell199, this.cMineralWool1, this.xrTableCell201, this.xrTableCell205, this.xrTableCell206, this.xrTableCell207, this.xrTableCell208 });
            this.xrTable_PF.Rows.AddRange(new XRTableRow[] { this.xrTableRow10 });
            this.xrTable1.Rows.AddRange(new XRTableRow[] { this.xrTableRow2 });
            this.xrTable2.Rows.AddRange(new XRTableRow[] { this.xrTableRow6, this.xrTableRow14 });
            this.xrTable20.Rows.AddRange(new XRTableRow[] { this.xrTableRow15, this.xrTableRow52, this.xrTableRow16, this.xrTableRow53, this.xrTableRow57, this.xrTableRow55, this.xrTableRow58, this.xrTableRow11, this.xrTableRow12, this.xrTableRow17, this.xrTableRow13, this.xrTableRow18, this.xrTableRow20, this.xrTableRow56, this.xrTableRow27, this.xrTableRow26, this.xrTableRow25 });
            this.hline_header_top.Rows.AddRange(new XRTableRow[] { this.line_top });
            this.vline_header_left.Rows.AddRange(new XRTableRow[] { this.xrTableRow1 });
            this.vline_detail_right.Rows.AddRange(new XRTableRow[] { this.xrTableRow28 });
            this.vline_detail_left.Rows.AddRange(new XRTableRow[] { this.xrTableRow24 });
            this.xrTable4.Rows.AddRange(new XRTableRow[] { this.xrTableRow19 });
            this.xrTable3.Rows.AddRange(new XRTableRow[] { this.xrTableRow9 });
            this.hline_pgheader_top.Rows.AddRange(new XRTableRow[] { this.xrTableRow8, this.xrTableRow4 });
            this.vline_header_right.Rows.AddRange(new XRTableRow[] { this.xrTableRow3 });
            this.hline_footer_bottom.Rows.AddRange(new XRTableRow[] { this.xrTableRow31 });
            this.vline_footer_right.Rows.AddRange(new XRTableRow[] { this.xrTableRow30 });
            this.vline_footer_left.Rows.AddRange(new XRTableRow[] { this.xrTableRow29, this.xrTableRow32, this.xrTableRow33, this.xrTableRow34, this.xrTableRow36, this.xrTableRow35 });
            this.hline_footer_top.Rows.AddRange(new XRTableRow[] { this.xrTableRow23, this.xrTableRow51, this.xrTableRow5, this.xrTableRow7 });
            this.Detail.Controls.AddRange(new XRControl[] { this.xrTable_PF, this.xrTable2, this.xrLabel5, this.xrTable20, this.piclogo, this.xrLabel6, this.vline_detail_right, this.vline_detail_left, this.xrTable4, this.xrTable3 });
            this.PageHeader.Controls.AddRange(new XRControl[] { this.hline_header_top, this.vline_header_left, this.hline_pgheader_top, this.vline_header_right });
            this.ReportFooter.Controls.AddRange(new XRControl[] { this.xrTable1, this.hline_footer_bottom, this.vline_footer_right, this.vline_footer_left, this.hline_footer_top });
            this.Bands.AddRange(new Band[] { this.TopMargin, this.ReportHeader, this.PageHeader, this.Detail, this.ReportFooter, this.BottomMargin });
        }
    }
}
