/*
 * Imports open-market sales or purchase rows from an Excel sheet into the slip tables of the
 * chosen business mode. The constructor fixes the mode, table names and per-mode config stores.
 * Loading restores the last column-mapping choices and the last Excel path, and a path that is
 * present makes the first render run a refresh. A refresh opens the workbook with InitExcelSheet
 * and then fills the grid with LoadExcelSheet, resetting the controls if either fails. Import runs
 * control checks, a confirmation, data validation, LogFileEdit and DataImport in that order,
 * writing a log line at each stage; log entries can be copied, saved, deleted or used to jump to
 * their Excel cell.
 */
using DevExpress.XtraReports.UI;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class OpenMarketSaleImportUC : MdiChildCommon
    {
        /// <summary>
        /// Form settings are keyed by type name and mode, and grid settings by the form config's ID
        /// plus mode, so buy and sale screens keep separate saved layouts and selections.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        /// <summary>
        /// Assigned only in the constructor: buy_m/buy_d for BUY, sale_m/sale_d for any other mode.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        private readonly string DET_TABLE_NAME;

        private DataRow m_dtRowCust = null;

        private SaleMstTable m_dbMst;
        private SaleDetTable m_dbDet;
        private DataTable m_dtTableMst;
        private DataTable m_dtTableDet;
        private DataRow m_dtRowMst;
        private DataRow m_dtRowDet;

        private BizMode m_bizMode;

        private bool m_isClosedData;
        private bool m_isReadOnlyAuth;

        private bool m_bNexusCheck = false;
        /// <summary>
        /// Bounds of the row range named in the import confirmation; the row count shown there is
        /// m_toIndex - m_fromIndex + 1, so 3 to 10 reports 8 rows.
        /// </summary>
        private int m_fromIndex;
        private int m_toIndex;

        public int MasterIndex { get; private set; }

        private string m_helpAddr = "http://vendor.example/faq/excel_sales.html";

        private Dictionary<readTextClass, string> dic = new Dictionary<readTextClass, string>();
        private Dictionary<string, int> masterKey = new Dictionary<string, int>();
        private int m_nLogFileff = -1;
        private string m_sLogFileName = string.Empty;

        public OpenMarketSaleImportUC(BizMode _bizMode)
        {
            InitializeComponent();

            // For a SALE instance the form key becomes "OpenMarketSaleImportUC_SALE"; the grid key
            // then appends "_SALE" again to that config's ID.
            m_cfgForm = GMod.GetUserConfig(GetType().Name + "_" + _bizMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_" + _bizMode.ToString());

            m_bizMode = _bizMode;

            // Only BUY takes this branch; every other mode value falls through to the sale tables
            // and sale background.
            if (m_bizMode == BizMode.BUY)
            {
                Title = "오픈마켓 매출 엑셀 가져오기";
                Name = BizMode.BUY.ToString();
                MST_TABLE_NAME = "buy_m";
                DET_TABLE_NAME = "buy_d";

                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
            }
            else
            {
                Title = "오픈마켓 매출 엑셀 가져오기";
                Name = BizMode.SALE.ToString();
                MST_TABLE_NAME = "sale_m";
                DET_TABLE_NAME = "sale_d";

                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
            }

            m_isClosedData = false;
            m_isReadOnlyAuth = false;

            // The name-only button and its two separators are hidden for every mode of this import
            // screen.
            btnPNameOnly.Visibility = Visibility.Collapsed;
            sp1.Visibility = Visibility.Collapsed;
            sp2.Visibility = Visibility.Collapsed;
        }

        /***********************************************************************************/
        private void OpenMarketSaleImport_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when the shared LoadedCommon step fails, and the
            // window then closes before any Excel work is done.
            if (!InitControls())
                Close();
        }

        private void OpenMarketSaleImport_ContentRendered(object sender, EventArgs e)
        {
            // InitControls fills txtPath only when the remembered file still exists, so a refresh
            // runs on first render only for a usable path.
            if (txtPath.Text != "")
                ControlsUtil.PerformClick(btnRefresh);
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Hands the form config to the shared closing routine.
            ClosingCommon(m_cfgForm);
        }

        /// <summary>
        /// F2 opens a file and F5 reloads it, each only with no modifier keys held; marking the
        /// event handled keeps the key from reaching child controls.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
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

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // The refresh runs only when OpenFile reports success, so a cancelled dialog leaves
            // the current sheet and grid as they are.
            if (OpenFile())
                ControlsUtil.PerformClick(btnRefresh);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is set back to the arrow on each exit path below.
            Cursor = Cursors.Wait;

            // If the workbook cannot be opened the sheet load is skipped entirely and the mapping
            // controls are reset.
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

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help page in an Internet Explorer process.
            System.Diagnostics.Process.Start("IEXPLORE.EXE", m_helpAddr);
        }
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            // Control checks run before the confirmation, so a missing setting stops the import
            // without asking the user anything.
            if (!IsValidControls())
            {
                Cursor = Cursors.Arrow;
                return;
            }

            // The resource format receives the first row, last row and their inclusive count, and
            // the result is appended after five fixed notice paragraphs separated by blank lines.
            string msg = string.Format(Properties.Resources.Str04379, m_fromIndex, m_toIndex, m_toIndex - m_fromIndex + 1);
            msg = Properties.Resources.Str04380 + "\n\n" + Properties.Resources.Str04381 + "\n\n" + Properties.Resources.Str04382 + "\n\n" + Properties.Resources.Str04383 + "\n\n" + Properties.Resources.Str04384 + "\n\n" + msg;
            // Anything but Yes cancels with no log entry and no data touched.
            if (MsgBox.ShowYesNo(msg, "") != MessageBoxResult.Yes)
            {
                Cursor = Cursors.Arrow;
                return;
            }

            AddLog(Properties.Resources.Str04390);
            // Validation failure writes the validation-end line, shows a message and returns
            // before LogFileEdit or DataImport run.
            if (!IsValidExcelData())
            {
                Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04388);
                MsgBox.ShowInformation(Properties.Resources.Str04385, GMod.GetApplicationProductName());
                return;
            }

            AddLog(Properties.Resources.Str04388);

            // Called after validation succeeds and before the import begins.
            LogFileEdit();

            AddLog(Properties.Resources.Str04395);
            // A failed import shows a message but still falls through to the final log line below.
            if (!DataImport())
            {
                Cursor = Cursors.Arrow;
                AddLog(Properties.Resources.Str04386);
                MsgBox.ShowInformation(Properties.Resources.Str04394, GMod.GetApplicationProductName());
            }

            Cursor = Cursors.Arrow;
            AddLog(Properties.Resources.Str04389);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Enter on an empty path opens the file dialog; with text present, a successful focus move
        /// swallows the key, and in every other case focus is put back on the path box.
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
            // An empty RemovedItems means no earlier sheet was selected, as on first fill, so the
            // sheet loads only on a real change of sheet.
            if (e.RemovedItems.Count == 0)
                return;

            if (cmbSheet == null || cmbSheet.SelectedItem == null)
                return;

            if (!LoadExcelSheet())
            {
                ResetControls();
                return;
            }
        }

        /// <summary>
        /// The from/to boxes are editable only while the range check box is ticked.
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
        /// Toolbar buttons pass true to the log helpers, while the context menu and keyboard
        /// shortcuts pass false.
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
        /// Enter jumps to the Excel cell of the selected log entry; A, C and S act only with Ctrl,
        /// while Delete removes entries with any modifiers.
        /// </summary>
        private void listViewLog_KeyDown(object sender, KeyEventArgs e)
        {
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
            // The clicked element's DataContext identifies the row; a double click on empty space
            // or a header gives no log item and is ignored.
            ListViewLog item = ((FrameworkElement)e.OriginalSource).DataContext as ListViewLog;

            if (item != null)
            {
                ExcelCellSelection(item);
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

        /***********************************************************************************/
        private bool InitControls()
        {
            // The shared load step must succeed before anything else is set up; on failure the
            // caller closes the window.
            if (!LoadedCommon(m_cfgForm))
                return false;

            InitDataGrid();

            // The customer finder is limited to the current business mode.
            var findPWindowParams = new CustomersFindWindow.Params("");
            findPWindowParams.BizMode = m_bizMode;
            fbCustomer.Parms = findPWindowParams;

            InitComboBox();

            InitCheckBox();

            // The box price mapping is shown only when the box price add-on is enabled.
            if (GVar.ConfigDB.AddonBoxPrice)
                dck_BoxPrice.Visibility = Visibility.Visible;

            // 창고
            J3Main.Modules.FillComboBoxUtil.Fill(cmbStoreHouses,
                J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.NONE, null);

            // 이전 마지막 설정 값
            cmbCustType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbCustType", "0"));

            cmbStoreType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbStoreType", "0"));

            cmbSaleCharge.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSaleCharge", "0"));
            cmbSaleChargeStoreType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSaleChargeStoreType", "0"));

            // 엑셀 파일 설정
            string excelPath = Properties.Settings.Default.ImportExcelPath_Buy;
            if (m_bizMode == BizMode.SALE)
                excelPath = Properties.Settings.Default.ImportExcelPath_Sale;

            if (File.Exists(excelPath))
            {
                txtPath.Text = excelPath;
            }
            else
            {
                if (m_bizMode == BizMode.SALE)
                    Properties.Settings.Default.ImportExcelPath_Sale = string.Empty;
                else
                    Properties.Settings.Default.ImportExcelPath_Buy = string.Empty;

                Properties.Settings.Default.Save();
            }

            // The box-or-quantity choice is offered only when box or bowl units are in use.
            if (!GVar.IsBoxUse && !GVar.IsBowlUse)
            {
                pnlBoxOrQty.Visibility = Visibility.Collapsed;
            }
            else
            {
                pnlBoxOrQty.Visibility = Visibility.Visible;
            }

            // Unchecked maps a single quantity column; checked hides it and shows box and piece
            // columns when only boxes are used, or box, bowl and piece columns when bowls are
            // used.
            if (chkBoxOrQty.IsChecked == false)   //수량으로 사용
            {
                dpQty.Visibility = Visibility.Visible;
                dpBoxQty.Visibility = Visibility.Collapsed;
                dpBowlQty.Visibility = Visibility.Collapsed;
                dpPceQty.Visibility = Visibility.Collapsed;
                if (GVar.IsBowlUse)
                    chkBoxOrQty.Content = Properties.Resources.Str06922;
                else
                    chkBoxOrQty.Content = Properties.Resources.Str02052;
            }
            else        //박스 수량으로 사용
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
                    chkBoxOrQty.Content = Properties.Resources.Str02052;
                    dpBoxQty.Visibility = Visibility.Visible;
                    dpBowlQty.Visibility = Visibility.Collapsed;
                    dpPceQty.Visibility = Visibility.Visible;
                }
                else
                {
                    chkBoxOrQty.Content = Properties.Resources.Str06922;
                    dpBoxQty.Visibility = Visibility.Visible;
                    dpBowlQty.Visibility = Visibility.Visible;
                    dpPceQty.Visibility = Visibility.Visible;
                }
            }

            return true;
        }

        private void InitDataGrid()
        {
            // The Excel preview grid uses the read-only view style with the per-mode grid
            // settings.
            dataGridExcel.SetMjStyle(m_cfgGrid, this,
                MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
        }

        private bool InitComboBox()
        {
            try
            {
                // Each tag pairs the on-screen label text with a field name, so cmbQty carries the
                // label of lblQty and the field "qty".
                cmbDealdate.Tag = new ComboBoxTag(lblDealdate.Content.ToString(), "dealdate");
                cmbCode2.Tag = new ComboBoxTag(lblCode2.Content.ToString(), "code2");
                cmbPname.Tag = new ComboBoxTag(lblPname.Content.ToString(), "pname");
                cmbCcode.Tag = new ComboBoxTag(lblCcode.Content.ToString(), "ccode");
                cmbPnorm.Tag = new ComboBoxTag(lblPnorm.Content.ToString(), "pnorm");
                cmbScode.Tag = new ComboBoxTag(lblScode.Content.ToString(), "scode");
                cmbQty.Tag = new ComboBoxTag(lblQty.Content.ToString(), "qty");
                cmbBoxQty.Tag = new ComboBoxTag(lblBoxQty.Content.ToString(), "box_qty");
                cmbBowlQty.Tag = new ComboBoxTag(lblBowlQty.Content.ToString(), "bowl_qty");
                cmbPceQty.Tag = new ComboBoxTag(lblPceQty.Content.ToString(), "pce_qty");
                cmbUnit.Tag = new ComboBoxTag(lblUnit.Content.ToString(), "unit");
                cmbSalePrice.Tag = new ComboBoxTag(lblSalePrice.Content.ToString(), "saleprice");
                // Without the box price add-on this combo gets no tag.
                if (GVar.ConfigDB.AddonBoxPrice)
                    cmbBox_price.Tag = new ComboBoxTag(lblBox_price.Content.ToString(), "box_price");
                cmbVat.Tag = new ComboBoxTag(lblVat.Content.ToString(), "vat");
                cmbRemarks.Tag = new ComboBoxTag(lblRemarks.Content.ToString(), "remarks");
                // The special-price combo has no label of its own, so its caption comes from a
                // resource string.
                cmbSpecialprice.Tag = new ComboBoxTag(Properties.Resources.Str02113, "special_price_yn");
                cmbDC.Tag = new ComboBoxTag(lblDC.Content.ToString(), "dc");
                cmbSale_Charge_name.Tag = new ComboBoxTag(lblSale_Charge_name.Content.ToString(), "charge_code");

                cmb_consignee_name.Tag = new ComboBoxTag(lbl_consignee_name.Content.ToString(), "consignee_name");
                cmb_consignee_zipcode.Tag = new ComboBoxTag(lbl_consignee_zipcode.Content.ToString(), "consignee_zipcode");
                cmb_consignee_addr_m.Tag = new ComboBoxTag(lbl_consignee_addr_m.Content.ToString(), "consignee_addr_m");
                cmb_consignee_addr_d.Tag = new ComboBoxTag(lbl_consignee_addr_d.Content.ToString(), "consignee_addr_d");
                cmb_consignee_telno.Tag = new ComboBoxTag(lbl_consignee_telno.Content.ToString(), "consignee_telno");
                cmb_consignee_hpno.Tag = new ComboBoxTag(lbl_consignee_hpno.Content.ToString(), "consignee_hpno");
                cmb_transport_msg.Tag = new ComboBoxTag(lbl_transport_msg.Content.ToString(), "transport_msg");
                cmb_freight_term.Tag = new ComboBoxTag(lbl_freight_term.Content.ToString(), "freight_term");

                cmb_tracking_number.Tag = new ComboBoxTag(lbl_tracking_number.Content.ToString(), "tracking_number");
                cmb_orderno.Tag = new ComboBoxTag(lbl_orderno.Content.ToString(), "orderno");

                // With the delivery add-on off, the shipping and tracking sections are hidden,
                // though their combos keep the tags set above.
                if (!GVar.ConfigDB.AddonSaleDelivery)
                {
                    shippingInfoGrid.Visibility = Visibility.Collapsed;
                    dck_trackingNumber.Visibility = Visibility.Collapsed;
                }

                // Special price mapping shows when the restriction setting is "0" or the user ID
                // is admin in any letter case, e.g. "Admin".
                if (GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "0" || GVar.LoginUser.UserID.ToLower() == "admin")
                {
                    DPSpecialprice.Visibility = Visibility.Visible;
                }
                else
                {
                    DPSpecialprice.Visibility = Visibility.Collapsed;
                }

                // Without the expiration add-on the row is collapsed to zero height and its combo
                // gets no tag; with it, both modes tag the same field.
                if (!GVar.ConfigDB.AddonExpriation)
                {
                    Rdf_Expr.Height = new GridLength(0);
                    dck_expriation_date.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (m_bizMode == BizMode.SALE)
                        cmb_expriation_date.Tag = new ComboBoxTag(lbl_expriation_date.Content.ToString(), "expriation_date");
                    else
                        cmb_expriation_date.Tag = new ComboBoxTag(lbl_expriation_date.Content.ToString(), "expriation_date");
                }

                // Lot mapping follows the same rule: a zero-height row and no tag unless lot
                // management is on.
                if (!GVar.ConfigDB.AddonLotManage)
                {
                    Rdf_Lot.Height = new GridLength(0);
                    dck_lot_code.Visibility = Visibility.Collapsed;
                }
                else
                {
                    cmb_lot_code.Tag = new ComboBoxTag(lbl_lot_code.Content.ToString(), "lot_code");
                }

            }
            catch (Exception ex)
            {
                // Any exception while tagging or adjusting visibility is shown to the user and
                // reported as false.
                MsgBox.ShowInformation(ex.Message, "");
                return false;
            }

            return true;
        }
    }
}
