using DevExpress.XtraReports.UI;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using J3Main.DbObject;

namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport09 : XtraReport
    {
        AcceptanceInspectionMstTable m_dbMst;
        public DataRow m_Row;
        /// <summary>
        /// Holds "-1" when the purchase line has no acceptance inspection record; RefreshData
        /// checks this value to skip the sample and verdict cells.
        /// </summary>
        string m_sAcc_Midx;
        int m_iBuy_Midx;
        int m_iBuy_Seq;
        DataTable m_dtTable = new DataTable();

        private IContainer components;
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
        private XRTableCell xrTableCell143;
        private XRTableCell xrTableCell142;
        private XRTableCell xrTableCell112;
        private XRTableCell xrTableCell113;
        private XRTableCell cThickness1;
        private XRTableCell cThickness2;
        private XRTableCell cThickness3;
        private XRTableCell xrTableCell117;
        private XRTableRow xrTableRow16;
        private XRTableCell xrTableCell160;
        private XRTableCell xrTableCell161;
        private XRTableCell xrTableCell162;
        private XRTableCell xrTableCell163;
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
        private XRTableCell xrTableCell145;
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
        private XRTableCell xrTableCell173;
        private XRTableCell xrTableCell174;
        private XRTableCell xrTableCell175;
        private XRTableCell xrTableCell176;
        private XRTableCell xrTableCell177;
        private XRTableCell xrTableCell178;
        private XRTableCell xrTableCell179;
        private XRTableRow xrTableRow11;
        private XRTableCell xrTableCell37;
        private XRTableCell xrTableCell38;
        private XRTableCell xrTableCell42;
        private XRTableCell xrTableCell43;
        private XRTableCell cTensile1;
        private XRTableCell cTensile2;
        private XRTableCell cTensile3;
        private XRTableCell xrTableCell47;
        private XRTableRow xrTableRow12;
        private XRTableCell xrTableCell49;
        private XRTableCell xrTableCell50;
        private XRTableCell xrTableCell51;
        private XRTableCell xrTableCell52;
        private XRTableCell xrTableCell53;
        private XRTableCell xrTableCell54;
        private XRTableCell xrTableCell55;
        private XRTableCell xrTableCell56;
        private XRTableRow xrTableRow17;
        private XRTableCell xrTableCell65;
        private XRTableCell xrTableCell66;
        private XRTableCell xrTableCell67;
        private XRTableCell xrTableCell68;
        private XRTableCell cElongation1;
        private XRTableCell cElongation2;
        private XRTableCell cElongation3;
        private XRTableCell xrTableCell72;
        private XRTableRow xrTableRow13;
        private XRTableCell xrTableCell57;
        private XRTableCell xrTableCell58;
        private XRTableCell xrTableCell59;
        private XRTableCell xrTableCell60;
        private XRTableCell xrTableCell61;
        private XRTableCell xrTableCell62;
        private XRTableCell xrTableCell63;
        private XRTableCell xrTableCell64;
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
        private XRTableCell cTensileY;
        private XRTableCell cTensileN;
        private XRTableCell cElongationY;
        private XRTableCell cElongationN;
        private XRTableCell cQty1;

        /// <summary>
        /// Expects a purchase-line row with accept_ins_midx, midx and seq columns. It loads the
        /// inspection rows for that line and fills the report cells right away.
        /// </summary>
        public AcceptanceCheckReport09(DataRow _nRow)
        {
            // Must run first: the cells that RefreshData writes to and looks up by name are
            // created here.
            InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);

            m_Row = _nRow;
            // Any key of zero or less, or one that converts to zero, becomes the "-1" sentinel
            // tested in RefreshData.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            // midx and seq must hold boxed Int32 values here, because the direct (int) unboxing
            // throws on DBNull or on another numeric type. Line 288 converts the same values
            // through GMod instead.
            DataColumn typeCol01 = new DataColumn("buy_midx", typeof(int));
            typeCol01.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(typeCol01);

            DataColumn typeCol02 = new DataColumn("buy_seq", typeof(int));
            typeCol02.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(typeCol02);

            // Runs after the extra columns are added, so m_dtTable already has its final shape
            // when it is read.
            RefreshData();
        }

        /// <summary>
        /// Fills the header from the purchase line, then fills the per-sample values and the
        /// verdict block from m_dtTable. Sample rows are numbered from 1, matching the cell name
        /// suffixes.
        /// </summary>
        private void RefreshData()
        {
            string sSql = string.Empty;
            sSql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            sSql += " FROM buy_m as m ";
            sSql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sSql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            sSql += " INNER JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            sSql += " INNER JOIN employees AS e ON i.data_creator = e.code ";
            // Both values are ints, so the concatenated text can only be digits or a minus sign.
            sSql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sSql += "   AND d.seq=" + m_iBuy_Seq.ToString();
            DataRow Row = GVar.Db.GetDataRow(sSql);
            // All joins are inner joins. A line with no acceptance record, or whose data_creator
            // has no match in employees, returns no row, and the header cells keep their designer
            // text.
            if (Row != null)
            {
                this.cPname.Text = Row["pname"].ToString();
                this.cNorm.Text = Row["norm"].ToString();
                this.cQty1.Text = Row["qty"].ToString();
                this.cCharge.Text = Row["charge"].ToString();
                // dealdate must not be null, because Convert.ToDateTime throws on DBNull. The
                // output is a zero-padded year-month-day.
                this.cCheckDate.Text = Convert.ToDateTime(Row["dealdate"]).ToString("yyyy-MM-dd");
                this.cLot_Num.Text = Row["lot_num"].ToString();
            }

            // With no inspection record the sample, verdict and issue cells are left as designed.
            if (m_sAcc_Midx == "-1") return;

            // The layout has sample cells only for suffixes 1 to 3. For a fourth row FindControl
            // finds no cell, and setting Text on it fails.
            int iCnt = 1;
            foreach (DataRow Row2 in m_dtTable.Rows)
            {
                // 강소재검사
                SetCheckBox("cAppear" + iCnt.ToString(), (bool)Row2["appearance_check"]);
                SetTextBox("cThickness" + iCnt.ToString(), Row2["basesize_thickness"].ToString());
                SetTextBox("cWidth" + iCnt.ToString(), Row2["basesize_width"].ToString());

                SetTextBox("cTensile" + iCnt.ToString(), Row2["tensile_num"].ToString());
                SetTextBox("cElongation" + iCnt.ToString(), Row2["elongation_num"].ToString());

                // Verdicts and issue data are read from the first row only. The same columns in
                // later rows are ignored.
                if (iCnt == 1)
                {
                    // 판정
                    SetCheckBox("cAppear", (bool)Row2["judg_appearance_check"]);
                    SetCheckBox("cThickness", (bool)Row2["judg_basesize_thickness"]);
                    SetCheckBox("cWidth", (bool)Row2["judg_basesize_length"]);
                    SetCheckBox("cTensile", (bool)Row2["judg_tensile_num"]);
                    SetCheckBox("cElongation", (bool)Row2["judg_elongation_num"]);
                    SetCheckBox("cResult", (bool)Row2["result"]);

                    // PubDate must be non-null for the same reason as dealdate.
                    this.cPubDate.Text = Convert.ToDateTime(Row2["PubDate"]).ToString("yyyy-MM-dd");
                    this.cPublisher.Text = Row2["Publisher"].ToString();
                    this.cPubNum.Text = Row2["PubNum"].ToString();
                }

                iCnt++;
            }
        }


        /// <summary>
        /// Marks exactly one of a Y/N cell pair. The pair is found by appending "Y" and "N" to the
        /// base name, so "cAppear1" addresses cAppear1Y and cAppear1N. Both cells must exist,
        /// otherwise the Text assignment fails.
        /// </summary>
        void SetCheckBox(string sCheckBox, bool bChkY)
        {
            XRTableCell CkY = (XRTableCell)this.FindControl(sCheckBox + "Y", true);
            XRTableCell CkN = (XRTableCell)this.FindControl(sCheckBox + "N", true);

            // The filled square marks the chosen box and the empty square marks the other, so the
            // two cells never both show filled.
            if (bChkY == true)
            {
                CkY.Text = "■";
                CkN.Text = "□";
            }
            else
            {
                CkY.Text = "□";
                CkN.Text = "■";
            }
        }

        /// <summary>
        /// Writes a numeric value with thousands separators and at most one decimal. For example
        /// 1234.56 shows as "1,234.6" and 0.5 as ".5". Zero shows as an empty cell, because every
        /// digit in the pattern is optional.
        /// </summary>
        void SetTextBox(string sTextBox, string sValue)
        {
            XRTableCell TextBox = (XRTableCell)this.FindControl(sTextBox, true);
            TextBox.Text = String.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        /// <summary>
        /// Releases the designer-created components before the base report disposes its own
        /// resources.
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
