using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using J3Main.DbObject;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;

namespace J3Main.BaseClasses.Report {
    /// <summary>
    /// 생성자에서 넘겨진 DataRow는 검사대장(buy_m)
    /// </summary>
    public partial class AcceptanceCheckReport14 : DevExpress.XtraReports.UI.XtraReport {
        private AcceptanceInspectionMstTable m_dbMst;

        public DataRow m_Row = null;
        private string m_sAcc_Midx = string.Empty;
        private int m_iBuy_Midx = -1;
        private int m_iBuy_Seq = -1;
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
        private XRTableCell xrTableCell158;
        private XRTableCell xrTableCell159;
        private XRTableRow xrTableRow52;
        private XRTableCell xrTableCell91;
        private XRTableCell xrTableCell110;
        private XRTableCell xrTableCell113;
        private XRTableCell cExterior21Y;
        private XRTableCell xrTableCell116;
        private XRTableCell xrTableCell117;
        private XRTableRow xrTableRow16;
        private XRTableCell xrTableCell160;
        private XRTableCell xrTableCell161;
        private XRTableCell xrTableCell164;
        private XRTableCell xrTableCell165;
        private XRTableCell cExterior21N;
        private XRTableCell xrTableCell168;
        private XRTableCell xrTableCell169;
        private XRTableRow xrTableRow53;
        private XRTableCell xrTableCell118;
        private XRTableCell xrTableCell119;
        private XRTableCell xrTableCell120;
        private XRTableCell xrTableCell121;
        private XRTableCell cTotal1;
        private XRTableCell xrTableCell125;
        private XRTableRow xrTableRow57;
        private XRTableCell xrTableCell174;
        private XRTableCell xrTableCell175;
        private XRTableCell xrTableCell178;
        private XRTableCell xrTableCell179;
        private XRTableRow xrTableRow55;
        private XRTableCell xrTableCell134;
        private XRTableCell xrTableCell135;
        private XRTableCell xrTableCell136;
        private XRTableCell xrTableCell137;
        private XRTableCell cOver1;
        private XRTableCell xrTableCell141;
        private XRTableRow xrTableRow58;
        private XRTableCell xrTableCell180;
        private XRTableCell xrTableCell181;
        private XRTableCell xrTableCell184;
        private XRTableCell xrTableCell185;
        private XRTableCell xrTableCell188;
        private XRTableCell xrTableCell189;
        private XRTableRow xrTableRow11;
        private XRTableCell xrTableCell37;
        private XRTableCell xrTableCell38;
        private XRTableCell xrTableCell42;
        private XRTableCell cAfter1;
        private XRTableCell xrTableCell47;
        private XRTableRow xrTableRow12;
        private XRTableCell xrTableCell49;
        private XRTableCell xrTableCell50;
        private XRTableCell xrTableCell51;
        private XRTableCell xrTableCell52;
        private XRTableCell xrTableCell55;
        private XRTableCell xrTableCell56;
        private XRTableRow xrTableRow56;
        private XRTableCell xrTableCell148;
        private XRTableCell xrTableCell149;
        private XRTableCell xrTableCell150;
        private XRTableCell xrTableCell151;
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
        private XRTableCell xrTableCell111;
        private XRTableCell xrTableCell85;
        private XRTableCell xrTableCell112;
        private XRTableCell cExterior1Y;
        private XRTableCell cExterior11N;
        private XRTableCell cExterior1N;
        private XRTableCell cExterior2Y;
        private XRTableCell cExterior2N;
        private XRTableCell cTotalY;
        private XRTableCell cTotalN;
        private XRTableCell cOverY;
        private XRTableCell cOverN;
        private XRTableCell cAfterY;
        private XRTableCell cAfterN;
        private XRTable vline_detail_left;
        private XRTableRow xrTableRow24;
        private XRTableCell xrTableCell34;
        private XRTableRow xrTableRow5;
        private XRTableCell xrTableCell93;
        private XRTableCell xrTableCell94;
        private XRTableCell xrTableCell95;
        private XRTableCell xrTableCell96;
        private XRTableCell xrTableCell97;
        private XRTableCell xrTableCell98;
        private XRTableCell xrTableCell99;
        private XRTableCell xrTableCell43;
        private XRTableRow xrTableRow7;
        private XRTableCell xrTableCell57;
        private XRTableCell xrTableCell59;
        private XRTableCell xrTableCell60;
        private XRTableCell xrTableCell61;
        private XRTableCell cStopTime1;
        private XRTableCell cStopTimeY;
        private XRTableCell xrTableCell65;
        private XRTableRow xrTableRow13;
        private XRTableCell xrTableCell67;
        private XRTableCell xrTableCell69;
        private XRTableCell xrTableCell70;
        private XRTableCell xrTableCell71;
        private XRTableCell xrTableCell80;
        private XRTableCell cStopTimeN;
        private XRTableCell xrTableCell131;
        private XRTableCell cExterior11Y;
        private XRTableCell xrTableCell170;
        private XRTableCell xrTableCell171;
        private XRTableCell xrTableCell152;
        private XRTableCell cQty1;
        private XRTableCell xrTableCell101;

