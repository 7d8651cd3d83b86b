using System;
using System.ComponentModel;
using System.Data;
using DevExpress.XtraReports.UI;
using MjLib;
using J3Main.DbObject;

namespace J3Main.BaseClasses.Report {
    /// <summary>
    /// 입고 시 검수_자재 보고서
    /// </summary>
    public partial class AcceptanceCheckReport06 : DevExpress.XtraReports.UI.XtraReport {
        AcceptanceInspectionMstTable m_dbMst;

        public DataRow m_Row;
        DataTable m_dtTable = new DataTable();

        /// <summary>
        /// Kept as a string so that "-1" can act as the no-inspection marker tested in RefreshData.
        /// </summary>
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
        private XRTableCell xrTableCell143;
        private XRTableCell xrTableCell142;
        private XRTableCell xrTableCell112;
        private XRTableCell xrTableCell113;
        private XRTableCell cCh_cover1;
        private XRTableCell cCh_cover2;
        private XRTableCell cCh_cover3;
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
        private XRTableCell cCh_handle1;
        private XRTableCell cCh_handle2;
        private XRTableCell cCh_handle3;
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
        private XRTableRow xrTableRow55;
        private XRTableCell xrTableCell134;
        private XRTableCell xrTableCell135;
        private XRTableCell xrTableCell136;
        private XRTableCell xrTableCell137;
        private XRTableCell cMortis_width1;
        private XRTableCell cMortis_width2;
        private XRTableCell xrTableCell141;
        private XRTableRow xrTableRow58;
        private XRTableCell xrTableCell180;
        private XRTableCell xrTableCell181;
        private XRTableCell xrTableCell182;
        private XRTableCell xrTableCell183;
        private XRTableCell xrTableCell184;
        private XRTableCell xrTableCell185;
        private XRTableCell xrTableCell186;
        private XRTableCell xrTableCell187;
        private XRTableCell xrTableCell188;
        private XRTableCell xrTableCell189;
        private XRTableRow xrTableRow13;
        private XRTableCell xrTableCell57;
        private XRTableCell xrTableCell58;
        private XRTableCell xrTableCell59;
        private XRTableCell xrTableCell60;
        private XRTableCell cMortis_range1;
        private XRTableCell cMortis_range2;
        private XRTableCell cMortis_range3;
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
        private XRTableCell xrTableCell146;
        private XRTableCell xrTableCell147;
        private XRTableCell xrTableCell27;
        private XRTableCell xrTableCell38;
        private XRTableRow xrTableRow5;
        private XRTableCell xrTableCell1;
        private XRTableCell xrTableCell10;
        private XRTableCell xrTableCell37;
        private XRTableCell xrTableCell42;
        private XRTableCell xrTableCell14;
        private XRTableCell xrTableCell16;
        private XRTableCell xrTableCell20;
        private XRTableCell xrTableCell21;
        private XRTableCell xrTableCell22;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell43;
        private XRTableCell xrTableCell44;
        private XRTableCell xrTableCell45;
        private XRTableCell xrTableCell46;
        private XRTableCell xrTableCell47;
        private XRTableCell xrTableCell48;
        private XRTableCell cMortis_height1;
        private XRTableCell cMortis_height2;
        private XRTableCell cMortis_height3;
        private XRTableCell xrTableCell52;
        private XRTableRow xrTableRow11;
        private XRTableCell xrTableCell53;
        private XRTableCell xrTableCell54;
        private XRTableCell xrTableCell55;
        private XRTableCell xrTableCell56;
        private XRTableCell xrTableCell65;
        private XRTableCell xrTableCell66;
        private XRTableCell xrTableCell67;
        private XRTableCell xrTableCell68;
        private XRTableCell xrTableCell70;
        private XRTableCell xrTableCell17;
        private XRTableCell xrTableCell69;
        private XRTableCell cAppear1Y;
        private XRTableCell cAppear2Y;
        private XRTableCell cAppear3Y;
        private XRTableCell cAppearY;
        private XRTableCell cAppear1N;
        private XRTableCell cAppear2N;
        private XRTableCell cAppear3N;
        private XRTableCell cAppearN;
        private XRTableCell cCh_coverY;
        private XRTableCell cCh_coverN;
        private XRTableCell cCh_handleY;
        private XRTableCell cCh_handleN;
        private XRTableCell cMortis_width3;
        private XRTableCell cMortis_widthY;
        private XRTableCell cMortis_widthN;
        private XRTableCell cMortis_rangeY;
        private XRTableCell cMortis_rangeN;
        private XRTableCell cMortis_heightY;
        private XRTableCell cMortis_heightN;

        /// <summary>
        /// Builds the sheet for one purchase detail row. The row must carry midx, seq and
        /// accept_ins_midx. All cells are filled here, before the report is shown.
        /// </summary>
        public AcceptanceCheckReport06(DataRow _nRow) {
            InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);
            m_Row = _nRow;
            // An accept_ins_midx that converts to zero or less becomes the string "-1".
            // RefreshData treats "-1" as "no inspection recorded" and stops after filling the
            // header, so only the item details print.
            m_sAcc_Midx  = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx  = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq   = GMod.ConvertToInt(m_Row["seq"]);
            // Loads the inspection rows for this master key, one row per sample. The field
            // initializer's empty table is replaced here.
            m_dtTable    = m_dbMst.LoadDataTable( m_sAcc_Midx );

            // Adds the purchase key columns to the inspection table, with the purchase row's midx
            // and seq as their default values.
            DataColumn  DataColumn1 = new DataColumn("buy_midx", System.Type.GetType("System.Int32"));
            // This is a direct unbox, unlike the GMod.ConvertToInt reads above. midx must hold an
            // Int32 value, not DBNull or another numeric type, or the constructor throws.
            DataColumn1.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(DataColumn1);

