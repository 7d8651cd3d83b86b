/*
 * Builds a printable order sheet from three inputs: a master table, a table of order lines and a
 * customer row. The constructor creates the layout in code and stores the inputs. It then fills
 * the sheet in three passes: header text from the first master row, up to eight frame rows plus a
 * quantity total written into named cells, and a block for each row of a MySQL query bound to the
 * second nested detail band. The first two passes set fixed text once, while the third binds cells
 * so that Detail2 repeats per query row, padded to at least three rows. The passes share only the
 * stored inputs.
 */
using System;
using System.Data;
using System.Drawing.Imaging;
using System.ComponentModel;

namespace J3Main.BaseClasses.Report
{
    public partial class MakeOrdBelnenorFrameReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Top-level bands. InitializeComponent adds them to the report in this order: top margin,
        /// report header, page header, detail, the two nested detail reports, report footer and
        /// bottom margin.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        /// <summary>
        /// xrTable2 sits in Detail and holds the five header rows, including the address, deal-date
        /// and company/delivery-date cells that RefreshMaster fills.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable2;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell7;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell9;
        /// <summary>
        /// Last cell of the first header row. It receives belnenor_addr from master row 0.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cAddr;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow56;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell148;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell149;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell150;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell152;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell153;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow25;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell204;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell213;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell214;
        private DevExpress.XtraReports.UI.XRTableCell cDealDate;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell19;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell23;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell24;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell cComp_Name;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell26;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell28;
        private DevExpress.XtraReports.UI.XRTableCell cDlvDate;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell11;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        /// <summary>
        /// Nested band whose only child band, Detail1, holds frame row 1 (xrTable20) and the total
        /// row (xrTable3).
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport;
        private DevExpress.XtraReports.UI.DetailBand Detail1;
        private DevExpress.XtraReports.UI.XRTable xrTable20;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow51;
        /// <summary>
        /// The six cells of frame row 1. RefreshFrame reaches cFrame1 through cRemarks1 only
        /// through SetTextBox, by a name it builds, so the numeric suffix is part of the contract.
        /// If a cell is renamed, its lookup returns null and the value is dropped without any
        /// error.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cGubun1;
        private DevExpress.XtraReports.UI.XRTableCell cFrame1;
        private DevExpress.XtraReports.UI.XRTableCell cLeft1;
        private DevExpress.XtraReports.UI.XRTableCell cRight1;
        private DevExpress.XtraReports.UI.XRTableCell cDouble1;
        private DevExpress.XtraReports.UI.XRTableCell cRemarks1;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.XRTable xrTable3;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell14;
        /// <summary>
        /// Total cell in xrTable3, which Detail1 holds together with frame row 1.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cSum;
        /// <summary>
        /// Nested band that repeats Detail2 once for each row of the query table that RefreshDetail
        /// assigns as its DataSource.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailReportBand DetailReport1;
        private DevExpress.XtraReports.UI.DetailBand Detail2;
        /// <summary>
        /// Fifteen rows in Detail2: seven specification rows carrying cNo1-7 and cPname1-7, then
        /// frame rows 2 to 8, then a closing row with the order name.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable4;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
        /// <summary>
        /// In each specification row, cNoN and cPnameN bind to the query columns noN and pnameN,
        /// which are filled only for position N within a group.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cNo1;
        private DevExpress.XtraReports.UI.XRTableCell cPname1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell13;
        private DevExpress.XtraReports.UI.XRTableCell cBelnenor_Thickness;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell10;
        private DevExpress.XtraReports.UI.XRTableCell cBelnenor_Hingebar;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow5;
        private DevExpress.XtraReports.UI.XRTableCell cNo2;
        private DevExpress.XtraReports.UI.XRTableCell cPname2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell21;
        private DevExpress.XtraReports.UI.XRTableCell cBelnenor_Habu;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell25;
        private DevExpress.XtraReports.UI.XRTableCell cBelnenor_Gap;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow7;
        private DevExpress.XtraReports.UI.XRTableCell cNo3;
        private DevExpress.XtraReports.UI.XRTableCell cPname3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell32;
        private DevExpress.XtraReports.UI.XRTableCell cBelnenor_Pin_p;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell34;
        private DevExpress.XtraReports.UI.XRTableCell cBelnenor_Pin_f;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow8;
        private DevExpress.XtraReports.UI.XRTableCell cNo4;
        private DevExpress.XtraReports.UI.XRTableCell cPname4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell38;
        private DevExpress.XtraReports.UI.XRTableCell cBelnenor_Key_k;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell40;
        private DevExpress.XtraReports.UI.XRTableCell cBelnenor_Cover;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow9;
        private DevExpress.XtraReports.UI.XRTableCell cNo5;
        private DevExpress.XtraReports.UI.XRTableCell cPname5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell44;
        private DevExpress.XtraReports.UI.XRTableCell cBelnenor_Key_p;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell46;
        private DevExpress.XtraReports.UI.XRTableCell cBelnenor_Paint;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow10;
        private DevExpress.XtraReports.UI.XRTableCell cNo6;
        private DevExpress.XtraReports.UI.XRTableCell cPname6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell50;
        private DevExpress.XtraReports.UI.XRTableCell cBelnenor_Anka_k;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell52;
        private DevExpress.XtraReports.UI.XRTableCell cLacquer;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow11;
        private DevExpress.XtraReports.UI.XRTableCell cNo7;
        private DevExpress.XtraReports.UI.XRTableCell cPname7;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell56;
        private DevExpress.XtraReports.UI.XRTableCell cNormRemarks;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow12;
        /// <summary>
        /// Frame rows 2 to 8 sit in xrTable4 inside Detail2, not beside frame row 1 in Detail1.
        /// Their fixed text from RefreshFrame therefore repeats in every printed block, while frame
        /// row 1 prints once.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cGubun2;
        private DevExpress.XtraReports.UI.XRTableCell cFrame2;
        private DevExpress.XtraReports.UI.XRTableCell cLeft2;
        private DevExpress.XtraReports.UI.XRTableCell cRight2;
        private DevExpress.XtraReports.UI.XRTableCell cDouble2;
        private DevExpress.XtraReports.UI.XRTableCell cRemarks2;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow13;
        private DevExpress.XtraReports.UI.XRTableCell cGubun3;
        private DevExpress.XtraReports.UI.XRTableCell cFrame3;
        private DevExpress.XtraReports.UI.XRTableCell cLeft3;
        private DevExpress.XtraReports.UI.XRTableCell cRight3;
        private DevExpress.XtraReports.UI.XRTableCell cDouble3;
        private DevExpress.XtraReports.UI.XRTableCell cRemarks3;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow14;
        private DevExpress.XtraReports.UI.XRTableCell cGubun4;
        private DevExpress.XtraReports.UI.XRTableCell cFrame4;
        private DevExpress.XtraReports.UI.XRTableCell cLeft4;
        private DevExpress.XtraReports.UI.XRTableCell cRight4;
        private DevExpress.XtraReports.UI.XRTableCell cDouble4;
        private DevExpress.XtraReports.UI.XRTableCell cRemarks4;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow15;
        private DevExpress.XtraReports.UI.XRTableCell cGubun5;
        private DevExpress.XtraReports.UI.XRTableCell cFrame5;
        private DevExpress.XtraReports.UI.XRTableCell cLeft5;
        private DevExpress.XtraReports.UI.XRTableCell cRight5;
        private DevExpress.XtraReports.UI.XRTableCell cDouble5;
        private DevExpress.XtraReports.UI.XRTableCell cRemarks5;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow16;
        private DevExpress.XtraReports.UI.XRTableCell cGubun6;
        private DevExpress.XtraReports.UI.XRTableCell cFrame6;
        private DevExpress.XtraReports.UI.XRTableCell cLeft6;
        private DevExpress.XtraReports.UI.XRTableCell cRight6;
        private DevExpress.XtraReports.UI.XRTableCell cDouble6;
        private DevExpress.XtraReports.UI.XRTableCell cRemarks6;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow17;
        private DevExpress.XtraReports.UI.XRTableCell cGubun7;
        private DevExpress.XtraReports.UI.XRTableCell cFrame7;
        private DevExpress.XtraReports.UI.XRTableCell cLeft7;
        private DevExpress.XtraReports.UI.XRTableCell cRight7;
        private DevExpress.XtraReports.UI.XRTableCell cDouble7;
        private DevExpress.XtraReports.UI.XRTableCell cRemarks7;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow18;
        private DevExpress.XtraReports.UI.XRTableCell cGubun8;
        private DevExpress.XtraReports.UI.XRTableCell cFrame8;
        private DevExpress.XtraReports.UI.XRTableCell cLeft8;
        private DevExpress.XtraReports.UI.XRTableCell cRight8;
        private DevExpress.XtraReports.UI.XRTableCell cDouble8;
        private DevExpress.XtraReports.UI.XRTableCell cRemarks8;

