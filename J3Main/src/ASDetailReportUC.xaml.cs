/*
 * Shows a filterable, printable grid of A/S detail rows joined to their master record, customer
 * and product, and opens the master editor on double-click. Loading restores form and grid config,
 * fills the combo boxes and search box, styles the grid, and builds customer and employee finder
 * parameters scoped to the selected office. RefreshSheet builds one SQL string from every filter
 * control and rebinds the grid, and most filter changes, finder results and search-box queries
 * call it again. The office selection is shared state: changing it rebuilds both finder parameter
 * objects and clears their picks before requerying. Closing saves the config and the grid layout.
 */
using MjLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// ASDetailReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ASDetailReportUC : J3Main.MdiChildCommon
    {
        /// <summary>
        /// Passed to the customer finder as its BizMode; this code never assigns it after
        /// initialisation.
        /// </summary>
        private BizMode m_bizMode = BizMode.SALE;

        /// <summary>
        /// Form-level config used by LoadedCommon, the search box and ClosingCommon; its ID also
        /// keys the grid config.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Finder parameter objects. They are recreated rather than edited whenever the office
        /// changes, so each one carries the office that was current when it was built.
        /// </summary>
        CustomersFindWindow.Params m_parm_cust;
        EmployeesFindWindow.Params m_parm_emp;
        /// <summary>
        /// Result table currently bound to the grid; RefreshSheet disposes it and replaces it on
        /// every query.
        /// </summary>
        DataTable m_dtTable;

        // 생성자  ----------------------------------------------------
        public ASDetailReportUC()
        {
            InitializeComponent();

            // 성능
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Must follow the form config lookup, because the grid config is keyed by the form
            // config's ID.
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
        }

        /// <summary>
        /// If LoadedCommon fails, the window closes before any control is filled. InitControls must
        /// run before InitCustParms and InitEmpParms, because those read cmbOffice.SelectedValue,
        /// which the office fill sets.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // 공통
            if (this.LoadedCommon(this.m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            InitControls();
            InitSpread();
            InitCustParms();
            InitEmpParms();
        }

        private void InitControls()
        {
            // 사업소 
            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                // The second argument is 1 or 0 depending on the AddonOfficesDirector setting.
                // Both branches add an ALL top item and preselect the logged-in user's office.
                J3Main.Modules.FillComboBoxUtil.Fill(this.cmbOffice,
                    J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 1, ""),
                    J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                J3Main.Modules.FillComboBoxUtil.Fill(this.cmbOffice,
                    J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""),
                    J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }

            // Order matters: non-admins are locked out first, then the authority flag can
            // re-enable the combo, so the flag wins over the admin check.
            if (GVar.LoginUser.IsAdmin == false)
            {
                // 관리자가 아니면 사업소 선택 비활성화
                this.cmbOffice.IsEnabled = false;
            }

            // 설정에 사업소 선택이 활성화되어 있으면 사업소 선택 활성화
            if (GVar.Auth.IsEnabledOfficeComboBox == true)
            {
                this.cmbOffice.IsEnabled = true;
            }

            //날짜 구분
            List<KeyValuePair<int, string>> dates = new List<KeyValuePair<int, string>>();
            // Key 0 makes RefreshSheet filter on m.dealdate, and key 1 makes it filter on
            // m.plandate.
            dates.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str01475));
            dates.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str01474));

            this.cmbDateType.ItemsSource = dates;
            this.cmbDateType.DisplayMemberPath = "Value";
            this.cmbDateType.SelectedValuePath = "Key";
            this.cmbDateType.SelectedValue = 0;

            // 검색
            ArrayList kindAryList = new ArrayList();

            // The first argument is a column with the d. or m. alias from RefreshSheet's FROM
            // clause. GetSQL output is pasted into that query, so the aliases must stay in step.
            kindAryList.Add(new J3Main.UserControls.SearchManageBox.SearchItem("d.cname", J3Main.Properties.Resources.Str01462, false));
            kindAryList.Add(new J3Main.UserControls.SearchManageBox.SearchItem("d.ctel", J3Main.Properties.Resources.Str01459, false));
            kindAryList.Add(new J3Main.UserControls.SearchManageBox.SearchItem("d.remarks", J3Main.Properties.Resources.Str00126, false));
            kindAryList.Add(new J3Main.UserControls.SearchManageBox.SearchItem("d.asmemo", J3Main.Properties.Resources.Str01460, false));
            kindAryList.Add(new J3Main.UserControls.SearchManageBox.SearchItem("m.remarks", J3Main.Properties.Resources.Str00482, false));    

            this.searchManageBox.Setting(kindAryList, 0, this.m_cfgForm);

            //A/S 상태
            List<KeyValuePair<int, string>> asstatType = new List<KeyValuePair<int, string>>();
            // RefreshSheet maps these keys as follows: 0 adds no status filter, 1 adds d.asstat =
            // 1, and 2 adds d.asstat = 0.
            asstatType.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00428));
            asstatType.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str01485));
            asstatType.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str14219));

            this.cmbAsstatType.ItemsSource = asstatType;
            this.cmbAsstatType.DisplayMemberPath = "Value";
            this.cmbAsstatType.SelectedValuePath = "Key";
            this.cmbAsstatType.SelectedValue = 0;

            // 보조 컬럼ComboBox
            this.cmbColCharger.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataCreator.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColInputType.ItemsSource = GMod.GetCodeDictionary(7);

            // 상품 검색창 설정
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params prdparm = new ProductDalvazoFindWindow.Params("");

                prdparm.IsAllowMultiSelect = true;      // 다중선택
                prdparm.IsMultiQtyView = false;			// 수량보기 컬럼
                this.fbProduct.Parms = prdparm;
            }

            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params prdparm = new ProductFindWindow.Params("");

                prdparm.IsAllowMultiSelect = true;      // 다중선택
                prdparm.IsMultiQtyView = false;			// 수량보기 컬럼
                this.fbProduct.Parms = prdparm;
            }
            else
            {
                ProductInformalFindWindow.Params prdparm = new ProductInformalFindWindow.Params("");

                prdparm.IsAllowMultiSelect = true;      // 다중선택
                prdparm.IsMultiQtyView = false;			// 수량보기 컬럼
                this.fbProduct.Parms = prdparm;
            }          
        }

        /// <summary>
        /// Formats the cost column with OptAmtDecNum decimals and sums it in the total footer.
        /// </summary>
        private void InitSpread()
        {
            // 스타일            
            this.dataGrid.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);

            // 숫자
            this.dataGrid.SetColumnTypeNumber("cost", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            // 총계 설정
            this.dataGrid.AddTotalSummary("cost", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);

        }

        /// <summary>
        /// Scopes the customer finder to the currently selected office value, whatever that value
        /// is, with multi-select on.
        /// </summary>
        private void InitCustParms()
        {
            this.m_parm_cust = new CustomersFindWindow.Params("");
            this.m_parm_cust.Ocode = GMod.ConvertToInt(this.cmbOffice.SelectedValue);
            this.m_parm_cust.BizMode = m_bizMode;
            this.m_parm_cust.IsAllowMultiSelect = true;     // 다중선택
            this.fbCustomers.Parms = this.m_parm_cust;
        }

        private void InitEmpParms()
        {
            this.m_parm_emp = new EmployeesFindWindow.Params("");
            // Scopes the employee finder to the selected office the same way; no multi-select flag
            // is set here.
            this.m_parm_emp.Ocode = GMod.ConvertToInt(this.cmbOffice.SelectedValue);
            this.fbEmployees.Parms = this.m_parm_emp;
        }

        /// <summary>
        /// Runs the view/use authority check once the window has rendered, and closes it when the
        /// check fails.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // 공통
            if (GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Saves the form config first, then the grid layout.
        /// </summary>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // 공통
            this.ClosingCommon(this.m_cfgForm);

            // 기능성
            this.dataGrid.MjSaveLayout();
        }


        //UC내 단축키 추가
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts fire only with no modifier keys held. Each one routes through PerformClick
            // on the matching button, so the button's own handler does the work. F6 does nothing
            // and leaves the key unhandled.
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F6:
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(this.btnPrint);
                        e.Handled = true;
                    }
                    break;


                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        /// <summary>
        /// Builds the whole query as text from the current control values, then replaces the grid's
        /// data source.
        /// </summary>
        private void RefreshSheet()
        {
            string commText = string.Empty;

            // 검색
            commText += "SELECT m.midx, m.dealdate, m.plandate, m.ccode, m.ocode, m.charge_code, m.remarks AS remarks_m";
            commText += ", d.seq, d.pcode, d.pname, d.pnorm, d.asmemo, d.cost, d.cname, d.ctel, d.remarks AS remarks_d, d.asstat, d.input_type, d.data_created, d.data_creator, d.data_updated, d.data_updater";
            commText += ", c.code1 AS ccode1, c.comp_name, c.comp_alias";
            commText += ", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1";

            // All joins are inner joins, so a detail row whose master, customer or product row is
            // missing is left out.
            commText += " FROM (((aslist_m AS m";
            commText += " INNER JOIN customers AS c ON m.ccode = c.code)";
            commText += " INNER JOIN aslist_d AS d ON m.midx = d.midx)";
            commText += " INNER JOIN product_m AS p ON d.pcode = p.code)";
            // 1=1 lets every later filter begin with AND, whether or not an earlier filter was
            // added.
            commText += " WHERE 1=1";

            // An office value of -1 means no office filter; any other value restricts m.ocode.
            if (GMod.ConvertToInt(this.cmbOffice.SelectedValue) != -1)
            {
                commText += string.Format(" AND m.ocode = {0}", GMod.ConvertToInt(this.cmbOffice.SelectedValue));
            }

            // The date-type key picks the column that the BETWEEN range applies to.
            if (GMod.ConvertToInt(this.cmbDateType.SelectedValue) == 0)
            {
                commText += " AND m.dealdate BETWEEN";
            }
            else
            {
                commText += " AND m.plandate BETWEEN";
            }

            // Single quotes are doubled, so a'b becomes 'a''b'. A null bound becomes an empty
            // string, which gives BETWEEN '' AND ''.
            commText += " '" + (this.dtpDate.Text1 ?? string.Empty).Replace("'", "''") + "' AND '" + (this.dtpDate.Text2 ?? string.Empty).Replace("'", "''") + "'";

            // A multi-select result takes precedence over the single code. It is appended right
            // after the column name, so it must supply its own operator and values. A single code
            // is passed through ConvertToInt before it is appended.
            if (string.IsNullOrEmpty(this.fbCustomers.ResultMutiCode))
            {
                if (!string.IsNullOrEmpty(this.fbCustomers.Code))
                {
                    commText += " AND m.ccode = " + GMod.ConvertToInt(this.fbCustomers.Code);
                }
            }
            else
            {
                commText += " AND m.ccode " + this.fbCustomers.ResultMutiCode;
            }

            // Same rule for products: a multi-select result wins, otherwise a single code is
            // compared with d.pcode.
            if (string.IsNullOrEmpty(this.fbProduct.ResultMutiCode))
            {
                if (!string.IsNullOrEmpty(this.fbProduct.Code))
                {
                    commText += " AND d.pcode = " + GMod.ConvertToInt(this.fbProduct.Code);
                }
            }
            else
            {
                commText += " AND d.pcode " + this.fbProduct.ResultMutiCode;
            }

            // Same rule for the employee in charge, which is compared with m.charge_code.
            if (string.IsNullOrEmpty(this.fbEmployees.ResultMutiCode))
            {
                if (!string.IsNullOrEmpty(this.fbEmployees.Code))
                {
                    commText += " AND m.charge_code = " + GMod.ConvertToInt(this.fbEmployees.Code);
                }
            }
            else
            {
                commText += " AND m.charge_code " + this.fbEmployees.ResultMutiCode;
            }

            // 검색어
            if (!this.searchManageBox.IsEmpty())
            {
                // The search-box condition is wrapped in parentheses so any OR inside it cannot
                // escape the surrounding ANDs.
                commText += " AND (" + searchManageBox.GetSQL() + ")";
            }

            if (GMod.ConvertToInt(this.cmbAsstatType.SelectedValue) == 1)
            {
                commText += " AND d.asstat = 1";
            }
            else if (GMod.ConvertToInt(this.cmbAsstatType.SelectedValue) == 2)
            {
                commText += " AND d.asstat = 0";
            }

            // Disposes the previous table before the new one takes its place in the field and the
            // grid.
            if (this.m_dtTable != null)
            {
                this.m_dtTable.Dispose();
            }
            this.m_dtTable = null;
            this.m_dtTable = GVar.Db.GetDataTable(commText, true);
            this.dataGrid.ItemsSource = this.m_dtTable;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Stops with a message when the print authority is missing. Otherwise it prints the grid
        /// in landscape, with the date type and the range shown in the header.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 인쇄 권한 확인
            if (GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false) == false)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            // 인쇄
            MjWpfControls.MjDataGridPrintContent printContent = new MjWpfControls.MjDataGridPrintContent();
            printContent.Header.Title = this.Title;

            printContent.Header.RightText = this.cmbDateType.Text + " : " + this.dtpDate.Text1 + " ~ " + this.dtpDate.Text2;
            printContent.IsLandscape = true;

            this.dataGrid.PrintDialog(printContent, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as it is currently shown, using the fixed option flags passed here.
            GMod.ExportToExcel(dataGrid, false, "", false, false, false, true);
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection made during loading has no removed item, so this guard stops a query
            // at startup. Only a change away from an earlier selection gets through.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Rebuilds the finder parameters for the new office and clears the current picks, so a
            // customer or employee chosen under the old office is not used. The product finder is
            // not reset.
            InitCustParms();
            this.fbCustomers.SetTextCode(string.Empty, string.Empty);

            InitEmpParms();
            this.fbEmployees.SetTextCode(string.Empty, string.Empty);

            RefreshSheet();
        }

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same startup guard as the office combo: only a real change requeries.
            if (e.RemovedItems.Count == 0)
                return;

            RefreshSheet();
        }

        /// <summary>
        /// Requeries after every search, whether or not it succeeded.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            RefreshSheet();
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            RefreshSheet();
        }

        /// <summary>
        /// Re-reads the PC settings on each focus, so a settings change swaps the finder type
        /// without reopening the window. Params are recognised by their ToString text in
        /// Outer+Params form. They are replaced only when they are one of the two types the
        /// settings did not choose, so matching params are kept.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // 상품 검색창 변경
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                    fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {

                    ProductDalvazoFindWindow.Params prdparm = new ProductDalvazoFindWindow.Params("");

                    prdparm.IsAllowMultiSelect = true;      // 다중선택
                    prdparm.IsMultiQtyView = false;			// 수량보기 컬럼
                    this.fbProduct.Parms = prdparm;
                }
            }

            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" ||
                        fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductFindWindow.Params prdparm = new ProductFindWindow.Params("");

                    prdparm.IsAllowMultiSelect = true;      // 다중선택
                    prdparm.IsMultiQtyView = false;			// 수량보기 컬럼

                    this.fbProduct.Parms = prdparm;
                }
            }
            else
            {

                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" ||
                        fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    ProductInformalFindWindow.Params prdparm = new ProductInformalFindWindow.Params("");

                    prdparm.IsAllowMultiSelect = true;      // 다중선택
                    prdparm.IsMultiQtyView = false;			// 수량보기 컬럼
                    this.fbProduct.Parms = prdparm;
                }
            }
        }

        /// <summary>
        /// Requeries after every employee search, whether or not it succeeded.
        /// </summary>
        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            RefreshSheet();
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // Requeries when the search box raises its Query event.
            RefreshSheet();
        }

        private void cmbAsstatType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same startup guard: only a change away from an earlier status selection requeries.
            if (e.RemovedItems.Count == 0)
                return;

            RefreshSheet();
        }

        private void TableView_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Reacts only to the left button, and reads the focused row rather than the row under
            // the mouse.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;
            
            DataRowView row = this.dataGrid.GetRow(this.dataGrid.View.FocusedRowHandle) as DataRowView;
            if (row == null) return;

            // Rows from an office other than the logged-in user's office are not opened; a message
            // is shown instead.
            if (GMod.ConvertToInt(row["ocode"]) != GVar.LoginUser.OfficeCode)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04262);
                return;
            }

            int midx = GMod.ConvertToInt(row["midx"]);
            // A new editor is built for the row's master index and handed to the main window.
            MdiChildCommon MdiChild = new ASListSaveUC(midx);

            MdiChildCommon mdiChildReturn = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(MdiChild);

            // When MdiChildShow returns a child other than the one passed in, that existing editor
            // is reused; it is cast to ASListSaveUC and told to reload this master index.
            if (mdiChildReturn != null && mdiChildReturn != MdiChild)
            {
                ((ASListSaveUC)mdiChildReturn).RefreshDataTable(midx);
                return;
            }
        }
    }
}
