using System;
using System.Data;
using J3Main.DbObject;
using MjLib.WinForm;

namespace J3Main.BaseClasses.Report
{
    public partial class AcceptanceCheckReport04 : DevExpress.XtraReports.UI.XtraReport
    {
        AcceptanceInspectionMstTable m_dbMst;
        System.Data.DataTable m_dtTable = new System.Data.DataTable();
        public DataRow m_Row;
        string m_sAcc_Midx;
        int m_iBuy_Midx;
        int m_iBuy_Seq;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRTable xrTable_PF;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow10;
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell cTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        private DevExpress.XtraReports.UI.XRTableCell pf_No;
        private DevExpress.XtraReports.UI.XRTableCell cPublisher;
        private DevExpress.XtraReports.UI.XRTableCell pf_Tax;
        private DevExpress.XtraReports.UI.XRTable xrTable2;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell7;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell9;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell12;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.XRTableCell cLogo;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow14;
        private DevExpress.XtraReports.UI.XRTableCell cmethod;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRTable xrTable20;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow15;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell40;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell41;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell154;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell155;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell156;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell157;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell158;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell159;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow52;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell91;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell110;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell143;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell142;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell112;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell113;
        private DevExpress.XtraReports.UI.XRTableCell cThickness1;
        private DevExpress.XtraReports.UI.XRTableCell cThickness2;
        private DevExpress.XtraReports.UI.XRTableCell cThickness3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell117;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow16;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell160;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell161;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell162;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell163;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell164;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell165;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell166;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell167;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell168;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell169;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow53;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell118;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell119;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell144;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell145;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell120;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell121;
        private DevExpress.XtraReports.UI.XRTableCell cWidth1;
        private DevExpress.XtraReports.UI.XRTableCell cWidth2;
        private DevExpress.XtraReports.UI.XRTableCell cWidth3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell125;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow57;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell170;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell171;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell172;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell173;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell174;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell175;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell176;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell177;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell178;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell179;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow55;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell134;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell135;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell146;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell147;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell136;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell137;
        private DevExpress.XtraReports.UI.XRTableCell cLength1;
        private DevExpress.XtraReports.UI.XRTableCell cLength2;
        private DevExpress.XtraReports.UI.XRTableCell cLength3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell141;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow58;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell180;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell181;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell182;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell183;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell184;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell185;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell186;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell187;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell188;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell189;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow11;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell37;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell38;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell42;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell43;
        private DevExpress.XtraReports.UI.XRTableCell cSop1;
        private DevExpress.XtraReports.UI.XRTableCell cSop2;
        private DevExpress.XtraReports.UI.XRTableCell cSop3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell47;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow12;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell49;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell50;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell51;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell52;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell53;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell54;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell55;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell56;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow17;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell65;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell66;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell67;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell68;
        private DevExpress.XtraReports.UI.XRTableCell cTensile1;
        private DevExpress.XtraReports.UI.XRTableCell cTensile2;
        private DevExpress.XtraReports.UI.XRTableCell cTensile3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell72;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow13;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell57;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell58;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell59;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell60;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell61;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell62;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell63;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell64;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow18;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell73;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell74;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell75;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell76;
        private DevExpress.XtraReports.UI.XRTableCell cElongation1;
        private DevExpress.XtraReports.UI.XRTableCell cElongation2;
        private DevExpress.XtraReports.UI.XRTableCell cElongation3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell80;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell93;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell94;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell95;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell96;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell97;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell98;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell99;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell100;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow56;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell148;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell149;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell150;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell151;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell11;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell39;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell152;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell153;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell26;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow27;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell30;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell224;
        private DevExpress.XtraReports.UI.XRTableCell cSign1;
        private DevExpress.XtraReports.UI.XRTableCell cSign2;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow26;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell225;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell229;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell28;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell230;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow25;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell202;
        private DevExpress.XtraReports.UI.XRTableCell cCharge;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell204;
        private DevExpress.XtraReports.UI.XRTableCell cCheckDate;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell214;
        private DevExpress.XtraReports.UI.XRTableCell cLot_Num;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell223;
        private DevExpress.XtraReports.UI.XRTable hline_header_top;
        private DevExpress.XtraReports.UI.XRTableRow line_top;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell222;
        private DevExpress.XtraReports.UI.XRPictureBox piclogo;
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
        private DevExpress.XtraReports.UI.XRTable vline_header_left;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell3;
        private DevExpress.XtraReports.UI.XRTable vline_detail_right;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow28;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell35;
        private DevExpress.XtraReports.UI.XRTable vline_detail_left;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow24;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell34;
        private DevExpress.XtraReports.UI.XRTable xrTable4;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow19;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell32;
        private DevExpress.XtraReports.UI.XRTable xrTable3;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow9;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell31;
        private DevExpress.XtraReports.UI.XRTable hline_pgheader_top;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell29;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell13;
        private DevExpress.XtraReports.UI.XRTableCell cPname;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell18;
        private DevExpress.XtraReports.UI.XRTableCell cNorm;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell23;
        private DevExpress.XtraReports.UI.XRTableCell cQty1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell25;
        private DevExpress.XtraReports.UI.XRTable vline_header_right;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell4;
        private DevExpress.XtraReports.UI.XRTable hline_footer_bottom;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow31;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell82;
        private DevExpress.XtraReports.UI.XRTable vline_footer_right;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow30;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell81;
        private DevExpress.XtraReports.UI.XRTable vline_footer_left;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow29;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell36;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell33;
        private DevExpress.XtraReports.UI.XRTableCell cResultY;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell249;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow32;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell88;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell83;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell90;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell92;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell228;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell250;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow33;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell231;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell84;
        private DevExpress.XtraReports.UI.XRTableCell cPubDate;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell233;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell234;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell251;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow34;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell235;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell87;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell236;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell237;
        private DevExpress.XtraReports.UI.XRTableCell cResultN;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell252;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow36;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell243;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell247;
        private DevExpress.XtraReports.UI.XRTableCell cPubNum;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell245;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell242;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell253;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow35;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell239;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell248;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell240;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell241;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell246;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell254;
        private DevExpress.XtraReports.UI.XRTable hline_footer_top;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow23;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell256;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow51;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell108;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell106;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell107;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell86;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell109;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell89;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell111;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell85;
        private DevExpress.XtraReports.UI.XRTableCell cAppear1Y;
        private DevExpress.XtraReports.UI.XRTableCell cAppear2Y;
        private DevExpress.XtraReports.UI.XRTableCell cAppear3Y;
        private DevExpress.XtraReports.UI.XRTableCell cAppearY;
        private DevExpress.XtraReports.UI.XRTableCell cAppear1N;
        private DevExpress.XtraReports.UI.XRTableCell cAppear2N;
        private DevExpress.XtraReports.UI.XRTableCell cAppear3N;
        private DevExpress.XtraReports.UI.XRTableCell cAppearN;
        private DevExpress.XtraReports.UI.XRTableCell cThicknessY;
        private DevExpress.XtraReports.UI.XRTableCell cThicknessN;
        private DevExpress.XtraReports.UI.XRTableCell cWidthY;
        private DevExpress.XtraReports.UI.XRTableCell cWidthN;
        private DevExpress.XtraReports.UI.XRTableCell cLengthY;
        private DevExpress.XtraReports.UI.XRTableCell cLengthN;
        private DevExpress.XtraReports.UI.XRTableCell cSopY;
        private DevExpress.XtraReports.UI.XRTableCell cSopN;
        private DevExpress.XtraReports.UI.XRTableCell cTensileY;
        private DevExpress.XtraReports.UI.XRTableCell cTensileN;
        private DevExpress.XtraReports.UI.XRTableCell cElongationY;
        private DevExpress.XtraReports.UI.XRTableCell cElongationN;

