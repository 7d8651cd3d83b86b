using DevExpress.XtraReports.UI;
using System;
using System.ComponentModel;
using System.Data;
using CallaVel.DbObject;

namespace CallaVel.BaseClasses.Report {
    public partial class AcceptanceCheckReport05 : DevExpress.XtraReports.UI.XtraReport {
        AcceptanceInspectionMstTable m_dbMst;
        public DataRow m_Row;
        DataTable m_dtTable = new DataTable();
        string m_sAcc_Midx;
        int m_iBuy_Midx;
        int m_iBuy_Seq;

        private IContainer components;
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
        private XRTableCell cBlank11;
        private XRTableCell cBlank12;
        private XRTableCell cBlank13;
        private XRTableCell xrTableCell117;
        private XRTableRow xrTableRow16;
        private XRTableCell xrTableCell160;
        private XRTableCell xrTableCell161;
        private XRTableCell xrTableCell162;
        private XRTableCell xrTableCell164;
        private XRTableCell xrTableCell165;
        private XRTableCell cBlank21;
        private XRTableCell cBlank22;
        private XRTableCell cBlank23;
        private XRTableCell xrTableCell169;
        private XRTableRow xrTableRow53;
        private XRTableCell xrTableCell118;
        private XRTableCell xrTableCell119;
        private XRTableCell xrTableCell144;
        private XRTableCell xrTableCell120;
        private XRTableCell xrTableCell121;
        private XRTableCell cBlank31;
        private XRTableCell cBlank32;
        private XRTableCell cBlank33;
        private XRTableCell xrTableCell125;
        private XRTableRow xrTableRow57;
        private XRTableCell xrTableCell170;
        private XRTableCell xrTableCell171;
        private XRTableCell xrTableCell172;
        private XRTableCell xrTableCell174;
        private XRTableCell xrTableCell175;
        private XRTableCell cBlank41;
        private XRTableCell cBlank42;
        private XRTableCell cBlank43;
        private XRTableCell xrTableCell179;
        private XRTableRow xrTableRow55;
        private XRTableCell xrTableCell134;
        private XRTableCell xrTableCell135;
        private XRTableCell xrTableCell146;
        private XRTableCell xrTableCell136;
        private XRTableCell xrTableCell137;
        private XRTableCell cBlank51;
        private XRTableCell cBlank52;
        private XRTableCell cBlank53;
        private XRTableCell xrTableCell141;
        private XRTableRow xrTableRow58;
        private XRTableCell xrTableCell180;
        private XRTableCell xrTableCell181;
        private XRTableCell xrTableCell182;
        private XRTableCell xrTableCell184;
        private XRTableCell xrTableCell185;
        private XRTableCell cBlank61;
        private XRTableCell cBlank62;
        private XRTableCell cBlank63;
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
        private XRTableCell xrTableCell71;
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
        private XRTableCell xrTableCell79;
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
        private XRTableCell cBlankY;
        private XRTableCell xrTableCell44;
        private XRTableCell xrTableCell45;
        private XRTableCell cBlankN;
        private XRTableCell xrTableCell53;
        private XRTableCell xrTableCell54;
        private XRTableCell cSopY;
        private XRTableCell cSopN;
        private XRTableCell cTensileY;
        private XRTableCell cTensileN;
        private XRTableCell cElongationY;
        private XRTableCell cSop1Y;
        private XRTableCell cSop1N;
        private XRTableCell cTensile1Y;
        private XRTableCell cElongationN;
        private XRTableCell cTensile1N;
        private XRTableCell cElongation1Y;
        private XRTableCell cElongation1N;

        /// <summary>
        /// Builds the sheet for one purchase line. The row must carry "accept_ins_midx", "midx" and
        /// "seq".
        /// </summary>
        public AcceptanceCheckReport05(DataRow _nRow) {
            InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_Row = _nRow;

            // A missing or non-positive acceptance key becomes "-1". RefreshData treats "-1" as no
            // inspection and fills only the purchase header.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            // This runs even when the key is "-1". In that case RefreshData ignores the result.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            // Adds the purchase line keys as extra columns. DefaultValue supplies them to rows
            // added to the table without a value.
            DataColumn dtColumn1 = new DataColumn("buy_midx", typeof(int));
            // The direct cast needs "midx" and "seq" to hold boxed ints. DBNull or another numeric
            // type throws InvalidCastException, unlike the converted values read above.
            dtColumn1.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(dtColumn1);

            DataColumn dtColumn2 = new DataColumn("buy_seq", typeof(int));
            dtColumn2.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(dtColumn2);

            RefreshData();
        }

