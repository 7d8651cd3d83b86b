/*
 * Runs the product release report: InitControls fills the filter combos from the database and
 * saved user settings, RefreshSheet builds one SQL query from every filter, runs it, and puts the
 * rows in dataGrid1. m_dtTable keeps that result for printing and export. Print and F7 hand it to
 * dataGrid1 as one job or to SetDataGridPrint, which prints it split by customer or by product
 * category. SetDataGridPrint changes dataGrid1's data source while printing, so it ends by calling
 * RefreshSheet to reload the full list. Most filter changes clear the grid so stale rows are not
 * shown; the order-by and employee controls re-run the query instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Printing;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;


namespace J3Main
{
    /// <summary>
    /// 품목별 출고 조회
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ProductReleaseReportUC : MdiChildCommon
    {
        #region private 멤버 변수
        /// <summary>
        /// Result of the last RefreshSheet query, including any subtotal rows added to it. Printing
        /// reads it and splits it into groups. Null until the first query, and btnPrint_Click
        /// refuses to print while it is null or empty.
        /// </summary>
        private System.Data.DataTable m_dtTable = null;
        /// <summary>
        /// Per-user settings for this form, keyed by the class name. It holds the sort choice, user
        /// type and print options, and is saved on close.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid layout settings. They are looked up by m_cfgForm's ID, so they are only valid after
        /// m_cfgForm is loaded.
        /// </summary>
        private IConfigManager m_cfgGrid = null;
        /// <summary>
        /// Project finder parameters. They are created only when the project-management add-on is
        /// on; fbCustomersBuy_AfterFind uses them under that same check.
        /// </summary>
        private ProjectFindWindow.Params m_parm = null;
        /// <summary>
        /// Customer finder parameters, created in InitControls. cmbOffice_SelectionChanged keeps
        /// their office code in step with the office combo.
        /// </summary>
        private CustomersFindWindow.Params m_parm_cust = null;
        /// <summary>
        /// True while btnPrint_Click runs. RefreshSheet then leaves m_cust_name and
        /// m_prod_cate_name2 alone, so the re-query that ends SetDataGridPrint does not rebuild the
        /// group lists.
        /// </summary>
        public bool isPrinting = false;
        /// <summary>
        /// Distinct customer names from the last query, in row order. Used as the groups for
        /// printing by customer.
        /// </summary>
        public string[] m_cust_name;
        /// <summary>
        /// Sorted distinct prod_cate_name2 values. RefreshSheet fills them only for one specific
        /// database user; otherwise they keep their last value or stay null.
        /// </summary>
        public string[] m_prod_cate_name2;
        #endregion

        #region 생성자, MdiChildCommon 이벤트
        public ProductReleaseReportUC()
        {
            InitializeComponent();

            // The form configuration must be read before the grid configuration, because the grid
            // configuration's key comes from it.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// MdiChildCommon의 Loaded 이벤트
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step or a combo fill fails, the window closes before any query
            // runs.
            if (!InitControls()) { this.Close(); return; }
        }

        /// <summary>
        /// MdiChildCommon의 Closing 이벤트
        /// </summary>
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // Saves the form settings first, then the grid's column layout.
            this.ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// MdiChildCommon의 PreviewKeyDown 이벤트
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 queries, F7 prints and F8 exports, each only with no modifier key. Each one
            // clicks the toolbar button, so the button's own handler and checks run.
            switch (e.Key)
            {
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnQuery); break;
                case Key.F7: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnPrint); break;
                case Key.F8: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) ControlsUtil.PerformClick(btnExcel); break;
                default: break;
            }
        }
        #endregion

        #region 툴바이벤트

        /// <summary>
        /// [툴바] 인쇄 클릭
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Without rows there is nothing to print or to split into groups, so stop here.
            if (null == m_dtTable || m_dtTable.Rows.Count == 0)
            {
                MsgBox.ShowInformation("조회된 자료가 없습니다.");
                return;
            }
            // Set before the permission check and the print paths. The re-query inside
            // SetDataGridPrint then keeps the group arrays that are being printed.
            isPrinting = true;

            // 인쇄권한체크
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false)) { MsgBox.ShowInformation(Properties.Resources.Str11068); return; }

            // Created here but shown only by SetDataGridPrint, which uses it to count printed
            // groups.
            MjWpfForms.ProgressDialog progWin = new MjWpfForms.ProgressDialog();

            MjDataGridPrintContent cont = new MjDataGridPrintContent();
            cont.Header.Title = this.Title;
            cont.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header shows the two dates picked in dtpDate, between the resource text and a
            // closing parenthesis.
            cont.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
            cont.IsLandscape = true;


            int Customer_Category = 0;
            // The print grouping mode is stored as text and upper-cased, so "True"/"true" and "1"
            // match the same case. Default is "True", which means print by customer.
            string value = m_cfgForm.GetValue("chkProductReleaseCustomers", "True").ToString().ToUpper();

            if (value != null)
            {
                // "FALSE"/"0" gives 0 (one plain print), "TRUE"/"1" gives 1 (by customer) and "2"
                // gives 2 (by prod_cate_name2). Any other text keeps the initial 0.
                switch (value)
                {
                    case "FALSE":
                    case "0":
                        Customer_Category = 0;
                        break;
                    case "TRUE":
                    case "1":
                        Customer_Category = 1;
                        break;
                    case "2":
                        Customer_Category = 2;
                        break;
                }
            }

            // Modes 1 and 2 print one section per distinct value held in the matching array. Both
            // hand over the shared header content and the progress dialog.
            if (Customer_Category == 1)
            {
                this.SetDataGridPrint("cust_name", m_cust_name, cont, progWin);
            }
            else if (Customer_Category == 2)
            {
                this.SetDataGridPrint("prod_cate_name2", m_prod_cate_name2, cont, progWin);
            }
            else
            {
                // Mode 0 prints the grid exactly as shown, as one job.
                dataGrid1.PrintDialog(cont);
            }
            // Reset after every path that gets past the permission check, so later queries refresh
            // the group arrays again.
            isPrinting = false;
        }

        /// <summary>
        /// [툴바] 화면저장 클릭
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports what dataGrid1 shows, not m_dtTable, so the grid's own column layout and
            // visibility apply.
            GMod.ExportToExcel(dataGrid1, false);
        }

        /// <summary>
        /// [툴바] 조회 클릭
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        /// <summary>
        /// [툴바] 닫기 클릭
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 컨트롤 이벤트
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // Enter in the search box runs the same path as the Query button.
            ControlsUtil.PerformClick(this.btnQuery);
        }
        #endregion

        #region 사용자 정의 함수

        /// <summary>
        /// 콤보박스를 채우고, 스프레드 초기화 후 조회
        /// </summary>
        private bool InitControls()
        {
            // The shared load step reads m_cfgForm. If it fails, InitControls returns false and
            // the Loaded handler closes the window.
            if (!this.LoadedCommon(m_cfgForm)) return false;

            // 상품 대분류(cmbProductCategory)
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1),
                FillComboBoxUtil.TopItemType.ALL, null);
            // The two product group combos are multi-select. An empty selection adds no filter,
            // and their popup handlers select every item when closed with none picked.
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), null);
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), null);

            // 사업장(cmbOffice)
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                // With the office-director add-on the office list is built with mode 1 instead of
                // 0. Either way an "all" item comes first and the user's own office is
                // preselected.
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""),
                    FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""),
                    FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }

            // 창고(cmbStoreHouses)
            FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode),
                FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

            // Load places depend on the office and storehouse just preselected, so this must run
            // after both combos are filled.
            InitLoadPlace(this.cmbOffice.SelectedValue, this.cmbStoreHouses.SelectedValue);

            // Only administrators may query another office. For others the office combo stays on
            // their own office.
            if (!GVar.LoginUser.IsAdmin)
            {
                this.cmbOffice.IsEnabled = false;
            }

            // 정렬구분(cmbOrderBy)
            List<KeyValuePair<int, string>> orderByItemSource = new List<KeyValuePair<int, string>>();
            orderByItemSource.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02441));
            orderByItemSource.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05479));
            this.cmbOrderBy.ItemsSource = orderByItemSource;
            // Restores the saved sort choice (0 or 1). Its SelectionChanged handler ignores this
            // first assignment, so no query runs during setup.
            this.cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("상품출고리스트_정렬구분", "0"));

            m_parm_cust = new CustomersFindWindow.Params("");
            // Requires the office combo to have a selected value that parses as an integer. The
            // customer finder then shows sale customers of that office, and several can be picked.
            m_parm_cust.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
            m_parm_cust.IsAllowMultiSelect = true;   // 다중선택 True
            m_parm_cust.BizMode = BizMode.SALE;
            this.fbCustomersBuy.Parms = m_parm_cust;

            // The charge-code panel is shown only for two specific database user names and stays
            // hidden for everyone else.
            if (GVar.Db.DbUser == "cyridex" || GVar.Db.DbUser == "dalvalia") { dpChargeCode.Visibility = System.Windows.Visibility.Visible; }

            // 사원구분(CmbUserType)
            List<KeyValuePair<int, string>> UserItemSource = new List<KeyValuePair<int, string>>();
            UserItemSource.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645));
            UserItemSource.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));
            this.CmbUserType.ItemsSource = UserItemSource;
            // Restores whether the employee filter matches c.charge_code (0) or c.charge_code2
            // (1).
            this.CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("CmbUserType", "0").ToString());

            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), null);
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), null);
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), null);

            // The grid is set up after the combos and before the project finder setup. Nothing
            // queries here; data loads on the first Query click.
            InitSpread();

            // The project filter panel is shown only with the project-management add-on, and its
            // finder is limited to the login user's office.
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                m_parm = new ProjectFindWindow.Params("");
                m_parm.Ocode = GVar.LoginUser.OfficeCode;
                this.fbProject.Parms = m_parm;
                this.pnlFbProject.Visibility = Visibility.Visible;
            }
            else
            {
                this.pnlFbProject.Visibility = Visibility.Collapsed;
            }

            return true;
        }

        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        private void InitSpread()
        {
            // Column hiding is decided before SetMjStyle applies the saved layout. pce_qty goes
            // with box use, like box_qty.
            this.dataGrid1.SetColumnHidden("box_qty", !GVar.IsBoxUse);
            this.dataGrid1.SetColumnHidden("bowl_qty", !GVar.IsBowlUse);
            this.dataGrid1.SetColumnHidden("pce_qty", !GVar.IsBoxUse);


            // Applies the saved user grid layout from m_cfgGrid to dataGrid1.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            this.dataGrid1.SetColumnTypeNumber("out_qty", GVar.ConfigDB.OptQtyDecNum);
            // Adds the total footer for out_qty with the configured number of quantity decimals.
            // Batch printing clears and re-adds this summary.
            this.dataGrid1.AddTotalSummary("out_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);

            // These are hidden only if the saved layout left them visible, so a layout cannot show
            // pack sizes for an unused unit.
            if (GVar.IsBoxUse == false && this.dataGrid1.Columns["packqty"].Visible == true) { dataGrid1.SetColumnHidden("packqty", true); }
            if (GVar.IsBowlUse == false && this.dataGrid1.Columns["bowlpackqty"].Visible == true) { dataGrid1.SetColumnHidden("bowlpackqty", true); }
            this.dataGrid1.SetColumnTypeNumber("box_qty", 0);
            this.dataGrid1.SetColumnTypeNumber("bowl_qty", 0);
            this.dataGrid1.SetColumnTypeNumber("pce_qty", 0);
            this.dataGrid1.SetColumnTypeNumber("currnet_qty", 0);
            // Applies the shared barcode column settings, called with false.
            GMod.bcodeSetting(dataGrid1, false); // 바코드 출력 세팅
        }


        /// <summary>
        /// Fills cmbLoadPlace with the distinct load places for an office and storehouse. A null or
        /// zero code drops that condition. Example: office 3 with storehouse 0 gives "... WHERE 1=1
        /// AND ocode = 3 AND loadplace &lt;&gt; '' ORDER BY loadplace".
        /// </summary>
        private void InitLoadPlace(object _ocode, object _scode)
        {
            int ocode = 0;
            int scode = 0;
            if (_ocode != null)
            {
                ocode = int.Parse((_ocode.ToString()));
            }
            if (_scode != null)
            {
                scode = int.Parse(_scode.ToString());
            }

            string strSql = string.Empty;

            strSql = "SELECT DISTINCT loadplace FROM product_loadplace ";
            strSql += " WHERE 1=1 ";
            // "WHERE 1=1" lets each optional condition start with AND.
            if (ocode > 0)
            {
                strSql += " AND ocode = " + ocode;
            }
            strSql += " AND loadplace <> '' ";
            if (scode > 0)
            {
                strSql += " AND scode = " + scode;
            }
            strSql += " ORDER BY loadplace ";

            // Old entries are removed first. If the reader cannot be opened, the combo stays
            // empty, without even the blank item.
            this.cmbLoadPlace.Items.Clear();

            System.Data.Common.DbDataReader rdr = null;
            try
            {
                if (!GVar.Db.ExecuteReader(strSql, out rdr)) { return; }

                // The leading blank item means "no load place filter": RefreshSheet adds the
                // loadplace condition only when the combo text is not empty.
                this.cmbLoadPlace.Items.Add("");

                while (rdr.Read())
                {
                    this.cmbLoadPlace.Items.Add(rdr["loadplace"].ToString());
                }
            }
            catch (Exception ex) { GMod.ExceptionCommon(ex); }
            finally { if (null != rdr) rdr.Dispose(); }
        }

        /// <summary>
        /// 화면정보와 DB로부터 검색한 정보를 스프레드에 표시하는 함수
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            #region 쿼리문 부분
            // Builds the whole query as text from the current filters, runs it into m_dtTable and
            // binds it to dataGrid1. With set-product view on, a second SELECT for set components
            // is added with UNION ALL under the same filters.
            string strSql = string.Empty;

            // Each row is one sale detail line, because sd.midx and sd.seq are grouped.
            // MIN(pl.loadplace) keeps one load place when a product has several; for example
            // "A-01" and "B-02" give "A-01".
            strSql += " SELECT sm.ccode as cust_code, c.comp_alias as cust_name, pc.name as prod_cate_name, pc2.name as prod_cate_name2, pc3.name as prod_cate_name3, MIN(pl.loadplace) AS loadplace_min";
            strSql += ", pm.unit, sd.pcode, sd.pname, sd.pnorm as norm, sd.scode, sh.name as storehouse, pm.packqty, sd.qty as out_qty, sd.remarks";
            strSql += ", sd.box_qty, sd.bowl_qty, sd.pce_qty, pm.bowlpackqty";

            strSql += ", pm.code2 AS pcode2";
            strSql += ", sm.remarks AS slipremarks ";
            strSql += ", sc.qty AS currnet_qty";
            strSql += ", pm.pce_bcode1, pm.pce_bcode2, pm.pce_bcode3, pm.box_bcode1, pm.box_bcode2, pm.box_bcode3 ";
            strSql += ", sd.data_created ";
            strSql += ", pm.code1 AS pcode1, pm.set_yn ";
            strSql += "  FROM  ";

            // The joins use the nested style where each join closes one opening parenthesis. Every
            // optional join added below therefore adds one "(" here first, or the counts would no
            // longer match.
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                strSql += " (";
            }

            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                strSql += "(";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                strSql += "(";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                strSql += "(";
            }


            // Ten parentheses: eight inner joins, plus the stock_current and product_loadplace
            // joins.
            strSql += " (((((((((( sale_m as sm";
            strSql += " INNER JOIN sale_d as sd on (sm.midx = sd.midx))";
            strSql += " INNER JOIN product_m as pm on (sd.pcode = pm.code))";
            strSql += " INNER JOIN product_d as pd on (pm.code = pd.pcode))";
            strSql += " INNER JOIN product_category as pc on (pm.prod_cate_code = pc.code))";
            strSql += " INNER JOIN product_category2 as pc2 on (pm.prod_cate_code2 = pc2.code))";
            strSql += " INNER JOIN product_category3 as pc3 on (pm.prod_cate_code3 = pc3.code))";
            strSql += " INNER JOIN storehouses as sh on (sd.scode = sh.code))";
            strSql += " INNER JOIN customers as c on (sm.ccode = c.code))";

            string whereStr;
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                // With the office-director add-on, only sales of offices linked to the login
                // office through office_x_office are included.
                strSql += " INNER JOIN office_x_office ox ON (sm.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }

            // The office and storehouse conditions go inside the stock_current ON clause, so
            // current stock is read for the chosen location while sale rows without stock still
            // appear.
            whereStr = string.Empty;
            if (this.cmbOffice.SelectedIndex > 0)
            {
                whereStr += " AND sc.ocode=" + this.cmbOffice.SelectedValue?.ToString();
            }
            if (this.cmbStoreHouses.SelectedIndex > 0)
            {
                whereStr += " AND sc.scode=" + this.cmbStoreHouses.SelectedValue?.ToString();
            }
            strSql += " LEFT JOIN stock_current AS sc ON ( sd.pcode = sc.pcode" + whereStr + ")) ";

            // With a storehouse chosen, load places must also belong to it. Without one, any load
            // place of the product's office matches.
            if (this.cmbStoreHouses.SelectedIndex > 0)
            {
                strSql += " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + this.cmbStoreHouses.SelectedValue?.ToString() + "))";
            }
            else { strSql += " LEFT JOIN product_loadplace AS pl ON pd.pcode = pl.pcode AND pd.ocode = pl.ocode)"; }

            //거래선구분
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                // These category joins are added under the same SelectedIndex > 0 check that added
                // their opening parentheses above.
                strSql += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                strSql += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                strSql += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))";
            }

            // Both dates are inclusive, because SQL BETWEEN keeps its limits.
            strSql += string.Format(" WHERE sm.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            // With no multi-selection, a single customer code filters by equality. A
            // multi-selection string is appended right after the column, so it has to carry its
            // own comparison.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                {
                    strSql += string.Format(" AND sm.ccode = {0}", GMod.ConvertToInt(fbCustomersBuy.Code));
                }
            }
            else
            {
                strSql += string.Format(" AND sm.ccode {0}", fbCustomersBuy.ResultMutiCode);
            }

            // A project code narrows the result to sale lines for that project (sd.gcode).
            if (this.fbProject.Code != string.Empty) { strSql += " AND sd.gcode = " + GMod.ConvertToInt(fbProject.Code); }

            // The office and storehouse filters apply to the sale rows as well as to the stock
            // join.
            if (this.cmbOffice.SelectedIndex > 0) { strSql += " AND sm.ocode = " + this.cmbOffice.SelectedValue?.ToString(); }
            if (this.cmbStoreHouses.SelectedIndex > 0) { strSql += " AND sd.scode = " + this.cmbStoreHouses.SelectedValue?.ToString(); }

            // A chosen product code (greater than 0) overrides the name and category filters. A
            // non-empty code that is not a number makes int.Parse throw here.
            if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
            {
                strSql += " AND sd.pcode = " + this.fbProduct.Code;
            }
            else
            {
                // The name is compared with LIKE and no wildcards are added, so without % in the
                // text only an exact name matches. Single quotes are doubled.
                if (this.fbProduct.Text != string.Empty) { strSql += " AND pm.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'"; }
                if (this.cmbProductCategory.SelectedIndex > 0)
                {
                    // Prefix match on the category code: a selected value "01" also matches
                    // "0103".
                    strSql += " AND pc.code2 LIKE '" + (cmbProductCategory.SelectedValue?.ToString() ?? string.Empty).Replace("'", "''") + "%'";
                }
            }

            // GetComboBoxEditString returns the condition for the checked group codes.
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                strSql += string.Format(" AND pm.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
            }

            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                strSql += string.Format(" AND pm.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));
            }

            // Matches the combo text exactly, so choosing the blank item adds no condition.
            if (this.cmbLoadPlace.Text != string.Empty)
            {
                strSql += " AND pl.loadplace = '" + cmbLoadPlace.Text.Replace("'", "''") + "'";
            }


            // 담당사원(c.charge_code)
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                // With this add-on, a user who lacks the all-customers right sees only customers
                // where they are the main charge employee.
                if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                {
                    strSql += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                // Without the add-on and without the other-customers right, the user sees
                // customers where they are the first or the second charge employee. The
                // parentheses keep that OR from swallowing the other AND conditions.
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false) == false)
                {
                    strSql += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    strSql += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }

            // The employee finder filters the first charge employee (index 0) or the second (index
            // 1), as chosen in CmbUserType.
            if (this.CmbUserType.SelectedIndex == 0)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strSql += string.Format(" AND c.charge_code = {0}", GMod.ConvertToInt(fbEmployees.Code));
                }
            }
            else if (this.CmbUserType.SelectedIndex == 1)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strSql += string.Format(" AND c.charge_code2 = {0}", GMod.ConvertToInt(fbEmployees.Code));
                }
            }

            //거래선구분
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory) == true)
            {
                // These filters depend on GetComboBoxEditSelectCheck, while the joins above depend
                // on SelectedIndex.
                strSql += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory));
            }
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory2) == true)
            {
                strSql += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2));
            }
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory3) == true)
            {
                strSql += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3));
            }

            // 세트상품 구성품 표시 시 세트상품 자체는 제외
            if (chkProdSetView.IsChecked == true)
            {
                // When set components are listed, the set product's own row is dropped, so its
                // quantity is not counted twice.
                strSql += " AND pm.set_yn <> 1";
            }

            // Every selected column that is not aggregated is listed here. sd.midx and sd.seq make
            // each sale line its own group.
            strSql += " GROUP BY sm.ccode, pc.name, sd.midx, sd.seq";
            strSql += ", c.comp_alias, pc.name, pc2.name, pc3.name, pm.unit, sd.pcode";
            strSql += ", sd.pname,sd.pnorm, sd.scode, sh.name, pm.packqty, sd.qty, sd.remarks";
            strSql += ", sd.box_qty, sd.bowl_qty, sd.pce_qty, pm.bowlpackqty";
            strSql += ", pm.code2 ";
            strSql += ", sm.remarks";
            strSql += ", pm.pce_bcode1, pm.pce_bcode2, pm.pce_bcode3, pm.box_bcode1, pm.box_bcode2, pm.box_bcode3 ";
            strSql += ", sd.data_created ";
            strSql += ", pm.code1, pm.set_yn ";

            // 세트상품 구성품
            if (chkProdSetView.IsChecked == true)
            {
                // Second part: one row per component of each set product sold, with columns in the
                // same order as the first SELECT.
                strSql += " UNION ALL";
                strSql += " SELECT sm.ccode as cust_code, c.comp_alias as cust_name, pc.name as prod_cate_name, pc2.name as prod_cate_name2, pc3.name as prod_cate_name3, MIN(pl.loadplace) AS loadplace_min";
                // The component quantity is the set quantity times the count per set; 3 sets
                // holding 2 of a component give out_qty 6. Name, code and norm come from the
                // component's product_m row.
                strSql += ", pm.unit, pm.code AS pcode, pm.name AS pname, pm.norm AS norm, sd.scode, sh.name as storehouse, pm.packqty, (sd.qty * ps.child_qty) as out_qty, sd.remarks";
                strSql += ", sd.box_qty, sd.bowl_qty, sd.pce_qty, pm.bowlpackqty";
                strSql += ", pm.code2 AS pcode2";
                strSql += ", sm.remarks AS slipremarks ";
                strSql += ", sc.qty AS currnet_qty";
                strSql += ", pm.pce_bcode1, pm.pce_bcode2, pm.pce_bcode3, pm.box_bcode1, pm.box_bcode2, pm.box_bcode3 ";
                strSql += ", sd.data_created ";
                strSql += ", pm.code1 AS pcode1, pm.set_yn ";
                strSql += "  FROM  ";

                if (GVar.ConfigDB.AddonOfficesDirector == true)
                {
                    strSql += " (";
                }

                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    strSql += "(";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    strSql += "(";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    strSql += "(";
                }

                // Eleven parentheses, one more than the first SELECT, for the extra product_set
                // join.
                strSql += " ((((((((((( sale_m as sm";
                strSql += " INNER JOIN sale_d as sd on (sm.midx = sd.midx))";
                // Only sale lines whose product is a parent in product_set are expanded here.
                strSql += " INNER JOIN product_set as ps on (sd.pcode = ps.parent_pcode))";
                strSql += " INNER JOIN product_m as pm on (ps.child_pcode = pm.code))";
                strSql += " INNER JOIN product_d as pd on (pm.code = pd.pcode))";
                strSql += " INNER JOIN product_category as pc on (pm.prod_cate_code = pc.code))";
                strSql += " INNER JOIN product_category2 as pc2 on (pm.prod_cate_code2 = pc2.code))";
                strSql += " INNER JOIN product_category3 as pc3 on (pm.prod_cate_code3 = pc3.code))";
                strSql += " INNER JOIN storehouses as sh on (sd.scode = sh.code))";
                strSql += " INNER JOIN customers as c on (sm.ccode = c.code))";

                if (GVar.ConfigDB.AddonOfficesDirector == true)
                {
                    strSql += " INNER JOIN office_x_office ox ON (sm.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }

                // Both branches build the same stock join. whereStr already holds the office and
                // storehouse conditions built for the first SELECT.
                if (this.cmbStoreHouses.SelectedIndex > 0)
                {
                    strSql += " LEFT JOIN stock_current AS sc ON ( sd.pcode = sc.pcode" + whereStr + ")) ";
                }
                else
                {
                    strSql += " LEFT JOIN stock_current AS sc ON ( sd.pcode = sc.pcode" + whereStr + ")) ";
                }

                if (this.cmbStoreHouses.SelectedIndex > 0)
                {
                    strSql += " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + this.cmbStoreHouses.SelectedValue?.ToString() + "))";
                }
                else { strSql += " LEFT JOIN product_loadplace AS pl ON pd.pcode = pl.pcode AND pd.ocode = pl.ocode)"; }

                //거래선구분
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    strSql += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    strSql += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    strSql += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))";
                }

                // From here the WHERE conditions repeat the first SELECT's, so both parts return
                // the same customers, dates and access limits.
                strSql += string.Format(" WHERE sm.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                    {
                        strSql += string.Format(" AND sm.ccode = {0}", GMod.ConvertToInt(fbCustomersBuy.Code));
                    }
                }
                else
                {
                    strSql += string.Format(" AND sm.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }

                if (this.fbProject.Code != string.Empty) { strSql += " AND sd.gcode = " + GMod.ConvertToInt(fbProject.Code); }

                if (this.cmbOffice.SelectedIndex > 0) { strSql += " AND sm.ocode = " + this.cmbOffice.SelectedValue?.ToString(); }
                if (this.cmbStoreHouses.SelectedIndex > 0) { strSql += " AND sd.scode = " + this.cmbStoreHouses.SelectedValue?.ToString(); }

                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    strSql += " AND sd.pcode = " + this.fbProduct.Code;
                }
                else
                {
                    if (this.fbProduct.Text != string.Empty) { strSql += " AND pm.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'"; }
                    if (this.cmbProductCategory.SelectedIndex > 0)
                    {
                        strSql += " AND pc.code2 LIKE '" + (cmbProductCategory.SelectedValue?.ToString() ?? string.Empty).Replace("'", "''") + "%'";
                    }
                }

                if (cmbProductGroup1.SelectedItems.Count > 0)
                {
                    strSql += string.Format(" AND pm.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
                }

                if (cmbProductGroup2.SelectedItems.Count > 0)
                {
                    strSql += string.Format(" AND pm.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));
                }

                if (this.cmbLoadPlace.Text != string.Empty)
                {
                    strSql += " AND pl.loadplace = '" + cmbLoadPlace.Text.Replace("'", "''") + "'";
                }

                // 담당사원(c.charge_code)
                if (GVar.ConfigDB.AddonMarsaYn == true)
                {
                    if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    {
                        strSql += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                    }
                }
                else
                {
                    if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false) == false)
                    {
                        strSql += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                        strSql += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                    }
                }

                //거래선구분
                if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory) == true)
                {
                    strSql += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory));
                }
                if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory2) == true)
                {
                    strSql += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2));
                }
                if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory3) == true)
                {
                    strSql += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3));
                }

                // Groups by pm.code, pm.name and pm.norm because this part selects component
                // values, not the sale line's.
                strSql += " GROUP BY sm.ccode, pc.name, sd.midx, sd.seq";
                strSql += ", c.comp_alias, pc.name, pc2.name, pc3.name, pm.unit, pm.code";
                strSql += ", pm.name, pm.norm, sd.scode, sh.name, pm.packqty, sd.qty, sd.remarks";
                strSql += ", sd.box_qty, sd.bowl_qty, sd.pce_qty, pm.bowlpackqty";
                strSql += ", pm.code2 ";
                strSql += ", sm.remarks";
                strSql += ", pm.pce_bcode1, pm.pce_bcode2, pm.pce_bcode3, pm.box_bcode1, pm.box_bcode2, pm.box_bcode3 ";
                strSql += ", sd.data_created ";
                strSql += ", pm.code1, pm.set_yn ";
            }
            #endregion

            #region 정렬
            // Sort by customer, then load place, then product name, only when the order panel is
            // visible and option 0 is picked. Column aliases are used because an ORDER BY after
            // UNION ALL can only name result columns.
            if (OrderByDockPanel.IsVisible == true && this.cmbOrderBy.SelectedIndex == 0)
            {
                strSql += " ORDER BY cust_name , loadplace_min , pname ";
            }
            else if (chkProdSetView.IsChecked == true)
            {
                // With set view on, sorting uses aliases only. Per-product totals need rows for
                // the same customer and product next to each other, which is why this sort is used
                // then.
                if (chkProdSetSum.IsChecked == true)
                {
                    strSql += " ORDER BY cust_name, pname, data_created ";
                }
                else
                {
                    strSql += " ORDER BY data_created ";
                }
            }
            else
            {
                // Without UNION the table-qualified column can be used.
                strSql += " ORDER BY sd.data_created ";
            }
            #endregion


            // 쿼리 실행
            try
            {
                // On failure the shared handler reports the error and the grid keeps its previous
                // rows.
                m_dtTable = GVar.Db.GetDataTable(strSql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            // The group lists change only on normal queries. During printing they must stay the
            // same as the list being looped over.
            if (isPrinting != true)
            {
                IEnumerable<string> cust_name = (from row in m_dtTable.AsEnumerable() select row.Field<string>("cust_name")).Distinct();
                m_cust_name = cust_name.ToArray();

                // prod_cate_name2 groups are collected only for one specific database user, and
                // sorted so the category prints come out in order.
                if (GVar.Db.DbUser == "dalbenia")
                {
                    var prod_cate_name2 = (from row in m_dtTable.AsEnumerable() select row.Field<string>("prod_cate_name2")).Distinct().OrderBy(prod_cate_name2 => prod_cate_name2);
                    m_prod_cate_name2 = prod_cate_name2.ToArray();
                }
            }

            if (m_dtTable.Rows.Count > 0)
            {
                // 품목별합계 여부
                if (chkProdSetSum.IsChecked == true)
                {
                    // Per-product totals per customer, then per-customer totals, both added into
                    // m_dtTable by the grid helpers. The product totals carry "[품목계]" in pname.
                    string[] groupbyFields = new string[] { "cust_code", "pcode" };
                    string[] sumFields = new string[] { "out_qty", "box_qty", "bowl_qty", "pce_qty" };
                    this.dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, groupbyFields, sumFields, "[품목계]", "pname");
                    // The customer total row is marked with Str05456 in cust_name. The loop below
                    // uses that to tell it apart from the product total rows.
                    this.dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, "cust_code", sumFields, Properties.Resources.Str05456, "cust_name");

                    this.dataGrid1.BeginDataUpdate();
                    // Empty isSubTotal (normal rows) counts as 0. Product total rows copy customer
                    // and category columns from the row before them, so grouping and printing by
                    // customer keeps them with their customer. This assumes such a row never comes
                    // first.
                    for (int i = 0; i < m_dtTable.Rows.Count; i++)
                    {
                        string isSubTotal = m_dtTable.Rows[i]["isSubTotal"].ToString();
                        if (isSubTotal == string.Empty) { isSubTotal = "0"; }
                        if (int.Parse(isSubTotal) == 1 && m_dtTable.Rows[i]["cust_name"].ToString() != Properties.Resources.Str05456)
                        {
                            m_dtTable.Rows[i]["cust_code"] = m_dtTable.Rows[i - 1]["cust_code"];
                            m_dtTable.Rows[i]["cust_name"] = m_dtTable.Rows[i - 1]["cust_name"];
                            m_dtTable.Rows[i]["prod_cate_name"] = m_dtTable.Rows[i - 1]["prod_cate_name"];
                            m_dtTable.Rows[i]["prod_cate_name2"] = m_dtTable.Rows[i - 1]["prod_cate_name2"];
                            m_dtTable.Rows[i]["prod_cate_name3"] = m_dtTable.Rows[i - 1]["prod_cate_name3"];
                            m_dtTable.Rows[i]["loadplace_min"] = m_dtTable.Rows[i - 1]["loadplace_min"];
                        }
                    }
                    this.dataGrid1.EndDataUpdate();
                }
            }

            // An empty result only shows a floating notice. The empty table is still bound, which
            // clears the grid.
            if (m_dtTable.Rows.Count <= 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
            }

            // Sets a primary key on the table's "nidx" column before binding.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "nidx" }); // Primary Key 추가  

            // Setting a new source replaces whatever a print pass left in the grid.
            dataGrid1.ItemsSource = m_dtTable;
            dataGrid1.Focus();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// 상품분류 버튼 클릭
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            window.Owner = this.Owner;

            bool? result = window.ShowDialog();
            if (result == true)
            {
                // Puts the picked category code into the combo and clears the grid until the next
                // query.
                cmbProductCategory.SelectedValue = window.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // A new product choice makes the shown rows stale, so the grid is cleared rather than
            // re-queried.
            dataGrid1.ItemsSource = null;
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed item means this is the first selection during setup, so nothing is reset.
            if (e.RemovedItems.Count == 0) { return; }

            dataGrid1.ItemsSource = null;

            // The cast needs SelectedValue to be a boxed int. The storehouse list is then reloaded
            // for the new office, with the user's storehouse preselected.
            int ocode = (int)this.cmbOffice.SelectedValue;
            // 창고(cmbStoreHouses)
            FillComboBoxUtil.Fill(this.cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(ocode),
                FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
            // Load places depend on the new office and the refreshed storehouse selection.
            InitLoadPlace(this.cmbOffice.SelectedValue, this.cmbStoreHouses.SelectedValue);

            // The customer finder now searches the newly chosen office.
            m_parm_cust.Ocode = ocode;
            this.fbCustomersBuy.Parms = m_parm_cust;
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }

            dataGrid1.ItemsSource = null;
        }

        private void cmbLoadPlace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #endregion

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Closes the window if the user lacks view rights for this screen. This check runs
            // after loading, once the window is shown.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                this.Close();
                return;
            }

            // Puts focus on the product finder so the user can type a product right away.
            fbProduct.Focus();
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            if (GVar.ConfigDB.AddonProjectManage == true)
            {
                fbProject.ClearTextAndCode();
                // The project list is limited to the first selected customer, and the old project
                // choice is cleared because it may not belong to that customer.
                m_parm.CCode = this.fbCustomersBuy.GetCodeToInt(0);
                this.fbProject.Parms = m_parm;
            }
        }

        private void chkProdSetView_Click(object sender, RoutedEventArgs e)
        {
            // The per-product totals option applies only when set components are shown, so it
            // appears only then.
            if ((bool)chkProdSetView.IsChecked)
            {
                this.chkProdSetSum.Visibility = Visibility.Visible;
            }
            else
            {
                this.chkProdSetSum.Visibility = Visibility.Collapsed;
            }
        }

        private void btnSetupPrint_Click(object sender, RoutedEventArgs e)
        {
            // Print options are edited in the same form config. btnPrint_Click and
            // SetDataGridPrint read them again on each print.
            ProductReleasePrintOptionWindow window = new ProductReleasePrintOptionWindow(m_cfgForm);
            window.Owner = this.Owner;
            window.ShowDialog();
        }

        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first assignment during setup. Later changes are saved and the query runs
            // again with the new sort.
            if (e.RemovedItems.Count == 0) { return; }
            m_cfgForm.SetValue("상품출고리스트_정렬구분", this.cmbOrderBy.SelectedIndex.ToString());

            ControlsUtil.PerformClick(this.btnQuery);
        }


        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            // The choice is saved. The query runs again only if an employee is already chosen,
            // because otherwise the filter does not change.
            m_cfgForm.SetValue("CmbUserType", this.CmbUserType.SelectedIndex.ToString());

            if (fbEmployees.Code != string.Empty)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            // Re-queries after every employee lookup, whether or not it succeeded.
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// 출고리스트 거래처별 인쇄
        /// </summary>
        /// <param name="_groupName">출고리스트 분할 그룹명</param>
        /// <param name="_groupArray">출고리스트 분할 그룹코드 배열</param>
        /// <param name="_progWin">프로그래스바</param>
        /// <param name="_cont">프린트 프리뷰</param>
        private void SetDataGridPrint(string _groupName, string[] _groupArray, MjDataGridPrintContent _cont, MjWpfForms.ProgressDialog _progWin)
        {

            // The progress text follows the group column; any other column leaves it empty.
            string progressString = string.Empty;

            if (_groupName == "cust_name")
            {
                progressString = "상품출고 거래처별 인쇄 진행중...";
            }
            else if (_groupName == "prod_cate_name2")
            {
                progressString = "상품출고 상품구분1별 인쇄 진행중...";
            }


            // Option 1 builds every group into one combined preview. Any other value prints each
            // group as a separate print job through dataGrid1.
            if (GMod.ConvertToInt(m_cfgForm.GetValue("상품출고리스트_거래처별인쇄_개별일괄구분", "0")) == 1)
            {
                // One report and one print content per group. xtraReport2 only collects their
                // pages.
                DevExpress.XtraReports.UI.XtraReport[] xtraReport = new DevExpress.XtraReports.UI.XtraReport[_groupArray.Length];
                DevExpress.XtraReports.UI.XtraReport xtraReport2 = new DevExpress.XtraReports.UI.XtraReport();
                MjDataGridPrintContent[] cont = new MjDataGridPrintContent[_groupArray.Length];
                MjDataGrid[] tempGrid = new MjDataGrid[_groupArray.Length];
                if (null != dataGrid1)
                {
                    // The progress bar counts one step per group.
                    _progWin.Show(this.Owner, progressString, _groupArray.Length);
                    for (int j = 0; j < _groupArray.Length; ++j)
                    {
                        cont[j] = new MjDataGridPrintContent();
                        cont[j].Header.Title = this.Title;
                        cont[j].Header.LeftText = GVar.LoginUser.OfficeName;
                        cont[j].Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + ")";
                        // Option 0 (the default) prints landscape and any other value prints
                        // portrait, for every group.
                        if (GMod.ConvertToInt(m_cfgForm.GetValue("상품출고리스트_거래처별인쇄_일괄인쇄_인쇄방향", "0")) == 0)
                        {
                            cont[j].IsLandscape = true;
                        }
                        else
                        {
                            cont[j].IsLandscape = false;
                        }

                        // Clone copies only the columns. The group's rows are then imported from
                        // m_dtTable.
                        System.Data.DataTable m_dtTable2 = m_dtTable.Clone();

                        // Each section title carries its group value, such as the customer name.
                        cont[j].Header.Title = this.Title + " " + "(" + _groupArray[j] + ")";

                        // Picks the rows of this group with a DataTable filter; single quotes in
                        // the value are doubled and a null value becomes "".
                        System.Data.DataRow[] rows = m_dtTable.Select(string.Format("{0} = '{1}'", _groupName, (_groupArray[j] ?? string.Empty).Replace("'", "''"))); // 그룹지정 (직접입력solution)

                        for (int i = 0; i < rows.Length; i++)
                        {
                            m_dtTable2.ImportRow(rows[i]);
                        }
                        tempGrid[j] = new MjDataGrid();
                        // The array slot now refers to dataGrid1 itself, so the rename,
                        // ItemsSource and summary changes below happen to the visible grid. That
                        // is why its name, total summary and data are put back after the loop.
                        tempGrid[j] = dataGrid1;
                        tempGrid[j].Name = "tempGrid" + (j + 1);
                        tempGrid[j].ItemsSource = m_dtTable2;
                        // Removes the total footer, so the group report carries no out_qty total
                        // line.
                        tempGrid[j].TotalSummary.Clear();
                        MjDataReportHelper reportHelper = new MjDataReportHelper();

                        // The report is built from the grid's columns and this group's rows.
                        // CreateDocument renders its pages so they can be added to the combined
                        // report.
                        xtraReport[j] = reportHelper.GenerateReport(tempGrid[j], m_dtTable2, cont[j]);
                        xtraReport[j].CreateDocument();

                        // Appends this group's pages, in array order.
                        xtraReport2.Pages.AddRange(xtraReport[j].Pages);


                        _progWin.Increase();
                    }
                    cont = null;
                    tempGrid = null;
                    // Page numbers run across all groups instead of starting again in each one.
                    xtraReport2.PrintingSystem.ContinuousPageNumbering = true;

                    DevExpress.Xpf.Printing.DocumentPreviewWindow win = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
                    win.Owner = Window.GetWindow(this);
                    win.WindowState = WindowState.Maximized;

                    // The preview runs modally and maximized, with the open, save, document map
                    // and send options hidden.
                    MjXtraReportPreviewModel model = new MjXtraReportPreviewModel(xtraReport2, win);

                    model.IsOpenButtonVisible = false;
                    model.IsSaveButtonVisible = false;
                    model.IsDocumentMapVisible = false;
                    model.IsSendVisible = false;
                    win.Model = model;

                    win.ShowDialog();

                    _progWin.Close();
                    // Puts back the total summary cleared for each group.
                    this.dataGrid1.AddTotalSummary("out_qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
                    #region 재쿼리, 전체 목록이 인쇄가 되기때문에 재쿼리로 수정해줌..

                    // Puts back the grid's name, then re-queries to reload the full list in place
                    // of the last group's rows.
                    dataGrid1.Name = "dataGrid1";
                    RefreshSheet();

                    #endregion
                }
            }
            else
            {
                if (null != dataGrid1)
                {
                    _progWin.Show(this.Owner, progressString, _groupArray.Length);
                    for (int j = 0; j < _groupArray.Length; ++j)
                    {
                        System.Data.DataTable m_dtTable2 = m_dtTable.Clone();
                        // The shared content is reused for every group, so only its title changes
                        // before each print.
                        _cont.Header.Title = this.Title + " " + "(" + _groupArray[j] + ")";

                        System.Data.DataRow[] rows = m_dtTable.Select(string.Format("{0} = '{1}'", _groupName, (_groupArray[j] ?? string.Empty).Replace("'", "''"))); // 그룹지정 (직접입력solution)
                        for (int i = 0; i < rows.Length; i++)
                        {
                            m_dtTable2.ImportRow(rows[i]);
                        }
                        // Each group is bound to the visible grid and printed from it.
                        dataGrid1.ItemsSource = m_dtTable2;
                        dataGrid1.PrintDialog(_cont);
                        _progWin.Increase();
                    }
                    _progWin.Close();

                    #region 재쿼리, 전체 목록이 인쇄가 되기때문에 재쿼리로 수정해줌..

                    // Re-queries the full list, because the grid still shows the last printed
                    // group. isPrinting is still true, so the group arrays are not rebuilt.
                    RefreshSheet();

                    #endregion

                }
            }
        }

        private void cmbProductGroup1_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            // Closing normally with nothing checked selects every item, so the combo is never left
            // empty.
            if (e.CloseMode == PopupCloseMode.Normal && cmbProductGroup1.SelectedItems.Count == 0)
            {
                ((ComboBoxEdit)sender).SelectAllItems();
            }
        }

        private void cmbProductGroup2_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            if (e.CloseMode == PopupCloseMode.Normal && cmbProductGroup2.SelectedItems.Count == 0)
            {
                ((ComboBoxEdit)sender).SelectAllItems();
            }
        }

        private void cmbCustomerCategory_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            // A change in customer category only clears the grid; the new filter applies on the
            // next query.
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                dataGrid1.ItemsSource = null;
            }
        }
    }
}