        /// <summary>
        /// The constructor needs a row that carries "accept_ins_midx", "midx" and "seq".
        /// InitializeComponent must run before RefreshData because RefreshData writes into the
        /// designer-created cells. The table load must also precede RefreshData, which reads from
        /// it.
        /// </summary>
        public AcceptanceCheckReport04(DataRow _nRow)
        {
            InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);

            m_Row = _nRow;

            // A missing, zero or negative inspection index becomes the sentinel "-1". RefreshData
            // checks for that exact string before filling the sample section, so the two places
            // must use the same value.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);

            // The sentinel "-1" is passed here as well, so the load runs even when the purchase
            // line has no inspection.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);

            // These two columns carry the purchase line's key as their default value. They are
            // added after the load so that they sit alongside the inspection columns.
            DataColumn buy_midx = new DataColumn("buy_midx", typeof(int));
            // This is a direct unboxing cast, so the "midx" column must hold a boxed int. Any
            // other numeric type or a DBNull throws here, even though line 330 reads the same
            // column through ConvertToInt.
            buy_midx.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(buy_midx);
            DataColumn buy_seq = new DataColumn("buy_seq", typeof(int));
            // The same rule applies here: "seq" must hold a boxed int for this cast to succeed.
            buy_seq.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(buy_seq);

