using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MjLib;

namespace J3Main.BaseClasses.Report {
    /// <summary>
    /// 입고검수성적서(1.5Inch_바리2,3차추가)
    /// </summary>
    public partial class AcceptanceCheckReport08 : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Replaced in the constructor by the inspection rows loaded for m_sAcc_Midx. Each row
        /// fills one sample column on the report, in the order the rows are returned.
        /// </summary>
        private DataTable m_dtTable = new DataTable();
		private DbObject.AcceptanceInspectionMstTable		m_dbMst;
        
		public DataRow						m_Row;
		/// <summary>
		/// Holds "-1" when the purchase line has no inspection record. RefreshData checks for that
		/// exact string to stop after the header fields.
		/// </summary>
		string								m_sAcc_Midx;
        int m_iBuy_Midx; 
        int m_iBuy_Seq;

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
        private XRTableCell xrTableCell143;
        private XRTableCell xrTableCell113;
        private XRTableCell cFc_Diameter1;
        private XRTableCell cFc_Diameter2;
        private XRTableCell cFc_Diameter3;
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
        private XRTableCell cFc_Depth1;
        private XRTableCell cFc_Depth2;
        private XRTableCell cFc_Depth3;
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
        private XRTableCell cFc_Head1;
        private XRTableCell cFc_Head2;
        private XRTableCell cFc_Head3;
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
        private XRTableCell cFc_Length1;
        private XRTableCell cFc_Length2;
        private XRTableCell cFc_Length3;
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
        private XRTableCell xrTableCell15;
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
        private XRTableCell cFc_DiameterY;
        private XRTableCell cFc_DiameterN;
        private XRTableCell cFc_DepthY;
        private XRTableCell cFc_DepthN;
        private XRTableCell cFc_HeadY;
        private XRTableCell cFc_HeadN;
        private XRTableCell cFc_LengthY;
        private XRTableCell cFc_LengthN;
        private XRTable vline_detail_left;
        private XRTableRow xrTableRow24;
        private XRTableCell xrTableCell34;
        private XRTableCell xrTableCell102;
        private XRTableCell xrTableCell103;
        private XRTableCell xrTableCell104;
        private XRTableCell xrTableCell105;
        private XRTableCell xrTableCell126;
        private XRTableCell xrTableCell127;
        private XRTableCell xrTableCell128;
        private XRTableCell xrTableCell129;
        private XRTableCell cFireCap;
        private XRTableRow xrTableRow5;
        private XRTableCell xrTableCell93;
        private XRTableCell cFirePin;
        private XRTableCell xrTableCell94;
        private XRTableCell xrTableCell95;
        private XRTableCell xrTableCell96;
        private XRTableCell xrTableCell97;
        private XRTableCell xrTableCell98;
        private XRTableCell xrTableCell99;
        private XRTableCell xrTableCell132;
        private XRTableCell xrTableCell43;
        private XRTableCell xrTableCell133;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell57;
        private XRTableCell xrTableCell58;
        private XRTableCell xrTableCell59;
        private XRTableCell xrTableCell142;
        private XRTableCell xrTableCell60;
        private XRTableCell xrTableCell61;
        private XRTableCell cFc_M61;
        private XRTableCell cFc_M62;
        private XRTableCell cFc_M63;
        private XRTableCell cFc_M6Y;
        private XRTableCell xrTableCell65;
        private XRTableRow xrTableRow13;
        private XRTableCell xrTableCell67;
        private XRTableCell xrTableCell68;
        private XRTableCell xrTableCell69;
        private XRTableCell xrTableCell145;
        private XRTableCell xrTableCell70;
        private XRTableCell xrTableCell71;
        private XRTableCell xrTableCell72;
        private XRTableCell xrTableCell79;
        private XRTableCell xrTableCell80;
        private XRTableCell cFc_M6N;
        private XRTableCell xrTableCell131;

        public AcceptanceCheckReport08(DataRow _nRow)
        {
			InitializeComponent();

			m_dbMst								= new DbObject.AcceptanceInspectionMstTable(GVar.Db);
            m_Row = _nRow;
            // Zero, negative and unconvertible values all become "-1". This marks the lot as not
            // inspected, so only the header section is filled.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);
                       
			m_dtTable								= m_dbMst.LoadDataTable(m_sAcc_Midx);			
			DataColumn temp							= new DataColumn("buy_midx", typeof(int));
            // This is a direct unboxing cast, unlike the GMod.ConvertToInt calls above. It throws
            // InvalidCastException unless the cell holds exactly an int, so a long, decimal or
            // DBNull "midx" fails here.
            temp.DefaultValue = (int)m_Row["midx"];            
            m_dtTable.Columns.Add(temp);

            DataColumn temp1                        = new DataColumn("buy_seq", typeof(int));
            // Same direct int unboxing as for "midx". A "seq" value of any other type or DBNull
            // throws.
            temp1.DefaultValue                      = (int)m_Row["seq"];            
            m_dtTable.Columns.Add(temp1);
            
			// Runs last so the header query can use m_iBuy_Midx and m_iBuy_Seq, and the loop can
			// read the table loaded above.
			RefreshData();
        }

