namespace J3Main.BaseClasses.Report {
    using System;
    using System.Data;
    using System.Globalization;
    using DevExpress.XtraReports.UI;
    
    
    public partial class MakeOrdBelnenorResultFrameReport : DevExpress.XtraReports.UI.XtraReport {

        // 이 클래스의 본 파일(생성자, 필드, 화면)이 없어 MakeOrdBelnenorResultDoorReport를 따라 작성.
        public System.Data.DataRow m_drMst;
        public System.Data.DataRow m_drDet;
        private System.ComponentModel.IContainer components = null;
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private PageHeaderBand PageHeader;
        private XRTable xrTable1;
        private XRTable xrTable2;
        private XRTableCell cInDate, cCname, cPname, cModel, cNorm, cQty, cOrdDate;

        public MakeOrdBelnenorResultFrameReport(System.Data.DataRow _drMst, System.Data.DataRow _drDet)
        {
            InitializeComponent();
            m_drMst = _drMst;
            m_drDet = _drDet;
            RefreshReport();
        }

        /// <summary>
        /// 보고서 화면 구성: 머리글 셀과 RefreshReport가 이름으로 찾는 셀(체크 항목은 이름+Y/N)을 만듦.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DetailBand() { Name = "Detail" };
            this.TopMargin = new TopMarginBand() { Name = "TopMargin" };
            this.BottomMargin = new BottomMarginBand() { Name = "BottomMargin" };
            this.PageHeader = new PageHeaderBand() { Name = "PageHeader" };
            this.xrTable1 = new XRTable() { Name = "xrTable1" };
            this.xrTable2 = new XRTable() { Name = "xrTable2" };
            this.cInDate = new XRTableCell() { Name = "cInDate" };
            this.cCname = new XRTableCell() { Name = "cCname" };
            this.cPname = new XRTableCell() { Name = "cPname" };
            this.cModel = new XRTableCell() { Name = "cModel" };
            this.cNorm = new XRTableCell() { Name = "cNorm" };
            this.cQty = new XRTableCell() { Name = "cQty" };
            this.cOrdDate = new XRTableCell() { Name = "cOrdDate" };
            XRTableRow headRow = new XRTableRow() { Name = "xrTableRow1" };
            headRow.Cells.AddRange(new XRTableCell[] { this.cInDate, this.cCname, this.cPname, this.cModel, this.cNorm, this.cQty, this.cOrdDate });
            this.xrTable1.Rows.Add(headRow);

            string[] checkNames = { "cCut_Look_h", "cCut_Look_m", "cCut_Look_b", "cCut_Look_j", "cCut_Size1_Breadth_j", "cCut_Size2_Breadth_j", "cCut_Mold_Change",
                "cBend_Way_h", "cBend_Way_m", "cBend_Way_b", "cBend_Way_j", "cBend_Look_h", "cBend_Look_m", "cBend_Look_b", "cBend_Look_j",
                "cBend_Size1_Breadth_j", "cBend_Size1_Length_j", "cBend_Size2_Breadth_j", "cBend_Size2_Length_j",
                "cAssem_Welding", "cAssem_Welding_j", "cAssem_Mineral", "cAssem_Mineral_j", "cAssem_Firepin", "cAssem_Firepin_j", "cAssem_Size_j", "cAssem_Line_j" };
            string[] textNames = { "cCut_Size1_Breadth_h", "cCut_Size1_Breadth_m", "cCut_Size1_Breadth_b", "cCut_Size1_Length_h", "cCut_Size1_Length_m", "cCut_Size1_Length_b",
                "cCut_Size2_Breadth_h", "cCut_Size2_Breadth_m", "cCut_Size2_Breadth_b", "cCut_Size2_Length_h", "cCut_Size2_Length_m", "cCut_Size2_Length_b",
                "cBend_Size1_Breadth_h", "cBend_Size1_Breadth_m", "cBend_Size1_Breadth_b", "cBend_Size1_Length_h", "cBend_Size1_Length_m", "cBend_Size1_Length_b",
                "cBend_Size2_Breadth_h", "cBend_Size2_Breadth_m", "cBend_Size2_Breadth_b", "cBend_Size2_Length_h", "cBend_Size2_Length_m", "cBend_Size2_Length_b",
                "cAssem_Size_w", "cAssem_Size_a", "cAssem_Size_l", "cAssem_Line" };
            foreach (string name in checkNames)
            {
                XRTableRow row = new XRTableRow();
                row.Cells.AddRange(new XRTableCell[] { new XRTableCell() { Name = name + "Y" }, new XRTableCell() { Name = name + "N" } });
                this.xrTable2.Rows.Add(row);
            }
            foreach (string name in textNames)
            {
                XRTableRow row = new XRTableRow();
                row.Cells.Add(new XRTableCell() { Name = name });
                this.xrTable2.Rows.Add(row);
            }
            this.PageHeader.Controls.Add(this.xrTable1);
            this.Detail.Controls.Add(this.xrTable2);
            this.Bands.AddRange(new Band[] { this.TopMargin, this.PageHeader, this.Detail, this.BottomMargin });
        }

