/*
 * Imports cash book entries from an Excel worksheet into the database through a docked form. A
 * chosen file is opened over OLE DB, its sheets are listed, and one sheet is loaded into a grid. A
 * set of field combos maps grid columns to cash book fields. On import the code checks the
 * controls, which fixes the row range in m_fromIndex and m_toIndex, then validates each grid row
 * into m_dtImport while looking up subnames and accounts in m_dtSubname and m_dtAcntname, then
 * inserts the rows and undoes the inserted ones if any insert fails. Every step reports to a list
 * view log whose entries can jump to their grid cell or be copied, saved or deleted, and
 * successful inserts are also appended to a text log file.
 */
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using MjLib;
using MjWpfForms;
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using DB = J3Main.DbObject;
using RES = J3Main.Properties.Resources;
using SET = J3Main.Properties.Settings;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Interop;

namespace J3Main
{
    public partial class CashBookImportUC : MdiChildCommon
    {
        #region members
        /// <summary>
        /// Per-user settings for this form; it holds the two checkbox choices and is handed to
        /// LoadedCommon and ClosingCommon.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid layout settings, looked up by the form config's ID in the constructor and applied
        /// to the grid in InitDataGrid.
        /// </summary>
        private MjLib.IConfigManager m_cfgGrid = null;
        /// <summary>
        /// Data access for the cash book table: it supplies the empty import table, new rows, input
        /// checks, inserts, deletes and the key field name used by DataImport.
        /// </summary>
        private DB.CashBookTable m_dbObject = null;
        /// <summary>
        /// Rows built by IsValidExcelData, one per grid row in the range, and consumed by
        /// DataImport; the table is rebuilt on every import attempt.
        /// </summary>
        private DataTable m_dtImport = null;
        /// <summary>
        /// Subname lookup for the selected office, with a primary key on its composite "code"
        /// column; it is reloaded whenever the office changes.
        /// </summary>
        private DataTable m_dtSubname = null;
        /// <summary>
        /// Account lookup limited to sections 0 and 1, keyed on "code"; it is reloaded after a new
        /// account is saved during validation.
        /// </summary>
        private DataTable m_dtAcntname = null;
        /// <summary>
        /// 1-based first and last grid rows of the import range, set by IsValidRange and read by
        /// IsValidExcelData and DataImport. For example, an unranged grid of 40 rows gives 1 and
        /// 40.
        /// </summary>
        private int m_fromIndex = 0;
        private int m_toIndex = 0;
        /// <summary>
        /// Page opened by btnHelp_Click.
        /// </summary>
        private string m_helpAddr = @"http://help.example/manage/guide_view.php?code=100";
        /// <summary>
        /// Path of the text log for the current import. LogFileEdit sets it and AddTextLog appends
        /// to it, so it stays empty until the first import reaches LogFileEdit.
        /// </summary>
        private string m_sLogFileName = string.Empty; 
        #endregion

        #region enums, classes
        /// <summary>
        /// Kinds of row error for the AddLog overload that builds its own message. DUPLICATION,
        /// DATA, TYPE_CASTING and CLOSING_DATA format the combo's label into the text, so they need
        /// a combo; the other types do not.
        /// </summary>
        private enum ImportErrorType : int
        { DUPLICATION, DATA, TYPE_CASTING, DB_UPDATE, DB_INSERT, CLOSING_DATA, HIDDEN }

        /// <summary>
        /// One entry in the log list view. Row and column are kept as strings so that general
        /// messages can leave them empty, and ExcelCellSelection parses them back to move the grid
        /// focus.
        /// </summary>
        private class ListViewLog
        {
            public string logDateTime { get; set; }
            public string logMessage { get; set; }
            /// <summary>
            /// 1-based grid row as text, or empty for messages not tied to a row.
            /// </summary>
            public string logExcelRow { get; set; }
            /// <summary>
            /// Field combo index as text, which is also the grid column index.
            /// </summary>
            public string logExcelColumn { get; set; }
            /// <summary>
            /// Caption of the grid column the entry points at, shown in the text line before the
            /// message.
            /// </summary>
            public string logHeaderCaption { get; set; }
            public string logComboBoxLabel { get; set; }

            /// <summary>
            /// Builds the text used by CopyLog and SaveLog; entries tied to a row add the row
            /// number and the grid header before the message.
            /// </summary>
            public override string ToString()
            {
                // Lines without a row omit the "row, field :" prefix, for example "[2024-01-31
                // 15:30:00] msg".
                string row = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + row + logMessage;
            }
        }

        /// <summary>
        /// ComboBox의 Tag에 label값을 함께 저장할 객체
        /// </summary>
        private class ComboBoxTag
        {
            /// <summary>
            /// label is the caption shown beside the combo, used to preselect a column with the
            /// same header and inside error messages; field names the cash book field the column
            /// feeds, with "|" separating the two amount fields.
            /// </summary>
            public ComboBoxTag(string _label = "", string _field = "")
            {
                label = _label;
                field = _field;
            }

            public string label { get; set; }
            public string field { get; set; }
        }
        #endregion

        /// <summary>
        /// Loads the form's user config, then the grid config tied to that config's ID, and creates
        /// the cash book table object on the shared database connection.
        /// </summary>
        public CashBookImportUC()
        {
            InitializeComponent();

            // config
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid config is looked up by the form config's ID, so m_cfgForm must be loaded
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // db
            m_dbObject = new DB.CashBookTable(GVar.Db);
        }

        #region Form event
        /// <summary>
        /// Runs start-up in order: the common load, the view or use permission check, control
        /// setup, then the account list. A failed step calls Close.
        /// </summary>
        private void CashBookImport_Loaded(object sender, RoutedEventArgs e)
        {
            // 폼로드
            if (!base.LoadedCommon(m_cfgForm))
            {
                this.Close();
            }

            // 아이템 실행/조회권한 체크
            if (!GVar.Auth.GetValue(this.GetType().Name, DB.AuthorityType.VIEW_OR_USE, false))
            {
                this.Close();
            }

            // init controls
            if (!InitControls())
            {
                this.Close();
            }

            // init accounts data
            if (!LoadAcntnameData())
            {
                this.Close();
            }
        }

        /// <summary>
        /// Prepares the grid, the field combos and the checkboxes, then restores the last Excel
        /// path when that file still exists.
        /// </summary>
        private bool InitControls()
        {
            InitDataGrid();

            if (!InitComboBox())
            {
                return false;
            }

            InitCheckBox();

            // 액셀파일 경로 입력
            string strExcelPath = SET.Default.ImportExcelPath_CashBook;
            // A stale saved path is cleared and saved, so OpenFile starts in the desktop folder
            // next time.
            if (File.Exists(strExcelPath))
            {
                txtPath.Text = strExcelPath;
            }
            else
            {
                SET.Default.ImportExcelPath_CashBook = string.Empty;
                SET.Default.Save();
            }

            return true;
        }

        private void InitDataGrid()
        {
            dataGridExcel.SetMjStyle(m_cfgGrid, this);
        }

