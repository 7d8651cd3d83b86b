/*
 * Imports a medical device price list from an Excel sheet into the medical_device_price_list
 * table. The flow starts when a file is opened. InitExcelSheet lists the sheets that have rows,
 * and LoadExcelSheet reads the chosen sheet into the grid and fills the mapping combo boxes with
 * its column captions. btnImport_Click then opens m_AdminDb, validates the mapping and the range
 * (which sets m_fromIndex and m_toIndex), and asks for confirmation. Next, IsValidExcelData copies
 * the mapped cells into m_dtImport. DataImport updates each row when its code already exists and
 * inserts it otherwise. Results go to the log list, where an entry can jump back to its grid cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data.OleDb;
using Microsoft.Win32;
using MjLib;

using DevExpress.Xpf.Grid;
using MjWpfControls;
using J3Main.Modules;
using J3Main.BaseClasses;
using System.Linq;
using J3Main.DbObject;
using System.Diagnostics;
using System.Windows.Documents;

namespace J3Main
{
    /// <summary>
    /// 의료기기 가격리스트 임포트 윈도우
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MedicalDevicePriceListImportUC : MdiChildCommon
    {
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        /// <summary>
        /// Filled by MakeDataTable and IsValidDataType with one row per sheet row in the import
        /// range, then read row by row by DataImport.
        /// </summary>
        private DataTable m_dtImport = null;        //  excel data를 데이터 테이블로 변경
        /// <summary>
        /// Created anew by each btnImport_Click. Every early exit there closes it, and DataImport
        /// closes it itself on success.
        /// </summary>
        MjLib.DB.Database m_AdminDb = null;  // 관리자 디비
        /// <summary>
        /// 1-based, inclusive grid row numbers set by IsValidRange. For example, from 3 to 10
        /// covers eight rows. MakeDataTable, IsValidDataType and DataImport all depend on these
        /// values.
        /// </summary>
        private int m_fromIndex = 0;
        private int m_toIndex = 0;

        /// <summary>
        /// Passed as the argument to IEXPLORE.EXE by btnHelp_Click.
        /// </summary>
        private string m_helpAddr = "http://help.example/faq/excel_item.html";
        private BaseClasses.ModRenlevik m_modmdeq;


        /// <summary>
        /// Default database host. The constructor replaces it when the named server entry supplies
        /// a non-empty host, and btnImport_Click connects to it.
        /// </summary>
        private string RENLEVIK_DB_HOST = "203.0.113.10";


        #region Controls Event(Common)

        /// <summary>
        /// 생성자
        /// </summary>
        public MedicalDevicePriceListImportUC()
        {
            InitializeComponent();

            // 사용자 설정
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            // The grid layout settings are keyed by the form configuration's ID, so the form
            // config must be loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_modmdeq = BaseClasses.ModRenlevik.Instance;

            // The server entry is optional. When it is missing or its host is empty,
            // RENLEVIK_DB_HOST keeps its default.
            ServerInfo serverinfo = GVar.ServerData.GetServerByName("상품보험코드");
            if (serverinfo != null && !string.IsNullOrEmpty(serverinfo.host))
            {
                RENLEVIK_DB_HOST = serverinfo.host;
            }
        }

        /// <summary>
        /// 초기화
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductImport_Loaded(object sender, RoutedEventArgs e)
        {
            // If LoadedCommon or the control setup fails, the window closes at once instead of
            // staying half initialised.
            if (!InitControls()) Close();
        }

        /// <summary>
        /// 로드 후 컨트롤 초기화
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductImport_ContentRendered(object sender, EventArgs e)
        {
            // When a path is already present after rendering, the sheet list and data are loaded
            // without waiting for the user to press Refresh.
            if (txtPath.Text != "")
                ControlsUtil.PerformClick(btnRefresh);
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
        }


        /// <summary>
        /// 단축키
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 and F5 act only with no modifier keys held. Marking the event handled keeps the
            // key from reaching child controls.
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

        #region Controls Event(Main)

        /// <summary>
        /// 파일 열기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Refresh runs only after the dialog returned an existing file, so a cancelled dialog
            // leaves the current sheet and grid untouched.
            if (OpenFile())
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        /// <summary>
        /// 불러오기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;
            // InitExcelSheet rebuilds the sheet list and selects index 0. That first selection
            // carries no removed items, so cmbSheet_SelectionChanged ignores it and the sheet is
            // loaded explicitly here.
            if (!InitExcelSheet())
            {
                ResetControls(); Cursor = Cursors.Arrow; return;
            }
            if (!LoadExcelSheet())
            {
                ResetControls();
            }
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 도움말
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help page by starting IEXPLORE.EXE with m_helpAddr as its argument.
            System.Diagnostics.Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        /// <summary>
        /// 임포트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            // A fresh MySQL connection is made for every import. Each return path below closes it
            // before leaving, except a successful DataImport, which closes it itself.
            m_AdminDb = new MjLib.DB.DbMySQL();

            // The host comes from RENLEVIK_DB_HOST. The other three connection values are
            // decrypted with GVar.CRYPT_KEY, and the extra connection string option allows user
            // variables.
            if (!m_AdminDb.OpenDB(RENLEVIK_DB_HOST,
                                  MjLib.Crypto.DecryptAES128("243ACBD5E4299B36F094B173D6024404", GVar.CRYPT_KEY),
                                  MjLib.Crypto.DecryptAES128("178BC7CCA3BF152AEEF11E06E95E7580", GVar.CRYPT_KEY),
                                  MjLib.Crypto.DecryptAES128("0E288018E9251936B59067FB4F46A34B", GVar.CRYPT_KEY), true, ";allow user variables=true;"))
            {
                m_AdminDb.CloseDB(true);
                Cursor = Cursors.Arrow;
                return;
            }


            // Control 사용자체크

            if (!IsValidControls())
            {
                m_AdminDb.CloseDB(true);
                Cursor = Cursors.Arrow;
                return;
            }

            // 확인메시지

            string sLine = string.Format(J3Main.Properties.Resources.Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1);
            sLine = J3Main.Properties.Resources.Str04380
                + "\n\n"
                + J3Main.Properties.Resources.Str04381
                + "\n\n"
                + J3Main.Properties.Resources.Str04382
                + "\n\n"
                + J3Main.Properties.Resources.Str04383
                + "\n\n"
                + J3Main.Properties.Resources.Str04384
                + "\n\n"
                + sLine
                ;
            // Any answer other than Yes cancels the import and releases the connection.
            if (MsgBox.ShowYesNo(sLine, "",false) != MessageBoxResult.Yes)
            {
                m_AdminDb.CloseDB(true);
                Cursor = Cursors.Arrow;
                return;
            }

            // 임포트 로직
            AddLog(J3Main.Properties.Resources.Str04390);

            // 엑셀 데이타 검사
            if (!IsValidExcelData())
            {
                Cursor = Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04388);
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04385, GMod.GetApplicationProductName());
                m_AdminDb.CloseDB(true);
                return;
            }
            AddLog(J3Main.Properties.Resources.Str04388);

            AddLog(J3Main.Properties.Resources.Str04395);

            // On failure the connection is closed here. On success DataImport has already closed
            // it and shown the count.
            if (!DataImport())
            {
                Cursor = Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04386);
                m_AdminDb.CloseDB(true);
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04394, GMod.GetApplicationProductName());
            }


            Cursor = Cursors.Arrow;
            // Str04389 is logged whether or not DataImport succeeded.
            AddLog(J3Main.Properties.Resources.Str04389);
        }
        /// <summary>
        /// 닫기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 파일 경로
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on an empty path opens the file dialog. With a path present, MyMoveFocus
            // decides whether focus moves on and the key is consumed; otherwise focus returns to
            // the path box.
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

        /// <summary>
        /// 파일 경로(버튼)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            // The path button behaves the same as the Open button.
            ControlsUtil.PerformClick(btnOpen);
            return;
        }


        /// <summary>
        /// 시트 선택
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes with no removed item, such as the first selection after the list is rebuilt,
            // are ignored because the caller loads that sheet itself.
            if (e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null) return;

            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        /// <summary>
        /// 전체 데이터 사용
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // The From and To boxes are editable only while the range check box is ticked.
            // IsValidRange reads them only in that case.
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
        /// 로그창 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(true);
        }

        /// <summary>
        /// 로그창 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(true);
        }

        /// <summary>
        /// 로그창 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(true);
        }

        /// <summary>
        /// 로그창 이벤트(키보드)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter jumps to the logged cell, and Ctrl+A, Ctrl+C and Ctrl+S select, copy or save
            // entries. Delete removes the selected entries after confirmation.
            switch (e.Key)
            {
                case Key.Return:
                    ExcelCellSelection(listViewLog.SelectedItem as ListViewLog);
                    break;
                case Key.A:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        listViewLog.SelectAll();
                    break;
                case Key.C:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        CopyLog(false);
                    break;
                case Key.S:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        SaveLog(false);
                    break;
                case Key.Delete:
                    DeleteLog(false);
                    break;
            }
        }

        /// <summary>
        /// 로그창 이벤트(더블클릭)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is the log entry. A click outside an entry yields
            // null and does nothing.
            ListViewLog selectedLog = (e.OriginalSource as FrameworkElement).DataContext as ListViewLog;
            if (selectedLog != null)
                ExcelCellSelection(selectedLog);
        }

        /// <summary>
        /// 로그창 이벤트(컨텍스트 메뉴)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyLog(false);
        }

        /// <summary>
        /// 로그창 이벤트(컨텍스트 메뉴)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveLog(false);
        }

        /// <summary>
        /// 로그창 이벤트(컨텍스트 메뉴)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteLog(false);
        }

        /// <summary>
        /// 로그창 이벤트(컨텍스트 메뉴)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            listViewLog.SelectAll();
        }
        #endregion

        #region Controls Event(Help - Column)

        /// <summary>
        /// The column help buttons below only show resource texts in an information box. They read
        /// and change no state.
        /// </summary>
        private void btnCompare_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str04480, GMod.GetApplicationProductName());
            return;
        }


        private void btnName_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str05877
                                 + "\n\n"
                                  + J3Main.Properties.Resources.Str05876
                                 , GMod.GetApplicationProductName());
            return;
        }

        private void btnCode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str04479
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05113
                                , GMod.GetApplicationProductName());
            return;
        }

        private void btnBankbook_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str05122
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05138
                                , GMod.GetApplicationProductName());
            return;
        }

        private void btnVattype_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str05123
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05124 + "\n"
                                 + J3Main.Properties.Resources.Str05129 + "\n"
                                 + J3Main.Properties.Resources.Str05126
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05142
                                , GMod.GetApplicationProductName());
            return;
        }

        private void btnTradestopYn_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str05127
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05125 + "\n"
                                 + J3Main.Properties.Resources.Str05128
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05143
                                , GMod.GetApplicationProductName());
            return;
        }

        private void btnBuyPriceNo_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str05136
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05139
                                , GMod.GetApplicationProductName());
            return;
        }

        private void btnBuyDcrate_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str05133
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05135
                                , GMod.GetApplicationProductName());
            return;
        }

        private void btnSalePriceNo_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str05134
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05149
                                , GMod.GetApplicationProductName());
            return;
        }

        private void btnSaleDcrate_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str05150
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05135
                                , GMod.GetApplicationProductName());
            return;
        }

        private void btnPrintRecvbl_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str05152
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05147 + "\n"
                                 + J3Main.Properties.Resources.Str05148 + "\n"
                                 + J3Main.Properties.Resources.Str05154
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05144
                                , GMod.GetApplicationProductName());
            return;
        }

        private void btnSettlementDay_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str05151
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05153
                                , GMod.GetApplicationProductName());
            return;
        }

        private void btnLimitAmtOffYn_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str05145
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05146 + "\n"
                                 + J3Main.Properties.Resources.Str05156
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05157
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str05158
                                , GMod.GetApplicationProductName());
            return;
        }

        private void btnHidden_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str04492
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str04490 + "\n"
                                 + J3Main.Properties.Resources.Str04489
                                 + "\n\n"
                                 + J3Main.Properties.Resources.Str04514
                                , GMod.GetApplicationProductName());
            return;
        }
        #endregion

        #region Functions(Common)

        /// <summary>
        /// 인터페이스 설정
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // LoadedCommon applies the saved form settings. When it fails, the grid and combo
            // boxes are not set up and the caller closes the window.
            if (!LoadedCommon(m_cfgForm)) return false;

            InitDataGrid();
            InitComboBox();

            return true;
        }
        /// <summary>
        /// 그리드 설정
        /// </summary>
        private void InitDataGrid()
        {
            // Applies the saved grid layout from m_cfgGrid.
            dataGridExcel.SetMjStyle(m_cfgGrid, this);
        }

        /// <summary>
        /// 콤보박스 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitComboBox()
        {
            try
            {
               
                // Each Tag pairs the visible label text with the m_dtImport column name.
                // SelectComboBoxItem matches headers against the label, and IsValidDataType writes
                // into the field.
                cmbRcpersalarycode.Tag = new ComboBoxTag(lblRcpersalarycode.Content.ToString(), "rcpersalarycode");
                cmbAdtstadd.Tag = new ComboBoxTag(lblAdtstadd.Content.ToString(), "adtstadd");
                cmbMxcprc.Tag = new ComboBoxTag(lblMxcprc.Content.ToString(), "mxcprc");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 파일 열기
        /// </summary>
        /// <returns></returns>
        private bool OpenFile()
        {
            string sName = string.Empty;
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                //기존에 사용한 폴더가 있는지 체크
                sName = Properties.Settings.Default.ImportExcelPath_Product;
                if (sName == "")
                {
                    dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else
                {
                    if (Directory.Exists(Path.GetDirectoryName(sName)) == true)
                    {
                        dialog.InitialDirectory = Path.GetDirectoryName(sName);
                    }
                    else
                    {
                        //폴더를 찾을 수 없으면 초기화 해버림
                        Properties.Settings.Default.ImportExcelPath_Product = string.Empty;
                        Properties.Settings.Default.Save();
                    }
                }

                dialog.DefaultExt = ".xls"; // Default file extension
                // Only .xls, .xlsx and .xlsm files are offered.
                dialog.Filter = "Excel file|*.xls;*.xlsx;*.xlsm"; // Filter files by extension

                // Show open file dialog box
                bool? result = dialog.ShowDialog();

                // Process open file dialog box results
                if (result == false || result == null)
                    return false;

                // 엑셀 파일 유효성 체크
                if (!File.Exists(dialog.FileName))
                {
                    // A chosen file that does not exist shows Str04393 and leaves the current path
                    // unchanged.
                    MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }

                //파일 이름 설정
                txtPath.Text = dialog.FileName;

                // This condition holds whenever the path text is non-empty, so any chosen file is
                // saved as the new remembered path.
                if (txtPath.Text != "" || txtPath.Text != String.Empty)
                {
                    //파일 이름 체크
                    Properties.Settings.Default.ImportExcelPath_Product = txtPath.Text;
                    Properties.Settings.Default.Save();
                }





            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                // After an error the form is cleared so no stale sheet or mapping stays on screen.
                ResetControls();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private void ResetControls()
        {
            // Clears the path, sheet list, grid data and every mapping combo box, updates the row
            // count to match, and logs Str04387.
            txtPath.Text = string.Empty;
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;

            foreach (MjComboBox combobox in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                combobox.ItemsSource = null;
            }

            RefreshDataCount();
            AddLog(J3Main.Properties.Resources.Str04387);
        }

        /// <summary>
        /// 엑셀 시트 초기화
        /// </summary>
        /// <returns></returns>
        private bool InitExcelSheet()
        {
            OleDbConnection con = null;

            try
            {
                // A blank or missing file path stops here with Str04392 before any connection is
                // attempted.
                if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04392);
                    return false;
                }

                // GMod.GetExcelConnectString builds the OLE DB connection string for the file. The
                // connection is disposed in the finally block.
                con = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
                con.Open();

                // The schema table lists each worksheet and named range as a TABLE_NAME entry,
                // which the loop below filters.
                DataTable dt = con.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                if (dt == null)
                {
                    con.Close();
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04391);
                    return false;
                }

                cmbSheet.Items.Clear();
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";
                List<KeyValuePair<string, string>> lstShetName = new List<KeyValuePair<string, string>>();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string sTableName = dt.Rows[i]["TABLE_NAME"].ToString();
                    // Names split at '$'. For example, "Sheet1$" gives "Sheet1", while
                    // "Sheet1$_FilterDatabase" has a second part containing FilterDatabase and is
                    // skipped, as are Print_Titles ranges.
                    string[] sCmbItemNames = sTableName.Split('$');

                    if (sCmbItemNames.Length > 1 && (sCmbItemNames[1].Contains("FilterDatabase") || sCmbItemNames[1].Contains("Print_Titles")))
                        continue;

                    // Entries whose first part names a DvListSource1, FilterDatabase or
                    // Print_Titles range are skipped too, the last two regardless of case.
                    if (sCmbItemNames[0].Contains("DvListSource1") || sCmbItemNames[0].ToUpper().Contains("FILTERDATABASE") || sCmbItemNames[0].ToUpper().Contains("PRINT_TITLES"))
                        continue;

                    // Each candidate is queried only to check HasRows, so sheets with no rows are
                    // left out of the list. The reader is closed before the next command on the
                    // same connection.
                    OleDbCommand cmd = new OleDbCommand("SELECT * FROM [" + dt.Rows[i]["TABLE_NAME"].ToString() + "]", con);
                    OleDbDataReader rd = cmd.ExecuteReader();
                    bool hasRows = rd.HasRows;
                    rd.Close();

                    if (!hasRows)
                        continue;

                    // The Key keeps the full TABLE_NAME for the SELECT in LoadExcelSheet. The
                    // displayed Value drops quotes, so "'My Sheet" becomes "My Sheet".
                    cmbSheet.Items.Add(new KeyValuePair<string, string>(dt.Rows[i]["TABLE_NAME"].ToString(), sCmbItemNames[0].Replace("'", "").Trim()));
                }

                cmbSheet.SelectedIndex = 0;

                con.Close();
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException from the OLE DB calls is handed to
                // GVar.SetUpAccessDataBaseX64 with no message, and loading reports failure.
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
                if (con != null)
                {
                    con.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// 엑셀 파일 로드(다이렉트로 조회 시)
        /// </summary>
        /// <returns></returns>
        private bool LoadExcelSheet()
        {
            OleDbConnection con = null;

            try
            {
                // Requires an existing file and a selected sheet. Otherwise it shows a message and
                // loading stops.
                if (!IsValidExcelFile()) return false;

                con = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
                con.Open();
                // SelectedValue is the Key, the full table name, bracketed so names with spaces or
                // '$' stay valid.
                OleDbCommand ocmd = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", con);
                OleDbDataAdapter oda = new OleDbDataAdapter();
                oda.SelectCommand = ocmd;
                DataTable dt = new DataTable();
                oda.Fill(dt);
                // The grid is bound before FillComboBoxItems runs, because that method reads the
                // grid's columns for the mapping lists.
                dataGridExcel.ItemsSource = dt;

                // 데이터 건수
                RefreshDataCount();

                FillComboBoxItems();
                // Logs the display name of the loaded sheet.
                string sMsg = string.Format(J3Main.Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
                AddLog(sMsg);
                con.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            finally
            {
                if (con != null)
                {
                    con.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// 데이터 건수 새로고침
        /// </summary>
        private void RefreshDataCount()
        {
            if (dataGridExcel == null) return;

            // Both count labels show VisibleRowCount with thousands separators, so 1234 rows
            // display as "1,234".
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
            txtDataCnt_top.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// 콤보박스 아이템 채우기
        /// </summary>
        private void FillComboBoxItems()
        {
            // Each mapped combo box gets this same list of captions, and the index chosen in it is
            // later turned back into a grid column.
            List<string> lstItem = new List<string>();
            // Index 0 is the placeholder "*", meaning "not mapped". Every grid column follows it,
            // so combo index i refers to grid column i - 1.
            lstItem.Add("*");

            for (int i = 0; i < dataGridExcel.Columns.Count; i++)
            {
                lstItem.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }


            foreach (MjComboBox combobox in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                // Combo boxes without a Tag are skipped, and the two excluded labels keep whatever
                // items they already have.
                if (combobox.Tag != null && (combobox.Tag as ComboBoxTag).label.ToString() != J3Main.Properties.Resources.Str02965 && (combobox.Tag as ComboBoxTag).label.ToString() != J3Main.Properties.Resources.Str02950) //거래정지여부, 마감일표시여부
                {
                    combobox.ItemsSource = lstItem;
                    SelectComboBoxItem(combobox);
                }
            }
        }

        /// <summary>
        /// 선택이 달라지면 대응되는 필드 항목을 선택한다
        /// </summary>
        /// <param name="_cmb"></param>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null) return;

            // A header matches when it equals the label exactly. For the three labels tested
            // below, it also matches after the Str05878 text and all spaces are removed from the
            // header.
            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                string itemName = _cmb.Items[i].ToString();

                string itemName_Trim = string.Empty;
                bool bNoSpace = false;
                if (itemName.Contains(J3Main.Properties.Resources.Str05878))
                {
                    if ((_cmb.Tag as ComboBoxTag).label.Contains(J3Main.Properties.Resources.Str02392) || (_cmb.Tag as ComboBoxTag).label.Contains(J3Main.Properties.Resources.Str02962) || (_cmb.Tag as ComboBoxTag).label.Contains(J3Main.Properties.Resources.Str02963))
                    {
                        bNoSpace = true;
                        itemName_Trim = itemName.Replace(J3Main.Properties.Resources.Str05878, "").Replace(" ", "");
                    }
                }

                if (itemName.Equals((_cmb.Tag as ComboBoxTag).label) || (bNoSpace && itemName_Trim.Equals((_cmb.Tag as ComboBoxTag).label)))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }
            // With no matching header the box falls back to "*", meaning unmapped, which
            // IsValidBaseComboBox rejects for the three required fields.
            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// 로그창에 추가
        /// </summary>
        /// <param name="_message"></param>
        private void AddLog(string _message)
        {
            try
            {
                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = _message;
                // General messages carry no row, so ToString prints no cell part and
                // ExcelCellSelection ignores them.
                log.logExcelRow = string.Empty;
                log.logExcelColumn = string.Empty;
                log.logHeaderCaption = string.Empty;
                log.logComboBoxLabel = string.Empty;

                listViewLog.Items.Add(log);
                // Scrolls so the newest entry is always visible.
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그창에 추가
        /// </summary>
        /// <param name="_type"></param>
        /// <param name="_rowIndex"></param>
        /// <param name="_cmb"></param>
        /// <param name="_sMsg"></param>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null, string _sMsg = "")
        {
            try
            {
                string message = string.Empty;
                // The cases that format a label dereference _cmb, so they need a mapped combo box.
                // The DB cases are logged without one.
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        message = string.Format(J3Main.Properties.Resources.Str04401, (_cmb.Tag as ComboBoxTag).label);
                        break;

                    case ImportErrorType.DATA:
                        message = string.Format(J3Main.Properties.Resources.Str04396, (_cmb.Tag as ComboBoxTag).label);
                        break;

                    case ImportErrorType.TYPE_CASTING:
                        message = string.Format(J3Main.Properties.Resources.Str04400, (_cmb.Tag as ComboBoxTag).label);
                        break;

                    case ImportErrorType.DB_UPDATE:
                        message = J3Main.Properties.Resources.Str04427; //DB 업데이트에서 오류가 발생했습니다.
                        break;

                    case ImportErrorType.DB_INSERT:
                        message = J3Main.Properties.Resources.Str04397;
                        break;

                    case ImportErrorType.DB_EXCEPTION:
                        message = _sMsg;
                        break;

                    case ImportErrorType.DECIMAL_PLACE:
                        message = string.Format(J3Main.Properties.Resources.Str09001, (_cmb.Tag as ComboBoxTag).label);
                        break;

                    case ImportErrorType.DUPLICATION_SL_LINE:
                        message = string.Format("[자료검사 오류] 엑셀의 {0}이(가) 중복되어 있습니다.", (_cmb.Tag as ComboBoxTag).label);
                        break;

                    case ImportErrorType.DUPLICATION_SL_DB:
                        message = string.Format("[자료검사 오류] 엑셀의 {0}이(가) 이미 등록되어 있습니다. 해당코드은 중복으로 등록이 되지 않습니다.", (_cmb.Tag as ComboBoxTag).label);
                        break;

                }

                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = message;
                // The grid row index is 0-based and the log stores it 1-based, so index 4 is shown
                // as row 5.
                log.logExcelRow = (_rowIndex + 1).ToString();
                // Stores the grid column index, not the combo index. A combo at index 3 refers to
                // grid column 2.
                log.logExcelColumn = _cmb == null ? string.Empty : (_cmb.SelectedIndex - 1).ToString();
                // Combo index i is grid column i - 1, after the "*" placeholder set up in
                // FillComboBoxItems.
                log.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex - 1].HeaderCaption.ToString();
                log.logComboBoxLabel = _cmb == null ? string.Empty : (_cmb.Tag as ComboBoxTag).label;

                listViewLog.Items.Add(log);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                // An empty log list returns without touching the clipboard.
                if (listViewLog.Items.Count < 1) return;
                StringBuilder log = new StringBuilder();
                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        log.AppendLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        log.AppendLine(item.ToString());
                    }
                }
                // Copies one ToString line per entry, either all entries or only the selected
                // ones.
                System.Windows.Clipboard.SetText(log.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) return;
                SaveFileDialog dialog = new SaveFileDialog();

                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dialog.Title = J3Main.Properties.Resources.Str04402;
                dialog.DefaultExt = ".txt"; // Default file extension
                dialog.Filter = "Text (*.txt)|*.txt;"; // Filter files by extension

                // Show save file dialog box
                bool? result = dialog.ShowDialog();

                // Process save file dialog box results
                if (result == false || result == null)
                    return;

                // The writer opens in append mode with UTF-8, so saving to an existing file adds
                // lines after its current contents.
                StreamWriter export = new StreamWriter(dialog.FileName, true, Encoding.UTF8);
                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        export.WriteLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        export.WriteLine(item.ToString());
                    }
                }
                export.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) return;
                // The confirmation text differs for clearing everything and for removing only the
                // selection. Declining leaves the log untouched.
                if (MsgBox.ShowYesNo(_isSelectAll ? J3Main.Properties.Resources.Str04404 : J3Main.Properties.Resources.Str04405) != MessageBoxResult.Yes) return;
                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                }
                else
                {
                    // The selection is copied to an array first, because removing items changes
                    // SelectedItems while it is being enumerated.
                    foreach (var item in listViewLog.SelectedItems.Cast<object>().ToArray())
                        listViewLog.Items.Remove(item);
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// 로그창에서 엑셀 셀을 선택한다.
        /// </summary>
        /// <param name="_log"></param>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                if (_log.logExcelRow == string.Empty) return;

                int iRowIndex;
                // The row text is the 1-based row stored by AddLog. A column that does not parse
                // falls back to grid column 0.
                if (!int.TryParse(_log.logExcelRow, out iRowIndex)) return;
                int iColumnIndex;
                if (!int.TryParse(_log.logExcelColumn, out iColumnIndex)) iColumnIndex = 0;

                // Rows beyond the grid's visible count are ignored, which can happen after a
                // different sheet has been loaded.
                if (iRowIndex > dataGridExcel.VisibleRowCount || iColumnIndex > dataGridExcel.Columns.Count) return;
              
                // Converts the 1-based logged row back to the 0-based handle, the same index
                // GetCellValue used when the entry was written. "5" becomes handle 4.
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(iRowIndex - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[iColumnIndex];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }
        #endregion

        #region Functions(Main)


#region 코드 검사

        /// <summary>
        /// 입력값에 대한 체크
        /// </summary>
        /// <returns></returns>
        private bool IsValidControls()
        {
            // 엑셀 체크
            if (!IsValidExcelFile()) return false;

            // 임포트 범위 체크
            if (!IsValidRange()) return false;

            // 필수 항목 체크
            if (!IsValidBaseComboBox()) return false;

            return true;
        }

        /// <summary>
        /// 엑셀 파일 유효성 체크
        /// </summary>
        /// <returns></returns>
        private bool IsValidExcelFile()
        {
            // 임포트 할 파일체크
            if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04392);
                return false;
            }
            // 시트 체크
            if (cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04403);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 임포트 범위 검사
        /// </summary>
        /// <returns></returns>
        private bool IsValidRange()
        {
            if (chkRange.IsChecked == null || chkRange.IsChecked == false)
            {
                // Without a custom range, every visible grid row from 1 to VisibleRowCount is
                // imported.
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;

                return true;
            }

            // The spin box values are truncated to int and treated as 1-based, inclusive row
            // numbers.
            m_fromIndex = (int)txtFrom.Value;
            m_toIndex = (int)txtTo.Value;

            // With 100 visible rows, a From of 0 or 101 is rejected here. A To of 120 is rejected
            // below, as is From 10 with To 5.
            if (m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04406);
                return false;
            }
            if (m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04409);

                return false;
            }

            if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04410);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 기본키 선택여부 체크
        /// </summary>
        /// <returns></returns>
        private bool IsValidBaseComboBox()
        {

            // Index 0 is the "*" placeholder, so all three fields must be mapped to a sheet column
            // before importing.
            if (cmbRcpersalarycode.SelectedIndex == 0 || cmbAdtstadd.SelectedIndex == 0 || cmbMxcprc.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("모든 값은 필수값입니다.");
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// 엑셀 데이터 체크(Passed or Failed)
        /// </summary>
        private bool IsValidExcelData()
        {
            // datatable을 만든다.
            if(!MakeDataTable()) return false;

            // IsValidDataType only copies values into the rows that MakeDataTable created, so that
            // table must be built first.
            bool isImportable = true;

            if (!IsValidDataType())
            {
                isImportable = false;
            }
            
            return isImportable;
        }

        /// <summary>
        /// datatable을 만든다.(엑셀데이타가 들어갈 자리)
        /// </summary>
        /// <returns></returns>
        private bool MakeDataTable()
        {

            // MdeqrcpersalarycodeTable.LoadDataTable supplies the table's schema from m_AdminDb.
            // One new row is then added per range row, so rows 3 to 7 yield five rows.
            if (!MdeqrcpersalarycodeTable.LoadDataTable(m_AdminDb, out m_dtImport)) return false;
            // 엑셀 시트 길이에 따라 Insert할 row 생성
            for (int index = m_fromIndex; index <= m_toIndex; index++)
            {
                MdeqrcpersalarycodeTable.GetNewRow(m_dtImport);
            }
            return true;
        }

        /// <summary>
        /// 동일선상 데이터 검색(기본키)
        /// </summary>
        /// <returns></returns>
        private bool IsValidBaseData()
        {
            bool isValidBaseData = true;

            // 기본키에 해당하는 부분에 대한 검색 (엑셀 파일의 행은 1부터 시작하나 데이터 배열은 0부터 시작이므로 인덱스를 1을 뺌)
            for (int index = m_fromIndex - 1; index < m_toIndex; index++)
            {
                // 체크 하나라도 실패하면 실패처리
                if(dataGridExcel.GetCellValue(index, dataGridExcel.Columns[cmbRcpersalarycode.SelectedIndex - 1]).ToString().TrimEnd().Equals(string.Empty))
                {
                    isValidBaseData = false;
                    AddLog(ImportErrorType.DUPLICATION, index, cmbRcpersalarycode);
                }
            }

            return isValidBaseData;

        }

        /// <summary>
        /// 데이터 ROW만큼 임포트
        /// </summary>
        /// <returns></returns>
        private bool IsValidDataType()
        {
                // Returns the flag set at the start. Its real job is filling m_dtImport.
                bool isValidDataType = true;

                // datatable를 생성한 엑셀 셀 인덱스 만큼 포문
                for (int index1 = m_fromIndex - 1, index2 = 0; index1 < m_toIndex; index1++, index2++)
                {
                    // 데이터 로우를 엑셀행에 대입
                    DataRow row = m_dtImport.Rows[index2];

                    // 콤보박스에 등록된 칼럼인덱스와 엑셀 사이즈를 포문으로 돌림
                    foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
                    {
                        // 콤보박스 체크
                        if (cmb.SelectedIndex == 0 || cmb.Tag == null) continue;

                        // 콤보박스에서 선택된 라벨을 셀 인덱스에 대입
                        DataColumn column = m_dtImport.Columns[(cmb.Tag as ComboBoxTag).field];

                        // The combo's index minus one is the grid column, because index 0 is "*".
                        object var = dataGridExcel.GetCellValue(index1, dataGridExcel.Columns[cmb.SelectedIndex - 1]);

                    // Values for adtstadd lose their hyphens, and values longer than eight
                    // characters are cut to eight. "12-34-56-78" becomes "12345678", and "12-34"
                    // becomes "1234".
                    if ((cmb.Tag as ComboBoxTag).field == "adtstadd" || (cmb.Tag as ComboBoxTag).field == "adtstadd") 
                    {

                        if (var.ToString().Length > 8)
                        {
                            var = var.ToString().Replace("-","").Substring(0,8);
                        }
                        else
                        {
                            var = var.ToString().Replace("-","");
                        }
                    }
                    // Every mapped value is stored as text with line breaks removed, under the
                    // column named in the combo's Tag.
                    TableBase.ChangedAssign(row, (cmb.Tag as ComboBoxTag).field, var.ToString().Replace("\n",""));
                    

                }
                }
                return isValidDataType;
        }

        /// <summary>
        /// DB 임포트
        /// </summary>
        /// <returns></returns>
        private bool DataImport()
        {
            // 임포트 진행 사항 %표시 = ( i / m_dtImport.Rows.Count ) * 100
            int count = 0;
            // The progress dialog's maximum is the number of rows built for the range.
            double total = m_dtImport.Rows.Count;

            MjWpfForms.ProgressDialog pd = new MjWpfForms.ProgressDialog();
            pd.Show(Owner, J3Main.Properties.Resources.Str05904, total);
            // Rows with an empty rcpersalarycode are skipped by the continue below before the
            // progress bar advances, and they are not counted.
            foreach (DataRow data in m_dtImport.Rows)
            {
                // 급여분류코드가 없으면 pass
                if (data["rcpersalarycode"].ToString().Equals(""))
                    continue;

                bool isJudged = true;

                // DB 조회 후 row 정보
                       
                // Where 조건문 나열
                string sql = "";
                // Looks up any existing record with the same code, passing the value through
                // GMod.CnvSQLData before it is placed in the quoted literal.
                sql  = string.Format("SELECT adtstadd, mxcprc FROM medical_device_price_list WHERE {0} = '{1}'", "rcpersalarycode", GMod.CnvSQLData(data["rcpersalarycode"].ToString(), false));

                DataRow sameRCPERSALARYCODERow = null;

                // 디비 접속 확인
                try
                {
                    // A null result means no record exists for the code. A query exception logs
                    // DB_INSERT, closes the progress dialog and ends the import.
                    sameRCPERSALARYCODERow = m_AdminDb.GetDataRow(sql);
                }
                catch (Exception)
                {
                    // The logged row is m_fromIndex + count - 1, which AddLog displays one higher.
                    // With m_fromIndex 1 after three counted rows, the log reads row 4.
                    AddLog(ImportErrorType.DB_INSERT, m_fromIndex + count - 1);
                    pd.Close();
                    return false;
                }

                bool isExist = true;
                bool isEqualData = true;
            

                if (sameRCPERSALARYCODERow == null)
                    isExist = false;
               
            
            
                if (isJudged)
                {
                    if (isExist)
                    {
                        // 변경할 리스트
                        // adtstadd, mxcprc


                        if (!data["adtstadd"].ToString().Equals(sameRCPERSALARYCODERow["adtstadd"].ToString()))
                        {
                            // The stored adtstadd is kept in beforeadtstadd before the row is
                            // marked as changed, so the update step has the old value.
                            data["beforeadtstadd"] = sameRCPERSALARYCODERow["adtstadd"];
                            isEqualData = false;
                        }
                        
                        
                        if (!data["mxcprc"].ToString().Equals(sameRCPERSALARYCODERow["mxcprc"].ToString()))
                        {
                            // Likewise the stored mxcprc goes into beforemxcprc when the imported
                            // price differs as text.
                            data["beforemxcprc"] = sameRCPERSALARYCODERow["mxcprc"];
                            isEqualData = false;
                        }
                        
                       
                        // 다른 정보가 하나라도 있으면 업데이트 
                        if (!isEqualData && !DbUpdate(data))
                        {
                            // A failed update logs DB_UPDATE and stops the remaining rows. Rows
                            // already written stay in the database.
                            AddLog(ImportErrorType.DB_UPDATE, m_fromIndex + count - 1);
                            pd.Close();
                            return false;
                        }
                        // Existing rows are counted whether or not they needed an update, so
                        // unchanged rows add to the final total.
                        count++;
                    }

                    if (!isExist)
                    {
                        // A code with no stored record is inserted as a new row, and a failure
                        // stops the import the same way an update failure does.
                        if (!DbInsert(data))
                        {
                            AddLog(ImportErrorType.DB_INSERT, m_fromIndex + count - 1);
                            pd.Close();
                            return false;
                        }
                        count++;
                    }
                   
                }

                // Advances the progress bar once per processed row.
                pd.Increase();
            }

            pd.Close();

            // The connection is closed here on success, which is why btnImport_Click does not
            // close it again on this path.
            m_AdminDb.CloseDB(true);
            // Str04524 shows count, the number of rows that were inserted or already existed.
            MsgBox.ShowInformation(string.Format(J3Main.Properties.Resources.Str04524, count), GMod.GetApplicationProductName());

            return true;
        }

        private bool DbInsert(DataRow _row)
        {
            // Insertion is delegated to MdeqrcpersalarycodeTable.InsertRow on the open m_AdminDb
            // connection, and its result is returned unchanged.
            if (!MdeqrcpersalarycodeTable.InsertRow(m_AdminDb, _row))
            {
                return false;

            }
            return true;
        }

        private bool DbUpdate(DataRow _row)
        {
            // Updates go through MdeqrcpersalarycodeTable.UpdateRow on the same connection. False
            // makes DataImport stop.
            return MdeqrcpersalarycodeTable.UpdateRow(m_AdminDb, _row);
        }
        #endregion

        #region Class & enum

        /// <summary>
        /// One entry in the log list. Entries with a row refer back to a grid cell, and entries
        /// without one are plain messages.
        /// </summary>
        private class ListViewLog
        {
            // 날짜정보, 오류메시지, 엑셀행, 엑셀열, 헤더정보, 컴보박스정보
            public string logDateTime { get; set; }
            public string logMessage { get; set; }
            public string logExcelRow { get; set; }
            public string logExcelColumn { get; set; }
            public string logHeaderCaption { get; set; }
            public string logComboBoxLabel { get; set; }

            public override string ToString()
            {
                // With a row the text becomes "[T] 5, Price : message". Without a row it is just
                // "[T] message".
                string cell = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";

                return "[" + logDateTime + "] " + cell + logMessage;
            }
        }

        /// <summary>
        /// Stored in each mapping combo box's Tag. The label is matched against sheet headers, and
        /// the field names the m_dtImport column.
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
        /// Chooses the message text in the AddLog overload that takes a row and a combo box.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            TYPE_CASTING,
            DB_UPDATE,
            DB_INSERT,
            DB_EXCEPTION,
            DECIMAL_PLACE,
            DUPLICATION_SL_LINE,
            DUPLICATION_SL_DB
        }

        #endregion

        
        
    }
}