        /// <summary>
        /// Expects a row with accept_ins_midx, midx and seq columns, which identifies one received
        /// purchase line. Both midx and seq must hold boxed int values, because lines 292 and 296
        /// unbox them directly.
        /// </summary>
        public AcceptanceCheckReport14(DataRow _nRow) {
            InitializeComponent();

            m_dbMst = new AcceptanceInspectionMstTable(GVar.Db);

            m_Row = _nRow;
            // Any value that does not convert to a positive number becomes "-1". RefreshData
            // checks for that exact string to skip printing inspection results.
            m_sAcc_Midx = GMod.ConvertToInt(m_Row["accept_ins_midx"]) > 0 ? m_Row["accept_ins_midx"].ToString() : "-1";
            m_iBuy_Midx = GMod.ConvertToInt(m_Row["midx"]);
            m_iBuy_Seq = GMod.ConvertToInt(m_Row["seq"]);


            // The inspection rows are loaded by the acceptance midx, kept as a string so the "-1"
            // sentinel can pass through unchanged.
            m_dtTable = m_dbMst.LoadDataTable(m_sAcc_Midx);
            DataColumn buy_Midx = new DataColumn("buy_midx", typeof(int));
            // The (int) cast is an unbox, so a DBNull or a long stored in midx throws
            // InvalidCastException. Rows already in the table take this default when the column is
            // added.
            buy_Midx.DefaultValue = (int)m_Row["midx"];
            m_dtTable.Columns.Add(buy_Midx);

            DataColumn buy_Seq = new DataColumn("buy_seq", typeof(int));
            buy_Seq.DefaultValue = (int)m_Row["seq"];
            m_dtTable.Columns.Add(buy_Seq);

            RefreshData();
        }

