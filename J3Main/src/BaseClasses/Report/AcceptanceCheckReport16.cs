/*
 * Fills a DevExpress inspection report for one purchase line with product details and, when the
 * line has an acceptance inspection, that inspection's measurements, Y/N marks and publication
 * data. The constructor reads the inspection index, statement index and sequence from the line's
 * DataRow, loads the inspection rows through the master table object, and then calls RefreshData.
 * RefreshData first queries the product name, norm, deal date, lot, quantity and the name of the
 * employee who created the inspection. It then walks the loaded inspection rows in order, writing
 * each one into the cells whose names end with that row's position. The header cells are filled
 * even without an inspection, but the measurement and judgement cells are filled only when one
 * exists.
 */
using DevExpress.XtraReports.UI;
using System;
using System.ComponentModel;
using System.Data;

namespace J3Main.BaseClasses.Report
{
    /// <summary>
    ///  자주검사표 리포팅 클래스
    /// </summary>

    public partial class AcceptanceCheckReport16 : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Data access object on the shared GVar.Db connection; the constructor uses it only to
        /// load the inspection rows for m_sAcc_Midx.
        /// </summary>
        J3Main.DbObject.AcceptanceInspectionMstTable m_dbMst;
        /// <summary>
        /// Inspection rows for this line. RefreshData uses their order to choose the cell suffix,
        /// so the first row fills cells ending in 1. The constructor replaces this initial empty
        /// table with the one LoadDataTable returns.
        /// </summary>
        private DataTable m_dtTable = new DataTable();
        /// <summary>
        /// The purchase line the report is built for; it must carry accept_ins_midx, midx and seq
        /// columns, which the constructor reads.
        /// </summary>
        public DataRow m_Row;

        // 건의 문서 인덱스
        string m_sAcc_Midx;
        // 거래명세표 인덱스
        int m_iBuy_Midx;
        // 거래명세표 순번
        int m_iBuy_Seq;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Bands and controls below are laid out by InitializeComponent; the cells named in
        /// RefreshData, directly or through SetCheckBox and SetTextBox, get their values at run
        /// time.
        /// </summary>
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
        /// Cells in the cDl_, cDfu_ and cDfd_ groups ending in 1, 2 or 3 hold the measurements of
        /// the first, second and third inspection row. RefreshData builds these names from the row
        /// position, so a renamed cell no longer matches the name it builds.
        /// </summary>
        private XRTableCell cDl_A1;
        private XRTableCell cDl_A2;
        private XRTableCell cDl_A3;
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
        private XRTableCell cDl_B1;
        private XRTableCell cDl_B2;
        private XRTableCell cDl_B3;
        private XRTableCell xrTableCell125;
        private XRTableRow xrTableRow57;
        private XRTableCell xrTableCell170;
        private XRTableCell xrTableCell171;
        private XRTableCell xrTableCell172;
        private XRTableCell xrTableCell174;
        private XRTableCell xrTableCell175;
        private XRTableCell cDfu_A1;
        private XRTableCell cDfu_A2;
        private XRTableCell cDfu_A3;
        private XRTableRow xrTableRow55;
        private XRTableCell xrTableCell134;
        private XRTableCell xrTableCell135;
        private XRTableCell xrTableCell146;
        private XRTableCell xrTableCell136;
        private XRTableCell xrTableCell137;
        private XRTableCell cDfu_C1;
        private XRTableCell cDfu_C2;
        private XRTableCell cDfu_C3;
        private XRTableCell xrTableCell141;
        private XRTableRow xrTableRow58;
        private XRTableCell xrTableCell180;
        private XRTableCell xrTableCell181;
        private XRTableCell xrTableCell182;
        private XRTableCell xrTableCell184;
        private XRTableCell xrTableCell185;
        private XRTableCell cDfd_A1;
        private XRTableCell cDfd_A2;
        private XRTableCell cDfd_A3;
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
        private XRTableCell xrTableCell226;
        private XRTableCell xrTableCell227;
        private XRTableRow xrTableRow26;
        private XRTableCell xrTableCell225;
        private XRTableCell xrTableCell229;
        private XRTableCell xrTableCell28;
        private XRTableCell xrTableCell230;
        private XRTableRow xrTableRow25;
        private XRTableCell xrTableCell202;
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
        /// cResultY and cResultN show the overall result, which comes from the first inspection row
        /// through the stem cResult.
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
        /// Y/N pairs such as cAppear1Y and cAppear1N share the stem RefreshData passes to
        /// SetCheckBox, for example cAppear1 for the first row's appearance check.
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
        /// Only a position-1 durability pair is declared, matching RefreshData, which sets
        /// cDurability1 from the first row only.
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
        private XRTableCell cDl_C1;
        private XRTableCell cDl_C2;
        private XRTableCell cDl_C3;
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
        private XRTableCell cDfd_B1;
        private XRTableCell cDfd_B2;
        private XRTableCell cDfd_B3;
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
        private XRTableCell cDfd_C1;
        private XRTableCell cDfd_C2;
        private XRTableCell cDfd_C3;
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
        /// Class 생성자
        /// </summary>
        public AcceptanceCheckReport16(DataRow _nRow)
        {
            // The controls must exist before RefreshData writes to them, so this call comes first.
            InitializeComponent();

            m_dbMst = new DbObject.AcceptanceInspectionMstTable(GVar.Db);

            m_Row = _nRow;

            // An inspection index that GMod.ConvertToInt turns into zero or less becomes the text
            // -1, which RefreshData treats as no inspection and which is also passed to
            // LoadDataTable. For example, accept_ins_midx 57 keeps "57", while 0 gives "-1".
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";

            // Statement index and sequence together identify the buy_d line that RefreshData
            // queries for the header cells.
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            // Adds buy_midx and buy_seq columns whose default is this line's statement index and
            // sequence. Unlike the fields above, these read midx and seq with a direct int cast,
            // so those values must already be boxed Int32.
            DataColumn nBuyMidx = new DataColumn("buy_midx", typeof(Int32));
            nBuyMidx.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(nBuyMidx);

            DataColumn nBuySeq = new DataColumn("buy_seq", typeof(Int32));
            nBuySeq.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(nBuySeq);

            // This runs last because it reads the buy key fields and the loaded m_dtTable.
            RefreshData();
        }

