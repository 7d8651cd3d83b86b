/*
 * Builds a printable bill from one header row, one office row and a detail table. It also sizes
 * and hides columns from caller-supplied widths and applies print options held in a string-keyed
 * dictionary. The constructor runs a fixed sequence: copy the detail table, apply options, compute
 * column widths, fill the page header, then bind detail cells. Column widths flow from the
 * CellWith array through CellDelete and CellWithResize into the header cells, and the detail cells
 * copy those widths. The static helpers at the end shrink a control's font until its wrapped text
 * fits the control height.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MjLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using J3Main.Properties;
using System.IO;

namespace J3Main.BaseClasses.Report
{
    public class BillPrintReport : XtraReport
    {
        /// <summary>
        /// Indices into the CellWith array, in the same left-to-right order as the cells of the
        /// header row and the detail row; the array needs at least fourteen entries.
        /// </summary>
        private const int COL_DATE = 0;
        private const int COL_PNAME = 1;
        private const int COL_PNORM = 2;
        private const int COL_QTY = 3;
        private const int COL_UNIT = 4;
        private const int COL_PRICE = 5;
        private const int COL_DC_SALE = 6;
        private const int COL_SUP_AMT = 7;
        private const int COL_VAT = 8;
        private const int COL_TOT_AMT = 9;
        private const int COL_REV_AMT = 10;
        private const int COL_DC_REV = 11;
        private const int COL_REMAIN_AMT = 12;
        private const int COL_REMARS = 13;

        /// <summary>
        /// Private copy of the detail table; it becomes the report DataSource in SetDetail.
        /// </summary>
        private DataTable m_dDatatable;
        /// <summary>
        /// Total width of the caller's grid, used as the denominator when scaling each column to
        /// the report table width.
        /// </summary>
        private double m_PrintGridWith;
        private double[] m_CellWith;
        /// <summary>
        /// Running sum of the resized header cell widths, accumulated by CellWithResize.
        /// </summary>
        private float m_SumCellWith = 0;
        /// <summary>
        /// Width of the top header table, read after any landscape widening, used as the target
        /// width for column scaling.
        /// </summary>
        private float m_xrTableWith;
        private string m_sDate;
        private string m_eDate;
        /// <summary>
        /// Threshold width: a column whose CellWith entry is at or below this value is deleted from
        /// both tables and left unbound.
        /// </summary>
        private double m_dMinW;
        /// <summary>
        /// Print options keyed by Korean names; some are unboxed directly as bool, int or double,
        /// so the stored types must match exactly, and a missing key throws.
        /// </summary>
        Dictionary<string, object> m_Items = null;

        /// <summary>
        /// Last header cell given a width by CellWithResize.
        /// </summary>
        private XRTableCell m_LastCell;

        private System.ComponentModel.IContainer components = null;
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private PageHeaderBand PageHeader;
        private XRTable xrTable_D;
        private XRTableRow xrTbRow;
        private XRTableCell d_date;
        private XRTableCell d_remarks;
        private XRTable xrTable_PH2;
        private XRTableRow xrTableRow8;
        private XRTableCell ph_date;
        private XRTableCell ph_pname;
        private XRTableCell ph_unit;
        private XRTableCell ph_dc_sale;
        private XRTableCell ph_sup_amt;
        private XRTableCell ph_rev_amt;
        private XRTableCell ph_remarks;
        private XRTableCell d_qty;
        private XRTableCell d_unit;
        private XRTableCell d_price;
        private XRTableCell d_dc_sale;
        private XRTableCell d_sup_amt;
        private XRTableCell d_vat;
        private XRTableCell d_rev_amt;
        private XRTableCell d_remain_amt;
        private XRTableCell ph_qty;
        private XRTableCell ph_price;
        private XRTableCell ph_vat;
        private XRTable xrTable_PH1;
        private XRTableRow xrTableRow1;
        private XRTableCell xrTableCell1;
        private XRTableRow xrTableRow3;
        private XRTableCell xrTableCell9;
        private XRTableCell xrTableCell11;
        private XRTableRow xrTableRow4;
        private XRTableCell xrTableCell13;
        private XRTableCell ph_CompName;
        private XRTableCell xrTableCell15;
        private XRTableCell ph_CompName2;
        private XRTableRow xrTableRow5;
        private XRTableCell xrTableCell17;
        private XRTableCell ph_CompTel;
        private XRTableCell xrTableCell21;
        private XRTableCell ph_CompTel2;
        private XRTableRow xrTableRow6;
        private XRTableCell xrTableCell23;
        private XRTableCell ph_CompFax;
        private XRTableCell xrTableCell25;
        private XRTableCell ph_CompFax2;
        private XRTableRow xrTableRow2;
        private XRTableCell ph_Total;
        private XRTableRow xrTableRow7;
        private XRTableCell ph_Comment;
        private XRTableCell d_pname;
        private XRTableCell ph_remain_amt;
        private XRTableCell d_pnorm;
        private XRTableCell ph_pnorm;
        private XRPageInfo xrPageInfo1;
        private XRPageInfo xrPageInfo_date;
        private XRPictureBox ph_PicSeal;
        private XRTableCell d_dc_recv;
        private XRTableCell ph_dc_recv;
        private XRTableCell d_tot_amt;
        private XRTableCell ph_tot_amt;
        private XRLabel lblbottomComp;
        private XRTableRow xrTableRow9;
        private XRTableCell ph_memo;
        private XRTableRow xrTableRow10;
        private XRTableCell xrTableCell2;
        private XRTableCell ph_CompSn;
        private XRTableCell xrTableCell4;
        private XRTableCell ph_CompSn2;

        /// <summary>
        /// Nothing is read from dDataSource until after the null check; phDataSource and officeRow
        /// must be DataRows and dDataSource a DataTable, as the later casts require.
        /// </summary>
        public BillPrintReport(
            object phDataSource
            , object dDataSource
            , object officeRow
            , double[] CellWith
            , double printGridWith
            , Dictionary<string, object> Items
            , string sDate
            , string eDate
            , double dMinW
            , bool bLandScape = false
            )
        {
            InitializeComponent();

            // With no detail data the user gets a message and the constructor returns early,
            // leaving the report with only its designer layout.
            if (dDataSource == null)
            {
                MsgBox.ShowExclamation(Resources.Str03653, GMod.GetApplicationProductName());
                return;
            }

            if (bLandScape)
            {
                this.Landscape = true;
                // All three tables are stretched to the printable width (page width minus left and
                // right margins) so they stay aligned in landscape.
                this.xrTable_PH1.WidthF = this.PageWidth - Margins.Left - Margins.Right;
                this.xrTable_PH2.WidthF = this.PageWidth - Margins.Left - Margins.Right;
                this.xrTable_D.WidthF = this.PageWidth - Margins.Left - Margins.Right;
            }

            m_Items = Items;
            m_sDate = sDate;
            m_eDate = eDate;
            m_dMinW = dMinW;

            // Works on a copy so the report's changes to rows and data source never touch the
            // caller's table.
            CopyDataTable((DataTable)dDataSource);

            ReportSettings();

            m_PrintGridWith = (double)printGridWith;
            // Read here, after the landscape block, so column scaling uses the widened width.
            m_xrTableWith = (float)xrTable_PH1.WidthF;
            m_CellWith = CellWith;

            // Must run before SetPageHeader, because AddCeoNameRow there reads header geometry,
            // and before SetDetail, whose bindings follow the same width threshold.
            SetCellSize();

            SetPageHeader(phDataSource, officeRow);

            SetDetail();

            phDataSource = null;
            dDataSource = null;
            officeRow = null;
            // The report keeps the table through DataSource, so dropping the field reference does
            // not release the bound data.
            m_dDatatable = null;

            // For one configured member id the two amount captions are swapped; SetDetail swaps
            // the matching bindings so each caption still sits over its data.
            if(GVar.ConfigDB.GetValue("mjmemberid", "").ToString() == "sampleuser01")
            {
                ph_tot_amt.Text = "입금액";
                ph_rev_amt.Text = "합계금액";
            }
        }
        #region CopyDataTable
        private void CopyDataTable(DataTable table)
        {
            m_dDatatable = table.Copy();
        }
        #endregion

        #region ReportSettings
        private void ReportSettings()
        {
            // Option values are stored as strings and parsed with float.Parse, so they must use
            // the current culture's number format.
            ph_CompName.Font = new Font("굴림체", float.Parse(m_Items["청구서_상호명폰트크기"].ToString()));
            ph_CompName2.Font = new Font("굴림체", float.Parse(m_Items["청구서_상호명폰트크기"].ToString()));
            // Sets the detail table height, which sets the height of every printed detail line.
            xrTable_D.HeightF = float.Parse(m_Items["청구서_디테일줄높이"].ToString());

            // Every detail cell, including any later deleted, gets the configured content font
            // size.
            foreach (XRTableCell xrtCell in xrTbRow.Cells)
            {
                xrtCell.Font = new Font("굴림체", float.Parse(m_Items["청구서_내용폰트크기"].ToString()));
            }
            if (bool.Parse(m_Items["청구서_페이지수표시"].ToString()))
            {
                xrPageInfo1.Visible = true;
            }
            if (bool.Parse(m_Items["청구서_발행일자표시"].ToString()))
            {
                xrPageInfo_date.Visible = true;
                if (this.Landscape)
                    xrPageInfo_date.LeftF = xrTable_PH1.WidthF - xrPageInfo_date.WidthF;
            }

            // This flag comes from the per-user config store, not from m_Items.
            bool IsLowerSupplier = Convert.ToBoolean(GMod.GetUserConfig("BillPrintReportUC", 1).GetValue("청구서_하단공급자출력", "false"));

            if (IsLowerSupplier) lblbottomComp.Visible = true;

            // The seal prints only when the flag is on and the path is non-null, non-empty and
            // names an existing file; otherwise the picture box keeps its designer size and stays
            // empty.
            if ((bool)m_Items["청구서_도장인쇄"] && m_Items["청구서_도장파일경로"] != null && m_Items["청구서_도장파일경로"].ToString() != "" && File.Exists(m_Items["청구서_도장파일경로"].ToString()))
            {                
                double dPicSize = (double)m_Items["청구서_도장사이즈"];
                ph_PicSeal.ImageUrl = m_Items["청구서_도장파일경로"].ToString();
                // The stored size is multiplied by ten before millimetre-to-pixel conversion, so a
                // value of 2 is treated as 20 mm.
                dPicSize = PrintPreviewWindow.Mm2Pixel(dPicSize * 10);
                ph_PicSeal.WidthF = (float)dPicSize;
                ph_PicSeal.HeightF = (float)dPicSize;
                // Pins the seal to the right edge of the top header table.
                ph_PicSeal.LeftF = xrTable_PH1.WidthF - ph_PicSeal.WidthF;
            }
            
            if ((bool)m_Items["청구서_박스/낱개표시"])
            {
                ph_qty.Text = "박스/낱개(총수량)";
            }
        }
        #endregion

        #region FillDetailEmpty
        /// <summary>
        /// Pads a detail table so its row count is a multiple of PageRow; the table needs at least
        /// one row and PageRow must be positive.
        /// </summary>
        private void FillDetailEmpty(object dDataSource, int PageRow)
        {
            m_dDatatable = (DataTable)dDataSource;

            // A trailing row whose seq is "0" or empty is dropped before counting.
            if (m_dDatatable.Rows[m_dDatatable.Rows.Count - 1]["seq"].ToString() == "0" || m_dDatatable.Rows[m_dDatatable.Rows.Count - 1]["seq"].ToString() == "")
                m_dDatatable.Rows.RemoveAt(m_dDatatable.Rows.Count - 1);

            // Padding happens only when the count is not already a multiple; for example 23 rows
            // with PageRow 10 gain one marker row (24) and then six blank rows (30).
            if ((m_dDatatable.Rows.Count % PageRow) != 0)
            {
                // The key and non-null constraints are lifted so rows with all-null columns can be
                // added.
                m_dDatatable.PrimaryKey = null;

                for (int i = 0; i < m_dDatatable.Columns.Count; i++)
                {
                    m_dDatatable.Columns[i].AllowDBNull = true;
                }
                // The first padding row carries a resource text in pname; the rest are blank.
                DataRow dr2 = m_dDatatable.NewRow();
                dr2["pname"] = Resources.Str03723;
                m_dDatatable.Rows.Add(dr2);

                while ((m_dDatatable.Rows.Count % PageRow) != 0)
                {
                    DataRow newRow = m_dDatatable.NewRow();
                    m_dDatatable.Rows.Add(newRow);
                }
            }
        }
        #endregion

        #region SetPageHeader
        /// <summary>
        /// 테이블에 라인 추가
        /// </summary>
        /// <param name="sCeoName">"[테이블에 추가될 행의 첫번째 컬럼(받는사람의 대표자 이름)의 Text" </param>
        /// <param name="sCeoName2">[테이블에 추가될 행의 세번째 컬럼(자신의 대표자 이름)의 Text</param>
        private void AddCeoNameRow(string sCeoName, string sCeoName2)
        {
            // The new row copies borders, font, padding, alignment and weight from the phone row's
            // four cells, so it matches that row's look.
            XRTableCell[] xrTableCells = new XRTableCell[] { xrTableCell17, ph_CompTel, xrTableCell21, ph_CompTel2 };
            string[] sCols = new string[] { "대 표 자", sCeoName, "대 표 자", sCeoName2 };

            XRTableRow xrTableRow = new XRTableRow();
            xrTableRow.Dpi = 100F;
            // Reusing the phone row's weight gives the new row the same proportional height.
            xrTableRow.Weight = xrTableRow5.Weight;

            for (int i = 0; i < xrTableCells.Length; i++)
            {
                XRTableCell xrTableCell = new XRTableCell();
                xrTableCell.Dpi = 100F;
                xrTableCell.Borders = xrTableCells[i].Borders;
                xrTableCell.Font = xrTableCells[i].Font;
                xrTableCell.Padding = xrTableCells[i].Padding;
                xrTableCell.TextAlignment = xrTableCells[i].TextAlignment;
                xrTableCell.Weight = xrTableCells[i].Weight;
                // CanGrow is off so a long name cannot stretch the row past its computed height.
                xrTableCell.CanGrow = false;
                xrTableCell.Text = sCols[i];
                xrTableRow.Cells.Add(xrTableCell);
            }

            // Row heights are shares of the table height by weight, so the table is grown by the
            // new row's share of the total weight.
            double weightSum = 0;
            foreach (XRTableRow row in xrTable_PH1.Rows) weightSum += row.Weight;

            float originHeight = xrTable_PH1.HeightF;
            // With the designer weights the sum is about 2.1506 and the new row adds about 0.2214,
            // so a 340-unit table grows to about 375 units.
            float newHeight = (float)(originHeight * (weightSum + xrTableRow.Weight) / weightSum);
            // Inserted directly below the company-name row.
            xrTable_PH1.Rows.Insert(xrTable_PH1.Rows.IndexOf(xrTableRow4) + 1, xrTableRow);
            xrTable_PH1.HeightF = newHeight;

            // The column header table is moved below the taller top table, and the page header
            // band is resized to end at that table's bottom.
            xrTable_PH2.TopF = xrTable_PH1.TopF + newHeight;
            PageHeader.HeightF = xrTable_PH2.TopF + xrTable_PH2.HeightF;
        }

        /// <summary>
        /// Fills the recipient side from dataSource and the supplier side from officeRow, then
        /// builds the period/account line, optional memo, balance line and title.
        /// </summary>
        private void SetPageHeader(object dataSource, object officeRow)
        {
            DataRow dr = (DataRow)dataSource;
            DataRow officeDr = (DataRow)officeRow;

            string s = string.Empty;
            s = dr["comp_name"].ToString();

            // The name chosen here may be replaced again by the project-name options below.
            if ((bool)m_Items["청구서_약칭으로인쇄"])
            {
                s = dr["comp_alias"].ToString();
            }

            if (GVar.ConfigDB.AddonProjectManage)
            {
                // Option 1 prints the project name alone; option 2 appends it in parentheses, for
                // example "Name(Project)", and only when it is non-empty.
                if ((int)m_Items["청구서_인쇄상호명"] == 1)
                {
                    s = dr["const_name"].ToString();
                }
                else if ((int)m_Items["청구서_인쇄상호명"] == 2)
                {
                    if (dr["const_name"].ToString() != string.Empty)
                    {
                        s = s + "(" +  dr["const_name"]?.ToString() + ")";
                    }
                }
            }

            ph_CompName.Text = s;
            ph_CompTel.Text = dr["telno"].ToString();
            ph_CompFax.Text = dr["faxno"].ToString();
            // A number accepted by DataVerify.IsValidJuMinNumb keeps its first seven characters
            // and has the rest replaced by seven asterisks; other values print unchanged.
            ph_CompSn.Text = DataVerify.IsValidJuMinNumb(dr["comp_sn"].ToString(), false) ? dr["comp_sn"].ToString().Substring(0, 7) + "*******" : dr["comp_sn"].ToString();

            ph_CompName2.Text = officeDr["comp_name"].ToString();
            ph_CompTel2.Text = officeDr["telno1"].ToString();
            ph_CompFax2.Text = officeDr["faxno"].ToString();
            ph_CompSn2.Text = officeDr["comp_sn"].ToString();
            var CeoName = Convert.ToBoolean(GMod.GetUserConfig("BillPrintReportUC", 1).GetValue("청구서_대표자명인쇄", "false"));

            if (CeoName)
            {
                // The CEO row is added only when the user config flag is on; a missing ceo_name
                // column prints an empty name instead of throwing.
                AddCeoNameRow(dr.Table.Columns.Contains("ceo_name") ? dr["ceo_name"].ToString() : string.Empty, officeDr.Table.Columns.Contains("ceo_name") ? officeDr["ceo_name"].ToString() : string.Empty);
            }

            //계좌정보
            string k = m_sDate + " ~ " + m_eDate;
            // Mode 0 appends the free account text from options; any other mode appends the row's
            // bankname unless it is blank or just "()", giving for example "start ~ end, text".
            if ((int)m_Items["청구서_계좌번호입력구분"] == 0)
            {
                string kk = m_Items["청구서_계좌번호텍스트"].ToString();
                if (kk != "")
                {
                    k = k + ", " + kk;
                }
            }
            else if (dr["bankname"].ToString().Trim() != "" && dr["bankname"].ToString().Trim() != "()")
            {
                k = k + ", " + dr["bankname"].ToString();
            }

            // The memo cell stays empty unless the user config enables it.
            if (Convert.ToBoolean(GMod.GetUserConfig("BillPrintReportUC", 1).GetValue("청구서_메모출력", "false")))
            {                
                ph_memo.Text = GMod.GetUserConfig("BillPrintReportUC", 1).GetValue("청구서_메모", "");
            }

            // The balance uses up to five decimals with trailing zeros dropped, so 1234567.5
            // prints as "1,234,567.5".
            ph_Total.Text = Resources.Str03732 + " " + string.Format("{0:#,##0.#####}", dr["balance"]);
            ph_Comment.Text = k;
            ph_Comment.Font = new Font("굴림체", float.Parse(m_Items["청구서_계좌폰트크기"].ToString()));
            lblbottomComp.Text = officeDr["comp_name"].ToString();

            // Title option 1 replaces the designer title with the configured text.
            if ((int)m_Items["청구서_제목_설정"] == 1)
            {
                xrTableCell1.Text = m_Items["청구서_제목"].ToString();
            }
        }
        #endregion

        #region SetDetail
        /// <summary>
        /// Binds each visible detail cell to its column; cells at or below the width threshold are
        /// skipped, matching the columns CellDelete removed.
        /// </summary>
        private void SetDetail()
        {
            // Bindings below take the report DataSource, so it must be set first.
            this.DataSource = m_dDatatable;

            if (m_CellWith[COL_DATE] > m_dMinW) { d_date.DataBindings.Add("Text", DataSource, "dealdate"); }
            if (m_CellWith[COL_PNAME] > m_dMinW) { d_pname.DataBindings.Add("Text", DataSource, "pname"); }
            if (m_CellWith[COL_PNORM] > m_dMinW) { d_pnorm.DataBindings.Add("Text", DataSource, "pnorm"); }
            if (m_CellWith[COL_QTY] > m_dMinW) { d_qty.DataBindings.Add("Text", DataSource, "qty", "{0:#,##0.#####}"); }
            if (m_CellWith[COL_UNIT] > m_dMinW) { d_unit.DataBindings.Add("Text", DataSource, "unit"); }
            if (m_CellWith[COL_PRICE] > m_dMinW) { d_price.DataBindings.Add("Text", DataSource, "price", "{0:#,##0.#####}"); }
            if (m_CellWith[COL_DC_SALE] > m_dMinW) { d_dc_sale.DataBindings.Add("Text", DataSource, "dc_sale", "{0:#,##0.#####}"); }

            if (m_CellWith[COL_SUP_AMT] > m_dMinW) { d_sup_amt.DataBindings.Add("Text", DataSource, "sup_amt", "{0:#,##0.#####}"); }
            if (m_CellWith[COL_VAT] > m_dMinW) { d_vat.DataBindings.Add("Text", DataSource, "vat", "{0:#,##0.#####}"); }
            // The member id check mirrors the caption swap in the constructor: receive goes under
            // the first amount column and tot_amt under the second.
            if(GVar.ConfigDB.GetValue("mjmemberid", "").ToString() == "sampleuser01")
            {
                if (m_CellWith[COL_TOT_AMT] > m_dMinW) { d_tot_amt.DataBindings.Add("Text", DataSource, "receive", "{0:#,##0.#####}"); }
                if (m_CellWith[COL_REV_AMT] > m_dMinW) { d_rev_amt.DataBindings.Add("Text", DataSource, "tot_amt", "{0:#,##0.#####}"); }
            }
            else {
                if (m_CellWith[COL_TOT_AMT] > m_dMinW) { d_tot_amt.DataBindings.Add("Text", DataSource, "tot_amt", "{0:#,##0.#####}"); }
                if (m_CellWith[COL_REV_AMT] > m_dMinW) { d_rev_amt.DataBindings.Add("Text", DataSource, "receive", "{0:#,##0.#####}"); }
            }
            
            if (m_CellWith[COL_DC_REV] > m_dMinW) { d_dc_recv.DataBindings.Add("Text", DataSource, "dc_recv", "{0:#,##0.#####}"); }
            if (m_CellWith[COL_REMAIN_AMT] > m_dMinW) { d_remain_amt.DataBindings.Add("Text", DataSource, "remain_amount", "{0:#,##0.#####}"); }
            if (m_CellWith[COL_REMARS] > m_dMinW) { d_remarks.DataBindings.Add("Text", DataSource, "remarks"); }
        }
        #endregion

        #region SetCellSize
        /// <summary>
        /// Deletes hidden columns from both tables, sizes the remaining header cells, then copies
        /// each header width to its detail cell so the columns line up.
        /// </summary>
        private void SetCellSize()
        {
            CellDelete(m_CellWith[COL_DATE], xrTable_PH2, ph_date);
            CellDelete(m_CellWith[COL_PNAME], xrTable_PH2, ph_pname);
            CellDelete(m_CellWith[COL_PNORM], xrTable_PH2, ph_pnorm);
            CellDelete(m_CellWith[COL_QTY], xrTable_PH2, ph_qty);
            CellDelete(m_CellWith[COL_UNIT], xrTable_PH2, ph_unit);
            CellDelete(m_CellWith[COL_PRICE], xrTable_PH2, ph_price);
            CellDelete(m_CellWith[COL_DC_SALE], xrTable_PH2, ph_dc_sale);
            CellDelete(m_CellWith[COL_SUP_AMT], xrTable_PH2, ph_sup_amt);
            CellDelete(m_CellWith[COL_VAT], xrTable_PH2, ph_vat);
            CellDelete(m_CellWith[COL_TOT_AMT], xrTable_PH2, ph_tot_amt);
            CellDelete(m_CellWith[COL_REV_AMT], xrTable_PH2, ph_rev_amt);
            CellDelete(m_CellWith[COL_DC_REV], xrTable_PH2, ph_dc_recv);
            CellDelete(m_CellWith[COL_REMAIN_AMT], xrTable_PH2, ph_remain_amt);
            CellDelete(m_CellWith[COL_REMARS], xrTable_PH2, ph_remarks);

            // The same threshold is applied to both tables so they keep the same set of columns.
            CellDelete(m_CellWith[COL_DATE], xrTable_D, d_date);
            CellDelete(m_CellWith[COL_PNAME], xrTable_D, d_pname);
            CellDelete(m_CellWith[COL_PNORM], xrTable_D, d_pnorm);
            CellDelete(m_CellWith[COL_QTY], xrTable_D, d_qty);
            CellDelete(m_CellWith[COL_UNIT], xrTable_D, d_unit);
            CellDelete(m_CellWith[COL_PRICE], xrTable_D, d_price);
            CellDelete(m_CellWith[COL_DC_SALE], xrTable_D, d_dc_sale);
            CellDelete(m_CellWith[COL_SUP_AMT], xrTable_D, d_sup_amt);
            CellDelete(m_CellWith[COL_VAT], xrTable_D, d_vat);
            CellDelete(m_CellWith[COL_TOT_AMT], xrTable_D, d_tot_amt);
            CellDelete(m_CellWith[COL_REV_AMT], xrTable_D, d_rev_amt);
            CellDelete(m_CellWith[COL_DC_REV], xrTable_D, d_dc_recv);
            CellDelete(m_CellWith[COL_REMAIN_AMT], xrTable_D, d_remain_amt);
            CellDelete(m_CellWith[COL_REMARS], xrTable_D, d_remarks);

            // Width assignment runs after deletion so only surviving cells are sized.
            CellWithResize(m_CellWith[COL_DATE], ph_date);
            CellWithResize(m_CellWith[COL_PNAME], ph_pname);
            CellWithResize(m_CellWith[COL_PNORM], ph_pnorm);
            CellWithResize(m_CellWith[COL_QTY], ph_qty);
            CellWithResize(m_CellWith[COL_UNIT], ph_unit);
            CellWithResize(m_CellWith[COL_PRICE], ph_price);
            CellWithResize(m_CellWith[COL_DC_SALE], ph_dc_sale);
            CellWithResize(m_CellWith[COL_SUP_AMT], ph_sup_amt);
            CellWithResize(m_CellWith[COL_VAT], ph_vat);
            CellWithResize(m_CellWith[COL_TOT_AMT], ph_tot_amt);
            CellWithResize(m_CellWith[COL_REV_AMT], ph_rev_amt);
            CellWithResize(m_CellWith[COL_DC_REV], ph_dc_recv);
            CellWithResize(m_CellWith[COL_REMAIN_AMT], ph_remain_amt);
            CellWithResize(m_CellWith[COL_REMARS], ph_remarks);

            // Detail widths are copied from header cells rather than recomputed, so both tables
            // stay identical even after the table adjusts neighbouring cells.
            if (m_CellWith[COL_DATE] > m_dMinW) { d_date.WidthF = ph_date.WidthF; }
            if (m_CellWith[COL_PNAME] > m_dMinW) { d_pname.WidthF = ph_pname.WidthF; }
            if (m_CellWith[COL_PNORM] > m_dMinW) { d_pnorm.WidthF = ph_pnorm.WidthF; }
            if (m_CellWith[COL_QTY] > m_dMinW) { d_qty.WidthF = ph_qty.WidthF; }
            if (m_CellWith[COL_UNIT] > m_dMinW) { d_unit.WidthF = ph_unit.WidthF; }
            if (m_CellWith[COL_PRICE] > m_dMinW) { d_price.WidthF = ph_price.WidthF; }
            if (m_CellWith[COL_DC_SALE] > m_dMinW) { d_dc_sale.WidthF = ph_dc_sale.WidthF; }
            if (m_CellWith[COL_SUP_AMT] > m_dMinW) { d_sup_amt.WidthF = ph_sup_amt.WidthF; }
            if (m_CellWith[COL_VAT] > m_dMinW) { d_vat.WidthF = ph_vat.WidthF; }
            if (m_CellWith[COL_TOT_AMT] > m_dMinW) { d_tot_amt.WidthF = ph_tot_amt.WidthF; }
            if (m_CellWith[COL_REV_AMT] > m_dMinW) { d_rev_amt.WidthF = ph_rev_amt.WidthF; }
            if (m_CellWith[COL_DC_REV] > m_dMinW) { d_dc_recv.WidthF = ph_dc_recv.WidthF; }
            if (m_CellWith[COL_REMAIN_AMT] > m_dMinW) { d_remain_amt.WidthF = ph_remain_amt.WidthF; }
            if (m_CellWith[COL_REMARS] > m_dMinW) { d_remarks.WidthF = ph_remarks.WidthF; }
        }
        #endregion

        #region CellWithResize
        /// <summary>
        /// Scales a visible column to the report: width = tableWidth × cellWidth / gridWidth;
        /// columns at or below the threshold are ignored.
        /// </summary>
        private void CellWithResize(double _cellWith, XRTableCell xrtCell)
        {
            float perCell = 0;
            float perWith;
            if (_cellWith > m_dMinW)
            {
                perWith = (float)_cellWith;

                // For example a 716-unit table, a 1000-unit grid and a 100-unit column give a
                // 71.6-unit cell.
                perCell = (float)((m_xrTableWith * perWith) / m_PrintGridWith);
                xrtCell.WidthF = perCell;
                m_SumCellWith = m_SumCellWith + xrtCell.WidthF;
                m_LastCell = xrtCell;
            }
        }
        #endregion

        #region CellDelete
        /// <summary>
        /// Removes the cell's column from the given table when its width is at or below the
        /// threshold.
        /// </summary>
        private void CellDelete(double _cellWith, XRTable xrtTable, XRTableCell xrtCell)
        {
            if (_cellWith <= m_dMinW)
            {
                xrtTable.DeleteColumn(xrtCell);
            }
        }
        #endregion

        #region XRControlAutoScale
        /// <summary>
        /// Autoscales the font size of an XRLabel control so that the text fits exactly within the control. 
        /// </summary>
        /// <param name="control">An XRLabel control.</param>
        public static void AutoscaleControlText(XRControl control)
        {
            // Each pass shrinks the font by 0.1 point and re-measures until the wrapped text
            // height no longer exceeds the control height.
            while (MeasureTextWidthPixels(control).Height > control.HeightF)
            {
                control.Font = new Font(control.Font.FontFamily, control.Font.Size - 0.1f, control.Font.Style);
            }
        }

        /// <summary>
        /// Measures the pixel width of the given text in pixels of the given XRLabel control. 
        /// </summary>
        /// <param name="control">An XRLabel control.</param>
        /// <returns>The width, in pixels, of the given text.</returns>
        private static SizeF MeasureTextWidthPixels(XRControl control)
        {
            // Converts the control width from report units into GDI document units (1/300 inch),
            // measures the wrapped text at that width, and converts the height back to report
            // units.
            string text = control.Text;
            control.Report.Report.PrintingSystem.Graph.Font = control.Font;
            float widthDocument = control.WidthF;
            switch (control.Report.Report.ReportUnit)
            {
                case ReportUnit.HundredthsOfAnInch:
                    // For hundredths of an inch the width is treated as inches, converted, then
                    // divided by 100; 100 units (one inch) become 300 document units.
                    widthDocument = GraphicsUnitConverter.Convert(widthDocument, GraphicsUnit.Inch, GraphicsUnit.Document) / 100;
                    break;
                case ReportUnit.TenthsOfAMillimeter:
                    widthDocument = GraphicsUnitConverter.Convert(widthDocument, GraphicsUnit.Millimeter, GraphicsUnit.Document) / 10;
                    break;
                default:
                    break;
            }

            SizeF resultSizeDocument = control.Report.Report.PrintingSystem.Graph.MeasureString(text, (int)widthDocument);
            float heightPixel = 0;
            // Only the two listed report units produce a height; any other unit leaves it 0, which
            // ends the caller's shrink loop at once.
            switch (control.Report.Report.ReportUnit)
            {
                case ReportUnit.HundredthsOfAnInch:
                    heightPixel = GraphicsUnitConverter.Convert(resultSizeDocument.Height, GraphicsUnit.Document, GraphicsUnit.Inch) * 100;
                    break;
                case ReportUnit.TenthsOfAMillimeter:
                    heightPixel = GraphicsUnitConverter.Convert(resultSizeDocument.Height, GraphicsUnit.Document, GraphicsUnit.Millimeter) * 10;
                    break;
                default:
                    break;
            }

            // The width is returned in document units as measured; only the height is converted.
            SizeF resultSizePixel = new SizeF(resultSizeDocument.Width, heightPixel);
            return resultSizePixel;
        }
        #endregion

        /// <summary>
        /// Disposes the designer container's components before the base report cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Designer layout: A4 portrait at 827 by 1169 with margins 65/45/49/67, a 371.67-high page
        /// header holding the 340-high top table with the column header table at y=340, and a
        /// fourteen-cell detail row; the constructor then overrides widths, fonts, text and
        /// visibility.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.xrTable_D = new DevExpress.XtraReports.UI.XRTable();
            this.xrTbRow = new DevExpress.XtraReports.UI.XRTableRow();
            this.d_date = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_pname = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_pnorm = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_qty = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_unit = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_price = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_dc_sale = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_sup_amt = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_vat = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_tot_amt = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_rev_amt = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_dc_recv = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_remain_amt = new DevExpress.XtraReports.UI.XRTableCell();
            this.d_remarks = new DevExpress.XtraReports.UI.XRTableCell();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.lblbottomComp = new DevExpress.XtraReports.UI.XRLabel();
            this.xrPageInfo_date = new DevExpress.XtraReports.UI.XRPageInfo();
            this.xrPageInfo1 = new DevExpress.XtraReports.UI.XRPageInfo();
            this.PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            this.ph_PicSeal = new DevExpress.XtraReports.UI.XRPictureBox();
            this.xrTable_PH2 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow8 = new DevExpress.XtraReports.UI.XRTableRow();
            this.ph_date = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_pname = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_pnorm = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_qty = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_unit = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_price = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_dc_sale = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_sup_amt = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_vat = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_tot_amt = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_rev_amt = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_dc_recv = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_remain_amt = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_remarks = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTable_PH1 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell13 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_CompName = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell15 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_CompName2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow5 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell17 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_CompTel = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell21 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_CompTel2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell23 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_CompFax = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell25 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_CompFax2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow10 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_CompSn = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.ph_CompSn2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            this.ph_Total = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow7 = new DevExpress.XtraReports.UI.XRTableRow();
            this.ph_Comment = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow9 = new DevExpress.XtraReports.UI.XRTableRow();
            this.ph_memo = new DevExpress.XtraReports.UI.XRTableCell();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable_D)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable_PH2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable_PH1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable_D});
            this.Detail.Dpi = 100F;
            this.Detail.DrillDownExpanded = false;
            this.Detail.HeightF = 8F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.SnapLinePadding = new DevExpress.XtraPrinting.PaddingInfo(10, 10, 10, 0, 100F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrTable_D
            // 
            this.xrTable_D.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTable_D.Dpi = 100F;
            this.xrTable_D.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable_D.Name = "xrTable_D";
            this.xrTable_D.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTbRow});
            this.xrTable_D.SizeF = new System.Drawing.SizeF(715.71F, 8F);
            // 
            // xrTbRow
            // 
            this.xrTbRow.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.d_date,
            this.d_pname,
            this.d_pnorm,
            this.d_qty,
            this.d_unit,
            this.d_price,
            this.d_dc_sale,
            this.d_sup_amt,
            this.d_vat,
            this.d_tot_amt,
            this.d_rev_amt,
            this.d_dc_recv,
            this.d_remain_amt,
            this.d_remarks});
            this.xrTbRow.Dpi = 100F;
            this.xrTbRow.Name = "xrTbRow";
            this.xrTbRow.Weight = 0.25621864595804433D;
            // 
            // d_date
            // 
            this.d_date.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_date.CanGrow = false;
            this.d_date.Dpi = 100F;
            this.d_date.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.d_date.Name = "d_date";
            this.d_date.StylePriority.UseFont = false;
            this.d_date.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.d_date.Weight = 0.27025985274026D;
            this.d_date.WordWrap = false;
            // 
            // d_pname
            // 
            this.d_pname.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_pname.CanGrow = false;
            this.d_pname.Dpi = 100F;
            this.d_pname.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.d_pname.Name = "d_pname";
            this.d_pname.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.d_pname.StylePriority.UseBorders = false;
            this.d_pname.StylePriority.UseFont = false;
            this.d_pname.StylePriority.UsePadding = false;
            this.d_pname.StylePriority.UseTextAlignment = false;
            this.d_pname.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.d_pname.Weight = 0.004882855423443289D;
            // 
            // d_pnorm
            // 
            this.d_pnorm.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_pnorm.CanGrow = false;
            this.d_pnorm.Dpi = 100F;
            this.d_pnorm.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.d_pnorm.Name = "d_pnorm";
            this.d_pnorm.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.d_pnorm.StylePriority.UseBorders = false;
            this.d_pnorm.StylePriority.UseFont = false;
            this.d_pnorm.StylePriority.UsePadding = false;
            this.d_pnorm.StylePriority.UseTextAlignment = false;
            this.d_pnorm.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.d_pnorm.Weight = 0.0048828555007034225D;
            // 
            // d_qty
            // 
            this.d_qty.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_qty.CanGrow = false;
            this.d_qty.Dpi = 100F;
            this.d_qty.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.d_qty.Name = "d_qty";
            this.d_qty.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_qty.StylePriority.UseFont = false;
            this.d_qty.StylePriority.UsePadding = false;
            this.d_qty.StylePriority.UseTextAlignment = false;
            this.d_qty.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_qty.Weight = 0.004882855425053266D;
            this.d_qty.WordWrap = false;
            // 
            // d_unit
            // 
            this.d_unit.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_unit.CanGrow = false;
            this.d_unit.Dpi = 100F;
            this.d_unit.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.d_unit.Name = "d_unit";
            this.d_unit.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.d_unit.StylePriority.UseFont = false;
            this.d_unit.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.d_unit.Weight = 0.0048828556570089405D;
            this.d_unit.WordWrap = false;
            // 
            // d_price
            // 
            this.d_price.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_price.CanGrow = false;
            this.d_price.Dpi = 100F;
            this.d_price.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.d_price.Name = "d_price";
            this.d_price.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 3, 0, 0, 100F);
            this.d_price.SnapLineMargin = new DevExpress.XtraPrinting.PaddingInfo(0, 3, 0, 0, 100F);
            this.d_price.StylePriority.UseFont = false;
            this.d_price.StylePriority.UsePadding = false;
            this.d_price.StylePriority.UseTextAlignment = false;
            this.d_price.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_price.Weight = 0.004882855706245359D;
            this.d_price.WordWrap = false;
            // 
            // d_dc_sale
            // 
            this.d_dc_sale.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_dc_sale.CanGrow = false;
            this.d_dc_sale.Dpi = 100F;
            this.d_dc_sale.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.d_dc_sale.Name = "d_dc_sale";
            this.d_dc_sale.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_dc_sale.StylePriority.UseFont = false;
            this.d_dc_sale.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_dc_sale.Weight = 0.004882855274665116D;
            this.d_dc_sale.WordWrap = false;
            // 
            // d_sup_amt
            // 
            this.d_sup_amt.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_sup_amt.CanGrow = false;
            this.d_sup_amt.Dpi = 100F;
            this.d_sup_amt.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.d_sup_amt.Name = "d_sup_amt";
            this.d_sup_amt.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_sup_amt.StylePriority.UseFont = false;
            this.d_sup_amt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_sup_amt.Weight = 0.0048828553691621784D;
            this.d_sup_amt.WordWrap = false;
            // 
            // d_vat
            // 
            this.d_vat.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_vat.CanGrow = false;
            this.d_vat.Dpi = 100F;
            this.d_vat.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.d_vat.Name = "d_vat";
            this.d_vat.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_vat.StylePriority.UseFont = false;
            this.d_vat.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_vat.Weight = 0.004882855752704786D;
            this.d_vat.WordWrap = false;
            // 
            // d_tot_amt
            // 
            this.d_tot_amt.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_tot_amt.CanGrow = false;
            this.d_tot_amt.Dpi = 100F;
            this.d_tot_amt.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.d_tot_amt.Name = "d_tot_amt";
            this.d_tot_amt.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_tot_amt.StylePriority.UseBorders = false;
            this.d_tot_amt.StylePriority.UseFont = false;
            this.d_tot_amt.StylePriority.UsePadding = false;
            this.d_tot_amt.StylePriority.UseTextAlignment = false;
            this.d_tot_amt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_tot_amt.Weight = 0.004882856409520332D;
            this.d_tot_amt.WordWrap = false;
            // 
            // d_rev_amt
            // 
            this.d_rev_amt.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_rev_amt.CanGrow = false;
            this.d_rev_amt.Dpi = 100F;
            this.d_rev_amt.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.d_rev_amt.Name = "d_rev_amt";
            this.d_rev_amt.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_rev_amt.StylePriority.UseFont = false;
            this.d_rev_amt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_rev_amt.Weight = 0.004882856186620051D;
            this.d_rev_amt.WordWrap = false;
            // 
            // d_dc_recv
            // 
            this.d_dc_recv.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_dc_recv.CanGrow = false;
            this.d_dc_recv.Dpi = 100F;
            this.d_dc_recv.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.d_dc_recv.Name = "d_dc_recv";
            this.d_dc_recv.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_dc_recv.StylePriority.UseBorders = false;
            this.d_dc_recv.StylePriority.UseFont = false;
            this.d_dc_recv.StylePriority.UsePadding = false;
            this.d_dc_recv.StylePriority.UseTextAlignment = false;
            this.d_dc_recv.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_dc_recv.Weight = 0.004882856126532756D;
            this.d_dc_recv.WordWrap = false;
            // 
            // d_remain_amt
            // 
            this.d_remain_amt.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_remain_amt.CanGrow = false;
            this.d_remain_amt.Dpi = 100F;
            this.d_remain_amt.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.d_remain_amt.Name = "d_remain_amt";
            this.d_remain_amt.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0, 100F);
            this.d_remain_amt.StylePriority.UseFont = false;
            this.d_remain_amt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            this.d_remain_amt.Weight = 0.004882855268653457D;
            this.d_remain_amt.WordWrap = false;
            // 
            // d_remarks
            // 
            this.d_remarks.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.d_remarks.CanGrow = false;
            this.d_remarks.Dpi = 100F;
            this.d_remarks.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.d_remarks.Name = "d_remarks";
            this.d_remarks.StylePriority.UseFont = false;
            this.d_remarks.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.d_remarks.Weight = 0.00488286365798344D;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 100F;
            this.TopMargin.HeightF = 49F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.lblbottomComp,
            this.xrPageInfo_date,
            this.xrPageInfo1});
            this.BottomMargin.Dpi = 100F;
            this.BottomMargin.HeightF = 67F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // lblbottomComp
            // 
            this.lblbottomComp.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.lblbottomComp.CanGrow = false;
            this.lblbottomComp.Dpi = 100F;
            this.lblbottomComp.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.lblbottomComp.LocationFloat = new DevExpress.Utils.PointFloat(51.04167F, 0F);
            this.lblbottomComp.Name = "lblbottomComp";
            this.lblbottomComp.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.lblbottomComp.SizeF = new System.Drawing.SizeF(146.9709F, 23F);
            this.lblbottomComp.StylePriority.UseBorders = false;
            this.lblbottomComp.StylePriority.UseFont = false;
            this.lblbottomComp.StylePriority.UseTextAlignment = false;
            this.lblbottomComp.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.lblbottomComp.Visible = false;
            // 
            // xrPageInfo_date
            // 
            this.xrPageInfo_date.Dpi = 100F;
            this.xrPageInfo_date.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrPageInfo_date.Format = "{0:yyyy-MM-dd}";
            this.xrPageInfo_date.LocationFloat = new DevExpress.Utils.PointFloat(616.0001F, 0F);
            this.xrPageInfo_date.Name = "xrPageInfo_date";
            this.xrPageInfo_date.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrPageInfo_date.PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime;
            this.xrPageInfo_date.SizeF = new System.Drawing.SizeF(100F, 23F);
            this.xrPageInfo_date.StylePriority.UseFont = false;
            this.xrPageInfo_date.StylePriority.UseTextAlignment = false;
            this.xrPageInfo_date.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrPageInfo_date.Visible = false;
            // 
            // xrPageInfo1
            // 
            this.xrPageInfo1.Dpi = 100F;
            this.xrPageInfo1.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrPageInfo1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrPageInfo1.Name = "xrPageInfo1";
            this.xrPageInfo1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
            this.xrPageInfo1.SizeF = new System.Drawing.SizeF(51.04167F, 23F);
            this.xrPageInfo1.StylePriority.UseFont = false;
            this.xrPageInfo1.Visible = false;
            // 
            // PageHeader
            // 
            this.PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable_PH2,
            this.xrTable_PH1,
            this.ph_PicSeal});
            this.PageHeader.Dpi = 100F;
            this.PageHeader.HeightF = 371.6667F;
            this.PageHeader.Name = "PageHeader";
            // 
            // ph_PicSeal
            // 
            this.ph_PicSeal.BackColor = System.Drawing.Color.Transparent;
            this.ph_PicSeal.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Solid;
            this.ph_PicSeal.Dpi = 100F;
            this.ph_PicSeal.LocationFloat = new DevExpress.Utils.PointFloat(647.71F, 89.99999F);
            this.ph_PicSeal.Name = "ph_PicSeal";
            this.ph_PicSeal.SizeF = new System.Drawing.SizeF(65F, 65F);
            this.ph_PicSeal.Sizing = DevExpress.XtraPrinting.ImageSizeMode.StretchImage;
            // 
            // xrTable_PH2
            // 
            this.xrTable_PH2.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
            this.xrTable_PH2.Dpi = 100F;
            this.xrTable_PH2.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTable_PH2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 340F);
            this.xrTable_PH2.Name = "xrTable_PH2";
            this.xrTable_PH2.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow8});
            this.xrTable_PH2.SizeF = new System.Drawing.SizeF(715.71F, 31.66669F);
            // 
            // xrTableRow8
            // 
            this.xrTableRow8.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.ph_date,
            this.ph_pname,
            this.ph_pnorm,
            this.ph_qty,
            this.ph_unit,
            this.ph_price,
            this.ph_dc_sale,
            this.ph_sup_amt,
            this.ph_vat,
            this.ph_tot_amt,
            this.ph_rev_amt,
            this.ph_dc_recv,
            this.ph_remain_amt,
            this.ph_remarks});
            this.xrTableRow8.Dpi = 100F;
            this.xrTableRow8.Name = "xrTableRow8";
            this.xrTableRow8.Weight = 1.1481655063235663D;
            // 
            // ph_date
            // 
            this.ph_date.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_date.CanGrow = false;
            this.ph_date.Dpi = 100F;
            this.ph_date.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_date.Name = "ph_date";
            this.ph_date.StylePriority.UseFont = false;
            this.ph_date.Text = "일자";
            this.ph_date.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_date.Weight = 0.06006061206206696D;
            this.ph_date.WordWrap = false;
            // 
            // ph_pname
            // 
            this.ph_pname.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_pname.CanGrow = false;
            this.ph_pname.Dpi = 100F;
            this.ph_pname.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_pname.Multiline = true;
            this.ph_pname.Name = "ph_pname";
            this.ph_pname.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.ph_pname.StylePriority.UseFont = false;
            this.ph_pname.Text = "품명";
            this.ph_pname.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_pname.Weight = 0.0010582914589529317D;
            // 
            // ph_pnorm
            // 
            this.ph_pnorm.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_pnorm.CanGrow = false;
            this.ph_pnorm.Dpi = 100F;
            this.ph_pnorm.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_pnorm.Name = "ph_pnorm";
            this.ph_pnorm.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.ph_pnorm.StylePriority.UseBorders = false;
            this.ph_pnorm.StylePriority.UseFont = false;
            this.ph_pnorm.StylePriority.UsePadding = false;
            this.ph_pnorm.StylePriority.UseTextAlignment = false;
            this.ph_pnorm.Text = "규격";
            this.ph_pnorm.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_pnorm.Weight = 0.0010582914091072275D;
            // 
            // ph_qty
            // 
            this.ph_qty.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_qty.CanGrow = false;
            this.ph_qty.Dpi = 100F;
            this.ph_qty.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_qty.Name = "ph_qty";
            this.ph_qty.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.ph_qty.StylePriority.UseFont = false;
            this.ph_qty.Text = "수량";
            this.ph_qty.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_qty.Weight = 0.001058291455096997D;
            // 
            // ph_unit
            // 
            this.ph_unit.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_unit.CanGrow = false;
            this.ph_unit.Dpi = 100F;
            this.ph_unit.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_unit.Name = "ph_unit";
            this.ph_unit.StylePriority.UseFont = false;
            this.ph_unit.Text = "단위";
            this.ph_unit.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_unit.Weight = 0.0011623624688069684D;
            // 
            // ph_price
            // 
            this.ph_price.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_price.CanGrow = false;
            this.ph_price.Dpi = 100F;
            this.ph_price.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_price.Name = "ph_price";
            this.ph_price.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.ph_price.StylePriority.UseFont = false;
            this.ph_price.Text = "단가";
            this.ph_price.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_price.Weight = 0.0011623625824232675D;
            // 
            // ph_dc_sale
            // 
            this.ph_dc_sale.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_dc_sale.CanGrow = false;
            this.ph_dc_sale.Dpi = 100F;
            this.ph_dc_sale.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_dc_sale.Name = "ph_dc_sale";
            this.ph_dc_sale.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.ph_dc_sale.StylePriority.UseFont = false;
            this.ph_dc_sale.Text = "매출할인";
            this.ph_dc_sale.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_dc_sale.Weight = 0.0011623625251771714D;
            // 
            // ph_sup_amt
            // 
            this.ph_sup_amt.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_sup_amt.CanGrow = false;
            this.ph_sup_amt.Dpi = 100F;
            this.ph_sup_amt.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_sup_amt.Name = "ph_sup_amt";
            this.ph_sup_amt.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.ph_sup_amt.StylePriority.UseFont = false;
            this.ph_sup_amt.Text = "공급가액";
            this.ph_sup_amt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_sup_amt.Weight = 0.0011623625621783D;
            // 
            // ph_vat
            // 
            this.ph_vat.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_vat.CanGrow = false;
            this.ph_vat.Dpi = 100F;
            this.ph_vat.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_vat.Name = "ph_vat";
            this.ph_vat.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.ph_vat.StylePriority.UseFont = false;
            this.ph_vat.Text = "부가세";
            this.ph_vat.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_vat.Weight = 0.0011623624676552725D;
            // 
            // ph_tot_amt
            // 
            this.ph_tot_amt.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_tot_amt.CanGrow = false;
            this.ph_tot_amt.Dpi = 100F;
            this.ph_tot_amt.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_tot_amt.Name = "ph_tot_amt";
            this.ph_tot_amt.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.ph_tot_amt.StylePriority.UseBorders = false;
            this.ph_tot_amt.StylePriority.UseFont = false;
            this.ph_tot_amt.StylePriority.UsePadding = false;
            this.ph_tot_amt.StylePriority.UseTextAlignment = false;
            this.ph_tot_amt.Text = "판매금액";
            this.ph_tot_amt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_tot_amt.Weight = 0.0011623625622966974D;
            // 
            // ph_rev_amt
            // 
            this.ph_rev_amt.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_rev_amt.CanGrow = false;
            this.ph_rev_amt.Dpi = 100F;
            this.ph_rev_amt.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_rev_amt.Name = "ph_rev_amt";
            this.ph_rev_amt.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.ph_rev_amt.StylePriority.UseFont = false;
            this.ph_rev_amt.Text = "입금액";
            this.ph_rev_amt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_rev_amt.Weight = 0.0011623624250258976D;
            // 
            // ph_dc_recv
            // 
            this.ph_dc_recv.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_dc_recv.CanGrow = false;
            this.ph_dc_recv.Dpi = 100F;
            this.ph_dc_recv.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_dc_recv.Name = "ph_dc_recv";
            this.ph_dc_recv.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.ph_dc_recv.StylePriority.UseBorders = false;
            this.ph_dc_recv.StylePriority.UseFont = false;
            this.ph_dc_recv.StylePriority.UsePadding = false;
            this.ph_dc_recv.StylePriority.UseTextAlignment = false;
            this.ph_dc_recv.Text = "입금할인";
            this.ph_dc_recv.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_dc_recv.Weight = 0.0011623624285178131D;
            // 
            // ph_remain_amt
            // 
            this.ph_remain_amt.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_remain_amt.CanGrow = false;
            this.ph_remain_amt.Dpi = 100F;
            this.ph_remain_amt.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_remain_amt.Name = "ph_remain_amt";
            this.ph_remain_amt.StylePriority.UseBorders = false;
            this.ph_remain_amt.StylePriority.UseFont = false;
            this.ph_remain_amt.StylePriority.UseTextAlignment = false;
            this.ph_remain_amt.Text = "잔액";
            this.ph_remain_amt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_remain_amt.Weight = 0.0011623625333681165D;
            // 
            // ph_remarks
            // 
            this.ph_remarks.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_remarks.CanGrow = false;
            this.ph_remarks.Dpi = 100F;
            this.ph_remarks.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_remarks.Name = "ph_remarks";
            this.ph_remarks.StylePriority.UseFont = false;
            this.ph_remarks.Text = "비고";
            this.ph_remarks.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_remarks.Weight = 0.0011623724640793657D;
            // 
            // xrTable_PH1
            // 
            this.xrTable_PH1.Dpi = 100F;
            this.xrTable_PH1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable_PH1.Name = "xrTable_PH1";
            this.xrTable_PH1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow1,
            this.xrTableRow3,
            this.xrTableRow4,
            this.xrTableRow5,
            this.xrTableRow6,
            this.xrTableRow10,
            this.xrTableRow2,
            this.xrTableRow7,
            this.xrTableRow9});
            this.xrTable_PH1.SizeF = new System.Drawing.SizeF(716.0001F, 340F);
            // 
            // xrTableRow1
            // 
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell1});
            this.xrTableRow1.Dpi = 100F;
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Weight = 0.28461540126528767D;
            // 
            // xrTableCell1
            // 
            this.xrTableCell1.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Right)));
            this.xrTableCell1.Dpi = 100F;
            this.xrTableCell1.Font = new System.Drawing.Font("굴림체", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell1.Name = "xrTableCell1";
            this.xrTableCell1.StylePriority.UseBorders = false;
            this.xrTableCell1.StylePriority.UseFont = false;
            this.xrTableCell1.StylePriority.UseTextAlignment = false;
            this.xrTableCell1.Text = "청 구 서";
            this.xrTableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell1.Weight = 4D;
            // 
            // xrTableRow3
            // 
            this.xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell9,
            this.xrTableCell11});
            this.xrTableRow3.Dpi = 100F;
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.Weight = 0.22136752404106913D;
            // 
            // xrTableCell9
            // 
            this.xrTableCell9.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            this.xrTableCell9.Dpi = 100F;
            this.xrTableCell9.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell9.Name = "xrTableCell9";
            this.xrTableCell9.StylePriority.UseBorders = false;
            this.xrTableCell9.StylePriority.UseFont = false;
            this.xrTableCell9.StylePriority.UseTextAlignment = false;
            this.xrTableCell9.Text = "공 급 받 는 자";
            this.xrTableCell9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell9.Weight = 2.000000170489249D;
            // 
            // xrTableCell11
            // 
            this.xrTableCell11.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Right)));
            this.xrTableCell11.Dpi = 100F;
            this.xrTableCell11.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell11.Name = "xrTableCell11";
            this.xrTableCell11.StylePriority.UseBorders = false;
            this.xrTableCell11.StylePriority.UseFont = false;
            this.xrTableCell11.StylePriority.UseTextAlignment = false;
            this.xrTableCell11.Text = "공 급 자";
            this.xrTableCell11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell11.Weight = 1.999999829510751D;
            // 
            // xrTableRow4
            // 
            this.xrTableRow4.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell13,
            this.ph_CompName,
            this.xrTableCell15,
            this.ph_CompName2});
            this.xrTableRow4.Dpi = 100F;
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.Weight = 0.22136752404106902D;
            // 
            // xrTableCell13
            // 
            this.xrTableCell13.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            this.xrTableCell13.Dpi = 100F;
            this.xrTableCell13.Font = new System.Drawing.Font("굴림", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell13.Name = "xrTableCell13";
            this.xrTableCell13.StylePriority.UseBorders = false;
            this.xrTableCell13.StylePriority.UseFont = false;
            this.xrTableCell13.StylePriority.UseTextAlignment = false;
            this.xrTableCell13.Text = "상 호";
            this.xrTableCell13.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell13.Weight = 0.4189943776907999D;
            // 
            // ph_CompName
            // 
            this.ph_CompName.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            this.ph_CompName.CanGrow = false;
            this.ph_CompName.Dpi = 100F;
            this.ph_CompName.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_CompName.Name = "ph_CompName";
            this.ph_CompName.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.ph_CompName.StylePriority.UseBorders = false;
            this.ph_CompName.StylePriority.UseFont = false;
            this.ph_CompName.StylePriority.UsePadding = false;
            this.ph_CompName.StylePriority.UseTextAlignment = false;
            this.ph_CompName.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.ph_CompName.Weight = 1.5810056223092002D;
            // 
            // xrTableCell15
            // 
            this.xrTableCell15.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            this.xrTableCell15.Dpi = 100F;
            this.xrTableCell15.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell15.Name = "xrTableCell15";
            this.xrTableCell15.StylePriority.UseBorders = false;
            this.xrTableCell15.StylePriority.UseFont = false;
            this.xrTableCell15.StylePriority.UseTextAlignment = false;
            this.xrTableCell15.Text = "상 호";
            this.xrTableCell15.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell15.Weight = 0.41899437769079984D;
            // 
            // ph_CompName2
            // 
            this.ph_CompName2.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Right)));
            this.ph_CompName2.CanGrow = false;
            this.ph_CompName2.Dpi = 100F;
            this.ph_CompName2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_CompName2.Name = "ph_CompName2";
            this.ph_CompName2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.ph_CompName2.StylePriority.UseBorders = false;
            this.ph_CompName2.StylePriority.UseFont = false;
            this.ph_CompName2.StylePriority.UsePadding = false;
            this.ph_CompName2.StylePriority.UseTextAlignment = false;
            this.ph_CompName2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.ph_CompName2.Weight = 1.5810056223092002D;
            // 
            // xrTableRow5
            // 
            this.xrTableRow5.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell17,
            this.ph_CompTel,
            this.xrTableCell21,
            this.ph_CompTel2});
            this.xrTableRow5.Dpi = 100F;
            this.xrTableRow5.Name = "xrTableRow5";
            this.xrTableRow5.Weight = 0.2213675240410691D;
            // 
            // xrTableCell17
            // 
            this.xrTableCell17.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            this.xrTableCell17.Dpi = 100F;
            this.xrTableCell17.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell17.Name = "xrTableCell17";
            this.xrTableCell17.StylePriority.UseBorders = false;
            this.xrTableCell17.StylePriority.UseFont = false;
            this.xrTableCell17.StylePriority.UseTextAlignment = false;
            this.xrTableCell17.Text = "전 화";
            this.xrTableCell17.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell17.Weight = 0.4189943776907999D;
            // 
            // ph_CompTel
            // 
            this.ph_CompTel.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            this.ph_CompTel.CanGrow = false;
            this.ph_CompTel.Dpi = 100F;
            this.ph_CompTel.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_CompTel.Name = "ph_CompTel";
            this.ph_CompTel.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.ph_CompTel.StylePriority.UseBorders = false;
            this.ph_CompTel.StylePriority.UseFont = false;
            this.ph_CompTel.StylePriority.UsePadding = false;
            this.ph_CompTel.StylePriority.UseTextAlignment = false;
            this.ph_CompTel.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.ph_CompTel.Weight = 1.5810056223092002D;
            // 
            // xrTableCell21
            // 
            this.xrTableCell21.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            this.xrTableCell21.Dpi = 100F;
            this.xrTableCell21.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell21.Name = "xrTableCell21";
            this.xrTableCell21.StylePriority.UseBorders = false;
            this.xrTableCell21.StylePriority.UseFont = false;
            this.xrTableCell21.StylePriority.UseTextAlignment = false;
            this.xrTableCell21.Text = "전 화";
            this.xrTableCell21.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell21.Weight = 0.41899437769079984D;
            // 
            // ph_CompTel2
            // 
            this.ph_CompTel2.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Right)));
            this.ph_CompTel2.CanGrow = false;
            this.ph_CompTel2.Dpi = 100F;
            this.ph_CompTel2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_CompTel2.Name = "ph_CompTel2";
            this.ph_CompTel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.ph_CompTel2.StylePriority.UseBorders = false;
            this.ph_CompTel2.StylePriority.UseFont = false;
            this.ph_CompTel2.StylePriority.UsePadding = false;
            this.ph_CompTel2.StylePriority.UseTextAlignment = false;
            this.ph_CompTel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.ph_CompTel2.Weight = 1.5810056223092002D;
            // 
            // xrTableRow6
            // 
            this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell23,
            this.ph_CompFax,
            this.xrTableCell25,
            this.ph_CompFax2});
            this.xrTableRow6.Dpi = 100F;
            this.xrTableRow6.Name = "xrTableRow6";
            this.xrTableRow6.Weight = 0.2213675481682148D;
            // 
            // xrTableCell23
            // 
            this.xrTableCell23.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            this.xrTableCell23.Dpi = 100F;
            this.xrTableCell23.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell23.Name = "xrTableCell23";
            this.xrTableCell23.StylePriority.UseBorders = false;
            this.xrTableCell23.StylePriority.UseFont = false;
            this.xrTableCell23.StylePriority.UseTextAlignment = false;
            this.xrTableCell23.Text = "팩 스";
            this.xrTableCell23.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell23.Weight = 0.4189943776907999D;
            // 
            // ph_CompFax
            // 
            this.ph_CompFax.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            this.ph_CompFax.Dpi = 100F;
            this.ph_CompFax.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_CompFax.Name = "ph_CompFax";
            this.ph_CompFax.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.ph_CompFax.StylePriority.UseBorders = false;
            this.ph_CompFax.StylePriority.UseFont = false;
            this.ph_CompFax.StylePriority.UsePadding = false;
            this.ph_CompFax.StylePriority.UseTextAlignment = false;
            this.ph_CompFax.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.ph_CompFax.Weight = 1.5810056223092002D;
            // 
            // xrTableCell25
            // 
            this.xrTableCell25.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            this.xrTableCell25.Dpi = 100F;
            this.xrTableCell25.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell25.Name = "xrTableCell25";
            this.xrTableCell25.StylePriority.UseBorders = false;
            this.xrTableCell25.StylePriority.UseFont = false;
            this.xrTableCell25.StylePriority.UseTextAlignment = false;
            this.xrTableCell25.Text = "팩 스";
            this.xrTableCell25.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell25.Weight = 0.41899437769079984D;
            // 
            // ph_CompFax2
            // 
            this.ph_CompFax2.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Right)));
            this.ph_CompFax2.Dpi = 100F;
            this.ph_CompFax2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_CompFax2.Name = "ph_CompFax2";
            this.ph_CompFax2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.ph_CompFax2.StylePriority.UseBorders = false;
            this.ph_CompFax2.StylePriority.UseFont = false;
            this.ph_CompFax2.StylePriority.UsePadding = false;
            this.ph_CompFax2.StylePriority.UseTextAlignment = false;
            this.ph_CompFax2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.ph_CompFax2.Weight = 1.5810056223092002D;
            // 
            // xrTableRow10
            // 
            this.xrTableRow10.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell2,
            this.ph_CompSn,
            this.xrTableCell4,
            this.ph_CompSn2});
            this.xrTableRow10.Dpi = 100F;
            this.xrTableRow10.Name = "xrTableRow10";
            this.xrTableRow10.Weight = 0.2213675481682148D;
            // 
            // xrTableCell2
            // 
            this.xrTableCell2.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            this.xrTableCell2.Dpi = 100F;
            this.xrTableCell2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell2.Name = "xrTableCell2";
            this.xrTableCell2.StylePriority.UseBorders = false;
            this.xrTableCell2.StylePriority.UseFont = false;
            this.xrTableCell2.StylePriority.UseTextAlignment = false;
            this.xrTableCell2.Text = "사업자번호";
            this.xrTableCell2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell2.Weight = 0.4189943776907999D;
            // 
            // ph_CompSn
            // 
            this.ph_CompSn.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            this.ph_CompSn.Dpi = 100F;
            this.ph_CompSn.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_CompSn.Name = "ph_CompSn";
            this.ph_CompSn.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.ph_CompSn.StylePriority.UseBorders = false;
            this.ph_CompSn.StylePriority.UseFont = false;
            this.ph_CompSn.StylePriority.UsePadding = false;
            this.ph_CompSn.StylePriority.UseTextAlignment = false;
            this.ph_CompSn.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.ph_CompSn.Weight = 1.5810056223092002D;
            // 
            // xrTableCell4
            // 
            this.xrTableCell4.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            this.xrTableCell4.Dpi = 100F;
            this.xrTableCell4.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrTableCell4.Name = "xrTableCell4";
            this.xrTableCell4.StylePriority.UseBorders = false;
            this.xrTableCell4.StylePriority.UseFont = false;
            this.xrTableCell4.StylePriority.UseTextAlignment = false;
            this.xrTableCell4.Text = "사업자번호";
            this.xrTableCell4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.xrTableCell4.Weight = 0.41899437769079984D;
            // 
            // ph_CompSn2
            // 
            this.ph_CompSn2.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Right)));
            this.ph_CompSn2.Dpi = 100F;
            this.ph_CompSn2.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_CompSn2.Name = "ph_CompSn2";
            this.ph_CompSn2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 0, 0, 0, 100F);
            this.ph_CompSn2.StylePriority.UseBorders = false;
            this.ph_CompSn2.StylePriority.UseFont = false;
            this.ph_CompSn2.StylePriority.UsePadding = false;
            this.ph_CompSn2.StylePriority.UseTextAlignment = false;
            this.ph_CompSn2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.ph_CompSn2.Weight = 1.5810056223092002D;
            // 
            // xrTableRow2
            // 
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.ph_Total});
            this.xrTableRow2.Dpi = 100F;
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.Weight = 0.3162393231807127D;
            // 
            // ph_Total
            // 
            this.ph_Total.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) 
            | DevExpress.XtraPrinting.BorderSide.Right)));
            this.ph_Total.Dpi = 100F;
            this.ph_Total.Font = new System.Drawing.Font("굴림체", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_Total.Name = "ph_Total";
            this.ph_Total.StylePriority.UseBorders = false;
            this.ph_Total.StylePriority.UseFont = false;
            this.ph_Total.StylePriority.UseTextAlignment = false;
            this.ph_Total.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_Total.Weight = 4D;
            // 
            // xrTableRow7
            // 
            this.xrTableRow7.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.ph_Comment});
            this.xrTableRow7.Dpi = 100F;
            this.xrTableRow7.Name = "xrTableRow7";
            this.xrTableRow7.Weight = 0.2213675020119361D;
            // 
            // ph_Comment
            // 
            this.ph_Comment.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right)));
            this.ph_Comment.Dpi = 100F;
            this.ph_Comment.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_Comment.Name = "ph_Comment";
            this.ph_Comment.StylePriority.UseBorders = false;
            this.ph_Comment.StylePriority.UseFont = false;
            this.ph_Comment.StylePriority.UseTextAlignment = false;
            this.ph_Comment.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_Comment.Weight = 4D;
            // 
            // xrTableRow9
            // 
            this.xrTableRow9.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.ph_memo});
            this.xrTableRow9.Dpi = 100F;
            this.xrTableRow9.Name = "xrTableRow9";
            this.xrTableRow9.Weight = 0.2213675020119361D;
            // 
            // ph_memo
            // 
            this.ph_memo.Borders = ((DevExpress.XtraPrinting.BorderSide)(((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right) 
            | DevExpress.XtraPrinting.BorderSide.Bottom)));
            this.ph_memo.Dpi = 100F;
            this.ph_memo.Font = new System.Drawing.Font("굴림체", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ph_memo.Name = "ph_memo";
            this.ph_memo.StylePriority.UseBorders = false;
            this.ph_memo.StylePriority.UseFont = false;
            this.ph_memo.StylePriority.UseTextAlignment = false;
            this.ph_memo.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            this.ph_memo.Weight = 4D;
            // 
            // BillPrintReport
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.PageHeader});
            this.Margins = new System.Drawing.Printing.Margins(65, 45, 49, 67);
            this.PageHeight = 1169;
            this.PageWidth = 827;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Version = "15.2";
            ((System.ComponentModel.ISupportInitialize)(this.xrTable_D)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable_PH2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xrTable_PH1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion
    }
}