        void RefreshData() {
            #region 품명 데이터
            String sSql = string.Empty;
            sSql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            sSql += " FROM buy_m as m ";
            sSql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sSql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            // Because these are inner joins, a row comes back only when the line has an inspection
            // record and that record's creator exists in employees. Otherwise row is null and the
            // header cells keep their designer text.
            sSql += " INNER JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            sSql += " INNER JOIN employees AS e ON i.data_creator = e.code ";
            sSql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sSql += "   AND d.seq=" + m_iBuy_Seq.ToString();

            DataRow row = GVar.Db.GetDataRow(sSql);
            if (row != null) {
                cPname.Text = row["pname"].ToString();
                cNorm.Text = row["norm"].ToString();
                cQty1.Text = row["qty"].ToString();
                cCharge.Text = row["charge"].ToString();
                // A DBNull deal date makes Convert.ToDateTime throw instead of leaving the cell
                // blank.
                cCheckDate.Text = Convert.ToDateTime(row["dealdate"]).ToString("yyyy-MM-dd");
                cLot_Num.Text = row["lot_num"].ToString();
            }
            #endregion

            // With no inspection, the check marks, measurements and certificate cells keep their
            // designer text.
            if (m_sAcc_Midx == "-1") {
                return;
            }
            
            int iIdx = 1;
            // Row order fixes the sample column: the first row fills column 1, the second column
            // 2, the third column 3. Cells exist only for samples 1 to 3, so a fourth row would
            // look up names such as "cAppear4Y" that match no cell here.
            foreach (DataRow row1 in m_dtTable.Rows) {
                // These (bool) casts throw InvalidCastException if a flag column holds DBNull.
                SetCheckBox("cAppear" + iIdx.ToString(), (bool)row1["appearance_check"]);
                // Cell names are "cBlank" plus the measurement row plus the sample column. For
                // example, measurement 4 of sample 2 is "cBlank42". Measurement rows run 1 to 6.
                SetTextBox("cBlank1" + iIdx.ToString(), row1["basesize_blank1"].ToString());
                SetTextBox("cBlank2" + iIdx.ToString(), row1["basesize_blank2"].ToString());
                SetTextBox("cBlank3" + iIdx.ToString(), row1["basesize_blank3"].ToString());
                SetTextBox("cBlank4" + iIdx.ToString(), row1["basesize_blank4"].ToString());
                SetTextBox("cBlank5" + iIdx.ToString(), row1["basesize_blank5"].ToString());
                SetTextBox("cBlank6" + iIdx.ToString(), row1["basesize_blank6"].ToString());

                // The judgments, result and certificate details are read only from the first row.
                // The SOP, tensile and elongation checks have cells only for sample 1, so these
                // columns in later rows are never shown.
                if (iIdx == 1) {
                    SetCheckBox("cSop1", (bool)row1["sop_check"]);
                    SetCheckBox("cTensile1", (bool)row1["tensile_check"]);
                    SetCheckBox("cElongation1", (bool)row1["elongation_check"]);
                    // 외관, 공차, sop, 인장, 연신은 합격조건
                    SetCheckBox("cAppear", (bool)row1["judg_appearance_check"]);
                    SetCheckBox("cBlank", (bool)row1["judg_basesize_blank"]);
                    SetCheckBox("cSop", (bool)row1["judg_sop_check"]);
                    SetCheckBox("cTensile", (bool)row1["judg_tensile_check"]);
                    SetCheckBox("cElongation", (bool)row1["judg_elongation_check"]);
                    // 검사결과
                    SetCheckBox("cResult", (bool)row1["result"]);

                    // The issue date must be non-null, or Convert.ToDateTime throws.
                    cPubDate.Text = Convert.ToDateTime(row1["PubDate"]).ToString("yyyy-MM-dd");
                    cPublisher.Text = row1["Publisher"].ToString();
                    cPubNum.Text = row1["PubNum"].ToString();
                }

                iIdx++;
            }
        }

        /// <summary>
        /// Marks one cell of a Y/N pair. The name plus "Y" and the name plus "N" must both name
        /// cells; for example, "cSop" sets cSopY and cSopN. Exactly one of the two shows ■ after
        /// each call.
        /// </summary>
        void SetCheckBox(string sCheckBox, bool bChkY) {
            XRTableCell chk_Y = (XRTableCell)FindControl(sCheckBox + "Y", true);
            XRTableCell chk_N = (XRTableCell)FindControl(sCheckBox + "N", true);

            if (bChkY) {
                chk_Y.Text = "■";
                chk_N.Text = "□";
            } else {
                chk_Y.Text = "□";
                chk_N.Text = "■";
            }
        }

        /// <summary>
        /// Writes a number into the named cell. The name must match a declared cell.
        /// </summary>
        void SetTextBox(string sTextBox, string sValue) {
            XRTableCell textBar = (XRTableCell)FindControl(sTextBox, true);
            // The pattern drops trailing zeros and rounds to one decimal. 1234.56 prints
            // "1,234.6", 0.5 prints ".5", and 0 prints an empty string, so a zero reading shows as
            // a blank cell.
            textBar.Text = string.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    } 
}
