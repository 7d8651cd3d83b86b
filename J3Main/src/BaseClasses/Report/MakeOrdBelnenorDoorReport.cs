/*
 * Builds a printed door order sheet from a master table, a detail table and a customer row. The
 * constructor fills the header cells, then writes numbered detail lines with per-line and grand
 * quantity totals, then queries the order's product pictures and binds them as the report's data
 * source in groups of five. SetHeader and SetDetail write cell text directly, while the pictures
 * are loaded row by row in Detail_BeforePrint from the columns SetImage's query returns. All three
 * setup steps read row 0 of the master table, so it must hold at least one row.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;

namespace J3Main.BaseClasses.Report
{
    public partial class MakeOrdBelnenorDoorReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Order master data; only row 0 is read, for dealdate, dlvdate, midx and
        /// belnenor_doortype.
        /// </summary>
        public DataTable m_dtMst;
        /// <summary>
        /// Order lines, read in row order by SetDetail; each row needs belnenor_exclusion, seq, the
        /// belnenor_* size and quantity columns and remarks.
        /// </summary>
        public DataTable m_dtDet;
        /// <summary>
        /// Customer row whose comp_alias is shown as the company name, so it must not be null.
        /// </summary>
        public DataRow m_drCust;

        /// <summary>
        /// Container released in Dispose.
        /// </summary>
        private IContainer components;
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private PageHeaderBand PageHeader;
        private PageFooterBand PageFooter;
        private XRTable xrTable1;
        private XRTableRow xrTableRow4;
        private XRTableCell xrTableCell18;
        private XRTableCell xrTableCell19;
        private XRTableCell xrTableCell23;
        private XRTableCell xrTableCell41;
        private XRTableCell xrTableCell33;
        private XRTableCell xrTableCell48;
        private XRTableRow xrTableRow25;
        private XRTableCell xrTableCell204;
        private XRTableCell xrTableCell213;
        private XRTableCell cSign1;
        private XRTableCell cSign2;
        private XRTableCell cSign3;
        private XRTableCell cSign4;
        private XRTableRow xrTableRow1;
        private XRTableCell xrTableCell2;
        private XRTableCell cDealDate;
        private XRTableCell xrTableCell26;
        private XRTableCell xrTableCell28;
        private XRTableCell xrTableCell43;
        private XRTableCell xrTableCell36;
        private XRTableCell xrTableCell51;
        private XRTableRow xrTableRow12;
        private XRTableCell xrTableCell1;
        private XRTableCell cDocNo;
        private XRTableCell xrTableCell15;
        private XRTableCell cDlvDate;
        private XRTableRow xrTableRow13;
        private XRTableCell xrTableCell20;
        private XRTableCell cComp_Name;
        private XRTableCell xrTableCell27;
        private XRTableCell xrTableCell31;
        private XRTableRow xrTableRow14;
        private XRTableCell xrTableCell39;
        private XRTable xrTable5;
        private XRTableRow xrTableRow6;
        private XRTableCell xrTableCell66;
        private XRTableCell xrTableCell68;
        private XRTableCell xrTableCell69;
        private XRTableCell xrTableCell70;
        private XRTableCell xrTableCell71;
        private XRTableCell xrTableCell73;
        private XRTableCell xrTableCell74;
        private XRTableRow xrTableRow15;
        private XRTableCell xrTableCell77;
        private XRTableCell cNCT;
        private XRTableCell xrTableCell80;
        private XRTableCell cForming;
        private XRTableCell cSpot;
        private XRTableCell cPaint;
        private XRTableCell cOut;
        private XRTable xrTable4;
        private XRTableRow xrTableRow3;
        private XRTableCell cImg;
        private XRTableRow xrTableRow7;
        /// <summary>
        /// Fifth picture-path cell, bound to the pic5 column in SetImage like cImage1 to cImage4.
        /// </summary>
        private XRTableCell cImage5;
        private XRPictureBox xrPic1;
        private XRPictureBox xrPic2;
        private XRPictureBox xrPic3;
        private XRPictureBox xrPic4;
        private XRPictureBox xrPic5;
        private XRTableRow xrTableRow5;
        private XRTableCell xrTableCell21;
        private XRTableCell xrTableCell10;
        private XRTable xrTable3;
        private XRTableRow xrTableRow2;
        private XRTableCell xrTableCell8;
        private XRTableCell cFront_tot;
        private XRTableCell cRear_tot;
        private XRTableCell cWidth_tot;
        private XRTableCell cHeight_tot;
        private XRTableCell cKey_Loc_tot;
        private XRTableCell cLeft_tot;
        private XRTableCell cRight_tot;
        private XRTableCell xrTableCell61;
        /// <summary>
        /// Receives the grand total of every filled line's quantity sum.
        /// </summary>
        private XRTableCell cSum;
        private XRTableCell xrTableCell63;
        private XRTableCell xrTableCell64;
        private XRTable xrTable20;
        private XRTableRow xrTableRow51;
        private XRTableCell cGubun;
        /// <summary>
        /// The cells suffixed 1 to 11 in these rows are never referenced by field; SetDetail
        /// reaches them by building names such as cFront3 and looking them up, so a cell whose
        /// control name changes stops being filled without any compile error.
        /// </summary>
        private XRTableCell cFront1;
        private XRTableCell cRear1;
        private XRTableCell cWidth1;
        private XRTableCell cHeight1;
        private XRTableCell cKey_Loc1;
        private XRTableCell cLeft1;
        private XRTableCell cRight1;
        private XRTableCell cBoth1;
        private XRTableCell cTot1;
        private XRTableCell cPname1;
        private XRTableCell cRemarks1;
        private XRTableRow xrTableRow8;
        private XRTableCell xrTableCell4;
        private XRTableCell cFront2;
        private XRTableCell cRear2;
        private XRTableCell cWidth2;
        private XRTableCell cHeight2;
        private XRTableCell cKey_Loc2;
        private XRTableCell cLeft2;
        private XRTableCell cRight2;
        private XRTableCell cBoth2;
        private XRTableCell cTot2;
        private XRTableCell cPname2;
        private XRTableCell cRemarks2;
        private XRTableRow xrTableRow9;
        private XRTableCell xrTableCell35;
        private XRTableCell cFront3;
        private XRTableCell cRear3;
        private XRTableCell cWidth3;
        private XRTableCell cHeight3;
        private XRTableCell cKey_Loc3;
        private XRTableCell cLeft3;
        private XRTableCell cRight3;
        private XRTableCell cBoth3;
        private XRTableCell cTot3;
        private XRTableCell cPname3;
        private XRTableCell cRemarks3;
        private XRTableRow xrTableRow10;
        private XRTableCell xrTableCell54;
        private XRTableCell cFront4;
        private XRTableCell cRear4;
        private XRTableCell cWidth4;
        private XRTableCell cHeight4;
        private XRTableCell cKey_Loc4;
        private XRTableCell cLeft4;
        private XRTableCell cRight4;
        private XRTableCell cBoth4;
        private XRTableCell cTot4;
        private XRTableCell cPname4;
        private XRTableCell cRemarks4;
        private XRTableRow xrTableRow11;
        private XRTableCell xrTableCell76;
        private XRTableCell cFront5;
        private XRTableCell cRear5;
        private XRTableCell cWidth5;
        private XRTableCell cHeight5;
        private XRTableCell cKey_Loc5;
        private XRTableCell cLeft5;
        private XRTableCell cRight5;
        private XRTableCell cBoth5;
        private XRTableCell cTot5;
        private XRTableCell cPname5;
        private XRTableCell cRemarks5;
        private XRTableRow xrTableRow16;
        private XRTableCell xrTableCell91;
        private XRTableCell cFront6;
        private XRTableCell cRear6;
        private XRTableCell cWidth6;
        private XRTableCell cHeight6;
        private XRTableCell cKey_Loc6;
        private XRTableCell cLeft6;
        private XRTableCell cRight6;
        private XRTableCell cBoth6;
        private XRTableCell cTot6;
        private XRTableCell cPname6;
        private XRTableCell cRemarks6;
        private XRTableRow xrTableRow17;
        private XRTableCell xrTableCell103;
        private XRTableCell cFront7;
        private XRTableCell cRear7;
        private XRTableCell cWidth7;
        private XRTableCell cHeight7;
        private XRTableCell cKey_Loc7;
        private XRTableCell cLeft7;
        private XRTableCell cRight7;
        private XRTableCell cBoth7;
        private XRTableCell cTot7;
        private XRTableCell cPname7;
        private XRTableCell cRemarks7;
        private XRTableRow xrTableRow18;
        private XRTableCell xrTableCell115;
        private XRTableCell cFront8;
        private XRTableCell cRear8;
        private XRTableCell cWidth8;
        private XRTableCell cHeight8;
        private XRTableCell cKey_Loc8;
        private XRTableCell cLeft8;
        private XRTableCell cRight8;
        private XRTableCell cBoth8;
        private XRTableCell cTot8;
        private XRTableCell cPname8;
        private XRTableCell cRemarks8;
        private XRTableRow xrTableRow20;
        private XRTableCell xrTableCell139;
        private XRTableCell cFront9;
        private XRTableCell cRear9;
        private XRTableCell cWidth9;
        private XRTableCell cHeight9;
        private XRTableCell cKey_Loc9;
        private XRTableCell cLeft9;
        private XRTableCell cRight9;
        private XRTableCell cBoth9;
        private XRTableCell cTot9;
        private XRTableCell cPname9;
        private XRTableCell cRemarks9;
        private XRTableRow xrTableRow19;
        private XRTableCell xrTableCell127;
        private XRTableCell cFront10;
        private XRTableCell cRear10;
        private XRTableCell cWidth10;
        private XRTableCell cHeight10;
        private XRTableCell cKey_Loc10;
        private XRTableCell cLeft10;
        private XRTableCell cRight10;
        private XRTableCell cBoth10;
        private XRTableCell cTot10;
        private XRTableCell cPname10;
        private XRTableCell cRemarks10;
        private XRTableRow xrTableRow21;
        private XRTableCell xrTableCell156;
        private XRTableCell cFront11;
        private XRTableCell cRear11;
        private XRTableCell cWidth11;
        private XRTableCell cHeight11;
        private XRTableCell cKey_Loc11;
        private XRTableCell cLeft11;
        private XRTableCell cRight11;
        private XRTableCell cBoth11;
        private XRTableCell cTot11;
        private XRTableCell cPname11;
        private XRTableCell cRemarks11;
        private XRTable xrTable2;
        private XRTableRow xrTableRow56;
        private XRTableCell xrTableCell148;
        private XRTableCell xrTableCell3;
        private XRTableCell xrTableCell11;
        private XRTableCell xrTableCell9;
        private XRTableCell xrTableCell149;
        private XRTableCell xrTableCell150;
        private XRTableCell xrTableCell12;
        private XRTableCell xrTableCell16;
        private XRTableCell xrTableCell152;
        private XRTableCell xrTableCell45;
        private XRTableCell xrTableCell153;
        /// <summary>
        /// Picture-path cells bound to pic1 to pic4 in SetImage; Detail_BeforePrint reads the same
        /// columns to load the images.
        /// </summary>
        private XRTableCell cImage1;
        private XRTableCell cImage2;
        private XRTableCell cImage3;
        private XRTableCell cImage4;

        public MakeOrdBelnenorDoorReport(DataTable _dtMst, DataTable _dtDet, DataRow _drCust)
        {
            // The designer controls must exist before the Set methods look up and write cells.
            InitializeComponent();

            m_dtMst = _dtMst;
            m_dtDet = _dtDet;
            m_drCust = _drCust;

            // The order matters: SetImage runs last because it replaces the report's DataSource
            // and adds bindings after the static text is written.
            SetHeader();
            SetDetail();
            SetImage();
        }

        private void InitData()
        {
            
        }

        /// <summary>
        /// 헤더 설정
        /// </summary>
        private void SetHeader()
        {
            DateTime dtResultDate;
            // A value that does not parse leaves the cell with its designed text. The format puts
            // year, month and day markers around the numbers and ends with the full day name in
            // the current culture.
            if (DateTime.TryParse(m_dtMst.Rows[0]["dealdate"].ToString(), out dtResultDate))
            {
                cDealDate.Text = dtResultDate.ToString("yyyy년 MM월 dd일 dddd");
            }

            if (DateTime.TryParse(m_dtMst.Rows[0]["dlvdate"].ToString(), out dtResultDate))
            {
                cDlvDate.Text = dtResultDate.ToString("yyyy년 MM월 dd일 dddd");
            }

            // The document number shown is the master's midx, the same key SetImage uses to find
            // pictures.
            cDocNo.Text = m_dtMst.Rows[0]["midx"].ToString();
            cComp_Name.Text = m_drCust["comp_alias"].ToString();
        }

        /// <summary>
        /// 본문 설정
        /// </summary>
        private void SetDetail()
        {
            // nRow counts only lines actually written, so it, not i, picks the cell suffix; nTotal
            // collects the grand sum.
            int nRow = 0, nTotal = 0;

            for (int i = 0; i < m_dtDet.Rows.Count; i++)
            {
                DataRow dr = m_dtDet.Rows[i];

                // The cast needs a non-null boolean in belnenor_exclusion; DBNull throws
                // InvalidCastException. Excluded rows and rows with seq <= 0 take no line and add
                // nothing to the total.
                if(!(bool)dr["belnenor_exclusion"])
                {
                    // Rows with seq of zero or less are skipped before any cell is written, so
                    // nRow does not advance and the door-type marker below is not written on that
                    // pass.
                    if (GMod.ConvertToInt(dr["seq"]) <= 0)
                        continue;

                    int nLow = 0;

                    // Line numbers are 1-based: the first kept row fills cFront1, cRear1 and so
                    // on, whatever its position in the table.
                    SetTextBox("cFront" + (nRow+1).ToString(), dr["belnenor_front"].ToString());
                    SetTextBox("cRear" + (nRow+1).ToString(), dr["belnenor_back"].ToString());
                    SetTextBox("cWidth" + (nRow+1).ToString(), dr["belnenor_width"].ToString());
                    SetTextBox("cHeight" + (nRow+1).ToString(), dr["belnenor_height"].ToString());
                    SetTextBox("cKey_Loc" + (nRow+1).ToString(), dr["belnenor_key_p"].ToString());
                    SetTextBox("cLeft" + (nRow+1).ToString(), dr["belnenor_left_qty"].ToString());
                    SetTextBox("cRight" + (nRow+1).ToString(), dr["belnenor_right_qty"].ToString());
                    SetTextBox("cBoth" + (nRow+1).ToString(), dr["belnenor_both_qty"].ToString());
                    SetTextBox("cPname" + (nRow+1).ToString(), dr["belnenor_door_norm"].ToString());
                    SetTextBox("cRemarks" + (nRow+1).ToString(), dr["remarks"].ToString());

                    // The line total adds left, right and both quantities, e.g. 2 left, 3 right
                    // and 1 both gives 6 in cTot and adds 6 to nTotal.
                    nLow = GMod.ConvertToInt(dr["belnenor_left_qty"]) + GMod.ConvertToInt(dr["belnenor_right_qty"]) + GMod.ConvertToInt(dr["belnenor_both_qty"]);
                    SetTextBox("cTot" + (nRow + 1).ToString(), nLow.ToString());
                    nTotal += nLow;
                    nRow++;
                }

                // This block runs on every pass not ended by continue and writes the marker into
                // cFront of the first unfilled line. The next kept row overwrites that cell with
                // real data, so after the loop the marker sits on the line just below the last
                // filled one, e.g. three filled lines with doortype 1 leave "SD" in cFront4. A
                // doortype other than 1 or 2 writes nothing, and with eleven filled lines the name
                // becomes cFront12, which SetTextBox writes only if a cell of that name is found.
                if (m_dtMst != null && m_dtMst.Rows.Count > 0)
                {
                    if (GMod.ConvertToInt(m_dtMst.Rows[0]["belnenor_doortype"]) == 1)
                    {
                        SetTextBox("cFront" + (nRow + 1).ToString(), "SD");
                    }
                    else if(GMod.ConvertToInt(m_dtMst.Rows[0]["belnenor_doortype"]) == 2)
                    {
                        SetTextBox("cFront" + (nRow + 1).ToString(), "FSD");
                    }
                }
                
            }

            // An empty or fully excluded detail table shows 0.
            cSum.Text = nTotal.ToString();
        }

        /// <summary>
        /// 이미지 설정
        /// </summary>
        private void SetImage()
        {
            string sQue = string.Empty;

            // A midx that converts to zero or less skips the query, so no DataSource or picture
            // bindings are set.
            int nMidx = GMod.ConvertToInt(m_dtMst.Rows[0]["midx"]);

            if (nMidx <= 0)
                return;

            // The inner query numbers each matching picture 1, 2, 3 and so on with a MySQL session
            // variable and takes row_mod as its position within a group of five. The outer query
            // groups by FLOOR((row_number - 1) / 5), and each CASE keeps only the one row with the
            // given row_mod, so MAX returns that picture path or an empty string. Example: seven
            // pictures give two result rows, the first with pictures 1 to 5 in pic1 to pic5, the
            // second with pictures 6 and 7 in pic1 and pic2 and empty pic3 to pic5.
            sQue = " SELECT ";
            sQue += " IFNULL(MAX(CASE WHEN row_mod = 0 THEN pic1 ELSE '' END), '') AS pic1,";
            sQue += " IFNULL(MAX(CASE WHEN row_mod = 1 THEN pic1 ELSE '' END), '') AS pic2,";
            sQue += " IFNULL(MAX(CASE WHEN row_mod = 2 THEN pic1 ELSE '' END), '') AS pic3,";
            sQue += " IFNULL(MAX(CASE WHEN row_mod = 3 THEN pic1 ELSE '' END), '') AS pic4,";
            sQue += " IFNULL(MAX(CASE WHEN row_mod = 4 THEN pic1 ELSE '' END), '') AS pic5";
            sQue += " FROM(";
            sQue += " SELECT";
            sQue += " p.pic1,";
            sQue += " (@row_number:= @row_number + 1) AS row_number,";
            sQue += " (@row_number - 1) % 5 AS row_mod";
            sQue += " FROM sale_ord_d AS a";
            // Only products with belnenor_exclusion = 0 and a non-empty pic1 are numbered, so skipped
            // products leave no gaps in the grid.
            sQue += " INNER JOIN product_m AS p ON a.pcode=p.code AND p.belnenor_exclusion = 0";
            // The joined derived table resets the counter to 0 in the same statement, so numbering
            // restarts at 1 on every call instead of continuing from a previous run on the
            // connection.
            sQue += " JOIN (SELECT @ROW_NUMBER:= 0) AS INIT";
            // nMidx is an int, so only its digits are appended to the SQL text.
            sQue += " WHERE a.midx=" + nMidx;
            sQue += " AND IFNULL(p.pic1, '') <> ''";
            sQue += " ) AS ROWS";
            sQue += " GROUP BY FLOOR((ROW_NUMBER - 1) / 5)";

            DataTable dt = GVar.Db.GetDataTable(sQue, true, false);

            // 데이터에 바인딩시킨다.
            this.DataSource = dt;
            cImage1.DataBindings.Add("Text", dt, "pic1");
            cImage2.DataBindings.Add("Text", dt, "pic2");
            cImage3.DataBindings.Add("Text", dt, "pic3");
            cImage4.DataBindings.Add("Text", dt, "pic4");
            cImage5.DataBindings.Add("Text", dt, "pic5");
        }
        /// <summary>
        /// 텍스트 박스 데이터 설정
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            // FindControl searches nested controls by name; a name with no matching cell is
            // ignored, so callers can pass line numbers beyond the existing cells without an
            // error.
            XRTableCell cell = (XRTableCell)base.FindControl(sTextBox, true);
            if (cell != null)
                cell.Text = sValue;
        }

        private void Detail_BeforePrint(object sender, PrintEventArgs e)
        {
            var pic1 = this.GetCurrentColumnValue("pic1") != null ? this.GetCurrentColumnValue("pic1").ToString().Replace("file:///", "").Replace(@"/", @"\") : "";
            var pic2 = this.GetCurrentColumnValue("pic2") != null ? this.GetCurrentColumnValue("pic2").ToString().Replace("file:///", "").Replace(@"/", @"\") : "";
            var pic3 = this.GetCurrentColumnValue("pic3") != null ? this.GetCurrentColumnValue("pic3").ToString().Replace("file:///", "").Replace(@"/", @"\") : "";
            var pic4 = this.GetCurrentColumnValue("pic4") != null ? this.GetCurrentColumnValue("pic4").ToString().Replace("file:///", "").Replace(@"/", @"\") : "";
            var pic5 = this.GetCurrentColumnValue("pic5") != null ? this.GetCurrentColumnValue("pic5").ToString().Replace("file:///", "").Replace(@"/", @"\") : "";

            // Every group in SetImage's query starts with a row_mod 0 picture, so pic1 is filled
            // on every data row of that result.
            if (!String.IsNullOrEmpty(pic1))
            {
                xrPic1.SizeF = new SizeF(140F, 345F);
                xrPic1.ImageUrl = pic1;
                xrPic1.Sizing = ImageSizeMode.StretchImage;
            }

            // pic2 to pic5 can be empty in the last group; clearing ImageUrl then keeps the
            // previous row's picture from printing again in that box.
            if (!String.IsNullOrEmpty(pic2))
            {
                xrPic2.SizeF = new SizeF(140F, 345F);
                xrPic2.ImageUrl = pic2;
                xrPic2.Sizing = ImageSizeMode.StretchImage;
            }
            else
                xrPic2.ImageUrl = "";

            if (!String.IsNullOrEmpty(pic3))
            {
                // The third box is set 143 wide where the others are 140; all are 345 high and
                // stretched to fill.
                xrPic3.SizeF = new SizeF(143F, 345F);
                xrPic3.ImageUrl = pic3;
                xrPic3.Sizing = ImageSizeMode.StretchImage;
            }
            else
                xrPic3.ImageUrl = "";

            if (!String.IsNullOrEmpty(pic4))
            {
                xrPic4.SizeF = new SizeF(140F, 345F);
                xrPic4.ImageUrl = pic4;
                xrPic4.Sizing = ImageSizeMode.StretchImage;
            }
            else
                xrPic4.ImageUrl = "";

            if (!String.IsNullOrEmpty(pic5))
            {
                xrPic5.SizeF = new SizeF(140F, 345F);
                xrPic5.ImageUrl = pic5;
                xrPic5.Sizing = ImageSizeMode.StretchImage;
            }
            else
                xrPic5.ImageUrl = "";

        }

        /// <summary>
        /// Designer dispose pattern: managed components are released only on an explicit dispose,
        /// and the base report is always disposed.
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
