/*
 * Prints an incoming-inspection report for one purchase receipt line. The constructor reads the
 * receipt master key, the line sequence and the inspection master key from the given row, loads
 * the inspection records for that key, and then calls RefreshData. RefreshData queries product,
 * quantity, lot, date and creator data for the receipt line into the header cells. When an
 * inspection key exists, it also writes each inspection record into numbered cells. SetCheckBox
 * and SetTextBox find cells by name, so the designer cell names and the names built in RefreshData
 * must stay in step.
 */
using System;
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using System.Data;
using System.Windows.Forms;
using MjLib;
using J3Main.DbObject;
using DevExpress.XtraPrinting;


namespace J3Main.BaseClasses.Report
{
	/// <summary>
	/// 수입검사성적서 출력
	/// </summary>
	public partial class AcceptanceCheckReport10 : DevExpress.XtraReports.UI.XtraReport
	{
        /// <summary>
        /// Inspection master table accessor bound to the global database; the constructor uses it
        /// once to load m_dtTable.
        /// </summary>
        AcceptanceInspectionMstTable m_dbMst;
        /// <summary>
        /// Receipt row passed to the constructor; it must contain accept_ins_midx, midx and seq
        /// columns.
        /// </summary>
        public DataRow m_Row;
        /// <summary>
        /// Inspection records for m_sAcc_Midx; the initial empty table is replaced in the
        /// constructor before RefreshData reads it.
        /// </summary>
        DataTable m_dtTable = new DataTable();

        /// <summary>
        /// Kept as a string because it is passed to LoadDataTable, and "-1" marks a receipt line
        /// with no inspection record.
        /// </summary>
        string m_sAcc_Midx;    //입고검사마스터키
        /// <summary>
        /// Used with m_iBuy_Seq to select exactly one buy_d line in RefreshData's query.
        /// </summary>
        int m_iBuy_Midx;       //구매입고 마스터키
        int m_iBuy_Seq;        //구매입고 일련번호

        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        private XRTableCell xrTableCell112;
        private XRTableCell xrTableCell113;
        /// <summary>
        /// Measurement cells are named cBlank{k}{i}, where k is the measurement column 1 to 6 and i
        /// is the inspection record number; the designer has cells for i from 1 to 3, and
        /// RefreshData finds them by name, so renaming one breaks the lookup.
        /// </summary>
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
        private XRTableRow xrTableRow11;
        private XRTableCell xrTableCell37;
        private XRTableCell xrTableCell38;
        private XRTableCell xrTableCell42;
        private XRTableCell xrTableCell43;
        private XRTableCell xrTableCell46;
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
        /// <summary>
        /// Check cells come in Y/N pairs that share a base name, such as cAppear1Y and cAppear1N;
        /// SetCheckBox appends the suffix, so both halves of a pair must exist.
        /// </summary>
        private XRTableCell cAppear1Y;
        private XRTableCell cAppear2Y;
        private XRTableCell cAppear3Y;
        private XRTableCell cAppearY;
        private XRTableCell cAppear1N;
        private XRTableCell cAppear2N;
        private XRTableCell cAppear3N;
        private XRTableCell cAppearN;
        private XRTableCell cBlankY;
        private XRTableCell xrTableCell48;
        private XRTableCell xrTableCell101;
        private XRTableCell cBlankN;
        private XRTableCell cTensileY;
        private XRTableCell cTensileN;
        private XRTableCell cElongationY;
        private XRTableCell cElongationN;
        private XRTableCell cQty1;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell80;
        private XRTableCell xrTableCell93;
        private XRTableCell xrTableCell94;
        private XRTableCell xrTableCell96;
        private XRTableCell xrTableCell97;
        private XRTableCell cBlank51;
        private XRTableCell cBlank52;
        private XRTableCell cBlank53;
        private XRTableCell xrTableCell103;
        private XRTableCell xrTableCell104;
        private XRTableRow xrTableRow5;
        private XRTableCell xrTableCell61;
        private XRTableCell xrTableCell62;
        private XRTableCell xrTableCell69;
        private XRTableCell xrTableCell73;
        private XRTableCell xrTableCell74;
        private XRTableCell cBlank61;
        private XRTableCell cBlank62;
        private XRTableCell cBlank63;
        private XRTableCell xrTableCell78;
        private XRTableCell xrTableCell79;
        /// <summary>
        /// Tensile and elongation pairs with suffix 1 are filled only from the first inspection
        /// record, together with the overall judgement pairs without a number.
        /// </summary>
        private XRTableCell cTensile1Y;
        private XRTableCell cTensile1N;
        private XRTableCell cElongation1Y;
        private XRTableCell cElongation1N;