            DataColumn  DataColumn2 = new DataColumn("buy_seq", System.Type.GetType("System.Int32"));
            DataColumn2.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(DataColumn2);

            RefreshData();
        }


        /// <summary>
        /// Fills the header from the purchase, product and employee tables first. Then, only when
        /// an inspection exists, it fills the per-sample checks, measurements and judgements.
        /// </summary>
        private void RefreshData() {
            /// ================================================================================
            /// [ Header Part Setting ]
            /// ================================================================================
            string sSql = string.Empty;
            sSql  = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            sSql += " FROM buy_m as m ";
            sSql += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sSql += " INNER JOIN product_m as p ON d.pcode=p.code ";
            // These are inner joins, so a buy_d line with no matching inspection master or creator
            // employee returns no row. The header cells then keep their designer text.
            sSql += " INNER JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            sSql += " INNER JOIN employees AS e ON i.data_creator = e.code ";
            // Both values are ints, so they are written into the query as plain numeric literals.
            sSql += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            sSql += "   AND d.seq=" + m_iBuy_Seq.ToString();

            // A null result leaves the header cells unchanged rather than clearing them.
            DataRow  xRow = GVar.Db.GetDataRow(sSql);
            if ( xRow != null ) {
                cPname.Text   = xRow["pname"].ToString();
                cNorm.Text    = xRow["norm"].ToString();
                cQty1.Text    = xRow["qty"].ToString();
                cCharge.Text  = xRow["charge"].ToString();
                // Convert.ToDateTime throws on DBNull, so dealdate must be set for any matched
                // row. It prints as the receipt date in yyyy-MM-dd form.
                cCheckDate.Text = Convert.ToDateTime(xRow["dealdate"]).ToString("yyyy-MM-dd");
                cLot_Num.Text   = xRow["lot_num"].ToString();
            }
            
            /// ================================================================================
            /// [ Data Part Setting ]
            /// ================================================================================
            if ( m_sAcc_Midx == "-1" ) return;

            int iCnt = 1;
            // Rows are numbered from 1, and each number picks the cell suffix for that sample. The
            // sheet has cells for samples 1 to 3 only. A fourth row would look up names such as
            // cAppear4Y, find no cell, and fail when its Text is set.
            foreach( DataRow  nRow in m_dtTable.Rows ) {
                // The (bool) casts require a non-null bit value in each flag column. DBNull throws
                // InvalidCastException here.
                SetCheckBox("cAppear" + iCnt.ToString(),        (bool)nRow["appearance_check"]);
                SetTextBox("cCh_cover" + iCnt.ToString(),       nRow["ch_cover"].ToString());
                SetTextBox("cCh_handle" + iCnt.ToString(),      nRow["ch_handle"].ToString());
                SetTextBox("cMortis_width" + iCnt.ToString(),   nRow["mortis_width"].ToString());
                SetTextBox("cMortis_range" + iCnt.ToString(),   nRow["mortis_range"].ToString());
                SetTextBox("cMortis_height" + iCnt.ToString(),  nRow["mortis_height"].ToString());

                // The per-item judgements, the overall result and the issue fields are read from
                // the first row only. The same columns in later rows are ignored.
                if ( iCnt == 1 ) {
                    SetCheckBox("cAppear",       (bool)nRow["judg_appearance_check"]);
                    SetCheckBox("cCh_cover",     (bool)nRow["judg_ch_cover"]);
                    SetCheckBox("cCh_handle",    (bool)nRow["judg_ch_handle"]);
                    SetCheckBox("cMortis_width", (bool)nRow["judg_mortis_width"]);
                    SetCheckBox("cMortis_range", (bool)nRow["judg_mortis_range"]);
                    SetCheckBox("cMortis_height",(bool)nRow["judg_mortis_height"]);

                    // Sets the cResultY/cResultN pair that marks the overall pass or fail of the
                    // sheet.
                    SetCheckBox("cResult",       (bool)nRow["result"]);
                    // PubDate must be non-null for the same reason as dealdate. It prints as
                    // yyyy-MM-dd.
                    cPubDate.Text   = Convert.ToDateTime(nRow["PubDate"]).ToString("yyyy-MM-dd");
                    cPublisher.Text = nRow["Publisher"].ToString();
                    cPubNum.Text    = nRow["PubNum"].ToString();
                }

                iCnt++;
            }
        }

        /// ===========================================================================
        /// <summary> 항목 체크 박스 </summary>
        /// ===========================================================================
        private void SetCheckBox ( string sCheckBox, bool bChkY ) {
            // The cells follow a naming rule: the prefix plus "Y" for the pass cell and plus "N"
            // for the fail cell. Both must exist somewhere in the report, because a missing one
            // makes FindControl return null and the Text assignment below throws.
            DevExpress.XtraReports.UI.XRTableCell cY = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sCheckBox + "Y", true);
            DevExpress.XtraReports.UI.XRTableCell cN = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sCheckBox + "N", true);

            // The filled square marks the chosen side and the empty square marks the other, so
            // exactly one of the pair is filled.
            if ( bChkY ) {
                cY.Text = "■";
                cN.Text = "□";
            } else {
                cY.Text = "□";
                cN.Text = "■";
            }
        }

        /// ===========================================================================
        /// <summary> 치수 텍스트 박스 </summary>
        /// ===========================================================================
        private void SetTextBox ( string sTextBox, string sValue ) {
            ((DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sTextBox, true)).Text = String.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        /// <summary>
        /// Releases the designer components before the base report's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
