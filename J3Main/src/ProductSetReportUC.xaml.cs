/*
 * Shows set-product sales, or purchases when the window is opened in BUY mode, in one of two
 * views: a per-product summary in dataGrid1 and a per-line list of set components in dataGrid_Set.
 * The constructor picks the master, detail and set-component table names from the BizMode, and
 * InitControls fills the filter controls from the saved form config. The Query button, also
 * reached by F5, runs RefreshSheet or RefreshSheet_Stand depending on the radio buttons. Each of
 * those builds SQL text from the current filters and binds the resulting DataTable. Selection
 * handlers write filter choices back to m_cfgForm, and the Print and Excel buttons act on
 * whichever grid is visible.
 */
namespace J3Main
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Data;
    using System.Collections.Generic;
    using System.ComponentModel;

    using J3Main.Modules;
    using MjLib;
    using J3Main.DbObject;

using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
    using System.Printing;
    using System.Windows.Xps;

    /// <summary>
    /// ProductSetReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ProductSetReportUC : MdiChildCommon
    {
        /// <summary>
        /// Holds the summary query result, including the subtotal rows that RefreshSheet inserts
        /// and edits. It is bound to dataGrid1.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Holds the detailed query result bound to dataGrid_Set. btnExcel_Click rewrites its
        /// buyprice_c_sum column in place around an export and then restores it.
        /// </summary>
        private DataTable m_dtTable_stand;
        /// <summary>
        /// Per-user form settings. InitControls reads them, the selection and click handlers write
        /// them, and ClosingCommon receives them when the window closes.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings keyed by the form config's ID. Both grids receive them through SetMjStyle
        /// in InitSpread.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Decides the table names and title in the constructor. It is also used as the window
        /// Name, the customer finder's BizMode, the permission check key and the background style.
        /// </summary>
        private BizMode m_bizMode;    // 업무구분: 매입,매출 , 이북셀
        /// <summary>
        /// Master, detail and set-component table names. Both refresh methods concatenate them into
        /// their SQL. BUY maps to the buy_* tables and every other mode maps to the sale_* tables.
        /// </summary>
        private string m_TableName_M;
        private string m_TableName_D;
        private string m_TableName_Set;
        /// <summary>
        /// Created only when AddonProjectManage is on. fbCustomersBuy_AfterFind touches it only
        /// under the same flag.
        /// </summary>
        ProjectFindWindow.Params m_parm;
        /// <summary>
        /// Shared by InitControls, which creates it, and cmbOffice_SelectionChanged, which updates
        /// its Ocode and assigns it to the customer finder again.
        /// </summary>
        CustomersFindWindow.Params m_parm_cust;

        public ProductSetReportUC(BizMode _bizmode)
        {
            InitializeComponent();

            // The form config must be loaded first, because the grid config below is looked up by
            // the form config's ID.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            this.m_bizMode = _bizmode;
            // The window Name takes the BizMode text, so a BUY window and a sale window can be
            // told apart.
            this.Name = this.m_bizMode.ToString();

            // Only BUY gets the purchase tables and title. Any other BizMode falls through to the
            // default branch and the sale tables.
            switch (m_bizMode)
            {
                case BizMode.BUY:		// 매입
                    m_TableName_M = "buy_m";
                    m_TableName_D = "buy_d";
                    m_TableName_Set = "buy_d_set";

                    this.Title = Properties.Resources.Str03550;
                    break;

                default:		// 매출
                    m_TableName_M = "sale_m";
                    m_TableName_D = "sale_d";
                    m_TableName_Set = "sale_d_set";

                    this.Title = Properties.Resources.Str02320;
                    break;
            }
        }

        /// <summary>
        /// When InitControls returns false (LoadedCommon refused), the window closes before it is
        /// shown with half-filled controls.
        /// </summary>
        void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            if (InitControls() == false)
            {
                Close();
            }
        }

        /// <summary>
        /// Saves the form config and the layouts of both grids, including the grid that is
        /// currently hidden by Set_Grid.
        /// </summary>
        void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            this.ClosingCommon(this.m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid_Set.MjSaveLayout();
        }

        /// <summary>
        /// F5, F7 and F8 work only with no modifier key held. They simulate button clicks, so the
        /// same permission check and view dispatch run as with the mouse.
        /// </summary>
        void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            { ControlsUtil.PerformClick(this.btnQuery); }
            else if (e.Key == Key.F7 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            { ControlsUtil.PerformClick(this.btnPrint); }
            else if (e.Key == Key.F8 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            { ControlsUtil.PerformClick(this.btnExcel); }
        }

        /// <summary>
        /// Printing needs the print permission. Without it an information message is shown and
        /// nothing is printed.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            // The radio choice decides which grid is printed. It matches the grid that Set_Grid
            // made visible.
            if (rdoTotal.IsChecked == true) //집계방식
            {
                PrintTotal();
            }
            else //전체방식
            {
                PrintStand();
            }
        }

        /// <summary>
        /// The header centre text lists the active filters. It always starts with the date range. A
        /// chosen customer comes next, with the project in parentheses, and only when no customer
        /// is chosen is the employee added instead. For example, with both a customer and an
        /// employee selected, only the customer appears.
        /// </summary>
        private void PrintTotal()
        {
            string strFilter = string.Empty;

            MjWpfControls.MjDataGridPrintContent printContent = new MjWpfControls.MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            strFilter = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();

            if (fbCustomersBuy.Code != string.Empty)
            {
                strFilter = strFilter + Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
                if (fbProject.Code != string.Empty)
                {
                    strFilter = strFilter + "(" + fbProject.Text + ")";
                }
            }
            else
            {
                if (fbEmployees.Code != string.Empty)
                {
                    strFilter = strFilter + Properties.Resources.Str05454 + " " + fbEmployees.Text;
                }
            }

            // Index 0 is the ALL top item, so the storehouse is named only when a specific one is
            // selected.
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                strFilter = strFilter + Properties.Resources.Str05559 + " " + cmbStoreHouses.Text;
            }

            // The closing " )" is appended whatever filters were added above.
            strFilter += " )";

            printContent.Header.CenterText = strFilter;
            printContent.IsLandscape = true;

            // Prints the summary grid with the header built above, in landscape.
            dataGrid1.PrintDialog(printContent);
        }

        /// <summary>
        /// Builds the same header text as PrintTotal but prints dataGrid_Set. A change to the
        /// header logic has to be made in both methods.
        /// </summary>
        private void PrintStand()
        {
            string strFilter = string.Empty;

            MjWpfControls.MjDataGridPrintContent printContent = new MjWpfControls.MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            strFilter = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();

            if (fbCustomersBuy.Code != string.Empty)
            {
                strFilter = strFilter + Properties.Resources.Str05450 + " " + fbCustomersBuy.Text;
                if (fbProject.Code != string.Empty)
                {
                    strFilter = strFilter + "(" + fbProject.Text + ")";
                }
            }
            else
            {
                if (fbEmployees.Code != string.Empty)
                {
                    strFilter = strFilter + Properties.Resources.Str05454 + " " + fbEmployees.Text;
                }
            }

            if (cmbStoreHouses.SelectedIndex > 0)
            {
                strFilter = strFilter + Properties.Resources.Str05559 + " " + cmbStoreHouses.Text;
            }

            strFilter += " )";

            printContent.Header.CenterText = strFilter;
            printContent.IsLandscape = true;

            dataGrid_Set.PrintDialog(printContent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // The summary view is exported as shown. The detailed view may need the buyprice_c_sum
            // column rewritten first, below.
            if (rdoTotal.IsChecked == true) //집계방식, 전체방식
            {
                GMod.ExportToExcel(dataGrid1);
            }
            else
            {
                // In detailed mode buyprice_c_sum repeats the line total on every component row of
                // a sale line. buyprice_c_sum_excel keeps it only on the first row of each group.
                // For example, three component rows that each show 9000 become 9000, 0 and 0, so a
                // sum of the exported sheet gives 9000 instead of 27000.
                if (GVar.ConfigDB.AddonMarsaYn == true) //부가항목 관련 계산식 재반영
                {
                    bool isChanged_dv = false;

                    // The swap runs only when there are rows. isChanged_dv records that it ran, so
                    // the restore step runs only when a swap happened.
                    if (m_dtTable_stand != null && m_dtTable_stand.Rows.Count > 0)
                    {
                        MjWpfForms.WaitDialog wd = new MjWpfForms.WaitDialog(Application.Current.MainWindow, "자료가공중..");


                        foreach (DataRow dr in m_dtTable_stand.Rows)
                        {
                            dr["buyprice_c_sum"] = dr["buyprice_c_sum_excel"];
                        }
                        // AcceptChanges marks the rewritten rows as unchanged, so the swap is not
                        // left as pending row edits on the DataTable.
                        m_dtTable_stand.AcceptChanges();
                        isChanged_dv = true;
                        wd.Close();
                    }

                    // The export must sit between the swap and the restore. It is the only step
                    // that sees the first-row-only values.
                    GMod.ExportToExcel(dataGrid_Set);

                    //재수정 원복
                    if (isChanged_dv)
                    {
                        // Puts the full per-row values back from buyprice_c_sum_real, so the grid
                        // shows the same numbers it showed before the export.
                        MjWpfForms.WaitDialog wd = new MjWpfForms.WaitDialog(Application.Current.MainWindow, "자료복원중..");
                        foreach (DataRow dr in m_dtTable_stand.Rows)
                        {
                            dr["buyprice_c_sum"] = dr["buyprice_c_sum_real"];
                        }
                        m_dtTable_stand.AcceptChanges();
                        wd.Close();
                    }
                }
                else
                {
                    GMod.ExportToExcel(dataGrid_Set);
                }
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Runs the query for whichever view the radio buttons select. The other grid keeps its
            // previous ItemsSource.
            if (rdoTotal.IsChecked == true) {
                RefreshSheet();
            } else {
                RefreshSheet_Stand();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // A query raised by the search box is routed through the Query button, so it follows
            // the same view dispatch.
            ControlsUtil.PerformClick(btnQuery);
        }

        #region "User Functions"
        private bool InitControls()
        {
            // LoadedCommon runs first. A false result stops all filling here, and the Loaded
            // handler then closes the window.
            if (this.LoadedCommon(this.m_cfgForm) == false)
            {
                return false;
            }

            // The office list depends on the AddonOfficesDirector setting, which passes 1 instead
            // of 0 to the fill query. Both lists get an ALL top item, and the login office is
            // preselected.
            if (GVar.ConfigDB.AddonOfficesDirector) //계열사 모듈추가
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }

            // Non-admin users stay on the preselected login office because the combo is disabled.
            if (GVar.LoginUser.IsAdmin == false)
            {
                this.cmbOffice.IsEnabled = false;
            }

            // Each category combo preselects its saved value. The default "-1" applies when
            // nothing was stored. The refresh methods filter on a category only when its index is
            // above 0.
            FillComboBoxUtil.Fill(this.cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("세트별매출현황_분류1", "-1"));
            FillComboBoxUtil.Fill(this.cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, m_cfgForm.GetValue("세트별매출현황_분류2", "-1"));
            FillComboBoxUtil.Fill(this.cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, m_cfgForm.GetValue("세트별매출현황_분류3", "-1"));
            // The storehouses start with the login office's list. cmbOffice_SelectionChanged
            // refills them when the office changes.
            FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

            // In both refresh methods, CmbUserType index 0 filters the employee against the
            // customer's charge_code. Index 1 filters it against the detail line's charge_code.
            List<KeyValuePair<int, string>> items = new List<KeyValuePair<int, string>>();
            items.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02132));
            items.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04983));
            CmbUserType.ItemsSource = items;
            CmbUserType.SelectedIndex = cmbOrderBY.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("세트별매출현황_담당구분", "0"));

            // The refresh methods read cmbReturn.SelectedIndex, not the pair keys. Index 0 means
            // no filter, 1 keeps lines with qty >= 0, and 2 keeps lines with qty < 0.
            List<KeyValuePair<int, string>> return_type = new List<KeyValuePair<int, string>>();
            return_type.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05460));
            return_type.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05468));
            return_type.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05461));
            this.cmbReturn.ItemsSource = return_type;
            this.cmbReturn.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("세트별매출현황_반품구분", "0"));

            // RefreshSheet orders by pname then pcode when cmbOrderBY is at index 0. At any other
            // index it orders by pcode then pname.
            List<KeyValuePair<int, string>> items2 = new List<KeyValuePair<int, string>>();
            items2.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05558));
            items2.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00909));
            this.cmbOrderBY.ItemsSource = items2;
            cmbOrderBY.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("세트별매출현황_정렬", "0"));

            // The stored text is "True" or "False", as written by checkShowCurQty_Click.
            this.checkShowCurQty.IsChecked = bool.Parse(m_cfgForm.GetValue("세트별매출현황_현재고보기", false.ToString()));

            // Multi-select is on, so the refresh methods take fbCustomersBuy.ResultMutiCode when
            // it is filled and the single Code otherwise.
            this.m_parm_cust = new CustomersFindWindow.Params("");
            this.m_parm_cust.Ocode = Int32.Parse(this.cmbOffice.SelectedValue.ToString());
            this.m_parm_cust.BizMode = this.m_bizMode;
            this.m_parm_cust.IsAllowMultiSelect = true;
            this.fbCustomersBuy.Parms = this.m_parm_cust;

            // The project finder and its panel exist only with the project add-on. The finder
            // starts limited to the login office.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                m_parm = new ProjectFindWindow.Params("");
                m_parm.Ocode = GVar.LoginUser.OfficeCode;
                this.fbProject.Parms = m_parm;
                pnlFbProject.Visibility = Visibility.Visible;
            }
            else
            {
                pnlFbProject.Visibility = Visibility.Collapsed;
            }

            //약식조회
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                // A PC-level setting chooses between the full and the informal product finder.
                // Both are configured the same way: multi-select on, and box, set and
                // multi-quantity data hidden.
                ProductFindWindow.Params parms2 = new ProductFindWindow.Params("");
                parms2.IsAllowMultiSelect = true;
                parms2.IsShowBoxData = false;
                parms2.IsShowSetData = false;
                parms2.IsMultiQtyView = false;
                this.fbProduct.Parms = parms2;
            }
            else
            {
                ProductInformalFindWindow.Params parms2 = new ProductInformalFindWindow.Params("");
                parms2.IsAllowMultiSelect = true;
                parms2.IsShowBoxData = false;
                parms2.IsShowSetData = false;
                parms2.IsMultiQtyView = false;
                this.fbProduct.Parms = parms2;
            }

            // The two saved radio flags are applied in turn, so the later assignment wins if both
            // were stored as True. If neither is True, the initial check state from the markup
            // stays.
            if (m_cfgForm.GetValue("rdoStand", false.ToString()) == true.ToString())
            {
                rdoStand.IsChecked = true;
            }

            if (m_cfgForm.GetValue("rdoTotal", false.ToString()) == true.ToString())
            {
                rdoTotal.IsChecked = true;
            }

            // The fix-date picker is enabled only while the checkbox is checked, here and in
            // chkFixdate_Click.
            chkFixdate.IsChecked = bool.Parse(m_cfgForm.GetValue("세트별매출현황_확정일자검색", false.ToString()));

            if (chkFixdate.IsChecked == true)
            {
                dtpFixdate.IsEnabled = true;
            }
            else
            {
                dtpFixdate.IsEnabled = false;
            }

            // Set_Grid must run after the radio state is restored, because it sizes the rows from
            // rdoTotal. InitSpread then styles both grids.
            this.Set_Grid();
            this.InitSpread();

            ControlsUtil.SetDocumentPanelBackground(this.backPanel, this.m_bizMode, true);

            return true;
        }

        private void InitSpread()
        {
            // The summary grid has no custom summaries. Its quantity, price and amount columns use
            // the decimal places from the DB config.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.None);
            this.dataGrid1.SetColumnTypeNumber("unitqty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("sale_qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("avg_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            this.dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            // isChecked[0] starts from the saved option. When it is true, RefreshSheet leaves out
            // its second UNION ALL branch, the rows whose product has set_yn = 0.
            this.isChecked[0] = bool.Parse(m_cfgForm.GetValue("세트별매출현황_단품제외", "False"));

            // The detailed grid uses SUM summaries. const_name is hidden unless the project add-on
            // is on.
            this.dataGrid_Set.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.SUM);
            this.dataGrid_Set.SetColumnHidden("const_name", !GVar.ConfigDB.AddonProjectManage);
            this.dataGrid_Set.SetColumnTypeNumber("qty_s", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid_Set.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            this.dataGrid_Set.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid_Set.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid_Set.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid_Set.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            this.dataGrid_Set.SetColumnTypeNumber("qty_c", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            // With the add-on, its columns get numeric formats. Without it, the same columns are
            // hidden and removed from the column chooser, so users cannot bring back fields the
            // query does not return.
            if (GVar.ConfigDB.AddonMarsaYn) //부가항목 관련
            {
                this.dataGrid_Set.SetColumnTypeNumber("buyprice_c", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                this.dataGrid_Set.SetColumnTypeNumber("mk_delprice", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                this.dataGrid_Set.SetColumnTypeNumber("buyprice_c_sum", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
                this.dataGrid_Set.SetColumnTypeNumber("sumsales", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            }
            else
            {
                dataGrid_Set.Columns.GetColumnByFieldName("buyprice_c").Visible = false;
                dataGrid_Set.Columns.GetColumnByFieldName("buyprice_c").ShowInColumnChooser = false;
                dataGrid_Set.Columns.GetColumnByFieldName("mk_siteordno").Visible = false;
                dataGrid_Set.Columns.GetColumnByFieldName("mk_siteordno").ShowInColumnChooser = false;
                dataGrid_Set.Columns.GetColumnByFieldName("mk_invoice").Visible = false;
                dataGrid_Set.Columns.GetColumnByFieldName("mk_invoice").ShowInColumnChooser = false;
                dataGrid_Set.Columns.GetColumnByFieldName("mk_delprice").Visible = false;
                dataGrid_Set.Columns.GetColumnByFieldName("mk_delprice").ShowInColumnChooser = false;
                dataGrid_Set.Columns.GetColumnByFieldName("mk_fixdate").Visible = false;
                dataGrid_Set.Columns.GetColumnByFieldName("mk_fixdate").ShowInColumnChooser = false;

                dataGrid_Set.Columns.GetColumnByFieldName("buyprice_c_sum").Visible = false;
                dataGrid_Set.Columns.GetColumnByFieldName("buyprice_c_sum").ShowInColumnChooser = false;

                dataGrid_Set.Columns.GetColumnByFieldName("sumsales").Visible = false;
                dataGrid_Set.Columns.GetColumnByFieldName("sumsales").ShowInColumnChooser = false;

                dataGrid_Set.Columns.GetColumnByFieldName("mk_realprodnm").Visible = false;
                dataGrid_Set.Columns.GetColumnByFieldName("mk_realprodnm").ShowInColumnChooser = false;
            }

        }

        /// <summary>
        /// Doubles backslashes first and then single quotes. For example, O'Ne\il becomes
        /// O''Ne\\il. It is used only on the address text placed inside the LIKE patterns.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Builds one statement with two grouped branches. The first branch lists set components: p
        /// is the sold set, p2 the component, and quantities come from the set table. The second
        /// branch, added by UNION ALL, lists lines whose product is not a set. Each product's rows
        /// then get a subtotal row.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            string  strSQL = string.Empty,
                    strSQL_add = string.Empty,
                    strSQL_add_1 = string.Empty,
                    strSQL_defined_table = string.Empty,
                    orderString = string.Empty;
            string strSQL_3_1 = string.Empty;

            // Every optional join appended later closes one parenthesis, so one "(" is prefixed
            // per optional join. For example, categories 1 and 3 with AddonOfficesDirector on give
            // "((((" for the cc1, cc3, ox and ox2 joins.
            if (cmbCustomerCategory.SelectedIndex > 0) { strSQL_defined_table = strSQL_defined_table + "("; }
            if (cmbCustomerCategory2.SelectedIndex > 0) { strSQL_defined_table = strSQL_defined_table + "("; }
            if (cmbCustomerCategory3.SelectedIndex > 0) { strSQL_defined_table = strSQL_defined_table + "("; }
            if (GVar.ConfigDB.AddonOfficesDirector) { strSQL_defined_table = strSQL_defined_table + "(("; }

            // The grid is cleared up front, so it stays empty if the query fails or returns
            // nothing.
            this.dataGrid1.ItemsSource = null;

            strSQL_add = strSQL_add + string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            // Index 0 is ALL, so the document office is filtered only for a specific office.
            if (this.cmbOffice.SelectedIndex > 0)
            {
                strSQL_add = strSQL_add + " AND s.ocode = " + this.cmbOffice.SelectedValue;
            }
            // ResultMutiCode is appended right after the column name, so it must carry its own
            // comparison. Only when it is empty does the single Code become an equality test.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (!fbCustomersBuy.Code.Equals(string.Empty))
                {
                    strSQL_add = strSQL_add + string.Format(" AND s.ccode = {0}", fbCustomersBuy.Code);
                }
            }
            else {
                strSQL_add = strSQL_add + string.Format(" AND s.ccode {0}", fbCustomersBuy.ResultMutiCode);
            }
            //관할에 대한 조회가 아니라면 전체대상
            if (fbCustomersBuy.Code == string.Empty)
            {
                // With no customer chosen at all, a selected office also restricts the customer's
                // own office.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (this.cmbOffice.SelectedIndex > 0)
                    {
                        strSQL_add = strSQL_add + " AND c.ocode = " + this.cmbOffice.SelectedValue;
                    }
                }
            }
            // Project, storehouse and line-charge filters use the detail alias sd. The customer
            // filters use c.
            if (fbProject.Code != string.Empty)
            {
                strSQL_add = strSQL_add + " AND sd.gcode = " + fbProject.Code;
            }

            // Each category filter here needs the matching optional join appended further down to
            // the same statement.
            if (this.cmbCustomerCategory.SelectedIndex > 0)
            {
                strSQL_add = strSQL_add + " AND c.cust_cate_code = " + this.cmbCustomerCategory.SelectedValue;
            }
            if (this.cmbCustomerCategory2.SelectedIndex > 0)
            {
                strSQL_add = strSQL_add + " AND c.cust_cate2_code = " + this.cmbCustomerCategory2.SelectedValue;
            }
            if (this.cmbCustomerCategory3.SelectedIndex > 0)
            {
                strSQL_add = strSQL_add + " AND c.cust_cate3_code = " + this.cmbCustomerCategory3.SelectedValue;
            }

            if (this.cmbStoreHouses.SelectedIndex > 0)
            {
                strSQL_add = strSQL_add + " AND sd.scode = " + this.cmbStoreHouses.SelectedValue;
            }

            // The employee is matched against the customer's charge code or the line's charge
            // code, as chosen in CmbUserType.
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                {
                    strSQL_add = strSQL_add + " AND c.charge_code = " + fbEmployees.Code;
                }
                else
                {
                    strSQL_add = strSQL_add + " AND sd.charge_code = " + fbEmployees.Code;
                }
            }

            // Restricts visible customers. With the add-on, users without total-customer rights
            // see only customers where they are charge_code. Without it, users lacking the
            // permission see customers where they are charge_code or charge_code2.
            if (GVar.ConfigDB.AddonMarsaYn) //부가항목 관련
            {
                if(GVar.Auth.IsEnabledTotalCustomerYn == false)
                {
                    strSQL_add = strSQL_add + " AND c.charge_code = " + GVar.LoginUser.UserCode.ToString();
                }
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true))
                {
                    strSQL_add = strSQL_add + " AND (c.charge_code = " + GVar.LoginUser.UserCode.ToString();
                    strSQL_add = strSQL_add + " OR c.charge_code2 = " + GVar.LoginUser.UserCode.ToString() + ")";
                }
            }

            // Index 0 adds no condition, so both sales and returns are counted.
            if (this.cmbReturn.SelectedIndex == 1)
            {
                strSQL_add = strSQL_add + " AND sd.qty >= 0";
            }
            else if (this.cmbReturn.SelectedIndex == 2)
            {
                strSQL_add = strSQL_add + " AND sd.qty < 0";
            }

            // The address text is matched as a substring of either the main or the detail address.
            if (this.txtCustAddr.Text != string.Empty)
            {
                strSQL_add = strSQL_add + " AND (c.addr_m LIKE '%" + EscapeSql(this.txtCustAddr.Text) + "%' OR c.addr_d LIKE '%" + EscapeSql(this.txtCustAddr.Text) + "%')";
            }

            // The ORDER BY is added after the UNION, so it sorts the combined rows. That ordering
            // places each product's rows together for the subtotal pass.
            if (this.cmbOrderBY.SelectedIndex == 0)
            {
                orderString = " ORDER BY pname, pcode";
            }
            else
            {
                orderString = " ORDER BY pcode,  pname";
            }

            //SET상품
            strSQL = strSQL + " SELECT 1 as cate, p2.code1 as pcode1, p2.name as pname, p2.norm AS pnorm, s_SET.pcode ";
            // MAX picks one set name and norm per group. The group is keyed by the set product
            // code, so they are the same on every row anyway.
            strSQL = strSQL + ", MAX(sd.pname) AS set_name, MAX(sd.pnorm) AS set_norm";
            // avg_price is a quantity-weighted average of the component's sale price. For example,
            // 2 units and 3 units at 1000 and 1500 give 6500 / 5 = 1300. Amount uses pd2.saleprice
            // from product_d for the login office, not the line price.
            strSQL = strSQL + " , s_SET.unitqty, SUM(s_SET.qty) AS sale_qty, SUM(s_SET.qty * pd2.saleprice) / SUM(s_SET.qty) as avg_price, SUM(s_SET.qty * pd2.saleprice) AS amount ";
            // Six "(" match the six fixed joins below, each of which ends with ")". The prefix
            // covers the optional joins.
            strSQL = strSQL + " FROM " + strSQL_defined_table + "((((((" + this.m_TableName_M + " as s";
            strSQL = strSQL + " INNER JOIN " + this.m_TableName_D + " as sd on (s.midx = sd.midx))";
            // Set component rows belong to the detail line with the same midx and seq.
            strSQL = strSQL + " INNER JOIN " + this.m_TableName_Set + " as s_SET on s_SET.midx = s.midx AND s_SET.seq = sd.seq)";
            strSQL = strSQL + " INNER JOIN product_m as p on (p.code = sd.pcode))";
            strSQL = strSQL + " INNER JOIN product_m as p2 on (p2.code = s_SET.pcode))";
            strSQL = strSQL + " INNER JOIN product_d as pd2 on (p2.code = pd2.pcode AND pd2.ocode = " + GVar.LoginUser.OfficeCode + "))";
            strSQL = strSQL + " INNER JOIN customers as c on (c.code = s.ccode))";

            //단품상품
            strSQL_3_1 = strSQL_3_1 + " union all SELECT 1 as cate, p2.code1 as pcode1, p2.name as pname, p2.norm AS pnorm, p2.code AS pcode, '단품' AS set_name, '' AS set_norm , '' as unitqty, SUM(sd.qty) AS sale_qty ";
            // This branch has four fixed joins, so it opens four parentheses. Its set_name is a
            // literal label, and set_norm and unitqty are empty, so its columns line up with the
            // set branch.
            strSQL_3_1 = strSQL_3_1 + " , SUM(sd.qty * pd2.saleprice) / SUM(sd.qty) as avg_price ";
            strSQL_3_1 = strSQL_3_1 + " , SUM(sd.qty * pd2.saleprice) AS amount ";
            strSQL_3_1 = strSQL_3_1 + " FROM " + strSQL_defined_table + "((((" + this.m_TableName_M + " as s";
            strSQL_3_1 = strSQL_3_1 + " INNER JOIN " + this.m_TableName_D + " as sd on (s.midx = sd.midx))";
            strSQL_3_1 = strSQL_3_1 + " INNER JOIN product_m as p2 on (p2.code = sd.pcode))";
            strSQL_3_1 = strSQL_3_1 + " INNER JOIN product_d as pd2 on (p2.code = pd2.pcode AND pd2.ocode = " + GVar.LoginUser.OfficeCode + "))";
            strSQL_3_1 = strSQL_3_1 + " INNER JOIN customers as c on (c.code = s.ccode))";

            // Optional joins go to both branches in the same order, so each branch closes exactly
            // the parentheses opened in strSQL_defined_table.
            if (this.cmbCustomerCategory.SelectedIndex > 0)
            {
                strSQL = strSQL + " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
                strSQL_3_1 = strSQL_3_1 + " INNER JOIN customer_category AS cc1 ON (c.cust_cate_code = cc1.code))";
            }
            if (this.cmbCustomerCategory2.SelectedIndex > 0)
            {
                strSQL = strSQL + " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
                strSQL_3_1 = strSQL_3_1 + " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
            }
            if (this.cmbCustomerCategory3.SelectedIndex > 0)
            {
                strSQL = strSQL + " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
                strSQL_3_1 = strSQL_3_1 + " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
            }
            
            // Two office_x_office joins are applied: one on the document office and one on the
            // customer office. Both must be sub-offices of the login office.
            if (GVar.ConfigDB.AddonOfficesDirector) //계열사 모듈추가
            {
                strSQL = strSQL + " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                strSQL_3_1 = strSQL_3_1 + " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            
            if (GVar.ConfigDB.AddonOfficesDirector) //계열사 모듈추가
            {
                strSQL = strSQL + " INNER JOIN office_x_office ox2 ON (c.ocode = ox2.sub_ocode AND ox2.ocode = " + GVar.LoginUser.OfficeCode + "))";
                strSQL_3_1 = strSQL_3_1 + " INNER JOIN office_x_office ox2 ON (c.ocode = ox2.sub_ocode AND ox2.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }

            // The set branch keeps lines whose sold product is a set. The other branch keeps lines
            // whose product is not a set. Both get the shared filters in strSQL_add.
            strSQL = strSQL + " WHERE p.set_yn = 1 " + strSQL_add;
            strSQL_3_1 = strSQL_3_1 + " WHERE p2.set_yn = 0 " + strSQL_add;

            // A product filter matches the component code in the set branch and the product code
            // in the other branch. strSQL_add_1 carries the set-branch part because the WHERE for
            // the other branch is already in place.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (!fbProduct.Code.Equals(string.Empty))
                {
                    strSQL_add_1 = strSQL_add_1 + string.Format(" AND s_SET.pcode = {0}", fbProduct.Code);
                    strSQL_3_1 = strSQL_3_1 + string.Format(" AND p2.code = {0}", fbProduct.Code);
                }
            }
            else {
                strSQL_add_1 = strSQL_add_1 + string.Format(" AND s_SET.pcode {0}", fbProduct.ResultMutiCode);
                strSQL_3_1 = strSQL_3_1 + string.Format(" AND p2.code {0}", fbProduct.ResultMutiCode);
            }

            strSQL = strSQL + strSQL_add_1;

            strSQL = strSQL + " GROUP BY sd.pcode, p2.code1, p2.name, p2.norm, s_SET.pcode,s_SET.unitqty";
            strSQL_3_1 = strSQL_3_1 + " GROUP  BY sd.pcode, p2.code1,  p2.name,  p2.norm,  p2.code, p2.unit";

            // The second branch is appended only when the option flag is off.
            if (!this.isChecked[0]) { strSQL += strSQL_3_1; }

            strSQL = strSQL + orderString;

            try
            {
       
                // A failed query goes to the common exception handler. The method returns with
                // dataGrid1 still cleared.
                this.m_dtTable = GVar.Db.GetDataTable(strSQL);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            // Leaves the grid empty and shows the no-rows message.
            if (this.m_dtTable.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
                this.Cursor = Cursors.Arrow;
                return;
            }

            // The loop below relies on this call having inserted rows with isSubTotal = "1" right
            // after the product rows they total, with sale_qty and amount summed.
            this.dataGrid1.AddSubTotalRowSingleIndicate(this.m_dtTable, "pcode", new string[] { "sale_qty", "amount"}, Properties.Resources.Str04549, "pcode1", false);
            
            // A subtotal row takes its product from the row just before it. Averages cannot be
            // summed, so avg_price is recomputed as amount / sale_qty: 6500 over 5 gives 1300, not
            // 1000 + 1500.
            for (int i = 0; i < this.m_dtTable.Rows.Count; i++)
            {
                if (this.m_dtTable.Rows[i]["isSubTotal"].ToString() == "1")
                {
                    if (this.checkShowCurQty.IsChecked == true)
                    {
                        // Current stock is fetched for the row above's pcode, using the office and
                        // storehouse combo values. It is written into set_name as a label and into
                        // unitqty as a number.
                        double qty_cur = StockCurrentTable.GetQty(GVar.Db, int.Parse(this.m_dtTable.Rows[i - 1]["pcode"].ToString()), (int)cmbOffice.SelectedValue, (int)cmbStoreHouses.SelectedValue);

                        this.m_dtTable.Rows[i]["set_name"] = Properties.Resources.Str02853 + " " + qty_cur.ToString();
                        this.m_dtTable.Rows[i]["unitqty"] = qty_cur;
                    }

                    this.m_dtTable.Rows[i]["avg_price"] = double.Parse(this.m_dtTable.Rows[i]["amount"].ToString()) / double.Parse(this.m_dtTable.Rows[i]["sale_qty"].ToString());

                    this.m_dtTable.Rows[i]["pname"] = this.m_dtTable.Rows[i - 1]["pname"];
                    this.m_dtTable.Rows[i]["pnorm"] = this.m_dtTable.Rows[i - 1]["pnorm"];
                }
            }
            // The table is bound only after the subtotal rows are filled in, so the grid shows the
            // finished values.
            this.dataGrid1.ItemsSource = this.m_dtTable;
            this.dataGrid1.Focus();
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);

            this.Cursor = Cursors.Arrow;
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A new product choice clears the visible grid, so old results are not read as
            // matching the new filter.
            if (rdoTotal.IsChecked == true) { this.dataGrid1.ItemsSource = null; }
            else { this.dataGrid_Set.ItemsSource = null; }
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nDiff = e.RemovedItems.Count;
            if (nDiff == 0)
            {
                return;
            }
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // When RemovedItems is empty, the event comes from the first fill rather than a user
            // change, and the handler does nothing.
            int nDiff = e.RemovedItems.Count;
            if (nDiff == 0)
            {
                return;
            }

            if (rdoTotal.IsChecked == true) { this.dataGrid1.ItemsSource = null; }
            else { this.dataGrid_Set.ItemsSource = null; }

            // The storehouse list and the customer finder both follow the new office. m_parm_cust
            // is updated and assigned again so the finder uses the new Ocode.
            int officecode = Int32.Parse(this.cmbOffice.SelectedValue.ToString());
            FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(officecode), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

            this.m_parm_cust.Ocode = officecode;
            this.fbCustomersBuy.Parms = this.m_parm_cust;
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The storehouse event is skipped on the first fill. A real change clears the visible
            // grid.
            int nDiff = e.RemovedItems.Count;
            if (nDiff == 0)
            {
                return;
            }

            if (rdoTotal.IsChecked == true) { this.dataGrid1.ItemsSource = null; }
            else { this.dataGrid_Set.ItemsSource = null; }
        }

        void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The view permission is checked per window type and BizMode after the content is
            // rendered. Without it the window closes.
            if (GVar.Auth.CheckAuth(this.GetType().Name, this.m_bizMode.ToString(),
                AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }

            this.dtpDate.Focus();
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            // Choosing a customer clears the project and limits the project finder to that
            // customer's code.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                fbProject.ClearTextAndCode();
                m_parm.CCode = fbCustomersBuy.GetCodeToInt();
                fbProject.Parms = m_parm;
            }
        }

        private void cmbReturn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selections with no removed item are the initial fill and are not saved, so restoring
            // a value does not write it straight back.
            int nDiff = e.RemovedItems.Count;

            if (nDiff == 0)
            {
                return;
            }

            m_cfgForm.SetValue("세트별매출현황_반품구분", cmbReturn.SelectedIndex.ToString());
        }

        private void cmbCustomerCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nDiff = e.RemovedItems.Count;

            if (nDiff == 0)
            {
                return;
            }

            // A null SelectedValue writes back the value already stored, default "-1", so the
            // saved category is kept.
            if (this.cmbCustomerCategory.SelectedValue != null)
            {
                m_cfgForm.SetValue("세트별매출현황_분류1", this.cmbCustomerCategory.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("세트별매출현황_분류1", m_cfgForm.GetValue("세트별매출현황_분류1", "-1"));
            }
        }

        private void cmbCustomerCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nDiff = e.RemovedItems.Count;

            if (nDiff == 0)
            {
                return;
            }

            // Same rule as the first category: a null selection keeps the stored value.
            if (this.cmbCustomerCategory2.SelectedValue != null)
            {
                m_cfgForm.SetValue("세트별매출현황_분류2", this.cmbCustomerCategory2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("세트별매출현황_분류2", m_cfgForm.GetValue("세트별매출현황_분류2", "-1"));
            }
        }

        private void cmbCustomerCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nDiff = e.RemovedItems.Count;

            if (nDiff == 0)
            {
                return;
            }

            // Same rule for the third category.
            if (this.cmbCustomerCategory3.SelectedValue != null)
            {
                m_cfgForm.SetValue("세트별매출현황_분류3", this.cmbCustomerCategory3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("세트별매출현황_분류3", m_cfgForm.GetValue("세트별매출현황_분류3", "-1"));
            }
        }

        private void cmbOrderBY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nDiff = e.RemovedItems.Count;

            if (nDiff == 0)
            {
                return;
            }
            // Saved as an index and restored through SelectedIndex in InitControls.
            m_cfgForm.SetValue("세트별매출현황_정렬", cmbOrderBY.SelectedIndex.ToString());
        }

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int nDiff = e.RemovedItems.Count;

            if (nDiff == 0)
            {
                return;
            }
            // Saved under the same key that InitControls reads for CmbUserType.
            m_cfgForm.SetValue("세트별매출현황_담당구분", CmbUserType.SelectedIndex.ToString());
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {

        }

        /// <summary>
        /// 현재고표시 - 세이브
        /// </summary>
        private void checkShowCurQty_Click(object sender, RoutedEventArgs e)
        {
            // Stores the nullable checkbox state as text. InitControls reads it back with
            // bool.Parse.
            m_cfgForm.SetValue("세트별매출현황_현재고보기", this.checkShowCurQty.IsChecked.ToString());
        }

        /// <summary>
        /// Single-element option array. Element 0 comes from the form config in InitSpread, is
        /// replaced by the option dialog, and controls the second branch in RefreshSheet.
        /// </summary>
        bool[] isChecked = new bool[1];


        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The old array reference is kept, so the flag from before the dialog can be compared
            // with the one it returns.
            bool[] ischk = isChecked;

            ProductSetOptionWIndow dlg = new ProductSetOptionWIndow(this.m_cfgForm);
            dlg.Owner = Window.GetWindow(this);
            dlg.ShowDialog();
            // Cancelling leaves the option and the grid unchanged.
            if (dlg.DialogResult == false)
            {
                return;
            }
            this.isChecked = dlg.GetCheckValue();

            // The query runs again only when the flag actually changed.
            if (ischk[0] != this.isChecked[0])
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }

        private void rdoTotal_Click(object sender, RoutedEventArgs e)
        {
            // The two radio keys are always stored as opposite values, so InitControls restores
            // exactly one of them.
            m_cfgForm.SetValue("rdoTotal", this.rdoTotal.IsChecked.ToString());
            
            if (rdoTotal.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoStand", false.ToString());
            }
            else
            {
                m_cfgForm.SetValue("rdoStand", true.ToString());
            }

            // The layout switches before the query runs, so the refreshed grid is the visible one.
            this.Set_Grid();

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }


        private void rdoStand_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors rdoTotal_Click with the two keys swapped.
            m_cfgForm.SetValue("rdoStand", this.rdoStand.IsChecked.ToString());
            if (rdoStand.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoTotal", false.ToString());
            }
            else
            {
                m_cfgForm.SetValue("rdoTotal", true.ToString());
            }

            this.Set_Grid();

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Set_Grid()
        {
            // One grid is shown by giving its row "1*" and the other row "0". The order-by panel
            // and current-stock checkbox are visible only in the summary view. The fix-date panel
            // is visible only in the detailed view, and only with the add-on.
            GridLengthConverter cvt = new GridLengthConverter();
            if (rdoTotal.IsChecked == true)
            {
                this.rdf_1.Height = (GridLength)cvt.ConvertFromString("1*");
                this.rdf_2.Height = (GridLength)cvt.ConvertFromString("0");
                this.dckOrderBy.Visibility = Visibility.Visible;
                this.checkShowCurQty.Visibility = Visibility.Visible;

                if (GVar.ConfigDB.AddonMarsaYn) //부가항목 관련
                {
                    dck_Fixdate.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.rdf_1.Height = (GridLength)cvt.ConvertFromString("0");
                this.rdf_2.Height = (GridLength)cvt.ConvertFromString("1*");
                this.dckOrderBy.Visibility = Visibility.Collapsed;
                this.checkShowCurQty.Visibility = Visibility.Collapsed;

                if (GVar.ConfigDB.AddonMarsaYn) //부가항목 관련
                {
                    dck_Fixdate.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Lists every set component of every matching detail line. With the add-on, the query is
        /// wrapped in layers that number rows within each line and join a per-line component
        /// buy-price total.
        /// </summary>
        private void RefreshSheet_Stand()
        {
            this.dataGrid_Set.ItemsSource = null;

            // The wait cursor is reset on the empty and success paths below.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            string strSQL = string.Empty,
                    strSQL_add = string.Empty;

            strSQL = "";

            // Add-on layers: the innermost select returns the rows, the middle layer numbers them,
            // and the outer layer adds buyprice_c_sum_excel (kept only on row 1) and a _real copy
            // for btnExcel_Click.
            if (GVar.ConfigDB.AddonMarsaYn) //부가항목 관련
            {
                strSQL += "SELECT a.*";
                strSQL += " , CASE WHEN a.rownum = 1 THEN a.buyprice_c_sum ELSE 0 END AS buyprice_c_sum_excel";
                strSQL += " , a.buyprice_c_sum as buyprice_c_sum_real";
                strSQL += " FROM (";
                strSQL += " SELECT";
                strSQL += " a.*,";
                // MySQL user variables count rows of consecutive equal group_midx. For example,
                // groups A, A, B get rownum 1, 2, 1. @prev_group_col carries the previous row's
                // group.
                strSQL += " @RNUM:= IF(a.group_midx = @prev_group_col, @RNUM + 1, 1) AS rownum,"; // rownum 
                strSQL += " @prev_group_col:= a.group_midx AS group_col";
                strSQL += " FROM";
                strSQL += " (";
                strSQL += " SELECT";
            }
            else
            {
                strSQL += "SELECT";
            }

            // group_midx joins the master id, line seq and line product name. For example, midx
            // 15, seq 2 and name X give "15_2[X]". It drives the row numbering and the grid
            // grouping.
            strSQL += " CONCAT(s.midx,'_',d.seq,'[',d.pname,']') AS group_midx, s.midx, d.seq,";
            strSQL += " DATE_FORMAT(s.dealdate, '%Y-%m-%d') as dealdate, c.code1 AS ccode1,";
            strSQL += " c.comp_alias, c.comp_name,";
            strSQL += " sh.name AS store_name,";
            strSQL += " proj.const_name,";
            strSQL += " d.pcode AS pcode_s,p.code1 AS pcode1_s,";
            strSQL += " p.code2 AS pcode2_s,d.pname AS pname_s, ";
            strSQL += " d.pnorm AS pnorm_s,d.qty AS qty_s,";
            strSQL += " d.price, d.sup_amt, d.vat, d.dc, d.tot_amt,";
            strSQL += " ds.pcode AS pcode_c, ps.code1 AS pcode1_c,";
            strSQL += " ps.code2 AS pcode2_c, ps.name AS pname_c,";
            strSQL += " ps.norm AS pnorm_c,";
            strSQL += " ds.qty AS qty_c,";
            strSQL += " ds.unitqty,";
            strSQL += " p.set_yn";

            if (GVar.ConfigDB.AddonMarsaYn) //부가항목 관련
            {
                // buyprice_c is set only for components with prod_cate_code2 = 7. For other
                // components it is NULL.
                strSQL += " , case when ps.prod_cate_code2 = 7 then ds.buyprice ELSE NULL END as buyprice_c";
                strSQL += " , mk.mk_ordno, mk.mk_siteordno, mk.mk_invoice, mk.mk_delprice, mk.mk_fixdate, mk.mk_realprodnm";
                // sumsales is the line total minus the component buy total and the delivery price.
                // For example, 50000 - (30000 + 3000) = 17000.
                strSQL += " , grp.buyprice_c_sum, (d.tot_amt - (grp.buyprice_c_sum + mk.mk_delprice)) AS sumsales";
            }

            strSQL += " FROM " + this.m_TableName_M + " AS s";
            strSQL += " INNER JOIN " + this.m_TableName_D + " AS d ON s.midx = d.midx";
            // Each detail line is repeated once per set component, because the set rows join on
            // midx and seq.
            strSQL += " INNER JOIN " + this.m_TableName_Set + " AS ds ON(d.midx = ds.midx AND d.seq = ds.seq)";
            strSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
            strSQL += " INNER JOIN product_m AS ps ON ds.pcode = ps.code";

            if (GVar.ConfigDB.AddonMarsaYn) //부가항목 관련
            {
                // The left join keeps lines that have no sale_mk row, with their mk columns null.
                strSQL += " left JOIN sale_mk AS mk ON d.midx = mk.midx and d.seq = mk.seq";
            }

            strSQL += " INNER JOIN customers AS c ON c.code = s.ccode";
            strSQL += " INNER JOIN storehouses AS sh ON d.scode = sh.code";
            // These are inner joins, so a line is dropped when its storehouse or gcode has no
            // matching row.
            strSQL += " INNER JOIN constrt AS proj ON d.gcode = proj.code";

            //검색조건
            if (GVar.ConfigDB.AddonMarsaYn) //부가항목 관련
            {
                // Per line, buyprice_c is summed times the component qty, and components outside
                // category 7 count as 0. For example, qty 2 at 5000 plus qty 1 at 8000 in another
                // category gives 10000.
                strSQL += " INNER JOIN (SELECT a.midx, a.seq, a.pcode_s, SUM(a.buyprice_c * a.qty) AS buyprice_c_sum";
                strSQL += " FROM";
                strSQL += " (";
                strSQL += " SELECT";
                strSQL += " s.midx, d.seq,";
                strSQL += " d.pcode AS pcode_s, ds.qty,";
                strSQL += " CASE WHEN ps.prod_cate_code2 = 7 THEN ds.buyprice ELSE 0 END AS buyprice_c";
                // The subquery always reads sale_m, sale_d and sale_d_set, whatever m_bizMode
                // selected.
                strSQL += " FROM sale_m AS s";
                strSQL += " INNER JOIN sale_d AS d ON s.midx = d.midx";
                strSQL += " INNER JOIN sale_d_set AS ds ON (d.midx = ds.midx AND d.seq = ds.seq)";
                strSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
                strSQL += " INNER JOIN product_m AS ps ON ds.pcode = ps.code";

                if (GVar.ConfigDB.AddonMarsaYn) //부가항목 관련
                {
                    strSQL += " left JOIN sale_mk AS mk ON d.midx = mk.midx and d.seq = mk.seq";
                }

                strSQL += " INNER JOIN customers AS c ON c.code = s.ccode";
                strSQL += " INNER JOIN storehouses AS sh ON d.scode = sh.code";
                strSQL += " INNER JOIN constrt AS proj ON d.gcode = proj.code";
                // "1 = 1" lets every filter below start with AND.
                strSQL += " WHERE 1 = 1";

                // These filters repeat the main WHERE so grp covers the same lines. A filter
                // changed in one place has to be changed in the other too.
                strSQL_add = "";

                strSQL_add = strSQL_add + string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

                if (this.cmbOffice.SelectedIndex > 0)
                {
                    strSQL_add = strSQL_add + " AND s.ocode = " + this.cmbOffice.SelectedValue;
                }
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty))
                    {
                        strSQL_add = strSQL_add + string.Format(" AND s.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else {
                    strSQL_add = strSQL_add + string.Format(" AND s.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }
                //관할에 대한 조회가 아니라면 전체대상
                if (fbCustomersBuy.Code == string.Empty)
                {
                    if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                    {
                        if (this.cmbOffice.SelectedIndex > 0)
                        {
                            strSQL_add = strSQL_add + " AND c.ocode = " + this.cmbOffice.SelectedValue;
                        }
                    }
                }
                if (fbProject.Code != string.Empty)
                {
                    strSQL_add = strSQL_add + " AND d.gcode = " + fbProject.Code;
                }

                if (this.cmbCustomerCategory.SelectedIndex > 0)
                {
                    strSQL_add = strSQL_add + " AND c.cust_cate_code = " + this.cmbCustomerCategory.SelectedValue;
                }
                if (this.cmbCustomerCategory2.SelectedIndex > 0)
                {
                    strSQL_add = strSQL_add + " AND c.cust_cate2_code = " + this.cmbCustomerCategory2.SelectedValue;
                }
                if (this.cmbCustomerCategory3.SelectedIndex > 0)
                {
                    strSQL_add = strSQL_add + " AND c.cust_cate3_code = " + this.cmbCustomerCategory3.SelectedValue;
                }

                if (this.cmbStoreHouses.SelectedIndex > 0)
                {
                    strSQL_add = strSQL_add + " AND d.scode = " + this.cmbStoreHouses.SelectedValue;
                }

                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (!fbProduct.Code.Equals(string.Empty))
                    {
                        strSQL_add = strSQL_add + string.Format(" AND d.pcode = {0}", fbProduct.Code);
                    }
                }
                else {
                    strSQL_add = strSQL_add + string.Format(" AND d.pcode {0}", fbProduct.ResultMutiCode);
                }

                // The fix-date range applies only in the detailed view, and only while its
                // checkbox is checked.
                if (GVar.ConfigDB.AddonMarsaYn) //부가항목 관련
                {
                    //전체방식
                    if (rdoStand.IsChecked == true)
                    {
                        //확정일자검색-------------------------
                        if (chkFixdate.IsChecked == true)
                        {
                            strSQL_add = strSQL_add + string.Format(" AND mk.mk_fixdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpFixdate.Text1, dtpFixdate.Text2);
                        }
                        //-------------------------------------
                    }
                }

                if (fbEmployees.Code != string.Empty)
                {
                    if (CmbUserType.SelectedIndex == 0)
                    {
                        strSQL_add = strSQL_add + " AND c.charge_code = " + fbEmployees.Code;
                    }
                    else
                    {
                        strSQL_add = strSQL_add + " AND d.charge_code = " + fbEmployees.Code;
                    }
                }

                if (this.cmbReturn.SelectedIndex == 1)
                {
                    strSQL_add = strSQL_add + " AND d.qty >= 0";
                }
                else if (this.cmbReturn.SelectedIndex == 2)
                {
                    strSQL_add = strSQL_add + " AND d.qty < 0";
                }

                if (this.txtCustAddr.Text != string.Empty)
                {
                    strSQL_add = strSQL_add + " AND (c.addr_m LIKE '%" + EscapeSql(this.txtCustAddr.Text) + "%' OR c.addr_d LIKE '%" + EscapeSql(this.txtCustAddr.Text) + "%')";
                }
                //--------------------------

                strSQL += strSQL_add;
                // Closes the derived table and groups it per line. The grp result joins back on
                // master id, seq and product code.
                strSQL += " ) AS a";
                strSQL += " GROUP BY a.midx, a.seq, a.pcode_s) AS grp ON s.midx = grp.midx AND d.seq = grp.seq AND d.pcode = grp.pcode_s";
            }
            strSQL += " WHERE 1 = 1";

            // strSQL_add is reset and rebuilt for the main WHERE.
            strSQL_add = "";

            strSQL_add = strSQL_add + string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            if (this.cmbOffice.SelectedIndex > 0)
            {
                strSQL_add = strSQL_add + " AND s.ocode = " + this.cmbOffice.SelectedValue;
            }
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (!fbCustomersBuy.Code.Equals(string.Empty))
                {
                    strSQL_add = strSQL_add + string.Format(" AND s.ccode = {0}", fbCustomersBuy.Code);
                }
            }
            else {
                strSQL_add = strSQL_add + string.Format(" AND s.ccode {0}", fbCustomersBuy.ResultMutiCode);
            }
            //관할에 대한 조회가 아니라면 전체대상
            if (fbCustomersBuy.Code == string.Empty)
            {
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (this.cmbOffice.SelectedIndex > 0)
                    {
                        strSQL_add = strSQL_add + " AND c.ocode = " + this.cmbOffice.SelectedValue;
                    }
                }
            }
            if (fbProject.Code != string.Empty)
            {
                strSQL_add = strSQL_add + " AND d.gcode = " + fbProject.Code;
            }

            if (this.cmbCustomerCategory.SelectedIndex > 0)
            {
                strSQL_add = strSQL_add + " AND c.cust_cate_code = " + this.cmbCustomerCategory.SelectedValue;
            }
            if (this.cmbCustomerCategory2.SelectedIndex > 0)
            {
                strSQL_add = strSQL_add + " AND c.cust_cate2_code = " + this.cmbCustomerCategory2.SelectedValue;
            }
            if (this.cmbCustomerCategory3.SelectedIndex > 0)
            {
                strSQL_add = strSQL_add + " AND c.cust_cate3_code = " + this.cmbCustomerCategory3.SelectedValue;
            }

            if (this.cmbStoreHouses.SelectedIndex > 0)
            {
                strSQL_add = strSQL_add + " AND d.scode = " + this.cmbStoreHouses.SelectedValue;
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (!fbProduct.Code.Equals(string.Empty))
                {
                    strSQL_add = strSQL_add + string.Format(" AND d.pcode = {0}", fbProduct.Code);
                }
            }
            else {
                strSQL_add = strSQL_add + string.Format(" AND d.pcode {0}", fbProduct.ResultMutiCode);
            }

            if (GVar.ConfigDB.AddonMarsaYn) //부가항목 관련
            {
                //전체방식
                if (rdoStand.IsChecked == true)
                {
                    //확정일자검색-------------------------
                    if (chkFixdate.IsChecked == true)
                    {
                        strSQL_add = strSQL_add + string.Format(" AND mk.mk_fixdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpFixdate.Text1, dtpFixdate.Text2);
                    }
                    //-------------------------------------
                }
            }

            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                {
                    strSQL_add = strSQL_add + " AND c.charge_code = " + fbEmployees.Code;
                }
                else
                {
                    strSQL_add = strSQL_add + " AND d.charge_code = " + fbEmployees.Code;
                }
            }

            // The same customer visibility rule as in RefreshSheet.
            if (GVar.ConfigDB.AddonMarsaYn) //부가항목 관련
            {
                if(GVar.Auth.IsEnabledTotalCustomerYn == false)
                {
                    strSQL_add = strSQL_add + " AND c.charge_code = " + GVar.LoginUser.UserCode.ToString();
                }
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true))
                {
                    strSQL_add = strSQL_add + " AND (c.charge_code = " + GVar.LoginUser.UserCode.ToString();
                    strSQL_add = strSQL_add + " OR c.charge_code2 = " + GVar.LoginUser.UserCode.ToString() + ")";
                }
            }

            if (this.cmbReturn.SelectedIndex == 1)
            {
                strSQL_add = strSQL_add + " AND d.qty >= 0";
            }
            else if (this.cmbReturn.SelectedIndex == 2)
            {
                strSQL_add = strSQL_add + " AND d.qty < 0";
            }

            if (this.txtCustAddr.Text != string.Empty)
            {
                strSQL_add = strSQL_add + " AND (c.addr_m LIKE '%" + EscapeSql(this.txtCustAddr.Text) + "%' OR c.addr_d LIKE '%" + EscapeSql(this.txtCustAddr.Text) + "%')";
            }
               
            // The first ") AS a" closes the innermost select. The cross join with (SELECT @RNUM:=
            // 0) resets the counter for this run, and the final AS a names the outer layer that
            // gets ordered.
            if (GVar.ConfigDB.AddonMarsaYn) //부가항목 관련
            {
                strSQL_add += " ) AS a, (SELECT @RNUM:= 0) AS rownum ) AS a";
                strSQL_add += " ORDER BY a.dealdate, a.midx, a.seq, a.pcode_c";
            }
            else
            {
                // Without the add-on, the ordering uses the plain table aliases, because no
                // wrapper exists.
                strSQL_add += " ORDER BY s.dealdate, s.midx, d.seq, ds.pcode";
            }

            strSQL = strSQL + strSQL_add;

            try
            {
                // On failure the common handler runs, and the grid stays cleared.
                this.m_dtTable_stand = GVar.Db.GetDataTable(strSQL);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            if (this.m_dtTable_stand.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
                this.Cursor = Cursors.Arrow;
                return;
            }

            this.dataGrid_Set.ItemsSource = this.m_dtTable_stand;
            // Groups the grid by group_midx, so each sale line and its components form one
            // expanded group.
            this.dataGrid_Set.Columns["group_midx"].GroupIndex = 0;
            this.dataGrid_Set.ExpandAllGroups();

            this.dataGrid_Set.Focus();
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);

            this.Cursor = Cursors.Arrow;
            return;
        }

        private void chkFixdate_Click(object sender, RoutedEventArgs e)
        {
            // Saves the state, enables the picker to match, and runs the query again with the new
            // condition.
            m_cfgForm.SetValue("세트별매출현황_확정일자검색", chkFixdate.IsChecked.ToString());

            if (chkFixdate.IsChecked == true)
            {
                dtpFixdate.IsEnabled = true;
            }
            else
            {
                dtpFixdate.IsEnabled = false;
            }

            ControlsUtil.PerformClick(this.btnQuery);
            return;
        }
        #endregion // #region "User Functions"


    } // end of class
} // end of namespace
