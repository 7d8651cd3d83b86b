/*
 * Lets the user pick an Excel workbook, list its sheets, load one sheet into dataGridExcel, map
 * grid columns to import fields through combo boxes, and check the settings and cell values before
 * an import. OpenFile puts the chosen path in txtPath and remembers it per sale/buy mode.
 * InitExcelSheet then fills cmbSheet, and LoadExcelSheet reads the selected sheet through OLE DB
 * into the grid and refills every field combo with "*" plus the column captions. IsValidControls
 * checks the file, the row range, the customer and the column mapping, and IsValidRange stores the
 * range in m_fromIndex/m_toIndex, which IsValidDealDate and IsValidExpriationDate then loop over.
 * Problems go to listViewLog through AddLog with their row and column, so that ExcelCellSelection
 * can focus the cell, and the log can be copied, saved or deleted.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Excel = Microsoft.Office.Interop.Excel;

namespace J3Main
{
    /// <summary>
    /// OpenMarketSaleImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OpenMarketSaleImportUC : MdiChildCommon
    {
        /// <summary>
        /// CheckBox 초기값 세팅을 하여 줌
        /// </summary>
        private void InitCheckBox()
        {
            // 별도 설정값을 불러와 파일 열었을 때 거래처/창고/할인액 필드도 표시/숨김해줌
            this.chkShowCName.IsChecked = Convert.ToBoolean(this.m_cfgForm.GetValue("거래처필드지정", false.ToString()));
            // Each stored flag is read as a string and parsed with Convert.ToBoolean, and the
            // matching Setting_ method runs right after its checkbox is set so that the dependent
            // controls follow the loaded value; a missing key falls back to the default passed as
            // "False" or "True".
            this.Setting_ShowCName();
            this.chkShowSName.IsChecked = Convert.ToBoolean(this.m_cfgForm.GetValue("창고필드지정", false.ToString()));
            this.Setting_ShowSName();
            // The base-price option is the only flag here that defaults to true when nothing is
            // stored.
            this.chkApplyBase2.IsChecked = Convert.ToBoolean(this.m_cfgForm.GetValue("기초단가에적용2", true.ToString()));
            this.chkApplyDC.IsChecked = Convert.ToBoolean(this.m_cfgForm.GetValue("할인액필드지정", false.ToString()));
            this.Setting_ApplyDC();
            // No checkbox value is loaded before this call; it refreshes the sale-charge controls
            // from whatever state the form already has.
            this.Setting_ShowSaleCharge();
            // Box-quantity mode decides whether IsValidCompareComboBox requires the single
            // quantity column or the box/piece quantity columns.
            this.chkBoxOrQty.IsChecked = Convert.ToBoolean(this.m_cfgForm.GetValue("매출엑셀가져오기_박스수량사용여부", false.ToString()));
        }

        /// <summary>
        /// 엑셀 파일(*.xls;*.xlsx;*.xlsm)을 선택하도록 함
        /// </summary>
        /// <returns></returns>
        private bool OpenFile()
        {
            string _initDir = string.Empty;
            try
            {
                Microsoft.Win32.OpenFileDialog _openFile = new Microsoft.Win32.OpenFileDialog();

                // Sale and buy modes keep separate last-used paths, so each mode reopens in its
                // own folder.
                if (this.m_bizMode == BizMode.SALE)
                {
                    _initDir = Settings.Default.ImportExcelPath_Sale;
                }
                else // BizMode.BUY
                {
                    _initDir = Settings.Default.ImportExcelPath_Buy;
                }

                // With no stored path the dialog starts on the desktop.
                if (_initDir == string.Empty)
                {
                    _openFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else
                {
                    // The stored value is a full file path, so only its folder is used; if that
                    // folder no longer exists, the setting is cleared and saved so that the next
                    // open falls back to the desktop, while this dialog keeps its own default
                    // folder.
                    if (Directory.Exists(Path.GetDirectoryName(_initDir))) // Check directory is exist
                    {
                        _openFile.InitialDirectory = Path.GetDirectoryName(_initDir);
                    }
                    else
                    {
                        if (this.m_bizMode == BizMode.SALE)
                        {
                            Settings.Default.ImportExcelPath_Sale = string.Empty;
                        }
                        else
                        {
                            Settings.Default.ImportExcelPath_Buy = string.Empty;
                        }

                        Settings.Default.Save();
                    }
                }

                _openFile.DefaultExt = ".xls";
                _openFile.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                // ShowDialog returns a nullable bool, so both Cancel (false) and a closed dialog
                // (null) end here with false.
                if (_openFile.ShowDialog() != true) { return false; }

                if (!File.Exists(_openFile.FileName))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }

                // txtPath is TextBox.
                this.txtPath.Text = _openFile.FileName;
                // The full file path is saved, not its folder; the next call reduces it with
                // Path.GetDirectoryName.
                if (this.txtPath.Text != "" || this.txtPath.Text != string.Empty)
                {
                    if (this.m_bizMode == BizMode.SALE)
                    {
                        Settings.Default.ImportExcelPath_Sale = this.txtPath.Text;
                    }
                    else
                    {
                        Settings.Default.ImportExcelPath_Buy = this.txtPath.Text;
                    }

                    Settings.Default.Save();
                }
            }

            catch (Exception ex)
            {
                // Any failure also clears the path, sheet list, grid and field combos, so no
                // half-opened workbook state remains.
                MsgBox.ShowInformation(ex.Message);
                this.ResetControls();

                return false;
            }

            return true;
        }
        /// <summary>
        /// 컨트롤들을 초기화함
        /// </summary>
        private void ResetControls()
        {
            this.txtPath.Text = string.Empty;
            this.cmbSheet.Items.Clear();
            this.dataGridExcel.ItemsSource = null;

            // 검사 및 매핑용 콤보박스 상태 초기화
            foreach (MjComboBox _cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                // Dropping ItemsSource empties every field combo; FillComboBoxItems refills them
                // once a sheet has been loaded.
                _cmb.ItemsSource = null;
            }

            // The grid source is now null, so the shown row count is refreshed to match the empty
            // grid.
            this.RefreshDataCount();
            this.AddLog(Properties.Resources.Str04387);
        }
        /// <summary>
        /// 엑셀 시트 목록을 가져옴
        /// </summary>
        /// <returns></returns>
        private bool InitExcelSheet()
        {
            OleDbConnection xl_conn = null;

            try
            {
                // Same test as IsValidExcelFile, but the message here also shows the path that
                // failed.
                if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04392 + " " + txtPath.Text);
                    return false;
                }

                string _connectString = GMod.GetExcelConnectString(this.txtPath.Text);
                // The warehouse combo is refilled for the logged-in user's office each time a
                // workbook's sheets are listed, with no extra top item.
                FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.NONE);
                xl_conn = new OleDbConnection(_connectString);
                xl_conn.Open();
                // The schema table lists worksheets and named ranges alike in its TABLE_NAME
                // column, which is why the filtering below is needed.
                DataTable _sheetList = xl_conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                if (_sheetList == null)
                {
                    xl_conn.Close();
                    MsgBox.ShowInformation(Properties.Resources.Str04391);
                    return false;
                }

                // Each sheet item is a KeyValuePair whose Key is the OLE DB table name used in the
                // SELECT (for example "Data$") and whose Value is the name shown to the user (for
                // example "Data").
                this.cmbSheet.Items.Clear();
                this.cmbSheet.DisplayMemberPath = "Value";
                this.cmbSheet.SelectedValuePath = "Key";

                Excel.Application _app = null;
                Excel.Workbook _work = null;
                List<string> sheets = new List<string>();
                //특정 업체 외에는 올바른 접근으로 들어감 
                if (GVar.Db.DbUser.Equals("tenant01") || GVar.Db.DbUser.Contains("tenant02") || GVar.Db.DbUser.Contains("tenant03") || GVar.Db.DbUser.Contains("tenant04"))
                {
                    // For the listed database users, sheet names come from Excel itself through
                    // interop instead of the OLE DB schema, in workbook order; the OLE DB
                    // connection is closed first.
                    try
                    {
                        xl_conn.Close();
                        _app = new Excel.Application();
                        _work = _app.Workbooks.Open(this.txtPath.Text);

                        foreach (Excel.Worksheet checkWorkSheets in _work.Worksheets)
                        {
                            sheets.Add(checkWorkSheets.Name.ToString());
                        }

                        for (int i = 0; i < sheets.Count; i++)
                        {
                            // Interop names carry no "$", so it is appended to form the table
                            // name: a sheet "Data" gives the key "Data$" and the shown text
                            // "Data".
                            this.cmbSheet.Items.Add(new KeyValuePair<string, string>(sheets[i] + "$", sheets[i]));
                        }

                        this.cmbSheet.SelectedIndex = 0;
                        // The workbook is closed and Excel quit inside the try, and the finally
                        // below still releases both COM references if reading the sheets throws
                        // first.
                        _work.Close(true);

                        _app.Quit();
                    }
                    finally
                    {
                        ReleaseObject(_work);
                        ReleaseObject(_app);
                    }
                }

                else
                {
                    for (int i = 0; i < _sheetList.Rows.Count; i++)
                    {

                        string value = _sheetList.Rows[i]["TABLE_NAME"].ToString();
                        // Splitting on '$' separates a sheet name from a suffix: "Data$" gives
                        // ["Data", ""], while "Data$_FilterDatabase" gives ["Data",
                        // "_FilterDatabase"], an Excel filter range that the empty branch below
                        // skips.
                        string[] split = value.Split('$');

                        if (split.Length > 1 && (split[1].Contains("FilterDatabase") || split[1].Contains("Print_Titles")))
                        {
                        }
                        else
                        {
                            // Names whose first part itself carries one of these markers, or
                            // DvListSource1, are skipped as well, so only plain sheets reach the
                            // query.
                            if (!split[0].Contains("DvListSource1") && !split[0].ToUpper().Contains("FILTERDATABASE") && !split[0].ToUpper().Contains("PRINT_TITLES"))
                            {
                                // Each candidate is queried, and only a sheet that returns at
                                // least one row is added, so empty sheets never appear in
                                // cmbSheet.
                                OleDbCommand _command = new OleDbCommand("SELECT * FROM [" + _sheetList.Rows[i]["TABLE_NAME"].ToString() + "]", xl_conn);
                                OleDbDataReader _reader = _command.ExecuteReader();

                                if (_reader.HasRows)
                                {
                                    // Quotes that OLE DB puts around names containing spaces are
                                    // stripped for display only; the Key keeps the exact table
                                    // name for the later SELECT.
                                    this.cmbSheet.Items.Add(new KeyValuePair<string, string>(_sheetList.Rows[i]["TABLE_NAME"].ToString(), split[0].Replace("'", "").Trim()));
                                }
                                _reader.Close();
                            }
                        }


                    }
                    this.cmbSheet.SelectedIndex = 0;
                    xl_conn.Close();
                }

            }

            catch (InvalidOperationException)
            {
                // An InvalidOperationException from the OLE DB work is passed to
                // GVar.SetUpAccessDataBaseX64 without a message box, and false is returned with
                // the sheet list left as filled so far.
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
                // The connection is disposed on every exit, including the early returns and both
                // catch branches.
                if (xl_conn != null)
                {
                    xl_conn.Dispose();
                }
            }

            return true;
        }
        /// <summary>
        /// 엑셀 시트의 내용을 보여줌
        /// </summary>
        /// <returns></returns>
        private bool LoadExcelSheet()
        {
            try
            {
                // A file and a selected sheet are both required, because the SELECT below reads
                // cmbSheet.SelectedValue.
                if (!this.IsValidExcelFile()) { return false; }

                DataTable _dataTable = new DataTable();
                using (OleDbConnection _conn = new OleDbConnection(GMod.GetExcelConnectString(this.txtPath.Text)))
                {
                    _conn.Open();

                    OleDbDataAdapter _adapter = new OleDbDataAdapter();
                    // SelectedValue is the KeyValuePair Key, which is the OLE DB table name
                    // including "$"; the brackets allow names with spaces.
                    OleDbCommand _command = new OleDbCommand("SELECT * FROM [" + this.cmbSheet.SelectedValue.ToString() + "]", _conn);

                    _adapter.SelectCommand = _command;
                    _adapter.Fill(_dataTable);
                }

                // For the listed database users with m_bNexusCheck set, the first data row becomes
                // the column names; a blank cell in column 2, for example, yields the name
                // "temp2", and two equal non-empty header cells make the rename throw, which the
                // catch below reports.
                if (GVar.Db.DbUser == "tenant05" || GVar.Db.DbUser == "tenant06" || GVar.Db.DbUser == "tenant07")
                {
                    if (m_bNexusCheck == true)
                    {
                        for (int i = 0; i < _dataTable.Columns.Count; i++)
                        {
                            if (_dataTable.Rows[0][i].ToString() == "")
                            {
                                _dataTable.Columns[i].ColumnName = "temp" + i.ToString();
                            }
                            else
                            {
                                _dataTable.Columns[i].ColumnName = _dataTable.Rows[0][i].ToString();
                            }
                        }

                        // Delete only marks the row as deleted, and the table's default view that
                        // the grid binds to leaves deleted rows out, so the header row is not
                        // shown as data.
                        _dataTable.Rows[0].Delete();
                    }
                }
                this.dataGridExcel.ItemsSource = _dataTable;  // 그리드 표시

                // The count and the field combos must be refreshed after ItemsSource changes,
                // because FillComboBoxItems reads the grid's new columns.
                this.RefreshDataCount();
                this.FillComboBoxItems();

                // The log names the sheet by its display text, not by its OLE DB table name.
                string _log = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)this.cmbSheet.SelectedItem).Value.ToString());
                this.AddLog(_log);
            }

            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 검사 사용시 데이터 개수 갱신
        /// </summary>
        private void RefreshDataCount()
        {
            if (this.dataGridExcel == null) { return; }
            // The count uses a thousands separator, so 1234 visible rows show as "1,234".
            this.txtDataCnt.Text = this.dataGridExcel.VisibleRowCount.ToString("#,##0");
        }
        /// <summary>
        /// 콤보 박스 목록을 채움
        /// </summary>
        private void FillComboBoxItems()
        {
            List<string> _items = new List<string>();

            // "*" sits at index 0 as the "no column" choice, and every check treats SelectedIndex
            // 0 as unmapped.
            _items.Add("*");

            // 0번째는 Number 이므로 생략함
            for (int i = 1; i < this.dataGridExcel.Columns.Count; i++)
            {
                // Grid column 0 is skipped and its slot is taken by "*", so a combo's
                // SelectedIndex equals the grid column index: columns [No, Date, Qty] give ["*",
                // "Date", "Qty"], and picking "Qty" (index 2) reads grid column 2.
                _items.Add(this.dataGridExcel.Columns[i].HeaderCaption.ToString());
            }


            // 자료가 없는 상태일 수 있으므로 tag 가 null 이 아닌 경우에만...
            foreach (MjComboBox _cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                // Only combos tagged with a ComboBoxTag are import fields; untagged ones keep
                // their items.
                if (_cmb.Tag != null)
                {
                    _cmb.ItemsSource = _items;
                    this.SelectComboBoxItem(_cmb);
                }
            }
        }
        /// <summary>
        /// ComboBox에 마지막 세션 상태가 남지 않도록 하여 줌
        /// </summary>
        /// <param name="_cmb"></param>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null) { return; }

            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                // A column whose header text equals the field's label is chosen automatically, and
                // the first match wins.
                if (_cmb.Items[i].Equals(((ComboBoxTag)_cmb.Tag).label)) { _cmb.SelectedIndex = i; return; }
            }

            _cmb.SelectedIndex = 0; // 혹시 만족하는 항목이 없으면 선택 항목 없애줌
        }
        /// <summary>
        /// 오류를 발생하면 로그 창에 상세 이력을 남겨줌
        /// </summary>
        /// <param name="_message"></param>
        private void AddLog(string _message)
        {
            try
            {
                // Row and column stay empty for plain messages, so ExcelCellSelection ignores them
                // on double-click.
                ListViewLog _log = new ListViewLog();
                _log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _log.logMessage = _message;

                _log.logExcelRow = string.Empty;
                _log.logExcelColumn = string.Empty;
                _log.logHeaderCaption = string.Empty;
                _log.logComboBoxLabel = string.Empty;

                this.listViewLog.Items.Add(_log);
                this.listViewLog.ScrollIntoView(this.listViewLog.Items[this.listViewLog.Items.Count - 1]);
            }

            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        /// <summary>
        /// 입력 가능성 있지만 반입하지 않는 항목에 대하여 로그창에 남겨줌 (중복/데이터/포맷/즉시 매출 처리/입고 완료 처리/장부 마감 일자 이전)
        /// </summary>
        /// <param name="_type"></param>
        /// <param name="_rowIndex"></param>
        /// <param name="_cmb"></param>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null)
        {
            try
            {
                string _message = string.Empty;

                // DUPLICATION, DATA, TYPE_CASTING and CLOSING_DATA read the combo's tag label, so
                // those types need a non-null combo; without one the cast throws and the catch
                // shows the error instead of logging. DB_UPDATE, DB_INSERT and HIDDEN need no
                // combo, and any other type logs an empty message.
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION: _message = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.DATA: _message = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.TYPE_CASTING: _message = string.Format(Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.DB_UPDATE: _message = Properties.Resources.Str04427; break;
                    case ImportErrorType.DB_INSERT: _message = Properties.Resources.Str04397; break;
                    case ImportErrorType.CLOSING_DATA: _message = string.Format(Properties.Resources.Str04398, ((ComboBoxTag)_cmb.Tag).label); break;
                    case ImportErrorType.HIDDEN: _message = Properties.Resources.Str09002; break;
                }

                ListViewLog _log = new ListViewLog();
                _log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                _log.logMessage = _message;

                // dataGrid 에서 보여지는 행/열은 0 index 가 아니므로, 1을 더해줌
                // InitExcelSheet 에서 그대로 dataGrid 에 보여주도록 되어있으므로 excel row 와 grid row 가 일치함
                _log.logExcelRow = (_rowIndex + 1).ToString();

                // The column is logged as the combo's SelectedIndex, which by FillComboBoxItems
                // equals the grid column index.
                _log.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();

                // The header caption is taken from the grid column at that same index, so the log
                // shows both the Excel header and the field label mapped to it.
                _log.logHeaderCaption = _cmb == null ? string.Empty : this.dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                _log.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                this.listViewLog.Items.Add(_log);
                this.listViewLog.ScrollIntoView(this.listViewLog.Items[this.listViewLog.Items.Count - 1]);
            }

            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        /// <summary>
        /// 로그창의 내용을 복사해줌
        /// </summary>
        /// <param name="_isSelectAll"></param>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                // An empty log copies nothing and leaves the clipboard unchanged.
                if (this.listViewLog.Items.Count < 1) { return; }

                StringBuilder _sb = new StringBuilder();

                if (_isSelectAll)
                {
                    foreach (ListViewLog _log in this.listViewLog.Items)
                    {
                        // Each entry's text comes from ListViewLog.ToString, one line per entry.
                        _sb.AppendLine(_log.ToString());
                    }
                }

                else
                {
                    foreach (ListViewLog _log in this.listViewLog.SelectedItems)
                    {
                        _sb.AppendLine(_log.ToString());
                    }
                }

                // When only selected entries are copied and none is selected, the builder is empty
                // and an empty string goes to the clipboard.
                Clipboard.SetText(_sb.ToString());
            }

            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        /// <summary>
        /// 로그창의 내용을 텍스트 파일로 저장하여 줌
        /// </summary>
        /// <param name="_isSelectAll"></param>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (this.listViewLog.Items.Count < 1) { return; }

                Microsoft.Win32.SaveFileDialog _saveFile = new Microsoft.Win32.SaveFileDialog();

                _saveFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                _saveFile.Title = Properties.Resources.Str04402;
                _saveFile.DefaultExt = ".txt";
                // The filter offers only .txt files.
                _saveFile.Filter = "Text (*.txt)|*.txt;";

                if (_saveFile.ShowDialog() != true) { return; }

                // Append mode is on, so picking an existing file adds the lines to its end instead
                // of overwriting it; the text is written as UTF-8.
                StreamWriter _sw = new StreamWriter(_saveFile.FileName, true, Encoding.UTF8);

                if (_isSelectAll)
                {
                    foreach (ListViewLog _log in this.listViewLog.Items)
                    {
                        _sw.WriteLine(_log.ToString());
                    }
                }

                else
                {
                    foreach (ListViewLog _log in this.listViewLog.SelectedItems)
                    {
                        _sw.WriteLine(_log.ToString());
                    }
                }

                _sw.Close();
            }

            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        /// <summary>
        /// 로그창의 내용을 지워줌
        /// </summary>
        /// <param name="_isSelectAll"></param>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (this.listViewLog.Items.Count < 1) { return; }
                // The confirmation text differs for all entries and for selected entries; any
                // answer other than Yes leaves the log unchanged.
                if (MsgBox.ShowYesNo(_isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405) != MessageBoxResult.Yes) { return; }

                if (_isSelectAll)
                {
                    this.listViewLog.Items.Clear();
                }

                else // 선택 항목만 삭제
                {
                    // The selection is copied to an array first, because removing items changes
                    // SelectedItems while it is being enumerated.
                    foreach (object _log in this.listViewLog.SelectedItems.Cast<object>().ToArray())
                    {
                        this.listViewLog.Items.Remove(_log);
                    }
                }
            }

            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        /// <summary>
        /// 로그 창의 항목을 더블 클릭 했을 때 셀을 선택하여줌
        /// </summary>
        /// <param name="_log"></param>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                // Empty 면 지원되지 않는 로그(ex. 매출/입고 및 마감 등의 추가 로그 발생)
                if (_log.logExcelRow == string.Empty) { return; }

                // null 이 나올 경우는 없을 것 같지만 혹시 정수로 변환할 수 없으면 나가주도록...
                int _row;
                // The logged row is one-based text, for example "5".
                if (!int.TryParse(_log.logExcelRow, out _row)) { return; }

                int _column;
                // An empty or unparsable column, as in entries logged without a combo, falls back
                // to grid column 0.
                if (!int.TryParse(_log.logExcelColumn, out _column)) { _column = 0; }

                // 엑셀 그리드로 변환할 수 없으면 나가주도록...
                if (_row > this.dataGridExcel.VisibleRowCount || _column > this.dataGridExcel.Columns.Count) { return; }

                // Excel grid 의 선택 Row/Cell 을 변경해줌
                this.dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(_row - 1);
                // The focused row handle is the one-based logged row minus one, so "5" focuses
                // handle 4, and the logged column index selects the current grid column directly.
                this.dataGridExcel.CurrentColumn = this.dataGridExcel.Columns[_column];
            }

            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        /// <summary>
        /// 검사에서 입력한 모든 조건을 체크
        /// </summary>
        /// <returns></returns>
        private bool IsValidControls()
        {
            // The checks run in order and stop at the first failure, so the user sees one message
            // at a time; IsValidRange also stores the row range that the cell checks use later.
            if (!this.IsValidExcelFile()) { return false; }
            if (!this.IsValidRange()) { return false; }
            if (!this.IsValidCustomer()) { return false; }
            if (!this.IsValidCompareComboBox()) { return false; }

            return true;
        }
        /// <summary>
        /// 엑셀 파일이 선택되었는지 체크
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelFile()
        {
            if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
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
        /// 시작행/마지막행 사용하지 않거나 사용하면 범위를 벗어나지 않는지 체크
        /// </summary>
        /// <returns></returns>
        private bool IsValidRange()
        {
            // Without a range, the whole grid is used as a one-based inclusive range: 100 visible
            // rows give 1 to 100, which the row loops walk as indices 0 to 99.
            if (this.chkRange.IsChecked == null || this.chkRange.IsChecked == false)
            {
                m_fromIndex = 1;
                m_toIndex = this.dataGridExcel.VisibleRowCount;

                return true;
            }

            // Start and end rows come from the two numeric editors, cast to int.
            m_fromIndex = (int)this.txtFrom.Value;
            m_toIndex = (int)this.txtTo.Value;

            // Both bounds must lie in 1 to VisibleRowCount, and each bound that fails has its own
            // message.
            if (m_fromIndex < 1 || m_fromIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04406);
                return false;
            }

            if (m_toIndex < 1 || m_toIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04409);
                return false;
            }

            // A reversed range such as from 5 to 3 is rejected; from equal to to is allowed and
            // selects a single row.
            if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04410);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 거래처명 사용중일 경우 거래처 선택했는지 체크
        /// </summary>
        /// <returns></returns>
        private bool IsValidCustomer()
        {
            // '거래처 필드 지정'을 통한 옵션 선택을 제거하였으므로 '사용여부'만으로 체크합니다.
            if (this.chkShowCName.IsChecked == false && this.fbCustomer.Code == string.Empty)
            {
                // Without a customer column, a single customer picked in fbCustomer is applied to
                // all rows, so an empty code is rejected and the picker gets focus.
                MsgBox.ShowInformation(Properties.Resources.Str04433);
                this.fbCustomer.Focus();
                return false;
            }

            // With a customer column enabled, the column must be mapped, meaning anything other
            // than "*".
            if (this.chkShowCName.IsChecked == true && this.cmbCcode.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04429);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 비교 콤보박스가 선택되었는지 체크
        /// </summary>
        /// <returns></returns>
        private bool IsValidCompareComboBox()
        {
            // Index 0 is "*", so an unmapped deal-date column fails here.
            if (this.cmbDealdate.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04435);
                return false;
            }

            // In normal mode the quantity column is required; in box mode either the box or the
            // piece column is enough, and only both left unmapped fail.
            if (this.cmbQty.SelectedIndex == 0 && this.chkBoxOrQty.IsChecked == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04618);
                return false;
            }
            if (this.chkBoxOrQty.IsChecked == true && this.cmbBoxQty.SelectedIndex == 0 && this.cmbPceQty.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04618);
                return false;
            }

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                // With the box-price add-on, a box price column can stand in for the sale price
                // column; without it, the sale price column alone is required.
                if (this.cmbBox_price.SelectedIndex == 0 && this.cmbSalePrice.SelectedIndex == 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04623);
                    return false;
                }
            }
            else
            {
                if (this.cmbSalePrice.SelectedIndex == 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04623);
                    return false;
                }
            }

            if (this.chkShowSName.IsChecked == true && this.cmbScode.SelectedIndex == 0)
            {
                // With a warehouse column enabled but left unmapped, the message depends on
                // whether a fixed warehouse is also chosen in cmbStoreHouses; both cases fail.
                if (this.cmbStoreHouses.SelectedIndex == 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04740);
                    return false;
                }
                else
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04741);
                    return false;
                }
            }

            // A mapped discount column is required once the discount option is checked.
            if (this.chkApplyDC.IsChecked == true && this.cmbDC.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04742);
                return false;
            }

            return true;
        }
        /// <summary>
        /// 검사에서 사용하는 엑셀의 모든 데이터(거래처 제외)를 체크
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelData()
        {
            if (!this.IsValidDealDate()) { return false; }

            // Expiration dates are checked only in sale mode with the expiration add-on enabled
            // and an expiration column mapped.
            if (GVar.ConfigDB.AddonExpriation && (int)this.m_bizMode == (int)BizMode.SALE && this.cmb_expriation_date.SelectedIndex > 0)
            {
                if (!this.IsValidExpriationDate()) { return false; }
            }

            if (!this.IsValidDataType()) { return false; }

            return true;
        }
        /// <summary>
        /// 거래일이 데이터 타입에 부합하며 마감 데이터가 아닌지 체크
        /// </summary>
        /// <returns></returns>
        private bool IsValidDealDate()
        {
            bool _result = true;

            string x = string.Empty;

            // The loop turns the one-based inclusive range into zero-based grid rows: from 3 to 5
            // checks rows 2, 3 and 4.
            for (var i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                if (GVar.Db.DbUser == "tenant05" || GVar.Db.DbUser == "tenant06" || GVar.Db.DbUser == "tenant07")
                {
                    // For the listed database users, a compact yyyyMMdd value is rewritten in the
                    // grid as yyyy-MM-dd before being checked.
                    x = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbDealdate.SelectedIndex]).ToString();

                    DateTime tt;
                    // A value split on '-' into fewer than two parts has no hyphen, so only values
                    // not already in a hyphenated form are converted, and only if they parse
                    // exactly as yyyyMMdd.
                    if (x.Split('-').Length < 2 && DateTime.TryParseExact(x, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out tt))
                    {
                        string t = tt.ToString("yyyy-MM-dd");

                        this.dataGridExcel.SetCellValue(i, this.dataGridExcel.Columns[this.cmbDealdate.SelectedIndex], t);
                    }
                }

                // The cell is read again so that a value rewritten above is what gets checked.
                string _value = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmbDealdate.SelectedIndex]).ToString();
                DateTime _datevalue = DateTime.MinValue;

                //일자 타입이 아닐 때
                if (!this.IsDate(_value, ref _datevalue))
                {
                    // The first row that is not a date stops the check and logs that row against
                    // the deal-date column.
                    _result = false;
                    this.AddLog(ImportErrorType.DATA, i, this.cmbDealdate);
                    return _result;
                }

                //마감 데이터일 때
                if (DateTime.Compare(_datevalue, GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    // A date on or before GVar.ConfigDB.LastClosingDate counts as closed, since
                    // Compare returning 0 for an equal date is included; m_isClosedData records
                    // this case, because a format failure returns false as well.
                    _result = false;
                    this.m_isClosedData = true;
                    this.AddLog(ImportErrorType.CLOSING_DATA, i, this.cmbDealdate);
                    return _result;
                }
            }

            return _result;
        }
        /// <summary>
        /// 유통기한 데이터 타입에 부합하는지 체크
        /// </summary>
        /// <returns></returns>
        private bool IsValidExpriationDate()
        {
            bool _result = true;
            string x = string.Empty;
            //유통기한 날짜 에러시 체크 함.
            for (var i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // Unlike the deal date, the yyyyMMdd to yyyy-MM-dd rewrite here applies for every
                // database user.
                x = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmb_expriation_date.SelectedIndex]).ToString();

                DateTime tt;
                if (x.Split('-').Length < 2 && DateTime.TryParseExact(x, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out tt))
                {
                    string t = tt.ToString("yyyy-MM-dd");

                    this.dataGridExcel.SetCellValue(i, this.dataGridExcel.Columns[this.cmb_expriation_date.SelectedIndex], t);
                }
                string _value = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[this.cmb_expriation_date.SelectedIndex]).ToString();
                DateTime _datevalue = DateTime.MinValue;
                //일자 타입이 아닐 때
                if (!this.IsDate(_value, ref _datevalue))
                {
                    // The first row whose expiration value is not a date stops the check and is
                    // logged against the expiration column.
                    _result = false;
                    this.AddLog(ImportErrorType.DATA, i, this.cmb_expriation_date);
                    return _result;
                }
            }
            return _result;
        }
        /// <summary>
        /// 문자열이 DateTime 타입이 맞는지 검사하여 줌. 맞으면 변환된 값을 참조 변수로 전달
        /// </summary>
        /// <param name="obj">임의값</param>
        /// <param name="datevalue">검사 결과가 맞을 경우 변환된 값을 이 참조 변수에 전달</param>
        private bool IsDate(object obj, ref DateTime datevalue)
        {
            DateTime _result;

            // 타입 맞으면 참조로 전달 하고 true, 안 맞으면 참조 값은 그대로 두고 false
            if (DateTime.TryParse(obj.ToString(), out _result))
            {
                datevalue = _result;
                return true;
            }
            return false;
        }
    }
}
