/*
 * Runs an MDI child window that reads rows from an Excel sheet into a grid and imports them as
 * purchase or sale master/detail data, with the mode fixed by the BizMode given to the
 * constructor. On load it restores per-user settings and the last saved file path. After
 * rendering, a non-empty path triggers a refresh. Open, Refresh, F2/F5 and sheet changes all lead
 * to the InitExcelSheet/LoadExcelSheet pair, and controls are reset on failure. Import runs
 * control checks, a confirmation, row validation and DataImport in that order, logging each stage
 * to a list that can be copied, saved or deleted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.IO;
using System.Speech.Synthesis;
using System.IO.Compression;

using MjLib;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking.Base;
using J3Main.Modules;
using J3Main.UserControls;

using J3Main.DbObject;



namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class SaleImportUC : MdiChildCommon
    {
        /// <summary>
        /// Per-user form settings keyed by type name plus mode. InitControls reads the saved combo
        /// indexes from it, and btnSetting_Click writes flags into it.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// The grid-layout key is built from m_cfgForm.GetID(), so this must be created after
        /// m_cfgForm.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Assigned only in the constructor ("buy_m" or "sale_m"), together with DET_TABLE_NAME,
        /// according to the mode.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;
        private string m_helpAddr = @"http://help.example/faq/excel_sales.html";
        private DataRow       m_dtRowCust;
        private SaleMstTable  m_dbMst;
        private SaleDetTable  m_dbDet;
        private DataTable     m_dtTableMst;
        private DataTable     m_dtTableDet;

        private DataRow m_dtRowMst;
        private DataRow m_dtRowDet;

        /// <summary>
        /// Fixed at construction; it selects the title, table names, panel background and which
        /// saved path setting is used.
        /// </summary>
        private BizMode m_bizMode;
        private bool m_isClosedData;
        private bool m_isReadOnlyAuth;
        /// <summary>
        /// Set to true by btnSetting_Click just before it clicks Refresh; nothing shown here resets
        /// it.
        /// </summary>
        private bool m_bNexusCheck;

        /// <summary>
        /// Row range quoted in the import confirmation, counted inclusively: from 5 to 20 gives 20
        /// - 5 + 1 = 16 rows.
        /// </summary>
        private int m_fromIndex;
        private int m_toIndex;

        private OfficeXProductXStorehouse m_dbProdXStore;

        // 로그 기록 변수
        private int m_nLogFileff = -1;
        private string m_sLogFileName = string.Empty;

        // List Dictionary 참조용
        public int MasterIndex { get; private set; }
        // 분류별 코드 참조용
        Dictionary<readTextClass, string> dic = new Dictionary<readTextClass, string>();
        Dictionary<string, int> masterKey = new Dictionary<string, int>();



        /// <summary>
        /// Any mode other than BUY is treated as SALE. The two config objects are read before the
        /// mode branch because the grid key depends on the form config's ID.
        /// </summary>
        public SaleImportUC(BizMode _bizMode)
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _bizMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_" + _bizMode.ToString());
            m_bizMode = _bizMode;
            if (m_bizMode == BizMode.BUY)
            {
                Title = J3Main.Properties.Resources.Str03536;
                Name = BizMode.BUY.ToString();
                MST_TABLE_NAME = "buy_m";
                DET_TABLE_NAME = "buy_d";
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY);
            }
            else
            {
                Title = J3Main.Properties.Resources.Str03558;
                Name = BizMode.SALE.ToString();
                MST_TABLE_NAME = "sale_m";
                DET_TABLE_NAME = "sale_d";
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE);
            }
            m_isClosedData = false;
            m_isReadOnlyAuth = false;

            // These controls are hidden in both modes, whatever the saved settings.
            btnPNameOnly.Visibility = Visibility.Collapsed;
            sp1.Visibility = Visibility.Collapsed;
            sp2.Visibility = Visibility.Collapsed;


            m_dbProdXStore = new OfficeXProductXStorehouse(GVar.Db);
        }

        private void SaleImport_Loaded(object sender, RoutedEventArgs e)
        {
            // If initialization fails the form closes, but WelrarioModeChange still runs after that.
            if (InitControls() == false)
            {
                Close();
            }
            WelrarioModeChange();
        }

        /// <summary>
        /// InitControls fills txtPath only when the saved file still exists, so the automatic
        /// refresh runs only for a workbook that was found.
        /// </summary>
        private void SaleImport_ContentRendered(object sender, EventArgs e)
        {
            if (txtPath.Text != "")
                ControlsUtil.PerformClick(btnRefresh);
        }

        /// <summary>
        /// Persists the form settings through ClosingCommon whenever the window closes.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only unmodified F2/F5 presses are caught, and they are marked handled so focused
            // child controls do not also act on them.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None) // F2
            {
                ControlsUtil.PerformClick(btnOpen);
                e.Handled = true;
            }
            else if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None) // F5
            {
                ControlsUtil.PerformClick(btnRefresh);
                e.Handled = true;
            }
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // Refresh runs only when OpenFile reports success, so a cancelled open leaves the
            // current grid untouched.
            if (OpenFile())
                ControlsUtil.PerformClick(btnRefresh);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;

            // If InitExcelSheet fails, LoadExcelSheet is skipped entirely. Each exit path restores
            // the arrow cursor.
            if (InitExcelSheet() == false)
            {
                ResetControls();
                this.Cursor = Cursors.Arrow;
                return;
            }

            if (LoadExcelSheet() == false)
            {
                ResetControls();
            }

            this.Cursor = Cursors.Arrow;
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // 도움말
            Process.Start("IEXPLORE.EXE", m_helpAddr);
        }

        /// <summary>
        /// Stages run in a fixed order: control checks, user confirmation, Excel row validation,
        /// log-file preparation, then DataImport. Every early return restores the cursor before
        /// showing any message.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            
            if (IsValidControls() == false)
            {
                this.Cursor = Cursors.Arrow;
                return;
            }
            
            string strMsg = string.Format (J3Main.Properties.Resources.Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1);
            // The confirmation is five resource lines separated by blank lines, followed by the
            // range summary built above.
            strMsg = J3Main.Properties.Resources.Str04380 + "\n\n"
                   + J3Main.Properties.Resources.Str04381 + "\n\n"
                   + J3Main.Properties.Resources.Str04382 + "\n\n"
                   + J3Main.Properties.Resources.Str04383 + "\n\n"
                   + J3Main.Properties.Resources.Str04384 + "\n\n"
                   + strMsg;

            if (MsgBox.ShowYesNo(strMsg) != MessageBoxResult.Yes)
            {
                this.Cursor = Cursors.Arrow;
                return;
            }

            AddLog(J3Main.Properties.Resources.Str04390);
            // A validation failure adds the end-of-validation log entry before the message, so the
            // log still shows the stage finishing.
            if (IsValidExcelData() == false)
            {
                this.Cursor = Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04388);
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }

            AddLog(J3Main.Properties.Resources.Str04388);
            // LogFileEdit runs only after validation passes, right before the import starts.
            LogFileEdit();
            AddLog(J3Main.Properties.Resources.Str04395);
            if (DataImport() == false)
            {
                this.Cursor = Cursors.Arrow;
                AddLog(J3Main.Properties.Resources.Str04386);
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04394, GMod.GetApplicationProductName());
                return;
            }
            // Success only adds a log entry and shows no message box.
            this.Cursor = Cursors.Arrow;
            AddLog(J3Main.Properties.Resources.Str04389);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void txtPath_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on an empty path opens the file dialog. With a path present, MyMoveFocus may
            // consume the key; otherwise focus returns to txtPath.
            if (txtPath.Text == string.Empty && e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnOpen);
            }
            if(txtPath.Text != string.Empty && ControlsUtil.MyMoveFocus(sender, e))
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

        private void cmbSheet_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means nothing was previously selected, as when the first item
            // appears after filling, so no reload happens then; only a switch from an existing
            // sheet reloads.
            if (e.RemovedItems.Count == 0 || cmbSheet == null || cmbSheet.SelectedItem == null)
                return;

            if (LoadExcelSheet() == false)
            {
                ResetControls();
                return;
            }
        }

        private void chkRange_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked is treated like unchecked, which disables both range boxes.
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
            // The toolbar buttons pass true, while the context menu and list keys pass false to
            // the same log helpers.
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

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            // Applies a fixed preset. It flags the mode, refreshes the sheet, turns on the three
            // field options in config and in the UI, then selects preset column indexes.
            m_bNexusCheck = true;
            ControlsUtil.PerformClick(btnRefresh);

            m_cfgForm.SetValue("거래처필드지정", "true");
            chkShowCName.IsChecked = true;
            pnlCcode.Visibility = Visibility.Visible;
            fbCustomer.IsEnabled = false;
            fbCustomer.Text = string.Empty;
            cmbCustType.IsEnabled = true;

            m_cfgForm.SetValue("창고필드지정", "true");
            chkShowSName.IsChecked = true;
            pnlScode.Visibility = Visibility.Visible;
            cmbStoreHouses.IsEnabled = false;
            cmbStoreType.IsEnabled = true;

            m_cfgForm.SetValue("단가자동처리", "true");
            chkAutoPrice.IsChecked = true;
            pnlBuyPrice.Visibility = Visibility.Collapsed;
            pnlSalePrice.Visibility = Visibility.Collapsed;
            pnlApplyBase1.Visibility = Visibility.Collapsed;
            pnlApplyBase2.Visibility = Visibility.Collapsed;

            // These indexes are positions in combos filled by InitComboBox, so they must change if
            // that item order changes.
            cmbCustType.SelectedIndex = 1;
            cmbStoreType.SelectedIndex = 0;
            cmbCcode.SelectedIndex = 9;
            cmbScode.SelectedIndex = 3;
            cmbDealdate.SelectedIndex = 1;
            cmbQty.SelectedIndex = 7;
            cmbPcode.SelectedIndex = 8;

            chkRange.IsChecked = true;
            txtFrom.IsEnabled = true;
            txtTo.IsEnabled = true;
            txtFrom.Text = "1";
            // The range ends at VisibleRowCount - 1; for example, 101 visible rows gives "100",
            // and 1235 gives "1,234" because of the group separator.
            txtTo.Text = (dataGridExcel.VisibleRowCount - 1).ToString("#,##0");
        }

        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // SelectedItem is cast directly, so every item in the list must be a ListViewLog.
                ExcelCellSelection((ListViewLog)listViewLog.SelectedItem);
            }
            else if (e.Key == Key.A && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                listViewLog.SelectAll();
            }
            else if (e.Key == Key.C && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                CopyLog(false);
            }
            else if (e.Key == Key.S && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                SaveLog(false);
            }
            else if (e.Key == Key.Delete)
            {
                DeleteLog(false);
            }
        }

        private void listViewLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The entry comes from the clicked element's DataContext, and `as` ignores clicks
            // whose context is not a log entry.
            var listViewItem = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;
            if (listViewItem != null)
                ExcelCellSelection(listViewItem);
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

        /// <summary>
        /// Returns false only when LoadedCommon fails; every other step only configures the UI and
        /// returns true.
        /// </summary>
        private bool InitControls()
        {
            if (LoadedCommon(m_cfgForm) == false)
                return false;
            InitDataGrid();

            CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
            parms.BizMode = m_bizMode;
            fbCustomer.Parms = parms;

            InitComboBox();
            InitCheckBox();
            // The box-price dock is only ever made visible here, never hidden.
            if (GVar.ConfigDB.AddonBoxPrice)
            {
                dck_BoxPrice.Visibility = Visibility.Visible;
            }
            FillComboBoxUtil.Fill(cmbStoreHouses,
                StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode),
                FillComboBoxUtil.TopItemType.NONE);

            // Saved indexes are stored as strings and parsed; the default "0" selects the first
            // item when nothing is saved.
            cmbCustType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbCustType", "0"));
            cmbStoreType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbStoreType", "0"));
            cmbProdCmpType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbProdCmpType", "0"));
            cmbSaleCharge.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbSaleCharge", "0"));
            cmbSaleChargeStoreType.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbSaleChargeStoreType", "0"));

            // The preset setting controls are shown only for three specific database user names.
            if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02" || GVar.Db.DbUser == "dbuser03")
            {
                tbSetting.Visibility = Visibility.Visible;
                btnSetting.Visibility = Visibility.Visible;
            }

            // The buy path is read first and replaced in sale mode. A path whose file no longer
            // exists is cleared and saved, so the next open starts blank.
            string str  = J3Main.Properties.Settings.Default.ImportExcelPath_Buy;
            if (m_bizMode == BizMode.SALE) str = J3Main.Properties.Settings.Default.ImportExcelPath_Sale;

            if (System.IO.File.Exists(str))
            {
                txtPath.Text = str;
            }
            else
            {
                if (m_bizMode == BizMode.SALE)
                    J3Main.Properties.Settings.Default.ImportExcelPath_Sale = string.Empty;
                else
                    J3Main.Properties.Settings.Default.ImportExcelPath_Buy = string.Empty;

                J3Main.Properties.Settings.Default.Save();
            }
            // The box/quantity switch appears only when box or bowl counting is enabled.
            if (!GVar.IsBoxUse && !GVar.IsBowlUse) // 박스 미사용 and 공기 미사용
            {
                pnlBoxOrQty.Visibility = Visibility.Collapsed;
            }
            else
            {
                pnlBoxOrQty.Visibility = Visibility.Visible;
            }

            // Only an explicit false selects plain quantity; true or null takes the box branch.
            // There, neither option hides all three counts, box-only shows box and pieces, and
            // bowl use shows box, bowl and pieces.
            if (chkBoxOrQty.IsChecked != null && chkBoxOrQty.IsChecked == false) // 개수 체크
            {
                dpQty.Visibility = Visibility.Visible;
                dpBoxQty.Visibility = Visibility.Collapsed;
                dpBowlQty.Visibility = Visibility.Collapsed;
                dpPceQty.Visibility = Visibility.Collapsed;
                if (GVar.IsBowlUse)
                    chkBoxOrQty.Content = J3Main.Properties.Resources.Str06922;
                else
                    chkBoxOrQty.Content = J3Main.Properties.Resources.Str02052;
            }
            else // 박스 체크
            {
                dpQty.Visibility = Visibility.Collapsed;
                if (!GVar.IsBoxUse && !GVar.IsBowlUse)
                {
                    dpBoxQty.Visibility = Visibility.Collapsed;
                    dpBowlQty.Visibility = Visibility.Collapsed;
                    dpPceQty.Visibility = Visibility.Collapsed;
                }
                else if (GVar.IsBoxUse && !GVar.IsBowlUse)
                {
                    chkBoxOrQty.Content = J3Main.Properties.Resources.Str02052;
                    dpBoxQty.Visibility = Visibility.Visible;
                    dpBowlQty.Visibility = Visibility.Collapsed;
                    dpPceQty.Visibility = Visibility.Visible;
                }
                else
                {
                    chkBoxOrQty.Content = J3Main.Properties.Resources.Str06922;
                    dpBoxQty.Visibility = Visibility.Visible;
                    dpBowlQty.Visibility = Visibility.Visible;
                    dpPceQty.Visibility = Visibility.Visible;
                }
            }

            return true;
        }

        private void InitDataGrid()
        {
            // Applies the shared grid style together with the per-user grid layout from m_cfgGrid.
            dataGridExcel.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
        }
    }
}
