/*
 * Edits one manual purchase or sales tax invoice, made of a master row and its detail lines, and
 * writes each change to the database as it is made. The constructor fixes the mode-dependent
 * tables, colours and controls. Window_Loaded builds the controls, loads data through
 * RefreshDataTable and restores PC settings, and Window_ContentRendered then applies the user's
 * rights. A new invoice, with MasterIndex -1, is inserted by InsertMaster only when the first
 * product name is committed on a line; after that each header control saves its own field through
 * UpdateMaster, and each edited cell saves its row through UpdateDetail. Line amounts come from
 * CalcVat and the CellValueChanged_ helpers, driven by the tax type combo and the VAT radio
 * buttons, and Total_Sum refreshes the footer. The handlers share MasterIndex, the master row, the
 * m_isRefreshMaster and m_isClosedData flags, and the blank input row kept at the end of the grid.
 */
namespace J3Main
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using DevExpress.Xpf.Docking.Base;
    using DevExpress.Xpf.Grid;
    using DevExpress.Xpf.Editors;
    using DevExpress.Utils;
    using J3Main.BaseClasses;
    using J3Main.DbObject;
    using J3Main.Modules;
    using J3Main.Properties;

    [DesignTimeVisible(false)]
    public partial class SaleImmdTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Master table name for the mode. It is fixed in the constructor and spliced into the
        /// queries of LoadMaster and GetAcntName.
        /// </summary>
        private readonly string MST_TABLE_NAME;
        /// <summary>
        /// Detail table name for the mode, used by the RefreshSheet query.
        /// </summary>
        private readonly string DET_TABLE_NAME;

        /// <summary>
        /// Helpers for the master and detail tables, both built with the mode. UpdateMaster,
        /// InsertMaster, the detail saves and the delete paths go through them.
        /// </summary>
        private SaleTaxMstTable m_dbMst;
        private SaleTaxDetTable m_dbDet;
        /// <summary>
        /// Used for the print log written after the first insert, and for the next serial, book and
        /// issue numbers in SetStartSerial.
        /// </summary>
        private SaleTaxTable m_dbObject;

        /// <summary>
        /// Holds the result of the LoadMaster query: one row for a saved invoice, or no rows for a
        /// new one. With no rows it still supplies the columns that NewMaster fills.
        /// </summary>
        private DataTable m_dtTableMst;
        /// <summary>
        /// The grid's ItemsSource, with seq as primary key. For a saved invoice its last row is the
        /// blank input row.
        /// </summary>
        private DataTable m_dtTableDet;
        /// <summary>
        /// Keeps the last product search result, so that the insert loop in
        /// tableView1_CellValueChanged can place the second and later products after the first one
        /// is saved.
        /// </summary>
        private DataTable m_prodFindedTable;

        /// <summary>
        /// The master row that every handler reads and writes. LoadMaster or NewMaster replaces it.
        /// </summary>
        private DataRow m_dtRowMst;
        /// <summary>
        /// Customer row from RefreshCustomerInfo; ClearCustomerInfo sets it to null.
        /// </summary>
        private DataRow m_dtRowCust;
        /// <summary>
        /// Single product found by CellValueChanged_Norm after the spec changed.
        /// </summary>
        private DataRow m_prodFindedRow;

        /// <summary>
        /// Per-user form settings, including the keep-last tax type and VAT choice read by
        /// RefreshMaster, RefreshCustomerInfo, cmbVattype_SelectionChanged and VatChange.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up with the form config's ID.
        /// </summary>
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// True from NewMaster until LoadMaster loads a saved master. While it is true, line edits,
        /// deletes and DataUpdate skip the data_updated write on the master.
        /// </summary>
        private bool m_isNewMaster;
        /// <summary>
        /// True only while RefreshMaster sets the controls, so that their change handlers do not
        /// write those values back to the database.
        /// </summary>
        private bool m_isRefreshMaster;
        /// <summary>
        /// Set by RefreshMaster when a sale invoice has an e-tax approval number. Every save path
        /// checks it and shows the closed-data message; ClearScreen resets it.
        /// </summary>
        private bool m_isClosedData;
        /// <summary>
        /// Set in Window_ContentRendered when the user lacks input rights. The insert and update
        /// paths then refuse with a message.
        /// </summary>
        private bool m_isReadOnlyAuth;

        /// <summary>
        /// BUY or SALE. It selects the tables, the price column, the account column, the settings
        /// keys and which controls are shown.
        /// </summary>
        private BizMode m_bizMode;

        /// <summary>
        /// Quantity before the current cell edit. tableView1_CellValueChanged keeps it and
        /// CellValueChanged_QtyOrPrice passes it on to CalcVat.
        /// </summary>
        private double m_dOldQty;
        /// <summary>
        /// Price before the current cell edit, kept in the same way.
        /// </summary>
        private double m_dOldPrice;

        /// <summary>
        /// Loads and saves check box and radio button states under named keys.
        /// </summary>
        private OptionWindowHelper m_helper;
        /// <summary>
        /// The two bill type radio buttons, saved and restored as one setting. The array is built
        /// in InitControls, before Window_Loaded and RefreshMaster read it.
        /// </summary>
        private RadioButton[] customerSend;



        /// <summary>
        /// midx of the invoice on screen, or -1 while no master has been saved. RefreshDataTable
        /// sets it, InsertMaster sets it after the insert, and NewMaster and ClearScreen reset it.
        /// </summary>
        public int MasterIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// Opens the screen with no invoice.
        /// </summary>
        public SaleImmdTaxManageUC(BizMode _bizMode)
            : this(_bizMode, -1)
        {
        }

        /// <summary>
        /// Only sets up state; the data is loaded later in Window_Loaded. The readonly table names
        /// can only be assigned here.
        /// </summary>
        public SaleImmdTaxManageUC(BizMode _bizMode, int _masterIndex)
        {
            InitializeComponent();

            this.MasterIndex = _masterIndex;

            m_isClosedData = false;
            m_isReadOnlyAuth = false;

            m_bizMode = _bizMode;
            // One brush is shared by the three header panels below, and its colour is chosen by
            // the mode.
            System.Windows.Media.SolidColorBrush solidColorBrush = new System.Windows.Media.SolidColorBrush();
            if (m_bizMode == BizMode.BUY)
            {
                this.Title = Properties.Resources.Str03538;
                this.Name = BizMode.BUY.ToString();
                MST_TABLE_NAME = "buy_tax_m";
                DET_TABLE_NAME = "buy_tax_d";
                // Buy mode hides the serial number panel and shows the e-tax check box; sale mode
                // does the reverse.
                dckTaxSn.Visibility = Visibility.Collapsed;
                chkEtax.Visibility = Visibility.Visible;
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY);
                solidColorBrush.Color = System.Windows.Media.Color.FromArgb(255, 250, 235, 215);
            }
            else
            {
                this.Title = Properties.Resources.Str03561;
                this.Name = BizMode.SALE.ToString();
                MST_TABLE_NAME = "sale_tax_m";
                DET_TABLE_NAME = "sale_tax_d";
                dckTaxSn.Visibility = Visibility.Visible;
                chkEtax.Visibility = Visibility.Collapsed;
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE);
                solidColorBrush.Color = System.Windows.Media.Color.FromArgb(255, 238, 238, 238);
            }
            grb_Main.Background = solidColorBrush;
            borderSub.Background = solidColorBrush;
            wrpSub.Background = solidColorBrush;

            // All three helpers use the shared database object, and the master and detail helpers
            // also receive the mode.
            m_dbMst = new SaleTaxMstTable(GVar.Db, m_bizMode);
            m_dbDet = new SaleTaxDetTable(GVar.Db, m_bizMode);
            m_dbObject = new SaleTaxTable(GVar.Db);

            // The grid config is looked up by the form config's ID, so the form config has to be
            // read first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());


            // The helper stores its check box and radio button states in the form config.
            m_helper = new OptionWindowHelper(m_cfgForm);
        }

        /// <summary>
        /// Load order: the controls first, then the data, and then the saved settings for the
        /// serial numbers, the bill type and the kept write date.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtRemarks.MaxLength = 100;
            // Each setup step that fails closes the screen and stops the rest of the load.
            if (!this.LoadedCommon(m_cfgForm)) { this.Close(); return; }

            if (!InitControls()) { this.Close(); return; }

            // MasterIndex is -1 or the index given to the constructor. With -1, an empty invoice
            // is prepared.
            if (!RefreshDataTable(MasterIndex)) { this.Close(); return; }

            fbCustomer.Focus();

            // 일련번호
            if (m_bizMode == BizMode.SALE)
            {
                // Serial numbers exist only in sale mode. They depend on the selected office and
                // the write date, so they are computed after the controls and the data are loaded.
                SetStartSerial();
            }

            // The keep-write-date box is restored before the date, because the saved date is only
            // applied when the box is checked.
            m_helper.LoadSettingCheckBox(chkSaveWriteDate, "chkSaveWriteDate");

            string date = "";

            if (m_bizMode == BizMode.BUY)
            {
                // Buy and sale keep separate bill type settings. "0" is the default when nothing
                // has been saved.
                m_helper.LoadSettingRadioButton(this.customerSend, "임의계산서_청구영수_buy", "0");               

                if (chkSaveWriteDate.IsChecked == true)
                {
                    // This is the date that dtpWriteDate_EditValueChanged saved for buy mode. An
                    // empty value gives today.
                    date = GVar.ConfigPC.GetValue("임의계산서_작성일자_buy", "");
                    if (date == "")
                    {
                        dtpWriteDate.DateTime = DateTime.Today;
                    }
                    else
                    {
                        dtpWriteDate.DateTime = Convert.ToDateTime(date);
                    }
                }
            }
            else
            {
                // The same restore as above, with the sale keys.
                m_helper.LoadSettingRadioButton(this.customerSend, "임의계산서_청구영수_sale", "0");
                if (chkSaveWriteDate.IsChecked == true)
                {
                    date = GVar.ConfigPC.GetValue("임의계산서_작성일자_sale", "");
                    if (date == "")
                    {
                        dtpWriteDate.DateTime = DateTime.Today;
                    }
                    else
                    {
                        dtpWriteDate.DateTime = Convert.ToDateTime(date);
                    }
                }
            }
            
        }

        /// <summary>
        /// Fills the office combo, the customer find box, the base date controls and the bill type
        /// array, then sets up the grid. Every path shown returns true.
        /// </summary>
        private bool InitControls()
        {
            string value = string.Empty;

            // 지점
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // With the office add-on enabled, the office list is requested with the argument
                // 1, otherwise with 0. Both calls preselect the user's own office.
                FillComboBoxUtil.Fill(
                    this.cmbOfficeCategory
                    , OfficesTable.GetFillComboBoxData(false, 1, "")
                    , FillComboBoxUtil.TopItemType.NONE
                    , GVar.LoginUser.OfficeCode
                );
            }
            else
            {
                FillComboBoxUtil.Fill(
                    this.cmbOfficeCategory
                    , OfficesTable.GetFillComboBoxData(false, 0, "")
                    , FillComboBoxUtil.TopItemType.NONE
                    , GVar.LoginUser.OfficeCode
                );
            }

            // The customer find box searches customers for the current mode.
            CustomersFindWindow.Params custParms = new CustomersFindWindow.Params();
            custParms.BizMode = m_bizMode;
            this.fbCustomer.Parms = custParms;

            if (m_bizMode == BizMode.BUY)
            {
                this.dckBaseDate.Visibility = Visibility.Visible;
                // The base date state is kept as the string form of a bool. Any stored value other
                // than "False" enables the date and checks the box.
                if (GVar.ConfigPC.GetValue("임의세금계산서_작성일자임의지정", false.ToString()) == false.ToString())
                {
                    this.dtpBaseDate.IsEnabled = false;
                    chkBaseDate.IsChecked = false;
                }
                else
                {
                    this.dtpBaseDate.IsEnabled = true;
                    chkBaseDate.IsChecked = true;
                }

                // An empty saved base date gives today; otherwise the stored string is parsed as a
                // date.
                value = GVar.ConfigPC.GetValue("임의세금계산서_작성일자", "");
                if (value == "")
                {
                    this.dtpBaseDate.DateTime = DateTime.Today;
                }
                else
                {
                    this.dtpBaseDate.DateTime = Convert.ToDateTime(value);
                }
            }

            // Both base date controls are hidden after this, in either mode.
            this.chkBaseDate.Visibility = Visibility.Hidden;
            this.dtpBaseDate.Visibility = Visibility.Hidden;

            // The helper saves and restores the bill type in the order of this array.
            this.customerSend = new RadioButton[]
            {
                this.rdoBill_General,
                this.rdoBill_Random
            };

            // Grid setup comes last, after the combo boxes and the customer find box.
            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            // Applies the common grid style with the saved layout.
            this.dataGrid1.SetMjStyle(
                m_cfgGrid
                , this
                , MjDataGrid.MjDataGridStyle.NORMAL
                , MjDataGrid.CustomSummaryType.None
                , true
            );
            // The creator and updater columns show employee names through the same kind of combo
            // item list, which is loaded once for each column.
            this.cmbColDataCreator.ItemsSource
                = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource
                = EmployeesTable.GetGridComboBoxItems(GVar.Db);


            // Decimal places come from the database options: quantity, price and the three amount
            // columns each use their own setting.
            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            this.dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            this.dataGrid1.SetColumnTypeNumber("total", GVar.ConfigDB.OptAmtDecNum);


            // Without the account database licence, the account name column is hidden. SetAcntName
            // and InputProduct also skip their lookups then.
            if (!GVar.License.IsAcntDbLicensed && this.dataGrid1.Columns["acntname"].Visible == true)
            {
                this.dataGrid1.SetColumnHidden("acntname", true);
            }

            // The three footer boxes use the price decimal setting.
            this.txtTotalSup_amt.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtTotalVat.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
            this.txtTotal.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;


        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view right is checked once the screen is rendered, and the screen closes without
            // it.
            if (!GVar.Auth.CheckAuth(GetType().Name, m_bizMode.ToString(),
                AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }


            // Without the input right the screen stays open but read-only. Header panel and grid
            // editing are disabled, the new and delete buttons are turned off, and
            // m_isReadOnlyAuth makes the save paths refuse.
            if (!GVar.Auth.GetValue(GetType().Name, m_bizMode.ToString(),
                AuthorityType.INPUT, false, true))
            {
                m_isReadOnlyAuth = true;
                SetInputEnabled(false);
                this.btnNew.IsEnabled = false;
                this.btnDel.IsEnabled = false;
                this.btnDelAll.IsEnabled = false;
            }
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Same cleanup on close: a saved master without real lines is deleted.
            if (MasterIndex != -1 && m_dtTableDet != null && m_dtTableDet.Rows.Count <= 1)
            {
                m_dbMst.DeleteEmptyMaster(MasterIndex);
            }

            // The form settings are saved first, then the grid layout.
            ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        private void Window_MdiTabActivated(object sender, DockItemActivatedEventArgs ea)
        {
            // A focus workaround that runs when the tab is activated, with the grid and the office
            // combo.
            BugFixGridFocus(this.dataGrid1, this.cmbOfficeCategory);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The function keys act only when no modifier key is held, and they mark the key as
            // handled so it goes no further.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnNew);
                    e.Handled = true;
                    return;

                case Key.F3:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnFind);
                    e.Handled = true;
                    return;

                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                    return;

                case Key.F11:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnPrintTax);
                    e.Handled = true;
                    return;

                case Key.Escape:
                    {
                        // While a grid cell editor is open, Escape is left to the editor and does
                        // not close the screen.
                        if (dataGrid1.View.ActiveEditor != null) return;

                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnClose);
                            e.Handled = true;
                        }
                    }
                    return;
            }
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            DoNewSlip();
        }

        
        private void btnFind_Click(object sender, RoutedEventArgs e)
        {
            // The find window searches in the same mode.
            SaleImmdTaxFindWindow wnd = new SaleImmdTaxFindWindow(m_bizMode);
            wnd.Owner = this.Owner;
            // The search is limited to the office chosen in the combo box.
            wnd.m_ocode = Int32.Parse(cmbOfficeCategory.SelectedValue.ToString());
            // Only a positive index is loaded. The totals are recomputed here because
            // RefreshDataTable does not call Total_Sum.
            if (wnd.ShowDialog() == true && wnd.ResultMasterIdx > 0)
            {
                RefreshDataTable(wnd.ResultMasterIdx);
                Total_Sum();
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // DeleteDetail returns how many rows were deleted in the database. Only a positive
            // count shows the message and touches the master's update time.
            if (DeleteDetail(false) > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                if (!m_isNewMaster)
                {
                    UpdateMaster("data_updated");
                }
            }

            // Totals are recomputed whether or not anything was deleted.
            Total_Sum();
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnPrintTax_Click(object sender, RoutedEventArgs e)
        {
            // The customer code and name are passed on to the print screen.
            string cust_code = fbCustomer.Code; // 거래처
            string cust_name = fbCustomer.Text; // 거래처명

            MdiChildCommon mdiChild = null;

            // The print screen only opens for an invoice that has been saved. An existing print
            // tab is reused; otherwise a new one is created.
            if (MasterIndex != -1)
            {
                // Sale and buy use different print screens, found by tag name. An open screen and
                // a new one get the same arguments, except for one flag that is true for an open
                // tab and false for a new one.
                if (m_bizMode == BizMode.SALE)
                {
                    mdiChild = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("SaleTaxManageUC_", true);

                    if (mdiChild != null)
                    {
                        ((SaleTaxManageUC)mdiChild).SetResult(MasterIndex, MasterIndex, true, true, true, cust_code, cust_name, true, "", "");
                    }
                    else
                    {
                        // A new print screen is created from its type name and shown as an MDI
                        // child, and only then is it given the invoice.
                        mdiChild = Activator.CreateInstance(Type.GetType("J3Main.SaleTaxManageUC")) as MdiChildCommon;
                        ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(mdiChild);
                        ((SaleTaxManageUC)mdiChild).SetResult(MasterIndex, MasterIndex, true, true, true, cust_code, cust_name, false, "", "");

                    }
                }
                else
                {
                    mdiChild = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("BuyTaxManageUC_", true);

                    if (mdiChild != null)
                    {
                        ((BuyTaxManageUC)mdiChild).SetResult(MasterIndex, MasterIndex, true, cust_code, cust_name, true, "", "", true);
                    }
                    else
                    {
                        // The same creation, for the buy print screen.
                        mdiChild = Activator.CreateInstance(Type.GetType("J3Main.BuyTaxManageUC")) as MdiChildCommon;
                        ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(mdiChild);
                        ((BuyTaxManageUC)mdiChild).SetResult(MasterIndex, MasterIndex, true, cust_code, cust_name, false, "", "", true);

                    }
                }

                
            }
        }

        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            // Once every line is gone, DoNewSlip calls ClearScreen. ClearScreen finds only the
            // blank row left and calls DeleteEmptyMaster for the invoice.
            if (DeleteDetail(true) > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
                DoNewSlip();
            }

        }

        private void btnRowInsert_Click(object sender, RoutedEventArgs e)
        {
            // A read-only user or a closed invoice refuses row insertion with a message.
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06250);
                return;
            }

            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return;
            }

            // The helper turns the focused row into a list index where a row may be inserted. A
            // negative value inserts nothing.
            int listindex = m_dbDet.GetListIndexValidInsertRow(m_dtTableDet, this.dataGrid1, this.tableView1.FocusedRowHandle);
            if (listindex >= 0)
            {
                // 현재 선택된(FocusedRow) Row의 상위에 Row를 추가함
                AddNewRow(listindex);

                // 이전에 포커스가 있던 RowHandle값을 추가된 Row의 RowHandle값으로 수정
                this.tableView1.FocusedRowHandle = this.dataGrid1.GetRowHandleByListIndex(listindex);

                // The editor opens on the new row, so typing can start at once.
                if (this.tableView1.ActiveEditor == null)
                {
                    this.tableView1.ShowEditor();
                }
            }
        }

        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0)
                return null;

            // KeyField2 is the detail key column, and it is read from the row behind the grid
            // handle. A negative handle gives null.
            return ((this.dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbDet.KeyField2]).ToString();
        }

        private bool DoNewSlip()
        {
            // ClearScreen runs first, so a saved master with no lines is removed before the screen
            // is reset. ClearScreen also sets MasterIndex to -1.
            ClearScreen();
            // NewMaster builds the fresh master row, which RefreshMaster(false) then shows. With
            // MasterIndex -1, the header block is skipped.
            NewMaster();
            if (!RefreshMaster(false)) return false;

            fbCustomer.Focus();
            if (m_bizMode == BizMode.SALE)
            {
                SetStartSerial();
            }
            // The customer box is emptied last. Choosing a customer afterwards adds the first
            // input row through fbCustomer_AfterFind.
            fbCustomer.SetTextCode("", "");

            return true;
        }

        /// <summary>
        /// Loads the invoice with the given index, or an empty one for -1. It is used at load time,
        /// by the find window and after a copy.
        /// </summary>
        public bool RefreshDataTable(int _masterIndex)
        {
            // ClearScreen must run while MasterIndex still holds the old index, so it can remove
            // that master when it has no lines.
            ClearScreen();

            this.MasterIndex = _masterIndex;

            // A failing step returns false with the screen already cleared. On false,
            // Window_Loaded closes the screen.
            if (!LoadMaster()) return false;
            if (!RefreshMaster(false)) return false;

            if (!RefreshSheet()) return false;

            return true;
        }

        private bool LoadMaster()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select s.*");
            // Creator and updater are joined to employees with inner joins. A master whose creator
            // or updater code has no employee row therefore gives no row, and the not-found
            // message below appears.
            sb.Append(", e1.name AS data_updater_name, e2.name AS data_creator_name");
            sb.AppendFormat(" from {0} s", MST_TABLE_NAME);
            sb.Append(" inner join employees e1 on s.data_updater=e1.code");
            sb.Append(" inner join employees e2 on s.data_creator=e2.code");
            // With MasterIndex -1 no row matches, but the empty table still has the columns that
            // NewMaster fills.
            sb.AppendFormat(" where s.midx = {0}", MasterIndex);
            string strCmd = sb.ToString();

            // The previous table is disposed and the row reference dropped before the new query
            // runs.
            if (m_dtTableMst != null)
            {
                m_dtRowMst = null;
                m_dtTableMst.Dispose();
            }
            m_dtTableMst = GVar.Db.GetDataTable(strCmd);
            // A null table means the query failed, and the load stops with false.
            if (m_dtTableMst == null) return false;

            if (MasterIndex == -1)
            {
                NewMaster();
            }
            else
            {
                m_isNewMaster = false;
                if (m_dtTableMst.Rows.Count == 0)
                {
                    // A saved index with no row shows that index in a message and fails the load.
                    MessageBox.Show(String.Format(Properties.Resources.Str04066, MasterIndex));
                    return false;
                }

                m_dtRowMst = m_dtTableMst.Rows[0];
            }

            return true;
        }

        private void NewMaster(int _ccode = 0)
        {
            // Marks the master as unsaved, so line edits skip the data_updated write.
            m_isNewMaster = true;

            if (MasterIndex != -1)
            {
                MasterIndex = -1;

            }

            // The master table must already exist here. LoadMaster creates it before the first
            // call.
            m_dtTableMst.Clear();

            // GetNewRow supplies the row, and the defaults below are written into it.
            m_dtRowMst = m_dbMst.GetNewRow(m_dtTableMst);


            // When the keep-write-date box is checked, the date on screen carries over to the new
            // invoice; otherwise today is used.
            if (this.chkSaveWriteDate.IsChecked == true)
            {
                m_dtRowMst["writedate"] = this.dtpWriteDate.DateTime;
            }
            else
            {
                m_dtRowMst["writedate"] = DateTime.Today;
            }
            
            

            // The office defaults to the user's office. AssignMasterData later replaces it with
            // the combo value.
            m_dtRowMst["ocode"] = GVar.LoginUser.OfficeCode;
            // immd_yn is 1 for every master created here, and AssignMasterData sets it to 1 again.
            m_dtRowMst["immd_yn"] = 1;

            m_dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            m_dtRowMst["data_updater_name"] = GVar.LoginUser.UserName;

            // immd_vattype stays DBNull until AssignMasterData writes 0, 1 or 2.
            m_dtRowMst["immd_vattype"] = DBNull.Value;

            // The defaults are committed on the row before any control changes it.
            m_dtRowMst.AcceptChanges();

        }

        private bool RefreshSheet()
        {
            StringBuilder sb = new StringBuilder();
            sb.Clear();

            // The line total is computed in the query as supply plus VAT. acntname starts as an
            // empty column, which SetAcntName fills.
            sb.Append("select a.*, (a.sup_amt + a.vat) as total, '' as acntname");
            sb.AppendFormat(" from {0} a", DET_TABLE_NAME);
            // With MasterIndex -1 no lines match, so the grid starts empty.
            sb.AppendFormat(" where a.midx = {0}", MasterIndex);
            // The lines come back in seq order, which is the order shown in the grid.
            sb.Append(" order by a.seq");

            string strCommand = sb.ToString();
            if (m_dtTableDet != null) m_dtTableDet.Dispose();

            m_dtTableDet = GVar.Db.GetDataTable(strCommand);
            if (m_dtTableDet == null) return false;

            // Rows.Find in DataCopy searches this primary key on seq.
            GVar.Db.CreateTablePrimaryKey(
                m_dtTableDet,
                new string[] { "seq" }
            );

            SetAcntName();

            // The account names are filled in before the table is bound to the grid.
            this.dataGrid1.ItemsSource = m_dtTableDet;

            // A new invoice gets no blank row here; fbCustomer_AfterFind adds one once a customer
            // is chosen.
            if (MasterIndex == -1) return true;

            // A saved invoice gets the trailing blank input row, focused on its product name cell.
            AddNewRow();
            this.tableView1.MoveLastRow();
            this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["pname"];

            return true;
        }
        private void SetAcntName()
        {
            // Without the account database licence, the column stays empty.
            if (!GVar.License.IsAcntDbLicensed) return;

            if (m_dtTableDet == null) return;

            if (m_dtTableDet.Rows.Count > 0)
            {
                // Each row costs three queries in GetAcntName: one for the office, one for the
                // account code and one for the account name.
                for (int i = 0; i < m_dtTableDet.Rows.Count; i++)
                {
                    DataRow nRow = m_dtTableDet.Rows[i];
                    nRow["acntname"] = GetAcntName(nRow);
                }
                // AcceptChanges commits the filled names, so filling them does not leave the rows
                // marked as modified.
                m_dtTableDet.AcceptChanges();
            }
        }
        private string GetAcntName(DataRow _nRow)
        {
            string ocode = string.Empty;

            string acntcode = string.Empty;
            string acntcol = string.Empty;
            string acntName = string.Empty;
            string strCmd = string.Empty;

            // The account name comes from the product's buy or sale account for the office. When a
            // product has no account, a default code is used.
            strCmd = "SELECT ocode FROM " + MST_TABLE_NAME + " AS a WHERE a.midx = " + _nRow["midx"].ToString();
            // The office comes from the row's master. An empty result falls back to the user's
            // office.
            ocode = GVar.Db.ExecuteScalar(strCmd);

            if(ocode == "")
            {
                ocode = GVar.LoginUser.OfficeCode.ToString();
            }

            // Each mode has its own default account code and its own product account column.
            if (m_bizMode == BizMode.BUY)
            {
                acntName = "14600";
                acntcol = "acnt_code_buy";
            }
            else
            {
                acntName = "40100";
                acntcol = "acnt_code_sale";
            }

            // The product is matched by its name, with single quotes doubled, among the office's
            // product details.
            strCmd = "SELECT b."  + acntcol;
            strCmd += " FROM product_m AS a";
            strCmd = strCmd +" INNER JOIN product_d AS b ON a.code = b.pcode AND b.ocode = " + ocode;
            strCmd += " WHERE";
            strCmd = strCmd + " a.name = '" + _nRow["pname"].ToString().Replace("'", "''") + "'";

            acntcode = GVar.Db.ExecuteScalar(strCmd);
            // When the product has no account code, the mode's default code is used.
            if (acntcode == "")
            {
                acntcode = acntName;
            }

            // The returned name is what the acntname cell shows.
            strCmd = "SELECT a.name FROM accounts AS a WHERE a.code = '" + acntcode + "'";
            return GVar.Db.ExecuteScalar(strCmd);
        }

        /// <summary>
        /// Shows the master row on screen. The m_isRefreshMaster flag stops the change handlers of
        /// the controls from writing values back to the database while they are being set.
        /// </summary>
        private bool RefreshMaster(bool _isInserted)
        {
            // 0보다 큰 숫자인 경우의 로직임. -1은 생성되지 않은 master로 판단함.
            m_isRefreshMaster = true;

            try
            {
                // 화면 상단 표시항목들
                #region 화면 상단 표시항목들
                if (_isInserted || MasterIndex > 0)
                {
                    this.txtMidx.Text = m_dtRowMst["midx"].ToString();

                    // Timestamps are shown as yyyy-MM-dd HH:mm:ss, and codes appear in parentheses
                    // after the names.
                    this.txtDataCreated.Text = String.Format("{0:yyyy-MM-dd HH:mm:ss}", m_dtRowMst["data_created"]);
                    this.txtDataCreatorName.Text = m_dtRowMst["data_creator_name"].ToString();
                    this.txtDataCreator.Text = String.Format("({0})", m_dtRowMst["data_creator"]);

                    RefreshMaster_DataUpdated();

                    // Directly after the first insert, only the header information has to be
                    // shown. The rest of the screen already shows the values that were entered.
                    if (_isInserted) return true;
                }
                #endregion


                // 화면출력 항목들
                #region 화면출력 항목들

                dtpWriteDate.DateTime = (DateTime)m_dtRowMst["writedate"];


                int ccode = (int)m_dtRowMst["ccode"];
                // The customer is only loaded again when it differs from the one already in the
                // find box.
                if (ccode > 0 && ccode != fbCustomer.GetCodeToInt(0))
                {
                    RefreshCustomerInfo(ccode);
                    fbCustomer.SetTextCode(m_dtRowCust["code"], m_dtRowCust["comp_alias"]);
                }

                if (m_bizMode == BizMode.SALE)
                {
                    // The numbers are zero-padded for display: a taxsn of 42 shows as 000042, and
                    // a bookno1 of 7 shows as 007.
                    txtTaxSn.Text = m_dtRowMst["taxsn"].ToString().PadLeft(6, '0');
                    txtBookNo.Text = m_dtRowMst["bookno1"].ToString().PadLeft(3, '0');
                    txtIsueNo.Text = m_dtRowMst["bookno2"].ToString().PadLeft(3, '0');
                }

                // tax_type 0, 1 and 2 select the combo item at the same index, and only 1 shows
                // the VAT-included/separate panel. Any other value leaves the combo as it was.
                if (m_dtRowMst["tax_type"].ToString() == "0")
                {
                    this.cmbVattype.SelectedIndex = 0;
                    dcp_tax.IsEnabled = false;
                    dcp_tax.Visibility = Visibility.Collapsed;
                }
                else if (m_dtRowMst["tax_type"].ToString() == "1")
                {
                    this.cmbVattype.SelectedIndex = 1;
                    dcp_tax.IsEnabled = true;
                    dcp_tax.Visibility = Visibility.Visible;
                }
                else if (m_dtRowMst["tax_type"].ToString() == "2")
                {
                    this.cmbVattype.SelectedIndex = 2;
                    dcp_tax.IsEnabled = false;
                    dcp_tax.Visibility = Visibility.Collapsed;
                }

                if (m_bizMode == BizMode.BUY)
                {
                    // The bill type radio buttons are restored from the PC setting for the mode,
                    // not from the master's recved_yn.
                    m_helper.LoadSettingRadioButton(this.customerSend, "임의계산서_청구영수_buy", "0");
                }
                else
                {
                    m_helper.LoadSettingRadioButton(this.customerSend, "임의계산서_청구영수_sale", "0");
                }


                // card_yn uses the same encoding that AssignMasterData writes. Any other value
                // leaves both boxes unchanged.
                if (m_dtRowMst["card_yn"].ToString() == "0")
                {
                    chkCard.IsChecked = false;
                    chkCash.IsChecked = false;
                }
                else if (m_dtRowMst["card_yn"].ToString() == "1")
                {
                    chkCard.IsChecked = true;
                    chkCash.IsChecked = false;
                }
                else if (m_dtRowMst["card_yn"].ToString() == "2")
                {
                    chkCard.IsChecked = false;
                    chkCash.IsChecked = true;
                }

                if (m_bizMode == BizMode.BUY)
                {
                    // In buy mode, any non-empty approval number checks the e-tax box.
                    if (m_dtRowMst["etax_appv_no"].ToString() != string.Empty)
                    {
                        chkEtax.IsChecked = true;
                    }
                    else
                    {
                        chkEtax.IsChecked = false;
                    }
                }
                // VAT included is the default choice. The branches below may switch it for a new
                // invoice or for a saved taxable one.
                rdoVat_Tax.IsChecked = true;
                txtRemarks.Text = m_dtRowMst["remarks"].ToString();

                // 화면출력 항목들 - 신규자료인 경우
                if (MasterIndex == -1)
                {
                    // A new invoice may take the tax type and the VAT-included choice that were
                    // used last, when the keep-last-value option is on.
                    if (m_cfgForm.GetValue("임의계산서_세액구분최근값유지_" + m_bizMode.ToString(), false.ToString()) == true.ToString())
                    {
                        if (m_cfgForm.GetValue("임의계산서_세액구분_" + m_bizMode.ToString(), "") != "")
                        {
                            // When the kept tax type is 1, the VAT panel is shown and the kept VAT
                            // choice is applied: "0" means included and any other value means
                            // separate.
                            if (Int32.Parse(m_cfgForm.GetValue("임의계산서_세액구분_" + m_bizMode.ToString(), "")) == 1)
                            {
                                dcp_tax.IsEnabled = true;
                                dcp_tax.Visibility = Visibility.Visible;
                                if (m_cfgForm.GetValue("임의계산서_부가세포함여부_" + m_bizMode.ToString(), "0") == "0")
                                {
                                    rdoVat_Tax.IsChecked = true;
                                }
                                else
                                {
                                    rdoVat_Free.IsChecked = true;
                                }
                            }
                            else
                            {
                                dcp_tax.IsEnabled = false;
                                dcp_tax.Visibility = Visibility.Collapsed;
                            }


                            // The kept value has to parse as an integer, and it becomes the combo
                            // index.
                            this.cmbVattype.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("임의계산서_세액구분_" + m_bizMode.ToString(), ""));
                        }
                    }
                }
                else if (m_dtRowMst["tax_type"].ToString() == "1")
                {
                    // For a saved taxable invoice, immd_vattype 1 selects included and 2 selects
                    // separate. A value of 0 or DBNull keeps the default.
                    if (m_dtRowMst["immd_vattype"].ToString() == "1")
                    {
                        rdoVat_Tax.IsChecked = true;
                    }
                    else if (m_dtRowMst["immd_vattype"].ToString() == "2")
                    {
                        rdoVat_Free.IsChecked = true;
                    }
                }

                // 세금계산서 전송된 신규건에 대해 마감처리함
                if (m_dtRowMst["etax_appv_no"].ToString() != string.Empty && m_bizMode == BizMode.SALE)
                {
                    // m_isClosedData makes every save path refuse. The header stack and grid
                    // editing stay disabled until ClearScreen unlocks them.
                    m_isClosedData = true;
                    this.lblClosingCaption.Visibility = Visibility.Visible;
                    this.stackMaster.IsEnabled = false;
                    this.tableView1.AllowEditing = false;
                }
                #endregion

                return true;
            }
            catch (Exception expt)
            {
                // Exceptions are reported through GMod.ExceptionCommon and become false for the
                // caller.
                GMod.ExceptionCommon(expt, true);
                return false;
            }
            finally
            {
                // The flag is cleared in finally, so it is reset after the early return, after an
                // exception and after a normal end.
                m_isRefreshMaster = false;
            }
        }

        private void SetInputEnabled(bool _isEnabled)
        {
            // Turns the header panel and grid editing on or off together.
            this.panelMaster.IsEnabled = _isEnabled;
            this.tableView1.AllowEditing = _isEnabled;
        }

        /// <summary>
        /// Loads the customer's row and shows its details. For a new invoice it also picks the tax
        /// type.
        /// </summary>
        private void RefreshCustomerInfo(int _customerCode)
        {
            // Clearing first means that a code of 0 or less leaves the customer fields empty and
            // the tax type combo disabled.
            ClearCustomerInfo();

            if (_customerCode <= 0) return;

            StringBuilder sb = new StringBuilder();
            // The mode-specific columns are aliased as price_no, dcrate and cur_baln, so the row
            // has the same column names in both modes.
            sb.Append("select c.code, c.comp_alias, c.charge_code, c.charge_code2, c.ceo_name, c.comp_sn, c.telno, c.hpno, c.faxno, c.tradestop_yn, c.vattype, c.limit_amt");
            if (m_bizMode == BizMode.BUY)
            {
                sb.Append(", c.buy_price_no AS price_no, c.buy_dcrate AS dcrate, c.cur_arrear AS cur_baln");
            }
            else
            {
                sb.Append(", c.sale_price_no AS price_no, c.sale_dcrate AS dcrate, c.cur_recvbl AS cur_baln");
            }
            sb.Append(", e1.name AS charge_name");
            sb.Append(", c.addr_m, c.addr_d");

            // han_deposit_amt is only selected when that add-on is enabled.
            if (GVar.ConfigDB.AddonHanForYu)
            {
                sb.Append(", c.han_deposit_amt");
            }

            sb.Append(" from customers c");
            // A left join keeps customers that have no charge employee.
            sb.Append(" left join employees e1 on c.charge_code = e1.code");

            sb.AppendFormat(" where c.code = {0}", _customerCode);

            string strCmd = sb.ToString();

            DataTable dtCustomer = GVar.Db.GetDataTable(strCmd);
            // If the query fails, the customer fields stay cleared.
            if (dtCustomer == null) return;

            m_dtRowCust = dtCustomer.Rows[0];


            // For a new invoice, the tax type follows the customer's vattype. Value 2 maps to
            // taxable with VAT separate, 3 to index 2, and any other value is used as the index.
            // The kept last value, when that option is on, overrides this.
            if (MasterIndex == -1)
            {
                int vatType = 0;

                vatType = Convert.ToInt32(m_dtRowCust["vattype"]);
                // Examples: vattype 0 gives index 0 and hides the VAT panel; 1 gives index 1 with
                // VAT included; 2 gives index 1 with VAT separate; 3 gives index 2.
                if (vatType == 2)
                {
                    this.cmbVattype.SelectedIndex = 1;
                    rdoVat_Free.IsChecked = true;
                }
                else if (vatType == 3)
                {
                    this.cmbVattype.SelectedIndex = 2;
                    rdoVat_Tax.IsChecked = true;
                }
                else
                {
                    this.cmbVattype.SelectedIndex = vatType;
                    rdoVat_Tax.IsChecked = true;
                }

                // The VAT-included/separate panel is only shown for index 1.
                if (this.cmbVattype.SelectedIndex == 1)
                {
                    dcp_tax.IsEnabled = true;
                    dcp_tax.Visibility = Visibility.Visible;
                }
                else
                {
                    dcp_tax.IsEnabled = false;
                    dcp_tax.Visibility = Visibility.Collapsed;
                }

                // As in RefreshMaster, the kept value replaces the customer's tax type. The kept
                // VAT choice is only applied when the kept index is 1.
                if (m_cfgForm.GetValue("임의계산서_세액구분최근값유지_" + m_bizMode.ToString(), false.ToString()) == true.ToString())
                {
                    if (m_cfgForm.GetValue("임의계산서_세액구분_" + m_bizMode.ToString(), "") != "")
                    {
                        if (Int32.Parse(m_cfgForm.GetValue("임의계산서_세액구분_" + m_bizMode.ToString(), "")) == 1)
                        {
                            if (m_cfgForm.GetValue("임의계산서_부가세포함여부_" + m_bizMode.ToString(), "0") == "0")
                            {
                                rdoVat_Tax.IsChecked = true;
                            }
                            else
                            {
                                rdoVat_Free.IsChecked = true;
                            }
                        }

                        this.cmbVattype.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("임의계산서_세액구분_" + m_bizMode.ToString(), ""));
                    }
                }
            }

            // The business number and the address are shown, with the main and detail address
            // parts joined by a space.
            txtCompSN.Text = m_dtRowCust["comp_sn"].ToString();
            txtAddress.Text = m_dtRowCust["addr_m"].ToString() + " " + m_dtRowCust["addr_d"].ToString();

            // The tax type combo is only enabled once a customer is loaded.
            EnabledCustomerInfo(true);
        }

        private void ClearCustomerInfo()
        {
            // The tax type combo stays disabled until a customer is loaded again.
            EnabledCustomerInfo(false);

            m_dtRowCust = null;

            // Index -1 clears the selection. cmbVattype_SelectionChanged ignores this because no
            // item was added.
            this.cmbVattype.SelectedIndex = -1;
            this.txtCompSN.Text = string.Empty;
            this.txtAddress.Text = string.Empty;

        }

        private void EnabledCustomerInfo(bool _isEnabled)
        {
            this.cmbVattype.IsEnabled = _isEnabled;
        }

        private void RefreshMaster_DataUpdated()
        {
            // Called after every successful UpdateMaster, so the updater and time on screen follow
            // the last save.
            this.txtDataUpdated.Text = String.Format("{0:yyyy-MM-dd HH:mm:ss}", m_dtRowMst["data_updated"]);
            this.txtDataUpdaterName.Text = m_dtRowMst["data_updater_name"].ToString();
            this.txtDataUpdater.Text = String.Format("({0})", m_dtRowMst["data_updater"]);
        }

        /// <summary>
        /// Before the screen is cleared, a master that has only the blank input row left is
        /// removed, so that no invoice without lines stays behind.
        /// </summary>
        private void ClearScreen()
        {
            // This runs while MasterIndex still names the old invoice.
            if (MasterIndex != -1)
            {
                if (m_dtTableDet != null && m_dtTableDet.Rows.Count <= 1)
                {
                    m_dbMst.DeleteEmptyMaster(MasterIndex);
                }
                // MasterIndex is reset before the write date changes below. As a result,
                // dtpWriteDate_EditValueChanged does not write the new date into the old master.
                MasterIndex = -1;
                
            }

            this.txtMidx.Text = string.Empty;


            // When keep-write-date is unchecked, the date resets to today. When it is checked, the
            // date saved for the mode is restored, or today when none was saved.
            if (this.chkSaveWriteDate.IsChecked == false)
            {
                dtpWriteDate.ToDay();
            }
            else if(m_bizMode == BizMode.BUY)
            {
                string value = GVar.ConfigPC.GetValue("임의계산서_작성일자_buy", "");
                if (value == "")
                {
                    this.dtpWriteDate.DateTime = DateTime.Today;
                }
                else
                {
                    this.dtpWriteDate.DateTime = Convert.ToDateTime(value);
                }
            }
            else
            {
                string value = GVar.ConfigPC.GetValue("임의계산서_작성일자_sale", "");
                if (value == "")
                {
                    this.dtpWriteDate.DateTime = DateTime.Today;
                }
                else
                {
                    this.dtpWriteDate.DateTime = Convert.ToDateTime(value);
                }
            }

            // Clears the customer box and the customer fields.
            this.fbCustomer.ClearTextAndCode();
            ClearCustomerInfo();

            this.txtTotalSup_amt.Text = "0";
            this.txtTotalVat.Text = "0";
            this.txtTotal.Text = "0";
            this.txtRemarks.Text = string.Empty;
            // Placeholders shown until a saved master is loaded.
            this.txtDataCreated.Text = "0000-00-00 00:00:00";
            this.txtDataCreatorName.Text = Properties.Resources.Str00396;
            this.txtDataCreator.Text = "(0)";
            this.txtDataUpdated.Text = "0000-00-00 00:00:00";
            this.txtDataUpdaterName.Text = Properties.Resources.Str00396;
            this.txtDataUpdater.Text = "(0)";

            // Unlocks a closed invoice, so the next one can be edited.
            if (m_isClosedData)
            {
                m_isClosedData = false;
                this.lblClosingCaption.Visibility = Visibility.Hidden;
                this.stackMaster.IsEnabled = true;
                this.tableView1.AllowEditing = true;
            }

            if (m_dtTableDet != null)
            {
                // Clear keeps the same table bound to the grid and only removes its rows.
                m_dtTableDet.Clear();
            }

            if(m_bizMode == BizMode.SALE)
            {
                // The serial numbers are suggested again for the next sale invoice.
                SetStartSerial();
            }

        }

        /// <summary>
        /// Choosing a customer while a saved invoice is open starts a new invoice first, and then
        /// gives the chosen customer back to the find box.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // A cancelled search changes nothing.
            if (!succ)
            {
                return;
            }

            if (MasterIndex != -1)
            {
                // The chosen code and text are kept, because the new-slip path empties the find
                // box.
                int tempCode = fbCustomer.GetCodeToInt(0);
                string tempText = fbCustomer.Text;

                ControlsUtil.PerformClick(this.btnNew); // 기표 된 항목들이 있는 상태이면 신규를 실행하고

                // Puts the choice back after the new invoice has cleared the box.
                fbCustomer.SetTextCode(tempCode, tempText);
            }

            // This is true for a new invoice, and also right after the click above started one.
            if (MasterIndex == -1)
            {
                // The chosen code goes into the master row, and RefreshCustomerInfo then sets the
                // tax type from the customer.
                TableBase.ChangedAssign(m_dtRowMst, "ccode", fbCustomer.GetCodeToInt(0));
                RefreshCustomerInfo(fbCustomer.GetCodeToInt(0));

                // The first blank input row is only added once a customer is chosen.
                if (m_dtTableDet.Rows.Count == 0)
                {
                    AddNewRow();
                    this.tableView1.MoveLastRow();
                    this.dataGrid1.CurrentColumn = this.dataGrid1.Columns["pname"];
                }
            }
        }

        /// <summary>
        /// Saves the master the first time a line is stored. It gets its index back from the insert
        /// and writes that index into the first detail row before the detail is inserted.
        /// </summary>
        private bool InsertMaster()
        {
            // A read-only user or a closed invoice cannot create a master.
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            // All header values are copied into the row before the insert.
            if (!AssignMasterData())
            {
                return false;
            }

            // The time is taken before the insert and passed to the print log.
            string nowDttime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // A failed insert leaves MasterIndex at -1, and the line edit that called this method
            // stops.
            if (!m_dbMst.InsertRow(m_dtRowMst))
            {
                return false;
            }
            // InsertRow puts the new midx into the row.
            MasterIndex = (int)m_dtRowMst["midx"];

            RefreshMaster(true);

            // The first detail row was created while the master index was still -1, so it gets the
            // new index here.
            m_dtTableDet.Rows[0]["midx"] = MasterIndex;

            // Writes the print log entry for the new index, with the time taken before the insert.
            m_dbObject.WriteInnerPrnLog(1, MasterIndex, MasterIndex, nowDttime);

            return true;
        }

        /// <summary>
        /// Copies every header control into the master row before the first insert. The
        /// immd_vattype value is 1 or 2 only when taxable; otherwise it is 0.
        /// </summary>
        private bool AssignMasterData()
        {
            DateTime dateNow = DateTime.Now;

            // The office comes from the combo and replaces the user's office set in NewMaster.
            TableBase.ChangedAssign(m_dtRowMst, "ocode", this.cmbOfficeCategory.SelectedValue);
            if (m_bizMode == BizMode.SALE)
            {
                // In sale mode only, the serial, book and issue numbers are stored as the text
                // shown.
                TableBase.ChangedAssign(m_dtRowMst, "taxsn", this.txtTaxSn.Text);
                TableBase.ChangedAssign(m_dtRowMst, "bookno1", this.txtBookNo.Text);
                TableBase.ChangedAssign(m_dtRowMst, "bookno2", this.txtIsueNo.Text);
            }

            TableBase.ChangedAssign(m_dtRowMst, "immd_yn", 1);

            // Example: index 1 with VAT included gives tax_type 1 and immd_vattype 1, and index 2
            // gives tax_type 2 and immd_vattype 0.
            int vatType = 0;
            if (this.cmbVattype.SelectedIndex == 0)
            {
                TableBase.ChangedAssign(m_dtRowMst, "tax_type", 0);
            }
            else if (this.cmbVattype.SelectedIndex == 1)
            {
                TableBase.ChangedAssign(m_dtRowMst, "tax_type", 1);

                if (this.rdoVat_Free.IsChecked == true)
                {
                    vatType = 2; // 임의계산서 세액구분 - 부가세 별도
                }
                else if (this.rdoVat_Tax.IsChecked == true)
                {
                    vatType = 1; // 임의계산서 세액구분 - 부가세 포함
                }
            }
            else if (this.cmbVattype.SelectedIndex == 2)
            {
                TableBase.ChangedAssign(m_dtRowMst, "tax_type", 2);
            }

            TableBase.ChangedAssign(m_dtRowMst, "immd_vattype", vatType);

            // The customer code and the write date are taken from the controls as they are now.
            TableBase.ChangedAssign(m_dtRowMst, "ccode", this.fbCustomer.Code);
            TableBase.ChangedAssign(m_dtRowMst, "writedate", this.dtpWriteDate.DateTime);

            if (m_bizMode == BizMode.SALE)
            {
                // A sale invoice records the moment of this call as its issue time.
                TableBase.ChangedAssign(m_dtRowMst, "issue_dttime", dateNow);
            }
            // blank is set to 0 for every master created here.
            TableBase.ChangedAssign(m_dtRowMst, "blank", 0);
            TableBase.ChangedAssign(m_dtRowMst, "remarks", this.txtRemarks.Text);

            if (this.rdoBill_General.IsChecked == true)
            {
                TableBase.ChangedAssign(m_dtRowMst, "recved_yn", 0); // 0 : 청구, 1 : 영수
            }
            else
            {
                TableBase.ChangedAssign(m_dtRowMst, "recved_yn", 1);
            }

            int card_yn = 0;
            if (this.chkCard.IsChecked == true)
            {
                card_yn = 1;
            }
            // Card and cash receipt exclude each other. card_yn is 0 for none, 1 for card and 2
            // for cash receipt. When both boxes are checked, cash wins because it is tested last.
            if (this.chkCash.IsChecked == true)
            {
                card_yn = 2;
            }
            TableBase.ChangedAssign(m_dtRowMst, "card_yn", card_yn);

            if (m_bizMode == BizMode.BUY)
            {
                if (this.chkEtax.IsChecked == true)
                {
                    // A checked e-tax box stores a fixed approval number string, the same one that
                    // chkEtax_Click writes. RefreshMaster checks the box for any non-empty value.
                    TableBase.ChangedAssign(m_dtRowMst, "etax_appv_no", "0000000000");
                }
            }


            // Remarks are marked as unmodified, so leaving the remarks box does not write them a
            // second time.
            this.txtRemarks.IsModified = false;

            return true;
        }

        /// <summary>
        /// Writes one master field together with the updater. For data_updated the database write
        /// is skipped when the timestamp did not change.
        /// </summary>
        private bool UpdateMaster(string _fieldName)
        {
            // A read-only user or a closed invoice refuses every master update with a message.
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            // Each update records the current user as updater, both in the row and on screen.
            TableBase.ChangedAssign(m_dtRowMst, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtRowMst, "data_updater_name", GVar.LoginUser.UserName);
            if (_fieldName == "data_updated")
            {
                // For data_updated the current time is assigned. When ChangedAssign reports no
                // change, nothing is written and true is returned.
                if (!TableBase.ChangedAssign(m_dtRowMst, "data_updated", DateTime.Now))
                {
                    return true;
                }
            }

            // The named field is passed to UpdateRow together with the row. A failure returns
            // false without refreshing the header.
            if (!m_dbMst.UpdateRow(m_dtRowMst, _fieldName))
            {
                return false;
            }

            // The header shows the new updater and time only after the database write succeeded.
            RefreshMaster_DataUpdated();

            return true;
        }

        private void dtpWriteDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // The date is saved as a PC setting on every change, also during RefreshMaster and for
            // a new invoice, so the date last shown becomes the kept date.
            if(m_bizMode == BizMode.BUY)
            {
                GVar.ConfigPC.SetValue("임의계산서_작성일자_buy", this.dtpWriteDate.EditValue.ToString());
            }
            else
            {
                GVar.ConfigPC.SetValue("임의계산서_작성일자_sale", this.dtpWriteDate.EditValue.ToString());
            }

            // Values set by RefreshMaster are not written back.
            if (m_isRefreshMaster)
            {
                return;
            }

            if (MasterIndex != -1)
            {
                // For a saved invoice, only a changed date is saved.
                if (!TableBase.ChangedAssign(m_dtRowMst, "writedate", this.dtpWriteDate.DateTime))
                {
                    return;
                }
                UpdateMaster("writedate");
            }

            // The unsaved trailing row follows the new date, whether or not the invoice is saved.
            ChangeDetDate();
        }

        /// <summary>
        /// Moves the deal date of the trailing unsaved row to the new write date. AcceptChanges
        /// followed by SetAdded keeps the row in the Added state, so it is still treated as new and
        /// is inserted later.
        /// </summary>
        private void ChangeDetDate()
        {
            // Without a detail table or without rows, there is no date to move.
            if (m_dtTableDet == null) return;

            if (m_dtTableDet.Rows.Count == 0) return;


            // Only the last row is checked; rows that are already saved keep their own deal date.
            DataRow nRow = m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 1];

            if (nRow.RowState == DataRowState.Added)
            {
                nRow["dealdate"] = dtpWriteDate.DateTime;
                nRow.AcceptChanges();
                nRow.SetAdded();
            }

        }

        private void txtTaxSn_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Only a typed change on a saved invoice is written, and not while RefreshMaster is
            // setting the text.
            if (MasterIndex != -1 && this.txtTaxSn.IsModified && !m_isRefreshMaster)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "taxsn", this.txtTaxSn.Text))
                {
                    return;
                }
                UpdateMaster("taxsn");
                // Clearing IsModified stops the same text from being saved again at the next focus
                // loss.
                this.txtTaxSn.IsModified = false;
            }

            // The value is saved as typed, and the zero padding only changes the display. A typed
            // "42" is saved as typed and shown as 000042.
            txtTaxSn.Text = txtTaxSn.Text.PadLeft(6, '0');
        }

        private void txtBookNo_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (MasterIndex != -1 && this.txtBookNo.IsModified && !m_isRefreshMaster)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "bookno1", this.txtBookNo.Text))
                {
                    return;
                }
                UpdateMaster("bookno1");
                this.txtBookNo.IsModified = false;
            }

            // The same display padding, to three digits: "7" becomes 007.
            txtBookNo.Text = txtBookNo.Text.PadLeft(3, '0');
        }

        private void txtIsueNo_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (MasterIndex != -1 && this.txtIsueNo.IsModified && !m_isRefreshMaster)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "bookno2", this.txtIsueNo.Text))
                {
                    return;
                }
                UpdateMaster("bookno2");

                // After the save, the issue number is shown from the master row, padded to three
                // digits.
                txtIsueNo.Text = m_dtRowMst["bookno2"].ToString().PadLeft(3, '0');
                this.txtIsueNo.IsModified = false;
            }

            txtIsueNo.Text = txtIsueNo.Text.PadLeft(3, '0');
        }

        private void txtRemarks_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Remarks are only saved here for a saved invoice when the text was typed. A new
            // invoice takes them in AssignMasterData.
            if (MasterIndex != -1 && this.txtRemarks.IsModified && !m_isRefreshMaster)
            {
                if (!TableBase.ChangedAssign(m_dtRowMst, "remarks", this.txtRemarks.Text))
                {
                    return;
                }
                UpdateMaster("remarks");
                this.txtRemarks.IsModified = false;
            }
        }

        /// <summary>
        /// Deletes the selected detail rows, or all rows, and returns how many were removed from
        /// the database. The last row is the blank input row and is never deleted.
        /// </summary>
        private int DeleteDetail(bool _isAllDelete)
        {


            // The delete right is checked on every delete.
            if (!GVar.Auth.CheckAuth(GetType().Name, m_bizMode.ToString(),
                AuthorityType.DEL, false, true, true))
            {
                return 0;
            }

            // With no saved invoice, or only the blank input row, there is nothing to delete.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1) return 0;


            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return 0;
            }

            bool isNowSelecting = false;

            if (!_isAllDelete) //상단의 삭제 버튼을 눌렀을 때 체크된 행 삭제
            {
                // With nothing selected, the focused row is selected for this call, and
                // isNowSelecting records that this selection has to be undone on cancel.
                if (this.dataGrid1.SelectedItems.Count == 0)
                {
                    this.dataGrid1.SelectItem(this.tableView1.FocusedRowHandle);
                    isNowSelecting = true;
                }
            }
            else //체크된 항목 무시하고 전체행 삭제
            {
                // Delete-all ignores the user's selection and selects every row, including the
                // blank row, which is unselected below.
                this.dataGrid1.SelectAll();
                isNowSelecting = true;
            }

            // The grid handle of the trailing blank row, so that it can be excluded from the
            // selection.
            int maxrowhandle = this.dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);

            // A single selection needs two checks: the blank row cannot be deleted, and an unsaved
            // row is only removed locally.
            if (this.dataGrid1.SelectedItems.Count == 1)
            {
                if (this.dataGrid1.GetSelectedRowHandles()[0] == maxrowhandle)
                {
                    MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
                    if (isNowSelecting)
                    {
                        this.dataGrid1.UnselectAll();
                    }
                    return 0;
                }


                int select_Key = (int)(this.dataGrid1.SelectedItems[0] as DataRowView)[m_dbDet.KeyField2];
                // A row that was never saved is only removed from the table. It returns 0, so no
                // success message or master update follows.
                if (select_Key < 0) // DB에 저장되지 않은 신규 행
                {
                    GVar.Db.DataRowDelete(m_dtTableDet, select_Key);
                    return 0;
                }
            }

            // Unselecting the blank row keeps it out of the count in the prompt and out of the
            // delete keys.
            this.dataGrid1.UnselectItem(maxrowhandle); //마지막 행 제외

            string messageTitle = string.Empty;
            string messageText = string.Empty;
            if (!_isAllDelete)
            {
                // Example: with three lines checked, the prompt shows the count 3, because the
                // blank row is already excluded.
                messageTitle = Properties.Resources.Str02600;
                messageText = String.Format(Properties.Resources.Str04025
                    , Properties.Resources.MSG_DEL_YN
                    , this.dataGrid1.SelectedItems.Count
                );
            }
            else
            {
                messageTitle = Properties.Resources.Str00003; //메세지창(전체삭제)
                messageText = String.Format("{0}"
                , Properties.Resources.MSG_DEL_ALL_YN
                );
            }

            // On No, only a selection made by this call is undone.
            if (MsgBox.ShowYesNo(messageText, messageTitle) == MessageBoxResult.No)
            {
                if (isNowSelecting) this.dataGrid1.UnselectAll();
                return 0;
            }

            // The keys are collected before any row is removed, so the delete loop does not
            // enumerate the grid selection while the table changes.
            string[] strKey = new string[this.dataGrid1.SelectedItems.Count];
            int idx = 0;
            foreach (DataRowView drv in this.dataGrid1.SelectedItems)
            {
                strKey[idx++] = drv[m_dbDet.KeyField2].ToString();
            }

            // Example: delete-all on three lines plus the blank row unselects the blank row,
            // deletes three keys and returns 3.
            int deleteRowCnt = 0;
            for (int i = 0; i < strKey.Length; i++)
            {
                // The deletes stop at the first failure and return the count so far. Rows that
                // were deleted earlier stay deleted.
                if (!m_dbDet.DeleteRow(MasterIndex.ToString(), strKey[i]))
                {
                    return deleteRowCnt;
                }

                ++deleteRowCnt;
                // The local row is removed only after its database delete succeeded.
                GVar.Db.DataRowDelete(m_dtTableDet, strKey[i]);
            }

            return deleteRowCnt;
        }

        /// <summary>
        /// A call written as AddNewRow() binds to this overload, not to AddNewRow(int) with its
        /// default argument. Those callers therefore get the write date as deal date and none of
        /// the amount defaults that the other overload sets.
        /// </summary>
        private DataRow AddNewRow()
        {
            DataRow nRow = m_dbDet.GetNewRow(m_dtTableDet);
            // The row belongs to the current master. While the index is -1, InsertMaster corrects
            // the first row afterwards.
            nRow["midx"] = MasterIndex;
            nRow["dealdate"] = dtpWriteDate.DateTime;
            nRow["data_creator"] = GVar.LoginUser.UserCode;
            nRow["data_updater"] = GVar.LoginUser.UserCode;

            return nRow;
        }

        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is handled, and only while an editor is open.
            if (e.Key != Key.Return)
            {
                return;
            }

            if (this.dataGrid1.View.ActiveEditor == null)
            {
                return;
            }
            // Only the columns that search by name need this.
            if (!(new string[] { "pname", "sname", "charge_name" }.Contains(this.dataGrid1.CurrentColumn.FieldName)))
            {
                //pname, sname, charge_name - 명칭검색
                return;
            }


            string lastEditorText = string.Empty;
            string activeEditorText = string.Empty;

            // The value that was in the cell before editing.
            if (this.dataGrid1.GetFocusedValue() != null)
            {
                lastEditorText = this.dataGrid1.GetFocusedValue().ToString();
            }
            // The value that is in the editor now.
            if (this.dataGrid1.View.ActiveEditor != null && this.dataGrid1.View.ActiveEditor.EditValue != null)
            {
                activeEditorText = this.dataGrid1.View.ActiveEditor.EditValue.ToString();
            }

            // A name cell that is empty before and after editing gets a value and is then cleared
            // again. The editor then counts as changed, so validation and the product search still
            // run.
            if (lastEditorText == string.Empty && activeEditorText == string.Empty)
            {
                this.dataGrid1.View.ActiveEditor.EditValue = 1;
                this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        private void GridColumn_Sname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The typed text starts the store house search, with null treated as empty.
            FindWindowParamsBase parms = new StoreHousesFindWindow.Params(
                e.Value == null ? string.Empty : e.Value.ToString()
            );

            DataRow retRow = TableBase.ShowFindWindow(
                new StoreHousesTable.DataFind()
                , parms
                , Window.GetWindow(this)
            );
            if (retRow != null)
            {
                // The grid handle is turned into the table index before the table row is written.
                int listindex = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
                // The code goes into the row, and the name goes into the editor so that the cell
                // commits it.
                m_dtTableDet.Rows[listindex]["scode"] = retRow["code"];
                this.dataGrid1.View.ActiveEditor.EditValue = retRow["name"];
            }
            else
            {
                // Without a choice the editor closes, and after Enter the focus stays on this
                // cell.
                this.dataGrid1.View.HideEditor();
                if (this.dataGrid1.IsEnterKeyPressed)
                {
                    this.dataGrid1.StayCurrentCell(e);
                }
            }
        }

        private void GridColumn_ChargeName_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The same flow as the store house column, for the charge employee.
            FindWindowParamsBase parms = new EmployeesFindWindow.Params(
                e.Value == null ? string.Empty : e.Value.ToString()
            );

            DataRow retRow = TableBase.ShowFindWindow(
                new EmployeesTable.DataFind()
                , parms
                , Window.GetWindow(this)
            );
            if (retRow != null)
            {
                int listindex = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
                m_dtTableDet.Rows[listindex]["charge_code"] = retRow["code"];
                this.dataGrid1.View.ActiveEditor.EditValue = retRow["name"];
            }
            else
            {
                this.dataGrid1.View.HideEditor();
                if (this.dataGrid1.IsEnterKeyPressed)
                {
                    this.dataGrid1.StayCurrentCell(e);
                }
            }
        }

        private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Table index of the edited row, passed to InputProduct.
            int listindex = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);



            // Two PC settings choose among three product search windows. The first setting wins
            // when it is true; otherwise the second setting picks the informal window over the
            // full one.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params(
                    e.Value == null ? string.Empty : e.Value.ToString()
                );
                parms.IsAllowProdAddNew = true;

                parms.Ccode = fbCustomer.GetCodeToInt(0);
                parms.BizMode = m_bizMode;
                // Every search gets the customer, the mode, the master's office and the user's
                // store house.
                parms.Ocode = (int)m_dtRowMst["ocode"];
                parms.Scode = GVar.LoginUser.StoreHouseCode;

                IFindBox iFindBox = new ProductTable.DataFind();
                // The result stays in m_prodFindedTable for the insert loop in
                // tableView1_CellValueChanged.
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(iFindBox, parms, Window.GetWindow(this));
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params parms = new ProductFindWindow.Params(
                    e.Value == null ? string.Empty : e.Value.ToString()
                );
                parms.IsAllowProdAddNew = true;

                parms.Ccode = fbCustomer.GetCodeToInt(0);
                parms.BizMode = m_bizMode;
                parms.Ocode = (int)m_dtRowMst["ocode"];
                parms.Scode = GVar.LoginUser.StoreHouseCode;
                // The full and informal windows also get a parent name built from the form config
                // ID and the mode, and they use the parent's settings.
                parms.ParentName = m_cfgForm.GetID() + String.Format("_{0}", m_bizMode);
                parms.UseParentConfig = true;

                IFindBox iFindBox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(iFindBox, parms, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params(
                    e.Value == null ? string.Empty : e.Value.ToString()
                );
                parms.IsAllowProdAddNew = true;

                parms.Ccode = fbCustomer.GetCodeToInt(0);
                parms.BizMode = m_bizMode;
                parms.Ocode = (int)m_dtRowMst["ocode"];
                parms.Scode = GVar.LoginUser.StoreHouseCode;
                parms.ParentName = m_cfgForm.GetID() + String.Format("_{0}", m_bizMode);
                parms.UseParentConfig = true;

                IFindBox iFindBox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(iFindBox, parms, Window.GetWindow(this));
            }

            // Only the first found product is placed here, through the active editor. The lines
            // are saved in tableView1_CellValueChanged when the pname change arrives.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                // 상품검색 결과 중 첫번째 상품을 현재 행에 입력, 이후는 추가행 생성해서 입력
                InputProduct(listindex, m_prodFindedTable.Rows[0], true);
            }
            else
            {
                // With no result the editor closes, and after Enter the focus stays on this cell.
                this.dataGrid1.View.HideEditor();
                if (this.dataGrid1.IsEnterKeyPressed)
                {
                    this.dataGrid1.StayCurrentCell(e);
                }
            }
        }

        private void tableView1_CellValueChanged(object sender, CellValueChangedEventArgs e) //셀 값 변경
        {
            // Flow for each grid cell edit: an unsaved row can only be saved through its product
            // name, while a saved row is recalculated and updated in place.
            if (e.OldValue == e.Value)
            {
                return;
            }


            // A read-only user or a closed invoice gets a message, and the edit is not saved.
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return;
            }


            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return;
            }

            // The grid handle is turned into the table index of the edited row.
            int listindex = this.dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            DataRow nRow = m_dtTableDet.Rows[listindex];

            // A row still in the Added state has not been saved yet. Only a change to pname may
            // create it; edits to any other column on that row are reverted to the old value.
            if (nRow.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "pname")
                {
                    nRow[e.Column.FieldName] = e.OldValue;
                    return;
                }

                // The first saved line of a new invoice creates the master record first, because a
                // detail row needs the master index.
                if (MasterIndex == -1)
                {
                    // A failed master insert stops here, and the line stays unsaved.
                    if (!InsertMaster()) return;
                }


                int saveCnt = 0;
                int successCnt = 0;
                // The first pass saves the edited row itself.
                DataRow targetRow = nRow;
                // Detail insert loop for a multi-product search result. The first found product
                // was already put on the edited row; each pass saves one row, then fills the next
                // row with the next found product until every result row is saved.
                while (m_dbDet.InsertRow(targetRow, m_dtRowMst, true, false))
                {
                    ++saveCnt;
                    // When the saved row is the last row of the table, a new blank row is appended
                    // so the grid keeps its trailing empty input row.
                    if (listindex == m_dtTableDet.Rows.Count - 1)
                    {
                        this.AddNewRow();
                    }
                    else if (successCnt < m_prodFindedTable.Rows.Count - 1)
                    {
                        this.AddNewRow(listindex + 1);
                    }

                    ++successCnt;
                    // successCnt counts saved rows; once it reaches the number of found products,
                    // all of them are stored and the loop stops. With three products it stops
                    // after the third save.
                    if (successCnt >= m_prodFindedTable.Rows.Count) break;

                    // Every following product goes into the last row of the table, which was just
                    // created by AddNewRow above.
                    listindex = m_dtTableDet.Rows.Count - 1;
                    targetRow = m_dtTableDet.Rows[listindex];

                    InputProduct(listindex, m_prodFindedTable.Rows[successCnt], false);
                }


            }
            else
            {
                // The old values are reset before each edit of a saved row.
                m_dOldQty = 0;
                m_dOldPrice = 0;


                // The value of the edited column before the change is kept with the other column's
                // current value, so that CalcVat receives the old quantity and price pair.
                if (e.Column.Name == "qty")
                {
                    m_dOldQty = double.Parse(e.OldValue.ToString());
                    m_dOldPrice = (double)nRow["price"];
                }
                else if (e.Column.Name == "price")
                {
                    m_dOldQty = (double)nRow["qty"];
                    m_dOldPrice = double.Parse(e.OldValue.ToString());
                }
                else
                {
                    m_dOldQty = (double)nRow["qty"];
                    m_dOldPrice = (double)nRow["price"];
                }

                // An Unchanged row that still holds a proposed version is in the middle of an
                // edit. EndEdit commits the value so that the recalculation and the update read
                // the new value.
                if (nRow.RowState == DataRowState.Unchanged && nRow.HasVersion(DataRowVersion.Proposed))
                {
                    nRow.EndEdit();
                }

                // If the database update fails, the row goes back to its last accepted values so
                // the grid and the stored data stay the same.
                if (!UpdateDetail(nRow, e.Column.FieldName, listindex))
                {
                    nRow.RejectChanges();
                }
            }

            // Every handled edit refreshes the master's data_updated, except while m_isNewMaster
            // is true.
            if (!m_isNewMaster)
            {
                UpdateMaster("data_updated");
            }
        }

        private bool UpdateDetail(DataRow _dtRow, string _fieldName, int _listindex)
        {
            // A read-only user or a closed invoice gets a message and false is returned, which
            // makes the caller reject the row's changes.
            if (m_isReadOnlyAuth)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04008);
                return false;
            }

            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return false;
            }

            // The current user is recorded as updater on each detail save.
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            // The edited column decides what is recalculated. qty or price recompute the amounts,
            // sup_amt or vat recompute the total, pnorm may load another product, and total is
            // split into supply and VAT. Other columns are saved as edited.
            switch (_fieldName)
            {
                case "qty":
                case "price":
                    CellValueChanged_QtyOrPrice(_dtRow, _fieldName);
                    break;
                case "sup_amt":
                case "vat":
                    CellValueChanged_Amount(_dtRow, _fieldName);
                    break;
                case "pnorm":
                    CellValueChanged_Norm(_dtRow, _listindex);
                    break;
                case "total":
                    CellValueChanged_Total(_dtRow);
                    break;
            }

            // The whole row is saved together with the master row.
            if (!m_dbDet.UpdateRow(_dtRow, m_dtRowMst))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills a detail row from a found product: name, spec, unit, the buy or sale price
        /// depending on the mode, and the recalculated amounts. The quantity is only taken from the
        /// product when the row has not been saved yet; a saved row keeps its own quantity.
        /// </summary>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            double dAmount = 0, dVat = 0;

            double qty = 0;
            double price = 0;

            // The row being filled, addressed by its table index.
            DataRow refRow = m_dtTableDet.Rows[_listindex];

            // qty and price are read before they are overwritten below.
            qty = (double)refRow["qty"];
            price = (double)refRow["price"];

            // A positive key means the row already exists in the database. Unsaved rows carry a
            // key that is not positive.
            bool isModifyRow = (int)refRow[m_dbDet.KeyField2] > 0;

            // Office used for the account lookup below.
            int ocode = (int)m_dtRowMst["ocode"];

            int pcode = (int)_prodFindedRow["code"];
            double qty2;
            if (isModifyRow)
            {
                qty2 = (double)refRow["qty"];
            }
            else
            {
                qty2 = Convert.ToDouble(_prodFindedRow["qty"]);
            }

            double bprice = 0;

            if (m_bizMode == BizMode.BUY)
            {
                // Buy mode takes the product's buy price, and sale mode its sale price.
                bprice = (double)_prodFindedRow["buyprice"];
            }
            else
            {
                bprice = (double)_prodFindedRow["saleprice"];
            }

            // On the row being edited, the name has to go through the active editor. Writing to
            // the row would be overwritten when the editor commits its value.
            if (_isActiveEditor)
            {
                this.dataGrid1.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                refRow["pname"] = _prodFindedRow["name"];
            }
            if (m_bizMode == BizMode.SALE)
            {
                // Sale mode also copies the name into pname_trans.
                refRow["pname_trans"] = _prodFindedRow["name"];
            }
            // Spec and unit always come from the product.
            refRow["pnorm"] = _prodFindedRow["norm"];
            refRow["unit"] = _prodFindedRow["unit"];
            if (!isModifyRow) refRow["qty"] = qty2;
            refRow["price"] = bprice;

            // The qty and price read before the overwrite are passed in, but CalcVat reads the row
            // itself, so it already sees the new price and the new quantity.
            CalcVat(qty, price, refRow, out dAmount, out dVat);

            // The line total is supply plus VAT.
            refRow["sup_amt"] = dAmount;
            refRow["vat"] = dVat;
            refRow["total"] = dAmount + dVat;


            // With the licence and the column visible, the account name is looked up for this
            // product and office. Unlike GetAcntName, this lookup has no default account code.
            if (GVar.License.IsAcntDbLicensed && this.acntname.Visible == true)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT ac.name AS acntname FROM product_d pd");
                sb.AppendFormat(" inner join accounts ac on pd.{0}=ac.code", m_bizMode == BizMode.BUY ? "acnt_code_buy" : "acnt_code_sale");
                sb.AppendFormat(" WHERE pd.pcode = {0} AND pd.ocode = {1}", pcode, ocode);
                refRow["acntname"] = GVar.Db.ExecuteScalarObject(sb.ToString());
            }

            // The footer totals now include the new line.
            Total_Sum();


            return true;
        }

        private bool CellValueChanged_QtyOrPrice(DataRow _dtRow, string _columnName)
        {
            double dAmount = 0, dVat = 0;

            // Example: with index 0, qty 3 and price 1,000 give supply 3,000, VAT 0 and total
            // 3,000.
            CalcVat(m_dOldQty, m_dOldPrice, _dtRow, out dAmount, out dVat);

            _dtRow["sup_amt"] = dAmount; // 공급가액
            _dtRow["vat"] = dVat; // 부가세
            _dtRow["total"] = dAmount + dVat;

            Total_Sum();
            return true;
        }

        /// <summary>
        /// Recomputes a line after its supply amount or VAT was typed. The split by tax type only
        /// happens when the unit price is 0. Otherwise both values are kept as entered and only the
        /// line total is updated.
        /// </summary>
        private bool CellValueChanged_Amount(DataRow _dtRow, string _columnName)
        {
            double dAmount = 0, dVat = 0;
            int VatType = 1;

            if (_columnName == "sup_amt")
            {
                if ((double)_dtRow["price"] == 0)
                {
                    // This maps the combo and radio buttons to VatType in the same way as CalcVat
                    // does.
                    if (this.cmbVattype.SelectedIndex == 0)
                    {
                        VatType = 2;
                    }
                    else if (this.cmbVattype.SelectedIndex == 1)
                    {
                        if (this.rdoVat_Tax.IsChecked == true)
                        {
                            VatType = 1;
                        }
                        else
                        {
                            VatType = 0;
                        }
                    }
                    else if (this.cmbVattype.SelectedIndex == 2)
                    {
                        VatType = 2;
                    }

                    // The typed supply amount is the base. Example: with index 0, a typed 5,000
                    // keeps supply at 5,000 with VAT 0.
                    double dTmpAmt = (double)_dtRow["sup_amt"];
                    if (VatType == 0)
                    {
                        dAmount = dTmpAmt;
                        // With VAT separate, the typed amount stays the supply, and the VAT is
                        // computed from it by FnPrice.CalcVatExcluding.
                        dVat = FnPrice.CalcVatExcluding(dAmount);
                    }
                    else if (VatType == 1)
                    {
                        // VAT-included mode treats the typed supply amount as a gross figure. It
                        // is split into supply and VAT so that their sum equals what was typed.
                        dAmount = FnPrice.CalcSupply(dTmpAmt);
                        dVat = dTmpAmt - dAmount;
                    }
                    else
                    {
                        dAmount = dTmpAmt;
                        dVat = 0;
                    }
                    _dtRow["sup_amt"] = dAmount;
                    _dtRow["vat"] = dVat;
                }
                else
                {
                    // When the line has a unit price, the typed supply and the current VAT are
                    // kept as they are.
                    dAmount = (double)(_dtRow["sup_amt"]);
                    dVat = (double)_dtRow["vat"];
                }

            }
            else
            {
                // For an edited VAT only the total changes, to supply plus the typed VAT.
                dAmount = (double)_dtRow["sup_amt"];
                dVat = (double)_dtRow["vat"];
            }

            _dtRow["total"] = (dAmount + dVat);

            Total_Sum();
            return true;
        }

        /// <summary>
        /// Splits a typed line total back into supply and VAT. For tax type index 0 and 2 the whole
        /// total is the supply amount and the VAT is 0. Otherwise the VAT is taken out of the gross
        /// and the supply is what remains.
        /// </summary>
        private bool CellValueChanged_Total(DataRow _dtRow)
        {
            double dAmount, dVat;
            int VatType = 1;

            // The total as typed; it is not rewritten below.
            double dNewTotal = (double)_dtRow["total"];

            // 임의계산서 설정으로 부가세 표준을 결정
            if (this.cmbVattype.SelectedIndex == 0)
            {
                // Index 0 and 2 carry no VAT, and index 1 splits the total whichever VAT radio
                // button is set. Example: index 2 with 8,000 typed gives supply 8,000 and VAT 0.
                VatType = 0;
            }
            else if (this.cmbVattype.SelectedIndex == 1)
            {
                VatType = 1;
            }
            else if (this.cmbVattype.SelectedIndex == 2)
            {
                VatType = 0;
            }

            if (VatType == 0)
            {
                dAmount = dNewTotal;
                dVat = 0;
            }
            else
            {
                dVat = FnPrice.CalcVatIncluding(dNewTotal);
                dAmount = dNewTotal - dVat;
            }

            _dtRow["sup_amt"] = dAmount;
            _dtRow["vat"] = dVat;

            Total_Sum();
            return true;
        }

        /// <summary>
        /// A changed spec looks up a product by name and spec. When the lookup gives a different
        /// product code, that product's details are loaded into the row. A result of 1 or the row's
        /// current code leaves the row as it is.
        /// </summary>
        private bool CellValueChanged_Norm(DataRow _dtRow, int _listindex)
        {
            // An empty or blank spec changes nothing.
            if (String.IsNullOrWhiteSpace(_dtRow["pnorm"].ToString())) return true;

            // Looks up a product code by name and spec.
            int pCode = ProductTable.GetPCodeByName(_dtRow["pname"].ToString(), _dtRow["pnorm"].ToString(), GVar.Db);
            if (pCode == 1 || pCode == (int)_dtRow["pcode"])
            {
                return true;
            }

            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The search window is created only to get its select statement, and it is closed
                // again without being shown.
                ProductDalvazoFindWindow wnd = new ProductDalvazoFindWindow(
                    new ProductDalvazoFindWindow.Params(string.Empty)
                    {
                        Ccode = fbCustomer.GetCodeToInt(0),
                        BizMode = m_bizMode,
                        Ocode = (int)m_dtRowMst["ocode"],
                        Scode = GVar.LoginUser.StoreHouseCode,
                    }
                );

                string strCommand = wnd.GetSqlSelect();
                wnd.Close();

                // The product code from the lookup is added as the filter on the select statement
                // that belongs to the product search window in use.
                strCommand += String.Format(" WHERE a.code = '{0}'"
                    , pCode
                );
                // When no product is found the row is null, and the line is left as it is.
                m_prodFindedRow = GVar.Db.GetDataRow(strCommand);
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow wnd = new ProductFindWindow(
                    new ProductFindWindow.Params(string.Empty)
                    {
                        Ccode = fbCustomer.GetCodeToInt(0),
                        BizMode = m_bizMode,
                        Ocode = (int)m_dtRowMst["ocode"],
                        Scode = GVar.LoginUser.StoreHouseCode,
                    }
                );

                string strCommand = wnd.GetSqlSelect();
                wnd.Close();

                strCommand += String.Format(" WHERE a.code = '{0}'"
                    , pCode
                );
                m_prodFindedRow = GVar.Db.GetDataRow(strCommand);
            }

            else
            {
                ProductInformalFindWindow wnd = new ProductInformalFindWindow(
                    new ProductInformalFindWindow.Params(string.Empty)
                    {
                        Ccode = fbCustomer.GetCodeToInt(0),
                        BizMode = m_bizMode,
                        Ocode = (int)m_dtRowMst["ocode"],
                        Scode = GVar.LoginUser.StoreHouseCode,
                    }
                );

                string strCommand = wnd.GetSqlSelect();
                wnd.Close();

                strCommand += String.Format(" WHERE a.code = '{0}'"
                    , pCode
                );
                m_prodFindedRow = GVar.Db.GetDataRow(strCommand);
            }




            if (m_prodFindedRow != null)
            {
                // The product is written straight into the row, not through the editor. A saved
                // row keeps its quantity.
                InputProduct(_listindex, m_prodFindedRow, false);
            }
            else
            {
                return true;
            }
            return true;
        }

        private void Total_Sum()
        {
            double dt_sum_Amount = 0;
            double dt_sum_Vat = 0;

            // Every row is summed, including the blank input row with its zero amounts.
            foreach (DataRow dr in m_dtTableDet.Rows)
            {
                dt_sum_Amount += (double)dr["sup_amt"];
                dt_sum_Vat += (double)dr["vat"];
            }
            // The totals are written with default number formatting.
            this.txtTotalSup_amt.Text = dt_sum_Amount.ToString();
            this.txtTotalVat.Text = dt_sum_Vat.ToString();
            this.txtTotal.Text = (dt_sum_Amount + dt_sum_Vat).ToString();
        }

        /// <summary>
        /// Suggests the next serial, book and issue numbers for the office and the year of the
        /// write date. The book number starts at 001 when none exists.
        /// </summary>
        private void SetStartSerial()
        {
            // Filter for the selected office and the year of the write date: writedate must start
            // with the four-digit year.
            string strFilter = " ocode = " + cmbOfficeCategory.SelectedValue?.ToString();
            strFilter += " and writedate like '" + string.Format("{0:yyyy}", dtpWriteDate.DateTime) + "%'";

            // Next free serial number, six digits wide.
            this.txtTaxSn.Text = m_dbObject.GetNextCode(strFilter, "taxsn", 6).ToString();

            // Highest book number used in that office and year; 0 means none exists yet.
            string strBookId = m_dbObject.GetMaxCode(strFilter, "bookno1", 3).ToString();

            if (Int32.Parse(strBookId) == 0)
            {
                this.txtBookNo.Text = "001";
            }
            else
            {
                this.txtBookNo.Text = strBookId;
            }

            // The book number in the filter is converted to an integer so leading zeros do not
            // take part in the comparison. For example, "007" becomes 7.
            strFilter += " and bookno1 = " + Int32.Parse(this.txtBookNo.Text).ToString(); // 문자열 맨 앞에 0 제거


            // Next issue number inside that book.
            string strbookno2 = m_dbObject.GetNextCode(strFilter, "bookno2", 3).ToString();
            // An issue number with more than three digits means the book is full. The book number
            // goes up by one and the issue number starts again at 001, so 007/1000 becomes
            // 008/001.
            if (strbookno2.Length > 3)
            {
                txtBookNo.Text = (Int32.Parse(this.txtBookNo.Text) + 1).ToString().PadLeft(3, '0');
                strbookno2 = "001";
            }
            this.txtIsueNo.Text = strbookno2;
        }

        private void rdoBill_General_Click(object sender, RoutedEventArgs e)
        {
            // Both bill type buttons run the same code. The stored value depends only on whether
            // the general button is checked.
            if (m_bizMode == BizMode.BUY)
            {
                m_helper.SaveSettingRadioButton(customerSend, "임의계산서_청구영수_buy");
            }
            else
            {
                m_helper.SaveSettingRadioButton(customerSend, "임의계산서_청구영수_sale");
            }
            // The bill type is always saved as a PC setting. The database is only written for a
            // saved invoice.
            if (MasterIndex != -1 && !m_isRefreshMaster)
            {
                // The general bill gives 0, and the other button gives 1.
                int recved_yn = 0;
                if (this.rdoBill_General.IsChecked == true)
                {
                    recved_yn = 0;
                }
                else
                {
                    recved_yn = 1;
                }
                // An unchanged value is not written.
                if (!TableBase.ChangedAssign(m_dtRowMst, "recved_yn", recved_yn))
                {
                    return;
                }
                UpdateMaster("recved_yn");
            }
        }

        private void rdoBill_Random_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as rdoBill_General_Click.
            if (m_bizMode == BizMode.BUY)
            {
                m_helper.SaveSettingRadioButton(customerSend, "임의계산서_청구영수_buy");
            }
            else
            {
                m_helper.SaveSettingRadioButton(customerSend, "임의계산서_청구영수_sale");
            }
            if (MasterIndex != -1 && !m_isRefreshMaster)
            {
                int recved_yn = 0;
                if (this.rdoBill_General.IsChecked == true)
                {
                    recved_yn = 0;
                }
                else
                {
                    recved_yn = 1;
                }
                if (!TableBase.ChangedAssign(m_dtRowMst, "recved_yn", recved_yn))
                {
                    return;
                }
                UpdateMaster("recved_yn");
            }
        }

        private void chkCard_Click(object sender, RoutedEventArgs e)
        {
            // Card and cash receipt exclude each other, so checking card clears cash.
            if (this.chkCard.IsChecked == true)
            {
                chkCash.IsChecked = false;
            }
            if (MasterIndex != -1 && !m_isRefreshMaster)
            {
                // The value reflects only the card box: 1 when it is checked, 0 when it is not.
                // Example: with cash set to 2, checking card clears cash and writes 1.
                int card_yn = 0;
                if (this.chkCard.IsChecked == true)
                {
                    card_yn = 1;
                }
                else
                {
                    card_yn = 0;
                }
                if (!TableBase.ChangedAssign(m_dtRowMst, "card_yn", card_yn))
                {
                    return;
                }
                UpdateMaster("card_yn");
            }
        }

        private void chkCash_Click(object sender, RoutedEventArgs e)
        {
            // Checking cash clears card.
            if (this.chkCash.IsChecked == true)
            {
                chkCard.IsChecked = false;
            }
            if (MasterIndex != -1 && !m_isRefreshMaster)
            {
                // 2 when checked, 0 when unchecked.
                int card_yn = 0;
                if (this.chkCash.IsChecked == true)
                {
                    card_yn = 2;
                }
                else
                {
                    card_yn = 0;
                }
                if (!TableBase.ChangedAssign(m_dtRowMst, "card_yn", card_yn))
                {
                    return;
                }
                UpdateMaster("card_yn");
            }
        }
        private void chkEtax_Click(object sender, RoutedEventArgs e)
        {
            // Only a saved invoice is updated here. A new invoice takes the box state in
            // AssignMasterData.
            if (MasterIndex != -1 && !m_isRefreshMaster)
            {
                // Checked writes the fixed approval number string, and unchecked writes an empty
                // string. RefreshMaster checks the box for any non-empty value.
                string etax_appv_no = "";
                if (this.chkEtax.IsChecked == true)
                {
                    etax_appv_no = "0000000000";
                }
                else
                {
                    etax_appv_no = "";
                }
                if (!TableBase.ChangedAssign(m_dtRowMst, "etax_appv_no", etax_appv_no))
                {
                    return;
                }
                UpdateMaster("etax_appv_no");

            }
        }
        /// <summary>
        /// Computes the supply amount and VAT of a line from qty × price. The old quantity and
        /// price arguments are not read here. When the price is 0, the supply amount stands in as
        /// the unit price.
        /// </summary>
        private void CalcVat(double _dOldQty, double _dOldPrice, DataRow _nRow, out double _dAmount, out double _dVat)
        {
            double dQty = 0;
            double dPrice = 0;
            double dAmount = 0;
            double dVat = 0;


            int VatType = 1;

            // The row's current quantity and price.
            dQty = (double)_nRow["qty"];
            dPrice = (double)_nRow["price"];
            if (dQty == 0)
            {
                dQty = 0;
            }
            if (dPrice == 0) // 단가가 0이면 공급가액을 단가로 사용
            {
                // Example: qty 1, price 0 and supply 3,000 use 3,000 as the unit price, so with no
                // VAT the supply stays 3,000.
                dPrice = (double)_nRow["sup_amt"];
            }
            dAmount = (double)_nRow["sup_amt"];

            // Tax type index 0 and 2 give no VAT. Index 1 with "VAT included" splits the gross
            // amount; with "VAT separate" the VAT is added on top of the net amount.
            if (this.cmbVattype.SelectedIndex == 0)
            {
                VatType = 2;
            }
            else if (this.cmbVattype.SelectedIndex == 1)
            {
                if (this.rdoVat_Tax.IsChecked == true)
                {
                    VatType = 1;
                }
                else
                {
                    VatType = 0;
                }
            }
            else if (this.cmbVattype.SelectedIndex == 2)
            {
                VatType = 2;
            }

            // Example: qty 2 and price 5,500 with VAT included give a gross of 11,000. CalcSupply
            // gives the supply part, and the VAT is the remainder, so supply plus VAT always
            // equals the gross.
            double dTmpAmt = dQty * dPrice;
            // With VAT separate, the product is the supply amount and the VAT is computed from it.
            if (VatType == 0)
            {
                dAmount = dTmpAmt;
                dVat = FnPrice.CalcVatExcluding(dAmount);
            }
            else if (VatType == 1)
            {
                dAmount = FnPrice.CalcSupply(dTmpAmt);
                dVat = dTmpAmt - dAmount;
            }
            else
            {
                // With no VAT, the product is the supply amount.
                dAmount = dTmpAmt;
                dVat = 0;
            }

            _dAmount = dAmount; // 공급가액
            _dVat = dVat; // 부가세
        }

        private DataRow AddNewRow(int _insertPos = -1)
        {
            // -1 is the default position; any other value inserts the row at that list index.
            DataRow nRow = m_dbDet.GetNewRow(m_dtTableDet, _insertPos);

            // New rows start with zero amounts, so Total_Sum and CalcVat can read them as numbers.
            nRow["midx"] = MasterIndex;
            nRow["unit"] = DBNull.Value;
            nRow["qty"] = 0;
            nRow["price"] = 0;
            nRow["sup_amt"] = 0;
            nRow["vat"] = 0;
            nRow["total"] = 0;

            nRow["data_creator"] = GVar.LoginUser.UserCode;
            nRow["data_updater"] = GVar.LoginUser.UserCode;

            // The first row takes the write date as its deal date. A row appended at the end
            // copies the row before it, and an inserted row copies the row after it: a row
            // inserted at index 2 takes the date of the row now at index 3.
            if (m_dtTableDet.Rows.Count <= 1)
            {
                nRow["dealdate"] = this.dtpWriteDate.DateTime;
            }
            else
            {
                DataRow refRow;
                int refIdx = m_dtTableDet.Rows.IndexOf(nRow);
                if (refIdx == m_dtTableDet.Rows.Count - 1)
                {
                    refRow = m_dtTableDet.Rows[m_dtTableDet.Rows.Count - 2];
                }
                else
                {
                    refRow = m_dtTableDet.Rows[refIdx + 1];
                }

                nRow["dealdate"] = refRow["dealdate"];
            }

            return nRow;
        }
        #region 매입(매출)유형 - 과세, 면세, 영세

        /// <summary>
        /// A change of tax type asks for confirmation when lines exist, and then recalculates every
        /// saved line. When the answer is No, the old selection is put back with the handler
        /// unhooked, so this handler does not run again.
        /// </summary>
        private void cmbVattype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events without both an old and a new item, such as the first set or a
            // clear, are ignored.
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0) return;

            // Without a customer, the change is not handled any further.
            if (this.fbCustomer.Code == string.Empty)
            {
                return;
            }

            // With no lines yet, only the VAT panel and the kept settings are updated, and no
            // prompt appears.
            if (m_dtTableDet.Rows.Count <= 1)
            {
                if (this.cmbVattype.SelectedIndex == 1)
                {
                    dcp_tax.IsEnabled = true;
                    dcp_tax.Visibility = Visibility.Visible;
                }
                else
                {
                    dcp_tax.IsEnabled = false;
                    dcp_tax.Visibility = Visibility.Collapsed;
                }

                if (m_cfgForm.GetValue("임의계산서_세액구분최근값유지_" + m_bizMode.ToString(), false.ToString()) == true.ToString())
                {
                    // The tax type and VAT choice are kept only when the keep-last option is on.
                    // "0" means VAT included.
                    m_cfgForm.SetValue("임의계산서_세액구분_" + m_bizMode.ToString(), this.cmbVattype.SelectedIndex.ToString());
                    m_cfgForm.SetValue("임의계산서_부가세포함여부_" + m_bizMode.ToString(), this.rdoVat_Tax.IsChecked == true ? "0" : "1");
                }

                return;
            }

            // The prompt names the newly chosen item.
            if (MsgBox.ShowYesNo(String.Format(Properties.Resources.Str04068 + "\n\n" + Properties.Resources.Str06251, ((ComboBoxItem)e.AddedItems[0]).Content.ToString()), Properties.Resources.Str04067) == MessageBoxResult.No)
            {
                this.cmbVattype.SelectionChanged -= cmbVattype_SelectionChanged;
                this.cmbVattype.SelectedItem = e.RemovedItems[0];
                this.cmbVattype.SelectionChanged += cmbVattype_SelectionChanged;
                return;

            }

            // After Yes, the VAT panel follows the new index.
            if (this.cmbVattype.SelectedIndex == 1)
            {
                dcp_tax.IsEnabled = true;
                dcp_tax.Visibility = Visibility.Visible;
            }
            else
            {
                dcp_tax.IsEnabled = false;
                dcp_tax.Visibility = Visibility.Collapsed;
            }

            if (m_cfgForm.GetValue("임의계산서_세액구분최근값유지_" + m_bizMode.ToString(), false.ToString()) == true.ToString())
            {
                m_cfgForm.SetValue("임의계산서_세액구분_" + m_bizMode.ToString(), this.cmbVattype.SelectedIndex.ToString());
                m_cfgForm.SetValue("임의계산서_부가세포함여부_" + m_bizMode.ToString(), this.rdoVat_Tax.IsChecked == true ? "0" : "1");
            }

            if (m_dtTableDet.Rows.Count <= 1)
            {
                return;
            }

            // After the prompt, a closed invoice or a missing input right leaves the lines
            // unchanged.
            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return;
            }

            if (!GVar.Auth.CheckAuth(GetType().Name, m_bizMode.ToString(),
                AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            // For a saved invoice, the combo index is written to tax_type; the local variable
            // holds 0, 1 or 2.
            if (MasterIndex != -1 && !m_isRefreshMaster)
            {
                int immd_vattype = 0;
                if (this.cmbVattype.SelectedIndex == 0)
                {
                    immd_vattype = 0;
                }
                else if (this.cmbVattype.SelectedIndex == 1)
                {
                    immd_vattype = 1;
                }
                else if (this.cmbVattype.SelectedIndex == 2)
                {
                    immd_vattype = 2;
                }
                if (TableBase.ChangedAssign(m_dtRowMst, "tax_type", immd_vattype))
                {
                    UpdateMaster("tax_type");
                }
            }

            // The wait cursor covers the recalculation of all lines.
            this.Cursor = Cursors.Wait;

            DataUpdate();

            this.Cursor = Cursors.Arrow;
            this.dataGrid1.View.Focus();

        }

        /// <summary>
        /// Recalculates and saves every line except the trailing blank row. It goes through the
        /// qty/price path so the amounts follow the current tax type.
        /// </summary>
        private void DataUpdate()
        {
            // Progress counts every row except the trailing blank row.
            double totalCount = m_dtTableDet.Rows.Count - 1;
            ProgressDialog dlg = new ProgressDialog();

            dlg.Show(this.Owner, Properties.Resources.Str06247, totalCount);

            for (int i = 0; i < m_dtTableDet.Rows.Count - 1; i++)
            {
                DataRow dr = m_dtTableDet.Rows[i];

                // Each line is recalculated from its own current quantity and price, stored in
                // m_dOldQty and m_dOldPrice.
                if (!UpdateDetail(dr, "price", i))
                {
                    // A failed update rejects that row's changes, and the loop moves on to the
                    // next row.
                    dr.RejectChanges();
                }
                dlg.Increase();
            }

            dlg.Close();

            // data_updated on the master is refreshed once for the whole run.
            if (!m_isNewMaster)
            {
                UpdateMaster("data_updated");
            }
        }

        #endregion

        /// <summary>
        /// The VAT cell cannot be edited for tax type index 0 or for index 3.
        /// </summary>
        private void tableView1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Only the VAT column is checked.
            if (e.Column == vat)
            {
                bool changecheck = false;

                if (this.cmbVattype.SelectedIndex == 3 || this.cmbVattype.SelectedIndex == 0)
                {
                    changecheck = true;
                }

                if (changecheck)
                {
                    e.Cancel = true;
                    // The message tells the user why the cell cannot be edited.
                    FloatMsg.Show(Properties.Resources.Str04084, false, 1000);
                    return;
                }
            }
        }

        /// <summary>
        /// After Enter, columns that cannot be edited are skipped and the editor opens on the next
        /// cell.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Events raised before the control is initialised are ignored.
            if (IsInitialized == false) return;

            // Only moves caused by Enter are handled; moves made without Enter are left alone.
            if (!Keyboard.IsKeyDown(Key.Return)
                && !this.dataGrid1.IsEnterKeyPressed
            )
            {
                return;
            }

            // A column that is not a tab stop is passed with one MoveNextCell, and the editor then
            // opens on the current cell.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                this.tableView1.MoveNextCell();
            }
            this.tableView1.ShowEditor(true);
        }

        private bool IsTabStopColumn(string _fieldName)
        {
            bool isTabStop = true;
            // A field name with no column is not a tab stop.
            if (this.dataGrid1.Columns[_fieldName] == null)
            {
                return false;
            }

            // A column whose AllowEditing is set to False is skipped.
            if ((DefaultBoolean)this.dataGrid1.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DefaultBoolean.False)
            {
                isTabStop = false;
            }


            // The VAT column follows the same index rule as tableView1_ShowingEditor.
            if (_fieldName == "vat")
            {
                if (this.cmbVattype.SelectedIndex == 3 || this.cmbVattype.SelectedIndex == 0)
                {
                    isTabStop = false;
                }
            }

            return isTabStop;
        }


        /// <summary>
        /// Both VAT radio buttons go through VatChange.
        /// </summary>
        private void rdoVat_Tax_Click(object sender, RoutedEventArgs e)
        {
            VatChange();
        }

        private void rdoVat_Free_Click(object sender, RoutedEventArgs e)
        {
            VatChange();
        }

        /// <summary>
        /// Switching between VAT included and separate saves the choice when the keep-last-value
        /// option is on, and recalculates all lines after confirmation.
        /// </summary>
        private void VatChange()
        {
            string strText = string.Empty;
            // The confirmation text names the chosen VAT mode.
            if (this.rdoVat_Tax.IsChecked == true)
            {
                strText = Properties.Resources.Str00042;
            }
            else
            {
                strText = Properties.Resources.Str00043;
            }


            // The choice is kept before any other check, even when no customer or line exists yet.
            if (m_cfgForm.GetValue("임의계산서_세액구분최근값유지_" + m_bizMode, false.ToString()) == true.ToString())
            {
                m_cfgForm.SetValue("임의계산서_부가세포함여부_" + m_bizMode, this.rdoVat_Tax.IsChecked == true ? "0" : "1");
                m_cfgForm.SetValue("임의계산서_세액구분_" + m_bizMode, this.cmbVattype.SelectedIndex.ToString());
            }

            if (this.fbCustomer.Code == string.Empty)
            {
                return;
            }

            if (m_dtTableDet.Rows.Count <= 1)
            {
                return;
            }
            // The lines are only recalculated after Yes.
            if (MsgBox.ShowYesNo(String.Format(Properties.Resources.Str06252, strText), Properties.Resources.Str06248) == MessageBoxResult.No)
            {
                return;
            }

            if (m_dtTableDet.Rows.Count <= 1)
            {
                return;
            }

            // A closed invoice or a user without the input right keeps the lines unchanged.
            if (m_isClosedData)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DATA_CLOSED);
                return;
            }

            if (!GVar.Auth.CheckAuth(GetType().Name, m_bizMode.ToString(),
                AuthorityType.INPUT, false, true, true))
            {
                return;
            }

            this.Cursor = Cursors.Wait;

            // The lines are recalculated first, and only then is immd_vattype saved for a saved
            // invoice: 2 for separate, 1 for included.
            DataUpdate();

            if (MasterIndex != -1 && !m_isRefreshMaster)
            {
                int immd_vattype = 0;
                if (this.rdoVat_Free.IsChecked == true)
                {
                    immd_vattype = 2;
                }
                else if (this.rdoVat_Tax.IsChecked == true)
                {
                    immd_vattype = 1;
                }

                if (TableBase.ChangedAssign(m_dtRowMst, "immd_vattype", immd_vattype))
                {
                    UpdateMaster("immd_vattype");
                }
            }
            this.Cursor = Cursors.Arrow;
            this.dataGrid1.View.Focus();
        }

        private void chkBaseDate_Click(object sender, RoutedEventArgs e)
        {
            // Stored as "True" or "False", which InitControls compares with false.ToString().
            GVar.ConfigPC.SetValue("임의세금계산서_작성일자임의지정", this.chkBaseDate.IsChecked.ToString());
            if (this.chkBaseDate.IsChecked == true)
            {
                this.dtpBaseDate.IsEnabled = true;
            }
            else
            {
                this.dtpBaseDate.IsEnabled = false;
            }
        }

        private void dtpBaseDate_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // A cleared date is not saved.
            if (this.dtpBaseDate.EditValue == null) return;

            // InitControls parses the saved string back with Convert.ToDateTime.
            GVar.ConfigPC.SetValue("임의세금계산서_작성일자", this.dtpBaseDate.EditValue.ToString());
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            DataCopy();
        }

        /// <summary>
        /// Copies the selected lines, or all lines when none are selected or only the blank row is
        /// selected, into a new invoice through the copy dialog. Blank rows are removed first.
        /// </summary>
        private bool DataCopy()
        {
            // DeleteAllEmptyRows runs on the table before the count is checked.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);

            // Without a saved invoice and at least one real line, there is nothing to copy.
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_COPY_SELECT);
                return false;
            }

            bool isSelectedAll = false;
            // Grid handle of the last table row, which is kept out of the copy.
            int maxrowhandle = this.dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                this.dataGrid1.SelectAll();
                isSelectedAll = true;
            }
            else if (this.dataGrid1.SelectedItems.Count == 1 && this.dataGrid1.GetSelectedRowHandles()[0] == maxrowhandle)
            {
                this.dataGrid1.SelectAll();
                isSelectedAll = true;
            }
            this.dataGrid1.UnselectItem(maxrowhandle);

            string messageText = String.Format(
                Properties.Resources.Str04025
                , Properties.Resources.MSG_COPY_YN
                , this.dataGrid1.SelectedItems.Count
            );

            // On No, a select-all done here is undone.
            if (MsgBox.ShowYesNo(messageText, Properties.Resources.Str00014) == MessageBoxResult.No)
            {
                if (isSelectedAll) this.dataGrid1.UnselectAll();
                return false;
            }

            DataTable dtCopyTable;
            // When every real row is selected, the whole table is copied and its last row, the
            // blank one, is dropped.
            if (this.dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count - 1)
            {
                dtCopyTable = m_dtTableDet.Copy();
                dtCopyTable.Rows.RemoveAt(dtCopyTable.Rows.Count - 1);
            }
            else
            {
                // For a partial selection, each selected row is found by its key and imported into
                // an empty clone of the table.
                dtCopyTable = m_dtTableDet.Clone();
                foreach (DataRowView drv in this.dataGrid1.SelectedItems)
                {
                    dtCopyTable.ImportRow(m_dtTableDet.Rows.Find(drv[m_dbDet.KeyField2]));
                }
            }

            // The dialog receives the master row, the copied lines, the mode and the customer
            // text, and it reports the index of the new master.
            var calcDialog = new SaleImmdTaxCopyDialog(m_dtRowMst, dtCopyTable, m_bizMode, this.fbCustomer.Text);
            calcDialog.Owner = this.Owner;
            if (calcDialog.ShowDialog() != true)
            {
                return false;
            }

            int newidx = calcDialog.NewMasterIndex;

            // A positive index and a Yes answer load the new invoice through RefreshDataTable,
            // which clears the current one first.
            if (newidx > 0 && MsgBox.ShowYesNo(Properties.Resources.Str04078, Properties.Resources.Str04085, true) == MessageBoxResult.Yes)
            {
                RefreshDataTable(newidx);
            }
            return true;

        }

        private void chkSaveWriteDate_Click(object sender, RoutedEventArgs e)
        {
            // The keep-write-date state is saved, so that Window_Loaded can restore it.
            m_helper.SaveSettingCheckBox(chkSaveWriteDate, "chkSaveWriteDate");
        }

        /// <summary>
        /// For a taxable invoice (index 1) a VAT of 0 is refused and the cell is left as it was.
        /// </summary>
        private void vat_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Only index 1 requires a VAT amount.
            if (this.cmbVattype.SelectedIndex == 1)
            {
                // The edited value is read as a number through its string form.
                double _vat = Convert.ToDouble(e.Value.ToString());

                if (_vat == 0)
                {
                    MessageBox.Show(Properties.Resources.Str10187);
                    // The editor closes without keeping the 0, and after Enter the focus stays on
                    // this cell.
                    this.dataGrid1.View.HideEditor();
                    if (this.dataGrid1.IsEnterKeyPressed)
                    {
                        this.dataGrid1.StayCurrentCell(e);
                    }
                }
            }

        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The options window works on the same form config object that holds the keep-last
            // settings this screen reads.
            SaleImmdTaxOptionWindow saleImmdTaxOptionWindow = new SaleImmdTaxOptionWindow(m_cfgForm,this.m_bizMode);
            saleImmdTaxOptionWindow.Owner = this.Owner;
            saleImmdTaxOptionWindow.ShowDialog();
        }
    }
}