        /// <summary>
        /// Master rows of the order. Only row 0 is read, for the dates, company name, address and
        /// document number.
        /// </summary>
        private System.Data.DataTable m_dtMst;
        /// <summary>
        /// Order lines. RefreshFrame reads every row for the frame cells and totals. RefreshDetail
        /// reads only midx from row 0 to build its query.
        /// </summary>
        private System.Data.DataTable m_dtDet;
        /// <summary>
        /// Customer row. Only its comp_alias column is read, for cOrdName.
        /// </summary>
        private System.Data.DataRow m_drCust;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow19;
        private DevExpress.XtraReports.UI.XRTableCell cNo8;
        private DevExpress.XtraReports.UI.XRTableCell cPname8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell6;
        private DevExpress.XtraReports.UI.XRTableCell cMemo;
        /// <summary>
        /// Placed in Detail2, so the document number set in RefreshMaster prints once per bound
        /// block.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblDocNo;

        public System.Data.DataTable m_DataTable_Top;
        public System.Data.DataTable m_DataTable_Bottom;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell1;
        /// <summary>
        /// Lies in the closing row of xrTable4 in Detail2, so the order name repeats with each
        /// block.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell cOrdName;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell4;

        /// <summary>
        /// Disposed in Dispose when non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds every part of the sheet once, when the report is created. All three sources are
        /// read here, so later changes to the passed tables or row do not reach the report.
        /// </summary>
        public MakeOrdBelnenorFrameReport(System.Data.DataTable _dtMst, System.Data.DataTable _dtDet, System.Data.DataRow _drCust)
        {
            // Must run first. The cells filled by the Refresh methods only exist after the
            // designer code has created them.
            InitializeComponent();

            // Stores the references before the Refresh calls, because all three methods read these
            // fields.
            this.m_dtMst = _dtMst;
            this.m_dtDet = _dtDet;
            this.m_drCust = _drCust;

            // The three passes write separate cells, so their order among themselves does not
            // change the output. RefreshMaster throws on an empty master table and RefreshDetail
            // on an empty detail table, and either exception leaves the constructor.
            RefreshMaster();
            RefreshFrame();
            RefreshDetail();
        }