        // 불어온 데이터 바인딩
        private void RefreshData()
        {
            // Header query: the purchase line joined to its statement header and product, with the
            // inspection and employee added only to get the creator's name as charge.
            string sSQL = string.Empty;
            sSQL = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            sSQL += " FROM buy_m as m ";
            sSQL += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sSQL += " INNER JOIN product_m as p ON d.pcode=p.code ";
            // The inspection and employee joins are LEFT, so a line with no inspection record or no
            // matching creator employee still returns its row, with an empty charge.
            sSQL += " LEFT JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            sSQL += " LEFT JOIN employees AS e ON i.data_creator = e.code ";
            // Both keys are int fields formatted with ToString; for example, midx 1203 and seq 2
            // give WHERE d.midx=1203 AND d.seq=2.
            sSQL += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sSQL += "   AND d.seq=" + m_iBuy_Seq.ToString();

            // The null check covers a key with no matching line; the header cells then keep their
            // designed text and the method still goes on to the inspection part.
            DataRow Row = GVar.Db.GetDataRow(sSQL);
            if (Row != null)
            {
                cPname.Text = Row["pname"].ToString();
                cNorm.Text = Row["norm"].ToString();
                cQty1.Text = Row["qty"].ToString();
                cCharge.Text = Row["charge"].ToString();
                // A DBNull dealdate makes Convert.ToDateTime throw, so the line must have a deal
                // date; a set date prints as four-digit year, month and day joined by dashes.
                cCheckDate.Text = Convert.ToDateTime(Row["dealdate"]).ToString("yyyy-MM-dd");
                cLot_Num.Text = Row["lot_num"].ToString();
            }

            // With no inspection, the report shows only the header, and all measurement, Y/N and
            // publication cells stay as designed.
            if (m_sAcc_Midx == "-1")
            {
                return;
            }

            // i is the 1-based position of the inspection row and becomes the suffix of every
            // per-row cell name; the layout declares such cells for positions 1 to 3.
            int i = 1;
            foreach (DataRow dr in m_dtTable.Rows)
            {
                // appearance_check is cast straight to bool, so a DBNull value throws here. For
                // the second row, the stem is cAppear2, matching cAppear2Y and cAppear2N.
                SetCheckBox("cAppear" + i.ToString(), (bool)dr["appearance_check"]);

                // Measurements go in as their plain text. The dfu group reads only its A and C
                // values, matching the declared cDfu_A and cDfu_C cells.
                SetTextBox("cDl_A" + i.ToString(), dr["dl_a"].ToString());
                SetTextBox("cDl_B" + i.ToString(), dr["dl_b"].ToString());
                SetTextBox("cDl_C" + i.ToString(), dr["dl_c"].ToString());
                SetTextBox("cDfu_A" + i.ToString(), dr["dfu_a"].ToString());
                SetTextBox("cDfu_C" + i.ToString(), dr["dfu_c"].ToString());
                SetTextBox("cDfd_A" + i.ToString(), dr["dfd_a"].ToString());
                SetTextBox("cDfd_B" + i.ToString(), dr["dfd_b"].ToString());
                SetTextBox("cDfd_C" + i.ToString(), dr["dfd_c"].ToString());

                // Judgement flags, the durability check and the publication data come from the
                // first row alone; later rows only add their measurements and appearance check.
                if (i == 1)
                {
                    SetCheckBox("cDurability1", (bool)dr["durability_check"]);
                    SetCheckBox("cAppear", (bool)dr["judg_appearance_check"]);
                    SetCheckBox("cDl", (bool)dr["judg_dl"]);
                    SetCheckBox("cDfu", (bool)dr["judg_dfu"]);
                    SetCheckBox("cDfd", (bool)dr["judg_dfd"]);
                    SetCheckBox("cDurability", (bool)dr["judg_durability_check"]);
                    // The judgement stems map to Y/N pairs such as cDlY/cDlN and
                    // cResultY/cResultN, and each flag is cast straight to bool.
                    SetCheckBox("cResult", (bool)dr["result"]);

                    // PubDate on the first row must not be DBNull, since Convert.ToDateTime would
                    // throw; it is printed in the same year-month-day form as the check date.
                    cPubDate.Text = Convert.ToDateTime(dr["PubDate"]).ToString("yyyy-MM-dd");
                    cPublisher.Text = dr["Publisher"].ToString();
                    cPubNum.Text = dr["PubNum"].ToString();
                }

                // Advancing i sends the next inspection row to the next set of numbered cells.
                i++;
            }
        }
    }
}
