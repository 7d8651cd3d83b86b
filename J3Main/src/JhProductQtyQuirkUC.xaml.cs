/*
 * Imports product book quantities, sales margin and buy and sale prices from an Excel sheet into
 * the product tables. btnRefresh_Click lists the workbook's non-empty sheets through OleDb and
 * loads the chosen one into m_dtTable, which the grid shows with an extra insertyn flag column.
 * The mapping combo boxes are then auto-matched to the sheet's header captions. btnImport_Click
 * checks the file, row range and mappings, flags the rows in range and builds m_dtImport from
 * them. It then bulk-inserts those rows into product_ledger_temp and runs two join updates against
 * product_m and product_d. Each step writes to the on-screen log list, which can be copied, saved,
 * deleted or used to jump to a grid cell.
 */
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using MjWpfForms;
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
using System.Windows.Threading;

namespace J3Main
{
    /// <summary>
    /// MenuCode : LGMB1800
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class JhProductQtyQuirkUC : MdiChildCommon
    {
        #region Private Constant

        /// <summary>
        /// Size threshold, in characters of the StringBuilder, at which DataImport_Mast sends the
        /// multi-row INSERT it has built so far and starts a new one; the check runs before a row
        /// is appended, so one statement can go past this length by one row's values.
        /// </summary>
        private const long SQL_MAX_PACKET = 700000;

        #endregion Private Constant

        #region Private Member Variable

        /// <summary>
        /// Per-user screen settings keyed by this class's type name; passed to LoadedCommon on load
        /// and ClosingCommon on close.
        /// </summary>
        private IConfigManager m_cfgForm;   // 화면 설정 관리자
        /// <summary>
        /// Grid settings looked up by the ID of m_cfgForm, so the constructor must create m_cfgForm
        /// first.
        /// </summary>
        private IConfigManager m_cfgGrid;   // 그리드 설정 관리자

        /// <summary>
        /// Rows to write to the database: one per flagged sheet row, with the five product_m
        /// columns code1, user_define6, buyprice_temp, saleprice_temp and user_define5; built by
        /// MakeDataTable and ImportDataTable.
        /// </summary>
        private DataTable m_dtImport;       // 데이터 테이블 엑셀 : 대상 회사
        /// <summary>
        /// Copy of the loaded sheet plus the int column insertyn; it is the grid's ItemsSource, so
        /// grid cell writes land in these rows.
        /// </summary>
        private DataTable m_dtTable;        // 데이터 테이블 엑셀 : 원본(세로)
        /// <summary>
        /// Inclusive 1-based grid row range chosen for import, set by IsValidRange; the pair drives
        /// the confirmation message and SetInitGridFromToYes.
        /// </summary>
        private int m_fromIndex;            // 엑셀 입력 대상 FROM
        private int m_toIndex;              // 엑셀 입력 대상 TO

        /// <summary>
        /// Shared wait dialog reused by several steps; each step creates a new one and disposes it
        /// when done, so only one is meant to be open at a time.
        /// </summary>
        private WaitDialog m_Wait;          // 대기화면

        #endregion Private Member Variable

        #region Constructors

        /// <summary>
        /// 품목코드,장부수량,매입단가,판매단가 업데이트 퀴즈
        /// </summary>
        public JhProductQtyQuirkUC()
        {
            // Settings are read after the XAML controls exist; the grid settings depend on the
            // form settings' ID.
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #endregion Constructors

        #region Event Handlers

        /// <summary>
        /// If common load or permission setup in InitControls fails, the screen closes before any
        /// control is used.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
            }
        }