        /// <summary>
        /// Fills the header from the first master row only. An empty master table throws here.
        /// </summary>
        private void RefreshMaster()
        {
            // Reused for the delivery date below. Each TryParse overwrites it, so the deal date
            // cannot leak into the delivery-date cell.
            DateTime dt;
            // If the value does not parse as a date, the cell keeps its designer text rather than
            // being cleared.
            if (DateTime.TryParse(m_dtMst.Rows[0]["dealdate"].ToString(), out dt))
            {
                // Year, month and day, each followed by its Korean unit, with month and day padded
                // to two digits.
                cDealDate.Text = dt.ToString("yyyy년 MM월 dd일");
            }

            // Uses the same parse-and-format rule as the deal date, on the dlvdate column.
            if (DateTime.TryParse(m_dtMst.Rows[0]["dlvdate"].ToString(), out dt))
            {
                cDlvDate.Text = dt.ToString("yyyy년 MM월 dd일");
            }

            // The order name comes from the customer row. The other header fields come from the
            // master row.
            cOrdName.Text = m_drCust["comp_alias"].ToString();
            // DataRow indexers throw on an unknown column name. A DBNull value becomes an empty
            // string through ToString and prints as an empty cell.
            cComp_Name.Text = m_dtMst.Rows[0]["belnenor_custnm"].ToString();
            cAddr.Text = m_dtMst.Rows[0]["belnenor_addr"].ToString();
            lblDocNo.Text = m_dtMst.Rows[0]["belnenor_docno"].ToString();
        }

        /// <summary>
        /// Fills the eight fixed frame rows from the order lines, in line order, and writes the
        /// overall quantity total.
        /// </summary>
        private void RefreshFrame()
        {
            // Kept per column and added together only at the end for cSum.
            int iLeftSum = 0;
            int iRightSum = 0;
            int iBothSum = 0;

            // Slot number of the next printed frame row. It only advances for lines that are
            // printed, so the slots fill without gaps.
            int iCnt = 1;

            // With zero detail rows the loop does not run, no frame cell is touched and cSum
            // prints 0.
            for (int i = 0; i < m_dtDet.Rows.Count; i++)
            {
                DataRow dr = m_dtDet.Rows[i];

                // The cast requires a non-null boolean in this column. A DBNull value throws.
                if ((bool)dr["belnenor_exclusion"]) continue;
                // Lines without a product name are left off the sheet and out of the total.
                if (dr["pname"].ToString() == string.Empty) continue;

                // Example: thickness 150, width 900, height 2100 gives "150바-900*2100". The SQL in
                // RefreshDetail builds pname1..7 in the same form.
                string sFrame1 = string.Empty;
                // DBNull.ToString yields an empty string, so a line with no width builds
                // "150바-*2100" instead of failing.
                sFrame1 = dr["belnenor_thickness"].ToString() + "바-";
                sFrame1 = sFrame1 + dr["belnenor_width"].ToString() + "*";
                sFrame1 = sFrame1 + dr["belnenor_height"].ToString();

                // Past the eighth printed line there is no cell with the built name. SetTextBox
                // then writes nothing, but the quantities below are still added to the total.
                SetTextBox("cFrame" + iCnt.ToString(), sFrame1);
                // Quantities print as their raw text, so a DBNull quantity leaves the cell empty.
                SetTextBox("cLeft" + iCnt.ToString(), dr["belnenor_left_qty"].ToString());
                SetTextBox("cRight" + iCnt.ToString(), dr["belnenor_right_qty"].ToString());
                SetTextBox("cDouble" + iCnt.ToString(), dr["belnenor_both_qty"].ToString());
                SetTextBox("cRemarks" + iCnt.ToString(), dr["remarks"].ToString());

                // The total reads the same three columns through GMod.ConvertToInt, not through
                // the printed text. For example, two printed lines with left 1 and left 2 leave
                // iLeftSum at 3.
                iLeftSum = iLeftSum + GMod.ConvertToInt(dr["belnenor_left_qty"]);
                iRightSum = iRightSum + GMod.ConvertToInt(dr["belnenor_right_qty"]);
                iBothSum = iBothSum + GMod.ConvertToInt(dr["belnenor_both_qty"]);

                // Reached only after both skip checks pass, which keeps skipped lines from using a
                // slot.
                iCnt++;
            }

            // A single total across all three columns. For example, left 2, right 3 and double 1
            // print as 6.
            cSum.Text = (iLeftSum + iRightSum + iBothSum).ToString();
        }

