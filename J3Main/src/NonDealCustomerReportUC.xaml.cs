/*
 * Lists customers who had no sales in a chosen date range, narrowed by office, warehouse, rack,
 * product, employee and customer categories. On load, InitControls fills the filter combo boxes
 * from lookup tables and saved user settings, and it passes the selected office to the customer
 * search box. RefreshSheet builds one SQL string that joins customers to their category and
 * employee tables and left-joins a grouped subquery of customer codes that had matching sales,
 * keeping only the customers with no match. Most filter changes clear the grid so old results
 * never sit beside new criteria, and F5, F7 and F8 act as the query, print and Excel buttons.
 * Category and product group choices are written back to the form config, so the next load selects
 * them again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using MjLib;
using MjLib.DB;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// NonDealCustomerReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class NonDealCustomerReportUC : MdiChildCommon
    {
        /// <summary>
        /// Result of the last query, bound to dataGrid1 and keyed on code1 by RefreshSheet.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Replaced in InitControls; the office handler changes its Ocode and reassigns it to
        /// fbCustomersBuy.Parms so the search box sees the change.
        /// </summary>
        CustomersFindWindow.Params m_CustParams = new CustomersFindWindow.Params("");
        /// <summary>
        /// Form settings, keyed by this class name; they hold the saved combo selections read in
        /// InitControls and written by the SelectionChanged handlers.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings derived from the form config's ID, so m_cfgForm must exist before this one
        /// is created.
        /// </summary>
        private IConfigManager m_cfgGrid;

        public NonDealCustomerReportUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // A failed initialisation closes the window instead of leaving it half filled.
            if (false == InitControls())
            {
                Close();
            }
        }
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form settings first, then the grid's column layout, each time the window
            // closes.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only bare function keys trigger buttons, so F5 pressed with Ctrl or Shift is
            // ignored. Going through PerformClick keeps each key on the same path as a mouse
            // click.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                switch (e.Key)
                {
                    case Key.F5: ControlsUtil.PerformClick(btnQuery); break;
                    case Key.F7: ControlsUtil.PerformClick(btnPrint); break;
                    case Key.F8: ControlsUtil.PerformClick(btnExcel); break;
                }
            }
        }
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing requires the (GV)PrintYn permission; without it a message is shown and
            // nothing is printed.
            if (false == GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(global::J3Main.Properties.Resources.Str11068); return;
            }

            MjWpfControls.MjDataGridPrintContent dataGridPrintContent = new MjWpfControls.MjDataGridPrintContent();

            dataGridPrintContent.Header.Title = Title;
            dataGridPrintContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header shows the range as first date ~ second date, with a closing parenthesis
            // added after the second date.
            dataGridPrintContent.Header.CenterText = global::J3Main.Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
            dataGridPrintContent.IsLandscape = true;

            dataGrid1.PrintDialog(dataGridPrintContent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The search box's Query event clicks the query button, so it runs exactly what F5 and the
        /// button run.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        private bool InitControls()
        {
            // Shared load logic runs first; if it fails, no combo box is filled and the caller
            // closes the window.
            if (false == LoadedCommon(m_cfgForm))
            {
                return false;
            }

            //거래처 분류
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);

            // Each of these combos starts on the value saved under its config key, or "-1" if none
            // is saved. The matching SelectionChanged handler writes the same key, so the two
            // strings must stay identical.
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), global::J3Main.Properties.Resources.Str02258, m_cfgForm.GetValue("무거래(매출)거래처현황_상품그룹1", "-1"));
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), global::J3Main.Properties.Resources.Str02259, m_cfgForm.GetValue("무거래(매출)거래처현황_상품그룹2", "-1"));
            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), global::J3Main.Properties.Resources.Str01661, m_cfgForm.GetValue("무거래(매출)거래처현황_분류변경", "-1"));
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), global::J3Main.Properties.Resources.Str01663, m_cfgForm.GetValue("무거래(매출)거래처현황_분류변경2", "-1"));
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), global::J3Main.Properties.Resources.Str01664, m_cfgForm.GetValue("무거래(매출)거래처현황_분류변경3", "-1"));

            // 사업장
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // With the offices-director add-on the office list is requested with 1 instead of
                // 0 as the second argument. In both cases the login user's office is preselected.
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            // Non-admin users cannot move off the preselected office.
            if (false == GVar.LoginUser.IsAdmin)
            { cmbOffice.IsEnabled = false; }

            // 창고
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
            // Rack and rack-case filters are shown and filled only under the WMS add-on. Rack
            // cases load for the rack combo's current selection, which the int cast needs to be
            // non-null.
            if (GVar.ConfigDB.AddonWms)
            {
                dck_Rack.Visibility = System.Windows.Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(GVar.LoginUser.StoreHouseCode, ""), FillComboBoxUtil.TopItemType.ALL);

                dck_RackCase.Visibility = System.Windows.Visibility.Visible;
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData((int)cmbRack.SelectedValue, ""), FillComboBoxUtil.TopItemType.ALL);
            }

            //사용자구분
            List<KeyValuePair<int, String>> UserTypeData = new List<KeyValuePair<int, String>>();
            // Index 0 and 1 decide how the employee filter applies in RefreshSheet: 0 matches the
            // customer's own charge_code, 1 matches the charge_code on the sale detail lines.
            UserTypeData.Add(new KeyValuePair<int, String>(0, global::J3Main.Properties.Resources.Str02132));
            UserTypeData.Add(new KeyValuePair<int, String>(1, global::J3Main.Properties.Resources.Str04983));
            CmbUserType.ItemsSource = UserTypeData;
            CmbUserType.SelectedIndex = 0;

            //날짜
            dtpDate.ThisMonth();

            // The customer search is limited to the selected office and to sales mode, and it
            // allows several customers to be picked. RefreshSheet reads that multi-pick through
            // ResultMutiCode.
            m_CustParams = new CustomersFindWindow.Params("");
            m_CustParams.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            m_CustParams.BizMode = BizMode.SALE;
            m_CustParams.IsAllowMultiSelect = true;
            fbCustomersBuy.Parms = m_CustParams;

            // Grid styling runs last, after all filters are ready.
            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);


            // The column names must match the SQL aliases: cur_bal is c.cur_recvbl renamed in the
            // query. Decimal places come from the price-decimal option.
            dataGrid1.SetColumnTypeNumber("cur_bal", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("limit_amt", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
        }

        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            string sql = string.Empty;
            // Customer columns selected for the grid, with category and employee names taken from
            // the inner joins below.
            sql += " SELECT cc.name as cust_group1, cc2.name as cust_group2, cc3.name as cust_group3, e.name as charge_name, ";
            sql += " c.code1, c.comp_name, c.comp_alias, c.ceo_name, c.telno, c.hpno, c.faxno, c.comp_sn, c.cur_recvbl AS cur_bal, c.settlement_day, c.zipcode, ";
            sql += " c.addr_m, c.addr_d, c.biz_status, c.biz_item, c.email, c.login_id, c.remarks, c.memo, c.limit_amt";
            // 보유금액
            if (GVar.ConfigDB.AddonHanForYu)
            {
                // This extra column exists only when the add-on is on, so the result shape depends
                // on configuration.
                sql += ", c.han_deposit_amt";
            }
            sql += " FROM ";

            // This opening parenthesis pairs with the extra ")" at the end of the office join.
            // When the add-on is off, both are left out.
            if (GVar.ConfigDB.AddonOfficesDirector) //경영주체조회등록시
            {
                sql += "(";
            }
            // One "(" per join that follows, so that each INNER JOIN closes exactly one nesting
            // level.
            sql += " ((((customers as c";
            sql += " INNER JOIN employees AS e ON (c.charge_code = e.code))";
            sql += " INNER JOIN customer_category AS cc ON (c.cust_cate_code = cc.code))";
            sql += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code))";
            sql += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code))";
            if (GVar.ConfigDB.AddonOfficesDirector) //경영주체조회등록시
            {
                // Limits customers to sub-offices linked to the login office in office_x_office.
                sql += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            }
            //매출
            sql += " LEFT JOIN (";
            // The subquery collects the customers with at least one sale line that passes every
            // filter added below, within the date range.
            sql += " SELECT sm.ccode FROM (((((sale_m AS sm";
            sql += " INNER JOIN sale_d AS sd ON ( sm.midx = sd.midx ))";
            sql += " INNER JOIN product_m AS pm ON ( sd.pcode = pm.code ))";
            sql += " INNER JOIN product_d AS pd ON ( pm.code = pd.pcode ))";
            sql += " INNER JOIN product_category AS pc ON ( pm.prod_cate_code = pc.code ))";
            sql += " INNER JOIN product_category2 AS pc2 ON ( pm.prod_cate_code2 = pc2.code ))";
            sql += " INNER JOIN product_category3 AS pc3 ON ( pm.prod_cate_code3 = pc3.code )";

            // BETWEEN includes both ends of the selected range.
            sql += string.Format(" WHERE sm.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            //상품
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            { sql += " AND sd.pcode = " + fbProduct.Code; }
            else if (fbProduct.Text != string.Empty)
            { sql += " AND sd.pname LIKE '" + fbProduct.Text.Replace("'", "''") + "'"; }
            else if (cmbProductCategory.SelectedIndex > 0)
            { sql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'"; }
            //담당자
            if (fbEmployees.Code != string.Empty && CmbUserType.SelectedIndex == 1)
            { sql += " AND sd.charge_code = " + fbEmployees.Code; }
            //창고
            if (cmbStoreHouses.SelectedIndex > 0)
            { sql += " AND sd.scode = " + cmbStoreHouses.SelectedValue?.ToString(); }
            //창번
            if (GVar.ConfigDB.AddonWms)
            {
                // Rack and rack-case conditions apply to the sale lines only under the WMS add-on,
                // matching when those combos are shown.
                if (cmbRack.SelectedIndex > 0)
                { sql += " AND sd.rcode = " + cmbRack.SelectedValue?.ToString(); }
                //칸번
                if (cmbRackCase.SelectedIndex > 0)
                { sql += " AND sd.rccode = " + cmbRackCase.SelectedValue?.ToString(); }
            }
            // 상품그룹1
            if (cmbProductGroup1.SelectedIndex > 0)
            { sql += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString(); }
            // 상품그룹2
            if (cmbProductGroup2.SelectedIndex > 0)
            { sql += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString(); }
            // Grouping yields one row per customer, so the LEFT JOIN never duplicates a customer.
            // For example, if customer 7 sold a matching product in range, b.ccode = 7 and the row
            // is dropped by the next condition; customer 9 with no matching line gets b.ccode null
            // and is kept. Because the product and warehouse filters narrow the subquery, a
            // customer who bought only other products still appears.
            sql += " GROUP BY sm.ccode) AS b ON ( c.code = b.ccode )";
            //조건
            sql += " WHERE b.ccode is null";
            // 거래처구분 추가
            sql += " AND (c.biztype = 1 or c.biztype = 2) ";
            // Only customers of biztype 1 or 2 that are not hidden are listed.
            sql += " AND c.hidden = 0";

            //거래처등록시
            if (cmbOffice.SelectedIndex > 0)
            { sql += " AND c.ocode = " + cmbOffice.SelectedValue?.ToString(); }
            //거래처
            if ((fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null) == true)
            {
                // The single picked code is used only when the search box returned no
                // multi-selection.
                if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                {
                    sql += string.Format(" AND c.code = {0}", fbCustomersBuy.Code);
                }
            }
            else
            {
                // The multi-selection string is appended right after c.code, so it must carry its
                // own comparison, such as an IN list.
                sql += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
            }
            //담당자
            if (fbEmployees.Code != string.Empty && CmbUserType.SelectedIndex == 0)
            { sql += " AND c.charge_code = " + fbEmployees.Code; }
            //거래처조건
            if (cmbCustomerCategory.SelectedIndex > 0)
            { sql += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString(); }
            // Each customer category combo adds its condition only when a real entry, not the top
            // item, is selected.
            if (cmbCustomerCategory2.SelectedIndex > 0)
            { sql += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString(); }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            { sql += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString(); }

            //담당자별 조회 권한
            if (GVar.ConfigDB.AddonMarsaYn == true) // 애드온 적용 시
            {
                // Under the Marsa add-on, users without the whole-customer view permission see
                // only the customers they are in charge of.
                if (GVar.Auth.IsEnabledTotalCustomerYn == false) // 전체고객 조회권한 설정 x 
                {
                    sql += " AND c.charge_code = " + GVar.LoginUser.UserCode.ToString(); // 로그인 사원코드와 거래처 담당자 코드가 일치할때
                }
            }
            else if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS"
                , AuthorityType.VIEW_OR_USE) == false)
            {
                // Otherwise, users without the other-customer permission see customers where they
                // are the primary or the secondary person in charge.
                sql += " AND (c.charge_code = " + GVar.LoginUser.UserCode.ToString();
                sql += " OR c.charge_code2 = " + GVar.LoginUser.UserCode.ToString() + ")";
            }
            // Sorted by alias, then name, then code, so customers with the same names still come
            // out in a fixed order.
            sql += " ORDER BY c.comp_alias, c.comp_name, c.code";


            // On a query failure the error is reported and the grid keeps its current source.
            try { m_dtTable = GVar.Db.GetDataTable(sql, true, false); }
            catch (Exception ex) { GMod.ExceptionCommon(ex, true, ""); return; }

            if (m_dtTable.Rows.Count == 0)
            {
                // An empty result shows a short floating message for 1000 ms, yet the empty table
                // is still bound below, which clears the old rows.
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }

            // Keys the table on code1 before it is bound to the grid.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code1" });

            dataGrid1.ItemsSource = m_dtTable;
            dataGrid1.Focus();

        }
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in search mode, owned by this window's owner.
            var popup = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            popup.Owner = this.Owner;

            if (popup.ShowDialog() == true)
            {
                // Setting the category also fires cmbProductCategory_SelectionChanged; the grid is
                // cleared here as well.
                cmbProductCategory.SelectedValue = popup.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A new product lookup invalidates the shown result whether or not the lookup
            // succeeded.
            dataGrid1.ItemsSource = null;
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed items means the first selection made while the list was filled, not a
            // user change, so nothing is cleared.
            if (e.RemovedItems.Count == 0)
            { return; }
            dataGrid1.ItemsSource = null;
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            { return; }
            dataGrid1.ItemsSource = null;
            // A new office reloads its warehouses and moves the customer search to that office, so
            // picked customers come from the office being reported.
            int ocode = (int)cmbOffice.SelectedValue;

            // 창고 선택값 채움
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(ocode, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
            // The Params object is shared, so it is reassigned to the search box after Ocode
            // changes.
            m_CustParams.Ocode = ocode;
            fbCustomersBuy.Parms = m_CustParams;
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            { return; }
            dataGrid1.ItemsSource = null;

            if (GVar.ConfigDB.AddonWms && cmbStoreHouses.SelectedValue != null)
            {
                // Under WMS, a new warehouse reloads the rack list for that warehouse.
                int scode = int.Parse(cmbStoreHouses.SelectedValue.ToString());

                //창번
                FillComboBoxUtil.Fill(cmbRack, WmsRackTable.GetFillComboBoxData(scode, ""), FillComboBoxUtil.TopItemType.ALL);
            }
        }

        private void cmbRack_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            { return; }
            dataGrid1.ItemsSource = null;

            if (GVar.ConfigDB.AddonWms && cmbRack.SelectedValue != null)
            {
                // Under WMS, a new rack reloads the rack cases for that rack.
                int rcode = int.Parse(cmbRack.SelectedValue.ToString());

                //칸번
                FillComboBoxUtil.Fill(cmbRackCase, WmsRackCaseTable.GetFillComboBoxData(rcode, ""), FillComboBoxUtil.TopItemType.ALL);
            }
        }

        private void cmbRackCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            { return; }
            dataGrid1.ItemsSource = null;
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Checked once the window renders: a user without view permission for this form gets
            // the window closed before any use.
            if (false == GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false))
            {
                Close();
                return;
            }

            dtpDate.Focus();
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
        }

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            { return; }
            dataGrid1.ItemsSource = null;

            // The user type changes only the employee condition, so the query runs again at once
            // only when an employee is chosen.
            if (fbEmployees.Code != string.Empty)
            {
                RefreshSheet();
            }
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(global::J3Main.Properties.Resources.Str05097, GMod.GetApplicationProductName(), MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void cmbCustomerCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            { return; }
            // 해당 값을 수정할때는 변경된 값을 수정하여 비교 Null 값이 들어가면 -1로 수정
            if (cmbCustomerCategory.SelectedValue != null)
            {
                // Saved under the key InitControls reads, so the choice returns on the next load.
                m_cfgForm.SetValue("무거래(매출)거래처현황_분류변경", cmbCustomerCategory.SelectedValue.ToString());
            }
            else
            {
                // With no selection, the stored value (default "-1") is written back unchanged,
                // leaving the earlier choice in place.
                m_cfgForm.SetValue("무거래(매출)거래처현황_분류변경", m_cfgForm.GetValue("무거래(매출)거래처현황_분류변경", "-1"));
            }
            dataGrid1.ItemsSource = null;
        }

        private void cmbCustomerCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            { return; }
            if (cmbCustomerCategory2.SelectedValue != null)
            {
                // Same save rule as the first customer category, under its own key.
                m_cfgForm.SetValue("무거래(매출)거래처현황_분류변경2", cmbCustomerCategory2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("무거래(매출)거래처현황_분류변경2", m_cfgForm.GetValue("무거래(매출)거래처현황_분류변경2", "-1"));
            }
            dataGrid1.ItemsSource = null;
        }

        private void cmbCustomerCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            { return; }
            if (cmbCustomerCategory3.SelectedValue != null)
            {
                // Same save rule as the first customer category, under the third category's key.
                m_cfgForm.SetValue("무거래(매출)거래처현황_분류변경3", cmbCustomerCategory3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("무거래(매출)거래처현황_분류변경3", m_cfgForm.GetValue("무거래(매출)거래처현황_분류변경3", "-1"));
            }
            dataGrid1.ItemsSource = null;
        }

        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            { return; }
            if (cmbProductGroup1.SelectedValue != null)
            {
                // Saves product group 1 under the key InitControls reads for it; a null selection
                // keeps the stored value.
                m_cfgForm.SetValue("무거래(매출)거래처현황_상품그룹1", cmbProductGroup1.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("무거래(매출)거래처현황_상품그룹1", m_cfgForm.GetValue("무거래(매출)거래처현황_상품그룹1", "-1"));
            }
            dataGrid1.ItemsSource = null;
        }

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            { return; }
            if (cmbProductGroup2.SelectedValue != null)
            {
                // Saves product group 2 the same way as product group 1; the grid is then cleared.
                m_cfgForm.SetValue("무거래(매출)거래처현황_상품그룹2", cmbProductGroup2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("무거래(매출)거래처현황_상품그룹2", m_cfgForm.GetValue("무거래(매출)거래처현황_상품그룹2", "-1"));
            }
            dataGrid1.ItemsSource = null;
        }
    }
}
