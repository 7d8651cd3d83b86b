/*
 * Lists buy or sale order headers for a date range in a grid, showing per-order line counts,
 * amounts and open figures, and runs batch state changes on the selected rows. The constructor
 * picks the buy or sale table set from the BizMode. InitControls fills the filter controls and
 * restores them from per-mode user settings. RefreshSheet turns those filters into one WHERE
 * clause inside a grouped query, and the result, m_dtTable, feeds the grid and every batch action.
 * The batch actions (receive, ship, arrive, complete with optional sale slips, copy, delete, merge
 * and split by product) read the selected rows, skip subtotal rows, write to the database and then
 * call RefreshSheet again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses.Report;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfForms;
using static J3Main.BizMode;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// OrderLIstReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class OrderLIstReportUC : MdiChildCommon
    {
        /// <summary>
        /// Result of the last RefreshSheet query, with subtotal rows added for display. It is set
        /// to null at the start of each refresh. The batch handlers use it as the grid's source and
        /// as a schema for template rows made with NewRow.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Static, so every instance shares one value. While it is true, InitControls moves the
        /// start of the search period back one day, so a fresh window covers yesterday and today.
        /// </summary>
        public static bool m_bOrder_Today = true;

        /// <summary>
        /// Per-user settings store for this form. The constructor replaces it with a per-mode
        /// store, so buy and sale windows remember their filters, checkboxes and column layout
        /// separately.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Header, line and sub table names chosen in the constructor from the BizMode. Every query
        /// in this class is built by concatenating them, so they must be set before InitControls or
        /// RefreshSheet runs.
        /// </summary>
        private string m_TableM;
        private string m_TableD;
        private string m_TableSub;
        private string m_TableName_Sub = string.Empty;
        /// <summary>
        /// Per-line delivery table name, assigned only when AddonOrdProdDelivery is on. Each query
        /// that joins it is guarded by the same flag.
        /// </summary>
        private string DELIV_TABLE_NAME;

        /// <summary>
        /// Project finder parameters, created only when project management is enabled.
        /// fbCustomersBuy_AfterFind reuses this object and checks the same flag first.
        /// </summary>
        ProjectFindWindow.Params m_parm;
        CustomersFindWindow.Params m_parm_cust;

        J3Main.DbObject.SaleOrderMstTable m_dbMst;
        /// <summary>
        /// Order line table object that BatchSale uses to post each completed line through
        /// OrderDelivery.
        /// </summary>
        J3Main.DbObject.SaleOrderDetTable m_dbDet;

        BizMode m_bizMode;

        /// <summary>
        /// Set only when AddonWeblink is on. Together with SALE mode it enables the product filter,
        /// the copy and delete buttons and the product-based order split in RefreshSheet.
        /// </summary>
        bool m_bProductOrder;
        /// <summary>
        /// Adds the last deal date column and its subquery to the listing. It is read at load and
        /// can be changed through the option window, which re-queries when the value flips.
        /// </summary>
        bool m_bLastDealdate;
        /// <summary>
        /// Enabled in InitControls only for a fixed set of database user names. BatchSale then also
        /// checks a per-mode option before using each customer's own storehouse.
        /// </summary>
        bool m_bUseStoreHousePlace;

        // ★ 상세내역(품목그리드) 보기 사용여부 (기본: 비활성)
        bool m_bUseDetailGrid;
        /// <summary>
        /// Star height restored when the detail grid is shown again. It starts at 0.4 of the free
        /// space and is overwritten with the current star height each time the grid is hidden.
        /// </summary>
        System.Windows.GridLength m_savedDetailRowHeight = new System.Windows.GridLength(0.4, System.Windows.GridUnitType.Star);

        /// <summary>
        /// Picks table names and title by mode. The BUY branch uses the buy_ord tables and every
        /// other mode falls to the sale_ord tables, so any non-BUY mode behaves as SALE.
        /// </summary>
        public OrderLIstReportUC(BizMode _bizMode)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_bizMode = _bizMode;
            if (m_bizMode == BizMode.BUY)
            {
                m_TableM = "buy_ord_m";
                m_TableD = "buy_ord_d";
                m_TableSub = "buy_ord_sd";
                if (GVar.ConfigDB.AddonOrdProdDelivery)
                {
                    DELIV_TABLE_NAME = "buy_ord_p";
                }

                Title = Properties.Resources.Str02303;

                this.Name = BizMode.BUY.ToString();
            }
            else
            {
                m_TableM = "sale_ord_m";
                m_TableD = "sale_ord_d";
                m_TableSub = "sale_ord_sd";
                if (GVar.ConfigDB.AddonOrdProdDelivery)
                {
                    DELIV_TABLE_NAME = "sale_ord_p";
                }

                Title = Properties.Resources.Str02303;

                this.Name = BizMode.SALE.ToString();
            }

            // Order header and line table objects bound to the same mode as the table names above.
            m_dbMst = new SaleOrderMstTable(GVar.Db, m_bizMode);
            m_dbDet = new SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);

            // Settings are loaded again with the mode appended to the type name. This later store
            // replaces the one loaded above, so the Loaded and Closing handlers read and write
            // per-mode settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + m_bizMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());


        }

        // 윈도우 로드 했을 때
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If LoadedCommon fails, the window closes before any query is built.
            if (InitControls() == false)
            {
                this.Close();
            }
        }

        // 윈도우 클로우징 했을 때
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // Common closing work with the form settings runs first, then the layouts of both
            // grids are saved.
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
            dataGridDetail.MjSaveLayout();

            // The four extra columns exist only with AddonWeblink. Their visibility and position
            // are written here and restored by InitSpread on the next load, so these keys must
            // match the ones read there.
            if (GVar.ConfigDB.AddonWeblink)
            {
                m_cfgForm.SetValue("col_charge_name_visible", col_charge_name.Visible.ToString());
                m_cfgForm.SetValue("col_charge_name_visibleidx", col_charge_name.VisibleIndex.ToString());

                m_cfgForm.SetValue("col_charge_delivery_name_visible", col_charge_delivery_name.Visible.ToString());
                m_cfgForm.SetValue("col_charge_delivery_name_visibleidx", col_charge_delivery_name.VisibleIndex.ToString());

                m_cfgForm.SetValue("col_address_visible", col_address.Visible.ToString());
                m_cfgForm.SetValue("col_address_visibleidx", col_address.VisibleIndex.ToString());

                m_cfgForm.SetValue("col_vehicle_name_visible", col_vehicle_name.Visible.ToString());
                m_cfgForm.SetValue("col_vehicle_name_visibleidx", col_vehicle_name.VisibleIndex.ToString());
            }
        }

        // 윈도우 KeyDown 했을 때
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function keys act only when no modifier is held: F5 queries, F6 prints order sheets
            // through the report preview, F7 prints the grid and F8 exports it. Each key goes
            // through PerformClick, so the button's own handler runs.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
                case Key.F6:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint2);
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                    }
                    break;
            }
        }

        // 인쇄 버튼 클릭 했을 때
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Grid printing needs the print permission. Without it the user gets a notice and
            // nothing is printed.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068); //인쇄 권한이 없습니다.
                return;
            }

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            string title = string.Empty;

            // The header label follows the period type: index 0 is order date and anything else is
            // delivery date, matching the column RefreshSheet filters on.
            if (cmbType.SelectedIndex == 0)
            {
                title = Properties.Resources.Str00493; //주문일자
            }
            else
            {
                title = Properties.Resources.Str00494; //납품일자
            }

            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header reads '( label: from ~ to', then the chosen customer name when one is
            // set, then ' )'. The parenthesis is closed only at the end so the customer part stays
            // inside it.
            content.Header.CenterText = "( " + title + ": " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
            if (fbCustomersBuy.Code != String.Empty)
            {
                content.Header.CenterText += Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
            }
            content.Header.CenterText += " )";

            content.IsLandscape = true;
            dataGrid1.PrintDialog(content, false);
        }

        // 엑셀 버튼 클릭 했을 떄
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        // 조회 버튼 클릭 했을 때
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        // 닫기 버튼 클릭 했을 때
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The search box's own query event takes the same path as the query button.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Sets up the controls and restores saved filter choices. It returns false only when
        /// LoadedCommon fails, which makes the Loaded handler close the window. Each combo gets its
        /// items before its saved index is assigned. The SelectionChanged handlers skip that first
        /// assignment because nothing is removed, so loading does not write the settings back.
        /// </summary>
        private bool InitControls()
        {
            // 폼 내에 있는 컨트롤을 Loaded 시킨다
            if (LoadedCommon(m_cfgForm) == false) return false;

            // The product search path depends on this flag, so it is set before anything that
            // reads it.
            if (GVar.ConfigDB.AddonWeblink) m_bProductOrder = true;    // 웹링크에서만 품목으로 주문자료 검색가능

            InitSpread();

            // 프로젝트 관리 사용여부
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // Project finder limited to the login office. The same object gets a customer code
                // later in fbCustomersBuy_AfterFind.
                m_parm = new ProjectFindWindow.Params(string.Empty);
                m_parm.Ocode = GVar.LoginUser.OfficeCode;
                fbProject.Parms = m_parm;

                pnlFbProject.Visibility = Visibility.Visible;
            }
            else
            {
                pnlFbProject.Visibility = Visibility.Collapsed;
            }

            // Find Box
            m_parm_cust = new CustomersFindWindow.Params(string.Empty);
            // Customer finder limited to the login office and this mode, with multi-select on.
            // RefreshSheet then uses ResultMutiCode as the whole comparison instead of the single
            // Code.
            m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;
            m_parm_cust.BizMode = m_bizMode;
            m_parm_cust.IsAllowMultiSelect = true;
            fbCustomersBuy.Parms = m_parm_cust;

            // Product category list with an 'all' item on top, so index 0 means RefreshSheet adds
            // no category filter.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1),
                FillComboBoxUtil.TopItemType.ALL);

            // Period type: key 0 filters on orddate and key 1 on deliverydate.
            List<KeyValuePair<int, string>> ls = new List<KeyValuePair<int, string>>();
            ls.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00493));    // 주문일자
            ls.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00494));    // 납품일자
            cmbType.ItemsSource = ls;

            cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("주문처별주문현황_기간구분", "0").ToString());

            // On/off line filter: 0 is all, 1 is off line and 2 is on line. RefreshSheet subtracts
            // one from the index to get the route value, so 1 gives route 0 and 2 gives route 1.
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            list.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));  // 전체
            list.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00471));  // Off Line
            list.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str02769));  // On Line

            cmbOnOffType.ItemsSource = list;

            cmbOnOffType.SelectedIndex = int.Parse(m_cfgForm.GetValue("주문처별주문현황_OnOffLine구분", "0").ToString());

            // The online channel picker exists only for sales and is shown only when on line is
            // the restored choice. cmbOnOffType_SelectionChanged keeps its visibility in step
            // afterwards.
            if (m_bizMode == SALE)
            {
                if (cmbOnOffType.SelectedIndex == 2)
                {
                    cmbOrdRoute_Online.Visibility = Visibility.Visible;
                }

                // Each channel key is one above the stored route_online value: key 1 maps to 0,
                // key 4 to 3 and key 5 to 4, while key 0 stands for all channels. All items start
                // selected.
                List<KeyValuePair<int, string>> lsOnline = new List<KeyValuePair<int, string>>();
                lsOnline.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428)); //전체
                lsOnline.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str01687)); //온라인수발주
                lsOnline.Add(new KeyValuePair<int, string>(2, Properties.Resources.DB_CD_0760)); //스마트발주
                lsOnline.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str09317)); //발주퀵(Web)
                lsOnline.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str09318)); //발주퀵(App)
                // The extra chat channel item is listed only with AddonChatAccount.
                if (GVar.ConfigDB.AddonChatAccount)
                {
                    lsOnline.Add(new KeyValuePair<int, string>(5, "톡채널주문")); //톡채널주문
                }

                cmbOrdRoute_Online.ItemsSource = lsOnline;
                cmbOrdRoute_Online.SelectAllItems();
            }
            else
            {
                cmbOrdRoute_Online.Visibility = Visibility.Collapsed;
            }

            DataTable dt;
            DataRow dr;
            // Works on a copy of the status dictionary with a code -1 'all' row inserted at the
            // top, so the shared dictionary keeps its rows. Index 0 means no state filter, and any
            // other index filters on the row's code through SelectedValue.
            dt = GMod.GetCodeDictionary(9).Copy();
            dr = dt.NewRow();
            dr["code"] = -1;
            dr["name"] = Properties.Resources.Str00428;    // 전체
            dt.Rows.InsertAt(dr, 0);
            cmbState.ItemsSource = dt.DefaultView;
            cmbState.SelectedIndex = int.Parse(m_cfgForm.GetValue("주문처별주문현황_처리상태", "0").ToString());

            List<KeyValuePair<int, string>> list2 = new List<KeyValuePair<int, string>>();
            list2.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428));     //전체
            list2.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00491));     //미납
            list2.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00495));     //완납

            cmbRemainder.ItemsSource = list2;

            cmbRemainder.SelectedIndex = int.Parse(m_cfgForm.GetValue("주문처별주문현황_미납상태", "0").ToString());

            // Sets both dates to today before the optional one-day shift below.
            dtpDate.ToDay();

            if (m_bOrder_Today)    // 당일주문처리창 사용 환경 인 경우
            {
                dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(-1);            // 조회기간을 하루 차감
            }
            // Checkbox states are stored as bool text, which their Click handlers write back.
            chkPriceHidden.IsChecked = bool.Parse(m_cfgForm.GetValue("주문처별주문현황_주문서인쇄시단가숨김", "False"));
            chkOfficePrint.IsChecked = bool.Parse(m_cfgForm.GetValue("주문처별주문현황_주문서인쇄시공급자출력", "False"));
            chkLimitOver.IsChecked = bool.Parse(m_cfgForm.GetValue("주문처별주문현황_거래처별한도금액사용", "False"));

            m_bLastDealdate = bool.Parse(m_cfgForm.GetValue("주문처별주문현황_최종납품일자표기", "False"));

            // Product search, copy and delete are offered only for sales with the product flag on.
            if (m_bProductOrder && m_bizMode == SALE) //웹링크일때만 품목으로 주문자료 검색가능
            {
                dpProduct.Visibility = Visibility.Visible;
                btnCopy.Visibility = Visibility.Visible;
                btnDel.Visibility = Visibility.Visible;

                // Three PC settings choose which product finder fbProduct opens.
                // fbProduct_GotFocus makes the same choice again, so a changed setting takes
                // effect without reopening the window.
                if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
                {
                    ProductDalvazoFindWindow.Params param_prod = new ProductDalvazoFindWindow.Params(string.Empty);
                    param_prod.IsMultiQtyView = false;
                    fbProduct.Parms = param_prod;
                }
                else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) != true)
                {
                    ProductFindWindow.Params param_prod = new ProductFindWindow.Params(string.Empty);
                    param_prod.IsMultiQtyView = false;
                    fbProduct.Parms = param_prod;
                }
                else
                {
                    ProductInformalFindWindow.Params param_prod = new ProductInformalFindWindow.Params(string.Empty);
                    param_prod.IsMultiQtyView = false;
                    fbProduct.Parms = param_prod;
                }
            }
            else
            {
                dpProduct.Visibility = Visibility.Collapsed;
                btnCopy.Visibility = Visibility.Collapsed;
                btnDel.Visibility = Visibility.Collapsed;
            }

            // Employee filter target: 0 is the customer's first charge, 1 the order's charge, 2
            // the customer's second charge and 3 the order's delivery charge (listed only with
            // AddonWeblink). Index 1 is the default and is not restored from settings.
            List<KeyValuePair<int, string>> user_type = new List<KeyValuePair<int, string>>();
            user_type.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02132));
            user_type.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04983));
            user_type.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05646));
            if (GVar.ConfigDB.AddonWeblink == true)
            {
                user_type.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str05560));
            }
            CmbUserType.ItemsSource = user_type;
            CmbUserType.SelectedIndex = 1;

            if (GVar.ConfigDB.AddonWeblink == true)
            {
                btnBatchDeliveryCharge.Visibility = Visibility.Visible;
            }

            // 거래처분류
            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"));
            // The three customer category combos are multi-select. An empty selection adds no
            // condition in RefreshSheet.
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"));
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"));

            // Shop management adds the shop order state filter and its text column. The saved
            // index falls back to 0 when it is not a number.
            if (GVar.ConfigDB.AddonShopManage)
            {
                dpOrdState.Visibility = Visibility.Visible;
                int temp;
                if (!int.TryParse(m_cfgForm.GetValue("쇼핑몰관리_주문상태", "0"), out temp)) temp = 0;
                cmbOrdState.SelectedIndex = temp;
                col_ordstatetext.Visible = true; //주문상태
                col_ordstatetext.ShowInColumnChooser = true; //주문상태
            }

           
            // The merge button appears only for sales and only for a fixed set of registered
            // licence IDs.
            if (GVar.License.RegisterID == "testaccount01"  || GVar.License.RegisterID == "customer02" || GVar.License.RegisterID == "customer03")
            {
                if (m_bizMode == BizMode.SALE)
                {
                    btnOrdCopy.Visibility = Visibility.Visible;
                }
            }

            // Shop input filter: 0 is all, 1 excludes input_type 98 and 2 keeps only input_type
            // 98.
            if (GVar.ConfigDB.AddonShopManage)
            {
                DpShopInputType.Visibility = Visibility.Visible;
                List<KeyValuePair<int, string>> lsInput = new List<KeyValuePair<int, string>>();
                lsInput.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00428)); //전체
                lsInput.Add(new KeyValuePair<int, string>(1, "쇼핑몰 주문건 제외"));
                lsInput.Add(new KeyValuePair<int, string>(2, "쇼핑몰 주문건"));
                cmbInputTypeShop.ItemsSource = lsInput;
                cmbInputTypeShop.SelectedIndex = int.Parse(m_cfgForm.GetValue("쇼핑몰자료검색입력구분_주문처별", "0").ToString());
            }
            else
            {
                DpShopInputType.Visibility = Visibility.Collapsed;
            }

            // ★ 상세내역 보기 설정 로드
            m_bUseDetailGrid = m_cfgForm.GetValue("주문처별주문현황_상세내역보기", "False").ToUpper() == "TRUE";
            // Applies the restored detail grid setting before the first query, so LoadDetailGrid
            // knows whether to fetch lines.
            ApplyDetailGridVisibility();

            // Free-text search on order remarks. Its SQL is added to the WHERE clause in
            // RefreshSheet.
            ArrayList alSearchItem = new ArrayList();
            alSearchItem.Add(new SearchManageBox.SearchItem("a.remarks", Properties.Resources.Str02312, false));
            searchManageBox.Setting(alSearchItem, 0, m_cfgForm);

            // Per-customer storehouse use is available only for these database users.
            if (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02" || GVar.Db.DbUser == "dbuser03")
            {
                m_bUseStoreHousePlace = true;
            }

            return true;
        }
        /// <summary>
        /// Styles both grids and sets number formats and footer totals with the configured decimal
        /// places. It also restores or hides the AddonWeblink columns.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, false);

            dataGrid1.SetColumnTypeNumber("sumamt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("sumwamt", GVar.ConfigDB.OptAmtDecNum);

            // Footer totals for line count, amount, open line count and open amount, matching the
            // aliases the listing query produces.
            dataGrid1.AddTotalSummary("cnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("sumamt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("sumwcnt", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.AddTotalSummary("sumwamt", GVar.ConfigDB.OptAmtDecNum);

            if (GVar.ConfigDB.AddonWeblink)
            {
                // A column is shown only when its saved flag reads 'TRUE' in any letter case. Its
                // saved index is then applied, with 0 as the default.
                if (m_cfgForm.GetValue("col_charge_name_visible", "FALSE").ToUpper() == "TRUE")
                {
                    col_charge_name.Visible = true;
                    col_charge_name.VisibleIndex = GMod.ConvertToInt(m_cfgForm.GetValue("col_charge_name_visibleidx", "0"));
                }
                if (m_cfgForm.GetValue("col_charge_delivery_name_visible", "FALSE").ToUpper() == "TRUE")
                {
                    col_charge_delivery_name.Visible = true;
                    col_charge_delivery_name.VisibleIndex = GMod.ConvertToInt(m_cfgForm.GetValue("col_charge_delivery_name_visibleidx", "0"));
                }
                if (m_cfgForm.GetValue("col_address_visible", "FALSE").ToUpper() == "TRUE")
                {
                    col_address.Visible = true;
                    col_address.VisibleIndex = GMod.ConvertToInt(m_cfgForm.GetValue("col_address_visibleidx", "0"));
                }
                if (m_cfgForm.GetValue("col_vehicle_name_visible", "FALSE").ToUpper() == "TRUE")
                {
                    col_vehicle_name.Visible = true;
                    col_vehicle_name.VisibleIndex = GMod.ConvertToInt(m_cfgForm.GetValue("col_vehicle_name_visibleidx", "0"));
                }

                // These columns can then be shown through the column chooser.
                col_charge_delivery_name.ShowInColumnChooser = true;
                col_address.ShowInColumnChooser = true;
                col_vehicle_name.ShowInColumnChooser = true;
            }
            else
            {
                // Without AddonWeblink the query has no such columns, so they are hidden.
                dataGrid1.SetColumnHidden("charge_name", true);
                dataGrid1.SetColumnHidden("charge_delivery_name", true);
                dataGrid1.SetColumnHidden("address", true);
                dataGrid1.SetColumnHidden("vehicle_name", true);
            }

            // 입력자
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // 수정자
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            //==================================================================================================================
            // ★ 상세내역 DataGrid 초기화
            dataGridDetail.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, false);

            // Detail number formats: quantities use the quantity decimals, money uses the amount
            // decimals, and box, bowl and piece counts are whole numbers.
            dataGridDetail.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGridDetail.SetColumnTypeNumber("price", GVar.ConfigDB.OptAmtDecNum);
            dataGridDetail.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGridDetail.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGridDetail.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGridDetail.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGridDetail.SetColumnTypeNumber("delivery_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGridDetail.SetColumnTypeNumber("cancel_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGridDetail.SetColumnTypeNumber("unpaid_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGridDetail.SetColumnTypeNumber("box_qty", 0);
            dataGridDetail.SetColumnTypeNumber("bowl_qty", 0);
            dataGridDetail.SetColumnTypeNumber("pce_qty", 0);

            // Pack size columns are hidden when boxes or bowls are not in use. The piece count is
            // tied to the same switch as the box count.
            if (GVar.IsBoxUse == false && dataGridDetail.Columns["packqty"].Visible == true)
            {
                dataGridDetail.SetColumnHidden("packqty", true);
            }
            if (GVar.IsBowlUse == false && dataGridDetail.Columns["bowlpackqty"].Visible == true)
            {
                dataGridDetail.SetColumnHidden("bowlpackqty", true);
            }

            dataGridDetail.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            dataGridDetail.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            dataGridDetail.SetColumnHidden("pce_qty", !GVar.IsBoxUse);

            // Footer totals for the detail grid. Price is summed like the other numeric columns.
            dataGridDetail.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGridDetail.AddTotalSummary("price", GVar.ConfigDB.OptAmtDecNum);
            dataGridDetail.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum);
            dataGridDetail.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGridDetail.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum);
            dataGridDetail.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGridDetail.AddTotalSummary("delivery_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGridDetail.AddTotalSummary("cancel_qty", GVar.ConfigDB.OptQtyDecNum);
            dataGridDetail.AddTotalSummary("unpaid_qty", GVar.ConfigDB.OptQtyDecNum);

            // Background colour follows the mode.
            ControlsUtil.SetDocumentPanelBackground(backPanel, m_bizMode);
        }

        // ★ 상세내역 UI 표시/숨김 + 그리드 높이 제어
        private void ApplyDetailGridVisibility()
        {
            // Shows or hides the detail grid and its splitter together. Hiding also drops the
            // grid's data, so lines from an earlier order are not kept.
            Visibility vis = m_bUseDetailGrid ? Visibility.Visible : Visibility.Collapsed;
            if (m_bUseDetailGrid)
            {
                // 비활성에서 돌아올 때 저장해둔 높이로 복원
                rowDetailGrid.Height = m_savedDetailRowHeight;
            }
            else
            {
                // 숨김 전에 현재 높이 저장 후 0 설정
                if (rowDetailGrid.Height.IsStar)
                {
                    // Height is saved only while it is a star value, so repeated hide calls do not
                    // overwrite the saved 0.4* with the 0 set below. Example: 0.4* is saved, the
                    // row becomes 0, and showing the grid again restores 0.4*.
                    m_savedDetailRowHeight = rowDetailGrid.Height;
                }
                rowDetailGrid.Height = new GridLength(0);
            }
            dataGridDetail.Visibility = vis;
            splitterDetail.Visibility = vis;
            if (!m_bUseDetailGrid)
            {
                dataGridDetail.ItemsSource = null;
            }
        }

        // ★ 선택된 행의 상세내역 로드
        private void LoadDetailGrid()
        {
            // Cleared first, so a skipped or failed load never leaves lines of another order on
            // screen.
            dataGridDetail.ItemsSource = null;
            if (!m_bUseDetailGrid)
            {
                return;
            }
            // Reads the focused header row. Subtotal rows carry a positive isSubTotal and have no
            // order of their own, so nothing is loaded for them.
            System.Data.DataRowView drv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView;
            if (drv == null)
            {
                return;
            }
            if (drv.Row.Table.Columns.Contains("isSubTotal"))
            {
                object val = drv["isSubTotal"];
                if (val != null && val != System.DBNull.Value && Convert.ToInt32(val) > 0)
                {
                    return;
                }
            }
            // midx is converted to int before it is placed in the SQL text.
            int midx = Convert.ToInt32(drv["midx"]);
            // Lines of the focused order in seq order, with product code and pack sizes from
            // product_m. The LEFT JOIN keeps lines whose product row is missing.
            string sql = "SELECT p.code1, b.pname, b.pnorm,"
                + "        p.packqty, p.bowlpackqty, b.box_qty, b.bowl_qty, b.pce_qty,"
                + "        b.qty, b.price, b.dc, b.sup_amt, b.vat, b.tot_amt,"
                + "        b.remarks, b.delivery_qty, b.cancel_qty, b.out_tot_qty, b.out_zero_qty"
                + " FROM " + m_TableD + " AS b"
                + " LEFT JOIN product_m AS p ON b.pcode = p.code"
                + " WHERE b.midx = " + midx + " ORDER BY b.seq";
            // A null table leaves the detail grid empty.
            System.Data.DataTable dt = GVar.Db.GetDataTable(sql, true);
            if (dt == null)
            {
                return;
            }

            // 상태 계산
            bool isZeroCompleteUse = GMod.GetUserConfig("SaleOrderSaveUC_" + m_bizMode.ToString(), 1)
                .GetValue("수량0개완납처리", "FALSE").ToUpper() == "TRUE";

            // Two computed columns are added after the query: state_text and unpaid_qty.
            dt.Columns.Add("state_text", typeof(string));
            dt.Columns.Add("unpaid_qty", typeof(double));
            foreach (DataRow row in dt.Rows)
            {
                double qty = Convert.ToDouble(row["qty"]);
                double cancelQty = Convert.ToDouble(row["cancel_qty"]);
                double outQty = Convert.ToDouble(row["out_tot_qty"]);
                int outZeroQty = Convert.ToInt32(row["out_zero_qty"]);
                // Open quantity is ordered minus delivered, so 10 ordered and 4 out gives 6.
                row["unpaid_qty"] = qty - outQty;

                string state;
                // A zero-quantity line, or one delivered less than ordered, is unpaid. The
                // exception is a zero-quantity line when the zero-quantity completion option is on
                // and a zero delivery was recorded; that line is complete. Any other line is
                // cancelled when the cancelled amount reaches the ordered amount, and complete
                // otherwise. Examples: qty 10, out 10, cancel 0 is complete; qty 10, out 10,
                // cancel 10 is cancelled; qty 10, out 4 is unpaid.
                if (qty == 0 || Math.Abs(outQty) < Math.Abs(qty))
                {
                    if (isZeroCompleteUse && qty == 0 && outZeroQty > 0)
                        state = Properties.Resources.Str00495; // 완납
                    else
                        state = Properties.Resources.Str00491; // 미납
                }
                else if (Math.Abs(cancelQty) >= Math.Abs(qty))
                    state = Properties.Resources.Str00488; // 취소
                else
                    state = Properties.Resources.Str00495; // 완납

                row["state_text"] = state;
            }

            dataGridDetail.ItemsSource = dt;
        }

        // ★ 마스터 그리드 행 포커스 변경 시 상세내역 갱신
        private void dataview_FocusedRowHandleChanged(object sender, FocusedRowHandleChangedEventArgs e)
        {
            // With the detail grid off, focus changes do no database work.
            if (!m_bUseDetailGrid) return;
            LoadDetailGrid();
        }

        // 시트에 새로고침 했을 때, 기존 데이타 지우고 다시 보여줌
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            // Builds the listing in two parts. strWHERE collects every filter, and the query text
            // wraps columns, joins, grouping and HAVING around it. The same strWHERE is passed to
            // the product-split helpers. It uses the aliases a (header), b (line), c (customer), d
            // and e (product) and, when a category is chosen, f.
            string query = string.Empty;
            string strWHERE = string.Empty;
            string strDateCond = string.Empty;

            // Grid and cached table are cleared first, so a failed query leaves an empty grid.
            dataGrid1.ItemsSource = null;
            m_dtTable = null;

            this.Cursor = Cursors.Wait;

            if (cmbType.SelectedIndex == 0)
                strDateCond = "a.orddate ";
            else
                strDateCond = "a.deliverydate";

            // Period filter on the chosen date column, bounded by the two date texts of the
            // picker.
            strWHERE += string.Format(" WHERE {2} BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2, strDateCond);

            // Matches every f.code2 that starts with the selected value, so codes nested under it
            // are included.
            if (cmbProductCategory.SelectedIndex > 0)
                strWHERE += " AND f.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";

            
            // 공동구매사용시 본인거
            if (GVar.ConfigDB.AddonUniqueSilver == false)
            {
                // Without AddonUniqueSilver, only the login office's orders and product rows are
                // read. With it, other offices' orders are also listed when their customer has
                // custshare = 1, and product rows must belong to the order's office.
                strWHERE += " AND a.ocode = " + GVar.LoginUser.OfficeCode;
                strWHERE += " AND e.ocode = " + GVar.LoginUser.OfficeCode;
            }
            else
            {
                strWHERE += string.Format(" AND ( a.ocode = {0} OR (a.ocode <> {0} AND c.custshare = 1))", GVar.LoginUser.OfficeCode);
                strWHERE += " AND a.ocode = e.ocode ";
            }


            // When several customers were picked, ResultMutiCode holds the whole comparison placed
            // after a.ccode. Otherwise a non-empty Code gives an equality test.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null) //다중조회 선택되면 0
            {
                if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    strWHERE += string.Format(" AND a.ccode = {0}", fbCustomersBuy.Code);
            }
            else
            {
                strWHERE += string.Format(" AND a.ccode {0}", fbCustomersBuy.ResultMutiCode);
            }


            // 프로젝트
            if (fbProject.Code != string.Empty)
                strWHERE += " AND a.gcode = " + fbProject.Code;

            if (m_bizMode == BizMode.SALE)
            {
                // Sales: index 1 adds route = 0. Index 2 adds route = 1 and, when specific
                // channels are ticked, a route_online list.
                if (cmbOnOffType.SelectedIndex == 1)
                {
                    strWHERE += " AND a.route = " + (cmbOnOffType.SelectedIndex - 1);
                }
                else if (cmbOnOffType.SelectedIndex == 2)
                {
                    string r_code = string.Empty;
                    for (int i = 0; i < cmbOrdRoute_Online.SelectedItems.Count; i++)
                    {
                        // Each selected item is a KeyValuePair whose ToString is '[key, value]',
                        // so splitting on the comma and removing '[' gives the key. The 'all' key
                        // 0 is skipped and the other keys are shifted down by one. Example:
                        // ticking keys 2 and 4 gives r_code '1,3'.
                        if (cmbOrdRoute_Online.SelectedItems[i].ToString().Split(',')[0].Replace("[", "") != "0")
                        {
                            r_code += Convert.ToInt32(cmbOrdRoute_Online.SelectedItems[i].ToString().Split(',')[0].Replace("[", "")) - 1 + ",";
                        }
                    }
                    // Drops the trailing comma.
                    r_code = r_code == string.Empty ? "" : r_code.Substring(0, r_code.Length - 1);

                    if (string.IsNullOrEmpty(r_code))
                    {
                        strWHERE += " AND a.route = " + (cmbOnOffType.SelectedIndex - 1);
                    }
                    else
                    {
                        // If the first selected item is 'all', no channel list is added even when
                        // other items are ticked, and the default all-selected state takes this
                        // path. Otherwise the example above gives 'route = 1 AND route_online IN
                        // (1,3)'.
                        if (cmbOrdRoute_Online.SelectedItems[0].ToString().Split(',')[0].Replace("[", "") == "0")
                        {
                            strWHERE += " AND a.route = " + (cmbOnOffType.SelectedIndex - 1);
                        }
                        else
                        {
                            strWHERE += string.Format(" AND a.route = {0} AND a.route_online IN ({1})", (cmbOnOffType.SelectedIndex - 1), r_code);
                        }
                    }
                }
            }
            else
            {
                // Buy mode has no channel picker, so index 1 or 2 maps straight to route 0 or 1.
                if (cmbOnOffType.SelectedIndex > 0) strWHERE += " AND a.route = " + (cmbOnOffType.SelectedIndex - 1);
            }

            // Index 0 is the inserted 'all' row. Any other row filters on its dictionary code.
            if (cmbState.SelectedIndex > 0)
            {
                strWHERE += " AND a.ordstate = " + cmbState.SelectedValue;
            }

            // The employee filter applies to whichever column CmbUserType selects.
            if (fbEmployees.Code.Equals(string.Empty) == false && fbEmployees.Code != null)
            {
                switch (CmbUserType.SelectedIndex)
                {
                    case 0:
                        strWHERE += " AND c.charge_code = " + fbEmployees.Code;
                        break;
                    case 1:
                        strWHERE += " AND a.charge_code = " + fbEmployees.Code;
                        break;
                    case 2:
                        strWHERE += " AND c.charge_code2 = " + fbEmployees.Code;
                        break;
                    case 3:
                        strWHERE += " AND a.charge_code_delivery = " + fbEmployees.Code;
                        break;
                }
            }

            // Visibility rule added to every query. With AddonMarsaYn, users without the
            // all-customers right see only customers whose first charge is them. Otherwise, users
            // without the other-customers right see customers whose first or second charge is
            // them.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    strWHERE += " AND c.charge_code = " + GVar.LoginUser.UserCode;
                }
            }
            else if (GVar.Auth.GetValue("(GV)OtherCustCharge_BELDAREX", AuthorityType.VIEW_OR_USE, false) == false)
            {
                strWHERE += " AND (c.charge_code = " + GVar.LoginUser.UserCode + " OR c.charge_code2 = " + GVar.LoginUser.UserCode + ")";
            }

            // Product search: the line must be this product. Before the listing is read,
            // SetSearchProdNewOrder may split mixed orders so that the product lines stand in
            // orders of their own.
            if (m_bProductOrder && fbProduct.Code != String.Empty)
            {
                strWHERE += " AND b.pcode = " + fbProduct.Code;
                SetSearchProdNewOrder(strWHERE);
            }

            // Multi-select categories; the helper supplies the comparison text placed after each
            // column.
            if (cmbCustomerCategory.SelectedItems.Count > 0)
            {
                strWHERE += string.Format(" AND c.cust_cate_code {0} ",
                    FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory));
            }
            if (cmbCustomerCategory2.SelectedItems.Count > 0)
            {
                strWHERE += string.Format(" AND c.cust_cate2_code {0} ",
                    FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2));
            }
            if (cmbCustomerCategory3.SelectedItems.Count > 0)
            {
                strWHERE += string.Format(" AND c.cust_cate3_code {0} ",
                    FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3));
            }

            // Shop order state filter on sale_ord_s joined as s. Index 1 is s.deposit 0; indexes 2
            // to 5 are s.deposit 1 with ordstate 0 to 3; index 6 is s.ord_cancel 1. All but index
            // 6 also require ord_cancel 0, and index 0 adds nothing.
            if (GVar.ConfigDB.AddonShopManage)
            {
                if (cmbOrdState.SelectedIndex == 1)
                {
                    strWHERE += " and s.ord_cancel = 0";
                    strWHERE += " and s.deposit = 0";
                }
                else if (cmbOrdState.SelectedIndex == 2)
                {
                    strWHERE += " and s.ord_cancel = 0";
                    strWHERE += " and s.deposit = 1";
                    strWHERE += " and a.ordstate = 0";
                }
                else if (cmbOrdState.SelectedIndex == 3)
                {
                    strWHERE += " and s.ord_cancel = 0";
                    strWHERE += " and s.deposit = 1";
                    strWHERE += " and a.ordstate = 1";
                }
                else if (cmbOrdState.SelectedIndex == 4)
                {
                    strWHERE += " and s.ord_cancel = 0";
                    strWHERE += " and s.deposit = 1";
                    strWHERE += " and a.ordstate = 2";
                }
                else if (cmbOrdState.SelectedIndex == 5)
                {
                    strWHERE += " and s.ord_cancel = 0";
                    strWHERE += " and s.deposit = 1";
                    strWHERE += " and a.ordstate = 3";
                }
                else if (cmbOrdState.SelectedIndex == 6)
                {
                    strWHERE += " and s.ord_cancel = 1";
                }
            }

            if (GVar.ConfigDB.AddonShopManage)
            {
                // Input type 98 marks shop-entered orders. The same value blocks batch completion
                // and deletion further down.
                if (cmbInputTypeShop.SelectedIndex != 0)
                {
                    if (cmbInputTypeShop.SelectedIndex == 1)
                        strWHERE += " AND a.input_type <> 98";
                    else
                        strWHERE += " AND a.input_type = 98";
                }
            }

            // Free-text search conditions are wrapped in parentheses so their ORs stay inside this
            // AND.
            if (!searchManageBox.IsEmpty())
                strWHERE += string.Format(" AND ({0})", searchManageBox.GetSQL());

            // Query build
            query = "";
            // With a product filter, the grouped query becomes a derived table joined to the
            // helper's midx list. That list keeps only orders whose every line passes the filter.
            if (m_bProductOrder && fbProduct.Code != String.Empty)
            {
                query = query + "SELECT * FROM (";
            }
            // Route becomes 'OFF' or 'ON' text here. ExportToSaleMaster compares it with 'ON' when
            // building slip remarks.
            query = query + " SELECT a.orddate, a.midx, IF(a.route = 0, 'OFF', 'ON') as route, a.ordstate, k.name as sttext";
            query = query + ", a.deliverydate, a.ccode, c.comp_name, c.comp_alias, a.remarks, a.ocode";
            if (m_bizMode == BizMode.SALE) query = query + ", a.route_online";

            if (GVar.ConfigDB.AddonAllalor == true)
            {
                query = query + ", c.foreign_allalor";
            }
            if (m_bLastDealdate)
            {
                query = query + ", MAX(sd_last.last_dealdate) AS last_dealdate";
            }
            // cnt is the number of joined line rows per order and sumamt is their total.
            query = query + ", SUM(b.tot_amt) AS sumamt, count(*) AS cnt";
            // sumwcnt counts open lines: a zero-quantity line with no zero delivery, or a nonzero
            // line delivered less than ordered. Example: lines (qty 5, out 5), (qty 3, out 1) and
            // (qty 0, zero-out 0) give 2.
            query = query + ", SUM(CASE WHEN ABS(b.qty) = 0  AND  b.out_zero_qty = 0 THEN 1";
            query = query + " WHEN ABS(b.qty) != 0 and ABS(b.qty) - ABS(b.out_tot_qty) > 0 ";
            query = query + " THEN 1  ELSE 0 END) AS sumwcnt ";
            // sumwamt is the open amount, worked out per line as tot_amt divided by the ordered
            // quantity, times the open quantity. Example: tot_amt 10000, qty 10, out 4 gives 1000
            // × 6 = 6000.
            query = query + ", SUM(IF(ABS(b.qty) - ABS(b.out_tot_qty) > 0, (b.tot_amt / ABS(b.qty)) * (ABS(b.qty) - ABS(b.out_tot_qty)), 0)) AS sumwamt";
            // Extra column used only by the zero-quantity HAVING rules below. The option comes
            // from the order entry form's per-mode settings.
            if (GMod.GetUserConfig("SaleOrderSaveUC_" + m_bizMode.ToString(), 1).GetValue("수량0개완납처리", "FALSE").ToUpper() == "TRUE")
            {
                query = query + ", SUM(ABS(b.qty) - ABS(b.out_zero_qty)) AS sumwcnt_zero";
            }
            if (fbProject.Code != string.Empty)
            {
                query = query + ", j.const_name";
            }
            // Adds the order and delivery charge names and the customer address built from zipcode
            // plus two address parts. For sales it also adds the vehicle number, with '0' shown as
            // empty.
            if (GVar.ConfigDB.AddonWeblink)
            {
                query = query + ", a.charge_code, charge_ord.name AS charge_name";
                query = query + ", a.charge_code_delivery, charge_delivery.name AS charge_delivery_name";
                query = query + ", CONCAT(c.zipcode , ' ', c.addr_m , ' ', c.addr_d) AS address";
                if (m_bizMode == BizMode.SALE) query = query + ", a.vehicle_code, IF(v.number = '0', '', v.number) AS vehicle_name";
            }
            // The customer's two charge names and three category names.
            query = query + ", ce.name AS cust_charge_name, ce2.name AS cust_charge2_name, cc.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name";
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                query = query + ", a.out_stock";
            }
            if (GVar.ConfigDB.AddonShopManage)
            {
                query += " , a.input_type"; //입력자료구분
            }
            // The state text tests the same conditions as the filter above, in order, so a
            // cancelled order shows as cancelled whatever its deposit or ordstate.
            if (GVar.ConfigDB.AddonShopManage)
            {
                query = query + ", CASE WHEN s.ord_cancel = 1 THEN '" + Properties.Resources.Str00488 + "'"; // 취소
                query = query + " WHEN s.deposit = 0 THEN '" + Properties.Resources.Str03277 + "'";        // 주문수신
                query = query + " WHEN s.deposit = 1 AND a.ordstate = 0 THEN '" + Properties.Resources.Str00803 + "'"; // 대기
                query = query + " WHEN s.deposit = 1 AND a.ordstate = 1 THEN '" + Properties.Resources.Str03280 + "'"; // 진행
                query = query + " WHEN s.deposit = 1 AND a.ordstate = 2 THEN '" + Properties.Resources.Str03276 + "'"; // 출하
                query = query + " WHEN s.deposit = 1 AND a.ordstate = 3 THEN '" + Properties.Resources.Str03275 + "'"; // 완료
                query += " ELSE '' END AS ordstate_text";
            }

            // Audit columns use MAX because they are not in the GROUP BY.
            query = query + ", MAX(a.data_created) AS data_created ";
            query = query + ", MAX(a.data_creator) AS data_creator, MAX(a.data_updater) AS data_updater, MAX(a.data_updated) AS data_updated";

            // Consignee fields come from the per-line delivery table when AddonOrdProdDelivery is
            // on, and from the header otherwise.
            if (GVar.ConfigDB.AddonOrdProdDelivery)
            {
                query = query + " , op.consignee_name, op.consignee_telno, op.consignee_hpno, CONCAT(op.consignee_zipcode, ' ', op.consignee_addr_m, ' ', op.consignee_addr_d) as consignee_address";
                query = query + " , op.transport_msg, op.tracking_number";
            }
            else
            {
                query = query + " , a.consignee_name, a.consignee_telno, a.consignee_hpno, CONCAT(a.consignee_zipcode, ' ', a.consignee_addr_m, ' ', a.consignee_addr_d) as consignee_address";
                query = query + " , a.transport_msg, a.tracking_number";
            }
            query += " , c.code2 AS ccode2 ";

            // Joins run header to lines to customer to product master and product detail. Alias e
            // holds the product rows whose ocode the office filter checks.
            query = query + " FROM " + m_TableM + " AS a";
            query = query + " INNER JOIN " + m_TableD + " AS b ON a.midx = b.midx";
            query = query + " INNER JOIN customers AS c ON a.ccode = c.code";
            query = query + " INNER JOIN product_m AS d ON b.pcode = d.code";
            query = query + " INNER JOIN product_d AS e ON d.code = e.pcode";
            // With AddonWeblink both charge employees are INNER joined, so an order appears only
            // when both its charge codes match an employee.
            if (GVar.ConfigDB.AddonWeblink)
            {
                query = query + " INNER JOIN employees AS charge_ord ON charge_ord.code = a.charge_code";
                query = query + " INNER JOIN employees AS charge_delivery ON charge_delivery.code = a.charge_code_delivery";
                if (m_bizMode == BizMode.SALE) query = query + " LEFT JOIN vehicle AS v ON v.code = a.vehicle_code";
            }
            // The category table is joined only when the WHERE clause refers to f.
            if (cmbProductCategory.SelectedIndex > 0)
            {
                query = query + " INNER JOIN product_category AS f ON d.prod_cate_code = f.code";
            }
            if (fbProject.Code != string.Empty)
            {
                query = query + " LEFT JOIN constrt AS j ON j.code = a.gcode AND j.ocode = a.ocode";
            }
            // State names come from the translated code dictionary, category 9, the same list
            // cmbState shows.
            query = query + " LEFT JOIN " + GMod.GetTransTable("code_dictionary") + " k ON (k.cate_code = 9 AND k.code = a.ordstate" + GMod.GetTransWhr("k") + ")";
            // These joins are INNER, so an order appears only when its customer's charges and
            // categories all match rows.
            query = query + " INNER JOIN employees AS ce ON (c.charge_code = ce.code)";
            query = query + " INNER JOIN employees AS ce2 ON (c.charge_code2 = ce2.code)";
            query = query + " INNER JOIN customer_category AS cc ON (cc.code = c.cust_cate_code)";
            query = query + " INNER JOIN customer_category2 AS cc2 ON (cc2.code = c.cust_cate2_code)";
            query = query + " INNER JOIN customer_category3 AS cc3 ON (cc3.code = c.cust_cate3_code)";
            if (GVar.ConfigDB.AddonShopManage)
            {
                query = query + " LEFT JOIN sale_ord_s AS s ON a.midx = s.midx";
            }
            if (GVar.ConfigDB.AddonOrdProdDelivery)
            {
                query = query + string.Format(" LEFT JOIN {0} AS op ON (b.midx=op.midx AND b.seq=op.seq)", DELIV_TABLE_NAME);
            }
            // Last deal date per order, taken from the sub table. Only dealtype 0 rows count, and
            // only for orders whose header date lies in the same period; the result is grouped by
            // midx.
            if (m_bLastDealdate)
            {
                query = query + string.Format(" LEFT JOIN (SELECT sd.midx, MAX(sd.dealdate) AS last_dealdate FROM {0} AS sm INNER JOIN {1} AS sd ON (sm.midx = sd.midx) WHERE sd.dealtype = 0 AND sm.{2} BETWEEN '{3:yyyy-MM-dd}' AND '{4:yyyy-MM-dd}' GROUP BY sd.midx) AS sd_last ON (sd_last.midx = a.midx)",
                    m_TableM, m_TableSub, cmbType.SelectedIndex == 0 ? "orddate" : "deliverydate", dtpDate.Text1, dtpDate.Text2);
            }
            // The WHERE clause goes after all joins and before GROUP BY, so every alias a filter
            // uses must be joined above.
            query = query + strWHERE;
            // Groups one row per order; optional columns add their own GROUP BY entries below.
            query = query + " GROUP BY a.orddate, a.midx, a.route, a.ordstate, a.deliverydate, a.ccode, c.comp_name, c.comp_alias, a.remarks, a.ocode";
            if (fbProject.Code != string.Empty)
            {
                query = query + ", j.const_name";
            }
            if (GVar.ConfigDB.AddonWeblink)
            {
                query = query + ", a.charge_code_delivery";
            }
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                query = query + ", a.out_stock";
            }
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                query = query + ", c.foreign_allalor";
            }
            if (GVar.ConfigDB.AddonShopManage)
            {
                query += ", a.input_type"; //입력자료구분
            }
            if (GVar.ConfigDB.AddonShopManage)
            {
                query += ", s.deposit, s.ord_cancel"; //s.deposit = 출고확인
            }
            if (GVar.ConfigDB.AddonOrdProdDelivery)
            {
                query += ", op.consignee_name, op.consignee_telno, op.consignee_hpno, op.consignee_zipcode, op.consignee_addr_m, op.consignee_addr_d, op.transport_msg, op.tracking_number";
            }
            // Paid state filter, applied after grouping: index 1 keeps orders with open lines and
            // index 2 keeps those with none. With the zero-quantity option on, an order whose
            // largest quantity is 0 also counts as open while sumwcnt_zero is 0. Any order counts
            // as complete when sumwcnt_zero is below 0.
            if (GMod.GetUserConfig("SaleOrderSaveUC_" + m_bizMode.ToString(), 1).GetValue("수량0개완납처리", "FALSE").ToUpper() == "TRUE")
            {
                if (cmbRemainder.SelectedIndex == 1)
                {
                    query = query
                        + " HAVING (sumwcnt > 0 OR (max(b.qty) = 0 and sumwcnt_zero = 0))";
                }
                else if (cmbRemainder.SelectedIndex == 2)
                {
                    query = query
                        + " HAVING((MAX(b.qty) > 0 and sumwcnt <= 0) OR sumwcnt_zero< 0)";
                }
            }
            else
            {
                if (cmbRemainder.SelectedIndex == 1)
                {
                    query = query
                        + " HAVING sumwcnt > 0 ";
                }
                else if (cmbRemainder.SelectedIndex == 2)
                {
                    query = query
                        + " HAVING sumwcnt <= 0";
                }
            }
            // Sorted by order date, customer name, alias and midx, so rows of one date sit
            // together for the per-date subtotals.
            query = query + " ORDER BY a.orddate, c.comp_name, c.comp_alias, a.midx";

            // Closes the derived table and joins it to the midx list of orders whose lines all
            // match.
            if (m_bProductOrder && fbProduct.Code != String.Empty)
            {
                query = query + ") AS a INNER JOIN (" + GetPcodeSearchQuery(strWHERE, false) + ") AS b ON (a.midx = b.midx)";
            }

            // Get DataTable from query
            try { m_dtTable = GVar.Db.GetDataTable(query, true); }
            catch (Exception e) { GMod.ExceptionCommon(e, true); return; }

            // The cursor goes back to the arrow once the data is in.
            this.Cursor = Cursors.Arrow;

            // If result query is null
            if (m_dtTable.Rows.Count == 0)
            {
                // With no rows, a notice is shown, the grid stays empty and the detail grid is not
                // reloaded.
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);
                return;
            }

            // The last deal date column is shown only when the query produced it.
            dataGrid1.SetColumnHidden("last_dealdate", !m_bLastDealdate);

            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count > 0)
            {
                string[] ColmNames1 = new string[] { "cnt", "sumamt", "sumwcnt" };
                string[] ColmNames2 = new string[] { "orddate" };
                // Adds a subtotal row per order date that sums cnt, sumamt and sumwcnt. The
                // isSubTotal column tested by the batch handlers comes from this step, since the
                // query selects no such column.
                dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, ColmNames2, ColmNames1, Properties.Resources.Str04549, "route");
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false);
            }

            // Reloads the lines of whichever row now has focus.
            LoadDetailGrid();
        }

        // ContentRendered
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // 로그인한 사용자에게 해당 메뉴의 권한이 있는지 체크
            // 새로고침 버튼 클릭할 수 있도록
            if (GVar.Auth.CheckAuth(this.GetType().Name + "_" + m_bizMode.ToString(), AuthorityType.VIEW_OR_USE, false) == false)
            {
                // Without view rights for the per-mode menu key, the window closes before any data
                // is read.
                this.Close();
                return;
            }
            else
            {
                // The first load runs here, after rendering, and focus then moves to the date
                // picker.
                RefreshSheet();
                dtpDate.Focus();
            }
        }
        private void cmbProductCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        private void cmbType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips the first assignment made at load, when nothing was removed, so only user
            // changes are saved. The other combo handlers follow the same rule.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("주문처별주문현황_기간구분", cmbType.SelectedIndex.ToString());
        }

        private void cmbState_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("주문처별주문현황_처리상태", cmbState.SelectedIndex.ToString());
        }

        private void cmbOnOffType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // The channel picker is shown only for sales with index 2 (on line).
            if (m_bizMode == BizMode.SALE)
            {
                if (cmbOnOffType.SelectedIndex == 2)
                {
                    cmbOrdRoute_Online.Visibility = Visibility.Visible;
                }
                else
                {
                    cmbOrdRoute_Online.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                cmbOrdRoute_Online.Visibility = Visibility.Collapsed;
            }
            m_cfgForm.SetValue("주문처별주문현황_OnOffLine구분", cmbOnOffType.SelectedIndex.ToString());
        }

        private void chkPriceHidden_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("주문처별주문현황_주문서인쇄시단가숨김", chkPriceHidden.IsChecked.ToString());
        }

        private void chkOfficePrint_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("주문처별주문현황_주문서인쇄시공급자출력", chkOfficePrint.IsChecked.ToString());
        }

        /// <summary>
        /// BatchSale checks credit limits only while this box is ticked.
        /// </summary>
        private void chkLimitOver_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("주문처별주문현황_거래처별한도금액사용", chkLimitOver.IsChecked.ToString());
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            // Choosing a customer clears the project and limits the project finder to that
            // customer.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                fbProject.ClearTextAndCode();
                m_parm.CCode = fbCustomersBuy.GetCodeToInt();
                fbProject.Parms = m_parm;
            }
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Category popup. A confirmed result selects the code in the combo and clears the
            // grid, so the list on screen never mismatches the filter.
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            window.Owner = this.Owner;
            bool? result = window.ShowDialog();
            if (result == true)
            {
                cmbProductCategory.SelectedValue = window.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }

        /// <summary>
        /// Collapse and expand both write the current state under the same key.
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        /// <summary>
        /// Help text joins three resource strings with blank lines between them.
        /// </summary>
        private void bntHelpmark_Click(object sender, RoutedEventArgs e)
        {
            string sHelpmark = Properties.Resources.Str05579 + "\n\n"
                                + Properties.Resources.Str05578 + "\n\n"
                                + Properties.Resources.Str05577;
            MsgBox.ShowInformation(sHelpmark, GMod.GetApplicationProductName());
        }

        private void btnBatchRcpt_Click(object sender, RoutedEventArgs e)
        {
            // Receives the selected waiting orders after asking first.
            ProBatchRcpt(true);
        }

        /// <summary>
        /// Checks the selection and starts BatchSale. The summed sumwcnt of the selected rows sets
        /// the progress bar total, and a sum below 1 means nothing is open.
        /// </summary>
        private void btnBatchSale_Click(object sender, RoutedEventArgs e)
        {
            long iCnt = 0;
            bool isShopManageUse = false;

            if (dataGrid1.SelectedItems.Count <= 0)
            {
                MessageBox.Show(Properties.Resources.Str05005);
                return;
            }

            foreach (DataRowView dv in dataGrid1.SelectedItems)
            {
                iCnt += (long)GMod.ConvertToInt(dv.Row["sumwcnt"].ToString());
                if (GVar.ConfigDB.AddonShopManage)
                {
                    // Any shop-entered order (input_type 98) in the selection blocks the whole
                    // run.
                    if (GMod.ConvertToInt(dv.Row["input_type"].ToString()) == 98)
                    {
                        isShopManageUse = true;
                    }
                }
            }

            if (iCnt < 1)
            {
                MessageBox.Show(Properties.Resources.Str05563);
                return;
            }

            if (isShopManageUse)
            {
                MessageBox.Show("쇼핑몰 자료는 완납처리 불가");
                return;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.Str05576) == MessageBoxResult.No)
            {
                return;
            }

            // A false result shows the failure message and skips the refresh; a true result
            // refreshes the list.
            if (BatchSale(iCnt) == false)
            {
                MessageBox.Show(Properties.Resources.Str05564);
                return;
            }

            RefreshSheet();
        }

        //납품일 조회로 완납처리
        private bool BatchSale(long _totCnt)
        {
            // Completes the open lines of each selected order. It asks once for a date and options
            // and can write sale slips, one per order or bound per customer. It then posts every
            // open line through OrderDelivery and moves the order to the configured state. It
            // returns false when the dialog is cancelled or when a slip, slip line or posting
            // fails.
            bool isReturnItem = false;
            int iModuSignSkipCnt = 0;
            // Template row for the dialog. It takes the delivery date of the first selected row
            // that has one, plus the login office.
            DataRow _tempNewRow = m_dtTable.NewRow();

            foreach (DataRowView dv in dataGrid1.SelectedItems)
            {
                if (!string.IsNullOrEmpty(dv.Row["deliverydate"].ToString()))
                {
                    _tempNewRow["deliverydate"] = dv.Row["deliverydate"];
                }

                if (!string.IsNullOrEmpty(dv.Row["deliverydate"].ToString()))
                    break;
            }

            _tempNewRow["ocode"] = GVar.LoginUser.OfficeCode;

            // Per-customer storehouse applies only when the database user allows it and the
            // per-mode option is on. The dialog is told so it can prepare for it.
            bool m_bUseCustScode = false;

            if (m_bUseStoreHousePlace)
            {
                if (GMod.GetUserConfig("OrderLIstReportUC_" + m_bizMode.ToString(), 1).GetValue("완납시관할창고사용", "False").ToUpper() == "TRUE")
                {
                    m_bUseCustScode = true;
                }
                else
                {
                    m_bUseCustScode = false;
                }
            }

            SaleOrderSaveDeliveryAllDialog dlg = new SaleOrderSaveDeliveryAllDialog(this.m_bizMode, _tempNewRow, true, "", "", true);
            dlg.Owner = this.Owner;
            dlg.m_bUseCustScode = m_bUseCustScode; // 관할창고 불러와야 하므로
            bool? dlgResult = dlg.ShowDialog();
            if (dlgResult != true)
            {
                return false;
            }

            // Dialog results: the slip and posting date, whether to write sale slips, the default
            // storehouse, and whether consecutive orders of one customer share a slip.
            DateTime dtmStd = dlg.ResultDate;
            bool isExportSale = dlg.ResultIsExportSale;
            int iScode = dlg.ResultStorehouseCode;
            bool isBindSale = dlg.ResultIsBindSale;

            // WMS location codes are read only with AddonWms and stay 0 otherwise.
            int iRcode = 0;
            int iRCcode = 0;
            if (GVar.ConfigDB.AddonWms)
            {
                iRcode = dlg.ResultRcodeCode;
                iRCcode = dlg.ResultRCcodeCode;
            }

            int iEmp = dlg.ResultEmp;

            // With AddonCp2201Yn a second employee code is also taken.
            int iEmp_Cp = 0;
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                iEmp = dlg.ResultEmp;
                iEmp_Cp = dlg.ResultEmp_Cp;
            }

            // saleMidx is the slip being filled, or -1 when there is none. preCcode is the last
            // customer that passed the credit check.
            int saleMidx = -1;
            int branchCcode = 0;
            int preCcode = 0;
            double totalCheckAmt = 0;
            int iChargeCode = 0;

            int iBrinelixPrintType = 0;
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                iBrinelixPrintType = dlg.ResultBrinelixPrintType;
            }

            // The progress maximum is the summed open line count from the caller. It advances once
            // per posted line.
            MjWpfForms.ProgressDialog pDlg = new ProgressDialog();
            pDlg.Show(this.Owner, Properties.Resources.Str04348, _totCnt);

            // oldCcodeStr and ExistRow remember the customer and header row of the last slip, so
            // the next order of that customer can be bound to it. existSalseSeq is the last seq
            // written in that slip.
            String oldCcodeStr = "";
            String currCcodeStr = "";
            DataRow ExistRow = null;
            int existSalseSeq = 0;

            try
            {
                DataTable dtScodeList = null;
                // Looks up the home storehouse of every selected customer once, before the loop.
                // Empty codes from subtotal rows are left out of the IN list.
                if (m_bUseStoreHousePlace && GMod.GetUserConfig("OrderLIstReportUC_" + m_bizMode.ToString(), 1).GetValue("완납시관할창고사용", "False").ToUpper() == "TRUE")
                {
                    List<string> list = new List<string>();
                    string sql = "";

                    foreach (DataRowView dv in dataGrid1.SelectedItems)
                    {
                        list.Add(dv.Row["ccode"].ToString());
                    }

                    sql = "SELECT c.code, c.scode";
                    sql += " FROM customers AS c";
                    sql += " WHERE";
                    sql += string.Format(" c.code IN ({0})", string.Join(",", list.Where(x => !string.IsNullOrEmpty(x))));
                    dtScodeList = GVar.Db.GetDataTable(sql);
                }

                // 거래처별 품목 비고
                Dictionary<string, string> custBigoMap = null;
                // Customer-product remarks are loaded once into a map keyed 'pcode_ccode', and for
                // duplicates the first row wins. ExportToSaleDetail builds the same key.
                if (GVar.ConfigDB.AddonCustomerProductBigo)
                {
                    custBigoMap = new Dictionary<string, string>();
                    DataTable bigoTable = GVar.Db.GetDataTable("SELECT pcode, ccode, remarks FROM customer_x_product_bigo");
                    if (bigoTable != null)
                    {
                        foreach (DataRow bigoRow in bigoTable.Rows)
                        {
                            string bigoKey = bigoRow["pcode"].ToString() + "_" + bigoRow["ccode"].ToString();
                            if (!custBigoMap.ContainsKey(bigoKey))
                            {
                                custBigoMap[bigoKey] = bigoRow["remarks"].ToString();
                            }
                        }
                    }
                }

                foreach (DataRowView _dr in dataGrid1.SelectedItems)
                {
                    currCcodeStr = _dr.Row["ccode"].ToString();
                    // Only orders that have open lines and are not subtotal rows are processed.
                    if (GMod.ConvertToInt(_dr.Row["sumwcnt"].ToString()) > 0)
                    {
                        if (_dr.Row["isSubTotal"].ToString().Equals("") || _dr.Row["isSubTotal"].ToString().Equals("0")) //집계행이 아닌행
                        {
                            // Under this add-on combination, a sale customer whose document check
                            // fails is skipped and counted for the message at the end.
                            if (GVar.ConfigDB.AddonModuSign && GVar.ConfigDB.AddonBrinelix1937Yn && m_bizMode == BizMode.SALE && CustomersTable.CheckModuSignDoc_ExportTo(int.Parse(currCcodeStr), true) == false)
                            {
                                iModuSignSkipCnt++;
                                continue;
                            }

                            if (m_bizMode == BizMode.SALE)
                            {
                                if (chkLimitOver.IsChecked == true) // 출고의 경우 거래처 한도액 체크
                                {
                                    // The credit check runs only when the customer changes, using
                                    // the open amount of that customer's first order; later orders
                                    // of the same customer pass unchecked. A customer over its
                                    // limit is skipped without updating preCcode, so its next
                                    // order is tested again. Example: rows for customers 7, 7, 9
                                    // test 7 once and 9 once when 7 passes.
                                    branchCcode = GMod.ConvertToInt(_dr.Row["ccode"].ToString());
                                    totalCheckAmt = GMod.ConvertToDouble(_dr.Row["sumwamt"].ToString());
                                    if (preCcode == 0 || preCcode != branchCcode)
                                    {
                                        if (CustomersTable.IsOverCreditLimit(GVar.Db, GMod.ConvertToInt(_dr.Row["ccode"].ToString()), totalCheckAmt) == true)
                                        {
                                            continue;
                                        }
                                        preCcode = branchCcode;
                                    }
                                }
                            }

                            if (m_bUseStoreHousePlace && GMod.GetUserConfig("OrderLIstReportUC_" + m_bizMode.ToString(), 1).GetValue("완납시관할창고사용", "False").ToUpper() == "TRUE")
                            {
                                // Each order starts from the dialog storehouse and takes the
                                // customer's own when the lookup has a row for it.
                                iScode = dlg.ResultStorehouseCode;
                                foreach (DataRow dr in dtScodeList.Rows)
                                {
                                    if (dr["code"].ToString().Equals(_dr.Row["ccode"].ToString()))
                                    {
                                        iScode = GMod.ConvertToInt(dr["scode"]);
                                        break;
                                    }
                                }
                            }

                            DataRow _tmpRowMst = null;
                            iChargeCode = 0;
                            if (isExportSale)
                            {
                                // Reuses the previous slip when binding is on and this order
                                // belongs to that slip's customer. Otherwise a new slip header is
                                // inserted and its midx kept.
                                if ((saleMidx != -1 && currCcodeStr == oldCcodeStr) && isBindSale)
                                {
                                    _tmpRowMst = ExistRow;
                                }
                                else
                                {
                                    TableBase SaleMst = new SaleMstTable(GVar.Db, m_bizMode);
                                    DataTable SaleMstDt = GVar.Db.GetEmptyDataTable(SaleMst.TableName);
                                    _tmpRowMst = SaleMst.GetNewRow(SaleMstDt);
                                    oldCcodeStr = currCcodeStr; // 이전에 저장되었던 거래처가 다시 나타날 경우도 구별하려면 idx 비교
                                    existSalseSeq = 0;
                                    // -1 means validation or insert failed, and the run stops.
                                    saleMidx = ExportToSaleMaster(SaleMst, _tmpRowMst, _dr.Row, dtmStd, GMod.ConvertToInt(_dr.Row["ccode"]), GMod.ConvertToInt(_dr.Row["ocode"]));
                                }

                                // With AddonWeblink, the order's delivery charge becomes the slip
                                // line charge.
                                if (GVar.ConfigDB.AddonWeblink)
                                {
                                    iChargeCode = GMod.ConvertToInt(_dr.Row["charge_code_delivery"]);
                                }

                                if (saleMidx == -1)
                                {
                                    // 실패
                                    pDlg.Close();
                                    return false;
                                }
                            }

                            TableBase SaleDet = null;
                            DataTable SaleDetDt = null;

                            if (isExportSale)
                            {
                                SaleDet = new SaleDetTable(GVar.Db, m_bizMode);
                                SaleDetDt = GVar.Db.GetEmptyDataTable(SaleDet.TableName);
                            }

                            // 수량이 0개인 품목도 완납 처리하면 출고전표에 등록된다.
                            string midx = _dr.Row["midx"].ToString();
                            string sql = string.Empty;

                            StringBuilder strSql = new StringBuilder();

                            // Open lines of the order in seq order. With the zero-quantity option
                            // on, zero-quantity lines with no zero delivery are included so they
                            // are posted too.
                            strSql.Append(GetSqlSelect());

                            if (GMod.GetUserConfig("SaleOrderSaveUC_" + m_bizMode.ToString(), 1)
                                .GetValue("수량0개완납처리", "FALSE").ToUpper() == "TRUE")
                            {
                                // 처리될 자료
                                strSql.AppendFormat(
                                    " where a.midx={0} and (ABS(qty) - ABS(out_tot_qty) > 0 OR (qty = 0 AND out_zero_qty = 0))",
                                    midx);
                            }
                            else
                            {
                                // 처리될 자료
                                strSql.AppendFormat(" where a.midx={0} and ABS(qty) - ABS(out_tot_qty) > 0", midx);
                            }
                            strSql.Append(" order by a.seq");

                            sql = strSql.ToString();

                            DataTable dt = GVar.Db.GetDataTable(sql);


                            int iCount = 0;
                            foreach (DataRow itemRow in dt.Rows)
                            {
                                // 잔량
                                double _dourStockQt;
                                // The quantity to post is the remainder, ordered minus delivered;
                                // a negative value is a return.
                                _dourStockQt = (double)itemRow["remainder_qty"];

                                // With AddonMarsaYn, a return line that the customer check refuses
                                // is skipped and reported after the run. The rest of the order
                                // still proceeds.
                                if (GVar.ConfigDB.AddonMarsaYn && m_bizMode == BizMode.SALE && (_dourStockQt < 0)
                                    && CustomersTable.ProdReturnCheck(_dr.Row["ccode"].ToString(), itemRow["pcode"].ToString(), itemRow["pname"].ToString(), _dourStockQt) == false)
                                {
                                    isReturnItem = true;
                                    continue;
                                }

                                if (isExportSale)
                                {
                                    iCount++;
                                    int iSeq = iCount;

                                    if ((saleMidx != -1 && currCcodeStr == oldCcodeStr) && isBindSale)
                                    {
                                        existSalseSeq++;
                                        iSeq = existSalseSeq;
                                    }
                                    else
                                    {
                                        existSalseSeq = iCount;
                                    }

                                    DataRow _tmpRowDet = SaleDet.GetNewRow(SaleDetDt);
                                    // With AddonWeblink, the delivery charge is passed and the
                                    // dialog employees are not. Otherwise the dialog employees and
                                    // the print type are passed.
                                    if (GVar.ConfigDB.AddonWeblink)
                                    {
                                        if (ExportToSaleDetail(iSeq, itemRow, _tmpRowDet, _tmpRowMst, SaleDet, _dourStockQt, iScode, iChargeCode, 0, 0, iRcode, iRCcode, 0, custBigoMap) == false)
                                        {
                                            pDlg.Close();
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        if (ExportToSaleDetail(iSeq, itemRow, _tmpRowDet, _tmpRowMst, SaleDet, _dourStockQt, iScode, 0, iEmp, iEmp_Cp, iRcode, iRCcode, iBrinelixPrintType, custBigoMap) == false)
                                        {
                                            pDlg.Close();
                                            return false;
                                        }
                                    }
                                }


                                // existSalseSeq is the seq of the sale line just written (0 when no sale is made).
                                if (m_dbDet.OrderDelivery(itemRow, _dourStockQt, OrderProceedType.Delivery, dtmStd, string.Empty, saleMidx, existSalseSeq, false, true) <= 0)
                                {
                                    // A posting that affects no row stops the whole run.
                                    pDlg.Close();
                                    return false;
                                }

                                pDlg.Increase();
                            }

                            if (string.IsNullOrEmpty(oldCcodeStr)) oldCcodeStr = _dr.Row["ccode"].ToString();

                            // Keeps the slip header for binding. Otherwise saleMidx returns to -1,
                            // so the next order starts its own slip.
                            if ((saleMidx != -1 && currCcodeStr == oldCcodeStr) && isBindSale)
                            {
                                ExistRow = _tmpRowMst;
                            }
                            else
                            {
                                saleMidx = -1;
                            }


                            // 완납처리
                            sql = "UPDATE " + m_TableM + " SET ordstate = " + GMod.GetUserConfig("SaleOrderSaveUC_SALE", 1).GetValue("완납시진행상태", "1")
                                + ", data_updater = " + GVar.LoginUser.UserCode
                                + (m_cfgForm.GetValue("완납시납품일자변경", false.ToString()) == "True" ? ", deliverydate = '" + dtmStd.ToString("yyyy-MM-dd") + "' " : "")
                                + " WHERE ordstate < 2 AND midx = " + midx;
                            // Sets the header state to the value chosen on the order entry form
                            // (default 1), but only while the state is below 2. Depending on a
                            // setting, it also sets the delivery date to the posting date.
                            GVar.Db.ExecuteNonQuery(sql);

                            // WebLink는 납품일자를 별도로 입력받기 때문에, 배치완납 시 지정된 납품일자로
                            // 주문서의 deliverydate를 등록한다.
                            if (GVar.ConfigDB.AddonWeblink)
                            {
                                // AddonWeblink always sets the delivery date to the posting date.
                                sql = "UPDATE " + m_TableM + " SET " + " deliverydate = '" + dtmStd.ToString("yyyy-MM-dd") + "' WHERE midx = " + midx;
                                GVar.Db.ExecuteNonQuery(sql);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception is reported and the progress dialog is closed.
                GMod.ExceptionCommon(e, true);
                pDlg.Close();
            }

            pDlg.Close();

            // Notices for skipped return lines and skipped documents appear after the run.
            if (GVar.ConfigDB.AddonMarsaYn && m_bizMode == BizMode.SALE && (isReturnItem))
            {
                MessageBox.Show("반품불가 상품이 존재합니다." + "\n\n" + "해당상품은 완납이 되지 않습니다." + "\n\n" + "확인 후 해당건은 다시 시도하여 주십시오.", "확인");
            }

            if (GVar.ConfigDB.AddonModuSign && GVar.ConfigDB.AddonBrinelix1937Yn && m_bizMode == BizMode.SALE && iModuSignSkipCnt > 0)
            {
                MessageBox.Show("계약상태가 [모든서명/열람완료]가 아닌 자료가 있습니다." + "\n\n" + "해당 건은 확인 후 다시 시도하여 주십시오.", "확인");
            }

            FloatMsg.Show(Properties.Resources.Str04060, this, false);
            return true;
        }

        private void btnBatchDelivery_Click(object sender, RoutedEventArgs e)
        {
            long iCnt = 0;

            if (dataGrid1.SelectedItems.Count <= 0)
            {
                MessageBox.Show(Properties.Resources.Str05005);
                return;
            }

            // Counts selected rows in state 1. DataRow column lookup ignores letter case, so
            // 'ordState' finds ordstate.
            foreach (DataRowView dv in dataGrid1.SelectedItems)
            {
                if (GMod.ConvertToInt(dv.Row["ordState"].ToString()) == 1 && dv.Row["ordState"].ToString() != "")
                {
                    iCnt++;
                }
            }

            if (iCnt < 1)
            {
                MessageBox.Show(Properties.Resources.Str09149);
                return;
            }

            // The list is refreshed only after BatchDelivery returns true.
            if (BatchDelivery(iCnt) == false)
            {
                MessageBox.Show(Properties.Resources.Str09150);
                return;
            }

            RefreshSheet();
        }

        // 일괄 출하처리
        private bool BatchDelivery(long _totCnt)
        {
            // Moves selected state-1 orders to state 2. The ordstate < 2 condition leaves orders
            // that are already further along untouched.
            if (MsgBox.ShowYesNo(Properties.Resources.Str09151) == MessageBoxResult.No) return false;
            DataRow _tempNewRow = m_dtTable.NewRow();

            MjWpfForms.ProgressDialog pDlg = new ProgressDialog();
            pDlg.Show(this.Owner, Properties.Resources.Str04348, _totCnt);

            try
            {
                foreach (DataRowView _dr in dataGrid1.SelectedItems)
                {
                    // Subtotal rows have an empty or nonzero isSubTotal and are skipped.
                    if (_dr.Row["isSubTotal"].ToString().Equals("") || _dr.Row["isSubTotal"].ToString().Equals("0")) //집계행이 아닌행
                    {
                        if (GMod.ConvertToInt(_dr.Row["ordState"].ToString()) == 1)
                        {
                            string midx = _dr.Row["midx"].ToString();
                            string sql = string.Empty;

                            sql = "";
                            // 진행 > 출하처리
                            sql = "UPDATE " + m_TableM + " SET ordstate = 2" + ", data_updater = " + GVar.LoginUser.UserCode
                                + " WHERE ordstate < 2 AND midx = " + midx;
                            GVar.Db.ExecuteNonQuery(sql);

                            pDlg.Increase();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e, true);
                pDlg.Close();
            }

            pDlg.Close();

            FloatMsg.Show(Properties.Resources.Str04060, this, false);
            return true;
        }

        // 납품처리 대상 주문상세 조회 SQL
        private string GetSqlSelect()
        {
            // Select used by BatchSale: all line columns plus remainder_qty, product codes and
            // pack sizes. The caller appends a WHERE on a.midx and ORDER BY a.seq, so the line
            // table must keep the alias a.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select a.*, (a.qty - a.out_tot_qty) as remainder_qty");
            strSql.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty");
            strSql.Append(", p.bowlpackqty");
            // Consignee fields are selected only with AddonSaleDelivery, from the per-line table
            // or the header, matching what ExportToSaleDetail copies under the same flag.
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                if (GVar.ConfigDB.AddonOrdProdDelivery)
                {
                    strSql.Append(", op.consignee_name, op.consignee_zipcode, op.consignee_addr_m");
                    strSql.Append(", op.consignee_addr_d, op.consignee_telno");
                    strSql.Append(", op.consignee_hpno, op.transport_msg, op.tracking_number");
                }
                else
                {
                    strSql.Append(", m.consignee_name, m.consignee_zipcode, m.consignee_addr_m");
                    strSql.Append(", m.consignee_addr_d, m.consignee_telno");
                    strSql.Append(", m.consignee_hpno, m.transport_msg, m.tracking_number");
                }
            }
            strSql.AppendFormat(" from {0} a", m_TableD);
            strSql.Append(" inner join product_m p on a.pcode = p.code");
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                strSql.AppendFormat(" inner join {0} as m on a.midx = m.midx", m_TableM);
            }
            if (GVar.ConfigDB.AddonOrdProdDelivery)
            {
                strSql.AppendFormat(" LEFT JOIN {0} AS op ON a.midx=op.midx AND a.seq=op.seq", DELIV_TABLE_NAME);
            }
            return strSql.ToString();
        }

        // 출고전표 마스터 등록
        private int ExportToSaleMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _dtOrdMst, DateTime _destDate, int _ccode, int _ocode)
        {
            // Slip header: posting date, customer, office and the order-export input path.
            _dtRowMst["dealdate"] = _destDate;
            _dtRowMst["ccode"] = _ccode;
            _dtRowMst["ocode"] = _ocode;
            _dtRowMst["input_type"] = DataInputPath.ORDER_EXPORT;

            // Remarks mode comes from the order entry form. Mode 0 copies the order remarks.
            // Otherwise online orders get a channel label picked by route_online 0 to 3, and mode
            // 2 appends the order remarks after it; off-line orders copy their remarks. Example:
            // mode 2, route_online 1 and remarks 'urgent' give the second label followed by '
            // urgent'.
            int iRemarksType = GMod.ConvertToInt(GMod.GetUserConfig("SaleOrderSaveUC_SALE", 1).GetValue("완납시전표비고처리", "0"));
            if (iRemarksType == 0)
            {
                _dtRowMst["remarks"] = _dtOrdMst["remarks"].ToString();
            }
            else if (_dtOrdMst["route"].ToString() == "ON")
            {
                string sRemarks = string.Empty;
                switch (GMod.ConvertToInt(_dtOrdMst["route_online"]))
                {
                    case 0:
                        sRemarks = "[온라인수발주 주문자료]";
                        break;
                    case 1:
                        sRemarks = "[스마트발주 주문자료]";
                        break;
                    case 2:
                        sRemarks = "[발주퀵(Web) 주문자료]";
                        break;
                    case 3:
                        sRemarks = "[발주퀵(App) 주문자료]";
                        break;
                }
                if (iRemarksType == 2)
                {
                    sRemarks = sRemarks + " " + _dtOrdMst["remarks"].ToString();
                }
                _dtRowMst["remarks"] = sRemarks;
            }
            else
            {
                _dtRowMst["remarks"] = _dtOrdMst["remarks"].ToString();
            }

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // A validation failure shows the table's message, or a general one, and returns -1,
            // which BatchSale treats as a stop.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != String.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return -1;
            }
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            // midx is read back from the row after the insert.
            return (int)_dtRowMst["midx"];
        }

        // 출고전표 상세 등록
        private bool ExportToSaleDetail(int _saleSeq, DataRow _dtRowSourceDet, DataRow _dtRowSaleDet, DataRow _dtRowSaleMst, TableBase _dbSaleDet, double _qty, int _scode, int _charge_code = 0, int _iEmp = 0, int _iEmp_Cp = 0, int _rcode = 0, int _rccode = 0, int _hpfprinttype = 0, Dictionary<string, string> _custBigoMap = null)
        {
            // Columns copied unchanged from the order line.
            string[] strColumns = new string[] { "pcode", "pname", "pnorm", "price", "remarks", "unit_det", "pricetype" };
            // The tax calculation type is read from the slip customer's vattype.
            TaxCalculateType calcType = (TaxCalculateType)Convert.ToSByte(GVar.Db.ExecuteScalar("SELECT vattype FROM customers WHERE code = " + _dtRowSaleMst["ccode"], false));
            TaxType srcTaxType = (TaxType)Convert.ToSByte(_dtRowSourceDet["tax_type"]);
            TaxType taxType;
            int iScode;
            int iRcode = 0;
            int iRCcode = 0;

            // Sale returns (negative quantity) go to the return storehouse when that option is on,
            // and the WMS codes then stay 0.
            if (m_bizMode == BizMode.SALE && _qty < 0 && GVar.ConfigDB.OptReturnStoreHouseUse)
            {
                // 반품창고 사용
                iScode = GVar.ConfigDB.OptReturnStoreHouseCode;
            }
            else
            {
                iScode = _scode;
                if (GVar.ConfigDB.AddonWms)
                {
                    iRcode = _rcode;
                    iRCcode = _rccode;
                }
            }

            for (int i = 0; i < strColumns.Length; i++)
            {
                _dtRowSaleDet[strColumns[i]] = _dtRowSourceDet[strColumns[i]];
            }

            if (GVar.ConfigDB.AddonBoxPrice)
            {
                _dtRowSaleDet["box_price"] = _dtRowSourceDet["box_price"];
            }
            if (GVar.ConfigDB.AddonWeblink)
            {
                _dtRowSaleDet["fish_qty"] = _dtRowSourceDet["fish_qty"];
            }
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                _dtRowSaleDet["dc_bigo"] = _dtRowSourceDet["dc_bigo"];
            }

            // A zero-tax customer turns normal-tax lines into zero-tax lines on the slip; other
            // tax types are kept.
            if (calcType == TaxCalculateType.ZERO_TAX && srcTaxType == TaxType.NORMAL_TAX)
            {
                taxType = TaxType.ZERO_TAX;
            }
            else
            {
                taxType = srcTaxType;
            }

            // Amounts start as the order line's values and are kept when the whole line is posted.
            double supAmt = (double)_dtRowSourceDet["sup_amt"];
            double vat = (double)_dtRowSourceDet["vat"];
            double dc = (double)_dtRowSourceDet["dc"];
            double totAmt = (double)_dtRowSourceDet["tot_amt"];
            double boxQty = (double)_dtRowSourceDet["box_qty"];
            double bowlQty = (double)_dtRowSourceDet["bowl_qty"];
            double pceQty = (double)_dtRowSourceDet["pce_qty"];
            double qty = (double)_dtRowSourceDet["qty"];
            int packQty = (int)_dtRowSourceDet["packqty"];
            int bowlPackQty = (int)_dtRowSourceDet["bowlpackqty"];

            // 잔량만 출고하는 경우 금액 재계산
            if (qty != _qty)
            {
                // Partial posting: the amounts are recomputed for the posted quantity.
                double price = (double)_dtRowSourceDet["price"];
                double amt = 0;
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    double boxPrice = (double)_dtRowSourceDet["box_price"];
                    double bowlAmt = 0;
                    double pceAmt = 0;
                    // With box prices, the quantity is split into boxes, bowls and pieces and each
                    // part is priced: boxes at box_price, bowls at pack size times unit price, and
                    // pieces at unit price.
                    GMod.CalculateQtyToBox(_qty, packQty, bowlPackQty, out boxQty, out bowlQty, out pceQty);
                    double boxAmt = boxQty * boxPrice;
                    bowlAmt = bowlPackQty * bowlQty * price;
                    pceAmt = pceQty * price;
                    amt = boxAmt + bowlAmt + pceAmt;
                }
                else
                {
                    // Otherwise the box, bowl and piece counts scale with the posted share, and
                    // the amount is price times quantity. Example: qty 10, box_qty 2 and posting 4
                    // give Math.Round(0.8) = 1. Math.Round rounds halves to even, so 2.5 becomes
                    // 2.
                    boxQty = Math.Round((double)_dtRowSourceDet["box_qty"] / qty * _qty);
                    bowlQty = Math.Round((double)_dtRowSourceDet["bowl_qty"] / qty * _qty);
                    pceQty = Math.Round((double)_dtRowSourceDet["pce_qty"] / qty * _qty);
                    amt = price * _qty;
                }
                // The discount scales the same way, so dc 1000 over qty 10 with 4 posted gives
                // 400. Supply, VAT and total are then recomputed from amount, tax types and
                // discount.
                dc = Math.Round((double)_dtRowSourceDet["dc"] / qty * _qty);
                FnPrice.GetAmtVatTot(amt, srcTaxType, calcType, out supAmt, out vat, out totAmt, dc, m_bizMode);
            }

            for (int i = 0; i < strColumns.Length; i++)
            {
                _dtRowSaleDet[strColumns[i]] = _dtRowSourceDet[strColumns[i]];
            }

            _dtRowSaleDet["midx"] = _dtRowSaleMst["midx"];
            _dtRowSaleDet["seq"] = _saleSeq;
            _dtRowSaleDet["tax_type"] = taxType;
            // The quantity written is the posted quantity, not the ordered one.
            _dtRowSaleDet["qty"] = _qty;
            _dtRowSaleDet["sup_amt"] = supAmt;
            _dtRowSaleDet["vat"] = vat;
            _dtRowSaleDet["dc"] = dc;
            _dtRowSaleDet["tot_amt"] = totAmt;
            _dtRowSaleDet["box_qty"] = boxQty;
            _dtRowSaleDet["bowl_qty"] = bowlQty;
            _dtRowSaleDet["pce_qty"] = pceQty;
            _dtRowSaleDet["scode"] = iScode;
            if (GVar.ConfigDB.AddonWms)
            {
                _dtRowSaleDet["rcode"] = iRcode;
                _dtRowSaleDet["rccode"] = iRCcode;
            }

            // Charge code: the dialog employee when one is given, else the order header's charge.
            // AddonCp2201Yn then sets both dialog employees, or else AddonWeblink sets the passed
            // delivery charge, which BatchSale passes with employee 0.
            if (_iEmp > 0)
            {
                _dtRowSaleDet["charge_code"] = _iEmp;
            }
            else
            {
                _dtRowSaleDet["charge_code"] = GVar.Db.ExecuteScalarObject("SELECT charge_code FROM " + m_TableM + " WHERE midx = " + _dtRowSourceDet["midx"]);
            }

            // The project code comes from the filter box on this form.
            _dtRowSaleDet["gcode"] = fbProject.GetCodeToInt();
            _dtRowSaleDet["input_type"] = DataInputPath.ORDER_EXPORT;
            _dtRowSaleDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowSaleDet["data_updater"] = GVar.LoginUser.UserCode;

            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                _dtRowSaleDet["charge_code"] = _iEmp;
                _dtRowSaleDet["charge_code_cp"] = _iEmp_Cp;
            }
            else if (GVar.ConfigDB.AddonWeblink)
            {
                _dtRowSaleDet["charge_code"] = _charge_code;
            }

            // Consignee details are copied under AddonSaleDelivery. Under one add-on pair, the
            // tracking number comes from invoiceno_det_moto instead.
            if (GVar.ConfigDB.AddonSaleDelivery)
            {
                _dtRowSaleDet["consignee_name"] = _dtRowSourceDet["consignee_name"];
                _dtRowSaleDet["consignee_zipcode"] = _dtRowSourceDet["consignee_zipcode"];
                _dtRowSaleDet["consignee_addr_m"] = _dtRowSourceDet["consignee_addr_m"];
                _dtRowSaleDet["consignee_addr_d"] = _dtRowSourceDet["consignee_addr_d"];
                _dtRowSaleDet["consignee_telno"] = _dtRowSourceDet["consignee_telno"];
                _dtRowSaleDet["consignee_hpno"] = _dtRowSourceDet["consignee_hpno"];
                _dtRowSaleDet["transport_msg"] = _dtRowSourceDet["transport_msg"];
                if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor)
                {
                    _dtRowSaleDet["tracking_number"] = _dtRowSourceDet["invoiceno_det_moto"];
                }
                else
                {
                    _dtRowSaleDet["tracking_number"] = _dtRowSourceDet["tracking_number"];
                }
            }

            // These order number pairs are copied only for sales.
            if (GVar.ConfigDB.AddonGodo5 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                _dtRowSaleDet["godo5_orderno_mast"] = _dtRowSourceDet["godo5_orderno_mast"];
                _dtRowSaleDet["godo5_orderno_det"] = _dtRowSourceDet["godo5_orderno_det"];
            }
            if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                _dtRowSaleDet["cafe24_orderno_mast"] = _dtRowSourceDet["cafe24_orderno_mast"];
                _dtRowSaleDet["cafe24_orderno_det"] = _dtRowSourceDet["cafe24_orderno_det"];
            }
            if (GVar.ConfigDB.AddonBrinelix1937Yn)
            {
                _dtRowSaleDet["brinelix_print_type"] = _hpfprinttype;
            }

            // 거래처별 품목 비고
            if (GVar.ConfigDB.AddonCustomerProductBigo && _custBigoMap != null && _dtRowSaleDet.Table.Columns.Contains("cust_product_bigo"))
            {
                // The remark lookup uses the same 'pcode_ccode' key as the map built in BatchSale
                // and is skipped when either code is not positive. A missing key writes an empty
                // string.
                int iPcode = GMod.ConvertToInt(_dtRowSourceDet["pcode"]);
                int iCcode = GMod.ConvertToInt(_dtRowSaleMst["ccode"]);
                if (iPcode > 0 && iCcode > 0)
                {
                    string bigoKey = iPcode.ToString() + "_" + iCcode.ToString();
                    _dtRowSaleDet["cust_product_bigo"] = _custBigoMap.ContainsKey(bigoKey) ? _custBigoMap[bigoKey] : string.Empty;
                }
            }

            if (m_bizMode == BizMode.SALE)
            {
                SaleDetTable saleDetTable = new SaleDetTable(GVar.Db, BizMode.SALE);
                // Sale lines store the product's buy price for the office as cost_self.
                _dtRowSaleDet["cost_self"] = saleDetTable.selectBuyprice(Convert.ToInt32(_dtRowSourceDet["pcode"]), Convert.ToInt32(_dtRowSaleMst["ocode"]));
            }

            if (!_dbSaleDet.IsValidInput(SaveMode.ADDNEW, _dtRowSaleDet))
            {
                if (_dbSaleDet.LastInvalidErrMessage != String.Empty)
                {
                    MessageBox.Show(_dbSaleDet.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            // The line is inserted together with the slip header row.
            if (!_dbSaleDet.InsertRow(_dtRowSaleDet, _dtRowSaleMst, true, false))
            {
                return false;
            }

            return true;
        }

        // 일괄접수 (대기 > 진행)
        private void ProBatchRcpt(bool _bQust, bool _PrintYN = false)
        {
            // Receives selected state-0 orders by setting them to state 1. _bQust asks the receive
            // question and _PrintYN asks the post-print question, so the print path asks only its
            // own question.
            long iCnt = 0;
            string sql;

            foreach (DataRowView dv in dataGrid1.SelectedItems)
            {
                iCnt++;
                if (dv.Row["ordstate"].ToString().Equals("0"))
                {
                    if (dv.Row["isSubTotal"].ToString().Equals("")) break;
                    if (dv.Row["isSubTotal"].ToString().Equals("0")) break;
                }
            }

            if (iCnt > dataGrid1.SelectedItems.Count)
            {
                MessageBox.Show(Properties.Resources.Str05589);
                return;
            }

            // A No answer to either question stops before any update.
            if (_bQust && MsgBox.ShowYesNo(Properties.Resources.Str05565) == MessageBoxResult.No)
            {
                return;
            }

            if (_PrintYN && MsgBox.ShowYesNo(Properties.Resources.Str05590) == MessageBoxResult.No)
            {
                return;
            }

            double dTotCnt = dataGrid1.SelectedItems.Count;
            MjWpfForms.ProgressDialog pDlg = new ProgressDialog();

            try
            {
                // The progress total is the whole selection, but only state-0 rows that are not
                // subtotals advance it.
                pDlg.Show(this.Owner, Properties.Resources.Str05544, dTotCnt);

                foreach (DataRowView dv in dataGrid1.SelectedItems)
                {
                    if (dv.Row["ordstate"].ToString().Equals("0"))
                    {
                        if (dv.Row["isSubTotal"].ToString().Equals("") || dv.Row["isSubTotal"].ToString().Equals("0")) //집계행이 아닌행
                        {
                            sql = "UPDATE " + m_TableM + " SET ordstate = 1, data_updater = " + GVar.LoginUser.UserCode
                                + " WHERE midx = " + dv.Row["midx"];
                            GVar.Db.ExecuteNonQuery(sql);
                            pDlg.Increase();
                        }
                    }
                }

                // Closes the progress dialog and refreshes on success.
                pDlg.Close();
                RefreshSheet();
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e, true);
                pDlg.Close();
            }
        }

        // ★ 인쇄 2안: 미리보기 창의 기본 인쇄 기능(프린터/미리보기 실행 등) 사용
        private void btnPrint2_Click(object sender, RoutedEventArgs e)
        {
            //프린터 - 프린터없으면 메시지창
            PrintServer printServer = new PrintServer();
            // Stops when the local print server has no print queue.
            if (printServer.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }

            // Needs an earlier query result.
            if (m_dtTable.Rows.Count < 1)
            {
                MsgBox.ShowError(Properties.Resources.Str04054);
                return;
            }

            // The arrays are sized for the whole selection, filled only with rows that are not
            // subtotals, and then cut to the filled length.
            int[] iMidx = new int[dataGrid1.SelectedItems.Count];
            string[] strComp_name = new string[dataGrid1.SelectedItems.Count];
            string[] strOrderDate = new string[dataGrid1.SelectedItems.Count];
            double[] dbTotalAmt = new double[dataGrid1.SelectedItems.Count];

            int i = 0;

            foreach (DataRowView dv in dataGrid1.SelectedItems)
            {
                DataRow dr = dv.Row;

                if (dr["isSubTotal"].ToString().Equals("") || dr["isSubTotal"].ToString().Equals("0")) //집계행이 아닌행
                {
                    iMidx[i] = (int)dr["midx"];
                    strComp_name[i] = dr["comp_name"].ToString();
                    strOrderDate[i] = String.Format("{0:yyyy-MM-dd}", dr["orddate"]);
                    // The total is rounded away from zero to the amount decimals and printed later
                    // as '#,##0'.
                    dbTotalAmt[i] = Math.Round((Double)dr["sumamt"], GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

                    i++;
                }
            }

            if (i < 1)
            {
                MsgBox.ShowError(Properties.Resources.Str05543);
                return;
            }

            Array.Resize(ref iMidx, i);
            Array.Resize(ref strComp_name, i);
            Array.Resize(ref strOrderDate, i);
            Array.Resize(ref dbTotalAmt, i);

            XtraReport report = new XtraReport();

            for (int idx = 0; idx < i; idx++)
            {
                string strQry = string.Empty;

                // Each order's lines are read by midx.
                strQry = "SELECT pname, qty, price, tot_amt FROM " + m_TableD;
                strQry = strQry + " WHERE midx = " + iMidx[idx].ToString();

                DataTable dtPageInfo = GVar.Db.GetDataTable(strQry);

                int iLine = 0;

                // Lines per column: setting '1' gives 16 and anything else gives 25.
                switch (m_cfgForm.GetValue("주문서인쇄라인수설정", "0"))
                {
                    case "0":
                        iLine = 25;     // 주문서가 잘려서 나와서 수정함
                        break;
                    case "1":
                        iLine = 16;
                        break;
                    default:
                        iLine = 25;     // 주문서가 잘려서 나와서 수정함
                        break;
                }

                int iIdx = iLine;
                int iIdxPage = 0;
                int iPages = 0;

                dtPageInfo.Columns.Add("pname2", typeof(string));
                dtPageInfo.Columns.Add("qty2", typeof(double));
                dtPageInfo.Columns.Add("price2", typeof(double));
                dtPageInfo.Columns.Add("tot_amt2", typeof(double));

                // Two-column layout: rows from iLine up to 2×iLine are copied into the
                // second-column fields of rows 0 onward and marked deleted. Example: 40 lines at
                // 25 per column keep rows 0 to 24, with rows 25 to 39 moved into the '2' fields of
                // rows 0 to 14.
                for (int j = 0; j < dtPageInfo.Rows.Count; j++)
                {
                    if (j >= iIdx && j < iIdx * 2)
                    {
                        if (!dtPageInfo.Rows[j]["pname"].ToString().Equals(""))
                        {
                            dtPageInfo.Rows[iIdxPage]["pname2"] = dtPageInfo.Rows[j]["pname"];
                            dtPageInfo.Rows[iIdxPage]["qty2"] = dtPageInfo.Rows[j]["qty"];
                            dtPageInfo.Rows[iIdxPage]["price2"] = dtPageInfo.Rows[j]["price"];
                            dtPageInfo.Rows[iIdxPage]["tot_amt2"] = dtPageInfo.Rows[j]["tot_amt"];
                        }
                        dtPageInfo.Rows[j].Delete();
                        iIdxPage++;
                    }

                    // Reaching 2×iLine advances the block bounds and the target index.
                    if (j == iIdx * 2)
                    {
                        iIdx += iLine;
                        iIdxPage += iLine;
                        j += iLine;
                    }
                }

                // Removes the rows marked deleted, so the counts below see only the kept rows.
                dtPageInfo.AcceptChanges();

                int idx_cnt = 0;
                // Page count is rows divided by iLine, rounded up: 25 rows at 25 lines make 1 page
                // and 26 make 2.
                idx_cnt = GMod.ConvertToInt((dtPageInfo.Rows.Count / iLine).ToString());
                if (dtPageInfo.Rows.Count % iLine > 0) idx_cnt++;

                XtraReport[] rp = new XtraReport[idx_cnt];
                DataTable[] dtDetail = new DataTable[idx_cnt];
                int count = 0;
                iIdx = iLine;

                for (int k = 0; k < idx_cnt; k++)
                {
                    dtDetail[k] = dtPageInfo.Clone();
                }

                // Splits the kept rows into chunks of iLine, one table per page.
                for (int j = 0; j < dtPageInfo.Rows.Count; j++)
                {
                    iPages++;
                    dtDetail[count].ImportRow(dtPageInfo.Rows[j]);

                    if (j == (iIdx - 1) || j == dtPageInfo.Rows.Count - 1)
                    {
                        iIdx += iLine;
                        count++;
                    }
                }

                // 마지막 페이지의 주문건이 라인수 미만일 경우 빈행을 추가한다.
                if (dtDetail[dtDetail.Length - 1].Rows.Count < iLine)
                {
                    // The last page is padded with empty rows up to iLine. Its columns first allow
                    // nulls so the blank rows can be added.
                    for (int j = 0; j < dtDetail[dtDetail.Length - 1].Columns.Count; j++)
                    {
                        dtDetail[dtDetail.Length - 1].Columns[j].AllowDBNull = true;
                    }

                    for (int j = dtDetail[dtDetail.Length - 1].Rows.Count; j < iLine; j++)
                    {
                        DataRow emptyRow = dtDetail[dtDetail.Length - 1].NewRow();
                        dtDetail[dtDetail.Length - 1].Rows.Add(emptyRow);
                    }
                }

                for (int j = 0; j < idx_cnt; j++)
                {
                    // Page label 'n/total' for each page of this order.
                    string strPage = (j + 1).ToString() + "/" + idx_cnt.ToString();

                    rp[j] = new J3Main.BaseClasses.Report.OrdListReport(dtDetail[j], strPage, strComp_name[idx], strOrderDate[idx],
                        this.GetType().Name + "_" + m_bizMode.ToString(),
                        string.Format("{0:#,##0}", dbTotalAmt[idx]));
                    rp[j].CreateDocument();

                    // Rendered pages are added to one combined report, so all selected orders
                    // appear in a single preview.
                    report.Pages.AddRange(rp[j].Pages);
                    dtDetail[j].Dispose();
                }

                dtPageInfo.Dispose();
            }

            // Page numbers continue across the combined pages.
            report.PrintingSystem.ContinuousPageNumbering = true;

            DocumentPreviewWindow windows = new DocumentPreviewWindow()
            {
                Owner = Window.GetWindow(this)
            };

            // Preview without the open, save, document map and send buttons.
            MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(report, windows) {
                IsOpenButtonVisible = false,
                IsSaveButtonVisible = false,
                IsDocumentMapVisible = false,
                IsSendVisible = false
            };

            windows.Model = model;
            windows.WindowState = WindowState.Maximized;
            windows.ShowDialog();

            // Printing from the preview receives the printed orders (state 0 to 1) after its own
            // question.
            if (model.bPrintResult == true)
            {
                ProBatchRcpt(false, true);
            }

            report.Dispose();
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A new product choice clears the grid so results for the old product are not shown.
            dataGrid1.ItemsSource = null;
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                // Compares the current finder parameter type by name (nested types print as
                // 'Outer+Params') and swaps it when the PC setting now calls for another finder.
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params param_prod = new ProductDalvazoFindWindow.Params(string.Empty);
                    param_prod.IsMultiQtyView = false;
                    fbProduct.Parms = param_prod;
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) != true)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params param_prod = new ProductFindWindow.Params(string.Empty);
                    param_prod.IsMultiQtyView = false;
                    fbProduct.Parms = param_prod;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params param_prod = new ProductInformalFindWindow.Params(string.Empty);
                    param_prod.IsMultiQtyView = false;
                    fbProduct.Parms = param_prod;
                }
            }
        }
        //상품단위로 주문서 등록하는 코드
        private void SetSearchProdNewOrder(string _sWHERE)
        {
            // Finds lines of the searched product in orders that also hold other lines. On
            // confirmation it moves them into new orders of their own, then refreshes any open
            // order entry panel of this mode.
            string strQry = string.Empty;
            strQry = GetPcodeSearchQuery(_sWHERE, true);

            DataTable dt_p = GVar.Db.GetDataTable(strQry);

            if (dt_p != null && dt_p.Rows.Count > 0)
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str06757 + "\n\n" + Properties.Resources.Str05545) == MessageBoxResult.Yes)
                {
                    if (NewOrderData(dt_p, true) == false)
                    {
                        return;
                    }
                    //열려있는 주문서 화면 갱신
                    string tagName = string.Format("{0}_{1}", typeof(J3Main.SaleOrderSaveUC).Name, this.m_bizMode.ToString());
                    SaleOrderSaveUC controlInstance = ((J3Main.MainWindow)App.Current.MainWindow).GetPanelByTagName(tagName, false) as SaleOrderSaveUC;
                    if (controlInstance != null)
                    {
                        controlInstance.RefreshDataTable(controlInstance.MasterIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Has two uses. With bNewOrder false, it returns the midx of orders whose every line
        /// passes the filter (cnt_p = cnt_all). With true, it returns the product's lines from
        /// orders where only some lines pass. Example: order 101 with lines A, B and C searched for
        /// B has cnt_p 1 and cnt_all 3, so true returns line B of 101; after the split, the new
        /// order holding just B is found by false.
        /// </summary>
        private string GetPcodeSearchQuery(string _sWHERE, bool bNewOrder)
        {
            string strQry = string.Empty;

            if (bNewOrder == true)
            {
                strQry += " SELECT a.orddate, a.deliverydate, a.ccode, a.ocode, a.charge_code";
                strQry += ", a.input_type, a.gcode, a.remarks, a.consignee_name, a.tracking_number";
                strQry += ", a.consignee_telno, a.consignee_hpno, a.consignee_zipcode, a.consignee_addr_m, a.consignee_addr_d";
                strQry += ", a.transport_msg";
                if (GVar.ConfigDB.AddonWeblink)
                {
                    strQry += ", a.charge_code_delivery";
                    strQry += ", a.new_midx";
                }
                strQry += ", b.* FROM ";
                strQry += m_TableM + " AS a INNER JOIN " + m_TableD + " AS b ON a.midx = b.midx";

                strQry += " WHERE a.midx IN (";

                //[검색 조건으로 나오는 상품의 외 재고가 없는 상품 제외한 건은 제외]
                strQry += " SELECT pmidx.midx ";
                // cnt_p counts the order's lines that pass the filter.
                strQry += " FROM (SELECT a.midx, a.cnt_p, b.cnt_all";
                strQry += " FROM (SELECT a.midx, count(*) AS cnt_p";
                strQry += " FROM " + m_TableM + " AS a";
                strQry += " INNER JOIN " + m_TableD + " AS b ON a.midx = b.midx";
                strQry += " INNER JOIN customers AS c ON a.ccode = c.code";
                strQry += " INNER JOIN product_m AS d ON b.pcode = d.code";
                strQry += " INNER JOIN product_d AS e ON d.code = e.pcode";

                if (cmbProductCategory.SelectedIndex > 0)
                {
                    strQry += " INNER JOIN product_category AS f ON d.prod_cate_code = f.code";
                }
                strQry += _sWHERE;
                strQry += " GROUP BY a.midx ";
                strQry += ") AS a";
                strQry += " INNER JOIN (";
                // cnt_all counts every line of the order, for orders that pass the filter and the
                // paid state rule.
                strQry += " SELECT a.midx, count(*) as cnt_all";
                strQry += " FROM " + m_TableD + " AS a";
                strQry += " INNER JOIN (";
                strQry += " SELECT a.midx, SUM(IF(b.qty - b.out_tot_qty > 0, 1, 0)) AS sumwcnt";
                strQry += " FROM " + m_TableM + " AS a";
                strQry += " INNER JOIN " + m_TableD + " AS b ON a.midx = b.midx";
                strQry += " INNER JOIN customers AS c ON a.ccode = c.code";
                strQry += " INNER JOIN product_m AS d ON b.pcode = d.code";
                strQry += " INNER JOIN product_d AS e ON d.code = e.pcode";

                if (cmbProductCategory.SelectedIndex > 0)
                {
                    strQry += " INNER JOIN product_category AS f ON d.prod_cate_code = f.code";
                }
                strQry += _sWHERE;
                strQry += " GROUP BY a.midx";
                if (cmbRemainder.SelectedIndex == 1)
                {
                    strQry += " HAVING sumwcnt > 0 ";
                }
                else if (cmbRemainder.SelectedIndex == 2)
                {
                    strQry += " HAVING sumwcnt <= 0";
                }

                strQry += ") AS b on a.midx = b.midx";
                strQry += " GROUP BY a.midx";
                strQry += ") AS b on a.midx = b.midx";
                strQry += ") AS pmidx ";
                strQry += " WHERE pmidx.cnt_p <> pmidx.cnt_all";
                strQry += ")";

                // Only the searched product's lines are returned, sorted so that NewOrderData sees
                // each order's lines together.
                strQry = strQry + " AND b.pcode = " + fbProduct.Code;
                strQry += " ORDER BY a.midx, b.seq";
            }
            else
            {
                //[검색 조건으로 나오는 상품의 외 재고가 없는 상품 제외한 건은 제외]
                strQry = " SELECT pmidx.midx ";
                // The same derived counts as above, without the outer line select.
                strQry += " FROM (SELECT a.midx, a.cnt_p, b.cnt_all";
                strQry += " FROM (SELECT a.midx, count(*) AS cnt_p";
                strQry += " FROM " + m_TableM + " AS a";
                strQry += " INNER JOIN " + m_TableD + " AS b ON a.midx = b.midx";
                strQry += " INNER JOIN customers AS c ON a.ccode = c.code";
                strQry += " INNER JOIN product_m AS d ON b.pcode = d.code";
                strQry += " INNER JOIN product_d AS e ON d.code = e.pcode";

                if (cmbProductCategory.SelectedIndex > 0)
                {
                    strQry += " INNER JOIN product_category AS f ON d.prod_cate_code = f.code";
                }
                strQry += _sWHERE;
                strQry += " GROUP BY a.midx) AS a";
                strQry += " INNER JOIN (";
                strQry += " SELECT a.midx, count(*) as cnt_all";
                strQry += " FROM " + m_TableD + " AS a";
                strQry += " INNER JOIN (";
                strQry += " SELECT a.midx, SUM(IF(b.qty - b.out_tot_qty > 0, 1, 0)) AS sumwcnt";
                strQry += " FROM " + m_TableM + " AS a";
                strQry += " INNER JOIN " + m_TableD + " AS b ON a.midx = b.midx";
                strQry += " INNER JOIN customers AS c ON a.ccode = c.code";
                strQry += " INNER JOIN product_m AS d ON b.pcode = d.code";
                strQry += " INNER JOIN product_d AS e ON d.code = e.pcode";

                if (cmbProductCategory.SelectedIndex > 0)
                {
                    strQry += " INNER JOIN product_category AS f ON d.prod_cate_code = f.code";
                }
                strQry += _sWHERE;
                strQry += " GROUP BY a.midx";
                if (cmbRemainder.SelectedIndex == 1)
                {
                    strQry += " HAVING sumwcnt > 0 ";
                }
                else if (cmbRemainder.SelectedIndex == 2)
                {
                    strQry += " HAVING sumwcnt <= 0";
                }
                strQry += " ) AS b on a.midx = b.midx";
                strQry += " GROUP BY a.midx";
                strQry += ") AS b on a.midx = b.midx";
                strQry += ") AS pmidx ";
                strQry += " WHERE pmidx.cnt_p = pmidx.cnt_all";
            }

            return strQry;
        }

        /// <summary>
        /// Copies a source row's header fields into a new order header, marks it with the
        /// product-split input path, validates and inserts it. Returns the new midx, or -1.
        /// </summary>
        private int DataMoveMaster(TableBase _dbMst, DataRow _dtRowMst, DataRow _insRowMst)
        {
            _dtRowMst["orddate"] = _insRowMst["orddate"];
            _dtRowMst["deliverydate"] = _insRowMst["deliverydate"];
            _dtRowMst["ccode"] = _insRowMst["ccode"];
            _dtRowMst["ocode"] = _insRowMst["ocode"];
            _dtRowMst["charge_code"] = _insRowMst["charge_code"];
            _dtRowMst["input_type"] = (int)DataInputPath.PRODUCTNEWORDER;
            _dtRowMst["gcode"] = _insRowMst["gcode"];
            _dtRowMst["remarks"] = _insRowMst["remarks"];
            _dtRowMst["consignee_name"] = _insRowMst["consignee_name"];
            _dtRowMst["tracking_number"] = _insRowMst["tracking_number"];
            _dtRowMst["consignee_telno"] = _insRowMst["consignee_telno"];
            _dtRowMst["consignee_hpno"] = _insRowMst["consignee_hpno"];
            _dtRowMst["consignee_zipcode"] = _insRowMst["consignee_zipcode"];
            _dtRowMst["consignee_addr_m"] = _insRowMst["consignee_addr_m"];
            _dtRowMst["consignee_addr_d"] = _insRowMst["consignee_addr_d"];
            _dtRowMst["transport_msg"] = _insRowMst["transport_msg"];

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;
            // Creation time comes from the source row, and isOldCreated is set around the insert
            // below.
            _dtRowMst["data_created"] = _insRowMst["data_created"];

            if (GVar.ConfigDB.AddonWeblink)
            {
                _dtRowMst["charge_code_delivery"] = _insRowMst["charge_code_delivery"];
            }

            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                if (_dbMst.LastInvalidErrMessage != String.Empty)
                {
                    MessageBox.Show(_dbMst.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return -1;
            }
            ((SaleOrderMstTable)_dbMst).isOldCreated = true;
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }
            ((SaleOrderMstTable)_dbMst).isOldCreated = false;

            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Writes the given source lines under the new header, numbering seq from 1 in the order
        /// given.
        /// </summary>
        private bool DataMoveDetail(int _mastIndex, DataRow _dtRowMst, TableBase _dbDet, DataRow[] _detRows, bool _bDelOrdDetdata = false)
        {
            DataTable dtNew = GVar.Db.GetEmptyDataTable(_dbDet.TableName);

            // Columns copied unchanged, including amounts and the source creation time.
            String[] strColumns = new String[] { "pcode", "pname", "pnorm", "qty", "price", "sup_amt", "vat", "dc", "tot_amt", "tax_type", "box_qty", "bowl_qty", "pce_qty", "remarks", "data_created" };

            for (int i = 0; i < _detRows.Length; i++)
            {
                DataRow _dtRowDet = _dbDet.GetNewRow(dtNew);

                for (int j = 0; j < strColumns.Length; j++)
                {
                    _dtRowDet[strColumns[j]] = _detRows[i][strColumns[j]];
                }

                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    _dtRowDet["box_price"] = _detRows[i]["box_price"];
                }
                if (GVar.ConfigDB.AddonWeblink)
                {
                    _dtRowDet["fish_qty"] = _detRows[i]["fish_qty"];
                }
                if (GVar.ConfigDB.AddonAllalor == true)
                {
                    _dtRowDet["dc_bigo"] = _detRows[i]["dc_bigo"];
                }

                _dtRowDet["midx"] = _mastIndex;
                // seq restarts at 1 for the new order, whatever the source seq was.
                _dtRowDet["seq"] = i + 1;
                _dtRowDet["input_type"] = (int)DataInputPath.PRODUCTNEWORDER;

                _dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
                _dtRowDet["data_updater"] = GVar.LoginUser.UserCode;

                if (!_dbDet.IsValidInput(SaveMode.ADDNEW, _dtRowDet))
                {
                    if (_dbDet.LastInvalidErrMessage != String.Empty)
                    {
                        MessageBox.Show(_dbDet.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return false;
                }

                ((SaleOrderDetTable)_dbDet).isOldCreated = true;
                if (!_dbDet.InsertRow(_dtRowDet, _dtRowMst, true, false))
                {
                    return false;
                }
                ((SaleOrderDetTable)_dbDet).isOldCreated = false;

                //old주문서 삭제
                if (_bDelOrdDetdata == true)
                {
                    // When splitting, the delivery, cancel, keep and delay quantities are carried
                    // to the new line by a direct update, so the line's progress is kept.
                    System.Text.StringBuilder query2 = new StringBuilder();
                    query2.AppendFormat("UPDATE {0} SET ", m_TableD);
                    query2.AppendFormat("out_tot_qty = {0}", _detRows[i]["out_tot_qty"]);
                    query2.AppendFormat(", delivery_qty = {0}", _detRows[i]["delivery_qty"]);
                    query2.AppendFormat(", cancel_qty = {0}", _detRows[i]["cancel_qty"]);
                    query2.AppendFormat(", keep_qty = {0}", _detRows[i]["keep_qty"]);
                    query2.AppendFormat(", delay_qty = {0}", _detRows[i]["delay_qty"]);
                    query2.AppendFormat(" WHERE midx = {0} AND seq = {1}", _dtRowDet["midx"], _dtRowDet["seq"]);
                    // An update that touches no row counts as a failure.
                    if (GVar.Db.ExecuteNonQuery(query2.ToString()) <= 0)
                    {
                        return false;
                    }
                }


            }
            return true;
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            DataCopy();
        }
        /// <summary>
        /// Copies the selected orders to a chosen date. All their lines are read, both dates are
        /// set to the dialog date, and NewOrderData writes new orders without touching the
        /// originals.
        /// </summary>
        private bool DataCopy()
        {
            if (dataGrid1.VisibleRowCount == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05546);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05371);
                return false;
            }
            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025,
                        Properties.Resources.MSG_COPY_YN, dataGrid1.SelectedItems.Count), Properties.Resources.Str00014) == MessageBoxResult.No)
            {
                return false;
            }

            SaleOrderCopyDialog dlg = new SaleOrderCopyDialog(m_bizMode);
            dlg.Owner = this.Owner;
            bool? dlgResult = dlg.ShowDialog();
            if (dlgResult != true) return false;

            DateTime dtmStd = dlg.m_ResultDate;
            string midx_str = string.Empty;
            
            // Subtotal rows have an empty midx and are left out of the list.
            foreach (DataRowView dv in dataGrid1.SelectedItems)
            {
                if (dv.Row["midx"] != null && dv.Row["midx"].ToString() != string.Empty)
                {
                    if (midx_str != string.Empty) midx_str += ",";
                    midx_str += dv.Row["midx"].ToString();
                }
            }
            
            
            if (midx_str == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05547);
                return false;
            }

            string query = string.Empty;

            query += " SELECT a.orddate, a.deliverydate, a.ccode, a.ocode, a.charge_code";
            query += ", a.input_type, a.gcode, a.remarks, a.consignee_name, a.tracking_number";
            query += ", a.consignee_telno, a.consignee_hpno, a.consignee_zipcode, a.consignee_addr_m, a.consignee_addr_d";
            query += ", a.transport_msg";
            if (GVar.ConfigDB.AddonWeblink)
            {
                query += ", a.charge_code_delivery";
            }
            query += ", b.* ";
            query = query + " FROM " + m_TableM + " AS a";
            query = query + " INNER JOIN " + m_TableD + " AS b ON a.midx = b.midx";
            query = query + " WHERE a.midx in (" + midx_str + ")";
            query += " ORDER BY b.midx, b.seq";

            // The lines come back sorted by source midx and seq, which NewOrderData relies on.
            DataTable dt = GVar.Db.GetDataTable(query);           

            foreach (DataRow dr in dt.Rows)            
            {
                dr["orddate"] = dtmStd;
                dr["deliverydate"] = dtmStd;
            }                        

            if (NewOrderData(dt) == false)
            {
                MessageBox.Show(Properties.Resources.Str05549);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Walks rows grouped by source midx (the input must be sorted by midx) and writes one new
        /// order per group. In split mode it also deletes the source lines. It stops with a message
        /// at the first failure.
        /// </summary>
        private bool NewOrderData(DataTable dt_p, bool bDelOrdDetdata = false)
        {
            string tmp_midx = string.Empty;
            int iMidx;                             // 인서트할 주문서의 midx
            MjWpfForms.ProgressDialog pDlg = new ProgressDialog();
            // The progress total is the row count, but the bar advances once per order.
            pDlg.Show(this.Owner, Properties.Resources.Str05330, dt_p.Rows.Count);

            for (int i = 0; i < dt_p.Rows.Count; i++)
            {
                DataRow dr = dt_p.Rows[i];

                if (tmp_midx != dr["midx"].ToString())
                {
                    tmp_midx = dr["midx"].ToString();

                    //-------------------------------------마스터------------------------------------------
                    // 마스터를 먼저 저장하고 midx값을 받아온 후에, 디테일을 저장
                    TableBase dbMst = new SaleOrderMstTable(GVar.Db, m_bizMode);
                    DataTable MstData = GVar.Db.GetEmptyDataTable(dbMst.TableName);
                    DataRow newRowMst = dbMst.GetNewRow(MstData);

                    // new_midx = 1 marks orders created by the product split.
                    if (bDelOrdDetdata == true)
                    {
                        newRowMst["new_midx"] = 1;
                    }

                    iMidx = DataMoveMaster(dbMst, newRowMst, dr);
                    if (iMidx == -1)
                    {
                        MessageBox.Show(Properties.Resources.Str05329);
                        pDlg.Close();
                        return false;

                    }

                    //-------------------------------------디테일------------------------------------------
                    DataRow[] detRows = dt_p.Select("midx = " + tmp_midx);

                    TableBase dbDet = new SaleOrderDetTable(GVar.Db, m_bizMode, BelnenorMakeType.BASIC);
                    if (DataMoveDetail(iMidx, newRowMst, dbDet, detRows, bDelOrdDetdata) == false)
                    {
                        MessageBox.Show(Properties.Resources.Str05329);
                        pDlg.Close();
                        return false;
                    }

                    if (bDelOrdDetdata == true)
                    {
                        foreach (DataRow _dr in detRows)
                        {
                            if (dbDet.DeleteRow(tmp_midx, _dr["seq"].ToString(), true) == false)
                            {
                                MessageBox.Show(Properties.Resources.Str05331);
                                pDlg.Close();
                                return false;
                            }
                        }
                    }

                    pDlg.Increase();// 증가

                    // Skips the rest of the group's rows. This relies on them being adjacent,
                    // which the midx ORDER BY in both callers provides.
                    i = i + detRows.Length - 1;
                }
            }
            pDlg.Close();

            return true;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.VisibleRowCount == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05546);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05371);
                return;
            }

            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04025,
                        Properties.Resources.MSG_DEL_YN, dataGrid1.SelectedItems.Count), Properties.Resources.Str00321) == MessageBoxResult.No)
            {
                return;
            }
            string midx_str = string.Empty;
            bool isShopManageUse = false;
            // Subtotal rows have no midx, and shop-entered orders block the delete.
            foreach (DataRowView dv in dataGrid1.SelectedItems)
            {
                if (dv.Row["midx"] != null && dv.Row["midx"].ToString() != string.Empty)
                {
                    if (midx_str != string.Empty) midx_str += ",";
                    midx_str += dv.Row["midx"].ToString();
                }
                if (GVar.ConfigDB.AddonShopManage)
                {
                    if (GMod.ConvertToInt(dv.Row["input_type"].ToString()) == 98)
                    {
                        isShopManageUse = true;
                    }
                }
            }
            if (midx_str == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05548);
                return;
            }
            if (isShopManageUse)
            {
                MsgBox.ShowInformation("쇼핑몰에서 등록한 자료는 삭제 불가");
                return;
            }

            string query = string.Empty;

            // Deletes the header rows of the listed orders.
            query = "DELETE FROM " + m_TableM + " WHERE midx in (" + midx_str + ")";

            GVar.Db.ExecuteNonQuery(query);

            RefreshSheet();
        }

        //배송담당자 일괄수정
        private void btnBatchDeliveryCharge_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05005);
                return;
            }

            int iCnt = 0;
            // Counts rows with a nonzero midx to size the array; subtotal rows convert to 0 and
            // are skipped.
            foreach (object selectedItem in dataGrid1.SelectedItems)
            {
                if (GMod.ConvertToInt(((System.Data.DataRowView)selectedItem).Row["midx"]) != 0)
                {
                    iCnt += 1;
                }
            }

            if (iCnt==0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05005);
                return;
            }

            BatchOrderSaleEditDialog.SaleOrdItem_m[] batchOrderSaleItem = new BatchOrderSaleEditDialog.SaleOrdItem_m[iCnt];
            iCnt = 0;
            foreach (object selectedItem in dataGrid1.SelectedItems)
            {
                DataRow dr = ((System.Data.DataRowView) selectedItem).Row;

                // 데이터 유효성 체크
                if (GMod.ConvertToInt(dr["midx"]) != 0)
                {
                    batchOrderSaleItem[iCnt] = new BatchOrderSaleEditDialog.SaleOrdItem_m();
                    batchOrderSaleItem[iCnt].midx = GMod.ConvertToInt(dr["midx"]);
                    iCnt++;
                }               
            }

            BatchOrderSaleEditDialog dlg = new BatchOrderSaleEditDialog(m_bizMode, batchOrderSaleItem);
            dlg.Owner = this.Owner;
            var dlgResult = dlg.ShowDialog();
            if (dlgResult != true)
            {
                return;
            }

            // The message reports how many orders were passed to the dialog.
            MsgBox.ShowInformation(string.Format(Properties.Resources.Str05580, iCnt));
            RefreshSheet();
        }


        private void cmbRemainder_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("주문처별주문현황_미납상태", cmbRemainder.SelectedIndex.ToString());
        }

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            int foreignYn = 0;

            // Left button only; subtotal rows without a midx are ignored.
            if (e.ChangedButton != MouseButton.Left)
                return;

            var grid = (GridControl)sender;

            System.Data.DataRowView dr = grid.GetRow(grid.View.FocusedRowHandle) as System.Data.DataRowView;

            if (dr == null)
                return;
            if (dr["midx"].ToString() == string.Empty)
                return;

            string formName = string.Empty;

            // Buy orders with AddonAllalor open the foreign entry form when foreign_allalor is
            // true, passing foreignYn 1.
            if (m_bizMode == BizMode.BUY)   // 매입
            {
                if (GVar.ConfigDB.AddonAllalor == true)
                {
                    if ((bool)dr["foreign_allalor"] == false)     // 해외구분하지 않으면 국내
                    {
                        formName = "SaleOrderSaveUC_BUY";
                    }
                    else
                    {
                        formName = "SaleOrderSaveUC_BUY_Foreign";
                        foreignYn = 1;
                    }
                }
                else
                {
                    formName = "SaleOrderSaveUC_BUY";
                }
            }
            else if (m_bizMode == BizMode.SALE)     // 매출
            {
                formName = "SaleOrderSaveUC_SALE";
            }

            if (dr != null)
            {
                // 열려있는 주문서 화면이 있으면 재사용
                SaleOrderSaveUC controlInstance = null;
                // An open entry panel with this tag is reused and moved to the order; otherwise a
                // new panel is opened.
                controlInstance = ((J3Main.MainWindow)App.Current.MainWindow).GetPanelByTagName(formName, true) as SaleOrderSaveUC;
                if (controlInstance == null)
                {
                    if (GVar.ConfigDB.AddonAllalor == true)
                    {
                        controlInstance = new SaleOrderSaveUC(m_bizMode, int.Parse(dr["midx"].ToString()), foreignYn);
                        ((J3Main.MainWindow)App.Current.MainWindow).MdiChildShow(controlInstance);
                    }
                    else
                    {
                        controlInstance = new SaleOrderSaveUC(m_bizMode, int.Parse(dr["midx"].ToString()));
                        ((J3Main.MainWindow)App.Current.MainWindow).MdiChildShow(controlInstance);
                    }
                }
                else
                {
                    controlInstance.RefreshDataTable(int.Parse(dr["midx"].ToString()));
                }
            }
        }

        private void cmbOrdState_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("쇼핑몰관리_주문상태", cmbOrdState.SelectedIndex.ToString());
            // Changing the shop state runs the query at once.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // Once the option window is accepted, the detail grid and last deal date settings are
            // read again.
            OrderLIstReportOptionWindow dlg = new OrderLIstReportOptionWindow(m_cfgForm);
            dlg.Owner = Window.GetWindow(this);
            var dlgResult = dlg.ShowDialog();
            if (dlgResult == true)
            {
                // 상세내역 설정 변경 반영
                m_bUseDetailGrid = m_cfgForm.GetValue("주문처별주문현황_상세내역보기", "False").ToUpper() == "TRUE";
                ApplyDetailGridVisibility();
                if (m_bUseDetailGrid) LoadDetailGrid();

                // 최종납품일자 표기 변경 시 자료 재조회(LAST_DEALDATE 서브쿼리 추가 여부 반영)
                bool newLastDealDate = bool.Parse(m_cfgForm.GetValue("주문처별주문현황_최종납품일자표기", "False"));
                // Re-queries only when the last deal date setting changes, since that adds or
                // removes a column and a subquery.
                if (newLastDealDate != m_bLastDealdate)
                {
                    m_bLastDealdate = newLastDealDate;
                    RefreshSheet();
                }
            }
        }

        //주문통합 Type-A : 동일거래처 + 동일주문일자 기준, 주문서들 품목추가/수량합산
        private void btnOrdCopy_Click(object sender, RoutedEventArgs e)
        {
            // Merges the selected orders per customer and order date. Only states 0 and 1 take
            // part, each group needs at least two orders, the user confirms the list, and each
            // group is merged into its highest midx.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("주문자료를 먼저 조회하여 주십시오.", "확인");
                return;
            }

            // 선택된 행 2건 이상 체크
            if (dataGrid1.SelectedItems.Count <= 1)
            {
                MessageBox.Show("주문통합할 자료를 최소 2건은 선택하여 주십시오.", "확인");
                return;
            }

            // 선택 행을 [ccode + orddate] 키로 그룹화 (ordstate 0/1만 허용)
            Dictionary<string, List<DataRowView>> grouping = new Dictionary<string, List<DataRowView>>();
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                // Subtotal rows have an empty state and are skipped.
                if (drv.Row["ordstate"].ToString() == "") continue;
                int ordstate = int.Parse(drv.Row["ordstate"].ToString());
                if (ordstate == 0 || ordstate == 1)
                {
                    string c_code = drv.Row["ccode"].ToString();
                    DateTime cdt = Convert.ToDateTime(drv.Row["orddate"]);
                    string c_date = cdt.ToString("yyyy-MM-dd");
                    // Key is the customer code plus the date as yyyy-MM-dd, so orders of customer
                    // 12 on the same day share one key.
                    string groupKey = c_code + "_" + c_date;
                    if (!grouping.ContainsKey(groupKey))
                    {
                        grouping[groupKey] = new List<DataRowView>();
                    }
                    grouping[groupKey].Add(drv);
                }
            }

            // 그룹에서 Count 2개 미만인 그룹은 제외
            List<KeyValuePair<string, List<DataRowView>>> filtered = grouping.Where(g => g.Value.Count >= 2).ToList();
            if (filtered.Count == 0)
            {
                MessageBox.Show("통합할 수 있는 자료가 없습니다.\n동일 거래처 + 동일 주문일자 기준으로 2건 이상 선택하여 주십시오.", "확인");
                return;
            }

            // 대상 건수 표시
            List<string> targetList = new List<string>();
            // One confirmation line per group: company, date and order count.
            foreach (KeyValuePair<string, List<DataRowView>> item in filtered)
            {
                DataRowView rfirst = item.Value[0];
                string compName = rfirst.Row["comp_name"].ToString();
                DateTime cdtx = Convert.ToDateTime(rfirst.Row["orddate"]);
                string orddate = cdtx.ToString("yyyy-MM-dd");
                int cnt = item.Value.Count;
                targetList.Add(string.Format("[{0}] {1} : {2}건", compName, orddate, cnt));
            }
            OrdMergeConfirmDialog confirmDlg = new OrdMergeConfirmDialog(targetList);
            confirmDlg.Owner = this.Owner;
            bool? retval = confirmDlg.ShowDialog();
            if (retval != true) return;

            bool result = true;
            foreach (KeyValuePair<string, List<DataRowView>> item in filtered)
            {
                // A failed group does not stop the others, and one message covers all failures.
                List<int> ls_midx = item.Value.Select(dv => int.Parse(dv.Row["midx"].ToString())).ToList();
                if (!OrdCopyMain(ls_midx))
                {
                    result = false;
                }
            }
            if (result == false)
            {
                MessageBox.Show("일부 주문통합 처리 중 오류가 발생하였습니다.", "확인");
            }
            RefreshSheet(true);
        }

        private bool OrdCopyMain(List<int> _midxList)
        {
            if (_midxList == null || _midxList.Count < 2)
            {
                return false;
            }

            // The target is the highest midx, so 501, 503 and 507 merge into 507.
            int iMstMidx = _midxList.Max();
            int iCnt = 0;
            bool isResult = false;

            MjWpfForms.ProgressDialog pDlg = new ProgressDialog();
            pDlg.Show(this.Owner, "주문통합중...", _midxList.Count);

            try
            {
                foreach (int iDetMidx in _midxList)
                {
                    pDlg.Increase();
                    // The target itself is skipped. The group counts as a success when at least
                    // one source order was merged.
                    if (iMstMidx == iDetMidx) continue;
                    if (OrdCopyDet(iMstMidx, iDetMidx)) iCnt++;
                }
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e, true);
                pDlg.Close();
                return false;
            }

            pDlg.Close();

            if (iCnt > 0) isResult = true;
            return isResult;
        }

        /// <summary>
        /// Moves every line of one source order to the target, appends the source remarks and
        /// removes the emptied source header. Returns true only when at least one line moved.
        /// </summary>
        private bool OrdCopyDet(int iMstMidx, int iDetMidx)
        {
            int olditem = 0;
            bool bIsEmptyMaster = false;

            DataTable dtOld = null;
            string query = string.Empty;
            SaleOrderMstTable dbMst = new SaleOrderMstTable(GVar.Db, m_bizMode);

            // Reads the sale tables directly; the merge button is shown only in sale mode.
            query = "SELECT a.midx, a.seq, b.remarks FROM sale_ord_d AS a";
            query += " INNER JOIN sale_ord_m AS b ON a.midx = b.midx";
            query += " WHERE";
            query += " a.midx = " + iDetMidx.ToString();
            query += " ORDER BY a.seq";
            dtOld = GVar.Db.GetDataTable(query);
            if (dtOld == null) return false;
            if (dtOld.Rows.Count == 0) return false;

            foreach (DataRow dr in dtOld.Rows)
            {
                if (OrdCopyDet_Sub(iMstMidx, dr))
                {
                    olditem++;
                }
            }


            // Only the first row's remarks are used; every row carries the same header remarks.
            if (dtOld.Rows[0]["remarks"].ToString() != "")
            {
                OrdCopyMain_Remarks(iMstMidx, dtOld.Rows[0]["remarks"].ToString());
            }

            if (olditem > 0)
            {
                // The source header is removed through DeleteEmptyMaster once any line has moved.
                dbMst.DeleteEmptyMaster(iDetMidx);
                bIsEmptyMaster = true;
            }

            return bIsEmptyMaster;
        }

        private void OrdCopyMain_Remarks(int _iMstMidx, string _sRemarks)
        {
            string Qry = string.Empty;
            // Backslashes and single quotes are doubled so the remarks stay inside the SQL string,
            // and they are appended after a space. Example: existing 'A' plus 'B' gives 'A B'.
            string sRemarks = _sRemarks.Replace("\\", "\\\\").Replace("'", "''");
            Qry = "UPDATE sale_ord_m AS a SET";
            Qry = Qry + " a.remarks = CONCAT(a.remarks,' ', '" + sRemarks + "')";
            Qry += " WHERE";
            Qry = Qry + " a.midx = " + _iMstMidx.ToString();

            GVar.Db.ExecuteNonQuerySilent(Qry);
        }

        private bool OrdCopyDet_Sub(int iMstMidx, DataRow _nRow)
        {
            string Qry = string.Empty;
            int iSeq = 0;

            // Next seq in the target order. If GetNextSeq gives 4 for an order with seq 1 to 3,
            // the moved line becomes seq 4.
            string condition = string.Format("{0} = {1}", "midx", iMstMidx);
            iSeq = GVar.Db.GetNextSeq("sale_ord_d", "seq", condition);
            if (iSeq <= 0) return false;

            // The line is moved by changing its midx and seq in place, so its other data and
            // progress stay with it.
            Qry = "UPDATE sale_ord_d AS d SET";
            Qry = Qry + " d.midx = " + iMstMidx.ToString();
            Qry = Qry + " , d.seq = " + iSeq.ToString();
            Qry += " WHERE";
            Qry = Qry + " d.midx = " + _nRow["midx"].ToString();
            Qry = Qry + " AND d.seq = " + _nRow["seq"].ToString();

            if (GVar.Db.ExecuteNonQuery(Qry) <= 0) return false;

            return true;
        }

        private void cmbInputTypeShop_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("쇼핑몰자료검색입력구분_주문처별", cmbInputTypeShop.SelectedIndex.ToString());
        }
        //도착완료
        private void btnBatchArrival_Click(object sender, RoutedEventArgs e)
        {
            // Counts state-2 rows and runs BatchArrival, refreshing only after it returns true.
            long iCnt = 0;

            if (dataGrid1.SelectedItems.Count <= 0)
            {
                MessageBox.Show(Properties.Resources.Str05005);
                return;
            }


            foreach (DataRowView dv in dataGrid1.SelectedItems)
            {
                if (GMod.ConvertToInt(dv.Row["ordState"].ToString()) == 2 && dv.Row["ordState"].ToString() != "")
                {
                    iCnt++;
                }
            }

            if (iCnt < 1)
            {
                MessageBox.Show(Properties.Resources.Str10257);
                return;
            }


            if (BatchArrival(iCnt) == false)
            {
                MessageBox.Show(Properties.Resources.Str10256);
                return;
            }

            RefreshSheet();
        }

        private bool BatchArrival(long _totCnt)
        {
            // Moves selected state-2 orders to state 3. The ordstate < 3 condition leaves
            // completed orders untouched.
            if (MsgBox.ShowYesNo(Properties.Resources.Str10258) == MessageBoxResult.No) return false;
            DataRow _tempNewRow = m_dtTable.NewRow();

            MjWpfForms.ProgressDialog pDlg = new ProgressDialog();
            pDlg.Show(this.Owner, Properties.Resources.Str04348, _totCnt);

            try
            {
                foreach (DataRowView _dr in dataGrid1.SelectedItems)
                {
                    // Subtotal rows are skipped, as in the other batch handlers.
                    if (_dr.Row["isSubTotal"].ToString().Equals("") || _dr.Row["isSubTotal"].ToString().Equals("0")) //집계행이 아닌행
                    {
                        if (GMod.ConvertToInt(_dr.Row["ordState"].ToString()) == 2)
                        {
                            string midx = _dr.Row["midx"].ToString();
                            string sql = string.Empty;

                            sql = "";
                            //출하완료>완료처리
                            sql = "UPDATE " + m_TableM + " SET ordstate = 3" + ", data_updater = " + GVar.LoginUser.UserCode
                                + " WHERE ordstate < 3 AND midx = " + midx;
                            GVar.Db.ExecuteNonQuery(sql);

                            pDlg.Increase();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e, true);
                pDlg.Close();
            }

            pDlg.Close();

            FloatMsg.Show(Properties.Resources.Str04060, this, false);
            return true;
        }
    }
}