		#region 생성자 및 소멸자
		
		/// <summary>
		/// Builds the report for one receipt row, with the keys and inspection table set before
		/// RefreshData runs.
		/// </summary>
		public AcceptanceCheckReport10(DataRow _nRow)
		{

			// Creates the designer cells first, because RefreshData writes into them.
			InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_Row = _nRow;

            // The inspection key is kept only when it converts to a positive integer; for example,
            // 0 gives "-1", which RefreshData treats as "not inspected".
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            // Loads the inspection records before the extra columns are added, so the columns are
            // appended to whatever schema LoadDataTable returns.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);
            DataColumn dcMidx = new DataColumn("buy_midx", typeof(int));
            // A direct (int) cast, so midx must be stored as a boxed int in the row, unlike the
            // ConvertToInt conversion above.
            dcMidx.DefaultValue = (int)m_Row["midx"];    //구매입고 마스터키
            m_dtTable.Columns.Add(dcMidx);
            DataColumn dcSeq = new DataColumn("buy_seq", typeof(int));
            dcSeq.DefaultValue = (int)m_Row["seq"];    //구매입고 일련번호
            m_dtTable.Columns.Add(dcSeq);
            // Must come last, since it reads every field set above.
            RefreshData();
		}
		
		/// <summary>
		/// Releases designer components only on an explicit dispose, then lets the base report
		/// release its own resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#endregion 생성자 및 소멸자

