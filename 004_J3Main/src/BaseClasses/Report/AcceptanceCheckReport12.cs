using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using J3Main.DbObject;

namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport12 : DevExpress.XtraReports.UI.XtraReport
    {
        private AcceptanceInspectionMstTable m_dbMst;

        public DataRow m_Row;
        /// <summary>
        /// "-1" marks a purchase line with no acceptance inspection.
        /// </summary>
        private string m_sAcc_Midx = "";
        private int m_iBuy_Midx = 0;
        private int m_iBuy_Seq = 0;
        private DataTable m_dtTable = new DataTable();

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
        private XRTableCell cTensile3;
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
        private XRTableCell cElongation3;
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
        private XRTableCell cSop3;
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
        private XRTableCell cSopY;
        private XRTableCell cSopN;
        private XRTableCell cTensileY;
        private XRTableCell cTensileN;
        private XRTableCell cElongationY;
        private XRTableCell cElongationN;
        private XRTableCell cQty1;
        private XRTableCell cSop1;
        private XRTableCell cSop2;
        private XRTableCell xrTableCell128;
        private XRTableCell xrTableCell98;
        private XRTableCell cTensile1;
        private XRTableCell cTensile2;
        private XRTableCell xrTableCell129;
        private XRTableCell xrTableCell102;
        private XRTableCell cElongation1;
        private XRTableCell cElongation2;
        private XRTableCell xrTableCell131;
        private XRTableCell xrTableCell104;

        /// <summary>
        /// _nRow must provide "accept_ins_midx", "midx" and "seq". The inspection rows are loaded
        /// and the two purchase key columns are added before RefreshData runs, because RefreshData
        /// reads from m_dtTable.
        /// </summary>
        public AcceptanceCheckReport12( DataRow _nRow )
        {
            InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);

            m_Row = _nRow;
            // A missing or non-positive inspection key becomes the sentinel "-1". RefreshData
            // checks for it and then fills only the header cells, leaving every sample, judgment
            // and issuing cell at its designer text.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            // With the "-1" sentinel the loaded table is never read, because RefreshData returns
            // before the sample loop.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            // Adding a column with a DefaultValue also fills rows that are already loaded, so
            // every inspection row carries the purchase keys. Add throws DuplicateNameException if
            // LoadDataTable already returns a column with either name.
            DataColumn newColumn1 = new DataColumn("buy_midx", typeof(System.Int32));
            // This unboxes the raw value rather than using GMod.ConvertToInt, so "midx" and "seq"
            // must hold non-null Int32 values. DBNull or any other numeric type throws
            // InvalidCastException here.
            newColumn1.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(newColumn1);
            DataColumn newColumn2 = new DataColumn("buy_seq", typeof(System.Int32));
            newColumn2.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(newColumn2);

            RefreshData();
        }

        /// <summary>
        /// Fills the header from the purchase line, then fills the three sample columns and the
        /// judgment boxes from the inspection rows. Header values come from m_iBuy_Midx and
        /// m_iBuy_Seq, not from m_dtTable.
        /// </summary>
        private void RefreshData()
        {
            string sSql = string.Empty;
            sSql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            sSql += " FROM buy_m as m ";
            sSql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sSql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            // All joins are inner, so no row comes back when the line has no inspection or its
            // creator has no employees entry. The header cells then keep their designer text.
            sSql += " INNER JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            sSql += " INNER JOIN employees AS e ON i.data_creator = e.code ";
            // Only integers from ConvertToInt are concatenated, so the WHERE clause holds nothing
            // but digits and an optional minus sign.
            sSql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sSql += "   AND d.seq=" + m_iBuy_Seq.ToString();

            DataRow oRow = GVar.Db.GetDataRow(sSql);
            if (oRow != null)
            {
                cPname.Text = oRow["pname"].ToString();
                cNorm.Text = oRow["norm"].ToString();
                cQty1.Text = oRow["qty"].ToString();
                cCharge.Text = oRow["charge"].ToString();
                // Convert.ToDateTime throws on DBNull, so dealdate must be present whenever the
                // header row is found.
                cCheckDate.Text = Convert.ToDateTime(oRow["dealdate"]).ToString("yyyy-MM-dd");
                cLot_Num.Text = oRow["lot_num"].ToString();
            }
            
            // The header is filled first, so a line without an inspection still prints product,
            // lot, quantity, inspector and date.
            if(m_sAcc_Midx == "-1")
            { return; }

            // Sample numbering starts at 1 to match the cell suffixes, such as cThickness1 to
            // cThickness3.
            int iIndex = 1;
            // The layout has cells for samples 1 to 3 only. A fourth row would look up names such
            // as "cAppear4", which no declared cell has.
            foreach (DataRow newRow in m_dtTable.Rows)
            {

                // The (Boolean) cast needs a non-null bit value in each check column. DBNull
                // throws InvalidCastException.
                SetCheckBox("cAppear" + iIndex.ToString(), (Boolean)newRow["appearance_check"]);
                SetTextBox("cThickness"+ iIndex.ToString(), newRow["basesize_thickness"].ToString());
                SetTextBox("cWidth" + iIndex.ToString(), newRow["basesize_width"].ToString());
                SetTextBox("cLength" + iIndex.ToString(), newRow["basesize_length"].ToString());
                SetTextBox("cSop" + iIndex.ToString(), newRow["sop_num"].ToString());
                SetTextBox("cTensile" + iIndex.ToString(), newRow["tensile_num"].ToString());
                SetTextBox("cElongation" + iIndex.ToString(), newRow["elongation_num"].ToString());


                // The overall judgments, the result and the issuing details are read only from the
                // first row. The same columns on later rows are ignored, so the row order returned
                // by LoadDataTable decides which values print.
                if (iIndex == 1)
                {
                    // Passing the bare prefix targets the judgment pair: "cAppear" resolves to
                    // cAppearY and cAppearN. Inside the loop, "cAppear1" resolves to cAppear1Y and
                    // cAppear1N.
                    SetCheckBox("cAppear", (Boolean)newRow["judg_appearance_check"] );
                    SetCheckBox("cThickness", (Boolean)newRow["judg_basesize_thickness"]);
                    SetCheckBox("cWidth", (Boolean)newRow["judg_basesize_width"]);
                    SetCheckBox("cLength", (Boolean)newRow["judg_basesize_length"]);
                    SetCheckBox("cSop", (Boolean)newRow["judg_sop_num"]);
                    SetCheckBox("cTensile", (Boolean)newRow["judg_tensile_num"]);
                    SetCheckBox("cElongation", (Boolean)newRow["judg_elongation_num"]);
                    SetCheckBox("cResult", (Boolean)newRow["result"]);

                    // PubDate goes through the same conversion and must also be non-null on the
                    // first row.
                    cPubDate.Text = Convert.ToDateTime(newRow["PubDate"]).ToString("yyyy-MM-dd");
                    cPublisher.Text = newRow["Publisher"].ToString();
                    cPubNum.Text = newRow["PubNum"].ToString();
                }
                

                iIndex++;
            }
        }

        /// <summary>
        /// Sets a ■ / □ pair of cells: the filled square goes on the Y cell when bChkY is true,
        /// otherwise on the N cell. Both sCheckBox + "Y" and sCheckBox + "N" must name existing
        /// table cells. A null lookup fails on the Text assignment.
        /// </summary>
        private void SetCheckBox(string sCheckBox, Boolean bChkY)
        {
            DevExpress.XtraReports.UI.XRTableCell cCheckY = ((DevExpress.XtraReports.UI.XRTableCell)FindControl(sCheckBox + "Y", true));
            DevExpress.XtraReports.UI.XRTableCell cCheckN = ((DevExpress.XtraReports.UI.XRTableCell)FindControl(sCheckBox + "N", true));

            if (bChkY)
            {
                cCheckY.Text = "■";
                cCheckN.Text = "□";
            }
            else
            {
                cCheckY.Text = "□";
                cCheckN.Text = "■";
            }
        }

        /// <summary>
        /// Writes a numeric measurement into the cell named sTextBox, which must exist. Text is
        /// parsed by GMod.ConvertToDouble before formatting.
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            DevExpress.XtraReports.UI.XRTableCell cTextBox = ((DevExpress.XtraReports.UI.XRTableCell)FindControl(sTextBox, true));
            // The format keeps one rounded decimal and drops trailing zeros. For example, 1234.56
            // prints as "1,234.6" and 12 prints as "12". A value of 0 prints as an empty cell,
            // because "#" shows no digit for zero.
            cTextBox.Text = string.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        protected override void Dispose(bool disposing)
        {
            // components is only non-null when the designer created container-owned components.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
