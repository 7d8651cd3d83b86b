/*
 * Applies print options from m_Items and the custom column layout from m_cfgForm to the estimate
 * report, then fills the detail data. ReportSettings does the following in order: it sizes and
 * places the seal image, sets the titles, builds the box/piece quantity text column in
 * m_dDatatable, and sets the fonts and the VAT header text. It then deletes unused column cells
 * from the detail, page header, page footer and report footer tables, shifts the top margin, and
 * loads the watermark. FillDetailEmpty renumbers seq on the same table and pads it with blank rows
 * to a whole number of pages. ShiftArray rotates a double array right by one place.
 */
using System;
using System.Linq;

namespace J3Main.BaseClasses.Report
{
    /// <summary>
    /// 견적서 레이아웃 신규 ver
    /// 2016-12-05 튜닝 : 기존 견적서 버튼 백업 FormEstm_New_backup로 백업. 파일 EstimateReport_PMB => EstimateReport_New로 이전
    /// 2020-03-08 사진부분 공간 제거, 비고를 상품명 밑으로 바꾸고 빈공간에 매출처를 넣도록 함.
    /// </summary>
    public partial class EstimateReport_New : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// m_Items values are cast straight to bool, double, int or float, so each stored value
        /// must already be boxed as exactly that type or the cast throws. m_iColCount, m_cfgForm
        /// and m_dDatatable must be set before this runs.
        /// </summary>
        private void ReportSettings()
        {
            // The seal is applied only when the option is on, the path is non-empty and the file
            // exists. Otherwise both seal controls keep their designer image and size.
            if ((bool)m_Items["견적서인쇄_도장인쇄"] && m_Items["견적서인쇄_도장파일경로"] != null && m_Items["견적서인쇄_도장파일경로"].ToString() != "" && System.IO.File.Exists(m_Items["견적서인쇄_도장파일경로"].ToString()))
            {
                double dimension = (double)m_Items["견적서인쇄_도장사이즈"]; //cm
                this.ph_PicSeal.ImageUrl = m_Items["견적서인쇄_도장파일경로"].ToString();
                this.rh_PicSeal.ImageUrl = m_Items["견적서인쇄_도장파일경로"].ToString();

                // The centimetre value is turned into millimetres (×10) and then into pixels, e.g.
                // 1.5 cm → 15 mm → Mm2Pixel(15). The same value is used for both width and height,
                // so the seal is always square.
                dimension = PrintPreviewWindow.Mm2Pixel(dimension * 10);
                this.ph_PicSeal.WidthF = (float)dimension;
                this.ph_PicSeal.HeightF = (float)dimension;
                this.rh_PicSeal.WidthF = (float)dimension;
                this.rh_PicSeal.HeightF = (float)dimension;

                // Sets the seal's left edge to the table width minus the seal width, e.g. width
                // 300 and seal 60 gives left 240.
                this.ph_PicSeal.LeftF = this.xrTable_PH1.WidthF - this.ph_PicSeal.WidthF;
                this.rh_PicSeal.LeftF = this.xrTable_RH1.WidthF - this.rh_PicSeal.WidthF;
            }

            // Both title labels get the same configured text.
            this.lbl_Title_Report.Text = m_Items["견적서인쇄_제목텍스트"].ToString();
            this.lbl_Title_Report2.Text = m_Items["견적서인쇄_제목텍스트"].ToString();

            // When the estimate-number option is off, both number labels are hidden. Otherwise
            // they keep their designer visibility.
            if (!(bool)m_Items["견적서인쇄_견적번호인쇄"])
            {
                this.lblMidx.Visible = false;
                this.lblMidx2.Visible = false;
            }

            // DataColumnCollection.Add throws if box_pce_qty already exists, so this branch can
            // run only once per table. Each quantity is formatted with #,##0.#####, which gives
            // thousands grouping and up to five decimals, e.g. 1234.5 → "1,234.5". double.Parse
            // throws on an empty or non-numeric bowl_qty, pce_qty or qty.
            if ((bool)m_Items["견적서인쇄_수량을박스낱개로"])
            {
                m_dDatatable.Columns.Add(new System.Data.DataColumn("box_pce_qty", typeof(string)));
                foreach (System.Data.DataRow dr in m_dDatatable.Rows)
                {
                    // A row with an empty box_qty is skipped and keeps box_pce_qty unset. Later
                    // rows are still filled.
                    if (dr["box_qty"].ToString() == null || dr["box_qty"].ToString() == "") continue;

                    // With bowls in use the text is box/bowl/piece. A display type other than 0
                    // also appends the total qty, e.g. box 2, bowl 1, pce 3.5, qty 27 →
                    // "2/1/3.5(27)".
                    if (GVar.IsBowlUse)
                    {
                        if ((int)this.m_Items["견적서인쇄_수량표시type"] == 0)
                        {
                            dr["box_pce_qty"] = string.Format("{0:#,##0.#####}/{1:#,##0.#####}/{2:#,##0.#####}",
                                double.Parse(dr["box_qty"].ToString()),
                                double.Parse(dr["bowl_qty"].ToString()),
                                double.Parse(dr["pce_qty"].ToString()));
                        }
                        else
                        {
                            dr["box_pce_qty"] = string.Format("{0:#,##0.#####}/{1:#,##0.#####}/{2:#,##0.#####}({3:#,##0.#####})",
                                double.Parse(dr["box_qty"].ToString()),
                                double.Parse(dr["bowl_qty"].ToString()),
                                double.Parse(dr["pce_qty"].ToString()),
                                double.Parse(dr["qty"].ToString()));
                        }
                    }
                    else
                    {
                        // A row without a pack quantity (null or converting to 0) shows only the
                        // total qty, e.g. 12 → "12".
                        if (dr["packqty"] == null || GMod.ConvertToInt(dr["packqty"].ToString()) == 0) //입수가 없으면
                        {
                            dr["box_pce_qty"] = string.Format("{0:#,##0.#####}",
                            double.Parse(dr["qty"].ToString()));
                        }
                        else if ((int)this.m_Items["견적서인쇄_수량표시type"] == 0)
                        {
                            // Without bowls, the parts are separated by " / " with spaces, e.g.
                            // box 3, pce 4 → "3 / 4", or "3 / 4 (40)" for other display types.
                            dr["box_pce_qty"] = string.Format("{0:#,##0.#####} / {1:#,##0.#####}",
                                double.Parse(dr["box_qty"].ToString()),
                                double.Parse(dr["pce_qty"].ToString()));
                        }
                        else
                        {
                            dr["box_pce_qty"] = string.Format("{0:#,##0.#####} / {1:#,##0.#####} ({2:#,##0.#####})",
                                double.Parse(dr["box_qty"].ToString()),
                                double.Parse(dr["pce_qty"].ToString()),
                                double.Parse(dr["qty"].ToString()));
                        }
                    }
                }
            }
            // The font size is parsed from the option's string form. It is shared by the detail,
            // page footer and report footer tables, while the memo title stays fixed at 9.75 bold.
            this.xrTable_D.Font = new System.Drawing.Font("맑은 고딕", float.Parse(m_Items["견적서인쇄_폰트크기"].ToString()), System.Drawing.FontStyle.Regular);
            this.xrTable_PF.Font = new System.Drawing.Font("맑은 고딕", float.Parse(m_Items["견적서인쇄_폰트크기"].ToString()), System.Drawing.FontStyle.Regular);
            this.xrTable_RF.Font = new System.Drawing.Font("맑은 고딕", float.Parse(m_Items["견적서인쇄_폰트크기"].ToString()), System.Drawing.FontStyle.Regular);
            this.pf_Title_Memo.Font = new System.Drawing.Font("맑은 고딕", 9.75f, System.Drawing.FontStyle.Bold);

            // The VAT header is the resource text plus a second line: 1 adds "included", 2 adds
            // "separate" and 4 adds zero-rate. The value 3, which removes the VAT column below,
            // and any other value add no second line.
            var sVat = string.Empty;    // 부가세 항목
            sVat += J3Main.Properties.Resources.Str03722;
            if ((int)this.m_Items["견적서인쇄_부가세설정"] == 1)
                sVat += "\r\n(부가세 포함)";

            else if ((int)this.m_Items["견적서인쇄_부가세설정"] == 2)
                sVat += "\r\n(부가세 별도)";

            if ((int)this.m_Items["견적서인쇄_부가세설정"] == 4)
                sVat += "\r\n(영세율)";

            //***
            // 칼럼 가변 헤드 생성
            //***
            this.Report_Col_Width = new double[m_iColCount];
            this.Report_Col_Sort  = new int[m_iColCount];
            this.Report_Col_Name  = new string[m_iColCount];
            string sColName       = string.Empty;

            // Each of the m_iColCount slots reads its name, width and sort position from config
            // keys suffixed with the 1-based slot number. Width defaults to 100, and sort defaults
            // to the slot's own number.
            for (int i=0; i<m_iColCount; i++ )
            {
                sColName = m_cfgForm.GetValue("견적서_커스텀칼럼명" + (i + 1).ToString(), "");
                this.Report_Col_Width[i] = double.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼길이" + (i + 1).ToString(), "100"));
                this.Report_Col_Sort[i] = int.Parse(m_cfgForm.GetValue("견적서_커스텀칼럼순서" + (i + 1).ToString(), (i + 1).ToString()));

                // Drops the first four characters and the last one of the configured name. A name
                // shorter than five characters makes Substring throw.
                if (sColName != "")
                {
                    // 디자인.칼럼명을 칼럼 name에서 Col#_cont@을 Col# 형태의 QueryName으로 변경함.
                    this.Report_Col_Name[i] = sColName.Substring(4, sColName.Length - 5);
                }
                else
                {
                    // 커스텀 칼럼이 비어있으면 빈 칸으로 처리(빈 칼럼 삭제)
                    this.Report_Col_Name[i] = "";
                    // An empty slot gets width 0 and sort -1. Because -1 never equals a position
                    // number, no position is matched to it in the delete loop.
                    this.Report_Col_Width[i] = 0;
                    this.Report_Col_Sort[i] = -1;
                }

                // 부가세 별도 칼럼 삭제
                if ((int)this.m_Items["견적서인쇄_부가세설정"] == 3 && this.Report_Col_Name[i] == "vat")
                {
                    // This compares the trimmed name, as the rename below searches the trimmed
                    // names.
                    this.Report_Col_Width[i] = 0;
                }
            }

            // 부가세 칼럼을 삭제하는 경우 공급가액을 금액으로 변경한다.
            if ((int)this.m_Items["견적서인쇄_부가세설정"] == 3)
            {
                // Only the first slot named "공급가액" is renamed, because IndexOf returns the first
                // match.
                if (Report_Col_Name.Contains("공급가액"))
                {
                    var idx = Array.IndexOf(Report_Col_Name, "공급가액");
                    Report_Col_Name[idx] = "금액";
                }
            }

            // 칼럼 가변 삭제
            for (int k=0; k<this.Report_Col_Name.Length; k++)
            {
                // Finds the slot whose sort number equals this position. With duplicate sort
                // numbers, only the first such slot is used.
                int iColIndex = Array.IndexOf(Report_Col_Sort, k + 1);
                // A position is removed from all four tables when no slot has its sort number or
                // when that slot's width is 0. For example, with 3 slots and sorts {1, 3, -1},
                // position 2 is unmatched, so the d_2, ph_2, pf_2 and rf_2 cells are deleted. Only
                // positions 1 to 25 have cells here, so a position above 25 is never deleted.
                switch (k + 1)
                {
                    case 1:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_1); this.xrTable_PH2.DeleteColumn(this.ph_1); this.xrTable_PF.DeleteColumn(this.pf_1); this.xrTable_RF.DeleteColumn(this.rf_1); } break;
                    case 2:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_2); this.xrTable_PH2.DeleteColumn(this.ph_2); this.xrTable_PF.DeleteColumn(this.pf_2); this.xrTable_RF.DeleteColumn(this.rf_2); }  break;
                    case 3:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_3); this.xrTable_PH2.DeleteColumn(this.ph_3); this.xrTable_PF.DeleteColumn(this.pf_3); this.xrTable_RF.DeleteColumn(this.rf_3); }  break;
                    case 4:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_4); this.xrTable_PH2.DeleteColumn(this.ph_4); this.xrTable_PF.DeleteColumn(this.pf_4); this.xrTable_RF.DeleteColumn(this.rf_4); }  break;
                    case 5:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_5); this.xrTable_PH2.DeleteColumn(this.ph_5); this.xrTable_PF.DeleteColumn(this.pf_5); this.xrTable_RF.DeleteColumn(this.rf_5); }  break;
                    case 6:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_6); this.xrTable_PH2.DeleteColumn(this.ph_6); this.xrTable_PF.DeleteColumn(this.pf_6); this.xrTable_RF.DeleteColumn(this.rf_6); }  break;
                    case 7:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_7); this.xrTable_PH2.DeleteColumn(this.ph_7); this.xrTable_PF.DeleteColumn(this.pf_7); this.xrTable_RF.DeleteColumn(this.rf_7); }  break;
                    case 8:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_8); this.xrTable_PH2.DeleteColumn(this.ph_8); this.xrTable_PF.DeleteColumn(this.pf_8); this.xrTable_RF.DeleteColumn(this.rf_8); }  break;
                    case 9:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_9); this.xrTable_PH2.DeleteColumn(this.ph_9); this.xrTable_PF.DeleteColumn(this.pf_9); this.xrTable_RF.DeleteColumn(this.rf_9); }  break;
                    case 10:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_10); this.xrTable_PH2.DeleteColumn(this.ph_10); this.xrTable_PF.DeleteColumn(this.pf_10); this.xrTable_RF.DeleteColumn(this.rf_10); }  break;
                    case 11:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_11); this.xrTable_PH2.DeleteColumn(this.ph_11); this.xrTable_PF.DeleteColumn(this.pf_11); this.xrTable_RF.DeleteColumn(this.rf_11); }  break;
                    case 12:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_12); this.xrTable_PH2.DeleteColumn(this.ph_12); this.xrTable_PF.DeleteColumn(this.pf_12); this.xrTable_RF.DeleteColumn(this.rf_12); }  break;
                    case 13:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_13); this.xrTable_PH2.DeleteColumn(this.ph_13); this.xrTable_PF.DeleteColumn(this.pf_13); this.xrTable_RF.DeleteColumn(this.rf_13); }  break;
                    case 14:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_14); this.xrTable_PH2.DeleteColumn(this.ph_14); this.xrTable_PF.DeleteColumn(this.pf_14); this.xrTable_RF.DeleteColumn(this.rf_14); }  break;
                    case 15:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_15); this.xrTable_PH2.DeleteColumn(this.ph_15); this.xrTable_PF.DeleteColumn(this.pf_15); this.xrTable_RF.DeleteColumn(this.rf_15); }  break;
                    case 16:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_16); this.xrTable_PH2.DeleteColumn(this.ph_16); this.xrTable_PF.DeleteColumn(this.pf_16); this.xrTable_RF.DeleteColumn(this.rf_16); }  break;
                    case 17:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_17); this.xrTable_PH2.DeleteColumn(this.ph_17); this.xrTable_PF.DeleteColumn(this.pf_17); this.xrTable_RF.DeleteColumn(this.rf_17); } break;
                    case 18:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_18); this.xrTable_PH2.DeleteColumn(this.ph_18); this.xrTable_PF.DeleteColumn(this.pf_18); this.xrTable_RF.DeleteColumn(this.rf_18); }  break;
                    case 19:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_19); this.xrTable_PH2.DeleteColumn(this.ph_19); this.xrTable_PF.DeleteColumn(this.pf_19); this.xrTable_RF.DeleteColumn(this.rf_19); }  break;
                    case 20:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_20); this.xrTable_PH2.DeleteColumn(this.ph_20); this.xrTable_PF.DeleteColumn(this.pf_20); this.xrTable_RF.DeleteColumn(this.rf_20); }  break;
                    case 21:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_21); this.xrTable_PH2.DeleteColumn(this.ph_21); this.xrTable_PF.DeleteColumn(this.pf_21); this.xrTable_RF.DeleteColumn(this.rf_21); }  break;
                    case 22:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_22); this.xrTable_PH2.DeleteColumn(this.ph_22); this.xrTable_PF.DeleteColumn(this.pf_22); this.xrTable_RF.DeleteColumn(this.rf_22); }  break;
                    case 23:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_23); this.xrTable_PH2.DeleteColumn(this.ph_23); this.xrTable_PF.DeleteColumn(this.pf_23); this.xrTable_RF.DeleteColumn(this.rf_23); }  break;
                    case 24:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_24); this.xrTable_PH2.DeleteColumn(this.ph_24); this.xrTable_PF.DeleteColumn(this.pf_24); this.xrTable_RF.DeleteColumn(this.rf_24); }  break;
                    case 25:
                        if (iColIndex == -1 || Report_Col_Width[iColIndex] == 0) { this.xrTable_D.DeleteColumn(this.d_25); this.xrTable_PH2.DeleteColumn(this.ph_25); this.xrTable_PF.DeleteColumn(this.pf_25); this.xrTable_RF.DeleteColumn(this.rf_25); }  break;
                }
            }
            
            // Both sum header cells get the VAT text built above.
            this.ph_Title_Sum.Text = sVat;
            this.rh_Title_Sum.Text = sVat;

            //*** 위쪽여백 설정
            this.TopMargin.HeightF += (float)(m_Items["견적서인쇄_위쪽여백"]);
            // The top margin grows and the bottom margin shrinks by the same amount, so the body
            // height stays unchanged. For example, 20 gives top +20 and bottom −20, and a negative
            // value moves everything up.
            this.BottomMargin.HeightF -= (float)(m_Items["견적서인쇄_위쪽여백"]);
            // Each control inside the top margin moves down by the same offset, so it keeps its
            // place relative to the grown margin.
            foreach (DevExpress.XtraReports.UI.XRControl ctl in this.TopMargin.Controls)
            {
                ctl.LocationF = new System.Drawing.PointF(ctl.LocationF.X, ctl.LocationF.Y + (float)(m_Items["견적서인쇄_위쪽여백"]));
            }
            // 워터마크
            if (m_Items.ContainsKey("워터마크인쇄") && (bool)m_Items["워터마크인쇄"])
            {
                // The watermark is loaded only when both keys exist, the flag is true and the path
                // is non-null.
                if (m_Items.ContainsKey("워터마크파일경로") && m_Items["워터마크파일경로"] != null)
                {
                    var sFilePath = m_Items["워터마크파일경로"].ToString();
                    sFilePath = sFilePath.Replace("file:///","");

                    if (System.IO.File.Exists(sFilePath))
                    {
                        // The file bytes are read into memory, so the image file is not held open
                        // afterwards.
                        using (var ms = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(sFilePath)))
                        {
                            using (var img = System.Drawing.Image.FromStream(ms))
                            {
                                // Image.FromStream needs its stream alive for as long as the image
                                // is used. A Bitmap copy is therefore made before the stream and
                                // image are disposed, and that copy stays valid as the watermark.
                                var bmp = new System.Drawing.Bitmap(img);
                                Watermark.Image = bmp;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 전환용 : 배열 끝에 있는 값을 맨 앞으로 이동하고 나머지를 한 칸씩 뒤로 민다
        /// </summary>
        public void ShiftArray(double[] arr)
        {
            // Rotates right by one in place, e.g. {1, 2, 3} → {3, 1, 2}. A single element is
            // unchanged, and an empty array throws at arr[-1].
            int last = arr.Length;
            double temp = arr[last - 1];
            for (int i = last - 1; i > 0; i--)
            {
                arr[i] = arr[i - 1];
            }
            arr[0] = temp;
        }

        /// <summary>
        /// 출력 시 견적서 데이터 채우기
        /// </summary>
        private void FillDetailEmpty(object dDataSource, int PageRow = 0)
        {
            // The table must have at least one row here, or Rows[-1] throws. Only one trailing row
            // with seq "0" or empty is removed.
            if (m_dDatatable.Rows[m_dDatatable.Rows.Count - 1]["seq"].ToString() == "0" || m_dDatatable.Rows[m_dDatatable.Rows.Count - 1]["seq"].ToString() == "")
            {
                m_dDatatable.Rows.RemoveAt(m_dDatatable.Rows.Count - 1); //마지막 행의 seq가 0이거나 없으면 삭제
            }
            // 공란
            if (printType.Equals("Empty"))
            {
                // For a blank form, every data row is removed and only padding rows are printed.
                m_dDatatable.Rows.Clear();
            }
            // Renumbers seq from 1 in the current row order, so gaps left by removed rows
            // disappear.
            long seq = 1;
            foreach (System.Data.DataRow dRow in m_dDatatable.Rows)
            {
                dRow["seq"] = seq++;
            }

            // A PageRow of 0 means no padding; the table keeps only the numbered rows.
            if (PageRow == 0) return;

            // 빈줄 채우기는 마지막 페이지에서만!

            // 페이지 항목이 딱 맞아 떨어지면 비우지 않아도 되지만,
            // Rows가 비었으면 Detail 보고서가 null로 인식하여 출력을 건너 뜀.
            if (m_dDatatable.Rows.Count % PageRow != 0)
            {
                // The primary key is cleared and every column is allowed to be null, so that rows
                // with all fields empty can be added without constraint errors.
                m_dDatatable.PrimaryKey = null;
                for (int i = 0; i < m_dDatatable.Columns.Count; i++)
                {
                    m_dDatatable.Columns[i].AllowDBNull = true;
                }

                var dRow = m_dDatatable.NewRow();
                m_dDatatable.Rows.Add(dRow);

                // Adds rows until the count is a multiple of PageRow, e.g. 23 rows with PageRow 10
                // become 30.
                while (m_dDatatable.Rows.Count % PageRow != 0)
                {
                    var emptyRow = m_dDatatable.NewRow();                    
                    m_dDatatable.Rows.Add(emptyRow);
                }
            }
            else if (printType.Equals("Empty"))
            {
                // 공란 출력시에 빈줄 생성
                m_dDatatable.PrimaryKey = null;
                for (int i = 0; i < m_dDatatable.Columns.Count; i++)
                {
                    m_dDatatable.Columns[i].AllowDBNull = true;
                }

                // After Clear the count is 0, which is a multiple of PageRow, so this branch
                // supplies the blank rows. One row is added and then padded to a full page, e.g.
                // PageRow 15 gives 15 empty rows.
                if (m_dDatatable.Rows.Count == 0)
                {
                    var dRow = m_dDatatable.NewRow();
                    m_dDatatable.Rows.Add(dRow);
                }

                while (m_dDatatable.Rows.Count % PageRow != 0)
                {
                    var emptyRow = m_dDatatable.NewRow();
                    m_dDatatable.Rows.Add(emptyRow);
                }
            }
        }
    }
}
