/*
 * Updates existing sale_mk rows from an Excel sheet. The user picks a workbook, one sheet is read
 * through OLE DB into dataGridExcel, and combo boxes map sheet columns to mk_siteordno,
 * mk_fixdate, mk_invoice, mk_delprice and mk_realprodnm. btnImport_Click runs the steps in order:
 * IsValidControls fixes the 1-based row range, IsValidExcelData checks dates and value types
 * against the sale_mk schema, and DataImport finds each row's records by mk_siteordno or
 * mk_invoice (chosen by cmbSync) and sends one UPDATE per matching midx/seq. In every mapping
 * combo, item index i is also the grid column index, because item 0 is the "*" placeholder that
 * takes the place of grid column 0. Each step writes to listViewLog, and an entry that carries a
 * row and column can focus that grid cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// 출고가져오기
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MarsaSaleUpdateImportUC : MdiChildCommon
    {
        #region ==================== Member Variable & Property ====================

        // 출고가져오기만 기본 설정 제공
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, fetched in the constructor with the form config's ID as the key.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Set to SALE in the constructor. IsValidDataType uses it to choose the schema table and
        /// progress caption, and LogFileEdit puts its integer value into the log file name.
        /// </summary>
        private BizMode m_bizMode;
        /// <summary>
        /// Filled by IsValidDataType from a query with a.midx = -1, so that the query supplies the
        /// sale_mk column definitions that each mapped value is checked against.
        /// </summary>
        private DataTable m_dtImport;
        /// <summary>
        /// 1-based inclusive row range set by IsValidRange. Loops run from m_fromIndex - 1 while
        /// below m_toIndex, so from 3 to 5 visits 0-based rows 2, 3 and 4.
        /// </summary>
        private int m_fromIndex;
        private int m_toIndex;
        /// <summary>
        /// Opened by btnHelp_Click.
        /// </summary>
        private string m_helpAddr = "http://help.example/faq/excel_sales.html";
        private Dictionary<readTextClass, string> dic = new Dictionary<readTextClass, string>();
        Dictionary<string, int> masterKey = new Dictionary<string, int>();
        int m_nLogFileff = -1;
        string m_sLogFileName = string.Empty;
        /// <summary>
        /// Chooses the message in the typed AddLog overload. DUPLICATION, DATA, TYPE_CASTING and
        /// CLOSING_DATA format the mapping combo's label into the message, so those cases need a
        /// combo box passed in.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            TYPE_CASTING,
            DB_UPDATE,
            DB_INSERT,
            CLOSING_DATA,
            HIDDEN
        }
        /// <summary>
        /// One entry in listViewLog. Entries written by the typed AddLog carry a 1-based row and a
        /// column index, which ExcelCellSelection uses to move the grid focus. Plain messages leave
        /// both empty.
        /// </summary>
        private class ListViewLog
        {
            /// <summary>
            /// 로그찍는 시간
            /// </summary>
            public string logDateTime { get; set; }
            /// <summary>
            /// 로그 내용
            /// </summary>
            public string logMessage { get; set; }
            /// <summary>
            /// 엑셀 값이 맞지 않는 로우
            /// </summary>
            public string logExcelRow { get; set; }
            /// <summary>
            /// 대상 컬럼
            /// </summary>
            public string logExcelColumn { get; set; }
            /// <summary>
            /// 대상 컬럼의 이름
            /// </summary>
            public string logHeaderCaption { get; set; }
            /// <summary>
            /// 대상 필드
            /// </summary>
            public string logComboBoxLabel { get; set; }

            /// <summary>
            /// ListViewLog object를 ToString으로 해놓아야 WPF ListView ItemSource Mapping이 자동으로 됩니다.
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // With row "5" and caption "Qty", this gives "[time] 5, Qty : message". A plain
                // message with an empty row gives just "[time] message".
                string strNewMessage = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + strNewMessage + logMessage;
            }
        }
        public int MasterIndex { get; private set; }

        #endregion

        #region ==================== Constructor & Destructor ====================

        public MarsaSaleUpdateImportUC()
        {
            // The form config is keyed by this type's name, and the grid config by that config's
            // ID, so the two must be created in this order.
            InitializeComponent();
            m_bizMode = BizMode.SALE;
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // sp1 starts collapsed.
            sp1.Visibility = System.Windows.Visibility.Collapsed;
        }

        #endregion

        #region ==================== Event Handler ====================

        /// <summary>
        /// 윈도우 로드될 때 폼 초기화
        /// </summary>
        private void SaleImport_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls fails when LoadedCommon rejects the saved form config, and the window
            // then closes without loading anything.
            if (!InitControls())
            {
                Close();
            }
        }

        /// <summary>
        /// 화면 렌더링 후 권한 체크 및 엑셀 불러오기
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // 화면의 권한을 체크한다.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                // Without the view/use right the window closes before any workbook is read.
                Close();
                return;
            }

            // 엑셀 파일이 이미 선택되어 있으면 불러오기
            if (txtPath.Text != "")
            {
                // InitControls restores the saved path only when that file still exists, so a
                // restored path loads the workbook automatically.
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        /// <summary>
        /// 윈도우 닫히기 전 처리
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Passes the form config to ClosingCommon. That config also holds the cmbSync choice
            // written in cmbSync_SelectionChanged.
            ClosingCommon(m_cfgForm);
        }

        /// <summary>
        /// 단축키 처리 Preview
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 opens a file and F5 reloads it, but only with no modifier keys. The key is marked
            // handled so it goes no further.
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

        /// <summary>
        /// 가져오기 버튼 클릭시 해당 폴더를 이미 선택했으니 다시 새로고침 버튼 클릭
        /// </summary>        
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // OpenFile returns true only after an existing file was chosen and stored in txtPath,
            // so the reload reads the new file.
            if (OpenFile() == true) ControlsUtil.PerformClick(btnRefresh);
        }

        /// <summary>
        /// 새로고침 버튼 클릭
        /// </summary>        
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is reset on every exit path below.
            Cursor = Cursors.Wait;

            // InitExcelSheet must run first: it refills cmbSheet, and LoadExcelSheet reads the
            // sheet key from cmbSheet.SelectedValue.
            if (!InitExcelSheet())
            {
                // ResetControls clears txtPath and the mappings, so a workbook that failed is not
                // reloaded by a later F5.
                ResetControls();
                Cursor = Cursors.Arrow;
                return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();
            }

            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 헬프 버튼 클릭
        /// </summary>        
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Launches the named browser process with the help address.
            Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        /// <summary>
        /// 출고가져오기 버튼 클릭
        /// </summary>        
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            // This must come first. IsValidRange inside it sets m_fromIndex and m_toIndex, which
            // the confirmation text and every later loop read.
            if (!IsValidControls())
            {
                Cursor = Cursors.Arrow;
                return;
            }

            // 시작
            string strAsk = string.Format(Properties.Resources.Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1);
            // Five resource sentences are joined in order, each followed by a blank line, and the
            // range sentence comes last. With range 3 to 7 it is formatted with 3, 7 and a count
            // of 5.
            string strAsk2 = Properties.Resources.Str04380 + "\n\n";
            string strAsk3 = Properties.Resources.Str04381 + "\n\n";
            string strAsk4 = Properties.Resources.Str04382 + "\n\n";
            string strAsk5 = Properties.Resources.Str04383 + "\n\n";
            string strAsk6 = Properties.Resources.Str04384 + "\n\n";
            strAsk = strAsk2 + strAsk3 + strAsk4 + strAsk5 + strAsk6 + strAsk;
            // Only Yes goes on; any other answer stops with no database work.
            if (MsgBox.ShowYesNo(strAsk) != MessageBoxResult.Yes)
            {
                Cursor = Cursors.Arrow;
                return;
            }

            // 로그에 유효성 검사 시작 기록
            AddLog(Properties.Resources.Str04390);

            // IsValidExcelData also rebuilds m_dtImport. On failure nothing is written, and the
            // end-of-validation entry is still logged before the message box.
            if (!IsValidExcelData())
            {
                Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04388);
                MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }

            // 로그에 유효성 검사 종료 기록
            AddLog(Properties.Resources.Str04388);
            // Sets m_sLogFileName from the workbook name before the import starts.
            LogFileEdit();
            // 로그에 데이터 가져오기 시작 기록
            AddLog(Properties.Resources.Str04395);

            // A false result logs Str04386 and shows Str04394. In both cases the method ends by
            // logging Str04389.
            if (!DataImport())
            {
                Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04386);
                MsgBox.ShowInformation(Properties.Resources.Str04394, GMod.GetApplicationProductName());
            }

            Cursor = Cursors.Arrow;
            AddLog(Properties.Resources.Str04389);
        }

        /// <summary>
        /// 닫기 버튼 클릭
        /// </summary>        
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// PreviewKeyDown 텍스트박스에서 엔터치면 Open
        /// </summary>        
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in an empty path box opens the file dialog.
            if (txtPath.Text == string.Empty && e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnOpen);
            }
            // With a path present, the key goes to ControlsUtil.MyMoveFocus. When it returns true
            // the event is consumed; otherwise focus is put back on txtPath.
            if (txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }
            txtPath.Focus();
        }

        /// <summary>
        /// path버튼 클릭 시 가져오기
        /// </summary>        
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            // Shares the btnOpen path, so picking a file also reloads it.
            ControlsUtil.PerformClick(btnOpen);
        }

        /// <summary>
        /// cmbSheet코드변경 시 창 새로고침 버튼 클릭
        /// </summary>        
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips events with nothing removed or nothing selected, such as clearing the list or
            // the first selection after InitExcelSheet refills it. Only a real switch of sheet
            // reloads here.
            if (e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                return;
            }

            // A failed reload clears the controls, just as btnRefresh_Click does.
            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        /// <summary>
        /// range체크시 시트를 새로 읽어오는데 체크해제했을시엔 txtFrom, txtTo Enable = true
        /// </summary>        
        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // Only enables or disables the inputs. IsValidRange reads txtFrom and txtTo only when
            // chkRange is checked.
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

        /// <summary>
        /// 복사 버튼 클릭
        /// </summary>        
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // true acts on the whole log and false on the selection only.
            CopyLog(true);
        }

        /// <summary>
        /// 저장 버튼 클릭
        /// </summary>        
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // true saves the whole log.
            SaveLog(true);
        }

        /// <summary>
        /// 삭제 버튼 클릭
        /// </summary>        
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // true asks to delete the whole log.
            DeleteLog(true);
        }

        /// <summary>
        /// 리스트뷰에서 키다운
        /// </summary>        
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Enter moves the grid focus to the cell recorded in the selected log entry.
                case Key.Enter:
                    {
                        // Excel Cell Selection
                        ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
                    }
                    break;
                case Key.A:
                    {
                        // Ctrl+A, Ctrl+C and Ctrl+S act on the list; without Ctrl these keys do
                        // nothing here.
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        {
                            // Listview 전체 선택
                            listViewLog.SelectAll();
                        }
                    }
                    break;
                case Key.C:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        {
                            // Listview 전체 복사
                            CopyLog(false);
                        }
                    }
                    break;
                case Key.S:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        {
                            // Listview 전체 저장
                            SaveLog(false);
                        }
                    }
                    break;
                case Key.Delete:
                    {
                        // Delete removes only the selected entries, after confirmation.
                        DeleteLog(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// 리스트뷰에서 마우스더블클릭
        /// </summary>        
        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The entry comes from the DataContext of the clicked element. A click on empty list
            // space has no ListViewLog there and is ignored.
            ListViewLog originalSource = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if (originalSource != null)
            {
                // Excel Cell Selection
                ExcelCellSelection((ListViewLog)originalSource);
            }
        }

        /// <summary>
        /// 선택항목 복사 메뉴 클릭
        /// </summary>        
        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(false);
        }

        /// <summary>
        /// 선택항목 저장 메뉴 클릭
        /// </summary>        
        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(false);
        }

        /// <summary>
        /// 선택항목 삭제 메뉴 클릭
        /// </summary>        
        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(false);
        }

        /// <summary>
        /// 전체메뉴 선택 메뉴 클릭
        /// </summary>        
        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            listViewLog.SelectAll();
        }


        #endregion

        //-------------------------------------------------------------------
        #region ==================== Function ====================

        /// <summary>
        /// 폼을 초기화
        /// </summary>
        private bool InitControls()
        {
            // 이전 폼크기 기억하게
            if (!LoadedCommon(m_cfgForm)) return false;
            // 그리드 컨트롤 초기화
            InitDataGrid();
            // 콤보박스 아이템 초기화
            InitComboBox();

            // The last workbook path survives between sessions in application settings.
            string strOldPath = Settings.Default.MarsaSaleUpdateImportExcelPath;
            if (File.Exists(strOldPath))
            {
                txtPath.Text = strOldPath;
            }
            else
            {
                // A stale path is cleared and saved, so OpenFile falls back to the desktop next
                // time.
                Settings.Default.MarsaSaleUpdateImportExcelPath = string.Empty;
                Settings.Default.Save();
            }

            // Restores the key mode saved by cmbSync_SelectionChanged, defaulting to "0". Index 0
            // keys rows by mk_siteordno; any other index keys them by mk_invoice.
            cmbSync.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSync", "0"));
            // The mk_siteordno mapping is editable only while it is the key.
            if(cmbSync.SelectedIndex == 0) { cmbMk_siteordno.IsEnabled = true; }
            else { cmbMk_siteordno.IsEnabled = false; }
            return true;
        }

        /// <summary>
        /// 엑셀 그리드 컨트롤 초기화
        /// </summary>
        private void InitDataGrid()
        {
            // Applies the saved grid layout in view-only style.
            dataGridExcel.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        /// <summary>
        /// 콤보박스 아이템 초기화
        /// </summary>
        private bool InitComboBox()
        {
            // Any exception is shown and reported as false rather than thrown.
            try
            {
                // Each Tag pairs the caption of the matching label with a sale_mk column name.
                // SelectComboBoxItem uses the label to auto-pick a header, the Tag marks the combo
                // as a mapping in FillComboBoxItems and IsValidDataType, and the field names the
                // schema column to check.
                cmbMk_siteordno.Tag = new ComboBoxTag(lblMk_siteordno.Content.ToString(), "mk_siteordno");
                cmbMk_fixdate.Tag = new ComboBoxTag(lblMk_fixdate.Content.ToString(), "mk_fixdate");
                cmbMk_invoice.Tag = new ComboBoxTag(lblMk_invoice.Content.ToString(), "mk_invoice");
                cmbMk_delprice.Tag = new ComboBoxTag(lblMk_delprice.Content.ToString(), "mk_delprice");
                cmbMk_realprodnm.Tag = new ComboBoxTag(lblMk_realprodnm.Content.ToString(), "mk_realprodnm");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 엑셀파일 오픈
        /// </summary>
        private bool OpenFile()
        {
            string strOldPath = string.Empty;
            try
            {
                OpenFileDialog newFileDialog = new OpenFileDialog();

                //파일 경로 기본설정을 저장된 경로나 잡고 없으면 바탕화면 지정
                strOldPath = Settings.Default.MarsaSaleUpdateImportExcelPath;
                // Starting folder: the desktop when no path is saved, or the saved file's folder
                // when it exists. A saved path that is gone is cleared, and the dialog keeps its
                // own default.
                if (strOldPath == "")
                {
                    newFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else if (File.Exists(strOldPath))
                {
                    newFileDialog.InitialDirectory = Path.GetDirectoryName(strOldPath);
                }
                else
                {
                    Settings.Default.MarsaSaleUpdateImportExcelPath = string.Empty;
                    Settings.Default.Save();
                }

                //확장자 3개 설정
                newFileDialog.DefaultExt = ".xls";
                // Offers .xls, .xlsx and .xlsm under one filter entry.
                newFileDialog.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                bool? bDlgResult = newFileDialog.ShowDialog();
                // A cancelled or closed dialog returns false, so btnOpen_Click does not reload.
                if (bDlgResult == false || bDlgResult == null)
                {
                    return false;
                }

                // Rejects a name that does not exist on disk, for example one typed into the
                // dialog.
                if (!File.Exists(newFileDialog.FileName))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }

                // 기존 경로 저장
                txtPath.Text = newFileDialog.FileName;
                // Saves the chosen path so InitControls and the next OpenFile can start from it.
                if (txtPath.Text != "" || txtPath.Text != string.Empty)
                {
                    Settings.Default.MarsaSaleUpdateImportExcelPath = txtPath.Text;
                    Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                // On error the controls are cleared, so a half-set path is not left behind.
                MsgBox.ShowInformation(ex.Message);
                ResetControls();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 파일패스, 시트, 그리드, 범위, 콤보박스 초기화
        /// </summary>    
        private void ResetControls()
        {
            //  파일패스, 시트, 그리드, 범위, 콤보박스 초기화
            txtPath.Text = string.Empty;
            // Clears the sheet list, grid data and every mapping combo's items, then updates the
            // shown row count.
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;

            foreach (var item in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                item.ItemsSource = null;
            }
            RefreshDataCount();

            // Logs the reset so the log shows why the grid emptied.
            AddLog(Properties.Resources.Str04387);
        }

        /// <summary>
        /// cmbSheet에 엑셀 시트 넣기
        /// </summary>
        private bool InitExcelSheet()
        {
            // Shows the missing path next to the message.
            if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392 + " " + txtPath.Text);
                return false;
            }
            OleDbConnection objConn = null;
            try
            {
                // Builds the OLE DB connection through GMod.GetExcelConnectString.
                objConn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
                objConn.Open();
                // The Tables schema has one row per sheet or named range, with the name in
                // TABLE_NAME.
                DataTable dbSchema = objConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                if (dbSchema == null)
                {
                    objConn.Close();
                    MsgBox.ShowInformation(Properties.Resources.Str04391);
                    return false;
                }

                // Each item is a KeyValuePair. Key is the raw TABLE_NAME used in the SELECT, and
                // Value is the display name shown by DisplayMemberPath.
                cmbSheet.Items.Clear();
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";

                //시트갯수만큼 for문 돌리면서 SelectedItem 리스트에 "시트명$" 입력 
                for (int i = 0; i < dbSchema.Rows.Count; i++)
                {
                    string strTemp = dbSchema.Rows[i]["TABLE_NAME"].ToString();

                    //엑셀 셀 데이터 찾기나 바꾸기 끝에 $FilterDatabase 가 들어가서 제거함
                    string[] stringTemp = strTemp.Split('$');
                    // Text after the first '$' marks helper ranges. "Sheet1$_FilterDatabase"
                    // splits into "Sheet1" and "_FilterDatabase" and is skipped, while a name
                    // without '$' passes this test.
                    if (stringTemp.Length > 1 ? (!stringTemp[1].Contains("FilterDatabase") && !stringTemp[1].Contains("Print_Titles")) : true)
                    {
                        // The part before '$' is also checked, ignoring case, for the same helper
                        // names and for DvListSource1.
                        if (!stringTemp[0].Contains("DvListSource1") && !stringTemp[0].ToUpper().Contains("FILTERDATABASE") && !stringTemp[0].ToUpper().Contains("PRINT_TITLES"))
                        {
                            // A reader is opened only to test HasRows, so empty sheets never
                            // appear in the list.
                            OleDbDataReader objReader = new OleDbCommand("SELECT * FROM [" + dbSchema.Rows[i]["TABLE_NAME"].ToString() + "]", objConn).ExecuteReader();
                            bool hasRows = objReader.HasRows;
                            objReader.Close();
                            if (hasRows == true)
                            {
                                // Quotes are removed for display: "'My Sheet$'" splits into "'My
                                // Sheet" and "'", which shows as "My Sheet".
                                cmbSheet.Items.Add(new KeyValuePair<string, string>(dbSchema.Rows[i]["TABLE_NAME"].ToString(), stringTemp[0].Replace("'", "").Trim()));
                            }
                        }
                    }
                }

                // Selecting the first sheet here does not trigger a load, because nothing was
                // removed. btnRefresh_Click calls LoadExcelSheet next.
                cmbSheet.SelectedIndex = 0;
                objConn.Close();
            }
            catch (InvalidOperationException e)
            {
                // An InvalidOperationException from the OLE DB layer goes to
                // GVar.SetUpAccessDataBaseX64 instead of a message box, and the refresh stops.
                GVar.SetUpAccessDataBaseX64();
                return false;
            }
            catch (Exception e)
            {
                MsgBox.ShowInformation(e.Message);
                return false;
            }
            finally
            {
                // Runs on every path, including the early return when no schema is found.
                if (objConn != null)
                {
                    objConn.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// 엑셀파일 불러오기
        /// </summary>
        private bool LoadExcelSheet()
        {
            try
            {
                // IsValidExcelFile shows its own message for a missing file or sheet.
                if (!IsValidExcelFile())
                {
                    return false;
                }

                // 엑셀 파일 Load
                DataTable dtTable = new DataTable();
                // The using block closes the connection once the table is filled; the DataTable
                // keeps the data.
                using (OleDbConnection conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    conn.Open();
                    OleDbDataAdapter sda = new OleDbDataAdapter();
                    // The Key of the selected item is the exact TABLE_NAME, bracketed so names
                    // with spaces or '$' still work.
                    OleDbCommand objCommand = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", conn);
                    sda.SelectCommand = objCommand;
                    sda.Fill(dtTable);
                }

                // 그리드 오토 피팅
                dataGridExcel.ItemsSource = dtTable;

                // 데이터 갯수 표시
                RefreshDataCount();

                // 콤보박스 아이템 초기화 및 선택
                FillComboBoxItems();

                // Logs the display name, not the raw key.
                string strLog = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
                AddLog(strLog);
            }
            catch (Exception e)
            {
                MsgBox.ShowInformation(e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 엑셀 데이터 갯수 표시
        /// </summary>
        private void RefreshDataCount()
        {
            if (dataGridExcel == null) return;
            // Shows the visible row count with thousands separators, for example 1234 as "1,234".
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// 콤보박스 아이템 초기화 및 선택
        /// </summary>
        private void FillComboBoxItems()
        {
            List<string> lstComboboxItems = new List<string>();
            // "*" stands in for grid column 0, so combo index i always names grid column i. Grid
            // columns A, B, C give "*", "B", "C", and choosing "C" (index 2) reads Columns[2].
            // Index 0 means the field is not mapped.
            lstComboboxItems.Add("*");
            for (int i = 1; i < dataGridExcel.Columns.Count; i++)
            {
                lstComboboxItems.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            // xaml에 선언된 콤보박스들에 그리드 헤더를 넣음
            foreach (var item in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                // Only combos with a ComboBoxTag are mappings. Every mapping gets the same list
                // and then its default choice.
                if (item.Tag != null)
                {
                    item.ItemsSource = lstComboboxItems;
                    SelectComboBoxItem(item);
                }
            }
        }

        /// <summary>
        /// 콤보박스 아이템 선택 - '* Field_Name'을 선택한다.
        /// </summary>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            // "*" 
            if (_cmb == null)
            {
                return;
            }

            if (_cmb.Tag == null)
            {
                return;
            }

            // Picks the header whose text equals the field's label caption, so a sheet whose
            // headers match the screen labels maps itself.
            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                if (_cmb.Items[i].Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }

            // With no matching header the field is left unmapped ("*").
            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// 로그 추가
        /// </summary>
        private void AddLog(string _message)
        {
            try
            {
                ListViewLog viewLog = new ListViewLog();
                // The timestamp text is what ToString prints between the brackets.
                viewLog.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                viewLog.logMessage = _message;
                // Empty row and column make ToString print only the message, and make
                // ExcelCellSelection ignore the entry.
                viewLog.logExcelRow = string.Empty;
                viewLog.logExcelColumn = string.Empty;
                viewLog.logHeaderCaption = string.Empty;
                viewLog.logComboBoxLabel = string.Empty;

                listViewLog.Items.Add(viewLog);
                // Keeps the newest entry in view.
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그 추가
        /// string.Format(string.Empty) - throw new FormatException();
        /// </summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null)
        {
            try
            {
                string strMessage = string.Empty;
                // Only the cases listed set a message; DB_UPDATE, DB_INSERT and HIDDEN need no
                // combo.
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        strMessage = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DATA:
                        strMessage = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.TYPE_CASTING:
                        strMessage = string.Format(Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DB_UPDATE:
                        strMessage = Properties.Resources.Str04427;
                        break;
                    case ImportErrorType.DB_INSERT:
                        strMessage = Properties.Resources.Str04397;
                        break;
                    case ImportErrorType.CLOSING_DATA:
                        strMessage = string.Format(Properties.Resources.Str04398, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.HIDDEN:
                        strMessage = Properties.Resources.Str09002;
                        break;
                }

                ListViewLog viewLog = new ListViewLog();
                viewLog.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                viewLog.logMessage = strMessage;
                // The row is stored 1-based, so 0-based grid row 4 is logged as "5".
                viewLog.logExcelRow = (_rowIndex + 1).ToString();
                // Because of the "*" placeholder, the combo index is also the grid column index.
                viewLog.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                // The caption of the mapped grid column, printed by ToString before the message.
                viewLog.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                viewLog.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                listViewLog.Items.Add(viewLog);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                // Any failure, for example a case that needs a combo when none was passed, is
                // shown instead of thrown.
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 전체 또는 선택항목 복사
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                // With an empty log nothing is copied, so the clipboard keeps its content.
                if (listViewLog.Items.Count < 1) return;

                StringBuilder logBuilder = new StringBuilder();
                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        logBuilder.AppendLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        logBuilder.AppendLine(item.ToString());
                    }
                }
                // Each entry goes on its own line, in ToString form.
                Clipboard.SetText(logBuilder.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 전체 또는 선택항목 저장
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                // An empty log opens no dialog.
                if (listViewLog.Items.Count < 1) return;

                SaveFileDialog newFileDialog = new SaveFileDialog();
                newFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                newFileDialog.Title = Properties.Resources.Str04402;
                newFileDialog.DefaultExt = ".txt";
                newFileDialog.Filter = "Text (*.txt)|*.txt;";
                var resultDlg = newFileDialog.ShowDialog();
                if (resultDlg == false || resultDlg == null)
                {
                    return;
                }

                // Add the text to the file
                var sw = new StreamWriter(newFileDialog.FileName, true, Encoding.UTF8);
                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        sw.WriteLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        sw.WriteLine(item.ToString());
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
        /// 전체 또는 선택항목 삭제
        /// </summary>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) return;

                // The prompt differs for deleting all and deleting the selection; only Yes goes
                // on.
                if (MsgBox.ShowYesNo(_isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405) != MessageBoxResult.Yes) return;

                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                }
                else
                {
                    // SelectedItems is copied to an array first, since removing items changes that
                    // collection while it is being looped over.
                    var arySelectedItems = listViewLog.SelectedItems.Cast<object>().ToArray();
                    foreach (object item in arySelectedItems)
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
        /// 그리드 Cell Selection
        /// </summary>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                // Plain messages have no row and cannot be located.
                if (_log.logExcelRow == string.Empty)
                {
                    return;
                }

                int intExcelRow;
                if (!int.TryParse(_log.logExcelRow, out intExcelRow))
                {
                    return;
                }

                int intExcelColumn;
                // A missing or bad column falls back to the first column.
                if (!int.TryParse(_log.logExcelColumn, out intExcelColumn))
                {
                    intExcelColumn = 0;
                }

                // Stops when the stored row or column is beyond what the grid holds.
                if (intExcelRow > dataGridExcel.VisibleRowCount || intExcelColumn > dataGridExcel.Columns.Count)
                {
                    return;
                }

                // Turns the 1-based logged row back into a row handle, so "5" focuses handle 4.
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32((intExcelRow - 1));
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[intExcelColumn];
            }
            catch(Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 각 컨트롤 유효성 검사
        /// </summary>        
        private bool IsValidControls()
        {
            // 엑셀 파일 존재 여부 체크
            if (!IsValidExcelFile())
            {
                // Checks run in order: file and sheet, then the range (which also sets m_fromIndex
                // and m_toIndex), then the key mapping. The first failure stops the chain.
                return false;
            }

            // Start, End Index 유효성 체크
            if (!IsValidRange())
            {
                return false;
            }

            // 중복등록 기준컬럼을 선택하지 않았을 경우 체크
            if (!IsValidCompareComboBox())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 엑셀 (파일, 시트) 유효성 검사
        /// </summary>        
        private bool IsValidExcelFile()
        {
            // path가 존재하지 않거나 시트가 없을 경우
            if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392);
                return false;
            }

            // 시트가 없을 경우
            if (cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04403);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 범위 유효성 검사
        /// </summary>        
        private bool IsValidRange()
        {
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                // Without a range the import covers every visible row, 1 to VisibleRowCount.
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

            // The numeric inputs are cast to int, so fractions are truncated.
            m_fromIndex = (int)txtFrom.Value;
            m_toIndex = (int)txtTo.Value;

            // Both ends must lie in 1..VisibleRowCount and from must not exceed to. With 10 rows,
            // 4 to 12 is rejected by the second test and 6 to 2 by the third.
            if (m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04406);
                return false;
            }

            if (m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04409);
                return false;
            }

            if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04410);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 비교 기준 콤보박스 선택 했는지 유효성 검사
        /// </summary>        
        private bool IsValidCompareComboBox()
        {
            // The key column for the current cmbSync mode must be mapped, because DataImport looks
            // up rows by it.
            if(cmbSync.SelectedIndex == 0)
            {
                if (cmbMk_siteordno.SelectedIndex == 0)
                {
                    MsgBox.ShowInformation("주문번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                    return false;
                }
            }
            else
            {
                if (cmbMk_invoice.SelectedIndex == 0)
                {
                    MsgBox.ShowInformation("송장번호는 필수 입니다.\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                    return false;
                }
            }
            

            return true;
        }

        /// <summary>
        /// 선택 범위의 엑셀 데이터의 유효성 검사
        /// (스키마에 걸리는 부분은 아래 함수에서 검사함)
        /// IsValidMapTable - TYPECASTING, DATA
        /// </summary>        
        private bool IsValidExcelData()
        {
            // Dates are checked first and the check stops at the first bad row. IsValidDataType
            // then reports every bad cell.
            if (!IsValidDealDate())
            {
                return false;
            }

            if (!IsValidDataType())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 거래일자 유효성 검사 - 비어있거나 공백인 경우 체크
        /// </summary>        
        private bool IsValidDealDate()
        {
            bool isSuccess = true;

            int intFrom = m_fromIndex - 1;

            // An unmapped date is not checked, and DataImport then leaves mk_fixdate out.
            if (cmbMk_fixdate.SelectedIndex > 0)
            {
                for (int i = intFrom; i < m_toIndex; i++)
                {
                    string strDate = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_fixdate.SelectedIndex]).ToString();
                    DateTime outputDate = new DateTime();
                    // Only the first bad date is logged (as DATA) before returning false.
                    if (IsDate(strDate, ref outputDate) == false)
                    {
                        isSuccess = false;
                        AddLog(ImportErrorType.DATA, i, cmbMk_fixdate);
                        return isSuccess;
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 날짜검사
        /// </summary>
        private bool IsDate(object obj, ref DateTime datevalue)
        {
            DateTime value;
            // DateTime.TryParse uses the current culture, so accepted formats depend on the
            // machine's settings.
            if (DateTime.TryParse(obj.ToString(), out value))
            {
                datevalue = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 데이터 타입 유효성 검사
        /// </summary>        
        private bool IsValidDataType()
        {
            // Clear 및 생성
            m_dtImport = null;
            // The table's columns carry the types and limits that TableBase.IsValidDataType checks
            // values against.
            if (m_bizMode == BizMode.BUY)
            {
                m_dtImport = GVar.Db.GetDataTable("SELECT * FROM buy_d AS a WHERE a.midx = -1", true, false);
            }
            else
            {
                m_dtImport = GVar.Db.GetDataTable("SELECT * FROM sale_mk AS a WHERE a.midx = -1", true, false);
            }

            bool isSuccess = true;

            // 진행 표시
            double dMax = double.Parse(m_toIndex.ToString());
            ProgressDialog progressDialog = new ProgressDialog();
            string strBiz = string.Empty;
            if (m_bizMode == BizMode.BUY)
            {
                strBiz = Properties.Resources.Str01035;
            }
            else
            {
                strBiz = Properties.Resources.Str01036;
            }
            // The caption is the business-mode text followed by Str04407.
            progressDialog.Show(this.Owner, strBiz + Properties.Resources.Str04407, dMax);

            int intFrom = m_fromIndex - 1;

            // 행 갯수만큼
            for (int i = intFrom; i < m_toIndex; i++)
            {
                // 진행 표시
                progressDialog.Increase();

                DataColumn column;
                object strValue;

                // A blank key cell in the active mode is logged as DATA, but checking carries on
                // so all problems are listed.
                if (cmbSync.SelectedIndex == 0)
                {
                    if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_siteordno.SelectedIndex]).ToString().TrimEnd().Equals(string.Empty))
                    {
                        isSuccess = false;
                        AddLog(ImportErrorType.DATA, i, cmbMk_siteordno);
                    }
                }
                else
                {
                    if (dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmbMk_invoice.SelectedIndex]).ToString().TrimEnd().Equals(string.Empty))
                    {
                        isSuccess = false;
                        AddLog(ImportErrorType.DATA, i, cmbMk_invoice);
                    }
                }

                // 열 개수만큼
                foreach (var cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
                {
                    // 선택되었고 TAG가 있다면 (McbCustom이 아님)
                    if (cmb.SelectedIndex != 0 && cmb.Tag != null && ((ComboBoxTag)cmb.Tag).field != "mk_siteordno" 
                        && ((ComboBoxTag)cmb.Tag).field != "mk_fixdate")
                    {
                        // 해당 테이블의 필드의 제약 조건 가져옴
                        column = m_dtImport.Columns[((ComboBoxTag)cmb.Tag).field];
                        // 선택된 필드의 엑셀 데이터 값 가져옴
                        strValue = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[cmb.SelectedIndex]);
                        // 유효성 체크함
                        if (!TableBase.IsValidDataType(column, strValue))
                        {
                            isSuccess = false;
                            AddLog(ImportErrorType.TYPE_CASTING, i, cmb);
                        }
                    }
                }
            }
            // The dialog is closed before returning, whatever the result.
            progressDialog.Close();
            return isSuccess;
        }

        /// <summary>
        /// 데이터 가져오기
        /// </summary>        
        private bool DataImport()
        {
            // Counts sheet rows for which at least one UPDATE changed a record; it is reported in
            // the final log entry.
            int delcount = 0;
            string strSql = string.Empty;

            string mk_siteordno = string.Empty;
            string mk_fixdate = string.Empty;
            string mk_invoice = string.Empty;
            string mk_realprodnm = string.Empty;
            string mk_delprice = string.Empty;
            double dPriceData = 0; // 운임비
            bool isCompare = false;

            string strWhere = string.Empty;
            string strMasterWhiere = string.Empty;

            // The lookup column follows cmbSync: mk_siteordno in mode 0, otherwise mk_invoice.
            if (cmbSync.SelectedIndex == 0)
            {
                strWhere = "a.mk_siteordno";
            }
            else
            {
                strWhere = "a.mk_invoice";
            }

            DataTable dtSaleMk_Master = null;

            // 진행 표시
            double dMax = double.Parse(m_toIndex.ToString());
            ProgressDialog progressDialog = new ProgressDialog();
            string strBiz = string.Empty;
            strBiz = "주문배송 ";
            progressDialog.Show(this.Owner, strBiz + Properties.Resources.Str04414, dMax);

            int intFrom = m_fromIndex - 1;

            for (int r = intFrom; r < m_toIndex; r++)
            {
                // Values are cleared for each row so one row's cells do not carry into the next.
                mk_siteordno = string.Empty;
                mk_fixdate = string.Empty;
                mk_invoice = string.Empty;
                mk_delprice = string.Empty;

                dPriceData = 0; // 운임비
                dtSaleMk_Master = null;
                isCompare = false;

                // 데이터 컬럼 수만큼
                mk_siteordno = dataGridExcel.GetCellValue(r, dataGridExcel.Columns[cmbMk_siteordno.SelectedIndex]).ToString();

                if (cmbMk_fixdate.SelectedIndex > 0)
                {
                    // The date was already checked by IsValidDealDate; any form that parses is
                    // written as yyyy-MM-dd.
                    mk_fixdate = DateTime.Parse(dataGridExcel.GetCellValue(r, dataGridExcel.Columns[cmbMk_fixdate.SelectedIndex]).ToString()).ToString("yyyy-MM-dd");
                }

                if (cmbMk_invoice.SelectedIndex > 0)
                {
                    mk_invoice = dataGridExcel.GetCellValue(r, dataGridExcel.Columns[cmbMk_invoice.SelectedIndex]).ToString();
                }

                if (cmbMk_delprice.SelectedIndex > 0)
                {
                    mk_delprice = dataGridExcel.GetCellValue(r, dataGridExcel.Columns[cmbMk_delprice.SelectedIndex]).ToString();
                }

                if (cmbMk_realprodnm.SelectedIndex > 0)
                {
                    mk_realprodnm = dataGridExcel.GetCellValue(r, dataGridExcel.Columns[cmbMk_realprodnm.SelectedIndex]).ToString();
                }

                string strState = string.Empty;

                // The key value for the active mode; the row is looked up by it.
                if (cmbSync.SelectedIndex == 0)
                {
                    strState = mk_siteordno;
                }
                else
                {
                    strState = mk_invoice;
                }

                // Rows with a blank key are skipped without a log entry.
                if (strState != "")
                {
                    // A row that has only its key and no other mapped value is skipped.
                    if (!mk_fixdate.Equals(string.Empty) || !mk_invoice.Equals(string.Empty) || !mk_delprice.Equals(string.Empty)|| !mk_realprodnm.Equals(string.Empty))
                    {
                        // 주문번호 또는 송장번호로 해당 주문배송 데이터 검색
                        strSql = "SELECT a.midx, a.seq FROM sale_mk AS a WHERE " + strWhere + " = '" + EscapeSqlValue(strState) + "'";

                        // Finds every sale_mk record with this key; there can be several.
                        dtSaleMk_Master = GVar.Db.GetDataTable(strSql, true, false);

                        // A key with no matching record is skipped silently and not counted.
                        if (dtSaleMk_Master != null && dtSaleMk_Master.Rows.Count > 0)
                        {
                            strSql = "UPDATE sale_mk AS a";
                            strSql += " SET";
                            // This no-op assignment starts the SET list, so each optional column
                            // can be added with a leading comma.
                            strSql += " a.data_updated = a.data_updated";

                            if (mk_fixdate != "")
                            {
                                strSql += " , a.mk_fixdate = '" + mk_fixdate + "'";
                                isCompare = true;
                            }

                            if (!mk_delprice.TrimEnd().Equals(string.Empty))
                            {
                                // A non-blank price is converted through GMod.ConvertToDouble and
                                // written as a number without quotes.
                                if (mk_delprice != "") { dPriceData =  GMod.ConvertToDouble(mk_delprice); }
                                strSql += " , a.mk_delprice = " + dPriceData.ToString();
                                isCompare = true;
                            }

                            // mk_invoice is written only in mode 0. In invoice mode it is the
                            // lookup key and stays unchanged.
                            if (cmbSync.SelectedIndex == 0 && mk_invoice != "")
                            {
                                strSql += " , a.mk_invoice = '" + EscapeSqlValue(mk_invoice) + "'";
                                isCompare = true;
                            }

                            if (mk_realprodnm != "")
                            {
                                strSql += " , a.mk_realprodnm = '" + EscapeSqlValue(mk_realprodnm) + "'";
                                isCompare = true;
                            }

                            // The WHERE is finished for each record in the loop below.
                            strSql += " WHERE";

                            // Without at least one real column to set, no UPDATE is sent.
                            if (isCompare)
                            {
                                bool isUpdate = false;
                                // One UPDATE per matched record, by midx and seq. Two records with
                                // the same key give two statements, but the sheet row is counted
                                // once.
                                foreach (DataRow item in dtSaleMk_Master.Rows)
                                {
                                    strMasterWhiere = "";
                                    strMasterWhiere = strSql;
                                    strMasterWhiere += " midx = " + item["midx"].ToString();
                                    strMasterWhiere += " AND seq = " + item["seq"].ToString();

                                    // ExecuteNonQuerySilent returning more than 0 means the record
                                    // changed; a result of 0 or less leaves the row uncounted.
                                    if (GVar.Db.ExecuteNonQuerySilent(strMasterWhiere) > 0)
                                    {
                                        isUpdate = true;
                                    }
                                }

                                if (isUpdate)
                                {
                                    delcount++;
                                }
                            }
                        }
                    }
                }
                progressDialog.Increase();
            }

            progressDialog.Close();
            // Reports the number of sheet rows that changed at least one record.
            AddLog(delcount.ToString() + Properties.Resources.Str04422);
            return true;
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        private static string EscapeSqlValue(string _value)
        {
            // Doubles backslashes and single quotes, so O'Brien becomes O''Brien and a\b becomes
            // a\\b. Null is returned as it is.
            if (_value == null) return _value;
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void btnImpCancle_Click(object sender, RoutedEventArgs e)
        {
            // Opens SaleImportCancelWindow as a modal window owned by this one, passing the
            // business mode and true.
            var win = new SaleImportCancelWindow(m_bizMode, true);
            win.Owner = Window.GetWindow(this);
            win.ShowDialog();
        }

        private void LogFileEdit()
        {
            string strFileNm = string.Empty;
            string strNewPath = string.Empty;

            // The log folder lives under DBS in the current working directory and is created when
            // missing.
            strNewPath = System.IO.Directory.GetCurrentDirectory() + @"\DBS\" + @"오픈마켓엑셀가져오기_로그";

            if (Directory.Exists(strNewPath) == false)
            {
                Directory.CreateDirectory(strNewPath);
            }

            if (txtPath.Text.Length > 0)
            {
                // Takes the text after the last backslash and removes the extension, so
                // C:\data\orders.xlsx gives "orders".
                strFileNm = txtPath.Text.Substring(txtPath.Text.LastIndexOf(@"\") + 1, txtPath.Text.Length - txtPath.Text.LastIndexOf(@"\") - 1);
                strFileNm = strFileNm.Substring(0, strFileNm.LastIndexOf("."));

                // The name joins the business mode as an integer, a yyMMdd_HHmmss_ timestamp and
                // the workbook name, for example "<mode>_<timestamp>_orders.log".
                m_sLogFileName = strNewPath + @"\" + (int)m_bizMode + "_" + DateTime.Now.ToString("yyMMdd_HHmmss_") + strFileNm + ".log";
            }
        }

        private void AddTextLog(string midx, string seq, string data_created)
        {
            File.AppendAllText(m_sLogFileName, midx + ";" + seq + ";" + (DateTime.Parse(data_created).ToString("yyMMddHHmm")) + Environment.NewLine);
        }

        /// <summary>
        /// Stored in each mapping combo's Tag. label is matched against sheet headers and formatted
        /// into log messages; field names the sale_mk column.
        /// </summary>
        private class ComboBoxTag
        {
            public ComboBoxTag(string _label = "", string _field = "")
            {
                this.label = _label;
                this.field = _field;
            }

            public string label { get; set; }
            public string field { get; set; }
        }

        private void cmbSync_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the first selection event and events on an empty list, so restoring the mode
            // in InitControls is not written back.
            if (e.RemovedItems.Count == 0 || cmbSync.Items.Count == 0)
            {
                return;
            }

            // Saves the mode to the form config, which InitControls reads on the next open.
            m_cfgForm.SetValue("cmbSync", Convert.ToString(cmbSync.SelectedIndex));

            if (cmbSync.SelectedIndex == 0)
            {
                cmbMk_siteordno.IsEnabled = true;
            }
            else
            {
                cmbMk_siteordno.IsEnabled = false;
            }
        }

        class readTextClass
        {
            public string key = string.Empty;
            public int midx;
            public int seq;
            public string logtime = string.Empty;
        }
    }
   


    #endregion
}
