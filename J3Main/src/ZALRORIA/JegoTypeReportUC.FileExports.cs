/*
 * Handles a few report-screen events and two file exports: a pipe-delimited DAT stock file and an
 * Excel export of every report tab. The DAT export queries current stock joined with product,
 * product detail and office rows, turns each row into one text line, writes all lines to a
 * timestamped file under the application folder and opens it in Notepad. The Excel export first
 * refreshes all thirteen sheets in order, then for each one reuses the shared dataGrid_copy grid:
 * it clears it, copies the source grid into it with Copy_excel and writes a file with MakeExcel.
 * The rack combo handler refills the rack-case list from the selected rack code.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Controls;

namespace J3Main.ZALRORIA
{
    public partial class JegoTypeReportUC : MdiChildCommon
    {
        /// <summary>
        /// Passes the sender and a fixed tag string to GMod.MsgDevelopmentNumber whenever the mouse
        /// moves over the checkbox.
        /// </summary>
        private void chkReturn_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#20616");
        }

        private void cmbCustomerCategory_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            var mode = e.CloseMode;
        }

        private void cmbCustomerCategory2_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            var mode = e.CloseMode;
        }

        private void cmbCustomerCategory3_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            var mode = e.CloseMode;
        }

        private void cmbProductGroup1_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            var mode = e.CloseMode;
        }

        private void cmbProductGroup2_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            var mode = e.CloseMode;
        }

        /// <summary>
        /// Saves the checkbox state under a fixed config key, then clicks the query button so the
        /// report reruns with that setting. IsChecked is a nullable bool, so the stored text is
        /// "True", "False", or an empty string when it has no value. m_cfgForm must already be set,
        /// because the null-forgiving operator does not guard it.
        /// </summary>
        private void chkStockShow4_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_cfgForm!.SetValue("유형별매출현황_담당자별_상품별_최종재고조회", this.chkStockShow4.IsChecked.ToString());
            Modules.ControlsUtil.PerformClick(this.btnQuery);
        }

        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when there was no previous selection, such as the first
            // selection after the combo is filled, so the rack-case list is not refilled then.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            if (this.cmbRack.SelectedValue != null)
            {
                // The selected value must be an integer in text form. Any other text makes
                // int.Parse throw a FormatException.
                int iRackCode = int.Parse(this.cmbRack.SelectedValue!.ToString()!);
                // Replaces the rack-case items with the cases of the chosen rack, with no extra
                // top item added.
                Modules.FillComboBoxUtil.Fill(
                    this.cmbRackCase,
                    DbObject.WmsRackCaseTable.GetFillComboBoxData(iRackCode, ""),
                    Modules.FillComboBoxUtil.TopItemType.NONE,
                    0);
            }
        }

        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
        }

        #region DAT재고파일 생성

        /// <summary>
        /// DAT재고파일 생성
        /// </summary>
        private void btnDAT_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string SQL = "";

            // The wait dialog opens before the query, and each normal exit path below closes it:
            // the no-rows return and the end of the method.
            MjWpfForms.WaitDialog wait = new MjWpfForms.WaitDialog(Owner, Properties.Resources.Str04546);

            SQL += @" SELECT";
            SQL += @" o.remarks, DATE_FORMAT(NOW(), '%Y%m%d') AS nowDate,";
            SQL += @" '00000' AS empty1,";
            // Barcodes shorter than 14 characters are right-padded with spaces to 14, and longer
            // ones are kept whole. For example, a 13-digit barcode gains one trailing space.
            SQL += @" '00 팀없음' AS empty2, CASE WHEN CHAR_LENGTH(p.pce_bcode1) < 14 THEN RPAD(p.pce_bcode1, 14, ' ') ELSE p.pce_bcode1 END AS pcode, ";
            // Product names are forced to exactly 4 characters: "AB" becomes "AB  ", and a
            // six-character name keeps only its first four.
            SQL += @" CASE WHEN CHAR_LENGTH(p.name) < 4 THEN RPAD(p.name, 4, ' ') ELSE SUBSTRING(p.name, 1, 4) END AS pname, ";
            // The summed quantity is turned into text and right-padded to at least 5 characters,
            // so 12 becomes "12   ". Values of 5 digits or more are left as they are. The sale
            // price on the next lines uses the same rule.
            SQL += @" CASE WHEN CHAR_LENGTH(CAST(SUM(s.qty) AS CHAR)) < 5 THEN RPAD(CAST(SUM(s.qty) AS CHAR), 5, ' ') ELSE CAST(SUM(s.qty) AS CHAR) END AS qty,";
            SQL += @" '000000 공통창고' AS empty3, ";
            SQL += @" CASE WHEN CHAR_LENGTH(CAST(pd.saleprice AS CHAR)) < 5 THEN RPAD(CAST(pd.saleprice AS CHAR), 5, ' ') ELSE CAST(pd.saleprice AS CHAR) END AS saleprice,";
            SQL += @" o.comp_name,";
            SQL += @" p.name,";
            SQL += @" p.code";
            // One result row is produced for each product and office pair, because stock is
            // grouped by product code and office code together with the other selected columns.
            // Product code 1 is excluded.
            SQL += @" FROM stock_current AS s";
            SQL += @" INNER JOIN product_m AS p ON s.pcode = p.code";
            SQL += @" INNER JOIN product_d AS pd ON p.code = pd.pcode AND s.ocode = pd.ocode";
            SQL += @" INNER JOIN offices AS o ON s.ocode = o.code";
            SQL += @" WHERE p.code <> 1";
            SQL += @" GROUP BY ";
            SQL += @" p.code, o.code, p.pce_bcode1, p.name, pd.saleprice, o.remarks, o.comp_name";
            SQL += @" ORDER BY";
            SQL += @" p.code";

            DataTable dt = GVar.Db.GetDataTable(SQL, true, false);

            // When the query returns no rows, a short message is shown and no file is created.
            if (dt.Rows.Count <= 0)
            {
                wait.Close();
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                return;
            }

            List<string> list = new List<string>();

            // SQL 조회한 결과에서 DAT 파일에 필요한 값을 가져옴
            string last_remarks = "";
            // Because rows are ordered by product code, these end up holding the office remarks
            // and company name of the last row. The file name is built only from these, even when
            // rows come from several offices.
            string last_comp_name = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string result = "";
                string remarks = "";
                string nowDate = "";
                string empty1 = "";
                string empty2 = "";
                string pcode = "";
                string pname = "";
                string qty = "";
                string empty3 = "";
                string saleprice = "";
                string comp_name = "";

                DataRow r = dt.Rows[i];
                // A DBNull column value gives an empty string through ToString, so a missing
                // remarks value gives an empty first field and an empty last field.
                remarks = r["remarks"].ToString();
                nowDate = r["nowDate"].ToString();
                empty1 = r["empty1"].ToString();
                empty2 = r["empty2"].ToString();
                pcode = r["pcode"].ToString();
                pname = r["pname"].ToString();
                qty = r["qty"].ToString();
                empty3 = r["empty3"].ToString();
                saleprice = r["saleprice"].ToString();
                comp_name = r["comp_name"].ToString();

                // Each line has ten pipe-separated fields. The first field is the part of remarks
                // before the first '|', and the last field is the part after it. Without a '|'
                // in remarks, the last field is left empty.
                // comp_name is read but not written into the line.
                result = $"{remarks.Split('|').ToList()[0]}|" +
                    $"{nowDate}|" +
                    $"{empty1}|" +
                    $"{empty2}|" +
                    $"{pcode}|" +
                    $"{pname}|" +
                    $"{qty}|" +
                    $"{empty3}|" +
                    $"{saleprice}|" +
                    $"{remarks.Split('|').ElementAtOrDefault(1)}|";
                
                // Each line ends with a trailing '|' after the tenth field.
                list.Add(result);

                last_remarks = remarks;
                last_comp_name = comp_name;
            }

            // 파일 생성
            string fileName = "";
            // The name holds today's date twice, the time down to the second, the text of the last
            // row's remarks before its first '|', and the last row's company name. Two exports in
            // the same second produce the same name.
            fileName = $@"재고_{DateTime.Now.ToString("yyyyMMdd")}_{last_remarks.Split('|').ToList()[0]}_00 팀없음_{DateTime.Now.ToString("yyyyMMdd")}_{DateTime.Now.ToString("HHmmss")}_{last_comp_name}.DAT";

            // 상대 경로 설정
            string fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "예시업체", fileName);

            // 디렉토리 경로 확인 및 생성
            string directoryPath = Path.GetDirectoryName(fullPath);
            // StreamWriter does not create missing folders, so without this step the first export
            // on a machine would throw DirectoryNotFoundException.
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // 파일에 리스트 내용 작성
            string outText = "";

            // Lines are joined with a bare line feed. WriteLine then adds Environment.NewLine
            // after the last one, so the file ends with an empty line.
            for (int i = 0; i < list.Count; i++)
            {
                outText += list[i] + "\n";
            }

            // Opened in append mode, so if a file with the same name already exists the new lines
            // are added after its content. Without an encoding argument, StreamWriter writes UTF-8
            // with no byte-order mark.
            using (StreamWriter writer = new StreamWriter(fullPath, true))
            {
                writer.WriteLine(outText);
            }

            // 파일 열기
            System.Diagnostics.Process.Start("notepad.exe", fullPath);

            wait.Close();
        }
        #endregion

        #region 전체 탭 데이터를 엑셀로 내보내기
        private void btnExcel_ALL_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only an explicit No cancels. The dialog offers only Yes and No and defaults to Yes.
            if (System.Windows.MessageBox.Show("엑셀로 자료를 내보내기 하시겠습니까?", "엑셀 내보내기", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.Yes) == System.Windows.MessageBoxResult.No)
            {
                return;
            }

            MjWpfForms.ProgressDialog dialog = new MjWpfForms.ProgressDialog();
            /* 엑셀 내보내기 전에 모든 탭을 전체 조회 */
            dialog.Show(System.Windows.Application.Current.MainWindow, "전체 탭 데이터 조회 중", Convert.ToDouble(12));
            // Sheets are refreshed in tab order, 1 to 13, each with the argument false. This must
            // finish before the export loop, because the export reads whatever each grid holds at
            // that moment. The progress bar advances once per sheet.
            for (int i = 0; i < 13; i++)
            {
                switch (i)
                {
                    case 0:
                        RefreshSheet_1(false);
                        break;
                    case 1:
                        RefreshSheet_2(false);
                        break;
                    case 2:
                        RefreshSheet_3(false);
                        break;
                    case 3:
                        RefreshSheet_4(false);
                        break;
                    case 4:
                        RefreshSheet_5(false);
                        break;
                    case 5:
                        RefreshSheet_6(false);
                        break;
                    case 6:
                        RefreshSheet_7(false);
                        break;
                    case 7:
                        RefreshSheet_8(false);
                        break;
                    case 8:
                        RefreshSheet_9(false);
                        break;
                    case 9:
                        RefreshSheet_10(false);
                        break;
                    case 10:
                        RefreshSheet_11(false);
                        break;
                    case 11:
                        RefreshSheet_12(false);
                        break;
                    case 12:
                        RefreshSheet_13(false);
                        break;
                }
                dialog.Increase();
            }
            dialog.Close();

            // 엑셀 파일 생성
            int row = 0;
            // One export pass for each of the thirteen grids, in the same order as the refresh
            // loop.
            row = 13;

            dialog.Show(System.Windows.Application.Current.MainWindow, "엑셀 내보내기 중..", Convert.ToDouble(row));
            for (int k = 0; k < row; k++)
            {
                string fileName = "";

                // dataGrid_copy is shared by every pass. Its sorting, data source, summaries,
                // columns and format conditions are cleared so that nothing from the previous
                // grid's layout carries into the next file.
                dataGrid_copy.ClearSorting();
                dataGrid_copy.ItemsSource = null;
                dataGrid_copy.TotalSummary.Clear();
                dataGrid_copy.Columns.Clear();
                ((DevExpress.Xpf.Grid.TableView)dataGrid_copy.View).FormatConditions.Clear();

                int col = dataGrid_copy.Columns.Count;

                switch (k)
                {
                    case 0:
                        // A grid with no visible rows is skipped and writes no file, but the
                        // progress bar still advances for it. Each file name ends with the
                        // logged-in user's office name.
                        if (dataGrid1.VisibleRowCount > 0)
                        {
                            // Copy_excel fills dataGrid_copy from the source grid. MakeExcel then
                            // receives the pass index k, the argument false and the base file
                            // name.
                            Copy_excel(dataGrid1);
                            fileName = $"LOCATION별_ITEM_재고현황_{GVar.LoginUser.OfficeName}";
                            MakeExcel(k, false, fileName);
                        }                       
                        break;
                    case 1:
                        if (dataGrid2.VisibleRowCount > 0)
                        {
                            Copy_excel(dataGrid2);
                            fileName = $"공병재고금액_{GVar.LoginUser.OfficeName}";
                            MakeExcel(k, false, fileName);
                        }
                        break;
                    case 2:
                        if (dataGrid3.VisibleRowCount > 0)
                        {
                            Copy_excel(dataGrid3);
                            fileName = $"단품별_재고금액(상세)_{GVar.LoginUser.OfficeName}";
                            MakeExcel(k, false, fileName);
                        }
                        break;
                    case 3:
                        if (dataGrid4.VisibleRowCount > 0)
                        {
                            Copy_excel(dataGrid4);
                            fileName = $"단품별_재고금액_BIG100_{GVar.LoginUser.OfficeName}";
                            MakeExcel(k, false, fileName);
                        }
                        break;
                    case 4:
                        if (dataGrid5.VisibleRowCount > 0)
                        {
                            Copy_excel(dataGrid5);
                            fileName = $"단품별_재고수량_BIG100_{GVar.LoginUser.OfficeName}";
                            MakeExcel(k, false, fileName);
                        }
                        break;
                    case 5:
                        if (dataGrid6.VisibleRowCount > 0)
                        {
                            Copy_excel(dataGrid6);
                            fileName = $"매익률_하위상품_{GVar.LoginUser.OfficeName}";
                            MakeExcel(k, false, fileName);
                        }
                        break;
                    case 6:
                        if (dataGrid7.VisibleRowCount > 0)
                        {
                            Copy_excel(dataGrid7);
                            fileName = $"매입처별_재고금액(단품별)_{GVar.LoginUser.OfficeName}";
                            MakeExcel(k, false, fileName);
                        }
                        break;
                    case 7:
                        if (dataGrid8.VisibleRowCount > 0)
                        {
                            Copy_excel(dataGrid8);
                            fileName = $"매입처별_재고금액_{GVar.LoginUser.OfficeName}";
                            MakeExcel(k, false, fileName);
                        }
                        break;
                    case 8:
                        if (dataGrid9.VisibleRowCount > 0)
                        {
                            Copy_excel(dataGrid9);
                            fileName = $"매장미진열_상품리스트_{GVar.LoginUser.OfficeName}";
                            MakeExcel(k, false, fileName);
                        }
                        break;
                    case 9:
                        if (dataGrid10.VisibleRowCount > 0)
                        {
                            Copy_excel(dataGrid10);
                            fileName = $"섹션별_재고금액_{GVar.LoginUser.OfficeName}";
                            MakeExcel(k, false, fileName);
                        }
                        break;
                    case 10:
                        if (dataGrid11.VisibleRowCount > 0)
                        {
                            Copy_excel(dataGrid11);
                            fileName = $"원장별_실사내역_{GVar.LoginUser.OfficeName}";
                            MakeExcel(k, false, fileName);
                        }
                        break;
                    case 11:
                        if (dataGrid12.VisibleRowCount > 0)
                        {
                            Copy_excel(dataGrid12);
                            fileName = $"재고조사_집계표(단품별)_{GVar.LoginUser.OfficeName}";
                            MakeExcel(k, false, fileName);
                        }
                        break;
                    case 12:
                        if (dataGrid13.VisibleRowCount > 0)
                        {
                            Copy_excel(dataGrid13);
                            fileName = $"재고조사_집계표(원장별)_{GVar.LoginUser.OfficeName}";
                            MakeExcel(k, false, fileName);
                        }
                        break;
                }
                dialog.Increase();
            }
            dialog.Close();
            // The completion message is shown even when every grid was empty and no file was
            // written.
            MjWpfForms.FloatMsg.Show("엑셀 내보내기가 완료되었습니다.", false, 1000);
        }
        #endregion
    }
}