        private void RefreshData()
        {
            /// <summary>생성자에서 넘겨진 구매대장(buy_m)과 Accept_inspection_m의 midx를 이용해 검사를 실시한 데이터를 가져온다.</summary>
            string sQry = string.Empty;
            // The check date printed is the purchase deal date from buy_m. The inspector shown is
            // the employee who created the acceptance_inspection_m record.
            sQry = " SELECT p.name as pname, p.norm, m.dealdate, d.lot_num, d.qty, e.name AS charge ";
            sQry += " FROM buy_m as m ";
            sQry += " INNER JOIN buy_d as d ON m.midx=d.midx ";
            sQry += " INNER JOIN product_m as p ON d.pcode=p.code ";
            // The inner join drops a line with no matching inspection record. In that case no row
            // comes back and the header cells stay as designed.
            sQry += " INNER JOIN acceptance_inspection_m AS i ON d.accept_ins_midx = i.midx ";
            sQry += " INNER JOIN employees AS e ON i.data_creator = e.code ";
            sQry += " WHERE d.midx=" + this.m_iBuy_Midx.ToString();
            sQry += "   AND d.seq=" + this.m_iBuy_Seq.ToString();

            // The result is read as a single row for this midx and seq pair.
            DataRow Row = GVar.Db.GetDataRow(sQry);

            if (Row != null) {
                this.cPname.Text = Row["pname"].ToString();
                this.cNorm.Text = Row["norm"].ToString();
                this.cQty1.Text = Row["qty"].ToString();
                this.cCharge.Text = Row["charge"].ToString();
                // Convert.ToDateTime throws on DBNull, so dealdate must be filled.
                this.cCheckDate.Text = Convert.ToDateTime(Row["dealdate"]).ToString("yyyy-MM-dd");
                this.cLot_Num.Text = Row["lot_num"].ToString();
            }

            // When no inspection is linked, only the header is printed and all marks and result
            // cells keep their designed content.
            if (m_sAcc_Midx == "-1")
                return;

            // The suffix c builds the per-row cell names. For c = 1 these are cExterior11Y/N,
            // cExterior21Y/N, cTotal1, cOver1, cAfter1 and cStopTime1. The declared cells carry
            // only the suffix 1, so the layout holds one result row.
            int c = 1;
            
            foreach (DataRow row in m_dtTable.Rows)
            {
                // The (bool) casts unbox, so each check column must hold a non-null bool.
                SetCheckBox("cExterior1" + c.ToString(), (bool)row["exterior1_check"]);
                SetCheckBox("cExterior2" + c.ToString(), (bool)row["exterior2_check"]);
                SetTextBox("cTotal" + c.ToString(), row["heat_total"].ToString());
                SetTextBox("cOver" + c.ToString(), row["heat_over"].ToString());
                SetTextBox("cAfter" + c.ToString(), row["after_check"].ToString());
                SetTextBox("cStopTime" + c.ToString(), row["stoptime_check"].ToString());

                // Judgments and publishing data come only from the first result row. Later rows
                // fill only their own numbered cells.
                if (c == 1)
                {
                    // With no digit, the name resolves to cExterior1Y/cExterior1N. These are the
                    // judgment cells, distinct from the measured cells cExterior11Y/N.
                    SetCheckBox("cExterior1", (bool)row["judg_exterior1_check"]);
                    SetCheckBox("cExterior2", (bool)row["judg_exterior2_check"]);
                    SetCheckBox("cTotal", (bool)row["judg_heat_total"]);
                    SetCheckBox("cOver", (bool)row["judg_heat_over"]);
                    SetCheckBox("cAfter", (bool)row["judg_after_check"]);
                    SetCheckBox("cStopTime", (bool)row["judg_stoptime_check"]);
                    SetCheckBox("cResult", (bool)row["result"]);
                    // Convert.ToDateTime throws on DBNull, so PubDate must be set whenever an
                    // inspection exists.
                    cPubDate.Text = Convert.ToDateTime(row["PubDate"]).ToString("yyyy-MM-dd");
                    cPublisher.Text = row["Publisher"].ToString();
                    cPubNum.Text = row["PubNum"].ToString();
                }
                c++;
            }
        }

        /// <summary>
        /// Marks a Y/N pair of cells named sCheckBox + "Y" and sCheckBox + "N". Exactly one of the
        /// two gets the filled square.
        /// </summary>
        private void SetCheckBox(string sCheckBox, bool bChkY) {
            // The search is recursive because the cells sit inside tables within bands. Both cells
            // of the pair must exist under these exact names, or the Text assignments below fail
            // on a null cell.
            var xtraCell = (XRTableCell) this.FindControl(sCheckBox+"Y", true);
            var xtraCell2 = (XRTableCell)this.FindControl(sCheckBox + "N", true);

            if (bChkY) {
                xtraCell.Text = "■";
                xtraCell2.Text = "□";
            }
            else {
                xtraCell.Text = "□";
                xtraCell2.Text = "■";
            }
        }

        private void SetTextBox(string sTextBox, string sValue) 
        {
            var xtraCell = (XRTableCell)this.FindControl(sTextBox, true);
            // The value is parsed as a double and shown with thousands separators and at most one
            // decimal. For example, 1234.56 prints as "1,234.6", and 0 prints as an empty string
            // because the format has only optional digits.
            xtraCell.Text = string.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue)) ;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