        /// <summary>
        /// ComboBox 초기화
        /// </summary>
        private bool InitComboBox()
        {
            // Fills the office combo, loads that office's subnames, fills the common subname combo
            // and tags the nine field combos. Any exception is shown as an error and returns
            // false, which makes the Loaded handler close the form.
            try
            {
                // ocode
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    // 담당사무소 사용 옵션이면
                    FillComboBoxUtil.Fill(cmbOffice, DB.OfficesTable.GetFillComboBoxData(false, 1, string.Empty), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                }
                else
                {
                    // 담당사무소 사용 안 하는 옵션이면
                    FillComboBoxUtil.Fill(cmbOffice, DB.OfficesTable.GetFillComboBoxData(false, 0, string.Empty), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                }
                // If no item is selected after filling, the first office is taken, so
                // SelectedValue can be cast to int in the next step.
                if (cmbOffice.SelectedIndex < 0)
                {
                    cmbOffice.SelectedIndex = 0;
                }

                // Subname data depends on the selected office, so it is loaded after the office
                // combo is filled.
                if (!LoadSubnameData((int)cmbOffice.SelectedValue))
                {
                    throw new Exception("상세구분값을 먼저 넣어주세요.");
                }

                // 상세구분 고정값
                InitTotalSubnameCmb();

                // 데이터필드 고정값 지정
                // 일자
                cmbSdate.Tag = new ComboBoxTag(lbSdate.Content.ToString(), "sdate");
                // 상세 상호
                cmbSubname.Tag = new ComboBoxTag(lbSubname.Content.ToString(), "subcode");
                // 계정명
                cmbAcntname.Tag = new ComboBoxTag(lbAcntname.Content.ToString(), "acntcode");
                // 구분
                cmbAcntsection.Tag = new ComboBoxTag(lbAcntsection.Content.ToString(), "");
                // 금액
                cmbAmt.Tag = new ComboBoxTag(lbAmt.Content.ToString(), "income|outlay");
                // 상세
                cmbDetail.Tag = new ComboBoxTag(lbDetail.Content.ToString(), "detail");
                // 사용자
                cmbUname.Tag = new ComboBoxTag(lbUname.Content.ToString(), "uname");
                // 신청인
                cmbCname.Tag = new ComboBoxTag(lbCname.Content.ToString(), "cname");
                // 통장계좌이체
                cmbTransfer.Tag = new ComboBoxTag(lbTransfer.Content.ToString(), "transfer");
            }
            catch (Exception ex)
            {
                MsgBox.ShowError(ex.Message, Title);
                return false;
            }
            return true;
        }

        /// <summary>
        /// CheckBox 초기화 부분
        /// </summary>
        private void InitCheckBox()
        {
            // 상세일 경우 체크박스 설정
            chkIsSubnameField.IsChecked = bool.Parse(m_cfgForm.GetValue("경비입출관리_엑셀가져오기_상세구분_필드지정_여부", true.ToString()));
            // Enables the subname combo that matches the restored checkbox state; setting
            // IsChecked in code does not raise the Click handler, so this call is needed here.
            SubnameFieldCheckedChanged();
            // 계정명 체크박스 설정
            chkIsCreateAcntname.IsChecked = bool.Parse(m_cfgForm.GetValue("경비입출관리_엑셀가져오기_계정명_신규등록_여부", true.ToString()));
        }

        /// <summary>
        /// 공통상세 ComboBox에 값을 넣어주는 부분
        /// </summary>
        private void InitTotalSubnameCmb()
        {
            // 콤보박스 초기화 부분
            if (cmbTotalSubname.Items.Count > 0)
            {
                // Clearing ItemsSource first lets the method run again after an office change.
                cmbTotalSubname.ItemsSource = null;
            }
            // With no subname rows the combo stays empty and nothing is selected.
            if (m_dtSubname.Rows.Count == 0)
            {
                return;
            }
            KeyValuePair<string, string>[] kvp = new KeyValuePair<string, string>[m_dtSubname.Rows.Count];
            for (int i = 0; i < kvp.Length; i++)
            {
                DataRow dataRow = m_dtSubname.Rows[i];
                // Key is the composite code, for example "0-0" for cash, and Value is the subname
                // shown in the list.
                kvp[i] = new KeyValuePair<string, string>(dataRow["code"].ToString(), dataRow["subname"].ToString());
            }

            cmbTotalSubname.ItemsSource = kvp;
            cmbTotalSubname.DisplayMemberPath = "Value";
            cmbTotalSubname.SelectedValuePath = "Key";
            // The first item is the cash row, because the query sorts type_code 0 first and only
            // the cash row has that type.
            cmbTotalSubname.SelectedIndex = 0;
        }

        private void CashBookImport_Closing(object sender, ItemCancelEventArgs e)
        {
            base.ClosingCommon(m_cfgForm);
        }

        void CashBookImport_ContentRendered(object sender, EventArgs e)
        {
            // A path restored by InitControls triggers an automatic sheet load once the form is
            // shown.
            if (txtPath.Text != "")
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        private void CashBookImport_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 opens a file and F5 reloads the sheet list and the sheet; either key pressed with
            // a modifier is left to other handlers.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnOpen);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnRefresh);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region button, textbox event
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // A cancelled or failed open leaves the current grid as it is.
            if (OpenFile())
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the sheet list, then the selected sheet. Either failure clears the path,
            // sheets, grid and field combos through ResetControls.
            this.Cursor = Cursors.Wait;

            if (!InitExcelSheet())
            {
                ResetControls();

                this.Cursor = Cursors.Arrow;
                return;
            }
            if (!LoadExcelSheet())
            {
                ResetControls();
            }

            this.Cursor = Cursors.Arrow;
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // The address is passed to the shell, which opens it in the default browser.
            System.Diagnostics.Process.Start(m_helpAddr);
        }

        private void btnHelpAcntsection_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(RES.Str14312);
        }

        private void btnHelpTransfer_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(RES.Str14311);
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // Runs the whole import: control checks, a confirmation, row validation, log file
            // setup, then insertion. Each abort is an exception, and the catch shows its message
            // only when it is not empty.
            try
            {
                this.Cursor = Cursors.Wait;

                if (!IsValidControls())
                {
                    // An exception with an empty message aborts the import silently. The catch
                    // shows only non-empty messages.
                    throw new Exception(string.Empty);
                }

                // The confirmation ends with the range and its size; for example, rows 3 to 5 give
                // 5 - 3 + 1 = 3 rows.
                string message = string.Format(RES.Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1);
                message = RES.Str04380 + "\n\n" + RES.Str04381 + "\n\n" + RES.Str04382 + "\n\n" + RES.Str04383 + "\n\n" + RES.Str04384 + "\n\n" + message;

                // Any answer other than Yes ends the import quietly with an empty message.
                if (MsgBox.ShowYesNo(message) != MessageBoxResult.Yes)
                {
                    throw new Exception(string.Empty);
                }

                AddLog(RES.Str04390);

                bool isValidExcelData = IsValidExcelData();
                // The end-of-validation log line is written even when validation fails, so the log
                // brackets the per-row errors.
                AddLog(RES.Str04388);
                if (!isValidExcelData)
                {
                    // 유효성 검사 실패
                    throw new Exception(RES.Str04385);
                }

                // The log file name must be set before DataImport, because AddTextLog appends to
                // m_sLogFileName.
                LogFileEdit();

                AddLog(RES.Str04395);

                // DataImport shows its own messages; the log line after it is written whether or
                // not it succeeded.
                bool isDataImport = DataImport();
                AddLog(RES.Str04386);

                // 데이터 추가 실패
                if (!isDataImport)
                {
                    // 메시지 로그 저장
                    throw new Exception(RES.Str04394);
                }

                this.Cursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Arrow;

                if (!string.IsNullOrEmpty(ex.Message))
                {
                    MsgBox.ShowInformation(ex.Message, GMod.GetApplicationProductName());
                }
            }
        }

