/*
 * Code-behind for a docked child form that manages OCR results on five grids: customer mapping,
 * product mapping, OCR slip masters with their detail lines, and OCR deposit/withdrawal records.
 * The constructor loads the form's saved settings and one layout config per grid, keyed by the
 * form config ID. Loading checks the base-class setup, fills the filter combos from saved indexes,
 * styles the grids and runs the first query. Buttons, shortcut keys, filter changes and tab
 * changes all route to refresh, mapping, registration or image methods. One shared flag stops an
 * Enter key from opening the customer or product selection window twice. Closing saves the form
 * settings and every grid layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class OCRMapManageUC : MdiChildCommon
    {
        private const int MAP_TYPE_CUSTOMER = 0;
        private const int MAP_TYPE_PRODUCT = 1;
        private const int ARBITRARY_PRODUCT_CODE = 1;

        private IConfigManager m_cfgForm;
        /// <summary>
        /// Holds one config per grid in a fixed order: 0 CustMap, 1 ProdMap, 2 OcrM, 3 OcrD, 4
        /// Receive. The constructor and InitSpread_Main both depend on that order.
        /// </summary>
        private IConfigManager[] m_cfgGrids = new IConfigManager[5];

        /// <summary>
        /// Each table starts as null and is not assigned anywhere in this class's own code.
        /// </summary>
        private DataTable m_dtTable_CustMap = null;
        private DataTable m_dtTable_ProdMap = null;
        private DataTable m_dtTable_OcrM = null;
        private DataTable m_dtTable_OcrD = null;
        private DataTable m_dtTable_Receive = null;

        private string m_ocrCustomerNameColumnName = string.Empty;
        private bool m_ocrCustomerNameColumnChecked = false;
        /// <summary>
        /// Re-entrancy guard shared by the Enter-key and cell-validation handlers of both mapping
        /// grids. While one of them has the selection window open, a nested trigger returns without
        /// opening a second one.
        /// </summary>
        private bool m_isFindWindowOpening = false;

        public OCRMapManageUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            // Each grid's key is the form config ID plus its own suffix, so every grid keeps a
            // separate saved layout.
            m_cfgGrids[0] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_CustMap");
            m_cfgGrids[1] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_ProdMap");
            m_cfgGrids[2] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OcrM");
            m_cfgGrids[3] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_OcrD");
            m_cfgGrids[4] = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Receive");
        }

        #region ○ Common Events

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // If the view/use authority check fails, the form closes as soon as it renders.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load step fails, the form closes without running a query.
            if (InitControls() == false)
            {
                Close();
                return;
            }

            RefreshSheetMain();
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form settings are saved first, then each grid's layout, skipping any grid that is
            // null.
            ClosingCommon(m_cfgForm);

            if (dataGrid_CustMap != null) { dataGrid_CustMap.MjSaveLayout(); }
            if (dataGrid_ProdMap != null) { dataGrid_ProdMap.MjSaveLayout(); }
            if (dataGrid_OcrM != null) { dataGrid_OcrM.MjSaveLayout(); }
            if (dataGrid_OcrD != null) { dataGrid_OcrD.MjSaveLayout(); }
            if (dataGrid_Receive != null) { dataGrid_Receive.MjSaveLayout(); }
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // F5 and F8 act only with no modifier keys. They click the Query and Excel
                // buttons, and the key is marked handled so it goes no further.
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion

        #region ○ InitControls Methods

        private bool InitControls()
        {
            // Order matters here: the base-class load must succeed before the combos are filled
            // and the grids are styled.
            if (LoadedCommon(m_cfgForm) == false) { return false; }

            InitControls_Main();
            InitSpread_Main();

            return true;
        }

        private void InitControls_Main()
        {
            // Both mapping-state combos share this one list, with key 0 showing the resource text.
            // Each combo stores and restores its selection as a position in the list, and 0 is
            // passed as the fallback for a missing or unreadable saved value.
            List<KeyValuePair<int, string>> mapStates = new List<KeyValuePair<int, string>>();
            mapStates.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00428));
            mapStates.Add(new KeyValuePair<int, string>(1, "자동매핑"));
            mapStates.Add(new KeyValuePair<int, string>(2, "수동매핑"));
            mapStates.Add(new KeyValuePair<int, string>(3, "미매핑"));

            cmbCustMapState.ItemsSource = mapStates;
            cmbCustMapState.SelectedIndex = ToInt(m_cfgForm.GetValue("cmbCustMapState", "0"), 0);

            cmbProdMapState.ItemsSource = mapStates;
            cmbProdMapState.SelectedIndex = ToInt(m_cfgForm.GetValue("cmbProdMapState", "0"), 0);

            List<KeyValuePair<int, string>> registerStates = new List<KeyValuePair<int, string>>();
            registerStates.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00428));
            registerStates.Add(new KeyValuePair<int, string>(1, "미등록"));
            registerStates.Add(new KeyValuePair<int, string>(2, "등록완료"));

            cmbSlipRegisterState.ItemsSource = registerStates;
            cmbSlipRegisterState.SelectedIndex = ToInt(m_cfgForm.GetValue("cmbSlipRegisterState", "0"), 0);

            // The keys here are -1, 0, 1, 2 and 9, but the saved value is the list position, not
            // the key. For example, a saved "4" selects the entry whose key is 9.
            List<KeyValuePair<int, string>> receiveProcessStates = new List<KeyValuePair<int, string>>();
            receiveProcessStates.Add(new KeyValuePair<int, string>(-1, J3Main.Properties.Resources.Str00428));
            receiveProcessStates.Add(new KeyValuePair<int, string>(0, "미처리"));
            receiveProcessStates.Add(new KeyValuePair<int, string>(1, "등록완료"));
            receiveProcessStates.Add(new KeyValuePair<int, string>(2, "처리제외"));
            receiveProcessStates.Add(new KeyValuePair<int, string>(9, "오류"));

            cmbReceiveProcessStatus.ItemsSource = receiveProcessStates;
            cmbReceiveProcessStatus.SelectedIndex = ToInt(m_cfgForm.GetValue("cmbReceiveProcessStatus", "0"), 0);

            // Key -1 sits at position 0, so a saved index of "0" selects the resource-text entry
            // and not key 0.
            List<KeyValuePair<int, string>> receiveDealTypes = new List<KeyValuePair<int, string>>();
            receiveDealTypes.Add(new KeyValuePair<int, string>(-1, J3Main.Properties.Resources.Str00428));
            receiveDealTypes.Add(new KeyValuePair<int, string>(0, "현금"));
            receiveDealTypes.Add(new KeyValuePair<int, string>(1, "카드"));
            receiveDealTypes.Add(new KeyValuePair<int, string>(2, "통장"));

            cmbReceiveDealType.ItemsSource = receiveDealTypes;
            cmbReceiveDealType.SelectedIndex = ToInt(m_cfgForm.GetValue("cmbReceiveDealType", "0"), 0);

            List<KeyValuePair<int, string>> receiveDateTypes = new List<KeyValuePair<int, string>>();
            receiveDateTypes.Add(new KeyValuePair<int, string>(0, "생성일자 : "));
            receiveDateTypes.Add(new KeyValuePair<int, string>(1, "승인일자 : "));

            cmbReceiveDateType.ItemsSource = receiveDateTypes;
            cmbReceiveDateType.SelectedIndex = ToInt(m_cfgForm.GetValue("cmbReceiveDateType", "0"), 0);


            List<KeyValuePair<int, string>> dateTypes = new List<KeyValuePair<int, string>>();
            dateTypes.Add(new KeyValuePair<int, string>(0, "생성일자 : "));
            dateTypes.Add(new KeyValuePair<int, string>(1, "거래일자 : "));

            cmbDate.ItemsSource = dateTypes;
            cmbDate.SelectedIndex = ToInt(m_cfgForm.GetValue("cmbDate", "0"), 0);

            // Runs after all combos are filled, so button state follows the tab selected at load
            // time.
            SetTabButtonState();
        }

        private void InitSpread_Main()
        {
            // The first four grids are styled unconditionally. The Receive grid is styled only
            // when both it and its config exist.
            dataGrid_CustMap.SetMjStyle(m_cfgGrids[0], this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid_ProdMap.SetMjStyle(m_cfgGrids[1], this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid_OcrM.SetMjStyle(m_cfgGrids[2], this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            dataGrid_OcrD.SetMjStyle(m_cfgGrids[3], this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            if (dataGrid_Receive != null && m_cfgGrids[4] != null)
            {
                dataGrid_Receive.SetMjStyle(m_cfgGrids[4], this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
            }

            // Runs after SetMjStyle, so the column visibility and positions set there are applied
            // on top of whatever styling set.
            EnsureOcrMasterRegisterStateColumn();

            // Count and key columns are formatted with 0 decimals. Only mapped_item_count is
            // checked for existence first; the others are formatted without a check.
            dataGrid_OcrM.SetColumnTypeNumber("midx", 0, false, false, true, false);
            dataGrid_OcrM.SetColumnTypeNumber("item_count", 0, false, false, true, false);
            dataGrid_OcrM.SetColumnTypeNumber("registered_item_count", 0, false, false, true, false);

            if (dataGrid_OcrM.Columns.GetColumnByFieldName("mapped_item_count") != null)
            {
                dataGrid_OcrM.SetColumnTypeNumber("mapped_item_count", 0, false, false, true, false);
            }

            dataGrid_OcrM.SetColumnTypeNumber("unmapped_count", 0, false, false, true, false);

            dataGrid_OcrD.SetColumnTypeNumber("ocr_seq", 0, false, false, true, false);
            // Quantity uses the quantity decimal setting, while price, amount, vat and total use
            // the amount decimal setting.
            dataGrid_OcrD.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid_OcrD.SetColumnTypeNumber("price", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid_OcrD.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid_OcrD.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid_OcrD.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            // 입출금 매입/매출 그리드
            // MjDataGrid.SetColumnTypeNumber는 column parameter가 아니라 fieldName parameter를 받는다.
            if (dataGrid_Receive != null && dataGrid_Receive.Columns != null)
            {
                // Each Receive column is formatted only if the grid defines it, so a missing
                // column is skipped without an error.
                if (dataGrid_Receive.Columns.GetColumnByFieldName("midx") != null)
                {
                    dataGrid_Receive.SetColumnTypeNumber("midx", 0, false, false, true, false);
                }

                if (dataGrid_Receive.Columns.GetColumnByFieldName("supply_amount") != null)
                {
                    dataGrid_Receive.SetColumnTypeNumber("supply_amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                }

                if (dataGrid_Receive.Columns.GetColumnByFieldName("vat_amount") != null)
                {
                    dataGrid_Receive.SetColumnTypeNumber("vat_amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                }

                if (dataGrid_Receive.Columns.GetColumnByFieldName("approval_amount") != null)
                {
                    dataGrid_Receive.SetColumnTypeNumber("approval_amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                }

                if (dataGrid_Receive.Columns.GetColumnByFieldName("linked_nidx") != null)
                {
                    dataGrid_Receive.SetColumnTypeNumber("linked_nidx", 0, false, false, true, false);
                }
            }
        }

        /// <summary>
        /// Scans OcrM columns, matching field names case-insensitively; if two columns share a
        /// name, the last one found wins. It then forces fixed positions: register_state at 0, slip
        /// image at 1, OCR customer name at 4, mapped customer code at 5 and mapped customer name
        /// at 6, all visible and listed in the column chooser.
        /// </summary>
        private void EnsureOcrMasterRegisterStateColumn()
        {
            if (dataGrid_OcrM == null || dataGrid_OcrM.Columns == null)
            {
                return;
            }

            DevExpress.Xpf.Grid.GridColumn registerStateColumn = null;
            DevExpress.Xpf.Grid.GridColumn registeredItemCountColumn = null;
            DevExpress.Xpf.Grid.GridColumn mappedItemCountColumn = null;

            foreach (DevExpress.Xpf.Grid.GridColumn column in dataGrid_OcrM.Columns)
            {
                if (column == null)
                {
                    continue;
                }

                if (string.Equals(column.FieldName, "register_state", StringComparison.OrdinalIgnoreCase))
                {
                    registerStateColumn = column;
                }
                else if (string.Equals(column.FieldName, "registered_item_count", StringComparison.OrdinalIgnoreCase))
                {
                    registeredItemCountColumn = column;
                }
                else if (string.Equals(column.FieldName, "mapped_item_count", StringComparison.OrdinalIgnoreCase))
                {
                    mappedItemCountColumn = column;
                }
            }

            if (registerStateColumn != null)
            {
                registerStateColumn.Visible = true;
                registerStateColumn.ShowInColumnChooser = true;
                registerStateColumn.VisibleIndex = 0;
            }

            if (colOcrSlipImage != null)
            {
                colOcrSlipImage.Visible = true;
                colOcrSlipImage.ShowInColumnChooser = true;
                colOcrSlipImage.VisibleIndex = 1;
            }

            // 쿼리 조회 컬럼 baseline 보강
            if (colOcrCustomerName != null)
            {
                colOcrCustomerName.Visible = true;
                colOcrCustomerName.ShowInColumnChooser = true;
                colOcrCustomerName.VisibleIndex = 4;
            }

            if (colMappedCustomerCode != null)
            {
                colMappedCustomerCode.Visible = true;
                colMappedCustomerCode.ShowInColumnChooser = true;
                colMappedCustomerCode.VisibleIndex = 5;
            }

            if (colMappedCustomerName != null)
            {
                colMappedCustomerName.Visible = true;
                colMappedCustomerName.ShowInColumnChooser = true;
                colMappedCustomerName.VisibleIndex = 6;
            }

            // mapped_item_count is always made visible, but it is moved only when
            // registered_item_count also exists; otherwise its position is left alone.
            if (mappedItemCountColumn != null)
            {
                mappedItemCountColumn.Visible = true;
                mappedItemCountColumn.ShowInColumnChooser = true;

                if (registeredItemCountColumn != null)
                {
                    registeredItemCountColumn.Visible = true;
                    registeredItemCountColumn.ShowInColumnChooser = true;

                    // The position is read after the column is made visible, and a negative value
                    // is clamped to 0. Example: registered at 7 puts mapped at 8; registered at -1
                    // becomes 0, which puts mapped at 1.
                    int visibleIndex = registeredItemCountColumn.VisibleIndex;
                    if (visibleIndex < 0)
                    {
                        visibleIndex = 0;
                    }

                    mappedItemCountColumn.VisibleIndex = visibleIndex + 1;
                }
            }
        }

        #endregion

        #region ○ Control Events

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheetMain();
        }

        private void btnClearMap_Click(object sender, RoutedEventArgs e)
        {
            ClearSelectedMapRows();
        }

        private void btnAutoProductMap_Click(object sender, RoutedEventArgs e)
        {
            AutoMapCurrentProductRows();
        }

        /// <summary>
        /// Buy and sale registration share one method and differ only in the BizMode passed.
        /// </summary>
        private void btnRegisterBuy_Click(object sender, RoutedEventArgs e)
        {
            RegisterSelectedOcrToSlip(BizMode.BUY);
        }

        private void btnRegisterSale_Click(object sender, RoutedEventArgs e)
        {
            RegisterSelectedOcrToSlip(BizMode.SALE);
        }

        private void btnDeleteRegisteredSlip_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedRegisteredSlips();
        }        

        /// <summary>
        /// Deposit and withdrawal registration share one method: SALE registers deposits and BUY
        /// registers withdrawals.
        /// </summary>
        private void btnRegisterReceive_Click(object sender, RoutedEventArgs e)
        {
            // OCR입금 > 입금전표
            RegisterSelectedOcrReceipt(BizMode.SALE);
        }

        private void btnRegisterPayment_Click(object sender, RoutedEventArgs e)
        {
            // OCR출금 > 출금전표
            RegisterSelectedOcrReceipt(BizMode.BUY);
        }

        private void btnDeleteReceive_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedOcrReceipt();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintMain();
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            ExcelMain();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Changes raised before the form has loaded are ignored. After that, a tab switch updates
        /// button state first and then queries for the new tab.
        /// </summary>
        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsLoaded == false)
            {
                return;
            }

            SetTabButtonState();
            RefreshSheetMain();
        }

        /// <summary>
        /// Enter in any search box runs the same path as clicking Query, which is also the path F5
        /// takes.
        /// </summary>
        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Skipped before load, and also when nothing was selected before the change, such as the
        /// first assignment of a saved index. In those cases nothing is saved or refreshed.
        /// </summary>
        private void SearchCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsLoaded == false)
            {
                return;
            }

            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Only the combo that raised the event has its index saved. A sender that matches none
            // of these branches still triggers the refresh below.
            if (sender == cmbCustMapState)
            {
                m_cfgForm.SetValue("cmbCustMapState", cmbCustMapState.SelectedIndex.ToString());
            }
            else if (sender == cmbProdMapState)
            {
                m_cfgForm.SetValue("cmbProdMapState", cmbProdMapState.SelectedIndex.ToString());
            }
            else if (sender == cmbSlipRegisterState)
            {
                m_cfgForm.SetValue("cmbSlipRegisterState", cmbSlipRegisterState.SelectedIndex.ToString());
            }
            else if (sender == cmbReceiveProcessStatus)
            {
                m_cfgForm.SetValue("cmbReceiveProcessStatus", cmbReceiveProcessStatus.SelectedIndex.ToString());
            }
            else if (sender == cmbReceiveDealType)
            {
                m_cfgForm.SetValue("cmbReceiveDealType", cmbReceiveDealType.SelectedIndex.ToString());
            }
            else if (sender == cmbReceiveDateType)
            {
                m_cfgForm.SetValue("cmbReceiveDateType", cmbReceiveDateType.SelectedIndex.ToString());
            }

            RefreshSheetMain();
        }

        private void dataGrid_CustMap_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SelectCustomerForCurrentRow();
        }

        private void dataGrid_ProdMap_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SelectProductForCurrentRow();
        }

        /// <summary>
        /// Acts only on a plain Enter in the connect_name column. The key is marked handled before
        /// the guard check, so the grid does not process the Enter even when a selection window is
        /// already open.
        /// </summary>
        private void dataGrid_CustMap_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return || e.KeyboardDevice.Modifiers != ModifierKeys.None)
            {
                return;
            }

            if (dataGrid_CustMap.CurrentColumn == null || dataGrid_CustMap.CurrentColumn.FieldName != "connect_name")
            {
                return;
            }

            e.Handled = true;

            if (m_isFindWindowOpening)
            {
                return;
            }

            // The finally block clears the guard even if the selection throws, so later Enter
            // presses still work.
            try
            {
                m_isFindWindowOpening = true;
                SelectCustomerForCurrentRow();
            }
            finally
            {
                m_isFindWindowOpening = false;
            }
        }

        /// <summary>
        /// Mirrors the customer handler for the product grid and shares the same guard flag.
        /// </summary>
        private void dataGrid_ProdMap_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return || e.KeyboardDevice.Modifiers != ModifierKeys.None)
            {
                return;
            }

            if (dataGrid_ProdMap.CurrentColumn == null || dataGrid_ProdMap.CurrentColumn.FieldName != "connect_name")
            {
                return;
            }

            e.Handled = true;

            if (m_isFindWindowOpening)
            {
                return;
            }

            try
            {
                m_isFindWindowOpening = true;
                SelectProductForCurrentRow();
            }
            finally
            {
                m_isFindWindowOpening = false;
            }
        }

        /// <summary>
        /// Selection sync runs first, then the detail grid is reloaded for the newly current master
        /// row.
        /// </summary>
        private void dataGrid_OcrM_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            if (dataGrid_OcrM != null)
            {
                dataGrid_OcrM.RowChangedSelection(e);
            }

            RefreshSheet_OcrDetailByCurrentMaster();
        }

        private void dataGrid_OcrM_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenSelectedRegisteredSlip();
        }

        private void dataGrid_OcrD_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SelectProductForCurrentOcrDetail();
        }
        /// <summary>
        /// The image button's Tag supplies the OCR master midx. If the Tag is missing or not a
        /// positive number, the focused master row's midx is used instead.
        /// </summary>
        private void btnViewOcrSlipImage_Click(object sender, RoutedEventArgs e)
        {            
            e.Handled = true;

            Button btn = sender as Button;
            int midx = ToInt(btn == null ? null : btn.Tag, 0);

            if (midx <= 0)
            {
                DataRow row = GetFocusedOcrMasterRow();
                midx = ToInt(GetRowValue(row, "midx"), 0);
            }

            // Neither source gave a positive midx, so the user is told to pick a row and no image
            // is shown.
            if (midx <= 0)
            {
                MessageBox.Show("이미지를 확인할 OCR 자료를 선택하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return;
            }

            ShowOcrSlipImage(midx);
        }

        /// <summary>
        /// Changing the current deposit/withdrawal row re-evaluates which registration buttons are
        /// enabled.
        /// </summary>
        private void dataGrid_Receive_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            if (dataGrid_Receive != null)
            {
                dataGrid_Receive.RowChangedSelection(e);
            }

            SetOcrReceiptRegisterButtonState();
        }

        private void dataGrid_Receive_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OpenLinkedOcrReceiptSlip();
        }

        /// <summary>
        /// The button Tag carries a key such as "R-12" or "P-5". If it does not parse, both the
        /// source type and midx come from the focused Receive row instead.
        /// </summary>
        private void btnViewReceiveImage_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            Button btn = sender as Button;
            string receiptKey = btn == null || btn.Tag == null ? string.Empty : btn.Tag.ToString();

            string sourceType;
            int midx;

            if (TryParseOcrReceiptKey(receiptKey, out sourceType, out midx) == false)
            {
                DataRow row = GetFocusedReceiveRow();
                sourceType = GetRowValue(row, "source_type").Trim().ToUpperInvariant();
                midx = ToInt(GetRowValue(row, "midx"), 0);
            }

            // Only source types R and P with a positive midx can show an image; anything else
            // shows a message.
            if (midx <= 0 || (sourceType != "R" && sourceType != "P"))
            {
                MessageBox.Show("이미지를 확인할 OCR 입출금자료를 선택하여 주십시오.", J3Main.Properties.Resources.Str01055);
                return;
            }

            ShowOcrReceiptImage(sourceType, midx);
        }

        /// <summary>
        /// Splits on '-' and requires exactly two parts. Example: "p-12" gives "P" and 12 and
        /// returns true, while "R-0", "X-3" and "R-1-2" return false. The number part is not
        /// trimmed but is parsed with int.TryParse's default whitespace allowance. The outputs may
        /// hold partial values on false, so callers must rely on the return value.
        /// </summary>
        private bool TryParseOcrReceiptKey(string receiptKey, out string sourceType, out int midx)
        {
            sourceType = string.Empty;
            midx = 0;

            if (string.IsNullOrWhiteSpace(receiptKey))
            {
                return false;
            }

            string[] parts = receiptKey.Split(new char[] { '-' });
            if (parts.Length != 2)
            {
                return false;
            }

            sourceType = parts[0].Trim().ToUpperInvariant();
            if (sourceType != "R" && sourceType != "P")
            {
                return false;
            }

            return int.TryParse(parts[1], out midx) && midx > 0;
        }

        #endregion

        #region ○ Grid Column Events

        /// <summary>
        /// Acts only when the grid reports that Enter ended the edit. After the selection, the cell
        /// is marked valid so the edit is accepted. The shared guard stops this from opening a
        /// second window alongside the PreviewKeyDown path.
        /// </summary>
        private void GridColumn_CustConnectName_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            if (dataGrid_CustMap.IsEnterKeyPressed == false)
            {
                return;
            }

            if (m_isFindWindowOpening)
            {
                return;
            }

            try
            {
                m_isFindWindowOpening = true;

                SelectCustomerForCurrentRow();
                e.IsValid = true;
            }
            finally
            {
                m_isFindWindowOpening = false;
            }
        }

        /// <summary>
        /// Same flow as the customer validator, using the product grid and the product selection.
        /// </summary>
        private void GridColumn_ProdConnectName_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            if (dataGrid_ProdMap.IsEnterKeyPressed == false)
            {
                return;
            }

            if (m_isFindWindowOpening)
            {
                return;
            }

            try
            {
                m_isFindWindowOpening = true;

                SelectProductForCurrentRow();
                e.IsValid = true;
            }
            finally
            {
                m_isFindWindowOpening = false;
            }
        }
        #endregion
    }
}
