/*
 * Runs the log pane and the pre-import checks for the customer sheet import screen. Validation has
 * two stages. First, IsValidControls checks the file path, the sheet, the row range and the
 * column-mapping combos, and IsValidRange fixes m_fromIndex and m_toIndex along the way. Then
 * IsValidExcelData builds m_dtImport with one row per sheet row in that range and checks the cell
 * values, writing converted codes into the matching table rows. Bad cells are added to listViewLog
 * through AddLog with a 1-based sheet row, which the copy, save, delete and cell-focus helpers
 * read back. The amount-column combos round their mapped grid column in place as soon as a column
 * is chosen.
 */
#region namespace

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using MjLib;
using System.Text;
using J3Main.Properties;

#endregion

namespace J3Main
{
    /// <summary>
    /// CustomersImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomersImportUC : MdiChildCommon
    {
        /// <summary>
        /// Rounds, in place, every non-empty cell in the grid column whose index equals the combo's
        /// selected index. It uses GVar.ConfigDB.OptAmtDecNum decimals and rounds midpoints away
        /// from zero, so with 0 decimals 2.5 becomes 3 and -2.5 becomes -3. A cell that does not
        /// parse as a double throws, which stops the loop: rows already processed stay rounded, and
        /// the message shows the combo's label.
        /// </summary>
        private void setOptAmtDecNum(ComboBox _cmb)
        {
            try
            {
                for (int i = 0; i < dataGridExcel.VisibleRowCount; i++)
                {
                    if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[_cmb.SelectedIndex]).ToString() != "" &&
                        dataGridExcel.GetCellValue(i, dataGridExcel.Columns[_cmb.SelectedIndex]) != null)
                    {
                        // The rounded double is written back over the original cell value.
                        dataGridExcel.SetCellValue(i, dataGridExcel.Columns[_cmb.SelectedIndex], Math.Round(double.Parse(dataGridExcel.GetCellValue(i, dataGridExcel.Columns[_cmb.SelectedIndex]).ToString()), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero));
                    }
                }
            }
            catch (Exception m)
            {
                // The Tag must be a ComboBoxTag; its label tells the user which mapping failed.
                MsgBox.ShowInformation(string.Format("[{0}]\n\n{1}", ((ComboBoxTag)_cmb.Tag).label.ToString(), m.Message), "");
            }
        }

        /// <summary>
        /// 정해진 label 값과 일치하는 ComboBoxItem을 선택한다.
        /// </summary>
        /// <param name="_cmb"></param>
        /// <returns></returns>
        private bool SelectComboBoxItem(ComboBox _cmb)
        {
            // Returns false when the combo or its Tag is missing, and also when a matching item is
            // found and selected. It returns true only when no item matched and the fallback below
            // was applied.
            if (_cmb == null || _cmb.Tag == null)
            {
                return false;
            }
            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                // Each item's text is split at commas, and the second piece loses its last
                // character and surrounding spaces, so an item reading "[2, Phone]" yields
                // "Phone". An item text with no comma throws IndexOutOfRangeException here.
                string[] text = _cmb.Items[i].ToString().Split(new char[]{','});
                text[1] = text[1].Substring(0, text[1].Length - 1).Trim();
                if (text[1].Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i;
                    return false;
                }
            }
            // When no label matches, index 0 is chosen, and the compare mode is reset whichever
            // combo was passed: 1 when cmbCode1 has a column chosen, otherwise 0.
            _cmb.SelectedIndex = 0;
            if (cmbCode1.SelectedIndex != 0)
            {
                cmbCompare.SelectedIndex = 1;
            }
            else
            {
                cmbCompare.SelectedIndex = 0;
            }
            return true;
        }

        private void cmbBeginRecvbl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Event args with no RoutedEvent are ignored, so rounding only follows selections
            // raised through WPF routing. Index 0 never triggers rounding, because the selected
            // index is used directly as a grid column index.
            if (e.RoutedEvent == null)
            {
                return;
            }
            if (cmbBeginRecvbl.SelectedIndex > 0)
            {
                setOptAmtDecNum(cmbBeginRecvbl);
            }
        }

        /// <summary>
        /// Same gate as the receivable handler: the arrear column is rounded only when a column
        /// above index 0 is chosen.
        /// </summary>
        private void cmbBeginArrear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                return;
            }
            if (cmbBeginArrear.SelectedIndex > 0)
            {
                setOptAmtDecNum(cmbBeginArrear);
            }
        }

        /// <summary>
        /// Same gate again for the credit limit column.
        /// </summary>
        private void cmbLimitAmt_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
            {
                return;
            }
            if (cmbLimitAmt.SelectedIndex > 0)
            {
                setOptAmtDecNum(cmbLimitAmt);
            }
        }

        #region AddLog

        /// <summary>
        /// Add Log
        /// </summary>
        /// <param name="_message"></param>
        private void AddLog(string _message)
        {
            // Message-only entry: the row and column fields stay empty, so ExcelCellSelection does
            // nothing when this entry is chosen.
            try
            {
                ListViewLog logEntry = new ListViewLog();
                logEntry.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                logEntry.logMessage = _message;
                logEntry.logExcelRow = string.Empty;
                logEntry.logExcelColumn = string.Empty;
                logEntry.logHeaderCaption = string.Empty;
                logEntry.logComboBoxLabel = string.Empty;
                listViewLog.Items.Add(logEntry);
                // Scrolls to the newest entry so the latest message stays in view.
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception msg)
            {
                MsgBox.ShowInformation(msg.Message);
            }
        }

        /// <summary>
        /// Add Log
        /// </summary>
        /// <param name="_type"></param>
        /// <param name="_rowIndex"></param>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null, string errMessage = null)
        {
            try
            {
                // The message depends on the error type. DUPLICATION and TYPE_CASTING read
                // _cmb.Tag without a null check, so a combo must be passed for them, or the
                // exception ends in the catch below. Types not listed in the switch leave the
                // message empty.
                string log = string.Empty;
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        log = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DATA:
                        if (_cmb != null)
                        {
                            log = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        }
                        else
                        {
                            log = string.Format(Properties.Resources.Str05160);
                        }
                        // Any extra error text is put on a new line after the resource message.
                        if (errMessage != null)
                            log += string.Format("\n{0}", errMessage);
                        break;
                    case ImportErrorType.TYPE_CASTING:
                        log = string.Format(Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DB_UPDATE:
                        log = Properties.Resources.Str04427; // DB Update (Update) 오류
                        break;
                    case ImportErrorType.DB_INSERT:
                        log = Properties.Resources.Str04397; // DB Update (Insert) 오류
                        break;
                }
                ListViewLog logEntry = new ListViewLog();
                logEntry.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                logEntry.logMessage = log;
                // The row is stored 1-based: grid row index 4 is logged as "5", and
                // ExcelCellSelection subtracts 1 again.
                logEntry.logExcelRow = (_rowIndex + 1).ToString();
                // The column, header and combo fields all get the same Tag label, not a numeric
                // column index.
                logEntry.logExcelColumn = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;
                logEntry.logHeaderCaption = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;
                logEntry.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;
                listViewLog.Items.Add(logEntry);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 내용 복사
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                // An empty log copies nothing. Each entry becomes one line through
                // ListViewLog.ToString; passing false copies only the selected entries.
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }
                StringBuilder sb = new StringBuilder();
                if (_isSelectAll == true)
                {
                    foreach (ListViewLog log in listViewLog.Items)
                    {
                        sb.AppendLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in listViewLog.SelectedItems)
                    {
                        sb.AppendLine(log.ToString());
                    }
                }
                // Replaces the clipboard text with the collected lines.
                System.Windows.Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 내용 텍스트 파일로 저장
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }
                // The dialog opens on the desktop and offers .txt files; cancelling ends the
                // method before any file is touched.
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                sfd.Title = Properties.Resources.Str04402; // '{0}'에 대한 로그 저장
                sfd.DefaultExt = ".txt";
                sfd.Filter = "Text (*.txt)|*.txt;";
                if (sfd.ShowDialog() != true)
                {
                    return;
                }
                // Append mode is on, so choosing an existing file adds the lines to its end
                // instead of replacing its contents.
                StreamWriter writer = new StreamWriter(sfd.FileName, true, System.Text.Encoding.UTF8);
                if (_isSelectAll == true)
                {
                    foreach (ListViewLog log in listViewLog.Items)
                    {
                        writer.WriteLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in listViewLog.SelectedItems)
                    {
                        writer.WriteLine(log.ToString());
                    }
                }
                writer.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 내용 텍스트 삭제
        /// </summary>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }
                // The confirmation text depends on the mode, and any answer other than Yes leaves
                // the log unchanged.
                if (MsgBox.ShowYesNo(_isSelectAll == true ? Properties.Resources.Str04404 : Properties.Resources.Str04405) != MessageBoxResult.Yes) // 로그 내용을 모두 지우시겠습니까?
                {
                    return; // 로그 내용을 선택하여 지우시겠습니까?
                }
                if (_isSelectAll == true)
                {
                    listViewLog.Items.Clear();
                }
                else
                {
                    // The selected items are copied to an array first, because removing from Items
                    // changes SelectedItems while it is being enumerated.
                    foreach (object item in listViewLog.SelectedItems.Cast<object>().ToArray())
                    {
                        listViewLog.Items.Remove(item);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 선택시 Excel Cell에 Selection이 되도록 한다.
        /// </summary>
        /// <param name="_log"></param>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                // Entries from the message-only AddLog have an empty row and are skipped.
                if (_log.logExcelRow == string.Empty)
                {
                    return;   
                }
                int rowIndex;
                if (!int.TryParse(_log.logExcelRow, out rowIndex))
                {
                    return;
                }
                int columnIndex;
                // AddLog writes the combo label into logExcelColumn, so parsing usually fails and
                // the first grid column is focused.
                if (!int.TryParse(_log.logExcelColumn, out columnIndex))
                {
                    columnIndex = 0;
                }
                // The logged row is 1-based, hence the subtraction below: a logged row "5" focuses
                // row handle 4.
                if (rowIndex > dataGridExcel.VisibleRowCount || columnIndex > dataGridExcel.Columns.Count)
                {
                    return;
                }
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(rowIndex - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[columnIndex];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        #endregion // AddLog

        #region Check Valid

        /// <summary>
        /// 4.2. 데이터 import에 대한 모든 Control 필수 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidControls()
        {
            // Checks run in this order and stop at the first failure, so the user sees one message
            // at a time. IsValidRange must pass before the data checks, because it sets
            // m_fromIndex and m_toIndex, which every later row loop reads.
            if (!IsValidExcelFile()) { return false; }
            if (!IsValidRange()) { return false; }
            if (!IsValidCompareComboBox()) { return false; }
            if (!IsValidBaseComboBox()) { return false; }
            return true;
        }

        /// <summary>
        /// 1. Excel 파일 경로와 Sheet 선택 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelFile()
        {
            // The File.Exists test also rejects a path whose file has been moved or deleted since
            // it was chosen.
            if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392); // 파일 경로가 유효하지 않습니다.
                return false;
            }
            if (cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04403); // 시트를 선택하세요.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 2. 데이타 범위에 대한 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidRange()
        {
            // m_fromIndex and m_toIndex are 1-based and inclusive. With the range option off and
            // 10 visible rows they become 1 and 10, which the row loops turn into grid indices 0
            // to 9.
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
            }
            else
            {
                // A range of 3 to 5 passes and covers grid rows 2, 3 and 4. A start or end of 0, a
                // value above the visible row count, or a start after the end each fails with its
                // own message.
                m_fromIndex = (int)txtFrom.Value;
                m_toIndex = (int)txtTo.Value;
                if (m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04406); // 불러오기 실패했습니다.\n 시작 행의 인덱스를 데이터 갯수 이내의 인덱스 값으로 지정해 주시기 바랍니다.
                    return false;
                }
                if (m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04409); // 불러오기 실패했습니다.\n 종료 행의 인덱스를 데이터 갯수 이내의 인덱스 값으로 지정해 주시기 바랍니다.
                    return false;
                }
                if (m_fromIndex > m_toIndex)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04410); // 불러오기 실패했습니다.\n 종료 행의 인덱스에서 시작 행의 인덱스를 뺀 값이 양수가 되도록 지정해 주시기 바랍니다.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        ///  3. 고객 구분 필드에 대한 유효성 검사 (고객구분 필드는 필수)
        /// </summary>
        /// <returns></returns>
        private bool IsValidCompareComboBox()
        {
            // The compare mode names which mapped column identifies a customer, and that mapping
            // must have a selection other than index 0. CODE_1 has no case here; the rule below
            // covers it.
            switch (cmbCompare.SelectedIndex)
            {
                case (int)CompareComboBoxItemIndex.COMPANY:
                    if (cmbCompName.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str05161);
                        return false;
                    }
                    break;
                case (int)CompareComboBoxItemIndex.ALIAS:
                    if (cmbCompAlias.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str05162);
                        return false;
                    }
                    break;
                case (int)CompareComboBoxItemIndex.NUMBER:
                    if (cmbCompSn.SelectedIndex == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str05163);
                        return false;
                    }
                    break;
            }
            // Choosing a customer code column forces CODE_1 as the compare mode.
            if (cmbCode1.SelectedIndex > 0 && cmbCompare.SelectedIndex != (int)CompareComboBoxItemIndex.CODE_1)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04520 + "\n" + Properties.Resources.Str04518); // 고객코드가 선택된 경우는 해당 행에 고객코드가 입력되어 있어야 합니다.
                return false;
            }
            return true;
        }

        /// <summary>
        ///  4. 고객명 필드에 대한 유효성 검사 (고객명 필드는 필수)
        /// </summary>
        /// <returns></returns>
        private bool IsValidBaseComboBox()
        {
            // The company name mapping is required whatever compare mode is chosen.
            if (cmbCompName.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05164);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 4.3. 상세 항목에 대한 유효성 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelData()
        {
            // Building the table and checking for blank names stop at the first failure. The four
            // later checks all run even after one fails, so every bad cell they find is logged in
            // a single pass.
            if (!MakeDataTable()) { return false; }
            if (!IsValidBaseData()) { return false; }

            bool result = true;
            if (!IsValidCompareData()) { result = false; }
            if (!IsValidForeignKeyData()) { result = false; }
            if (!IsValidEtcData()) { result = false; }
            if (!IsValidDataType()) { result = false; }
            return result;
        }

        /// <summary>
        /// DataTable 생성
        /// </summary>
        /// <returns></returns>
        private bool MakeDataTable()
        {
            // Loads m_dtImport through m_dbObject with the key "-1", then calls GetNewRow once per
            // sheet row in range. The converters below index m_dtImport.Rows[j], where j counts
            // from 0 alongside grid row m_fromIndex - 1 + j; a range of 3 to 5 pairs table rows 0,
            // 1 and 2 with grid rows 2, 3 and 4.
            if (!m_dbObject.LoadDataTable(out m_dtImport, "-1"))
            {
                return false;
            }
            for (int i = m_fromIndex; i <= m_toIndex; i++)
            {
                m_dbObject.GetNewRow(m_dtImport);
            }
            return true;
        }

        private bool IsValidBaseData() // 기초 데이터 체크
        {
            bool result = true;
            // Trailing spaces are trimmed, so a cell of only spaces counts as blank. Every blank
            // company name is logged under the DUPLICATION type, and the loop goes on.
            for (int rowIndex = m_fromIndex - 1; rowIndex < m_toIndex; rowIndex++)
            {
                string value = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbCompName.SelectedIndex]).ToString().TrimEnd();
                if (value.Equals(string.Empty))
                {
                    result = false;
                    AddLog(ImportErrorType.DUPLICATION, rowIndex, cmbCompName);
                }
            }
            return result;
        }

        private bool IsValidCompareData()
        {
            bool result = true;
            MjComboBox cmbReference = null;

            // Picks the mapping combo for the current compare mode; the cells of its column are
            // the keys checked below.
            int selectedIndex = cmbCompare.SelectedIndex;
            switch (selectedIndex)
            {
                case (int)CompareComboBoxItemIndex.COMPANY:
                    cmbReference = cmbCompName;
                    break;
                case (int)CompareComboBoxItemIndex.CODE_1:
                    cmbReference = cmbCode1;
                    break;
                case (int)CompareComboBoxItemIndex.ALIAS:
                    cmbReference = cmbCompAlias;
                    break;
                case (int)CompareComboBoxItemIndex.NUMBER:
                    cmbReference = cmbCompSn;
                    break;
            }

            // compares holds the keys already seen. Matching is exact and untrimmed, so "A" and "A
            // " differ. For keys "A", "B", "A" the third row, grid index 2, is flagged.
            List<string> compares = new List<string>();
            for (int rowIndex = m_fromIndex - 1; rowIndex < m_toIndex; rowIndex++)
            {
                string compare = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[cmbReference.SelectedIndex]).ToString();
                if (compare.TrimEnd().Equals(string.Empty) || compares.Contains(compare))
                {
                    // For a duplicate non-blank company name the user decides. No logs the row and
                    // returns false; Yes returns true at once. In both cases the rows after this
                    // one are not checked.
                    if (cmbReference == cmbCompName && !compare.TrimEnd().Equals(string.Empty))
                    {
                        if (System.Windows.MessageBoxResult.No == System.Windows.MessageBox.Show(Properties.Resources.Str05165 + "\n\n" + Properties.Resources.Str05166,
                                                                                                    Properties.Resources.Str05167,
                                                                                                    System.Windows.MessageBoxButton.YesNo,
                                                                                                    System.Windows.MessageBoxImage.Question,
                                                                                                    System.Windows.MessageBoxResult.Yes))
                        {
                            result = false;
                            AddLog(ImportErrorType.DUPLICATION, rowIndex, cmbReference);// 입력된 회사명에 대한 중복 데이터 임포트가 방지되지 않았습니다.
                            return result;
                        }
                        else
                        {
                            return result;
                        }
                    }
                    // Duplicate aliases get the same prompt with their own message text.
                    if (cmbReference == cmbCompAlias && !compare.TrimEnd().Equals(string.Empty))
                    {
                        if (System.Windows.MessageBoxResult.No == System.Windows.MessageBox.Show(Properties.Resources.Str05168 + "\n\n" + Properties.Resources.Str05166,
                                                                                                    Properties.Resources.Str05167,
                                                                                                    System.Windows.MessageBoxButton.YesNo,
                                                                                                    System.Windows.MessageBoxImage.Question,
                                                                                                    System.Windows.MessageBoxResult.Yes))
                        {
                            result = false;
                            AddLog(ImportErrorType.DUPLICATION, rowIndex, cmbReference);
                            return result;
                        }
                        else
                        {
                            return result;
                        }
                    }
                    // Blank keys, and duplicates under the code or number modes, are logged and
                    // the scan continues to the end.
                    result = false;
                    AddLog(ImportErrorType.DUPLICATION, rowIndex, cmbReference);
                }
                else
                {
                    compares.Add(compare);
                }
            }
            return result;
        }

        /// <summary>
        /// 외래키 체크
        /// </summary>
        /// <returns></returns>
        private bool IsValidForeignKeyData()
        {
            bool result = true;
            // Walks the MjComboBox children of fieldComboBoxes. Only combos with a column chosen
            // and a Tag field matching one of the four cases are checked, and each check uses the
            // fixed combo for that field.
            IEnumerable<MjComboBox> list = ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes);
            foreach (MjComboBox mcb in list)
            {
                if (mcb.SelectedIndex > 0)
                {
                    string fieldName = ((ComboBoxTag)mcb.Tag).field;
                    switch (fieldName)
                    {
                        // The allowed values come from offices.code and bankbook.nidx.
                        case "ocode":
                            if (!CheckForeignKey(cmbOcode, "code", "offices"))
                            {
                                result = false;
                            }
                            break;
                        case "bankbook":
                            if (!CheckForeignKey(cmbBankbook, "nidx", "bankbook"))
                            {
                                result = false;
                            }
                            break;
                        // Buy and sale price numbers are checked against the login user's office
                        // code.
                        case "buy_price_no":
                            if (!CheckMultiPrice(cmbBuyPriceNo, BizMode.BUY, GVar.LoginUser.OfficeCode))
                            {
                                result = false;
                            }
                            break;
                        case "sale_price_no":
                            if (!CheckMultiPrice(cmbSalePriceNo, BizMode.SALE, GVar.LoginUser.OfficeCode))
                            {
                                result = false;
                            }
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 선택된 Excel Cell의 값이 외래키로 등록되어 있는 Master 테이블의 값과 일치하는지 체크
        /// </summary>
        /// <returns></returns>
        private bool CheckForeignKey(MjComboBox _cmb, string _selectField, string _table)
        {
            bool result = true;
            // All values of the master column are read into a list once. Each cell text in range
            // is then looked up by exact string, so a cell reading "1.0" does not match a stored
            // 1. Every miss logs a DATA entry and the loop continues.
            string sql = string.Format("SELECT {0} FROM {1}", _selectField, _table);
            DataTable dt = GVar.Db.GetDataTable(sql);
            List<string> compares = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                compares.Add(row[_selectField].ToString());
            }
            for (int rowIndex = m_fromIndex - 1; rowIndex < m_toIndex; rowIndex++)
            {
                string compare = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[_cmb.SelectedIndex]).ToString();
                if (!compares.Contains(compare))
                {
                    result = false;
                    AddLog(ImportErrorType.DATA, rowIndex, _cmb);
                }
            }
            return result;
        }

        /// <summary>
        /// 선택된 Excel Cell의 값이 적용차수에 등록되어 있는 값보다 큰지 체크
        /// </summary>
        /// <param name="_cmb"></param>
        /// <returns></returns>
        private bool CheckMultiPrice(MjComboBox _cmb, BizMode _bizMode, int _ocode)
        {
            bool result = true;
            // Reads the highest seq recorded for this business mode and office.
            string sql = string.Format("SELECT MAX(seq) AS max_seq FROM multi_price WHERE biztype = {0} AND ocode = {1}", (int)_bizMode, _ocode);
            DataRow dr = GVar.Db.GetDataRow(sql);
            int maxSeq = 0;
            // When MAX yields NULL, its text is empty, TryParse fails and maxSeq stays 0.
            int.TryParse(dr["max_seq"].ToString(), out maxSeq);
            for (int rowIndex = m_fromIndex - 1; rowIndex < m_toIndex; rowIndex++)
            {
                int priceNo = 0;
                string text = dataGridExcel.GetCellValue(rowIndex, dataGridExcel.Columns[_cmb.SelectedIndex]).ToString();
                // Blank cells count as 0, which can never exceed maxSeq. With maxSeq 3, "" and "2"
                // pass, while "5" or "x" are logged.
                if (text.Trim().Equals("")) { text = "0";}
                if (!int.TryParse(text, out priceNo) || priceNo > maxSeq)
                {
                    result = false;
                    AddLog(ImportErrorType.DATA, rowIndex, _cmb);
                }
            }
            return result;
        }

        private bool IsValidEtcData()
        {
            bool result = true;
            // Each recognised field runs its checker once, and continue skips the remaining name
            // tests. pt_index and lebj_autopricedc are checked only when the matching ConfigDB
            // add-on flag is on; fields not named here get no check.
            IEnumerable<MjComboBox> list = ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes);
            foreach (MjComboBox mcb in list)
            {
                if (mcb.SelectedIndex > 0)
                {
                    string fieldName = ((ComboBoxTag)mcb.Tag).field;
                    if (fieldName.Equals("biztype"))
                    {
                        if (!IsValidBizType())
                        {
                            result = false;
                        }
                        continue;
                    }
                    if (fieldName.Equals("vattype"))
                    {
                        if (!IsValidVattype())
                        {
                            result = false;
                        }
                        continue;
                    }
                    if (fieldName.Equals("tradestop_yn"))
                    {
                        if (!IsValidTradestopYn())
                        {
                            result = false;
                        }
                        continue;
                    }
                    if (fieldName.Equals("print_recvbl"))
                    {
                        if (!IsValidPrintRecvbl())
                        {
                            result = false;
                        }
                        continue;
                    }
                    if (fieldName.Equals("limit_amt_off_yn"))
                    {
                        if (!IsValidLimitAmtOffYn())
                        {
                            result = false;
                        }
                        continue;
                    }
                    if (fieldName.Equals("hidden"))
                    {
                        if (!IsValidHidden())
                        {
                            result = false;
                        }
                        continue;
                    }
                    if (fieldName.Equals("smsnonuse"))
                    {
                        if (!IsValidSMS())
                        {
                            result = false;
                        }
                        continue;
                    }
                    if (GVar.ConfigDB.AddonPointManage && fieldName.Equals("pt_index"))
                    {
                        if (!IsValidPtIndex())
                        {
                            result = false;
                        }
                        continue;
                    }
                    if (GVar.ConfigDB.AddonLebj6307 && fieldName.Equals("lebj_autopricedc"))
                    {
                        if (!IsValidLebjIndex())
                        {
                            result = false;
                        }
                        continue;
                    }
                }
            }
            return result;
        }
        private bool IsValidBizType()
        {
            bool result = true;

            int j = 0;
            // i walks the grid rows in range while j walks the matching m_dtImport rows.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                bool valid = true;
                string strValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbBiztype.SelectedIndex]).ToString();

                int intValue;
                // Int32.TryParse accepts surrounding spaces and a sign, so " 1" is kept and "-1"
                // fails the 0 to 2 range. Three resource captions map to 0, 1 and 2. Any other
                // text is stored as 1 and is not treated as an error.
                if (Int32.TryParse(strValue, out intValue))
                {
                    if (intValue < 0 || intValue > 2)
                        valid = false;
                }
                else if (strValue.Equals(Properties.Resources.Str00624))
                {
                    intValue = 0;
                }
                else if (strValue.Equals(Properties.Resources.Str00635))
                {
                    intValue = 1;
                }
                else if (strValue.Equals(Properties.Resources.Str01765))
                {
                    intValue = 2;
                }
                else
                {
                    intValue = 1; // Resources.Str00635 -> 거래처로 셋팅
                }

                // The first out-of-range number logs and returns at once, leaving the later rows
                // unconverted.
                if (!valid)
                {
                    result = false;
                    AddLog(ImportErrorType.DATA, i, cmbBiztype);
                    return result;
                }
                else
                {
                    m_dtImport.Rows[j]["biztype"] = intValue;
                }
                j++;
            }
            return result;
        }
        private bool IsValidVattype()
        {
            bool result = true;
            int j = 0;
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                bool valid = true;
                string strValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbVattype.SelectedIndex]).ToString();

                int intValue;
                // Same 0 to 2 range and caption mapping as the business type, but here unknown
                // text is invalid. Each invalid row is logged and its vattype cell left unset, and
                // the loop goes on so that every bad row is reported.
                if (Int32.TryParse(strValue, out intValue))
                {
                    if (intValue < 0 || intValue > 2)
                        valid = false;
                }
                else if (strValue.Equals(Properties.Resources.Str00240))
                {
                    intValue = 0;
                }
                else if (strValue.Equals(Properties.Resources.Str04055))
                {
                    intValue = 1;
                }
                else if (strValue.Equals(Properties.Resources.Str04052))
                {
                    intValue = 2;
                }
                else
                {
                    valid = false;
                }

                if (!valid)
                {
                    result = false;
                    AddLog(ImportErrorType.DATA, i, cmbVattype);
                }
                else
                {
                    m_dtImport.Rows[j]["vattype"] = intValue;
                }
                // j advances for invalid rows too, keeping each table row aligned with its grid
                // row.
                j++;
            }
            return result;
        }
        private bool IsValidTradestopYn()
        {
            bool result = true;
            int j = 0;
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                bool valid = true;
                string strValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbTradestopYn.SelectedIndex]).ToString();

                int intValue;
                // Only 0 and 1 or their two captions are accepted, so "2" is logged as bad data.
                if (Int32.TryParse(strValue, out intValue))
                {
                    if (intValue < 0 || intValue > 1)
                        valid = false;
                }
                else if (strValue.Equals(Properties.Resources.Str03024))
                {
                    intValue = 0;
                }
                else if (strValue.Equals(Properties.Resources.Str01959))
                {
                    intValue = 1;
                }
                else
                {
                    valid = false;
                }

                if (!valid)
                {
                    result = false;
                    AddLog(ImportErrorType.DATA, i, cmbTradestopYn);
                }
                else
                {
                    m_dtImport.Rows[j]["tradestop_yn"] = intValue;
                }
                j++;
            }
            return result;
        }
        private bool IsValidPrintRecvbl()
        {
            bool result = true;
            int j = 0;
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                bool valid = true;
                string strValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbPrintRecvbl.SelectedIndex]).ToString();

                int intValue;
                // Numbers 0 to 2, or three captions mapped to those numbers, are accepted;
                // anything else is logged and left unset.
                if (Int32.TryParse(strValue, out intValue))
                {
                    if (intValue < 0 || intValue > 2)
                        valid = false;
                }
                else if (strValue.Equals(Properties.Resources.Str00133))
                {
                    intValue = 0;
                }
                else if (strValue.Equals(Properties.Resources.Str01749))
                {
                    intValue = 1;
                }
                else if (strValue.Equals(Properties.Resources.Str01747))
                {
                    intValue = 2;
                }
                else
                {
                    valid = false;
                }

                if (!valid)
                {
                    result = false;
                    AddLog(ImportErrorType.DATA, i, cmbPrintRecvbl);
                }
                else
                {
                    m_dtImport.Rows[j]["print_recvbl"] = intValue;
                }
                j++;
            }
            return result;
        }
        private bool IsValidLimitAmtOffYn()
        {
            bool result = true;
            int j = 0;
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                bool valid = true;
                string strValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbLimitAmtOffYn.SelectedIndex]).ToString();

                int intValue;
                // Accepts 0 or 1, or two captions mapped to them; every other value is logged and
                // the cell left unset while the scan continues.
                if (Int32.TryParse(strValue, out intValue))
                {
                    if (intValue < 0 || intValue > 1)
                        valid = false;
                }
                else if (strValue.Equals(Properties.Resources.Str05169))
                {
                    intValue = 0;
                }
                else if (strValue.Equals(Properties.Resources.Str03053))
                {
                    intValue = 1;
                }
                else
                {
                    valid = false;
                }

                if (!valid)
                {
                    result = false;
                    AddLog(ImportErrorType.DATA, i, cmbLimitAmtOffYn);
                }
                else
                {
                    m_dtImport.Rows[j]["limit_amt_off_yn"] = intValue;
                }
                j++;
            }
            return result;
        }
        #endregion // Check Vaild
    }
}
