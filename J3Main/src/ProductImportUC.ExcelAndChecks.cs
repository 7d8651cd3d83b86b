/*
 * Lets the user pick an Excel workbook, read it over OLE DB, and load one sheet into
 * dataGridExcel. It then maps the grid's columns to the field combo boxes, keeps a list of import
 * messages in listViewLog, and checks the user's settings and the sheet's data before import. The
 * usual order is: InitExcelSheet fills cmbSheet, LoadExcelSheet loads the chosen sheet and refills
 * the field combos, IsValidControls checks the controls, and IsValidExcelData checks the data.
 * IsValidRange sets the shared m_fromIndex/m_toIndex, which MakeDataTable and IsValidBaseData then
 * read, so it must run before them. In each field combo, item index 0 is "*" (unmapped), and every
 * other index equals the grid column index it names.
 */
using DevExpress.Xpf.Bars;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// ProductImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductImportUC : MdiChildCommon
    {
        /// <summary>
        /// Lists the workbook's sheets that have data in cmbSheet, as Key = OLE DB table name (used
        /// in SELECT) and Value = display name, then selects the first entry. Returns false after
        /// showing a message (or after GVar.SetUpAccessDataBaseX64 for an
        /// InvalidOperationException); the connection is disposed in finally on every path.
        /// </summary>
        private bool InitExcelSheet()
        {
            OleDbConnection conn = null;
            try
            {
                // The same path check as IsValidExcelFile, repeated here because no sheet has been
                // chosen yet and the sheet check there would fail.
                if (this.txtPath.Text == null || this.txtPath.Text == string.Empty || File.Exists(this.txtPath.Text) == false)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04392);
                    return false;
                }

                conn = new OleDbConnection(GMod.GetExcelConnectString(this.txtPath.Text));
                conn.Open();

                // One schema row is returned per sheet or named range, and TABLE_NAME holds the
                // name the provider expects in a query.
                DataTable oSheetTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (oSheetTable == null)
                {
                    conn.Close();
                    MsgBox.ShowInformation(Properties.Resources.Str04391);
                    return false;
                }

                this.cmbSheet.Items.Clear();
                this.cmbSheet.DisplayMemberPath = "Value"; // KeyValuePair<string, string>
                this.cmbSheet.SelectedValuePath = "Key";

                for (int i = 0; i < oSheetTable.Rows.Count; i++)
                {
                    string sSheetName = oSheetTable.Rows[i]["TABLE_NAME"].ToString();
                    // Sheet names end in '$'. For example "Sheet1$" splits into ["Sheet1", ""],
                    // which is kept and shown as Sheet1, while "Sheet1$_FilterDatabase" has
                    // "_FilterDatabase" after the '$' and is skipped as a filter range.
                    string[] arrSheetName = sSheetName.Split('$');

                    if (arrSheetName.Length > 1 && (arrSheetName[1].Contains("FilterDatabase") || arrSheetName[1].Contains("Print_Titles")))
                    {
                        continue;
                    }

                    // Skips entries whose name before the '$' holds one of these markers, in any
                    // letter case for the last two.
                    if (arrSheetName[0].Contains("DvListSource1") || arrSheetName[0].ToUpper().Contains("FILTERDATABASE") || arrSheetName[0].ToUpper().Contains("PRINT_TITLES"))
                    {
                        continue;
                    }
                    // Opens a reader only to test HasRows, so a sheet with no data rows never
                    // appears in the list; the reader is closed before the next sheet is queried
                    // on the same connection.
                    OleDbCommand oCmd = new OleDbCommand("SELECT * FROM [" + oSheetTable.Rows[i]["TABLE_NAME"].ToString() + "]", conn);
                    OleDbDataReader oDr = oCmd.ExecuteReader();
                    bool bHasRows = oDr.HasRows;
                    oDr.Close();
                    if (bHasRows == false)
                    {
                        continue;
                    }
                    // A quoted name such as "'My Sheet$'" splits into "'My Sheet" and shows as My
                    // Sheet, while the key keeps the full quoted TABLE_NAME for the bracketed
                    // query.
                    cmbSheet.Items.Add(new KeyValuePair<string, string>(oSheetTable.Rows[i]["TABLE_NAME"].ToString(), arrSheetName[0].Replace("'", "").Trim()));
                }

                this.cmbSheet.SelectedIndex = 0;
                conn.Close();

            }
            catch (InvalidOperationException)
            {
                // No message is shown on this branch; the call is made and the caller sees false.
                GVar.SetUpAccessDataBaseX64();
                return false;
            }
            catch (Exception oEx)
            {
                MsgBox.ShowInformation(oEx.Message);
                return false;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Dispose();
                }
            }

            return true;
        }
        /// <summary>
        /// Reads the whole selected sheet into a DataTable and binds it to dataGridExcel, then
        /// updates the row count, rebuilds the field combo lists, and logs the load with the
        /// sheet's display name. Returns false with a message on any exception.
        /// </summary>
        private bool LoadExcelSheet()
        {
            try
            {
                if (IsValidExcelFile() == false)
                {
                    return false;
                }

                DataTable dtable = new DataTable();
                using (OleDbConnection conn = new OleDbConnection(GMod.GetExcelConnectString(this.txtPath.Text)))
                {
                    conn.Open();

                    // SelectedValue is the pair's Key, i.e. the raw TABLE_NAME, wrapped in
                    // brackets so names with spaces or '$' work.
                    OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + (this.cmbSheet.SelectedValue.ToString()) + "]", conn);
                    OleDbDataAdapter da = new OleDbDataAdapter();
                    da.SelectCommand = cmd;

                    da.Fill(dtable);
                }

                // The DataTable is kept as ItemsSource; FillComboBoxItems reads it back from there
                // to find empty columns.
                dataGridExcel.ItemsSource = dtable;
                RefreshDataCount();
                FillComboBoxItems();

                // The first .Value unwraps the nullable pair and the second is its display name.
                string sMsg = string.Format(Properties.Resources.Str04399, (this.cmbSheet.SelectedItem as KeyValuePair<string, string>?).Value.Value);
                AddLog(sMsg);
            }
            catch (Exception oEx)
            {
                MsgBox.ShowInformation(oEx.Message);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Shows the grid's visible row count in both count boxes with thousands separators, e.g.
        /// 12345 becomes "12,345".
        /// </summary>
        private void RefreshDataCount()
        {
            if (this.dataGridExcel == null)
            {
                return;
            }

            this.txtDataCnt.Text = this.dataGridExcel.VisibleRowCount.ToString("#,##0");
            this.txtDataCnt_top.Text = this.dataGridExcel.VisibleRowCount.ToString("#,##0");
        }
        /// <summary>
        /// Gives every field combo the same list: "*" at index 0, then the header captions of grid
        /// columns 1 onward, so combo index i names grid column i. Each combo's selection is then
        /// set by SelectComboBoxItem. Combos without a Tag, or whose label equals either of two
        /// resource strings, are left untouched.
        /// </summary>
        private void FillComboBoxItems()
        {
            // One shared list instance is assigned as ItemsSource to every combo below.
            List<string> oItems = new List<string>();
            oItems.Add("*");
            for (int i = 1; i < this.dataGridExcel.Columns.Count; i++)
            {
                oItems.Add(this.dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            List<string> emptyDataColumnNames = new List<string>();
            // The empty-column list stays empty unless the checkbox is set, so SelectComboBoxItem
            // then only matches by label.
            if (this.chkNotBindingEmptyDataColumn.IsChecked == true)
            {
                // 엑셀로부터 바인딩 된 데이터 테이블을 구한다.
                DataTable dt = this.dataGridExcel.ItemsSource as DataTable;
                if(dt != null)
                {
                    // 데이터 행이 모두 비어있는 열의 열 이름을 구한다.
                    emptyDataColumnNames =
                        (from col in dt.Columns.Cast<DataColumn>()
                         where dt.AsEnumerable().All(row => row.IsNull(col) || String.IsNullOrWhiteSpace(row[col].ToString()))
                         select col.ColumnName
                        ).ToList();
                }
            }

            // 비어있지 않은 열에 대한 항목 콤보박스만 처리한다.
            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(this.fieldComboBoxes))
            {
                if (cmb.Tag == null || (cmb.Tag as ComboBoxTag).label.ToString() == Properties.Resources.Str02965 || (cmb.Tag as ComboBoxTag).label.ToString() == Properties.Resources.Str02950)
                {
                    continue;
                }

                cmb.ItemsSource = oItems;
                SelectComboBoxItem(cmb, emptyDataColumnNames);
            }

            emptyDataColumnNames.Clear();
            emptyDataColumnNames = null;
        }
        /// <summary>
        /// Selects the first item whose text equals the combo's label, or "*" (index 0) when none
        /// matches or when the label names a column found all-empty. Labels containing Str02392,
        /// Str02962 or Str02963 also match an item that contains Str05878 once that text and all
        /// spaces are removed. For example, an item "A Str05878" with the marker removed becomes
        /// "A", which matches the label "A".
        /// </summary>
        private void SelectComboBoxItem(ComboBox _cmb, List<string> _emptyDataColumnNames)
        {
            if (_cmb == null || _cmb.Tag == null)
            {
                return;
            }

            // 콤보박스에 자동 바인딩될 열 목록에 포함된 경우 빈 항목을 선택시킨다.
            if (this.chkNotBindingEmptyDataColumn.IsChecked == true && _emptyDataColumnNames.Contains((_cmb.Tag as ComboBoxTag).label))
            {
                _cmb.SelectedIndex = 0;
                return;
            }

            // The scan includes "*" at index 0, and the first match wins when several headers fit.
            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                string srcValue = _cmb.Items[i].ToString();
                string dstValue = string.Empty;
                bool flag = false;

                if (srcValue.Contains(Properties.Resources.Str05878))
                {
                    if (((ComboBoxTag)_cmb.Tag).label.Contains(Properties.Resources.Str02392)
                        || ((ComboBoxTag)_cmb.Tag).label.Contains(Properties.Resources.Str02962)
                        || ((ComboBoxTag)_cmb.Tag).label.Contains(Properties.Resources.Str02963)
                        )
                    {
                        flag = true;
                        dstValue = srcValue.Replace(Properties.Resources.Str05878, "").Replace(" ", "");
                    }
                }

                if (srcValue.Equals((_cmb.Tag as ComboBoxTag).label) || (flag && dstValue.Equals((_cmb.Tag as ComboBoxTag).label)))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }

            _cmb.SelectedIndex = 0;
        }
        /// <summary>
        /// Adds a general message with empty row and column fields, so ExcelCellSelection ignores
        /// such entries when they are chosen. The list scrolls to the new last entry.
        /// </summary>
        private void AddLog(string _message)
        {
            try
            {
                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = _message;
                log.logExcelRow = string.Empty;
                log.logExcelColumn = string.Empty;
                log.logHeaderCaption = string.Empty;
                log.logComboBoxLabel = string.Empty;

                listViewLog.Items.Add(log);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception oEx)
            {
                MsgBox.ShowInformation(oEx.Message);
            }
        }
        /// <summary>
        /// Adds an error entry that points to an Excel cell. The row is stored 1-based (_rowIndex 4
        /// is stored as "5"). The column is stored as the combo's SelectedIndex, which equals the
        /// grid column index, and that column's header is stored with it. All types except
        /// DB_UPDATE, DB_INSERT and DB_EXCEPTION read _cmb.Tag, so they need a combo. Unlisted
        /// types log an empty message.
        /// </summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null, string _sMsg = "")
        {
            try
            {
                string sMsg = string.Empty;
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        {
                            sMsg = string.Format(Properties.Resources.Str04401, (_cmb.Tag as ComboBoxTag).label);
                            break;
                        }
                    case ImportErrorType.DATA:
                        {
                            sMsg = string.Format(Properties.Resources.Str04396, (_cmb.Tag as ComboBoxTag).label);
                            break;
                        }
                    case ImportErrorType.TYPE_CASTING:
                        {
                            sMsg = string.Format(Properties.Resources.Str04400, (_cmb.Tag as ComboBoxTag).label);
                            break;
                        }
                    case ImportErrorType.DB_UPDATE:
                        {
                            sMsg = Properties.Resources.Str04427;
                            break;
                        }
                    case ImportErrorType.DB_INSERT:
                        {
                            sMsg = Properties.Resources.Str04397;
                            break;
                        }
                    case ImportErrorType.DB_EXCEPTION:
                        {
                            sMsg = _sMsg;
                            break;
                        }
                    case ImportErrorType.DECIMAL_PLACE:
                        {
                            sMsg = string.Format(Properties.Resources.Str09001, (_cmb.Tag as ComboBoxTag).label);
                            break;
                        }
                    case ImportErrorType.DUPLICATION_SL_LINE:
                        {
                            sMsg = string.Format("[자료검사 오류] 엑셀의 {0}이(가) 중복되어 있습니다.", (_cmb.Tag as ComboBoxTag).label);
                            break;
                        }
                    case ImportErrorType.DUPLICATION_SL_DB:
                        {
                            sMsg = string.Format("[자료검사 오류] 엑셀의 {0}이(가) 이미 등록되어 있습니다. 해당코드은 중복으로 등록이 되지 않습니다.", (_cmb.Tag as ComboBoxTag).label);
                            break;
                        }
                    case ImportErrorType.DUPLICATION_PT_PROD:
                        {
                            sMsg = string.Format("[자료검사 오류] 엑셀의 {0}이(가) 이미 등록되어 있습니다. 중복 데이터는 등록되지 않습니다.", (_cmb.Tag as ComboBoxTag).label);
                            break;
                        }
                    case ImportErrorType.DUPLICATION_PT_MAPPING:
                        {
                            sMsg = string.Format("[자료검사 오류] 엑셀의 {0}이(가) 이미 매핑되어 있습니다. 해당 매핑자료를 삭제 후 다시 시도하세요.", (_cmb.Tag as ComboBoxTag).label);
                            break;
                        }
                    case ImportErrorType.DUPLICATION_OPENMARKET_MAPPING:
                        {
                            sMsg = string.Format("[자료검사 오류] 엑셀의 {0}이(가) 이미 매핑되어 있습니다. 스토어상품은 중복으로 매핑될 수 없습니다.", (_cmb.Tag as ComboBoxTag).label);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

                // Exceptions while building the entry are shown in a message box and no entry is
                // added.
                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = sMsg;
                log.logExcelRow = (_rowIndex + 1).ToString();
                log.logExcelColumn = _cmb == null ? string.Empty : (_cmb as MjComboBox).SelectedIndex.ToString();
                log.logHeaderCaption = _cmb == null ? string.Empty : this.dataGridExcel.Columns[(_cmb as MjComboBox).SelectedIndex].HeaderCaption.ToString();
                log.logComboBoxLabel = _cmb == null ? string.Empty : (_cmb.Tag as ComboBoxTag).label;

                listViewLog.Items.Add(log);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception oEx)
            {
                MsgBox.ShowInformation(oEx.Message);
            }
        }
        /// <summary>
        /// Copies every log entry, or only the selected ones, to the clipboard as one ToString line
        /// per entry. Nothing happens when the log is empty.
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                StringBuilder sbLog = new StringBuilder();
                if (_isSelectAll)
                {
                    foreach (ListViewLog log in listViewLog.Items)
                    {
                        sbLog.AppendLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in listViewLog.SelectedItems)
                    {
                        sbLog.AppendLine(log.ToString());
                    }
                }
                Clipboard.SetText(sbLog.ToString());
            }
            catch (Exception oEx)
            {
                MsgBox.ShowInformation(oEx.Message);
                return;
            }
        }
        /// <summary>
        /// Writes every log entry, or only the selected ones, to a .txt file the user picks,
        /// starting in the Desktop folder. Cancelling the dialog (false or null) writes nothing.
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveFileDialog.Title = Properties.Resources.Str04402;
                saveFileDialog.DefaultExt = ".txt";
                saveFileDialog.Filter = "Text (*.txt)|*.txt;";

                bool? flag = saveFileDialog.ShowDialog();
                if (flag == false || flag == null)
                {
                    return;
                }

                // The file is opened in append mode with UTF-8, so saving to an existing file adds
                // the lines after its current content.
                StreamWriter sw = new StreamWriter(saveFileDialog.FileName, true, System.Text.Encoding.UTF8);
                if (_isSelectAll)
                {
                    foreach (ListViewLog log in listViewLog.Items)
                    {
                        sw.WriteLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in listViewLog.SelectedItems)
                    {
                        sw.WriteLine(log.ToString());
                    }
                }
                sw.Close();
            }
            catch (Exception oEx)
            {
                MsgBox.ShowInformation(oEx.Message);
                return;
            }
        }
        /// <summary>
        /// After a Yes/No confirmation whose text depends on the mode, clears the whole log or
        /// removes only the selected entries.
        /// </summary>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                if (MsgBox.ShowYesNo(_isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405) != MessageBoxResult.Yes)
                {
                    return;
                }

                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                }
                else
                {
                    // SelectedItems is copied to an array first, because removing items changes
                    // SelectedItems and enumerating it directly would fail.
                    foreach (object obj in listViewLog.SelectedItems.Cast<object>().ToArray())
                    {
                        listViewLog.Items.Remove(obj);
                    }
                }
            }
            catch (Exception oEx)
            {
                MsgBox.ShowInformation(oEx.Message);
                return;
            }
        }
        /// <summary>
        /// Moves the grid focus to the cell a log entry points at: the row is turned from 1-based
        /// to a row handle and the column index comes from the stored combo index. Entries without
        /// a row number (general messages) are ignored, and a column that can't be parsed falls
        /// back to column 0.
        /// </summary>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                if (_log.logExcelRow == string.Empty)
                {
                    return;
                }

                int row;
                if (!(int.TryParse(_log.logExcelRow, out row)))
                {
                    return;
                }

                int col;
                if (!(int.TryParse(_log.logExcelColumn, out col)))
                {
                    col = 0;
                }

                // Rejects positions beyond the grid. For example, row "5" focuses handle 4 only if
                // at least 5 rows are visible.
                if (row > this.dataGridExcel.VisibleRowCount || col > this.dataGridExcel.Columns.Count)
                {
                    return;
                }

                this.dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(row - 1);
                this.dataGridExcel.CurrentColumn = this.dataGridExcel.Columns[col];
            }
            catch (Exception oEx)
            {
                MsgBox.ShowInformation(oEx.Message);
                return;
            }
        }

        /// <summary>
        /// Runs the control checks in a fixed order and stops at the first one that fails, each
        /// showing its own message. IsValidRange sets m_fromIndex/m_toIndex as a side effect, so
        /// later steps get the range only if the file check passed first.
        /// </summary>
        private bool IsValidControls()
        {
            if (IsValidExcelFile() == false)
            {
                return false;
            }

            if (IsValidRange() == false)
            {
                return false;
            }

            if (IsValidCompareComboBox() == false)
            {
                return false;
            }

            if (IsValidBaseComboBox() == false)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Requires an existing file path and a selected sheet.
        /// </summary>
        private bool IsValidExcelFile()
        {
            if (this.txtPath.Text == null || this.txtPath.Text == string.Empty || File.Exists(this.txtPath.Text) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392);
                return false;
            }

            if (this.cmbSheet == null || this.cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04403);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Sets m_fromIndex/m_toIndex as a 1-based, inclusive row range. With the range box
        /// unchecked it covers all visible rows; otherwise the From/To values must each lie in
        /// 1..VisibleRowCount and From must not exceed To. For example, with 120 rows, From 10 and
        /// To 5 fails the last check.
        /// </summary>
        private bool IsValidRange()
        {
            if (this.chkRange.IsChecked == null || this.chkRange.IsChecked == false)
            {
                m_fromIndex = 1;
                m_toIndex = this.dataGridExcel.VisibleRowCount;
                return true;
            }

            // The editor values are cast to int, so any fraction is dropped before the bounds
            // checks.
            m_fromIndex = (int)this.txtFrom.Value;
            m_toIndex = (int)this.txtTo.Value;
            if (m_fromIndex < 1 || m_fromIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04406);
                return false;
            }
            else if (m_toIndex < 1 || m_toIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04409);
                return false;
            }
            else if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04410);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Checks that the combo used by the chosen compare mode (cmbCompare 0 to 4) is mapped,
        /// where index 0 means unmapped. Modes 1 to 4 reject an unmapped combo, mode 4 needing both
        /// name and norm. Other mode indices skip the switch.
        /// </summary>
        private bool IsValidCompareComboBox()
        {
            switch (this.cmbCompare.SelectedIndex)
            {
                case 0:
                    {
                        if (this.cmbCode1.SelectedIndex == 0)
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str05884);
                        }
                        break;
                    }
                case 1:
                    {
                        if (this.cmbPce_bcode1.SelectedIndex == 0)
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str05882);
                            return false;
                        }
                        break;
                    }
                case 2:
                    {
                        if (this.cmbCode2.SelectedIndex == 0)
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str05883);
                            return false;
                        }
                        break;
                    }
                case 3:
                    {
                        if (this.cmbName.SelectedIndex == 0)
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str05879);
                            return false;
                        }
                        break;
                    }
                case 4:
                    {
                        if (this.cmbName.SelectedIndex == 0)
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str05885);
                            return false;
                        }
                        else if (this.cmbNorm.SelectedIndex == 0)
                        {
                            MsgBox.ShowInformation(Properties.Resources.Str05881);
                            return false;
                        }
                        break;
                    }
            }

            // cmbCode1 may be mapped only in compare mode 0; mapping it under any other mode is
            // rejected.
            if (this.cmbCode1.SelectedIndex > 0 && this.cmbCompare.SelectedIndex != 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04520 + "\n" + Properties.Resources.Str04518);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Rejects a mapping where cmbName is unmapped and cmbOverwrite is at index 0. It also
        /// counts how many of categories 1 and 2 are mapped (0 to 2) and rejects when any is mapped
        /// but category 3 is not. For example, category 1 mapped, category 2 not and category 3 not
        /// gives cnt 1 and shows Str05880.
        /// </summary>
        private bool IsValidBaseComboBox()
        {
            int cnt = 0;
            if (this.cmbName.SelectedIndex == 0 && this.cmbOverwrite.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05886);
                return false;
            }

            if (this.cmbProd_cate_name1.SelectedIndex == 0)
            {
                cnt = cnt + 0;
            }
            else
            {
                cnt = cnt + 1;
            }

            if (this.cmbProd_cate_name2.SelectedIndex == 0)
            {
                cnt = cnt + 0;
            }
            else
            {
                cnt = cnt + 1;
            }

            if (cnt > 0 && this.cmbProd_cate_name3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05880);
                return false;
            }

            // With the box addon on, mapping a bowl or box name also requires mapping its pack
            // quantity.
            if (GVar.ConfigDB.AddonBoxManage2)
            {
                if (this.cmbpname_bowl.SelectedIndex > 0 && this.cmbpackqty_bowl.SelectedIndex == 0)
                {
                    MsgBox.ShowInformation("[신박스]내품수량(볼)이 선택되지 않았습니다.", Properties.Resources.Str01055);
                    return false;
                }

                if (this.cmbpname_box.SelectedIndex > 0 && this.cmbpackqty_box.SelectedIndex == 0)
                {
                    MsgBox.ShowInformation("[신박스]내품수량(박스)이 선택되지 않았습니다.", Properties.Resources.Str01055);
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Builds m_dtImport, then runs the data checks. A failure in MakeDataTable or
        /// IsValidBaseData stops at once. Every later check runs even after an earlier one fails,
        /// so all their errors are logged in one pass and the result is false if any failed. The
        /// addon checks run only when their config flag is on.
        /// </summary>
        private bool IsValidExcelData()
        {
            if (MakeDataTable() == false)
            {
                return false;
            }

            if (IsValidBaseData() == false)
            {
                return false;
            }

            bool result = true;

            if (IsValidStockData() == false)
            {
                result = false;
            }

            if (IsValidMutilPriceData() == false)
            {
                result = false;
            }

            if (IsValidCategoryData() == false)
            {
                result = false;
            }

            if (IsValidCompareData() == false)
            {
                result = false;
            }

            if (IsValidForeignKeyData() == false)
            {
                result = false;
            }

            if (IsValidEtcData() == false)
            {
                result = false;
            }

            if (IsValidDataType() == false)
            {
                result = false;
            }

            if (IsValidEtc() == false)
            {
                result = false;
            }

            if (GVar.ConfigDB.AddonShopLinker)
            {
                if (IsValidShopLinker() == false)
                {
                    result = false;
                }
            }

            if (GVar.ConfigDB.AddonPlayAuto)
            {
                if (IsValidPlayAuto() == false)
                {
                    result = false;
                }
            }

            if (GVar.ConfigDB.AddonCafe24)
            {
                if(IsValidCafe24() == false)
                {
                    result = false;
                }
            }

            if (GVar.ConfigDB.AddonMjOpenMarket)
            {
                if (IsValidOpenMarket() == false)
                {
                    result = false;
                }
            }
            
            return result;
        }
        /// <summary>
        /// Loads m_dtImport through m_dbObject with the "-1" argument and adds the extra columns
        /// that the image option and each enabled addon need, so later steps can write them. It
        /// then requests one new row per selected Excel row from GetNewRow and gives it fixed
        /// defaults for stock management, tax and account codes.
        /// </summary>
        private bool MakeDataTable()
        {
            if (m_dbObject.LoadDataTable(out m_dtImport, "-1") == false)
            {
                return false;
            }

            if (m_bImageFtp)
            {
                m_dtImport.Columns.Add("pic1_change", typeof(int));
                m_dtImport.Columns.Add("pic2_change", typeof(int));
                m_dtImport.Columns.Add("pic3_change", typeof(int));
                m_dtImport.Columns.Add("pic4_change", typeof(int));
                m_dtImport.Columns.Add("pic5_change", typeof(int));
                m_dtImport.Columns.Add("pic6_change", typeof(int));

                m_dtImport.Columns.Add("pic1_back", typeof(string));
                m_dtImport.Columns.Add("pic2_back", typeof(string));
                m_dtImport.Columns.Add("pic3_back", typeof(string));
                m_dtImport.Columns.Add("pic4_back", typeof(string));
                m_dtImport.Columns.Add("pic5_back", typeof(string));
                m_dtImport.Columns.Add("pic6_back", typeof(string));
            }

            if (GVar.ConfigDB.AddonBoxManage2)
            {
                m_dtImport.Columns.Add("pname_bowl", typeof(string));
                m_dtImport.Columns.Add("pnorm_bowl", typeof(string));
                m_dtImport.Columns.Add("unit_bowl", typeof(string));
                m_dtImport.Columns.Add("packqty_bowl", typeof(double));
                m_dtImport.Columns.Add("saleprice_bowl", typeof(double));
                m_dtImport.Columns.Add("buyprice_bowl", typeof(double));
                m_dtImport.Columns.Add("barcode_bowl", typeof(string));
                m_dtImport.Columns.Add("pname_box", typeof(string));
                m_dtImport.Columns.Add("pnorm_box", typeof(string));
                m_dtImport.Columns.Add("unit_box", typeof(string));
                m_dtImport.Columns.Add("packqty_box", typeof(double));
                m_dtImport.Columns.Add("saleprice_box", typeof(double));
                m_dtImport.Columns.Add("buyprice_box", typeof(double));
                m_dtImport.Columns.Add("barcode_box", typeof(string));
            }

            if (GVar.ConfigDB.AddonShopManage)
            {
                #region add columns
                m_dtImport.Columns.Add("p_min_buy", typeof(double));
                m_dtImport.Columns.Add("p_max_buy", typeof(double));
                m_dtImport.Columns.Add("marketprice", typeof(double));
                m_dtImport.Columns.Add("p_deli_type", typeof(string));
                m_dtImport.Columns.Add("multi_keyword", typeof(string));
                m_dtImport.Columns.Add("p_bigo", typeof(string));
                m_dtImport.Columns.Add("p_origin", typeof(string));
                m_dtImport.Columns.Add("p_soldout", typeof(int));
                m_dtImport.Columns.Add("p_use", typeof(int));
                #endregion
            }

            if (GVar.ConfigDB.AddonMjOpenMarket)
            {
                #region add columns
                m_dtImport.Columns.Add("naver_om_pcode", typeof(string));
                m_dtImport.Columns.Add("naver_om_opcode", typeof(string));
                m_dtImport.Columns.Add("11st_om_pcode", typeof(string));
                m_dtImport.Columns.Add("11st_om_opcode", typeof(string));
                m_dtImport.Columns.Add("coupang_om_pcode", typeof(string));
                m_dtImport.Columns.Add("coupang_om_opcode", typeof(string));
                #endregion
            }

            if (GVar.ConfigDB.AddonCafe24)
            {
                #region add columns
                m_dtImport.Columns.Add("c24_shop_no", typeof(string));
                m_dtImport.Columns.Add("c24_prod_code", typeof(string));
                m_dtImport.Columns.Add("c24_opt_code", typeof(string));
                #endregion
            }

            // Inclusive bounds: a range of 10 to 15 makes 6 rows.
            for (int k = m_fromIndex; k <= m_toIndex; k++)
            {
                DataRow dr = m_dbObject.GetNewRow(m_dtImport);
                dr["stock_mng_yn"] = 1;
                dr["tax_yn"] = 1;
                dr["acnt_code_sale"] = "40100";
                dr["acnt_code_buy"] = "14600";
                dr["acnt_tax_non"] = 0;
            }

            return true;
        }
        /// <summary>
        /// Logs an entry, typed DUPLICATION with cmbName, for each row in the range whose mapped
        /// name cell is blank after trimming trailing spaces. It keeps scanning, so every such row
        /// is logged.
        /// </summary>
        private bool IsValidBaseData()
        {
            bool result = true;
            // Turns the 1-based range into grid row handles: 1..3 becomes i = 0, 1, 2, and AddLog
            // stores i + 1 again.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {

                // The grid column index is cmbName.SelectedIndex, because combo item i names grid
                // column i.
                if (this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbName.SelectedIndex]).ToString().TrimEnd().Equals(string.Empty) == true)
                {
                    result = false;
                    AddLog(ImportErrorType.DUPLICATION, i, this.cmbName);
                }
            }

            return result;
        }
    }
}