        #region 화면관련
        /// <summary>
		/// 화면 갱신
		/// </summary>
		private void RefreshData()
		{
            // Builds and runs one query for the receipt-line header, then fills the inspection
            // cells from m_dtTable when a key exists.
            string sSql = string.Empty;

            #region 품질경영품질보증매뉴얼(QP4-26-01) 개정2016.01.06 적용
            // 01. 수입검사성적서
            sSql = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            // Joins the receipt master to its lines and the product master to get the product
            // name, spec, deal date, lot and quantity.
            sSql = sSql + " FROM buy_m as m ";
            sSql = sSql + " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sSql = sSql + " INNER JOIN product_m as p ON d.pcode=p.code ";
            // The inspection and employee joins are LEFT, so a receipt line with no inspection
            // record or no matching creator employee still returns a row, with an empty charge.
            sSql = sSql + " LEFT JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            // Creator names come from the employees table through the inspection record's
            // data_creator code.
            sSql = sSql + " LEFT JOIN employees AS e ON i.data_creator = e.code ";
            // The integer keys are written into the SQL text, and the midx and seq pair selects a
            // single receipt line.
            sSql = sSql + " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sSql = sSql + "   AND d.seq=" + m_iBuy_Seq.ToString();

            // GetDataRow returns one row or null; on null the header cells keep their designer
            // text and the method continues to the inspection part.
            DataRow dr = GVar.Db.GetDataRow(sSql);
            if (dr != null)
            {
                cPname.Text = dr["pname"].ToString();
                cNorm.Text = dr["norm"].ToString();
                cQty1.Text = dr["qty"].ToString();
                cCharge.Text = dr["charge"].ToString();
                // Prints the receipt deal date as yyyy-MM-dd; dealdate must hold a value that
                // Convert.ToDateTime accepts.
                cCheckDate.Text = Convert.ToDateTime(dr["dealdate"]).ToString("yyyy-MM-dd");
                cLot_Num.Text = dr["lot_num"].ToString();
            }

            // With no inspection key, the check and measurement cells are left as designed and
            // only the header is filled.
            if (m_sAcc_Midx == "-1")
            {
                return;
            }

            // i is the 1-based record number that selects which numbered cells each inspection
            // record fills.
            int i = 1;
            foreach (DataRow dtRow in m_dtTable.Rows)
            {
                // Marks the appearance pair for this record; for example, the second record with
                // appearance_check true sets cAppear2Y to filled and cAppear2N to empty.
                SetCheckBox("cAppear" + i.ToString(), (bool)dtRow["appearance_check"]);

                // Each of the six base-size values goes to cell cBlank{k}{i}; for the first record
                // that is cBlank11 through cBlank61.
                SetTextBox("cBlank1" + i.ToString(), dtRow["basesize_blank1"].ToString());
                SetTextBox("cBlank2" + i.ToString(), dtRow["basesize_blank2"].ToString());
                SetTextBox("cBlank3" + i.ToString(), dtRow["basesize_blank3"].ToString());
                SetTextBox("cBlank4" + i.ToString(), dtRow["basesize_blank4"].ToString());
                SetTextBox("cBlank5" + i.ToString(), dtRow["basesize_blank5"].ToString());
                SetTextBox("cBlank6" + i.ToString(), dtRow["basesize_blank6"].ToString());

                // Only the first record supplies the tensile/elongation pair, the overall
                // judgements, the result and the publication fields; values from later records for
                // these fields are not printed.
                if (i == 1)
                {
                    SetCheckBox("cTensile" + i.ToString(), (bool)dtRow["judg_tensile_check"]);
                    SetCheckBox("cElongation" + i.ToString(), (bool)dtRow["judg_elongation_check"]);

                    // The unnumbered pairs hold the overall judgement; cTensile and cElongation
                    // reuse the same judg_ columns as cTensile1 and cElongation1.
                    SetCheckBox("cAppear", (bool)dtRow["judg_appearance_check"]);
                    SetCheckBox("cBlank", (bool)dtRow["judg_basesize_blank"]);
                    SetCheckBox("cTensile", (bool)dtRow["judg_tensile_check"]);
                    SetCheckBox("cElongation", (bool)dtRow["judg_elongation_check"]);

                    SetCheckBox("cResult", (bool)dtRow["result"]);

                    // The publication date must be convertible by Convert.ToDateTime, like
                    // dealdate above.
                    cPubDate.Text = Convert.ToDateTime(dtRow["PubDate"]).ToString("yyyy-MM-dd");
                    cPublisher.Text = dtRow["Publisher"].ToString();
                    cPubNum.Text = dtRow["PubNum"].ToString();
                }
                // Advances to the next numbered cell set, so records are laid out in the order
                // m_dtTable returns them.
                i++;
            }
            #endregion
		}

        /// <summary>
        /// CheckBox Y/N 설정
        /// </summary>
        /// <param name="sCheckBox"></param>
        /// <param name="bChkY"></param>
        private void SetCheckBox(string sCheckBox, bool bChkY)
        {
            // check 컨트롤은 해당 변수명에 Y/N 붙는다.
            XRTableCell cChkY = (XRTableCell)FindControl(sCheckBox + "Y", true);
            // Looks up both halves of the pair by base name plus "Y" and "N"; the cast assumes
            // each found control is an XRTableCell.
            XRTableCell cChkN = (XRTableCell)FindControl(sCheckBox + "N", true);
            // Exactly one box of the pair is filled: true fills Y and clears N, and false does the
            // reverse; for example, SetCheckBox("cResult", true) gives cResultY "■" and cResultN
            // "□".
            if (bChkY)
            {
                cChkY.Text = "■";
                cChkN.Text = "□";
            }
            else
            {
                cChkY.Text = "□";
                cChkN.Text = "■";
            }
        }

        /// <summary>
        /// Label 값 설정
        /// </summary>
        /// <param name="sTextBox"></param>
        /// <param name="sValue"></param>
        private void SetTextBox(string sTextBox, string sValue)
        {
            // Finds the cell by its exact built name, such as cBlank23, and casts it to
            // XRTableCell.
            XRTableCell cLabel = (XRTableCell)FindControl(sTextBox, true);
            // Converts the text to a number and formats it with thousands separators and at most
            // one decimal; for example, 1234.56 prints "1,234.6", 12 prints "12", 0.5 prints ".5",
            // and 0 prints nothing, because the pattern has only optional digits.
            cLabel.Text = string.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }
        #endregion
	}
}