        //=========================================================================================================
        private void RefreshReport()
        //=========================================================================================================
        {
            DataRow dr;
            string sSql = string.Empty;

            sSql = @"SELECT f.midx, f.seq, f.indate, f.incondition, f.remarks, f.scanresults, f.cut_check_yn, f.cut_code, f.cut_look_h, f.cut_look_m, f.cut_look_b, f.cut_look_j,";
            sSql += @" f.cut_size1_breadth_h, f.cut_size1_breadth_m, f.cut_size1_breadth_b, f.cut_size1_breadth_j, f.cut_size1_length_h, f.cut_size1_length_m, f.cut_size1_length_b, f.cut_size1_length_j,";
            sSql += @" f.cut_size2_breadth_h, f.cut_size2_breadth_m, f.cut_size2_breadth_b, f.cut_size2_breadth_j, f.cut_size2_length_h, f.cut_size2_length_m, f.cut_size2_length_b, f.cut_size2_length_j,";
            sSql += @" f.cut_mold_change, f.bend_check_yn, f.bend_code, f.bend_way_h, f.bend_way_m, f.bend_way_b, f.bend_way_j, f.bend_look_h, f.bend_look_m, f.bend_look_b, f.bend_look_j,";
            sSql += @" f.bend_size1_breadth_h, f.bend_size1_breadth_m, f.bend_size1_breadth_b, f.bend_size1_breadth_j, f.bend_size1_length_h, f.bend_size1_length_m, f.bend_size1_length_b, f.bend_size1_length_j,";
            sSql += @" f.bend_size2_breadth_h, f.bend_size2_breadth_m, f.bend_size2_breadth_b, f.bend_size2_breadth_j, f.bend_size2_length_h, f.bend_size2_length_m, f.bend_size2_length_b, f.bend_size2_length_j,";
            sSql += @" f.assem_check_yn, f.assem_code, f.assem_welding, f.assem_welding_j, f.assem_mineral, f.assem_mineral_j, f.assem_firepin, f.assem_firepin_j, f.assem_size_w, f.assem_size_a, f.assem_size_l, f.assem_size_j,";
            sSql += @" f.assem_line, f.assem_line_j,";
            sSql += @" m.orddate, d.pname, d.pnorm, d.qty,";
            sSql += @" c.comp_name";
            sSql += @" FROM makescan_belnenor_frame AS f";
            sSql += @" INNER JOIN sale_ord_m AS m ON f.midx=m.midx";
            sSql += @" INNER JOIN sale_ord_d AS d ON m.midx=d.midx";
            sSql += @" INNER JOIN customers AS c ON m.ccode=c.code";
            sSql += @" WHERE f.midx = " + ToSqlInteger(m_drDet["midx"]);
            sSql += @" AND f.seq = " + ToSqlInteger(m_drDet["seq"]);
            dr = GVar.Db.GetDataRow(sSql);
            if (dr != null)
            {
                cInDate.Text = Convert.ToDateTime(dr["indate"]).ToString("yyyy-MM-dd");
                cCname.Text = dr["comp_name"].ToString();
                cPname.Text = m_drDet["pname"].ToString();
                cModel.Text = m_drDet["belnenor_door_norm"].ToString();
                cNorm.Text = m_drDet["pnorm"].ToString();
                cQty.Text = m_drDet["qty"].ToString();
                cOrdDate.Text = Convert.ToDateTime(m_drMst["orddate"]).ToString("yyyy-MM-dd");

                SetCheckBox("cCut_Look_h", (bool)dr["cut_look_h"]);
                SetCheckBox("cCut_Look_m", (bool)dr["cut_look_m"]);
                SetCheckBox("cCut_Look_b", (bool)dr["cut_look_b"]);
                SetCheckBox("cCut_Look_j", (bool)dr["cut_look_j"]);

                SetTextBox("cCut_Size1_Breadth_h", dr["cut_size1_breadth_h"].ToString());
                SetTextBox("cCut_Size1_Breadth_m", dr["cut_size1_breadth_m"].ToString());
                SetTextBox("cCut_Size1_Breadth_b", dr["cut_size1_breadth_b"].ToString());
                SetCheckBox("cCut_Size1_Breadth_j", (bool)dr["cut_size1_breadth_j"]);
                SetTextBox("cCut_Size1_Length_h", dr["cut_size1_length_h"].ToString());
                SetTextBox("cCut_Size1_Length_m", dr["cut_size1_length_m"].ToString());
                SetTextBox("cCut_Size1_Length_b", dr["cut_size1_length_b"].ToString());

                SetTextBox("cCut_Size2_Breadth_h", dr["cut_size2_breadth_h"].ToString());
                SetTextBox("cCut_Size2_Breadth_m", dr["cut_size2_breadth_m"].ToString());
                SetTextBox("cCut_Size2_Breadth_b", dr["cut_size2_breadth_b"].ToString());
                SetCheckBox("cCut_Size2_Breadth_j", (bool)dr["cut_size2_breadth_j"]);
                SetTextBox("cCut_Size2_Length_h", dr["cut_size2_length_h"].ToString());
                SetTextBox("cCut_Size2_Length_m", dr["cut_size2_length_m"].ToString());
                SetTextBox("cCut_Size2_Length_b", dr["cut_size2_length_b"].ToString());

                SetCheckBox("cCut_Mold_Change", (bool)dr["cut_mold_change"]);

                SetCheckBox("cBend_Way_h", (bool)dr["bend_way_h"]);
                SetCheckBox("cBend_Way_m", (bool)dr["bend_way_m"]);
                SetCheckBox("cBend_Way_b", (bool)dr["bend_way_b"]);
                SetCheckBox("cBend_Way_j", (bool)dr["bend_way_j"]);

                SetCheckBox("cBend_Look_h", (bool)dr["bend_look_h"]);
                SetCheckBox("cBend_Look_m", (bool)dr["bend_look_m"]);
                SetCheckBox("cBend_Look_b", (bool)dr["bend_look_b"]);
                SetCheckBox("cBend_Look_j", (bool)dr["bend_look_j"]);

                SetTextBox("cBend_Size1_Breadth_h", dr["bend_size1_breadth_h"].ToString());
                SetTextBox("cBend_Size1_Breadth_m", dr["bend_size1_breadth_m"].ToString());
                SetTextBox("cBend_Size1_Breadth_b", dr["bend_size1_breadth_b"].ToString());
                SetCheckBox("cBend_Size1_Breadth_j", (bool)dr["bend_size1_breadth_j"]);
                SetTextBox("cBend_Size1_Length_h", dr["bend_size1_length_h"].ToString());
                SetTextBox("cBend_Size1_Length_m", dr["bend_size1_length_m"].ToString());
                SetTextBox("cBend_Size1_Length_b", dr["bend_size1_length_b"].ToString());
                SetCheckBox("cBend_Size1_Length_j", (bool)dr["bend_size1_length_j"]);

                SetTextBox("cBend_Size2_Breadth_h", dr["bend_size2_breadth_h"].ToString());
                SetTextBox("cBend_Size2_Breadth_m", dr["bend_size2_breadth_m"].ToString());
                SetTextBox("cBend_Size2_Breadth_b", dr["bend_size2_breadth_b"].ToString());
                SetCheckBox("cBend_Size2_Breadth_j", (bool)dr["bend_size2_breadth_j"]);
                SetTextBox("cBend_Size2_Length_h", dr["bend_size2_length_h"].ToString());
                SetTextBox("cBend_Size2_Length_m", dr["bend_size2_length_m"].ToString());
                SetTextBox("cBend_Size2_Length_b", dr["bend_size2_length_b"].ToString());
                SetCheckBox("cBend_Size2_Length_j", (bool)dr["bend_size2_length_j"]);

                SetCheckBox("cAssem_Welding", (bool)dr["assem_welding"]);
                SetCheckBox("cAssem_Welding_j", (bool)dr["assem_welding_j"]);
                SetCheckBox("cAssem_Mineral", (bool)dr["assem_mineral"]);
                SetCheckBox("cAssem_Mineral_j", (bool)dr["assem_mineral_j"]);
                SetCheckBox("cAssem_Firepin", (bool)dr["assem_firepin"]);
                SetCheckBox("cAssem_Firepin_j", (bool)dr["assem_firepin_j"]);

                SetTextBox("cAssem_Size_w", dr["assem_size_w"].ToString());
                SetTextBox("cAssem_Size_a", dr["assem_size_a"].ToString());
                SetTextBox("cAssem_Size_l", dr["assem_size_l"].ToString());
                SetCheckBox("cAssem_Size_j", (bool)dr["assem_size_j"]);
                SetTextBox("cAssem_Line", dr["assem_line"].ToString());
                SetCheckBox("cAssem_Line_j", (bool)dr["assem_line_j"]);
            }
            
        }

        //======================================================================================================
        private static string ToSqlInteger(object value)
        //======================================================================================================
        {
            long n;
            if (value != null && long.TryParse(value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                return n.ToString(CultureInfo.InvariantCulture);
            return "NULL";
        }

        //======================================================================================================
        private void SetCheckBox(string sCheckBox, bool bChkY)
        //======================================================================================================
        {
            XRTableCell txtRstY = (XRTableCell)(FindControl(sCheckBox + "Y", true));
            XRTableCell txtRstN = (XRTableCell)(FindControl(sCheckBox + "N", true));

            if (bChkY)
            {
                txtRstY.Text = "■";
                txtRstN.Text = "□";
            }
            else
            {
                txtRstY.Text = "□";
                txtRstN.Text = "■";
            }
        }

        //======================================================================================================
        private void SetTextBox(string sTextBox, string sValue)
        //======================================================================================================
        {
            XRTableCell txtRst = (XRTableCell)(FindControl(sTextBox, true));
            txtRst.Text = string.Format("{0:#,###.#}", GMod.ConvertToDouble(sValue));
        }

        /// <summary> 
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
