/*
 * Manages the import screen's work log and checks the form before an import. The log list can be
 * written to a text file, cleared in whole or in part, or used to move the Excel grid's focus to
 * the cell a log entry points to. IsValidControls picks a validator from cmbCompare.SelectedIndex.
 * Each validator shown runs the same three checks in order: the source file and sheet, the row
 * range, then the required column mappings for that format. It stops at the first failure after
 * showing one message. The range check also stores the chosen row bounds in the m_fromIndex and
 * m_toIndex fields of the class.
 */
using DevExpress.Xpf.Grid;
using FluentFTP;
using Microsoft.Win32;
using MjLib;
using MjLib.DB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class BramezaSaleStayImportUC : MdiChildCommon
    {
        /// <summary>
        /// 주문등록 작업 로그를 파일로 저장!!
        /// </summary>
        /// <param name="_isSelectAll"></param>
        private void SaveLog(bool _isSelectAll)
        {
            // Any exception while choosing or writing the file becomes an information message and
            // is not propagated.
            try
            {
                // An empty log returns before the dialog opens, so no file is created for nothing.
                if (listViewLog.Items.Count < 1)
                    return;

                // The dialog opens on the user's desktop and only offers .txt files; DefaultExt
                // adds .txt when the user types a name without one.
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                saveFileDialog.Title = J3Main.Properties.Resources.Str04402;
                saveFileDialog.DefaultExt = ".txt";
                saveFileDialog.Filter = "Text (*.txt)|*.txt;";
                // ShowDialog returns bool?, so comparing with true treats both false and null as a
                // cancel.
                if (saveFileDialog.ShowDialog() != true)
                    return;

                // The second argument opens the file in append mode: choosing an existing file
                // adds the log lines after its current content instead of replacing it, and the
                // text is written as UTF-8.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(saveFileDialog.FileName, true, System.Text.Encoding.UTF8);

                // true writes every entry in list order; false writes only the selected entries,
                // so with nothing selected the file is opened or created but gets no new lines.
                if (_isSelectAll)
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        // Each entry becomes one line, formatted by ListViewLog.ToString.
                        sw.WriteLine(item.ToString());
                    }
                else
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        sw.WriteLine(item.ToString());
                    }

                // Closing flushes the buffered text to disk; until then the lines may not be in
                // the file.
                sw.Close();
            }
            catch (System.Exception e)
            {
                // The exception text is shown to the user as is.
                MsgBox.ShowInformation(e.Message);
            }
        }

        /// <summary>
        /// 주문등록 작업 로그를 삭제!!
        /// </summary>
        /// <param name="_isSelectAll"></param>
        private void DeleteLog(bool _isSelectAll)
        {
            // Same pattern as SaveLog: failures are reported as a message and the list is left as
            // it was at that moment.
            try
            {
                // An empty log returns before the confirmation prompt, so the user is never asked
                // to delete nothing.
                if (listViewLog.Items.Count < 1)
                    return;

                // The prompt text depends on whether everything or only the selection is being
                // deleted; any answer other than Yes aborts without changes.
                if (MsgBox.ShowYesNo(_isSelectAll ? J3Main.Properties.Resources.Str04404 : J3Main.Properties.Resources.Str04405) != MessageBoxResult.Yes)
                    return;

                // Selected items are copied to an array first, because removing items while
                // enumerating the live SelectedItems collection would change it during the loop.
                if (_isSelectAll)
                    listViewLog.Items.Clear();
                else
                    foreach (var item in listViewLog.SelectedItems.Cast<object>().ToArray())
                        listViewLog.Items.Remove(item);
            }
            catch (System.Exception e)
            {
                // The exception text is shown and nothing is rethrown.
                MsgBox.ShowInformation(e.Message);
            }
        }

        /// <summary>
        /// Moves the grid focus to the cell named by a log entry. The row is a 1-based number and
        /// the column is a 0-based index into dataGridExcel.Columns. For example, row "5" and
        /// column "2" focus row handle 4 and Columns[2].
        /// </summary>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                // Entries with no row number do nothing. A null row also ends here, because
                // TryParse below fails on null.
                if (_log.logExcelRow == string.Empty)
                    return;

                int l_RowIndex;
                // A row that is not a number ends the method without moving the focus.
                if (!int.TryParse(_log.logExcelRow, out l_RowIndex))
                    return;

                int l_ColumnIndex;
                // A missing or non-numeric column falls back to the first column, so the row is
                // still focused.
                if (!int.TryParse(_log.logExcelColumn, out l_ColumnIndex))
                    l_ColumnIndex = 0;

                // Rows past the grid's visible row count are ignored. For example, row 60 in a
                // 50-row grid leaves the focus where it was.
                if (l_RowIndex > dataGridExcel.VisibleRowCount || l_ColumnIndex > dataGridExcel.Columns.Count)
                    return;

                // Subtracting one turns the 1-based row number into the row handle, so "1" focuses
                // handle 0.
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(l_RowIndex - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[l_ColumnIndex];
            }
            catch (System.Exception e)
            {
                // Any exception while setting the focus is reported as a message and is not
                // thrown.
                MsgBox.ShowInformation(e.Message);
            }
        }

        #region [유효성 체크]

        /// <summary>
        /// Dispatches on the selected format in cmbCompare. Some indices share a validator: 1 and
        /// 11 use _0, 7 and 8 use _6, and 0, 16 and 19 use _13. An index outside 0 to 29, such as
        /// -1 when nothing is selected, matches no branch and returns false without showing any
        /// message.
        /// </summary>
        private bool IsValidControls()
        {
            // false is the default, so only a matched branch can allow the import.
            bool l_isValid = false;

            if (cmbCompare.SelectedIndex == 1 || cmbCompare.SelectedIndex == 11) // 오늘의 집
                l_isValid = IsValidControls_0();
            else if (cmbCompare.SelectedIndex == 2)  // 11번가
                l_isValid = IsValidControls_1();
            else if (cmbCompare.SelectedIndex == 3)  // 11번가(뿌리오)
                l_isValid = IsValidControls_2();
            else if (cmbCompare.SelectedIndex == 4)  // Gmarket
                l_isValid = IsValidControls_3();
            else if (cmbCompare.SelectedIndex == 5)  // Auction
                l_isValid = IsValidControls_4();
            else if (cmbCompare.SelectedIndex == 6)  // 옥션
                l_isValid = IsValidControls_5();
            else if (cmbCompare.SelectedIndex == 7 || cmbCompare.SelectedIndex == 8)  // 스토어팜
                l_isValid = IsValidControls_6();
            else if (cmbCompare.SelectedIndex == 9)  // G9
                l_isValid = IsValidControls_7();
            else if (cmbCompare.SelectedIndex == 10)
                l_isValid = IsValidControls_8();
            else if (cmbCompare.SelectedIndex == 12)
                l_isValid = IsValidControls_9();
            else if (cmbCompare.SelectedIndex == 13)
                l_isValid = IsValidControls_10();
            else if (cmbCompare.SelectedIndex == 14)
                l_isValid = IsValidControls_11();
            else if (cmbCompare.SelectedIndex == 15)
                l_isValid = IsValidControls_12();
            else if (cmbCompare.SelectedIndex == 0 || cmbCompare.SelectedIndex == 16 || cmbCompare.SelectedIndex == 19)
                l_isValid = IsValidControls_13();
            else if (cmbCompare.SelectedIndex == 17)
                l_isValid = IsValidControls_14();
            else if (cmbCompare.SelectedIndex == 18)
                l_isValid = IsValidControls_15();
            else if (cmbCompare.SelectedIndex == 20) // 스토어팜
                l_isValid = IsValidControls_16();
            else if (cmbCompare.SelectedIndex == 21) // 옥션
                l_isValid = IsValidControls_17();
            else if (cmbCompare.SelectedIndex == 22) // Gmarket
                l_isValid = IsValidControls_18();
            else if (cmbCompare.SelectedIndex == 23) // 스토어팜
                l_isValid = IsValidControls_19();
            else if (cmbCompare.SelectedIndex == 24) // 스토어팜
                l_isValid = IsValidControls_20();
            else if (cmbCompare.SelectedIndex == 25) // 옥션
                l_isValid = IsValidControls_21();
            else if (cmbCompare.SelectedIndex == 26) // 지마켓
                l_isValid = IsValidControls_22();
            else if (cmbCompare.SelectedIndex == 27) // 쿠팡
                l_isValid = IsValidControls_23();
            else if (cmbCompare.SelectedIndex == 28) // 11번가
                l_isValid = IsValidControls_24();
            // GS마켓
            else if (cmbCompare.SelectedIndex == 29)
                l_isValid = IsValidControls_25();

            // The caller gets the result of the single validator that ran, or false.
            return l_isValid;
        }

        /// <summary>
        /// The order matters. The range is checked only after the file and sheet pass, and the
        /// mappings only after the range passes. Because IsValidRange runs before the mapping
        /// check, it has already written m_fromIndex and m_toIndex even when a mapping is missing.
        /// </summary>
        private bool IsValidControls_0()
        {
            if (!IsValidExcelFile())
                return false;

            if (!IsValidRange())
                return false;

            // Each of the required mapping combos for this format must point to a real column.
            if (!IsValidMustComboBox_0()) // 오늘의집
                return false;

            // Reached only when all three checks passed.
            return true;
        }

        /// <summary>
        /// Shared by the format validators. It shows the message for the first failed condition and
        /// returns false.
        /// </summary>
        private bool IsValidExcelFile()
        {
            // The path must be non-empty and name an existing file at the moment of validation.
            if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392);
                return false;
            }

            // A sheet must be chosen from the loaded workbook; the null check on cmbSheet itself
            // comes first so SelectedItem is never read from a null control.
            if (cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04403);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Index 0 of every mapping combo is the "[ * ]" entry, which the messages treat as "not
        /// mapped". The 17 combos are checked in a fixed order, and only the first unmapped field
        /// is reported.
        /// </summary>
        private bool IsValidMustComboBox_0()
        {
            // The checks run top to bottom, so the user fixes one missing field per attempt.
            if (cmbMk_paytime_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("결제일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_buyname_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("고객명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_buyid_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("아이디는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_ordno_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_siteordno_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품별주문번호은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_sitecode_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상점명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_sitepcode_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_pname_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_qnt_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_price_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품금액은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_delprice_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송비은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_delname_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("택배사은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_total_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("결제금액은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_receivname_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령인은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_receivtelno_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("연락처은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_deladdr_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송지주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_delmsg_0.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송시 요구사항는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // True only when none of the 17 combos is left on index 0.
            return true;
        }

        /// <summary>
        /// Same sequence as IsValidControls_0: file and sheet, then range, then this format's
        /// required mappings.
        /// </summary>
        private bool IsValidControls_1()
        {
            if (!IsValidExcelFile())
                return false;

            if (!IsValidRange())
                return false;

            if (!IsValidMustComboBox_1()) // 11번가
                return false;

            return true;
        }

        /// <summary>
        /// Requires 18 mappings for this format. As in IsValidMustComboBox_0, index 0 means
        /// unmapped, and the method returns false at the first such combo after naming it in a
        /// message.
        /// </summary>
        private bool IsValidMustComboBox_1()
        {
            if (cmbMk_siteordno_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문번호은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_buyname_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_buytelno_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자HP은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_buyhpno_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자전화는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_ordtime_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문일자은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_sitepcode_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품코드는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_pname_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_price_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품단가는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_qnt_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("상품수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_delprice_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송비는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_deltype_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송정보는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_total_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("금액은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_receivname_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수취인은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_receivtelno_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수취인HP은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_receivhpno_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수취인전화는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_delzip_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_deladdr_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_delmsg_1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송메모는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // True only when all 18 combos have a column other than index 0.
            return true;
        }

        /// <summary>
        /// Same three-step order as the other validators; a failure in an earlier step skips the
        /// later ones.
        /// </summary>
        private bool IsValidControls_2()
        {
            if (!IsValidExcelFile())
                return false;

            if (!IsValidRange())
                return false;

            if (!IsValidMustComboBox_2()) // 11번가(뿌리오)
                return false;

            return true;
        }

        /// <summary>
        /// This format has the longest list: 26 combos, checked in order, each rejected at index 0
        /// with a message naming the field.
        /// </summary>
        private bool IsValidMustComboBox_2()
        {
            if (cmbMk_siteordno_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("묶음번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_site_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("쇼핑몰은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_coltime_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문수집일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_ordtime_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_paytime_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("결제완료일은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_ordno_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("쇼핑몰주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_sitepcode_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("쇼핑몰상품코드는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_pname_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("온라인상품명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_opname_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("옵션는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_price_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("원가는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_amount_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("공급가는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_total_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("실결제금액는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_qnt_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문수량은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_deltype_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송방법은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_delprice_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송비는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_buyid_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자ID는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_buyname_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_buytelno_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_buyhpno_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주문자휴대폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_receivname_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자명은 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_receivtelno_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자전화번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_receivhpno_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("수령자휴대폰번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_delzip_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("우편번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_deladdr_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("주소는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_delmsg_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("배송메세지는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            if (cmbMk_delname_2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("택배사는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                return false;
            }

            // True only after all 26 mappings are set.
            return true;
        }

        /// <summary>
        /// Sets the 1-based row bounds the import should cover and checks them against the grid's
        /// visible row count. When the range box is not checked, the whole grid is used and the
        /// method always succeeds. For 50 rows that gives 1 to 50, and for an empty grid it gives 1
        /// to 0.
        /// </summary>
        private bool IsValidRange()
        {
            // IsChecked is a nullable bool, so the indeterminate state (null) counts as unchecked.
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

            // The fields are assigned before validation, so after a failed check they still hold
            // the rejected values.
            m_fromIndex = (int)txtFrom.Value;
            m_toIndex = (int)txtTo.Value;

            // The start row must lie between 1 and the row count. For example, with 50 rows a
            // start of 0 or 51 fails here.
            if (m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04406);
                return false;
            }

            // The end row gets the same bounds. With 50 rows, a range of 10 to 60 passes the first
            // check and fails here.
            if (m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04409);
                return false;
            }

            // A reversed range such as 20 to 10 is rejected, while a single row such as 7 to 7 is
            // allowed.
            if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04410);
                return false;
            }

            // Reached only with 1 <= m_fromIndex <= m_toIndex <= VisibleRowCount.
            return true;
        }

        #endregion
    }
}