            RefreshData();
        }

        /// <summary>
        /// This fills the sheet in two stages. The header is read from the purchase line, and then
        /// the samples, judgements and certificate fields are filled from m_dtTable, which must
        /// already be loaded.
        /// </summary>
        void RefreshData()
        {
            string SQL = string.Empty;

            #region [ 품명, 규격, 입고일, 입고품번, 입고수량, 담당자 ]
            SQL = " SELECT ";
            SQL += " p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            SQL += " FROM buy_m as m ";
            SQL += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            SQL += " INNER JOIN product_m as p ON d.pcode=p.code ";
            // These inner joins drop the purchase line when it has no linked inspection record or
            // the inspection's creator is not in employees. In that case the header cells keep
            // their designed text.
            SQL += " INNER JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            SQL += " INNER JOIN employees AS e ON i.data_creator = e.code ";
            // Both keys are ints obtained through ConvertToInt, so only digits and a possible
            // minus sign reach the SQL text.
            SQL += " WHERE d.midx=" + m_iBuy_Midx.ToString();
            SQL += "   AND d.seq=" + m_iBuy_Seq.ToString();

            // The null check below is the only guard. When it fails, none of the six header cells
            // is written.
            DataRow nRow = GVar.Db.GetDataRow(SQL);
            if (nRow != null)
            {
                cPname.Text = nRow["pname"].ToString();
                cNorm.Text = nRow["norm"].ToString();
                cQty1.Text = nRow["qty"].ToString();
                cCharge.Text = nRow["charge"].ToString();
                // Convert.ToDateTime throws on DBNull, so the matched purchase header must have a
                // deal date. The date is printed as year-month-day.
                cCheckDate.Text = System.Convert.ToDateTime(nRow["dealdate"]).ToString("yyyy-MM-dd");
                cLot_Num.Text = nRow["lot_num"].ToString();
            }
            #endregion

            #region ▣합격품판정기준
            // An index of "-1" means the purchase line has no acceptance inspection. The sample,
            // judgement and certificate cells are then left as designed, while the header cells
            // above may already be filled.
            if (m_sAcc_Midx == "-1") return;

            // Sample cells are named with a 1-based suffix, such as cThickness1 to cThickness3.
            // The counter therefore starts at 1, and the sheet data is expected to hold at most
            // three rows, because no cell exists for a fourth index.
            int iIndex = 1;
            foreach (DataRow nRow2 in m_dtTable.Rows)
            {
                // The cast requires appearance_check to be a non-null boolean. A DBNull in this
                // column throws rather than printing an empty mark.
                SetCheckBox("cAppear" + iIndex.ToString(), (bool)nRow2["appearance_check"]);
                SetTextBox("cThickness" + iIndex.ToString(), nRow2["basesize_thickness"].ToString());
                SetTextBox("cWidth" + iIndex.ToString(), nRow2["basesize_width"].ToString());
                SetTextBox("cLength" + iIndex.ToString(), nRow2["basesize_length"].ToString());
                // SetTextBox goes through ConvertToDouble, so these values print as numbers in the
                // same format as the size measurements.
                SetTextBox("cSop" + iIndex.ToString(), nRow2["sop_num"].ToString());
                SetTextBox("cTensile" + iIndex.ToString(), nRow2["tensile_num"].ToString());
                SetTextBox("cElongation" + iIndex.ToString(), nRow2["elongation_num"].ToString());

                // The per-criterion judgement marks, the overall result and the certificate
                // details are taken from the first row only. Later rows supply only their measured
                // values. Which row counts as first depends on the row order that LoadDataTable
                // returns.
                if (iIndex == 1)
                {
                    // Each judg_ column must be a non-null boolean for its cast to succeed. The
                    // prefixes here have no digit, which selects the judgement cells, such as
                    // cThicknessY and cThicknessN, rather than the per-sample cells.
                    SetCheckBox("cAppear", (bool)nRow2["judg_appearance_check"]);
                    SetCheckBox("cThickness", (bool)nRow2["judg_basesize_thickness"]);
                    SetCheckBox("cWidth", (bool)nRow2["judg_basesize_width"]);
                    SetCheckBox("cLength", (bool)nRow2["judg_basesize_length"]);
                    SetCheckBox("cSop", (bool)nRow2["judg_sop_num"]);
                    SetCheckBox("cTensile", (bool)nRow2["judg_tensile_num"]);
                    SetCheckBox("cElongation", (bool)nRow2["judg_elongation_num"]);
                    SetCheckBox("cResult", (bool)nRow2["result"]);

                    // Convert.ToDateTime throws on DBNull, so a row that reaches this point must
                    // carry an issue date.
                    cPubDate.Text = System.Convert.ToDateTime(nRow2["PubDate"]).ToString("yyyy-MM-dd");
                    cPublisher.Text = nRow2["Publisher"].ToString();
                    cPubNum.Text = nRow2["PubNum"].ToString();
                }
                iIndex++;
            } 
            #endregion
        }

