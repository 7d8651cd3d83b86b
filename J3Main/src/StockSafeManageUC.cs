/*
 * A WPF MDI child window that shows product stock against safe or appropriate holding levels, with
 * filters for office, storehouse, category, maker, period and buy-side customer. The constructor
 * loads the per-user form configuration and derives the grid and find-setup configurations from
 * its ID. Loaded runs InitControls, which fills the filter combo boxes, restores saved choices and
 * shows or hides controls by add-on and authority. ContentRendered then applies view and input
 * authority to the grid and counts products. Queries from the button, F5 or the search box all go
 * through btnQuery to RefreshSheet(false), and Closing saves the expander state, the common form
 * settings and the grid layout.
 */
using System.Windows.Controls;
using MjWpfForms;
using System.Windows;
using System;
using System.Windows.Forms;
using J3Main.UserControls;
using System.Collections.Generic;
using System.Data;
using MjLib;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfControls;
using DevExpress.Xpf.Grid;

using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// StockSafeManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class StockSafeManageUC : MdiChildCommon
    {
        J3Main.DbObject.StockCheckTable m_dbObject;

        private DataTable m_dtTable;
        private DataTable m_dtTableStockUp;
        private DataTable m_dtTable_Ord;

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Set in ContentRendered to the number of product_m rows whose code is greater than zero.
        /// </summary>
        int m_countAll;
        private FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// Becomes true only when the AddonAllalor add-on is on and the saved chkBetaYn value is
        /// "True". It turns on the year and sale-type filters, the growth-rate dock and
        /// SetYearGrid.
        /// </summary>
        private Boolean m_bAllalor_2022 = false;
        private Boolean m_bViewAllStore = false;    //전사조회
        private Boolean m_bPrintExistsOutQty = false;   //배분수량출력
        private Boolean m_bViewGroupBy = false;
        private SaleOrderToBuyOrderDialog.BuyOrderMaster buyOrdMast;

        /// <summary>
        /// Field initializers run before the constructor body, so both buy-mode tables exist before
        /// InitializeComponent is called.
        /// </summary>
        TableBase dbMst = new J3Main.DbObject.SaleOrderMstTable(GVar.Db, BizMode.BUY);
        TableBase dbDet = new J3Main.DbObject.SaleOrderDetTable(GVar.Db, BizMode.BUY, BelnenorMakeType.BASIC);

        public StockSafeManageUC()
        {
            InitializeComponent();
            if (GVar.ConfigDB.AddonAllalor)
                Title = "적정 재고 보유 현황";

            // Built once on the shared GVar.Db connection.
            m_dbObject = new J3Main.DbObject.StockCheckTable(GVar.Db);

            // m_cfgForm must be loaded first, because the grid config and the find-setup config
            // below are keyed by its GetID(), the latter with "_FindSetup" appended.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
            }

            // Users without buy-price authority never see the buyprice or price2 columns, and a
            // floating message tells them so.
            if (!GVar.Auth.IsShowBuyPrice)
            {
                dataGrid1.SetColumnHidden("buyprice", true);
                dataGrid1.SetColumnHidden("price2", true);
                FloatMsg.Show(Properties.Resources.Str04213, this, false, 1000);
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Without view authority the window closes and returns at once, so the product count
            // below is skipped.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true)) { this.Close(); return; }
            // Without input authority, out_qty and buyprice become read-only and take cur_qty's
            // cell style, so they look like the other non-editable columns.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true))
            {
                this.dataGrid1.Columns[ "out_qty" ].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns[ "buyprice" ].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["out_qty"].CellStyle = this.dataGrid1.Columns["cur_qty"].CellStyle;
                this.dataGrid1.Columns["buyprice"].CellStyle = this.dataGrid1.Columns["cur_qty"].CellStyle;
            }

            m_countAll = GVar.Db.GetRowCount("product_m", "code > 0");
        }

        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // The find-setup window is a separate window, so it is closed here with this one.
            m_FindSetupWindow.Close();

            // Stored as the "True"/"False" text of bool.ToString, the same form InitControls
            // compares against. It is written only when it differs from the saved value.
            if (expander1.IsExpanded.ToString() != m_cfgForm.GetValue("expander1.IsExpanded", "False"))
            {
                m_cfgForm.SetValue("expander1.IsExpanded", expander1.IsExpanded.ToString());
            }

            ClosingCommon(m_cfgForm);
            // Saved after ClosingCommon has handled the shared form settings.
            this.dataGrid1.MjSaveLayout();

        }

        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Each function key acts only when no modifier is held. PerformClick runs the same
            // click handler as the mouse, so permission checks inside those handlers still apply.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(this.btnQuery);
                    break;
                case Key.F6:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(this.btnPrint2);
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(this.btnPrint);
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(this.btnExcel);
                    break;
            }
        }

        /// <summary>
        ///인쇄
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the separate "(GV)PrintYn" authority. Without it the user gets an
            // information box and nothing is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header shows the selected period as "start ~ end" from both dates of dtpDuDate,
            // in short date format.
            printContent.Header.CenterText = Properties.Resources.Str04974 + " " + dtpDuDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDuDate.SelectedDate2.ToShortDateString() + ")";
            printContent.IsLandscape = true;

            this.dataGrid1.PrintDialog(printContent, false, null, true);
        }

        /// <summary>
        ///엑셀(W)
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet(false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The search box, F5 and the query button all end in the same RefreshSheet(false) call.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(this.btnQuery);
        }

        #region Control 초기화
        /// <summary>
        /// Returns false only when LoadedCommon fails. Otherwise it runs every setup step and
        /// returns true, and the caller closes the window on false.
        /// </summary>
        bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                // The flag is saved as bool text, so only the exact string "True" turns on the
                // 2022 mode. A missing value defaults to "False".
                if (m_cfgForm.GetValue("chkBetaYn", false.ToString()) == true.ToString())
                {
                    chkBetaYn.IsChecked = true;
                    m_bAllalor_2022 = true;
                }
                else
                {
                    chkBetaYn.IsChecked = false;
                    m_bAllalor_2022 = false;
                }
            }
            // Checking the addon again is needed because m_bAllalor_2022 only changes inside the
            // block above, and that block only runs when the addon is on. Without the addon the
            // flag keeps its false default.
            if (GVar.ConfigDB.AddonAllalor && m_bAllalor_2022)
            {
                dck_YearAllalor.Visibility = Visibility.Visible;
                dck_SaleTypeAllalor.Visibility = Visibility.Visible;
                List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();
                items.Add(new KeyValuePair<string, string>("0", "[선택]"));
                items.Add(new KeyValuePair<string, string>("1", "1년"));
                items.Add(new KeyValuePair<string, string>("2", "2년"));
                items.Add(new KeyValuePair<string, string>("3", "3년"));
                cmbYearAllalor.ItemsSource = items;
                // The saved index defaults to "0", the "[선택]" entry. int.Parse throws on a
                // non-numeric saved value, and an index outside 0–3 does not match any of the four
                // items.
                cmbYearAllalor.SelectedIndex = int.Parse(m_cfgForm.GetValue("적정보유량_년도구분","0"));

                List<KeyValuePair<string, string>> items2 = new List<KeyValuePair<string, string>>();
                items2.Add(new KeyValuePair<string, string>("0", "[전체]"));
                items2.Add(new KeyValuePair<string, string>("1", "수출"));
                items2.Add(new KeyValuePair<string, string>("2", "국내"));
                cmbSaleTypeAllalor.ItemsSource = items2;
                cmbSaleTypeAllalor.SelectedIndex = 0;
            }

            // With the offices add-on, the office list is built with argument 1 instead of 0. Both
            // lists get an ALL item on top, and the login user's office is preselected.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);


            //사무실 조회 권한 처리
            if (!GVar.LoginUser.IsAdmin && (J3Main.DbObject.OfficesTable.GetCountAll(GVar.Db, false) > 1) && !GVar.Auth.AllOfficeStockView)
            {
                // A non-admin user without all-office stock authority, in a database with more
                // than one office, has the office combo locked to their own office. The
                // explanation prompt repeats on each open until the user answers Yes, which stores
                // "False" in the PC setting.
                if (bool.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", true.ToString()))
                    && MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName), Properties.Resources.Str04901) == MessageBoxResult.Yes)
                {
                    GVar.ConfigPC.SetValue("재고조회 권한설명", false.ToString());
                }
                cmbOffice.IsEnabled = false;
            }

            FillComboBoxUtil.Fill(cmbProductCategory, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL, null);
            // Storehouses are limited to the login user's office, and the user's own storehouse is
            // preselected.
            FillComboBoxUtil.Fill(cmbStoreHouses, J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

            // The keys "0"–"3" are the values behind the labels, and index 0 is the default on
            // every open, unlike the category groups below, which restore their last choice.
            List<KeyValuePair<string, string>> cmbItems = new List<KeyValuePair<string, string>>();
            cmbItems.Add(new KeyValuePair<string, string>("0", Properties.Resources.Str04979));
            cmbItems.Add(new KeyValuePair<string, string>("1", Properties.Resources.Str04981));
            cmbItems.Add(new KeyValuePair<string, string>("2", Properties.Resources.Str04976));
            cmbItems.Add(new KeyValuePair<string, string>("3", Properties.Resources.Str04980));
            cmbAssort.ItemsSource = cmbItems;
            cmbAssort.SelectedIndex = 0;

            List<KeyValuePair<string, string>> cmbItems2 = new List<KeyValuePair<string, string>>();
            cmbItems2.Add(new KeyValuePair<string, string>("0", Properties.Resources.Str04977));
            cmbItems2.Add(new KeyValuePair<string, string>("1", Properties.Resources.Str04975));
            cmbAssort2.ItemsSource = cmbItems2;
            cmbAssort2.SelectedIndex = 0;

            List<KeyValuePair<string, string>> cmbItems3 = new List<KeyValuePair<string, string>>();
            cmbItems3.Add(new KeyValuePair<string, string>("0", Properties.Resources.Str04978));
            cmbItems3.Add(new KeyValuePair<string, string>("1", Properties.Resources.Str01449));
            out_assort.ItemsSource = cmbItems3;
            out_assort.SelectedIndex = 0;

            // The buy-order export button exists only with the auto buy-order add-on.
            if (!GVar.ConfigDB.AddonAutoBuyOrder)
                btnExportToBuyOrder.Visibility = Visibility.Collapsed;


            // Both category groups restore their last saved selection. The default "-1" selects no
            // saved group.
            FillComboBoxUtil.Fill(cmbProductCategory2, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("적정보유량미달현황_상품그룹1", "-1"));
            FillComboBoxUtil.Fill(cmbProductCategory3, DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("적정보유량미달현황_상품그룹2", "-1"));

            InitSpread();
            InitFormConfig();

            // Moves the period start back to the first of its month, for example day 17 gives
            // AddDays(1 - 17) = AddDays(-16), which is day 1.
            dtpStockZero.DateTime = DateTime.Now;
            dtpDuDate.SelectedDate1 = dtpDuDate.SelectedDate1.AddDays(1 - dtpDuDate.SelectedDate1.Day);

            // The "코파스상품검색창호출" setting takes priority over the "상품검색창약식호출" setting. All three
            // product finders get the same flags: multi-select on, box, set and multi-quantity
            // views off, and stock-report mode on.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())))
            {
                fbProduct.Parms =
                    new ProductDalvazoFindWindow.Params("")
                    {
                        IsShowBoxData = false,
                        IsShowSetData = false,
                        IsAllowMultiSelect = true,
                        IsMultiQtyView = false,
                        IsStockReportYn = true,
                    };
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())))
            {
                fbProduct.Parms =
                    new ProductFindWindow.Params("")
                    {
                        IsShowBoxData = false,
                        IsShowSetData = false,
                        IsAllowMultiSelect = true,
                        IsMultiQtyView = false,
                        IsStockReportYn = true,
                    };
            }
            else
            {
                fbProduct.Parms =
                    new ProductInformalFindWindow.Params("")
                    {
                        IsShowBoxData = false,
                        IsShowSetData = false,
                        IsAllowMultiSelect = true,
                        IsMultiQtyView = false,
                        IsStockReportYn = true,
                    };
            }


            // Reads back the "True"/"False" text that Closing writes.
            expander1.IsExpanded = (m_cfgForm.GetValue("expander1.IsExpanded", "False") == "True");

            FillComboBoxUtil.Fill(cmbMaker, DbObject.ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, null);
            // Code fields match by prefix and name and norm fields by LIKE. LoadRecentSetting
            // comes after the fields are added, so saved settings can refer to them.
            m_FindSetupWindow.AddA("p.code1", Properties.Resources.Str00081, FindSetupWindow.OperatorType.StartsWith);
            m_FindSetupWindow.AddA("p.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.StartsWith);
            m_FindSetupWindow.AddA("p.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.AddA("p.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;

            if (GVar.ConfigDB.AddonAllalor)
            {
                dck_FindSetup.Visibility = Visibility.Visible;
                dck_KeepQty.Visibility = Visibility.Visible;
                dck_BetaYn.Visibility = Visibility.Visible;
                
                // Unlike chkBetaYn, this check box defaults to checked when nothing is saved.
                if (m_cfgForm.GetValue("chkKeepQty", true.ToString()) == true.ToString())
                {
                    chkKeepQty.IsChecked = true;
                }
                else
                {
                    chkKeepQty.IsChecked = false;
                }

                // The year grid and growth-rate dock are shown only in the 2022 mode, which
                // InitControls set earlier from the same add-on and saved flag.
                if (m_bAllalor_2022)
                {
                    SetYearGrid();
                    dck_Growth_rate.Visibility = Visibility.Visible;
                }
            }

            // The customer finder works on buy-side customers and allows several to be picked.
            this.fbCustomersBuy.Parms = new CustomersFindWindow.Params("") { IsAllowMultiSelect = true, BizMode = BizMode.BUY };
        
            // Without buy-customer authority, both the customer filter panel and the grid's
            // cust_name column are hidden.
            if (!GVar.Auth.IsVisibleCustBuyInfo)
            {
                this.dplCustBuy.Visibility = Visibility.Collapsed;
                this.dataGrid1.SetColumnHidden("cust_name", true);
            }

            return true;
        }
        


        #endregion
    }
}