        /// <summary>
        /// Loads the grouped frame specifications for the order and binds them to the second detail
        /// band.
        /// </summary>
        private void RefreshDetail()
        {
            // The order key is taken from the first detail row, so the detail table must not be
            // empty. If parsing fails, TryParse leaves lMidx at 0.
            long lMidx;
            // Only row 0 supplies the key. The query then reads every sale_ord_d line with that
            // midx from the database, not the rows held in m_dtDet.
            long.TryParse(Convert.ToString(m_dtDet.Rows[0]["midx"]), out lMidx);

            // Every appended fragment starts with a space or a comma, so tokens from neighbouring
            // pieces never run together. For example, "num," followed by " IFNULL" stays two
            // tokens.
            string sQuery = string.Empty;
            // The outer level spreads each row's position within its group into one of seven
            // number and name column pairs. IFNULL turns every unused slot into an empty string.
            sQuery = "SELECT belnenor_thickness, belnenor_thickness2, belnenor_hingebar, belnenor_habu, belnenor_gap, belnenor_pin_p, belnenor_key_k, belnenor_key_p, belnenor_anka_k, belnenor_pin_f, belnenor_cover, belnenor_paint, belnenor_lacquer, num,";
            sQuery = sQuery + " IFNULL(MAX(no1), '') AS no1, IFNULL(MAX(no2), '') AS no2, IFNULL(MAX(no3), '') AS no3, IFNULL(MAX(no4), '') AS no4, IFNULL(MAX(no5), '') AS no5, IFNULL(MAX(no6), '') AS no6, IFNULL(MAX(no7), '') AS no7,";
            sQuery = sQuery + " IFNULL(MAX(pname1), '') AS pname1, IFNULL(MAX(pname2), '') AS pname2, IFNULL(MAX(pname3), '') AS pname3, IFNULL(MAX(pname4), '') AS pname4, IFNULL(MAX(pname5), '') AS pname5, IFNULL(MAX(pname6), '') AS pname6, IFNULL(MAX(pname7), '') AS pname7";
            sQuery = sQuery + " , belnenor_paint_text";
            // Opens the middle level, aliased zz, which turns each row's group position into the
            // seven slot columns.
            sQuery = sQuery + " FROM (";
            sQuery = sQuery + " SELECT";
            sQuery = sQuery + " rownum,";
            sQuery = sQuery + " z.midx, z.belnenor_front, z.belnenor_back, z.belnenor_door_norm, z.belnenor_width, z.belnenor_height, z.belnenor_thickness, z.belnenor_thickness2, z.belnenor_hingebar, z.belnenor_habu, z.belnenor_gap, z.belnenor_pin_p, z.belnenor_key_k, z.belnenor_key_p, z.belnenor_anka_k,";
            sQuery = sQuery + " z.belnenor_paint_text,";
            // Flag columns print as 'O' only when the value is exactly 1. Zero, other values and
            // NULL all print as 'X'.
            sQuery = sQuery + " case when z.belnenor_pin_f = 1 then 'O' ELSE 'X' END AS belnenor_pin_f,";
            sQuery = sQuery + " case when z.belnenor_cover = 1 then 'O' ELSE 'X' END AS belnenor_cover,";
            sQuery = sQuery + " case when z.belnenor_paint = 1 then 'O' ELSE 'X' END AS belnenor_paint,";
            sQuery = sQuery + " case when z.belnenor_lacquer = 1 then 'O' ELSE 'X' END AS belnenor_lacquer,";
            sQuery = sQuery + " z.pname,";
            // The running counter leaves this level as num and becomes the first grouping and
            // ordering key at the outer level.
            sQuery = sQuery + " cnt AS NUM,";
            // Only positions 1 to 7 have a column. A row with a higher position appears in none of
            // the no/pname columns.
            sQuery = sQuery + " case when rownum = 1 then cnt END AS no1,";
            sQuery = sQuery + " case when rownum = 2 then cnt END AS no2,";
            sQuery = sQuery + " case when rownum = 3 then cnt END AS no3,";
            sQuery = sQuery + " case when rownum = 4 then cnt END AS no4,";
            sQuery = sQuery + " case when rownum = 5 then cnt END AS no5,";
            sQuery = sQuery + " case when rownum = 6 then cnt END AS no6,";
            sQuery = sQuery + " case when rownum = 7 then cnt END AS no7,";
            // CONCAT in MySQL returns NULL when any argument is NULL, so a line with no width gets
            // no pname and IFNULL prints ''. RefreshFrame builds "150바-*2100" for the same line
            // instead.
            sQuery = sQuery + " case when rownum = 1 then CONCAT(z.belnenor_thickness, '바-', z.belnenor_width, '*', z.belnenor_height) END AS pname1,";
            sQuery = sQuery + " case when rownum = 2 then CONCAT(z.belnenor_thickness, '바-', z.belnenor_width, '*', z.belnenor_height) END AS pname2,";
            sQuery = sQuery + " case when rownum = 3 then CONCAT(z.belnenor_thickness, '바-', z.belnenor_width, '*', z.belnenor_height) END AS pname3,";
            sQuery = sQuery + " case when rownum = 4 then CONCAT(z.belnenor_thickness, '바-', z.belnenor_width, '*', z.belnenor_height) END AS pname4,";
            sQuery = sQuery + " case when rownum = 5 then CONCAT(z.belnenor_thickness, '바-', z.belnenor_width, '*', z.belnenor_height) END AS pname5,";
            sQuery = sQuery + " case when rownum = 6 then CONCAT(z.belnenor_thickness, '바-', z.belnenor_width, '*', z.belnenor_height) END AS pname6,";
            sQuery = sQuery + " case when rownum = 7 then CONCAT(z.belnenor_thickness, '바-', z.belnenor_width, '*', z.belnenor_height) END AS pname7";
            // Opens the innermost level, aliased z, where the user variables are assigned row by
            // row.
            sQuery = sQuery + " FROM(";
            sQuery = sQuery + " SELECT";
            // MySQL evaluates the select list left to right. At this point @prev_group still holds
            // the previous row's key, so the counter restarts at 1 whenever the key changes.
            // Example: three rows with the same key get 1, 2, 3, and the next different key starts
            // at 1 again. This key also includes width and height.
            sQuery = sQuery + " (@row_number:= IF(@prev_group = CONCAT(a.belnenor_thickness, a.belnenor_width, a.belnenor_height, a.belnenor_hingebar, a.belnenor_habu, a.belnenor_gap, a.belnenor_pin_p, a.belnenor_key_k, a.belnenor_key_p, a.belnenor_anka_k, a.belnenor_pin_f, a.belnenor_cover, a.belnenor_paint, a.belnenor_paint_text, a.belnenor_lacquer, a.belnenor_baegob, a.belnenor_condens), @row_number + 1, 1)) AS rownum,";
            sQuery = sQuery + " a.midx, ";
            sQuery = sQuery + " belnenor_thickness,";
            // Appends labels in parentheses to the thickness, depending on the two flags. The
            // plain thickness column is kept for grouping and ordering.
            sQuery = sQuery + " CASE WHEN a.belnenor_baegob = 1 AND a.belnenor_condens = 1 THEN CONCAT(a.belnenor_thickness, '(배곱, 결로)')";
            // A NULL in either flag matches none of the WHENs and falls to ELSE. For example,
            // baegob 1 with condens NULL prints only the plain thickness.
            sQuery = sQuery + "      WHEN a.belnenor_baegob = 1 AND a.belnenor_condens = 0 THEN CONCAT(a.belnenor_thickness, '(배곱)')";
            sQuery = sQuery + "      WHEN a.belnenor_baegob = 0 AND a.belnenor_condens = 1 THEN CONCAT(a.belnenor_thickness, '(결로)')";
            sQuery = sQuery + "      ELSE a.belnenor_thickness END AS belnenor_thickness2,";
            sQuery = sQuery + " a.belnenor_width, a.belnenor_height, a.belnenor_front, a.belnenor_back, a.belnenor_door_norm,";
            // Unlike thickness, hingebar gets no separate plain column; the labelled value
            // replaces it under the same name. The grouping CONCATs in this level still read
            // a.belnenor_hingebar directly, while the outer GROUP BY and the cell binding see the
            // labelled text.
            sQuery = sQuery + " CASE WHEN a.belnenor_baegob = 1 AND a.belnenor_condens = 1 THEN CONCAT(a.belnenor_hingebar, '(배곱, 결로)')";
            sQuery = sQuery + "      WHEN a.belnenor_baegob = 1 AND a.belnenor_condens = 0 THEN CONCAT(a.belnenor_hingebar, '(배곱)')";
            sQuery = sQuery + "      WHEN a.belnenor_baegob = 0 AND a.belnenor_condens = 1 THEN CONCAT(a.belnenor_hingebar, '(결로)')";
            sQuery = sQuery + "      ELSE a.belnenor_hingebar END AS belnenor_hingebar,";
            sQuery = sQuery + " a.belnenor_habu, a.belnenor_gap, a.belnenor_pin_p, a.belnenor_key_k, a.belnenor_key_p, a.belnenor_anka_k, a.belnenor_pin_f, a.belnenor_cover, a.belnenor_paint, a.belnenor_paint_text, a.belnenor_lacquer, a.belnenor_baegob, a.belnenor_condens, a.pname,";
            // The sort key excludes width and height, so the rows are ordered by specification and
            // then by seq.
            sQuery = sQuery + " CONCAT(a.belnenor_thickness, a.belnenor_hingebar, a.belnenor_habu, a.belnenor_gap, a.belnenor_pin_p, a.belnenor_key_k, a.belnenor_key_p, a.belnenor_anka_k, a.belnenor_pin_f, a.belnenor_cover, a.belnenor_paint, a.belnenor_paint_text, a.belnenor_lacquer, a.belnenor_baegob, a.belnenor_condens) AS group_identifier,";
            sQuery = sQuery + " (@grp:= CONCAT(a.belnenor_thickness, a.belnenor_width, a.belnenor_height, a.belnenor_hingebar, a.belnenor_habu, a.belnenor_gap, a.belnenor_pin_p, a.belnenor_key_k, a.belnenor_key_p, a.belnenor_anka_k, a.belnenor_pin_f, a.belnenor_cover, a.belnenor_paint, a.belnenor_paint_text, a.belnenor_lacquer, a.belnenor_baegob, a.belnenor_condens)) AS dummy,";
            // Must stay after the rownum expression. Assigned earlier, the comparison would see
            // the current row and never restart the counter.
            sQuery = sQuery + " (@prev_group:= CONCAT(a.belnenor_thickness, a.belnenor_width, a.belnenor_height, a.belnenor_hingebar, a.belnenor_habu, a.belnenor_gap, a.belnenor_pin_p, a.belnenor_key_k, a.belnenor_key_p, a.belnenor_anka_k, a.belnenor_pin_f, a.belnenor_cover, a.belnenor_paint, a.belnenor_paint_text, a.belnenor_lacquer, a.belnenor_baegob, a.belnenor_condens)) AS dummy2";
            // A running number over all rows of the order, independent of the per-group position.
            sQuery = sQuery + " ,(@ROW_NUM:= @ROW_NUM + 1) AS cnt";
            // Order lines are the base table. Each line needs a matching product_m row to appear
            // at all.
            sQuery = sQuery + " FROM sale_ord_d a";
            // Products flagged in product_m are left out here, matching the exclusion check in
            // RefreshFrame.
            sQuery = sQuery + " INNER JOIN product_m AS p ON a.pcode = p.code AND p.belnenor_exclusion = 0";
            // MySQL user variable names are case-insensitive, so this initializes the same counter
            // that is incremented as @row_number.
            sQuery = sQuery + " JOIN (SELECT @ROW_NUMBER:= 0) AS INIT";
            // Sets the running counter that becomes cnt to 0 for this query.
            sQuery = sQuery + " , (SELECT @ROW_NUM:=0) TMP";
            // Only the parsed numeric key is concatenated into the SQL, never the raw cell text.
            sQuery = sQuery + " WHERE a.midx =" + lMidx.ToString();
            sQuery = sQuery + " ORDER BY";
            sQuery = sQuery + " group_identifier, a.seq";
            sQuery = sQuery + " ) AS z";
            sQuery = sQuery + " ) AS zz";
            // This derived table returns one row, so joining it does not multiply the rows of zz.
            // Its only effect is to assign 0 to @ROW_NUM.
            sQuery = sQuery + " , (SELECT @ROW_NUM:= 0) TMP";
            // num is the running counter, with one value per row, so each group holds a single
            // row. Each MAX in the select list then returns that row's own slot value, or NULL
            // when the row's position is not that slot.
            sQuery = sQuery + " group by num, belnenor_thickness, belnenor_width, belnenor_height, belnenor_hingebar, belnenor_habu, belnenor_gap, belnenor_pin_p, belnenor_key_k, belnenor_key_p, belnenor_anka_k, belnenor_pin_f, belnenor_cover, belnenor_paint, belnenor_paint_text, belnenor_lacquer";
            // Ordering by num first puts the rows in counter order. The remaining keys only break
            // ties, and since num is unique per row there are none.
            sQuery = sQuery + " ORDER BY num, belnenor_thickness, belnenor_width, belnenor_height, belnenor_hingebar, belnenor_habu, belnenor_gap, belnenor_pin_p, belnenor_key_k, belnenor_key_p, belnenor_anka_k, belnenor_pin_f, belnenor_cover, belnenor_paint, belnenor_paint_text, belnenor_lacquer, rownum, pname";

            // The result table is used both for the padding loop and for every binding below.
            DataTable dt = GVar.Db.GetDataTable(sQuery, true, false);

            // Pads the result to at least three rows, so the band always prints three blocks.
            // Added rows hold DBNull in every column and print empty.
            for (int i = dt.Rows.Count; i < 3; i++)
            {
                // For example, one result row gets two blank rows added, an empty result gets
                // three and five rows get none.
                DataRow drNew = dt.NewRow();
                // NewRow uses the result's schema, so every bound column exists on the padded rows
                // and holds DBNull there.
                dt.Rows.Add(drNew);
            }

            // The data source is set before the bindings are added, and each binding names the
            // same table.
            DetailReport1.DataSource = dt;

            // Each binding reads the current row of dt as DetailReport1 walks it, so each printed
            // block shows one query row.
            cNo1.DataBindings.Add("Text", dt, "no1");
            cNo2.DataBindings.Add("Text", dt, "no2");
            cNo3.DataBindings.Add("Text", dt, "no3");
            cNo4.DataBindings.Add("Text", dt, "no4");
            cNo5.DataBindings.Add("Text", dt, "no5");
            cNo6.DataBindings.Add("Text", dt, "no6");
            cNo7.DataBindings.Add("Text", dt, "no7");

            // The pname slots use the same positions as the no slots above, so a number and its
            // name print on the same line.
            cPname1.DataBindings.Add("Text", dt, "pname1");
            cPname2.DataBindings.Add("Text", dt, "pname2");
            cPname3.DataBindings.Add("Text", dt, "pname3");
            cPname4.DataBindings.Add("Text", dt, "pname4");
            cPname5.DataBindings.Add("Text", dt, "pname5");
            cPname6.DataBindings.Add("Text", dt, "pname6");
            cPname7.DataBindings.Add("Text", dt, "pname7");

            // Binds the labelled thickness column, not the plain one.
            cBelnenor_Thickness.DataBindings.Add("Text", dt, "belnenor_thickness2");
            // Habu, gap, pin_p, the two key columns and anka_k pass through the query unchanged
            // and print as stored.
            cBelnenor_Habu.DataBindings.Add("Text", dt, "belnenor_habu");
            cBelnenor_Pin_p.DataBindings.Add("Text", dt, "belnenor_pin_p");
            cBelnenor_Key_k.DataBindings.Add("Text", dt, "belnenor_key_k");
            cBelnenor_Key_p.DataBindings.Add("Text", dt, "belnenor_key_p");
            cBelnenor_Anka_k.DataBindings.Add("Text", dt, "belnenor_anka_k");
            cBelnenor_Hingebar.DataBindings.Add("Text", dt, "belnenor_hingebar");
            cBelnenor_Gap.DataBindings.Add("Text", dt, "belnenor_gap");
            // pin_f and cover print as 'O' or 'X' from the query's CASE expressions, as does
            // cLacquer below.
            cBelnenor_Pin_f.DataBindings.Add("Text", dt, "belnenor_pin_f");
            cBelnenor_Cover.DataBindings.Add("Text", dt, "belnenor_cover");
            // This cell shows the paint text column, not the O/X paint flag.
            cBelnenor_Paint.DataBindings.Add("Text", dt, "belnenor_paint_text");
            cLacquer.DataBindings.Add("Text", dt, "belnenor_lacquer");
            cNormRemarks.DataBindings.Add("Text", dt, "remarks");
        }

