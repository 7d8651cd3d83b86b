namespace J3Main.BaseClasses.Report
{
    using DbObject;
    using DevExpress.XtraReports.UI;
    using System;
    using System.Data;
    using System.Drawing.Printing;

    public partial class AcceptanceCheckReport07 : XtraReport
    {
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
        private XRTableCell cSop1;
        private XRTableCell cSop2;
        private XRTableCell cSop3;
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
        private XRTableCell cTensile1;
        private XRTableCell cTensile2;
        private XRTableCell cTensile3;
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
        private XRTableCell xrTableCell142;
        private XRTableCell xrTableCell112;
        private XRTableCell xrTableCell163;
        private XRTableCell xrTableCell145;
        private XRTableCell xrTableCell173;
        private XRTableCell xrTableCell147;
        private XRTableCell xrTableCell183;
        private XRTableCell cAppear1Y;
        private XRTableCell cAppear2Y;
        private XRTableCell cAppear3Y;
        private XRTableCell cAppearY;
        private XRTableCell cAppear1N;
        private XRTableCell cAppear2N;
        private XRTableCell cAppear3N;
        private XRTableCell cAppearN;
        private XRTableCell cThicknessY;
        private XRTableCell xrTableCell731;
        private XRTableCell xrTableCell73;
        private XRTableCell cThicknessN;
        private XRTableCell xrTableCell75;
        private XRTableCell xrTableCell76;
        private XRTableCell cSopY;
        private XRTableCell cSopN;
        private XRTableCell cTensileY;
        private XRTableCell cTensileN;
        private XRTable vline_detail_left;
        private XRTableRow xrTableRow24;
        private XRTableCell xrTableCell34;
        private XRTableCell xrTableCell125;
        private DataTable m_dtTable = new DataTable();

        /// <summary>
        /// The row must carry accept_ins_midx, midx and seq. midx and seq select the purchase line,
        /// and accept_ins_midx selects the inspection record.
        /// </summary>
        public AcceptanceCheckReport07(DataRow _nRow)
        {
            this.InitializeComponent();
            this.m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            this.m_Row = _nRow;
            // "-1" marks a purchase line with no inspection record yet. RefreshData compares
            // against this exact string to skip the sample and judgement cells, so both places
            // must use the same marker.
            this.m_sAcc_Midx = GMod.ConvertToInt(this.m_Row["accept_ins_midx"]) > 0 ? this.m_Row["accept_ins_midx"].ToString() : "-1";
            this.m_iBuy_Midx = GMod.ConvertToInt(this.m_Row["midx"]);
            this.m_iBuy_Seq = GMod.ConvertToInt(this.m_Row["seq"]);
            // This replaces the empty table created at the field declaration. Only the loaded
            // table is read afterwards.
            this.m_dtTable = this.m_dbMst.LoadDataTable(this.m_sAcc_Midx);
            // These columns copy the purchase keys onto every loaded inspection row. ADO.NET gives
            // rows that already exist the column's DefaultValue, so no row needs to be set by
            // hand. The direct (int) cast needs the source value boxed as an int. A DBNull or
            // other numeric type throws here, unlike the tolerant conversion used for the fields
            // above.
            DataColumn column = new DataColumn("buy_midx", typeof(int));
            column.DefaultValue = (int)this.m_Row["midx"];
            this.m_dtTable.Columns.Add(column);
            DataColumn column2 = new DataColumn("buy_seq", typeof(int));
            column2.DefaultValue = (int)this.m_Row["seq"];
            this.m_dtTable.Columns.Add(column2);
            // This must run after InitializeComponent, so the cells it fills already exist. It
            // must also run after the key columns are added.
            this.RefreshData();
        }

        /// <summary>
        /// The designer container is only disposed on an explicit Dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This fills the printed cells from two sources. The header comes from a query on the
        /// purchase line, and the samples and judgements come from the inspection table loaded in
        /// the constructor.
        /// </summary>
        private void RefreshData()
        {
            DataRow row;
            string str = string.Empty;
            str = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            // The inner join on acceptance_inspection_m means a purchase line without an
            // inspection record returns no row. In that case the product, quantity, lot, inspector
            // and date cells keep their designed text.
            str = (((str + " FROM buy_m as m ") + " INNER JOIN buy_d as d ON m.midx=d.midx ") + " INNER JOIN product_m as p ON d.pcode=p.code ") + " INNER JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx " + " INNER JOIN employees AS e ON i.data_creator = e.code ";
            // The keys come from int fields, so the concatenated values can only be numbers.
            str = (str + " WHERE d.midx=" + this.m_iBuy_Midx.ToString()) + "   AND d.seq=" + this.m_iBuy_Seq.ToString();
            // GetDataRow returning null leaves the whole header block untouched. The sample
            // section below still runs on its own condition.
            if ((row = GVar.Db.GetDataRow(str)) != null)
            {
                this.cPname.Text = row["pname"].ToString();
                this.cNorm.Text = row["norm"].ToString();
                this.cQty1.Text = row["qty"].ToString();
                this.cCharge.Text = row["charge"].ToString();
                // The date on the sheet is the purchase deal date. A DBNull here throws instead of
                // leaving the cell blank.
                this.cCheckDate.Text = Convert.ToDateTime(row["dealdate"]).ToString("yyyy-MM-dd");
                this.cLot_Num.Text = row["lot_num"].ToString();
            }
            if (this.m_sAcc_Midx != "-1")
            {
                int num = 1;
                foreach (DataRow row2 in this.m_dtTable.Rows)
                {
                    // Each data row is one sample, and the counter becomes the cell-name suffix.
                    // The sheet only has cells for samples 1 to 3, so the table must hold at most
                    // three rows. A fourth row would look up cells such as cThickness4, which the
                    // layout does not have.
                    this.SetCheckBox("cAppear" + num.ToString(), (bool)row2["appearance_check"]);
                    // The measurement values go through SetTextBox, so they are printed as
                    // numbers, not as the stored text.
                    this.SetTextBox("cThickness" + num.ToString(), row2["basesize_thickness"].ToString());
                    this.SetTextBox("cWidth" + num.ToString(), row2["basesize_width"].ToString());
                    this.SetTextBox("cLength" + num.ToString(), row2["basesize_length"].ToString());
                    this.SetTextBox("cSop" + num.ToString(), row2["sop_num"].ToString());
                    this.SetTextBox("cTensile" + num.ToString(), row2["tensile_num"].ToString());
                    // The pass/fail judgements and certificate details are read from the first row
                    // only. Any values that later rows hold in these columns never reach the
                    // sheet.
                    if (num == 1)
                    {
                        // Width and length have no judgement pair of their own. Only thickness,
                        // appearance, test values and the overall result get Y/N boxes.
                        this.SetCheckBox("cAppear", (bool)row2["judg_appearance_check"]);
                        this.SetCheckBox("cThickness", (bool)row2["judg_basesize_thickness"]);
                        this.SetCheckBox("cSop", (bool)row2["judg_sop_num"]);
                        this.SetCheckBox("cTensile", (bool)row2["judg_tensile_num"]);
                        this.SetCheckBox("cResult", (bool)row2["result"]);
                        // A DBNull publish date throws here, in the same way as the check date
                        // above.
                        this.cPubDate.Text = Convert.ToDateTime(row2["PubDate"]).ToString("yyyy-MM-dd");
                        this.cPublisher.Text = row2["Publisher"].ToString();
                        this.cPubNum.Text = row2["PubNum"].ToString();
                    }
                    num++;
                }
            }
        }

        /// <summary>
        /// The cells act as check boxes by holding a filled or empty square character.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            // The name gets a "Y" and an "N" suffix, so both cells must exist in the layout.
            // Exactly one of the pair is shown filled. For example, "cResult" with true fills
            // cResultY and empties cResultN.
            XRTableCell cell = (XRTableCell) this.FindControl(sCheckBox + "Y", true);
            XRTableCell cell2 = (XRTableCell) this.FindControl(sCheckBox + "N", true);
            if (bChkY)
            {
                cell.Text = "■";
                cell2.Text = "□";
            }
            else
            {
                cell.Text = "□";
                cell2.Text = "■";
            }
        }

        /// <summary>
        /// The value is parsed as a number and reformatted, so text that is not numeric is never
        /// shown as entered.
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            ((XRTableCell) this.FindControl(sTextBox, true)).Text = $"{GMod.ConvertToDouble(sValue):#,###.#}";
        }
        public DataRow m_Row;
        private AcceptanceInspectionMstTable m_dbMst;
        private string m_sAcc_Midx;
        private int m_iBuy_Midx;
        private int m_iBuy_Seq;
        private System.ComponentModel.IContainer components;
    }
}