        private void btnImpCancle_Click(object sender, RoutedEventArgs e)
        {
            // Opens the cancel window as a modal dialog owned by this form's window.
            new CashBookImportCancelWindow()
            {
                Owner = Window.GetWindow(this)
            }.ShowDialog();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on an empty path opens the file dialog. With a path present, MyMoveFocus
            // decides whether the key moves focus and is consumed.
            if (txtPath.Text == string.Empty && e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnOpen);
            }
            if (txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnOpen);
        }
        #endregion

        #region comboBox event
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection made while InitExcelSheet fills the list has no removed items,
            // so it is skipped. btnRefresh loads the sheet itself right after.
            if (e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                return;
            }

            // A changed sheet is loaded at once, and a failed load resets the form.
            if (!LoadExcelSheet())
            {
                this.ResetControls();
            }
        }
        #endregion

        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // The From and To boxes can be edited only while the range box is checked;
            // IsValidRange ignores them otherwise.
            if (chkRange.IsChecked == true)
            {
                txtFrom.IsEnabled = true;
                txtTo.IsEnabled = true;
            }
            else
            {
                txtFrom.IsEnabled = false;
                txtTo.IsEnabled = false;
            }
        }

        #region listViewLog / Menu event, Function
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter jumps to the logged cell. Ctrl+A selects every entry, Ctrl+C and Ctrl+S copy
            // or save only the selected entries, and Delete removes the selected entries after
            // confirmation.
            switch (e.Key)
            {
                case Key.Return:
                    ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
                    break;
                case Key.A:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        listViewLog.SelectAll();
                    }
                    break;
                case Key.C:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        CopyLog(false);
                    }
                    break;
                case Key.S:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        SaveLog(false);
                    }
                    break;
                case Key.Delete:
                    DeleteLog(false); break;
            }
        }

        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The entry is taken from the clicked element's DataContext, so a double-click outside
            // an entry does nothing.
            ListViewLog selectedItem = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if (selectedItem != null)
            {
                ExcelCellSelection(selectedItem);
            }
        }

        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            // Context menu actions work on the selected entries, while the buttons below work on
            // every entry.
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
            listViewLog.SelectAll();
        }

        #region copy, save, delete Button Event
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

        /// <summary>
        /// listView에서 선택된 셀로 이동함.
        /// </summary>
        /// <param name="_log">listView에서 선택된 값</param>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                // Entries without a row, such as general messages, have no cell to go to.
                if (_log.logExcelRow == string.Empty)
                {
                    return;
                }

                int row;
                if (!int.TryParse(_log.logExcelRow, out row))
                {
                    return;
                }

                int column;
                // Without a column, focus goes to the first grid column.
                if (!int.TryParse(_log.logExcelColumn, out column))
                {
                    column = 0;
                }

                // Rows past the loaded data are ignored; this can happen when the log refers to a
                // sheet that has since been replaced.
                if (row > dataGridExcel.VisibleRowCount || column > dataGridExcel.Columns.Count)
                {
                    return;
                }

                // logExcelRow is 1-based, so 1 is subtracted to get the grid row handle.
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(row - 1);
                // The column index comes from the field combo that logged the entry.
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[column];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 복사 함수
        /// </summary>
        /// <param name="_isSelectAll">true = 전체복사</param>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                // Each entry becomes one line in the ListViewLog.ToString format.
                StringBuilder sb = new StringBuilder();
                if (_isSelectAll)
                {
                    foreach (ListViewLog logItem in listViewLog.Items)
                    {
                        sb.AppendLine(logItem.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog logItem in listViewLog.SelectedItems)
                    {
                        sb.AppendLine(logItem.ToString());
                    }
                }

                // Clipboard errors are caught below and shown as a message.
                Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그를 .txt 파일로 저장하는 함수
        /// </summary>
        /// <param name="_isSelectAll">true = 전체저장</param>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                // Asks where to save, starting in the desktop folder; cancelling writes nothing.
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                sfd.Title = RES.Str04402;
                sfd.DefaultExt = ".txt";
                sfd.Filter = "Text (*.txt)|*.txt;";
                if (sfd.ShowDialog() != true)
                {
                    return;
                }

                // The writer opens in append mode with UTF-8, so choosing an existing file adds
                // the lines after its current content.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(sfd.FileName, true, Encoding.UTF8);
                if (_isSelectAll)
                {
                    foreach (ListViewLog logItem in listViewLog.Items)
                    {
                        sw.WriteLine(logItem.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog logItem in listViewLog.SelectedItems)
                    {
                        sw.WriteLine(logItem.ToString());
                    }
                }
                sw.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 초기화하는 함수
        /// </summary>
        /// <param name="_isSelectAll">true = 전체삭제</param>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                // The confirmation text differs between deleting all entries and deleting the
                // selection.
                if (MsgBox.ShowYesNo(_isSelectAll ? RES.Str04404 : RES.Str04405) != MessageBoxResult.Yes)
                {
                    return;
                }

                if (_isSelectAll)
                {
                    // Clear empties the whole list at once.
                    listViewLog.Items.Clear();
                }
                else
                {
                    // Selected items are copied first, because removing items changes
                    // SelectedItems while it is being enumerated.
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
        #endregion

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The initial selection in InitComboBox loads subnames directly, so only a change by
            // the user reloads here.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            try
            {
                // Reloads the subnames for the new office and refreshes the common subname combo;
                // a failure is shown as an error.
                if (!LoadSubnameData((int)cmbOffice.SelectedValue))
                {
                    throw new Exception("상세구분값을 먼저 넣어주세요.");
                }

                // 상세구분 고정값
                InitTotalSubnameCmb();
            }
            catch (Exception ex)
            {
                MsgBox.ShowError(ex.Message);
            }
        }

        private void chkIsSubnameField_Click(object sender, RoutedEventArgs e)
        {
            // Saves the choice to the form config, then switches which subname combo is enabled.
            m_cfgForm.SetValue("경비입출관리_엑셀가져오기_상세구분_필드지정_여부", chkIsSubnameField.IsChecked.ToString());
            SubnameFieldCheckedChanged();
        }

        private void chkIsCreateAcntname_Click(object sender, RoutedEventArgs e)
        {
            // The value is only stored here; IsValidExcelData reads the checkbox when an account
            // name is not found.
            m_cfgForm.SetValue("경비입출관리_엑셀가져오기_계정명_신규등록_여부", chkIsCreateAcntname.IsChecked.ToString());
        }

        #region functions
        private void SubnameFieldCheckedChanged()
        {
            // Checked means the subname is read from a mapped Excel column on each row. Unchecked
            // means the one subname chosen in cmbTotalSubname applies to every row.
            if (chkIsSubnameField.IsChecked == true)
            {
                cmbTotalSubname.IsEnabled = false;
                cmbSubname.IsEnabled = true;
            }
            else
            {
                cmbTotalSubname.IsEnabled = true;
                cmbSubname.IsEnabled = false;
            }
        }

        private bool IsValidControls()
        {
            // Checks file and sheet, then range, then required field mappings, and stops at the
            // first failure; each check shows its own message. IsValidRange also sets m_fromIndex
            // and m_toIndex for the later steps.
            if (!IsValidExcelFile())
            {
                return false;
            }

            if (!IsValidRange())
            {
                return false;
            }

            if (!IsValidFieldComboBox())
            {
                return false;
            }
            return true;
        }

        private bool IsValidExcelFile()
        {
            // 경로 및 파일 체크
            if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
            {
                MsgBox.ShowInformation(RES.Str04392);
                return false;
            }

            // 시트 체크
            if (cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(RES.Str04403);
                return false;
            }
            return true;
        }

        private bool IsValidRange()
        {
            // With no range selected, every visible grid row is imported, from 1 to
            // VisibleRowCount.
            if (chkRange.IsChecked == false || chkRange.IsChecked == null)
            {
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

            // Both values are checked against the grid's visible row count. With 10 rows, 3 to 12
            // fails the second check and 6 to 4 fails the third.
            m_fromIndex = (int)txtFrom.Value;
            m_toIndex = (int)txtTo.Value;

            if (m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(RES.Str04406);
                return false;
            }
            if (m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(RES.Str04409);
                return false;
            }
            if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(RES.Str04410);
                return false;
            }

            return true;
        }

        private bool IsValidFieldComboBox()
        {
            //  입력 필드 체크
            if (cmbSdate.SelectedIndex == 0)
            {
                // Index 0 is the "*" placeholder that FillComboBoxItems puts first, so it means no
                // column is mapped. The date, account name and section must be mapped, and so must
                // the subname when it is read per row; amount, detail, uname, cname and transfer
                // may stay at 0.
                MsgBox.ShowInformation(RES.Str04435);
                return false;
            }
            if (chkIsSubnameField.IsChecked == true && cmbSubname.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(RES.Str14060);
                return false;
            }
            if (cmbAcntname.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(RES.Str14061);
                return false;
            }
            if (cmbAcntsection.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(RES.Str14072);
                return false;
            }
            
            return true;
        }

        private bool IsValidExcelData()
        {
            // Builds m_dtImport from the grid rows in the range and reports every bad cell to the
            // log. A bad row does not stop the loop, so one run lists all problems. Only an
            // exception stops it early, and it also makes the result false.
            bool IsValid = true;
            m_dtImport = m_dbObject.GetEmptyDataTable();

            double count = double.Parse(m_toIndex.ToString());
            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(this.Owner, RES.Str04407, count);

            try
            {
                // The user range is 1-based and grid row handles are 0-based. For example, a range
                // of 3~5 visits i = 2, 3, 4.
                int idx = m_fromIndex - 1;

                // 엑셀 데이터를 DataTable에 저장
                int ocode = (int)cmbOffice.SelectedValue;
                DataRow dataRow = null;
                string sdate;
                DateTime datevalue = new DateTime();
                string subname;
                DataRow drSelectSubname = null;
                string acntname;
                string acntsection;
                DataRow drSelectAcntname = null;
                // Account names declined in the create dialog during this run, so they are not
                // offered again.
                List<string> addAcntnames = new List<string>(); 
                string txtAmount;
                double amount;
                string txtDetail;
                string txtUname;
                string txtCname;
                string txtIsTransfer;
                bool isTransfer = false; 

                // i runs over 0-based grid rows from m_fromIndex - 1 to m_toIndex - 1, the same
                // index AddLog receives and turns back into a 1-based row.
                for (int i = idx; i < m_toIndex; i++)
                {
                    dialog.Increase();
                    // A row is created for every grid row, valid or not; only the returned flag
                    // decides whether DataImport runs.
                    dataRow = m_dbObject.GetNewRow(m_dtImport);

                    // 일자 유효성 체크
                    sdate = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSdate.SelectedIndex]).ToString();
                    // The date cell must parse as a date and fall after the last closing date. A
                    // date equal to LastClosingDate is also rejected, because Compare then returns
                    // 0.
                    if (!IsValidDate(sdate, ref datevalue))
                    {
                        IsValid = false;
                        AddLog(ImportErrorType.DATA, i, cmbSdate);
                    }
                    else if (DateTime.Compare(datevalue, GVar.ConfigDB.LastClosingDate) <= 0)
                    {
                        IsValid = false;
                        AddLog(RES.MSG_DATA_CLOSED, i, cmbSdate);
                    }
                    else
                    {
                        // 테이블에 지정
                        DB.TableBase.ChangedAssign(dataRow, "sdate", datevalue);
                    }

                    // 상세 상호의 subcode, ctype 얻어오기
                    if (chkIsSubnameField.IsChecked == true)
                    {
                        // The combo index equals the grid column index, so the mapped column is
                        // read directly.
                        subname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbSubname.SelectedIndex]).ToString();
                        if (string.IsNullOrEmpty(subname))
                        {
                            IsValid = false;
                            AddLog(ImportErrorType.DATA, i, cmbSubname);
                        }
                        else
                        {
                            drSelectSubname = null;
                            for (int loopSubname = 0; loopSubname < m_dtSubname.Rows.Count; loopSubname++)
                            {
                                // The cell text must equal a subname exactly; with duplicate
                                // subnames the first one in query order wins.
                                if (m_dtSubname.Rows[loopSubname]["subname"].ToString() == subname)
                                {
                                    drSelectSubname = m_dtSubname.Rows[loopSubname];
                                    break;
                                }
                            }
                            // Without an exact match a DATA error is logged on the subname column,
                            // and ctype and subcode stay unset for this row.
                            if (drSelectSubname == null)
                            {
                                IsValid = false;
                                AddLog(ImportErrorType.DATA, i, cmbSubname);
                            }
                            else
                            {
                                // ctype is the source kind built by LoadSubnameData (0 cash, 1
                                // credit card, 2 bankbook, above 4 dictionary entry), and subcode
                                // is the entry within that source.
                                DB.TableBase.ChangedAssign(dataRow, "ctype", drSelectSubname["type_code"]);
                                DB.TableBase.ChangedAssign(dataRow, "subcode", drSelectSubname["subcode"]);
                            }
                        }
                    }
                    else
                    {
                        // Rows.Find needs the primary key on "code" that LoadSubnameData sets. The
                        // selected value is that composite key, such as "0-0" or "1-<nidx>".
                        drSelectSubname = m_dtSubname.Rows.Find(cmbTotalSubname.SelectedValue);
                        DB.TableBase.ChangedAssign(dataRow, "ctype", drSelectSubname["type_code"]);
                        DB.TableBase.ChangedAssign(dataRow, "subcode", drSelectSubname["subcode"]);
                    }

                    // 계정명 유효성 체크
                    acntname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbAcntname.SelectedIndex]).ToString();
                    // The section text must equal RES.Str01224 or RES.Str01225. Any other value,
                    // or an empty name or section, is a DATA error on that column.
                    acntsection = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbAcntsection.SelectedIndex]).ToString();
                    if (string.IsNullOrEmpty(acntname))
                    {
                        IsValid = false;
                        AddLog(ImportErrorType.DATA, i, cmbAcntname);
                    }
                    else if (string.IsNullOrEmpty(acntsection))
                    {
                        IsValid = false;
                        AddLog(ImportErrorType.DATA, i, cmbAcntsection);
                    }
                    else if (acntsection != RES.Str01224 && acntsection != RES.Str01225)
                    {
                        IsValid = false;
                        AddLog(ImportErrorType.DATA, i, cmbAcntsection);
                    }
                    else
                    {
                        // Lookup loop for the account named in this row. Each pass searches
                        // m_dtAcntname. A match assigns the account and leaves. Creating a new
                        // account reloads the table and uses continue to search again. Every other
                        // path logs a DATA error and leaves with break.
                        do
                        {
                            drSelectAcntname = null;
                            // Rows are scanned in loaded order, section 1 first and then by code,
                            // and the first row matching both name and section is taken.
                            for (int loopAcntname = 0; loopAcntname < m_dtAcntname.Rows.Count; loopAcntname++)
                            {
                                if (m_dtAcntname.Rows[loopAcntname]["name"].ToString() == acntname)
                                {
                                    // Section "0" rows pair only with Str01225 and section "1"
                                    // rows only with Str01224, so the same name can exist once per
                                    // section. The same mapping sets AddNewDefaultSection below.
                                    if (acntsection == RES.Str01225 && m_dtAcntname.Rows[loopAcntname]["section"].ToString() == "0")
                                    {
                                        drSelectAcntname = m_dtAcntname.Rows[loopAcntname];
                                        break;
                                    }
                                    else if (acntsection == RES.Str01224 && m_dtAcntname.Rows[loopAcntname]["section"].ToString() == "1")
                                    {
                                        drSelectAcntname = m_dtAcntname.Rows[loopAcntname];
                                        break;
                                    }
                                }
                            }
                            if (drSelectAcntname != null)
                            {
                                DB.TableBase.ChangedAssign(dataRow, "acntcode", drSelectAcntname["code"]);
                                // profit_yn is copied from the account's profits_yn column.
                                DB.TableBase.ChangedAssign(dataRow, "profit_yn", drSelectAcntname["profits_yn"]);
                                break;
                            }
                            if (chkIsCreateAcntname.IsChecked == true)
                            {
                                // The name was declined earlier in this run, so this row fails
                                // without opening the dialog again.
                                if (addAcntnames.Contains(acntname))
                                {
                                    IsValid = false;
                                    AddLog(ImportErrorType.DATA, i, cmbAcntname);
                                    break;
                                }

                                // The dialog opens filled with the cell's name and the section
                                // mapped from the cell, and validation waits until it closes.
                                bool? isNewAcntSaved =
                                new CashBookAccountsSaveWindow(SaveMode.ADDNEW)
                                {
                                    Owner = Window.GetWindow(this),
                                    AddNewDefaultText = acntname,
                                    AddNewDefaultSection = acntsection == RES.Str01225 ? 0 : 1
                                }.ShowDialog();

                                // A cancelled or failed save is remembered in addAcntnames, so
                                // later rows with the same name do not prompt again.
                                if (isNewAcntSaved != true)
                                {
                                    addAcntnames.Add(acntname);
                                    IsValid = false;
                                    AddLog(ImportErrorType.DATA, i, cmbAcntname);
                                    break;
                                }
                                else
                                {
                                    // The reload replaces m_dtAcntname, so the next pass of the do
                                    // loop can see the account just saved.
                                    if (LoadAcntnameData() == false)
                                    {
                                        IsValid = false;
                                        AddLog(ImportErrorType.DATA, i, cmbAcntname);
                                        break;
                                    }
                                    else
                                    {
                                        // The table now holds the new account, so the next pass of
                                        // the do loop finds it by name and section.
                                        continue;
                                    }
                                }
                            }
                            // Reached when no match exists and creating accounts is switched off.
                            IsValid = false;
                            AddLog(ImportErrorType.DATA, i, cmbAcntname);
                            break;
                        }
                        while (true);
                    }
                    // Amount is optional. An unmapped column or an empty cell becomes 0, so the
                    // row still gets an amount of zero.
                    if (cmbAmt.SelectedIndex > 0)
                    {
                        txtAmount = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbAmt.SelectedIndex]).ToString();
                    }
                    else
                        txtAmount = string.Empty;
                    // An empty cell becomes "0". Parsing uses the current culture and accepts
                    // group separators, so "1,500" parses as 1500 in a culture that uses commas.
                    if(string.IsNullOrEmpty(txtAmount))
                    {
                        txtAmount = "0";
                    }
                    // Text that does not parse, such as "abc", is a DATA error on the amount
                    // column.
                    if (double.TryParse(txtAmount, out amount))
                    {
                        if(drSelectAcntname == null)
                        {
                            IsValid = false;
                            AddLog(ImportErrorType.DATA, i, cmbAcntname);
                        }
                        else
                        {
                            // Whether the amount goes to income or outlay follows the matched
                            // account's section, not the text of the Excel cell.
                            if (drSelectAcntname["section"].ToString() == "0")
                            {
                                // For example, an amount of 1500 with a section "0" account goes
                                // to income, and with a section "1" account it goes to outlay.
                                DB.TableBase.ChangedAssign(dataRow, "income", amount);
                            }
                            else
                            {
                                DB.TableBase.ChangedAssign(dataRow, "outlay", amount);
                            }
                        }
                    }
                    else
                    {
                        IsValid = false;
                        AddLog(ImportErrorType.DATA, i, cmbAmt);
                    }

                    if (cmbDetail.SelectedIndex > 0)
                    {
                        txtDetail = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbDetail.SelectedIndex]).ToString();
                    }
                    else
                        txtDetail = string.Empty;
                    // An unmapped detail, uname or cname column is stored as an empty string, not
                    // left unset.
                    DB.TableBase.ChangedAssign(dataRow, "detail", txtDetail);

                    if (cmbUname.SelectedIndex > 0)
                    {
                        txtUname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbUname.SelectedIndex]).ToString();
                    }
                    else
                        txtUname = string.Empty;
                    DB.TableBase.ChangedAssign(dataRow, "uname", txtUname);

                    if (cmbCname.SelectedIndex > 0)
                    {
                        txtCname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbCname.SelectedIndex]).ToString();
                    }
                    else
                        txtCname = string.Empty;
                    DB.TableBase.ChangedAssign(dataRow, "cname", txtCname);

                    if (cmbTransfer.SelectedIndex > 0)
                    {
                        txtIsTransfer = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbTransfer.SelectedIndex]).ToString();
                        isTransfer = false;
                        // The transfer cell accepts "True"/"False" (any case, as bool.TryParse
                        // allows) or "0"/"1". Anything else is a DATA error. An unmapped column
                        // stores 0.
                        if (bool.TryParse(txtIsTransfer, out isTransfer) == true)
                        {
                            // Parsed True stores 1 and False stores 0.
                            DB.TableBase.ChangedAssign(dataRow, "transfer", isTransfer ? 1 : 0);
                        }
                        else if (txtIsTransfer == "0")
                        {
                            DB.TableBase.ChangedAssign(dataRow, "transfer", 0);
                        }
                        else if (txtIsTransfer == "1")
                        {
                            DB.TableBase.ChangedAssign(dataRow, "transfer", 1);
                        }
                        else
                        {
                            IsValid = false;
                            AddLog(ImportErrorType.DATA, i, cmbTransfer);
                        }
                    }
                    else
                    {
                        DB.TableBase.ChangedAssign(dataRow, "transfer", 0);
                    }

                    // 기본 셋팅값 설정 - 고정값
                    DB.TableBase.ChangedAssign(dataRow, "ocode", ocode); // 기관
                    // The input path marks the row as coming from Excel, and both creator and
                    // updater are the logged-in user, next to the office taken from cmbOffice
                    // above.
                    DB.TableBase.ChangedAssign(dataRow, "input1_type", DataInputPath.EXCEL); // 입력경로값
                    DB.TableBase.ChangedAssign(dataRow, "b_logcode", 0); // 은행데이터코드(Default: 0)
                    DB.TableBase.ChangedAssign(dataRow, "data_creator", GVar.LoginUser.UserCode); // 작성자
                    DB.TableBase.ChangedAssign(dataRow, "data_updater", GVar.LoginUser.UserCode); // 작성자
                }
            }

            catch (Exception ex)
            {
                // An exception stops the loop part-way; the partly built m_dtImport is not used,
                // because the result is false.
                IsValid = false;
                MsgBox.ShowInformation(ex.Message);
            }

            dialog.Close();
            return IsValid;
        }
        
        /// <summary>
        /// DateTime 변환 가능한 string인지 확인하는 함수
        /// </summary>
        /// <param name="obj">받아온 값</param>
        /// <returns></returns>
        private bool IsValidDate(object obj, ref DateTime datevalue)
        {
            DateTime tempvalue;
            // Parses with the current culture. On failure datevalue keeps its previous value and
            // false is returned; for example, a cell of "abc" fails.
            if (DateTime.TryParse(obj.ToString(), out tempvalue))
            {
                datevalue = tempvalue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 데이터 임포트 함수
        /// </summary>
        private bool DataImport()
        {
            // Inserts m_dtImport row by row, writes the text log after every insert has succeeded,
            // and on any failure deletes the rows inserted so far. Returns true only when every
            // row was inserted.
            bool IsImport = true;

            // The progress total is the number of built rows, one per grid row in the range.
            double count = m_dtImport.Rows.Count;
            ProgressDialog dialog = new ProgressDialog();
            dialog.Show(this.Owner, RES.Str04407, count);

            DataRow dr = null;
            int idx = 0; // insert row count
            try
            {
                for (int i = 0; i < count; i++)
                {
                    dialog.Increase();
                    // excelRow is the 0-based grid index of the current row, which AddLog converts
                    // back to 1-based.
                    int excelRow = m_fromIndex + idx - 1; // 엑셀의 행번호
                    dr = m_dtImport.Rows[i];

                    // Insert
                    // 에러 체크
                    if (m_dbObject.IsValidInput(SaveMode.ADDNEW, dr) == false)
                    {
                        // A failed input check stops the import with the table's own message, or
                        // with a general one when the table has none.
                        if (m_dbObject.LastInvalidErrMessage != string.Empty)
                        {
                            throw new Exception(m_dbObject.LastInvalidErrMessage);
                        }
                        else
                        {
                            throw new Exception(RES.Str03985);
                        }
                    }
                    if (m_dbObject.InsertRow(dr, true) == false)
                    {
                        // The insert failure is logged against its Excel row before the exception
                        // ends the loop. For example, with a range starting at row 3, the second
                        // row fails with idx 1, so excelRow is 3 and the log shows row 4.
                        AddLog(ImportErrorType.DB_INSERT, excelRow);
                        throw new Exception(RES.Str03985);
                    }
                    // idx counts successful inserts, so the rollback below touches only those
                    // rows.
                    idx++;
                }
                // Text log lines are written only after every insert has succeeded. Each line has
                // the form "key;yyMMddHHmm", for example "123;2401311530".
                for (int i = 0; i < count; i++)
                {
                    // Rows are read again in order, and each line pairs the row's key field with
                    // its data_created value.
                    dr = m_dtImport.Rows[i];
                    AddTextLog(dr[m_dbObject.KeyField].ToString(), dr["data_created"].ToString());
                }
            }
            catch (Exception ex)
            {
                IsImport = false;

                // 에러발생 시 입력데이터 취소
                for (int i = 0; i < idx; i++)
                {
                    // Rows 0 to idx - 1 are the inserted ones; each is deleted by its key when the
                    // table allows the delete.
                    dr = m_dtImport.Rows[i];
                    if (m_dbObject.IsValidDelete(dr["code"].ToString()))
                    {
                        m_dbObject.DeleteRow(dr[m_dbObject.KeyField].ToString(), true);
                    }
                }

                // Input-check failures from inside the loop arrive here with the table's message
                // and are shown after the rollback.
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    MsgBox.ShowInformation(ex.Message);
                }
            }

            dialog.Close();

            if (IsImport)
            {
                // The success count is idx, which here equals the number of rows in m_dtImport.
                MsgBox.ShowInformation(string.Format(RES.Str04524, idx), GMod.GetApplicationProductName());
            }

            return IsImport;
        }

        /// <summary>
        /// 금액분류 ComboBox에 값을 넣어주는 부분
        /// </summary>
        /// <param name="_iOcode">Ocode 값</param>
        private bool LoadSubnameData(int _iOcode)
        {
            StringBuilder sb = new StringBuilder();
            // Each source gets a "type-subcode" code so that cash, cards, bankbooks and dictionary
            // entries share one unique key column. Cash is the fixed first row "0-0". ORDER BY
            // sorts by type_code, then subname, then subcode.
            sb.Append("SELECT '0-0' AS code, 0 AS type_code, 0 AS subcode, '현금' AS subname FROM DUAL");
            sb.Append(" UNION ALL ");
            sb.Append(" SELECT CONCAT('1-', nidx) AS code, 1 AS type_code, nidx AS subcode, name AS subname FROM credit_card ");
            // Cards and bankbooks are limited to the given office and to visible entries; the cash
            // row and dictionary entries are not tied to an office.
            sb.AppendFormat(" WHERE ocode = {0} AND hidden = 0", _iOcode);
            sb.Append(" UNION ALL ");
            sb.Append("SELECT CONCAT('2-', a.nidx) AS code, 2 AS type_code, a.nidx AS subcode, CONCAT(b.bankalias, ' ', a.name) AS subname FROM bankbook AS a");
            sb.Append(" INNER JOIN bank AS b ON a.bankcode = b.code");
            sb.AppendFormat(" WHERE a.ocode = {0} AND a.hidden = 0", _iOcode);
            sb.Append(" UNION ALL ");
            // Dictionary entries of category 6 with codes above 4 each become their own type. An
            // entry with code 7 gets key "7-7", type_code 7 and subcode 0.
            sb.Append("SELECT CONCAT(code, '-', a.code) AS code, code AS type_code, 0 AS subcode, a.name AS subname FROM code_dictionary AS a");
            sb.Append(" WHERE a.cate_code = 6 AND code > 4 AND hidden = 0 ");
            sb.Append(" ORDER BY 2, 4, 3");

            // The previous table is disposed before the new query result replaces it.
            if (m_dtSubname != null)
            {
                m_dtSubname.Dispose();
            }
            m_dtSubname = GVar.Db.GetDataTable(sb.ToString());

            // A null result means the query failed; m_dtSubname is then null and both callers
            // raise an error.
            if (m_dtSubname == null)
            {
                return false;
            }

            // This key is required by the Rows.Find call in IsValidExcelData.
            GVar.Db.CreateTablePrimaryKey(m_dtSubname, new string[] { "code" });

            return true;
        }

        /// <summary>
        /// 계정명 ComboBox에 값을 넣어주는 부분
        /// </summary>
        private bool LoadAcntnameData()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT *");
            sb.Append(" FROM cashbook_accounts");
            // Only sections 0 and 1 are read. These are the two sections that the import maps to
            // income and outlay.
            sb.Append(" WHERE `section` < 2");
            sb.Append(" AND hidden = 0");
            // Section 1 accounts come first, then section 0, each ordered by code;
            // IsValidExcelData takes the first match in this order.
            sb.Append(" ORDER BY `section` DESC, code");

            if (m_dtAcntname != null)
            {
                m_dtAcntname.Dispose();
            }
            m_dtAcntname = GVar.Db.GetDataTable(sb.ToString());

            // Returning false makes the Loaded handler close the form, or fails the current row
            // when called during validation.
            if (m_dtAcntname == null)
            {
                return false;
            }

            // The key replaces the one lost when the table is reloaded after an account is added.
            GVar.Db.CreateTablePrimaryKey(m_dtAcntname, new string[] { "code" });

            return true;
        }

        /// <summary>
        /// 파일 열기 함수
        /// </summary>
        private bool OpenFile()
        {
            // Shows the file dialog and stores the chosen path in txtPath and in the saved
            // settings. Returns false when the dialog is cancelled or an error occurs.
            try
            {
                // 엑셀파일 불러오기
                OpenFileDialog fileOpenDialog = new OpenFileDialog();
                
                // 액셀파일 / 환경설정에 따른 초기화
                string strExcelPath = SET.Default.ImportExcelPath_CashBook;
                // An empty saved path starts in the desktop folder and an existing file starts in
                // its folder. A stale path is cleared, which leaves the dialog's own default
                // folder.
                if (strExcelPath == "")
                {
                    fileOpenDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else if (File.Exists(strExcelPath))
                {
                    fileOpenDialog.InitialDirectory = Path.GetDirectoryName(strExcelPath);
                }
                else
                {
                    SET.Default.ImportExcelPath_CashBook = string.Empty;
                    SET.Default.Save();
                }

                fileOpenDialog.DefaultExt = ".xls";
                fileOpenDialog.Filter = "Excel file|*.xls;*.xlsx;*.xlsm"; // 필터링
                bool? dialogResult = fileOpenDialog.ShowDialog();
                // ShowDialog returns null or false when the user cancels.
                if (dialogResult == false || dialogResult == null)
                {
                    return false;
                }

                if (!File.Exists(fileOpenDialog.FileName))
                {
                    // A missing file is reported and nothing else changes.
                    MsgBox.ShowInformation(RES.Str04393);
                    return false;
                }

                txtPath.Text = fileOpenDialog.FileName;
                if (txtPath.Text != "" | txtPath.Text != string.Empty)
                {
                    // The path is saved so InitControls can restore it and OpenFile can start in
                    // its folder next time.
                    SET.Default.ImportExcelPath_CashBook = txtPath.Text;
                    SET.Default.Save();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                // Errors reset the form so no half-loaded file stays shown.
                ResetControls();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 엑셀파일 확장자 체크 및 시트 콤보박스에 값을 적용해주는 함수
        /// </summary>
        private bool InitExcelSheet()
        {
            // Opens the file over OLE DB, lists its worksheets in cmbSheet and picks a default.
            // The connection is disposed in finally on every path.
            System.Data.OleDb.OleDbConnection sqlConn = null;

            try
            {
                if (txtPath.Text == null ||
                    txtPath.Text == string.Empty ||
                    !File.Exists(txtPath.Text))
                {
                    MsgBox.ShowInformation(RES.Str04392);
                    return false;
                }

                sqlConn = new System.Data.OleDb.OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
                sqlConn.Open();

                // Rows of the Tables schema carry each sheet or defined name in TABLE_NAME.
                DataTable dtSheet = sqlConn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, null);
                if (dtSheet == null)
                {
                    // Reading the schema failed, so the connection is closed and the user is told.
                    sqlConn.Close();
                    MsgBox.ShowInformation(RES.Str04391);
                    return false;
                }

                // Clearing raises SelectionChanged with removed items, but SelectedItem is then
                // null, so cmbSheet_SelectionChanged returns early.
                cmbSheet.Items.Clear();
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";

                for (int i = 0; i < dtSheet.Rows.Count; i++)
                {
                    // OLE DB lists worksheets as "Name$". Text after '$' marks a defined name such
                    // as a filter or print range, which is not a sheet.
                    string[] strTemp = dtSheet.Rows[i]["TABLE_NAME"].ToString().Split('$');
                    if (strTemp.Length > 1)
                    {
                        // For example, a TABLE_NAME of "Sheet1$_FilterDatabase" splits into
                        // "Sheet1" and "_FilterDatabase" and is skipped.
                        if (strTemp[1].Contains("FilterDatabase") || strTemp[1].Contains("Print_Titles"))
                        {
                            continue;
                        }
                    }
                    // Names whose own part carries these markers are skipped as well.
                    if (strTemp[0].Contains("DvListSource1")
                        || strTemp[0].ToUpper().Contains("FILTERDATABASE")
                        || strTemp[0].ToUpper().Contains("PRINT_TITLES"))
                    {
                        continue;
                    }
                    // Sheets with no data rows are left out of the list.
                    System.Data.OleDb.OleDbDataReader reader = new System.Data.OleDb.OleDbCommand("SELECT * FROM [" + dtSheet.Rows[i]["TABLE_NAME"].ToString() + "]", sqlConn).ExecuteReader();
                    bool hasRows = reader.HasRows;
                    reader.Close();
                    if (!hasRows)
                    {
                        continue;
                    }
                    // The key keeps the raw table name for the SELECT. The display value drops the
                    // quotes that surround sheet names containing spaces.
                    cmbSheet.Items.Add(new KeyValuePair<string, string>(dtSheet.Rows[i]["TABLE_NAME"].ToString(), strTemp[0].Replace("'", "").Trim()));
                }

                // Selection starts at the first sheet, and an item whose text equals RES.Str04493
                // takes over; with several matches the last one wins.
                cmbSheet.SelectedIndex = 0;
                for (int i = 0; i < cmbSheet.Items.Count; i++)
                {
                    if (cmbSheet.Items[i].ToString() == RES.Str04493)
                    {
                        cmbSheet.SelectedIndex = i; // 기본값을 sheet1로 선택함
                    }
                }

                sqlConn.Close();
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException from this block, such as the one OLE DB raises when
                // the connection's provider is not registered, is handed to
                // GVar.SetUpAccessDataBaseX64, and false is returned without a message box here.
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
                if (sqlConn != null)
                {
                    sqlConn.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// 엑셀파일에서 시트를 선택해서 DataTable에 load해 dataGrid에 출력함.
        /// </summary>
        private bool LoadExcelSheet()
        {
            // Reads the selected sheet into a new DataTable, drops columns that are entirely
            // empty, binds the table to the grid, refreshes the row count and field combos, then
            // logs the sheet name.
            try
            {
                if (!IsValidExcelFile())
                {
                    return false;
                }

                // dataGrid 초기화
                DataTable dt = new DataTable();
                // The using block closes the connection once the sheet has been read.
                using (System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    conn.Open();

                    // SelectedValue is the raw TABLE_NAME key stored by InitExcelSheet, in
                    // brackets so names with spaces or "$" work as a table name.
                    System.Data.OleDb.OleDbCommand excelCmd = new System.Data.OleDb.OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", conn);

                    System.Data.OleDb.OleDbDataAdapter dataAdapter = new System.Data.OleDb.OleDbDataAdapter();
                    dataAdapter.SelectCommand = excelCmd;

                    // Fill builds the columns from the sheet; their names become the grid headers
                    // that FillComboBoxItems lists later.
                    dataAdapter.Fill(dt);
                }

                // 엑셀에서 불러 올 시 공백 셀이 하나라도 있으면 faia.excel.data.dll 만 설치하면 datagrid 에 공백으로 자동 채워져서 공백 컬럼 제거함
                EmptyColumnDel(dt);

                // FillComboBoxItems must run after the grid is bound, because it reads the grid's
                // column headers.
                dataGridExcel.ItemsSource = dt;
                RefreshDataCount();
                FillComboBoxItems();

                // The log shows the sheet's display value, without the "$" suffix.
                string logMessage = string.Format(RES.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
                AddLog(logMessage);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 엑셀파일 불러 올 시 공백 셀이 하나라도 있으면 faia.excel.data.dll 만 설치하면 datagrid 에 공백으로 자동 채워지는 오류 해결하기
        /// </summary>
        /// <param name="dt"></param>
        private void EmptyColumnDel(DataTable dt)
        {
            // A column is removed when every cell is an empty string. With zero rows the inner
            // loop never runs and all columns are kept.
            bool isempty = true;
            // Cells are compared as text, so DBNull counts as empty. If column A holds "" and "x"
            // and column B holds "" and "", A is kept and B is removed.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    isempty = false;
                    if (dt.Rows[j][i].ToString() != "")
                    {
                        // isempty becomes true once a non-empty cell is found, and stays false
                        // only when every cell in the column is empty.
                        isempty = true;
                        break;
                    }
                }
                // column 값이 모두 비어 있으면 column 삭제
                if (isempty == false)
                {
                    dt.Columns.RemoveAt(i);
                    // This step back is needed because RemoveAt shifts the next column into index
                    // i.
                    i--;
                }
            }
        }

        /// <summary>
        /// dataGrid의 데이터 개수를 화면에 출력해주는 함수
        /// </summary>
        private void RefreshDataCount()
        {
            if (dataGridExcel == null)
            {
                return;
            }

            // The count uses group separators; for example, 1234 becomes "1,234" in a culture that
            // uses commas.
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// 필드 연결시 Excel 파일의 필드를 읽어와 자료를 채워주는 함수
        /// </summary>
        private void FillComboBoxItems()
        {
            List<string> colList = new List<string>();
            colList.Add("*");
            // Column 0 of the grid is never offered. Its slot holds "*", so combo index 0 means
            // "not mapped" and combo index i equals grid column i. IsValidFieldComboBox and every
            // GetCellValue call rely on this alignment.
            for (int i = 1; i < dataGridExcel.Columns.Count; i++)
            {
                colList.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            // Only combos under fieldComboBoxes whose Tag is set receive the list; InitComboBox
            // tags the nine field combos. Each combo then preselects the column whose header
            // equals its label.
            foreach (MjWpfControls.MjComboBox cmb in ControlsUtil.FindVisualChildren<MjWpfControls.MjComboBox>(fieldComboBoxes))
            {
                if (cmb.Tag != null)
                {
                    cmb.ItemsSource = colList;
                    SelectComboBoxItem(cmb);
                }
            }
        }

        /// <summary>
        /// Excel 파일 및 그에 상응하는 control 초기화
        /// </summary>
        private void ResetControls()
        {
            // Clears everything tied to the current file, so no stale sheet, rows or column
            // mappings remain on screen.
            txtPath.Text = string.Empty;
            cmbSheet.Items.Clear();

            dataGridExcel.ItemsSource = null;
            foreach (MjWpfControls.MjComboBox cmb in ControlsUtil.FindVisualChildren<MjWpfControls.MjComboBox>(fieldComboBoxes))
            {
                cmb.ItemsSource = null;
            }
            RefreshDataCount();

            AddLog(RES.Str04387);
        }

        /// <summary>
        /// Tag에 값이 있는 cmbControl의 값을 Tag value와 같은 값으로 자동 선택해 주는 펑션
        /// </summary>
        /// <param name="_cmb">값을 선택할 cmbControl</param>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null)
            {
                return;
            }
            // Items are the header captions from FillComboBoxItems. An exact match with the tag's
            // label wins, so a sheet whose header equals the label is mapped with no user action.
            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                // 현재 선택된 아이템이 해당 ComboBox의 Tag.label 값과 같을 경우 캐스팅 후 해당 아이템으로 선택
                if(_cmb.Items[i].Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }

            // 위의 작업이 실행되지 않을 경우 콤보박스 공백으로 초기화
            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// 로그 기록 함수 (일반용)
        /// </summary>
        /// <param name="_message">입력할 로그 내용</param>
        /// <param name="_rowIndex">로그에 셀 이동 내용 사용 시 행번호</param>
        /// <param name="_cmb">로그에 셀 이동 내용 사용 시 해당 인덱스 가져옴</param>
        private void AddLog(string _message, int _rowIndex = -1, MjWpfControls.MjComboBox _cmb = null)
        {
            // Adds a general message. With a row and a combo it also records the cell so the entry
            // can jump to it, and the list scrolls to the newest entry.
            try
            {
                ListViewLog logItem = new ListViewLog();
                logItem.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                logItem.logMessage = _message;
                // The 0-based grid index is stored as a 1-based row. ExcelCellSelection subtracts
                // 1 again before focusing.
                logItem.logExcelRow = _rowIndex == -1 ? string.Empty : (_rowIndex + 1).ToString();
                // The combo index doubles as the grid column index because of how
                // FillComboBoxItems aligns them.
                logItem.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                // Reading the header uses the combo's index as a grid column index, so the combo
                // must still hold the column list.
                logItem.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                logItem.logComboBoxLabel = _cmb == null ? string.Empty : (_cmb.Tag as ComboBoxTag).label;

                listViewLog.Items.Add(logItem);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        /// <summary>
        /// 로그 기록 함수 (오류 체크용)
        /// </summary>
        /// <param name="_rowIndex">로그에 셀 이동 내용 사용 시 행번호</param>
        /// <param name="_cmb">로그에 셀 이동 내용 사용 시 해당 인덱스 가져옴</param>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjWpfControls.MjComboBox _cmb = null)
        {
            // Builds the message from the error type, then records the cell as the general
            // overload does. Types that format the combo label need a non-null combo; a null one
            // throws, and the catch shows that as a message.
            try
            {
                string logMessage = string.Empty;
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        logMessage = string.Format(RES.Str04401, (_cmb.Tag as ComboBoxTag).label);
                        break;
                    case ImportErrorType.DATA:
                        logMessage = string.Format(RES.Str04396, (_cmb.Tag as ComboBoxTag).label);
                        break;
                    case ImportErrorType.TYPE_CASTING:
                        logMessage = string.Format(RES.Str04400, (_cmb.Tag as ComboBoxTag).label);
                        break;
                    case ImportErrorType.DB_UPDATE:
                        logMessage = RES.Str04427;
                        break;
                    case ImportErrorType.DB_INSERT:
                        logMessage = RES.Str04397;
                        break;
                    case ImportErrorType.CLOSING_DATA:
                        logMessage = string.Format(RES.Str04398, (_cmb.Tag as ComboBoxTag).label);
                        break;
                    case ImportErrorType.HIDDEN:
                        logMessage = RES.Str09002;
                        break;
                }

                ListViewLog logItem = new ListViewLog();
                logItem.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                logItem.logMessage = logMessage;
                // Every error entry has a row; the 0-based grid index is stored 1-based.
                logItem.logExcelRow = (_rowIndex + 1).ToString();
                logItem.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                logItem.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                logItem.logComboBoxLabel = _cmb == null ? string.Empty : (_cmb.Tag as ComboBoxTag).label;

                listViewLog.Items.Add(logItem);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        #region Log files

        /// <summary>
        /// Sets m_sLogFileName for AddTextLog and must run before DataImport. The log folder below
        /// the current working directory is created when it is missing.
        /// </summary>
        private void LogFileEdit()
        {
            string sFileName = string.Empty;
            string sPath = string.Empty;

            sPath = Directory.GetCurrentDirectory() + @"\DBS\엑셀가져오기_로그";
            if (!Directory.Exists(sPath))
                Directory.CreateDirectory(sPath);

            // With an empty path the previous name stays in m_sLogFileName.
            if (txtPath.Text.Length > 0)
            {
                // This takes the file name without its folder, then drops the extension. For
                // example, "C:\a\book.xlsx" becomes "book".
                sFileName = txtPath.Text.Substring(txtPath.Text.LastIndexOf(@"\") + 1, txtPath.Text.Length - txtPath.Text.LastIndexOf(@"\") - 1);
                sFileName = sFileName.Substring(0, sFileName.LastIndexOf("."));

                // The name combines a fixed prefix, a timestamp and the Excel file name, for
                // example "<prefix>_240131_153000_book.log".
                m_sLogFileName = sPath + @"\" + RES.Str01277 + "_" + DateTime.Now.ToString("yyMMdd_HHmmss_") + sFileName + ".log";
            }
        }
        private void AddTextLog(string code, string data_created)
        {
            // Appends one line per imported row, creating the file on first use. data_created is
            // parsed as a date and shortened to minutes.
            File.AppendAllText(m_sLogFileName, code + ";" + DateTime.Parse(data_created).ToString("yyMMddHHmm") + Environment.NewLine);
        }
        #endregion
        #endregion

    }
}
