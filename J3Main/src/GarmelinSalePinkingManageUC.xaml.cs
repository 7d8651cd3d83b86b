/*
 * Shows a screen for searching sales documents and printing picking-list reports from them, in one
 * of two modes chosen by the rdoEmp and rdoProd radio buttons. The form is set up in
 * Window_Loaded, which fills the filter combos, sets up the customer and employee finders, styles
 * the three grids and loads the employee list. Window_ContentRendered then runs the first query
 * through btnQuery. In rdoEmp mode, RefreshSheet_Emp fills dataGrid_Emp from the filter controls.
 * In rdoProd mode, RefreshSheet_Prod fills dataGrid_Prod from the employees selected in
 * dataGrid_Charge. The print paths join the distinct midx values of the selected rows and hand
 * them, with optional range strings, to a report shown in a modal preview. Through m_cfgForm the
 * form saves the mode, expander state, left column width and chkLoad between sessions.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

using System.Data;
using System.ComponentModel;

using MjLib;
using MjWpfControls;

using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Grid;
using DevExpress.XtraReports.UI;
using J3Main.BaseClasses.Report;
using J3Main.Properties;
using System.Windows.Input;
using DevExpress.Xpf.Grid.LookUp;

namespace J3Main
{
    /// <summary>
    /// GarmelinSalePinkingManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class GarmelinSalePinkingManageUC : MdiChildCommon
    {
        /// <summary>
        /// Customer finder parameters shared with fbCustomers.Parms. Window_Loaded replaces this
        /// instance, and the office handler later changes its Ocode in place, so an earlier Ocode
        /// stays set until a positive office is chosen.
        /// </summary>
        private CustomersFindWindow.Params m_parm = new CustomersFindWindow.Params("");
        /// <summary>
        /// Result of the last rdoEmp query. It stays null until the first query, and
        /// PinkingPrint_Emp_Valid treats null as nothing to print.
        /// </summary>
        private System.Data.DataTable m_dtTable_Emp = null;
        /// <summary>
        /// Result of the last rdoProd query. RefreshSheet_Prod sets it back to null when no
        /// employee is selected in dataGrid_Charge.
        /// </summary>
        private System.Data.DataTable m_dtTable_Prod = null;
        /// <summary>
        /// Employee list bound to dataGrid_Charge; the rows selected there decide the rdoProd
        /// query.
        /// </summary>
        private System.Data.DataTable m_dtTable_Charge = null;

        //화면서식 객체
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout configuration derived from the form configuration's ID, so it must be
        /// created after m_cfgForm.
        /// </summary>
        private IConfigManager m_cfgGrid;
        //담당자 주소록
        private EmployeesFindWindow.Params m_parm_emp;

        //생성자
        public GarmelinSalePinkingManageUC()
        {
            InitializeComponent();

            // The form configuration is keyed by this type's runtime name, and m_cfgGrid is then
            // taken from its ID.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
        }


        /// <summary>
        ///---- 화면이 로딩될때 이벤트 ----
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the panel closes and none of the setup below runs.
            if (!LoadedCommon(this.m_cfgForm))
            {
                Close();
                return;
            }

            //-- 부서
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // The two branches differ only in the second argument, 1 or 0, which is chosen by
                // AddonOfficesDirector. In both cases the login user's office starts out selected.
                J3Main.Modules.FillComboBoxUtil.Fill(this.cmbOfficeCategory,
                        DbObject.OfficesTable.GetFillComboBoxData(false, 1, ""),
                        J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                J3Main.Modules.FillComboBoxUtil.Fill(this.cmbOfficeCategory,
                        DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""),
                        J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            // Only admins get the office combo enabled here; for other users it keeps whatever
            // enabled state the markup gives it.
            if (GVar.LoginUser.IsAdmin)
            {
                this.cmbOfficeCategory.IsEnabled = true;
            }

            // Moves the start date back one day from the control's default.
            this.dtpDate.SelectedDate1 = this.dtpDate.SelectedDate1.AddDays(-1);

            // The stored text is parsed as a bool, and a missing key defaults to "False", so the
            // expander starts collapsed.
            this.expander1.IsExpanded = bool.Parse(this.m_cfgForm.GetValue("expander1", false.ToString()));

            // A stored "0", or no stored value, selects rdoEmp; any other stored value selects
            // rdoProd. Set_Form reads the same key, so the layout matches the radio button.
            if (m_cfgForm.GetValue("rdoType", "0") == "0")
            {
                rdoEmp.IsChecked = true;
            }
            else
            {
                rdoProd.IsChecked = true;
            }

            // Set_Form reads the saved mode rather than the radio buttons, which is why the radio
            // is set from the same key just above.
            Set_Form();

            //-- 거래처분류
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbCustomerCategory,
                    DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661);
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbCustomerCategory2,
                    DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663);
            J3Main.Modules.FillComboBoxUtil.Fill(this.cmbCustomerCategory3,
                    DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664);

            //-- 업체 주소록
            this.m_parm = new CustomersFindWindow.Params("");
            // int.Parse throws if the office combo has no value or a non-numeric one. Only a
            // positive office code limits the customer finder; 0 or a negative code leaves Ocode
            // at its default.
            if (int.Parse(this.cmbOfficeCategory.SelectedValue.ToString()) > 0)
            {
                this.m_parm.Ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());
            }
            // The customer finder is put in SALE mode and allows several selections. Several
            // selections fill ResultMutiCode, which the queries use instead of Code.
            this.m_parm.BizMode = BizMode.SALE;
            this.m_parm.IsAllowMultiSelect = true;
            this.fbCustomers.Parms = this.m_parm;

            // 담당자 찾기
            this.m_parm_emp = new EmployeesFindWindow.Params("");
            // Unlike the customer finder, the employee finder gets the office code even when it is
            // 0 or negative.
            this.m_parm_emp.Ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());
            this.fbEmployees.Parms = this.m_parm_emp;

            GridLengthConverter lengthConverter = new GridLengthConverter();
            // "-1" means no width has been saved yet, so the column sizes to its content.
            // Otherwise the saved text from Window_Closing, such as "250" or "Auto", is converted
            // back to a GridLength.
            if (this.m_cfgForm.GetValue("cdf_left", "-1") == "-1")
            {
                this.cdf_left.Width = GridLength.Auto;
            }
            else
            {
                this.cdf_left.Width = (GridLength)lengthConverter.ConvertFromString(this.m_cfgForm.GetValue("cdf_left", "0").ToString());
            }

            // Window_Loaded compares against true.ToString(), and chkLoad_Click stores
            // IsChecked.ToString() in the same "True"/"False" form.
            if (this.m_cfgForm.GetValue("chkLoad", true.ToString()) == true.ToString())
            {
                this.chkLoad.IsChecked = true;
            }
            else
            {
                this.chkLoad.IsChecked = false;
            }
            // The five end boxes start at "z", the same filler the print methods use for an empty
            // end box.
            this.txtLoadE_1.Text = "z";
            this.txtLoadE_2.Text = "z";
            this.txtLoadE_3.Text = "z";
            this.txtLoadE_4.Text = "z";
            this.txtLoadE_5.Text = "z";

            // The grids must be styled before RefreshSheet_Charge binds the employee list, because
            // selections in that list drive RefreshSheet_Prod.
            InitSpread();
            // 담당자 리스트
            RefreshSheet_Charge();
        }

        /// <summary>
        ///---- 스프레드 초기화 ----
        /// </summary>
        private void InitSpread()
        {
            InitSpread_Emp();
            InitSpread_Prod();
            InitSpread_Charge();
        }

        /// <summary>
        ///---- 스프레드 초기화 ----
        /// </summary>
        private void InitSpread_Emp()
        {
            // Read-only view with summed totals. qty and tot_amt get the quantity and amount
            // decimal places from the database configuration.
            this.dataGrid_Emp.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW,
                MjDataGrid.CustomSummaryType.SUM);

            this.dataGrid_Emp.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid_Emp.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
        }

        /// <summary>
        ///---- 스프레드 초기화 ----
        /// </summary>
        private void InitSpread_Prod()
        {
            // Same numeric setup as dataGrid_Emp; both grids are bound to the same column set.
            this.dataGrid_Prod.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW,
                MjDataGrid.CustomSummaryType.SUM);

            this.dataGrid_Prod.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid_Prod.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
        }

        /// <summary>
        ///---- 스프레드 초기화 ----
        /// </summary>
        private void InitSpread_Charge()
        {
            // The employee list only shows code and name, so it gets the style but no numeric
            // columns.
            this.dataGrid_Charge.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW,
                MjDataGrid.CustomSummaryType.SUM);
        }

        /// <summary>
        ///---- 화면이 동적배치될때 이벤트 (조회)----
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs the first query once content has rendered, by raising btnQuery's Click
            // directly.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }


        /// <summary>
        ///---- 화면이 final unload 될때 이벤트 ----
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the common form state and the three grid layouts.
            ClosingCommon(this.m_cfgForm);
            this.dataGrid_Emp.MjSaveLayout();
            this.dataGrid_Prod.MjSaveLayout();
            this.dataGrid_Charge.MjSaveLayout();

            // GridLength.ToString gives text such as "Auto" or "250", which Window_Loaded converts
            // back with GridLengthConverter.
            this.m_cfgForm.SetValue("cdf_left", this.cdf_left.Width.ToString());
        }

        /// <summary>
        ///---- Windows 키 다운 이벤트 ----
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut fires only with no modifier keys held. Combinations such as Shift+F5
            // are left unhandled and pass on.
            switch (e.Key)
            {
                case Key.F5://-- 일괄 조회
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F7://-- 인쇄
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(this.btnPrint);
                        e.Handled = true;
                    }
                    break;

                case Key.F8://-- Excel 변환
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape://-- 종료
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        ///---- 인쇄 버튼 클릭 이벤트 ----
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the "(GV)PrintYn" authority. Without it, an information message is
            // shown and nothing is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn",
                                    DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // Prints the grid in landscape with the panel's title as the header.
            MjDataGridPrintContent param = new MjDataGridPrintContent();
            param.Header.Title = base.Title;
            param.IsLandscape = true;

            // Only rdoEmp picks dataGrid_Emp; any other state prints dataGrid_Prod.
            if (rdoEmp.IsChecked == true)
            {
                this.dataGrid_Emp.PrintDialog(param, false, null, true);
            }
            else
            {
                this.dataGrid_Prod.PrintDialog(param, false, null, true);
            }
        }

        /// <summary>
        ///---- Excel 버튼 클릭 이벤트 ----
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid of the current mode, with the same rule as printing: anything other
            // than rdoEmp exports dataGrid_Prod.
            if (rdoEmp.IsChecked == true)
            {
                GMod.ExportToExcel(this.dataGrid_Emp, false, "", false, false, false, true, false, false, "", "", false, null, false);
            }
            else
            {
                GMod.ExportToExcel(this.dataGrid_Prod, false, "", false, false, false, true, false, false, "", "", false, null, false);
            }
        }

        /// <summary>
        ///---- 종료하기 버튼 클릭 이벤트 ----
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        ///---- 일괄조회 버튼 클릭 이벤트 ----
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // If neither radio button is checked, nothing is queried. The cursor shows a wait
            // state only while the refresh runs.
            if (rdoEmp.IsChecked == true)
            {
                this.Cursor = Cursors.Wait;
                // 담당자별 매출리스트
                RefreshSheet_Emp();
                this.Cursor = Cursors.Arrow;
            }
            else if (rdoProd.IsChecked == true)
            {
                this.Cursor = Cursors.Wait;
                // 선택한 담당자의 매출리스트
                RefreshSheet_Prod();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        ///---- 일괄 조회----
        /// </summary>
        private void RefreshSheet_Emp()
        {
            // Builds one WHERE text, strQryW, that is pasted both into the aggregating subquery
            // and into the outer query. Both levels therefore filter the same sales.
            string strQry = string.Empty;
            string strQryW = string.Empty;
            // 일자
            strQryW = " 1 = 1";
            // Dates are written as yyyy-MM-dd with the invariant culture, and BETWEEN includes
            // both ends. An office chosen past the first combo item adds s.ocode.
            strQryW += string.Format(System.Globalization.CultureInfo.InvariantCulture, " AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.SelectedDate1, dtpDate.SelectedDate2);

            // 부서
            if (cmbOfficeCategory.SelectedIndex > 0)
                strQryW = strQryW + " AND s.ocode = " + cmbOfficeCategory.SelectedValue;

            // 거래처 검색
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                // With no multi-selection, a single customer Code is turned into a numeric literal
                // by CodeLiteral. A Code that is not an integer becomes "= NULL", which matches no
                // rows.
                if (!this.fbCustomers.Code.Equals(string.Empty) && this.fbCustomers.Code != null)
                {
                    strQryW += string.Format(" AND s.ccode = {0}", CodeLiteral(this.fbCustomers.Code));
                }
            }
            else
            {
                // ResultMutiCode is appended right after "s.ccode", so it must already carry its
                // own operator and list.
                strQryW += string.Format(" AND s.ccode {0}", this.fbCustomers.ResultMutiCode);
            }
            
            // Only when no customer is chosen at all is the customer's own office (c.ocode) also
            // limited. After this, each category combo past its first item adds its category code,
            // and a chosen employee limits customers by c.charge_code.
            if (this.fbCustomers.Code == string.Empty)
            {
                if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
                {
                    //부서
                    if (cmbOfficeCategory.SelectedIndex > 0)
                        strQryW = strQryW + " AND c.ocode = " + cmbOfficeCategory.SelectedValue;
                }
            }

            // 분류1
            if (this.cmbCustomerCategory.SelectedIndex > 0)
                strQryW = strQryW + " AND c.cust_cate_code = " + this.cmbCustomerCategory.SelectedValue;

            // 분류2
            if (this.cmbCustomerCategory2.SelectedIndex > 0)
                strQryW = strQryW + " AND c.cust_cate2_code = " + this.cmbCustomerCategory2.SelectedValue;

            // 분류3
            if (this.cmbCustomerCategory3.SelectedIndex > 0)
                strQryW = strQryW + " AND c.cust_cate3_code = " + this.cmbCustomerCategory3.SelectedValue;

            //담당자
            if (this.fbEmployees.Code != string.Empty)
                strQryW = strQryW + " AND c.charge_code = " + CodeLiteral(this.fbEmployees.Code);

            // The subquery groups detail rows per midx. It joins product names with ", ", counts
            // the rows as qty and sums tot_amt. For example, a sale with detail amounts 100, 200
            // and 50 gives qty 3 and tot_amt 350. Because of the inner join, sales with no detail
            // rows do not appear.
            strQry = "SELECT";
            strQry += " DATE_FORMAT(s.dealdate, '%Y-%m-%d') AS dealdate, s.midx,";
            strQry += " c.code1 AS ccode1,";
            strQry += " c.comp_alias, c.comp_name, e.name AS charge_name,";
            strQry += " s.remarks, m.pname, m.cnt as qty, m.tot_amt";
            strQry += " FROM sale_m AS s";
            strQry += " INNER JOIN customers AS c ON c.code = s.ccode";
            strQry += " INNER JOIN employees AS e ON c.charge_code = e.code";
            strQry += " INNER JOIN";
            strQry += " (SELECT s.midx, GROUP_CONCAT(d.pname SEPARATOR ', ') AS pname, COUNT(*) AS cnt, SUM(d.tot_amt) AS tot_amt";
            strQry += " FROM sale_m AS s";
            strQry += " INNER JOIN sale_d AS d ON s.midx = d.midx";
            strQry += " INNER JOIN customers AS c ON c.code = s.ccode";
            strQry += " INNER JOIN employees AS e ON c.charge_code = e.code";
            strQry += " WHERE";
            strQry += strQryW;
            strQry += " GROUP BY s.midx";
            strQry += " ) AS m ON s.midx = m.midx";
            strQry += " WHERE";
            strQry += strQryW;
            strQry += " ORDER BY s.dealdate, s.midx";

            // The previous table is disposed before the new result replaces it in the grid.
            if (this.m_dtTable_Emp != null)
            {
                this.m_dtTable_Emp.Dispose();
            }

            this.m_dtTable_Emp = GVar.Db.GetDataTable(strQry, true, false);
            this.dataGrid_Emp.ItemsSource = this.m_dtTable_Emp;
        }

        /// <summary>
        ///---- 일괄 조회----
        /// </summary>
        private void RefreshSheet_Prod()
        {
            // Same query as RefreshSheet_Emp, but the employee filter comes from the rows selected
            // in dataGrid_Charge instead of fbEmployees.
            string strQry = string.Empty;
            string strQryW = string.Empty;
            string empCodeSet = string.Empty;
            // Joins the selected employee codes with " , ", for example "3 , 7", to form the IN
            // list used below.
            foreach (DataRowView rowView in dataGrid_Charge.SelectedItems)
            {
                if (empCodeSet == "")
                {
                    empCodeSet = rowView.Row["code"].ToString();
                }
                else
                {
                    empCodeSet = empCodeSet + " , " + rowView.Row["code"].ToString();
                }
            }

            // With no employee selected, the grid is cleared and the table set to null, so
            // printing in this mode reports that nothing is selected.
            if (empCodeSet == "")
            {
                m_dtTable_Prod = null;
                dataGrid_Prod.ItemsSource = m_dtTable_Prod;
                return;
            }

            // 일자
            strQryW = " 1 = 1";
            // Date, office, customer and category conditions follow the same rules as in
            // RefreshSheet_Emp. A multi-selection text is appended after "s.ccode" as is, and a
            // single code goes through CodeLiteral.
            strQryW += string.Format(System.Globalization.CultureInfo.InvariantCulture, " AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.SelectedDate1, dtpDate.SelectedDate2);

            // 부서
            if (cmbOfficeCategory.SelectedIndex > 0)
                strQryW = strQryW + " AND s.ocode = " + cmbOfficeCategory.SelectedValue;

            // 거래처 검색
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                if (!this.fbCustomers.Code.Equals(string.Empty) && this.fbCustomers.Code != null)
                {
                    strQryW += string.Format(" AND s.ccode = {0}", CodeLiteral(this.fbCustomers.Code));
                }
            }
            else
            {
                strQryW += string.Format(" AND s.ccode {0}", this.fbCustomers.ResultMutiCode);
            }

            // The customer office condition is added only when no customer is chosen at all, as in
            // RefreshSheet_Emp. The IN list then limits customers to those whose c.charge_code is
            // one of the selected employees.
            if (this.fbCustomers.Code == string.Empty)
            {
                if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
                {
                    //부서
                    if (cmbOfficeCategory.SelectedIndex > 0)
                        strQryW = strQryW + " AND c.ocode = " + cmbOfficeCategory.SelectedValue;
                }
            }

            // 분류1
            if (this.cmbCustomerCategory.SelectedIndex > 0)
                strQryW = strQryW + " AND c.cust_cate_code = " + this.cmbCustomerCategory.SelectedValue;

            // 분류2
            if (this.cmbCustomerCategory2.SelectedIndex > 0)
                strQryW = strQryW + " AND c.cust_cate2_code = " + this.cmbCustomerCategory2.SelectedValue;

            // 분류3
            if (this.cmbCustomerCategory3.SelectedIndex > 0)
                strQryW = strQryW + " AND c.cust_cate3_code = " + this.cmbCustomerCategory3.SelectedValue;

            //담당자
            if (empCodeSet != string.Empty)
                strQryW = strQryW + " AND c.charge_code in ( " + empCodeSet + " ) ";

            // Same select, joins and grouping as RefreshSheet_Emp, so both grids have identical
            // columns.
            strQry = "SELECT";
            strQry += " DATE_FORMAT(s.dealdate, '%Y-%m-%d') AS dealdate, s.midx,";
            strQry += " c.code1 AS ccode1,";
            strQry += " c.comp_alias, c.comp_name, e.name AS charge_name,";
            strQry += " s.remarks, m.pname, m.cnt as qty, m.tot_amt";
            strQry += " FROM sale_m AS s";
            strQry += " INNER JOIN customers AS c ON c.code = s.ccode";
            strQry += " INNER JOIN employees AS e ON c.charge_code = e.code";
            strQry += " INNER JOIN";
            strQry += " (SELECT s.midx, GROUP_CONCAT(d.pname SEPARATOR ', ') AS pname, COUNT(*) AS cnt, SUM(d.tot_amt) AS tot_amt";
            strQry += " FROM sale_m AS s";
            strQry += " INNER JOIN sale_d AS d ON s.midx = d.midx";
            strQry += " INNER JOIN customers AS c ON c.code = s.ccode";
            strQry += " INNER JOIN employees AS e ON c.charge_code = e.code";
            strQry += " WHERE";
            strQry += strQryW;
            strQry += " GROUP BY s.midx";
            strQry += " ) AS m ON s.midx = m.midx";
            strQry += " WHERE";
            strQry += strQryW;
            strQry += " ORDER BY s.dealdate, s.midx";

            if (this.m_dtTable_Prod != null)
            {
                this.m_dtTable_Prod.Dispose();
            }

            this.m_dtTable_Prod = GVar.Db.GetDataTable(strQry, true, false);
            this.dataGrid_Prod.ItemsSource = this.m_dtTable_Prod;
        }

        /// <summary>
        ///---- 일괄 조회----
        /// </summary>
        private void RefreshSheet_Charge()
        {
            // Lists every employee by code with no office or date filter. Its selection feeds
            // RefreshSheet_Prod.
            string strQry = string.Empty;
            // 담당자
            strQry = "SELECT a.code, a.name FROM employees AS a";
            strQry += " ORDER BY a.code";

            if (this.m_dtTable_Charge != null)
            {
                this.m_dtTable_Charge.Dispose();
            }

            this.m_dtTable_Charge = GVar.Db.GetDataTable(strQry, true, false);
            this.dataGrid_Charge.ItemsSource = this.m_dtTable_Charge;
        }

        /// <summary>
        /// Turns a code into a canonical integer literal using the invariant culture. Surrounding
        /// spaces and a sign are allowed, so " 42" gives "42" and "-5" gives "-5". Empty or
        /// non-numeric text gives "NULL", and comparing with "= NULL" in SQL matches nothing.
        /// </summary>
        private static string CodeLiteral(string code)
        {
            long value;
            if (long.TryParse(code, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return "NULL";
        }

        /// <summary>
        /// The report type follows the current mode; if neither radio button is checked, nothing
        /// happens.
        /// </summary>
        private void btnPinkingPrint_Click(object sender, RoutedEventArgs e)
        {
            if (rdoEmp.IsChecked == true)
            {
                PinkingPrint_Emp();
            }
            else if (rdoProd.IsChecked == true)
            {
                PinkingPrint_Prod();
            }
        }

        /// <summary>
        /// Validation must pass first; only then is the report built, with the cursor in a wait
        /// state.
        /// </summary>
        private void PinkingPrint_Emp()
        {
            if (!PinkingPrint_Emp_Valid())
                return;

            this.Cursor = Cursors.Wait;
            PinkingPrint_Emp_Mast();
            this.Cursor = Cursors.Arrow;
        }

        private bool PinkingPrint_Emp_Valid()
        {
            // Checks the local print server; with no print queues, a message is shown and printing
            // stops.
            var printers = new System.Printing.PrintServer();
            if (printers.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return false;
            }

            // A null table means no rdoEmp query has run yet. An empty table or no selected rows
            // also stops printing, with the same prompt.
            if (m_dtTable_Emp == null)
            {
                MsgBox.ShowInformation("출력할 피킹리스트를 선택하여 주십시오.");
                return false;
            }

            if (m_dtTable_Emp.Rows.Count == 0)
            {
                MsgBox.ShowInformation("출력할 피킹리스트를 선택하여 주십시오.");
                return false;
            }
            if (this.dataGrid_Emp.SelectedItems.Count == 0)
            {
                MessageBox.Show("출력할 피킹리스트를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Collects the midx values of the selected rows into a comma list with no duplicates. The
        /// Split check skips values already present, so rows with midx 10, 12 and 10 give "10,12".
        /// </summary>
        private void PinkingPrint_Emp_Mast()
        {
            string sIdxs = string.Empty;
            string sLoadS, sLoadE;
            string sTerm = string.Empty;

            foreach (var rowView in this.dataGrid_Emp.SelectedItems)
            {
                DataRow row = ((DataRowView)rowView).Row;

                if (sIdxs == "")
                {
                    sIdxs = row["midx"].ToString();
                }
                else if (!sIdxs.Split(',').Contains(row["midx"].ToString()))
                {
                    sIdxs = sIdxs + "," + row["midx"].ToString();
                }

            }
            if (sIdxs == string.Empty)
            {
                return;
            }

            sLoadE = string.Empty;
            sLoadS = string.Empty;

            // If chkLoad is unchecked, both range strings stay empty. If it is checked, the five
            // start boxes and the five end boxes are each joined into one string.
            if (chkLoad.IsChecked == true)
            {
                // An empty start box adds "0" and an empty end box adds "z". For example, start
                // boxes "A", "", "3", "", "" give "A0300", and end boxes "B", "", "", "", "" give
                // "Bzzzz".
                if (this.txtLoadS_1.Text == "")
                {
                    sLoadS += "0";
                }
                else
                {
                    sLoadS += txtLoadS_1.Text;
                }
                if (this.txtLoadS_2.Text == "")
                {
                    sLoadS += "0";
                }
                else
                {
                    sLoadS += txtLoadS_2.Text;
                }
                if (this.txtLoadS_3.Text == "")
                {
                    sLoadS += "0";
                }
                else
                {
                    sLoadS += txtLoadS_3.Text;
                }
                if (this.txtLoadS_4.Text == "")
                {
                    sLoadS += "0";
                }
                else
                {
                    sLoadS += txtLoadS_4.Text;
                }
                if (this.txtLoadS_5.Text == "")
                {
                    sLoadS += "0";
                }
                else
                {
                    sLoadS += txtLoadS_5.Text;
                }

                if (this.txtLoadE_1.Text == "")
                {
                    sLoadE += "z";
                }
                else
                {
                    sLoadE += txtLoadE_1.Text;
                }
                if (this.txtLoadE_2.Text == "")
                {
                    sLoadE += "z";
                }
                else
                {
                    sLoadE += txtLoadE_2.Text;
                }
                if (this.txtLoadE_3.Text == "")
                {
                    sLoadE += "z";
                }
                else
                {
                    sLoadE += txtLoadE_3.Text;
                }
                if (this.txtLoadE_4.Text == "")
                {
                    sLoadE += "z";
                }
                else
                {
                    sLoadE += txtLoadE_4.Text;
                }
                if (this.txtLoadE_5.Text == "")
                {
                    sLoadE += "z";
                }
                else
                {
                    sLoadE += txtLoadE_5.Text;
                }
            }

            // Header text for the report: the sale date range in the current culture's short date
            // format, then the employee part.
            sTerm = "매출일자 : " + dtpDate.SelectedDate1.ToShortDateString()
                    + " ~ "
                    + dtpDate.SelectedDate2.ToShortDateString();

            // Adds the chosen employee's displayed text; with no employee chosen, a fixed label is
            // added instead.
            if (fbEmployees.Code != string.Empty)
            {
                sTerm = sTerm + ", 담당자 : " + fbEmployees.Text;
            }
            else
            {
                sTerm += ", 담당자 : 전체";
            }

            //--------------------------------------------------------

            XtraReport x = new XtraReport();
            // The report receives the midx list, the two range strings, the office combo's value
            // as text and the header text.
            GarmelinSaleEmpReport rpt = new GarmelinSaleEmpReport(sIdxs, sLoadS, sLoadE, cmbOfficeCategory.SelectedValue.ToString(), sTerm);

            // Continuous page numbering is switched on only while CreateDocument builds the pages,
            // then switched off.
            rpt.PrintingSystem.ContinuousPageNumbering = true;
            rpt.PaperKind = System.Drawing.Printing.PaperKind.A4;
            rpt.CreateDocument();

            rpt.PrintingSystem.ContinuousPageNumbering = false;

            // Shows a maximized modal preview owned by this panel's window. The open, save,
            // document map and send functions are hidden.
            var preWindow = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
            preWindow.Owner = Window.GetWindow(this);

            MjWpfControls.MjXtraReportPreviewModel model = new MjWpfControls.MjXtraReportPreviewModel(rpt, preWindow);
            model.IsOpenButtonVisible = false;
            model.IsSaveButtonVisible = false;
            model.IsDocumentMapVisible = false;
            model.IsSendVisible = false;

            preWindow.Model = model;
            preWindow.WindowState = System.Windows.WindowState.Maximized;
            preWindow.ShowDialog();
        }

        /// <summary>
        /// Same flow as PinkingPrint_Emp, but for the rdoProd grid and report.
        /// </summary>
        private void PinkingPrint_Prod()
        {
            if (!PinkingPrint_Prod_Valid())
                return;

            this.Cursor = Cursors.Wait;
            PinkingPrint_Prod_Mast();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Same checks as PinkingPrint_Emp_Valid, applied to m_dtTable_Prod and dataGrid_Prod.
        /// </summary>
        private bool PinkingPrint_Prod_Valid()
        {
            var printers = new System.Printing.PrintServer();
            if (printers.GetPrintQueues().Count() == 0)
            {
                MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return false;
            }

            if (m_dtTable_Prod == null)
            {
                MsgBox.ShowInformation("출력할 피킹리스트를 선택하여 주십시오.");
                return false;
            }

            if (m_dtTable_Prod.Rows.Count == 0)
            {
                MsgBox.ShowInformation("출력할 피킹리스트를 선택하여 주십시오.");
                return false;
            }
            if (this.dataGrid_Prod.SelectedItems.Count == 0)
            {
                MessageBox.Show("출력할 피킹리스트를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the midx list and range strings the same way as PinkingPrint_Emp_Mast.
        /// </summary>
        private void PinkingPrint_Prod_Mast()
        {
            string sIdxs = string.Empty;
            string sLoadS, sLoadE;
            string sTerm = string.Empty;

            // Selected rows can repeat a midx; each value is added to the list only once.
            foreach (var rowView in this.dataGrid_Prod.SelectedItems)
            {
                DataRow row = ((DataRowView)rowView).Row;

                if (sIdxs == "")
                {
                    sIdxs = row["midx"].ToString();
                }
                else if (!sIdxs.Split(',').Contains(row["midx"].ToString()))
                {
                    sIdxs = sIdxs + "," + row["midx"].ToString();
                }

            }
            if (sIdxs == string.Empty)
            {
                return;
            }

            sLoadE = string.Empty;
            sLoadS = string.Empty;

            // Empty start boxes add "0" and empty end boxes add "z". If chkLoad is unchecked, both
            // strings stay empty.
            if (chkLoad.IsChecked == true)
            {
                if (this.txtLoadS_1.Text == "")
                {
                    sLoadS += "0";
                }
                else
                {
                    sLoadS += txtLoadS_1.Text;
                }
                if (this.txtLoadS_2.Text == "")
                {
                    sLoadS += "0";
                }
                else
                {
                    sLoadS += txtLoadS_2.Text;
                }
                if (this.txtLoadS_3.Text == "")
                {
                    sLoadS += "0";
                }
                else
                {
                    sLoadS += txtLoadS_3.Text;
                }
                if (this.txtLoadS_4.Text == "")
                {
                    sLoadS += "0";
                }
                else
                {
                    sLoadS += txtLoadS_4.Text;
                }
                if (this.txtLoadS_5.Text == "")
                {
                    sLoadS += "0";
                }
                else
                {
                    sLoadS += txtLoadS_5.Text;
                }

                if (this.txtLoadE_1.Text == "")
                {
                    sLoadE += "z";
                }
                else
                {
                    sLoadE += txtLoadE_1.Text;
                }
                if (this.txtLoadE_2.Text == "")
                {
                    sLoadE += "z";
                }
                else
                {
                    sLoadE += txtLoadE_2.Text;
                }
                if (this.txtLoadE_3.Text == "")
                {
                    sLoadE += "z";
                }
                else
                {
                    sLoadE += txtLoadE_3.Text;
                }
                if (this.txtLoadE_4.Text == "")
                {
                    sLoadE += "z";
                }
                else
                {
                    sLoadE += txtLoadE_4.Text;
                }
                if (this.txtLoadE_5.Text == "")
                {
                    sLoadE += "z";
                }
                else
                {
                    sLoadE += txtLoadE_5.Text;
                }
            }

            // Unlike the rdoEmp report, this header has no employee part.
            sTerm = "매출일자 : " + dtpDate.SelectedDate1.ToShortDateString()
                    + " ~ "
                    + dtpDate.SelectedDate2.ToShortDateString();

            //--------------------------------------------------------

            XtraReport x = new XtraReport();
            // Same arguments as the rdoEmp report, passed to GarmelinSaleProdReport.
            GarmelinSaleProdReport rpt = new GarmelinSaleProdReport(sIdxs, sLoadS, sLoadE, cmbOfficeCategory.SelectedValue.ToString(), sTerm);

            rpt.PrintingSystem.ContinuousPageNumbering = true;
            rpt.PaperKind = System.Drawing.Printing.PaperKind.A4;
            rpt.CreateDocument();

            rpt.PrintingSystem.ContinuousPageNumbering = false;

            var preWindow = new DevExpress.Xpf.Printing.DocumentPreviewWindow();
            preWindow.Owner = Window.GetWindow(this);

            MjWpfControls.MjXtraReportPreviewModel model = new MjWpfControls.MjXtraReportPreviewModel(rpt, preWindow);
            model.IsOpenButtonVisible = false;
            model.IsSaveButtonVisible = false;
            model.IsDocumentMapVisible = false;
            model.IsSendVisible = false;

            preWindow.Model = model;
            preWindow.WindowState = System.Windows.WindowState.Maximized;
            preWindow.ShowDialog();
        }
        #region - Events  -------------------------------------------------------------------
        /// <summary>
        /// The order matters: SetRdoValue stores the mode that Set_Form reads, and only then is the
        /// query run for the new mode.
        /// </summary>
        private void rdoEmp_Click(object sender, RoutedEventArgs e)
        {
            SetRdoValue();
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Same sequence as rdoEmp_Click: store the mode, redo the layout, query.
        /// </summary>
        private void rdoProd_Click(object sender, RoutedEventArgs e)
        {
            SetRdoValue();
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// If neither radio button is checked, the stored mode is left unchanged.
        /// </summary>
        private void SetRdoValue()
        {
            if (this.rdoEmp.IsChecked == true)
            {
                this.m_cfgForm.SetValue("rdoType", "0");
            }
            else if (this.rdoProd.IsChecked == true)
            {
                this.m_cfgForm.SetValue("rdoType", "1");
            }
        }

        /// <summary>
        /// Mode "0" gives row rdf_1 all the height, collapses rdf_2 to 0, uses the SALE background
        /// and shows dck_Emp. Any other mode does the reverse, with the BUY background and dck_Emp
        /// collapsed.
        /// </summary>
        private void Set_Form()
        {
            bool bResult = true;

            if (this.m_cfgForm.GetValue("rdoType", "0") == "0")
            {
                bResult = true;
            }
            else
            {
                bResult = false;
            }

            GridLengthConverter lengthConverter = new GridLengthConverter();
            if (bResult == true)
            {
                this.rdf_1.Height = (GridLength)lengthConverter.ConvertFromString("1*");
                this.rdf_2.Height = (GridLength)lengthConverter.ConvertFromString("0");

                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
                dck_Emp.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.rdf_1.Height = (GridLength)lengthConverter.ConvertFromString("0");
                this.rdf_2.Height = (GridLength)lengthConverter.ConvertFromString("1*");
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
                dck_Emp.Visibility = System.Windows.Visibility.Collapsed; 
            }

        }

        #endregion

        /// <summary>
        /// A change with no removed item, such as the first selection while the combo is filled, is
        /// ignored and runs no query.
        /// </summary>
        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Only a positive office updates the shared customer parameters, so choosing 0 keeps
            // the previous Ocode. The employee parameters are rebuilt and always get the new code.
            if (int.Parse(this.cmbOfficeCategory.SelectedValue.ToString()) > 0)
            {
                this.m_parm.Ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());
            }
            this.fbCustomers.Parms = this.m_parm;

            //담당자 찾기
            this.m_parm_emp = new EmployeesFindWindow.Params("");
            this.m_parm_emp.Ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());
            this.fbEmployees.Parms = this.m_parm_emp;

            // A real office change reruns the query for the current mode.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Expanding and collapsing both store the current IsExpanded, which Window_Loaded reads
        /// back.
        /// </summary>
        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("expander1", this.expander1.IsExpanded.ToString());
        }

        /// <summary>
        /// Runs the query only after the customer finder reports success.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            if (!succ)
            {
                return;
            }

            J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
        }

        /// <summary>
        /// Stores the chosen category value. When the value is null, the stored value is written
        /// back unchanged, with "-1" if none was stored.
        /// </summary>
        private void cmbCustomerCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // 지난번에 검색조건으로 사용했던 '거래처분류'리스트를 저장한다.
            if (this.cmbCustomerCategory.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("분류변경", this.cmbCustomerCategory.SelectedValue.ToString());
            }
            else
            {
                this.m_cfgForm.SetValue("분류변경", this.m_cfgForm.GetValue("분류변경", "-1"));
            }

            J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
        }

        /// <summary>
        /// Same handling as the first category combo, stored under its own key.
        /// </summary>
        private void cmbCustomerCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // 지난번에 검색조건으로 사용했던 '거래처분류'리스트를 저장한다.
            if (this.cmbCustomerCategory2.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("분류변경2", this.cmbCustomerCategory2.SelectedValue.ToString());
            }
            else
            {
                this.m_cfgForm.SetValue("분류변경2", this.m_cfgForm.GetValue("분류변경2", "-1"));
            }

            J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
        }

        /// <summary>
        /// Same handling as the first category combo, stored under its own key.
        /// </summary>
        private void cmbCustomerCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // 지난번에 검색조건으로 사용했던 '거래처분류'리스트를 저장한다.
            if (this.cmbCustomerCategory3.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("분류변경3", this.cmbCustomerCategory3.SelectedValue.ToString());
            }
            else
            {
                this.m_cfgForm.SetValue("분류변경3", this.m_cfgForm.GetValue("분류변경3", "-1"));
            }

            J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
        }

        /// <summary>
        /// Any change in the employee selection refreshes dataGrid_Prod at once, whatever mode is
        /// active.
        /// </summary>
        private void dataGrid_Charge_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            RefreshSheet_Prod();
        }

        /// <summary>
        /// Stored as "True" or "False", the form Window_Loaded compares against.
        /// </summary>
        private void chkLoad_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("chkLoad", this.chkLoad.IsChecked.ToString());
        }

        /// <summary>
        /// Runs the query only after the employee finder reports success.
        /// </summary>
        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            if (!succ)
            {
                return;
            }
            J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
        }
    }
}