        /// <summary>
        /// Finds a cell by name anywhere in the report, including nested bands. An unknown name is
        /// ignored. A control found under that name must be an XRTableCell, or the cast throws.
        /// </summary>
        private void SetTextBox(string sTextBox, string sValue)
        {
            DevExpress.XtraReports.UI.XRTableCell txtBox;
            // The true argument searches nested controls too, which is how cells inside Detail1
            // and Detail2 are found. Casting a null result to the class type yields null without
            // throwing, so the check below still runs.
            txtBox = (DevExpress.XtraReports.UI.XRTableCell)FindControl(sTextBox, true);
            if (txtBox == null) return;
            txtBox.Text = sValue;
        }

        private void cPname_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
        }

        /// <summary>
        /// Attached to Detail2.BeforePrint in InitializeComponent. With an empty body, each block
        /// prints exactly as bound.
        /// </summary>
        private void Detail2_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
        }

        /// <summary>
        /// The component container is released only on an explicit dispose, when disposing is true.
        /// On any path the base report's Dispose still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Runs outside the if, so the base report's cleanup is never skipped.
            base.Dispose(disposing);
        }

        /// <summary>
        /// 보고서 화면 구성: 밴드와 코드가 쓰는 컨트롤을 만들고 이름을 붙임 (이 클래스의 디자이너 파일이 없어 코드로 작성).
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand() { Name = "Detail" };
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand() { Name = "TopMargin" };
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand() { Name = "BottomMargin" };
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand() { Name = "PageHeader" };
            this.xrTable1 = new DevExpress.XtraReports.UI.XRTable() { Name = "xrTable1" };
            this.xrTable2 = new DevExpress.XtraReports.UI.XRTable() { Name = "xrTable2" };
            this.xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow6" };
            this.xrTableCell5 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell5" };
            this.xrTableCell7 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell7" };
            this.xrTableCell9 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell9" };
            this.cAddr = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cAddr" };
            this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand() { Name = "ReportHeader" };
            this.xrTableRow56 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow56" };
            this.xrTableCell148 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell148" };
            this.xrTableCell149 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell149" };
            this.xrTableCell150 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell150" };
            this.xrTableCell152 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell152" };
            this.xrTableCell153 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell153" };
            this.xrTableRow25 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow25" };
            this.xrTableCell204 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell204" };
            this.xrTableCell213 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell213" };
            this.xrTableCell214 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell214" };
            this.cDealDate = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cDealDate" };
            this.xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow4" };
            this.xrTableCell19 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell19" };
            this.xrTableCell23 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell23" };
            this.xrTableCell24 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell24" };
            this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow1" };
            this.cComp_Name = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cComp_Name" };
            this.xrTableCell26 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell26" };
            this.xrTableCell28 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell28" };
            this.cDlvDate = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cDlvDate" };
            this.xrTableCell3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell3" };
            this.xrTableCell11 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell11" };
            this.xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell2" };
            this.DetailReport = new DevExpress.XtraReports.UI.DetailReportBand() { Name = "DetailReport" };
            this.Detail1 = new DevExpress.XtraReports.UI.DetailBand() { Name = "Detail1" };
            this.xrTable20 = new DevExpress.XtraReports.UI.XRTable() { Name = "xrTable20" };
            this.xrTableRow51 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow51" };
            this.cGubun1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cGubun1" };
            this.cFrame1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cFrame1" };
            this.cLeft1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLeft1" };
            this.cRight1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRight1" };
            this.cDouble1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cDouble1" };
            this.cRemarks1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRemarks1" };
            this.ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand() { Name = "ReportFooter" };
            this.xrTable3 = new DevExpress.XtraReports.UI.XRTable() { Name = "xrTable3" };
            this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow2" };
            this.xrTableCell8 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell8" };
            this.xrTableCell14 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell14" };
            this.cSum = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cSum" };
            this.DetailReport1 = new DevExpress.XtraReports.UI.DetailReportBand() { Name = "DetailReport1" };
            this.Detail2 = new DevExpress.XtraReports.UI.DetailBand() { Name = "Detail2" };
            this.xrTable4 = new DevExpress.XtraReports.UI.XRTable() { Name = "xrTable4" };
            this.xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow3" };
            this.cNo1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cNo1" };
            this.cPname1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cPname1" };
            this.xrTableCell13 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell13" };
            this.cBelnenor_Thickness = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cBelnenor_Thickness" };
            this.xrTableCell10 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell10" };
            this.cBelnenor_Hingebar = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cBelnenor_Hingebar" };
            this.xrTableRow5 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow5" };
            this.cNo2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cNo2" };
            this.cPname2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cPname2" };
            this.xrTableCell21 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell21" };
            this.cBelnenor_Habu = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cBelnenor_Habu" };
            this.xrTableCell25 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell25" };
            this.cBelnenor_Gap = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cBelnenor_Gap" };
            this.xrTableRow7 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow7" };
            this.cNo3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cNo3" };
            this.cPname3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cPname3" };
            this.xrTableCell32 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell32" };
            this.cBelnenor_Pin_p = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cBelnenor_Pin_p" };
            this.xrTableCell34 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell34" };
            this.cBelnenor_Pin_f = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cBelnenor_Pin_f" };
            this.xrTableRow8 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow8" };
            this.cNo4 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cNo4" };
            this.cPname4 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cPname4" };
            this.xrTableCell38 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell38" };
            this.cBelnenor_Key_k = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cBelnenor_Key_k" };
            this.xrTableCell40 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell40" };
            this.cBelnenor_Cover = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cBelnenor_Cover" };
            this.xrTableRow9 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow9" };
            this.cNo5 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cNo5" };
            this.cPname5 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cPname5" };
            this.xrTableCell44 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell44" };
            this.cBelnenor_Key_p = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cBelnenor_Key_p" };
            this.xrTableCell46 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell46" };
            this.cBelnenor_Paint = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cBelnenor_Paint" };
            this.xrTableRow10 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow10" };
            this.cNo6 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cNo6" };
            this.cPname6 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cPname6" };
            this.xrTableCell50 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell50" };
            this.cBelnenor_Anka_k = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cBelnenor_Anka_k" };
            this.xrTableCell52 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell52" };
            this.cLacquer = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLacquer" };
            this.xrTableRow11 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow11" };
            this.cNo7 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cNo7" };
            this.cPname7 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cPname7" };
            this.xrTableCell56 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell56" };
            this.cNormRemarks = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cNormRemarks" };
            this.xrTableRow12 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow12" };
            this.cGubun2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cGubun2" };
            this.cFrame2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cFrame2" };
            this.cLeft2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLeft2" };
            this.cRight2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRight2" };
            this.cDouble2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cDouble2" };
            this.cRemarks2 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRemarks2" };
            this.xrTableRow13 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow13" };
            this.cGubun3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cGubun3" };
            this.cFrame3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cFrame3" };
            this.cLeft3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLeft3" };
            this.cRight3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRight3" };
            this.cDouble3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cDouble3" };
            this.cRemarks3 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRemarks3" };
            this.xrTableRow14 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow14" };
            this.cGubun4 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cGubun4" };
            this.cFrame4 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cFrame4" };
            this.cLeft4 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLeft4" };
            this.cRight4 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRight4" };
            this.cDouble4 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cDouble4" };
            this.cRemarks4 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRemarks4" };
            this.xrTableRow15 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow15" };
            this.cGubun5 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cGubun5" };
            this.cFrame5 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cFrame5" };
            this.cLeft5 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLeft5" };
            this.cRight5 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRight5" };
            this.cDouble5 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cDouble5" };
            this.cRemarks5 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRemarks5" };
            this.xrTableRow16 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow16" };
            this.cGubun6 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cGubun6" };
            this.cFrame6 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cFrame6" };
            this.cLeft6 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLeft6" };
            this.cRight6 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRight6" };
            this.cDouble6 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cDouble6" };
            this.cRemarks6 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRemarks6" };
            this.xrTableRow17 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow17" };
            this.cGubun7 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cGubun7" };
            this.cFrame7 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cFrame7" };
            this.cLeft7 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLeft7" };
            this.cRight7 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRight7" };
            this.cDouble7 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cDouble7" };
            this.cRemarks7 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRemarks7" };
            this.xrTableRow18 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow18" };
            this.cGubun8 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cGubun8" };
            this.cFrame8 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cFrame8" };
            this.cLeft8 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cLeft8" };
            this.cRight8 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRight8" };
            this.cDouble8 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cDouble8" };
            this.cRemarks8 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cRemarks8" };
            this.xrTableRow19 = new DevExpress.XtraReports.UI.XRTableRow() { Name = "xrTableRow19" };
            this.cNo8 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cNo8" };
            this.cPname8 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cPname8" };
            this.xrTableCell6 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell6" };
            this.cMemo = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cMemo" };
            this.lblDocNo = new DevExpress.XtraReports.UI.XRLabel() { Name = "lblDocNo" };
            this.xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell1" };
            this.cOrdName = new DevExpress.XtraReports.UI.XRTableCell() { Name = "cOrdName" };
            this.xrTableCell4 = new DevExpress.XtraReports.UI.XRTableCell() { Name = "xrTableCell4" };
            this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell5, this.xrTableCell7, this.xrTableCell9, this.cAddr });
            this.xrTableRow56.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell148, this.xrTableCell149, this.xrTableCell150, this.xrTableCell152, this.xrTableCell153 });
            this.xrTableRow25.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell204, this.xrTableCell213, this.xrTableCell214, this.cDealDate });
            this.xrTableRow4.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell19, this.xrTableCell23, this.xrTableCell24 });
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cComp_Name, this.xrTableCell26, this.xrTableCell28, this.cDlvDate, this.xrTableCell3, this.xrTableCell11, this.xrTableCell2 });
            this.xrTableRow51.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cGubun1, this.cFrame1, this.cLeft1, this.cRight1, this.cDouble1, this.cRemarks1 });
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.xrTableCell8, this.xrTableCell14, this.cSum });
            this.xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cNo1, this.cPname1, this.xrTableCell13, this.cBelnenor_Thickness, this.xrTableCell10, this.cBelnenor_Hingebar });
            this.xrTableRow5.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cNo2, this.cPname2, this.xrTableCell21, this.cBelnenor_Habu, this.xrTableCell25, this.cBelnenor_Gap });
            this.xrTableRow7.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cNo3, this.cPname3, this.xrTableCell32, this.cBelnenor_Pin_p, this.xrTableCell34, this.cBelnenor_Pin_f });
            this.xrTableRow8.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cNo4, this.cPname4, this.xrTableCell38, this.cBelnenor_Key_k, this.xrTableCell40, this.cBelnenor_Cover });
            this.xrTableRow9.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cNo5, this.cPname5, this.xrTableCell44, this.cBelnenor_Key_p, this.xrTableCell46, this.cBelnenor_Paint });
            this.xrTableRow10.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cNo6, this.cPname6, this.xrTableCell50, this.cBelnenor_Anka_k, this.xrTableCell52, this.cLacquer });
            this.xrTableRow11.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cNo7, this.cPname7, this.xrTableCell56, this.cNormRemarks });
            this.xrTableRow12.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cGubun2, this.cFrame2, this.cLeft2, this.cRight2, this.cDouble2, this.cRemarks2 });
            this.xrTableRow13.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cGubun3, this.cFrame3, this.cLeft3, this.cRight3, this.cDouble3, this.cRemarks3 });
            this.xrTableRow14.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cGubun4, this.cFrame4, this.cLeft4, this.cRight4, this.cDouble4, this.cRemarks4 });
            this.xrTableRow15.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cGubun5, this.cFrame5, this.cLeft5, this.cRight5, this.cDouble5, this.cRemarks5 });
            this.xrTableRow16.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cGubun6, this.cFrame6, this.cLeft6, this.cRight6, this.cDouble6, this.cRemarks6 });
            this.xrTableRow17.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cGubun7, this.cFrame7, this.cLeft7, this.cRight7, this.cDouble7, this.cRemarks7 });
            this.xrTableRow18.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cGubun8, this.cFrame8, this.cLeft8, this.cRight8, this.cDouble8, this.cRemarks8 });
            this.xrTableRow19.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] { this.cNo8, this.cPname8, this.xrTableCell6, this.cMemo, this.xrTableCell1, this.cOrdName, this.xrTableCell4 });
            this.xrTable2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow6, this.xrTableRow56, this.xrTableRow25, this.xrTableRow4, this.xrTableRow1 });
            this.xrTable20.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow51 });
            this.xrTable3.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow2 });
            this.xrTable4.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] { this.xrTableRow3, this.xrTableRow5, this.xrTableRow7, this.xrTableRow8, this.xrTableRow9, this.xrTableRow10, this.xrTableRow11, this.xrTableRow12, this.xrTableRow13, this.xrTableRow14, this.xrTableRow15, this.xrTableRow16, this.xrTableRow17, this.xrTableRow18, this.xrTableRow19 });
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.xrTable1, this.xrTable2 });
            this.Detail1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.xrTable20, this.xrTable3 });
            this.Detail2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { this.xrTable4, this.lblDocNo });
            this.DetailReport.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { this.Detail1 });
            this.DetailReport1.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { this.Detail2 });
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { this.TopMargin, this.ReportHeader, this.PageHeader, this.Detail, this.DetailReport, this.DetailReport1, this.ReportFooter, this.BottomMargin });
            this.Detail2.BeforePrint += new System.Drawing.Printing.PrintEventHandler(this.Detail2_BeforePrint);
        }
    }

}
