#region

using System;
using System.ComponentModel;
using System.Data;
using DevExpress.XtraReports.UI;
using J3Main.DbObject;
using MjLib;

#endregion

namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport15 : XtraReport
    {
        private IContainer components;

        private DataTable m_dtTable = new DataTable();
        private AcceptanceInspectionMstTable m_dbMst;
        private string m_sAcc_Midx;
        private int m_iBuy_Midx;
        private int m_iBuy_Seq;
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

        public DataRow m_Row;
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
        private XRTableCell xrTableCell112;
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
        private XRTable vline_detail_right;
        private XRTableRow xrTableRow28;
        private XRTableCell xrTableCell35;
        private XRTable vline_detail_left;
        private XRTableRow xrTableRow24;
        private XRTableCell xrTableCell34;
        private XRTableRow xrTableRow5;
        private XRTableCell xrTableCell37;
        private XRTableCell xrTableCell38;
        private XRTableCell xrTableCell43;
        private XRTableCell xrTableCell44;
        private XRTableCell cTemp201;
        private XRTableCell cTemp202;
        private XRTableCell cTemp203;
        private XRTableCell cTemp20Y;
        private XRTableCell xrTableCell50;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell51;
        private XRTableCell xrTableCell52;
        private XRTableCell xrTableCell54;
        private XRTableCell xrTableCell55;
        private XRTableCell xrTableCell56;
        private XRTableCell xrTableCell57;
        private XRTableCell xrTableCell58;
        private XRTableCell cTemp20N;
        private XRTableCell xrTableCell60;

        public AcceptanceCheckReport15(DataRow _nRow)
        {
            InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);

            m_Row = _nRow;

            // A missing or non-positive accept_ins_midx becomes the string "-1". RefreshData tests
            // for exactly this value, so both places must change together.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0
                ? m_Row["accept_ins_midx"].ToString()
                : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);


            // Load the inspection rows before the buy keys are added as columns. The columns carry
            // the keys of the purchase line this report was opened for.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            DataColumn newCol1 = new DataColumn("buy_midx", typeof(Int32));
            // This direct cast needs midx to be stored as a boxed Int32. A DBNull or another
            // numeric type throws InvalidCastException here, whereas the ConvertToInt call above
            // does not.
            newCol1.DefaultValue = (int) m_Row["midx"];
            m_dtTable.Columns.Add(newCol1);

            DataColumn newCol2 = new DataColumn("buy_seq", typeof(Int32));
            // The same rule applies to seq: it must be a boxed Int32, or this cast throws.
            newCol2.DefaultValue = (int) m_Row["seq"];
            m_dtTable.Columns.Add(newCol2);

            RefreshData();
        }

        /// <summary>
        /// Fill the header cells first, then one column per sample row. If no inspection is linked,
        /// stop after the header.
        /// </summary>
        private void RefreshData()
        {
            string sQuery = string.Empty;
            // Every join is inner. A purchase line with no linked inspection, or an inspection
            // whose creator is not in employees, returns no row. The header cells then keep their
            // designer text.
            sQuery = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            sQuery += " FROM buy_m as m ";
            sQuery += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sQuery += " INNER JOIN product_m as p ON d.pcode=p.code ";
            sQuery += " INNER JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            sQuery += " INNER JOIN employees AS e ON i.data_creator = e.code ";
            // Both keys are ints, so the concatenated SQL is always a plain number comparison.
            sQuery += " WHERE d.midx=" + m_iBuy_Midx;
            sQuery += "   AND d.seq=" + m_iBuy_Seq;
            DataRow r = GVar.Db.GetDataRow(sQuery);
            if (r != null)
            {
                cPname.Text = r["pname"].ToString();
                cNorm.Text = r["norm"].ToString();
                cQty1.Text = r["qty"].ToString();
                cCharge.Text = r["charge"].ToString();
                // Convert.ToDateTime throws on DBNull, so dealdate must be set for any matched
                // row.
                cCheckDate.Text = Convert.ToDateTime(r["dealdate"]).ToString("yyyy-MM-dd");
                cLot_Num.Text = r["lot_num"].ToString();
            }

            // With no inspection there are no sample or judgment values, so the check boxes and
            // figures stay as designed.
            if (m_sAcc_Midx == "-1")
            {
                return;
            }

            // Sample numbers start at 1 because the controls are named with suffixes 1 to 3, for
            // example cThickness1. Only three sample slots exist. A fourth row would look up names
            // such as cThickness4, which have no control.
            int iTime = 1;
            foreach (DataRow dr in m_dtTable.Rows)
            {
                // Each (bool) cast throws if the column holds DBNull, so every check column must
                // be filled.
                SetCheckBox("cAppear" + iTime.ToString(), (bool) dr["appearance_check"]);
                SetTextBox("cThickness" + iTime.ToString(), dr["basesize_thickness"].ToString());
                SetTextBox("cWidth" + iTime.ToString(), dr["basesize_width"].ToString());
                SetTextBox("cLength" + iTime.ToString(), dr["basesize_length"].ToString());
                // The temperature cells put the sample number right after "cTemp20". Sample 2
                // gives "cTemp202", and the judgment pair becomes "cTemp20Y" and "cTemp20N".
                SetTextBox("cTemp20" + iTime.ToString(), dr["temp_20"].ToString());

                // The judgments, overall result and certificate fields are read only from the
                // first row. Values in later rows are ignored.
                if (iTime == 1)
                {
                    SetCheckBox("cAppear", (bool) dr["judg_appearance_check"]);
                    SetCheckBox("cThickness", (bool) dr["judg_basesize_thickness"]);
                    SetCheckBox("cWidth", (bool) dr["judg_basesize_Width"]);
                    SetCheckBox("cLength", (bool) dr["judg_basesize_length"]);
                    SetCheckBox("cTemp20", (bool) dr["judg_temp_20"]);
                    // "cResult" resolves to the pair cResultY and cResultN in the footer.
                    SetCheckBox("cResult", (bool) dr["result"]);

                    // PubDate must not be DBNull, or Convert.ToDateTime throws.
                    cPubDate.Text = Convert.ToDateTime(dr["PubDate"]).ToString("yyyy-MM-dd");
                    cPublisher.Text = dr["Publisher"].ToString();
                    cPubNum.Text = dr["PubNum"].ToString();
                }

                iTime++;
            }
        }

        /// <summary>
        /// This drives a Y/N pair of cells named sCheckBox + "Y" and sCheckBox + "N". The filled
        /// square marks the chosen side, and the other side always gets an empty square. Both
        /// controls must exist under these exact names.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            // FindControl searches nested controls as well, because the cells sit inside tables in
            // different bands.
            XRTableCell cY = (XRTableCell) FindControl(sCheckBox + "Y", true);
            XRTableCell cN = (XRTableCell) FindControl(sCheckBox + "N", true);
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
        /// sTextBox must be the exact name of an XRTableCell in the report.
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            XRTableCell c = (XRTableCell) FindControl(sTextBox, true);
            // The pattern uses grouping and at most one decimal. For example, 1234.56 prints as
            // "1,234.6" and 0.5 as ".5". Because every digit placeholder is "#", a value of 0
            // prints as an empty string.
            c.Text = string.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        protected override void Dispose(bool disposing)
        {
            // components is only created by designer code, so it may be null here.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
    }
}
