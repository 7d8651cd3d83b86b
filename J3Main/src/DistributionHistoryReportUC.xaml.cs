/*
 * Lists sale detail lines together with their distribution-history reporting state, and lets the
 * user mark selected lines as reported under a number or cancel that mark. On load, InitControls
 * fills every filter combo, restores saved choices from the per-user form config and sets up the
 * grid. btnQuery_Click turns the filter controls into a WHERE clause. Refresh_Sheet1 adds the
 * joins, the select list and the ordering, runs the query, binds the grid and inserts subtotal
 * rows. Most selection handlers either clear the grid or click the query button again, and two
 * flags stop the return and slip-type combos from each starting a query. btnReport_Click and
 * btnCancel_Click update detail rows by midx and seq and then query again.
 */
using System;
using System.Collections;  // Hashtable
using System.Collections.Generic;  // List<>
using System.Windows;
using System.Windows.Controls;
using DevExpress.Data;
using J3Main.DbObject;
using J3Main.Modules;
using MjWpfControls;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using MjWpfForms;
using MjLib;
using J3Main.UserControls;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// DistributionHistoryReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class DistributionHistoryReportUC : MdiChildCommon
    {
		/// <summary>
		/// Holds the last result of Refresh_Sheet1 and is bound to dataGrid1. When subtotals are
		/// on, AddSubTotalRowMutliIndicate adds its subtotal rows into this same table.
		/// </summary>
		DataTable m_dtTable;
        /// <summary>
        /// Per-user settings for this screen, keyed by the type name. InitControls,
        /// FillComboOrderBy and InitFormConfig read it. The selection and check handlers write to
        /// it. It is also handed to LoadedCommon, ClosingCommon, searchManageBox and the option
        /// window, so all of them share one store.
        /// </summary>
        IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid settings looked up from the form config's id. The shown code reads it only when
        /// dataGrid1.SetMjStyle is called.
        /// </summary>
        IConfigManager m_cfgGrid = null;
		/// <summary>
		/// Master table alias "s" in Refresh_Sheet1. The detail table below is aliased "sd" and is
		/// joined on midx. btnReport_Click and btnCancel_Click update rows of the detail table
		/// only, keyed by midx and seq.
		/// </summary>
		string m_TableName_M;
		string m_TableName_D;
        private string m_sTableName2 = string.Empty;
        private string m_sFieldName = string.Empty;
        GridLengthConverter m_glc = new GridLengthConverter();
		/// <summary>
		/// The constructor sets this to SALE and nothing shown changes it. It picks the customer
		/// finder's mode, the panel background, and the BUY-only column hiding in InitSpread, which
		/// therefore does not apply here.
		/// </summary>
		BizMode m_bizMode;

		/// <summary>
		/// Created only when AddonProjectManage is on. cmbOffice_SelectionChanged and
		/// fbCustomers_AfterFind touch it only under the same flag, so it is never used while null.
		/// </summary>
		ProjectFindWindow.Params m_parm_project;
        /// <summary>
        /// Created once in InitControls and reused. cmbOffice_SelectionChanged changes only its
        /// Ocode before handing it back to fbCustomers.
        /// </summary>
        CustomersFindWindow.Params m_parm_cust;
		/// <summary>
		/// Rebuilt each time the office or the user type changes, so the employee finder searches
		/// the office that fits the current choice.
		/// </summary>
		EmployeesFindWindow.Params m_parm_emp;
		/// <summary>
		/// Office code held back by RefreshSheetFromCustomerBalance when the screen was not
		/// visible. MdiChildCommon_ContentRendered applies it.
		/// </summary>
		string m_ocode;
		/// <summary>
		/// Set true only by RefreshSheetFromCustomerBalance when a query has to wait.
		/// MdiChildCommon_ContentRendered runs the query once and sets it back to false.
		/// </summary>
		Boolean m_bRefresh;

        /// <summary>
        /// InitFormConfig fills these three option flags, at startup and again after the option
        /// window closes. btnQuery_Click reads them to hide unmanaged customers and to limit rows
        /// to the logged-in user's own entries.
        /// </summary>
        bool m_bCustHidden;
        bool m_bViewMe;
        bool m_bViewAdmin;

        /// <summary>
        /// The return and slip-type handlers reset each other's combo. Each clears the other's flag
        /// for a moment so that only one of them starts a query.
        /// </summary>
        bool m_bcmbReturnRefresh;
        bool m_bcmbSlipTypeRefresh;
        #region 생성자

        /// <summary>
        /// 생성자
        /// </summary>
        public DistributionHistoryReportUC()
        {
            InitializeComponent();
            // The grid config on the next line is found through this config's id, so this lookup
            // has to come first.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			// The master and detail table names used in every query and update on this screen.
			m_TableName_M = "sale_m";
			m_TableName_D = "sale_d";
			Title = "유통이력신고";
			// The window name is the SALE mode's text, the same mode stored in m_bizMode below.
			Name = BizMode.SALE.ToString();

            // Making cmbRecvPrn1 visible here matters later. InitControls fills its items only
            // when it is visible, and btnQuery_Click applies the receipt filter only when
            // IsVisible is true.
            cmbRecvPrn1.Visibility = Visibility.Visible;
            m_sTableName2 = "receive";
            m_sFieldName = "begin_recvbl";

			m_bizMode = BizMode.SALE;
			m_bRefresh = false;
        }
        #endregion

        #region EscapeSql
        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // A null value becomes an empty string, so callers can put the result straight between
            // quotes.
            if (value == null) { return string.Empty; }
            // Doubles each backslash and each single quote. Input O'Brien\ becomes O''Brien\\, so
            // the text stays a single SQL string literal.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }
        #endregion EscapeSql

        #region MdiChildCommon_Loaded
        /// <summary>
        /// MdiChildCommon_Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If LoadedCommon inside InitControls fails, the window closes before any control is
            // filled or used.
            if (!this.InitControls())
            {
                this.Close();
            }
        }
        #endregion MdiChildCommon_Loaded

        #region MdiChildCommon_Closing
        /// <summary>
        /// MdiChildCommon_Closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings through ClosingCommon, then saves the grid's column layout.
            this.ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        #endregion MdiChildCommon_Closing

        #region MdiChildCommon_PreviewKeyDown
        /// <summary>
        /// MdiChildCommon_PreviewKeyDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F5 runs the query, F7 prints and F8 exports, each only when no modifier key is held.
            // F6 and all other keys are left alone.
            switch (e.Key)
            {
                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == 0)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                    }
                    break;
                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == 0)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                    }
                    break;
                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == 0)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                    }
                    break;
                case System.Windows.Input.Key.F6:
                    break;
                default:
                    break;
            }
        }
        #endregion MdiChildCommon_PreviewKeyDown

        #region btnPrint_Click
        /// <summary>
        /// btnPrint_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print permission. Without it the user gets a message and no
            // dialog opens.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {                
                //인쇄 권한이 없습니다.
                MsgBox.ShowInformation(Properties.Resources.Str11068,"");
                return;
            }
            MjDataGridPrintContent ct = new MjDataGridPrintContent();
            String title = String.Empty;
            // Counts how many of the three customer category combos have a choice other than the
            // first item. Each selected combo overwrites title.
            int custcatecnt = 0;
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                title = Properties.Resources.Str05090 + " " + cmbCustomerCategory.Text + " )";  //(업체분류 = 
                custcatecnt++;
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                title = Properties.Resources.Str05090 + " " + cmbCustomerCategory2.Text + " )";  //(업체분류 = 
                custcatecnt++;
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                title = Properties.Resources.Str05090 + " " + cmbCustomerCategory3.Text + " )";  //(업체분류 = 
                custcatecnt++;
            }
            // The category text is shown only when exactly one category is chosen. With categories
            // 1 and 3 both set, the count is 2 and the title goes back to empty.
            if (custcatecnt != 1)
            {
                title = String.Empty;
            }
            ct.Header.Title = this.Title;
            String offNm = String.Empty;
            if (cmbOffice.SelectedIndex > 0)
            {
                // Office text such as "[01] Main" is cut after the closing bracket to give "Main".
                // A bracket at position 0, or no bracket at all, keeps the whole text.
                if (cmbOffice.Text.ToString().IndexOf("]") > 0 )
                    offNm = cmbOffice.Text.ToString().Substring(cmbOffice.Text.ToString().IndexOf("]")+1).Trim();
                else
                {
                    offNm = cmbOffice.Text.ToString();
                }
            }else
            {
                // With no office chosen, the header falls back to the logged-in user's office
                // name.
                offNm = GVar.LoginUser.OfficeName;
            }
            ct.Header.LeftText = offNm + title;
            // The centre of the header shows the selected date range, using the short date format
            // of both ends.
            ct.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")"; //(작업기간 =
            ct.IsLandscape = true;

            dataGrid1.PrintDialog(ct);
        }
        #endregion btnPrint_Click
        
        #region btnExcel_Click
        /// <summary>
        /// btnExcel_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as it stands, including any subtotal rows added by Refresh_Sheet1.
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
        }
        #endregion btnExcel_Click

        #region btnQuery_Click
        /// <summary>
        /// btnQuery_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Every path below begins with a WHERE clause. Refresh_Sheet1 counts on this when it
            // appends more AND conditions after sWHERE.
            String where = String.Empty;

            /// 담당자 표시 문구 변경
            if (CmbUserType.SelectedIndex == 0)
            {
                // The header of the person column follows the user type, because the matching
                // employee join in Refresh_Sheet1 changes with it. Index 0 uses one label, index 1
                // another with the colon removed, and indexes 2 and 3 share a third.
                dataGrid1.Columns["charge_name"].Header = Properties.Resources.Str01665;
            }
            else if (CmbUserType.SelectedIndex == 1)
            {
                dataGrid1.Columns["charge_name"].Header = Properties.Resources.Str02257.Replace(":", "");
            }
            else
            {
                dataGrid1.Columns["charge_name"].Header = Properties.Resources.Str10014;
            }

            
            // Date type 0 filters on the deal date. Any other type filters on the detail line's
            // creation time. For that, the end day D becomes D plus one day minus one second, so
            // the whole of D up to 23:59:59 is included.
            if (cmbDateType.SelectedIndex == 0)
            {
                where += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            }
            else 
            {
                where += string.Format(" WHERE sd.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd HH:mm:ss}'", dtpDate.Text1, Convert.ToDateTime(dtpDate.Text2).AddDays(1).AddSeconds(-1));
            }

            // The column tested follows the user type: customer charge, line charge, line creator,
            // or shop charge. Case 3 adds a condition only when the shop-order addon is on.
            // Otherwise no employee filter is applied.
            if (fbEmployees.Code != string.Empty)
            {
                switch (CmbUserType.SelectedIndex)
                {
                    case 0: where += " AND c.charge_code = " + fbEmployees.Code; break;
                    case 1: where += " AND sd.charge_code = " + fbEmployees.Code; break;
                    case 2: where += " AND sd.data_creator = " + fbEmployees.Code; break;
                    case 3:
                        if (GVar.ConfigDB.AddonShopOrderManageYn.Equals(true))
                        {
                            //운영사 담당자
                            where += " AND sd.shop_charge_code = " + fbEmployees.Code;
                        }
                        break;
                }
            }

            // The multi-select result is placed straight after "c.code", so it must carry its own
            // operator. A single code is used only when there is no multi-select result.
            if (fbCustomers.ResultMutiCode != "" && fbCustomers.ResultMutiCode != null)
            {
                where += string.Format(" AND c.code {0}", fbCustomers.ResultMutiCode);
            }
            else
            {
                if ((!fbCustomers.Code.Equals(string.Empty)) && (fbCustomers.Code != null))
                {
                    where += string.Format(" AND c.code = {0}", fbCustomers.Code);
                }
            }
            //----- 현장 구분 -----
            if (fbProject.Code != string.Empty)
            {
                where += " AND sd.gcode = " + fbProject.Code;
            }

            // Index 1 keeps lines with no taxno and index 2 keeps lines that have one. Index 0
            // adds nothing.
            if (cmbRecvPrn2.SelectedIndex == 1)
            {
                where += " AND sd.taxno IS NULL";
            }
            else if (cmbRecvPrn2.SelectedIndex == 2)
            {
                where += " AND sd.taxno IS NOT NULL";
            }

            // The receipt filter applies only while cmbRecvPrn1 is visible. Index 1 keeps lines
            // whose receipt flag is off, and index 2 keeps lines whose flag is on.
            if (cmbRecvPrn1.IsVisible == true && cmbRecvPrn1.SelectedIndex == 1)
            {
                where += " AND s.receipt_yn = 0";
            }
            else if (cmbRecvPrn1.IsVisible == true && cmbRecvPrn1.SelectedIndex == 2) 
            {
                where += " AND s.receipt_yn = true";
            }

            // Set by the saved option. It leaves out customers whose hidden flag is set.
            if (m_bCustHidden)
            {
                where += " AND c.hidden = 0";
            }

            // The combo index minus one gives tax_type. Index 2 filters tax_type 1 and index 3
            // filters tax_type 2. Index 0 means every type.
            if (cmbProdVat.SelectedIndex > 0)
            {
                where += " AND sd.tax_type = " + (cmbProdVat.SelectedIndex - 1);
            }

            // Index 0 is the "all" item added by FillComboBoxUtil, so only a real office choice
            // narrows the query.
            if (cmbOffice.SelectedIndex > 0)
            {
                where += " AND s.ocode = " + cmbOffice.SelectedValue;
            }

            //----- 창고 -----
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                where += " AND sd.scode = " + cmbStoreHouses.SelectedValue;
            }

            // Only the logged-in user's own slips are shown. This happens when "my data only" is
            // set and the admin-exclusion option is not.
            if (m_bViewMe && !m_bViewAdmin)
            {
                where += " AND s.data_creator = " + GVar.LoginUser.UserCode;
            }

            // Product filters take priority in order: a multi-select list, then a positive single
            // code, then the typed name. The load-place filter sits inside the last branch, so it
            // is ignored once a product has been picked.
            if (fbProduct.ResultMutiCode != "" && fbProduct.ResultMutiCode != null)
            {
                where += string.Format(" AND sd.pcode  {0}", fbProduct.ResultMutiCode);
            }
            else if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                where += " AND sd.pcode = " + fbProduct.Code;
            }
            else
            {
                // The typed text is compared with LIKE without added wildcards. It matches the
                // exact name unless the user types % or _ themselves.
                if (fbProduct.Text != string.Empty)
                {
                    where += " AND sd.pname LIKE '" + EscapeSql(fbProduct.Text) + "'";
                }
                // Refresh_Sheet1 adds the pl join under this same non-blank test, so the alias
                // always exists when this condition is used.
                if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                {
                    where += " AND pl.loadplace = '" + EscapeSql(cmbLoadPlace.Text.ToString()) + "'";
                }
            }

            // A prefix match on code2, so choosing a category also matches every code2 that starts
            // with the selected value.
            if (cmbProductCategory.SelectedIndex > 0)
            {
                where += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
            }

            // The product group and maker filters test columns of p directly. The matching joins
            // that Refresh_Sheet1 adds under the same index tests do not change this.
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                where += " AND p.prod_cate_code2 = " + cmbProductGroup1.SelectedValue;
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                where += " AND p.prod_cate_code3 = " + cmbProductGroup2.SelectedValue;
            }

            if (cmbProductMaker.SelectedIndex > 0)
            {
                where += " AND p.maker_code = " + cmbProductMaker.SelectedValue;
            }

            // GetComboBoxEditString gives the text that follows the column name, operator
            // included. The helper also decides whether the combo counts as selected.
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory))
            {
                where += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false));
            }

            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory2))
            {
                where += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false));
            }

            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory3))
            {
                where += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false));
            }

            // Index 1 keeps sales (qty 0 or more) and index 2 keeps returns (negative qty). With
            // index 2, Refresh_Sheet1 also flips the signs of the amounts.
            if (cmbReturn.SelectedIndex == 1)
            {
                where += " AND sd.qty >= 0";
            }
            else if (cmbReturn.SelectedIndex == 2)
            {
                where += " AND sd.qty < 0";
            }

            //검색설정
            if (!searchManageBox.IsEmpty())
            {
                where += " AND (" + searchManageBox.GetSQL() + ")";
            }

            // Index 1 keeps lines that have VAT and index 2 keeps lines with zero VAT.
            if (cmbVatYN.SelectedIndex == 1)
            {
                where += " AND sd.vat <> 0";
            }
            else if (cmbVatYN.SelectedIndex == 2)
            {
                where += " AND sd.vat = 0";
            }

            // Index 0 is the row with code -1 that InitControls inserts. Any other index filters
            // on the chosen slip_type code.
            if (cmbSlipType.SelectedIndex > 0)
            {
                where += " AND sd.slip_type = " + cmbSlipType.SelectedValue;
            }

            // Filters on the purchase customer stored on the office's product_d row, not on the
            // sale's customer.
            if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
            {
                where += string.Format(" AND pd.cust_buy_code_d = {0}", fbCustomersBuy.Code);
            }
            // The grid is emptied before the new query. If the query fails, it stays empty instead
            // of showing old results.
            if (dataGrid1.ItemsSource != null)
            {
                dataGrid1.ItemsSource = null;
            }
            Refresh_Sheet1(where);
        }
        #endregion btnQuery_Click

        #region Refresh_Sheet1
        /// <summary>
        /// Refresh_Sheet1
        /// </summary>
        void Refresh_Sheet1(string sWHERE)
        {
            // Builds the joins, adds the WHERE clause and the extra filters, then the select list
            // and ORDER BY. It runs the query, binds the result, and adds subtotal rows when it
            // got data.
            string sSQL = string.Empty;
			string strJoin = String.Empty;
            string strUserJoin = String.Empty;
			
            //Progress Bar를 이용해 조회를 한다.
            WaitDialog dlg = new WaitDialog(Owner, Properties.Resources.Str04546);    // 조회중입니다.

            // Starts the FROM part. The sale master and the detail table are joined on midx.
            strJoin = " FROM " + m_TableName_M + " AS s";
            strJoin = strJoin + " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx)";
            strJoin += " INNER JOIN customers AS c on (s.ccode = c.code)";
            strJoin += " INNER JOIN product_m AS p on (sd.pcode = p.code)";
            // product_d is joined by the sale's office, so pd columns such as saleprice and
            // loadplace are that office's values.
            strJoin += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode";
            strJoin += " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code)";
            strJoin += " INNER JOIN storehouses AS sh on (sd.scode = sh.code)";
            strJoin += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code)";
            // Walks up two category levels for the large, middle and small names. Because these
            // are inner joins, a product's category must have both parent levels for its lines to
            // appear.
            strJoin += " INNER JOIN product_category AS pc_m ON (pc.parent_code = pc_m.code)";
            strJoin += " INNER JOIN product_category AS pc_l ON (pc_m.parent_code = pc_l.code)";

            // Must match the column btnQuery_Click filters on: index 0 uses the customer's charge,
            // index 1 the line's charge, and every other index the line's creator.
            string strEmpJoin = CmbUserType.SelectedIndex == 0 ? "c.charge_code" : (CmbUserType.SelectedIndex == 1 ? "sd.charge_code" : "sd.data_creator");
            strJoin = strJoin + " INNER JOIN employees AS u on (" + strEmpJoin + " = u.code)";
            // u2 supplies the name of whoever reported the line, which the select list shows
            // through distribution_name.
            strJoin += " INNER JOIn employees AS u2 on (sd.distribution_creator = u2.code)";
            // With the office-director addon, only sales of offices linked under the logged-in
            // office are kept.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                strJoin += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            }
            strJoin += " INNER JOIN constrt AS proj ON (sd.gcode = proj.code)";
            // These optional joins are added under the same index tests as the filters in
            // btnQuery_Click.
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                strJoin += " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code)";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                strJoin += " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code)";
            }
            if (cmbProductMaker.SelectedIndex > 0)
            {
                strJoin += " INNER JOIN product_maker AS pm on (p.maker_code = pm.code)";
            }
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                strJoin += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code)";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                strJoin += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code)";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                strJoin += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code)";
            }
            // A left join, so lines without a purchase customer are still listed, with an empty
            // cust_buy_name.
            strJoin += " LEFT JOIN customers AS buy_name ON (pd.cust_buy_code_d = buy_name.code)";
            if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
            {
                // A left join so the pl alias exists for the load-place filter. The storehouse is
                // fixed to the chosen one, or to each line's own storehouse when none is chosen.
                strJoin = strJoin + " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (cmbStoreHouses.SelectedIndex > 0 ? cmbStoreHouses.SelectedValue.ToString() : "sd.scode") + ")";
            }
           
            // The WHERE clause from btnQuery_Click goes after every join, so the conditions below
            // can simply start with AND.
            strJoin += sWHERE;
            // Zero-amount only mode keeps lines whose total is exactly 0. The checkbox value is
            // saved but is read only here.
            if (chkShowZero.IsChecked == true) { strJoin += " AND sd.tot_amt = 0"; }
            // Remarks and history number are matched anywhere in the text, using % on both sides.
            if (txtRemarks.Text != string.Empty)
            {
                strJoin = strJoin + " AND sd.remarks LIKE '%" + EscapeSql(txtRemarks.Text) + "%'";
            }
            // Index 1 keeps lines still waiting (state 0) and index 2 keeps reported lines (state
            // 1).
            if (cmbDistribution_state.SelectedIndex == 1)
            {
                strJoin += " AND sd.distribution_state = 0";
            }
            else if (cmbDistribution_state.SelectedIndex == 2)
            {
                strJoin += " AND sd.distribution_state = 1";
            }
            if (txtDistributionHistory.Text != string.Empty)
            {
                strJoin = strJoin + " AND sd.history_no LIKE '%" + EscapeSql(txtDistributionHistory.Text) + "%'";
            }
            sSQL = " SELECT DATE_FORMAT(s.dealdate, '%Y-%m-%d') as dealdate, s.ccode, c.comp_sn, c.comp_alias";
            sSQL += ", c.comp_name, sd.pname as prod_name, sd.pnorm as norm, s.midx, sd.seq, p.code, p.code1, p.pce_bcode1, p.unit, p.packqty, sd.price";
            sSQL += ", p.bowlpackqty";
            sSQL += ", p.code2";
            sSQL += ", sd.slip_type";
            // In returns-only mode, quantities and amounts are negated so returns show as positive
            // numbers. A qty of -3 is shown as 3.
            if (cmbReturn.SelectedIndex == 2)
            {
                sSQL += ", sd.qty * -1 as qty, sd.dc * -1 as dc, sd.vat * -1 as vat, sd.sup_amt * -1 as sup_amt, sd.tot_amt * -1 as tot_amt";
                // Box and bowl columns are selected only when those units are in use. This matches
                // the columns InitSpread shows and the subtotal arrays below.
                if (GVar.IsBoxUse == true) { sSQL += ", sd.box_qty * -1 AS box_qty, sd.pce_qty * -1 AS pce_qty"; }
                if (GVar.IsBowlUse == true) { sSQL += ", sd.bowl_qty * -1 AS bowl_qty"; }
            }
            else
            {
                sSQL += ", sd.qty, sd.dc, sd.vat, sd.sup_amt, sd.tot_amt";
                if (GVar.IsBoxUse == true) { sSQL += ", sd.box_qty, sd.pce_qty"; }
                if (GVar.IsBowlUse == true) { sSQL += ", sd.bowl_qty"; }
            }
            sSQL += ", sd.remarks, sd.scode, sh.name as store_name";

            sSQL = sSQL + ", sd.data_created, sd.data_creator, sd.data_updated, sd.data_updater";
            sSQL += ", CONCAT(c.addr_m, ' ', c.addr_d) as addr, c.hpno, c.telno";
			sSQL += ", c.zipcode";
            sSQL += ", c.faxno";
            // The loadplace value comes from the storehouse-specific pl row when a load place is
            // chosen, and from product_d otherwise.
            if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty)) { sSQL += ", pl.loadplace"; }
            else { sSQL += ", pd.loadplace"; }
            sSQL += ", c.code1 AS ccode1";
            sSQL += ", p.remarks AS prod_remarks";
            sSQL += ", pmk.name AS maker_name";
            sSQL += ", pd.saleprice";
            sSQL += ", p.prod_wt";
            sSQL += ", proj.const_name";
            sSQL = sSQL + ", u.name as charge_name";
            sSQL += ", buy_name.comp_name AS cust_buy_name";
            sSQL = sSQL + ", pc_l.name AS prod_cate_name_l, pc_m.name AS prod_cate_name_m, pc.name AS prod_cate_name_s";
            // The state becomes the text 신고 or 대기. btnReport_Click and btnCancel_Click test for 신고
            // exactly, so this literal and theirs must stay the same.
            sSQL = sSQL + ", sd.history_no, CASE WHEN sd.distribution_state = 1 THEN '신고' ELSE '대기' END AS distribution_state";
            // btnCancel_Click writes a sentinel creation date and creator 0. These two expressions
            // turn that into blank values.
            sSQL = sSQL + ", CASE WHEN sd.distribution_created > '1900-01-01' THEN sd.distribution_created ELSE '' END AS distribution_created";
            sSQL = sSQL + ", CASE WHEN sd.distribution_creator > 0 THEN u2.name ELSE '' END AS distribution_name";
            sSQL += ", c.user_define1, c.user_define2, c.user_define3, c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8";
            sSQL += strJoin;
            // The sort is deal date, then one of two keys, then midx and seq. Lines of the same
            // slip therefore stay together and in order.
            sSQL += " ORDER BY s.dealdate";
            // Sorts by customer only when the order-by panel is visible and index 0 is chosen. In
            // every other case it sorts by the line's creation time.
            if (OrderByDockPanel.IsVisible && cmbOrderBy1.SelectedIndex == 0) { sSQL += ", c.comp_alias, c.comp_name, s.ccode"; }
            else { sSQL += ", sd.data_created"; }
            sSQL += ", s.midx, sd.seq";
              
            
            // If the query throws, the wait dialog is closed and the error goes to
            // ExceptionCommon. The grid stays empty because btnQuery_Click has already cleared it.
            try
			{
                m_dtTable = GVar.Db.GetDataTable(sSQL, true, false);
			}
            catch (Exception ee)
            {
                dlg.Close();
                GMod.ExceptionCommon(ee);
                return;
            }

            // With no rows, the dialog closes and a short message appears. The empty table is
            // still bound below, so the grid shows no rows.
            if (m_dtTable.Rows.Count == 0) {
                dlg.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }
			dataGrid1.ItemsSource = m_dtTable;

            // Subtotals group by deal date and company name and are labelled in the dealdate
            // column. Which columns are summed follows the box and bowl settings, so the sums
            // never name a column that was not selected.
            if (m_dtTable.Rows.Count > 0)
            {
                if (chkSubTotalHide1.IsChecked == false)
                {
                    if (GVar.IsBoxUse == true && GVar.IsBowlUse == true)
                    {
                        string[] arrSumColName = new string[] { "dealdate", "comp_name" };
                        dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, arrSumColName
                            , new string[] { "box_qty", "bowl_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt" }
                        , Properties.Resources.Str04549, arrSumColName[0]);
                    }
                    else if (GVar.IsBoxUse == true && GVar.IsBowlUse == false)
                    {
                        string[] arrSumColName = new string[] { "dealdate", "comp_name" };
                        dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, arrSumColName
                            , new string[] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt" }, Properties.Resources.Str04549, arrSumColName[0]);
                    }
                    else
                    {
                        string[] arrSumColName = new string[] { "dealdate", "comp_name" };
                        dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, arrSumColName
                            , new string[] { "qty", "sup_amt", "vat", "dc", "tot_amt" }, Properties.Resources.Str04549, arrSumColName[0]);
                    }
                }
                // When rows exist, the wait dialog closes only after the subtotal rows are in.
                dlg.Close();
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false, 1000);
            }
        }
        #endregion Refresh_Sheet1

        #region btnClose_Click
        /// <summary>
        /// btnClose_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion btnClose_Click

        #region searchManageBox_Query
        /// <summary>
        /// 조회이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // Running a search from the search box is the same as pressing the query button.
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion searchManageBox_Query
       
        #region InitControls
        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        /// <returns></returns>
        private Boolean InitControls()
        {
            // LoadedCommon must succeed first. On failure the caller closes the window.
            if (!this.LoadedCommon(m_cfgForm))
            { return false; }
            
            // The grid is set up before the combos are filled. The options are read before the two
            // refresh flags allow the combo handlers to start queries.
            InitSpread();
            InitFormConfig();
            m_bcmbReturnRefresh = true;
            m_bcmbSlipTypeRefresh = true;

            m_parm_cust = new CustomersFindWindow.Params("");

            FillComboBoxUtil.Fill(cmbProductCategory, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);

            FillComboBoxUtil.Fill(cmbProductGroup1, J3Main.DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258);
            FillComboBoxUtil.Fill(cmbProductGroup2, J3Main.DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259);

            FillComboBoxUtil.Fill(cmbCustomerCategory, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category"));
            FillComboBoxUtil.Fill(cmbCustomerCategory2, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category2"));
            FillComboBoxUtil.Fill(cmbCustomerCategory3, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category3"));
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // The office list is built with a different argument when the director addon is
                // on. In both cases it starts on the logged-in office, so later int.Parse calls on
                // SelectedValue have a value.
                FillComboBoxUtil.Fill(cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            
            FillComboBoxUtil.Fill(cmbProductMaker, J3Main.DbObject.ProductCategoryGroupTable.GetFillComboBoxData("product_maker"), FillComboBoxUtil.TopItemType.ALL, null);

            // Storehouses are loaded for the logged-in office and start on that user's storehouse.
            FillComboBoxUtil.Fill(cmbStoreHouses, J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

            // Only admins may change the office. Everyone else stays on the office chosen above.
            if (GVar.LoginUser.IsAdmin == false )
            {
                cmbOffice.IsEnabled = false;
            }


            // User types 0 to 2 always exist. Type 3 is added only with the shop-order addon, and
            // then the combo is made wider.
            List<KeyValuePair<int, string>> cmbData1 = new List<KeyValuePair<int, string>>();
            cmbData1.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02132));  //전체
            cmbData1.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str04983));    //거래처담당자
            cmbData1.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str04982));    //등록자

            if (GVar.ConfigDB.AddonShopOrderManageYn.Equals(true))
            {
                cmbData1.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str00480));    //운영사 담당자
                CmbUserType.Width = 90;
            }
            CmbUserType.ItemsSource = cmbData1;
            // Restores the saved user type. The header is set to match, and btnQuery_Click sets it
            // again with its three-way split.
            CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("유통이력신고_담당자구분", "0"));

            if (CmbUserType.SelectedIndex == 0)
			{
                dataGrid1.Columns["charge_name"].Header = Properties.Resources.Str01665;
            }
			else
			{
                dataGrid1.Columns["charge_name"].Header = Properties.Resources.Str02257.Replace(":", "");
            }

            // Loads the load-place list for the starting office and storehouse.
            InitLoadPlace(cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);

            // Each item's first value is a column expression used in the SQL that
            // searchManageBox.GetSQL returns. These expressions must use the aliases built in
            // Refresh_Sheet1.
            ArrayList arrSearch = new ArrayList();
            arrSearch.Add(new SearchManageBox.SearchItem("c.addr1", Properties.Resources.Str05083, false)); //업체주소1
            arrSearch.Add(new SearchManageBox.SearchItem("c.addr2", Properties.Resources.Str05084, false)); //업체주소2
            arrSearch.Add(new SearchManageBox.SearchItem("sd.pname", Properties.Resources.Str00086, false)); //제품명
            arrSearch.Add(new SearchManageBox.SearchItem("sd.pnorm", Properties.Resources.Str00083, false)); //규격
            arrSearch.Add(new SearchManageBox.SearchItem("sd.remarks", Properties.Resources.Str01956, false)); //적요
            arrSearch.Add(new SearchManageBox.SearchItem("p.remarks", Properties.Resources.Str00106, false)); //제품비고
            arrSearch.Add(new SearchManageBox.SearchItem("p.code2", Properties.Resources.Str00085, false)); //모델명
            searchManageBox.Setting(arrSearch, 2, m_cfgForm);

            // The indexes here are the ones btnQuery_Click and Refresh_Sheet1 test: 0 both, 1
            // sales only, 2 returns only.
            List<KeyValuePair<int, string>> cmbData2 = new List<KeyValuePair<int, string>>();
            cmbData2.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05460));    //(판매+반품)
            cmbData2.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05468));    //판매만
            cmbData2.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05461));    //반품만
            cmbReturn.ItemsSource = cmbData2;
            // Going from no selection to index 0 raises SelectionChanged with no removed items.
            // Every handler returns early on that, so no query runs during setup.
            cmbReturn.SelectedIndex = 0;
            // Filled only when visible, which the constructor ensures.
            if (cmbRecvPrn1.Visibility == Visibility.Visible)
            {
                List<KeyValuePair<int, string>> cmbData3 = new List<KeyValuePair<int, string>>();
                cmbData3.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05474));  //전표상태
                cmbData3.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05464));  //대기
                cmbData3.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05469));  //완료
                cmbRecvPrn1.ItemsSource = cmbData3;
                cmbRecvPrn1.SelectedIndex = 0;
            }
            List<KeyValuePair<int, string>> cmbData4 = new List<KeyValuePair<int, string>>();
            cmbData4.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05473));  //전체
            cmbData4.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05464));  //대기
            cmbData4.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05469));  //완료
            cmbRecvPrn2.ItemsSource = cmbData4;
            cmbRecvPrn2.SelectedIndex = 0;

            // btnQuery_Click maps index n to tax_type n-1, so the order of these items must stay
            // the same.
            List<KeyValuePair<int, string>> cmbData6 = new List<KeyValuePair<int, string>>();
            cmbData6.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05470));  //전체
            cmbData6.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05472));  //미결
            cmbData6.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05462));  //영세
            cmbData6.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str05463));  //과세
            cmbProdVat.ItemsSource = cmbData6;
            cmbProdVat.SelectedIndex = 0;

            FillComboOrderBy();

            List<KeyValuePair<int, string>> cmbData7 = new List<KeyValuePair<int, string>>();
            cmbData7.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05471));  //전체
            cmbData7.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05465));  //발행
            cmbData7.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05466));  //미발행
            cmbVatYN.ItemsSource = cmbData7;
            cmbVatYN.SelectedIndex = 0;

            // A copy of dictionary 23 is used, so inserting the "all" row with code -1 at the top
            // does not change the shared dictionary table.
            DataTable dtSlipType = GMod.GetCodeDictionary(23).Copy();
            DataRow dtSlipTypeRow = dtSlipType.NewRow();
            dtSlipTypeRow["code"] = -1;
            dtSlipTypeRow["name"] = Properties.Resources.Str05467;
            dtSlipType.Rows.InsertAt(dtSlipTypeRow, 0);
            cmbSlipType.ItemsSource = dtSlipType.DefaultView;
            cmbSlipType.SelectedIndex = 0;

            // Customer, purchase-customer, project and employee finders all start on the selected
            // office.
            m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            m_parm_cust.BizMode = m_bizMode;
            m_parm_cust.IsAllowMultiSelect = true;
            
            fbCustomers.Parms = m_parm_cust;

            // The purchase customer finder uses the BUY mode, because pd.cust_buy_code_d names a
            // supplier.
            CustomersFindWindow.Params buyParams = new CustomersFindWindow.Params("");
            buyParams.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            buyParams.BizMode = BizMode.BUY;
            
            fbCustomersBuy.Parms = buyParams;

            // The project finder and its panel exist only with the project addon. Without it the
            // panel is hidden and m_parm_project stays null.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                m_parm_project = new ProjectFindWindow.Params("");
                m_parm_project.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                fbProject.Parms = m_parm_project;
                pnlFbProject.Visibility = Visibility.Visible;
            }
            else
            {
                pnlFbProject.Visibility = Visibility.Hidden;
            }
			
			// With the shop-order addon, office 1 and user type 3, the employee finder gets Ocode
			// -1. In every other case it gets the selected office.
			if (GVar.ConfigDB.AddonShopOrderManageYn.Equals(true) && GVar.LoginUser.OfficeCode == 1)
			{
				if (CmbUserType.SelectedIndex == 3)
				{
					m_parm_emp = new EmployeesFindWindow.Params("");
					m_parm_emp.Ocode = -1;
					fbEmployees.Parms = m_parm_emp;
				}
				else
				{
					m_parm_emp = new EmployeesFindWindow.Params("");
					m_parm_emp.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
					fbEmployees.Parms = m_parm_emp;
				}
			}
			else
			{
				m_parm_emp = new EmployeesFindWindow.Params("");
				m_parm_emp.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
				fbEmployees.Parms = m_parm_emp;
			}
			// The PC setting picks one of three product finder kinds, all multi-select.
			// fbProduct_GotFocus checks the same settings again.
			if ( bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                J3Main.ProductDalvazoFindWindow.Params kofasparams = new ProductDalvazoFindWindow.Params("");
                kofasparams.IsAllowMultiSelect = true;
                kofasparams.IsMultiQtyView = false;
                fbProduct.Parms = kofasparams;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == true)
            {
                J3Main.ProductInformalFindWindow.Params informalParams = new ProductInformalFindWindow.Params("");
                informalParams.IsAllowMultiSelect = true;
                informalParams.IsMultiQtyView = false;
                fbProduct.Parms = informalParams;
            }
            else
            {
                J3Main.ProductFindWindow.Params params2 = new ProductFindWindow.Params("");
                params2.IsAllowMultiSelect = true;
                params2.IsMultiQtyView = false;
                fbProduct.Parms = params2;
            }
            

            // Restores the subtotal, zero-amount, date-type and distribution-state choices saved
            // by their handlers.
            chkSubTotalHide1.IsChecked = bool.Parse(m_cfgForm.GetValue("유통이력신고_일자별소계생략", false.ToString()));
            chkShowZero.IsChecked = bool.Parse(m_cfgForm.GetValue("금액0만보기", false.ToString()));

            cmbDateType.SelectedIndex = int.Parse(m_cfgForm.GetValue("날짜검색Type", "0"));
            cmbDistribution_state.SelectedIndex = int.Parse(m_cfgForm.GetValue("유통이력상태", "0"));

            return true;
        }
        #endregion InitControls

        #region FillComboOrderBy
        /// <summary>
		/// 일자별정렬구분
        /// </summary>
        void FillComboOrderBy()
        {
            // Index 0 sorts by customer and index 1 by creation time, as Refresh_Sheet1 reads it.
            // The saved index is restored.
            List<KeyValuePair<int, string>> cmbOrderBy = new List<KeyValuePair<int, string>>();
            cmbOrderBy.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02441)); //입력순
            cmbOrderBy.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05479)); //업체명
            cmbOrderBy1.ItemsSource = cmbOrderBy;
            cmbOrderBy1.SelectedIndex = int.Parse(m_cfgForm.GetValue("유통이력신고_일자별정렬구분", "0"));
        }
        #endregion

        #region InitSpread
        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        private void InitSpread()
        {

            // The slip type, creator and updater grid columns show names through these lookup
            // lists instead of raw codes.
            cmbColSlipType.ItemsSource = GMod.GetCodeDictionaryBizMode(23, m_bizMode);
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
			
			if (m_bizMode == BizMode.BUY) { dataGrid1.SetColumnHidden("slip_type", true); }

            // Box, bowl and piece columns are shown only when their unit is in use.
            dataGrid1.SetColumnHidden("packqty", !(GVar.IsBoxUse));
            dataGrid1.SetColumnHidden("bowlpackqty", !(GVar.IsBowlUse));
            dataGrid1.SetColumnHidden("box_qty", !(GVar.IsBoxUse));
            dataGrid1.SetColumnHidden("bowl_qty", !(GVar.IsBowlUse));
            dataGrid1.SetColumnHidden("pce_qty", !(GVar.IsBoxUse));
			
			dataGrid1.SetMjStyle(m_cfgGrid ,this, MjDataGrid.MjDataGridStyle.VIEW | MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM);

            // The project name column is hidden when the project addon is off or the mode is BUY.
            dataGrid1.SetColumnHidden("const_name", !GVar.ConfigDB.AddonProjectManage | m_bizMode == BizMode.BUY);

            // Quantity, price and amount columns use the decimal places set in the database
            // config.
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false);
            dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false);
            dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false);
            dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false);
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, false, false);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, false, false);

            // packqty and bowlpackqty are hidden again here when their unit is off and the column
            // is still visible after SetMjStyle.
            if (GVar.IsBoxUse == false && dataGrid1.Columns["packqty"].Visible == true) { dataGrid1.SetColumnHidden("packqty", true); }
            if (GVar.IsBowlUse == false && dataGrid1.Columns["bowlpackqty"].Visible == true) { dataGrid1.SetColumnHidden("bowlpackqty", true); }
			dataGrid1.SetColumnTypeNumber("packqty");
            dataGrid1.SetColumnTypeNumber("bowlpackqty");


            // Custom total summaries. price passes tot_amt, qty and price to its summary, while
            // the other columns only pass their decimal places.
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("price", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Custom, false, new[] { "tot_amt", "qty", "price" }, false);     
            dataGrid1.AddTotalSummary("sup_amt", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("vat", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("dc", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Custom);
            dataGrid1.AddTotalSummary("saleprice", GVar.ConfigDB.OptPriceDecNum, SummaryItemType.Custom);
            dataGrid1.SetColumnTypeNumber("box_qty");
            dataGrid1.SetColumnTypeNumber("bowl_qty");
            dataGrid1.SetColumnTypeNumber("pce_qty");
                                
            // Box, piece and bowl totals are added only for units in use, matching the hidden
            // columns.
            if (GVar.IsBoxUse == true)
            {
                dataGrid1.AddTotalSummary("box_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
                dataGrid1.AddTotalSummary("pce_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom);
            }
            if (GVar.IsBowlUse == true)
            {
                dataGrid1.AddTotalSummary("bowl_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Custom); 
            }

            // With the smart-tool addon, non-admins do not see the created and updated times.
            if (GVar.ConfigDB.AddonToolSmart && GVar.LoginUser.IsAdmin == false)
            {
                dataGrid1.SetColumnHidden("data_created", true);
                dataGrid1.SetColumnHidden("data_updated", true);
            }

            if (GVar.Auth.IsShowBuyPrice == false && m_bizMode == BizMode.BUY)
            {
                dataGrid1.SetColumnHidden("price", true);
                dataGrid1.SetColumnHidden("sup_amt", true);
                dataGrid1.SetColumnHidden("vat", true);
                dataGrid1.SetColumnHidden("dc", true);
                dataGrid1.SetColumnHidden("tot_amt", true);
            }

            // Customer fields 1 to 8 take their header from the database config. Without one,
            // field 3 is shown as "3" followed by the resource suffix.
            for (int i = 1; i <= 8; i++)
            {
                String userDefine = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i, "");
                if (userDefine != String.Empty)
                {
                    dataGrid1.Columns["user_define" + i].Header = userDefine;
                }
                else
                {
                    dataGrid1.Columns["user_define" + i].Header = i + Properties.Resources.Str05177;
                }
            }
            ControlsUtil.SetDocumentPanelBackground(backPanel, m_bizMode);
            // With this set, the summaries count only selected rows. dataview_SelectionChanged
            // recalculates them when the selection changes.
            dataGrid1.isRowSelectedSummary = true;
        }
        #endregion InitSpread

        #region InitLoadPlace
        /// <summary>
        /// InitLoadPlace
        /// </summary>
        /// <param name="_ocode"></param>
        /// <param name="_scode"></param>
        void InitLoadPlace(object _ocode, object _scode)
        {
            // A null office or storehouse gives 0, and 0 means that filter is left out of the
            // query.
            int ocode = 0;
            int scode = 0;
            if (_ocode != null)
            {
                ocode = int.Parse(_ocode.ToString());
            }
            if (_scode != null)
            {
                scode = int.Parse(_scode.ToString());
            }
            string sql = string.Empty;

            sql = "SELECT DISTINCT loadplace FROM product_loadplace ";
            sql += " WHERE 1=1 ";
            if (ocode > 0)
            {
                sql += " AND ocode = " + ocode;
            }
            // Blank load places are left out. The empty first item added below is the only blank
            // entry and means "no filter".
            sql += " AND loadplace <> '' ";
            if (scode > 0)
            {
                sql += " AND scode = " + scode;
            }
            sql += " ORDER BY loadplace ";

            // The old items are always removed. If ExecuteReader fails, the combo stays fully
            // empty, without even the blank item.
            cmbLoadPlace.Items.Clear();
            DbDataReader sqlReader = null;
            try
            {
                if (!GVar.Db.ExecuteReader(sql, out sqlReader))
                {
                    return;
                }
                // The blank item comes first. btnQuery_Click and Refresh_Sheet1 treat a blank
                // trimmed text as no load-place filter.
                cmbLoadPlace.Items.Add("");
                while (sqlReader.Read())
                {
                    cmbLoadPlace.Items.Add(sqlReader["loadplace"].ToString());
                }
            }
            catch (Exception ee)
            {
                GMod.ExceptionCommon(ee);
                return;
            }
            finally
            {
                // The reader is disposed in every case: success, early return or exception.
                if (sqlReader != null)
                {
                    sqlReader.Dispose();
                }
            }
        }
        #endregion InitLoadPlace
        
        #region btnProduct_Click
        /// <summary>
        /// btnProduct_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // A modal category picker. Only a confirmed choice sets the product category combo and
            // clears the grid.
            ProductCategoryPopUpWindow popUp = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            popUp.Owner = Owner;
            if (popUp.ShowDialog() == true)   // Modal
            {
                cmbProductCategory.SelectedValue = popUp.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }
        #endregion btnProduct_Click

        #region fbProduct_AfterFind
        /// <summary>
        /// fbProduct_AfterFind
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="succ"></param>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Any product search clears the grid, so old results never sit under a new product
            // choice.
            dataGrid1.ItemsSource = null;
        }
        #endregion fbProduct_AfterFind

        #region fbProduct_GotFocus
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Compares the finder's Parms type name, which default ToString returns with a + for
            // nested types. If the PC setting now calls for another finder kind, fresh
            // multi-select parameters of that kind are put in place.
            if ( bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true )
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params dalvazoParams = new ProductDalvazoFindWindow.Params("");
                    dalvazoParams.IsAllowMultiSelect = true;
                    dalvazoParams.IsMultiQtyView = false;
                    fbProduct.Parms = dalvazoParams;
                }
            }
            else if( bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == true)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params informalParams = new ProductInformalFindWindow.Params("");
                    informalParams.IsAllowMultiSelect = true;
                    informalParams.IsMultiQtyView = false;
                    fbProduct.Parms = informalParams;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params params2 = new ProductFindWindow.Params("");
                    params2.IsAllowMultiSelect = true;
                    params2.IsMultiQtyView = false;
                    fbProduct.Parms = params2;
                }
            }
        }
        #endregion

        #region cmbProductCategory_SelectionChanged
        /// <summary>
        /// cmbProductCategory_SelectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            // Ignores the first selection. Otherwise it clears the grid so the shown rows never
            // disagree with the category.
            if (e.RemovedItems.Count == 0) { return; }

            dataGrid1.ItemsSource = null;
        }
        #endregion cmbProductCategory_SelectionChanged

        #region cmbOffice_SelectionChanged
        /// <summary>
        /// cmbOffice_SelectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every office-dependent list is rebuilt here: storehouses, load places, and the
            // customer, employee and project finders.
            if (e.RemovedItems.Count == 0) { return; }
        
            dataGrid1.ItemsSource = null;
            int ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            // Storehouses are reloaded for the new office and preselect the user's own storehouse.
            FillComboBoxUtil.Fill(cmbStoreHouses, J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(ocode, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

            // Runs after the storehouse refill, so load places use the storehouse just chosen and
            // not the old one.
            InitLoadPlace(cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);
            m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            fbCustomers.Parms = m_parm_cust;

            // Same employee finder rule as in InitControls: shop-order addon, office 1 and user
            // type 3 give Ocode -1, and every other case gives the new office.
            if (GVar.ConfigDB.AddonShopOrderManageYn.Equals(true) && GVar.LoginUser.OfficeCode == 1)
            {
				if (CmbUserType.SelectedIndex == 3)
                {
                    m_parm_emp = new EmployeesFindWindow.Params("");
                    m_parm_emp.Ocode = -1;
                    fbEmployees.Parms = m_parm_emp;
                }
                else
                {
                    m_parm_emp = new EmployeesFindWindow.Params("");
                    m_parm_emp.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                    fbEmployees.Parms = m_parm_emp;
                }
            }
            else
            {
                m_parm_emp = new EmployeesFindWindow.Params("");
                m_parm_emp.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                fbEmployees.Parms = m_parm_emp;
            }

            // Guarded by the same addon flag that decides whether m_parm_project exists.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                m_parm_project.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                fbProject.Parms = m_parm_project;
            }
        }
        #endregion cmbOffice_SelectionChanged

        #region cmbStoreHouses_SelectionChanged
        /// <summary>
        /// cmbStoreHouses_SelectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new storehouse changes which load places exist, so the list is reloaded and the
            // grid cleared.
            if (e.RemovedItems.Count == 0) { return; }

            dataGrid1.ItemsSource = null;
            InitLoadPlace(cmbOffice.SelectedValue, cmbStoreHouses.SelectedValue);
        }
        #endregion cmbStoreHouses_SelectionChanged     

        #region cmbLoadPlace_SelectionChanged
        /// <summary>
        /// cmbLoadPlace_SelectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbLoadPlace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
        }
        #endregion cmbLoadPlace_SelectionChanged

        #region MdiChildCommon_ContentRendered
        /// <summary>
        /// MdiChildCommon_ContentRendered
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // If the view permission check fails, the window closes before any deferred query
            // runs.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            // Runs the query held back by RefreshSheetFromCustomerBalance, once. The office is
            // restored first so it is part of the filter.
            if (m_bRefresh == true)
			{
				cmbOffice.SelectedValue = m_ocode;
				ControlsUtil.PerformClick(btnQuery);
                m_bRefresh = false;
			}
			dtpDate.Focus();
        }
        #endregion                 

        #region fbCustomers_AfterFind
        /// <summary>
        /// fbCustomers_AfterFind
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="succ"></param>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // A new customer clears the project choice and limits the project finder to that
            // customer's projects.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                fbProject.ClearTextAndCode();
                m_parm_project.CCode = fbCustomers.GetCodeToInt();
                fbProject.Parms = m_parm_project;
            }
        }
        #endregion                                                                               

        #region fbCustomersBuy_AfterFind
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            
        }
      	#endregion                                                                               

        #region CmbUserType_SelectionChanged
        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            // Saves the new user type and clears the grid, because the person column and join
            // change meaning.
            if (e.RemovedItems.Count == 0) { return; }


            m_cfgForm.SetValue("유통이력신고_담당자구분", CmbUserType.SelectedIndex.ToString());
            dataGrid1.ItemsSource = null;

			// Rebuilds the employee finder only in the shop-order case. Type 3 there searches with
			// Ocode -1 and every other type searches the selected office.
			if (GVar.ConfigDB.AddonShopOrderManageYn.Equals(true) && GVar.LoginUser.OfficeCode == 1)
			{
				if (CmbUserType.SelectedIndex == 3)
				{
					m_parm_emp = new EmployeesFindWindow.Params("");
					m_parm_emp.Ocode = -1;
					fbEmployees.Parms = m_parm_emp;
				}
				else
				{
					m_parm_emp = new EmployeesFindWindow.Params("");
					m_parm_emp.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
					fbEmployees.Parms = m_parm_emp;
				}
			}

			// An employee filter depends on the user type, so the query runs again only when an
			// employee is chosen.
			if (fbEmployees.Code != string.Empty)
			{
				ControlsUtil.PerformClick(btnQuery);
			}
		}
		#endregion CmbUserType_SelectionChanged
        #region btnHelp_Click
        /// <summary>
        /// btnHelp_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Shows the help text from resources in a message box titled with the application
            // name.
            MessageBox.Show(Properties.Resources.Str05097, GMod.GetApplicationProductName(), MessageBoxButton.OK, MessageBoxImage.Asterisk);    //Help Message/n01. 상품검색에서 "모델명"으로 검색 가능합니다.
        }
        #endregion btnHelp_Click;

        /// <summary>
        /// A group change clears the grid. It does not start a new query.
        /// </summary>
        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            dataGrid1.ItemsSource = null;
        }

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            dataGrid1.ItemsSource = null;
        }

        #region cmbReturn_SelectionChanged
        /// <summary>
        /// Choosing sales-only or returns-only resets the slip type to "all". Its flag is cleared
        /// first, so the slip type handler skips its query and this handler runs the single query.
        /// For example, picking returns sets the slip type to 0, whose handler sees its flag
        /// cleared and sets m_bcmbReturnRefresh back to true, so one query runs here.
        /// </summary>
        private void cmbReturn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            if (cmbReturn.SelectedIndex > 0)
            {
                m_bcmbSlipTypeRefresh = false;
                cmbSlipType.SelectedIndex = 0;
            }
            if (m_bcmbReturnRefresh == true)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
            // Always restored, so the next direct change to the slip type runs its own query.
            m_bcmbSlipTypeRefresh = true;
        }
        #endregion   

        #region cmbSlipType_SelectionChanged
        /// <summary>
        /// The mirror of cmbReturn_SelectionChanged. A specific slip type resets the return filter
        /// to both, and the flag keeps the query count at one.
        /// </summary>
        private void cmbSlipType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            if (cmbSlipType.SelectedIndex > 0)
            {
                m_bcmbReturnRefresh = false;
                cmbReturn.SelectedIndex = 0;
            }
            if (m_bcmbSlipTypeRefresh == true)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
            m_bcmbReturnRefresh = true;
        }
        #endregion 
        #region cmbRecvPrn1_SelectionChanged
        /// <summary>
        /// The receipt, tax and tax-type filters rerun the query at once.
        /// </summary>
        private void cmbRecvPrn1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion cmbRecvPrn1_SelectionChanged

        #region cmbRecvPrn2_SelectionChanged
        private void cmbRecvPrn2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion cmbRecvPrn2_SelectionChanged

        private void cmbProdVat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// A maker change only clears the grid.
        /// </summary>
        private void cmbProductMaker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// Changing the sum type also shows the order-by panel, because Refresh_Sheet1 uses the
        /// customer sort only while that panel is visible.
        /// </summary>
        private void cmbSumType1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            if (!OrderByDockPanel.IsVisible)
            {
                OrderByDockPanel.Visibility = Visibility.Visible;
            }
            ControlsUtil.PerformClick(btnQuery); 
        }

        /// <summary>
        /// Saves the sort choice and reruns the query so the new order shows at once.
        /// </summary>
        private void cmbOrderBy1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            m_cfgForm.SetValue("유통이력신고_일자별정렬구분", cmbOrderBy1.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        #region chkSubTotalHide1_Click
        /// <summary>
        /// Saves whether subtotals are hidden and reruns the query, because subtotal rows are added
        /// only in Refresh_Sheet1.
        /// </summary>
        private void chkSubTotalHide1_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("유통이력신고_일자별소계생략", chkSubTotalHide1.IsChecked.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion                                                                               

        #region chkShowZero_Click
        /// <summary>
        /// chkShowZero_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkShowZero_Click(object sender, RoutedEventArgs e)
        {
            // Only saves the choice. The zero-amount filter takes effect on the next query.
            m_cfgForm.SetValue("금액0만보기", chkShowZero.IsChecked.ToString());
        }
        #endregion chkShowZero_Click

        #region radioPrice_Click
        /// <summary>
        /// Both handlers just rerun the query.
        /// </summary>
        private void radioPrice_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion radioPrice_Click

        #region chkIncVat_Click
        private void chkIncVat_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion chkIncVat_Click

        #region RefreshSheetFromCustomerBalance
        /// <summary>
		/// 거래처별 종합조회에서 접근 호출
		/// 해당 화면이 보이지 않으면 조회하지 않음, 보이면 화면을 갱신함
		/// 해당화면이 Load되기전에 실행되면 Load시 조회 필요 ContentRendering 변수를 현재상태를 저장후 Load시 조회실행
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_cname"></param>
        /// <param name="_Visible"></param>
		/// <param name="_ocode"></param>
        /// <param name="_dtpDate1"></param>
        /// <param name="_dtpDate2"></param>
		public void RefreshSheetFromCustomerBalance(string _code, string _cname, bool _Visible, string _ocode, DateTime _dtpDate1, DateTime _dtpDate2)
        {
            // Customer and dates are always set. A visible screen sets the office and queries now.
            // A hidden one keeps the office and sets m_bRefresh so MdiChildCommon_ContentRendered
            // queries later.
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
        #endregion RefreshSheetFromCustomerBalance

        #region expander1_Collapsed
        /// <summary>
        /// Both expander handlers save the current expanded state under the same key.
        /// </summary>
        private void expander1_Collapsed(object sender, System.Windows.RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }
        #endregion expander1_Collapsed

        #region expander1_Expanded
        private void expander1_Expanded(object sender, System.Windows.RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }
        #endregion expander1_Expanded

        /// <summary>
        /// The VAT filter reruns the query at once.
        /// </summary>
        private void cmbVatYN_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            ControlsUtil.PerformClick(btnQuery);
        }

        #region 설정
        /// <summary>
        /// The modal option window edits m_cfgForm directly. InitFormConfig then reloads the three
        /// flags, which take effect on the next query.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            BuySaleTypeOptionWindow optionWindow = new BuySaleTypeOptionWindow(m_cfgForm);
            optionWindow.Owner = Window.GetWindow(this);
            optionWindow.ShowDialog();
            InitFormConfig();
        }
        private void InitFormConfig()
        {
            // A missing key defaults to false. A stored value that is not a boolean would make
            // bool.Parse throw.
            m_bCustHidden = bool.Parse(m_cfgForm.GetValue("유통이력신고_관리안함업체제외", false.ToString()));
            m_bViewMe = bool.Parse(m_cfgForm.GetValue("유통이력신고_내가등록한자료만보기", false.ToString()));
            m_bViewAdmin = bool.Parse(m_cfgForm.GetValue("유통이력신고_관리자 제외", false.ToString()));
        }
        #endregion

        /// <summary>
        /// Only saves the date type. btnQuery_Click reads the combo on the next query.
        /// </summary>
        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            m_cfgForm.SetValue("날짜검색Type", cmbDateType.SelectedIndex.ToString());
        }

        #region dataview_SelectionChanged
        /// <summary>
        /// Recalculates the totals so they follow the selected rows, as isRowSelectedSummary
        /// requires.
        /// </summary>
        private void dataview_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            dataGrid1.UpdateTotalSummary();
        }
        #endregion

        # region btnReport_Click
        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
			// If any selected line is already 신고, the whole action stops before the number dialog
			// opens.
			foreach (DataRowView row in dataGrid1.SelectedItems)
			{
				if (row.Row["distribution_state"].ToString().Equals("신고"))
                {
					MjLib.MsgBox.ShowInformation("선택하신 내역 중 신고된 내역이 있습니다.", "");
					return;
				}
            }

				// An empty number, or a dialog closed without confirming, changes nothing.
				DistributionNumWindow wnd = new DistributionNumWindow(GetType().Name);
			int cnt = 0;
			if (wnd.ShowDialog() == true)
			{
				if (wnd.sResut_DistributionNum != string.Empty)
				{
					foreach (DataRowView row in dataGrid1.SelectedItems)
					{
						DataRow dr = row.Row;
						// Reported lines are skipped. Each other line gets state 1, the escaped
						// number, the current time and the user code, matched by midx and seq.
						if (dr["distribution_state"].ToString().Equals("신고"))
						{
							continue;
						}
						string query = string.Format("UPDATE {0} SET distribution_state = 1, history_no = '{1}', distribution_created = NOW(), distribution_creator = {2} WHERE midx = {3} AND seq = {4}", m_TableName_D, EscapeSql(wnd.sResut_DistributionNum), GVar.LoginUser.UserCode, dr["midx"], dr["seq"]);
						GVar.Db.ExecuteNonQuery(query);
						cnt++;
					}
					// The count is shown even when it is 0. The grid is refreshed only when
					// something changed.
					FloatMsg.Show(string.Format("{0} 건 유통이력이 신고 되었습니다.", cnt), false, 1000);
					if (cnt > 0)
					{
						ControlsUtil.PerformClick(btnQuery);
					}
				}
			}
		}
        #endregion btnReport_Click

        private void cmbDistribution_state_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

			m_cfgForm.SetValue("유통이력상태", cmbDistribution_state.SelectedIndex.ToString());
		}

        #region btnCancel_Click
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
			// Asks for confirmation. Then only selected lines in 신고 state are reset.
			if (MjLib.MsgBox.ShowYesNo("요청을 취소 하시겠습니까?", GMod.GetApplicationProductName()) == MessageBoxResult.No) { return; }
			int cnt = 0;
			foreach (DataRowView row in dataGrid1.SelectedItems)
			{
                DataRow dr = row.Row;
				if (dr["distribution_state"].ToString().Equals("신고"))
				{
					// Writes the values that Refresh_Sheet1 shows as blank: state 0, empty number,
					// the sentinel date and creator 0.
					string query = string.Format("UPDATE {0} SET distribution_state = 0, history_no = '', distribution_created = '1900-01-01', distribution_creator = 0 WHERE midx = {1} AND seq = {2}", m_TableName_D, dr["midx"], dr["seq"]);
					GVar.Db.ExecuteNonQuery(query);
					cnt++;				
				}
            }
			// Same pattern as reporting: show the count, then query again only if at least one
			// line changed.
			FloatMsg.Show(string.Format("{0} 건의 유통이력이 취소 되었습니다.", cnt), false, 1000);
            if (cnt > 0)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
		}
        #endregion btnCancel_Click

        #region btnMoveNfqs
        private void btnMoveNfqs_Click(object sender, RoutedEventArgs e)
        {

            // UseShellExecute hands the address to the shell, so it opens in the default browser.
            Process.Start(new ProcessStartInfo("https://www.nfqs.go.kr/imst/info/main") { UseShellExecute = true });
        }
        #endregion btnMoveNfqs
    }
}
