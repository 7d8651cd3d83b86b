/*
 * Lists sale detail lines joined with their sale header, customer, product and category rows, and
 * applies one per-unit discount to the lines ticked in the grid. The constructor creates the
 * configs, the header and detail table objects and the search-setup window. Loaded runs
 * InitControls, which fills the filter controls. ContentRendered then closes the panel for users
 * without permission or admin rights. The query button rebuilds m_dtTable through RefreshSheet,
 * and the batch button runs SaleDcApply over the selected rows. SaleDcApply edits those rows in
 * place, saves each one and collects failures and notices in m_dtTable_Err for a closing dialog.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
namespace J3Main
{
    /// <summary>
    /// SaleDcBatchManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class SaleDcBatchManageUC : MdiChildCommon
    {
        /// <summary>
        /// Used only at the end of the batch loop, to clear the header's receipt flag with
        /// UpdateField.
        /// </summary>
        DbObject.SaleMstTable m_dbMst = null;
        /// <summary>
        /// Saves each discounted line in SaleDcApply through UpdateRow, tagged with the
        /// sale-discount batch input path.
        /// </summary>
        DbObject.SaleDetTable m_dbDet = null;
        DataTable m_dtTableMst = null;
        /// <summary>
        /// Holds the result of the last query and is the grid's item source, so SaleDcApply's edits
        /// to its rows show up in the grid at once.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Null until InitControls copies the empty error schema into it. It is cleared at the
        /// start of every batch run and holds midx/msg rows for both failures and notices.
        /// </summary>
        DataTable m_dtTable_Err = null;
        /// <summary>
        /// Fixed to SALE here. It is passed to both table objects, the customer finder, the price
        /// functions, the authority check and the panel background.
        /// </summary>
        private BizMode m_BizMode;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        ProjectFindWindow.Params m_parm = null;
        CustomersFindWindow.Params m_CustParams = null;
        DataTable m_prodFindedTable = null;
        public SaleDcBatchManageUC()
        {
            this.InitializeComponent();
            m_BizMode = BizMode.SALE;
            // The form config is keyed by the class name. The grid config is then keyed by the
            // form config's ID, so the grid layout is stored per form.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_dbMst = new J3Main.DbObject.SaleMstTable(GVar.Db, m_BizMode);
            m_dbDet = new J3Main.DbObject.SaleDetTable(GVar.Db, m_BizMode);
            m_dtTable_Err = null;
            // The search-setup window keeps its own config under the form ID plus a suffix, so its
            // recent settings are saved apart from the form's.
            m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        /// <summary>
        /// Assigned in the constructor above and closed in the Closing handler.
        /// </summary>
        FindSetupWindow m_FindSetupWindow;

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step or control setup fails, the panel closes before any filters
            // are filled.
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The search-setup window is a separate window created in the constructor, so it is
            // closed here together with the panel before the form config is saved.
            m_FindSetupWindow.Close();
            this.ClosingCommon(m_cfgForm);
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //  ----- F5 검색. F7 인쇄. F8 엑셀. -----
            switch (e.Key)
            {
                case Key.F5:
                    // Only the bare F key counts. With Ctrl, Shift or Alt held the key is ignored,
                    // and other handlers can still see it.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(this.btnQuery);
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(this.btnPrint);
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
                    ControlsUtil.PerformClick(this.btnExcel);
                    break;
            }
        }

        #region [버튼 클릭 관련]

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing is blocked unless the user holds the print authority, and a resource
            // message is shown instead.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printer = new MjDataGridPrintContent();
            printer.Header.Title = this.Title;
            printer.Header.LeftText = GVar.LoginUser.OfficeName;
            // The header lists the query period and, when a customer code is set, the customer
            // name. The closing " )" is always appended, whether or not a customer was added.
            printer.Header.CenterText = Properties.Resources.Str04545 + " " + this.dtpDate.SelectedDate1.ToShortDateString() + " ~ " + this.dtpDate.SelectedDate2.ToShortDateString();
            if (this.fbCustomers.Code != string.Empty)
            {
                printer.Header.CenterText += Properties.Resources.Str05450 + " " + this.fbCustomers.Text;
            }
            printer.Header.CenterText += " )";
            printer.IsLandscape = true;

            // The grid is printed in landscape with the header built above.
            this.dataGrid1.PrintDialog(printer, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as it is currently shown.
            GMod.ExportToExcel(this.dataGrid1, false);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The options window works on the same m_cfgForm object, so any settings it changes
            // are the ones this panel reads and saves.
            OrderDailyOptionWindow win = new OrderDailyOptionWindow(m_cfgForm, false);
            win.Owner = Window.GetWindow(this);
            win.ShowDialog();
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            ControlsUtil.PerformClick(this.btnQuery);
        }
        #endregion

        #region [초기화 관련]
        private bool InitControls()
        {
            // Restores the form's saved state. A false result stops setup and makes the Loaded
            // handler close the panel.
            if (!this.LoadedCommon(m_cfgForm))
            {
                return false;
            }

            // The grid style and number formats are set before any data can be bound.
            this.InitSpread();

            // The office combo gets an ALL item at index 0 and preselects the login office.
            // RefreshSheet treats index 0 as "no office filter".
            FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""),
                FillComboBoxUtil.TopItemType.ALL,
                GVar.LoginUser.OfficeCode);

            // Non-admin users cannot change the office, so their queries stay on the login office
            // unless they chose ALL before the combo was locked.
            if (!GVar.LoginUser.IsAdmin)
            {
                this.cmbOffice.IsEnabled = false;
            }
            #region 상품분류 콤보박스 채우기

            FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1),
                FillComboBoxUtil.TopItemType.ALL,
                null);

            // Both product-group combos restore the last choice saved in the form config and fall
            // back to "-1" when nothing is saved.
            FillComboBoxUtil.Fill(this.cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"),
                Properties.Resources.Str02258,
                m_cfgForm.GetValue("매출전표할인일괄등록수정_상품그룹1", "-1"));

            FillComboBoxUtil.Fill(this.cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"),
                Properties.Resources.Str02259,
                m_cfgForm.GetValue("매출전표할인일괄등록수정_상품그룹2", "-1"));
            #endregion


            // Storehouses are loaded for the login user's office, not for the office chosen in the
            // combo, and the user's own storehouse is preselected.
            FillComboBoxUtil.Fill(this.cmbStoreHouses,
                J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode, ""),
                FillComboBoxUtil.TopItemType.ALL,
                GVar.LoginUser.StoreHouseCode);

            // 오늘 날짜 셋팅
            this.dtpDate.ToDay();
            // The start date is then overwritten with yesterday, so the default range begins one
            // day back.
            this.dtpDate.SelectedDate1 = DateTime.Now.AddDays(-1);

            // 코드 세팅
            this.m_CustParams = new CustomersFindWindow.Params("");
            // The customer finder is scoped to the login office and to SALE. It allows several
            // customers to be picked, which fills ResultMutiCode, read by RefreshSheet.
            m_CustParams.Ocode = GVar.LoginUser.OfficeCode;
            m_CustParams.IsAllowMultiSelect = true;
            m_CustParams.BizMode = this.m_BizMode;
            this.fbCustomers.Parms = this.m_CustParams;

            // Two PC config flags decide which of three product finders is used, and all three get
            // the same multi-select setup. bool.Parse throws if a stored value is anything other
            // than "True" or "False" (case-insensitive). fbProduct_GotFocus checks these flags
            // again.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params Pparams = new ProductDalvazoFindWindow.Params("");
                Pparams.IsAllowMultiSelect = true;
                Pparams.IsMultiQtyView = false;
                this.fbProduct.Parms = Pparams;
            }
            else
            {
                if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    ProductFindWindow.Params Pparams = new ProductFindWindow.Params("");
                    Pparams.IsAllowMultiSelect = true;
                    Pparams.IsMultiQtyView = false;
                    this.fbProduct.Parms = Pparams;
                }
                else
                {
                    ProductInformalFindWindow.Params Pparams = new ProductInformalFindWindow.Params("");
                    Pparams.IsAllowMultiSelect = true;
                    Pparams.IsMultiQtyView = false;
                    this.fbProduct.Parms = Pparams;
                }
            }
            FillComboBoxUtil.Fill(this.cmbCustomerCategory, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category"),
                FillComboBoxUtil.TopItemType.ALL,
                null);
            FillComboBoxUtil.Fill(this.cmbCustomerCategory2, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category2"),
                FillComboBoxUtil.TopItemType.ALL,
                null);
            FillComboBoxUtil.Fill(this.cmbCustomerCategory3, J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category3"),
                FillComboBoxUtil.TopItemType.ALL,
                null);
            #region [입력항목 설정]설정
            // Registers product name and spec as LIKE search fields, then reloads the user's last
            // search-setup choices.
            m_FindSetupWindow.AddA("d.pname", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("d.pnorm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);

            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = Owner;
            #endregion
            // The error table gets its own copy of the empty schema, so clearing it and adding
            // rows later never touch the shared template. SaleDcApply depends on this line having
            // run.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
            return true;
        }

        private void InitSpread()
        {
            // CHECKLIST style lets rows be ticked, and SaleDcApply processes exactly the grid's
            // SelectedItems. The COUNT summary counts rows.
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.CHECKLIST,
                MjDataGrid.CustomSummaryType.COUNT);

            // Decimal places come from the DB config: quantities use the quantity setting, and all
            // money columns, including the computed dc_unit, use the price setting.
            this.dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false);
            this.dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false);
            this.dataGrid1.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptPriceDecNum, false);
            this.dataGrid1.SetColumnTypeNumber("vat", GVar.ConfigDB.OptPriceDecNum, false);
            this.dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptPriceDecNum, false);
            this.dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptPriceDecNum, false);
            this.dataGrid1.SetColumnTypeNumber("dc_unit", GVar.ConfigDB.OptPriceDecNum, false);
            // The panel background is chosen by business mode.
            ControlsUtil.SetDocumentPanelBackground(this.backPanel, m_BizMode);
        }
        #endregion

        #region [RefreshSheet] 시트 내용 새로고침

        private void RefreshSheet()
        {
            string strSQL = string.Empty;

            // m.* and d.* put header and detail columns in the same row. Each grid row therefore
            // carries midx, dealdate, ccode, taxno and receipt_yn, which SaleDcApply and UpdateRow
            // read. Because every join is INNER, a line appears only if its customer, product and
            // all six category rows exist.
            strSQL = " SELECT m.*, d.*,";
            strSQL += " c.comp_name, c.comp_alias, c.comp_sn, c.vattype";
            strSQL += ", p.tax_yn, p.code1, p.code2, p.maker_name, pc.name AS prod_cate_name1, pc2.name AS prod_cate_name2, pc3.name AS prod_cate_name3";
            strSQL += ", cc.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name";
            strSQL += " FROM sale_m AS m";
            strSQL += " INNER JOIN sale_d AS d ON m.midx=d.midx";
            strSQL += " INNER JOIN customers AS c ON m.ccode=c.code";
            strSQL += " INNER JOIN product_m AS p ON d.pcode=p.code";
            strSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            strSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            strSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            strSQL += " INNER JOIN customer_category AS cc ON (c.cust_cate_code = cc.code)";
            strSQL += " INNER JOIN customer_category2 AS cc2 ON (c.cust_cate2_code = cc2.code)";
            strSQL += " INNER JOIN customer_category3 AS cc3 ON (c.cust_cate3_code = cc3.code)";
            // The date bounds are the picker's text values placed between quotes, and both ends
            // are inclusive.
            strSQL += string.Format(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);

            // Index 0 is the ALL item, so every combo filter below is added only for index 1 and
            // above.
            if (cmbOffice.SelectedIndex > 0)
            {
                strSQL += string.Format(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            }

            if (cmbStoreHouses.SelectedIndex > 0)
            {
                strSQL += " AND d.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            }
            // With no multi-selection, a numeric code above 0 filters by exact customer code, and
            // otherwise non-empty text filters by name. Single quotes in the name are doubled, and
            // no wildcard is added, so the name must match in full unless the user types %.
            // int.Parse throws if Code is not numeric.
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                if (this.fbCustomers.Code != string.Empty && int.Parse(fbCustomers.Code) > 0)
                {
                    strSQL += " AND c.code = " + fbCustomers.Code;
                }
                else if (this.fbCustomers.Text != string.Empty)
                {
                    strSQL += " AND c.comp_name LIKE '" + fbCustomers.Text?.Replace("'", "''") + "'";
                }
            }
            else
            {
                // The multi-code text follows "c.code" directly, so it must start with its own
                // comparison for the SQL to be valid.
                strSQL += string.Format(" AND c.code  {0}", this.fbCustomers.ResultMutiCode);
            }

            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                strSQL += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                strSQL += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                strSQL += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
            }

            // Product filtering follows the same rules as the customer filter, using d.pcode and
            // d.pname.
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    strSQL += " AND d.pcode = " + this.fbProduct.Code;
                }
                else if (this.fbProduct.Text != string.Empty)
                {
                    strSQL += " AND d.pname LIKE '" + this.fbProduct.Text?.Replace("'", "''") + "'";
                }
            }
            else
            {
                strSQL += string.Format(" AND d.pcode  {0}", this.fbProduct.ResultMutiCode);
            }

            if (cmbProductCategory.SelectedIndex > 0)
            {
                // The product category is a prefix match on code2, so the chosen category also
                // matches every code that starts with it.
                strSQL += " AND pc.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString() + "%'";
            }
            
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                strSQL += " AND pc2.code = " + this.cmbProductGroup1.SelectedValue?.ToString();
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                strSQL += "  AND pc3.code = " + this.cmbProductGroup2.SelectedValue?.ToString();
            }

            // Lines with product code 1 are always excluded. Requiring qty > 0 also keeps the
            // unbound dc/qty column from dividing by zero.
            strSQL += " AND d.pcode <> 1";
            strSQL += " AND d.qty > 0";
            // Rows are grouped by office, date, customer and sale, then by line order within each
            // sale.
            strSQL += " ORDER BY m.ocode, m.dealdate, c.comp_name, m.midx, d.seq";

            m_dtTable = GVar.Db.GetDataTable(strSQL, true, false);

            // The grid is unbound first, so a failed or empty query leaves the grid blank instead
            // of showing stale rows that could then be batch-discounted.
            this.dataGrid1.ItemsSource = null;

            if (m_dtTable == null) return;
            if (m_dtTable.Rows.Count == 0) return;

            this.dataGrid1.ItemsSource = m_dtTable;
        }

        #endregion

        private void fbCustomers_AfterFind(object sender, bool succ)
        {

        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The panel closes unless the user has view/use authority for this screen in SALE
            // mode. After that, it also closes unless the user is an admin or the user name is
            // "admin".
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_BizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true))
            {
                Close();
                return;
            }
            if (GVar.LoginUser.IsAdmin == false && GVar.LoginUser.UserName != "admin")
            {
                Close();
                return;
            }
            this.dtpDate.Focus();
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }

        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }

        private void Checkbox_Click(object sender, RoutedEventArgs e)
        {
            // Any checkbox click reruns the full query.
            this.RefreshSheet();
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in search mode. On OK it selects the returned code in the
            // category combo and clears the grid, so the shown rows always match the filters.
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            win.Owner = this.Owner;
            bool? result = win.ShowDialog();
            if (result == true)
            {
                this.cmbProductCategory.SelectedValue = win.Code2_Sub_Result;
                this.dataGrid1.ItemsSource = null;
            }
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // After any product search the grid is cleared, so a batch cannot run on rows queried
            // with the old product filter.
            this.dataGrid1.ItemsSource = null;
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Brings the product finder back in line with the current PC flags on each focus. The
            // Params object's ToString is compared with nested type names, and the finder is
            // replaced only when its current kind differs from the one the flags select.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductDalvazoFindWindow.Params Pparams = new ProductDalvazoFindWindow.Params("");
                    Pparams.IsAllowMultiSelect = true;
                    Pparams.IsMultiQtyView = false;
                    fbProduct.Parms = Pparams;
                }
            }
            else
            {
                if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductFindWindow.Params Pparams = new ProductFindWindow.Params("");
                        Pparams.IsAllowMultiSelect = true;
                        Pparams.IsMultiQtyView = false;
                        fbProduct.Parms = Pparams;
                    }
                }
                else
                {
                    if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                    {
                        ProductInformalFindWindow.Params Pparams = new ProductInformalFindWindow.Params("");
                        Pparams.IsAllowMultiSelect = true;
                        Pparams.IsMultiQtyView = false;
                        fbProduct.Parms = Pparams;
                    }
                }
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the query and is marked handled, so it does not move focus or reach other
            // key handlers.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
            }
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty on the first fill, so loading the combo does not clear the
            // grid. Any later change does.
            if (e.RemovedItems.Count == 0) return;

            this.dataGrid1.ItemsSource = null;
        }

        private void cmbCustomerCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbCustomerCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbCustomerCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void btnBatch_Click(object sender, RoutedEventArgs e)
        {
            SaleDcApply();
        }

        private void SaleDcApply()
        {
            // At least one ticked row is required.
            if (this.dataGrid1.SelectedItems.Count <= 0)
            {
                MessageBox.Show("선택된 자료가 없습니다!","확인");
                return;
            }
            // The run stops if the per-unit discount is empty or negative. Zero passes and
            // recalculates amounts with no discount.
            if (GMod.ConvertToDouble(this.txtDc.Text) < 0 ||txtDc.Text == String.Empty)
            {
                MessageBox.Show("개당 할인액을 입력하세요.", "확인");
                this.txtDc.Focus();
                return;
            }

            // The confirmation shows the amount with thousands separators and no decimals: 1500
            // shows as "1,500".
            if (MsgBox.ShowYesNo("정말 선택한 매출자료를 일괄 할인처리하시겠습니까?" + Environment.NewLine
                                               + "※ 개당 할인액: " + String.Format("{0:#,##0}", GMod.ConvertToDouble(this.txtDc.Text)), "일괄할인") == MessageBoxResult.No)
            {
                return;
            }
            DataRow dataRowMst = null; 
            int i, j;
            // These values live outside the loop. totAmt is passed to GetAllDiscount, so the first
            // row sends 0 and each later row sends the previous row's total. bCusDc and bDepartDc
            // stay false for the whole run.
            double supAmt = 0, vat = 0, totAmt = 0, dc = 0;
            bool bCusDc = false;
            bool bDepartDc = false;
            // Entries from the previous run are removed, so the dialog lists only this run.
            m_dtTable_Err.Clear();

            ProgressDialog progressDialog = new ProgressDialog();
            progressDialog.Show(Application.Current.MainWindow, "매출전표 일괄할인 적용중..", this.dataGrid1.SelectedItems.Count);

            // i counts rows saved successfully. j counts every selected row visited, including
            // skipped ones, which gives the final "j rows, i succeeded" message.
            i = 0;
            j = 0;
            foreach (DataRowView drv in this.dataGrid1.SelectedItems)
            {
                DataRow dataRow = drv.Row;
                progressDialog.Increase();
                j++;
                // Rows with a tax invoice number above 0 are skipped with a failure entry. They
                // count in j but not in i.
                if (GMod.ConvertToInt(dataRow["taxno"]) > 0)
                {
                    SetErrDataTable(dataRow, "[실패] 세금계산서가 발행된 자료입니다.");
                    continue;
                }
                // Each row holds its own header columns, so it serves as its own header row. If
                // midx is null, the previous row's header is reused, or null on the first row.
                if (dataRow["midx"] != DBNull.Value)
                {
                    dataRowMst = dataRow;
                }
                double qty = (double)dataRow["qty"];
                double price = (double)dataRow["price"];
                bool exceptDc;
                TaxType taxYn = (TaxType)Convert.ToSByte(dataRow["tax_yn"]);
                TaxCalculateType vatType = (TaxCalculateType)GMod.ConvertToInt(dataRow["vattype"]);

                // Only the exceptDc output is used here, and the method's return value is
                // discarded. The flag decides how the discount is applied below.
                DbObject.FnPrice.GetAllDiscount(GVar.Db, m_BizMode, (DateTime)dataRow["dealdate"], (int)dataRow["ccode"],
                    (int)dataRow["pcode"], 0, qty, price, bCusDc, totAmt, out exceptDc, bDepartDc);

                // For excluded-discount lines, the unit discount is taken off the local price and
                // dc is 0. Example: qty 3, price 1000, discount 100 gives price 900, an amount of
                // 2700 and dc 0. The row's own price column is not assigned here.
                if (exceptDc)
                {
                    price = price - GMod.ConvertToDouble(this.txtDc.Text);
                    dc = 0;
                    DbObject.FnPrice.GetAmtVatTot(Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                        taxYn, vatType,
                        out supAmt, out vat, out totAmt, dc, m_BizMode);

                    //자료입력시 가격자동으로 매입거래처단가에 가격 Update
                    ProductTable.inputPriceType(dataRow, 5, "", 0);
                }
                else
                {
                    // Otherwise the price stays the same and dc = unit discount × qty. Example:
                    // 100 × 3 = 300, passed with the amount 3000 (rounded away from zero to the
                    // configured amount decimals) to split supply, VAT and total.
                    dc = GMod.ConvertToDouble(this.txtDc.Text) * qty;
                    DbObject.FnPrice.GetAmtVatTot(Math.Round(qty * price, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero),
                        taxYn, vatType,
                        out supAmt, out vat, out totAmt, dc, m_BizMode);
                }

                // The computed values are written into the grid row, so UpdateRow saves them and
                // the grid shows them without a new query.
                dataRow["dc"] = dc;
                dataRow["sup_amt"] = supAmt;
                dataRow["vat"] = vat;
                dataRow["tot_amt"] = totAmt;
                
                // If the save fails, a failure entry is logged and the receipt step is skipped.
                // The row is not counted as a success.
                if (!m_dbDet.UpdateRow(dataRow, dataRowMst, true, DataInputPath.SALE_DC_BATCH))
                {
                    SetErrDataTable(dataRow, "전표번호: [" + dataRow["midx"].ToString() + "]자료 할인처리시 오류발생!");
                    continue;
                }
                // If a statement had been issued, the row's receipt fields are reset and the
                // header flag is updated. The success notice goes into the same table, so the
                // dialog also opens when every row succeeded. The row counts in i whether or not
                // UpdateField succeeds.
                if ((bool)dataRow["receipt_yn"])
                {
                    dataRow["receipt_yn"] = false;
                    dataRow["receipt_date"] = DBNull.Value;
                    dataRow["receipt_publisher"] = 0;
                    if (m_dbMst.UpdateField(dataRow, "receipt_yn", false, false))
                    {
                        SetErrDataTable(dataRow, "[성공] 거래명세표 발행 -> 미발행 처리");
                    }
                }
                i++;
            }
            progressDialog.Close();

            // Any logged entry, whether a failure or a notice, opens the dialog with the totals.
            // Otherwise only a brief floating message shows them.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + j.ToString() + "건 중 " + i.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + j.ToString() + "건 중 " + i.ToString() + "건 성공", this, false, 1000);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + j.ToString() + "건 중 " + i.ToString() + "건 성공", this, false, 1000);
            }
            this.dataGrid1.Focus();
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // The column is read-only, so requests to set data are ignored.
            if (e.IsSetData) return;

            double qty = 0, dc = 0;

            // dc_unit is the line discount divided by quantity. Example: dc 300, qty 3 gives 100.
            // RefreshSheet only loads rows with qty > 0.
            if (e.Column == this.col_dc_unit)
            {
                qty = (double)e.GetListSourceFieldValue("qty");
                dc = (double)e.GetListSourceFieldValue("dc");
                e.Value = dc / qty;
            }
        }


        #region 일괄 에러목록 데이터테이블에 추가/보기
        /// <summary>
        /// Adds one entry with the sale number as text and the message. m_dtTable_Err must already
        /// hold the schema copied in InitControls.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow newRow = m_dtTable_Err.NewRow();
            newRow["midx"] = _nRow["midx"].ToString();
            newRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(newRow);
        }
        private void ShowErrDataTable(string _sMsg)
        {
            // The dialog is given the error table and the summary text, and opens modally over
            // this panel's owner.
            SLinkerErrDialog errDcWin = new SLinkerErrDialog(13);
            errDcWin.m_dtTable = this.m_dtTable_Err;
            errDcWin.m_TotalMsg = _sMsg;
            errDcWin.Owner = Owner;
            errDcWin.ShowDialog();
        }
        #endregion 일괄 에러목록 데이터테이블에 추가/보기
    }
}
