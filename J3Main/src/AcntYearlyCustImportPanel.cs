/*
 * Imports per-account, per-customer yearly balances from an Excel workbook into the
 * account_yearly_cust table. The user picks a file, InitExcelSheet lists its sheets that hold
 * data, and LoadExcelSheet shows the chosen sheet in the grid and offers its column captions in
 * the mapping combo boxes. On import, IsValidControls checks the file, row range and mappings.
 * IsValidExcelData then builds m_dtImport with one record per selected grid row and checks and
 * fills it, and DataImport inserts the records whose key is not yet stored. m_fromIndex, m_toIndex
 * and m_dtImport carry the range and rows between these steps, and afterwards the owning
 * AcntYearlyCustUC is told to reload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Data.OleDb;
using System.IO;
using J3Main.Modules;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// AcntYearlyCustImportPanel.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AcntYearlyCustImportPanel : UserControl
    {
        #region 필드

        /// <summary>
        /// Window that hosts this panel, taken in UserControl_Loaded; DataImport uses it as the
        /// owner of the progress dialog.
        /// </summary>
        private Window m_owner;
        /// <summary>
        /// Per-user form settings that remember the account-column checkbox and the selected year
        /// index between sessions.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Table helper that supplies the import layout in MakeDataTable and performs each insert
        /// in DataImport.
        /// </summary>
        private J3Main.DbObject.AccountYearlyCustTable m_dbObject;
        /// <summary>
        /// Rows to be imported, built by MakeDataTable and filled by IsValidDataType; row i here
        /// matches grid row m_fromIndex - 1 + i.
        /// </summary>
        private DataTable m_dtImport;
        /// <summary>
        /// 1-based first grid row to import, inclusive; set by IsValidRange.
        /// </summary>
        private int m_fromIndex;
        /// <summary>
        /// 1-based last grid row to import, inclusive; for a range of 5 to 8, four rows are
        /// imported.
        /// </summary>
        private int m_toIndex;

        /// <summary>
        /// Owning control that is told to reload after an import or a cancel.
        /// </summary>
        private AcntYearlyCustUC acntYearlyCustUC;
        /// <summary>
        /// Account code and name shown in the account picker; they are reset whenever Refresh is
        /// called.
        /// </summary>
        private string s_acntCode = string.Empty;
        private string s_acntName = string.Empty;

        private int m_nLogFileff = -1;
        /// <summary>
        /// Full path of the text log that AddTextLog appends to; LogFileEdit sets it before
        /// DataImport runs.
        /// </summary>
        private string m_sLogFileName = string.Empty;

        private int i_year = -1;

        #endregion

        #region 초기화

        /// <summary>
        /// Loads the form and grid settings keyed by this type's name before InitControls runs,
        /// because InitControls reads saved values from m_cfgForm.
        /// </summary>
        public AcntYearlyCustImportPanel(AcntYearlyCustUC _acntYearlyCustUC, string _acntcode="", string _acntname="")
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dbObject = new J3Main.DbObject.AccountYearlyCustTable(GVar.Db);
            acntYearlyCustUC = _acntYearlyCustUC;

            s_acntCode = _acntcode;
            s_acntName = _acntname;

            InitControls();
        }

        /// <summary>
        /// Shows a new account in the picker, for example after an import, so the panel can stay
        /// open for the next file.
        /// </summary>
        public void Refresh(string _acntcode = "", string _acntname = "", int _year = -1)
        {
            s_acntCode = _acntcode;
            s_acntName = _acntname;
            i_year = _year;

            fbAcntCode.SetTextCode(s_acntCode, s_acntName);
        }

        /// <summary>
        /// Runs once: the Loaded handlers are removed first so that reloading the control does not
        /// repeat the automatic refresh.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ControlsUtil.RemoveRoutedEventHandlers(this, UserControl.LoadedEvent);
            m_owner = Window.GetWindow(this);

            // A path restored by InitControls makes the sheet list and grid load at once, without
            // the user pressing refresh.
            if (this.txtPath.Text != "")
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        #endregion

        #region 컨트롤 초기화

        /// <summary>
        /// Sets up the grid and mapping combos, restores the saved checkbox and year, and restores
        /// the last Excel path only when that file still exists.
        /// </summary>
        private bool InitControls()
        {
            InitDataGrid();
            InitComboBox();

            this.chkAcntCode.IsChecked = bool.Parse(m_cfgForm.GetValue("계정과목필드지정", false.ToString()));

            //연도 콤보 박스
            int[] years = new int[10];
            // The year list runs from the current year back nine years; index 1, the previous
            // year, is the default when no saved index exists.
            for (int i = 0; i < years.Length; i++)
            {
                years[i] = DateTime.Today.Year - i;
            }
            this.cmbYear.ItemsSource = years;
            this.cmbYear.SelectedIndex = 1;
            // The saved index overrides the default; cmbYear_SelectionChanged stores it again
            // whenever the user changes the year.
            this.cmbYear.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbYear", "1"));

            fbAcntCode.SetTextCode(s_acntCode, s_acntName);

            // The account-column controls are shown only when the account code is read from the
            // sheet rather than from the picker.
            if (this.chkAcntCode.IsChecked == true)
            {
                this.ImgAcntCode.Visibility = System.Windows.Visibility.Visible;
                this.lblAcntCode.Visibility = System.Windows.Visibility.Visible;
                this.cmbAcntCodeField.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.ImgAcntCode.Visibility = System.Windows.Visibility.Hidden;
                this.lblAcntCode.Visibility = System.Windows.Visibility.Hidden;
                this.cmbAcntCodeField.Visibility = System.Windows.Visibility.Hidden;
            }

            //엑셀파일 경로
            string sPath = Properties.Settings.Default.ImportExcelPath_AccountYearlyBs;
            // A saved path whose file is gone is cleared and saved, so OpenFile later falls back
            // to the desktop folder.
            if (File.Exists(sPath))
            {
                this.txtPath.Text = sPath;
            }
            else
            {
                Properties.Settings.Default.ImportExcelPath_AccountYearlyBs = string.Empty;
                Properties.Settings.Default.Save();
            }
            return true;
        }

        private void InitDataGrid()
        {
            this.dataGridExcel.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW
                                                , MjWpfControls.MjDataGrid.CustomSummaryType.None);
        }

        /// <summary>
        /// Gives each mapping combo its screen label and its target column name in m_dtImport; the
        /// label is also matched against sheet captions to preselect a column.
        /// </summary>
        private bool InitComboBox()
        {
            try
            {
                this.cmbCcode.Tag = new ComboBoxTag(this.lblCcode.Content.ToString(), "ac_ccode");
                this.cmbAmount.Tag = new ComboBoxTag(this.lblAmount.Content.ToString(), "amt");
                this.cmbAcntCodeField.Tag = new ComboBoxTag(this.lblAcntCode.Content.ToString(), "account_code");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }

        #endregion

        #region 메인 메뉴 - 새로고침, 가져오기, 닫기

        /// <summary>
        /// Refresh reloads the sheet list first and then the grid; either step failing clears the
        /// path, grid and mappings through ResetControls.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            if (!InitExcelSheet())
            {
                ResetControls();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Saves the checkbox state and switches between reading account codes from a sheet column
        /// and using the single account picked in fbAcntCode; the picker is disabled while the
        /// column is used.
        /// </summary>
        private void chkAcntCode_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("계정과목필드지정", this.chkAcntCode.IsChecked.ToString());

            if (this.chkAcntCode.IsChecked == true)
            {
                this.ImgAcntCode.Visibility = System.Windows.Visibility.Visible;
                this.lblAcntCode.Visibility = System.Windows.Visibility.Visible;
                this.cmbAcntCodeField.Visibility = System.Windows.Visibility.Visible;
                this.fbAcntCode.IsEnabled = false;
            }
            else
            {
                this.ImgAcntCode.Visibility = System.Windows.Visibility.Hidden;
                this.lblAcntCode.Visibility = System.Windows.Visibility.Hidden;
                this.cmbAcntCodeField.Visibility = System.Windows.Visibility.Hidden;
                this.fbAcntCode.IsEnabled = true;
            }
        }

        /// <summary>
        /// Import sequence: check controls, confirm with the row count, validate and build the
        /// rows, name the text log, insert, then make the owner reload for the chosen year.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            if (!IsValidControls())
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            // The confirmation shows the range and its size; a range of 3 to 10 is reported as 8
            // rows.
            string sMessage = string.Format(Properties.Resources.Str04379, this.m_fromIndex, this.m_toIndex,  m_toIndex - m_fromIndex + 1);
            sMessage = Properties.Resources.Str04380 + "\n\n" + Properties.Resources.Str04381 + "\n\n"
                            + Properties.Resources.Str04382 + "\n\n" + Properties.Resources.Str04383 + "\n\n" + Properties.Resources.Str04384 + "\n\n"
                            + sMessage;

            if (MjLib.MsgBox.ShowYesNo(sMessage) != MessageBoxResult.Yes)
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                return;
            }

            this.AddLog(Properties.Resources.Str04390); 

            // Nothing is written to the database unless every row passes validation.
            if (!this.IsValidExcelData())
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                this.AddLog(Properties.Resources.Str04388);  
                MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }

            this.AddLog(Properties.Resources.Str04388);  

            // The log file name must be set before DataImport, because each inserted row is
            // appended to it through AddTextLog.
            this.LogFileEdit();

            this.AddLog(Properties.Resources.Str04395);     //ERP 에 가져오는 중입니다.
            if (!this.DataImport())
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                this.AddLog(Properties.Resources.Str04386);  
                MsgBox.ShowInformation(Properties.Resources.Str04394, GMod.GetApplicationProductName());
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
            this.AddLog(Properties.Resources.Str04389);  

            // Tells the owner the reload comes from an import; the returned account code is empty
            // when codes came from a sheet column, otherwise it is the picked account.
            acntYearlyCustUC.m_isExcelImport = true;
            if (this.chkAcntCode.IsChecked == true)
            {
                acntYearlyCustUC.s_returnAcntCode = string.Empty;
            }
            else
            {
                acntYearlyCustUC.s_returnAcntCode = this.fbAcntCode.Code;
            }
            
            if (acntYearlyCustUC.cmbYear.SelectedItem.ToString() == this.cmbYear.SelectedItem.ToString())     //연도가 같은 합계잔액시산표 있으면 합계잔액시산표 그리드만 새로고침
            {
                acntYearlyCustUC.RefreshSheetLeft(GMod.ConvertToInt(this.cmbYear.SelectedItem.ToString()), GVar.LoginUser.OfficeCode);
            }
            else    //연도콤보 변경할 경우 연도콤보가 ItemChanged 되며 그리드 새로고침
            {
                acntYearlyCustUC.cmbYear.SelectedItem = GMod.ConvertToInt(this.cmbYear.SelectedItem.ToString());
            }

            // The panel stays open; the picker is reset to the stored account and the year is
            // recorded for the next import.
            Refresh(s_acntCode, s_acntName, GMod.ConvertToInt(this.cmbYear.SelectedItem.ToString()));     //닫지 않고 새로고침
        }

        /// <summary>
        /// A successful file choice reloads sheets and grid at once through the refresh button.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            if (this.OpenFile())
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnOpen);
        }

        /// <summary>
        /// Enter on an empty path opens the file dialog; with a path present,
        /// ControlsUtil.MyMoveFocus decides whether the key moves focus, and otherwise focus
        /// returns to the path box.
        /// </summary>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (this.txtPath.Text == string.Empty && e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnOpen);
            }

            if (this.txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true;
            }
            else
            {
                this.txtPath.Focus();
            }
        }

        #endregion

        #region 시트선택

        /// <summary>
        /// The first selection, made by InitExcelSheet through SelectedIndex = 0, has no removed
        /// items and is skipped, since btnRefresh_Click loads that sheet itself; only later user
        /// changes reload here.
        /// </summary>
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbSheet == null || this.cmbSheet.SelectedItem == null)
            {
                return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        #endregion

        #region 범위 지정 체크

        /// <summary>
        /// The from/to boxes are editable only while the range checkbox is ticked; IsValidRange
        /// ignores them otherwise.
        /// </summary>
        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            if (this.chkRange.IsChecked == true)
            {
                this.txtFrom.IsEnabled = true;
                this.txtTo.IsEnabled = true;
            }
            else
            {
                this.txtFrom.IsEnabled = false;
                this.txtTo.IsEnabled = false;
            }
        }

        #endregion

        #region 로그관련

        /// <summary>
        /// The toolbar buttons act on all log entries, while the context menu items and shortcuts
        /// act on the selected ones.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(true);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(true);
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(true);
        }

        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            listViewLog.SelectAll();
        }

        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(false);
        }

        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(false);
        }

        /// <summary>
        /// Enter jumps to the grid cell of the selected log entry; Ctrl+A, Ctrl+C and Ctrl+S
        /// select, copy and save, and Delete removes the selected entries after confirmation.
        /// </summary>
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    ExcelCellSelection(this.listViewLog.SelectedItem as ListViewLog);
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
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        SaveLog(false);
                    }
                    break;

                case Key.Delete:
                    DeleteLog(false);
                    break;
            }
        }

        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is the log entry; clicks outside an entry yield
            // null and are ignored.
            ListViewLog logRow = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if (logRow != null)
            {
                ExcelCellSelection(logRow);
            }
        }

        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(false);
        }

        #endregion

        /// <summary>
        /// Opens the cancel dialog modally; only when it reports a deletion does the owner reload
        /// in the same way as after an import, and the flag is then cleared so the next check
        /// starts false.
        /// </summary>
        private void btnImpCancle_Click(object sender, RoutedEventArgs e)
        {
            AcntYearlyCustImportCancelWindow cancleWindow = new AcntYearlyCustImportCancelWindow();
            cancleWindow.Owner = Window.GetWindow(this);
            cancleWindow.ShowDialog();

            if (cancleWindow.m_bIsDelete)
            {
                acntYearlyCustUC.m_isExcelImport = true;
                if (this.chkAcntCode.IsChecked == true)
                {
                    acntYearlyCustUC.s_returnAcntCode = string.Empty;
                }
                else
                {
                    acntYearlyCustUC.s_returnAcntCode = this.fbAcntCode.Code;
                }

                if (acntYearlyCustUC.cmbYear.SelectedItem.ToString() == this.cmbYear.SelectedItem.ToString())     //연도가 같은 합계잔액시산표 있으면 합계잔액시산표 그리드만 새로고침
                {
                    acntYearlyCustUC.RefreshSheetLeft(GMod.ConvertToInt(this.cmbYear.SelectedItem.ToString()), GVar.LoginUser.OfficeCode);
                }
                else    //연도콤보 변경할 경우 연도콤보가 ItemChanged 되며 그리드 새로고침
                {
                    acntYearlyCustUC.cmbYear.SelectedItem = GMod.ConvertToInt(this.cmbYear.SelectedItem.ToString());
                }

                Refresh(s_acntCode, s_acntName, GMod.ConvertToInt(this.cmbYear.SelectedItem.ToString()));     //닫지 않고 새로고침
                cancleWindow.m_bIsDelete = false;
            }
        }

        #region 엑셀파일 선택

        /// <summary>
        /// Lets the user pick a workbook and stores its path for later sessions; it returns false
        /// on cancel, on a missing file or on any error, and in the error case the controls are
        /// reset.
        /// </summary>
        private bool OpenFile()
        {
            string sFolderPath = string.Empty;
            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                sFolderPath = Properties.Settings.Default.ImportExcelPath_AccountYearlyBs;

                // The dialog opens on the desktop when no path is saved, in the saved file's
                // folder when it exists, and otherwise the stale setting is cleared.
                if (sFolderPath == "")
                {
                    dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else if (File.Exists(sFolderPath))
                {
                    dlg.InitialDirectory = System.IO.Path.GetDirectoryName(sFolderPath);
                }
                else
                {
                    Properties.Settings.Default.ImportExcelPath_AccountYearlyBs = string.Empty;
                    Properties.Settings.Default.Save();
                }

                dlg.DefaultExt = ".xls";
                dlg.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                Nullable<bool> result = dlg.ShowDialog();

                if (result != true) return false;

                if (File.Exists(dlg.FileName) == false)
                {
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }

                txtPath.Text = dlg.FileName;

                // The saved setting is updated only for a non-empty path.
                if (txtPath.Text != "" || txtPath.Text != string.Empty)
                {
                    Properties.Settings.Default.ImportExcelPath_AccountYearlyBs = txtPath.Text;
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
        /// Clears the path, sheet list, grid and every mapping combo's items, then updates the row
        /// count, so no mapping points at a column of a previous sheet.
        /// </summary>
        private void ResetControls()
        {
            this.txtPath.Text = string.Empty;

            this.cmbSheet.Items.Clear();
            this.dataGridExcel.ItemsSource = null;

            foreach (MjWpfControls.MjComboBox cmb in ControlsUtil.FindVisualChildren<MjWpfControls.MjComboBox>(fieldComboBoxes))
            {
                cmb.ItemsSource = null;
            }

            RefreshDataCount();
            this.AddLog(Properties.Resources.Str04387); 
        }

        private string SetConnectString(string _path)
        {
            return string.Format("Provider=Microsoft.ACE.OLEDB.12.0; Extended Properties = Excel 12.0;Data Source = {0};"
                                , this.txtPath.Text);
        }

        /// <summary>
        /// Lists the workbook's sheets in cmbSheet through the OleDb schema table; the key is the
        /// full table name used in queries, and the displayed text is the part before '$' with
        /// quotes removed and trimmed.
        /// </summary>
        private bool InitExcelSheet()
        {
            OleDbConnection objOleDbConnection = null;

            try
            {
                // An empty or missing path stops here with a message that includes the path.
                if (this.txtPath.Text == null || this.txtPath.Text == string.Empty || !File.Exists(this.txtPath.Text))
                {
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str04392 + " " + this.txtPath.Text);
                    return false;
                }

                objOleDbConnection = new OleDbConnection(GMod.GetExcelConnectString(this.txtPath.Text));
                objOleDbConnection.Open();
                DataTable dtSheet = objOleDbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null); //테이블정보 가져오기

                if (dtSheet == null)
                {
                    objOleDbConnection.Close();
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str04391);
                    return false;
                }

                this.cmbSheet.Items.Clear();
                this.cmbSheet.DisplayMemberPath = "Value";
                this.cmbSheet.SelectedValuePath = "Key";
                List<KeyValuePair<string, string>> lstSheet = new List<KeyValuePair<string, string>>();

                for (int i = 0; i < dtSheet.Rows.Count; i++)
                {
                    string sSheetName = dtSheet.Rows[i]["TABLE_NAME"].ToString();
                    // Example: the table name "'My Sheet$'" splits into "'My Sheet" and "'", so
                    // "My Sheet" is displayed while the full name stays the key.
                    string[] sSheetName2 = sSheetName.Split('$');

                    // Names holding filter or print-title areas after the '$' are not sheets and
                    // are skipped, as are names with those markers before it.
                    if (sSheetName2.Length > 1 && (sSheetName2[1].Contains("FilterDatabase") || sSheetName2[1].Contains("Print_Titles")))
                    {
                        continue;
                    }

                    if (sSheetName2[0].Contains("DvListSource1") || sSheetName2[0].ToUpper().Contains("FILTERDATABASE") || sSheetName2[0].ToUpper().Contains("PRINT_TITLES"))
                    {
                        continue;
                    }

                    OleDbCommand objOleDbCommand = new OleDbCommand("SELECT * FROM [" + dtSheet.Rows[i]["TABLE_NAME"].ToString() + "]", objOleDbConnection);

                    // Sheets with no data rows are left out of the list. The reader is closed
                    // before the next sheet is checked.
                    OleDbDataReader objOleDbDataReader = objOleDbCommand.ExecuteReader();
                    bool bHasRows = objOleDbDataReader.HasRows;
                    objOleDbDataReader.Close();

                    if (!bHasRows)    //시트 내 데이터 있는 시트만
                    {
                        continue;
                    }

                    // Only sheets whose reader reported rows reach the list.
                    this.cmbSheet.Items.Add(new KeyValuePair<string, string>(dtSheet.Rows[i]["TABLE_NAME"].ToString(), sSheetName2[0].Replace("'", "").Trim()));
                }

                // Selecting the first sheet here does not load it; the caller loads it next.
                this.cmbSheet.SelectedIndex = 0;    //시트 배열 우선시행
                objOleDbConnection.Close();
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException leads to GVar.SetUpAccessDataBaseX64 being called
                // and the refresh failing.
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
                // Dispose runs in finally so the connection is released on every path, including
                // the early return for a missing schema table.
                if (objOleDbConnection != null)
                {
                    objOleDbConnection.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the whole selected sheet into a DataTable, drops blank columns, binds it to the
        /// grid, updates the count and rebuilds the column mappings for the new captions.
        /// </summary>
        private bool LoadExcelSheet()
        {
            OleDbConnection objOleDbConnection = null;

            try
            {
                if (!IsValidExcelFile())
                {
                    return false;
                }

                objOleDbConnection = new OleDbConnection(GMod.GetExcelConnectString(this.txtPath.Text));
                objOleDbConnection.Open();

                // SelectedValue is the full sheet table name kept as the key by InitExcelSheet,
                // wrapped in brackets for the query.
                OleDbCommand objOleDbCommand = new OleDbCommand("SELECT * FROM [" + this.cmbSheet.SelectedValue.ToString() + "]", objOleDbConnection);
                OleDbDataAdapter objOleDbDataAdapter = new OleDbDataAdapter();
                objOleDbDataAdapter.SelectCommand = objOleDbCommand;

                DataTable objDataTable = new DataTable();

                objOleDbDataAdapter.Fill(objDataTable);
                objOleDbDataAdapter.Dispose();
                objOleDbCommand.Dispose();

                EmptyColumnDel(objDataTable);

                this.dataGridExcel.ItemsSource = objDataTable;

                RefreshDataCount();

                // Mappings are rebuilt after binding, because FillComboBoxItems reads the captions
                // from the grid's columns.
                FillComboBoxItems();

                string sMessage = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)this.cmbSheet.SelectedItem).Value.ToString());  
                this.AddLog(sMessage);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            finally
            {
                if (objOleDbConnection != null)
                {
                    objOleDbConnection.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Removes every column whose cells are all blank after trimming and trims the text of the
        /// string columns that remain.
        /// </summary>
        private void EmptyColumnDel(DataTable dt)
        {
            bool emptyCol = true;
            for (int j = 0; j < dt.Columns.Count; j++)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    emptyCol = false;
                    // One non-blank cell marks the column as used and ends the scan of that
                    // column.
                    if (!dt.Rows[i][j].ToString().Trim().Equals(""))
                    {
                        emptyCol = true;
                        break;
                    }
                }
                if (emptyCol == false)
                {
                    dt.Columns.RemoveAt(j);
                    // After RemoveAt the next column moves into index j, so j is stepped back to
                    // check it.
                    j--;
                }
                else if (dt.Columns[j].DataType == typeof(string))
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        dt.Rows[i][j] = dt.Rows[i][j].ToString().Trim();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the grid's visible row count with thousands separators, for example 1234 as
        /// "1,234"; the null check covers calls made before the grid exists.
        /// </summary>
        private void RefreshDataCount()
        {
            if (this.dataGridExcel == null)
            {
                return;
            }

            this.txtDataCnt.Text = this.dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        #endregion 
        #region 열 바인딩

        /// <summary>
        /// Builds the shared item list for the mapping combos: key 0 is "*", meaning no column, and
        /// key i is grid column i. Because of this, a combo's SelectedIndex equals the grid column
        /// index used throughout validation.
        /// </summary>
        private void FillComboBoxItems()
        {
            List<KeyValuePair<int, string>> fieldItems = new List<KeyValuePair<int, string>>();
            fieldItems.Add(new KeyValuePair<int, string>(0, "*"));

            // The loop starts at 1, so grid column 0 is never offered as a mapping.
            for (int i = 1; i < this.dataGridExcel.Columns.Count; i++)
            {
                fieldItems.Add(new KeyValuePair<int, string>(i, this.dataGridExcel.Columns[i].HeaderCaption.ToString()));
            }

            foreach (MjWpfControls.MjComboBox cmb in ControlsUtil.FindVisualChildren<MjWpfControls.MjComboBox>(fieldComboBoxes))
            {
                cmb.ItemsSource = fieldItems;
                cmb.SelectedValuePath = "Key";
                cmb.DisplayMemberPath = "Value";
                SelectComboBoxItem(cmb);
            }
        }

        /// <summary>
        /// Preselects the item whose caption equals the combo's label, falling back to "*" when no
        /// caption matches.
        /// </summary>
        private void SelectComboBoxItem(System.Windows.Controls.ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null)
            {
                return;
            }

            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                // An item's text has the form "[key, caption]", so "[2, Amount]" splits into "[2"
                // and " Amount]", and cutting the last character and trimming leaves "Amount" to
                // compare with the label.
                string[] sSplit = _cmb.Items[i].ToString().Split(',');
                sSplit[1] = sSplit[1].Substring(0, sSplit[1].Length - 1).Trim();    //뺄 기준이 없음, 양쪽 공백 trim 도 여기서
                if (sSplit[1].Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }

            _cmb.SelectedIndex = 0;
        }

        #endregion
        #region 로그

        /// <summary>
        /// Adds a plain message with empty cell fields; ExcelCellSelection ignores such entries
        /// because the row is empty.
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

                this.listViewLog.Items.Add(log);
                // Each new entry is scrolled into view so the newest message stays visible.
                this.listViewLog.ScrollIntoView(this.listViewLog.Items[this.listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Adds an error entry tied to a grid row; the message text is chosen by the error type,
        /// and the column label comes from the combo's tag when a combo is given.
        /// </summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjWpfControls.MjComboBox _cmb = null, string errMessage = null)
        {
            try
            {
                string s = string.Empty;
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        {
                            s = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);   //중복되는 값이 있습니다. ({0})
                            break;
                        }

                    case ImportErrorType.DATA:
                        {
                            if (_cmb != null)
                            {
                                s = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);   //잘못된 데이터입니다. ({0})
                            }
                            else
                            {
                                s = string.Format(Properties.Resources.Str05160);  //잘못된 데이터입니다.
                            }

                            if (errMessage != null)
                            {
                                s += string.Format("\n{0}", errMessage);
                            }

                            break;
                        }

                    case ImportErrorType.TYPE_CASTING:
                        {
                            s = string.Format(Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label);   //데이터 형식이 잘못되었습니다. ({0})
                            break;
                        }

                    case ImportErrorType.DB_UPDATE:
                        {
                            s = Properties.Resources.Str04427 ; //데이터 수정 중 오류가 발생했습니다.
                            break;
                        }

                    case ImportErrorType.DB_INSERT:
                        {
                            s = Properties.Resources.Str04397; //데이터 저장 중 오류가 발생했습니다.  
                            break;
                        }

                    default:
                        break;
                }

                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = s;
                // Grid rows are 0-based, while the log shows 1-based rows: grid row 0 is logged as
                // "1". ExcelCellSelection subtracts one again.
                log.logExcelRow = (_rowIndex + 1).ToString();
                log.logExcelColumn = (_cmb == null) ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;
                log.logHeaderCaption = (_cmb == null) ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;
                log.logComboBoxLabel = (_cmb == null) ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;

                this.listViewLog.Items.Add(log);
                this.listViewLog.ScrollIntoView(this.listViewLog.Items[this.listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// One log line; the row, column and caption fields let a double-click or Enter find the
        /// cell in the grid.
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
                // With a row set the text reads "[time] row, caption : message"; without one the
                // cell part is left out.
                string sExcelCell = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + sExcelCell + logMessage;
            }
        }

        /// <summary>
        /// Copies the log lines to the clipboard, one per line, either all entries or only the
        /// selected ones; an empty log copies nothing.
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                if (this.listViewLog.Items.Count < 1)
                {
                    return;
                }

                StringBuilder sbMessage = new StringBuilder();
                if (_isSelectAll)
                {
                    foreach (ListViewLog log in this.listViewLog.Items)
                    {
                        sbMessage.AppendLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in this.listViewLog.SelectedItems)
                    {
                        sbMessage.AppendLine(log.ToString());
                    }
                }

                Clipboard.SetText(sbMessage.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Writes the log lines to a chosen text file; the writer opens in append mode with UTF-8,
        /// so saving to an existing file adds to its end.
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (this.listViewLog.Items.Count < 1)
                {
                    return;
                }

                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dlg.Title = Properties.Resources.Str04402;     //저장 경로 지정
                dlg.DefaultExt = ".txt";
                dlg.Filter = "Text (*.txt)|*.txt;";
                Nullable<bool> result = dlg.ShowDialog();

                if (result != true)
                {
                    return;
                }

                StreamWriter sw = new StreamWriter(dlg.FileName, true, System.Text.Encoding.UTF8);

                if (_isSelectAll)
                {
                    foreach (ListViewLog log in this.listViewLog.Items)
                    {
                        sw.WriteLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in this.listViewLog.SelectedItems)
                    {
                        sw.WriteLine(log.ToString());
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
        /// Removes all or only the selected entries after a yes/no confirmation whose wording
        /// depends on which of the two is asked.
        /// </summary>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (this.listViewLog.Items.Count < 1)
                {
                    return;
                }

                if (MsgBox.ShowYesNo(_isSelectAll ? Properties.Resources.Str04404 : Properties.Resources.Str04405) != MessageBoxResult.Yes)
                {
                    return;
                }

                if (_isSelectAll)
                {
                    this.listViewLog.Items.Clear();
                }
                else
                {
                    // The selection is copied into an array first, because removing items changes
                    // SelectedItems while it would be enumerated.
                    foreach (object item in this.listViewLog.SelectedItems.Cast<object>().ToArray())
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

        /// <summary>
        /// Creates the log folder under the current directory if needed and names the import log
        /// after the time and the workbook name.
        /// </summary>
        private void LogFileEdit()
        {
            string sFileName = string.Empty;

            string sLogFolderPath = string.Empty;

            sLogFolderPath = Directory.GetCurrentDirectory() + "\\DBS\\" + "전기분거래처잔액엑셀가져오기_로그";

            if (!Directory.Exists(sLogFolderPath))
            {
                Directory.CreateDirectory(sLogFolderPath);
            }

            if (this.txtPath.Text.Length > 0)
            {
                // Takes the text after the last backslash and then drops the extension:
                // "C:\data\book.xlsx" gives "book", and the file becomes "yyMMdd_HHmmss_book.log"
                // with the current time filled in.
                sFileName = this.txtPath.Text.Substring(this.txtPath.Text.LastIndexOf("\\") + 1, this.txtPath.Text.Length - this.txtPath.Text.LastIndexOf("\\") - 1);
                sFileName = sFileName.Substring(0, sFileName.LastIndexOf("."));

                m_sLogFileName = sLogFolderPath + "\\" + DateTime.Now.ToString("yyMMdd_HHmmss_") + sFileName + ".log";
            }
        }

        /// <summary>
        /// Tag for a mapping combo: label is the on-screen text used to preselect a column and to
        /// name it in log entries; field is the m_dtImport column the value is written to.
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

        /// <summary>
        /// Selects the message used by the typed AddLog overload.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            TYPE_CASTING,
            DB_UPDATE,
            DB_INSERT,
        }
        #endregion 

        /// <summary>
        /// 그리드 찾기
        /// </summary>
        /// <param name="_log"></param>
        private void ExcelCellSelection(ListViewLog _log)
        {
            // Moves the grid focus to the cell named by a log entry; entries without a row are
            // ignored.
            try
            {
                if (_log.logExcelRow == string.Empty)
                {
                    return;
                }

                int nRow;
                if (!int.TryParse(_log.logExcelRow, out nRow))
                {
                    return;
                }
                int nCol;
                // The column field holds the combo label, so unless that label parses as a number
                // the focus goes to column 0.
                if (!int.TryParse(_log.logExcelColumn, out nCol))
                {
                    nCol = 0;
                }

                // Rows beyond the visible count are ignored, as the log may refer to an earlier
                // sheet.
                if (nRow > this.dataGridExcel.VisibleRowCount
                        || nCol > this.dataGridExcel.Columns.Count)
                {
                    return;
                }

                // The logged row is 1-based, so it is converted back to the grid's 0-based row
                // handle.
                this.dataGridExcel.View.FocusedRowHandle = (Convert.ToInt32(nRow - 1));
                this.dataGridExcel.CurrentColumn = this.dataGridExcel.Columns[nCol];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Appends one "nidx;yyMMddHHmm" line for an inserted row to the file named by LogFileEdit;
        /// data_created must parse as a date, and the minutes are the finest unit kept.
        /// </summary>
        private void AddTextLog(string nidx, string data_created)
        {
            File.AppendAllText(this.m_sLogFileName, (nidx + ';' + DateTime.Parse(data_created).ToString("yyMMddHHmm")) + Environment.NewLine);
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal: O'Neil becomes
        /// O''Neil; null becomes an empty string.
        /// </summary>
        private static string SqlText(string _value)
        {
            return _value == null ? string.Empty : _value.Replace("'", "''");
        }

        #region 유효성 체크

        /// <summary>
        /// Checks in order the file and sheet, the row range and the column mappings, stopping at
        /// the first failure; IsValidRange also sets m_fromIndex and m_toIndex for the later steps.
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

            if (!IsValidCompareComboBox())
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Requires an existing file and a selected sheet, showing a message for whichever is
        /// missing.
        /// </summary>
        private bool IsValidExcelFile()
        {
            if (this.txtPath.Text == null || this.txtPath.Text == string.Empty || !File.Exists(this.txtPath.Text))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392);  
                return false;
            }

            if (this.cmbSheet == null || this.cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04403);      //올바른 지정된 시트가 아닙니다
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the 1-based inclusive range to import and checks that it lies within the grid's
        /// visible rows.
        /// </summary>
        private bool IsValidRange()
        {
            // With the range box unticked every visible row is imported, from 1 up to the count.
            if (this.chkRange.IsChecked == null || this.chkRange.IsChecked == false)
            {
                this.m_fromIndex = 1;
                this.m_toIndex = this.dataGridExcel.VisibleRowCount;
                return true;
            }

            // The from/to values are cast to int; for 12 visible rows, 3 and 7 pass, while 0, 13
            // or a start greater than the end are each rejected with its own message.
            this.m_fromIndex = (int)this.txtFrom.Value;
            this.m_toIndex = (int)this.txtTo.Value;

            if (this.m_fromIndex < 1 || this.m_fromIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04406);     //시작 부분이 올바른 값이 아닙니다
                return false;
            }

            if (this.m_toIndex < 1 || this.m_toIndex > this.dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04409);      //끝 인덱스가 올바른 값이 아닙니다
                return false;
            }

            if (this.m_fromIndex > this.m_toIndex)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04410);      //시작 인덱스가 끝 인덱스보다 큽니다
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the mapping settings: a picked account must already have a balance for the chosen
        /// year when no account column is used, and the customer and amount columns must be mapped,
        /// as must the account column when it is used.
        /// </summary>
        private bool IsValidCompareComboBox()
        {
            // A null picker code ends the check with no message.
            if (fbAcntCode.Code == null)
            {
                return false;
            }

            if (this.chkAcntCode.IsChecked == false)
            {
                string sQueryCnt = " SELECT account_code FROM account_yearly_bs WHERE yyyy = " + GMod.ConvertToInt(this.cmbYear.SelectedItem.ToString()).ToString()
                                    + " AND account_code = '" + SqlText(fbAcntCode.Code) + "'";
                DataTable dtCnt = GVar.Db.GetDataTable(sQueryCnt, true);

                if (dtCnt == null || dtCnt.Rows.Count == 0)
                {
                    MsgBox.ShowInformation("계정과목[" + fbAcntCode.Code + "]" + fbAcntCode.Text + "는 선택한 년도의 전기분 재무상태표에 입력된 계정이 아닙니다.");
                    return false;
                }
            }

            // Index 0 is the "*" item, meaning no column is mapped.
            if (this.cmbCcode.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04429, GMod.GetApplicationProductName());   //거래처코드 열 선택 여부
                return false;
            }

            if (this.cmbAmount.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str10221, GMod.GetApplicationProductName());   //금액 열 선택 여부
                return false;
            }

            if (this.chkAcntCode.IsChecked == true && this.cmbAcntCodeField.SelectedIndex == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04432, GMod.GetApplicationProductName());   //계정과목코드 열 선택 여부
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validation runs in order, and each step stops the import when it fails; MakeDataTable
        /// must run first because IsValidDataType fills the rows it creates.
        /// </summary>
        private bool IsValidExcelData()
        {
            if (!MakeDataTable())
            {
                return false;
            }

            if (!IsValidBaseData())
            {
                return false;
            }

            if (!IsValidForeignKeyData())   //null 이 아니라 0을 반환하는 경우가 있기에 FK는 데이터 타입 유효성 체크 전
            {
                return false;
            }

            if (!IsValidDataType())
            {
                return false;
            }

            return true;
        }

        private bool MakeDataTable()
        {
            // If the layout fails to load this returns false, so the later steps do not run.
            if (!m_dbObject.LoadDataTable(out m_dtImport, "-1"))
            {
                return false;
            }

            // The loop creates m_toIndex - m_fromIndex + 1 records, one for each selected grid
            // row, so IsValidDataType can address them by offset.
            for (int i = this.m_fromIndex; i <= this.m_toIndex; i++)
            {
                // 필요한 행 만큼 레코드 생성
                m_dbObject.GetNewRow(m_dtImport);
            }

            return true;
        }

        /// <summary>
        /// Checks every selected row and keeps going after a failure, so all blank customer codes,
        /// and blank account codes when an account column is used, are logged in one pass.
        /// </summary>
        private bool IsValidBaseData()
        {
            bool isValid = true;

            // m_fromIndex is 1-based, so grid rows m_fromIndex - 1 through m_toIndex - 1 are
            // visited.
            for (int row = this.m_fromIndex - 1; row < this.m_toIndex; row++)
            {
                if (this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[cmbCcode.SelectedIndex]).ToString().TrimEnd().Equals(string.Empty))
                {
                    isValid = false;
                    AddLog(ImportErrorType.DUPLICATION, row, this.cmbCcode, null);
                }

                if (this.chkAcntCode.IsChecked == true && this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[cmbAcntCodeField.SelectedIndex]).ToString().TrimEnd().Equals(string.Empty))
                {
                    isValid = false;
                    AddLog(ImportErrorType.DUPLICATION, row, this.cmbAcntCodeField, null);
                }
            }

            return isValid;
        }

        /// <summary>
        /// Runs the reference check for the mapped customer column and, when an account column is
        /// used, for the account column; skipped combos are the unmapped ones at index 0.
        /// </summary>
        private bool IsValidForeignKeyData()
        {
            bool isValid = true;

            foreach (MjWpfControls.MjComboBox cmb in ControlsUtil.FindVisualChildren<MjWpfControls.MjComboBox>(fieldComboBoxes))
            {
                if (cmb.SelectedIndex == 0)
                {
                    continue;
                }

                switch (((ComboBoxTag)cmb.Tag).field)
                {
                    case "account_code":
                        if (this.chkAcntCode.IsChecked == true)   //계정과목 코드열 선택 시
                        {
                            if (!CheckForeignKey(this.cmbAcntCodeField, "code", "accounts"))
                            {
                                isValid = false;
                            }
                        }
                        break;

                    case "ac_ccode":    //거래처만
                        if (!CheckForeignKey(this.cmbCcode, "code", "account_cust"))
                        {
                            isValid = false;
                        }
                        break;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Loads every value of the given field from the given table into a list, then checks each
        /// selected grid cell of the mapped column against it and logs each missing one as a DATA
        /// error.
        /// </summary>
        private bool CheckForeignKey(MjWpfControls.MjComboBox _cmb, string _selectField, string _table)
        {
            bool isValid = true;

            string query = string.Format("SELECT {0} FROM {1}", _selectField, _table);
            DataTable dt = GVar.Db.GetDataTable(query, true);

            List<string> lstCode = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                lstCode.Add(dr[_selectField].ToString());
            }

            for (int i = this.m_fromIndex - 1; i < this.m_toIndex; i++)
            {
                string sData = this.dataGridExcel.GetCellValue(i, this.dataGridExcel.Columns[_cmb.SelectedIndex]).ToString();

                int temp = -1;
                // Customer codes are normalised before the lookup, in the same way as in
                // IsValidDataType: a 5-character code with the first prefix and four digits
                // becomes "XB" plus those digits, and a 6-character code with the two-character
                // prefix and four digits becomes "XC" plus those digits.
                if (_table == "account_cust")   //N000 XA00 XB00 KA00 튜00 ㅌㅊ0000
                {
                    if (sData.StartsWith("튜") && sData.Length == 5 && DataVerify.IsNumeric(sData.Substring(1)))
                    {
                        sData = "XB" + sData.Substring(1);
                    }
                    else if (sData.StartsWith("ㅌㅊ") && sData.Length == 6 && DataVerify.IsNumeric(sData.Substring(2)))
                    {
                        sData = "XC" + sData.Substring(2);
                    }

                    // A code whose first character is not a digit is upper-cased, so "xa12" is
                    // looked up as "XA12"; a code starting with a digit is left as it is.
                    if (!int.TryParse(sData.Substring(0, 1), out temp))    //정수가 아닌가?
                    {
                        sData = sData.ToUpper();
                    }
                }


                // List.Contains compares exactly, so case and spacing differences other than the
                // upper-casing above count as missing.
                if (!lstCode.Contains(sData))
                {
                    isValid = false;
                    AddLog(ImportErrorType.DATA, i, _cmb);
                }
            }

            return isValid;
        }

        /// <summary>
        /// Fills each import record from its grid row: year and office, then the customer code and
        /// name, the account code and name, and the amount. An unknown customer or account stops
        /// the whole check at once with a log entry.
        /// </summary>
        private bool IsValidDataType()
        {
            bool isValid = true;

            int nSeq = this.m_fromIndex - 1;
            int nYear = GMod.ConvertToInt(this.cmbYear.SelectedItem.ToString());
            int nOCode = GVar.LoginUser.OfficeCode;

            // row walks the grid rows, while i walks the matching records in m_dtImport, both
            // starting at the first selected row.
            for (int row = nSeq, i = 0; row < this.m_toIndex; row++, i++)
            {
                string strCode = string.Empty;
                string strName = string.Empty;
                string query = string.Empty;

                DataRow drImport = m_dtImport.Rows[i];

                DbObject.TableBase.ChangedAssign(drImport, "yyyy", nYear);
                DbObject.TableBase.ChangedAssign(drImport, "ocode", nOCode);

                foreach (MjWpfControls.MjComboBox cmb in ControlsUtil.FindVisualChildren<MjWpfControls.MjComboBox>(fieldComboBoxes))
                {
                    // Only mapped combos with a tag are processed; the tag's field names the
                    // target column in m_dtImport.
                    if (cmb.SelectedIndex != 0 && (ComboBoxTag)cmb.Tag != null)
                    {
                        DataColumn col = m_dtImport.Columns[((ComboBoxTag)cmb.Tag).field];
                        object val = null;
                        // The customer code is normalised as in CheckForeignKey, then looked up
                        // among this office's non-hidden customers; the stored code and its name
                        // come from the database row.
                        if (col.ToString() == "ac_ccode")
                        {
                            if (this.cmbCcode.SelectedIndex <= 0) continue;
                            strCode = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[cmbCcode.SelectedIndex]).ToString();     //거래처코드

                            if (strCode.StartsWith("튜") && strCode.Length == 5 && DataVerify.IsNumeric(strCode.Substring(1)))
                            {
                                strCode = "XB" + strCode.Substring(1);
                            }
                            else if (strCode.StartsWith("ㅌㅊ") && strCode.Length == 6 && DataVerify.IsNumeric(strCode.Substring(2)))
                            {
                                strCode = "XC" + strCode.Substring(2);
                            }

                            query = " SELECT code, co_name FROM account_cust WHERE code = '" + SqlText(strCode) + "' "
                                                    + " AND hidden = 0 " +
                                                    " AND ocode = " + GVar.LoginUser.OfficeCode.ToString();
                            DataTable dt = GVar.Db.GetDataTable(query, true);

                            if (dt.Rows.Count > 0)
                            {
                                strCode = dt.Rows[0]["code"].ToString();
                                val = strCode;

                                DbObject.TableBase.ChangedAssign(drImport, "ac_cname", dt.Rows[0]["co_name"].ToString());
                            }
                            else
                            {
                                // A customer missing from this office returns false at once, so
                                // the rows after it are not checked.
                                AddLog((row + 1).ToString() + Properties.Resources.Str04430); // 행의 거래처는 등록되지 않은 거래처입니다. 해당 행은 무시됩니다 출력         
                                dt = null;

                                return false;
                            }
                        }
                        else if (col.ToString() == "account_code")
                        {
                            // In column mode the account must exist in accounts and also have a
                            // balance for this year and office; with the picker, its code and name
                            // are used for every row.
                            if (this.chkAcntCode.IsChecked == true)
                            {
                                if (this.cmbAcntCodeField.SelectedIndex <= 0) continue;
                                strCode = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[cmbAcntCodeField.SelectedIndex]).ToString();     //계정과목 코드

                                query = " SELECT code FROM accounts WHERE code = '" + SqlText(strCode) + "'";
                                DataTable dt1 = GVar.Db.GetDataTable(query, true);

                                if (dt1.Rows.Count > 0)
                                {
                                    query = " SELECT account_code FROM account_yearly_bs WHERE account_code = '" + SqlText(strCode) + "'"
                                                + " AND yyyy = " + nYear.ToString()
                                                + " AND ocode = " + GVar.LoginUser.OfficeCode.ToString(); ;
                                    DataTable dt2 = GVar.Db.GetDataTable(query, true);

                                    if (dt2.Rows.Count > 0)
                                    {
                                        strCode = dt2.Rows[0]["account_code"].ToString();
                                        val = strCode;

                                        DbObject.TableBase.ChangedAssign(drImport, "account_name", this.fbAcntCode.Text);
                                    }
                                    else
                                    {
                                        AddLog((row + 1).ToString() + Properties.Resources.Str10222); // 행의 계정과목 코드는 재무상태표에 입력되지 않은 코드입니다. 해당 행은 무시됩니다.               
                                        dt2 = null;

                                        return false;
                                    }
                                }
                                else
                                {
                                    AddLog((row + 1).ToString() + Properties.Resources.Str04412); // 행의 계정과목 코드는 등록되지 않은 코드입니다. 해당 행은 무시됩니다.                  
                                    dt1 = null;

                                    return false;
                                }
                            }
                            else
                            {
                                val = this.fbAcntCode.Code;

                                DbObject.TableBase.ChangedAssign(drImport, "account_name", this.fbAcntCode.Text);
                            }
                        }

                        // Without an account column, every record gets the picked account's code
                        // and name, whichever combo is being processed.
                        if (this.chkAcntCode.IsChecked == false)
                        {
                            DbObject.TableBase.ChangedAssign(drImport, "account_code", this.fbAcntCode.Code);
                            DbObject.TableBase.ChangedAssign(drImport, "account_name", this.fbAcntCode.Text);
                        }

                        // A blank text value is logged with the DUPLICATION message and marks the
                        // data invalid; other values are written to the tag's field.
                        if (col.ToString() != "amt")    //금액 제외 전부 문자열 타입
                        {
                            if (val.ToString().TrimEnd().Equals(string.Empty))
                            {
                                isValid = false;
                                AddLog(ImportErrorType.DUPLICATION, row, cmb);
                            }
                            else
                            {
                                DbObject.TableBase.ChangedAssign(drImport, ((ComboBoxTag)cmb.Tag).field, val);
                            }
                        }
                        else    //금액 관련
                        {
                            // The amount is passed on as the cell's text, and an empty cell marks
                            // the data invalid.
                            val = this.dataGridExcel.GetCellValue(row, this.dataGridExcel.Columns[cmb.SelectedIndex]).ToString();
                            if (val.ToString() == string.Empty)
                            {
                                isValid = false;
                            }
                            else
                            {
                                DbObject.TableBase.ChangedAssign(drImport, ((ComboBoxTag)cmb.Tag).field, val);
                            }
                        }
                    }
                }
            }

            return isValid;
        }

        #region 저장

        /// <summary>
        /// Inserts each prepared record whose year, office, account and customer key is not stored
        /// yet, logs the ones that are, and finally reports the number inserted.
        /// </summary>
        private bool DataImport()
        {
            // 진행상황 표시 창
            ProgressDialog pd = new ProgressDialog();
            string strMsg = string.Empty;
            strMsg = Properties.Resources.Str01216;
            // The progress dialog is sized to all records, but it is advanced only for inserted
            // ones.
            pd.Show(m_owner, strMsg + Properties.Resources.Str04414, m_dtImport.Rows.Count);

            int i = 0;

            foreach (DataRow row in m_dtImport.Rows)
            {
                string strYyyy = row["yyyy"].ToString();
                string strOcode = row["ocode"].ToString();
                string strAcntCode = row["account_code"].ToString();
                string strCCode = row["ac_ccode"].ToString();
                string nIDX = string.Empty;

                // ==============================================================================
                // 계정과목/거래처/년도/ocode 튜플의 준말 존재 체크하여 개별입력
                // ==============================================================================
                nIDX = GVar.Db.ExecuteScalar(string.Format("SELECT nidx FROM account_yearly_cust WHERE yyyy" + " = {0} AND ocode = {1} AND account_code = '{2}' AND ac_ccode = '{3}'", strYyyy, strOcode, SqlText(strAcntCode), SqlText(strCCode)), false);
                // An empty or null scalar means no stored record has this key; a failed insert
                // closes the dialog and ends the whole import with false, leaving earlier inserts
                // in place.
                if (nIDX == null || nIDX == string.Empty)
                {
                    if (!m_dbObject.InsertRow(row, true))
                    {
                        pd.Close();
                        return false;
                    }
                }
                else
                {
                    // An existing key is reported and skipped, and it is neither counted nor
                    // written to the text log.
                    AddLog("계정과목[" + strAcntCode + "]" + row["account_name"].ToString() + "의 [" + strCCode + "]" + row["ac_cname"].ToString() + " 거래처는 이미 등록된 자료입니다.");
                    continue;
                }
                
                // Records the inserted row's nidx and data_created in the text log, read from the
                // row after InsertRow has run.
                AddTextLog(row["nidx"].ToString(), row["data_created"].ToString());
                i++;
                //ERP에 이동중...(97건) 표시
                pd.Increase();
            }

            pd.Close();
            AddLog(i.ToString() + Properties.Resources.Str04422);
            return true;
        }
        #endregion

        /// <summary>
        /// Returns the column's text cut to at most the given length: "ABCDEFG" with 4 gives
        /// "ABCD", while shorter text is returned unchanged.
        /// </summary>
        private string DataLenCut(DataRow _row, string _sCol, int _iCutLen)
        {
            string strClientCode = _row[_sCol].ToString();

            if (_row[_sCol].ToString().Length > _iCutLen)
            {
                strClientCode = _row[_sCol].ToString().Substring(0, _iCutLen);
            }

            return strClientCode;
        }
        #endregion

        /// <summary>
        /// Saves the selected year index so InitControls restores it; the first selection, which
        /// has no removed items, and an empty list are ignored.
        /// </summary>
        private void cmbYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbYear.Items.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("cmbYear", this.cmbYear.SelectedIndex.ToString());
        }
    }
}
