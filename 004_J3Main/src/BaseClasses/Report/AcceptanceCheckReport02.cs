using System;
using System.ComponentModel;
using System.Data;
using DevExpress.XtraReports.UI;
using J3Main.DbObject;

namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport02 : DevExpress.XtraReports.UI.XtraReport
    {
        AcceptanceInspectionMstTable m_dbMst;
        public DataRow m_Row;

        /// <summary>
        /// Kept as a string because "-1" is the marker for "no inspection linked". It is also
        /// passed as is to LoadDataTable.
        /// </summary>
        string m_sAcc_Midx;
        int m_iBuy_Midx;
        int m_iBuy_Seq;
        DataTable m_dtTable = new DataTable();

        private IContainer components = null;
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

        public AcceptanceCheckReport02(DataRow _nRow)
        {
            // The cells must exist before RefreshData looks them up by name, so this comes first.
            InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);

            m_Row = _nRow;
            // Any value that does not convert to a positive int becomes "-1", which RefreshData
            // treats as "no inspection yet". In that case only the header fields are filled.
            m_sAcc_Midx = (GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? (string)m_Row["accept_ins_midx"].ToString() : "-1");
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            // The purchase master index and line sequence are attached to the loaded table as
            // extra columns. This has to happen after LoadDataTable, because that call replaces
            // the table.
            DataColumn tempColumn = new DataColumn("buy_midx", typeof(System.Int32));
            // These direct (int) unboxings need the row to hold Int32 values in midx and seq. They
            // do not go through GMod.ConvertToInt like the fields above.
            tempColumn.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(tempColumn);

            DataColumn tempColumn2 = new DataColumn("buy_seq", typeof(System.Int32));
            tempColumn2.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(tempColumn2);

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
            // Because these are inner joins, a purchase line only yields a row if it has an
            // acceptance inspection and that inspection's creator is found in employees.
            sql += " INNER JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            sql += " INNER JOIN employees AS e ON i.data_creator = e.code ";
            // Both keys are ints taken from the constructor row, so only digits are appended to
            // the query.
            sql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sql += "   AND d.seq=" + m_iBuy_Seq.ToString();

            DataRow tRow = GVar.Db.GetDataRow(sql);

            // When no row is found, the header cells are left as designed.
            if (tRow != null)
            {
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
            
            foreach (System.Data.DataRow dr in m_dtTable.Rows)
            {
                // The direct (bool) casts need non-null bit values. A DBNull here throws instead
                // of printing an empty box.
                this.SetCheckBox("cAppear" + i.ToString(), (bool)dr["appearance_check"]);//육안검사(외관)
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
                    this.SetCheckBox("cAppear", (bool)dr["judg_appearance_check"]);//육안검사(외관)
                    this.SetCheckBox("cThickness", (bool)dr["judg_basesize_thickness"]);//규격이탈(두께)
                    this.SetCheckBox("cWidth", (bool)dr["judg_basesize_width"]);//규격이탈(폭)
                    this.SetCheckBox("cLength", (bool)dr["judg_basesize_length"]);//규격이탈(길이)
                    this.SetCheckBox("cDensity", (bool)dr["judg_density"]);//밀도(겉보기)
                    this.SetCheckBox("cTemp70", (bool)dr["judg_temp_70"]);//열전도율(70℃)
                    this.SetCheckBox("cHotShrink", (bool)dr["judg_hotshrink"]);//가열수축률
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
                    cPublisher.Text = dr["Publisher"].ToString();
                    cPubNum.Text = dr["PubNum"].ToString();

                }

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
            XRTableCell cN = (XRTableCell)(this.FindControl((sCheckBox + "N"), true));

            // Both cells are always written, so exactly one of the pair shows the filled mark.
            if (bChkY)
            {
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
            XRTableCell t = (XRTableCell)(this.FindControl(sTextBox, true));

            // The "#,###.#" pattern groups thousands and keeps one decimal, so 1234.56 prints as
            // "1,234.6" and 0.5 as ".5". Because every digit is optional, a zero value prints as
            // an empty cell rather than "0".
            t.Text = String.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
