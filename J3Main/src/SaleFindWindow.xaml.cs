/*
 * Lists sale or purchase slips (master rows from sale_m or buy_m) with their detail lines and
 * payments, and lets the user pick one, post or cancel accounting entries, bulk-change dates or
 * bulk-delete. The constructor fixes the mode, table names, office code and config keys;
 * Window_Loaded builds the grids, and Window_ContentRendered runs the first RefreshSheet.
 * RefreshSheet turns the filter controls into one SQL string and fills the master grid. Moving the
 * current master row calls RefreshSheet2, which loads the detail and payment grids for that midx.
 * Selecting a row either hands it back to a modal caller or opens a slip-entry screen. Closing
 * saves layout and row heights, and can store the last date range in a static dictionary keyed by
 * config ID.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.UserControls;
using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.Modules;
using System.Text;

namespace J3Main
{
    /// <summary>
    /// SaleFindWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleFindWindow : System.Windows.Window
    {
        /// <summary>
        /// DEFAULT is the normal search-and-select mode. ACNT_MANAGE switches to multi-row checkbox
        /// selection for posting and cancelling accounting, hides the row-limit panel and bulk-edit
        /// buttons, and always sorts ascending. The enum's integer value is part of the user-config
        /// name built in the constructor, so each mode keeps its own settings.
        /// </summary>
        public enum WinModeTypes { DEFAULT, ACNT_MANAGE }

        /// <summary>
        /// Remembered date range for one config ID. A date1 still equal to DateTime.MinValue means
        /// nothing has been stored yet, and InitFormConfig then falls back to the default search
        /// term.
        /// </summary>
        class LastCondition
        {
            public DateTime date1;
            public DateTime date2;
            public LastCondition()
            {
                date1 = DateTime.MinValue;
            }
        }

        /// <summary>
        /// midx of the row returned by DataSelect when the window runs modally; stays -1 when the
        /// dialog closes without a selection.
        /// </summary>
        public int ResultMasterIdx { get; private set; }
        /// <summary>
        /// Master row returned with ResultMasterIdx, or null. It is a row of m_dtMast, which
        /// RefreshSheet disposes and replaces on every query.
        /// </summary>
        public DataRow ResultDataRow { get; private set; }

        /// <summary>
        /// Static, so remembered date ranges outlive each window instance and are shared by every
        /// instance with the same config ID. The constructor adds the entry on first use, and
        /// Window_Closing writes into it.
        /// </summary>
        static Dictionary<string, LastCondition> m_lastConditions = new Dictionary<string, LastCondition>();
        LastCondition m_lastCondition;
        /// <summary>
        /// Public switch read by RefreshSheet: 6 adds "d.slip_type = 10", 5 adds "d.qty &lt; 0",
        /// and any other value adds nothing. Set it before the window renders for it to affect the
        /// first query, which Window_ContentRendered runs.
        /// </summary>
        public int m_iPart = -1;

        /// <summary>
        /// Layout version written with the saved row heights. InitFormConfig restores heights only
        /// when the stored version equals "1", so heights saved under no version are not applied.
        /// </summary>
        const string GRID1_GRIDSPLITTER_VERSION = "1";

        /// <summary>
        /// Set once in the constructor from the business mode (sale_m/sale_d/receive for SALE,
        /// buy_m/buy_d/payment for BUY) and spliced into the queries as table names.
        /// </summary>
        readonly string MST_TABLE_NAME;
        readonly string DET_TABLE_NAME;
        readonly string PAY_TABLE_NAME;

        /// <summary>
        /// Data behind the three grids. Each refresh disposes the previous table before replacing
        /// it, and ClearDetailGrids empties the detail and payment tables in place.
        /// </summary>
        DataTable m_dtMast;
        DataTable m_dtDet;
        DataTable m_dtRecv;

        BizMode m_bizMode;
        /// <summary>
        /// Customer code fixed by the caller, 0 when none. When positive, InitControls prefills the
        /// customer finder, and the text-changed handlers never enable or disable the customer and
        /// project finders.
        /// </summary>
        int m_parmCustCode;
        WinModeTypes m_modeType;

        /// <summary>
        /// m_cfgForm holds this window's per-user options (search term, sort, cursor, row heights,
        /// limit radio). m_cfgGrid is derived from its ID and styles all three grids.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Office code used by the query filters when AddonMarsaYn is on, and as the "own office"
        /// in the shared-customer branch.
        /// </summary>
        int m_iOcode;
        /// <summary>
        /// Store code of the logged-in employee, fetched in RefreshSheet2 only when
        /// OptLoadplaceByStore is on.
        /// </summary>
        int m_iLoadPlaceScode;
        /// <summary>
        /// True only when AddonUniqueSilver is set. Office filters then accept the own office, or
        /// another office when the customer has custshare = 1.
        /// </summary>
        bool m_bUniqueYn;
        /// <summary>
        /// Customer lock table for the current mode, used by CustLockAcqurie during bulk edit and
        /// delete.
        /// </summary>
        CustomerLockTable m_dbLock;

        /// <summary>
        /// Search window with no fixed customer and default mode.
        /// </summary>
        public SaleFindWindow(BizMode _bizMode, int _iOcode = -1)
            : this(_bizMode, 0, WinModeTypes.DEFAULT, _iOcode)
        {
        }

        /// <summary>
        /// Search window prefilled with a customer code, in default mode.
        /// </summary>
        public SaleFindWindow(BizMode _bizMode, int _customerCode, int _iOcode = -1)
            : this(_bizMode, _customerCode, WinModeTypes.DEFAULT, _iOcode)
        {
        }

        /// <summary>
        /// Main constructor. It decides mode-dependent table names, locking and visible controls,
        /// then binds m_lastCondition to the shared dictionary entry for this config ID. _iOcode =
        /// -1 means "use the login office".
        /// </summary>
        public SaleFindWindow(BizMode _bizMode, int _customerCode, WinModeTypes _methodType, int _iOcode = -1)
        {
            InitializeComponent();

            // The login office is the default. Only with AddonMarsaYn does a caller-supplied
            // _iOcode other than -1 replace it.
            m_iOcode = GVar.LoginUser.OfficeCode;
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (_iOcode == -1)
                {
                    m_iOcode = GVar.LoginUser.OfficeCode;
                }
                else
                {
                    m_iOcode = _iOcode;
                }

            }

            this.ResultMasterIdx = -1;
            this.ResultDataRow = null;
            // Cleared so Window_Closing sets DialogResult only after an accounting post or cancel
            // has succeeded in this instance.
            m_bDoneAcnt = false;

            m_bizMode = _bizMode;

            // Only BUY is handled specially; every other BizMode takes the sale tables, sale lock
            // mode and sale lock option.
            if (m_bizMode == BizMode.BUY)
            {
                this.Title = Properties.Resources.Str04189;
                this.Name = BizMode.BUY.ToString();
                MST_TABLE_NAME = "buy_m";
                DET_TABLE_NAME = "buy_d";
                PAY_TABLE_NAME = "payment";

                m_dbLock = new CustomerLockTable(GVar.Db, LockMode.BUY);
                // m_bOptLock turns on both customer locking and error-table collection in the
                // bulk-edit section; it is taken from the buy or sale option to match the mode.
                m_bOptLock = GVar.ConfigDB.OptCustLock_Buy;
            }
            else
            {
                this.Name = BizMode.SALE.ToString();
                MST_TABLE_NAME = "sale_m";
                DET_TABLE_NAME = "sale_d";
                PAY_TABLE_NAME = "receive";

                m_dbLock = new CustomerLockTable(GVar.Db, LockMode.SALE);
                m_bOptLock = GVar.ConfigDB.OptCustLock_Sale;
            }

            if(GVar.ConfigDB.AddonUniqueSilver)
            {
                m_bUniqueYn = true;
            }

            m_parmCustCode = _customerCode;
            m_modeType = _methodType;

            // Accounting mode needs several rows selected at once, so it enables row multi-select
            // with a checkbox column. It hides the row-limit panel, which also stops RefreshSheet
            // from limiting rows, because that check requires the panel to be visible.
            if (m_modeType == WinModeTypes.ACNT_MANAGE)
            {
                this.Title = Properties.Resources.Str00447;
                this.pnlDataLimit.Visibility = Visibility.Collapsed;
                this.btnSelect.Visibility = Visibility.Collapsed;

                this.dataGrid1.SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode.Row;
                this.dataView1.ShowFocusedRectangle = true;
                this.dataView1.ShowCheckBoxSelectorColumn = true;
                this.dataView1.CheckBoxSelectorColumnWidth = 30;
                // Clicking outside the checkbox column does not clear the checked rows, so the
                // selection is kept while the user scrolls or focuses rows.
                this.dataView1.RetainSelectionOnClickOutsideCheckBoxSelector = false;

                this.btnChangeDate.Visibility = Visibility.Collapsed;
                this.btnSelDel.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Outside accounting mode, the accounting post and cancel buttons are hidden; the
                // bulk date-change and delete buttons stay.
                this.btnAcntAdd.Visibility = Visibility.Collapsed;
                this.btnAcntDel.Visibility = Visibility.Collapsed;
            }

            // The config name joins type name, business mode and mode number. For example, SALE in
            // DEFAULT mode gives "SaleFindWindow_SALE_0", so sale and purchase searches in each
            // mode keep separate settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString() + "_" + ((int)m_modeType).ToString());
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The first window for a config ID creates its LastCondition. Later windows reuse the
            // same object, which is how a stored range reaches the next instance.
            if (!m_lastConditions.ContainsKey(m_cfgForm.GetID()))
            {
                m_lastConditions.Add(m_cfgForm.GetID(), new LastCondition());
            }
            m_lastCondition = m_lastConditions[m_cfgForm.GetID()];

            // The error table is created in InitControls; until then it is null, so the bulk-edit
            // handlers depend on the window having loaded.
            m_dtTable_Err = null;
        }

        /// <summary>
        /// If the common load step or InitControls fails, the window closes itself before any query
        /// runs.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// First query runs here rather than in Loaded, so it starts after the window has rendered
        /// and InitFormConfig has set the date range.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet();

            // Optional initial focus. Cursor position 0 to 5 picks customer, master remark, detail
            // remark, slip number, employee or midx box; any other number leaves focus where it
            // is.
            if (bool.Parse(m_cfgForm.GetValue("기본커서사용여부", false.ToString())) == true)
            {
                switch (GMod.ConvertToInt(m_cfgForm.GetValue("기본커서위치", "0")))
                {
                    case 0: fbCustomer.Focus(); break;
                    case 1: txtMstRemarks.Focus(); break;
                    case 2: txtDetRemarks.Focus(); break;
                    case 3: txtDealListNum.Focus(); break;
                    case 4: fbEmployee.Focus(); break;
                    case 5: txtMidx.Focus(); break;
                }
            }
        }

        /// <summary>
        /// Saves state for the next opening. The date range is stored only when the "keep last
        /// search date" option is "True". The layout version and row heights for rows 0 and 2 are
        /// stored so InitFormConfig can restore them.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_cfgForm.GetValue("최종검색일유지", "False") == "True")
            {
                m_lastCondition.date1 = termDate.SelectedDate1;
                m_lastCondition.date2 = termDate.SelectedDate2;
            }

            m_cfgForm.SetValue("grid1.LayoutVer", GRID1_GRIDSPLITTER_VERSION);
            m_cfgForm.SetValue("grid1.Row[0].Height", this.grid1.RowDefinitions[0].Height.Value.ToString());
            m_cfgForm.SetValue("grid1.Row[2].Height", this.grid1.RowDefinitions[2].Height.Value.ToString());

            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid3.MjSaveLayout();

            // After a successful accounting post or cancel, the window reports true to its caller
            // on any close path, including Escape.
            if (m_bDoneAcnt == true)
            {
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Keyboard shortcuts act only without modifiers: Escape closes, F5 queries, F7 prints and
        /// F8 exports. F6 is listed but does nothing and leaves the key unhandled.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnClose.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnQuery.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F6:
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnPrint.PerformClick();
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnExcel.PerformClick();
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Keeps the detail and payment grids in step with the focused master row: when nothing is
        /// focused (for example, after an empty query) both are cleared.
        /// </summary>
        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            if (e.NewItem == null)
            {
                ClearDetailGrids();
            }
            else
            {
                RefreshSheet2(e.NewItem as DataRowView);
            }
        }

        /// <summary>
        /// Only a left double-click selects; other buttons are ignored.
        /// </summary>
        private void dataView1_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            btnSelect.PerformClick();
        }

        /// <summary>
        /// Enter in the master grid is consumed and treated as Select, so it does not move to the
        /// next row.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;

                btnSelect.PerformClick();
            }
        }

        /// <summary>
        /// On OK, the options dialog has already written to m_cfgForm. InitFormConfig(true) then
        /// reapplies the default term and re-queries.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            SaleFindOptionWindow win = new SaleFindOptionWindow(m_cfgForm, m_bizMode);
            win.Owner = this.Owner;
            bool? dialogResult = win.ShowDialog();

            if (dialogResult != true)
            {
                return;
            }
            InitFormConfig(true);
        }

        /// <summary>
        /// Printing needs the "(GV)PrintYn" permission. The header shows the office name and the
        /// current date range from termDate, in landscape.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            printContent.Header.CenterText = "( 기간: 2000-01-01 ~ 2010-01-01 )";
            printContent.Header.CenterText = string.Format("( 기간: {0} ~ {1} )", termDate.SelectedDate1.ToShortDateString(), termDate.SelectedDate2.ToShortDateString());
            printContent.IsLandscape = true;

            dataGrid1.PrintDialog(printContent);
        }

        /// <summary>
        /// Exports the master grid as shown; false is passed through to GMod.ExportToExcel.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            DataSelect();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Stores 1 when rdoLimit1 is checked, else 0. InitControls reads this back and
        /// RefreshSheet checks rdoLimit0 to decide whether to limit rows, then the list is
        /// re-queried.
        /// </summary>
        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            int iRdoIndex = 0;
            if (rdoLimit1.IsChecked == true) iRdoIndex = 1;
            m_cfgForm.SetValue("rdoLimit_Index", iRdoIndex.ToString());

            this.btnQuery.PerformClick();
        }

        /// <summary>
        /// With project management on, a customer change narrows the project finder to that
        /// customer and clears any chosen project, so a project from another customer cannot stay
        /// selected. The query runs only after a successful find.
        /// </summary>
        private void fb_AfterFind(object sender, bool succ)
        {
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                if (sender == this.fbCustomer)
                {
                    (fbProject.Parms as ProjectFindWindow.Params).CCode = fbCustomer.GetCodeToInt();
                    fbProject.ClearTextAndCode();
                }
            }

            if (succ == false)
            {
                return;
            }

            this.btnQuery.PerformClick();
        }

        /// <summary>
        /// Enter runs the query and then puts focus back in the text box, because RefreshSheet
        /// moves focus to the grid whenever rows are found. Any other key goes to the shared
        /// focus-move helper.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (e.Key == Key.Return)
            {
                btnQuery.PerformClick();
                e.Handled = true;
                txtBox.Focus();
            }
            else
            {
                ControlsUtil.MyMoveFocus(sender, e);
            }
        }

        /// <summary>
        /// A slip number replaces all other filters in RefreshSheet, so those controls are disabled
        /// while it holds text. The early return skips the work when the enabled state already
        /// matches, such as when typing a second character. The customer and project finders are
        /// toggled only when no customer was fixed by the caller.
        /// </summary>
        private void txtDealListNum_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            bool bEnable = txtDealListNum.Text == string.Empty;

            if (termDate.IsEnabled == bEnable)
            {
                return;
            }
            termDate.IsEnabled = bEnable;

            if (m_parmCustCode == 0)
            {
                fbCustomer.IsEnabled = bEnable;
                fbProject.IsEnabled = bEnable;
            }
            cmbReceiptYn.IsEnabled = bEnable;
            cmbTaxYn.IsEnabled = bEnable;
            cmbAcntStat.IsEnabled = bEnable;
            txtMstRemarks.IsEnabled = bEnable;
            txtDetRemarks.IsEnabled = bEnable;
            fbEmployee.IsEnabled = bEnable;
            txtMidx.IsEnabled = bEnable;
        }

        // 화면 초기화
        bool InitControls()
        {
            // Restores the limit radio choice saved by RadioButton_Click; "1" selects rdoLimit1,
            // anything else leaves the XAML default.
            if (m_cfgForm.GetValue("rdoLimit_Index", "0") == "1") rdoLimit1.IsChecked = true;

            // The customer finder is restricted to the current business mode and, with
            // AddonMarsaYn, to m_iOcode.
            CustomersFindWindow.Params parms1 = new CustomersFindWindow.Params("");
            parms1.BizMode = m_bizMode;
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                parms1.Ocode = m_iOcode;
            }
            fbCustomer.Parms = parms1;

            // A caller-given customer is resolved to its name so the first query already filters
            // by it.
            if (m_parmCustCode > 0)
            {
                fbCustomer.FindNameByCode(m_parmCustCode.ToString(), GVar.Db);
            }

            if (!GVar.ConfigDB.AddonProjectManage)
            {
                this.pnlProject.Visibility = Visibility.Collapsed;
            }
            else
            {
                ProjectFindWindow.Params parms2 = new ProjectFindWindow.Params("");
                fbProject.Parms = parms2;
            }

            // Without the accounting database licence, both the accounting-status filter and its
            // grid column are hidden.
            if (GVar.License.IsAcntDbLicensed == false)
            {
                this.pnlAcntStat.Visibility = Visibility.Collapsed;
                this.dataGrid1.SetColumnHidden("acnt_stat", true);
            }

            // The grids are set up before InitFormConfig, because InitFormConfig only sets dates
            // and row heights and queries only when refreshing.
            InitSpread1();
            InitSpread2();
            InitSpread3();
            InitFormConfig(false);

            // In purchase mode, users without the buy-price permission lose every amount column in
            // all three grids; box_price is hidden only when that add-on exists.
            if (m_bizMode == BizMode.BUY)
            {
                if (!GVar.Auth.IsShowBuyPrice)
                {
                    dataGrid1.SetColumnHidden("sumsup", true);
                    dataGrid1.SetColumnHidden("sumvat", true);
                    dataGrid1.SetColumnHidden("sumtot", true);
                    dataGrid1.SetColumnHidden("sumrecv", true);
                    dataGrid1.SetColumnHidden("balance", true);

                    dataGrid2.SetColumnHidden("price", true);
                    dataGrid2.SetColumnHidden("sup_amt", true);
                    dataGrid2.SetColumnHidden("vat", true);
                    dataGrid2.SetColumnHidden("tot_amt", true);
                    if (GVar.ConfigDB.AddonBoxPrice)
                        dataGrid2.SetColumnHidden("box_price", true);
                    dataGrid3.SetColumnHidden("amount", true);
                }
            }
            // In purchase mode, the receive columns are relabelled and the slip-number and receipt
            // filters are hidden. The slip-number search in RefreshSheet is therefore only
            // reachable in sale mode.
            if (m_bizMode == BizMode.BUY)
            {
                col_sumrecv.Header = Properties.Resources.Str01501;
                col_balance.Header = Properties.Resources.Str01845;

                pnlDealListNum.Visibility = Visibility.Collapsed;
                pnlReceiptYn.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonProjectManage && GVar.Db.DbUser.Equals("custuser01") || GVar.Db.DbUser.Equals("custuser02") || GVar.Db.DbUser.Equals("custuser03"))
            {
                col_gcode.Visible = false;
                col_gcode.ShowInColumnChooser = false;
                col_const_name.Visible = false;
                col_const_name.ShowInColumnChooser = false;
                col2_const_name.Visible = true;
                col2_const_name.ShowInColumnChooser = true;
            }
            // The inspection-status filter is shown only for these database users in sale mode. It
            // matches the inspstatus columns in InitSpread1 and the extra SELECT and GROUP BY
            // parts in RefreshSheet.
            if (GVar.Db.DbUser.Equals("custuser04") || GVar.Db.DbUser.Equals("custuser05"))
            {
                // 일부 사업장에서 사용하는 검수여부.
                if (m_bizMode == BizMode.SALE)
                {
                    this.pnlInspStatus.Visibility = Visibility.Visible;
                }
            }

            // Hides the purchase-customer name that RefreshSheet2_1 computes when the user may not
            // see it.
            if (GVar.Auth.IsVisibleCustBuyInfo == false)
            {
                this.dataGrid2.SetColumnHidden("cust_buy_name", true);
            }

            // Empty copy of the shop-linker error schema; SetErrDataTable fills its midx and msg
            // columns, and both bulk handlers clear it first.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
            return true;
        }

        /// <summary>
        /// Applies saved form options. _isRefresh is true only after the options dialog; it forces
        /// the default term and runs a query at the end.
        /// </summary>
        void InitFormConfig(bool _isRefresh)
        {
            // The default term is used when refreshing, when the keep-last-date option is off, or
            // when no range has been stored yet (date1 still MinValue). Otherwise the stored range
            // from the previous window is reused.
            if (_isRefresh || m_cfgForm.GetValue("최종검색일유지", "False") == "False" || m_lastCondition.date1 == DateTime.MinValue)
            {
                string key = "기본검색기간1";
                TermSettingType defaultValue = TermSettingType.TODAY;
                TermSettingType term;
                // The term is stored as its number, such as "0" for the TODAY default. An
                // unparsable value falls back to TODAY.
                if (!Enum.TryParse(m_cfgForm.GetValue(key, ((int)defaultValue).ToString("D")), out term))
                {
                    term = defaultValue;
                }
                GMod.ApplyTermSetting(term, termDate);
            }
            else
            {
                termDate.SelectedDate1 = m_lastCondition.date1;
                termDate.SelectedDate2 = m_lastCondition.date2;
            }

            {
                // Row-height restore. An empty version means no heights were saved under the
                // current scheme, so it only stamps the version. With version "1", rows 0 and 2
                // get their saved heights as star units.
                var layoutVer = m_cfgForm.GetValue("grid1.LayoutVer", "");
                if (layoutVer == "")
                {
                    // version1  Row[2].Height To Star
                    m_cfgForm.SetValue("grid1.LayoutVer", GRID1_GRIDSPLITTER_VERSION);
                }
                else if (layoutVer == "1")
                {
                    // version1  Row[2].Height To Star
                    for (int i = 0; i < 3; i++)
                    {
                        // Row 1 is never restored, and only rows 0 and 2 are written in
                        // Window_Closing.
                        if (i == 1)
                        {
                            continue;
                        }
                        double height;
                        // A missing key yields "-1" and any height of 0 or less is skipped, so the
                        // XAML height remains.
                        if (double.TryParse(m_cfgForm.GetValue(string.Format("grid1.Row[{0}].Height", i), "-1"), out height)
                            && height > 0)
                        {
                            this.grid1.RowDefinitions[i].Height = new GridLength(height, GridUnitType.Star);
                        }
                    }
                }
            }

            if (_isRefresh)
            {
                btnQuery.PerformClick();
            }
        }

        // 목록 화면 초기화
        void InitSpread1()
        {
            // Styles the master grid from the shared grid config in read-only view style.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Accounting-status names come from code dictionary category 24.
            cmbColAcntStat.ItemsSource = GMod.GetCodeDictionary(24);

            // Keys are boxed as Int64 so they compare equal to Int64 cell values; a boxed int
            // never equals a boxed long. The values 0, 1 and 2 match the tax_yn expression in
            // RefreshSheet: none issued, some issued, all issued.
            Type defValue = typeof(Int64);
            List<KeyValuePair<object, string>> taxyn = new List<KeyValuePair<object, string>>();
            taxyn.Add(new KeyValuePair<object, string>(Convert.ChangeType(0, defValue), Properties.Resources.Str00022)); // 발행 X
            taxyn.Add(new KeyValuePair<object, string>(Convert.ChangeType(1, defValue), Properties.Resources.Str04187)); // 0건 발행
            taxyn.Add(new KeyValuePair<object, string>(Convert.ChangeType(2, defValue), Properties.Resources.Str04188)); // 모두 발행
            cmbColTaxYn.ItemsSource = taxyn;

            // Inspection columns for these users in sale mode only; inspstatus 0 and 1 get display
            // names through cmbColInspStatus.
            if (GVar.Db.DbUser.Equals("custuser04") || GVar.Db.DbUser.Equals("custuser05"))
            {
                // 일부 사업장에서 사용하는 검수여부.
                if (m_bizMode == BizMode.SALE)
                {
                    this.dataGrid1.Columns.GetColumnByFieldName("inspstatus").Visible = true;
                    this.dataGrid1.Columns.GetColumnByFieldName("inspstatus").ShowInColumnChooser = true;
                    this.dataGrid1.Columns.GetColumnByFieldName("inspdate").Visible = true;
                    this.dataGrid1.Columns.GetColumnByFieldName("inspdate").ShowInColumnChooser = true;
                    var inspStatusDict = new List<KeyValuePair<int, string>>();
                    inspStatusDict.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str08391));
                    inspStatusDict.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str08392));
                    cmbColInspStatus.ItemsSource = inspStatusDict;

                }
            }

            // Purchase slips have no slip number or receipt flag, so those columns are hidden.
            if (m_bizMode == BizMode.BUY)
            {
                this.dataGrid1.SetColumnHidden("dealnum", true);
                this.dataGrid1.SetColumnHidden("receipt_yn_text", true);
            }

            // With this add-on, only administrators see the created and updated columns.
            if(GVar.ConfigDB.AddonToolSmart && !GVar.LoginUser.IsAdmin)
            {
                this.dataGrid1.SetColumnHidden("data_created", true);
                this.dataGrid1.SetColumnHidden("data_updated", true);
            }

            // Hides acnt_stat again when it is visible without the licence, since restored grid
            // styling could have shown it.
            if (GVar.License.IsAcntDbLicensed == false && this.dataGrid1.Columns["acnt_stat"].Visible == true)
            {
                this.dataGrid1.SetColumnHidden("acnt_stat", true);
            }

            // Project columns exist only with project management.
            if (GVar.ConfigDB.AddonProjectManage == false)
            {
                this.dataGrid1.SetColumnHidden("gcode", true);
                this.dataGrid1.SetColumnHidden("const_name", true);
            }

            // Decimal places follow the global quantity and amount settings. Only sumrecv gets its
            // default total summary; the others rely on the permission-based summaries below.
            dataGrid1.SetColumnTypeNumber("sumqty", GVar.ConfigDB.OptQtyDecNum, addTotalSummary: false);
            dataGrid1.SetColumnTypeNumber("sumsup", GVar.ConfigDB.OptAmtDecNum, addTotalSummary: false);
            dataGrid1.SetColumnTypeNumber("sumvat", GVar.ConfigDB.OptAmtDecNum, addTotalSummary: false);
            dataGrid1.SetColumnTypeNumber("sumtot", GVar.ConfigDB.OptAmtDecNum, addTotalSummary: false);
            dataGrid1.SetColumnTypeNumber("sumrecv", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("balance", GVar.ConfigDB.OptAmtDecNum, addTotalSummary: false);

            // Footer totals for count, quantity, amounts, receipts and balance appear only with
            // the "SaleSaveUC_ShowSum" permission for this mode; otherwise the total row is
            // hidden.
            if(GVar.Auth.GetValue("SaleSaveUC_ShowSum", m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true))
            {
                dataGrid1.AddTotalSummary("cnt", 0);
                dataGrid1.AddTotalSummary("sumqty", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.AddTotalSummary("sumsup", GVar.ConfigDB.OptAmtDecNum);
                dataGrid1.AddTotalSummary("sumvat", GVar.ConfigDB.OptAmtDecNum);
                dataGrid1.AddTotalSummary("sumtot", GVar.ConfigDB.OptAmtDecNum);
                dataGrid1.AddTotalSummary("sumrecv", GVar.ConfigDB.OptAmtDecNum);
                dataGrid1.AddTotalSummary("balance", GVar.ConfigDB.OptAmtDecNum);
            }
            else
            {
                dataView1.ShowTotalSummary = false;
            }

            // receipt_print_cnt is shown only in sale mode for these two database users, which are
            // the same users whose query selects that column.
            if (m_bizMode == BizMode.SALE)
            {
                if (GVar.Db.DbUser == "custuser06" || GVar.Db.DbUser == "custuser07")
                {
                    this.dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").Visible = true;
                    this.dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").ShowInColumnChooser = true;
                }
                else
                {
                    this.dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").Visible = false;
                    this.dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").ShowInColumnChooser = false;
                }
            }
            else
            {
                this.dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("receipt_print_cnt").ShowInColumnChooser = false;
            }
        }

        // 목록 화면 초기화
        void InitSpread2()
        {
            // Detail grid setup: column visibility follows the box, bowl, box-price, weblink and
            // discount-note options.
            this.dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                this.dataGrid2.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum, addTotalSummary: false);

                this.dataGrid2.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }
            else
            {
                this.dataGrid2.SetColumnHidden("box_price", true);
            }

            // Pack-size columns are hidden when box or bowl units are off, and left as they are
            // otherwise.
            if (!GVar.IsBoxUse && dataGrid2.Columns["packqty"].Visible == true)
            {
                this.dataGrid2.SetColumnHidden("packqty", true);
            }

            if (!GVar.IsBowlUse && dataGrid2.Columns["bowlpackqty"].Visible == true)
            {
                this.dataGrid2.SetColumnHidden("bowlpackqty", true);
            }

            // Box, bowl and piece quantities are whole numbers (0 decimals); pce_qty follows the
            // box option, like box_qty.
            this.dataGrid2.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            this.dataGrid2.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            this.dataGrid2.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            this.dataGrid2.SetColumnTypeNumber("box_qty", 0, addTotalSummary: false);
            this.dataGrid2.SetColumnTypeNumber("bowl_qty", 0, addTotalSummary: false);
            this.dataGrid2.SetColumnTypeNumber("pce_qty", 0, addTotalSummary: false);
            this.dataGrid2.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, addTotalSummary: false);
            this.dataGrid2.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, addTotalSummary: false);
            this.dataGrid2.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, addTotalSummary: false);
            this.dataGrid2.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, addTotalSummary: false);
            this.dataGrid2.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, addTotalSummary: false);
            this.dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, addTotalSummary: false);

            // fish_qty is shown and formatted only with the weblink add-on.
            if (!GVar.ConfigDB.AddonWeblink)
            {
                this.dataGrid2.Columns.GetColumnByFieldName("fish_qty").Visible = false;
                this.dataGrid2.Columns.GetColumnByFieldName("fish_qty").ShowInColumnChooser = false;
            }
            else
            {
                this.dataGrid2.SetColumnTypeNumber("fish_qty", GVar.ConfigDB.OptQtyDecNum, addTotalSummary: false);
            }

            if (!GVar.ConfigDB.AddonAllalor)
            {
                this.dataGrid2.Columns.GetColumnByFieldName("dc_bigo").Visible = false;
                this.dataGrid2.Columns.GetColumnByFieldName("dc_bigo").ShowInColumnChooser = false;
            }
        }

        /// <summary>
        /// Payment grid: only the amount column gets number formatting.
        /// </summary>
        void InitSpread3()
        {
            this.dataGrid3.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            this.dataGrid3.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum, addTotalSummary: false);
        }

        // dataGrid1 화면 갱신
        void RefreshSheet()
        {
            // 문서번호 체크
            if (txtDealListNum.Text != string.Empty && txtDealListNum.Text.Length < 12)
            {
                // A slip number shorter than 12 characters is rejected before any query; an empty
                // box means "search by filters".
                MsgBox.ShowInformation(Properties.Resources.Str04199);
                txtDealListNum.Focus();
                return;
            }

            // Builds one grouped query: master joined to details, customer, the customer's charge
            // employee and optionally project. A subquery sums payments per deal and is
            // left-joined on. With project columns, grouping also splits by d.gcode, giving one
            // row per master per project.
            var sb = new StringBuilder();
            sb.Append("SELECT m.midx, m.dealdate, m.dealnum, m.ccode, m.remarks");
            sb.Append(", m.ocode, m.dealseq, m.receipt_date");

            // Inspection columns are added only for these users in sale mode; the matching GROUP
            // BY part below must stay in step.
            if (GVar.Db.DbUser.Equals("custuser04") || GVar.Db.DbUser.Equals("custuser05"))
            {
                if (m_bizMode == BizMode.SALE)
                {
                    sb.Append(", IFNULL(m.inspstatus, 0) AS inspstatus");
                    sb.Append(", inspdate");
                }
            }

            sb.Append(", m.receipt_yn, m.acnt_stat, m.accountbook_code");
            sb.Append(", m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", c.comp_name, c.comp_alias, c.ceo_name");

            if (m_bizMode == BizMode.SALE)
            {
                if (GVar.Db.DbUser == "custuser06" || GVar.Db.DbUser == "custuser07")
                {
                    sb.Append(", m.receipt_print_cnt");
                }
            }


            // Project columns in the master list, except for these three users, who see the
            // project on detail lines instead (RefreshSheet2_1). The same test guards the GROUP BY
            // addition.
            if (GVar.ConfigDB.AddonProjectManage && !(GVar.Db.DbUser.Equals("custuser01") || GVar.Db.DbUser.Equals("custuser02") || GVar.Db.DbUser.Equals("custuser03")))
            {
                sb.Append(", d.gcode, g.const_name");
            }
            // cnt counts the joined detail lines per master. The sums add the detail quantities
            // and amounts, so a slip with 3 lines has cnt 3.
            sb.Append(", COUNT(*) AS cnt, SUM(d.qty) AS sumqty, SUM(d.sup_amt) AS sumsup, SUM(d.vat) AS sumvat, SUM(d.tot_amt) AS sumtot");
            // COUNT(*) - COUNT(d.taxno) is the number of lines without a tax invoice: 0 gives 2
            // (all issued), all lines gives 0 (none), anything else gives 1. For example, 3 lines
            // with 1 taxno gives 3 - 1 = 2, so 1.
            sb.Append(", CASE COUNT(*) - COUNT(d.taxno) WHEN 0 THEN 2 WHEN COUNT(*) THEN 0 ELSE 1 END AS tax_yn");
            sb.Append(", r.sumrecv");
            sb.Append(", e.name AS charge_name");
            sb.Append(", m.receipt_publisher");

            // Each join is wrapped in its own parentheses. Without projects that is "(((m JOIN d)
            // JOIN c) JOIN e)", three opens and three closes; the project join adds one more pair,
            // so these two conditionals must stay paired.
            sb.Append(" FROM (((");
            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append("(");
            }
            sb.AppendFormat("{0} AS m", MST_TABLE_NAME);
            sb.AppendFormat(" INNER JOIN {0} d ON m.midx = d.midx)", DET_TABLE_NAME);
            sb.Append(" INNER JOIN customers c ON m.ccode = c.code)");
            sb.Append(" INNER JOIN employees e ON e.code = c.charge_code)");

            if (GVar.ConfigDB.AddonProjectManage)
            {
                sb.Append(" INNER JOIN constrt g ON d.gcode = g.code)");
            }

            // Per-deal payment totals from the mode's payment table. Deals with no payment in
            // range get a null sumrecv through the LEFT JOIN.
            sb.Append(" LEFT JOIN (");
            sb.Append("SELECT r1.dealidx, SUM(r1.total) AS sumrecv");
            sb.AppendFormat(" FROM {0} r1", PAY_TABLE_NAME);
            // Slip-number search: payments are picked by the slip's dealnum with dashes removed,
            // and not by date. The customer filter applies here only when the caller fixed a
            // customer.
            if (txtDealListNum.Text != string.Empty)
            {
                sb.AppendFormat(" INNER JOIN sale_m AS m2 ON r1.dealidx = m2.midx");
                if(m_bUniqueYn)
                {
                    sb.AppendFormat(" INNER JOIN customers AS c2 ON m2.ccode = c2.code");
                }

                sb.AppendFormat(" WHERE m2.dealnum = '{0}'", GVar.Db.AddSlashes(txtDealListNum.Text.Replace("-", "")));
                if (m_parmCustCode > 0 && fbCustomer.Code != string.Empty)
                {
                    sb.AppendFormat(" AND m2.ccode = {0}", fbCustomer.GetCodeToInt());
                }
                // Office rule: with AddonMarsaYn, the chosen office; with shared customers, the
                // own office or a shared customer of another office; otherwise the login office.
                if (GVar.ConfigDB.AddonMarsaYn == true)
                {
                    sb.AppendFormat(" AND m2.ocode = {0}", m_iOcode);
                }
                else if (m_bUniqueYn == true)
                {
                    sb.AppendFormat(" AND (m2.ocode = {0}", m_iOcode);
                    sb.AppendFormat(" OR m2.ocode <> {0} AND c2.custshare = 1 )", m_iOcode);
                }
                else
                {
                    sb.AppendFormat(" AND m2.ocode = {0}", GVar.LoginUser.OfficeCode);
                }
            }
            else
            {
                // Date-range search: payments are limited to the same period, customer and project
                // as the master filter, so sumrecv reflects payments dated in that period.
                if (m_bUniqueYn)
                {
                    sb.AppendFormat(" INNER JOIN customers AS c2 ON r1.ccode = c2.code");
                }
                sb.AppendFormat(" WHERE r1.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);
                if (fbCustomer.Code != string.Empty)
                {
                    sb.AppendFormat(" AND r1.ccode = {0}", fbCustomer.GetCodeToInt());
                }
                if (fbProject.Code != string.Empty)
                {
                    sb.AppendFormat(" AND r1.gcode = {0}", fbProject.GetCodeToInt());
                }

            }
            // The same three-way office rule is applied to the payment rows themselves.
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                sb.AppendFormat(" AND r1.ocode = {0}", m_iOcode);
            }
            else
            {
                if (m_bUniqueYn == true)
                {
                    sb.AppendFormat(" AND (r1.ocode = {0}", m_iOcode);
                    sb.AppendFormat(" OR r1.ocode <> {0} AND c2.custshare = 1 )", m_iOcode);
                }
                else
                {
                    sb.AppendFormat(" AND r1.ocode = {0}", GVar.LoginUser.OfficeCode);
                }
            }
            sb.Append(" GROUP BY r1.dealidx");
            sb.Append(") AS r ON m.midx = r.dealidx");

            // Slip-number search ignores the date, remark, receipt, accounting-status and employee
            // filters; that is why the text-changed handler disables those controls.
            if (txtDealListNum.Text != string.Empty)
            {
                sb.AppendFormat(" WHERE m.dealnum = '{0}'", GVar.Db.AddSlashes(txtDealListNum.Text.Replace("-", "")));
                if (m_parmCustCode > 0 && fbCustomer.Code != string.Empty)
                {
                    sb.AppendFormat(" AND m.ccode = {0}", fbCustomer.GetCodeToInt());
                }
            }
            else
            {
                sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);     // 매입, 매출 전표일자
                if (fbCustomer.Code != string.Empty)
                {
                    sb.AppendFormat(" AND m.ccode = {0}", fbCustomer.GetCodeToInt());
                }
                if (fbProject.Code != string.Empty)
                {
                    sb.AppendFormat(" AND d.gcode = {0}", fbProject.GetCodeToInt());
                }
                // Index 0 means "all". Index 1 maps to receipt_yn false and index 2 to true, via
                // SelectedIndex - 1 converted to a boolean.
                if (cmbReceiptYn.SelectedIndex > 0)
                {
                    sb.AppendFormat(" AND m.receipt_yn = {0}", Convert.ToBoolean(cmbReceiptYn.SelectedIndex - 1));
                }
                // Index 0 means "all"; otherwise acnt_stat must equal SelectedIndex - 1, so index
                // 1 selects status 0.
                if (cmbAcntStat.SelectedIndex > 0)
                {
                    sb.AppendFormat(" AND m.acnt_stat = {0}", cmbAcntStat.SelectedIndex - 1);
                }
                if (txtMstRemarks.Text != string.Empty)
                {
                    // Remark text goes through AddSlashes and matches anywhere in the field; the
                    // detail-remark filter also narrows which lines are summed.
                    sb.AppendFormat(" AND m.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(txtMstRemarks.Text));
                }
                if (txtDetRemarks.Text != string.Empty)
                {
                    sb.AppendFormat(" AND d.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(txtDetRemarks.Text));
                }
                if (fbEmployee.Code != "")
                {
                    sb.AppendFormat(" AND e.code = {0}", fbEmployee.GetCodeToInt());
                }
            }
            // The master rows follow the same three-way office rule; in the shared branch,
            // "c.custshare" refers to the slip's customer.
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                sb.AppendFormat(" AND m.ocode = {0}", m_iOcode);
            }
            else
            {
                if (m_bUniqueYn == true)
                {
                    sb.AppendFormat(" AND (m.ocode = {0} OR m.ocode <> {0} AND c.custshare = 1 )", m_iOcode);
                }
                else
                {
                    sb.AppendFormat(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
                }
            }


            // Without the all-customers permission, users see only customers they are in charge
            // of. In AddonMarsaYn mode only charge_code counts; otherwise charge_code or
            // charge_code2.
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    sb.AppendFormat(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false))
                {
                    sb.AppendFormat(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    sb.AppendFormat(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }

            // 처리사항 중 매출전표등록에서 명세서 검토내역을 보고 오는 경우
            if (m_iPart == 6)
            {
                sb.Append(" AND d.slip_type = 10");
            }
            else if (m_iPart == 5)
            {
                sb.Append(" AND d.qty < 0");
            }

            // The midx filter applies in both search modes; its text-changed handler disables the
            // other filters while it holds text.
            if (txtMidx.Text != string.Empty)
            {
                sb.AppendFormat(" AND m.midx = {0}", GMod.ConvertToInt(txtMidx.Text));
            }

            // Every non-aggregated column above must appear here; the conditional project and
            // inspection parts mirror the SELECT conditions.
            sb.Append(" GROUP BY m.midx, m.dealdate, m.dealnum, m.ccode, m.remarks, m.data_created, m.data_creator, m.data_updated, m.data_updater");
            sb.Append(", r.sumrecv, m.receipt_yn, m.acnt_stat, m.accountbook_code");
            sb.Append(", c.comp_name, c.comp_alias, c.ceo_name");
            sb.Append(", e.name");
            if (GVar.ConfigDB.AddonProjectManage && !(GVar.Db.DbUser.Equals("custuser01") || GVar.Db.DbUser.Equals("custuser02") || GVar.Db.DbUser.Equals("custuser03")))
            {
                sb.Append(", d.gcode, g.const_name");
            }
            sb.Append(", m.ocode, m.dealseq, m.receipt_date");

            if (GVar.Db.DbUser.Equals("custuser04") || GVar.Db.DbUser.Equals("custuser05"))
            {
                if (m_bizMode == BizMode.SALE)
                {
                    sb.Append(", m.inspstatus, m.inspdate");
                }
            }

            sb.Append(", m.receipt_publisher");

            // The invoice filter works on aggregates, so it goes in HAVING. Index 1 means none
            // issued, 2 means some but not all, 3 means all. It is skipped for slip-number
            // searches.
            if (cmbTaxYn.SelectedIndex > 0 && (txtDealListNum.Text == string.Empty))
            {
                sb.AppendFormat(" HAVING");
                switch (cmbTaxYn.SelectedIndex)
                {
                    case 1: // 안된 것 포함시
                        sb.AppendFormat(" COUNT(d.taxno) = 0");
                        break;
                    case 2: // 발행된 것 포함시
                        sb.AppendFormat(" COUNT(d.taxno) > 0 AND COUNT(d.taxno) <> COUNT(*)");
                        break;
                    case 3: // 모두 발행됨
                        sb.AppendFormat(" COUNT(*) = COUNT(d.taxno)");
                        break;
                }
            }

            // Default mode reads the "정렬" option: "0" sorts oldest first, anything else (default
            // "1") newest first. Accounting mode always sorts oldest first.
            if (m_modeType == WinModeTypes.DEFAULT)
            {
                sb.Append(" ORDER BY");
                if (m_cfgForm.GetValue("정렬", "1") == "0")
                {
                    sb.Append(" m.dealdate, m.midx");
                }
                else
                {
                    sb.Append(" m.dealdate DESC, m.midx DESC");
                }
            }
            else
            {
                sb.Append(" ORDER BY m.dealdate, m.midx");
            }

            string sql = sb.ToString();
            // The query goes through MakeSqlLimit with 10 only when rdoLimit0 is checked and the
            // limit panel is visible, so accounting mode, which hides the panel, never limits.
            if (rdoLimit0.IsChecked == true && pnlDataLimit.Visibility == Visibility.Visible)
            {
                sql = GVar.Db.MakeSqlLimit(sql, 10);
            }

            // The old table is disposed before the new one is bound. ResultDataRow and detail
            // lookups always refer to the current m_dtMast.
            if (null != m_dtMast)
            {
                m_dtMast.Dispose();
            }

            m_dtMast = GVar.Db.GetDataTable(sql, true);
            this.dataGrid1.ItemsSource = m_dtMast;

            // No rows shows a floating message; otherwise focus moves to the grid so arrow keys
            // and Enter work at once.
            if (m_dtMast.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL);
            }
            else
            {
                dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// Clears rows without dropping the tables, so the detail grids stay bound; before the
        /// first detail load both are null and nothing happens.
        /// </summary>
        void ClearDetailGrids()
        {
            if (m_dtDet != null) m_dtDet.Clear();
            if (m_dtRecv != null) m_dtRecv.Clear();
        }

        /// <summary>
        /// Loads lines and payments for the given master row; a null row only clears them. midx is
        /// read with an int cast, so the column must hold Int32.
        /// </summary>
        void RefreshSheet2(DataRowView _rowv)
        {
            ClearDetailGrids();
            if (_rowv == null)
                return;

            int iMidx = (int)_rowv["midx"];


            // With per-store load places, the current employee's store code is read on every row
            // change.
            if (GVar.ConfigDB.OptLoadplaceByStore == true)
            {
                m_iLoadPlaceScode = (Int32)GVar.Db.ExecuteScalarObject(string.Format("SELECT scode FROM employees WHERE code = {0}", GVar.LoginUser.UserCode));
            }
            RefreshSheet2_1(iMidx);
            RefreshSheet2_2(iMidx);
        }



        /// <summary>
        /// Detail lines of one slip with product codes, pack sizes, unit, load place and
        /// purchase-customer name, in line order.
        /// </summary>
        void RefreshSheet2_1(int _midx)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT d.*");
            sb.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit");
            // These three users see the project per detail line (joined from constrt) instead of
            // in the master list.
            if (GVar.Db.DbUser.Equals("custuser01") || GVar.Db.DbUser.Equals("custuser02") || GVar.Db.DbUser.Equals("custuser03"))
            {
                sb.Append(" , d.gcode, g.const_name");
            }

            // The load place comes from the per-office product_d row, or, with per-store load
            // places, from product_loadplace matched on the line's store, product and login
            // office.
            if (!GVar.ConfigDB.OptLoadplaceByStore)
            {
                sb.Append(", pd.loadplace AS loadplace ");
            }
            else
            {
                sb.Append(", pl.loadplace AS loadplace ");
            }

            // Purchase-customer name: the product master's buy customer first, then the per-office
            // product_d buy customer.
            sb.Append(", IFNULL(c.comp_name, cc.comp_name) AS cust_buy_name ");

            sb.AppendFormat(" FROM {0} d", DET_TABLE_NAME);
            sb.Append(" INNER JOIN product_m p ON d.pcode=p.code");
            if (GVar.Db.DbUser.Equals("custuser01") || GVar.Db.DbUser.Equals("custuser02") || GVar.Db.DbUser.Equals("custuser03"))
            {
                sb.Append(" INNER JOIN constrt AS g ON d.gcode=g.code");
            }

            // The INNER JOIN to product_d requires a row for the office (m_iOcode with
            // AddonMarsaYn, else the login office); lines whose product lacks one are not listed.
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                sb.Append(" INNER JOIN product_d AS pd ON (p.code = pd.pcode AND pd.ocode = " + m_iOcode + ")");
            }
            else
            {
                sb.AppendFormat(" INNER JOIN product_d pd on (p.code = pd.pcode AND pd.ocode={0})"
                    , GVar.LoginUser.OfficeCode);
            }


            if (GVar.ConfigDB.OptLoadplaceByStore)
            {
                sb.Append(string.Format(" LEFT JOIN product_loadplace AS pl ON (d.scode = pl.scode AND d.pcode = pl.pcode AND {0} = pl.ocode)", GVar.LoginUser.OfficeCode));
            }
            sb.Append(" LEFT JOIN customers AS c ON (p.cust_buy_code = c.code)");
            sb.Append(" LEFT JOIN customers AS cc ON (pd.cust_buy_code_d = cc.code)");

            // WHERE ~
            sb.AppendFormat(" WHERE d.midx = {0}", _midx);

            // Repeats the master's detail-remark filter so only matching lines of the slip are
            // shown.
            if (txtDetRemarks.Text != string.Empty)
            {
                sb.AppendFormat(" AND d.remarks LIKE '%{0}%'", GVar.Db.AddSlashes(txtDetRemarks.Text));
            }

            // Weblink users with the limit flag see only their own detail lines.
            if (GVar.ConfigDB.AddonWeblink && GVar.LoginUser.IsWeblinkLimitYn)
            {
                sb.AppendFormat(" AND d.charge_code = {0}", GVar.LoginUser.UserCode);
            }

            sb.Append(" ORDER BY d.seq");

            string sql = sb.ToString();

            if (null != m_dtDet)
            {
                m_dtDet.Dispose();
            }

            m_dtDet = GVar.Db.GetDataTable(sql, true);
            this.dataGrid2.ItemsSource = m_dtDet;
        }

        /// <summary>
        /// Payment breakdown of one slip: regular payments named from code dictionary category 6,
        /// plus a row for each nonzero discount (type 10) and each nonzero point use (type 11).
        /// </summary>
        void RefreshSheet2_2(int _midx)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT r.nidx, r.dealtype, d.name AS typename, r.amount, r.remarks");
            sb.AppendFormat(" FROM {0} r", PAY_TABLE_NAME);
            // GetTransTable and GetTransWhr supply the dictionary table and extra condition used
            // for translated names.
            sb.AppendFormat(" INNER JOIN " + GMod.GetTransTable("code_dictionary") + " d ON (r.dealtype = d.code AND d.cate_code = 6" + GMod.GetTransWhr("d") + ")");
            sb.AppendFormat(" WHERE r.dealidx = {0}", _midx);

            // 할인은 별도로 테이블 항목을 만들기보다 결제항목을 이용하기로 함
            sb.Append(" UNION ALL ");
            // Column names come from the first SELECT, so r.dc appears as amount. For example, a
            // payment row with dc 500 and usepoint 0 yields its own typed row plus a "할인" row of
            // 500, and no "PT" row.
            sb.Append("SELECT r.nidx, 10, '할인' AS typename, r.dc, '' AS remarks");
            sb.AppendFormat(" FROM {0} r", PAY_TABLE_NAME);
            sb.AppendFormat(" WHERE r.dealidx = {0}", _midx);
            sb.Append(" AND r.dc <> 0");

            // 포인트 결제도 디폴트값이 없어 마찬가지로 결제항목을 이용함
            sb.Append(" UNION ALL ");
            sb.Append("SELECT r.nidx, 11, 'PT' AS typename, r.usepoint, '' AS remarks");
            sb.AppendFormat(" FROM {0} r", PAY_TABLE_NAME);
            sb.AppendFormat(" WHERE r.dealidx = {0}", _midx);
            sb.Append(" AND r.usepoint <> 0");

            // Sorts by the second column, dealtype, so discount (10) and point (11) rows follow
            // payment types with lower codes.
            sb.Append(" ORDER BY 2");

            string sql = sb.ToString();

            if (null != m_dtRecv)
            {
                m_dtRecv.Dispose();
            }

            m_dtRecv = GVar.Db.GetDataTable(sql, true);
            this.dataGrid3.ItemsSource = m_dtRecv;
        }

        /// <summary>
        /// Uses the focused row, not the checked rows. Nothing focused, or a non-data row, shows a
        /// message and does nothing.
        /// </summary>
        void DataSelect()
        {
            int nRecIdx = dataView1.FocusedRowHandle;
            if (nRecIdx < 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            DataRowView rowv = dataGrid1.GetRow(nRecIdx) as DataRowView;
            if (rowv == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            // When a modal dialog is running on this thread (ComponentDispatcher.IsThreadModal),
            // the choice is returned to the caller through ResultMasterIdx and ResultDataRow, and
            // setting DialogResult closes the window.
            if (System.Windows.Interop.ComponentDispatcher.IsThreadModal)
            {
                this.ResultMasterIdx = (int)rowv.Row["midx"];
                this.ResultDataRow = rowv.Row;
                this.DialogResult = true;
            }
            else
            {
                // 조회된 전표를 클릭하면 매출, 매입 전표등록 창을 열어준다.
                int iMidx = (int)rowv.Row["midx"];

                // 환경설정 매출전표등록방식
                MdiChildCommon mcc, child;
                // The PC option "매출전표등록방식" picks the entry screen: "0" opens SaleSaveUC, anything
                // else SaleSaveUC2.
                string sBoolValue = GVar.ConfigPC.GetValue("매출전표등록방식", "0");
                if (sBoolValue == "0")
                {
                    mcc = new SaleSaveUC(m_bizMode, iMidx);
                    // MdiChildShow may return an already open child instead of the new one; that
                    // existing screen is told to reload this midx, so the slip is shown either
                    // way.
                    child = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(mcc);
                    if (child != null && child != mcc)
                    {
                        ((SaleSaveUC)child).RefreshDataTable(iMidx, -1);
                    }
                }
                else
                {
                    mcc = new SaleSaveUC2(m_bizMode, iMidx);
                    child = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(mcc);
                    if (child != null && child != mcc)
                    {
                        ((SaleSaveUC2)child).RefreshDataTable(iMidx, -1, -1);
                    }
                }
            }
        }

        /// <summary>
        /// RemovedItems is empty when a combo gets its first selection, such as during initial
        /// setup. Only a change from one item to another re-queries.
        /// </summary>
        private void comboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        // 회계반영
        private void btnAcntAdd_Click(object sender, RoutedEventArgs e)
        {
            // After at least one row is posted, the window reports true when closed. The selection
            // is cleared only when every selected row succeeded, so rows left after a stop stay
            // selected.
            int nSucc = AddAccount();
            if (nSucc > 0)
            {
                m_bDoneAcnt = true;

                FloatMsg.Show(Properties.Resources.Str04203, this);
                // 전체선택상태에서 처리했으면 전체선택해제해줌.
                if (nSucc == this.dataGrid1.SelectedItems.Count)
                {
                    this.dataGrid1.UnselectAll();
                }
            }
        }

        private void btnAcntDel_Click(object sender, RoutedEventArgs e)
        {
            // Same as posting: success marks the window result, and a full success clears the
            // selection.
            int nSucc = DelAccount();
            if (nSucc > 0)
            {
                m_bDoneAcnt = true;

                FloatMsg.Show(Properties.Resources.Str04204, this);
                // 전체선택상태에서 처리했으면 전체선택해제해줌.
                if (nSucc == this.dataGrid1.SelectedItems.Count)
                {
                    this.dataGrid1.UnselectAll();
                }
            }
        }

        /// <summary>
        /// Posts accounting for every selected row and returns how many succeeded (0 on any
        /// refusal). It needs SaleSaveUC EDIT permission, and every selected row must still be
        /// unposted.
        /// </summary>
        int AddAccount()
        {
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_NOT_SELECT);
                return 0;
            }

            // 권한확인.
            if (!GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, m_bizMode.ToString(), AuthorityType.EDIT))
            {
                return 0;
            }

            // Negative handles are not data rows and are skipped. Any row with acnt_stat other
            // than 0 aborts the whole batch and reports its 1-based visible position.
            foreach (int rowHandle in dataGrid1.GetSelectedRowHandles())
            {
                if (rowHandle >= 0)
                {
                    DataRowView rowView = dataGrid1.GetRow(rowHandle) as DataRowView;
                    if (Convert.ToSByte(rowView["acnt_stat"]) != 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04206 + " " + (dataGrid1.GetRowVisibleIndexByHandle(rowHandle) + 1).ToString());
                        return 0;
                    }
                }
            }


            // With this add-on in sale mode, the distinct midx values of the selection are checked
            // first. A false result blocks the batch, with a message saying sales processing is in
            // progress.
            if (GVar.ConfigDB.AddonMelsavia)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    List<string> midxs = new List<string>();
                    // 차례대로 처리함
                    foreach (DataRowView rowView in dataGrid1.SelectedItems)
                    {
                        string midx = rowView["midx"].ToString();

                        if (!midxs.Contains(midx))
                        {
                            midxs.Add(midx);
                        }
                    }

                    //이건... 매출일때만 사용함..
                    var saleTable = new SaleMstTable(GVar.Db, m_bizMode);

                    if (saleTable.IsValidChanged_SignupIng(midxs) == false)
                    {
                        MsgBox.ShowInformation("매출처리중이여서 회계반영을 할 수 없습니다.");
                        return 0;
                    }
                }
            }



            // Confirmation shows how many rows are selected; No returns 0 without touching
            // anything.
            if (MsgBox.ShowYesNo(String.Format(Properties.Resources.Str04025, Properties.Resources.Str04205, dataGrid1.SelectedItems.Count), Properties.Resources.Str00100) == MessageBoxResult.No)
            {
                return 0;
            }

            // 진행상황 대화창
            ProgressDialog prog = null;
            prog = new ProgressDialog();
            prog.Show(Owner, Properties.Resources.Str04202, dataGrid1.SelectedItems.Count);

            // Rows are posted one by one. The first CreateAccountbook result of 0 or less stops
            // the loop, so earlier rows stay posted and the count returned shows how far it got.
            SaleMstTable tblMast = new SaleMstTable(GVar.Db, m_bizMode);
            int nSucc = 0;
            // 차례대로 처리함
            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                int iMidx = (int)rowView["midx"];

                int nAcntbookCode = tblMast.CreateAccountbook(iMidx);
                if (nAcntbookCode <= 0)
                {
                    break;
                }
                nSucc++;

                // Mirrors the posting into the grid row (status 2, new account-book code, updater,
                // time). AcceptChanges keeps the row from appearing modified, so no re-query is
                // needed.
                TableBase.ChangedAssign(rowView.Row, "acnt_stat", 2);
                TableBase.ChangedAssign(rowView.Row, "accountbook_code", nAcntbookCode);
                TableBase.ChangedAssign(rowView.Row, "data_updater", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(rowView.Row, "data_updated", DateTime.Now);
                rowView.Row.AcceptChanges();

                if (prog != null) prog.Increase();
            }

            if (prog != null)
            {
                prog.Close();
            }

            return nSucc;
        }
        /// <summary>
        /// Cancels accounting for selected rows and returns the number cancelled. Rows must have
        /// acnt_stat other than 0 and 1; a row with either value aborts the whole batch with its
        /// own message.
        /// </summary>
        int DelAccount()
        {
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_NOT_SELECT);
                return 0;
            }

            // 권한확인.
            if (!GVar.Auth.CheckAuth(typeof(SaleSaveUC).Name, m_bizMode.ToString(), AuthorityType.EDIT))
            {
                return 0;
            }

            foreach (int rowHandle in dataGrid1.GetSelectedRowHandles())
            {
                if (rowHandle >= 0)
                {
                    DataRowView rowView = dataGrid1.GetRow(rowHandle) as DataRowView;
                    sbyte acnt_stat = Convert.ToSByte(rowView["acnt_stat"]);
                    if (acnt_stat == 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04211 + " " + (dataGrid1.GetRowVisibleIndexByHandle(rowHandle) + 1).ToString());
                        return 0;
                    }
                    else if (acnt_stat == 1)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04209 + " " + (dataGrid1.GetRowVisibleIndexByHandle(rowHandle) + 1).ToString());
                        return 0;
                    }
                }
            }

            // Same sales-processing check as posting, blocking the cancel when it returns false.
            if (GVar.ConfigDB.AddonMelsavia)
            {
                if (m_bizMode == BizMode.SALE)
                {
                    List<string> midxs = new List<string>();
                    // 차례대로 처리함
                    foreach (DataRowView rowView in dataGrid1.SelectedItems)
                    {
                        string midx = rowView["midx"].ToString();

                        if (!midxs.Contains(midx))
                        {
                            midxs.Add(midx);
                        }
                    }

                    //이건... 매출일때만 사용함..
                    var saleTable = new SaleMstTable(GVar.Db, m_bizMode);

                    if (saleTable.IsValidChanged_SignupIng(midxs) == false)
                    {
                        MsgBox.ShowInformation("매출처리중이여서 회계취소를 할 수 없습니다.");
                        return 0;
                    }
                }
            }


            if (MsgBox.ShowYesNo(String.Format(Properties.Resources.Str04025, Properties.Resources.Str04207, dataGrid1.SelectedItems.Count), Properties.Resources.Str00099) == MessageBoxResult.No)
            {
                return 0;
            }

            // 진행상황 대화창
            ProgressDialog prog = null;
            prog = new ProgressDialog();
            prog.Show(Owner, Properties.Resources.Str04212, dataGrid1.SelectedItems.Count);

            // DeleteAccountbook is called row by row; the first false stops the loop and earlier
            // cancellations remain.
            SaleMstTable tblMast = new SaleMstTable(GVar.Db, m_bizMode);
            int nSucc = 0;
            // 차례대로 처리함
            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                int iMidx = (int)rowView["midx"];

                if (!tblMast.DeleteAccountbook(iMidx, rowView.Row, true))
                {
                    break;
                }
                nSucc++;

                // Resets the grid row to unposted with no account-book code and accepts the change
                // locally.
                TableBase.ChangedAssign(rowView.Row, "acnt_stat", 0);
                TableBase.ChangedAssign(rowView.Row, "accountbook_code", System.DBNull.Value);
                TableBase.ChangedAssign(rowView.Row, "data_updater", GVar.LoginUser.UserCode);
                TableBase.ChangedAssign(rowView.Row, "data_updated", DateTime.Now);
                rowView.Row.AcceptChanges();

                if (prog != null)
                    prog.Increase();
            }
            if (prog != null)
                prog.Close();

            return nSucc;
        }

        /// <summary>
        /// Hides the accounting post and cancel buttons.
        /// </summary>
        void visibleSetOfOfflineMode()
        {
            // 회계반영, 회계취소 버튼은 보이지 않도록 한다.
            btnAcntAdd.Visibility = Visibility.Collapsed;
            btnAcntDel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Lets another screen switch the searched customer. With AddonMarsaYn and a given office,
        /// the office and the finder's office filter change first. An unchanged customer code
        /// returns without re-querying.
        /// </summary>
        public void ChangeCustomer(int _customerCode, string _customerName, int _iOcode = -1)
        {
            if (GVar.ConfigDB.AddonMarsaYn == true && _iOcode != -1)
            {
                m_iOcode = _iOcode;
                CustomersFindWindow.Params parms1 = new CustomersFindWindow.Params("");
                parms1.BizMode = m_bizMode;
                parms1.Ocode = m_iOcode;
                fbCustomer.Parms = parms1;
            }

            if (fbCustomer.GetCodeToInt() == _customerCode)
            {
                return;
            }
            fbCustomer.SetTextCode(_customerCode, _customerName);
            RefreshSheet();
        }
        /// <summary>
        /// Any employee finder result re-queries, even a failed or cleared find.
        /// </summary>
        private void fbEmployee_AfterFind(object sender, bool succ)
        {
            RefreshSheet();
        }

        /// <summary>
        /// 일괄수정(Bulk Edit)
        /// </summary>
        DataTable m_dtTable_Err;      //SaleLinker Error정보가 들어가는곳
        /// <summary>
        /// Set after a successful accounting post or cancel; read in Window_Closing.
        /// </summary>
        bool m_bDoneAcnt;

        bool m_bOptLock;                                                // 거래처사용중 체크 설정 여부

        #region 일괄수정(Bulk Edit)
        // 일자변경
        private void btnChangeDate_Click(object sender, RoutedEventArgs e)
        {
            // Bulk date change needs SaleSaveUC EDIT permission for the mode.
            if (!GVar.Auth.CheckAuth("SaleSaveUC", m_bizMode.ToString(), AuthorityType.EDIT))
            {
                return;
            }

            //이전에 남았던 에러리스트를 비운다.
            m_dtTable_Err.Clear();


            int iUseCount = 0;
            DataTable dtMastCopy = new DataTable(); // 이용전표들의 테이블
            // dtMastCopy gets m_dtMast's schema and collects eligible rows. Setting midx as
            // primary key lets Rows.Find locate each selected row by midx below.
            dtMastCopy = m_dtMast.Clone();
            m_dtMast.PrimaryKey = new DataColumn[] { m_dtMast.Columns["midx"] };

            bool exclude_tax_moasend = false;               // 매월보내기에서 발행된 건수 인가?

            int nViewCntPast = 0;
            int nViewCntTax = 0;
            int nViewCntClose = 0;
            int nViewCntAcnt = 0;

            // When the "발행건수정시미발행" config is true (the default), a warning must be confirmed
            // first; No cancels everything.
            if (bool.Parse(GVar.ConfigDB.GetValue("발행건수정시미발행", "True")))
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str04365, Properties.Resources.Str04346, useWarning: true) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // Each selected row passes filters in order: past date, tax invoice, receipt issued,
            // accounting posted. A row skips on the first filter it fails; counters record how
            // many rows hit each filter for the warning text.
            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                DataRow rowMast = rowView.Row;

                // A dealdate before today needs the past-day permission, or the row is excluded.
                if (DateTime.Now.Date > DateTime.Parse(rowMast["dealdate"].ToString()).Date)
                {
                    nViewCntPast++;

                    // 과거일자 수정권한 없으면 제외~
                    if (!GVar.Auth.CheckAuth("SaleSaveUC_PastDay", m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, false))
                    {
                        continue;
                    }
                }
                // For invoiced rows, any invoice with a nonempty electronic approval number
                // excludes the row outright, whatever the permissions. Other invoiced rows need
                // the taxed-edit permission and the lock setting off.
                if (GMod.ConvertToInt(rowMast["tax_yn"]) != 0)
                {
                    // 매월보내기(자동전송) 수신인때
                    string sql = string.Empty;
                    sql = " SELECT t.etax_appv_no FROM sale_d AS d ";
                    sql += " INNER JOIN sale_tax_m AS t ON d.taxno=t.midx ";
                    sql += string.Format(" WHERE d.midx={0} AND ifnull(t.etax_appv_no, '') <> '' ", rowMast["midx"]);
                    if (GVar.Db.ExecuteScalar(sql) != "")
                    {
                        exclude_tax_moasend = true;
                        continue;
                    }

                    nViewCntTax++;
                    if (!GVar.Auth.CheckAuth("SaleSaveUC_TAXED_EDIT", "SALE", AuthorityType.VIEW_OR_USE, false, true, false)
                        || GVar.ConfigDB.GetValue("계산서발행매출잠금", "0") == "1")
                    {
                        continue;
                    }
                }
                if (Convert.ToBoolean(rowMast["receipt_yn"]) == true)
                {
                    nViewCntClose++;
                    if (!GVar.Auth.CheckAuth("SaleSaveUC_CLOSED", "EDIT", AuthorityType.VIEW_OR_USE, false, true, false))
                    {
                        continue;
                    }
                }

                // Posted rows (acnt_stat other than 0) need the accounting-edit permission.
                if (GMod.ConvertToInt(rowMast["acnt_stat"]) != 0)
                {
                    nViewCntAcnt++;
                    if (!GVar.Auth.CheckAuth("SaleSaveUC_ACNT_EDIT_SALE", "EDIT", AuthorityType.VIEW_OR_USE, false, true, false))
                    {
                        continue;
                    }
                }

                // 이용전표에 도장
                int nMidx = GMod.ConvertToInt(rowMast["midx"].ToString());
                // Rows passing every filter are copied into dtMastCopy; iUseCount is the number of
                // eligible rows before locking.
                if (nMidx > 0)
                {
                    dtMastCopy.ImportRow(m_dtMast.Rows.Find(nMidx));
                    iUseCount++;
                }
            }

            // The warning text lists each exclusion reason that applies; the approval-number
            // exclusion is informational only.
            string warnMsg = string.Empty;
            if (nViewCntPast > 0)
            {
                if (!GVar.Auth.CheckAuth("SaleSaveUC_PastDay", m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, false))
                {
                    if (m_bizMode == BizMode.SALE)
                    {
                        warnMsg += "※ 과거일자 매출전표 수정삭제' 권한 설정으로 인해 과거일자 전표는 일괄수정에서 제외됩니다. \n\n";
                    }
                    else
                    {
                        warnMsg += "※ 과거일자 매입전표 수정삭제' 권한 설정으로 인해 과거일자 전표는 일괄수정에서 제외됩니다. \n\n";
                    }
                }
            }
            if (nViewCntClose > 0 && !GVar.Auth.CheckAuth("SaleSaveUC_CLOSED", "EDIT", AuthorityType.VIEW_OR_USE, false, true, false))
            {
                warnMsg += "※ '매출전표 수정삭제(명세서 발행분)' 권한 설정으로 인해 명세서가 발행된 전표는 일괄수정에서 제외됩니다. \n\n";
            }
            if (nViewCntTax > 0)
            {
                if (!GVar.Auth.CheckAuth("SaleSaveUC_TAXED_EDIT", "SALE", AuthorityType.VIEW_OR_USE, false, true, false))
                {
                    warnMsg += "※ '매출전표 수정삭제(계산서 발행분)' 권한 설정으로 인해 계산서가 발행된 전표는 일괄수정에서 제외됩니다. \n\n";
                }
                if (GVar.ConfigDB.GetValue("계산서발행매출잠금", "0") == "1")
                {
                    warnMsg += "※ [환경설정][3-1.전표]에서 '(세금)계산서 발행된 매출자료의 수정/삭제 차단' 설정이 적용되어 계산서가 발행된 전표는 일괄수정에서 제외됩니다. \n\n";
                }
            }
            if (nViewCntAcnt > 0 && !GVar.Auth.CheckAuth("SaleSaveUC_ACNT_EDIT_SALE", "EDIT", AuthorityType.VIEW_OR_USE, false, true, false))
            {
                warnMsg += "※ '매출전표 수정삭제(회계전표 발행분)' 권한 설정으로 인해 명세서가 발행된 전표는 일괄수정에서 제외됩니다. \n\n";
            }
            // 단순 정보 사항이다~
            if (exclude_tax_moasend)
            {
                warnMsg += "※ 세금 계산서 국세청 발행 건은 전표 일자 변경 대상에서 제외됩니다. \n\n";
            }
            // No eligible rows shows the warnings plus a "nothing to change" note, and stops.
            if (iUseCount <= 0)
            {
                System.Windows.MessageBox.Show(warnMsg + "※ 변경할 전표를 선택하지 않았거나, 변경 가능한 전표가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (warnMsg != string.Empty)
            {
                System.Windows.MessageBox.Show(warnMsg, Properties.Resources.Str01055);
            }

            // 거래처 사용 Lock여부 확인 ! 이용가능한 전표만 걸러냄
            for (int i = dtMastCopy.Rows.Count - 1; i >= 0; i--)
            {
                DataRow nRow = dtMastCopy.Rows[i];
                bool result = CustLockAcqurie(nRow, false);
                if (!result)
                {
                    dtMastCopy.Rows.RemoveAt(i);
                }
            }
            if (dtMastCopy != null && dtMastCopy.Rows.Count > 0)
            {
                // 존재하는 값이므로, 일자 수정 창 띄움
                var win = new SaleDateChangeDialog(m_bizMode, dtMastCopy);
                win.Owner = this.Owner;
                bool? dialogResult = win.ShowDialog();

                if (dialogResult != true)
                {
                    return;
                }

                int nMidx = win.NewMasterIndex;
            }
            // Re-queries so the grid shows the new dates.
            RefreshSheet();

            // A mismatch means some rows were dropped for locks. For example, 5 eligible and 2
            // locked reports "5건 중 3건 성공" with the error table.
            if (iUseCount != dtMastCopy.Rows.Count)
            {
                ShowErrDataTable("※ 처리대상 " + iUseCount.ToString() + "건 중 " + dtMastCopy.Rows.Count.ToString() + "건 성공");
            }
        }

        /// <summary>
        /// Bulk delete. It needs DEL permission and a confirmation, then applies the same
        /// eligibility filters as the date change, plus a closing-date rule.
        /// </summary>
        private void btnSelDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth("SaleSaveUC", m_bizMode.ToString(), AuthorityType.DEL))
            {
                return;
            }

            //이전에 남았던 에러리스트를 비운다.
            m_dtTable_Err.Clear();

            if (MsgBox.ShowYesNo("선택한 전표를 일괄삭제 하시겠습니까?", Properties.Resources.Str01055) == MessageBoxResult.No)
            {
                return;
            }

            // 반복해서 삭제 수행
            int iUseCount = 0;
            DataTable dtMastCopy = new DataTable(); // 이용전표들의 테이블
            dtMastCopy = m_dtMast.Clone();
            m_dtMast.PrimaryKey = new DataColumn[] { m_dtMast.Columns["midx"] };

            int nViewCntPast = 0;
            int nViewCntTax = 0;
            int nViewCntClose = 0;
            int nViewCntAcnt = 0;
            int nViewCntLastClosingDate = 0;

            // Same filter order as the date change, but with no approval-number check; an extra
            // final check excludes rows dated on or before the last closing date.
            foreach (DataRowView rowView in dataGrid1.SelectedItems)
            {
                DataRow rowMast = rowView.Row;

                if (DateTime.Now.Date > DateTime.Parse(rowMast["dealdate"].ToString()).Date)
                {
                    nViewCntPast++;
                    // 과거일자 수정권한 없으면 제외~
                    if (!GVar.Auth.CheckAuth("SaleSaveUC_PastDay", m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, false))
                    {
                        continue;
                    }
                }
                if (GMod.ConvertToInt(rowMast["tax_yn"]) != 0)
                {
                    nViewCntTax++;
                    if (!GVar.Auth.CheckAuth("SaleSaveUC_TAXED_EDIT", "SALE", AuthorityType.VIEW_OR_USE, false, true, false)
                        || GVar.ConfigDB.GetValue("계산서발행매출잠금", "0") == "1")
                    {
                        continue;
                    }
                }
                if (Convert.ToBoolean(rowMast["receipt_yn"]) == true)
                {
                    nViewCntClose++;
                    if (!GVar.Auth.CheckAuth("SaleSaveUC_CLOSED", "EDIT", AuthorityType.VIEW_OR_USE, false, true, false))
                    {
                        continue;
                    }
                }
                if (GMod.ConvertToInt(rowMast["acnt_stat"]) != 0)
                {
                    nViewCntAcnt++;
                    if (!GVar.Auth.CheckAuth("SaleSaveUC_ACNT_EDIT_SALE", "EDIT", AuthorityType.VIEW_OR_USE, false, true, false))
                    {
                        continue;
                    }
                }

                // 마감일자 체크
                if (DateTime.Compare(DateTime.Parse(rowMast["dealdate"].ToString()), GVar.ConfigDB.LastClosingDate) <= 0)
                {
                    nViewCntLastClosingDate += 1;
                    continue;
                }

                // 이용전표에 도장
                int nMidx = GMod.ConvertToInt(rowMast["midx"].ToString());
                if (nMidx > 0)
                {
                    dtMastCopy.ImportRow(m_dtMast.Rows.Find(nMidx));
                    iUseCount++;
                }
            }

            // With this add-on in sale mode, the eligible rows are checked together. A false
            // result cancels the whole delete before any row is touched.
            if (GVar.ConfigDB.AddonMelsavia && m_bizMode == BizMode.SALE)
            {
                // midx is converted to its string form, so this works whatever integer type the
                // column holds.
                var midxs = dtMastCopy.AsEnumerable().Select(row => row["midx"].ToString()).Distinct().ToList();

                //이건... 매출일때만 사용함..
                var saleTable = new SaleMstTable(GVar.Db, m_bizMode);

                if (saleTable.IsValidChanged_SignupIng(midxs) == false)
                {
                    System.Windows.MessageBox.Show("매출처리가 진행중이여서 삭제할 수 없습니다.", Properties.Resources.Str01055);
                    return;
                }
            }

            bool boProcess = false;
            string warnMsg = string.Empty;
            if (nViewCntPast > 0 && !GVar.Auth.CheckAuth("SaleSaveUC_PastDay", m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, false))
            {
                if (m_bizMode == BizMode.SALE)
                {
                    warnMsg += "※ '과거일자 매출전표 수정삭제' 권한 설정으로 인해 과거일자 전표는 일괄삭제에서 제외됩니다. \n\n";
                }
                else
                {
                    warnMsg += "※ '과거일자 매입전표 수정삭제' 권한 설정으로 인해 과거일자 전표는 일괄삭제에서 제외됩니다. \n\n";
                }
            }
            if (nViewCntClose > 0 && !GVar.Auth.CheckAuth("SaleSaveUC_CLOSED", "EDIT", AuthorityType.VIEW_OR_USE, false, true, false))
            {
                warnMsg += "※ '매출전표 수정삭제(명세서 발행분)' 권한 설정으로 인해 명세서가 발행된 전표는 일괄삭제에서 제외됩니다. \n\n";
            }
            if (nViewCntTax > 0)
            {
                if (!GVar.Auth.CheckAuth("SaleSaveUC_TAXED_EDIT", "SALE", AuthorityType.VIEW_OR_USE, false, true, false))
                {
                    warnMsg += "※ '매출전표 수정삭제(계산서 발행분)' 권한 설정으로 인해 계산서가 발행된 전표는 일괄삭제에서 제외됩니다. \n\n";
                }
                if (GVar.ConfigDB.GetValue("계산서발행매출잠금", "0") == "1")
                {
                    warnMsg += "※ [환경설정][3-1.전표]에서 '(세금)계산서 발행된 매출자료의 수정/삭제 차단' 설정이 적용되어 계산서가 발행된 전표는 일괄삭제에서 제외됩니다. \n\n";
                }
            }
            if (nViewCntAcnt > 0 && !GVar.Auth.CheckAuth("SaleSaveUC_ACNT_EDIT_SALE", "EDIT", AuthorityType.VIEW_OR_USE, false, true, false))
            {
                warnMsg += "※ '매출전표 수정삭제(회계전표 발행분)' 권한 설정으로 인해 명세서가 발행된 전표는 일괄삭제에서 제외됩니다. \n\n";
            }
            if (nViewCntLastClosingDate > 0)
            {
                warnMsg += string.Format("※ 마감된 일자의 전표는 일괄삭제에서 제외됩니다. (마감일자 :{0})\n\n", GVar.ConfigDB.LastClosingDate.ToString("yyyy-MM-dd"));
            }
            if (iUseCount <= 0)
            {
                System.Windows.MessageBox.Show(warnMsg + "※ 삭제할 전표를 선택하지 않았거나, 삭제 가능한 전표가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (warnMsg != string.Empty)
            {
                System.Windows.MessageBox.Show(warnMsg, Properties.Resources.Str01055);
            }

            boProcess = true;
            SaleMstTable mstTable = new SaleMstTable(GVar.Db, m_bizMode);

            // When invoiced rows remain eligible (lock setting off and permission held), a second
            // confirmation is required; No skips deletion entirely.
            if (nViewCntTax > 0
                && GVar.ConfigDB.GetValue("계산서발행매출잠금", "0") == "0"
                && GVar.Auth.CheckAuth("SaleSaveUC_TAXED_EDIT", "SALE", AuthorityType.VIEW_OR_USE, false, true, false)
                && MsgBox.ShowYesNo(Properties.Resources.Str04344, Properties.Resources.Str01055) == MessageBoxResult.No)
            {
                boProcess = false;
            }


            if (boProcess)
            {
                int nSucc = 0;
                // Each eligible row is handled in full before the next: lock, delete its detail
                // lines with a log entry each, then delete the master.
                foreach (DataRow nRow in dtMastCopy.Rows)
                {
                    //Lock의 경우 트랜젝션이 끝나버리기에 미리 검사를 해야함
                    bool isLock = CustLockAcqurie(nRow, true);

                    if (isLock)
                    {
                        // 상세 테이블 삭제 후 로그 기록
                        string sql_small = string.Empty; SaleDetTable tblDetSmall;
                        tblDetSmall = new SaleDetTable(GVar.Db, m_bizMode);
                        // Reads the slip's detail lines from sale_d or buy_d by midx, so every
                        // line can be deleted and logged individually.
                        sql_small = string.Format(" SELECT * FROM {0} AS d WHERE d.midx={1}",
                            (m_bizMode == BizMode.SALE ? "sale_d" : "buy_d"), // buy_d도 수정.
                            nRow["midx"]);
                        DataTable dt_small = GVar.Db.GetDataTable(sql_small, true);
                        DataTable dtMasterEach = null;
                        // One-row table holding this master, passed with each deleted line to
                        // WriteDeletedLog.
                        dtMasterEach = m_dtMast.Clone();
                        dtMasterEach.ImportRow(nRow);

                        // 진행상황 대화창
                        ProgressDialog prog = null;
                        // A progress dialog appears only when a slip has more than one line.
                        if (dt_small.Rows.Count > 1)
                        {
                            prog = new ProgressDialog();
                            prog.Show(Owner, Properties.Resources.Str04339, dt_small.Rows.Count);
                        }

                        for (int i = 0; i < dt_small.Rows.Count; i++)
                        {
                            // Lines are deleted by midx and seq; only successful deletions are
                            // logged and advance progress.
                            if (tblDetSmall.DeleteRow(dt_small.Rows[i]["midx"].ToString(),
                                    dt_small.Rows[i]["seq"].ToString()))
                            {
                                // 그리고 로그기록
                                tblDetSmall.WriteDeletedLog(dtMasterEach.Rows[0], dt_small.Rows[i], false, DataInputPath.BASIC_FIND);
                                if (prog != null)
                                    prog.Increase();
                            }
                        }

                        // A row counts as done once it was locked and its line loop ran, whatever
                        // the individual line results.
                        nSucc++;
                        if (prog != null)
                            prog.Close();

                        // 마스터 테이블 삭제
                        if (mstTable.DeleteRow(nRow["midx"].ToString(), false))
                        {
                            RefreshSheet();
                        }

                    }
                }

                // Fewer successes than eligible rows means lock failures; the summary and error
                // table are shown.
                if (iUseCount != nSucc)
                {
                    ShowErrDataTable("※ 처리대상 " + iUseCount.ToString() + "건 중 " + nSucc.ToString() + "건 성공");
                }
            }

        }
        /// <summary>
        /// Shows the collected lock errors with a summary, only when customer locking is on;
        /// otherwise nothing was collected.
        /// </summary>
        void ShowErrDataTable(string _sMsg)
        {
            if (!m_bOptLock)
            {
                return;
            }

            SLinkerErrDialog dlg = new SLinkerErrDialog(17);
            dlg.m_dtTable = m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg;
            dlg.Owner = this;
            dlg.ShowDialog();
        }

        /// <summary>
        /// Adds one error row when locking is on. midx holds the dealnum formatted as 6-4-rest; for
        /// example, "123456789012" becomes "123456-7890-12". Substring(10) needs at least 10
        /// characters. msg holds deal date, creation time, customer name and the reason.
        /// </summary>
        void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            if (!m_bOptLock)
            {
                return;
            }

            DataRow dataRow = m_dtTable_Err.NewRow();
            string transDealNum = _nRow["dealnum"].ToString();

            dataRow["midx"] = transDealNum.Substring(0, 6) + "-" + transDealNum.Substring(6, 4) + "-" + transDealNum.Substring(10);
            dataRow["msg"] = "거래일자: " + Convert.ToDateTime(_nRow["dealdate"].ToString()).ToString("yyyy-MM-dd")
                + ", 시간: " + Convert.ToDateTime(_nRow["data_created"].ToString()).ToString("HH:mm")
                + ", 거래처: " + _nRow["comp_name"].ToString()
                + Environment.NewLine + _sMsg;

            m_dtTable_Err.Rows.Add(dataRow);
        }

        /// <summary>
        /// Tries to lock the row's customer and returns whether this user may go on. With locking
        /// off it always succeeds. An empty or null holder name from LockAcqurie counts as failure;
        /// the failure is recorded with "삭제" or "일자변경" wording depending on bDel.
        /// </summary>
        bool CustLockAcqurie(DataRow dataRow, bool bDel = false)
        {
            if (!m_bOptLock)
            {
                return true;
            }
            int ccode = GMod.ConvertToInt(dataRow["ccode"].ToString());

            string salerName = string.Empty;
            // A ccode of -1 skips the lock call, leaving the name empty, so that row fails.
            if (ccode != -1)
            {
                salerName = m_dbLock.LockAcqurie(ccode, GVar.LoginUser.UserCode);
            }
            if (salerName == null || salerName == "")
            {
                //Lock이 안되어 있다면 삭제 실패 메시지를 전체 모아서 갯수와 함께 보여준다.
                string sErrMsg = String.Format("해당 거래처는 다른사용자가 사용중에 있어 읽기 모드로 전환되어 {0}되지 않았습니다.", bDel ? "삭제" : "일자변경");
                SetErrDataTable(dataRow, sErrMsg);
                return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Same as the slip-number handler: a midx search disables the other filters, including the
        /// slip-number box. Both handlers use termDate.IsEnabled as their shared "filters enabled"
        /// state.
        /// </summary>
        private void txtMidx_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            bool bEnable = txtMidx.Text == string.Empty;

            if (termDate.IsEnabled == bEnable)
            {
                return;
            }
            termDate.IsEnabled = bEnable;

            if (m_parmCustCode == 0)
            {
                fbCustomer.IsEnabled = bEnable;
                fbProject.IsEnabled = bEnable;
            }
            cmbReceiptYn.IsEnabled = bEnable;
            cmbTaxYn.IsEnabled = bEnable;
            cmbAcntStat.IsEnabled = bEnable;
            txtMstRemarks.IsEnabled = bEnable;
            txtDetRemarks.IsEnabled = bEnable;
            fbEmployee.IsEnabled = bEnable;
            txtDealListNum.IsEnabled = bEnable;
        }
    }
}