        /// <summary>
        /// Runs after the first render: a failed view/use permission check closes the screen,
        /// otherwise a path restored by InitControls triggers an immediate sheet load.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Load 관련 작업 수행
            if (!GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            // 파일 경로가 있는 경우 바로 불러오기
            if (txtPath.Text != "")
            {
                // Goes through the refresh button so the same sheet listing and loading path runs
                // as a manual F5.
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        /// <summary>
        /// Saves the screen settings through the common closing routine.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 화면 닫기 전 처리
            ClosingCommon(m_cfgForm);
        }

        /// <summary>
        /// F2 opens a file and F5 reloads, but only with no modifier key held; the key is marked
        /// handled so no other control reacts to it.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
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
        /// A sheet load follows only when a file was actually chosen; a cancelled dialog leaves the
        /// current data untouched.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // 엑셀 파일 OPEN
            if (OpenFile())
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        /// <summary>
        /// Lists the sheets and then loads the selected one; a failure in either step clears the
        /// screen through ResetControls, and the cursor is set back to the arrow on every path.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // 엑셀 파일 분석 후 선택창 즉시 적용
            Cursor = Cursors.Wait;

            if (!InitExcelSheet())
            {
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
        /// Import pipeline: validate inputs, confirm with the user, flag the row range, build and
        /// check the import table, then write to the database; every early return restores the
        /// cursor and logs or shows why.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            string sMsg = string.Empty;
            sMsg = "해당 상품코드에 맞는 상품의 장부수량을\n\n";
            sMsg += "업데이트 하는 기능입니다.\n\n";
            // Placeholders {0}, {1}, {2} receive from row, to row and row count; for a range of 3
            // to 10 the count is 10 - 3 + 1 = 8.
            sMsg += "그래도 [{0}]행부터 [{1}]행까지 총[{2}]행에\n\n";
            sMsg += "상품장부수량을 가져오시겠습니까?";
            Cursor = Cursors.Wait;

            // File, range and required-mapping checks; IsValidRange also sets m_fromIndex and
            // m_toIndex used by the message below.
            if (!IsValidControls())
            {
                Cursor = Cursors.Arrow;
                return;
            }

            Cursor = Cursors.Arrow;

            if (MsgBox.ShowYesNo(string.Format(sMsg, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1)) != MessageBoxResult.Yes)
            {
                return;
            }

            Cursor = Cursors.Wait;

            // 로그 추가
            AddLog(Properties.Resources.Str04390); // Excel Sheet를 분석합니다.

            // Every insertyn flag is cleared first and then set to 1 for the range, so flags from
            // an earlier import on the same data never carry over.
            m_Wait = new WaitDialog(Owner, "작업범위 확인중...");
            SetInitGridFromToNo();
            SetInitGridFromToYes();
            m_Wait.Dispose();

            // Builds m_dtImport, checks that each flagged row has a product code and fills the
            // import rows; on failure the log already holds the per-row entries.
            if (!IsValidExcelData())
            {
                Cursor = Cursors.Arrow;

                AddLog(Properties.Resources.Str04388); // 분석이 완료되었습니다.

                MsgBox.ShowInformation(Properties.Resources.Str04385, // 작업이 중단되었습니다.\r\n\r\n[{0}] 엑셀 파일의 데이터가 유효하지 않습니다.\r\n1. 중복된 상품코드를 제거해야 합니다.
                    GMod.GetApplicationProductName());
                return;
            }

            AddLog(Properties.Resources.Str04388); // 분석이 완료되었습니다.

            AddLog(Properties.Resources.Str04395); // 장부수량 가져오기를 시작합니다.
            // Writes the prepared rows to the temporary table and updates the product tables from
            // it.
            if (!DataImport())
            {
                Cursor = Cursors.Arrow;

                AddLog(Properties.Resources.Str04386); // 장부수량 가져오기를 실패했습니다.

                MsgBox.ShowInformation(Properties.Resources.Str04394, // 장부수량 가져오기를 실패했습니다.
                    GMod.GetApplicationProductName());
                return;
            }
            Cursor = Cursors.Arrow;

            AddLog(Properties.Resources.Str04389); // 장부수량 가져오기를 성공적으로 완료했습니다.

            MsgBox.ShowInformation(
                "장부수량 가져오기가 완료되었습니다.",
                GMod.GetApplicationProductName());
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// On an empty path Enter opens the file dialog; with a path present the key is marked
        /// handled when ControlsUtil.MyMoveFocus moves focus on, otherwise focus goes back to the
        /// path box.
        /// </summary>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (txtPath.Text == string.Empty && e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnOpen);
            }
            if (txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
                return;
            }
            txtPath.Focus();
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnOpen);
        }

        /// <summary>
        /// The guard skips selection changes with no removed item, as when InitExcelSheet selects
        /// index 0 in a freshly cleared list, leaving that load to btnRefresh_Click; only a user
        /// switch between sheets reloads here.
        /// </summary>
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                return;
            }

            // 시트 변경 시 refresh
            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        /// <summary>
        /// The from/to boxes are editable only while range mode is checked; IsValidRange ignores
        /// them otherwise.
        /// </summary>
        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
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
        /// Toolbar buttons act on the whole log; the context menu and keyboard shortcuts pass false
        /// and act only on the selected entries.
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

        /// <summary>
        /// Keyboard shortcuts for the log list; Enter jumps to the grid cell recorded in the
        /// selected log entry.
        /// </summary>
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return: // 엑셀 좌표화면으로 이동
                    // SelectedItem may be null when nothing is selected; ExcelCellSelection then
                    // fails inside its own try block and shows the message.
                    ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
                    break;

                case Key.A: // 전체선택
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        listViewLog.SelectAll();
                    }
                    break;

                case Key.C: // 복사
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        CopyLog(false);
                    }
                    break;

                case Key.S: // 저장
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        SaveLog(false);
                    }
                    break;

                case Key.Delete: // 선택목록 지우기
                    DeleteLog(false);
                    break;
            }
        }

        /// <summary>
        /// Double-click resolves the clicked element's DataContext, so clicks on empty list space,
        /// which have no ListViewLog context, do nothing.
        /// </summary>
        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = e.OriginalSource as FrameworkElement;
            if (item != null)
            {
                var dataObject = item.DataContext as ListViewLog;
                if (dataObject != null)
                {
                    ExcelCellSelection(dataObject);
                }
            }
        }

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
            listViewLog.SelectAll();
        }

        #endregion Event Handlers

        #region Private Methods

        /// <summary>
        /// 초기화 함수
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // Form Load 공통 처리 및 권한관련 공통 처리
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            // 배경색 변경
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);

            // 각 컨트롤별 초기화
            // 데이터 그리드 초기화
            InitDataGrid();

            // 콤보박스 초기화
            InitComboBox();

            // 이전 파일이 있는 경우 파일경로 입력
            var sPath = Properties.Settings.Default.ImportExcelPath_JhQuirkQty;
            // A stored path that no longer exists is removed from settings and saved, so later
            // runs neither show nor reopen it.
            if (File.Exists(sPath))
            {
                txtPath.Text = sPath;
            }
            else
            {
                Properties.Settings.Default.ImportExcelPath_JhQuirkQty = string.Empty;
                Properties.Settings.Default.Save();
            }
            return true;
        }

        /// <summary>
        /// 데이터 그리드 초기화
        /// </summary>
        private void InitDataGrid()
        {
            dataGridExcel.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        /// <summary>
        /// 콤보박스 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitComboBox()
        {
            try
            {
                // Tag에 label, field 입력
                cmbCode1.Tag = new ComboBoxTag(lblCode1.Content.ToString(), "code1");
                cmbUserDefine6.Tag = new ComboBoxTag(lblUserDefine6.Content.ToString(), "user_define6");
                cmbBuyprice_temp.Tag = new ComboBoxTag(lblBuyprice_temp.Content.ToString(), "buyprice_temp");
                cmbSaleprice_temp.Tag = new ComboBoxTag(lblSaleprice_temp.Content.ToString(), "saleprice_temp");
                cmbUserDefine5.Tag = new ComboBoxTag(lblUserDefine5.Content.ToString(), "user_define5");
            }
            catch (Exception ex)
            {
                // 시스템의 메모리가 부족하거나 정의된 DB컬럼이 부족할 가능성이 있음
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 엑셀 파일 Open
        /// </summary>
        /// <returns></returns>
        private bool OpenFile()
        {
            try
            {
                var openFileDlg = new OpenFileDialog();

                // 1. 기본 경로 설정
                string sInitDir = Properties.Settings.Default.ImportExcelPath_JhQuirkQty;

                if (sInitDir == "")
                {
                    openFileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else
                {
                    // When the stored file is gone the setting is cleared and InitialDirectory is
                    // left unset, so the dialog uses its own default folder.
                    if (File.Exists(sInitDir))
                    {
                        openFileDlg.InitialDirectory = System.IO.Path.GetDirectoryName(sInitDir);
                    }
                    else
                    {
                        Properties.Settings.Default.ImportExcelPath_JhQuirkQty = string.Empty;
                        Properties.Settings.Default.Save();
                    }
                }

                // 2. 확장자 필터 설정
                openFileDlg.DefaultExt = ".xls";
                // Limits the dialog to .xls, .xlsx and .xlsm files; the connection string built by
                // GMod.GetExcelConnectString must handle whichever of these is picked.
                openFileDlg.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                // 3. 파일 열기
                if (openFileDlg.ShowDialog() != true)
                {
                    return false;
                }

                // 4. 파일 열기 실패
                if (File.Exists(openFileDlg.FileName) == false)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393);   // 입력하신 경로에 엑셀 파일(*.xls)이 없습니다.
                    return false;
                }

                // 5. 파일 경로 입력
                txtPath.Text = openFileDlg.FileName;

                // 6. 설정 저장
                if ((txtPath.Text != "" && txtPath.Text != string.Empty))
                {
                    Properties.Settings.Default.ImportExcelPath_JhQuirkQty = txtPath.Text;
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                ResetControls();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 컨트롤 리셋
        /// </summary>
        private void ResetControls()
        {
            txtPath.Text = string.Empty;
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;

            // 콤보박스 아이템 초기화
            foreach (MjComboBox box in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                box.ItemsSource = null;
            }
            RefreshDataCount();

            // 로그 리셋 알림
            AddLog(Properties.Resources.Str04387); // 초기화가 완료되었습니다.
        }

        /// <summary>
        /// 엑셀 파일 시트 목록 불러오기
        /// </summary>
        /// <returns></returns>
        private bool InitExcelSheet()
        {
            try
            {
                // 엑셀 파일 경로 검사
                if (String.IsNullOrEmpty(txtPath.Text) || !File.Exists(txtPath.Text))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04392 + " " + txtPath.Text); // 엑셀 파일이 없습니다.
                    return false;
                }

                using (var xlReader = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    xlReader.Open();
                    var xlSheets = xlReader.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                    if (xlSheets == null)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04391); // 엑셀 파일이 손상되었습니다.
                        return false;
                    }

                    cmbSheet.Items.Clear();
                    cmbSheet.DisplayMemberPath = "Value";
                    cmbSheet.SelectedValuePath = "Key";
                    for (int i = 0; i < xlSheets.Rows.Count; ++i)
                    {
                        // FilterDatabase, Print_Titles 제외
                        string[] xlTable = xlSheets.Rows[i]["TABLE_NAME"].ToString().Split('$');
                        if (xlTable.Length > 1 && (xlTable[1].Contains("FilterDatabase") || xlTable[1].Contains("Print_Titles")))
                        {
                            continue;
                        }
                        else if (xlTable[0].Contains("DvListSource1") || xlTable[0].ToUpper().Contains("FILTERDATABASE") || xlTable[0].ToUpper().Contains("PRINT_TITLES"))
                        {
                            continue;
                        }

                        // Each candidate sheet is opened and read to test HasRows, so empty sheets
                        // never appear in the list; this costs one query per sheet.
                        using (var reader = new OleDbCommand("SELECT * FROM [" + xlSheets.Rows[i]["TABLE_NAME"] + "]", xlReader))
                        {
                            using (var dr = reader.ExecuteReader())
                            {
                                if (dr.HasRows)
                                {
                                    // The key is the raw TABLE_NAME, used later inside SELECT
                                    // brackets; the value is the cleaned name shown to the user
                                    // and in logs.
                                    cmbSheet.Items.Add(new KeyValuePair<string, string>(xlSheets.Rows[i]["TABLE_NAME"].ToString(), xlTable[0].Replace("'", "").Trim()));
                                }
                            }
                        }
                    }

                    // 리스트에 파일이 있을 경우 index 0 을 기본으로 선택
                    if (cmbSheet.Items.Count > 0)
                    {
                        cmbSheet.SelectedIndex = 0;
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // 64비트 OS
                GVar.SetUpAccessDataBaseX64();
                return false;
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 엑셀 시트 불러오기(OleDB 이용)
        /// </summary>
        /// <returns></returns>
        private bool LoadExcelSheet()
        {
            try
            {
                m_dtTable = null;

                // 엑셀 파일 경로 검사
                if (!IsValidExcelFile())
                {
                    return false;
                }

                string sFilePath = txtPath.Text;
                // SelectedValue is the raw TABLE_NAME key set by InitExcelSheet; IsValidExcelFile
                // has already confirmed an item is selected.
                string sSheetName = cmbSheet.SelectedValue.ToString();
                var dt = new DataTable();

                // 시트 불러오기 기다림
                m_Wait = new WaitDialog(Owner, "엑셀자료 가져오는중...");

                dt = LoadWithOleDb_2(sFilePath, sSheetName);

                m_Wait.Dispose();

                // 시트 불러오고 난뒤의 처리
                m_dtTable = dt.Copy();
                var iInsertYn = new DataColumn("insertyn", typeof(int));
                iInsertYn.DefaultValue = 0; // 디폴트는 0으로
                m_dtTable.Columns.Add(iInsertYn);
                dataGridExcel.ItemsSource = m_dtTable;
                RefreshDataCount();
                // Combo lists are rebuilt after binding because they read the grid's columns,
                // which exist only once ItemsSource is set.
                FillComboBoxItems();

                // 시트 불러오기 완료 로그 추가
                string sLog = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
                AddLog(sLog);
            }
            catch (Exception e)
            {
                MsgBox.ShowInformation(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 엑셀 시트 불러오기 : OleDB
        /// </summary>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        private DataTable LoadWithOleDb(string sFilePath, string sSheetName)
        {
            var dt = new DataTable();
            using (var xlConnect = new OleDbConnection(GMod.GetExcelConnectString(sFilePath)))
            {
                xlConnect.Open();
                using (var reader = new OleDbCommand("SELECT * FROM [" + sSheetName + "]", xlConnect))
                {
                    using (var adapter = new OleDbDataAdapter(reader))
                    {
                        adapter.Fill(dt);
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Reads a whole sheet by loading a data reader into a new DataTable; column names come
        /// from what the Excel provider reports for the sheet.
        /// </summary>
        private DataTable LoadWithOleDb_2(string sFilePath, string sSheetName)
        {
            var dt = new DataTable();

            using (var xlConnect = new OleDbConnection(GMod.GetExcelConnectString(sFilePath)))
            {
                xlConnect.Open();
                using (var reader = new OleDbCommand("SELECT * FROM [" + sSheetName + "]", xlConnect))
                {
                    using (var dr = reader.ExecuteReader())
                    {
                        dt.Load(dr);
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// 엑셀 시트 컬럼 콤보 박스 갱신 및 목록 리스트 갯수 label 변경
        /// </summary>
        private void RefreshDataCount()
        {
            if (dataGridExcel == null)
            {
                return;
            }
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// 엑셀 시트 컬럼 콤보 박스 갱신
        /// </summary>
        private void FillComboBoxItems()
        {
            // 1. ComboBox 초기화
            var items = new List<string>();
            items.Add("*");
            for (int i = 1; i < dataGridExcel.Columns.Count; ++i) // 첫 번째 열은 체크 박스이므로 제외
            {
                items.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            // 2. ComboBox에 맞는 컬럼명 자동입력
            foreach (MjComboBox box in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                // Only boxes given a ComboBoxTag by InitComboBox are filled and auto-matched.
                if (box.Tag != null)
                {
                    box.ItemsSource = items;
                    SelectComboBoxItem(box);
                }
            }
        }

        /// <summary>
        /// 콤보박스 길이 검사 후 이름 넣기
        /// </summary>
        /// <param name="_cmb"></param>
        /// <returns></returns>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null)
            {
                return;
            }

            for (int i = 0; i < _cmb.Items.Count; ++i)
            {
                string sItem = _cmb.Items[i].ToString();
                string sExtraStr = string.Empty;

                // 예외처리. 상품코드
                bool bIsTwin = false;
                // A header that contains resource Str00074 is treated as a match when the box
                // label contains Str00711, and the label must then equal Str00711 exactly for the
                // item to be selected.
                if (sItem.Contains(Properties.Resources.Str00074) && ((ComboBoxTag)_cmb.Tag).label.Contains(Properties.Resources.Str00711))
                {
                    bIsTwin = true;
                    sExtraStr = Properties.Resources.Str00711;
                }
                // Same rule for a header equal to Str01097 and a label containing Str00713.
                if (sItem.ToString().Equals(Properties.Resources.Str01097) && ((ComboBoxTag)_cmb.Tag).label.Contains(Properties.Resources.Str00713))
                {
                    bIsTwin = true;
                    sExtraStr = Properties.Resources.Str00713;
                }

                // 디폴트 항목 이름 고정
                if (sItem.Equals(((ComboBoxTag)_cmb.Tag).label) || (bIsTwin && sExtraStr.Equals(((ComboBoxTag)_cmb.Tag).label)))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }
            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// 임포트 리스트 로그추가
        /// </summary>
        /// <param name="_message"></param>
        private void AddLog(string _message)
        {
            try
            {
                var log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = _message;

                log.logExcelRow = string.Empty;
                log.logExcelColumn = string.Empty;
                log.logHeaderCaption = string.Empty;
                log.logComboBoxLabel = string.Empty;

                listViewLog.Items.Add(log);
                // Scrolls so the newest entry stays visible as work progresses.
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return;
            }
        }

        /// <summary>
        /// 임포트 리스트 로그추가
        /// </summary>
        /// <param name="_type">ImportErrorType</param>
        /// <param name="_rowIndex"></param>
        /// <param name="_cmb"></param>
        /// <param name="_sMsg"></param>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null, string _sMsg = "")
        {
            try
            {
                string sMsg = string.Empty;
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        // Both error types dereference _cmb.Tag, so these cases expect a tagged
                        // combo box; a null _cmb ends in the catch and a message box.
                        sMsg = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                        break;

                    case ImportErrorType.DATA:
                        sMsg = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                }

                var log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = sMsg;

                // The stored row is _rowIndex + 1; ExcelCellSelection subtracts one again when
                // focusing the grid.
                log.logExcelRow = (_rowIndex + 1).ToString();
                log.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                log.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                log.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                listViewLog.Items.Add(log);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return;
            }
        }

        /// <summary>
        /// 임포트 리스트 로그복사
        /// </summary>
        /// <param name="_isSelectAll"></param>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                StringBuilder sb = new StringBuilder();

                if (_isSelectAll)
                {
                    foreach (var item in listViewLog.Items)
                    {
                        sb.AppendLine(item.ToString());
                    }
                }
                else
                {
                    foreach (var item in listViewLog.SelectedItems)
                    {
                        sb.AppendLine(item.ToString());
                    }
                }

                Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 임포트 리스트 로그저장
        /// </summary>
        /// <param name="_isSelectAll"></param>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                var saveFileDlg = new SaveFileDialog();
                saveFileDlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveFileDlg.Title = Properties.Resources.Str04402;
                saveFileDlg.DefaultExt = ".txt";
                saveFileDlg.Filter = "Text (*.txt)|*.txt;";

                // 예외처리
                if (saveFileDlg.ShowDialog() != true)
                {
                    return;
                }

                StreamWriter streamWriter = new StreamWriter(saveFileDlg.FileName, true, Encoding.UTF8);

                if (_isSelectAll)
                {
                    foreach (var item in listViewLog.Items)
                    {
                        streamWriter.WriteLine(item.ToString());
                    }
                }
                else
                {
                    foreach (var item in listViewLog.SelectedItems)
                    {
                        streamWriter.WriteLine(item.ToString());
                    }
                }

                streamWriter.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 임포트 리스트 로그 삭제
        /// </summary>
        /// <param name="_isSelectAll"></param>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                var Result = MsgBox.ShowYesNo(
                    _isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405);

                if (Result != MessageBoxResult.Yes)
                {
                    return;
                }

                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                }
                else
                {
                    // The selection is copied to an array first because removing items changes
                    // SelectedItems while it is being enumerated.
                    foreach (var item in listViewLog.SelectedItems.Cast<object>().ToArray())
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
        /// 임포트 리스트 엑셀 바로가기
        /// </summary>
        /// <param name="_log"></param>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                if (_log.logExcelRow == string.Empty)
                {
                    return;
                }

                // 1. ROW 검사
                int temp;
                if (!Int32.TryParse(_log.logExcelRow, out temp))
                {
                    return;
                }

                // 2. COLUMN 검사
                int temp2;
                // An unparsable or empty column falls back to column 0.
                if (!Int32.TryParse(_log.logExcelColumn, out temp2))
                {
                    temp2 = 0;
                }

                if (temp > dataGridExcel.VisibleRowCount || temp2 > dataGridExcel.Columns.Count)
                {
                    return;
                }

                // The stored row number is turned back into a zero-based row handle, e.g. "5"
                // focuses handle 4.
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(temp - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[temp2];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return;
            }
        }

        #region 엑셀 임포트

        /// <summary>
        /// Runs the three checks in order and stops at the first failure; IsValidRange must run for
        /// m_fromIndex and m_toIndex to be set before the confirmation message.
        /// </summary>
        private bool IsValidControls()
        {
            if (!IsValidExcelFile())
            {
                return false;
            }

            if (!IsValidRange())
            {
                return false;
            }

            if (!IsValidCriticalComboBox())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 엑셀 Load 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelFile()
        {
            // 엑셀 파일 경로 검사
            if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392); // 엑셀 파일이 없습니다.
                return false;
            }

            // 시트명 검사
            if (cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04403); // 선택할 시트명이 없습니다.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 범위 입력값 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidRange()
        {
            if (chkRange.IsChecked == null || !chkRange.IsChecked.Value)
            {
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

            // 시작-끝행 검사
            m_fromIndex = (int)txtFrom.Value;
            m_toIndex = (int)txtTo.Value;

            if (m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04406); // 시작값은 1보다 커야 합니다.
                return false;
            }

            if (m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04409); // 끝값은 0보다 커야 합니다.
                return false;
            }

            if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04410); // 시작값이 끝값보다 클 수 없습니다.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 항목 콤보박스 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidCriticalComboBox()
        {
            if (cmbCode1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(
                    "[상품코드]는 필수 입니다.\n\n" +
                    "[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbCode1.Focus();
                return false;
            }
            if (cmbUserDefine6.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(
                    "[장부수량]은 필수 입니다.\n\n" +
                    "[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbUserDefine6.Focus();
                return false;
            }
            if (cmbBuyprice_temp.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(
                    "[매입단가]는 필수 입니다.\n\n" +
                    "[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbBuyprice_temp.Focus();
                return false;
            }
            if (cmbSaleprice_temp.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(
                    "[판매단가]는 필수 입니다.\n\n" +
                    "[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbSaleprice_temp.Focus();
                return false;
            }
            if (cmbUserDefine5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(
                    "[매출_이익율]는 필수 입니다.\n\n" +
                    "[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbUserDefine5.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 엑셀 파일 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelData()
        {
            if (!MakeDataTable())
            {
                return false;
            }

            m_Wait = new WaitDialog(Owner, "상품코드 중복체크 중...");
            if (!IsValidBaseData())
            {
                m_Wait.Dispose();
                return false;
            }
            m_Wait.Dispose();

            m_Wait = new WaitDialog(Owner, "장부수량 자료 생성중...");
            if (!ImportDataTable())
            {
                m_Wait.Dispose();
                return false;
            }
            m_Wait.Dispose();

            return true;
        }

        /// <summary>
        /// 기본정보 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidBaseData()
        {
            bool bResult = true;

            // The mapped sheet column is found by the caption of the grid column at the combo's
            // index, which is also the DataTable column name.
            string sCode1 = dataGridExcel.Columns[cmbCode1.SelectedIndex].HeaderCaption.ToString();

            int rowIndex = 0;
            foreach (DataRow row in m_dtTable.Rows)
            {
                // rowIndex counts every table row, flagged or not, so the logged number follows
                // the row's position in m_dtTable.
                rowIndex++;
                if (int.Parse(row["insertyn"].ToString()) == 1)
                {
                    if (row[sCode1].ToString().TrimEnd().Equals(string.Empty))
                    {
                        bResult = false;
                        AddLog(ImportErrorType.DUPLICATION, rowIndex, cmbCode1);
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// 최종 결과 테이블 생성
        /// </summary>
        /// <returns></returns>
        private bool MakeDataTable()
        {
            m_dtImport = null;

            string sSql = string.Empty;
            sSql = "SELECT";
            sSql += " a.code1, a.user_define6, a.buyprice_temp, a.saleprice_temp, a.user_define5";
            sSql += " FROM product_m AS a";
            sSql += " WHERE";
            sSql += " a.code = -1";

            m_dtImport = GVar.Db.GetDataTable(sSql, true, false);

            return true;
        }

        /// <summary>
        /// 그리드에 작업에 지정할 범위 입력 : [insertyn] 컬럼에 0, 1 지정
        /// </summary>
        private void SetInitGridFromToNo()
        {
            foreach (var row in m_dtTable.Rows)
            {
                ((DataRow)row)["insertyn"] = "0";
            }
        }

        /// <summary>
        /// 그리드에 작업에 지정할 범위 입력 : [insertyn] 컬럼에 0, 1 지정
        /// </summary>
        private void SetInitGridFromToYes()
        {
            for (int i = m_fromIndex - 1; i < m_toIndex; ++i)
            {
                dataGridExcel.SetCellValue(i, dataGridExcel.Columns["insertyn"], 1);
            }
        }

        /// <summary>
        /// DB준비
        /// </summary>
        /// <returns></returns>
        private bool ImportDataTable()
        {
            m_dtImport.BeginLoadData();

            // Column names are resolved once before the loop; they are the sheet headers the user
            // mapped in the combo boxes.
            string sCode1 = dataGridExcel.Columns[cmbCode1.SelectedIndex].HeaderCaption.ToString();
            string sUserDefine6 = dataGridExcel.Columns[cmbUserDefine6.SelectedIndex].HeaderCaption.ToString();
            string sBuyprice_temp = dataGridExcel.Columns[cmbBuyprice_temp.SelectedIndex].HeaderCaption.ToString();
            string sSaleprice_temp = dataGridExcel.Columns[cmbSaleprice_temp.SelectedIndex].HeaderCaption.ToString();
            string sUserDetail5 = dataGridExcel.Columns[cmbUserDefine5.SelectedIndex].HeaderCaption.ToString();
         
            foreach (DataRow row in m_dtTable.Rows)
            {
                if (int.Parse(row["insertyn"].ToString()) == 1)
                {
                    var newRow = m_dtImport.NewRow();
                    newRow["code1"] = row[sCode1].ToString();
                    newRow["user_define6"] = row[sUserDefine6].ToString();
                    newRow["buyprice_temp"] = row[sBuyprice_temp].ToString();
                    newRow["saleprice_temp"] = row[sSaleprice_temp].ToString();
                    newRow["user_define5"] = row[sUserDetail5].ToString();
                    m_dtImport.Rows.Add(newRow);
                }
            }
            m_dtImport.EndLoadData();

            return true;
        }

        #endregion 엑셀 임포트

        #region Query

        /// <summary>
        /// MySQL
        /// </summary>
        /// <returns></returns>
        private bool DataImport()
        {
            DeleteTempTable();

            m_Wait = new WaitDialog(Owner, "장부수량/단가 자료 등록중...");
            if (!DataImport_Mast())
            {
                m_Wait.Dispose();
                return false;
            }
            m_Wait.Dispose();

            m_Wait = new WaitDialog(Owner, "장부수량/단가 업데이트중...");
            if (!DataImport_Det())
            {
                m_Wait.Dispose();
                return false;
            }
            m_Wait.Dispose();

            return true;
        }

        /// <summary>
        /// MySQL
        /// </summary>
        /// <returns></returns>
        private bool DataImport_Mast()
        {
            string sSql = string.Empty;
            DataRow row;
            var sbValue = new StringBuilder();
            var sbFullSql = new StringBuilder();

            // The prefix ends with "(", so the first row of each statement needs no separator;
            // later rows get ", (" before their values.
            sSql = "INSERT INTO product_ledger_temp (code1, qty, buyprice_temp, saleprice_temp, user_define5) VALUES (";
            sbFullSql.Append(sSql);

            for (int i = 0; i < m_dtImport.Rows.Count; ++i)
            {
                row = m_dtImport.Rows[i];

                // (value1, value2..)
                sbValue.Clear();
                GVar.Db.InsertAppendA(sbValue, row["code1"]);
                // The sheet's quantity column, held in m_dtImport as user_define6, goes into the
                // temporary table's qty column.
                GVar.Db.InsertAppendA(sbValue, row["user_define6"]);
                GVar.Db.InsertAppendA(sbValue, row["buyprice_temp"]);
                GVar.Db.InsertAppendA(sbValue, row["saleprice_temp"]);
                GVar.Db.InsertAppendA(sbValue, row["user_define5"]);
                sbValue.Append(")");

                // Once the text passes the limit, the built statement is executed and the buffer
                // restarts with just the prefix, so the current row becomes the first of the next
                // statement; the comparison with sSql skips sending a bare prefix.
                if (sbFullSql.Length > SQL_MAX_PACKET)
                {
                    if (sbFullSql.ToString() != sSql)
                    {
                        // max_allow_packet 고려하여 SQL문 분리 처리
                        if (GVar.Db.ExecuteNonQuery(sbFullSql.ToString()) <= 0)
                        {
                            return false;
                        }
                        sbFullSql.Clear();
                        sbFullSql.Append(sSql);
                    }
                }
                else
                {
                    if (i > 0)
                    {
                        sbFullSql.Append(", (");
                    }
                }
                sbFullSql.Append(sbValue.ToString());
            }

            // Sends the last, or only, statement holding the remaining rows.
            if (GVar.Db.ExecuteNonQuery(sbFullSql.ToString()) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// MySQL
        /// </summary>
        /// <returns></returns>
        private bool DataImport_Det()
        {
            // 1. product_m 데이터 업데이트
            string sSql = string.Empty;
            sSql = "UPDATE product_m AS a";
            sSql += " INNER JOIN product_ledger_temp AS b ON a.code1 = b.code1";
            sSql += " SET";
            // product_m receives the book quantity and user_define5 from the sheet; prices are not
            // written to product_m.
            sSql += " a.user_define6 = b.qty";
            sSql += " , a.user_define5 = b.user_define5";

            if (GVar.Db.ExecuteNonQuery(sSql) < 0)
            {
                return false;
            }

            // 2. product_d 데이터 업데이트
            sSql = "UPDATE product_d AS d";
            // Prices go to product_d rows with ocode = 1 that belong to the matched product,
            // linked through product_m's code and code1.
            sSql += " INNER JOIN product_m AS m ON d.pcode = m.code AND d.ocode = 1";
            sSql += " INNER JOIN product_ledger_temp AS t ON m.code1 = t.code1";
            sSql += " SET";
            sSql += " d.buyprice = t.buyprice_temp";
            sSql += " , d.saleprice = t.saleprice_temp";

            if (GVar.Db.ExecuteNonQuery(sSql) < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Truncates product_ledger_temp when GVar.Db.IsExistRow reports it, so the updates join
        /// only against rows from this run.
        /// </summary>
        private void DeleteTempTable()
        {
            if (GVar.Db.IsExistRow("product_ledger_temp"))
            {
                GVar.Db.ExecuteNonQuerySilent("TRUNCATE product_ledger_temp");
            }
        }

        #endregion Query

        #endregion Private Methods

        #region TemporaryClass

        /// <summary>
        /// 로그적용
        /// </summary>
        private class ListViewLog
        {
            public string logDateTime { get; set; }

            public string logMessage { get; set; }

            public string logExcelRow { get; set; }

            public string logExcelColumn { get; set; }

            public string logHeaderCaption { get; set; }

            public string logComboBoxLabel { get; set; }

            public override string ToString()
            {
                string sCellInfo = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + sCellInfo + logMessage;
            }
        }

        /// <summary>
        /// 콤보박스 태그
        /// </summary>
        private class ComboBoxTag
        {
            public ComboBoxTag(string _label = "", string _field = "")
            {
                label = _label;
                field = _field;
            }

            public string label { get; set; }

            public string field { get; set; }
        }

        /// <summary>
        /// 에러타입 구분
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            GAP
        }

        #endregion TemporaryClass
    }
}
