/*
 * Applies the print settings in m_Items to this estimate report and prepares its data rows before
 * printing. ReportSettings rewrites m_dDatatable in place: it prefixes product names, adds a
 * formatted box/piece quantity column, and also changes the layout by resizing the seal, removing
 * hidden columns, shifting the top margin and loading a watermark. FillDetailEmpty also works on
 * m_dDatatable: it drops a trailing unsaved row, renumbers "seq", and adds blank rows so the last
 * page is filled to a whole page of lines. Both methods read the same m_Items keys, so each key
 * must hold the exact boxed type its cast expects.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using DevExpress.XtraReports.UI;
using J3Main.Properties;
using MjLib;

namespace J3Main.BaseClasses.Report
{
    public partial class EstimateReport : XtraReport
    {
        private void ReportSettings()
        {
            // 도장인쇄
            if ((bool)m_Items["견적서인쇄_도장인쇄"]
                && m_Items["견적서인쇄_도장파일경로"] != null
                && m_Items["견적서인쇄_도장파일경로"].ToString() != ""
                && File.Exists(m_Items["견적서인쇄_도장파일경로"].ToString()))
            {
                // The setting is multiplied by 10 before the millimetre-to-pixel conversion, so it
                // is stored in centimetres: 2.5 becomes 25 mm, then pixels. The seal is kept
                // square.
                double dWidHeg = (double) m_Items["견적서인쇄_도장사이즈"];
                ph_PicSeal.ImageUrl = m_Items["견적서인쇄_도장파일경로"].ToString();
                rh_PicSeal.ImageUrl = m_Items["견적서인쇄_도장파일경로"].ToString();
                dWidHeg             = PrintPreviewWindow.Mm2Pixel(dWidHeg * 10 );
                ph_PicSeal.WidthF   = (float)dWidHeg;
                ph_PicSeal.HeightF  = (float)dWidHeg;
                rh_PicSeal.WidthF   = (float)dWidHeg;
                rh_PicSeal.HeightF  = (float)dWidHeg;
                // 테이블 오른쪽 끝에 맞춤
                ph_PicSeal.LeftF    = xrTable_PH1.WidthF - ph_PicSeal.WidthF;
                // Right-aligns each seal: its left edge is the table width minus the seal width.
                rh_PicSeal.LeftF    = xrTable_RH1.WidthF - rh_PicSeal.WidthF;
            }
            // 견적서 제목
            lbl_Title_Report.Text   = m_Items["견적서인쇄_제목텍스트"].ToString();
            lbl_Title_Report2.Text  = m_Items["견적서인쇄_제목텍스트"].ToString();

            // 견적번호 인쇄
            if (!(bool)m_Items["견적서인쇄_견적번호인쇄"])
            {
            	// Both number labels are hidden together so the two title areas stay consistent.
            	lblMidx.Visible     = false;
                lblMidx2.Visible    = false;
            }
            // 바코드 인쇄
            if ((bool)m_Items["견적서인쇄_바코드인쇄"])
            {
                // Changes "pname" in the data rows themselves, so every later use of these rows
                // sees the prefixed name. Rows with an empty code or maker keep their plain name.
                foreach (DataRow row in m_dDatatable.Rows)
                {
                    if ((int)m_Items["견적서인쇄_바코드인쇄Type"] == 0)
                    {
                        if (row["pce_bcode1"].ToString() != "") row["pname"] = row["pce_bcode1"].ToString() + " " + row["pname"].ToString();
                    }
                    else
                    {
                        if (row["maker_name"].ToString()  != "") row["pname"] = row["maker_name"].ToString()  + " " + row["pname"].ToString();
                    }
                }
            }
            // 수량을 박스,낱개로 표시
            if ((bool)m_Items["견적서인쇄_수량을박스낱개로"])
            {
                // Adds the column that the quantity cell shows; it holds text, so the counts are
                // preformatted here.
                m_dDatatable.Columns.Add(new DataColumn("box_pce_qty", typeof (string)));
                foreach (DataRow row in m_dDatatable.Rows)
                {
                    if (row["box_qty"].ToString()  == null) break;
                    // A row with an empty box_qty is skipped and keeps a null box_pce_qty.
                    // Later rows are still filled.
                    if (row["box_qty"].ToString()  == "") continue;

                    if (GVar.IsBowlUse)
                    {
                        // The "#,##0.#####" format drops trailing zeros: box 3, bowl 0, pieces 5
                        // give "3/0/5"; with display type other than 0 and qty 41 it becomes
                        // "3/0/5(41)".
                        if ((int)m_Items["견적서인쇄_수량표시type"]==0)
                            row["box_pce_qty"] = string.Format("{0:#,##0.#####}/{1:#,##0.#####}/{2:#,##0.#####}", double.Parse(row["box_qty"].ToString()), double.Parse(row["bowl_qty"].ToString()), double.Parse(row["pce_qty"].ToString()));
                        else
                            row["box_pce_qty"] = string.Format("{0:#,##0.#####}/{1:#,##0.#####}/{2:#,##0.#####}({3:#,##0.#####})", double.Parse(row["box_qty"].ToString()), double.Parse(row["bowl_qty"].ToString()), double.Parse(row["pce_qty"].ToString()), double.Parse(row["qty"].ToString()));
                    }
                    else
                    {
                        // Without a pack quantity only the total qty is shown, for example 1234.5
                        // prints as "1,234.5".
                        if (row["packqty"] == null || GMod.ConvertToInt(row["packqty"].ToString()) == 0)
                        {
                            row["box_pce_qty"] = string.Format("{0:#,##0.#####}", double.Parse(row["qty"].ToString()));
                        }
                        else
                        {
                            if ((int)m_Items["견적서인쇄_수량표시type"] == 0)
                                row["box_pce_qty"] = string.Format("{0:#,##0.#####} / {1:#,##0.#####}", double.Parse(row["box_qty"].ToString()), double.Parse(row["pce_qty"].ToString()));
                            else
                                row["box_pce_qty"] = string.Format("{0:#,##0.#####} / {1:#,##0.#####} ({2:#,##0.#####})", double.Parse(row["box_qty"].ToString()), double.Parse(row["pce_qty"].ToString()), double.Parse(row["qty"].ToString()));
                        }
                    }
                }
            }

            // 폰트 크기
            xrTable_D.Font                      = new Font("맑은 고딕", float.Parse(m_Items["견적서인쇄_폰트크기"].ToString()), FontStyle.Regular);
            // Detail, page-footer and report-footer tables share the configured size; the summary
            // and memo titles use fixed bold fonts.
            xrTable_PF.Font                     = new Font("맑은 고딕", float.Parse(m_Items["견적서인쇄_폰트크기"].ToString()), FontStyle.Regular);
            xrTable_RF.Font                     = new Font("맑은 고딕", float.Parse(m_Items["견적서인쇄_폰트크기"].ToString()), FontStyle.Regular);
            pf_Title_Sum.Font                   = new Font("맑은 고딕", 12,    FontStyle.Bold);
            pf_Title_Memo.Font                  = new Font("맑은 고딕", 9.75f, FontStyle.Bold);

            // 합계(텍스트설정)
            string sSumMemo                     = string.Empty;
            sSumMemo                            = Properties.Resources.Str03722;
            // VAT setting: 1 adds "included", 2 "separate", 4 "zero rate" to the sum caption.
            // Setting 3 leaves the caption unchanged, renames the supply column header, and also
            // removes the VAT column further down.
            if ((int)m_Items["견적서인쇄_부가세설정"] == 1)
            {
                sSumMemo += "\r\n(부가세 포함)";
            }
            else if ((int)m_Items["견적서인쇄_부가세설정"] == 2)
            {
                sSumMemo += "\r\n(부가세 별도)";
            }
            else if ((int)m_Items["견적서인쇄_부가세설정"] == 3)
            {
                ph_sup_amt.Text = Properties.Resources.Str00442;
            }
            else if ((int)m_Items["견적서인쇄_부가세설정"] == 4)
            {
                sSumMemo += "\r\n(영세율)";
            }

            //셀 사이즈가 0 이하이면 Table에서 해당 컬럼을 제거한다.
            if (m_CellWith[0] <= 0) // 품명
            {
                // Keeps the ph_no header cell at its own width after ph_pname is removed from the
                // header row.
                float fCellWith = ph_no.WidthF;
                xrTable_D.DeleteColumn      (d_pname);
                xrTable_PH2.DeleteColumn    (ph_pname);
                ph_no.WidthF                = fCellWith;
            }
            // A width of zero or less hides a column. The detail and header rows always lose their
            // cell. The footer tables lose one only for the columns that have a footer sum cell.
            if (m_CellWith[1] <= 0) // 규격
            {
                xrTable_D.DeleteColumn      (d_norm);
                xrTable_PH2.DeleteColumn    (ph_norm);
            }
            if (m_CellWith[2] <= 0) // 단위
            {
                xrTable_D.DeleteColumn      (d_unit);
                xrTable_PH2.DeleteColumn    (ph_unit);
            }
            if (m_CellWith[3] <= 0) // 수량
            {
                xrTable_D.DeleteColumn      (d_qty);
                xrTable_PH2.DeleteColumn    (ph_qty);
                xrTable_PF.DeleteColumn     (pf_Sum_qty);
                xrTable_RF.DeleteColumn     (rf_Sum_qty);
            }
            if (m_CellWith[4] <= 0) // 박스입수
            {
                xrTable_D.DeleteColumn      (d_packqty);
                xrTable_PH2.DeleteColumn    (ph_packqty);
                xrTable_PF.DeleteColumn     (pf_Sum_packqty);
                xrTable_RF.DeleteColumn     (rf_Sum_packqty);
            }
            if (m_CellWith[5] <= 0) // 할인율
            {
                xrTable_D.DeleteColumn      (d_dc);
                xrTable_PH2.DeleteColumn    (ph_dc);
                xrTable_PF.DeleteColumn     (pf_Sum_dc);
                xrTable_RF.DeleteColumn     (rf_Sum_dc);
            }
            if (m_CellWith[6] <= 0) // 단가
            {
                xrTable_D.DeleteColumn      (d_price);
                xrTable_PH2.DeleteColumn    (ph_price);
                xrTable_PF.DeleteColumn     (pf_sum_price);
                xrTable_RF.DeleteColumn     (rf_sum_price);
            }
            if (m_CellWith[7] <= 0) // 공급가
            {
                xrTable_D.DeleteColumn      (d_sup_amt);
                xrTable_PH2.DeleteColumn    (ph_sup_amt);
                xrTable_PF.DeleteColumn     (pf_Sum_sup_amt);
                xrTable_RF.DeleteColumn     (rf_Sum_sup_amt);
            }
            // The VAT column is also removed when VAT setting 3 is chosen, whatever its width.
            if (m_CellWith[8] <= 0 || (int)m_Items["견적서인쇄_부가세설정"] == 3) // 부가세
            {
                xrTable_D.DeleteColumn      (d_vat);
                xrTable_PH2.DeleteColumn    (ph_vat);
                xrTable_PF.DeleteColumn     (pf_Sum_vat);
                xrTable_RF.DeleteColumn     (rf_Sum_vat);
            }
            if (m_CellWith[9] <= 0) // 합계금액
            {
                xrTable_D.DeleteColumn      (d_tot_amt);
                xrTable_PH2.DeleteColumn    (ph_tot_amt);
                xrTable_PF.DeleteColumn     (pf_Sum_tot_amt);
                xrTable_RF.DeleteColumn     (rf_Sum_tot_amt);
            }
            if (m_CellWith[10] <= 0) // 비고
            {
                xrTable_D.DeleteColumn      (d_remarks);
                xrTable_PH2.DeleteColumn    (ph_remarks);
            }
            // Index 11 removes the d_pcode2 and ph_pcode2 cells from the detail and header rows.
            if (m_CellWith[11] <= 0)
            {
                xrTable_D.DeleteColumn      (d_pcode2);
                xrTable_PH2.DeleteColumn    (ph_pcode2);
            }
            // The footers hold a single empty cell that is removed only when columns 10 and 11 are
            // both hidden.
            if (m_CellWith[10] <= 0 && m_CellWith[11] <= 0) 
            {
                xrTable_PF.DeleteColumn     (pf_empty);
                xrTable_RF.DeleteColumn     (rf_empty);
            }

            // 합계
            ph_Title_Sum.Text = sSumMemo;
            rh_Title_Sum.Text = sSumMemo;
            // 수량을 박스,낱개로 표시
            if ((bool)m_Items["견적서인쇄_수량을박스낱개로"])
            {
                // The header text matches the format written into box_pce_qty above. A smaller
                // font and word wrap let the two-line "(총수량)" version fit.
                if ((int)m_Items["견적서인쇄_수량표시type"] == 0)
                {
                    ph_qty.WordWrap = true;
                    if (GVar.IsBowlUse)
                    {
                        ph_qty.Font = new Font("맑은 고딕", 7.5f);
                        ph_qty.Text = "박스/볼/낱개";
                    }
                    else
                    {
                        ph_qty.Font = new Font("맑은 고딕", 8.5f);
                        ph_qty.Text = "박스/낱개";
                    }
                }
                else
                {
                    ph_qty.WordWrap = true;
                    ph_qty.Font     = new Font("맑은 고딕", 7.5f);
                    if (GVar.IsBowlUse)
                    {
                        ph_qty.Font = new Font("맑은 고딕", 7.5f);
                        ph_qty.Text = "박스/볼/낱개\r\n(총수량)";
                    }
                    else
                    {
                        ph_qty.Font = new Font("맑은 고딕", 8.5f);
                        ph_qty.Text = "박스/낱개\r\n(총수량)";
                    }
                }
            }
            // 위쪽여백 적용
            TopMargin.HeightF    += (float) m_Items["견적서인쇄_위쪽여백"];
            // Whatever is added to the top margin is taken from the bottom margin, so their sum
            // and the space between them stay the same. The setting must be boxed as float, or the
            // cast fails.
            BottomMargin.HeightF -= (float) m_Items["견적서인쇄_위쪽여백"];
            foreach (XRControl ctrl in TopMargin.Controls)
            {
                // Moving the margin's own controls down by the same amount keeps them at the same
                // distance from the margin's lower edge.
                ctrl.LocationF = new PointF(ctrl.LocationF.X, ctrl.LocationF.Y + (float)m_Items["견적서인쇄_위쪽여백"]);
            }

            // 워터마크 인쇄
            if (m_Items.ContainsKey("워터마크인쇄") && (bool)m_Items["워터마크인쇄"]
             && m_Items.ContainsKey("워터마크파일경로") && m_Items["워터마크파일경로"] != null)
            {
                string sFilePath = m_Items["워터마크파일경로"].ToString();
                sFilePath = sFilePath.Replace("file:///", "");
                if (File.Exists(sFilePath))
                {
                    // The file is read fully into memory, and the image is copied into a new
                    // Bitmap. GDI+ images made from a stream need that stream to stay open, so the
                    // copy lets both the stream and the loaded image be disposed here.
                    using ( MemoryStream mStream = new MemoryStream(File.ReadAllBytes(sFilePath)) )
                    using ( System.Drawing.Image img = System.Drawing.Image.FromStream(mStream) )
                    {
                        Bitmap bmp = new Bitmap(img);
                        //워터마크 지정
                        Watermark.Image = bmp;
                    }
                }
            }
        }

        /// <summary>
        /// Call only after m_dDatatable is filled. The last row is read unconditionally, so the
        /// table needs at least one row.
        /// </summary>
        private void FillDetailEmpty(object dDataSource, int PageRow = 0)
        {
            //대장 바로 입력시 seq값이 들어가 있지 않은것을 체크해서 지워줌
            if (m_dDatatable.Rows[m_dDatatable.Rows.Count - 1]["seq"].ToString() == "0" || m_dDatatable.Rows[m_dDatatable.Rows.Count - 1]["seq"].ToString() == "")
            {
                // A last row whose seq is "0" or empty is taken to be an unsaved entry and is
                // removed before numbering.
                m_dDatatable.Rows.RemoveAt(m_dDatatable.Rows.Count - 1);
            }
            //빈 줄 인쇄
            if (printType.Equals("Empty"))
            {
                // For an "Empty" print all data rows are dropped, so the report prints only blank
                // lines.
                m_dDatatable.Rows.Clear();
            }

            //리포트 번호 순차적으로
            long lRow = 1;
            foreach (DataRow dr in m_dDatatable.Rows)
            {
                // Renumbers seq from 1 so numbering has no gaps after the removal. Blank rows
                // added later get no seq.
                dr["seq"] = lRow++;
            }

            // With a PageRow of 0 no padding is done.
            if (PageRow == 0) return;

            // 기본
            if (    (bool)m_Items["견적서인쇄_마지막장총합계"]
                && !(bool)m_Items["견적서인쇄_구양식사용"])
            {
                // In the default layout the row count plus 3 is padded to a multiple of PageRow
                // plus 3. With PageRow 20 and 30 rows, 33 % 23 is 10, so rows are added up to 43,
                // where 46 % 23 is 0.
                if ((m_dDatatable.Rows.Count + 3) % (PageRow + 3) != 0)
                {
                    m_dDatatable.PrimaryKey = null;
                    // Blank rows have null in every column, so the primary key and non-null rules
                    // are lifted first or Rows.Add would reject them.
                    for (int i = 0; i < m_dDatatable.Columns.Count; i++) m_dDatatable.Columns[i].AllowDBNull = true;
                    
                    DataRow row = m_dDatatable.NewRow();
                    m_dDatatable.Rows.Add(row);
                    while ((m_dDatatable.Rows.Count + 3) % (PageRow + 3) != 0)
                    {
                        row = m_dDatatable.NewRow();
                        m_dDatatable.Rows.Add(row);
                    }
                }
            }
            // 구버전 양식(장수 별로도 총합계 인쇄)
            else
            {
                // The old layout pads to a plain multiple of PageRow: with PageRow 20, 30 rows
                // become 40.
                if (m_dDatatable.Rows.Count % PageRow != 0)
                {
                    m_dDatatable.PrimaryKey = null;
                    for (int i = 0; i < m_dDatatable.Columns.Count; i++) m_dDatatable.Columns[i].AllowDBNull = true;

                    DataRow row = m_dDatatable.NewRow();
                    m_dDatatable.Rows.Add(row);
                    while (m_dDatatable.Rows.Count % PageRow != 0)
                    {
                        row = m_dDatatable.NewRow();
                        m_dDatatable.Rows.Add(row);
                    }
                }
                else
                {
                    // This branch is reached when the count is already a multiple of PageRow.
                    // After an "Empty" clear it is 0, so one row is added and the loop pads to
                    // PageRow, giving one full page of blank lines.
                    if (printType.Equals("Empty"))
                    {
                        m_dDatatable.PrimaryKey = null;
                        for (int i = 0; i < m_dDatatable.Columns.Count; i++) m_dDatatable.Columns[i].AllowDBNull = true;
                        if (m_dDatatable.Rows.Count == 0)
                        {
                            DataRow row = m_dDatatable.NewRow();
                            m_dDatatable.Rows.Add(row);
                        }
                        while (m_dDatatable.Rows.Count % PageRow != 0)
                        {
                            DataRow row = m_dDatatable.NewRow();
                            m_dDatatable.Rows.Add(row);
                        }
                    }
                }
            } 
        }
    }
}
