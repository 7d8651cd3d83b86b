/*
 * Builds the footer of the estimate report from one data row and the settings held in m_Items.
 * SetPageFooter first sets the pf_Remarks and rf_Remarks text. It either starts from the string
 * that DbObject.BankbookTable.GetFullData returns and adds a remark column, or appends a remark
 * column to the text already there. Next, for each report column it binds a numbered rf_/pf_ pair
 * to that column or switches off the pair's running summary; when totals are not printed, it turns
 * off a fixed set of summaries instead. Finally it may give every cell of xrTableRow10 all four
 * borders. The m_Items entries must hold boxed bool or int values to match the casts, and
 * Report_Col_Name and Report_Col_Sort must line up index by index.
 */
using System.Data;
using System.Windows;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using MjLib;

namespace J3Main.BaseClasses.Report {
public partial class EstimateReport_New : XtraReport {
    /// <summary>
    /// Expects dataSource to hold the current DataRow and m_Items to be already filled. The method
    /// changes the controls in place and does not reset them first. The remark text in the else
    /// branch and every data binding are added on top of whatever state the controls already have.
    /// </summary>
    private void SetPageFooter(object dataSource) {
            // This is a direct cast, so anything that is not a DataRow throws InvalidCastException
            // here. A null passes the cast and fails with NullReferenceException only when a later
            // line reads a column from row. In the else branch below, that happens only if one of
            // the remark flags is set.
            DataRow row = (DataRow)dataSource;

            // Account text is used only when m_Items["견적서인쇄_계좌번호인쇄"] unboxes to true and the
            // stored account value is not an empty string. Because of the && short-circuit, the
            // account value is not read at all when the flag is false. If either condition fails,
            // control goes to the else branch, which keeps the existing remark text and appends to
            // it.
            if ((bool)m_Items["견적서인쇄_계좌번호인쇄"] && m_Items["견적서인쇄_계좌번호"].ToString() != string.Empty) {
                // The account value is passed as text together with GVar.Db, and the returned
                // string becomes the start of both remark controls.
                string str = DbObject.BankbookTable.GetFullData(m_Items["견적서인쇄_계좌번호"].ToString(), GVar.Db);
                // This is a plain assignment, so whatever text pf_Remarks held before is replaced;
                // rf_Remarks below is treated the same way. The else branch appends instead of
                // replacing.
                pf_Remarks.Text = str;
                rf_Remarks.Text = str;
                // The check is on whichever column gets printed, so a blank remark adds no empty
                // line under the account.
                if (((GVar.ConfigDB.AddonProjectManage && (bool)m_Items["견적서인쇄_프로젝트정보인쇄"]) ? row["const_remarks"] : row["remarks"]).ToString() != string.Empty) {
                    // This is the same condition the check above used to pick the column. When it
                    // holds, the const_remarks value that was just tested is the one appended.
                    if (GVar.ConfigDB.AddonProjectManage && (bool)m_Items["견적서인쇄_프로젝트정보인쇄"]) {
                        // The CRLF puts the remark on its own line beneath the account text. With
                        // account text "A" and const_remarks "B", the control ends as "A\r\nB".
                        // rf_Remarks gets the same text on the next line, so the two controls stay
                        // in step.
                        pf_Remarks.Text += "\r\n" + row["const_remarks"].ToString();
                        rf_Remarks.Text += "\r\n" + row["const_remarks"].ToString();
                    } else if ((bool)m_Items["견적서인쇄_견적비고인쇄"]) {
                        // Reached when project information is not printed. The remark is appended
                        // only if m_Items["견적서인쇄_견적비고인쇄"] is true. With that flag false, the
                        // non-empty remarks value tested above is dropped and only the account
                        // text remains.
                        pf_Remarks.Text += "\r\n" + row["remarks"].ToString();
                        rf_Remarks.Text += "\r\n" + row["remarks"].ToString();
                    }
                }
            } else {
                // Without account text the same column choice applies. The value is appended
                // straight onto the controls' current Text, with no separator and no emptiness
                // check, so an empty column leaves the text as it was.
                if (GVar.ConfigDB.AddonProjectManage && (bool)m_Items["견적서인쇄_프로젝트정보인쇄"]) {
                    pf_Remarks.Text = pf_Remarks.Text + row["const_remarks"].ToString();
                    rf_Remarks.Text = rf_Remarks.Text + row["const_remarks"].ToString();
                } else if ((bool)m_Items["견적서인쇄_견적비고인쇄"]) {
                    // If neither project information nor the estimate remark flag applies, both
                    // remark controls keep exactly the text they had on entry.
                    pf_Remarks.Text = pf_Remarks.Text + row["remarks"].ToString();
                    rf_Remarks.Text = rf_Remarks.Text + row["remarks"].ToString();
                }
            }

            // When m_Items["견적서인쇄_합계인쇄"] is true, each report column has its slot configured one
            // by one. Otherwise the else branch turns off a fixed set of summaries and adds no
            // bindings.
            if ((bool)m_Items["견적서인쇄_합계인쇄"]) {
                // Report_Col_Name and Report_Col_Sort are read with the same index.
                // Report_Col_Sort therefore needs at least as many entries as Report_Col_Name, or
                // this loop throws IndexOutOfRangeException.
                for (int l = 0; l < Report_Col_Name.Length; l++) {
                    // Report_Col_Sort[l] picks which of the 25 numbered rf_/pf_ pairs serves
                    // column l. For example, if Report_Col_Sort[2] is 5, the name at
                    // Report_Col_Name[2] is handled by rf_5 and pf_5. A value outside 1 to 25
                    // matches no case, so that column is skipped without error. Slots that no
                    // column maps to are not touched.
                    switch (Report_Col_Sort[l]) {
                        case 1:
                            // IsGetCount decides, from the column name, whether the slot shows the
                            // column's value. Every case below follows this same two-way pattern
                            // and differs only in which rf_/pf_ pair it touches.
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                // The binding targets the report's own DataSource property, not
                                // the dataSource argument. The format gives thousands separators,
                                // at most five decimals and no trailing zeros: 1234567.5 shows as
                                // "1,234,567.5", 12 as "12", and 0.123456 rounds to "0.12346".
                                rf_1.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                // The pf_ control gets the same column and format as its rf_
                                // partner, so both show the same text for this slot.
                                pf_1.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                // A column that IsGetCount rejects gets no binding. Clearing
                                // FormatString and setting Running to None on both controls stops
                                // them from computing and formatting a summary.
                                rf_1.Summary.FormatString = "";
                                rf_1.Summary.Running = SummaryRunning.None;
                                pf_1.Summary.FormatString = "";
                                pf_1.Summary.Running = SummaryRunning.None;
                            }
                            // Each case ends in break, and C# allows no fall-through between
                            // cases, so one column configures only one slot pair.
                            break;
                        case 2:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_2.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_2.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_2.Summary.FormatString = "";
                                rf_2.Summary.Running = SummaryRunning.None;
                                pf_2.Summary.FormatString = "";
                                pf_2.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 3:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_3.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_3.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_3.Summary.FormatString = "";
                                rf_3.Summary.Running = SummaryRunning.None;
                                pf_3.Summary.FormatString = "";
                                pf_3.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 4:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_4.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_4.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_4.Summary.FormatString = "";
                                rf_4.Summary.Running = SummaryRunning.None;
                                pf_4.Summary.FormatString = "";
                                pf_4.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 5:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_5.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_5.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_5.Summary.FormatString = "";
                                rf_5.Summary.Running = SummaryRunning.None;
                                pf_5.Summary.FormatString = "";
                                pf_5.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 6:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_6.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_6.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_6.Summary.FormatString = "";
                                rf_6.Summary.Running = SummaryRunning.None;
                                pf_6.Summary.FormatString = "";
                                pf_6.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 7:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_7.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_7.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_7.Summary.FormatString = "";
                                rf_7.Summary.Running = SummaryRunning.None;
                                pf_7.Summary.FormatString = "";
                                pf_7.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 8:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_8.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_8.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_8.Summary.FormatString = "";
                                rf_8.Summary.Running = SummaryRunning.None;
                                pf_8.Summary.FormatString = "";
                                pf_8.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 9:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_9.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_9.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_9.Summary.FormatString = "";
                                rf_9.Summary.Running = SummaryRunning.None;
                                pf_9.Summary.FormatString = "";
                                pf_9.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        // Slots 10 and 11 are also the ones the else branch below handles by the
                        // 견적서인쇄_부가세설정 value. Here, when totals are printed, they follow the same
                        // IsGetCount rule as every other slot.
                        case 10:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_10.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_10.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_10.Summary.FormatString = "";
                                rf_10.Summary.Running = SummaryRunning.None;
                                pf_10.Summary.FormatString = "";
                                pf_10.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 11:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_11.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_11.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_11.Summary.FormatString = "";
                                rf_11.Summary.Running = SummaryRunning.None;
                                pf_11.Summary.FormatString = "";
                                pf_11.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 12:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_12.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_12.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_12.Summary.FormatString = "";
                                rf_12.Summary.Running = SummaryRunning.None;
                                pf_12.Summary.FormatString = "";
                                pf_12.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 13:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_13.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_13.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_13.Summary.FormatString = "";
                                rf_13.Summary.Running = SummaryRunning.None;
                                pf_13.Summary.FormatString = "";
                                pf_13.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 14:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_14.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_14.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_14.Summary.FormatString = "";
                                rf_14.Summary.Running = SummaryRunning.None;
                                pf_14.Summary.FormatString = "";
                                pf_14.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 15:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_15.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_15.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_15.Summary.FormatString = "";
                                rf_15.Summary.Running = SummaryRunning.None;
                                pf_15.Summary.FormatString = "";
                                pf_15.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 16:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_16.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_16.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_16.Summary.FormatString = "";
                                rf_16.Summary.Running = SummaryRunning.None;
                                pf_16.Summary.FormatString = "";
                                pf_16.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 17:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_17.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_17.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_17.Summary.FormatString = "";
                                rf_17.Summary.Running = SummaryRunning.None;
                                pf_17.Summary.FormatString = "";
                                pf_17.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 18:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_18.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_18.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_18.Summary.FormatString = "";
                                rf_18.Summary.Running = SummaryRunning.None;
                                pf_18.Summary.FormatString = "";
                                pf_18.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 19:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_19.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_19.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_19.Summary.FormatString = "";
                                rf_19.Summary.Running = SummaryRunning.None;
                                pf_19.Summary.FormatString = "";
                                pf_19.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 20:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_20.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_20.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_20.Summary.FormatString = "";
                                rf_20.Summary.Running = SummaryRunning.None;
                                pf_20.Summary.FormatString = "";
                                pf_20.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 21:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_21.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_21.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_21.Summary.FormatString = "";
                                rf_21.Summary.Running = SummaryRunning.None;
                                pf_21.Summary.FormatString = "";
                                pf_21.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 22:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_22.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_22.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_22.Summary.FormatString = "";
                                rf_22.Summary.Running = SummaryRunning.None;
                                pf_22.Summary.FormatString = "";
                                pf_22.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 23:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_23.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_23.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_23.Summary.FormatString = "";
                                rf_23.Summary.Running = SummaryRunning.None;
                                pf_23.Summary.FormatString = "";
                                pf_23.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        case 24:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_24.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_24.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_24.Summary.FormatString = "";
                                rf_24.Summary.Running = SummaryRunning.None;
                                pf_24.Summary.FormatString = "";
                                pf_24.Summary.Running = SummaryRunning.None;
                            }
                            break;
                        // Nothing in this loop clears earlier bindings. If Report_Col_Sort maps
                        // two columns to the same slot, or the method runs again, DataBindings.Add
                        // is called again on the same controls.
                        case 25:
                            if (IsGetCount(Report_Col_Name[l].ToString())) {
                                rf_25.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                                pf_25.DataBindings.Add("Text", DataSource, Report_Col_Name[l].ToString(), "{0:#,##0.#####}");
                            } else {
                                rf_25.Summary.FormatString = "";
                                rf_25.Summary.Running = SummaryRunning.None;
                                pf_25.Summary.FormatString = "";
                                pf_25.Summary.Running = SummaryRunning.None;
                            }
                            break;
                    }
                }
            } else {
                //합계 없앰
                rf_2.Summary.Running = SummaryRunning.None;
                // Reached when totals are not printed. Slots 2 to 7 and slot 9 lose their running
                // summary on both controls, while slots 1, 8 and 12 to 25 are not touched here. No
                // data binding is added to any slot in this branch, and FormatString is left as it
                // is.
                rf_3.Summary.Running = SummaryRunning.None;
                rf_4.Summary.Running = SummaryRunning.None;
                rf_5.Summary.Running = SummaryRunning.None;
                rf_6.Summary.Running = SummaryRunning.None;
                rf_7.Summary.Running = SummaryRunning.None;
                rf_9.Summary.Running = SummaryRunning.None;
                pf_2.Summary.Running = SummaryRunning.None;
                pf_3.Summary.Running = SummaryRunning.None;
                pf_4.Summary.Running = SummaryRunning.None;
                pf_5.Summary.Running = SummaryRunning.None;
                pf_6.Summary.Running = SummaryRunning.None;
                pf_7.Summary.Running = SummaryRunning.None;
                pf_9.Summary.Running = SummaryRunning.None;
                // The setting must be a boxed int, or the unboxing throws InvalidCastException.
                // For values 1, 2 or 4, slots 10 and 11 both lose their summary. For any other
                // value, such as 0 or 3, only slot 11 does, and slot 10 keeps its summary.
                if ((int)m_Items["견적서인쇄_부가세설정"] == 1 || (int)m_Items["견적서인쇄_부가세설정"] == 2 || (int)m_Items["견적서인쇄_부가세설정"] == 4) {
                    rf_10.Summary.Running = SummaryRunning.None;
                    rf_11.Summary.Running = SummaryRunning.None;
                    pf_10.Summary.Running = SummaryRunning.None;
                    pf_11.Summary.Running = SummaryRunning.None;
                } else {
                    // In this branch slot 10 keeps its running summary on both rf_10 and pf_10.
                    rf_11.Summary.Running = SummaryRunning.None;
                    pf_11.Summary.Running = SummaryRunning.None;
                }
            }

            // 페이지마다 합계인쇄
            if ((bool)m_Items["견적서인쇄_페이지마다합계인쇄"]) {
                // Borders change only when per-page totals are printed and m_Items["견적서인쇄_라인수고정"]
                // is false; with a fixed line count the row is left as it is. Both values are
                // unboxed as bool, and the second one is read only when the first is true.
                if (!(bool)m_Items["견적서인쇄_라인수고정"]) {
                    // Every cell of xrTableRow10 is visited, so a cell added to or removed from
                    // that row in the designer is covered without changing this loop.
                    for (int i = 0; i < xrTableRow10.Cells.Count; i++) {
                        // The assignment replaces whatever borders the cell had with all four
                        // sides, so each cell is drawn fully boxed regardless of its earlier
                        // setting.
                        xrTableRow10.Cells[i].Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom | BorderSide.Top;
                    }
                }
            }
        }
}
}