        /// <summary>
        /// This marks one criterion as pass or fail. The name given is a prefix: the cells
        /// "&lt;prefix&gt;Y" and "&lt;prefix&gt;N" must both exist, and exactly one of them
        /// receives the filled square. For example, "cResult" with true fills cResultY and empties
        /// cResultN.
        /// </summary>
        void SetCheckBox(string sCheckBox, bool bChkY)
        {
            // The search is recursive because the cells sit inside table rows, tables and bands
            // rather than directly under the report.
            DevExpress.XtraReports.UI.XRTableCell objY = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sCheckBox + "Y", true);
            DevExpress.XtraReports.UI.XRTableCell objN = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sCheckBox + "N", true);

            if (bChkY)
            {
                objY.Text = "■";
                objN.Text = "□";
            }
            else
            {
                objY.Text = "□";
                objN.Text = "■";
            }
        }

        /// <summary>
        /// This writes one measured value into the cell with the exact name given. The value is
        /// passed through ConvertToDouble before formatting, so the text read from the row is
        /// always printed as a number.
        /// </summary>
        void SetTextBox(string sTextBox, string sValue)
        {
            DevExpress.XtraReports.UI.XRTableCell obj = (DevExpress.XtraReports.UI.XRTableCell)this.FindControl(sTextBox, true);
            // The pattern "#,###.#" groups thousands using the current culture and rounds to one
            // decimal place. For example, 1234.56 prints as "1,234.6" and 12 prints as "12" with
            // no trailing separator. Because the pattern has no zero placeholder, a value of 0
            // prints as an empty cell rather than "0".
            obj.Text = string.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        /// <summary>
        /// components is disposed only on an explicit dispose and only when the designer created
        /// it. The base class still releases the report's own resources on every path.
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
