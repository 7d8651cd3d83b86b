/*
 * Applies one set of field values to many customer rows at once. The user ticks a chk_ box per
 * field, which enables the matching dcp_ value panel, and fills in the value. Saving applies only
 * the ticked fields to every row selected in the grid handed to the constructor. Save, by button
 * or F2, runs DataSave: it checks that some field is ticked, validates, asks for confirmation,
 * then calls UpdateUnit for each row. UpdateUnit reloads that customer, and its shop row when the
 * shop addon is on, into the shared m_dtTable and m_dtTable_Shop, copies the ticked fields through
 * AssignData, and writes the row with DbUpdate. DataSave then inserts or updates the shop row
 * according to m_ShopSaveMode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    public partial class CustomersMultiSaveWindow : Window
    {
        /// <summary>회원 등급 combo keys: level - 1 (mb_lv is saved as SelectedIndex + 1; the extra levels 6-10 are keys 5-9)</summary>
        private enum ShopMbLvType { MB_LV1 = 0, MB_LV2 = 1, MB_LV3 = 2, MB_LV4 = 3, MB_LV5 = 4 }

        /// <summary>
        /// Maximum code length constant, kept as a class-level value.
        /// </summary>
        private const int CODE_MAX_LENGTH = 6;
        /// <summary>
        /// The constructor sets this to "-1".
        /// </summary>
        public string Code { get; set; }
        public string AddNewDefaultText { private get; set; }
        /// <summary>
        /// Must be set before the window loads. InitControls uses it to choose which of the
        /// purchase and sale groups are shown. AssignData and DataSave skip the shop and some
        /// sale-only fields when it is BUY.
        /// </summary>
        public BizMode BizType { get; set; }
        public string comp_name { get; set; }

        /// <summary>
        /// Customer table gateway. UpdateUnit loads one customer by code through it, and DbUpdate
        /// writes that customer's row back.
        /// </summary>
        private CustomersTable m_dbObject = null;
        /// <summary>
        /// Holds only the customer currently being saved, in Rows[0]. UpdateUnit replaces it for
        /// every grid row, and DataSave reads its login_id right after UpdateUnit returns.
        /// </summary>
        private DataTable m_dtTable = null;

        /// <summary>
        /// Form config used by the common load and close helpers. The grid config is looked up by
        /// this config's id.
        /// </summary>
        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid = null;
        /// <summary>
        /// Read once in InitComboBox to preselect the VAT type combo.
        /// </summary>
        IConfigManager m_cfgForm2 = null; // 거래처관리 설정(VAT구분 기본값)

        /// <summary>
        /// The caller's grid. Its SelectedItems, cast to DataRowView, are the rows DataSave saves
        /// and the rows the two licence checks count.
        /// </summary>
        GridControl m_Grid = null;

        //////////////////////////////////////////////////////////////////SHOP/////////////////////////////////////////////////////
        CustomerShopTable m_dbObject_Shop = null;
        /// <summary>
        /// Shop row for the current customer. It is loaded only when AddonShopManage is on, and
        /// RefreshDataShop makes sure Rows[0] exists.
        /// </summary>
        DataTable m_dtTable_Shop = null;
        /// <summary>
        /// Set for each customer by RefreshDataShop: ADDNEW when the customer had no shop row, EDIT
        /// otherwise. DataSave uses it to choose between insert and update.
        /// </summary>
        private SaveMode m_ShopSaveMode;

        /// <summary>
        /// The grid argument is kept as-is. Its current selection is read at save time, not copied
        /// here.
        /// </summary>
        public CustomersMultiSaveWindow(GridControl _grid)
        {
            InitializeComponent();

            m_Grid = _grid;

            // Both table objects share the global database connection GVar.Db.
            m_dbObject = new CustomersTable(GVar.Db);

            // The grid config is keyed by the form config's id, so the form config must be loaded
            // first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Set before the window is shown, so the property holds "-1" from construction on.
            this.Code = "-1";

            // 거래처관리 설정에서 VAT구분 기본값을 가져오기 위함
            Type type = Type.GetType("J3Main.CustomersManageUC");
            // Only the type's Name is used, so this reads the user config stored under the key
            // "CustomersManageUC", version 1.
            m_cfgForm2 = GMod.GetUserConfig(type.Name, 1);

            // This is created even when the shop addon is off. It is only used when
            // AddonShopManage is on.
            m_dbObject_Shop = new CustomerShopTable(GVar.Db);
        }

        /// <summary>
        /// Runs after layout. A false from InitControls closes the window before the user can edit
        /// anything.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
            }
        }

        /// <summary>
        /// The edit right is checked after rendering, and the window closes without it.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked against the customer management screen's EDIT right, not this
            // window's own name. Without it the window closes right after it is first shown.
            if (!GVar.Auth.CheckAuth("CustomersManageUC", AuthorityType.EDIT, false, true, true))
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A close after a successful save skips the prompt. Otherwise the user is asked to
            // confirm when any field is ticked.
            if (DialogResult != true)
            {
                if (IsCheckYn() == true)
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.Str05185, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                    {
                        // Cancelling keeps the window open with all ticks and values intact. The
                        // common closing routine is then skipped for this attempt.
                        e.Cancel = true;
                        return;
                    }
                }
            }

            // Reached on every close that was not cancelled, including after a save, where
            // DialogResult is true.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// F2 with no modifier keys saves. Ctrl+F2 and similar combinations pass through.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // PerformClick goes through btnSave_Click, so F2 and a mouse click follow the same
                // DataSave path.
                ControlsUtil.PerformClick(btnSave);
                // Marking the key handled stops F2 from also reaching the focused control.
                e.Handled = true;
            }
        }

        private void cmbOcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection made when the combo is filled, where nothing was removed.
            // Later changes limit both manager finders to the chosen office.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // A new Params is built with an empty string and only Ocode set. The same instance is
            // given to both manager finders, so both are limited to the same office.
            EmployeesFindWindow.Params parms = new EmployeesFindWindow.Params(string.Empty);
            // SelectedValue is cast straight to int. It comes from the office list filled in
            // InitComboBox.
            parms.Ocode = (int)cmbOcode.SelectedValue;

            fbCharge.Parms = parms;
            fbCharge2.Parms = parms;
        }

        private void txtSettlementDay_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Settlement days must be 0–31. An out-of-range value is reset to 0 and focus is kept
            // in the box.
            if (this.txtSettlementDay.Value < 0 || this.txtSettlementDay.Value > 31)
            {
                // The message appears before the value is reset, so the user sees why the entry
                // was changed.
                MsgBox.ShowInformation(Properties.Resources.Str05186, string.Empty);

                // The out-of-range entry becomes "0" rather than the nearest bound. For example,
                // 45 becomes 0, not 31.
                this.txtSettlementDay.Text = "0";
                this.txtSettlementDay.Focus();
                this.txtSettlementDay.SelectAll();

                // Handling PreviewLostKeyboardFocus cancels the focus change in WPF, so focus
                // stays in the settlement-day box.
                e.Handled = true;
            }
        }

        private void txtLoginPasswdConfirm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // When ControlsUtil.MyMoveFocus reports that it moved focus for this key, the key is
            // swallowed so the password box does not also process it.
            if (ControlsUtil.MyMoveFocus(sender, e, true) == true)
            {
                e.Handled = true;
                return;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // All saving, validation and messaging happen in DataSave.
            this.DataSave();
        }

        /// <summary>
        /// The three category add buttons differ only in the index passed to
        /// CustomerCategoryManageWindow (0, 1, 2) and in the category key used to refill their own
        /// combo.
        /// </summary>
        private void btnCustCateAdd_Click(object sender, RoutedEventArgs e)
        {
            CustomerCategoryManageWindow f = new CustomerCategoryManageWindow(0);
            f.Owner = this;
            // The category selector inside the manager window is disabled, so the user stays on
            // the category this button opened.
            f.m_cmbCateEnable = false;

            if (f.ShowDialog() == true)
            {
                // The combo is refilled only when the dialog returns true. The current
                // SelectedValue is passed so the user's choice survives the refill.
                FillComboBoxUtil.Fill(this.cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category"),
                        FillComboBoxUtil.TopItemType.NONE, this.cmbCustCateCode.SelectedValue);
            }
        }

        private void btnCustCate2Add_Click(object sender, RoutedEventArgs e)
        {
            CustomerCategoryManageWindow f = new CustomerCategoryManageWindow(1);
            f.Owner = this;
            f.m_cmbCateEnable = false;

            if (f.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(this.cmbCustCate2Code, CustomerCategoryTable.GetFillComboBoxData("customer_category2"),
                        FillComboBoxUtil.TopItemType.NONE, this.cmbCustCate2Code.SelectedValue);
            }
        }

        private void btnCustCate3Add_Click(object sender, RoutedEventArgs e)
        {
            CustomerCategoryManageWindow f = new CustomerCategoryManageWindow(2);
            f.Owner = this;
            f.m_cmbCateEnable = false;

            if (f.ShowDialog() == true)
            {
                FillComboBoxUtil.Fill(this.cmbCustCate3Code, CustomerCategoryTable.GetFillComboBoxData("customer_category3"),
                        FillComboBoxUtil.TopItemType.NONE, this.cmbCustCate3Code.SelectedValue);
            }
        }

        /// <summary>
        /// Each help button from here on only shows resource texts, joined by blank lines, under
        /// the product name. They read and change no data.
        /// </summary>
        private void btnCustCateCode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(
                Properties.Resources.Str05183 + "\n\n" +
                Properties.Resources.Str05184,
                GMod.GetApplicationProductName());
        }

        private void btnBeginRecvbl_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(
                Properties.Resources.Str05187 + "\n\n" +
                Properties.Resources.Str05192,
                GMod.GetApplicationProductName());
        }

        private void btnSaleDcrate_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(
                Properties.Resources.Str05188 + "\n\n" +
                Properties.Resources.Str05189, GMod.GetApplicationProductName());
        }

        private void btnLimitAmt_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(
                Properties.Resources.Str05181,
                GMod.GetApplicationProductName());
        }

        private void btnPrintRecvbl_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(
                Properties.Resources.Str05180 + "\n\n" +
                Properties.Resources.Str05204 + "\n\n" +
                Properties.Resources.Str05193 + "\n" +
                Properties.Resources.Str05200 + "\n" +
                Properties.Resources.Str05199,
                GMod.GetApplicationProductName());
        }

        private void btnSettlementDay_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(
                Properties.Resources.Str05205,
                GMod.GetApplicationProductName());
        }

        private void btnBeginArrear_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(
                Properties.Resources.Str05198 + "\n\n" +
                Properties.Resources.Str05201,
                GMod.GetApplicationProductName());
        }

        private void btnBuyDcrate_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(
                Properties.Resources.Str05203 + "\n\n" +
                Properties.Resources.Str05189,
                GMod.GetApplicationProductName());
        }
        #region [Private Methods]
        /// <summary>
        /// Returns false only when the common window setup fails, and Window_Loaded then closes the
        /// window. All other branches only set visibility and defaults.
        /// </summary>
        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }
            // The sale and buy price combos are filled from the multi-price table. AssignData
            // stores their SelectedIndex, so the list order decides the saved sale_price_no and
            // buy_price_no.
            MultpriceTable.GetFillComboBoxMultiPrice(this.cmbSalePriceNo, BizMode.SALE, 0);
            MultpriceTable.GetFillComboBoxMultiPrice(this.cmbBuyPriceNo, BizMode.BUY, 0);

            // The limit amount box uses the amount decimal places from the database config.
            this.txtLimitAmt.DecimalPlaces = GVar.ConfigDB.OptAmtDecNum;
            // Both manager finders start at code 0 with a default text. This is the state
            // IsValidCharge compares against "0".
            this.fbCharge.SetTextCode(0, Properties.Resources.Str00396);
            this.fbCharge2.SetTextCode(0, Properties.Resources.Str00396);

            // Combos are filled before the mode switch, so the defaults are in place whichever
            // groups end up visible.
            InitComboBox();

            // The mode decides which group is visible: purchase only, sale only, or both.
            switch (this.BizType)
            {
                // Each mode also tints the base panel. A BizType outside these three cases leaves
                // both groups at their XAML visibility.
                case BizMode.BUY:       ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.BUY, true); GrpBuy.Visibility = Visibility.Visible; GrpSale.Visibility = Visibility.Collapsed;   break;
                case BizMode.SALE:      ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.SALE, true); GrpBuy.Visibility = Visibility.Collapsed; GrpSale.Visibility = Visibility.Visible; break;
                case BizMode.BOTH:      ControlsUtil.SetDocumentPanelBackground(basePnl, BizMode.BOTH, true); GrpBuy.Visibility = Visibility.Visible;   GrpSale.Visibility = Visibility.Visible;   break;
            }

            // The title suffix is appended, so the XAML title is kept as the prefix.
            Title += Properties.Resources.Str05194;
            /////////////////////////////////////////////// 거래처 공유 ///////////////////////////////////////////
            if (GVar.ConfigDB.AddonCustShare)
            {
                // The tick box and its value box are shown together.
                chkCustShare.Visibility = Visibility.Visible;
                chk_CustShare.Visibility = Visibility.Visible;
            }
            else
            {
                // With the share addon off, the value is cleared and both boxes are hidden.
                chkCustShare.IsChecked = false;
                chkCustShare.Visibility = Visibility.Collapsed;
                chk_CustShare.Visibility = Visibility.Collapsed;
            }
            /////////////////////////////////////////////// 포인트 ///////////////////////////////////////////
            if (GVar.ConfigDB.AddonPointManage && this.BizType != BizMode.BUY)                                // 매입처가 아닌 경우만 포인트
            {
                // Points are offered only when the point addon is on and the window is not in
                // purchase-only mode.
                this.tbPoint.Visibility = Visibility.Visible;
            }
            else
            {
                this.tbPoint.Visibility = Visibility.Collapsed;
            }
            /////////////////////////////////////////////// 온라인 수발주 ///////////////////////////////////////////
            this.onlineOrderParent.Visibility = Visibility.Visible;
            this.QuickOrderParent.Visibility = Visibility.Visible;

            // The order time rows are shown for this addon or for two specific database users.
            // AssignData and IsValid use the same condition.
            if (GVar.ConfigDB.AddonBrinelix1937Yn == true || GVar.Db.DbUser == "talbeto" || GVar.Db.DbUser == "drarenex")
            {
                // These rows stay at their XAML visibility unless the condition holds. IsValid
                // checks the time boxes under the same condition.
                dpOrderTimeYn.Visibility = Visibility.Visible;
                dpOrderTime.Visibility = Visibility.Visible;
            }

            /////////////////////////////////////////////// 스마트 발주 ///////////////////////////////////////////
            if (GVar.ConfigDB.AddonShopManage)
            {
                // The shop tab is shown only for sale or both modes. With the shop addon off, the
                // tab keeps its XAML visibility.
                if (this.BizType != BizMode.BUY)
                {
                    tbShop.Visibility = Visibility.Visible;
                }
                else
                {
                    this.tbShop.Visibility = Visibility.Collapsed;
                }
            }
            /////////////////////////////////////////////// 카페24 ///////////////////////////////////////////
            if (GVar.Db.DbUser.Contains("torrovik") == true)
            {
                // Shown only when the database user name contains the given text. AssignData uses
                // the same test before writing rec_cafe24_yn.
                dpRecCafe24_Yn.Visibility = Visibility.Visible;
            }

            /////////////////////////////////////////////// 출고주문변환 ///////////////////////////////////////////
            if (GVar.ConfigDB.AddonSaleInvoiceYn == true)
            {
                // Shown only with the sale invoice addon. AssignData also requires a non-BUY mode
                // before writing deliverysaleyn.
                dpDeliveryCheck.Visibility = Visibility.Visible;
            }
            /////////////////////////////////////////////// 판매시 설정한 할인율 자동적용 ///////////////////////////////////////////
            if (GVar.ConfigDB.AddonLebj6307 == true && GVar.License.RegisterID == "alrovex")
            {
                // Shown only for this addon and this licence register ID, and never in
                // purchase-only mode.
                if (this.BizType != BizMode.BUY)
                {
                    dcp_Valvoza0.Visibility = Visibility.Visible;
                }
                else
                {
                    dcp_Valvoza0.Visibility = Visibility.Collapsed;
                }
            }

            return true;
        }

        /// <summary>
        /// Fills every combo and sets its default selection. It must run before any save, because
        /// AssignData reads these selections.
        /// </summary>
        private void InitComboBox()
        {
            // Category combos get no top item, so the first real category is at index 0.
            FillComboBoxUtil.Fill(this.cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category"),
                    FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(this.cmbCustCate2Code, CustomerCategoryTable.GetFillComboBoxData("customer_category2"),
                    FillComboBoxUtil.TopItemType.NONE);
            FillComboBoxUtil.Fill(this.cmbCustCate3Code, CustomerCategoryTable.GetFillComboBoxData("customer_category3"),
                    FillComboBoxUtil.TopItemType.NONE);

            // * 관리사업장 ComboBox *
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                // The second argument passed to the office list depends on the office-director
                // addon. The combo has no top item either way.
                FillComboBoxUtil.Fill(this.cmbOcode, OfficesTable.GetFillComboBoxData(false, 1, string.Empty),
                            FillComboBoxUtil.TopItemType.NONE);
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbOcode, OfficesTable.GetFillComboBoxData(false, 0, string.Empty),
                            FillComboBoxUtil.TopItemType.NONE);
            }

            // Only admins can change the managing office.
            if (!GVar.LoginUser.IsAdmin)
            {
                // Non-admins still see the office combo but cannot change it. Ticking chk_Ocode
                // then saves whatever office the combo already shows.
                this.cmbOcode.IsEnabled = false;
            }

            // 거래처관리 설정의 VAT구분을 기본값으로
            cmbVattype.SelectedIndex = int.Parse(m_cfgForm2.GetValue("거래처관리설정_VAT구분", "1").ToString());
            // These three combos start at their first item. AssignData stores SelectedIndex, so an
            // untouched combo with a ticked field saves 0.
            this.cmbPrintRecvbl.SelectedIndex = 0;
            this.cmbPtIndex.SelectedIndex = 0; 
            this.cmbTaxptype.SelectedIndex = 0;
            // The grade list is built only with the shop addon. Without it, cmbMb_lv keeps its
            // XAML items.
            if (GVar.ConfigDB.AddonShopManage)
            {
                //스마트 발주 평가등급 추가
                List<KeyValuePair<int, string>> lstPairs = new List<KeyValuePair<int, string>>();
                // Keys 0 to 4 come from ShopMbLvType and match each item's list position.
                lstPairs.Add(new KeyValuePair<int, string>((int)ShopMbLvType.MB_LV1, Properties.Resources.Str01826));
                lstPairs.Add(new KeyValuePair<int, string>((int)ShopMbLvType.MB_LV2, Properties.Resources.Str01824));
                lstPairs.Add(new KeyValuePair<int, string>((int)ShopMbLvType.MB_LV3, Properties.Resources.Str01821));
                lstPairs.Add(new KeyValuePair<int, string>((int)ShopMbLvType.MB_LV4, Properties.Resources.Str01825));
                lstPairs.Add(new KeyValuePair<int, string>((int)ShopMbLvType.MB_LV5, Properties.Resources.Str01823));
                // Three database users get five extra grade entries, with keys 5 to 9.
                if (GVar.Db.DbUser == "drarenex" || GVar.Db.DbUser == "dallerex" || GVar.Db.DbUser == "talbeto")
                {
                    lstPairs.Add(new KeyValuePair<int, string>(5, "6(회원)"));
                    lstPairs.Add(new KeyValuePair<int, string>(6, "7(회원)"));
                    lstPairs.Add(new KeyValuePair<int, string>(7, "8(회원)"));
                    lstPairs.Add(new KeyValuePair<int, string>(8, "9(회원)"));
                    lstPairs.Add(new KeyValuePair<int, string>(9, "10(회원)"));
                }
                // The KeyValuePair items show Value and select by Key. AssignData_Shop uses
                // SelectedIndex + 1, which gives the same number because keys equal positions. For
                // example, "10(회원)" at index 9 saves mb_lv 10.
                cmbMb_lv.DisplayMemberPath = "Value";
                cmbMb_lv.SelectedValuePath = "Key";
                cmbMb_lv.ItemsSource = lstPairs;


                // These defaults select "일반사업자" and the second grade item.
                this.cmbPer_biz_type.SelectedIndex = 1; //일반사업자로 미리 체크되어져 있도록
                // AssignData_Shop saves this index plus one, so a ticked but untouched grade saves
                // mb_lv 2. The business type index 1 above saves per_biz_type true.
                this.cmbMb_lv.SelectedIndex = 1; //보통으로 미리 체크되어져 있도록
            }

            // 거래형태
            FillComboBoxUtil.Fill(this.cmbDealType, RecvPayTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.UNKNOWN);
        }

        /// <summary>
        /// Runs the whole save: checks, confirmation, a progress dialog, and one UpdateUnit call
        /// per selected grid row. It sets DialogResult true only when at least one row was written.
        /// </summary>
        private void DataSave()
        {
            // Holds the code of the row being processed. It is overwritten on each pass of the
            // loop.
            string strCode = string.Empty;
            // Becomes true on the first row that saves and never goes back to false. It decides
            // between the failure message and the success message.
            bool wasCommited = false;

            // Moving focus to the save button first makes any field being edited commit its value,
            // for example through LostFocus formatting or the settlement-day check, before the
            // values are read.
            if (!this.btnSave.IsFocused)
            {
                this.btnSave.Focus();
            }

            // Without any ticked field there is nothing to apply, so the user is told and nothing
            // is saved.
            if (IsCheckYn() == false)
            {
                // This runs before IsValid, so an empty selection is reported even when the order
                // times are also invalid.
                MessageBox.Show(Properties.Resources.Str04197, GMod.GetApplicationProductName());
                return;
            }

            // IsValid shows its own messages, so this branch returns quietly.
            if (!IsValid())
            {
                return;
            }

            // The confirmation comes after validation, so only a valid request is offered for
            // saving.
            if (MsgBox.ShowYesNo(Properties.Resources.Str05195, Properties.Resources.Str05196, false) == MessageBoxResult.No)
            {
                return;
            }

            // The progress maximum is the number of selected grid rows. Increase is called once
            // per row before that row is saved.
            double max = double.Parse(m_Grid.SelectedItems.Count.ToString());
            // The progress dialog is owned by this window's owner, not by this window.
            MjWpfForms.ProgressDialog progressDlg = new MjWpfForms.ProgressDialog();
            // Progress runs from 0 to the selected row count. For example, with 5 rows it reaches
            // 5 after the last Increase.
            progressDlg.Show(this.Owner, Properties.Resources.Str05197, max);

            // Each selected row is reloaded from the database by its code and saved on its own. A
            // failed row does not stop the loop.
            foreach (DataRowView drv in m_Grid.SelectedItems)
            {
                // Only the code is taken from the grid row. Every field value is reloaded from the
                // database in UpdateUnit, so stale grid data is never written back.
                strCode = drv.Row["code"].ToString();

                // Increase runs before the save, so the bar counts rows started, not rows
                // finished.
                progressDlg.Increase();

                // The wait cursor is set and reset around each row rather than the whole loop.
                this.Cursor = Cursors.Wait;
                // A false here only skips this row. The loop moves on to the next selected row.
                bool unitCommited = UpdateUnit(strCode);
                if (unitCommited)
                {
                    // One successful row is enough for the success path at the end.
                    wasCommited = true;
                }

                // 로그인 id가 비어 있으면 스마트발주 정보는 저장하지 않음
                if (GVar.ConfigDB.AddonShopManage && (this.BizType != BizMode.BUY) && unitCommited && (m_dtTable.Rows[0]["login_id"].ToString() != ""))
                {
                    // m_ShopSaveMode was set by RefreshDataShop during this row's UpdateUnit, so
                    // it always refers to the current customer.
                    if (m_ShopSaveMode == SaveMode.ADDNEW)
                    {
                        // A new shop row has no customer code yet, so the current code is assigned
                        // before the insert. ChangedAssign marks it as a change, because
                        // RefreshDataShop accepted the new row's defaults.
                        TableBase.ChangedAssign(m_dtTable_Shop.Rows[0], "ccode", strCode);
                        // The shop write happens after the customer update, and only when
                        // unitCommited is true. The condition checks unitCommited before indexing
                        // m_dtTable.Rows[0], so a row that failed to load is never read here.
                        m_dbObject_Shop.InsertRow(m_dtTable_Shop.Rows[0], false);
                    }
                    else
                    {
                        // For an existing shop row, only the fields AssignData_Shop marked as
                        // changed differ from the loaded row.
                        m_dbObject_Shop.UpdateRow(m_dtTable_Shop.Rows[0], false);
                    }
                }
                // The cursor is reset after the shop write, so both writes for a row run under the
                // wait cursor.
                this.Cursor = Cursors.Arrow;

            }
            // The progress dialog closes once every selected row has been tried.
            progressDlg.Close();

            // The dialog reports failure only when no row at all was updated. One success is
            // enough for the success message and DialogResult true.
            if (!wasCommited)
            {
                // Reached only when every selected row failed, for example when all loads failed.
                // The window stays open, so the user can adjust and retry.
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            else
            {
                // A floating message on the owner, shown for 1000 ms, reports the success without
                // blocking.
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            }

            // Setting DialogResult closes the dialog, and Window_Closing skips the unsaved-ticks
            // prompt because DialogResult is true.
            this.DialogResult = true;
        }

        /// <summary>
        /// This loads one customer, and its shop row when the addon is on, copies in the ticked
        /// fields, and saves the customer row. It returns false on any load, assign or update
        /// failure. m_dtTable and m_dtTable_Shop are replaced on every call, and DataSave reads
        /// them afterwards.
        /// </summary>
        private bool UpdateUnit(string _code)
        {
            ///////////////////////////////////////////////////////////////CUSTOMER MASTER////////////////////////////////////////////////////////
            m_dtTable = null;

            // The code from the grid row is the load key. A false result skips the row before
            // anything is assigned.
            if (!m_dbObject.LoadDataTable(out m_dtTable, _code))
            {
                return false;
            }

            ///////////////////////////////////////////////////////////////SHOP MASTER////////////////////////////////////////////////////////
            if (GVar.ConfigDB.AddonShopManage)
            {
                // The shop row is loaded by the same customer code. A load failure fails the whole
                // row, so the customer row is not written either.
                if (!m_dbObject_Shop.LoadDataTable(out m_dtTable_Shop, _code))
                {
                    return false;
                }

                // This sets m_ShopSaveMode for this customer. It runs even in BUY mode, but
                // DataSave only writes the shop row for non-BUY modes.
                this.RefreshDataShop();
            }

            // AssignData runs after both loads because AssignData_Shop writes into m_dtTable_Shop.
            // If the order were reversed, it would write into the previous customer's shop row.
            if (!AssignData()) 
            { 
                return false; 
            }
            

            // The customer row's update result is the row's result. The shop write happens later,
            // in DataSave.
            return DbUpdate();
        }

        /// <summary>
        /// This returns true when at least one field tick box is set. Value checkboxes that hold
        /// the new value, and the select-all box, are skipped, so ticking only a value does not
        /// count as a selection.
        /// </summary>
        private bool IsCheckYn()
        {
            // _chkYn marks whether the current box counts as a field tick. It is reset for each
            // child.
            bool _chkYn = true;
            bool asignYn = false;
            // 아무 항목도 선택하지 않았는지 확인
            foreach (CheckBox child in ControlsUtil.FindVisualChildren_Ver2<CheckBox>(this.field))
            {
                // The reset matters: without it, one excluded name would exclude every box after
                // it.
                _chkYn = true;

                // 값 입력용 체크박스와 전체선택 체크박스는 제외
                switch (child.Name)
                {
                    // All excluded names are value boxes or the select-all box. A value ticked
                    // without its field tick changes nothing in AssignData.
                    case "chkCustShare": _chkYn = false; break;
                    case "chkHidden": _chkYn = false; break;
                    case "ChkTradestopYn": _chkYn = false; break;
                    case "chkLimitAmtOffYn": _chkYn = false; break;
                    case "chkAllCheck": _chkYn = false; break;
                    case "chkSms": _chkYn = false; break;
                    case "chkSmsOkYn": _chkYn = false; break;
                    case "chkMailOkYn": _chkYn = false; break;
                    case "chkDeliFreeYn": _chkYn = false; break;
                    case "chkValvoza_autopricedc": _chkYn = false; break;
                }
                // A null IsChecked counts as not ticked.
                if (_chkYn && child.IsChecked == true)
                {                    
                    asignYn = true;
                    // The first counted tick decides the result, so the rest of the tree is not
                    // scanned.
                    break;
                }
            }
            // False when no counted box is ticked, including when the field area holds no
            // checkboxes.
            return asignYn;
        }

        private bool AssignData()
        {
            try
            {
                // Only Rows[0] is used. UpdateUnit loaded it by one customer code.
                DataRow drCurrent = m_dtTable.Rows[0];

                // 관리사업장
                if (this.chk_Ocode.IsChecked == true)
                {
                    // Each block below follows the same rule: a field is written only when its
                    // chk_ box is ticked, and an unticked field keeps the value loaded from the
                    // database.
                    TableBase.ChangedAssign(drCurrent, "ocode", this.cmbOcode.SelectedValue);
                }

                // 담당자코드
                if (this.chk_Charge.IsChecked == true)
                {
                    // An empty manager code is stored as "0", meaning no manager.
                    string strCharge = this.fbCharge.Code.Equals(string.Empty) ? "0" : this.fbCharge.Code;
                    // This must run before the second manager block, which tests the charge_code
                    // this line may have just written.
                    TableBase.ChangedAssign(drCurrent, "charge_code", strCharge);
                }

                // 담당자코드2
                if (this.chk_Charge2.IsChecked == true && GMod.ConvertToInt(drCurrent["charge_code"]) != 0)
                {
                    // The second manager is written only when the row's charge_code, after any
                    // change above, is not 0. For example, ticking both with an empty first
                    // manager stores "0" and skips charge_code2.
                    string strCharge = this.fbCharge2.Code.Equals(string.Empty) ? "0" : this.fbCharge2.Code;
                    TableBase.ChangedAssign(drCurrent, "charge_code2", strCharge);
                }

                // 매출처분류1코드
                if (this.chk_CustCateCode.IsChecked == true)
                {
                    // Category fields take the combo's SelectedValue, not its position.
                    TableBase.ChangedAssign(drCurrent, "cust_cate_code", this.cmbCustCateCode.SelectedValue);
                }

                // 매출처분류2코드
                if (this.chk_CustCate2Code.IsChecked == true)
                {
                    TableBase.ChangedAssign(drCurrent, "cust_cate2_code", this.cmbCustCate2Code.SelectedValue);
                }

                // 매출처분류3코드
                if (this.chk_CustCate3Code.IsChecked == true)
                {
                    TableBase.ChangedAssign(drCurrent, "cust_cate3_code", this.cmbCustCate3Code.SelectedValue);
                }

                // 비고
                if (this.chk_Remarks.IsChecked == true)
                {
                    // Text fields are stored as typed, with no trimming. An empty box clears the
                    // field.
                    TableBase.ChangedAssign(drCurrent, "remarks", this.txtRemarks.Text);
                }

                // 메모
                if (this.chk_Memo.IsChecked == true)
                {
                    TableBase.ChangedAssign(drCurrent, "memo", this.txtMemo.Text);
                }

                // 숨김
                if (this.chk_Hide.IsChecked == true)
                {
                    // The value comes from the separate chkHidden box, so ticking chk_Hide with
                    // chkHidden clear writes false.
                    TableBase.ChangedAssign(drCurrent, "hidden", this.chkHidden.IsChecked);
                }

                // SMS수신여부
                if (this.chk_Sms.IsChecked == true)
                {
                    // The column is smsnonuse, and its value is taken directly from chkSms.
                    TableBase.ChangedAssign(drCurrent, "smsnonuse", this.chkSms.IsChecked);
                }

                // 온라인주문
                if (this.chk_OnlineOrder.IsChecked == true)
                {
                    // This value was limited by the licence check in chkOnlineOrder_Click when it
                    // was ticked.
                    TableBase.ChangedAssign(drCurrent, "usesmartphone", this.chkOnlineOrder.IsChecked);
                }

                //계산서발행방법
                if (this.chk_Taxptype.IsChecked == true)
                {
                    // Tax issue type, VAT type, deal type and both price numbers are stored as
                    // list positions, not as item values.
                    TableBase.ChangedAssign(drCurrent, "taxptype", this.cmbTaxptype.SelectedIndex);
                }

                //VAT구분
                if (this.chk_Vattype.IsChecked == true)
                {
                    // The default position came from m_cfgForm2 in InitComboBox.
                    TableBase.ChangedAssign(drCurrent, "vattype", (int)cmbVattype.SelectedIndex);
                }

                //거래정지여부
                if (this.chk_TradestopYn.IsChecked == true)
                {
                    // As with hidden, the stored value comes from the separate ChkTradestopYn box.
                    TableBase.ChangedAssign(drCurrent, "tradestop_yn", this.ChkTradestopYn.IsChecked);
                }

                //거래형태
                if(this.chk_DealType.IsChecked == true)
                {
                    // The deal type combo was filled with a top item, so positions count that item
                    // too.
                    TableBase.ChangedAssign(drCurrent, "dealtype", this.cmbDealType.SelectedIndex);
                }

                // 판매단가선택
                if (this.chk_SalePriceNo.IsChecked == true)
                {
                    // Position in the sale price list filled by MultpriceTable.
                    TableBase.ChangedAssign(drCurrent, "sale_price_no", cmbSalePriceNo.SelectedIndex);
                }

                // 판매할인율
                if (this.chk_SaleDcrate.IsChecked == true)
                {
                    // Numeric boxes store their Value property.
                    TableBase.ChangedAssign(drCurrent, "sale_dcrate", this.txtSaleDcrate.Value);
                }

                // 여신한도
                if (this.chk_LimitAmt.IsChecked == true)
                {
                    // The limit amount uses the config's decimal places, set in InitControls.
                    TableBase.ChangedAssign(drCurrent, "limit_amt", this.txtLimitAmt.Value);
                }

                // 최소주문금액
                if (this.chk_MinOrderAmt.IsChecked == true)
                {
                    // The minimum order amount is stored like the other numeric fields.
                    TableBase.ChangedAssign(drCurrent, "min_order_amt", this.txtMinOrderAmt.Value);
                }


                // 미수금내역출력
                if (this.chk_PrintRecvbl.IsChecked == true)
                {
                    // Index 0, the default set in InitComboBox, is saved if the user left the
                    // combo unchanged.
                    TableBase.ChangedAssign(drCurrent, "print_recvbl", this.cmbPrintRecvbl.SelectedIndex);
                }

                // 수금기일
                if (this.chk_SettlementDay.IsChecked == true)
                {
                    // The value is already between 0 and 31 because of the lost-focus check, which
                    // the save button's focus step triggers.
                    TableBase.ChangedAssign(drCurrent, "settlement_day", this.txtSettlementDay.Value);
                }

                // 여신한도적용제외
                if (this.chk_LimitAmtOffYn.IsChecked == true)
                {
                    // The value comes from chkLimitAmtOffYn, one of the boxes IsCheckYn does not
                    // count as a field tick.
                    TableBase.ChangedAssign(drCurrent, "limit_amt_off_yn", this.chkLimitAmtOffYn.IsChecked);
                }

                // 은행계좌(판매)
                if (this.chk_Bankbook.IsChecked == true)
                {
                    // The bank account finder's Code is stored as-is, so an empty finder writes an
                    // empty code.
                    TableBase.ChangedAssign(drCurrent, "bankbook_code_sale", this.fbBankbook.Code);
                }

                // 매입단가선택
                if (this.chk_BuyPriceNo.IsChecked == true)
                {
                    // Purchase fields are written whenever ticked. Their visibility by BizType
                    // only affects whether the user can tick them.
                    TableBase.ChangedAssign(drCurrent, "buy_price_no", this.cmbBuyPriceNo.SelectedIndex);
                }

                // 매입할인율
                if (this.chk_BuyDcRate.IsChecked == true)
                {
                    TableBase.ChangedAssign(drCurrent, "buy_dcrate", this.txtBuyDcrate.Value);
                }

                // 은행계좌(매입)
                if (this.chk_Bankbook2.IsChecked == true)
                {
                    // The purchase bank account is stored the same way as the sale one.
                    TableBase.ChangedAssign(drCurrent, "bankbook_code_buy", this.fbBankbook2.Code);
                }

                // 거래처 공유
                if (this.chk_CustShare.IsChecked == true)
                {
                    // The value comes from chkCustShare, which is cleared and hidden when the
                    // share addon is off.
                    TableBase.ChangedAssign(drCurrent, "custshare", this.chkCustShare.IsChecked);
                }

                /////////////////////////////////////////////// 포인트 ///////////////////////////////////////////
                if (this.chk_PtIndex.IsChecked == true)
                {
                    // Point fields follow the same tick rule; tbPoint is hidden in BUY mode or
                    // without the point addon.
                    TableBase.ChangedAssign(drCurrent, "pt_index", cmbPtIndex.SelectedIndex);
                }

                if (this.chk_PtCash.IsChecked == true)
                {
                    TableBase.ChangedAssign(drCurrent, "pt_cash", this.txtPtCash.Value);
                }

                if (this.chk_PtCard.IsChecked == true)
                {
                    TableBase.ChangedAssign(drCurrent, "pt_card", this.txtPtCard.Value);
                }

                ///////////////////////////////////////////////추가정보///////////////////////////////////////////
                if (this.chk_UserDefine1.IsChecked == true)
                {
                    // The eight user-defined text fields are each written independently, only when
                    // their own tick is set.
                    TableBase.ChangedAssign(drCurrent, "user_define1", this.txtUserDefine1.Text);
                }

                if (this.chk_UserDefine2.IsChecked == true)
                {
                    TableBase.ChangedAssign(drCurrent, "user_define2", this.txtUserDefine2.Text);
                }

                if (this.chk_UserDefine3.IsChecked == true)
                {
                    TableBase.ChangedAssign(drCurrent, "user_define3", this.txtUserDefine3.Text);
                }

                if (this.chk_UserDefine4.IsChecked == true)
                {
                    TableBase.ChangedAssign(drCurrent, "user_define4", this.txtUserDefine4.Text);
                }

                if (this.chk_UserDefine5.IsChecked == true)
                {
                    TableBase.ChangedAssign(drCurrent, "user_define5", this.txtUserDefine5.Text);
                }

                if (this.chk_UserDefine6.IsChecked == true)
                {
                    TableBase.ChangedAssign(drCurrent, "user_define6", this.txtUserDefine6.Text);
                }

                if (this.chk_UserDefine7.IsChecked == true)
                {
                    TableBase.ChangedAssign(drCurrent, "user_define7", this.txtUserDefine7.Text);
                }

                if (this.chk_UserDefine8.IsChecked == true)
                {
                    TableBase.ChangedAssign(drCurrent, "user_define8", this.txtUserDefine8.Text);
                }
                /////////////////////////////////////////////// 웹스토어 ///////////////////////////////////////////
                // 웹 견적서 사용
                if (this.chk_QuickOrder.IsChecked == true)
                {
                    // This value was limited by the web quote licence check when it was ticked.
                    TableBase.ChangedAssign(drCurrent, "usequickorder", this.chkQuickOrder.IsChecked);
                }
                /////////////////////////////////////////////// 주문시간 ///////////////////////////////////////////

                if (GVar.ConfigDB.AddonBrinelix1937Yn == true || GVar.Db.DbUser == "talbeto" || GVar.Db.DbUser == "drarenex")
                {
                    // Here the ticks are chkOrderTimeYn and chkOrderTime, without the chk_
                    // underscore. The first one guards the separate value box chkOrderTimeYnUse.
                    if (this.chkOrderTimeYn.IsChecked == true)
                    {
                        TableBase.ChangedAssign(drCurrent, "onlineordertime_yn", this.chkOrderTimeYnUse.IsChecked);
                    }
                    // The time texts are joined as IsValid accepted them, with no further
                    // formatting.
                    if (this.chkOrderTime.IsChecked == true)
                    {
                        // This is stored as "start~end", for example "09:00~18:00".
                        TableBase.ChangedAssign(drCurrent, "onlineordertime", this.txtOrderStart.Text.ToString() + "~" + this.txtOrderEnd.Text.ToString());
                    }
                }
                /////////////////////////////////////////////// 옵션정보 ///////////////////////////////////////////
                if (GVar.ConfigDB.AddonShopManage && this.BizType != BizMode.BUY)
                {
                    // This writes into m_dtTable_Shop, which UpdateUnit loaded for this same
                    // customer before calling AssignData.
                    AssignData_Shop();
                }

                /////////////////////////////////////////////// 카페24///////////////////////////////////////////
                if (GVar.Db.DbUser.Contains("torrovik") == true)
                {
                    if (this.chk_RecCafe24_Yn.IsChecked == true)
                    {
                        // Guarded by the same database-user test that shows the row in
                        // InitControls.
                        TableBase.ChangedAssign(drCurrent, "rec_cafe24_yn", this.ChkRecCafe24_Yn.IsChecked);
                    }
                }

                /////////////////////////////////////////////// 출고주문변환///////////////////////////////////////////
                if (GVar.ConfigDB.AddonSaleInvoiceYn == true && this.BizType != BizMode.BUY)
                {
                    if (this.chk_DeliveryCheck.IsChecked == true)
                    {
                        // Written only in non-BUY modes with the sale invoice addon.
                        TableBase.ChangedAssign(drCurrent, "deliverysaleyn", this.chkDeliveryCheck.IsChecked);
                    }
                }
                /////////////////////////////////////////////// 판매시 설정한 할인율 자동적용 ///////////////////////////////////////////
                if (GVar.ConfigDB.AddonLebj6307 == true && this.BizType != BizMode.BUY)
                {
                    if (this.chk_Valvoza_autopricedc.IsChecked == true)
                    {
                        // This flag is stored as 1 or 0, not as a bool like the other flags.
                        TableBase.ChangedAssign(drCurrent, "valvoza_autopricedc", this.chkValvoza_autopricedc.IsChecked == true ? 1 : 0);
                    }
                }


                /////////////////////////////////////////////// 화폐단위 //////////////////////////////////////////////

                string strCurrencyCode = string.Empty;

                // The currency code is worked out before the tick is checked, so the fallback
                // below can change the combo even when currency is not ticked.
                ComboBoxItem cmbItem = this.cmbCurrency_Unit.SelectedItem as ComboBoxItem;

                // With no ComboBoxItem selected, strCurrencyCode stays empty, and an empty code is
                // written if currency is ticked.
                if (cmbItem != null)
                {
                    // The manual entry item takes its code from the text box; every other item
                    // takes it from its Tag.
                    if (cmbItem.Content.ToString() == "직접입력")
                    {
                        if (this.txtCurrency_Unit.Text.Trim() == string.Empty)
                        {
                            // An empty manual entry falls back to "₩" and also moves the combo to
                            // that value. For example, a blank text box saves "₩".
                            this.cmbCurrency_Unit.SelectedValue = "₩";
                            strCurrencyCode = "₩";
                        }
                        else
                        {
                            strCurrencyCode = this.txtCurrency_Unit.Text.Trim();
                        }
                    }
                    else
                    {
                        // Preset items must carry a Tag; its text is the stored code.
                        strCurrencyCode = cmbItem.Tag.ToString();
                    }
                }

                if (this.chk_Currency_Unit.IsChecked == true)
                {
                    // Only this step depends on the tick. The code above runs on every call.
                    TableBase.ChangedAssign(drCurrent, "currency_unit", strCurrencyCode);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the assignments is reported, and false makes UpdateUnit skip
                // the write for this row.
                GMod.ExceptionCommon(ex, true);
                return false;
            }

            // Reached after every ticked field has been copied into the row.
            return true;
        }

        /// <summary>
        /// Stamps the current user as data_updater before writing the row.
        /// </summary>
        private bool DbUpdate()
        {
            // data_updater is assigned on every update, so even a row with no other change is
            // marked with the current user.
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            // Returns the UpdateRow result, which UpdateUnit passes back to DataSave.
            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

        private bool IsValid()
        {

            // The manager-code check runs first. Any message it shows appears before the order
            // time checks.
            if (!IsValidCharge())
            {
                return false;
            }

            // These checks run whenever this condition holds, even when neither order-time tick is
            // set, so both time boxes must hold a valid time to save.
            if (GVar.ConfigDB.AddonBrinelix1937Yn == true || GVar.Db.DbUser == "talbeto" || GVar.Db.DbUser == "drarenex")
            {
                // _result is only a required out parameter for TryParse. Its value is not used.
                int _result = 0;
                string _strMsg = string.Empty;

                // All order time failures show this one message.
                _strMsg ="주문시간 형식(00:00)을 맞춰주시기 바랍니다.";

                // This needs exactly five characters with ":" at position 2, for example "09:30".
                // The LostFocus handlers turn a four-digit entry such as "0930" into that form
                // first.
                if (this.txtOrderStart.Text.Length != 5 || this.txtOrderEnd.Text.Length != 5)
                {
                    MessageBox.Show(_strMsg);
                    return false;
                }
                // Position 2 is the third character. For example, "09:30" passes and "9:300"
                // fails.
                if (this.txtOrderStart.Text.Substring(2, 1) != ":" || this.txtOrderEnd.Text.Substring(2, 1) != ":")
                {
                    MessageBox.Show(_strMsg);
                    return false;
                }

                // Both parts must parse as integers. For example, "ab:30" fails here.
                if (!int.TryParse(this.txtOrderStart.Text.Split(':')[0], out _result) || !int.TryParse(this.txtOrderStart.Text.Split(':')[1], out _result))
                {
                    MessageBox.Show(_strMsg);
                    return false;
                }

                // The same parse check is applied to the end time.
                if (!int.TryParse(this.txtOrderEnd.Text.Split(':')[0], out _result) || !int.TryParse(this.txtOrderEnd.Text.Split(':')[1], out _result))
                {
                    MessageBox.Show(_strMsg);
                    return false;
                }

                // The bounds are hour 0–24 and minute 0–60. The format checks above ensure the two
                // Split parts exist and are integers.
                if ((Convert.ToInt32(this.txtOrderStart.Text.Split(':')[0]) > 24) || (Convert.ToInt32(this.txtOrderStart.Text.Split(':')[1]) > 60) || 
                    (Convert.ToInt32(this.txtOrderStart.Text.Split(':')[0]) < 0) || (Convert.ToInt32(this.txtOrderStart.Text.Split(':')[1]) < 0))
                {
                    MessageBox.Show(_strMsg);
                    return false;
                }

                // The same bounds are applied to the end time.
                if ((Convert.ToInt32(this.txtOrderEnd.Text.Split(':')[0]) > 24) || (Convert.ToInt32(this.txtOrderEnd.Text.Split(':')[1]) > 60) ||
                   (Convert.ToInt32(this.txtOrderEnd.Text.Split(':')[0]) < 0) || (Convert.ToInt32(this.txtOrderEnd.Text.Split(':')[1]) < 0))
                {
                    MessageBox.Show(_strMsg);
                    return false;
                }
            }

            // True when the order time feature is off, or when both times passed every check.
            return true;
        }

        private bool IsValidCharge()
        {
            //담당자코드 관련 예외 처리
            if (this.fbCharge.Code.Equals("0") && !this.fbCharge2.Code.Equals("0"))
            {
                // Shown when the first manager code is "0" while the second is set.
                MsgBox.ShowInformation(Properties.Resources.Str10010, GMod.GetApplicationProductName());
                return true;
            }

            return true;
        }

        /// <summary>
        /// This enables the value panel whose name is the tick box name with "chk_" replaced by
        /// "dcp_". A tick box without a matching dcp_ panel, or with a null IsChecked, would not
        /// fit this rule.
        /// </summary>
        private void SetIsEnabled(CheckBox _chk)
        {
            // The tick box name drives the lookup, so renaming a tick box in XAML also requires
            // renaming its dcp_ panel.
            string strControlName = _chk.Name;

            strControlName = strControlName.Replace("chk_", "dcp_"); //각 체크박스 부분 dockpanel로 바꿔야함

            // Every DockPanel under the field area is scanned on each call, and every panel with
            // the matching name is updated.
            foreach (DockPanel dockPanel in ControlsUtil.FindVisualChildren_Ver2<DockPanel>(this.field))
            {
                if (dockPanel.Name == strControlName)
                {
                    // The panel follows the tick directly, so unticking disables the value panel
                    // again without clearing its value.
                    dockPanel.IsEnabled = _chk.IsChecked.Value;
                }
            }
        }
        #endregion

        #region [Event Handelr]
        /// <summary>
        /// Each chk_ click handler below only calls SetIsEnabled for its own tick box. Its value
        /// panel must be named with dcp_ in place of chk_.
        /// </summary>
        private void chk_Charge_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Charge);
        }

        private void chk_Charge2_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Charge2);
        }

        private void chk_Ocode_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Ocode);
        }

        private void chk_CustCateCode_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_CustCateCode);
        }

        private void chk_CustCate2Code_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_CustCate2Code);
        }

        private void chk_CustCate3Code_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_CustCate3Code);
        }

        private void chk_Remarks_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Remarks);
        }

        private void chk_Memo_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Memo);
        }

        private void chk_CustShare_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_CustShare);
        }

        private void chk_Hide_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Hide);
        }

        private void chk_Vattype_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Vattype);
        }

        //거래정지
        private void chk_TradestopYn_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_TradestopYn);
        }

        private void chk_BuyPriceNo_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_BuyPriceNo);
        }

        private void chk_BuyDcRate_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_BuyDcRate);
        }

        private void chk_Bankbook2_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Bankbook2);
        }

        private void chk_SalePriceNo_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_SalePriceNo);
        }

        private void chk_SaleDcrate_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_SaleDcrate);
        }

        private void chk_LimitAmt_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_LimitAmt);
        }

        private void chk_PrintRecvbl_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_PrintRecvbl);
        }

        private void chk_SettlementDay_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_SettlementDay);
        }

        private void chk_Bankbook_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Bankbook);
        }

        private void chk_LimitAmtOffYn_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_LimitAmtOffYn);
        }

        private void chk_Sms_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Sms);
        }

        /////////////////////////////////////////////// 온라인 수발주 ///////////////////////////////////////////
        private void chk_OnlineOrder_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_OnlineOrder);
        }

        /// <summary>
        /// This sets every checkbox under the field area to the select-all state and updates its
        /// panel. Only the names listed below are left unchanged, so value checkboxes not in the
        /// list are set too.
        /// </summary>
        private void chkAllCheck_Click(object sender, RoutedEventArgs e)
        {
            // Reset for each child, as in IsCheckYn, so one excluded name does not affect the
            // boxes after it.
            bool IsCheck = true;

            // 일부 체크박스는 선택되지 않도록
            foreach (CheckBox child in ControlsUtil.FindVisualChildren_Ver2<CheckBox>(this.field))
            {
                IsCheck = true;

                switch (child.Name)
                {
                    // This list excludes "chk_CustShare" and not the value boxes chkSmsOkYn,
                    // chkMailOkYn, chkDeliFreeYn and chkValvoza_autopricedc, which IsCheckYn
                    // excludes. Those boxes are therefore set by select-all.
                    case "chk_CustShare" : IsCheck = false; break;
                    case "chkHidden": IsCheck = false; break;
                    case "ChkTradestopYn": IsCheck = false; break;
                    case "chkLimitAmtOffYn": IsCheck = false; break;
                    case "chkAllCheck": IsCheck = false; break;
                    case "chkSms": IsCheck = false; break;
                }

                // Only boxes outside the list are changed and have their panels updated.
                if (IsCheck)
                {
                    // Every affected box copies the select-all state, so clicking it again clears
                    // all of them.
                    if (this.chkAllCheck.IsChecked == true)
                    {
                        child.IsChecked = true;
                    }
                    else
                    {
                        child.IsChecked = false;
                    }

                    // SetIsEnabled runs for value boxes too. It finds no dcp_ panel for them,
                    // since their names have no chk_ part.
                    this.SetIsEnabled(child);
                }
            }
        }

        /////////////////////////////////////////////// 포인트 ///////////////////////////////////////////
        private void chk_PtIndex_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_PtIndex);
        }

        private void chk_PtCash_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_PtCash);
        }

        private void chk_PtCard_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_PtCard);
        }
        /////////////////////////////////////////////// 추가정보 ///////////////////////////////////////////
        // 계산서발행방법
        private void chk_Taxptype_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Taxptype);
        }

        // 사용자 정의항목
        private void chk_UserDefine1_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_UserDefine1);
        }

        private void chk_UserDefine2_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_UserDefine2);
        }

        private void chk_UserDefine3_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_UserDefine3);
        }

        private void chk_UserDefine4_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_UserDefine4);
        }

        private void chk_UserDefine5_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_UserDefine5);
        }

        private void chk_UserDefine6_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_UserDefine6);
        }

        private void chk_UserDefine7_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_UserDefine7);
        }

        private void chk_UserDefine8_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_UserDefine8);
        }

        /////////////////////////////////////////////// 웹스토어 ///////////////////////////////////////////
        // 온라인수발주 라이센스 체크

        private void chkOnlineOrder_Click(object sender, RoutedEventArgs e)
        {
            // The licence check runs only when the value is being turned on. Turning it off needs
            // no licence.
            if (this.chkOnlineOrder.IsChecked == true)
            {
                string strWhere = string.Empty;
                // nUsedCnt holds the number of customers in the whole table that already use
                // online orders.
                long nUsedCnt = 0;

                // The filter is fixed text, so string.Format only copies it.
                strWhere = string.Format("usesmartphone = true");
                // This counts every customer in the table, selected or not, that already uses
                // online orders.
                nUsedCnt = GVar.Db.GetRowCount("customers", strWhere, false);

                int nRemainNum;

                // With no online-order licence at all, one customer is still allowed, so the extra
                // allowance is 1. With any licence, the allowance is 0.
                if (GVar.License.SmartOrderLicenseNum > 0)
                {
                    // With a licence, the limit is exactly the licence count.
                    nRemainNum = 0;
                }
                else
                {
                    nRemainNum = 1;
                }

                int nCnt = 0;
                // The selection is read when the box is clicked, not at save time.
                foreach (DataRowView drv in m_Grid.SelectedItems)
                {
                    // Null entries in the selection are skipped. A row's usesmartphone value is
                    // cast straight to bool.
                    if (drv != null)
                    {
                        // Selected rows that already use online orders are counted so they are not
                        // charged against the licence a second time.
                        if ((bool)drv["usesmartphone"])
                        {
                            nCnt++;
                        }
                    }
                }

                // A licence is exceeded when the customers already using online orders, plus the
                // selected rows not yet using it, would be more than the licence count plus the
                // extra allowance. Example: a licence of 10 with 8 in use, and 5 selected of which
                // 2 already use it, gives 8 + 3 = 11 > 10, so the tick is undone.
                if (GVar.License.SmartOrderLicenseNum + nRemainNum < nUsedCnt + (m_Grid.SelectedItems.Count - nCnt))
                {
                    MsgBox.ShowExclamation(this, Properties.Resources.Str05230, string.Empty);
                    // The tick is undone, so a later save cannot write a value that exceeds the
                    // licence.
                    this.chkOnlineOrder.IsChecked = false;
                    return;
                }

            }
        }

        /////////////////////////////////////////////// 온라인 수발주 ///////////////////////////////////////////
        private void chk_MinOrderAmt_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_MinOrderAmt);
        }

        private void btnMinOrderAmt_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("온라인수발주 및 스마트발주에서 주문 시 설정한 최소 주문금액 이상 주문이 가능한 설정입니다.",
                GMod.GetApplicationProductName());
        }

        /////////////////////////////////////////////// 웹스토어 ///////////////////////////////////////////
        private void chk_QuickOrder_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_QuickOrder);
        }

        private void chkQuickOrder_Click(object sender, RoutedEventArgs e)
        {
            // This mirrors chkOnlineOrder_Click, using the web quote licence and the usequickorder
            // column.
            if (this.chkQuickOrder.IsChecked == true)
            {

                string strWhere = string.Empty;
                long nUsedCnt = 0;

                strWhere = string.Format("usequickorder = true");
                // This counts every customer in the table that already uses web quotes, selected
                // or not.
                nUsedCnt = GVar.Db.GetRowCount("customers", strWhere, false);

                int nRemainNum;
                // With no web quote licence, one customer is still allowed.
                if (GVar.License.QuirkOrderLicenseNum > 0)
                {
                    // With no web quote licence, the extra allowance is 1. Example: a licence of 0
                    // with 0 in use and 1 row selected gives 0 + 1 = 1, which is not over the
                    // limit of 0 + 1, so the tick stays.
                    nRemainNum = 0;
                }
                else
                {
                    nRemainNum = 1;
                }

                int nCnt = 0;
                // Selected rows already using web quotes are not counted again against the
                // licence.
                foreach (DataRowView drv in m_Grid.SelectedItems)
                {
                    if (drv != null)
                    {
                        if ((bool)drv["usequickorder"])
                        {
                            nCnt++;
                        }
                    }
                }

                // This is the same licence test as for online orders, using the web quote licence
                // count and the usequickorder flag.
                if (GVar.License.QuirkOrderLicenseNum + nRemainNum < nUsedCnt + (m_Grid.SelectedItems.Count - nCnt))
                {
                    MsgBox.ShowExclamation(this, Properties.Resources.Str10215, string.Empty);
                    // The value box is cleared when the licence would be exceeded.
                    this.chkQuickOrder.IsChecked = false;
                    return;
                }

            }

        }
        /////////////////////////////////////////////// 주문시간 ///////////////////////////////////////////
        private void chkOrderTime_Click(object sender, RoutedEventArgs e)
        {
            // The time boxes are enabled on every click, whatever the tick state.
            this.txtOrderStart.IsEnabled = true;
            this.txtOrderEnd.IsEnabled = true;
        }

        private void chkOrderTimeYn_Click(object sender, RoutedEventArgs e)
        {
            // Both the flag panel and the time row are enabled on every click of this tick.
            this.dcp_OrderTimeYn.IsEnabled = true;
            this.dpOrderTime.IsEnabled = true;
        }

        private void txtOrderStart_LostFocus(object sender, RoutedEventArgs e)
        {
            // A four-character entry is read as HHMM. Example: "0930" becomes "09:30". Other
            // lengths are left for IsValid to reject.
            if (this.txtOrderStart.Text.Length == 4)
            {
                // Only exactly four characters are split. "930" or "09:30" are left unchanged.
                this.txtOrderStart.Text = this.txtOrderStart.Text.Substring(0, 2) + ":" + this.txtOrderStart.Text.Substring(2, 2);
            }
        }

        private void txtOrderEnd_LostFocus(object sender, RoutedEventArgs e)
        {
            // The same HHMM rule is applied to the end time. For example, "1800" becomes "18:00".
            if (this.txtOrderEnd.Text.Length == 4)
            {
                this.txtOrderEnd.Text = this.txtOrderEnd.Text.Substring(0, 2) + ":" + this.txtOrderEnd.Text.Substring(2, 2);
            }
        }

        /////////////////////////////////////////////// 스마트 발주 ///////////////////////////////////////////
        private bool AssignData_Shop()
        {
            try
            {
                // Only Rows[0] is used. RefreshDataShop guarantees it exists, either as the loaded
                // shop row or as a new one.
                DataRow drCurrent = m_dtTable_Shop.Rows[0];

                // SMS수신여부
                if (this.chk_SmsOkYn.IsChecked == true)
                {
                    // The SMS, mail and free-delivery flags each store their separate value box,
                    // which IsCheckYn does not count as a field tick.
                    TableBase.ChangedAssign(drCurrent, "sms_ok", this.chkSmsOkYn.IsChecked);
                }

                // 메일수신여부
                if (this.chk_MailOkYn.IsChecked == true)
                {
                    TableBase.ChangedAssign(drCurrent, "mail_ok", this.chkMailOkYn.IsChecked);
                }

                // 무배송료승인여부
                if (this.chk_DeliFreeYn.IsChecked == true)
                {
                    // Free-delivery approval is stored as a bool from chkDeliFreeYn.
                    TableBase.ChangedAssign(drCurrent, "deli_free", this.chkDeliFreeYn.IsChecked);
                }

                // 사업자유형
                if (this.chk_Per_biz_type.IsChecked == true)
                {
                    // Index 0 is the first item, "개인", and is stored as false. Any other index is
                    // stored as true.
                    if (this.cmbPer_biz_type.SelectedIndex == 0)
                    {
                        TableBase.ChangedAssign(drCurrent, "per_biz_type", false);
                    }
                    else
                    {
                        TableBase.ChangedAssign(drCurrent, "per_biz_type", true);
                    }
                }

                // 평가등급
                if (this.chk_Mb_lv.IsChecked == true)
                {
                    // The level is stored as the list position plus one. Example: the second item,
                    // index 1, is stored as 2.
                    TableBase.ChangedAssign(drCurrent, "mb_lv", this.cmbMb_lv.SelectedIndex + 1);
                }

            }
            catch (Exception ex)
            {
                // Errors are reported and false is returned. AssignData continues with the
                // customer fields after this call.
                GMod.ExceptionCommon(ex, true);
                return false;
            }

            return true;
        }

        private void chk_SmsOkYn_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_SmsOkYn);
        }

        private void chk_MailOkYn_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_MailOkYn);
        }

        private void chk_DeliFreeYn_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_DeliFreeYn);
        }

        private void chk_Per_biz_type_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Per_biz_type);
        }

        private void chk_Mb_lv_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Mb_lv);
        }

        /// <summary>
        /// Called from UpdateUnit after each shop load. It decides whether DataSave inserts or
        /// updates the shop row for that customer.
        /// </summary>
        private bool RefreshDataShop()
        {
            try
            {
                // A customer with no shop row gets a new row. AcceptChanges clears its added
                // state, so only fields later set by ChangedAssign count as changes, and the save
                // mode becomes ADDNEW so DataSave inserts it.
                if (m_dtTable_Shop.Rows.Count == 0)
                {
                    /*새행추가*/
                    m_dbObject_Shop.GetNewRow(m_dtTable_Shop);

                    m_dtTable_Shop.Rows[0].AcceptChanges();
                    // With ADDNEW set, DataSave first assigns ccode to the new row and then
                    // inserts it.
                    m_ShopSaveMode = SaveMode.ADDNEW;

                }
                else
                {
                    DataRow drCurrent = m_dtTable_Shop.Rows[0];

                    // The loaded row is kept, and DataSave updates it.
                    m_ShopSaveMode = SaveMode.EDIT;
                }
            }
            catch (Exception ex)
            {

                // A failure here is reported, and m_ShopSaveMode keeps its value from the previous
                // customer.
                GMod.ExceptionCommon(ex, true);
                return false;
            }

            return true;
        }
        #endregion
        /////////////////////////////////////////////// 카페24 ///////////////////////////////////////////
        private void chk_RecCafe24_Yn_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_RecCafe24_Yn);
        }

        // 거래형태
        private void chk_DealType_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_DealType);
        }
        /////////////////////////////////////////////// 출고주문변환 ///////////////////////////////////////////

        private void chk_DeliveryCheck_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_DeliveryCheck);
        }

        // 판매시 설정한 할인율 자동적용
        private void chk_Valvoza_autopricedc_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Valvoza_autopricedc);
        }

        private void cmbCurrency_Unit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire while XAML is still being loaded, before the text box
            // field is assigned, so the handler returns until it exists.
            if (this.txtCurrency_Unit == null)
            {
                return;
            }

            // Items that are not ComboBoxItem instances are ignored.
            ComboBoxItem cmbItem = this.cmbCurrency_Unit.SelectedItem as ComboBoxItem;
            if (cmbItem == null)
            {
                return;
            }

            // The manual entry item compares by its displayed text, as AssignData does.
            if (cmbItem.Content.ToString() == "직접입력")
            {
                // Choosing manual entry enables the text box. Its existing text is kept.
                this.txtCurrency_Unit.IsEnabled = true;
            }
            else
            {
                // Choosing a preset clears any manual text. The preset's code is taken from its
                // Tag in AssignData.
                this.txtCurrency_Unit.Text = string.Empty;
            }
        }

        private void chk_Currency_Unit_Click(object sender, RoutedEventArgs e)
        {
            this.SetIsEnabled(this.chk_Currency_Unit);
        }
    }
}
