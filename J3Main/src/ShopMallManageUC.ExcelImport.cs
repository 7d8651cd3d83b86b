/*
 * Imports tracking numbers from a spreadsheet into order records and keeps a log of the run.
 * InitExcelSheet lists the workbook's non-empty sheets. LoadExcelSheet binds the chosen sheet to
 * dataGridExcel and rebuilds the column pickers from its headers. btnImport_Click then runs
 * IsValidControls, IsValidExcelData and DataImport, in that order. IsValidRange stores the 1-based
 * inclusive row range in m_fromIndex and m_toIndex for the later stages, and
 * m_dtTable_InvoiceExcel_Import maps sheet column captions (invoice_key) to database columns
 * (invoice_col) to build each row's WHERE clause. Every stage reports through listViewLog, whose
 * entries can be jumped to, copied, saved or deleted.
 */
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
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
    /// ShopMallManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ShopMallManageUC
    {
        #region Method _ AddLog : 로그 추가하기
        /// <summary>
        /// 로그를 추가합니다.(로그 메시지를 리스트)
        /// </summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, string _CmbName, string _sMsg = "")
        {
            // The message is built from the error type. A type not listed in the switch leaves the
            // message empty but still adds an entry. _sMsg is used only by TRANS, and _CmbName
            // fills the placeholder of the other types.
            try
            {
                string _message = string.Empty;

                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        _message = string.Format(Properties.Resources.Str04401, _CmbName);
                        break;
                    case ImportErrorType.DATA:
                        _message = string.Format(Properties.Resources.Str04396, _CmbName);
                        break;
                    case ImportErrorType.DELV:
                        _message = string.Format("[자료검사 오류] {0} 택배사 코드를 찾을수 없습니다.", _CmbName);
                        break;
                    case ImportErrorType.GAP:
                        _message = string.Format("[자료검사 오류] 엑셀의 {0}이(가) 비어있습니다.", _CmbName);
                        break;
                    case ImportErrorType.TRANS:
                        _message = "[송장전송 오류] " + _sMsg;
                        break;
                }

                ListViewLog _log        = new ListViewLog();
                _log.logDateTime        = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _log.logMessage         = _message;
                // _rowIndex is a zero-based grid row, so the stored row is 1-based: index 4 is
                // shown as 5. ExcelCellSelection subtracts the 1 again when jumping back to the
                // cell.
                _log.logExcelRow        = (_rowIndex + 1).ToString();

                this.listViewLog.Items.Add(_log);
                // Scrolls to the newest entry so that during a long validation run the latest
                // error stays visible.
                this.listViewLog.ScrollIntoView(this.listViewLog.Items.GetItemAt(this.listViewLog.Items.Count - 1));
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        #endregion

        //그리드 가져오기 설정
        #region Method _ InitExcelSheet : 엑셀 시트목록 초기화
        /// <summary>
        /// 엑셀 시트목록을 초기화 합니다.
        /// </summary>
        private bool InitExcelSheet()
        {
            // Declared outside the try so that the finally block can dispose it on every exit
            // path, including the early returns.
            OleDbConnection oConn = null;
            DataTable       dtSheets;

            try
            {
                //엑셀 파일 유효성 체크
                if (this.txtPath.Text == null || this.txtPath.Text == string.Empty || !File.Exists(this.txtPath.Text))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04392);
                    return false;
                }

                // The connection string for the file comes from GMod.GetExcelConnectString. Open
                // is where a missing OleDb provider surfaces as an InvalidOperationException,
                // which the first catch handles.
                oConn = new OleDbConnection(GMod.GetExcelConnectString(this.txtPath.Text));

                //엑셀 연결
                oConn.Open();

                //엑셀 시트 추출
                dtSheets = oConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                // Without a schema table no sheet can be listed, so the method reports failure and
                // leaves cmbSheet untouched.
                if (dtSheets == null)
                {
                    oConn.Close();
                    MsgBox.ShowInformation(Properties.Resources.Str04391);
                    return false;
                }

                //콤보박스 초기화
                this.cmbSheet.Items.Clear();
                // Items are KeyValuePair entries. Key keeps the raw table name needed in the
                // SELECT, and Value is the cleaned name shown to the user. LoadExcelSheet queries
                // with SelectedValue, which is the Key.
                this.cmbSheet.DisplayMemberPath  = "Value";
                this.cmbSheet.SelectedValuePath  = "Key";

                //엑셀 시트중에서 FilterDatabase, Print_Titles 및 빈 시트는 표시하지 않음
                for (int i = 0; i < dtSheets.Rows.Count; i++)
                {
                    // Splitting on '$' separates the sheet name from any suffix. 'Sheet1$' gives
                    // [Sheet1, empty] and is kept. 'Sheet1$_FilterDatabase' has FilterDatabase in
                    // its second part and is skipped.
                    string[] arrSheetName = dtSheets.Rows[i]["TABLE_NAME"].ToString().Split('$');
                    if (arrSheetName.Length > 1)
                    {
                        if (arrSheetName[1].Contains("FilterDatabase") || arrSheetName[1].Contains("Print_Titles"))
                        {
                            continue;
                        }
                    }

                    // A name whose first part contains DvListSource1 is also left out.
                    if (arrSheetName[0].Contains("DvListSource1"))
                        continue;

                    // Opens a reader on the whole sheet only to test HasRows, and closes it at
                    // once so the shared connection is free for the next sheet's command. Sheets
                    // with no data rows never reach the combo box.
                    OleDbDataReader oReader = new OleDbCommand("SELECT * FROM [" + dtSheets.Rows[i]["TABLE_NAME"].ToString() + "]", oConn).ExecuteReader();
                    bool bHasRows = oReader.HasRows;
                    oReader.Close();
                    if(bHasRows)
                    {
                        // The display text drops the single quotes around quoted sheet names. A
                        // table name of 'My Sheet$' splits into 'My Sheet and ', and is shown as
                        // My Sheet, while the key stays quoted for the query.
                        this.cmbSheet.Items.Add(new KeyValuePair<string, string>(dtSheets.Rows[i]["TABLE_NAME"].ToString(), arrSheetName[0].Replace("'", "").Trim()));
                    }
                }

                // Preselects the first listed sheet so that LoadExcelSheet can run without an
                // extra choice.
                this.cmbSheet.SelectedIndex = 0;

                oConn.Close();
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException, which OleDb raises for example when the provider
                // in the connection string is not registered, is passed to
                // GVar.SetUpAccessDataBaseX64 without a message box, and the caller gets false.
                GVar.SetUpAccessDataBaseX64();
                return false;
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            finally
            {
                // Dispose runs after Close and on the exception paths too, so the file is released
                // whichever way the method leaves.
                if (oConn != null)
                {
                    oConn.Dispose();
                }
            }

            return true;
        }
        #endregion

        #region Method _ LoadExcelSheet : 엑셀 시트 데이터 로딩
        /// <summary>
        /// 엑셀  시트 데이터를 로딩합니다.
        /// </summary>
        private bool LoadExcelSheet()
        {
            // Reads the whole selected sheet into a new DataTable, rebinds the grid and rebuilds
            // every column picker. Any earlier mapping selections are replaced by matches against
            // the new headers.
            try
            {
                //엑셀 시트선택 유효성 체크
                if (!IsValidExcelFile())
                {
                    return false;
                }

                DataTable loadDataTable = new DataTable();
                // The using blocks close the connection before the grid is bound, because the
                // filled DataTable no longer needs it.
                using (OleDbConnection oConn = new OleDbConnection(GMod.GetExcelConnectString(this.txtPath.Text)))
                using (OleDbCommand oCmd = new OleDbCommand("SELECT * FROM [" + this.cmbSheet.SelectedValue.ToString() + "]", oConn))
                using (OleDbDataAdapter oDa = new OleDbDataAdapter())
                {
                    oConn.Open();

                    oDa.SelectCommand = oCmd;

                    oDa.Fill(loadDataTable);
                }

                this.dataGridExcel.ItemsSource = loadDataTable;

                RefreshDataCount();

                // Must follow the ItemsSource assignment, because the picker lists are built from
                // dataGridExcel.Columns, which now reflect this sheet's headers.
                FillComboBoxItems();

                // Logs the display name (Value) of the sheet, not the raw table name used in the
                // query.
                string _message = string.Format(Properties.Resources.Str04399, (((KeyValuePair<string, string>)this.cmbSheet.SelectedItem).Value.ToString()));

                // 로그 메시지 추가 : 선택된 엑셀 시트의 정보를 로그 메시지로 추가합니다.
                AddLog(_message);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }
        #endregion

        #region [EVENT]

        #region Method _ InitComboBox : 콤보박스 초기화
        /// <summary>
        /// 콤보박스를 초기화 합니다.
        /// </summary>
        private void InitComboBox()
        {
            // Only the field pickers' tags are set here. Their item lists are filled later, after
            // a sheet is loaded.
            InitComboBox_Main();
        }
        /// <summary>
        /// 필드정보 콤보박스를 초기화합니다.
        /// </summary>
        private void InitComboBox_Main()
        {
            try
            {
                // The tag's label is the text of lblInvoiceNum, and SelectComboBoxItem later
                // preselects a sheet column whose caption equals this text. Only tagged combo
                // boxes under fieldComboBoxes receive items at all.
                this.cmbInvoiceNum.Tag = new ComboBoxTag(this.lblInvoiceNum.Content.ToString(), "tracking_number");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return;
            }
        }
        #endregion

        #region Method _ FillComboBoxItems : 콤보박스 옵션값(항목) 채우기
        /// <summary>
        /// 콤보박스 옵션값(항목)을 채웁니다.
        /// </summary>
        private void FillComboBoxItems()
        {
            //필드정보 콤보박스 구성하기
            FillComboBoxItems_Main();

            //엑셀가져오기 설정 콤보박스 구성하기
            FillComboBoxItems_Grid();
        }
        /// <summary>
        /// 필드정보 콤보박스 옵션값(항목)을 채웁니다.
        /// </summary>
        private void FillComboBoxItems_Main()
        {
            //콤보박스에 옵션값 추가
            List<string> _List = new List<string>();

            // '*' at index 0 means not mapped, and the loop starts at column 1, so list index j is
            // grid column j. For this reason IsValidBaseData and DataImport use
            // cmbInvoiceNum.SelectedIndex directly as a column index, and IsValidOrdComboBox
            // rejects index 0.
            _List.Add("*");

            for (int i = 1; i < this.dataGridExcel.Columns.Count; i++)
            {
                _List.Add(this.dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            //Combo Box 채우기
            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(this.fieldComboBoxes))
            {
                if ((ComboBoxTag)cmb.Tag != null)
                {
                    // All tagged combo boxes share the same list instance, and each then gets its
                    // own default selection.
                    cmb.ItemsSource = _List;
                    SelectComboBoxItem(cmb);
                }
            }
        }
        /// <summary>
        /// 엑셀가져오기 설정 콤보박스 옵션값(항목)을 채웁니다.
        /// </summary>
        private void FillComboBoxItems_Grid()
        {
            //콤보박스에 옵션값 추가
            List<string> _List = new List<string>();

            // Uses the same layout as FillComboBoxItems_Main: '*' first, then the caption of every
            // grid column after the first.
            _List.Add("*");

            for (int i = 1; i < this.dataGridExcel.Columns.Count; i++)
            {
                _List.Add(this.dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            //콤보박스 초기화
            this.cmbColinvoice_key.ItemsSource = null;
            this.cmbColinvoice_key.ItemsSource = _List;

            //가져오기설정 있는 경우
            if (_List.Count > 0)
            {
                // The list always holds at least '*', so the mapping rows are re-matched against
                // the new headers on every load.
                SelectGridComboBoxItem(_List);
            }
        }
        /// <summary>
        /// 선택 가능한 항목을 선택합니다.
        /// </summary>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null)
                return;

            // Picks the first item whose text equals the tag's label. With no match, the combo box
            // falls back to index 0, the '*' placeholder.
            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                if (_cmb.Items[i].ToString().Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }
            _cmb.SelectedIndex = 0;
        }
        /// <summary>
        /// 선택 가능한 항목을 설정/선택합니다.
        /// </summary>
        private void SelectGridComboBoxItem(List<string> _List)
        {
            // Every mapping row is reset to '*' first, so a column that vanished with the new
            // sheet cannot keep an old selection. IsValidOrdComboBox then blocks the import while
            // any row is still '*'.
            for (int i = 0; i < m_dtTable_InvoiceExcel_Import.Rows.Count; i++)
            {
                DataRow _row = m_dtTable_InvoiceExcel_Import.Rows[i];

                //초기화
                _row["invoice_key"]    = "*";

                //선택 가능한 항목을 선택합니다.
                for (int j = 0; j < _List.Count; j++)
                {
                    string _sTemp = _List[j].ToString();
                    // Compares each caption with the stored invoice_colname. A DBNull or
                    // non-matching value leaves the row at '*'.
                    if (_sTemp.Equals(_row["invoice_colname"]))
                    {
                        _row["invoice_key"] = _sTemp;
                    }
                }
            }
        }
        #endregion

        #region Event _ listViewLog_KeyDown, listViewLog_MouseDoubleClick : 로그 위치 이동/복사/저장/삭제 키다운/더블클릭 이벤트
        /// <summary>
        /// 로그 리스트의 키다운 이벤트 입니다.
        /// </summary>
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter jumps to the logged cell. The Ctrl shortcuts and Delete pass false, so they
            // act only on the selected entries, while the toolbar buttons pass true for all
            // entries. Modifiers must equal Control exactly, so Ctrl+Shift+C does nothing.
            switch (e.Key)
            {
                case Key.Return:
                    ExcelCellSelection((ListViewLog)this.listViewLog.SelectedItem);
                    break;
                //로그 전체 선택하기
                case Key.A:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)     //Key.A + Key.Control
                    {
                        this.listViewLog.SelectAll();
                    }
                    break;
                //로그 전체/선택 항목 복사하기
                case Key.C:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)     //Key.C + Key.Control
                    {
                        CopyLog(false);
                    }
                    break;
                //로그파일 저장하기
                case Key.S:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)     //Key.S + Key.Control
                    {
                        SaveLog(false);
                    }
                    break;
                //로그 전체/선택 항목 삭제하기
                case Key.Delete :
                    {
                        // Delete needs no modifier, and DeleteLog still asks for confirmation.
                        DeleteLog(false);
                    }
                    break;
            }
        }
        /// <summary>
        /// 로그 리스트의 더블클릭 이벤트 입니다.
        /// </summary>
        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The DataContext of the clicked element is a log entry only when the click lands on
            // an item. Clicks on empty space give a null or other DataContext and are ignored.
            ListViewLog _log = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;

            if (_log != null)
                ExcelCellSelection(_log);
        }
        #endregion

        #region Event _ contextMenu_MenuItem_Click : 로그 복사/저장/삭제(전체,선택) 클릭 이벤트
        /// <summary>
        /// Context-menu actions work on the current selection (false), the same as the keyboard
        /// shortcuts.
        /// </summary>
        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(false);
        }
        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(false);
        }
        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(false);
        }
        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.listViewLog.SelectAll();
        }
        #endregion

        #region Event _ btnCopy_Click, btnSave_Click, btnDelete_Click : 로그 복사/저장/삭제(전체) 클릭 이벤트
        /// <summary>
        /// Toolbar buttons pass true and act on every log entry, whatever is selected.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(true);
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(true);
        }
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(true);
        }
        #endregion

        #region Method _ ExcelCellSelection : 엑셀 해당 셀 이동
        /// <summary>
        /// 엑셀 항목 위치를 이동합니다.
        /// </summary>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                // An entry with an empty or non-numeric row number cannot be located and is
                // skipped.
                if (_log.logExcelRow == string.Empty)
                    return;

                int iRow;
                if (!Int32.TryParse(_log.logExcelRow, out iRow))
                    return;

                int iColumn;
                // A missing column number falls back to column 0, so an entry that has only a row
                // lands on that row's first column.
                if (!Int32.TryParse(_log.logExcelColumn, out iColumn))
                    iColumn = 0;

                if (iRow > this.dataGridExcel.VisibleRowCount
                    || iColumn > this.dataGridExcel.Columns.Count)
                    return;

                // The logged row is 1-based (see AddLog) and the focused handle is zero-based, so
                // a logged 5 focuses handle 4.
                this.dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(iRow - 1);
                this.dataGridExcel.CurrentColumn = this.dataGridExcel.Columns[iColumn];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        #endregion

        #region Method _ SaveLog : 파일 저장
        /// <summary>
        /// 로그를 파일로 저장합니다.
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (this.listViewLog.Items.Count < 1)
                    return;

                Microsoft.Win32.SaveFileDialog saveDialog = new Microsoft.Win32.SaveFileDialog();
                saveDialog.InitialDirectory             = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveDialog.Title                        = Properties.Resources.Str04402;
                saveDialog.DefaultExt                   = ".txt";
                saveDialog.Filter                       = "Text (*.txt)|*.txt;";
                if (saveDialog.ShowDialog() != true)
                    return;

                // The file is opened in append mode with UTF-8, so saving onto an existing file
                // adds the entries after its current contents instead of replacing them.
                StreamWriter sw = new StreamWriter(saveDialog.FileName, true, Encoding.UTF8);

                // true writes every entry, and false writes only the selected ones. Each line is
                // the entry's ToString text.
                if (_isSelectAll)       //로그 전체 항목 저장하기
                {
                    foreach (ListViewLog _log in this.listViewLog.Items)
                    {
                        sw.WriteLine(_log.ToString());
                    }
                }
                else                    //로그 선택 항목 저장하기
                {
                    foreach (ListViewLog _log in this.listViewLog.SelectedItems)
                    {
                        sw.WriteLine(_log.ToString());
                    }
                }
                sw.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        #endregion

        #region Method _ DeleteLog : 로그 정보 삭제
        /// <summary>
        /// 로그 정보를 삭제합니다.
        /// </summary>
        private void DeleteLog(bool _isSelectAll)
        {
            // Returns without asking when the log is empty. Otherwise the confirmation text
            // depends on whether all entries or only the selected ones are removed, and any answer
            // other than Yes leaves the log unchanged.
            try
            {
                // 리스트에 로그 메시지가 없을 경우 Skip
                if (this.listViewLog.Items.Count < 1)
                    return;

                // 로그 삭제전 예 / 아니오 메시지 보여주기
                if (MsgBox.ShowYesNo(_isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405) != MessageBoxResult.Yes)
                    return;

                if (_isSelectAll)       //로그 정보 리스트에 추가된 항목 모두 삭제
                {
                    this.listViewLog.Items.Clear();
                }
                else                    //로그 정보 리스트에 선택된 항목 삭제
                {
                    // Copies the selection to an array first, because removing items from Items
                    // also changes SelectedItems and would break the enumeration.
                    foreach (var item in this.listViewLog.SelectedItems.Cast<object>().ToArray())
                    {
                        this.listViewLog.Items.Remove(item);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        #endregion

        #region Method _ CopyLog : 로그 복사하기
        /// <summary>
        /// 로그를 클립보드에 저장합니다.
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (this.listViewLog.Items.Count < 1)
                    return;

                StringBuilder _logs = new StringBuilder();

                // Each entry is rendered by ListViewLog.ToString, one per line, in the same format
                // SaveLog writes to file.
                if (_isSelectAll)       //로그 전체 항목 저장하기
                {
                    foreach (ListViewLog _log in this.listViewLog.Items)
                    {
                        _logs.AppendLine(_log.ToString());
                    }
                }
                else                    //로그 선택 항목 저장하기
                {
                    foreach (ListViewLog _log in this.listViewLog.SelectedItems)
                    {
                        _logs.AppendLine(_log.ToString());
                    }
                }

                Clipboard.SetText(_logs.ToString());  
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        #endregion

        #region Method _ ChangeBold : 글자 굵게 표시하기
        /// <summary>
        /// 글자 굵게 표시합니다.
        /// </summary>
        private void ChangeBold(bool _bTrue)
        {
            // Only the weight of lblInvoiceNum changes: true makes it bold, and false restores
            // normal weight.
            if (_bTrue)
            {
                this.lblInvoiceNum.FontWeight   = System.Windows.FontWeights.Bold;
            }
            else
            {
                this.lblInvoiceNum.FontWeight   = System.Windows.FontWeights.Normal;
            }
        }
        #endregion

        #region Event _ btnImport_Click : 실행하기 클릭 이벤트
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is set first, so every exit path below resets it to Arrow itself.
            this.Cursor = Cursors.Wait;

            // 설정값 유효성 체크
            if (!IsValidControls())
            {
                this.Cursor = Cursors.Arrow;
                return;
            }

            // IsValidControls has just filled m_fromIndex and m_toIndex, so the confirmation shows
            // the real range: rows 3 to 10 are reported as 8 rows.
            if (MsgBox.ShowYesNo(string.Format(@"[{0}]행부터 [{1}]행까지 총[{2}]행에 송장번호를 등록하시겠습니까?", m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1)) != MessageBoxResult.Yes)
            {
                this.Cursor = Cursors.Arrow;
                return;
            }

            // 로그 메시지 추가 : 하나씩 출력
            AddLog(Properties.Resources.Str04390);

            //단계 1 : 엑셀 하나씩 자료검사
            if (!IsValidExcelData())
            {
                this.Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04388);
                MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }
            // The same closing message for the data check is logged whether the check passed or
            // failed.
            AddLog(Properties.Resources.Str04388);

            AddLog(Properties.Resources.Str04395);

            //단계 2 : 엑셀 한줄씩 송장등록
            if (!DataImport())
            {
                this.Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04386);
                MsgBox.ShowInformation(Properties.Resources.Str04394, GMod.GetApplicationProductName());
            }

            // Reached after a failed import too, so the final log line is written whenever
            // validation passed.
            this.Cursor = Cursors.Arrow;
            AddLog(Properties.Resources.Str04389);
        }
        #endregion

        #region Event _ IsValidControls : 설정값 유효성 체크
        /// <summary>
        /// 설정값 유효성 체크를 합니다.
        /// </summary>
        private bool IsValidControls()
        {
            //단계 0 : 필요한 값들의 유효성 체크
            if (!IsValidExcelFile())
            {
                return false;
            }

            // IsValidRange runs only after the file check passes. It is the step that sets
            // m_fromIndex and m_toIndex, which the confirmation, IsValidBaseData and DataImport
            // all read.
            if (!IsValidRange())
            {
                return false;
            }

            if (!IsValidOrdComboBox())
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 엑셀 파일/시트를 체크 합니다.
        /// </summary>
        private bool IsValidExcelFile()
        {
            //엑셀 파일명 미선택
            if (this.txtPath.Text == null || this.txtPath.Text == string.Empty || !File.Exists(this.txtPath.Text)) 
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392);
                return false;
            }

            //엑셀 시트 미선택
            if(this.cmbSheet == null || this.cmbSheet.SelectedItem == null)
            {
                // A file can exist while cmbSheet holds no sheet, for example when InitExcelSheet
                // failed, so both checks are needed.
                MsgBox.ShowInformation(Properties.Resources.Str04403);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 엑셀 파일 시작/종료값 체크 합니다.
        /// </summary>
        private bool IsValidRange()
        {
            if(this.chkRange.IsChecked == null || this.chkRange.IsChecked == false)
            {
                // Without a range, the whole grid is used: rows 1 through VisibleRowCount, both
                // 1-based and inclusive.
                m_fromIndex   = 1;
                m_toIndex     = this.dataGridExcel.VisibleRowCount;

                return true;
            }

            // Values are truncated to int. Each must lie in 1..VisibleRowCount, and from must not
            // exceed to. With 50 rows, 5 to 60 fails the second check and 20 to 10 fails the
            // third.
            m_fromIndex  = (int)this.txtFrom.Value;
            m_toIndex    = (int)this.txtTo.Value;

            //데이터 참조 범위 체크
            if (m_fromIndex < 1 || m_fromIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04406);
                return false;
            }

            //데이터 참조 범위 체크
            if (m_toIndex < 1 || m_toIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04409);
                return false;
            }

            //데이터 참조 범위 체크
            if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04410);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 콤보박스 선택 체크 합니다.
        /// </summary>
        private bool IsValidOrdComboBox()
        {
            bool isValid = true;

            // A SelectedValue of -1 means no courier is chosen, as the message says.
            if (this.cmbDelivery_type_ImPort.SelectedValue.ToString() == "-1")
            {
                MsgBox.ShowInformation("택배사를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            // A missing mapping table and an empty one get the same message, since in either case
            // no WHERE clause could be built.
            if (m_dtTable_InvoiceExcel_Import == null)
            {
                MessageBox.Show("선택한 택배사의 가져오기 항목이 지정되지 않았습니다.\n\n가져오기 항목을 먼저 설정하여 주십시오.", "확인");
                return false;
            }

            if (m_dtTable_InvoiceExcel_Import.Rows.Count == 0)
            {
                MessageBox.Show("선택한 택배사의 가져오기 항목이 지정되지 않았습니다.\n\n가져오기 항목을 먼저 설정하여 주십시오.", "확인");
                return false;
            }

            // Index 0 is the '*' placeholder (see FillComboBoxItems_Main), so the tracking number
            // must come from a real sheet column.
            if (cmbInvoiceNum.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("송장번호는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbInvoiceNum.Focus();
                return false;
            }

            // Any mapping row left at '*' stops the import, so every configured database column
            // must be matched to a sheet column.
            for (int i = 0; i < m_dtTable_InvoiceExcel_Import.Rows.Count; i++)
            {
                if (m_dtTable_InvoiceExcel_Import.Rows[i]["invoice_key"].ToString() == "*")
                {
                    isValid = false;
                    break;
                }
            }

            if (!isValid)
            {
                MsgBox.ShowInformation("매핑필드는 \n\n[ * ]이 아닌 다른 필드를 선택하셔야 합니다.");
                return false;
            }

            return isValid;
        }
        #endregion

        #region Method _ IsValidExcelData : 엑셀데이터 유효성체크
        /// <summary>
        /// 엑셀데이터 유효성체크
        /// </summary>
        private bool IsValidExcelData()
        {
            //엑셀 자료 검사하기(필드명 참조)
            if (!IsValidBaseData())
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 필드정보 내부의 엑셀 자료 참조 여부를 체크합니다.
        /// </summary>
        private bool IsValidBaseData()
        {
            bool      _bResult  = true;

            // Walks the chosen range in zero-based grid rows, so a range of 3 to 5 checks rows 2,
            // 3 and 4. Errors do not stop the loop, so every blank cell in the range is logged
            // before the method returns false.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                for (int j = 0; j < m_dtTable_InvoiceExcel_Import.Rows.Count; j++)
                {
                    DataRow _row = m_dtTable_InvoiceExcel_Import.Rows[j];
                    #region 가져오기 항목에서 빈 자료체크
                    // Skips mapping rows still at '*' and captions that name no grid column. Cells
                    // are trimmed only at the end, so a value made of spaces counts as blank.
                    if (_row["invoice_key"].ToString() != "*" && this.dataGridExcel.Columns[_row["invoice_key"].ToString()] != null)
                    {
                        if (this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[_row["invoice_key"].ToString()]).ToString().TrimEnd().Equals(string.Empty))
                        {
                            _bResult = false;
                            AddLog(ImportErrorType.GAP, i, _row["invoice_key"].ToString());
                        }
                    }
                    #endregion
                }
                // The tracking number column is checked on every row as well, using the picker
                // index as the column index.
                if (this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbInvoiceNum.SelectedIndex]).ToString().TrimEnd().Equals(string.Empty))
                {
                    _bResult = false;
                    AddLog(ImportErrorType.GAP, i, cmbInvoiceNum);
                }
            }

            return _bResult;
        }
        #endregion

        #region Method _ DataImport : 데이터 가져오기
        /// <summary>
        /// 쿼리 문자열 값의 특수문자를 이스케이프합니다.
        /// </summary>
        private static string EscapeSqlValue(string _sValue)
        {
            // Null and empty strings are returned unchanged.
            if (string.IsNullOrEmpty(_sValue))
                return _sValue;

            // Doubles backslashes and single quotes so the value stays inside its single-quoted
            // literal. O'Brien becomes O''Brien, and a\b becomes a\\b.
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }
        /// <summary>
        /// 데이터 가져오기
        /// </summary>
        private bool DataImport()
        {
            string sWhere            = string.Empty;        // 주문번호 찾기 Where문
            string sChk              = string.Empty;
            string sOrgDeliverCD     = string.Empty;        // 택배사
            string sDeliverCD        = string.Empty;        // 오류 메시지
            string sInvoice          = string.Empty;        // 송장번호
            int iCntSum              = 0;
            int iCnt                 = 0;

            // iFromIndex is the zero-based first row, and iToIndex is the number of rows, used as
            // the progress maximum. A range of 3 to 10 gives iFromIndex 2 and 8 steps.
            int iFromIndex           = (m_fromIndex - 1);
            double iToIndex          = (m_toIndex - iFromIndex);

            Dictionary<string, string> _dicLog = new Dictionary<string, string>();

            MjWpfForms.ProgressDialog progressDialog = new MjWpfForms.ProgressDialog();
            progressDialog.Show(this.Owner, "송장등록하기...", iToIndex);

            // DataImport_Det compares the courier's display text, not its code, with deli_company.
            sOrgDeliverCD   = this.cmbDelivery_type_ImPort.Text;

            // 한 줄씩 반복
            for (int i = iFromIndex; i < m_toIndex; i++)
            {
                // The tracking number is read as text from the column chosen in cmbInvoiceNum.
                // IsValidBaseData has already rejected blanks.
                sInvoice = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbInvoiceNum.SelectedIndex]).ToString();

                // 텍스트 박스의 필드에 따른 쿼리문 셋팅
                sWhere = " 1 = 1";

                // The clause starts from ' 1 = 1' so that each mapping can append ' AND col =
                // 'value''. One mapping of b.od_id to a cell holding A100 gives ' 1 = 1 AND
                // b.od_id = 'A100''. The aliases a and b match the tables in DataImport_Det's
                // query.
                for (int k = 0; k < m_dtTable_InvoiceExcel_Import.Rows.Count; k++)
                {
                    sChk = string.Empty;
                    DataRow _row = m_dtTable_InvoiceExcel_Import.Rows[k];
                    if (_row["invoice_key"].ToString() != "*" && this.dataGridExcel.Columns[_row["invoice_key"].ToString()] != null)
                    {
                        sChk = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[_row["invoice_key"].ToString()]).ToString();
                        sWhere += " AND " + _row["invoice_col"].ToString() + " = '" + EscapeSqlValue(sChk) + "'";
                    
                        // For the two listed database users, each order id (b.od_id) also collects
                        // the tracking numbers of all rows that carry it, comma-joined in row
                        // order. Rows A100/111 and A100/222 give A100 -> 111,222. This happens
                        // before the per-row update, so rows that later fail are included too.
                        if (GVar.Db.DbUser == "shopuser01" || GVar.Db.DbUser == "shopuser02")
                        {
                            if(_row["invoice_col"].ToString() == "b.od_id")
                            {
                                if (_dicLog.ContainsKey(sChk))
                                {
                                    _dicLog[sChk] = _dicLog[sChk] + "," + sInvoice;
                                }
                                else
                                {
                                    _dicLog.Add(sChk, sInvoice);
                                }
                            }
                        }
                    }
                }

                // 오류 메시지
                sDeliverCD = string.Empty;

                // 송장번호 가져오기
                if (!DataImport_Det(sWhere, sInvoice, sOrgDeliverCD, out sDeliverCD))
                {
                    // m_fromIndex + iCnt - 1 equals i, the zero-based grid row, so AddLog shows
                    // the 1-based row the user sees. With a range starting at 3, the first row is
                    // logged as 3.
                    AddLog(ImportErrorType.TRANS, (m_fromIndex + iCnt - 1), "", sDeliverCD);
                }
                else
                {
                    iCntSum++;
                }

                // iCnt counts every processed row, while iCntSum counts only the rows
                // DataImport_Det accepted.
                iCnt++;

                progressDialog.Increase();
            }

            // After all rows are processed, the collected numbers are written per order id in one
            // pass, and only when at least one row succeeded.
            if (GVar.Db.DbUser == "shopuser01" || GVar.Db.DbUser == "shopuser02")
            {
                //주문번호별 송장정보 일괄 업데이트
                if(iCntSum > 0)
                {
                    string _sQuery = string.Empty;

                    foreach (var item in _dicLog)
                    {
                        // IsChecked false chooses replacement. Both true and the unset null state
                        // take the merge path.
                        if (chkMultiUpdate.IsChecked == false)
                        {
                            // Replacement stores this run's list as tracking_info and its first
                            // entry as tracking_number, so 111,222 stores 111 as the number.
                            _sQuery = string.Format("UPDATE sale_ord_m AS m, sale_ord_s AS s SET tracking_number = '{0}', tracking_info = '{1}' WHERE m.midx = s.midx AND s.od_id = '{2}'", EscapeSqlValue(item.Value.Split(',')[0]), EscapeSqlValue(item.Value), EscapeSqlValue(item.Key));
                            GVar.Db.ExecuteNonQuerySilent(_sQuery);
                        }
                        else
                        {
                            // The merge reads the stored tracking_info and appends this run's
                            // list, treating null or empty as nothing stored.
                            _sQuery = string.Format(@"SELECT m.tracking_info FROM sale_ord_m AS m INNER JOIN sale_ord_s AS s ON m.midx = s.midx WHERE s.od_id = '{0}'", EscapeSqlValue(item.Key));
                            var _dbResult = GVar.Db.ExecuteScalar(_sQuery, false);
                            if(string.IsNullOrEmpty(_dbResult) || _dbResult == null)
                            {
                                _dbResult = item.Value;
                            }
                            else
                            {
                                _dbResult = _dbResult + "," + item.Value;
                            }

                            // Distinct keeps the first occurrence of each number, in order. Stored
                            // 111 plus new 222,111 gives 111,222,111, which becomes 111,222, so
                            // tracking_number stays 111.
                            _dbResult = string.Join(",", _dbResult.Split(',').Distinct());

                            _sQuery = string.Format("UPDATE sale_ord_m AS m, sale_ord_s AS s SET tracking_number = '{0}', tracking_info = '{1}' WHERE m.midx = s.midx AND s.od_id = '{2}'", EscapeSqlValue(_dbResult.Split(',')[0]), EscapeSqlValue(_dbResult), EscapeSqlValue(item.Key));
                            GVar.Db.ExecuteNonQuerySilent(_sQuery);
                        }
                    }
                }
            }

            progressDialog.Close();

            // The count covers only rows DataImport_Det accepted. Rows that failed appear only in
            // the log.
            MsgBox.ShowInformation($"{iCntSum}행의 송장번호를 성공적으로 등록하였습니다.\n\n등록되지 않은 건은 로그를 확인하시길 바랍니다.", Properties.Resources.Str01055);

            return true;
        }
        /// <summary>
        /// 엑셀 자료(1개)의 송장번호를 가져옵니다.(송장등록)
        /// </summary>
        private bool DataImport_Det(string _sWhere, string _sInvoice,  string _sDeliveryNM, out string _sOutErrMsg)
        {
            _sOutErrMsg = string.Empty;

            string        _sQuery        = string.Empty;
            DataTable     _dtTable       = null;

            //쿼리
            _sQuery         = "SELECT a.midx, b.deli_company, a.tracking_number";
            _sQuery        += " FROM sale_ord_m AS a";
            _sQuery        += " INNER JOIN sale_ord_s AS b ON a.midx = b.midx";
            _sQuery        += " WHERE";
            _sQuery        += _sWhere;

            // Selects every master/detail pair that matches all mapped values, using the aliases a
            // and b that the clause built in DataImport expects.
            _dtTable        = GVar.Db.GetDataTable(_sQuery, true, false);
            // A null table and an empty one both mean no matching order.
            if (_dtTable == null)
            {
                _sOutErrMsg = "매핑필드에 해당되는 주문내역이 없습니다.";
                return false;
            }
            if (_dtTable.Rows.Count == 0)
            {
                _sOutErrMsg = "매핑필드에 해당되는 주문내역이 없습니다.";
                return false;
            }
            // Exactly one match is required. Two or more rows fall to the last branch and are
            // refused, so no order is picked by guess.
            if (_dtTable.Rows.Count == 1)
            {
                // A row whose stored number or courier differs from the sheet's is always passed
                // to UpdateInvoice. A false result is reported as an update error.
                DataRow _filterRow = _dtTable.Rows[0];

                if (_sInvoice == _filterRow["tracking_number"].ToString()
                    && _sDeliveryNM == _filterRow["deli_company"].ToString())
                {
                    // When the same number and courier are already stored, overwrite option index
                    // 0 skips the row and reports it as a failure. Any other option updates the
                    // row again.
                    if (this.cmbOverwrite.SelectedIndex == 0)
                    {
                        _sOutErrMsg = "동일송장번호, 동일택배사로 인해 해당자료를 건너뜁니다.";
                        return false;
                    }
                    else
                    {
                        // 송장번호 등록
                        if (!UpdateInvoice(_filterRow, _sInvoice, _sDeliveryNM))
                        {
                            _sOutErrMsg = "송장번호 업데이트 중 오류가 발생하였습니다.";
                            return false;
                        }
                    }
                }
                else
                {
                    // 송장번호 등록
                    if (!UpdateInvoice(_filterRow, _sInvoice, _sDeliveryNM))
                    {
                        _sOutErrMsg = "송장번호 업데이트 중 오류가 발생하였습니다.";
                        return false;
                    }
                }
            }
            else
            {
                _sOutErrMsg = "매핑필드에 해당되는 동일한 주문건이 여러건이 있어 전송 할 수 없습니다.";
                return false;
            }
            return true;
        }
        #endregion
        #endregion
    }
}