        private void RefreshData()
        {
            //매입거래처제품 정보
            string sql = string.Empty;
            // Every join is INNER. If the line has no inspection record, or its data_creator has
            // no employees row, nothing comes back. The header cells then keep their designer
            // text.
            sql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            sql += " FROM buy_m as m ";
            sql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            sql += " INNER JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            sql += " INNER JOIN employees AS e ON i.data_creator = e.code ";
            // Both values are ints, so only digits and a minus sign can enter the SQL text.
            sql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sql += "   AND d.seq=" + m_iBuy_Seq.ToString();

            DataRow rowBuy = GVar.Db.GetDataRow(sql);
            if (rowBuy != null)
            {                
                cNorm.Text = rowBuy["norm"].ToString();
                cQty1.Text = rowBuy["qty"].ToString();
                cCharge.Text = rowBuy["charge"].ToString();
                // Convert.ToDateTime throws on DBNull, so a null dealdate stops the report from
                // being built.
                cCheckDate.Text = Convert.ToDateTime(rowBuy["dealdate"]).ToString("yyyy-MM-dd");
                cLot_Num.Text = rowBuy["lot_num"].ToString();
            }
            
            // Without an inspection record there are no measurements, marks or issuer details to
            // show. Those cells keep their designer text.
            if (m_sAcc_Midx == "-1") return;

            // iChk is a 1-based position that becomes the control name suffix. The second row
            // fills cFc_Diameter2, cAppear2Y/cAppear2N and so on. The layout has cells for
            // positions 1 to 3 only. A fourth row finds no control, and setting its Text throws.
            int iChk = 1;
            foreach (DataRow row in m_dtTable.Rows)
            {
                //체크 박스 셋팅
                SetCheckBox("cAppear" + iChk.ToString(), (bool)row["appearance_check"]);
               
                //측정치 셋팅
                SetTextBox("cFc_Diameter" + iChk.ToString(), row["fc_diameter"].ToString());
                // The (bool) casts in this loop throw on DBNull. Every flag column must hold a
                // real boolean in every row.
                SetTextBox("cFc_Depth" + iChk.ToString(), row["fc_depth"].ToString());
                SetTextBox("cFc_Head" + iChk.ToString(), row["fc_head"].ToString());
                SetTextBox("cFc_Length" + iChk.ToString(), row["fc_length"].ToString());
                // With position 2 this builds the name "cFc_M62". Measurement names take the bare
                // suffix, while check marks add "Y"/"N" inside SetCheckBox.
                SetTextBox("cFc_M6" + iChk.ToString(), row["fc_m6"].ToString());

                // Cap/pin, the per-item judgements, the overall result and the issuer block come
                // from the first row only. The same columns in later rows are ignored.
                if (iChk == 1)
                {
                    // false marks the cap box and true marks the pin box. Exactly one of the two
                    // is ever filled.
                    if (!(bool)row["firecappin"])
                    {
                        cFireCap.Text = "■";
                        cFirePin.Text = "□";
                    }
                    else
                    {
                        cFireCap.Text = "□";
                        cFirePin.Text = "■";
                    }
                        
                    //판정 체크 박스 셋팅                    
                    SetCheckBox("cAppear", (bool)row["judg_appearance_check"]);                    
                    SetCheckBox("cFc_Diameter", (bool)row["judg_fc_diameter"]);
                    SetCheckBox("cFc_Depth", (bool)row["judg_fc_depth"]);
                    SetCheckBox("cFc_Head", (bool)row["judg_fc_head"]);
                    SetCheckBox("cFc_Length", (bool)row["judg_fc_length"]);
                    SetCheckBox("cFc_M6", (bool)row["judg_fc_m6"]);
                    // "cResult" targets cResultY/cResultN, the overall pass/fail pair in the
                    // footer.
                    SetCheckBox("cResult", (bool)row["result"]);

                    // A null PubDate throws here, just as a null dealdate does in the header.
                    cPubDate.Text = Convert.ToDateTime(row["PubDate"]).ToString("yyyy-MM-dd");
                    cPublisher.Text = row["Publisher"].ToString();
                    cPubNum.Text = row["PubNum"].ToString();
                }
                iChk++;
            }
        }

        /// <summary>
        /// Marks a Y/N pair found by name: sCheckBox + "Y" and sCheckBox + "N". For example,
        /// "cFc_Depth" resolves to cFc_DepthY and cFc_DepthN. One cell always gets "■" and the
        /// other "□", so a pair never shows both or neither once it is set.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            // FindControl searches nested bands and tables by Name. A missing Y or N cell yields
            // null, and the Text assignment below then throws.
            DevExpress.XtraReports.UI.XRTableCell Y = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sCheckBox + "Y", true);
            DevExpress.XtraReports.UI.XRTableCell N = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sCheckBox + "N", true);
            if(bChkY) {
                Y.Text = "■";
                N.Text = "□";
            } else {
                Y.Text = "□";
                N.Text = "■";
            }
        }

        /// <summary>
        /// Writes one measurement into the cell whose Name is exactly sTextBox.
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            DevExpress.XtraReports.UI.XRTableCell Y = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sTextBox, true);
            // "#,###.#" keeps at most one decimal and adds no leading zero. For example, 1234.56
            // becomes "1,234.6", 12.04 becomes "12" and 0.5 becomes ".5". A value of 0 prints as
            // an empty string, so a zero measurement looks the same as a blank one.
            Y.Text = string.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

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
