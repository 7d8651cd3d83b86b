/*
 * An MDI report window built from several tab sheets, each with its own DataTables and running
 * totals held in fields grouped by a trailing digit. The constructor loads the per-user form
 * config and then the grid config keyed by that form config's ID. On Loaded, InitControls fills
 * the filter combos and finder parameters and restores checkbox and combo states from the form
 * config; if it fails, the window closes. Switching tabs resets the VAT checkboxes from config and
 * shows or hides the product and storehouse filters. F5, F7 and F8 click the query, print and
 * excel buttons, and closing saves the grid layouts.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Web;
using System.Data;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Resources;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Docking;
using DevExpress.Data;
using DevExpress.Xpf.LayoutControl;
using System.ComponentModel;
using System.Collections.Generic;
using System.Speech.Synthesis;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main {
    [DesignTimeVisible(false)]
    public partial class BuySaleCombineReportUC : MdiChildCommon {
        DataTable m_dtTable1_1, m_dtTable1_2;
        double m_TotalPreValance1 = 0, m_TotalRemainAmount1 = 0;

        int m_custCount2 = 0;
        /// <summary>
        /// Starts at "-1", the same key the combo fills use as their default saved selection.
        /// </summary>
        string m_custCode2 = "-1";
        string m_compName2 = "";
        string m_dealDate2_1 = "", m_dealDate2_2 = "";
        DataTable m_dtTable2_1, m_dtTable2_2;
        double m_TotalPreValance2 = 0, m_TotalBuyBalance2 = 0, m_TotalSaleBalance2 = 0;

        DataTable m_dtTable3_1, m_dtTable3_2;
        double m_TotalPreValance3 = 0;

        DataTable m_dtTable4;

        DataTable m_dtTable5;
        /// <summary>
        /// Fixed length of five, so any index above 4 throws IndexOutOfRangeException.
        /// </summary>
        double[] m_TotalSummaryValue5 = new double[5];

        DataTable m_dtTable6;
        double[] m_TotalSummaryValue6 = new double[5];

        MjLib.IConfigManager m_cfgForm, m_cfgGrid;
        /// <summary>
        /// GridLengthConverter turns strings such as "200" or "*" into GridLength values and back.
        /// </summary>
        System.Windows.GridLengthConverter m_glc = new System.Windows.GridLengthConverter();
        BizMode m_bizMode;
        ProjectFindWindow.Params m_parm_project;
        /// <summary>
        /// Both start at -1, a value no row or column visible index can take.
        /// </summary>
        int tempVisibleIndex_dealnum = -1, tempVisibleIndex_dealdate_recv = -1;

        public BuySaleCombineReportUC() {
            InitializeComponent();
            // Keyed by the type name, so every instance of this window, including those opened by
            // btnNewPage, reads and writes the same stored settings.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // Depends on m_cfgForm's ID, so it must come after the form config is loaded.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// Counts calendar months from the first date to the second, both ends included, and
        /// ignores days. Example: start month 11 of year Y, end month 2 of year Y+2 gives (2-1)*12
        /// + (12-11+1) + 2 = 12 + 2 + 2 = 16. Same year, months 3 to 5, gives 3. If the end month
        /// comes before the start month in the same year, the result is zero or negative (5 to 3
        /// gives -1).
        /// </summary>
        int GetDiffMonthCnt() { // 기간의 월 갯수
            int diffMonthCnt;

            if (dtpDate.SelectedDate2.Date.Year != dtpDate.SelectedDate1.Date.Year) {
                diffMonthCnt = (((dtpDate.SelectedDate2.Date.Year - dtpDate.SelectedDate1.Date.Year) - 1) * 12);
                diffMonthCnt += (12 - dtpDate.SelectedDate1.Date.Month + 1);
                diffMonthCnt += dtpDate.SelectedDate2.Date.Month;
            }
            else {
                diffMonthCnt = dtpDate.SelectedDate2.Date.Month - dtpDate.SelectedDate1.Date.Month + 1;
            }

            return diffMonthCnt;
        }

        /// <summary>
        /// Declared with new to hide the inherited handler; it only forwards to the query button,
        /// so the search box and F5 run the same query path.
        /// </summary>
        new private void searchManageBox_Query(object sender, EventArgs e) {
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnNewPage_Click(object sender, RoutedEventArgs e) {
            // Opens a separate instance with its own tables and totals; it shares only the stored
            // config with this one.
            MdiChildCommon newForm = new BuySaleCombineReportUC();
            ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(newForm, true);
        }

        private void myTabCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // An empty RemovedItems means there was no previous selection, as on the first
            // selection, so nothing is reset then.
            if (e.RemovedItems.Count == 0) {
                return;
            }

            // All six VAT checkboxes are reloaded from one stored key, so a toggle made on one tab
            // and not saved is lost when the user switches tabs.
            chkVatInclude1.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출집계_부가세포함", "False"));
            chkVatInclude2.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출집계_부가세포함", "False"));
            chkVatInclude3.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출집계_부가세포함", "False"));
            chkVatInclude4.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출집계_부가세포함", "False"));
            chkVatInclude5.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출집계_부가세포함", "False"));
            chkVatInclude0.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출집계_부가세포함", "False"));

            // The product, category and group filters are hidden only while sheet 3 is selected.
            if (TI_Sheet3.IsSelected) {
                dp_Product.Visibility = System.Windows.Visibility.Collapsed;
                dp_ProductCategory.Visibility = System.Windows.Visibility.Collapsed;
                dp_ProductGroup.Visibility = System.Windows.Visibility.Collapsed;
            }
            else {
                dp_Product.Visibility = System.Windows.Visibility.Visible;
                dp_ProductCategory.Visibility = System.Windows.Visibility.Visible;
                dp_ProductGroup.Visibility = System.Windows.Visibility.Visible;
            }

            // The storehouse filter is the reverse case: it is visible only while sheet 4 is
            // selected.
            if (TI_Sheet4.IsSelected) {
                dp_Storehouse.Visibility = System.Windows.Visibility.Visible;
            }
            else {
                dp_Storehouse.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e) {
            // A false return from InitControls means LoadedCommon refused the load, so the window
            // closes before any query can run.
            if (!InitControls()) {
                this.Close();
                return;
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            // ClosingCommon gets the form config first; the five grid layouts are then saved on
            // every close, whatever tab is active.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid3.MjSaveLayout();
            dataGrid4.MjSaveLayout();
            dataGridTab5.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Each shortcut fires only with no modifier keys, so Ctrl+F5 or Shift+F8 are not
            // handled here.
            if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                ControlsUtil.PerformClick(btnQuery);
            }
            else if (e.Key == Key.F7 && e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                ControlsUtil.PerformClick(btnPrint);
            }
            else if (e.Key == Key.F8 && e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                ControlsUtil.PerformClick(btnExcel);
            }
        }

        private bool InitControls() {
            // Returning before InitSpread leaves every combo and finder unfilled, which is why the
            // caller closes the window.
            if (!LoadedCommon(m_cfgForm)) {
                return false;
            }

            InitSpread();

            // The category combo gets an ALL top item and no saved selection. The group and
            // customer category combos below restore their saved keys, with "-1" as the default.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, m_cfgForm.GetValue("매입매출집계현황_상품그룹1", "-1"));
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, m_cfgForm.GetValue("매입매출집계현황_상품그룹2", "-1"));
            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("매입매출집계현황_분류변경", "-1"));
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, m_cfgForm.GetValue("매입매출집계현황_분류변경2", "-1"));
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, m_cfgForm.GetValue("매입매출집계현황_분류변경3", "-1"));
            // The login user's storehouse is passed as the selection, but the next line sets the
            // index to 0, so the window opens on the first item.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

            cmbStoreHouses.SelectedIndex = 0;
            // The customer finder allows multi-select and is limited to the login user's office
            // code.
            CustomersFindWindow.Params cust_prms = new CustomersFindWindow.Params("") {
                IsAllowMultiSelect = true,
                Ocode = GVar.LoginUser.OfficeCode,
            };
            this.fbCustomersBuy.Parms = cust_prms;

            // The project finder gets parameters only when the project add-on is on. Otherwise
            // m_parm_project stays null and its panel is collapsed.
            if (GVar.ConfigDB.AddonProjectManage) {
                m_parm_project = new ProjectFindWindow.Params("") {
                    Ocode = GVar.LoginUser.OfficeCode,
                };
                this.fbProject.Parms = m_parm_project;
                pnlFbProject.Visibility = System.Windows.Visibility.Visible;
            }
            else {
                pnlFbProject.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The product find window is chosen by PC-level settings. The Dalvazo window takes
            // priority over the simplified window, and the full window is the default. All three
            // allow multi-select.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) {
                var prms_Product = new ProductDalvazoFindWindow.Params("") {
                    IsAllowMultiSelect = true,
                    IsMultiQtyView = false,
                    Ocode = GVar.LoginUser.OfficeCode,
                };

                this.fbProduct.Parms = prms_Product;
            }
            else {
                if (!Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
                    var prms_Product = new ProductFindWindow.Params("") {
                        IsAllowMultiSelect = true,
                        IsMultiQtyView = false,
                        Ocode = GVar.LoginUser.OfficeCode,
                    };

                    this.fbProduct.Parms = prms_Product;
                }
                else {
                    var prms_Product = new ProductInformalFindWindow.Params("") {
                        IsAllowMultiSelect = true,
                        IsMultiQtyView = false,
                        Ocode = GVar.LoginUser.OfficeCode,
                    };

                    this.fbProduct.Parms = prms_Product;
                }
            }

            // Boolean.Parse throws FormatException for any stored value other than "True" or
            // "False" (case is ignored), and the default "False" covers missing keys.
            checkbox1.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출집계_매입매출처만", "False"));
            chkVatInclude1.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출집계_부가세포함", "False"));
            chkVatInclude2.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출집계_부가세포함", "False"));
            chkVatInclude3.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출집계_부가세포함", "False"));
            chkVatInclude4.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출집계_부가세포함", "False"));
            chkVatInclude5.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출집계_부가세포함", "False"));
            chkVatInclude0.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출집계_부가세포함", "False"));

            checkbox1_1.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출상세조회_무거래업체숨김", "False"));
            checkbox1_2.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출상세조회_상계업체보기", "False"));
            checkbox1_3.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출상세조회_입출금내역포함", "False"));
            checkbox3_1.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출상세조회_잔액0포함", "False"));
            checkbox3_2.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출업체집계_무거래업체숨김", "False"));
            checkbox5_1.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출월별집계_매출원가", "False"));
            chkByDealNum.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출상세조회_거래번호별집계", "False"));

            // Key 0 and key 1 are the two user types; the combo's index is restored from config
            // further down.
            List<KeyValuePair<int, string>> ruList = new List<KeyValuePair<int, string>>();
            ruList.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02132)); // 담당자
            ruList.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04983)); // 관리자
            CmbUserType.ItemsSource = ruList;
            CmbUserType.SelectedIndex = 0;


            List<KeyValuePair<int, string>> orderByList = new List<KeyValuePair<int, string>>();
            orderByList.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00909)); // 구매
            orderByList.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str03448)); // 비고
            cmbOrderBY.ItemsSource = orderByList;
            // The saved value is used directly as the index, so 0 selects the first order-by entry
            // and 1 the second.
            cmbOrderBY.SelectedIndex = int.Parse(m_cfgForm.GetValue("매입매출집계현황_정렬구분", "0"));

            // The deal type combo gets an ALL top item and no saved selection.
            FillComboBoxUtil.Fill(cmbDealType, RecvPayTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);

            var splitList = new List<KeyValuePair<int, string>>();
            splitList.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str05448)); // 일
            splitList.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str05447)); // 월
            cmbGroupBy.ItemsSource = splitList;
            // Day or month grouping is restored as an index: 0 is day and 1 is month.
            cmbGroupBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("매입매출집계현황_일월집계", "0"));

            var UserType = new List<KeyValuePair<int, string>>();
            UserType.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02132)); // 담당자
            UserType.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04983)); // 관리자
            CmbUserType.ItemsSource = UserType;
            CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("업체집계_담당구분", "0").ToString());

            List<KeyValuePair<int, string>> ruLists = new List<KeyValuePair<int, string>>();
            ruLists.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02132)); // 담당자
            ruLists.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04983)); // 관리자
            CmbUserType.ItemsSource = ruList;
            CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("업체집계_담당구분", "0").ToString());

            // This reads a different key from the one used for checkbox5_1 earlier, and because it
            // runs later, its value is the one the checkbox keeps.
            checkbox5_1.IsChecked = bool.Parse(m_cfgForm.GetValue("매입매출업체집계_매출원가", "False"));
            // The date range is set last, through ThisMonth, and is not restored from the saved
            // config.
            dtpDate.ThisMonth();

            // True lets the Loaded handler keep the window open.
            return true;
        }
    }
}
