/*
 * Imports up to ten price tiers per product from an Excel sheet into multi_price, for the buying
 * or selling side and for the chosen branches. InitExcelSheet lists the workbook's sheets,
 * LoadExcelSheet shows one in dataGridExcel, and FillComboBoxItems maps each field combo to a
 * column, preselecting a header equal to its label. The import button checks the controls and asks
 * for confirmation. IsValidDataType then walks the From..To rows, finds each product and hands
 * every mapped tier to SaveMultiPrice, which updates or inserts one row per branch. IsValidRange
 * sets the row range, LoadDataTable builds the save buffer first, and m_ocode holds the branch
 * codes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data.OleDb;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using MjLib;
using J3Main.Modules;
using MjWpfForms;
using MjWpfControls;
using System.Data;
using Convert = System.Convert;
using DbObject = J3Main.DbObject;
using DevExpress.Xpf.Editors;

namespace J3Main
{
    /// <summary>
    /// MultiPriceImportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MultiPriceImportUC : MdiChildCommon
    {
        #region 변수
        /// <summary>
        /// Per-form user settings. InitControls restores the cmbProdCmpType and cmbBizType indexes
        /// from it, the two SelectionChanged handlers write them back, and it is handed to
        /// LoadedCommon and ClosingCommon.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings looked up by the form config's ID and applied to dataGridExcel by
        /// InitDataGrid, so m_cfgForm must exist before this is read.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Counter handed out by NewMaster: it starts at 1 when zero or below and grows by one per
        /// call. LoadMaster resets it to 0.
        /// </summary>
        public int MasterIndex { get; private set; }

        /// <summary>
        /// Table name used by LoadMaster's query. Being readonly, it can only be set in the
        /// constructor, which sets it to "multi_price".
        /// </summary>
        private readonly string TABLE_NAME;

        /// <summary>
        /// Table helper built on GVar.Db that supplies GetNewRow, InsertRow, UpdateRow and
        /// UpdateProductDetTable_TotalOffice for the save path. NewMaster replaces it with a fresh
        /// instance.
        /// </summary>
        private J3Main.DbObject.MultpriceTable m_dbObject;

        /// <summary>
        /// Table loaded by LoadMaster; MakeDataTable and NewMaster add rows to it, so both need
        /// LoadMaster to have run first.
        /// </summary>
        private DataTable m_dtImport;
        /// <summary>
        /// Last row created by NewMaster. LoadMaster clears it before disposing m_dtImport so that
        /// no stale row of the old table is kept.
        /// </summary>
        private DataRow m_dtRowMst;
        /// <summary>
        /// One-row buffer for the save path. LoadDataTable rebuilds it at the start of every import
        /// run, AssignData clears and refills it for each branch and tier, and DbInsert or DbUpdate
        /// sends its Rows[0].
        /// </summary>
        private DataTable m_dtTable_Save;

        /// <summary>
        /// First and last sheet rows to import, both 1-based and inclusive, set by IsValidRange.
        /// The import loop turns them into zero-based grid rows, so From 3 and To 7 walk grid rows
        /// 2 to 6.
        /// </summary>
        private int m_fromIndex;
        private int m_toIndex;

        /// <summary>
        /// Buying or selling side, set by cmbBizType_SelectionChanged. IsValidDataType uses it to
        /// pick the progress text and NewMaster writes it into the biztype column.
        /// </summary>
        private BizMode m_bizMode;
        /// <summary>
        /// Branch codes as strings, each later parsed with int.Parse in SaveMultiPrice.
        /// cmboffice_PopupClosed rebuilds it, and SaveMultiPrice fills it from the current branch
        /// selection only while it is still null.
        /// </summary>
        public string[] m_ocode;

        /// <summary>
        /// Address of the help page that btnHelp_Click opens in the browser; the query string ends
        /// in an empty search term.
        /// </summary>
        private string m_helpAddr = "http://support.example/html/customerfaq.php?uid=201&pg=1&SearchMsw1=";
        #endregion

        public MultiPriceImportUC()
        {
            // The XAML controls must exist before anything below touches them.
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The grid settings are keyed by the form config's ID, so m_cfgForm must be assigned
            // on the line before this one.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            TABLE_NAME = "multi_price";
            // The table helper shares the application's database connection object.
            m_dbObject = new J3Main.DbObject.MultpriceTable(GVar.Db);


        }

        #region 이벤트

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls fails only when LoadedCommon refuses the form. In that case the window
            // is closed at once, before the user can use it.
            if (!InitControls())
            {
                Close();
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The form's settings object is passed to ClosingCommon when the panel closes.
            ClosingCommon(m_cfgForm);
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 and F5 act as the Open and Refresh buttons, but only with no modifier keys held.
            // Marking the event handled keeps the key from reaching the focused control.
            switch (e.Key)
            {
                case Key.F2:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnOpen);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnRefresh);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // The sheet list and grid are refreshed only when a file was really chosen. Cancelling
            // the dialog therefore leaves the current grid as it is.
            if (OpenFile()) ControlsUtil.PerformClick(btnRefresh);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Refresh works in two steps: list the sheets, then load the selected one. A failure
            // in either step calls ResetControls, and the cursor is restored on every exit path.
            this.Cursor = Cursors.Wait;
            if (!InitExcelSheet())
            {
                ResetControls();
                this.Cursor = Cursors.Arrow;
                return;
            }
            if (!LoadExcelSheet()) ResetControls();
            this.Cursor = Cursors.Arrow;
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help address through the browser executable named here.
            Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            // IsValidControl checks the file, the row range, the tier mapping and the branch
            // selection, and shows its own message on the first failure.
            if (!IsValidControl())
            {
                this.Cursor = Cursors.Arrow;
                return;
            }
            // The confirm text gets From, To and the row count; for example, From 3 and To 7 gives
            // 7 - 3 + 1 = 5 rows.
            if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1)) != MessageBoxResult.Yes)
            {
                this.Cursor = Cursors.Arrow;
                return;
            }

            // The start message is two resource strings joined with " 및 ".
            AddLog(J3Main.Properties.Resources.Str04390 + " 및 " + J3Main.Properties.Resources.Str04476);


            // A false result means the import stopped part way through; rows before the stopping
            // row have already been saved.
            if (!IsValidExcelData())
            {
                this.Cursor = Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04388);// 엑셀파일 정합성 검사완료
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }
            else
            {
                // The cursor is reset on both outcomes, because IsValidDataType closes its
                // progress dialog itself.
                this.Cursor = Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04388 + " 및 " + J3Main.Properties.Resources.Str04386);   // 문제없이 완료되었습니다.
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Same as closing the panel, so MdiChildCommon_Closing still runs.
            Close();
        }

        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in an empty path box opens the file dialog. With a path present, MyMoveFocus
            // decides whether the key moves the focus on, and only then is the key marked handled.
            if (txtPath.Text == string.Empty && e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnOpen);
            }
            if (txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e, true))
            {
                e.Handled = true;
            }
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            // The browse button just reuses the Open button's handler.
            ControlsUtil.PerformClick(btnOpen);
        }

        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty on the first selection, which InitExcelSheet sets itself;
            // btnRefresh loads the sheet in that case, so skipping here avoids loading it twice.
            if (e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null) return;
            // A failed load of a sheet the user switched to clears the whole form, path included,
            // through ResetControls.
            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // From and To can only be edited while the range box is ticked. IsValidRange reads
            // them only in that state and otherwise takes the full sheet.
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

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // The buttons act on the whole log (true); the context menu and the keyboard shortcuts
            // act only on the selected entries (false).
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

        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            // Keyboard commands for the log list: Enter jumps to the grid cell of the selected
            // entry, Ctrl+A, Ctrl+C and Ctrl+S select, copy and save, and Delete removes the
            // selected entries after a confirmation.
            switch (e.Key)
            {
                case Key.Return:
                    // SelectedItem is the focused log entry. ExcelCellSelection ignores entries
                    // that carry no row number, such as the plain messages from AddLog(string).
                    ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
                    break;

                case Key.A:
                    // In Listview, Ctrl + A == SelectAll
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
            // The clicked element's DataContext is the log entry under the mouse. Clicks on empty
            // list space carry no ListViewLog and are ignored.
            var item = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if (item != null)
            {
                ExcelCellSelection(item);
            }
        }

        private void mnuCopy_Click(object sender, RoutedEventArgs e)
        {
            // Menu items act on the selection only, the same as the keyboard shortcuts.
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
            // Same as Ctrl+A in the list.
            listViewLog.SelectAll();
        }

        #endregion

        #region 함수

        private bool InitControls()
        {

            // LoadedCommon runs first; when it returns false, the loaded handler closes the window
            // without setting anything else up.
            if (!LoadedCommon(m_cfgForm)) return false;
            InitDataGrid();
            // InitComboBox must run before GetMultiPriceName. It copies the default tier label
            // texts into the combo tags before the labels are renamed.
            InitComboBox();
            // The saved index defaults to "0" when no value is stored. The value read is passed to
            // int.Parse, so a stored value that is not a number throws here.
            cmbProdCmpType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbProdCmpType", "0"));
            // Changing this index raises cmbBizType_SelectionChanged, which also reloads the tier
            // labels and stores the index again.
            cmbBizType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbBizType", "0"));

            // Called here too because restoring the same index raises no SelectionChanged, and the
            // labels would otherwise keep their default texts.
            GetMultiPriceName();

            // The last imported file path is restored; MultiPriceImport_ContentRendered then
            // refreshes the sheet list for it when the text is not empty.
            if (Properties.Settings.Default.ImportExcelPath_MultiPrice != string.Empty)
            {
                txtPath.Text = Properties.Settings.Default.ImportExcelPath_MultiPrice;
            }
            return true;
        }

        private void InitDataGrid()
        {
            // dataGridExcel gets the shared grid style in VIEW mode with no custom summary.
            dataGridExcel.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
        }

        /// <summary>
        /// Reads the tier names for the current side and hands them to the ten tier labels by row
        /// position.
        /// </summary>
        private void GetMultiPriceName()
        {
            DataTable MultiPriceNameData;
            string sql = GetSqlMutilPriceName();

            // The rows come back ordered by seq, and names that are empty already carry the '다중단가'
            // plus seq default from the query.
            MultiPriceNameData = GVar.Db.GetDataTable(sql, true);

            // Labels are given by position in the result ordered by seq, not by the seq value
            // itself, so if a seq is missing, every later label moves up one slot.
            for (int i = 1; i <= 10; i++)
            {
                DataRow tempRow = null;
                // Slots past the end of the result pass null, and SetLabel then resets all ten
                // labels. For example, with 4 rows, slots 1 to 4 get their names, slot 5 resets
                // every label, and the pass ends with all ten defaults. Only a result with ten or
                // more rows leaves the names shown.
                if (MultiPriceNameData.Rows.Count >= i)
                {
                    tempRow = MultiPriceNameData.Rows[i - 1];
                }
                else
                {
                    tempRow = null;
                }

                SetLabel(tempRow, i);
            }
        }

        /// <summary>
        /// Sets one tier label from the row's pricename column, or all ten labels to their resource
        /// defaults when the row is null. _layer values outside 1 to 10 change nothing.
        /// </summary>
        private void SetLabel(DataRow _label, int _layer)
        {
            // One missing row resets all ten labels to the defaults, so a name set by an earlier
            // slot in this pass is overwritten.
            if (_label == null)
            {
                lblMultiPrice1.Content = J3Main.Properties.Resources.Str02967;
                lblMultiPrice2.Content = J3Main.Properties.Resources.Str02976;
                lblMultiPrice3.Content = J3Main.Properties.Resources.Str02977;
                lblMultiPrice4.Content = J3Main.Properties.Resources.Str02978;
                lblMultiPrice5.Content = J3Main.Properties.Resources.Str02980;
                lblMultiPrice6.Content = J3Main.Properties.Resources.Str02979;
                lblMultiPrice7.Content = J3Main.Properties.Resources.Str02983;
                lblMultiPrice8.Content = J3Main.Properties.Resources.Str02982;
                lblMultiPrice9.Content = J3Main.Properties.Resources.Str02981;
                lblMultiPrice10.Content = J3Main.Properties.Resources.Str02984;

                return;
            }

            // The slot number picks the label; the database seq value is not consulted here.
            switch (_layer)
            {
                default:
                    return;

                case 1:
                    lblMultiPrice1.Content = _label["pricename"].ToString();
                    break;

                case 2:
                    lblMultiPrice2.Content = _label["pricename"].ToString();
                    break;

                case 3:
                    lblMultiPrice3.Content = _label["pricename"].ToString();
                    break;

                case 4:
                    lblMultiPrice4.Content = _label["pricename"].ToString();
                    break;

                case 5:
                    lblMultiPrice5.Content = _label["pricename"].ToString();
                    break;

                case 6:
                    lblMultiPrice6.Content = _label["pricename"].ToString();
                    break;

                case 7:
                    lblMultiPrice7.Content = _label["pricename"].ToString();
                    break;

                case 8:
                    lblMultiPrice8.Content = _label["pricename"].ToString();
                    break;

                case 9:
                    lblMultiPrice9.Content = _label["pricename"].ToString();
                    break;

                case 10:
                    lblMultiPrice10.Content = _label["pricename"].ToString();
                    break;
            }
        }

        /// <summary>
        /// Builds the query that returns seq and a display name for every tier of the side chosen
        /// in cmbBizType.
        /// </summary>
        private string GetSqlMutilPriceName()
        {
            string strQuery = string.Empty;
            strQuery = "";
            strQuery += " select seq, ";
            // An empty price name is shown as '다중단가' followed by its seq number, for example seq 3
            // gives '다중단가3'.
            strQuery += " CASE pricename WHEN '' THEN CONCAT('다중단가', CAST(seq AS CHAR)) ELSE pricename END AS pricename ";
            // Each row of multi_price_name is keyed by biztype and seq.
            strQuery += " from multi_price_name ";
            strQuery += " where ";
            // The price names are kept per side; the combo index (0 buying, 1 selling) is used
            // directly as biztype.
            strQuery += " biztype = " + cmbBizType.SelectedIndex.ToString();
            strQuery += " order by seq asc ";

            return strQuery;
        }

        /// <summary>
        /// Fills the branch combo and sets the tag of every field combo. Any exception is shown to
        /// the user and makes the method return false; InitControls does not check that result.
        /// </summary>
        private bool InitComboBox()
        {
            try
            {
                // The branch list comes from GetOffice and gets an "all" item added at the top by
                // FillComboBoxUtil.
                FillComboBoxUtil.Fill(cmboffice, GetOffice(), FillComboBoxUtil.TopItemType.ALL);

                // 다중단가 생성 사업장 셋팅
                string ofdec1 = string.Empty;
                // The same office query is run again here to get a plain table for the
                // preselection step.
                DataTable ofdt = GetOfficeTable();
                if (ofdt.Rows.Count > 0)
                {
                    // ofdec1 is always empty here, so a1 holds one empty string and no branch is
                    // preselected.
                    string[] a1 = ofdec1.Split(',');
                    // Clone copies only the columns (code, name), so ofcdt starts empty and holds
                    // just the offices whose code is in a1.
                    DataTable ofcdt = ofdt.Clone();

                    for (int i = 0; i < ofdt.Rows.Count; i++)
                    {
                        for (int j = 0; j < a1.Length; j++)
                        {
                            // Codes are compared as text, so "7" matches only the list entry "7"
                            // and not "07".
                            if (ofdt.Rows[i]["code"].ToString() == a1[j].ToString())
                            {
                                ofcdt.Rows.Add(ofdt.Rows[i]["code"].ToString(), ofdt.Rows[i]["name"].ToString());
                            }
                        }
                    }

                    // The matching codes become a list of Int64 values assigned as EditValue. With
                    // no matches, the list is empty and the combo starts with no branch chosen.
                    List<long> items = ofcdt.AsEnumerable().Select(r => Convert.ToInt64(r["code"])).ToList();
                    cmboffice.EditValue = items;
                }

                // Each tag holds the label text that SelectComboBoxItem matches against the sheet
                // header, so headers that equal a label are mapped automatically. The tier tags
                // read the labels before GetMultiPriceName renames them.
                cmboffice.Tag = new ComboBoxTag(lbloffice.Content.ToString(), "ocode");
                // In this class the field part of a tag is read only by IsValidEtcData, which
                // compares it with "hidden"; no tag set here uses that value.
                cmbPcode.Tag = new ComboBoxTag(lblPcode.Content.ToString(), "pcode");
                cmbPname.Tag = new ComboBoxTag(lblPname.Content.ToString(), "pname");
                cmbCode2.Tag = new ComboBoxTag(lblCode2.Content.ToString(), "pname");
                cmbPnorm.Tag = new ComboBoxTag(lblPnorm.Content.ToString(), "pname");
                cmbPce_bcode1.Tag = new ComboBoxTag(lblPce_bcode1.Content.ToString(), "bcode");
                // Tier tags are matched against sheet headers by SelectComboBoxItem and shown as
                // the label in typed log entries.
                cmbMultiPrice1.Tag = new ComboBoxTag(lblMultiPrice1.Content.ToString(), "price_name1");
                cmbMultiPrice2.Tag = new ComboBoxTag(lblMultiPrice2.Content.ToString(), "price_name2");
                cmbMultiPrice3.Tag = new ComboBoxTag(lblMultiPrice3.Content.ToString(), "price_name3");
                cmbMultiPrice4.Tag = new ComboBoxTag(lblMultiPrice4.Content.ToString(), "price_name4");
                cmbMultiPrice5.Tag = new ComboBoxTag(lblMultiPrice5.Content.ToString(), "price_name5");
                cmbMultiPrice6.Tag = new ComboBoxTag(lblMultiPrice6.Content.ToString(), "price_name6");
                cmbMultiPrice7.Tag = new ComboBoxTag(lblMultiPrice7.Content.ToString(), "price_name7");
                cmbMultiPrice8.Tag = new ComboBoxTag(lblMultiPrice8.Content.ToString(), "price_name8");
                cmbMultiPrice9.Tag = new ComboBoxTag(lblMultiPrice9.Content.ToString(), "price_name9");
                cmbMultiPrice10.Tag = new ComboBoxTag(lblMultiPrice10.Content.ToString(), "price_name10");
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the branch query plus the value and display column names for FillComboBoxUtil.
        /// Offices with hidden set are left out.
        /// </summary>
        private FillComboBoxUtil.FillComboBoxData GetOffice()
        {
            string strQuery = string.Empty;
            FillComboBoxUtil.FillComboBoxData fd = new FillComboBoxUtil.FillComboBoxData();

            // Aliasing CODE as code keeps column 0 as the office code, which cmboffice_PopupClosed
            // and SaveMultiPrice read by position.
            strQuery = " SELECT CODE AS code , comp_name AS name FROM offices ";
            strQuery += "  WHERE hidden = 0 ";

            fd.FullSql = strQuery;
            fd.ValueField = "code";
            fd.DisplayField = "name";

            return fd;
        }

        /// <summary>
        /// Runs the same query as GetOffice and returns the rows directly.
        /// </summary>
        public DataTable GetOfficeTable()
        {
            string strQuery = string.Empty;

            strQuery = " SELECT CODE AS code , comp_name AS name FROM offices ";
            strQuery += "  WHERE hidden = 0 ";

            DataTable OfficeData = GVar.Db.GetDataTable(strQuery, true);

            return OfficeData;
        }

        /// <summary>
        /// Asks for an Excel file, puts its path in txtPath and stores it in the application
        /// settings. It returns true only when a file that exists was chosen.
        /// </summary>
        private bool OpenFile()
        {
            string path = string.Empty;

            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                path = Properties.Settings.Default.ImportExcelPath_MultiPrice;

                // With no stored path, the dialog starts on the desktop.
                if (path == "")
                {
                    dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else
                {
                    // A stored path whose file no longer exists is cleared, so the dialog starts
                    // in its default folder.
                    if (File.Exists(path)) dlg.InitialDirectory = Path.GetDirectoryName(path);
                    else
                    {
                        Properties.Settings.Default.ImportExcelPath_MultiPrice = string.Empty;
                        Properties.Settings.Default.Save();
                    }
                }

                // Only .xls, .xlsx and .xlsm files are offered; .xls is the default extension.
                dlg.DefaultExt = ".xls";
                dlg.Filter = "Excel file|*.xls;*.xlsx;*.xlsm";

                bool? result = dlg.ShowDialog();
                // ShowDialog returns false or null when the dialog is cancelled, and both cases
                // end here.
                if (result == false || result == null) return false;

                // The path is checked again after the dialog before it is used.
                if (!File.Exists(dlg.FileName))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04393);   // 선택한 파일이 존재하지 않습니다.
                    return false;
                }

                txtPath.Text = dlg.FileName;

                // The condition holds whenever the path text is not empty, and then the path is
                // saved for the next session.
                if (txtPath.Text != "" || txtPath.Text != string.Empty)
                {
                    Properties.Settings.Default.ImportExcelPath_MultiPrice = txtPath.Text;
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                // Any failure shows its message and clears the form through ResetControls.
                MsgBox.ShowInformation(ex.Message, "");
                ResetControls();
                return false;
            }

            return true;
        }

        private void ResetControls()
        {
            // Clears the path, the sheet list, the grid and every field combo's item list,
            // refreshes the row count to match, and logs a message.
            txtPath.Text = string.Empty;
            cmbSheet.Items.Clear();
            dataGridExcel.ItemsSource = null;

            // FindVisualChildren walks the visual tree under fieldComboBoxes, so every MjComboBox
            // placed there is cleared, tier combos included.
            foreach (MjComboBox cmb in J3Main.Modules.ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                cmb.ItemsSource = null;
            }

            // With ItemsSource null the grid shows no rows, so the count shown is rebuilt from it.
            RefreshDataCount();
            AddLog(J3Main.Properties.Resources.Str04387);
        }

        /// <summary>
        /// Formats an ACE OLE DB connection string for Excel 12.0 with txtPath.Text as the data
        /// source.
        /// </summary>
        private string SetConnectString(string _path)
        {
            return string.Format("Provider=Microsoft.ACE.OLEDB.12.0; Extended Properties = Excel 12.0;Data Source = {0};", txtPath.Text);
        }

        private bool InitExcelSheet()
        {
            // Fills cmbSheet with the workbook's usable sheets, keyed by their raw OLE DB table
            // names. It returns false when the path is missing, no schema is returned or an error
            // occurs.
            try
            {
                // An empty or missing path stops here with a message that names the path.
                if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04392 + " " + txtPath.Text);
                    return false;
                }

                // The connection string comes from GMod.GetExcelConnectString for the current
                // path.
                OleDbConnection conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text));
                conn.Open();

                // The Tables schema lists each worksheet, named with a trailing '$', as well as
                // the workbook's named ranges.
                DataTable sheetRecords = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (sheetRecords == null)
                {
                    conn.Close();
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04391);
                    return false;
                }
                // Old entries are removed before the new list is built; each item is a
                // KeyValuePair whose Key is the query name and whose Value is shown.
                cmbSheet.Items.Clear();
                cmbSheet.DisplayMemberPath = "Value";
                cmbSheet.SelectedValuePath = "Key";
                List<KeyValuePair<string, string>> datatablelist = new List<KeyValuePair<string, string>>();
                for (int i = 0; i < sheetRecords.Rows.Count; i++)
                {
                    var sheetname = sheetRecords.Rows[i]["TABLE_NAME"].ToString();
                    // Splitting on '$' separates the sheet part from a range part. For example,
                    // "Sheet1$" gives "Sheet1" and "", and "Sheet1$_FilterDatabase" gives "Sheet1"
                    // and "_FilterDatabase". A quoted name like "'My Sheet$'" gives "'My Sheet"
                    // and "'".
                    string[] check = sheetname.Split('$');

                    // The OLE DB schema also lists named ranges such as the filter range and print
                    // titles, and these are not real sheets.
                    if (check.Length > 1 && (check[1].Contains("FilterDatabase") || check[1].Contains("Print_Titles")))
                        continue;

                    // Names whose sheet part itself names a validation list source, filter range
                    // or print titles are skipped too; the last two checks ignore case.
                    if (check[0].Contains("DvListSource1") || check[0].ToUpper().Contains("FILTERDATABASE") || check[0].ToUpper().Contains("PRINT_TITLES")) continue;

                    // Each candidate sheet is queried once only to learn whether it has any rows.
                    OleDbCommand query = new OleDbCommand("SELECT * FROM [" + sheetRecords.Rows[i]["TABLE_NAME"].ToString() + "]", conn);

                    // Sheets with no rows are left out of the sheet list.
                    if (!query.ExecuteReader().HasRows)
                        continue;

                    // The key is the raw table name used in the query; the value shown has its
                    // quotes removed and is trimmed.
                    cmbSheet.Items.Add(new KeyValuePair<string, string>(sheetRecords.Rows[i]["TABLE_NAME"].ToString(), check[0].Replace("'", "").Trim()));
                }

                // This selection raises SelectionChanged with no removed items, so the handler
                // skips it and btnRefresh loads the sheet.
                cmbSheet.SelectedIndex = 0;
                // The connection is closed only on the success path and the null-schema path.
                conn.Close();
            }
            catch (InvalidOperationException)
            {
                GVar.SetUpAccessDataBaseX64();
                return false;
            }
            catch (Exception ex)
            {
                // Any other error is shown to the user and the refresh stops.
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the selected sheet into a new DataTable, shows it in the grid, updates the row
        /// count, rebuilds the field combos and logs the sheet name. It returns false when no file
        /// or sheet is ready or when reading fails.
        /// </summary>
        private bool LoadExcelSheet()
        {
            try
            {

                // IsValidExcelFile shows its own message when the file or sheet is missing.
                if (!IsValidExcelFile()) return false;

                DataTable table = new DataTable();
                // The using block closes the connection even when Fill throws.
                using (OleDbConnection conn = new OleDbConnection(GMod.GetExcelConnectString(txtPath.Text)))
                {
                    conn.Open();

                    OleDbDataAdapter ad = new OleDbDataAdapter();
                    // SelectedValue is the item's Key because SelectedValuePath is "Key", so the
                    // raw OLE DB table name, with any quotes and '$', goes into the brackets.
                    OleDbCommand query = new OleDbCommand("SELECT * FROM [" + cmbSheet.SelectedValue.ToString() + "]", conn);

                    ad.SelectCommand = query;

                    // Fill creates one column per sheet column and one row per data row.
                    ad.Fill(table);
                }

                // The grid builds its columns from the table, and the header captions then feed
                // FillComboBoxItems.
                dataGridExcel.ItemsSource = table;

                RefreshDataCount();
                // Combos are rebuilt after every load, so mappings chosen for the previous sheet
                // are replaced by fresh header matches.
                FillComboBoxItems();

                // The shown name, the Value without quotes, goes into the Str04399 log format.
                string sheetName = string.Format(J3Main.Properties.Resources.Str04399, ((KeyValuePair<string, string>)cmbSheet.SelectedItem).Value.ToString());
                AddLog(sheetName);
            }

            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes every column in which all cells are empty strings. For example, with columns A
        /// ("x", ""), B ("", "") and C ("", "y"), only B is dropped. A table with no rows keeps all
        /// its columns, because the inner loop never runs and the flag stays true.
        /// </summary>
        private void EmptyColumnDel(DataTable dt)
        {
            bool allColumnIsEmptyFlag;

            for (int j = 0; j < dt.Columns.Count; j++)
            {
                allColumnIsEmptyFlag = true;

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    allColumnIsEmptyFlag = false;
                    // The flag works the other way from its name: it is true when the column has a
                    // non-empty cell, and a column is removed only when every cell is empty.
                    if (dt.Rows[i][j].ToString() != "")
                    {
                        allColumnIsEmptyFlag = true;
                        break;
                    }
                }

                if (!allColumnIsEmptyFlag)
                {
                    dt.Columns.RemoveAt(j);
                    // After a removal the next column takes index j, so j is stepped back so that
                    // it is checked.
                    j--;    //한 컬럼이 삭제되면 컬럼위치가 한자리 이동, j--
                }
            }
        }

        private void RefreshDataCount()
        {
            // The handler can run before the grid exists, so a null grid is skipped.
            if (dataGridExcel == null) return;

            // The "#,##0" format adds group separators, so 1234 rows show as "1,234".
            txtDataCnt.Text = dataGridExcel.VisibleRowCount.ToString("#,##0");
        }

        /// <summary>
        /// Builds one list of header captions and gives it to every tagged field combo. Each combo
        /// is then set to the column whose header equals its label, or to "*".
        /// </summary>
        private void FillComboBoxItems()
        {
            List<string> item = new List<string>();
            item.Add("*");
            // Starts at 1 because item 0 is "*", which means unmapped, and so combo indexes match
            // grid column indexes.
            for (int i = 1; i < dataGridExcel.Columns.Count; i++)
            {
                // The grid's column 0 never appears in this list, because the loop starts at 1.
                item.Add(dataGridExcel.Columns[i].HeaderCaption.ToString());
            }

            foreach (MjComboBox cmb in J3Main.Modules.ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                // Combos with no tag keep their current items.
                if (cmb.Tag != null)
                {
                    // All tagged combos share this one list instance.
                    cmb.ItemsSource = item;
                    SelectComboBoxItem(cmb);
                }
            }
        }

        /// <summary>
        /// Selects the first item that equals the combo's tag label, falling back to index 0 ("*").
        /// For example, a header "Price1" does not match the label "price1", because the string
        /// comparison is exact and case-sensitive.
        /// </summary>
        private void SelectComboBoxItem(ComboBox _cmb)
        {
            if (_cmb == null || _cmb.Tag == null) return;

            for (int i = 0; i < _cmb.Items.Count; i++)
            {
                // Exact match of the header with the label; if none matches, the combo falls back
                // to "*".
                if (_cmb.Items[i].Equals(((ComboBoxTag)_cmb.Tag).label))
                {
                    _cmb.SelectedIndex = i;
                    return;
                }
            }
            _cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// Adds a plain, timestamped message to the log and scrolls to it. Its position fields are
        /// empty, so ToString prints no position and ExcelCellSelection ignores the entry.
        /// </summary>
        private void AddLog(string _message)
        {
            try
            {
                ListViewLog log = new ListViewLog()
                {
                    logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    logMessage = _message,
                    logExcelRow = string.Empty,
                    logExcelColumn = string.Empty,
                    logHeaderCaption = string.Empty,
                    logComboBoxLabel = string.Empty
                };

                listViewLog.Items.Add(log);
                // Scrolling to the last item keeps the newest message in view.
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Adds a log entry for a typed import error at zero-based sheet row _rowIndex. DUPLICATION
        /// and TYPE_CASTING read the combo's tag label, so they need a non-null _cmb with a
        /// ComboBoxTag. DATA uses another text when _cmb is null and appends _msg on a new line.
        /// </summary>
        private void AddLog(ImportErrorType _type, int _rowIndex, MjComboBox _cmb = null, string _msg = "")
        {
            try
            {
                string message = string.Empty;
                switch (_type)
                {
                    case ImportErrorType.DUPLICATION:
                        message = string.Format(J3Main.Properties.Resources.Str04519, ((ComboBoxTag)_cmb.Tag).label);
                        break;

                    case ImportErrorType.DATA:
                        if (_cmb != null)
                            message = string.Format(J3Main.Properties.Resources.Str04396, ((ComboBoxTag)_cmb.Tag).label);
                        else
                            message = J3Main.Properties.Resources.Str04494;
                        if (!string.IsNullOrEmpty(_msg))
                        {
                            message += string.Format("\n{0}", _msg);
                        }
                        break;

                    case ImportErrorType.TYPE_CASTING:
                        message = string.Format(J3Main.Properties.Resources.Str04400, ((ComboBoxTag)_cmb.Tag).label);
                        break;

                    case ImportErrorType.DB_UPDATE:
                        message = J3Main.Properties.Resources.Str04427;
                        break;

                    case ImportErrorType.DB_INSERT:
                        message = J3Main.Properties.Resources.Str04397;
                        break;

                    case ImportErrorType.ETC:
                        message = _msg;
                        break;
                    case ImportErrorType.BELONGOFFICES:
                        message = J3Main.Properties.Resources.Str04523;
                        break;
                }

                // The row is stored 1-based; the column, header and label fields all take the
                // combo's tag label text.
                ListViewLog log = new ListViewLog()
                {
                    logDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    logMessage = message,
                    logExcelRow = (_rowIndex + 1).ToString(),
                    logExcelColumn = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label,
                    logHeaderCaption = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label,
                    logComboBoxLabel = _cmb == null ? string.Empty : ((ComboBoxTag)_cmb.Tag).label
                };

                listViewLog.Items.Add(log);
                listViewLog.ScrollIntoView(listViewLog.Items[listViewLog.Items.Count - 1]);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Copies one line per log entry, formatted by ListViewLog.ToString, to the clipboard.
        /// _isSelectAll picks between the whole log and the selected entries.
        /// </summary>
        private void CopyLog(bool _isSelectAll)
        {
            try
            {
                // An empty log leaves the clipboard untouched.
                if (listViewLog.Items.Count < 1) return;

                StringBuilder sb = new StringBuilder();

                if (_isSelectAll)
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

                // Clipboard.SetText replaces the clipboard's current text with the built lines.
                Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Writes the whole log or the selected entries to a text file the user picks, one ToString
        /// line per entry, in UTF-8.
        /// </summary>
        private void SaveLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) return;

                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                // The save dialog starts on the desktop and offers only .txt files.
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                dlg.Title = J3Main.Properties.Resources.Str04402;
                dlg.DefaultExt = ".txt";
                dlg.Filter = "Text (*.txt)|*.txt;";
                bool? result = dlg.ShowDialog();
                // Cancelling the dialog writes nothing.
                if (result == false || result == null) return;

                // The file is opened in append mode, so saving to an existing file adds to it
                // instead of replacing it.
                StreamWriter stream = new StreamWriter(dlg.FileName, true, System.Text.Encoding.UTF8);

                if (_isSelectAll)
                {
                    foreach (ListViewLog log in listViewLog.Items)
                    {
                        stream.WriteLine(log.ToString());
                    }
                }
                else
                {
                    foreach (ListViewLog log in listViewLog.SelectedItems)
                    {
                        stream.WriteLine(log.ToString());
                    }
                }

                // Close flushes the buffered lines to the file.
                stream.Close();
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Removes the whole log or the selected entries after a Yes/No question. An empty log
        /// returns before the question is shown.
        /// </summary>
        private void DeleteLog(bool _isSelectAll)
        {
            try
            {
                if (listViewLog.Items.Count < 1) return;

                // Str04404 asks about clearing everything and Str04405 about the selection; any
                // answer but Yes leaves the log unchanged.
                if (MsgBox.ShowYesNo(_isSelectAll ? J3Main.Properties.Resources.Str04404 : J3Main.Properties.Resources.Str04405) != MessageBoxResult.Yes) return;

                if (_isSelectAll)
                {
                    listViewLog.Items.Clear();
                }
                else
                {
                    // use ToArray() function to prevent 'Collection was modified' exception
                    foreach (var log in listViewLog.SelectedItems.Cast<object>().ToArray())
                    {
                        listViewLog.Items.Remove(log);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        /// <summary>
        /// Focuses the grid row named by a log entry, so the user can see the sheet row an error
        /// refers to. The stored row is 1-based, so an entry with row "5" sets FocusedRowHandle to
        /// 4.
        /// </summary>
        private void ExcelCellSelection(ListViewLog _log)
        {
            try
            {
                // get excel row index
                if (_log.logExcelRow == string.Empty) return;
                int rowIndex;
                // Rows that are not numbers end the jump with no change.
                if (!Int32.TryParse(_log.logExcelRow, out rowIndex)) return;

                // get excel column index
                int columnIndex;
                if (!Int32.TryParse(_log.logExcelColumn, out columnIndex)) columnIndex = 0;

                // check max index
                if (rowIndex > dataGridExcel.VisibleRowCount || columnIndex > dataGridExcel.Columns.Count) return;

                //DataGrid는 0부터 시작하기 때문에 하나 뺌
                dataGridExcel.View.FocusedRowHandle = Convert.ToInt32((rowIndex - 1));
                // The column index comes from the entry's column text, or 0 when that text is not
                // a number.
                dataGridExcel.CurrentColumn = dataGridExcel.Columns[columnIndex];
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
        }

        private bool IsValidControl()
        {
            // The checks run in this order and stop at the first failure. IsValidRange also sets
            // m_fromIndex and m_toIndex, which the confirm text and the import loop read
            // afterwards.
            if (!IsValidExcelFile()) return false;
            if (!IsValidRange()) return false;
            if (!IsValidCompareComboBox()) return false;
            if (!IsValidBaseComboBox()) return false;
            return true;
        }

        /// <summary>
        /// Checks that the path names an existing file and that a sheet is selected, showing a
        /// message for the first problem found.
        /// </summary>
        private bool IsValidExcelFile()
        {
            if (txtPath.Text == null || txtPath.Text == string.Empty || !File.Exists(txtPath.Text))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04392);   // 파일을 선택해주세요.
                return false;
            }
            if (cmbSheet == null || cmbSheet.SelectedItem == null)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04403);   // 시트가 선택되지 않았습니다.
                return false;
            }
            return true;
        }

        private bool IsValidRange()
        {
            // 값의 범위가 명시되지 않았으면 순번을 보고 사용
            if (!chkRange.IsChecked.HasValue || chkRange.IsChecked == false)
            {
                // Without a range, the whole sheet is imported: from row 1 to the grid's visible
                // row count.
                m_fromIndex = 1;
                m_toIndex = dataGridExcel.VisibleRowCount;
                return true;
            }
            else
            {
                // With the range box ticked, the From and To editors' values are cast to int.
                m_fromIndex = (int)txtFrom.Value;
                m_toIndex = (int)txtTo.Value;
            }

            // Both ends must lie in 1..row count and From may not exceed To. For example, with 50
            // rows, From 10 and To 60 fails the To check, and From 30 and To 20 fails the order
            // check.
            if (m_fromIndex < 1 || m_fromIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04406);   // From 의 값은 1 이상 엑셀 파일상의 행수 이하의 숫자로 입력해 주세요.
                return false;
            }
            if (m_toIndex < 1 || m_toIndex > dataGridExcel.VisibleRowCount)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04409);   // To 의 값은 1 이상 엑셀 파일상의 행수 이하의 숫자로 입력해 주세요.
                return false;
            }
            if (m_fromIndex > m_toIndex)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04410);   // From 값이 To 값보다 클 수 없습니다.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes when at least one of the ten tier combos is mapped to a column, that is, has an
        /// index other than 0 ("*"). The else-if chain stops at the first mapped tier.
        /// </summary>
        private bool IsValidCompareComboBox()
        {
            bool chkExcelItem = false;

            if (cmbMultiPrice1.SelectedIndex != 0)
            {
                chkExcelItem = true;
            }
            else if (cmbMultiPrice2.SelectedIndex != 0)
            {
                chkExcelItem = true;
            }
            else if (cmbMultiPrice3.SelectedIndex != 0)
            {
                chkExcelItem = true;
            }
            else if (cmbMultiPrice4.SelectedIndex != 0)
            {
                chkExcelItem = true;
            }
            else if (cmbMultiPrice5.SelectedIndex != 0)
            {
                chkExcelItem = true;
            }
            else if (cmbMultiPrice6.SelectedIndex != 0)
            {
                chkExcelItem = true;
            }
            else if (cmbMultiPrice7.SelectedIndex != 0)
            {
                chkExcelItem = true;
            }
            else if (cmbMultiPrice8.SelectedIndex != 0)
            {
                chkExcelItem = true;
            }
            else if (cmbMultiPrice9.SelectedIndex != 0)
            {
                chkExcelItem = true;
            }
            else if (cmbMultiPrice10.SelectedIndex != 0)
            {
                chkExcelItem = true;
            }
            else
            {
                chkExcelItem = false;
            }

            if (chkExcelItem == false)
            {
                // Shown when all ten tier combos are still on "*".
                MsgBox.ShowInformation("다중단가(1~10)중 하나 이상은 선택해야 합니다.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires at least one branch in cmboffice; SaveMultiPrice writes once per chosen branch.
        /// </summary>
        private bool IsValidBaseComboBox()
        {


            // SelectedItems is cast to an ObservableCollection; if nothing was ever selected and
            // that value is null, the cast result throws here.
            if (((ObservableCollection<object>)cmboffice.SelectedItems).Count == 0)
            {
                MsgBox.ShowInformation("사업장은 필수 입니다. 사업장을 선택해주십시오.");
                return false;
            }

            return true;
        }


        /// <summary>
        /// Runs the whole import; despite the name, IsValidDataType also writes the prices to the
        /// database.
        /// </summary>
        private bool IsValidExcelData()
        {
            // The result is just IsValidDataType's, which saves the rows as it goes.
            bool retValue = true;

            // 1) 데이터 타입 확인
            if (!IsValidDataType())
                retValue = false;

            return retValue;
        }

        private bool MakeDataTable()
        {
            // Adds one new row to m_dtImport per sheet row in the range, so From 3 and To 7 add 5
            // rows. m_dtImport must have been loaded by LoadMaster first.
            for (int i = m_fromIndex; i <= m_toIndex; i++)
            {
                m_dbObject.GetNewRow(m_dtImport);
            }

            return true;

        }

        private bool IsValidBaseData()
        {
            bool retValue = true;

            return retValue;
        }

        private bool IsValidCompareData()
        {
            bool retValue = true;

            MjComboBox Confirm = null;
            //신규 또는 변경인지 확인할 값
            List<string> duplication = new List<string>();

            // Walks the range with zero-based rows; a blank code or a repeat of an earlier code is
            // logged, while the first occurrence is kept. For codes "A", "B", "A", only the third
            // row is logged.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // Confirm is never assigned, so this method cannot run without a null reference;
                // nothing in this file calls it.
                string code = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)Confirm.SelectedValue]).ToString();

                if (code.TrimEnd().Equals(string.Empty) || duplication.Contains(code))
                {
                    retValue = false;
                    AddLog(ImportErrorType.DUPLICATION, i, Confirm);
                }
                else
                {
                    duplication.Add(code);
                }
            }
            return retValue;
        }

        /// <summary>
        /// Returns false when any mapped field combo (index other than 0) carries the field name
        /// "hidden" in its tag.
        /// </summary>
        private bool IsValidEtcData()
        {
            bool retValue = true;

            // Every MjComboBox under fieldComboBoxes is visited, and each one's Tag is cast to
            // ComboBoxTag.
            foreach (MjComboBox cmb in J3Main.Modules.ControlsUtil.FindVisualChildren<MjComboBox>(fieldComboBoxes))
            {
                if (cmb.SelectedIndex != 0 && ((ComboBoxTag)cmb.Tag).field.Equals("hidden"))
                {
                    retValue = false;
                }
            }

            return retValue;
        }

        private bool IsValidDataType()
        {
            // Runs the import for rows From..To and returns false at the first row that stops it;
            // rows and tiers before that point are already saved. For each row it reads the mapped
            // cells, checks lengths, finds the product code by the chosen comparison type, handles
            // unmatched products, then saves every mapped tier through SaveMultiPrice.
            bool retValue = true;

            //Schema.ini 으로 text값 읽을 시 소숫점표현 없으면 cell에 제일 처음 값만 가져 옴
            LoadDataTable();

            //Max 값보다 수일 경우 전체 값을 못 읽기 때문에 strExcelMax보다 큰 수를 설정
            double iExcelMax = double.Parse(m_toIndex.ToString());

            // Each exit path closes this dialog, including the successful end after the loop.
            var dlg = new ProgressDialog();

            string bizStr = string.Empty;
            // Str01035 is used when m_bizMode holds the enum's zero value, Str01036 otherwise; the
            // chosen text is prefixed to Str04407 as the dialog title.
            if (m_bizMode == 0)
            {
                bizStr = J3Main.Properties.Resources.Str01035;
            }
            else
            {
                bizStr = J3Main.Properties.Resources.Str01036;
            }

            dlg.Show(this.Owner, bizStr + J3Main.Properties.Resources.Str04407, iExcelMax);


            // Each pass handles one sheet row; i is zero-based, so a From/To of 1..N maps to grid
            // rows 0..N-1, and log messages print i + 1 so they match the numbers the user
            // entered.
            for (int i = m_fromIndex - 1; i < m_toIndex; i++)
            {
                // The bar is advanced once for each row processed, including rows skipped later
                // on.
                dlg.Increase();

                string pricename = string.Empty;
                string price = string.Empty;

                // -1 means no lookup found a product; 0 is what some lookups below give on no
                // match. Later steps treat both values as unmatched.
                int pcode = -1;
                // This nidx is the tier number (1 to 10) passed to SaveMultiPrice as seq, not the
                // multi_price key of the same name.
                int nidx = 0;
                string pname = string.Empty;  // 품명
                string pnorm = string.Empty;   // 규격
                string code2 = string.Empty; // 상품 코드2
                string pce_bcode1 = string.Empty;   // 기본바코드
                double multiprice1 = 0;
                double multiprice2 = 0;
                double multiprice3 = 0;
                double multiprice4 = 0;
                double multiprice5 = 0;
                double multiprice6 = 0;
                double multiprice7 = 0;
                double multiprice8 = 0;
                double multiprice9 = 0;
                double multiprice10 = 0;

                DateTime tempDate = DateTime.Now;
                string now = tempDate.ToString("yyyy-MM-dd HH:mm:ss");

                // code2 is read here only when cmbCode2 maps a real column, since "*" is index 0.
                // It is read again below only when a real column is mapped.
                if (cmbCode2.SelectedIndex > 0)
                    code2 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbCode2.SelectedIndex]).ToString();

                // The product code text from the sheet, used by comparison type 0, the code1 retry
                // and the length check.
                string pcode1 = string.Empty;
                // Combo index k maps straight to grid column k, because FillComboBoxItems puts "*"
                // at 0 and grid columns 1..n after it. Index 0 always means "not mapped".
                if (cmbPcode.SelectedIndex > 0)
                {
                    pcode1 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbPcode.SelectedIndex]).ToString();
                }

                if (cmbPce_bcode1.SelectedIndex > 0)
                {
                    // A barcode combo left on "*" leaves the barcode empty, which skips the
                    // barcode lookup and passes the length check.
                    pce_bcode1 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbPce_bcode1.SelectedIndex]).ToString();
                }

                // Barcodes longer than 20 characters stop the whole import at this row.
                if (pce_bcode1.Length > 20)
                {
                    AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04602);

                    dlg.Close();
                    return false;
                }

                if (cmbPname.SelectedIndex > 0)
                {
                    // The name read here can be replaced later by the database name (types 0, 1
                    // and the code2 fallback) or re-read from the sheet in the registration
                    // blocks.
                    pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbPname.SelectedIndex]).ToString();
                    // The limit is checked as >= 100, so a name of exactly 100 characters is
                    // rejected too.
                    if (pname.Length >= 100)
                    {
                        AddLog((i + 1).ToString() + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str00086, 100, pname.Length));   // 는 100 글자를 초과할 수 없습니다.
                        dlg.Close();
                        return false;
                    }
                }

                if (cmbPnorm.SelectedIndex > 0)
                {
                    // The spec is used by the name-and-spec lookups and checked in the
                    // registration blocks.
                    pnorm = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbPnorm.SelectedIndex]).ToString();
                }

                if (cmbCode2.SelectedIndex > 0)
                {
                    // Read a second time so that it holds the current row's value for the code2
                    // lookup below.
                    code2 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbCode2.SelectedIndex]).ToString();
                }

                // 상품 존재 유무 확인 (없으면 -1, 있으면 상품코드 리턴)
                {
                    // Comparison type 0 matches on code1, and the row's name is replaced by the
                    // product's stored name.
                    if (cmbProdCmpType.SelectedIndex == 0)
                    {
                        // The value is escaped with AddSlashes so that it can be put inside the
                        // SQL string literal.
                        pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + GVar.Db.AddSlashes(pcode1) + "'"));
                        // Same condition as the line above, so the code and the name come from the
                        // same product when one matches.
                        pname = GVar.Db.GetMaxData("product_m", "name", "code1 ='" + GVar.Db.AddSlashes(pcode1) + "'").ToString();
                    }
                    else if (cmbProdCmpType.SelectedIndex == 1 && pce_bcode1 != "")
                    {
                        // The barcode is escaped once and the result is reused in every OR clause.
                        string bcode = GVar.Db.AddSlashes(pce_bcode1);
                        string where1 = ("(pce_bcode1 ='" + bcode + "' OR ");
                        where1 += ("pce_bcode2 ='" + bcode + "' OR ");
                        where1 += ("pce_bcode3 ='" + bcode + "' OR ");
                        where1 += ("box_bcode1 ='" + bcode + "' OR ");
                        where1 += ("box_bcode2 ='" + bcode + "' OR ");
                        where1 += ("box_bcode3 ='" + bcode + "'");
                        // The extra barcode columns 4 to 20 are searched only when the AddonAllalor
                        // option is on in the config.
                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            where1 += (" OR pce_bcode4 = '" + bcode + "'");
                            where1 += (" OR pce_bcode5 = '" + bcode + "'");
                            where1 += (" OR pce_bcode6 = '" + bcode + "'");
                            where1 += (" OR pce_bcode7 = '" + bcode + "'");
                            where1 += (" OR pce_bcode8 = '" + bcode + "'");
                            where1 += (" OR pce_bcode9 = '" + bcode + "'");
                            where1 += (" OR pce_bcode10 = '" + bcode + "'");
                            where1 += (" OR pce_bcode11 = '" + bcode + "'");
                            where1 += (" OR pce_bcode12 = '" + bcode + "'");
                            where1 += (" OR pce_bcode13 = '" + bcode + "'");
                            where1 += (" OR pce_bcode14 = '" + bcode + "'");
                            where1 += (" OR pce_bcode15 = '" + bcode + "'");
                            where1 += (" OR pce_bcode16 = '" + bcode + "'");
                            where1 += (" OR pce_bcode17 = '" + bcode + "'");
                            where1 += (" OR pce_bcode18 = '" + bcode + "'");
                            where1 += (" OR pce_bcode19 = '" + bcode + "'");
                            where1 += (" OR pce_bcode20 = '" + bcode + "'");
                            where1 += (" OR box_bcode4 = '" + bcode + "'");
                            where1 += (" OR box_bcode5 = '" + bcode + "'");
                            where1 += (" OR box_bcode6 = '" + bcode + "'");
                            where1 += (" OR box_bcode7 = '" + bcode + "'");
                            where1 += (" OR box_bcode8 = '" + bcode + "'");
                            where1 += (" OR box_bcode9 = '" + bcode + "'");
                            where1 += (" OR box_bcode10 = '" + bcode + "'");
                            where1 += (" OR box_bcode11 = '" + bcode + "'");
                            where1 += (" OR box_bcode12 = '" + bcode + "'");
                            where1 += (" OR box_bcode13 = '" + bcode + "'");
                            where1 += (" OR box_bcode14 = '" + bcode + "'");
                            where1 += (" OR box_bcode15 = '" + bcode + "'");
                            where1 += (" OR box_bcode16 = '" + bcode + "'");
                            where1 += (" OR box_bcode17 = '" + bcode + "'");
                            where1 += (" OR box_bcode18 = '" + bcode + "'");
                            where1 += (" OR box_bcode19 = '" + bcode + "'");
                            where1 += (" OR box_bcode20 = '" + bcode + "'");
                        }
                        // The closing parenthesis groups all the barcode columns, so the filter
                        // reads "(pce_bcode1 = x OR ... ) AND hidden = 0" and the hidden check
                        // applies to every column.
                        where1 += (")");
                        // Barcode matching skips hidden products, while the code, name and code2
                        // lookups do not filter on hidden.
                        where1 += " AND hidden = 0";
                        // Code and name are read with the same filter.
                        pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", where1));
                        pname = GVar.Db.GetMaxData("product_m", "name", where1).ToString();
                    }
                    else if (cmbProdCmpType.SelectedIndex == 2 && pname != "" && pnorm != "")
                    {
                        //참조 : EditSAVECP_M_Command

                        var tempcode = string.Empty;
                        // Values with a quote take the direct-query path; values without one go
                        // through GetMaxData.
                        if ((!pname.Contains("'")) && (!pnorm.Contains("'")))
                        {
                            // Type 2 with both a name and a spec matches both columns exactly.
                            tempcode = GVar.Db.GetMaxData("product_m", "code", "name ='" + GVar.Db.AddSlashes(pname) + "' AND norm = '" + GVar.Db.AddSlashes(pnorm) + "'");

                        }
                        else
                        {
                            string sql = string.Empty;
                            sql = " select code from product_m where name = '" + GVar.Db.AddSlashes(pname) + "' AND norm = '" + GVar.Db.AddSlashes(pnorm) + "'";
                            DataRow tempdr = GVar.Db.GetDataRow(sql);

                            if (tempdr != null)
                            {
                                tempcode = tempdr["code"].ToString();
                            }
                            else
                            {
                                tempcode = "";
                            }

                        }

                        // An empty result leaves pcode at -1.
                        if (tempcode != "")
                        {
                            pcode = GMod.ConvertToInt(tempcode);
                        }
                    }
                    else if (cmbProdCmpType.SelectedIndex == 2 && pname != "")
                    {
                        var tempcode = string.Empty;
                        // On this branch the spec is empty, since the branch above took every row
                        // with a spec, so only the name decides which query path is taken.
                        if ((!pname.Contains("'")) && (!pnorm.Contains("'")))
                        {
                            tempcode = GVar.Db.GetMaxData("product_m", "code", "name ='" + GVar.Db.AddSlashes(pname) + "'");

                        }
                        else
                        {
                            string sql = string.Empty;
                            sql = " select code from product_m where name = '" + GVar.Db.AddSlashes(pname) + "' ";
                            DataRow tempdr = GVar.Db.GetDataRow(sql);

                            if (tempdr != null)
                            {
                                tempcode = tempdr["code"].ToString();
                            }
                            else
                            {
                                tempcode = "";
                            }
                        }

                        if (tempcode != "")
                        {
                            pcode = GMod.ConvertToInt(tempcode);
                        }
                    }
                    else if (cmbProdCmpType.SelectedIndex == 4 && pname != "")
                    {
                        // Type 4 looks the product up in import_prod_sync by name and spec; an
                        // empty spec is matched as an empty string.
                        string tempcode = GVar.Db.GetMaxData("import_prod_sync", "pcode", "pname ='" + GVar.Db.AddSlashes(pname) + "' AND pnorm = '" + GVar.Db.AddSlashes(pnorm) + "'");
                        if (tempcode != "")
                        {
                            pcode = GMod.ConvertToInt(tempcode);
                        }
                    }
                    else if (!string.IsNullOrEmpty(code2) && code2.Length > 0)
                    {
                        // Any row not caught by the branches above, for example type 3, type 1
                        // with no barcode or type 2 with no name, is matched on code2 when code2
                        // has a value.
                        pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code2 = '" + GVar.Db.AddSlashes(code2) + "'"));
                        pname = GVar.Db.GetMaxData("product_m", "name", "code2 = '" + GVar.Db.AddSlashes(code2) + "'").ToString();
                    }

                    // Type 4 skips the code length check, the code1 retry and the not-found log
                    // below.
                    if (cmbProdCmpType.SelectedIndex != 4)
                    {
                        // The code limit is checked even when the lookup did not use the code; a
                        // code of 7 or more characters stops the import.
                        if (pcode1.Length > 6)
                        {
                            AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04603);   // 코드의 길이가 7이상입니다.

                            dlg.Close();
                            return false;
                        }

                        // A result of 0 with a code present is retried against code1, whatever
                        // comparison type is chosen.
                        if (pcode1.Length > 0 && pcode == 0)
                        {
                            // A product code present in the sheet with a lookup result of 0 is
                            // retried against code1, whatever comparison type was chosen.
                            pcode = GMod.ConvertToInt(GVar.Db.GetMaxData("product_m", "code", "code1 ='" + GVar.Db.AddSlashes(pcode1) + "'"));
                        }

                        // A missing product is logged here, but processing of the row goes on; it
                        // is handled below by the chkMatchProduct checks.
                        if (pcode == -1 && cmbProdCmpType.SelectedIndex != 2)
                        {
                            // Type 2 rows that stay at -1 are not logged here and go straight to
                            // the unmatched handling further down.
                            AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04605 + pcode1 + " " + pname + " " + pnorm);    // 코드가 없습니다.

                            dlg.Close();
                        }
                    }
                }

                // The blocks for types 0, 1 and 3 check the name and spec length only when the
                // lookup returned 0; they log a new-registration message but do not register
                // anything themselves.
                if (pcode == 0 && cmbProdCmpType.SelectedIndex == 0)
                {
                    // Registration needs a mapped name column; with the name combo on "*", the
                    // import stops at this row.
                    if (cmbPname.SelectedIndex == 0)
                    {
                        AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str09163);  // 등록 하려는 품명이 비어 있습니다.

                        dlg.Close();
                        return false;
                    }

                    // The sheet's name replaces any name taken from the database during the
                    // lookup.
                    pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbPname.SelectedIndex]).ToString();

                    if (cmbPnorm.SelectedIndex > 0)
                    {
                        pnorm = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbPnorm.SelectedIndex]).ToString();
                    }

                    // A blank name cell stops the import, like an unmapped one.
                    if (pname == "")
                    {
                        AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str09164);   // 등록 하려는 품명이 비어 있습니다.
                        dlg.Close();
                        return false;
                    }
                    else
                    {
                        if (pname.Length >= 100)
                        {
                            AddLog((i + 1).ToString() + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str00086, 100, pname.Length));   // 는 100 글자를 초과할 수 없습니다.
                            dlg.Close();
                            return false;
                        }
                    }

                    // An empty spec is filled from the product that has the same code2.
                    if (pnorm == "")
                    {
                        // An empty spec is taken from the product that has the same code2. With an
                        // empty code2, the filter is code2 = ''.
                        pnorm = GVar.Db.GetMaxData("product_m", "norm", "code2 = '" + GVar.Db.AddSlashes(code2) + "'").ToString();
                    }
                    else
                    {
                        if (pnorm.Length >= 100)
                        {
                            AddLog((i + 1).ToString() + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str03674, 100, pnorm.Length));   // 는 100 글자를 초과할 수 없습니다.
                            dlg.Close();
                            return false;
                        }
                    }

                    // Type 0 appends the product code to the message; types 1 and 3 append the
                    // barcode instead.
                    AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04606 + pcode1);    // 코드가 없습니다. 신규등록합니다.
                    dlg.Close();
                }
                else if (pcode == 0 && cmbProdCmpType.SelectedIndex == 1)
                {
                    // Same checks as the type 0 block; only the final log text differs.
                    if (cmbPname.SelectedIndex == 0)
                    {
                        AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str09163);  // 등록 하려는 품명이 비어 있습니다.

                        dlg.Close();
                        return false;
                    }

                    pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbPname.SelectedIndex]).ToString();

                    if (cmbPnorm.SelectedIndex > 0)
                    {
                        pnorm = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbPnorm.SelectedIndex]).ToString();
                    }

                    if (pname == "")
                    {
                        AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str09164);   // 등록 하려는 품명이 비어 있습니다.
                        dlg.Close();
                        return false;
                    }
                    else
                    {
                        if (pname.Length >= 100)
                        {
                            AddLog((i + 1).ToString() + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str00086, 100, pname.Length));   // 는 100 글자를 초과할 수 없습니다.
                            dlg.Close();
                            return false;
                        }
                    }

                    if (pnorm == "")
                    {
                        pnorm = GVar.Db.GetMaxData("product_m", "norm", "code2 = '" + GVar.Db.AddSlashes(code2) + "'").ToString();
                    }
                    else
                    {
                        if (pnorm.Length >= 100)
                        {
                            AddLog((i + 1).ToString() + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str03674, 100, pnorm.Length));   // 는 100 글자를 초과할 수 없습니다.
                            dlg.Close();
                            return false;
                        }
                    }

                    AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04604 + pce_bcode1);    // 코드가 없습니다. 신규등록합니다.
                    dlg.Close();
                }
                else if (pcode == 0 && cmbProdCmpType.SelectedIndex == 3)
                {
                    // Type 3 rows reach here when the code2 lookup, or the code1 retry, returned
                    // 0.
                    if (cmbPname.SelectedIndex == 0)
                    {
                        AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str09163);  // 등록 하려는 품명이 비어 있습니다.

                        dlg.Close();
                        return false;
                    }

                    pname = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbPname.SelectedIndex]).ToString();

                    if (cmbPnorm.SelectedIndex > 0)
                    {
                        pnorm = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbPnorm.SelectedIndex]).ToString();
                    }

                    if (pname == "")
                    {
                        AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str09164);   // 등록 하려는 품명이 비어 있습니다.
                        dlg.Close();
                        return false;
                    }
                    else
                    {
                        if (pname.Length >= 100)
                        {
                            AddLog((i + 1).ToString() + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str00086, 100, pname.Length));   // 는 100 글자를 초과할 수 없습니다.
                            dlg.Close();
                            return false;
                        }
                    }

                    if (pnorm == "")
                    {
                        pnorm = GVar.Db.GetMaxData("product_m", "norm", "code2 = '" + GVar.Db.AddSlashes(code2) + "'").ToString();
                    }
                    else
                    {
                        if (pnorm.Length >= 100)
                        {
                            AddLog((i + 1).ToString() + string.Format(J3Main.Properties.Resources.Str03963, J3Main.Properties.Resources.Str03674, 100, pnorm.Length));   // 는 100 글자를 초과할 수 없습니다.
                            dlg.Close();
                            return false;
                        }
                    }

                    AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04607 + pce_bcode1);    // 코드가 없습니다. 신규등록합니다.
                    dlg.Close();
                }

                bool isValueContain = false;
                // With chkMatchProduct checked, an unmatched row (pcode 0 or -1) asks the user;
                // Cancel stops the whole import, No skips the row, and Yes continues with
                // the unmatched pcode.
                if (pcode == 0 && chkMatchProduct.IsChecked == true || pcode == -1 && chkMatchProduct.IsChecked == true)
                {
                    // The question shows the product name with several resource texts plus a fixed
                    // line explaining Cancel.
                    string strMsg = J3Main.Properties.Resources.Str01259;
                    string str = string.Format("[{0}] {1}\n\n[{2}]\n{3}\n{4}\n{5}", pname, J3Main.Properties.Resources.Str10059, J3Main.Properties.Resources.Str02256, J3Main.Properties.Resources.Str10062, J3Main.Properties.Resources.Str10063, "취소: 엑셀가져오기 취소");
                    MessageBoxResult? messageboxresult = MsgBox.ShowYesNoCancel(str, strMsg, 3);

                    // Cancel stops the whole run; rows before this one are already saved.
                    if (messageboxresult == MessageBoxResult.Cancel)
                    {
                        AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04743 + pname);   // Barcode-> 상품이 매칭되지 않아서 해당 칸 수정을 취소했습니다.
                        dlg.Close();
                        return false;
                    }
                    else if (messageboxresult == MessageBoxResult.No)
                    {
                        // No skips only this row; none of its tiers are saved and the loop moves
                        // on to the next row.
                        isValueContain = true;
                        AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04743 + pname);
                        continue;
                    }
                }
                else if (pcode == 0 && chkMatchProduct.IsChecked == false || pcode == -1 && chkMatchProduct.IsChecked == false)
                {
                    // With matching not ticked, the first unmatched row stops the import. A
                    // checkbox in the indeterminate state fits neither branch, so such a row goes
                    // on to be saved.
                    AddLog((i + 1).ToString() + J3Main.Properties.Resources.Str04743 + pname);   // Barcode-> 상품이 매칭되지 않아서 해당 칸 수정을 취소했습니다.
                    dlg.Close();
                    return false;
                }

                // A tier whose combo is on "*" keeps "0" and is skipped, and so is a mapped cell
                // whose text is exactly "0". A cell such as "0.0" or an empty cell is still passed
                // to ConvertToDouble and saved.
                string multipriceseq1 = "0";
                string multipriceseq2 = "0";
                string multipriceseq3 = "0";
                string multipriceseq4 = "0";
                string multipriceseq5 = "0";
                string multipriceseq6 = "0";
                string multipriceseq7 = "0";
                string multipriceseq8 = "0";
                string multipriceseq9 = "0";
                string multipriceseq10 = "0";

                // Each tier combo's index is also the grid column index, so index 3 reads grid
                // column 3 for this row.
                if (cmbMultiPrice1.SelectedIndex != 0)
                {
                    multipriceseq1 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbMultiPrice1.SelectedIndex]).ToString();
                }

                if (cmbMultiPrice2.SelectedIndex != 0)
                {
                    multipriceseq2 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbMultiPrice2.SelectedIndex]).ToString();
                }

                if (cmbMultiPrice3.SelectedIndex != 0)
                {
                    multipriceseq3 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbMultiPrice3.SelectedIndex]).ToString();
                }

                if (cmbMultiPrice4.SelectedIndex != 0)
                {
                    multipriceseq4 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbMultiPrice4.SelectedIndex]).ToString();
                }

                if (cmbMultiPrice5.SelectedIndex != 0)
                {
                    multipriceseq5 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbMultiPrice5.SelectedIndex]).ToString();
                }

                if (cmbMultiPrice6.SelectedIndex != 0)
                {
                    multipriceseq6 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbMultiPrice6.SelectedIndex]).ToString();
                }

                if (cmbMultiPrice7.SelectedIndex != 0)
                {
                    multipriceseq7 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbMultiPrice7.SelectedIndex]).ToString();
                }

                if (cmbMultiPrice8.SelectedIndex != 0)
                {
                    multipriceseq8 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbMultiPrice8.SelectedIndex]).ToString();
                }

                if (cmbMultiPrice9.SelectedIndex != 0)
                {
                    multipriceseq9 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbMultiPrice9.SelectedIndex]).ToString();
                }

                if (cmbMultiPrice10.SelectedIndex != 0)
                {
                    multipriceseq10 = dataGridExcel.GetCellValue(i, dataGridExcel.Columns[(int)cmbMultiPrice10.SelectedIndex]).ToString();
                }

                // Tiers are saved in order 1 to 10, and each SaveMultiPrice writes to every
                // selected branch; a failure on a later tier leaves the earlier tiers of the same
                // row already saved.
                if (multipriceseq1 != "0")
                {
                    // The cell text is converted with GMod.ConvertToDouble, and nidx 1 makes
                    // SaveMultiPrice write seq 1.
                    multiprice1 = GMod.ConvertToDouble(multipriceseq1);
                    nidx = 1;

                    if (!SaveMultiPrice(nidx, pcode, multiprice1))
                    {
                        dlg.Close();
                        return false;
                    }
                }

                if (multipriceseq2 != "0")
                {
                    multiprice2 = GMod.ConvertToDouble(multipriceseq2);
                    nidx = 2;

                    if (!SaveMultiPrice(nidx, pcode, multiprice2))
                    {
                        dlg.Close();
                        return false;
                    }
                }

                if (multipriceseq3 != "0")
                {
                    multiprice3 = GMod.ConvertToDouble(multipriceseq3);
                    nidx = 3;

                    if (!SaveMultiPrice(nidx, pcode, multiprice3))
                    {
                        dlg.Close();
                        return false;
                    }
                }

                if (multipriceseq4 != "0")
                {
                    multiprice4 = GMod.ConvertToDouble(multipriceseq4);
                    nidx = 4;

                    if (!SaveMultiPrice(nidx, pcode, multiprice4))
                    {
                        dlg.Close();
                        return false;
                    }
                }

                if (multipriceseq5 != "0")
                {
                    multiprice5 = GMod.ConvertToDouble(multipriceseq5);
                    nidx = 5;

                    if (!SaveMultiPrice(nidx, pcode, multiprice5))
                    {
                        dlg.Close();
                        return false;
                    }
                }

                if (multipriceseq6 != "0")
                {
                    multiprice6 = GMod.ConvertToDouble(multipriceseq6);
                    nidx = 6;

                    if (!SaveMultiPrice(nidx, pcode, multiprice6))
                    {
                        dlg.Close();
                        return false;
                    }
                }

                if (multipriceseq7 != "0")
                {
                    multiprice7 = GMod.ConvertToDouble(multipriceseq7);
                    nidx = 7;

                    if (!SaveMultiPrice(nidx, pcode, multiprice7))
                    {
                        dlg.Close();
                        return false;
                    }
                }

                if (multipriceseq8 != "0")
                {
                    multiprice8 = GMod.ConvertToDouble(multipriceseq8);
                    nidx = 8;

                    if (!SaveMultiPrice(nidx, pcode, multiprice8))
                    {
                        dlg.Close();
                        return false;
                    }
                }

                if (multipriceseq9 != "0")
                {
                    multiprice9 = GMod.ConvertToDouble(multipriceseq9);
                    nidx = 9;

                    if (!SaveMultiPrice(nidx, pcode, multiprice9))
                    {
                        dlg.Close();
                        return false;
                    }
                }

                if (multipriceseq10 != "0")
                {
                    multiprice10 = GMod.ConvertToDouble(multipriceseq10);
                    nidx = 10;

                    if (!SaveMultiPrice(nidx, pcode, multiprice10))
                    {
                        dlg.Close();
                        return false;
                    }
                }
            }
            // Closing after the loop matches the early returns, which each close the dialog
            // themselves.
            dlg.Close();
            // The count is the size of the range, so From 3 and To 7 report 5.
            AddLog((m_toIndex - m_fromIndex + 1) + J3Main.Properties.Resources.Str04422);   // 건에 대한 가져오기가 성공적으로 완료되었습니다.

            return retValue;
        }

        /// <summary>
        /// Writes one tier price for one product to every branch code in m_ocode. It updates the
        /// row when multi_price already holds (ocode, biztype, pcode, seq), and inserts otherwise.
        /// m_ocode is filled in cmboffice_PopupClosed; until the branch popup has closed once, it is
        /// taken here from the current branch selection.
        /// </summary>
        private bool SaveMultiPrice(int _seq, int _pcode, double _price)
        {
            // Every branch gets the same product, side, tier and price; only ocode and the
            // existing row key change per branch.
            int pcode = _pcode;
            // The side is the biztype combo index (0 buying, 1 selling), the same value
            // GetSqlMutilPriceName filters on.
            int office_setup = cmbBizType.SelectedIndex;
            int seq = _seq;
            double price = _price;
            // Replaced by each branch code in the loop below.
            int ocode = 1;

            int nidx = -1;

            if (m_ocode == null)
            {
                // Each selected item is a DataRowView whose column 0 is the office code. With
                // nothing selected, the array is empty, the loop below does not run and the method
                // returns true without saving.
                m_ocode = cmboffice.SelectedItems.Cast<DataRowView>().Select(r => r.Row.ItemArray[0].ToString()).ToArray();
            }

            // Once m_ocode is set, later changes to the branch selection are only picked up when
            // the popup closes again.
            for (int i = 0; i < m_ocode.Length; i++)
            {
                // nidx is reset for each branch so that a match found for one branch does not turn
                // the next branch's insert into an update.
                nidx = -1;
                // The code is parsed as an integer and so must be numeric.
                ocode = int.Parse(m_ocode[i].ToString());

                string strQuery = string.Empty;
                // All four values in the filter are integers built into the text, so no escaping
                // is needed.
                strQuery = " select nidx from multi_price ";
                strQuery += " where ocode = " + ocode.ToString();
                strQuery += " and biztype = " + office_setup.ToString();
                strQuery += " and pcode = " + pcode.ToString();
                strQuery += " and seq = " + seq.ToString();
                // An empty result leaves nidx at -1, which leads to the insert below.
                DataTable result = GVar.Db.GetDataTable(strQuery);

                if (result.Rows.Count > 0)
                {
                    // Only the first matching row is used; if duplicates exist for the same key,
                    // the rest are left as they are.
                    nidx = int.Parse(result.Rows[0]["nidx"].ToString());
                }

                // AssignData builds the row for this branch into m_dtTable_Save.Rows[0]; it
                // currently always returns true.
                if (!AssignData(pcode, nidx, ocode, office_setup, seq, price))
                {
                    return false;
                }

                // nidx -1 means no existing row, so an insert is done. An update result is not
                // checked, so a failed update does not stop the loop.
                if (nidx == -1)
                {
                    // A failed insert shows MSG_SAVE_FAIL and stops; branches earlier in the loop
                    // keep their saved rows.
                    if (!DbInsert())
                    {
                        System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                        return false;
                    }
                }
                else
                {
                    // The update goes through DbUpdate, which also passes the row on for all
                    // offices when chkAllOffice is ticked.
                    DbUpdate();
                }
            }

            return true;
        }

        /// <summary>
        /// 저장할 변경데이터를 준비합니다.
        /// </summary>
        private bool AssignData(int _PCode, int _Nidx, int _Ocode, int _Biztype, int _Seq, double _Price)
        {
            // m_dtTable_Save is reused as a one-row buffer; it is cleared first so that Rows[0] is
            // always the row built for this call. LoadDataTable must have created the table before
            // this runs.
            m_dtTable_Save.Rows.Clear();

            // After the clear, GetNewRow's row is the only one in the table, which is why Rows[0]
            // is read next.
            m_dbObject.GetNewRow(m_dtTable_Save);
            DataRow row = m_dtTable_Save.Rows[0];
            // Each column is set through TableBase.ChangedAssign. An nidx of -1 marks a row with
            // no stored match, and DbInsert reads nidx back after inserting.
            J3Main.DbObject.TableBase.ChangedAssign(row, "pcode", _PCode);
            J3Main.DbObject.TableBase.ChangedAssign(row, "nidx", _Nidx);
            J3Main.DbObject.TableBase.ChangedAssign(row, "ocode", _Ocode);
            J3Main.DbObject.TableBase.ChangedAssign(row, "biztype", _Biztype);
            J3Main.DbObject.TableBase.ChangedAssign(row, "seq", _Seq);
            J3Main.DbObject.TableBase.ChangedAssign(row, "price", _Price);
            // Every imported price is stored with price_type 0 and empty remarks.
            J3Main.DbObject.TableBase.ChangedAssign(row, "price_type", 0);
            J3Main.DbObject.TableBase.ChangedAssign(row, "remarks", string.Empty);

            return true;
        }


        /// <summary>
        /// MasterIndex starts at 1 and goes up by one for each call; the row gets the current side
        /// and the login user, and is then marked unchanged.
        /// </summary>
        private void NewMaster(int _pcode, int _ccode, double _price, string _dealdate, ref int masterIndex, ref int seq)
        {
            // The counter starts at 1 when it is zero or below.
            if (MasterIndex <= 0)
            {
                MasterIndex = 1;
            }

            // A fresh table helper replaces the one made in the constructor, and the new row is
            // added to m_dtImport, so LoadMaster must have run first.
            m_dbObject = new J3Main.DbObject.MultpriceTable(GVar.Db);
            m_dtRowMst = m_dbObject.GetNewRow(m_dtImport);
            m_dtRowMst["pcode"] = _pcode;
            m_dtRowMst["biztype"] = m_bizMode;
            m_dtRowMst["price"] = _price;
            m_dtRowMst["start_date"] = _dealdate;
            m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;
            // The ref parameters receive the index handed out and a seq of 1. The first call after
            // LoadMaster returns 1 and leaves MasterIndex at 2.
            masterIndex = MasterIndex;
            MasterIndex++;
            seq = 1;

          
            // AcceptChanges marks the new row Unchanged, so it no longer counts as an added row in
            // m_dtImport.
            m_dtRowMst.AcceptChanges();

        }

        private void LoadDataTable()
        {
            // Rebuilds the empty m_dtTable_Save with the multi_price column layout before each
            // import run.
            string strQuery = GetSqlSelect_Multi_Price();
            // The filter "b.nidx = -1" matches no stored row; the query is used only to get an
            // empty table with the multi_price column layout for AssignData to fill.
            strQuery += " where b.nidx = -1";

            if (m_dtTable_Save != null)
            {
                // The previous buffer is disposed before the new table replaces it.
                m_dtTable_Save.Dispose();
            }
            m_dtTable_Save = GVar.Db.GetDataTable(strQuery);
        }

        private string GetSqlSelect_Multi_Price()
        {
            string strQuery = string.Empty;

            // The product code comes from product_m; nidx through remarks come from multi_price;
            // the audit columns come from product_m.
            strQuery = " select a.code, b.nidx, b.ocode, b.biztype, b.pcode, b.seq, b.price, b.price_type, ";
            strQuery += " a.set_yn ,";
            strQuery += " b.remarks, a.data_created, a.data_creator, a.data_updated, a.data_updater ";

            strQuery += " from ";
            strQuery += " product_m as a ";
            // The left join keeps products with no price for the login user's office; the office
            // code is built into the text.
            strQuery += " left join multi_price as b on (a.code = b.pcode AND b.ocode = " + GVar.LoginUser.OfficeCode + ")";
            // The inner joins keep only products that have a category and a product_d row for the
            // login office.
            strQuery += " inner join product_category as c on a.prod_cate_code = c.code ";
            strQuery += " inner join product_d as d on (a.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode + ")";

            return strQuery;
        }


        private bool LoadMaster()
        {
            // Reset before the query, so the filter below uses 0.
            MasterIndex = 0;

            StringBuilder sb = new StringBuilder();

            sb.Append("select s.*");
            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name, 0 AS tempmidx");
            // The table name comes from TABLE_NAME; the two employee joins supply the updater and
            // creator names, and tempmidx is a constant 0 column.
            sb.AppendFormat(" from {0} AS s", TABLE_NAME);
            sb.Append(" inner join employees AS e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees AS e2 on s.data_creator=e2.code");
            // MasterIndex was just set to 0, so this loads only rows with nidx 0, which gives the
            // table its layout.
            sb.AppendFormat(" where s.nidx={0}", MasterIndex);

            string strQuery = sb.ToString();

            // Any previous table and its master row are dropped before reloading.
            if (m_dtImport != null)
            {
                m_dtRowMst = null;
                m_dtImport.Dispose();
            }

            m_dtImport = GVar.Db.GetDataTable(strQuery);
            return true;
        }

        /// <summary>
        /// Stamps creator and updater with the login user, inserts Rows[0] of the save buffer, and
        /// on success passes the row on for all offices when chkAllOffice is ticked. It returns
        /// false only when InsertRow fails.
        /// </summary>
        private bool DbInsert()
        {
            m_dtTable_Save.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable_Save.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbObject.InsertRow(m_dtTable_Save.Rows[0]))
            {
                return false;
            }

            // nidx is read back from the row after the insert.
            string iidx = m_dtTable_Save.Rows[0]["nidx"].ToString();

            // With "apply to all" checked, the row is also passed to
            // UpdateProductDetTable_TotalOffice after every insert or update.
            if (chkAllOffice.IsChecked == true)
            {
                m_dbObject.UpdateProductDetTable_TotalOffice(m_dtTable_Save.Rows[0]);
            }

            return true;
        }

        /// <summary>
        /// Stamps only the updater, leaving the creator as stored, and returns UpdateRow's result.
        /// The all-offices call runs only after a successful update.
        /// </summary>
        private bool DbUpdate()
        {
            m_dtTable_Save.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            var r = m_dbObject.UpdateRow(m_dtTable_Save.Rows[0]);

            if (r)
            {
                if (chkAllOffice.IsChecked == true)
                {
                    m_dbObject.UpdateProductDetTable_TotalOffice(m_dtTable_Save.Rows[0]);
                }
            }

            return r;
        }

        private void cmbBizType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 is selling; every other index, including -1, is treated as buying.
            if (cmbBizType.SelectedIndex == 1)
            {
                m_bizMode = BizMode.SALE;
                Title = J3Main.Properties.Resources.Str03558;
                // The control Name is set to the side, so the title, background and Name all
                // follow the combo.
                this.Name = BizMode.SALE.ToString();
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
            }
            else
            {
                m_bizMode = BizMode.BUY;
                Title = J3Main.Properties.Resources.Str03536;
                this.Name = BizMode.BUY.ToString();
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
            }
            // Price tier names are kept per side, so the labels are reloaded whenever the side
            // changes.
            GetMultiPriceName();
            // The side is stored so that InitControls restores it on the next open.
            m_cfgForm.SetValue("cmbBizType", cmbBizType.SelectedIndex.ToString());
        }

        #region 값 기억 save콤보박스


        private void cmbProdCmpType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection, with no removed items, and an empty list are not saved, so
            // restoring the value in InitControls does not write it back.
            if (e.RemovedItems.Count == 0 || cmbProdCmpType.Items.Count == 0) return;

            // 값 기억 save콤보박스
            m_cfgForm.SetValue("cmbProdCmpType", cmbProdCmpType.SelectedIndex.ToString());
        }


        #endregion

        /// <summary>
        /// When a path was restored, the sheet list and grid are loaded once the window has
        /// rendered.
        /// </summary>
        private void MultiPriceImport_ContentRendered(object sender, EventArgs e)
        {
            if (txtPath.Text != "")
            {
                ControlsUtil.PerformClick(btnRefresh);
            }
        }

        private void cmboffice_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            // Only a normal close updates m_ocode; other close modes keep the previous codes.
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                // Closing the popup with nothing chosen selects every branch, so m_ocode is never
                // left empty after a normal close.
                if (((ObservableCollection<object>)cmboffice.SelectedItems).Count == 0)
                {
                    cmboffice.SelectAllItems();
                }

                // The collection holds DataRowView items from the office query.
                ObservableCollection<object> tt = cmboffice.SelectedItems;

                string tcmboof = string.Empty;
                // The array is rebuilt with one entry per selected branch, replacing any earlier
                // list.
                m_ocode = new string[tt.Count];

                for (int i = 0; i < tt.Count; i++)
                {
                    // Column 0 of each selected row is the office code from GetOffice's "CODE AS
                    // code".
                    DataRowView dr = (DataRowView)(new ObservableCollection<object>(tt))[i];

                    // ItemArray[0] is the office code column.
                    m_ocode[i] = dr.Row.ItemArray[0].ToString();
                }
            }
        }

        private void chkAllOffice_Click(object sender, RoutedEventArgs e)
        {
            // Ticking "all offices" selects every branch and unticking clears the selection.
            // m_ocode is only refreshed from the selection when the popup closes or while it is
            // still null. DbInsert and DbUpdate also read this box.
            if (chkAllOffice.IsChecked == true)
            {
                cmboffice.SelectAllItems();
            }
            else
            {
                cmboffice.UnselectAllItems();
            }
        }
     #endregion

        /// <summary>
        /// One log line. The row and position fields stay empty for plain messages, and typed
        /// errors fill all three position fields with the same label.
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
                // Entries without a row are written as "[time] message"; entries with a row add
                // "row, caption : " before the message.
                string position = logExcelRow.Equals(string.Empty) ? string.Empty : logExcelRow + ", " + logHeaderCaption + " : ";
                return "[" + logDateTime + "] " + position + logMessage;
            }
        }

        /// <summary>
        /// Tag for a field combo: label is matched against sheet headers and shown in error
        /// entries; field is compared only by IsValidEtcData.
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
        /// Picks the message text in the typed AddLog overload.
        /// </summary>
        private enum ImportErrorType
        {
            DUPLICATION,
            DATA,
            TYPE_CASTING,
            DB_UPDATE,
            DB_INSERT,
            ETC,
            BELONGOFFICES
        }

    }

}
