/*
 * Replaces the whole product catalogue with rows read from one Excel sheet. The user picks a
 * workbook, which is remembered in application settings, and a sheet, which OLE DB reads into
 * m_dtTable for the grid. A set of field combo boxes maps grid columns onto product_m columns by
 * index, where index 0 ("*") means unmapped. An import checks the controls and the row range,
 * marks the chosen rows through the insertyn column, resolves or creates category codes by name,
 * and builds m_dtImport. After two confirmations, DataImport deletes the existing product and
 * related data and inserts product_m and product_d rows in batched multi-row INSERT statements.
 * Progress and per-cell errors go to a log list that can be copied, saved, trimmed and used to
 * jump to the grid cell.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using MjWpfForms;

#endregion

namespace J3Main
{
    /// <summary>
    /// JhProductImportQuirkUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class JhProductImportQuirkUC : MdiChildCommon
    {
        // MySQL Max_packet_size (4194304:4MB)
        private const long SQL_MAX_PACKET = 700000;

        #region Field

        /// <summary>
        /// Form settings are loaded under this class's name and handed to LoadedCommon and
        /// ClosingCommon. The grid settings are looked up by the form settings' ID, so the form
        /// settings must be loaded first.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Table shaped like the selected product_m columns. MakeDataTable creates it empty and
        /// ImportDataTable fills it. DataImport_Mast turns each of its rows into one VALUES group.
        /// </summary>
        private DataTable m_dtImport;
        /// <summary>
        /// The loaded sheet plus three helper columns: pcate2_code and pcate3_code hold resolved
        /// category codes as text, and insertyn is 1 for rows inside the chosen range. It is the
        /// grid's ItemsSource, so the grid and this table share the same rows.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Last category lists read from product_category2 and product_category3. They are kept
        /// only as the source for dicCate2 and dicCate3.
        /// </summary>
        private DataTable m_dtCate2;
        private DataTable m_dtCate3;

        /// <summary>
        /// One-based, inclusive row range set by IsValidRange. With the range box unchecked and 250
        /// visible rows, these become 1 and 250, and SetInitGridFromToYes marks grid rows 0 to 249.
        /// </summary>
        private int m_fromIndex;
        private int m_toIndex;

        /// <summary>
        /// Category name to code maps, with trimmed names compared case-insensitively. They are
        /// rebuilt from the database by InitProdCate2 and InitProdCate3, and ForeighKeyInsert adds
        /// every name it resolves or creates, so each name is looked up in the database at most
        /// once per run.
        /// </summary>
        private Dictionary<string, string> dicCate2;
        private Dictionary<string, string> dicCate3;

        /// <summary>
        /// One field shared by every progress dialog. Each step creates a new WaitDialog and
        /// disposes it before the next step creates another, so only one is open at a time.
        /// </summary>
        private WaitDialog m_Wait;

        #endregion

        #region Constructor

        public JhProductImportQuirkUC()
        {
            InitializeComponent();

            // 로컬 그리드 설정
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // Grid settings are keyed by the form settings' ID, which is why this lookup comes
            // after the form settings load.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #endregion

        #region Event & Delegate

        #region Window Event

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls fails only when LoadedCommon rejects the form settings, and the window
            // is then closed before it is shown.
            if (!InitControls())
            {
                Close();
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 윈도우 사용 권한 체크
            if (!GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            // A path restored by InitControls from settings triggers an automatic refresh, so the
            // last workbook's sheet appears without a click. This runs after the permission check
            // so that a window without permission never reads the file.
            if (txtPath.Text != "")
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 폼 설정 변수 정의
            ClosingCommon(m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 opens a workbook and F5 reloads it. Each key is handled only without modifiers,
            // so Ctrl+F5 and similar combinations pass on to the focused control.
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

        #region Button Event Handling

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // The sheet is reloaded only when the user actually picked an existing file. A
            // cancelled dialog leaves the current grid untouched.
            if (OpenFile())
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // InitExcelSheet rebuilds the sheet list and selects the first sheet, then
            // LoadExcelSheet reads that sheet. If either fails, ResetControls clears the path, the
            // sheet list, the grid and the field mappings, and the wait cursor is restored on
            // every path out.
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

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // [*] 시작행부터 [*] 종료행까지 [*]행에 상품정보를 신규등록하시겠습니까?
            string sChkMsg = string.Empty;
            // Template for the first confirmation. The three placeholders are filled with
            // m_fromIndex, m_toIndex and the row count just before the message box is shown.
            sChkMsg = "해당 기능은 현재 등록된 상품자료 모두를 삭제하고\n\n";
            sChkMsg += "엑셀자료 기준으로 다시 등록하는 기능입니다.\n\n";
            sChkMsg += "만약 기존 상품자료기준으로 실사한 자료가 있다면\n\n";
            sChkMsg += "해당 데이터 또한 삭제 됩니다.\n\n";
            sChkMsg += "그래도 [{0}]행부터 [{1}]행까지 총[{2}]행에\n\n";
            sChkMsg += "상품정보를 신규등록하시겠습니까?";

            // 사전 체크
            Cursor = Cursors.Wait;

            // IsValidControls checks the file and sheet, then the range, then the required field
            // mappings, and shows a message for the first problem it finds. m_fromIndex and
            // m_toIndex are valid only after it succeeds.
            if (!IsValidControls())
            {
                Cursor = Cursors.Arrow;
                return;
            }

            Cursor = Cursors.Arrow;

            // The count is to - from + 1. For example, rows 3 through 7 give 7 - 3 + 1 = 5 rows.
            if (MsgBox.ShowYesNo(String.Format(sChkMsg, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1), "", false) != MessageBoxResult.Yes)
            {
                return;
            }

            // 작업시작
            Cursor = Cursors.Wait;
            AddLog(Properties.Resources.Str04390);
            m_Wait = new WaitDialog(Owner, "작업범위 확인중...");
            // All marks and category codes are cleared first, then only the chosen range is
            // marked. Without the clear, marks and codes left by an earlier attempt with a
            // different range would be imported as well.
            this.SetInitGridFromToNo();
            this.SetInitGridFromToYes();
            m_Wait.Dispose();
            // Besides checking rows, this step can insert new categories through GetForeighKey.
            // Those inserts happen before the typed confirmation and before DataImport opens its
            // transaction.
            if (!IsValidExcelData())
            {
                Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04388);
                MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }
            AddLog(Properties.Resources.Str04388);
            Cursor = Cursors.Arrow;

            // 가져오기 실행
            if (!this.AgainProcYn()) { return; }
            Cursor = Cursors.Wait;
            AddLog(Properties.Resources.Str04395);
            // The delete runs before any insert; a failure after it rolls the delete back.
            if (!DataImport())
            {
                Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04386);
                MsgBox.ShowInformation(Properties.Resources.Str04394, GMod.GetApplicationProductName());
                return;
            }
            Cursor = Cursors.Arrow;
            AddLog(Properties.Resources.Str04389);
            MsgBox.ShowInformation("상품가져오기가 완료되었습니다.", GMod.GetApplicationProductName());
        }

        /// <summary>
        /// 가져오기 전에 재실행여부 확인창
        /// </summary>
        /// <returns>가져오기 실행여부 변수</returns>
        private bool AgainProcYn()
        {
            // Stays empty when the notice window is cancelled or closed, so a dismissed dialog
            // counts as a refusal.
            string tmpLeft = string.Empty;
            string msg = "엑셀자료검사는 완료되었습니다.\n" +
                "등록속도를 높이기 위해 최소한의 자료검사만 진행하였습니다.\n" +
                "따라서 입력하신 엑셀자료의 데이터가 정확히 등록되어 있어야 합니다.\n" +
                "다시 안내 말씀을 드리면 이미 등록된 상품자료는 모두 삭제됩니다.\n" +
                "이미 등록된 상품자료로 실사를 등록한 자료가 있다면 해당 자료 또한 삭제됩니다.\n" +
                "고객님의 확인을 위해 아래 입력란에 상품등록 을 입력후\n" +
                "[확인]버튼을 누르면 실행됩니다.";

            AppNoticeWindow wnd = new AppNoticeWindow(10, msg, "");
            wnd.Owner = this.Owner;
            if (wnd.ShowDialog() == true)
            {
                tmpLeft = wnd.ResultMsg;
            }

            // Only the exact phrase typed by the user counts, with surrounding spaces ignored. Any
            // other text, including an empty box, stops the import.
            if (tmpLeft.Trim() != "상품등록")
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region Control Event Handling

        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in an empty path box opens the file dialog. With a path present,
            // ControlsUtil.MyMoveFocus decides whether the key moves focus; otherwise focus is put
            // back on the path box.
            if (txtPath.Text == string.Empty 
                && e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnOpen);
            }

            if (txtPath.Text != string.Empty 
                && ControlsUtil.MyMoveFocus(sender, e))
            {
                e.Handled = true;
                return;
            }
            else
            {
                txtPath.Focus();
            }
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnOpen);
        }

        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes that remove no item are skipped. These include the first selection that
            // InitExcelSheet makes in a freshly cleared list, so btnRefresh_Click's own
            // LoadExcelSheet call is not run twice. Only a switch from one sheet to another
            // reloads here.
            if (e.RemovedItems.Count == 0
                || cmbSheet == null
                || cmbSheet.SelectedItem == null)
            {
                return;
            }

            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // The range boxes are editable only while the box is checked. IsValidRange reads them
            // only in that case and otherwise uses every visible row.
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


        #region ButtonEvent

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // The toolbar buttons act on every log entry. The keyboard shortcuts and the context
            // menu below act only on the selected entries.
            this.CopyLog(true);
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.SaveLog(true);
        }
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteLog(true);
        }

       
        #endregion

        #region listViewLog EventHandling

        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter jumps to the grid cell of the selected entry. Ctrl+A, Ctrl+C and Ctrl+S
            // select, copy and save entries, and Delete removes the selected entries after a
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
                        this.CopyLog(false);
                    }
                    break;
                case Key.S:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        this.SaveLog(false);
                    }
                    break;
                case Key.Delete:
                    this.DeleteLog(false);
                    break;
            }
        }

        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked element's DataContext is the log entry under the mouse. A click on empty
            // space or on a header yields null and is ignored.
            ListViewLog log = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if (log != null)
            {
                ExcelCellSelection(log);
            }
        }

        #endregion

        #region ContextMenu Event Handing

        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            // Context menu commands pass false, so they work on the current selection instead of
            // the whole log.
            this.CopyLog(false);
        }

        private void mnuSave_Click(object sender, RoutedEventArgs e)
        {
            this.SaveLog(false);
        }

        private void mnuDelete_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteLog(false);
        }

        private void mnuSelectAll_Click(object sender, RoutedEventArgs e)
        {
            listViewLog.SelectAll();
        }

        #endregion

        #endregion

        #endregion

        #region Method

        #region init event

        /// <summary>
        /// 컨트롤 초기화 정의
        /// </summary>
        /// <returns></returns>
        private bool InitControls()
        {
            // LoadedCommon applies the stored form settings. If it rejects them, nothing else is
            // set up and Window_Loaded closes the window.
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            // 배경색 설정
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BOTH);

            // The combo box tags must exist before any sheet is loaded, because FillComboBoxItems
            // fills only boxes with a tag. The category maps loaded here are reloaded by
            // IsValidEtc before each import.
            InitDataGrid();
            InitComboBox();
            InitProdCate2();
            InitProdCate3();

            // A remembered path is restored only while the file still exists. A stale path is
            // cleared from settings so it is not tried again.
            string cachedPath = Properties.Settings.Default.ImportExcelPath_JhQuirkProd;
            if (File.Exists(cachedPath))
            {
                txtPath.Text = cachedPath;
            }
            else
            {
                Properties.Settings.Default.ImportExcelPath_JhQuirkProd = string.Empty;
                Properties.Settings.Default.Save();
            }

            return true;
        }

        private void InitProdCate2()
        {
            // Builds a case-insensitive map from category name to code for the second-level
            // product categories. Names are trimmed, and blank names are skipped.
            dicCate2 = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            m_dtCate2 = null;
            m_dtCate2 = GVar.Db.GetDataTable(
                "SELECT * FROM product_category2 AS a ORDER BY a.code",
                true,
                false);

            if (m_dtCate2 != null)
            {
                foreach (DataRow row in m_dtCate2.Rows)
                {
                    string name = row["name"]?.ToString().Trim() ?? "";
                    string code = row["code"]?.ToString().Trim() ?? "";

                    // When several categories share a name, the first row in code order keeps the
                    // name, so later duplicates never replace its code.
                    if (!string.IsNullOrEmpty(name) && !dicCate2.ContainsKey(name))
                    {
                        dicCate2[name] = code;
                    }
                }
            }
        }

        private void InitProdCate3()
        {
            // Same build as InitProdCate2, reading product_category3 into dicCate3.
            dicCate3 = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            m_dtCate3 = null;
            m_dtCate3 = GVar.Db.GetDataTable(
                "SELECT * FROM product_category3 AS a ORDER BY a.code",
                true,
                false);

            if (m_dtCate3 != null)
            {
                foreach (DataRow row in m_dtCate3.Rows)
                {
                    string name = row["name"]?.ToString().Trim() ?? "";
                    string code = row["code"]?.ToString().Trim() ?? "";

                    if (!string.IsNullOrEmpty(name) && !dicCate3.ContainsKey(name))
                    {
                        dicCate3[name] = code;
                    }
                }
            }
        }

        /// <summary>
        /// DataGrid 설정
        /// </summary>
        private void InitDataGrid()
        {
            // Applies the stored grid layout from m_cfgGrid to the sheet grid.
            dataGridExcel.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
        }

        /// <summary>
        /// 필드 ComboBox 설정
        /// </summary>
        /// <returns></returns>
        private bool InitComboBox()
        {
            try
            {
                // 프로그램 필드에 따른 Tag 미리 정의(FieldComboBox = Label + DB Field)
                // Label은 엑셀 칼럼을 설정하는 ComboBx와 연계될 Label이다.
                cmbCode1.Tag = new ComboBoxTag(lblCode1.Content.ToString(), "code1");
                // Each field box's tag pairs the text of its label with the product_m column it
                // feeds. The label is used by SelectComboBoxItem for automatic matching and in log
                // messages; the field name lets IsValidEtc find the two category boxes.
                cmbPce_bcode1.Tag = new ComboBoxTag(lblPce_bcode1.Content.ToString(), "pce_bcode1");
                cmbName.Tag = new ComboBoxTag(lblName.Content.ToString(), "name");
                cmbProd_cate_code2.Tag = new ComboBoxTag(lblProd_cate_code2.Content.ToString(), "prod_cate_code2");
                cmbProd_cate_code3.Tag = new ComboBoxTag(lblProd_cate_code3.Content.ToString(), "prod_cate_code3");
                cmbUserDefine1.Tag = new ComboBoxTag(lblUserDefine1.Content.ToString(), "user_define1");
                cmbUserDefine2.Tag = new ComboBoxTag(lblUserDefine2.Content.ToString(), "user_define2");
                cmbUserDefine3.Tag = new ComboBoxTag(lblUserDefine3.Content.ToString(), "user_define3");
                cmbUserDefine4.Tag = new ComboBoxTag(lblUserDefine4.Content.ToString(), "user_define4");
                cmbBuyprice_temp.Tag = new ComboBoxTag(lblBuyprice_temp.Content.ToString(), "buyprice_temp");
                cmbSaleprice_temp.Tag = new ComboBoxTag(lblSaleprice_temp.Content.ToString(), "saleprice_temp");
                cmbUserDefine5.Tag = new ComboBoxTag(lblUserDefine5.Content.ToString(), "user_define5");
                cmbUserDefine6.Tag = new ComboBoxTag(lblUserDefine6.Content.ToString(), "user_define6");
                cmbUserDefine7.Tag = new ComboBoxTag(lblUserDefine7.Content.ToString(), "user_define7");
                cmbUserDefine8.Tag = new ComboBoxTag(lblUserDefine8.Content.ToString(), "user_define8");
            }
            catch (Exception ex)
            {
                // A failure here shows the exception text and returns false, so the boxes after
                // the failing one are left without a tag.
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        #endregion

        #region OpenFIle

        private bool OpenFile()
        {
            // Shows the open dialog starting where the last workbook was. The new path is saved to
            // settings and shown in txtPath; an exception clears the controls.
            string tPath = string.Empty;
            try
            {
                var dlg = new OpenFileDialog();
                tPath = Properties.Settings.Default.ImportExcelPath_JhQuirkProd;
                // An empty setting starts at the desktop, and an existing file starts in its
                // folder. A setting that points to a missing file is cleared and the dialog's own
                // default folder is used.
                if (tPath == "")
                {
                    dlg.InitialDirectory
                        = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else if (File.Exists(tPath))
                {
                    dlg.InitialDirectory
                        = Path.GetDirectoryName(tPath);
                }
                else
                {
                    Properties.Settings.Default.ImportExcelPath_JhQuirkProd = string.Empty;
                    Properties.Settings.Default.Save();
                }

                dlg.DefaultExt = ".xls";
                dlg.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";
                bool? result = dlg.ShowDialog();
                if (result == null || result == false)
                {
                    return false;
                }
                if (!File.Exists(dlg.FileName))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04393);
                    return false;
                }

                // The chosen path is written to settings at once, so InitControls restores it the
                // next time the window opens.
                txtPath.Text = dlg.FileName;
                if (txtPath.Text != "" || txtPath.Text != string.Empty)
                {
                    Properties.Settings.Default.ImportExcelPath_JhQuirkProd = txtPath.Text;
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                this.ResetControls();
                return false;
            }

            return true;
        }

        #endregion

        #region Controls

        private void ResetControls()
        {
            // filepath
            txtPath.Text = string.Empty;

            // combobox
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;
            foreach (MjComboBox cmbBox in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                cmbBox.ItemsSource = null;
            }

            RefreshDataCount();

            // Log
            AddLog(Properties.Resources.Str04387);
        }

        #endregion

        #region Excel

        private bool InitExcelSheet()
        {
            try
            {
                // Returns false for a missing or empty path. Otherwise it lists the workbook's
                // tables through the OLE DB schema and adds to cmbSheet every sheet that has at
                // least one row.
                if (string.IsNullOrEmpty(txtPath.Text) || !File.Exists(txtPath.Text))
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04392 + " " + txtPath.Text);
                    return false;
                }

                using (var cn = new System.Data.OleDb.OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    cn.Open();

                    // Sheet이름은 TableName 칼럼에 저장되어 있다.
                    DataTable dtSheet = cn.GetOleDbSchemaTable(
                        System.Data.OleDb.OleDbSchemaGuid.Tables,
                        null);
                    if (dtSheet == null)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04391);
                        return false;
                    }

                    cmbSheet.Items.Clear();
                    cmbSheet.DisplayMemberPath = "Value";
                    cmbSheet.SelectedValuePath = "Key";
                    for (int i = 0; i < dtSheet.Rows.Count; i++)
                    {
                        // Table names end with '$', so "Sheet1$" splits into "Sheet1" and "". A
                        // name such as "Sheet1$_FilterDatabase" has a second part containing
                        // FilterDatabase and is skipped as a filter range rather than a sheet.
                        string[] sTableName = dtSheet.Rows[i]["TABLE_NAME"].ToString().Split('$');
                        if (sTableName.Length > 1
                            && (sTableName[1].Contains("FilterDatabase")
                            || sTableName[1].Contains("Print_Titles")))
                        {
                            continue;
                        }
                        // Names whose first part is a filter, print-title or DvListSource1 range
                        // are skipped as well. The upper-case comparison catches these names in
                        // any letter case.
                        if (sTableName[0].Contains("DvListSource1")
                            || sTableName[0].ToUpper().Contains("FILTERDATABASE")
                            || sTableName[0].ToUpper().Contains("PRINT_TITLES"))
                        {
                            continue;
                        }

                        // Each remaining sheet is opened with a full SELECT just to test HasRows,
                        // so empty sheets never appear in the list. A large workbook is therefore
                        // read once here and again by LoadExcelSheet.
                        using (var command = new System.Data.OleDb.OleDbCommand(
                            "SELECT * FROM [" + dtSheet.Rows[i]["TABLE_NAME"] + "]",
                            cn))
                        {
                            using (System.Data.OleDb.OleDbDataReader dr = command.ExecuteReader())
                            {
                                if (dr.HasRows)
                                {
                                    // The key keeps the full table name, with '$' and any quotes,
                                    // because LoadWithOleDb_2 must query it exactly. The display
                                    // value is the part before '$' without single quotes, so "'My
                                    // Sheet$'" shows as "My Sheet".
                                    cmbSheet.Items.Add(new KeyValuePair<string, string>(
                                        dtSheet.Rows[i]["TABLE_NAME"].ToString(),
                                        sTableName[0].Replace("'", "").Trim()));
                                }
                            }
                        }
                    }
                    if (cmbSheet.Items.Count > 0)
                    {
                        cmbSheet.SelectedIndex = 0;
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException while opening or reading the workbook is passed to
                // GVar.SetUpAccessDataBaseX64 without a message, and the refresh reports failure.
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
        private bool LoadExcelSheet()
        {
            // Clearing the table first means a failed load leaves no stale sheet data for later
            // validation to read.
            m_dtTable = null;

            try
            {
                if (!IsValidExcelFile())
                {
                    return false;
                }

                string filepath = txtPath.Text;
                string sheetName = cmbSheet.SelectedValue.ToString();

                DataTable dtExcel = new DataTable();
                // The wait dialog is disposed on success and again in the catch block, so a read
                // error does not leave it open.
                m_Wait = new WaitDialog(Owner, "엑셀자료 가져오는중...");


                dtExcel = this.LoadWithOleDb_2(filepath, sheetName);


                m_Wait.Dispose();

                // The loaded table is copied before the helper columns are added, so m_dtTable
                // gets columns of its own.
                m_dtTable = dtExcel.Copy();

                // The helper columns start with defaults of "", "" and 0. Every row starts
                // unmarked and without category codes until SetInitGridFromToNo and
                // SetInitGridFromToYes run during an import.
                DataColumn dataColumn = new DataColumn("pcate2_code", typeof(string));
                dataColumn.DefaultValue = string.Empty;
                m_dtTable.Columns.Add(dataColumn);

                DataColumn dataColumn2 = new DataColumn("pcate3_code", typeof(string));
                dataColumn2.DefaultValue = string.Empty;
                m_dtTable.Columns.Add(dataColumn2);

                DataColumn dataColumn3 = new DataColumn("insertyn", typeof(int));
                dataColumn3.DefaultValue = 0;
                m_dtTable.Columns.Add(dataColumn3);

                // The grid must have its new source before FillComboBoxItems runs, because that
                // method reads the grid's column captions to build the choices.
                dataGridExcel.ItemsSource = m_dtTable;

                RefreshDataCount();
                FillComboBoxItems();

                string sMsg = string.Format(Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
                AddLog(sMsg);
            }
            catch (Exception ex)
            {
                if (m_Wait != null) m_Wait.Dispose();
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        private DataTable LoadWithOleDb(string sFilePath, string sSheetName)
        {
            // Reads the whole sheet through an OleDbDataAdapter into a new table. The connection,
            // command and adapter are disposed when the method returns.
            DataTable dtResult = new DataTable();

            using (var cn = new System.Data.OleDb.OleDbConnection(GMod.GetExcelConnectString(sFilePath)))
            {
                cn.Open();

                using (var command = new System.Data.OleDb.OleDbCommand(
                    "SELECT * FROM [" + sSheetName + "]",
                    cn))
                {
                    using (var dr = new System.Data.OleDb.OleDbDataAdapter(command))
                    {
                        dr.Fill(dtResult);
                        return dtResult;
                    }
                }
            }
        }
        private DataTable LoadWithOleDb_2(string sFilePath, string sSheetName)
        {
            // Reads the whole sheet by loading an OleDbDataReader into a new table. The sheet name
            // is placed inside square brackets exactly as the schema reported it.
            DataTable dtResult = new DataTable();

            using (var cn = new System.Data.OleDb.OleDbConnection(GMod.GetExcelConnectString(sFilePath)))
            {
                cn.Open();

                using (var command = new System.Data.OleDb.OleDbCommand(
                    "SELECT * FROM [" + sSheetName + "]",
                    cn))
                {
                    using (var dr = command.ExecuteReader())
                    {
                        dtResult.Load(dr);
                        return dtResult;
                    }
                }
            }
        }

        private void RefreshDataCount()
        {
            // Shows the grid's visible row count with thousands separators, so 1234 rows display
            // as "1,234". IsValidRange uses the same count as its upper limit.
            if (dataGridExcel == null)
                return;
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// DataGrid의 Column명을 ComboBox의 Items로 추가하는 함수
        /// </summary>
        private void FillComboBoxItems()
        {
            // Choice i in every field box stands for grid column i, and index 0 is replaced by "*"
            // to mean unmapped. Every later lookup reads Columns[SelectedIndex], so this order
            // must match the grid's column order; grid column 0 therefore cannot be mapped.
            List<string> items = new List<string>();
            items.Add("*");
            for (int i = 1; i < dataGridExcel.Columns.Count; i++)
            {
                items.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }
            foreach (MjComboBox cmb in ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                if (cmb.Tag != null)
                {
                    cmb.ItemsSource = items;
                    SelectComboBoxItem(cmb);
                }
            }
        }
        /// <summary>
        /// 필드 콤보박스를 자동으로 선택하는 메서드
        /// </summary>
        /// <param name="_cmb">필드 콤보박스</param>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            // 엑셀의 열이 비슷한 Label을 가지고 있을 때
            // 먼저 발견된 열을 선택하고 있으므로
            // string의 Equal메서드로 단어 정확히 비교하는 것 대신에 Contains 사용하고
            // 프로그램의 Field가 Name인 경우 엑셀열에 상품과목, 하위분류 등의 Label이 있으면 먼저
            // 따라서 예외처리만 주도록 한다.
            if (_cmb == null
                || _cmb.Tag == null)
            {
                return;
            }
            // Picks the first choice equal to the box's label. Two exceptions apply: a column
            // containing one resource text is accepted for a box whose label is another resource
            // text, and the same holds for a second pair. With no match, the box falls back to
            // "*".
            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                string sItem1 = _cmb.Items[i].ToString();
                string sItem2 = string.Empty;
                bool isMatch = false;
                // The first special case uses Contains on the column caption, so any caption
                // holding that text matches; the second needs an exact caption. In both, the match
                // counts only when the label equals the paired text.
                if (sItem1.Contains(Properties.Resources.Str00074)
                    && ((ComboBoxTag)_cmb.Tag).label.Contains(Properties.Resources.Str00711))
                {
                    isMatch = true;
                    sItem2 = Properties.Resources.Str00711;
                }
                if (sItem1.ToString().Equals(Properties.Resources.Str01097)
                    && ((ComboBoxTag)_cmb.Tag).label.Contains(Properties.Resources.Str00713))
                {
                    isMatch = true;
                    sItem2 = Properties.Resources.Str00713;
                }
                if (sItem1.Equals(((ComboBoxTag)_cmb.Tag).label)
                    || (isMatch && sItem2.Equals(((ComboBoxTag)_cmb.Tag).label)))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }

            // No matching column leaves the box at "*". For the required fields,
            // IsValidCriticalComboBox then stops the import until the user maps a column.
            _cmb.SelectedIndex = 0;
        }

        #endregion

        #region ListViewLog

        private void AddLog(string _message)
        {
            // Adds a plain entry with no cell position and scrolls it into view. Its empty row
            // makes ExcelCellSelection ignore the entry and keeps ToString free of a position
            // prefix.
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
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null, string _sMsg = "")
        {
            // Adds an entry tied to a grid cell. The message text depends on the error type, and
            // the row, column index, caption and label are stored so the entry can later refocus
            // that cell.
            try
            {
                string message = string.Empty;
                // Only DUPLICATION and DATA have messages; any other type logs an empty message.
                // Both cases read the tag of _cmb, so a box must be passed with them.
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        message = string.Format(Properties.Resources.Str04401, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                    case ImportErrorType.DATA:
                        message = string.Format(Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        break;
                }
                ListViewLog log = new ListViewLog();
                log.logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                log.logMessage = message;
                // The stored row is _rowIndex + 1. ImportDataTable passes a zero-based table
                // index, so table row 0 shows as "1", and ExcelCellSelection subtracts 1 again
                // when jumping.
                log.logExcelRow = (_rowIndex + 1).ToString();
                // The combo box index doubles as the grid column index, because of the order
                // FillComboBoxItems builds, so ExcelCellSelection can use it directly.
                log.logExcelColumn = _cmb == null ? string.Empty : _cmb.SelectedIndex.ToString();
                log.logHeaderCaption = _cmb == null ? string.Empty : dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();
                log.logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label;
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
            // Joins entries with ToString, one per line, and puts the text on the clipboard.
            // Nothing happens when the log is empty.
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                StringBuilder s = new StringBuilder();
                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        s.AppendLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        s.AppendLine(item.ToString());
                    }
                }

                Clipboard.SetText(s.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private void SaveLog(bool _isSelectAll)
        {
            // Asks for a text file on the desktop and writes entries with ToString, one per line.
            // Nothing happens when the log is empty or the dialog is cancelled.
            try
            {
                if (listViewLog.Items.Count < 1)
                {
                    return;
                }

                SaveFileDialog dialog = new SaveFileDialog();
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dialog.Title = Properties.Resources.Str04402;
                dialog.DefaultExt = ".txt";
                dialog.Filter = "Text (*.txt)|*.txt;";
                bool? result = dialog.ShowDialog();
                if (result == null || result == false)
                {
                    return;
                }

                // The writer opens in append mode with UTF-8, so saving to an existing file adds
                // the lines after its current contents.
                StreamWriter Writer = new StreamWriter(dialog.FileName, true, Encoding.UTF8);
                if (_isSelectAll)
                {
                    foreach (ListViewLog item in listViewLog.Items)
                    {
                        Writer.WriteLine(item.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog item in listViewLog.SelectedItems)
                    {
                        Writer.WriteLine(item.ToString());
                    }
                }

                Writer.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private void DeleteLog(bool _isSelectAll)
        {
            // Asks for confirmation with a message that depends on whether all or only the
            // selected entries are to be removed.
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
                    // The selection is copied to an array first, because removing items changes
                    // SelectedItems while it is being read.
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

        private void ExcelCellSelection(ListViewLog _log)
        {
            // Turns a log entry back into a grid position. Entries without a row, such as those
            // from the plain AddLog, are ignored, and an unreadable column falls back to column 0.
            try
            {
                if (_log.logExcelRow == string.Empty)
                {
                    return;
                }
                int RowIndex;
                if (!int.TryParse(_log.logExcelRow, out RowIndex))
                {
                    return;
                }
                int ColumnIndex;
                if (!int.TryParse(_log.logExcelColumn, out ColumnIndex))
                {
                    ColumnIndex = 0;
                }
                // Rows past the visible count are ignored. For example, an entry for row 40 does
                // nothing once the grid shows only 30 rows.
                if (RowIndex > dataGridExcel.VisibleRowCount || ColumnIndex > dataGridExcel.Columns.Count)
                {
                    return;
                }

                // The stored row is one-based, so row "5" focuses row handle 4. The column comes
                // straight from the stored combo box index.
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32(RowIndex - 1);
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[ColumnIndex];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        #endregion

        #region Procedure

        private bool IsValidControls()
        {
            // The checks run in a fixed order: file and sheet, then range, then required mappings.
            // The first failure stops the chain, so IsValidRange sets m_fromIndex and m_toIndex
            // only after a sheet is known.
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

        private bool IsValidExcelFile()
        {
            // Needs an existing file at the path and a selected sheet, and shows a message naming
            // the first missing piece.
            if (txtPath.Text == null
                || txtPath.Text == string.Empty
                || !File.Exists(txtPath.Text))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04392);
                return false;
            }
            if (cmbSheet == null
                || cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04403);
                return false;
            }
            return true;
        }

        private bool IsValidRange()
        {
            // Without a range, every visible row is used, from 1 to VisibleRowCount.
            if (chkRange.IsChecked == null
                || chkRange.IsChecked == false)
            {
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }

            // The editor values are cast to int. Both ends must lie between 1 and the visible row
            // count, and from must not exceed to, so 5 to 3 is rejected while 3 to 3 imports a
            // single row.
            m_fromIndex = (int)txtFrom.Value;
            m_toIndex = (int)txtTo.Value;
            if (m_fromIndex < 1
                || m_fromIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04406);
                return false;
            }
            if (m_toIndex < 1
                || m_toIndex > dataGridExcel.VisibleRowCount)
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
        /// The first twelve field boxes must point at a real column, not "*". The checks run in
        /// screen order, and the first unmapped box gets focus and a message naming it.
        /// user_define6 to user_define8 are optional and are written as empty strings when
        /// unmapped.
        /// </summary>
        private bool IsValidCriticalComboBox()
        {
            // 필드별로 반드시 필요한 칼럼 항목이 있다.

            // 상품코드
            if (cmbCode1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[상품코드]는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbCode1.Focus();
                return false;
            }
            // 판매상품코드
            if (cmbPce_bcode1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[판매상품코드]는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbPce_bcode1.Focus();
                return false;
            }
            // 판매상품명
            if (cmbName.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[판매상품명]은 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbName.Focus();
                return false;
            }
            // 상품과목
            if (cmbProd_cate_code2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[상품과목]은 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbProd_cate_code2.Focus();
                return false;
            }
            // 원장
            if (cmbProd_cate_code3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[원장]은 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbProd_cate_code3.Focus();
                return false;
            }
            // 공급유형
            if (cmbUserDefine1.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[공급유형]은 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbUserDefine1.Focus();
                return false;
            }
            // 매입처코드
            if (cmbUserDefine2.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[매입처코드]은 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbUserDefine2.Focus();
                return false;
            }
            // 매입처명
            if (cmbUserDefine3.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[매입처명]은 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbUserDefine3.Focus();
                return false;
            }
            // 계약구분코드
            if (cmbUserDefine4.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[계약구분코드]는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbUserDefine4.Focus();
                return false;
            }
            // 매입단가
            if (cmbBuyprice_temp.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[매입단가]는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbBuyprice_temp.Focus();
                return false;
            }
            // 판매단가
            if (cmbSaleprice_temp.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[판매단가]는 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbSaleprice_temp.Focus();
                return false;
            }
            // 매출이익율
            if (cmbUserDefine5.SelectedIndex == 0)
            {
                MsgBox.ShowInformation("[매출이익율]은 필수 입니다.\n\n[ * ]이 아닌 다른 필드를 선택해주십시오.");
                cmbUserDefine5.Focus();
                return false;
            }


            return true;
        }

        private bool IsValidExcelData()
        {
            // Four steps must run in this order. The empty target table is made, marked rows are
            // checked for a product code, category names are resolved to codes, and only then can
            // ImportDataTable parse those codes into m_dtImport.
            if (!MakeDataTable())
            {
                return false;
            }

            // Import Dup
            m_Wait = new WaitDialog(Owner, "상품코드 중복체크 중...");
            // IsValidBaseData checks every marked row and logs each failure before returning, so
            // the log lists all blank codes at once.
            if (!IsValidBaseData())
            {
                m_Wait.Dispose();
                return false;
            }
            m_Wait.Dispose();

            // Foreign Key
            if (!IsValidEtc())
            {
                return false;
            }

            // m_dtImport에 Field 추가
            m_Wait = new WaitDialog(Owner, "등록자료 생성중...");
            // ImportDataTable logs rows it cannot convert, and any such row fails the whole
            // validation, so DataImport never runs on partial data.
            if (!ImportDataTable())
            {
                m_Wait.Dispose();
                return false;
            }
            m_Wait.Dispose();

            return true;
        }

        private bool IsValidBaseData()
        {
            // Flags each marked row whose mapped product code cell is blank after trailing spaces
            // are trimmed. The log uses the DUPLICATION message for these rows, and rowCount
            // counts every table row starting at 1, marked or not.
            bool isValid = true;
            // The mapped column is found by the box's index, so this reads the cell under the
            // caption the user chose.
            string _sColumn = dataGridExcel.Columns[cmbCode1.SelectedIndex].HeaderCaption.ToString();
            int rowCount = 0;
            foreach (DataRow row in m_dtTable.Rows)
            {
                rowCount++;
                if (int.Parse(row["insertyn"].ToString()) == 1
                    && row[_sColumn].ToString().TrimEnd().Equals(string.Empty))
                {
                    isValid = false;
                    AddLog(ImportErrorType.DUPLICATION, rowCount, cmbCode1, "");
                }
            }

            return isValid;
        }

        private bool IsValidEtc()
        {
            // The maps are reloaded from the database so that categories created since the window
            // opened, including those made by an earlier attempt, are found without another
            // insert.
            InitProdCate2();
            InitProdCate3();

            bool isValid = true;

            foreach (MjComboBox cmbBox in ControlsUtil.FindVisualChildren_Ver2<MjComboBox>(fieldComboBoxes))
            {
                // Only mapped boxes whose tag names prod_cate_code2 or prod_cate_code3 are
                // handled, each with its own wait dialog. Both are required by
                // IsValidCriticalComboBox, so both normally run.
                if (cmbBox.SelectedIndex != 0
                    && cmbBox.Tag != null)
                {
                    if (((ComboBoxTag)cmbBox.Tag).field == "prod_cate_code2")
                    {
                        m_Wait = new WaitDialog(Owner, "상품과목 코드 매핑중..");
                        if (!ForeighKeyInsert(cmbBox, ((ComboBoxTag)cmbBox.Tag).field))
                        {
                            isValid = false;
                        }
                        m_Wait.Dispose();
                    }
                    if (((ComboBoxTag)cmbBox.Tag).field == "prod_cate_code3")
                    {
                        m_Wait = new WaitDialog(Owner, "원장 코드 매핑중..");
                        if (!ForeighKeyInsert(cmbBox, ((ComboBoxTag)cmbBox.Tag).field))
                        {
                            isValid = false;
                        }
                        m_Wait.Dispose();
                    }
                }
            }
            return isValid;
        }

        private bool MakeDataTable()
        {
            // The WHERE clause matches no product, so the query returns only the column layout of
            // the selected product_m fields, giving an empty table ready for ImportDataTable.
            m_dtImport = null;

            string sSql = string.Empty;
            sSql = "SELECT";
            sSql += " a.code1, a.pce_bcode1, a.name, a.prod_cate_code2,";
            sSql += " a.prod_cate_code3, a.user_define1, a.user_define2, a.user_define3,";
            sSql += " a.user_define4, a.buyprice_temp, a.saleprice_temp, a.user_define5, ";
            sSql += " a.user_define6, a.user_define7, a.user_define8";
            sSql += " FROM product_m AS a";
            sSql += " WHERE";
            sSql += " a.code = -1";

            m_dtImport = GVar.Db.GetDataTable(sSql, true, false);
            return true;
        }

        private bool ForeighKeyInsert(MjComboBox _cmb, string _sTableName)
        {
            // Returns false only when there is no sheet data. Lookups that fail set the code to
            // "0" and the method still returns true.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                return false;
            }

            // The field name chooses both the name map and the helper column, so "prod_cate_code2"
            // uses dicCate2 and pcate2_code, and any other name uses dicCate3 and pcate3_code.
            Dictionary<string, string> dicTemp =
                (_sTableName == "prod_cate_code2") ? dicCate2 : dicCate3;

            string targetColumn =
                (_sTableName == "prod_cate_code2") ? "pcate2_code" : "pcate3_code";

            string _sColumn = dataGridExcel.Columns[_cmb.SelectedIndex].HeaderCaption.ToString();

            foreach (DataRow row in m_dtTable.Rows)
            {
                if (int.Parse(row["insertyn"].ToString()) == 0)
                {
                    continue;
                }

                // Unmarked rows were skipped above. The name is read from the mapped column, and
                // the code from the helper column that SetInitGridFromToNo cleared to "".
                string name = row[_sColumn]?.ToString().Trim() ?? "";
                string code = row[targetColumn]?.ToString().Trim() ?? "";

                // A blank category name becomes code "0", which later parses to the integer 0 in
                // ImportDataTable.
                if (string.IsNullOrEmpty(name))
                {
                    row[targetColumn] = "0";
                    continue;
                }
                // 이름은 있으나 코드 매핑이 안 된 상태
                if (string.IsNullOrEmpty(code))
                {
                    // 1) 등록된 분류 map
                    if (!dicTemp.TryGetValue(name, out code))
                    {
                        // 2) DB 조회 (없으면 신규등록)
                        if (GetForeighKey(_sTableName, name, out code))
                        {
                            // map에도 저장
                            dicTemp[name] = code ?? "0";
                        }
                        else
                        {
                            code = "0";
                        }
                    }

                    // 현재 row 셋팅
                    row[targetColumn] = code;

                    // 이름이 같은 다른 row들도 갱신
                    foreach (DataRow r in m_dtTable.Rows)
                    {
                        string nm = r[_sColumn]?.ToString().Trim() ?? "";
                        if (nm.Equals(name, StringComparison.OrdinalIgnoreCase))
                        {
                            r[targetColumn] = code;
                        }
                    }
                }
            }

            return true;
        }

        private bool GetForeighKey(string _sWhereTable, string _sWhereKey, out string _sReturnCode)
        {
            string sSql = string.Empty;

            string sReferTable = string.Empty;

            bool bIsSuccess = true;
            DataTable dtAll = null;

            // Starts as "0", so every early return reports code "0".
            _sReturnCode = "0";

            //필드명만 파악해서 FK 찾아내기
            if (_sWhereTable == "prod_cate_code2")
            {
                sReferTable = "product_category2";
            }
            else if (_sWhereTable == "prod_cate_code3")
            {
                sReferTable = "product_category3";
            }

            // 분류 조회
            sSql = "";
            sSql += "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name ";
            sSql += string.Format(" FROM {0} a ", sReferTable);
            sSql += " LEFT JOIN employees b ON a.data_updater = b.code ";
            sSql += " LEFT JOIN employees c ON a.data_creator = c.code ";
            // The name is passed through GMod.CnvSQLData before it is placed inside the quoted
            // literal.
            sSql += " WHERE a.name = '" + GMod.CnvSQLData(_sWhereKey, false) + "'";

            // 기존에 분류가 존재할 경우는 해당 코드를 가져오고
            // 없을 경우에 분류를 해당 명칭으로 신규등록한다.
            sSql += " order by a.code asc";

            dtAll = GVar.Db.GetDataTable(sSql, true, false);
            if (dtAll == null)
            {
                return false;
            }

            if (dtAll.Rows.Count > 0)
            {
                // With duplicates, the category with the lowest code is used, matching the
                // first-wins rule of InitProdCate2 and InitProdCate3.
                _sReturnCode = dtAll.Rows[0]["code"].ToString();
            }
            else
            {
                // No category has this name, so a new row is built in the empty result table. The
                // code treats row 0 as that new row and fills in only the name before validating
                // it.
                ProductCategoryGroupTable cate = new ProductCategoryGroupTable(GVar.Db);
                cate.TableName = sReferTable;
                cate.GetNewRow(dtAll);
                dtAll.Rows[0]["name"] = _sWhereKey;
                // AcceptChanges marks the name as unchanged before ChangedAssign sets the creator
                // and updater.
                dtAll.Rows[0].AcceptChanges();

                if (!cate.IsValidInput(SaveMode.ADDNEW, dtAll.Rows[0]))
                {
                    if (cate.LastInvalidErrMessage != string.Empty)
                    {
                        // Validation messages from the category table are written to the import
                        // log, so the user sees why that name got code "0".
                        AddLog(cate.LastInvalidErrMessage);
                    }
                    bIsSuccess = false;
                }

                if (bIsSuccess)
                {
                    // After validation passes, the creator and updater are set to the logged-in
                    // user, and the new code is read back from the row after InsertRow succeeds.
                    TableBase.ChangedAssign(dtAll.Rows[0], "data_creator", GVar.LoginUser.UserCode);
                    TableBase.ChangedAssign(dtAll.Rows[0], "data_updater", GVar.LoginUser.UserCode);

                    if (cate.InsertRow(dtAll.Rows[0], true))
                    {
                        _sReturnCode = dtAll.Rows[0]["code"].ToString();
                    }
                    else
                    {
                        bIsSuccess = false;
                    }
                }
            }

            return bIsSuccess;
        }

        private void SetInitGridFromToNo()
        {
            // Clears the mark and both category codes on every row, not only the old range, so
            // each import starts from a clean table.
            foreach (System.Data.DataRow row in m_dtTable.Rows)
            {
                row["insertyn"] = "0";
                row["pcate2_code"] = "";
                row["pcate3_code"] = "";
            }
        }

        private void SetInitGridFromToYes()
        {
            // Marks grid rows from index m_fromIndex - 1 to m_toIndex - 1. For example, range 3 to
            // 5 sets insertyn to 1 on row handles 2, 3 and 4. The value is written through the
            // grid and lands in m_dtTable, which the grid displays.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                dataGridExcel.SetCellValue(i, dataGridExcel.Columns["insertyn"], 1);
            }
        }

        private bool ImportDataTable()
        {
            // Loading mode suspends notifications and constraint checks while rows are added, and
            // EndLoadData turns them back on.
            m_dtImport.BeginLoadData();
            // Each mapped column caption is fetched once before the loop. Unmapped optional boxes
            // still yield the caption of column 0, but their values are not read below.
            string _code1 = dataGridExcel.Columns[cmbCode1.SelectedIndex].HeaderCaption.ToString();
            string _pce_bcode1 = dataGridExcel.Columns[cmbPce_bcode1.SelectedIndex].HeaderCaption.ToString();
            string _name = dataGridExcel.Columns[cmbName.SelectedIndex].HeaderCaption.ToString();
            string _user_define1 = dataGridExcel.Columns[cmbUserDefine1.SelectedIndex].HeaderCaption.ToString();
            string _user_define2 = dataGridExcel.Columns[cmbUserDefine2.SelectedIndex].HeaderCaption.ToString();
            string _user_define3 = dataGridExcel.Columns[cmbUserDefine3.SelectedIndex].HeaderCaption.ToString();
            string _user_define4 = dataGridExcel.Columns[cmbUserDefine4.SelectedIndex].HeaderCaption.ToString();
            string _buyprice_temp = dataGridExcel.Columns[cmbBuyprice_temp.SelectedIndex].HeaderCaption.ToString();
            string _saleprice_temp = dataGridExcel.Columns[cmbSaleprice_temp.SelectedIndex].HeaderCaption.ToString();
            string _user_define5 = dataGridExcel.Columns[cmbUserDefine5.SelectedIndex].HeaderCaption.ToString();
            string _user_define6 = dataGridExcel.Columns[cmbUserDefine6.SelectedIndex].HeaderCaption.ToString();
            string _user_define7 = dataGridExcel.Columns[cmbUserDefine7.SelectedIndex].HeaderCaption.ToString();
            string _user_define8 = dataGridExcel.Columns[cmbUserDefine8.SelectedIndex].HeaderCaption.ToString();
            bool isValid = true;

            foreach (DataRow row in m_dtTable.Rows)
            {
                // Only rows marked 1 become product rows. Their text fields are copied as strings,
                // and the category codes and prices must parse as numbers.
                int insertValue = Int32.Parse(row["insertyn"].ToString());
                if (insertValue == 1)
                {
                    DataRow _drNew = m_dtImport.NewRow();

                    _drNew["code1"] = row[_code1].ToString();                                       // code1
                    _drNew["pce_bcode1"] = row[_pce_bcode1].ToString();   // pce_bcode1
                    _drNew["name"] = row[_name].ToString();                                         // name
                    // pcate2_code and pcate3_code must hold integers by now. A row resolved to ""
                    // or a non-numeric code is logged and skipped, and so is a non-numeric price
                    // cell.
                    int _cate2, _cate3;
                    double _buyprice, _saleprice;
                    int _rowIndex = m_dtTable.Rows.IndexOf(row);
                    if (!Int32.TryParse(row["pcate2_code"].ToString(), out _cate2)) { isValid = false; AddLog(ImportErrorType.DATA, _rowIndex, cmbProd_cate_code2); }
                    if (!Int32.TryParse(row["pcate3_code"].ToString(), out _cate3)) { isValid = false; AddLog(ImportErrorType.DATA, _rowIndex, cmbProd_cate_code3); }
                    // Prices parse as double in the current culture, so "12.5" gives 12.5 and a
                    // blank or "abc" cell is logged with the price box's label.
                    if (!Double.TryParse(row[_buyprice_temp].ToString(), out _buyprice)) { isValid = false; AddLog(ImportErrorType.DATA, _rowIndex, cmbBuyprice_temp); }
                    if (!Double.TryParse(row[_saleprice_temp].ToString(), out _saleprice)) { isValid = false; AddLog(ImportErrorType.DATA, _rowIndex, cmbSaleprice_temp); }
                    if (!isValid)
                    {
                        continue;
                    }
                    _drNew["prod_cate_code2"] = _cate2;   // prod_cate_code2
                    _drNew["prod_cate_code3"] = _cate3;   // prod_cate_code3
                    _drNew["user_define1"] = row[_user_define1].ToString();                         // user_define1
                    _drNew["user_define2"] = row[_user_define2].ToString();                         // user_define2
                    _drNew["user_define3"] = row[_user_define3].ToString();                         // user_define3
                    _drNew["user_define4"] = row[_user_define4].ToString();                         // user_define4
                    _drNew["buyprice_temp"] = _buyprice;                         // buyprice_temp
                    _drNew["saleprice_temp"] = _saleprice;                         // saleprice_temp
                    _drNew["user_define5"] = row[_user_define5].ToString();                         // user_define5
                    // => User_Define의 Combo 활용
                    if (cmbUserDefine6.SelectedIndex == 0)
                    {
                        _drNew["user_define6"] = string.Empty;
                    }
                    else
                    {
                        _drNew["user_define6"] = row[_user_define6].ToString();                     // user_define6
                    }
                    if (cmbUserDefine7.SelectedIndex == 0)
                    {
                        _drNew["user_define7"] = string.Empty;
                    }
                    else
                    {
                        _drNew["user_define7"] = row[_user_define7].ToString();                     // user_define7
                    }
                    if (cmbUserDefine8.SelectedIndex == 0)
                    {
                        _drNew["user_define8"] = string.Empty;
                    }
                    else
                    {
                        _drNew["user_define8"] = row[_user_define8].ToString();                     // user_define8
                    }

                    m_dtImport.Rows.Add(_drNew);
                }
            }
            // Ends loading mode. The table then holds one row for each marked row that converted.
            m_dtImport.EndLoadData();

            return isValid;
        }

        private bool DataImport()
        {
            // The delete and the inserts run in one transaction, so a failed insert brings back
            // the deleted rows.
            DbTransaction trans = GVar.Db.BeginTransaction();
            try
            {
                // Order matters: existing data is removed first, then the master rows, then the
                // detail rows, which are built from the product_m rows just inserted. Each stage
                // disposes its wait dialog before the next stage or a rollback.
                m_Wait = new WaitDialog(Owner, "기존 상품/실사 자료 삭제중...");
                DeleteProdTotal();
                m_Wait.Dispose(); ;

                m_Wait = new WaitDialog(Owner, "상품 마스터 자료 등록중...");
                if (!DataImport_Mast())
                {
                    m_Wait.Dispose();
                    trans.Rollback();
                    return false;
                }
                m_Wait.Dispose();

                m_Wait = new WaitDialog(Owner, "상품 디테일 자료 등록중...");
                if (!DataImport_Det())
                {
                    m_Wait.Dispose();
                    trans.Rollback();
                    return false;
                }
                m_Wait.Dispose();

                trans.Commit();
                return true;
            }
            catch
            {
                // After a rollback the exception is rethrown to the caller.
                trans.Rollback();
                throw;
            }
        }

        private bool DataImport_Mast()
        {
            // Builds one multi-row INSERT into product_m from m_dtImport. Each row becomes a
            // "(...)" group, and the statement is sent and restarted whenever its length passes
            // SQL_MAX_PACKET.
            string sSql = string.Empty;
            DataRow _drCur;

            System.Text.StringBuilder oneRow = new System.Text.StringBuilder();
            StringBuilder fullSql = new StringBuilder();
            // The prefix ends with "VALUES (", so the first group in each statement needs no
            // leading ", (" and only later groups do.
            sSql = "INSERT INTO product_m (code1, pce_bcode1, name, prod_cate_code2, prod_cate_code3, user_define1, user_define2,";
            sSql += " user_define3, user_define4, buyprice_temp, saleprice_temp, user_define5, user_define6, user_define7, user_define8,";
            sSql += " data_created, data_creator, data_updater) VALUES (";
            fullSql.Append(sSql);
            for (int i = 0; i < m_dtImport.Rows.Count; i++)
            {
                _drCur = m_dtImport.Rows[i];
                oneRow.Clear();

                // Text columns go through InsertAppendA and the prices through InsertAppendN. The
                // creation time is passed to InsertAppendN as the SQL NOW() call.
                GVar.Db.InsertAppendA(oneRow, _drCur["code1"]);
                GVar.Db.InsertAppendA(oneRow, _drCur["pce_bcode1"]);
                GVar.Db.InsertAppendA(oneRow, _drCur["name"]);
                GVar.Db.InsertAppendA(oneRow, _drCur["prod_cate_code2"]);
                GVar.Db.InsertAppendA(oneRow, _drCur["prod_cate_code3"]);
                GVar.Db.InsertAppendA(oneRow, _drCur["user_define1"]);
                GVar.Db.InsertAppendA(oneRow, _drCur["user_define2"]);
                GVar.Db.InsertAppendA(oneRow, _drCur["user_define3"]);
                GVar.Db.InsertAppendA(oneRow, _drCur["user_define4"]);
                GVar.Db.InsertAppendN(oneRow, _drCur["buyprice_temp"]);
                GVar.Db.InsertAppendN(oneRow, _drCur["saleprice_temp"]);
                GVar.Db.InsertAppendA(oneRow, _drCur["user_define5"]);
                GVar.Db.InsertAppendA(oneRow, _drCur["user_define6"]);
                GVar.Db.InsertAppendA(oneRow, _drCur["user_define7"]);
                GVar.Db.InsertAppendA(oneRow, _drCur["user_define8"]);
                GVar.Db.InsertAppendN(oneRow, "NOW()");
                GVar.Db.InsertAppendN(oneRow, 1);
                GVar.Db.InsertAppendN(oneRow, 1);
                oneRow.Append(")");

                // The length is checked before the current group is appended, so a statement can
                // pass the limit by one group. When it has passed, the built statement is sent,
                // the buffer restarts with the prefix, and the current group becomes the first of
                // the next statement.
                if (fullSql.Length > SQL_MAX_PACKET)
                {
                    // The prefix comparison keeps a statement with no groups from being sent on
                    // its own.
                    if (fullSql.ToString() != sSql)
                    {
                        // Each batch is sent on its own. A failure here returns, and DataImport
                        // rolls back the earlier batches and the delete.
                        if (GVar.Db.ExecuteNonQuery(fullSql.ToString()) <= 0)
                        {
                            return false;
                        }
                        fullSql.Clear();
                        fullSql.Append(sSql);
                    }
                }
                else if (i > 0)
                {
                    fullSql.Append(", (");
                }
                fullSql.Append(oneRow.ToString());
            }
            // Sends whatever is left. With no rows in m_dtImport, this last statement holds only
            // the prefix. A result of zero or less counts as failure.
            if (GVar.Db.ExecuteNonQuery(fullSql.ToString()) <= 0)
            {
                return false;
            }

            return true;
        }

        private bool DataImport_Det()
        {
            string sSql = string.Empty;
            DataRow _drCur;

            // Reads back every product except code 1, which DeleteProdTotal keeps, so each newly
            // inserted product gets one detail row carrying its prices.
            sSql = "SELECT a.code, a.buyprice_temp, a.saleprice_temp FROM product_m AS a";
            sSql += " WHERE";
            sSql += " a.code <> 1";
            sSql += " ORDER BY a.code";

            DataTable table = GVar.Db.GetDataTable(sSql, true, false);
            if (table == null)
            {
                return false;
            }
            // No products in the table counts as failure, and DataImport then rolls back.
            if (table.Rows.Count == 0)
            {
                return false;
            }

            System.Text.StringBuilder oneRow = new System.Text.StringBuilder();
            StringBuilder fullSql = new StringBuilder();

            // 상품마스터, 거래처
            sSql = "INSERT INTO product_d (pcode, ocode, buyprice, saleprice, data_updater) VALUES (";
            // Uses the same batching as DataImport_Mast. Each group holds the product code, the
            // value 1, buy price, sale price and the value 1 again.
            fullSql.Append(sSql);
            for (int i = 0; i < table.Rows.Count; i++)
            {
                _drCur = table.Rows[i];
                oneRow.Clear();
                GVar.Db.InsertAppendN(oneRow, _drCur["code"]);
                GVar.Db.InsertAppendN(oneRow, 1);
                GVar.Db.InsertAppendN(oneRow, _drCur["buyprice_temp"]);
                GVar.Db.InsertAppendN(oneRow, _drCur["saleprice_temp"]);
                GVar.Db.InsertAppendN(oneRow, 1);
                oneRow.Append(")");

                // Sent when the statement passes SQL_MAX_PACKET before this group is appended, and
                // restarted with the prefix so the current group opens the next statement.
                if (fullSql.Length > SQL_MAX_PACKET)
                {
                    if (fullSql.ToString() != sSql)
                    {
                        if (GVar.Db.ExecuteNonQuery(fullSql.ToString()) <= 0)
                        {
                            return false;
                        }
                        fullSql.Clear();
                        fullSql.Append(sSql);
                    }
                }
                else if (i > 0)
                {
                    fullSql.Append(", (");
                }
                fullSql.Append(oneRow.ToString());
            }
            if (GVar.Db.ExecuteNonQuery(fullSql.ToString()) <= 0)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Profduct DataTruncate

        /// <summary>
        /// Each table is deleted only when IsExistRow reports rows in it. The rows with code 1 in
        /// product_m and mft_process_m, and with pcode 1 in product_d, are kept.
        /// </summary>
        private void DeleteProdTotal()
        {
            // Foreign key checks are turned off so the deletes can run in any order across linked
            // tables. DELETE is used, not TRUNCATE, as TRUNCATE would commit DataImport's
            // transaction. The silent calls do not report failure, so a failed step does not
            // stop the rest, and checks are switched back on at the end only if this method runs
            // through.
            GVar.Db.ExecuteNonQuerySilent("SET FOREIGN_KEY_CHECKS = 0");

            // buy
            if (GVar.Db.IsExistRow("buy_d_set"))
            {
                // Purchase tables are cleared unconditionally.
                GVar.Db.ExecuteNonQuerySilent("DELETE FROM buy_d_set");
            }
            if (GVar.Db.IsExistRow("buy_m"))
            {
                GVar.Db.ExecuteNonQuerySilent("DELETE FROM buy_m");
            }
            if (GVar.Db.IsExistRow("buy_d"))
            {
                GVar.Db.ExecuteNonQuerySilent("DELETE FROM buy_d");
            }
            if (GVar.Db.IsExistRow("buy_log"))
            {
                GVar.Db.ExecuteNonQuerySilent("DELETE FROM buy_log");
            }

            // jeojopro 부가장부의 경우는 활용하지 않으면, 데이터를 없애지 않는다.
            if (GVar.ConfigDB.AddonJejoPro)
            {
                // These production tables are cleared only when the AddonJejoPro setting is on.
                if (GVar.Db.IsExistRow("makejobpath_d"))
                {
                    GVar.Db.ExecuteNonQuerySilent("DELETE FROM makejobpath_d");
                }
                if (GVar.Db.IsExistRow("makejobpath_m"))
                {
                    GVar.Db.ExecuteNonQuerySilent("DELETE FROM makejobpath_m");
                }
                if (GVar.Db.IsExistRow("bomlist"))
                {
                    GVar.Db.ExecuteNonQuerySilent("DELETE FROM bomlist");
                }

                if (GVar.Db.IsExistRow("bomlist_yeo"))
                {
                    GVar.Db.ExecuteNonQuerySilent("DELETE FROM bomlist_yeo");
                }
                if (GVar.Db.IsExistRow("mft_process_d"))
                {
                    GVar.Db.ExecuteNonQuerySilent("DELETE FROM mft_process_d");
                }
                if (GVar.Db.IsExistRow("mft_process_m"))
                {
                    // The process master keeps its row with code 1, and every other row is
                    // removed.
                    GVar.Db.ExecuteNonQuerySilent("DELETE FROM mft_process_m WHERE code <> 1");
                }
            }

            // product
            if (GVar.Db.IsExistRow("product_d", "pcode <> 1"))
            {
                // Keeping pcode 1 in product_d matches the product_m row kept below, and
                // DataImport_Det skips code 1, so that product's detail row is not added twice.
                GVar.Db.ExecuteNonQuerySilent("DELETE FROM product_d WHERE pcode <> 1 ");
            }
            if (GVar.Db.IsExistRow("product_m", "code <> 1"))
            {
                GVar.Db.ExecuteNonQuerySilent("DELETE FROM product_m WHERE code <> 1");
            }
            if (GVar.Db.IsExistRow("product_loadplace"))
            {
                GVar.Db.ExecuteNonQuerySilent("DELETE FROM product_loadplace");
            }
            if (GVar.Db.IsExistRow("product_buy"))
            {
                GVar.Db.ExecuteNonQuerySilent("DELETE FROM product_buy");
            }
            if (GVar.Db.IsExistRow("product_set"))
            {
                GVar.Db.ExecuteNonQuerySilent("DELETE FROM product_set");
            }

            // Turns foreign key checks back on for this session once every delete has been issued.
            GVar.Db.ExecuteNonQuerySilent("SET FOREIGN_KEY_CHECKS = 1");
        }
        #endregion

        #region Internal Class

        /// <summary>
        /// One log entry. The row and column are stored as text so that the plain entries can leave
        /// them empty. A non-empty row marks an entry that ExcelCellSelection can jump from.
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
                // Entries with a row print as "[time] 5, Price : message". Entries without a row
                // print as "[time] message". CopyLog and SaveLog use this form.
                string excelCellPos = logExcelRow.Equals(string.Empty) ? string.Empty
                    : logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + excelCellPos + logMessage;
            }
        }

        /// <summary>
        /// Tag placed on each field combo box: label is the text of the box's caption label, and
        /// field is the product_m column it fills.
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
        /// Chooses the message format in the typed AddLog. DUPLICATION is used for blank product
        /// codes and DATA for values that would not convert.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            GAP
        }

        #endregion

        #endregion
    }
}
