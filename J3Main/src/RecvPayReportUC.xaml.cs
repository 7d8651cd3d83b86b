/*
 * Builds a receive or payment report screen. The constructor picks the business mode, which fixes
 * the main table, the titles and a per-mode settings store. Window_Loaded fills the filter
 * controls from saved settings, then InitSpread sets up grid columns and footer sums.
 * btnQuery_Click is the hub: it joins GetSqlSelect with a WHERE clause built from every filter,
 * loads the rows into m_dtTable, and either binds them directly with grouping or hands them to
 * SetTotalDataGrid or SetTotalDataGridMonth for summarized rows. Almost every filter control
 * re-runs the query by raising the query button's click, and most also save their value to
 * m_cfgForm. Editing opens a save window whose callbacks patch single rows of m_dtTable through
 * RefreshSheetRow and DeleteWindowHandler instead of re-querying.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class RecvPayReportUC : MdiChildCommon
    {
        /// <summary>
        /// Row count of MainTable, taken after the screen is rendered. It stays -1 until then and
        /// goes up by one each time RefreshSheetRow adds a row.
        /// </summary>
        private int m_countAll = -1;

        /// <summary>
        /// Supplies KeyField, the column GetRowKey reads to identify the focused row.
        /// </summary>
        private RecvPayTable m_dbObject;

        /// <summary>
        /// Raw rows of the last query. The grid shows this table directly in detail mode and a
        /// summarized copy otherwise, so edit and delete callbacks always work on this table.
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>
        /// Settings store keyed by this type's name plus the business mode, so BUY and SALE screens
        /// remember their filters separately.
        /// </summary>
        private IConfigManager m_cfgForm;

        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Extra text-search setup; its selected fields produce the clause added when txtFind has
        /// text.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;

        private BizMode m_BizMode;

        private bool m_bProjectUseYn = false;

        /// <summary>
        /// Set to payment or receive by the constructor; every query and the row count read from
        /// this table.
        /// </summary>
        private string MainTable = string.Empty;
        /// <summary>
        /// Authority keys: the first guards viewing in Window_ContentRendered, the second guards
        /// editing in btnEdit_Click.
        /// </summary>
        private string m_Title_Name = string.Empty;
        private string m_UTitle_Name = "RecvPayManageUC";

        /// <summary>
        /// Set by RefreshSheetFromCustomerBalance while the screen isn't visible yet, so that
        /// Window_ContentRendered applies m_ocode and runs the query once.
        /// </summary>
        private bool m_bRefresh;
        private string m_ocode;
        /// <summary>
        /// Turns on the officename column and the offices join that feeds it.
        /// </summary>
        private bool m_bUniqueYn = false;

        /// <summary>
        /// The mode decides the main table, title, panel background and authority keys. With BOTH,
        /// the switch sets none of these.
        /// </summary>
        public RecvPayReportUC(BizMode _bizMode = BizMode.BOTH)
        {
            InitializeComponent();
            m_dbObject = new RecvPayTable(GVar.Db);
            // The settings key is the type name plus the mode text, and the grid and find-setup
            // settings derive from its ID, so all three stay per mode.
            m_cfgForm = GMod.GetUserConfig(GetType().Name + _bizMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            m_BizMode = _bizMode;
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                    Title = Properties.Resources.Str06148;
                    Name = BizMode.BUY.ToString();
                    m_Title_Name = GetType().Name + "_BUY";
                    m_UTitle_Name += "_BUY";
                    MainTable = "payment";
                    break;
                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                    Title = Properties.Resources.Str06147;
                    Name = BizMode.SALE.ToString();
                    m_Title_Name = GetType().Name + "_SALE";
                    m_UTitle_Name += "_SALE";
                    MainTable = "receive";
                    break;
            }
            m_bRefresh = false;
            if (GVar.ConfigDB.AddonUniqueSilver)
                m_bUniqueYn = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If LoadedCommon rejects the form settings, the screen closes before any control is
            // filled.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }
            m_bProjectUseYn = GVar.ConfigDB.AddonProjectManage;
            var customerOption = new CustomersFindWindow.Params(string.Empty) { IsAllowMultiSelect = true, Ocode = GVar.LoginUser.OfficeCode, BizMode = m_BizMode };
            fbCustomers.Parms = customerOption;
            // Moves the start date to the first of its month by subtracting day-1 days; for
            // example, day 17 minus 16 days gives day 1.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(-dtpDate.SelectedDate1.Day + 1);
            // Moves the end date to the last day of its month by adding a month and then
            // subtracting that date's day number. For example, from the 17th, one month later is
            // the 17th of the next month, and 17 days back is the last day of this month.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);
            // btnQuery_Click uses only the time part of these two editors, so the seeded values
            // span a whole day.
            txt_stime.EditValue = "2015-01-01 00:00:00";
            txt_etime.EditValue = "2015-01-01 23:59:59";

            // Each category combo starts from its saved selection, or -1 when nothing was saved.
            FillComboBoxUtil.Fill(cmbGroup1, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("cmbGroup1", "-1"));
            FillComboBoxUtil.Fill(cmbGroup2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, m_cfgForm.GetValue("cmbGroup2", "-1"));
            FillComboBoxUtil.Fill(cmbGroup3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, m_cfgForm.GetValue("cmbGroup3", "-1"));
            FillComboBoxUtil.Fill(cmbDealType, RecvPayTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, null);
            // Shows the finder matching the current deal type; it relies on cmbDealType having
            // just been filled.
            Set_fbList();

            var crOption = new CreditCardFindWindow.Params("");
            crOption.Ocode = GVar.LoginUser.OfficeCode;
            crOption.BizMode = m_BizMode;
            crOption.IsAllowAddNew = true;
            fbCRCard.Parms = crOption;

            // Text fields and numeric fields the free-text search can match. LoadRecentSetting
            // then restores which of them were selected.
            m_FindSetupWindow.AddA("m.submemo", Properties.Resources.Str00747, default(FindSetupWindow.OperatorType), true);
            m_FindSetupWindow.AddA("m.remarks", Properties.Resources.Str00126);
            m_FindSetupWindow.AddN("m.amount", Properties.Resources.Str03151);
            m_FindSetupWindow.AddN("m.dc", Properties.Resources.Str00088);
            m_FindSetupWindow.AddN("m.total", Properties.Resources.Str00120);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = Owner;

            // With the offices-director addon the office list comes from a different data call.
            // Either way the login office is preselected.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            FillComboBoxUtil.Fill(cmbUsersType, RecvPayTable.GetFillComboBoxDataUsersType(m_BizMode), FillComboBoxUtil.TopItemType.ALL, null);

            // Keys 0 to 4 are the SelectedIndex values btnQuery_Click maps to the customer
            // charge_code, charge_code2, the row charge_code, data_creator and data_updater.
            var commbDataSource = new List<KeyValuePair<int, string>>();
            commbDataSource.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645));
            commbDataSource.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));
            commbDataSource.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04983));
            commbDataSource.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str01122));
            commbDataSource.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str06173));

            CmbUserType.ItemsSource = commbDataSource;
            CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("CmbUserType", "0").ToString());
            searchLimitBox.Setting(m_cfgForm);

            cmbSumType1.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSumType1", "0"));
            cmbSumType2.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbSumType2", "0"));

            // In month summary mode dealdate shows only year and month, matching the month key
            // SetTotalDataGridMonth writes.
            if (cmbSumType2.SelectedIndex == 2)
                dataGrid1.Columns.GetColumnByFieldName("dealdate").EditSettings.DisplayFormat = "yyyy-MM";
            else
                dataGrid1.Columns.GetColumnByFieldName("dealdate").EditSettings.DisplayFormat = "yyyy-MM-dd";
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            // Non-admin users keep the login office selected and can't change it.
            if (!GVar.LoginUser.IsAdmin)
                cmbOffice.IsEnabled = false;

            chkTotalZeroExc.IsChecked = bool.Parse(m_cfgForm.GetValue("입금현황_합계금0제외", false.ToString()));

            cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("날짜검색Type", "0"));

            // Column setup runs last, after m_bProjectUseYn is known.
            InitSpread();
        }

        /// <summary>
        /// Sets header texts, optional column visibility, number formats, and group and footer
        /// sums, all using the configured price decimal count.
        /// </summary>
        private void InitSpread()
        {
            if (m_BizMode == BizMode.SALE)
                dc.Header = Properties.Resources.Str00456;
            else
                dc.Header = Properties.Resources.Str04223;
            // The project and office name columns become visible and choosable only when their
            // addons are on; GetSqlSelect returns officename only in that case too.
            if (m_bProjectUseYn)
            {
                dataGrid1.Columns.GetColumnByFieldName("const_name").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("const_name").ShowInColumnChooser = true;
            }
            if (m_bUniqueYn)
            {
                dataGrid1.Columns.GetColumnByFieldName("officename").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("officename").ShowInColumnChooser = true;
            }
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            cmbCol_DataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // Hidden again after SetMjStyle, so without the project addon the project column stays
            // hidden whatever SetMjStyle did to column visibility.
            if (!m_bProjectUseYn)
                dataGrid1.Columns.GetColumnByFieldName("const_name").Visible = false;

            dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptPriceDecNum, true, false, true, true);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptPriceDecNum, true, false, true, true);
            dataGrid1.SetColumnTypeNumber("total", GVar.ConfigDB.OptPriceDecNum, true, false, true, true);
            dataGrid1.SetColumnTypeNumber("card_total", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("bank_total", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("cash_total", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("draft_total", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("fee", GVar.ConfigDB.OptPriceDecNum, true, false, true, true);
            // The four per-method totals get footer sums only, not group sums.
            dataGrid1.AddGroupSummary("amount", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddGroupSummary("dc", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddGroupSummary("total", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddGroupSummary("fee", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("amount", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("dc", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("total", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("fee", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("card_total", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("bank_total", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("cash_total", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.AddTotalSummary("draft_total", GVar.ConfigDB.OptPriceDecNum);

            // Builds the number pattern for the footer texts: with 2 price decimals it becomes
            // #,##0.##, and with 0 it stays #,##0.
            string strPriceDecType = "#,##0";
            if (GVar.ConfigDB.OptPriceDecNum > 0)
            {
                strPriceDecType += ".";
                strPriceDecType = strPriceDecType.PadRight(strPriceDecType.Length + GVar.ConfigDB.OptPriceDecNum, '#');
            }

            // Labeled footer sums for the card, bank, cash and draft columns. GetSqlSelect fills
            // each with total for the matching deal type and 0 otherwise.
            var totalItem1 = new GridSummaryItem() { SummaryType = SummaryItemType.Sum, Alignment = GridSummaryItemAlignment.Right, FieldName = "card_total", DisplayFormat = "  카드 합계금액: {0:" + strPriceDecType + "}" };
            var totalItem2 = new GridSummaryItem() { SummaryType = SummaryItemType.Sum, Alignment = GridSummaryItemAlignment.Right, FieldName = "bank_total", DisplayFormat = "  통장 합계금액: {0:" + strPriceDecType + "}" };
            var totalItem3 = new GridSummaryItem() { SummaryType = SummaryItemType.Sum, Alignment = GridSummaryItemAlignment.Right, FieldName = "cash_total", DisplayFormat = "  현금 합계금액: {0:" + strPriceDecType + "}" };
            var totalItem4 = new GridSummaryItem() { SummaryType = SummaryItemType.Sum, Alignment = GridSummaryItemAlignment.Right, FieldName = "draft_total", DisplayFormat = "  어음 합계금액: {0:" + strPriceDecType + "}" };

            this.dataGrid1.TotalSummary.Add(totalItem1);
            this.dataGrid1.TotalSummary.Add(totalItem2);
            this.dataGrid1.TotalSummary.Add(totalItem3);
            this.dataGrid1.TotalSummary.Add(totalItem4);

            // Both refund columns start hidden. Only the second is shown, with its own amount
            // decimals, when the tax-refund addon adds them to the query.
            dataGrid1.SetColumnHidden("taxRefund1", true);
            dataGrid1.SetColumnHidden("taxRefund2", true);
            if(GVar.ConfigDB.AddonTaxRefund)
            {
                dataGrid1.SetColumnHidden("taxRefund2", false);
                dataGrid1.SetColumnTypeNumber("taxRefund2", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                dataGrid1.AddTotalSummary("taxRefund2", GVar.ConfigDB.OptPriceDecNum);
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view authority the screen closes before it loads any data.
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }
            dtpDate.Focus();

            // The count is taken only after the authority check has passed.
            m_countAll = GVar.Db.GetRowCount(MainTable);
            // A pending refresh from RefreshSheetFromCustomerBalance selects the stored office,
            // queries once, then clears the flag.
            if (m_bRefresh)
            {
                cmbOffice.SelectedValue = m_ocode;
                ControlsUtil.PerformClick(btnQuery);
                m_bRefresh = false;
            }
        }

        /// <summary>
        /// Closes the find setup window this screen created, then saves the form settings and the
        /// grid layout.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts act only when no modifier is held: Escape closes, F3 edits, F5 queries, F7
            // prints and F8 exports. Each is marked handled so other controls don't see it.
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnClose);
                e.Handled = true;
            }
            else if (e.Key == Key.F3 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnEdit);
                e.Handled = true;
            }
            else if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
            else if (e.Key == Key.F7 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnPrint);
                e.Handled = true;
            }
            else if (e.Key == Key.F8 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnExcel);
                e.Handled = true;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the general print authority. The page is landscape, with the office
            // name as the left header text.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            var dgpContent = new MjDataGridPrintContent();
            dgpContent.Header.Title = this.Title;
            dgpContent.Header.LeftText = GVar.LoginUser.OfficeName;
            dgpContent.IsLandscape = true;
            dataGrid1.PrintDialog(dgpContent, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // When the saved export option is set, the grid is exported exactly as shown, group
            // sums included.
            if(m_cfgForm.GetValue("엑셀출력시그룹별합계포함", "False") == "True")
            {
                GMod.ExportToExcel(dataGrid1, false, "", false, false);
                return;
            }
            // In detail mode, grouping is dropped for the export and then rebuilt from
            // cmbSumType1, the same way btnQuery_Click groups after a query. Summary modes export
            // as shown.
            if (cmbSumType2.SelectedIndex == 0)
            {
                dataGrid1.ClearGrouping();
                GMod.ExportToExcel(dataGrid1, false, "", false, false);
                if (m_dtTable != null && m_dtTable.Rows.Count > 0)
                {
                	if(cmbSumType1.SelectedIndex == 0)
	                {
	                    dataGrid1.Columns["comp_name"].GroupIndex = 0;
	                    dataGrid1.ExpandAllGroups();
	                }
	                if(cmbSumType1.SelectedIndex == 1)
	                {
	                	dataGrid1.Columns["code1"].GroupIndex = 0;
	                	dataGrid1.ExpandAllGroups();
	                }
	                if(cmbSumType1.SelectedIndex == 2)
	                {
	                	dataGrid1.Columns["dealdate"].GroupIndex = 0;
	                	dataGrid1.ExpandAllGroups();
	                }
	                if(cmbSumType1.SelectedIndex == 3)
	                {
	                	dataGrid1.Columns["data_creator"].GroupIndex = 0;
	                	dataGrid1.ExpandAllGroups();
	                }
	
                }
            }
            else
            {
                GMod.ExportToExcel(dataGrid1, false, "", false, false);
            }
            
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option window receives the form settings store; nothing here depends on its
            // result.
            RecvPayReportOptionWindow wnd = new RecvPayReportOptionWindow(m_cfgForm, m_BizMode);
            wnd.Owner = Owner;
            if (wnd.ShowDialog() == true)
            {
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Every condition is appended as a clause that starts with a four-character AND, so
            // the first four characters can be cut off when WHERE is added.
            string sql = GetSqlSelect();
            string strWhere = string.Empty;
            // Index 0 filters dealdate as plain dates. Otherwise data_created is filtered, and the
            // end becomes the end date plus one day minus one second, that is 23:59:59 of that
            // day, so BETWEEN takes in the whole last day.
            if (cmbDateType.SelectedIndex == 0)
            {
                strWhere += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            }
            else
            {
                strWhere += string.Format(" AND m.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd HH:mm:ss}'", dtpDate.Text1, Convert.ToDateTime(dtpDate.Text2).AddDays(1).AddSeconds(-1));
            }
            // Narrows data_created to a time-of-day window using DATE_FORMAT with %T, which yields
            // HH:MM:SS.
            if (txt_stime.EditValue != null && txt_etime.EditValue != null)
            {
                string txt1 = txt_stime.Text.ToString();
                string txt2 = txt_etime.Text.ToString();

                // The time is read from the last space. For a text made of a date, a space and
                // 00:00:00, the 9 characters from that space are the space plus the time, which
                // Trim reduces to 00:00:00. Backslashes and quotes are doubled before the text
                // goes inside quotes.
                int st1 = txt1.LastIndexOf(" ");
                int st2 = txt2.LastIndexOf(" ");

                txt1 = txt1.Substring(st1, 9).Trim().Replace("\\", "\\\\").Replace("'", "''");
                txt2 = txt2.Substring(st2, 9).Trim().Replace("\\", "\\\\").Replace("'", "''");
                
                strWhere += string.Format(" and DATE_FORMAT(m.data_created,'%T') between '{0}'  and '{1}'", txt1,txt2);
            }
            //-- 거래처
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                // A single customer code is compared with =. A multi-selection uses
                // ResultMutiCode, which follows the column name directly and so must carry its own
                // operator.
                if (fbCustomers.Code != "" && fbCustomers.Code != null)
                {
                    strWhere += string.Format(" and m.ccode = {0}", fbCustomers.Code);
                }
            }
            else
            {
                strWhere += string.Format(" and m.ccode {0}", fbCustomers.ResultMutiCode);
            }
            
            // Index 0 of these combos is the all item, so only a real choice adds a filter.
            if (cmbOffice.SelectedIndex > 0)
                strWhere += string.Format(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            if (cmbGroup1.SelectedIndex > 0)
                strWhere += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);
            if (cmbGroup2.SelectedIndex > 0)
                strWhere += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);
            if (cmbGroup3.SelectedIndex > 0)
                strWhere += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);
          
            // Without the right to see other users' customers, rows are limited to customers whose
            // charge_code is the login user. Which right is checked depends on the AddonMarsaYn
            // setting.
            if(GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                    strWhere += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE))
                    strWhere += string.Format(" and c.charge_code = {0}", GVar.LoginUser.UserCode);
            }

            //사용자형태
            if (CmbUserType.SelectedIndex == 0)
            {
                // The employee finder filters a different column for each CmbUserType index, in
                // the order the items were added in Window_Loaded. The final else branch covers
                // index 4.
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strWhere += string.Format(" and c.charge_code = {0}", fbEmployees.Code);
                }
            }

            else if (CmbUserType.SelectedIndex == 1)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strWhere += string.Format(" and c.charge_code2 = {0}", fbEmployees.Code);
                }
            }
            
            else if (CmbUserType.SelectedIndex == 2)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strWhere += string.Format(" and m.charge_code = {0}", fbEmployees.Code);
                }
            }

            else if (CmbUserType.SelectedIndex == 3)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strWhere += string.Format(" and m.data_creator = {0}", fbEmployees.Code);
                }
            }

            else
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strWhere += string.Format(" and m.data_updater = {0}", fbEmployees.Code);
                }
            }

            // The deal type filter and the finder filter are separate. The finder that Set_fbList
            // shows for values 1, 2 and 3 adds a card, bankbook or bill-note code; only the
            // bill-note code is quoted as text.
            if (cmbDealType.SelectedIndex > 0)
                strWhere += string.Format(" and m.dealtype = {0}", cmbDealType.SelectedValue);

            if (int.Parse(cmbDealType.SelectedValue.ToString()) == 1)
            {
                if (fbCRCard.Code != "" && fbCRCard.Code != null)
                {
                    strWhere += string.Format(" and m.card_code = {0}", fbCRCard.Code);
                }
            }
            else if (int.Parse(cmbDealType.SelectedValue.ToString()) == 2)
            {
                if (fbBankbook.Code != "" && fbBankbook.Code != null)
                {
                    strWhere += string.Format(" and m.bankbook_code = {0}", fbBankbook.Code);
                }
            }
            else if (int.Parse(cmbDealType.SelectedValue.ToString()) == 3)
            {
                if (fbBNote.Code != "" && fbBNote.Code != null)
                {
                    strWhere += string.Format(" and m.billnote_code = '{0}'", EscapeSqlLiteral(fbBNote.Code));
                }
            }

            // Free text counts only when the find setup has at least one field selected. Its SQL
            // is wrapped in parentheses so that whatever it returns stays one condition.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                strWhere = strWhere + " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false) + ")";

            if (cmbUsersType.SelectedIndex > 0)
                strWhere += string.Format(" AND m.userstype = '{0}'", EscapeSqlLiteral(Convert.ToString(cmbUsersType.SelectedValue)));

            // Zero-total rows are dropped only while the checkbox is on.
            if (chkTotalZeroExc.IsChecked == true) strWhere += " AND m.total <> 0";

            // For example, " AND m.ocode = 3 and m.dealtype = 1" becomes " WHERE m.ocode = 3 and
            // m.dealtype = 1".
            if (strWhere != string.Empty)
            {
                sql = sql + " WHERE" + strWhere.Substring(4); 
            }

            // Rows are ordered by date, then by key; both detail mode and any row limit follow
            // this order.
            sql = sql + " ORDER BY m.dealdate, m.nidx";

            // The limit wraps the finished statement, so it applies after the ordering.
            if (searchLimitBox.IsChecked)
            {
                sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());
            }
                
          


            // The previous table is disposed before it is replaced; edit callbacks always work on
            // the current one.
            if (m_dtTable != null)
                m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql);
            // When the matching saved option is set, a one-row result hides the group footers and
            // both total summaries; any other count shows them.
            if (m_dtTable.Rows.Count == 1 && m_cfgForm.GetValue("입/출금현황 1건 소계숨김", "False") == "True")
            {
                dataview.ShowGroupFooters = false;
                dataview.ShowFixedTotalSummary = false;
                dataview.ShowTotalSummary = false;
            }
            else
            {
                dataview.ShowGroupFooters = true;
                dataview.ShowFixedTotalSummary = true;
                dataview.ShowTotalSummary = true;
            }
            // Keys the table on nidx, the column that single-row updates identify rows by.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "nidx" });

            // For cmbSumType2, 0 shows every row, 1 shows one summed row per group, and 2 shows
            // one summed row per group and month.
            if (cmbSumType2.SelectedIndex == 1)
            {
                SetTotalDataGrid();
            }
            else if (cmbSumType2.SelectedIndex == 2)
            {
                SetTotalDataGridMonth();
            }
            else
            {
                dataGrid1.ItemsSource = m_dtTable;
            }
                
            // Grouping is cleared in every mode and rebuilt only for detail rows, so summary
            // tables are never grouped.
            dataGrid1.ClearGrouping();

            // Groups detail rows by the column cmbSumType1 picks and expands every group, so the
            // group sums set up in InitSpread appear per customer, code, date or creator.
            if(m_dtTable.Rows.Count > 0 && cmbSumType2.SelectedIndex == 0)
            {
                if(cmbSumType1.SelectedIndex == 0)
                {
                    dataGrid1.Columns["comp_name"].GroupIndex = 0;
                    dataGrid1.ExpandAllGroups();
                }
                if(cmbSumType1.SelectedIndex == 1)
                {
                    dataGrid1.Columns["code1"].GroupIndex = 0;
                    dataGrid1.ExpandAllGroups();
                }
                if(cmbSumType1.SelectedIndex == 2)
                {
                    dataGrid1.Columns["dealdate"].GroupIndex = 0;
                    dataGrid1.ExpandAllGroups();
                }
                if(cmbSumType1.SelectedIndex == 3)
                {
                    dataGrid1.Columns["_data_creator"].GroupIndex = 0;
                    dataGrid1.ExpandAllGroups();
                }
            }
            
            // An empty result still binds an empty table, then shows a short floating message.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                return;
            }
        }

        /// <summary>
        /// Doubles backslashes and single quotes for use inside a quoted SQL text, and turns null
        /// into an empty string. For example, ab'c becomes ab''c.
        /// </summary>
        private static string EscapeSqlLiteral(string _value)
        {
            if (_value == null)
                return string.Empty;
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Builds the SELECT and FROM part shared by btnQuery_Click and RefreshSheetRow, and
        /// callers add the WHERE. Because both use it, a refreshed row has exactly the columns of
        /// the loaded table.
        /// </summary>
        private string GetSqlSelect()
        {
            string sql = string.Empty;
            sql = " SELECT ";
            sql = sql + " m.nidx, m.dealdate, m.ocode, m.ccode,c.comp_name, c.comp_alias, m.amount, c.code1, ";
            sql = sql + " m.dc, m.dealtype, d.name AS dealtypename, m.fee, m.total, m.subcode, m.submemo, ";
            sql = sql + " m.expiredate, m.charge_code, e3.name AS charge_name, m.remarks, m.dealidx, ";
            sql = sql + " m.input_type, m.billnote_code, bi.code AS billnote_name, m.card_code, cc.name AS card_name, ";
            sql = sql + " m.bankbook_code, bb.name AS bank_name, m.`savepoint`, m.usepoint, ";
            sql = sql + " c.ceo_name, ";

            // result picks a readable detail per deal type. Type 0 gives the sub memo, 1 the card
            // name and number, 2 the bank alias and account name, and anything else the bill type,
            // customer alias and expiry date.
            sql = sql + " case m.dealtype when 0 then m.submemo  ";
            sql = sql + " when 1 then concat('카드명 : ',cc.name,'(',cc.cardnumber,')') ";
            sql = sql + " when 2 then concat('은행사 : ',bb_b.bankalias,', 계좌명 : ' ,bb.name )  ";
            sql = sql + " else CONCAT(bi_type.name,', ', c.comp_alias,', 만기일자 : ',bi.expiredate) end as result, ";

            // Splits total into four columns by deal type name, with at most one of them non-zero,
            // so the footer sums show per-method totals.
            sql = sql + " if(d.name = '카드',m.total,0) AS 'card_total', if(d.name = '현금',m.total,0) AS 'cash_total', if(d.name = '어음',m.total,0) AS 'draft_total', if(d.name = '통장',m.total,0) AS 'bank_total',";

            sql = sql + " CONCAT(e5.name, ' (', e5.code, ')') AS data_creator, CONCAT(e6.name, ' (', e6.code, ')') AS data_updater, ";

            

            sql = sql + " m.data_updated, m.data_created, g.const_name, m.userstype";
            sql = sql + ", c.comp_sn";
            // The raw creator code under its own alias, used for detail-mode grouping, while
            // data_creator holds the name and code as text.
            sql = sql + ", m.data_creator AS _data_creator";
            sql = sql + ", c.charge_code AS charge_code2, e4.name AS charge_name2";
            sql = sql + ", c.code2";
            // These optional columns must match the optional joins below: officename needs the
            // offices join, and the refund columns need taxrefunddata.
            if (m_bUniqueYn)
                sql = sql + ", CONCAT('(', m.ocode, ')', of.comp_name) AS officename ";
            if(GVar.ConfigDB.AddonTaxRefund)
            {
                sql = sql + ", case when t.refund_type = 0 then m.taxRefund ELSE 0 END AS taxRefund1, case when t.refund_type = 1 then m.taxRefund ELSE 0 END AS taxRefund2";
            }
            sql = sql + " from " + MainTable + " m ";
            // The offices-director join keeps only rows whose office is listed as a sub office of
            // the login office.
            if (GVar.ConfigDB.AddonOfficesDirector)
                sql = sql + " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            // The inner joins drop rows with no matching customer, deal type entry, constrt row or
            // creator. The other lookups are left joins and leave their columns null.
            sql = sql + " INNER JOIN customers c ON m.ccode = c.code ";
            sql = sql + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " d ON (m.dealtype = d.code AND d.cate_code = 6" + GMod.GetTransWhr("d") + ") ";
            sql = sql + " LEFT JOIN employees e3 ON m.charge_code = e3.code ";
            sql = sql + " LEFT JOIN billnote bi ON m.billnote_code = bi.code ";
            sql = sql + " LEFT JOIN " + GMod.GetTransTable("code_dictionary") + " AS bi_type ON (bi.billtype = bi_type.code AND bi_type.cate_code = 13" + GMod.GetTransWhr("bi_type") + ") ";
            sql = sql + " LEFT JOIN bank AS bi_bank ON bi.bankcode = bi_bank.code ";
            sql = sql + " LEFT JOIN " + GMod.GetTransTable("code_dictionary") + " AS bi_stat ON (bi.billstat = bi_stat.code AND bi_stat.cate_code = 14" + GMod.GetTransWhr("bi_stat") + ") ";
            sql = sql + " LEFT JOIN credit_card cc ON m.card_code = cc.nidx ";
            sql = sql + " LEFT JOIN bankbook bb ON m.bankbook_code = bb.nidx ";
            sql = sql + " LEFT JOIN bank bb_b on bb.bankcode = bb_b.code ";
            sql = sql + " LEFT JOIN employees e4 ON c.charge_code = e4.code ";
            sql = sql + " INNER JOIN constrt g ON m.gcode = g.code ";
            sql = sql + " INNER JOIN employees e5 on m.data_creator = e5.code ";
            sql = sql + " LEFT JOIN employees e6 on m.data_updater = e6.code ";
            if (m_bUniqueYn)
                sql = sql + " INNER JOIN offices AS of ON m.ocode = of.code ";
            if(GVar.ConfigDB.AddonTaxRefund)
            {
                sql = sql + " LEFT JOIN taxrefunddata AS t ON m.taxRefund_Key = t.midx";
            }
            return sql;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            string nidx = string.Empty;
            // Needs edit authority. With no focused data row (a null or empty key) nothing
            // happens.
            if (!GVar.Auth.CheckAuth(m_UTitle_Name, AuthorityType.EDIT))
                return;
            nidx = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (nidx == null)
                return;
            if (nidx == "")
                return;

            // Reads the row's deal type, date and customer from MainTable to choose the edit
            // window.
            DataRow data = GVar.Db.GetDataRow("SELECT dealdate, dealtype, ccode FROM " + MainTable + " WHERE nidx = " + nidx);
            SaveWindowDelegate handlerSave = SaveWindowHandler;
            // Deal type 4 opens the slip window. SALE mode passes the row's own key. BUY mode
            // looks up the receive row of type 4 for the same customer and date, and passes -1
            // when there is none or more than one.
            if (data["dealtype"].ToString() == "4")
            {
                RecvPaySlipSaveWindow wnd = new RecvPaySlipSaveWindow(SaveMode.EDIT);
                wnd.Owner = Owner;
                wnd.CallerHandler = handlerSave;
                if (m_BizMode == BizMode.SALE)
                    wnd.Nidx = nidx;
                else
                    wnd.Nidx = SearchKey((int)data["ccode"], DateTime.Parse(data["dealdate"].ToString()).ToString("yyyy-MM-dd"), "receive").ToString();
                bool? succ = wnd.ShowDialog();
                if (succ == null || succ == false)
                    return;
            }
            else
            {
                // The PC-level setting chooses a modeless window. An open one is closed first, and
                // if it is still there afterwards the edit stops, so at most one modeless window
                // exists.
                if (GVar.ConfigPC.GetValue("입금모달리스", "False") == "True")
                {
                    Window window = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                    if(window != null)
                    {
                        window.Close();
                        window = ControlsUtil.GetExistWindow(typeof(CallaVel.RecvPaySaveWindow_modeless));
                    }
                    if (window != null) return;
                    var wnd = new CallaVel.RecvPaySaveWindow_modeless(SaveMode.EDIT, m_BizMode);
                    wnd.Owner = Owner;
                    wnd.CallerHandler = handlerSave;
                    wnd.DeleteHandler = DeleteWindowHandler;
                    wnd.Nidx = nidx;
                    // Show returns at once, so the row refresh below runs right away, and the
                    // window's CallerHandler refreshes the row again after it saves.
                    wnd.Show();
                }
                else
                {
                    RecvPaySaveWindow wnd = new RecvPaySaveWindow(SaveMode.EDIT, m_BizMode);
                    wnd.Owner = Owner;
                    wnd.CallerHandler = handlerSave;
                    wnd.DeleteHandler = DeleteWindowHandler;
                    wnd.Nidx = nidx;
                    bool? succ = wnd.ShowDialog();
                    if (succ == null || succ == false)
                        return;
                }
            }
            // Reloads only the edited row; a cancelled modal window has already returned.
            RefreshSheetRow(nidx, SaveMode.EDIT);
        }

        /// <summary>
        /// Returns the nidx of the single type-4 row for the customer and date in the given table,
        /// or -1 for zero or several matches.
        /// </summary>
        private int SearchKey(int _ccode, string _dealdate, string _sTName)
        {
            int retn = -1;       //default key
            string sql = string.Empty;
            DataTable sDBTable = null;
            
            sql = " select nidx from " + _sTName + " where";
            sql = sql + " ccode = " + _ccode.ToString();
            sql = sql + " and dealdate = '" + _dealdate + "'";
            sql = sql + " and dealtype = " + 4.ToString();

            sDBTable = GVar.Db.GetDataTable(sql);
            if (sDBTable.Rows.Count == 1)
            {
                retn = int.Parse(sDBTable.Rows[0]["nidx"].ToString());    //set key
            }
            
            return retn;
        }
        /// <summary>
        /// Save callback from the edit windows; it refreshes or adds the row in m_dtTable.
        /// </summary>
        private void SaveWindowHandler(string _nidx, SaveMode _saveMode)
        {
            RefreshSheetRow(_nidx, _saveMode);
        }

        /// <summary>
        /// Delete callback; it removes the row with that key from m_dtTable, which the grid shows
        /// directly only in detail mode.
        /// </summary>
        private void DeleteWindowHandler(string _nidx, SaveMode _saveMode)
        {
            GVar.Db.DataRowDelete(m_dtTable, _nidx);
        }

        /// <summary>
        /// Re-runs the shared SELECT for one key, and does nothing if the key is no longer found.
        /// ADDNEW appends the row, selects it as the new last row and counts it. EDIT overwrites
        /// the matching row. Other modes change nothing.
        /// </summary>
        private void RefreshSheetRow(string _nidx, SaveMode _savemode)
        {
            string sql = string.Format("{0} WHERE m.nidx = {1}", GetSqlSelect(), _nidx);
            DataRow newRow = GVar.Db.GetDataRow(sql);
            if (newRow == null)
                return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    m_dtTable.ImportRow(newRow);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    break;

                case SaveMode.EDIT:
                    GVar.Db.DataRowOverwrite(newRow, m_dtTable);
                    break;
            }
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The RemovedItems check skips the first selection made while loading, so filling the
            // combos doesn't start queries.
            if (e.RemovedItems.Count == 0)
                return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbUsersType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private string GetRowKey(int _rowHandle)
        {
            // Negative handles, which the grid uses for group rows or when nothing is focused,
            // give null. Otherwise the method returns the KeyField value of the underlying data
            // row.
            if (_rowHandle < 0)
                return null;
            return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only the left button opens the editor.
            if (e.ChangedButton != MouseButton.Left) return;
            ControlsUtil.PerformClick(btnEdit);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter is marked handled before the edit starts, so the grid doesn't also process
                // it.
                e.Handled = true;
                ControlsUtil.PerformClick(btnEdit);
            }
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Adds the total to the customer's payable balance in BUY mode or receivable balance in
        /// SALE mode, leaving data_updated unchanged. Returns false when the update affects no row,
        /// and true when no mode applies.
        /// </summary>
        private bool Before_Customers_Update(int _ccode, double _total)
        {
            string sql = string.Empty;
            if (m_BizMode == BizMode.BUY)
                sql = "UPDATE customers SET " + " cur_arrear = cur_arrear + " + _total.ToString() + " , data_updated = data_updated where code = " + _ccode;
            else if (m_BizMode == BizMode.SALE)
                sql = "UPDATE customers SET " + " cur_recvbl = cur_recvbl + " + _total.ToString() + " , data_updated = data_updated where code = " + _ccode;
            if (sql != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                    return false;
            }
            return true;
        }

        private void cmbDealType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves the chosen deal type, or re-saves the stored one when nothing is selected,
            // then switches the visible finder before querying.
            if (e.RemovedItems.Count == 0 || cmbDealType.Items.Count == 0)
                return;
            if (cmbDealType.SelectedValue != null)
                m_cfgForm.SetValue("cmbDealType", cmbDealType.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbDealType", m_cfgForm.GetValue("cmbDealType", "-1"));
            Set_fbList();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Shows only the finder that matches the deal type value: 1 shows the card finder, 2 the
        /// bankbook finder and 3 the bill-note finder. Value 0 and any other value hide all three.
        /// </summary>
        private void Set_fbList()
        {
            if (int.Parse(cmbDealType.SelectedValue.ToString()) == 0)
            {
                fbCRCard.Visibility = Visibility.Collapsed;
                fbBankbook.Visibility = Visibility.Collapsed;
                fbBNote.Visibility = Visibility.Collapsed;
            }
            else if (int.Parse(cmbDealType.SelectedValue.ToString()) == 1)
            {
                fbCRCard.Visibility = Visibility.Visible;
                fbBankbook.Visibility = Visibility.Collapsed;
                fbBNote.Visibility = Visibility.Collapsed;
            }
            else if (int.Parse(cmbDealType.SelectedValue.ToString()) == 2)
            {
                fbCRCard.Visibility = Visibility.Collapsed;
                fbBankbook.Visibility = Visibility.Visible;
                fbBNote.Visibility = Visibility.Collapsed;
            }
            else if (int.Parse(cmbDealType.SelectedValue.ToString()) == 3)
            {
                fbCRCard.Visibility = Visibility.Collapsed;
                fbBankbook.Visibility = Visibility.Collapsed;
                fbBNote.Visibility = Visibility.Visible;
            }
            else
            {
                fbCRCard.Visibility = Visibility.Collapsed;
                fbBankbook.Visibility = Visibility.Collapsed;
                fbBNote.Visibility = Visibility.Collapsed;
            }
        }

        private void cmbGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each category combo saves its value under the same key Window_Loaded restores from,
            // then queries.
            if (e.RemovedItems.Count == 0 || cmbGroup1.Items.Count == 0)
                return;
            if (cmbGroup1.SelectedValue != null)
                m_cfgForm.SetValue("cmbGroup1", cmbGroup1.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbGroup1", m_cfgForm.GetValue("cmbGroup1", "-1"));
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbGroup2.Items.Count == 0)
                return;
            if (cmbGroup2.SelectedValue != null)
                m_cfgForm.SetValue("cmbGroup2", cmbGroup2.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbGroup2", m_cfgForm.GetValue("cmbGroup2", "-1"));
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbGroup3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbGroup3.Items.Count == 0)
                return;
            if (cmbGroup3.SelectedValue != null)
                m_cfgForm.SetValue("cmbGroup3", cmbGroup3.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbGroup3", m_cfgForm.GetValue("cmbGroup3", "-1"));
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbCRCard_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbBankbook_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbBNote_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebuilds the customer finder for the chosen office, or for the login office when the
            // all item at index 0 is chosen, so later customer searches match the office filter.
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0)
                return;
            var customerOption = new CustomersFindWindow.Params("");
            customerOption.BizMode = m_BizMode;
            customerOption.IsAllowMultiSelect = true;
            if (cmbOffice.SelectedIndex > 0)
                customerOption.Ocode = (int)cmbOffice.SelectedValue;
            else
                customerOption.Ocode = GVar.LoginUser.OfficeCode;
            customerOption.IsAllowAddNew = true;
            fbCustomers.Parms = customerOption;
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Saves the employee column choice. It re-queries only when an employee is already
            // chosen, because without one the choice adds no filter.
            if (e.RemovedItems.Count == 0)
                return;
            m_cfgForm.SetValue("CmbUserType", CmbUserType.SelectedIndex.ToString());

            if (fbEmployees.Code != string.Empty)
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Entry point for other screens: sets the customer and date range, then queries at once if
        /// the screen is visible. Otherwise it stores the office and sets m_bRefresh, so
        /// Window_ContentRendered queries after its authority check.
        /// </summary>
        public void RefreshSheetFromCustomerBalance(String _code, String _cname,Boolean _Visible, String _ocode, DateTime _dtpDate1, DateTime _dtpDate2)
        {
            fbCustomers.SetTextCode(_code, _cname);
            dtpDate.SelectedDate1 = _dtpDate1;
            dtpDate.SelectedDate2 = _dtpDate2;
            if (_Visible)
            {
                cmbOffice.SelectedValue = _ocode;
                ControlsUtil.PerformClick(btnQuery);
            }
            else
            {
                m_ocode = _ocode;
                m_bRefresh = true;
            }
            
        }

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Both expander handlers save the current state, which Window_Loaded restores.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void btnrenew_Click(object sender, RoutedEventArgs e)
        {
            // Refills the user type list from the database, with the all item on top and no
            // preselected value.
            FillComboBoxUtil.Fill(cmbUsersType, RecvPayTable.GetFillComboBoxDataUsersType(m_BizMode), FillComboBoxUtil.TopItemType.ALL, null);
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the query.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
            
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        private void chkTotalZeroExc_Click(object sender, RoutedEventArgs e)
        {
            // Saves the zero-total option only; the change takes effect on the next query.
            CheckBox chk = sender as CheckBox;
            if (chk.IsChecked.HasValue)
                m_cfgForm.SetValue("입금현황_합계금0제외", chk.IsChecked.ToString());
        }

        /// <summary>
        /// Builds one row per value of the column cmbSumType1 picks, with amount, dc, fee and total
        /// summed and nulls counted as 0. The rows are new rows with m_dtTable's schema, so column
        /// types and grid bindings match.
        /// </summary>
        private void SetTotalDataGrid()
        {
            var typeValue = string.Empty;

	        switch (cmbSumType1.SelectedIndex)
            {
            case 0:
            	typeValue = "comp_name";
            	break;
            case 1:
            	typeValue = "code1";
            	break;
            case 2:
            	typeValue = "dealdate";
            	break;
            case 3:
            	typeValue = "data_creator";
            	break;
            }
            
            // The empty clone is bound when there are no rows, since CopyToDataTable throws on an
            // empty sequence.
            var table = m_dtTable.Clone();
            
            if (m_dtTable.Rows.Count > 0)
            {
                table = m_dtTable.AsEnumerable()
                    .GroupBy(r=>new { type = r.Field<object>(typeValue) })
                    .Select(g =>{
    	                var row = m_dtTable.NewRow();
    		               
                        row[typeValue] = g.Key.type;
                        // Descriptive columns are copied from the group's first row, and other
                        // columns stay empty. For example, two rows for one customer with totals
                        // 100 and 50 give one row with total 150.
                        if(cmbSumType1.SelectedIndex == 0) // 거래처
                        {
                            row["code1"] = g.First().Field<string>("code1");
                            row["charge_name"] = g.First().Field<string>("charge_name");
                            row["charge_name2"] = g.First().Field<string>("charge_name2");
                            row["comp_sn"] = g.First().Field<string>("comp_sn");
                            row["ceo_name"] = g.First().Field<String>("ceo_name");
                        }
                        else if (cmbSumType1.SelectedIndex == 1) // 관리코드1
                        {
                            row["comp_name"] = g.First().Field<string>("comp_name");
                            row["charge_name"] = g.First().Field<string>("charge_name");
                            row["charge_name2"] = g.First().Field<string>("charge_name2");
                            row["ceo_name"] = g.First().Field<String>("ceo_name");
                        }

    	                row["amount"] = g.Sum(r => r.Field<double?>("amount") ?? 0);
    	                row["dc"] = g.Sum(r => r.Field<double?>("dc") ?? 0);
    	                row["fee"] = g.Sum(r => r.Field<double?>("fee") ?? 0);
    	                row["total"] = g.Sum(r => r.Field<double?>("total") ?? 0);
                        
                        return row;
                    }) 
                    .CopyToDataTable();
        
                // Sorting is set on the default view, by the grouping column.
                table.DefaultView.Sort = typeValue;
            }
            dataGrid1.ItemsSource = table;
        }

        /// <summary>
        /// Works like SetTotalDataGrid but also keys each group by the year and month of dealdate.
        /// For example, a customer with rows in two months gets two rows.
        /// </summary>
        private void SetTotalDataGridMonth()
        {
            var typeValue = string.Empty;

            switch (cmbSumType1.SelectedIndex)
            {
                case 0:
                    typeValue = "comp_name";
                    break;
                case 1:
                    typeValue = "code1";
                    break;
                case 2:
                    typeValue = "dealdate";
                    break;
                case 3:
                    typeValue = "data_creator";
                    break;
            }

            var table = m_dtTable.Clone();

            if (m_dtTable.Rows.Count > 0)
            {
                // When grouping by date, the type part of the key is a constant, so groups are by
                // month only. The constant written to dealdate is then replaced by the month text
                // on the next line.
                table = m_dtTable.AsEnumerable()
                    .GroupBy(r => new { month = r.Field<DateTime>("dealdate").ToString("yyyy-MM"), type = cmbSumType1.SelectedIndex == 2 ? "1900-01-01" : r.Field<object>(typeValue) })
                    .Select(g =>
                    {
                        var row = m_dtTable.NewRow();
    		               
                        row[typeValue] = g.Key.type;
                        row["dealdate"] = g.Key.month;

                        if(cmbSumType1.SelectedIndex == 0) // 거래처
                        {
                            row["code1"] = g.First().Field<string>("code1");
                            row["charge_name"] = g.First().Field<string>("charge_name");
                            row["charge_name2"] = g.First().Field<string>("charge_name2");
                            row["comp_sn"] = g.First().Field<string>("comp_sn");
                            row["ceo_name"] = g.First().Field<String>("ceo_name");
                        }
                        else if (cmbSumType1.SelectedIndex == 1) // 관리코드1
                        {
                            row["comp_name"] = g.First().Field<string>("comp_name");
                            row["charge_name"] = g.First().Field<string>("charge_name");
                            row["charge_name2"] = g.First().Field<string>("charge_name2");
                            row["ceo_name"] = g.First().Field<String>("ceo_name");
                        }

                        row["amount"] = g.Sum(r => r.Field<double?>("amount") ?? 0);
                        row["dc"] = g.Sum(r => r.Field<double?>("dc") ?? 0);
                        row["fee"] = g.Sum(r => r.Field<double?>("fee") ?? 0);
                        row["total"] = g.Sum(r => r.Field<double?>("total") ?? 0);
                        
                        return row;
                    })
                    .CopyToDataTable();

                // Sorted by the grouping column, then by month.
                table.DefaultView.Sort = typeValue + ", dealdate";
            }
            dataGrid1.ItemsSource = table;
        }

        private void cmbSumType1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            // The summary choice is saved and applied by re-running the query.
            m_cfgForm.SetValue("cmbSumType1", cmbSumType1.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbSumType2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;
            m_cfgForm.SetValue("cmbSumType2", cmbSumType2.SelectedIndex.ToString());
            // The date format switches with the mode before the query binds the new rows.
            if (cmbSumType2.SelectedIndex == 2)
                dataGrid1.Columns.GetColumnByFieldName("dealdate").EditSettings.DisplayFormat = "yyyy-MM";
            else
                dataGrid1.Columns.GetColumnByFieldName("dealdate").EditSettings.DisplayFormat = "yyyy-MM-dd";
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // The date column choice is only saved here and applies on the next query.
            m_cfgForm.SetValue("날짜검색Type", cmbDateType.SelectedIndex.ToString());
        }

        private void cmbDateType_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender,"#18497");
        }
    }
}
