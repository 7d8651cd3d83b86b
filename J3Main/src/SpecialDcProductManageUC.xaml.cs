/*
 * Keeps per-customer special discounts on products for one business mode at a chosen office.
 * Window_Loaded fills the filters and grid formats. Window_ContentRendered checks rights, then
 * raises the query button to load the product grid. The focused product sets m_Pcode, and
 * Search_Special then lists the matching customers with that product's prices and any saved
 * special_dc record. Cell edits in either grid are written to the database at once from the
 * cell-changed and validation handlers, after a confirmation when the lock box is checked. Each
 * loaded table gets a computed percentage column in code, and a blank entry row is added after
 * each load.
 */
using DevExpress.Data;
using MjLib;
using J3Main.DbObject;
using J3Main.UserControls;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using System;
using System.Collections;
using System.Data;
using System.Windows;
using System.Windows.Input;
using J3Main.Modules;
using J3Main.Properties;
using System.Linq;
using MjWpfForms;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Docking.Base;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

#pragma warning disable IDE1006
namespace J3Main {
    /// <summary>
    /// SpecialDcProductManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class SpecialDcProductManageUC : MdiChildCommon {
        /// <summary>
        /// Screen name used for the authority checks. Only the BUY and SALE cases of the
        /// constructor set it, so it stays empty for any other mode.
        /// </summary>
        private string m_Title_Name = string.Empty;
        /// <summary>
        /// Data object for the special_dc table. It inserts, updates and deletes discount records
        /// and creates the blank entry row of the discount grid.
        /// </summary>
        private SpecialDcTable m_dbObject;
        /// <summary>
        /// Rows of the discount grid: the customers listed for the product in m_Pcode.
        /// Search_Special rebuilds it and the edit handlers read it by list index.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Rows of the product grid, rebuilt by Search_Product. AddEmptyRow_Special and the product
        /// handlers read it by the focused row's list index.
        /// </summary>
        private DataTable m_dtTable_Product;
        /// <summary>
        /// Per-user form settings, keyed by the type name plus the mode text, so the BUY and SALE
        /// screens keep separate checkbox and category choices.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private BizMode m_BizMode;
        /// <summary>
        /// Product code whose customers are listed. It is 0 until a product is chosen and -1 when
        /// the focused product row has no code; Search_Special shows placeholder labels for -1 when
        /// no rows come back.
        /// </summary>
        private int m_Pcode;
        /// <summary>
        /// Both flags come from database config in Window_Loaded. The first adds a hidden = 0
        /// filter on product_d rows; the second adds a join that limits products to categories
        /// assigned to the selected office.
        /// </summary>
        private bool m_bOfficeProdView = false;
        private bool m_bOfficePCategoryView = false;

        /// <summary>
        /// Only BUY and SALE set the background, title, name and authority name. With the default
        /// BOTH these keep their XAML values, and m_Title_Name stays empty.
        /// </summary>
        public SpecialDcProductManageUC(BizMode _bizMode = BizMode.BOTH) {
            InitializeComponent();

            m_dbObject = new SpecialDcTable(GVar.Db);
            // The config key is the type name followed by the mode text, so the SALE screen and
            // the BUY screen read different settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + _bizMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_BizMode = _bizMode;
            m_Pcode = 0;
            switch(m_BizMode) {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                    this.Title = Properties.Resources.Str05406;
                    this.Name = BizMode.BUY.ToString();
                    m_Title_Name = this.GetType().Name + "_BUY";
                    break;
                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                    this.Title = Properties.Resources.Str05407;
                    this.Name = BizMode.SALE.ToString();
                    m_Title_Name = this.GetType().Name + "_SALE";
                    break;
            }
        }

        #region 공통
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // If the shared load step fails, the screen closes before any control is filled.
            if (this.LoadedCommon(m_cfgForm) == false) {
                this.Close(); return;
            }

            // With the offices add-on the office list comes from the default call; otherwise the
            // (false, 0) variant is used. In both cases the login user's office is then
            // preselected, and only admins get the box enabled here.
            if (GVar.ConfigDB.AddonOfficesDirector) {
                FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE);
            } else {
                FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE);
            }
            cmbOfficeCategory.SelectedValue = GVar.LoginUser.OfficeCode;

            if (GVar.LoginUser.IsAdmin) {
                cmbOfficeCategory.IsEnabled = true;
            }

            // The ALL top item sits at index 0, which Search_Product treats as no category filter.
            FillComboBoxUtil.Fill(this.cmbProduct, ProductCategoryTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);

            // bool.Parse accepts only True or False text in any letter case, so any other stored
            // value throws FormatException here and stops the load.
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            this.searchLimitBox.Setting(m_cfgForm);

            InitSpread();

            // The product search columns carry the a. prefix because the product query aliases
            // product_m as a; the first item is the default search column.
            ArrayList searchItems = new ArrayList();
            searchItems.Add(new SearchManageBox.SearchItem("a.code", Properties.Resources.Str00270, true));
            searchItems.Add(new SearchManageBox.SearchItem("a.name", Properties.Resources.Str00086));
            searchItems.Add(new SearchManageBox.SearchItem("a.norm", Properties.Resources.Str00083));
            this.searchManageBox.Setting(searchItems, 1, m_cfgForm);

            // The customer search columns have no prefix because Search_Special filters on the
            // outer derived table, whose columns are already flattened to plain names.
            ArrayList searchItems1 = new ArrayList();
            searchItems1.Add(new SearchManageBox.SearchItem("code", Properties.Resources.Str00270, true));
            searchItems1.Add(new SearchManageBox.SearchItem("code2", Properties.Resources.Str00085));
            searchItems1.Add(new SearchManageBox.SearchItem("comp_name", Properties.Resources.Str00516));
            searchItems1.Add(new SearchManageBox.SearchItem("comp_alias", Properties.Resources.Str01636));
            this.searchManageBox_Customers.Setting(searchItems1, 1, m_cfgForm);

            // Checkbox states are stored per mode as the text of a bool; any stored text other
            // than "False" checks the box.
            if(m_cfgForm.GetValue("chkLock" + m_BizMode.ToString(), false.ToString()) == false.ToString()) {
                this.chkLock.IsChecked = false;
            } else {
                this.chkLock.IsChecked = true;
            }

            if(m_cfgForm.GetValue("chkPrice" + m_BizMode.ToString(), false.ToString()) == false.ToString()) {
                this.chkPrice.IsChecked = false;
            } else {
                this.chkPrice.IsChecked = true;
            }
            
            // Restores the last category chosen for this mode; "-1" is the fallback when none was
            // saved.
            this.cmbProduct.SelectedValue = m_cfgForm.GetValue("cmbProduct" + m_BizMode.ToString(), "-1");

            // Runs after InitSpread, so the license styling is applied on top of the grid's
            // configured column setup.
            WelrarioModeChange();
        }

        private void InitSpread() {
            // Both grids take their style and saved layout from the same m_cfgGrid.
            dataGridProduct.SetMjStyle(m_cfgGrid, this);

            // 특수형식 설정
            dataGridProduct.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true);
            // Prices use the configured number of price decimals; the margin columns show two
            // decimals formatted as percentages.
            dataGridProduct.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true);
            dataGridProduct.SetColumnTypePercent("pPercentage", 2);

            dataGridSpecial.SetMjStyle(m_cfgGrid, this);

            // 특수형식 설정
            dataGridSpecial.SetColumnTypeNumber("dc", 2, true);
            // spPercentage is the margin after the discount amount, computed in setspPercentage
            // and DispRealPercentage.
            dataGridSpecial.SetColumnTypePercent("spPercentage", 2);

            //매입단가 숨김
            if(GVar.Auth.IsShowBuyPrice == false) {
                // Without buy-price view rights the column is hidden and also taken out of the
                // column chooser, so the user cannot show it again from there.
                dataGridProduct.Columns.GetColumnByFieldName("buyprice").Visible = false;
                dataGridProduct.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e) {
            // Rights are checked here, after the screen has rendered, rather than in
            // Window_Loaded.
            bool authInput = false;

            // Without view rights the screen closes before any query runs.
            if(GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.VIEW_OR_USE, false, true, true) == false) {
                this.Close(); return;
            }
            // authInput becomes true when CheckAuth returns false, and likewise for non-head
            // offices under the ValriNor add-on. In those cases the edit columns are closed and
            // the read-only columns take their cell style.
            if(GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true, true) == false) {
                authInput = true;
            }
            if(GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1) {
                authInput = true;
            }

            if(authInput) {
                this.dataGridProduct.Columns["name"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGridProduct.Columns["norm"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGridProduct.Columns["buyprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGridProduct.Columns["saleprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGridSpecial.Columns["comp_name"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGridSpecial.Columns["start_date"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGridSpecial.Columns["end_date"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGridSpecial.Columns["dc"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;

                this.dataGridProduct.Columns["code"].CellStyle = this.dataGridProduct.Columns["buyprice"].CellStyle;
                this.dataGridProduct.Columns["pPercentage"].CellStyle = this.dataGridProduct.Columns["buyprice"].CellStyle;

                this.dataGridSpecial.Columns["ccode"].CellStyle = this.dataGridSpecial.Columns["start_date"].CellStyle;
                this.dataGridSpecial.Columns["spPercentage"].CellStyle = this.dataGridSpecial.Columns["start_date"].CellStyle;
            }

            // The first product load happens only now, after the read-only column setup, by
            // raising the query button's click, which reaches Search_Product.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e) {
            // Form settings are saved first, then each grid's layout.
            this.ClosingCommon(m_cfgForm);

            dataGridProduct.MjSaveLayout();
            dataGridSpecial.MjSaveLayout();
        }

        private void Window_MdiTabActivated(object sender, DockItemActivatedEventArgs ea) {
            // Each time this tab becomes active, the product grid and the office box go to the
            // shared focus helper.
            BugFixGridFocus(dataGridProduct, cmbOfficeCategory);
        }

        private void dataview_product_ShownEditor(object sender, EditorEventArgs e) {
            // SelectAll is queued on the dispatcher so it runs after the editor has opened,
            // selecting its whole text so that typing replaces it.
            this.Dispatcher.BeginInvoke(new System.Action(delegate() {
                e.Editor.SelectAll();
            }));
        }

        private void dataview_ShownEditor(object sender, EditorEventArgs e) {
            // Same deferred select-all as the product grid handler, applied to the discount grid.
            this.Dispatcher.BeginInvoke(new System.Action(delegate() {
                e.Editor.SelectAll();
            }));
        }
        #endregion

        #region Window_PreviewKeyDown(단축키)
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            switch(e.Key) {
                case Key.Escape:
                    // While a cell editor is open in either grid, Escape is left to the grid so it
                    // can cancel the edit instead of closing the screen.
                    if(this.dataGridProduct.View.ActiveEditor != null) {
                        return;
                    }

                    if(this.dataGridSpecial.View.ActiveEditor != null) {
                        return;
                    }

                    // Each shortcut acts only with no modifier key held, and a handled key is
                    // marked so it goes no further.
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;

                // F4 deletes the focused discount, F5 reloads products, F7 prints and F8 exports
                // the discount grid; each goes through its button's click.
                case Key.F4:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.F7:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;

                case Key.F8:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region  btnPrint_Click() : 인쇄 버튼 클릭 시
        private void btnPrint_Click(object sender, RoutedEventArgs e) {
            // Printing needs the separate "(GV)PrintYn" right; without it an information message
            // is shown and nothing prints.
            if(GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false) {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // Only the discount grid is printed, in landscape, with the screen title and the login
            // office name in the header.
            MjWpfControls.MjDataGridPrintContent content = new MjWpfControls.MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;

            this.dataGridSpecial.PrintDialog(content);
        }
        #endregion

        #region btnExcel_Click() : 엑셀 버튼 클릭 시
        private void btnExcel_Click(object sender, RoutedEventArgs e) {           
            // Only the discount grid is exported; the product grid has no export here.
            GMod.ExportToExcel(dataGridSpecial);
        }
        #endregion

        #region btnClose_Click() : 닫기 버튼 클릭 시
        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
        #endregion

        #region 라이센스제어 + Spread_Sheet 서식 세팅
        private void WelrarioModeChange() {
            // With the WELRARIO agency license, norm and both prices become editable and take pcode1's
            // cell style.
            if(GVar.License.bWelrarioAgencyYn) {
                this.norm.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                this.buyprice.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                this.saleprice.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
                dataGridProduct.Columns["norm"].CellStyle = dataGridProduct.Columns["pcode1"].CellStyle;
                dataGridProduct.Columns["buyprice"].CellStyle = dataGridProduct.Columns["pcode1"].CellStyle;
                dataGridProduct.Columns["saleprice"].CellStyle = dataGridProduct.Columns["pcode1"].CellStyle;
            }
        }
        #endregion

        #region 상품 조회
        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            Search_Product();
        }

        #region 상품쿼리 만들기
        private string GetSqlSelect_Product() {
            string SQL = string.Empty;

            // Selects product master fields together with the office detail prices. product_d is
            // joined inner, so a product without a detail row is not listed, and IFNULL turns
            // missing prices into 0 so the margin code can parse them.
            SQL = " SELECT a.name, a.norm, a.code, a.code1 as pcode1, ";
            SQL += " a.code2 as pcode2, a.pce_bcode1, c.cust_buy_code_d, c.ocode, c.pcode, ";
            SQL += " IFNULL(c.buyprice,0) AS buyprice, ";
            SQL += " IFNULL(c.saleprice,0) AS saleprice, ";
            // The codes are aliased to pcode1 and pcode2 so they stay apart from the category's
            // code2, which the category filter in Search_Product matches.
            SQL += " b.code2, a.data_updater, a.hidden ";
            SQL += " FROM  product_m a  ";
            SQL += " INNER JOIN product_category b ON b.code = a.prod_cate_code  ";
            SQL += " INNER JOIN product_d c ON a.code = c.pcode ";
            // The office category join is added only when the config flag is on and the category
            // table reports assignments for the selected office; int.Parse throws if no office is
            // selected.
            if(m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(int.Parse(cmbOfficeCategory.SelectedValue.ToString()))) {
                SQL += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + cmbOfficeCategory.SelectedValue?.ToString();
            }

            return SQL;
        }
        #endregion

        #region 상품 쿼리 실행
        private void Search_Product() {
            string SQL = GetSqlSelect_Product();
            string where = string.Empty;

            // Every condition starts with " AND", and the first four characters are dropped when
            // the WHERE is built.
            if(cmbOfficeCategory.SelectedIndex > -1) {
                where += $" AND c.ocode = {this.cmbOfficeCategory.SelectedValue}";
            }
            // With the per-office product flag on, detail rows marked hidden are left out.
            if(m_bOfficeProdView) {
                where += "  AND c.hidden = 0";
            }

            // Index 0 is the ALL item, so only a real category filters. LIKE with a trailing %
            // matches the category code and every code starting with it, so "01" matches both "01"
            // and "0105".
            if(cmbProduct.SelectedIndex > 0) {
                where += " AND b.code2 LIKE '" + cmbProduct.SelectedValue?.ToString() + "%'";
            }

            // The search box's SQL is wrapped in parentheses so any OR inside it stays within this
            // one condition.
            if(this.searchManageBox.IsEmpty() == false) {
                where += $" AND ({this.searchManageBox.GetSQL()})";
            }

            where += " AND a.code <> 1";
            // The code 1 exclusion is always appended, so where is never empty here. Example: "
            // AND c.ocode = 3 AND a.code <> 1" becomes " WHERE c.ocode = 3 AND a.code <> 1".
            if(where != string.Empty)
                SQL += " WHERE" + where.Substring(4);

            SQL += " ORDER BY a.code";

            // With the limit box checked, the database helper caps the row count at the box's
            // value.
            if(this.searchLimitBox.IsChecked)
                SQL = GVar.Db.MakeSqlLimit(SQL, this.searchLimitBox.GetIntValue());

            // The previous table is disposed before a new one replaces it. Each query returns a
            // new table, which setpPercentage needs because it adds the margin column.
            if(m_dtTable_Product != null) {
                m_dtTable_Product.Dispose();
            }
            m_dtTable_Product = GVar.Db.GetDataTable(SQL);

            // The margin column is added and filled before binding, so the grid already sees it
            // when it reads the table.
            setpPercentage(m_dtTable_Product);
            this.dataGridProduct.ItemsSource = m_dtTable_Product;

            // The no-rows message appears only for a search with text; an empty plain office or
            // category load stays silent.
            if(m_dtTable_Product.Rows.Count == 0 && this.searchManageBox.IsEmpty() == false) {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            // Focus moves to the grid only when rows came back; the blank entry row is added after
            // this check.
            if(m_dtTable_Product.Rows.Count > 0) {
                dataGridProduct.View.Focus();
            }

            AddEmptyRow_Product();
        }
        #endregion

        private void AddEmptyRow_Product() {
            // The row from GetNewRow gets no margin and the current user as updater; its product
            // columns stay empty until name_Validate_product fills them.
            DataRow dtRow = new ProductTable(GVar.Db).GetNewRow(m_dtTable_Product);
            dtRow["pPercentage"] = DBNull.Value;
            dtRow["data_updater"] = GVar.LoginUser.UserCode;
        }
        #endregion

        #region 팝업쿼리 만들기 
        private string GetSqlSelect_Special() {
            // savecheck is nidx or the text 'False'. The edit handlers set it back to nidx after a
            // save, and DataDelete and Search_SpecialDc set 'False' when no record remains.
            string SQL = string.Empty;

            #region SubQuery
            // The inner query lists every customer, left-joined to its special_dc record for
            // m_Pcode and this mode, so a customer without a discount still appears with a null
            // nidx and dc 0. This is cross-joined with a one-row product query for m_Pcode at the
            // selected office, so each customer row carries that product's name and prices. If the
            // product has no detail row at that office, the cross join yields no rows.
            SQL += " SELECT * "
                + " FROM ( "
                        + " SELECT "
                        + " ifnull(b.nidx,'False') as savecheck, "                                      // 0
                        + " a.code as ccode, a.code1, a.code2, a.ocode, a.comp_name, a.comp_alias, a.biztype AS c_biztype, " // 6
                        + " b.start_date, b.end_date, b.nidx, b.biztype AS biztype, "                   // 10
                        + " IFNULL(b.dc, 0) AS dc,"                                                     // 12
                        + " b.data_created AS data_created, b.data_creator AS data_creator, b.data_updated AS data_updated, b.data_updater AS data_updater "
                        + " FROM (customers as a "
                        + " LEFT JOIN special_dc as b ON (a.code = b.ccode AND b.pcode = " + m_Pcode.ToString()
                        + " AND b.biztype = " + ((int)m_BizMode).ToString() + "))"
                    + " ) as a, ( "
                        + " SELECT a.code AS pcode, a.name, a.norm, "
                        + " IFNULL(b.buyprice,0) AS buyprice, "
                        + " IFNULL(b.saleprice,0) AS saleprice "
                        + " FROM product_m as a "
                        + " INNER JOIN product_d as b ON (a.code = b.pcode AND a.code = " + m_Pcode.ToString()
                        + " AND b.ocode = " + cmbOfficeCategory.SelectedValue?.ToString() + " )) as b ";
            #endregion

            return SQL;
        }
        #endregion

        #region 팝업 쿼리 실행
        private void Search_Special() {
            string SQL = GetSqlSelect_Special();
            // The outer filters use the derived table's names: c_biztype keeps customers of this
            // mode's type or of type 2, and ocode is the customer's office, not the product's.
            string where = string.Empty;

            where += $" AND (c_biztype = {(int)this.m_BizMode} or c_biztype = 2)";

            if(cmbOfficeCategory.SelectedIndex > -1) {
                where += $" AND ocode = {this.cmbOfficeCategory.SelectedValue}";
            }

            if(this.searchManageBox_Customers.IsEmpty() == false) {
                where += $" AND ({this.searchManageBox_Customers.GetSQL()})";
            }

            // With chkPrice checked, only customers holding a saved discount (nidx present) are
            // listed.
            if(this.chkPrice.IsChecked == true) {
                where += " AND nidx IS NOT NULL";
            }

            // As in Search_Product, Substring(4) drops the leading " AND". The biztype condition
            // is always added, so where is never empty.
            if(where != string.Empty)
                SQL += " WHERE" + where.Substring(4);

            SQL += " ORDER BY ccode";

            if(this.searchLimitBox.IsChecked)
                SQL = GVar.Db.MakeSqlLimit(SQL, this.searchLimitBox.GetIntValue());

            // The old table is disposed before the new one replaces it, and the spPercentage
            // column is added to the new table.
            if(m_dtTable != null) {
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(SQL);

            setspPercentage(m_dtTable);

            this.dataGridSpecial.ItemsSource = m_dtTable;

            // With no rows and m_Pcode -1, the labels show their placeholder texts. In every other
            // case a blank customer row is appended, which also fills the labels from the focused
            // product row.
            if(m_dtTable.Rows.Count == 0) {
                if(m_Pcode == -1) {
                    this.lab_pcode.Content = Properties.Resources.Str05409;
                    this.lab_pname.Content = Properties.Resources.Str05410;
                    this.lab_norm.Content = Properties.Resources.Str05408;
                } else {
                    AddEmptyRow_Special();
                }
            } else {
                if(m_dtTable.Rows.Count > 0) {
                    AddEmptyRow_Special();
                }
            }
        }
        #endregion

        /// <summary>
        /// This appends a blank row for choosing a new customer. It copies product and branch data
        /// from the focused product row, resolved through the grid. It assumes a data row is
        /// focused, so it must run only after the product grid is filled and focused.
        /// </summary>
        private void AddEmptyRow_Special() {
            //현재상품정보행
            DataRow dtLinkInfo = this.m_dtTable_Product.Rows[dataGridProduct.GetListIndexByRowHandle(dataGridProduct.View.FocusedRowHandle)];
            //추가 할행
            DataRow dtRow = this.m_dbObject.GetNewRow(m_dtTable);
            // The product fields are copied so the blank row already holds what AssignData and the
            // margin calculation read once a customer is picked.
            dtRow["pcode"] = dtLinkInfo["code"];
            dtRow["name"] = dtLinkInfo["name"];
            dtRow["norm"] = dtLinkInfo["norm"];
            dtRow["ocode"] = dtLinkInfo["ocode"];
            dtRow["buyprice"] = dtLinkInfo["buyprice"];
            dtRow["saleprice"] = dtLinkInfo["saleprice"];
            // ccode stays null; name_Validate and Grid_CellValueChanged treat an empty ccode as
            // the unassigned blank row.
            dtRow["ccode"] = DBNull.Value;
            dtRow["spPercentage"] = DBNull.Value;
            dtRow["data_creator"] = GVar.LoginUser.UserCode;
            dtRow["data_updater"] = GVar.LoginUser.UserCode;

            // The labels show the product's pcode1 value (its code1) rather than the internal
            // code, followed by the name and norm.
            lab_pcode.Content = Properties.Resources.Str02105 + " " + dtLinkInfo["pcode1"].ToString();
            lab_pname.Content = Properties.Resources.Str00509 + " " + dtLinkInfo["name"].ToString();
            lab_norm.Content = Properties.Resources.Str02106 + " " + dtLinkInfo["norm"].ToString();
        }

        #region GridView_PreviewKeyDown()
        /// <summary>
        /// 편집READ, 삭제DEL, 입력INS
        /// </summary>
        private void GridView_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Delete clears a start or end date cell to null and resets a dc cell to 0; it changes
            // nothing in other columns.
            if(e.Key == Key.Delete) { // delete
                if(this.dataGridSpecial.CurrentColumn.FieldName.Equals("start_date") || this.dataGridSpecial.CurrentColumn.FieldName.Equals("end_date"))
                    this.dataGridSpecial.SetCellValue(dataGridSpecial.View.FocusedRowHandle, dataGridSpecial.CurrentColumn.FieldName, null);
                else if(this.dataGridSpecial.CurrentColumn.FieldName.Equals("dc"))
                    this.dataGridSpecial.SetCellValue(dataGridSpecial.View.FocusedRowHandle, dataGridSpecial.CurrentColumn.FieldName, 0);
            }

            // [엔터키] 가 입력되는 경우
            if(e.Key == Key.Return) {
                string fieldName = string.Empty;

                // Only the customer name column gets the Enter handling below.
                if(new string[] { "comp_name" }.Contains(this.dataGridSpecial.CurrentColumn.FieldName) == false) {
                    return;
                }

                string str1 = string.Empty;
                string str2 = string.Empty;

                if(this.dataGridSpecial.GetFocusedValue() != null) {
                    str1 = this.dataGridSpecial.GetFocusedValue().ToString();
                }

                if(this.dataGridSpecial.View.ActiveEditor != null && this.dataGridSpecial.View.ActiveEditor.EditValue != null) {
                    str2 = this.dataGridSpecial.View.ActiveEditor.EditValue.ToString();
                }                    

                // When both the stored cell and the editor text are empty, the editor value is set
                // to 1 and then back to empty. The editor then has registered an edit while its
                // text still ends empty.
                if(str1 == string.Empty && str2 == string.Empty && this.dataGridSpecial.View.ActiveEditor != null) {
                    this.dataGridSpecial.View.ActiveEditor.EditValue = 1;
                    this.dataGridSpecial.View.ActiveEditor.EditValue = string.Empty;
                }

            }
        }
        #endregion
        
        #region name_Validate() : CellValue 유효성 검사
        /// <summary>
        /// 거래처 찾기
        /// </summary>
        private void name_Validate(object sender, GridCellValidationEventArgs e) {
            // GetListIndexByRowHandle maps the grid's row handle to the DataTable index, so the
            // right row is read even when the grid is sorted.
            DataRow dtRow = m_dtTable.Rows[dataGridSpecial.GetListIndexByRowHandle(dataGridSpecial.View.FocusedRowHandle)];

            // The typed text becomes the search text, and the office, the mode and permission to
            // add new customers are passed with it. int.Parse throws if no office is selected.
            var findParam = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            findParam.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            findParam.BizMode = m_BizMode;
            findParam.IsAllowAddNew = true;
            
            DataRow sRow = TableBase.ShowFindWindow(new CustomersTable.DataFind(), findParam, Window.GetWindow(this));
            // A null result means no customer was chosen, and the else branch closes the editor
            // without a change.
            if(sRow != null) {
                //중복거래처 체크
                if(this.Check_CustomersCode(sRow["code"].ToString()) == false) {
                    MessageBox.Show(Properties.Resources.Str05411, Properties.Resources.Str01055);
                    dataGridSpecial.View.HideEditor();
                    return;
                }
                // Picking a customer into the blank row first appends a new blank row, so an empty
                // entry row stays available below.
                if(dtRow["ccode"].ToString() == "" || dtRow["ccode"].ToString() == string.Empty) {
                    AddEmptyRow_Special();
                }

                // The editor text is set to the chosen name so the cell shows it when the editor
                // closes.
                dataGridSpecial.View.ActiveEditor.EditValue = sRow["comp_name"];

                // ccode, code1 and comp_name are copied into the row; dc and the dates keep their
                // current values.
                dtRow["ccode"] = sRow["code"];
                dtRow["code1"] = sRow["code1"];
                dtRow["comp_name"] = sRow["comp_name"];

                if(dtRow["nidx"].ToString() != "" || dtRow["nidx"].ToString() != string.Empty) {
                    // AssignData stages the row's values and UpdateRow writes them. On a write
                    // failure a message shows, focus returns to the grid and the margin is not
                    // recomputed.
                    if(!this.AssignData(dtRow)) {
                        return;
                    }
                    if(!this.m_dbObject.UpdateRow(dtRow)) {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                        dataGridSpecial.Focus();
                        return;
                    }
                    // After a successful write, savecheck follows the row's nidx.
                    dtRow["savecheck"] = dtRow["nidx"];
                } else {
                   // Search_SpecialDc loads any saved discount for this product, customer and mode
                   // into the row.
                   Search_SpecialDc(dtRow);
                }
            } else {
                dataGridSpecial.View.HideEditor();
            }

            ///행별 실제할인율계산
            DispRealPercentage(dataGridSpecial.View.FocusedRowHandle);
        }
        #endregion

        #region 특가DC 쿼리 실행
        private bool Check_CustomersCode(string _code) {
            // Scans every row and returns false at the first row whose ccode text equals the code;
            // the blank row's null ccode compares as an empty string.
            for(int i = 0; i < m_dtTable.Rows.Count; i++) {
                if(m_dtTable.Rows[i]["ccode"].ToString() == _code) {
                    return false;
                }
            }
            return true;
        }

        private void Search_SpecialDc(DataRow dtRow) {
            string SQL = " select nidx, dc, start_date, end_date from special_dc ";
                // pcode and ccode pass through int.Parse before they go into the SQL text, so a
                // non-numeric value throws FormatException rather than reaching the query.
                SQL += " where pcode = " + int.Parse(dtRow["pcode"].ToString()).ToString();
                SQL += " and ccode = " + int.Parse(dtRow["ccode"].ToString()).ToString();
                SQL += " and biztype = " + ((int)m_BizMode).ToString();

            DataTable dtTable = GVar.Db.GetDataTable(SQL);
            // With no saved record, savecheck is set to 'False' and dc and the dates stay as they
            // were. Otherwise the first record's dates, dc and key are copied, and savecheck takes
            // the key, so nidx 57 gives savecheck 57.
            if(dtTable.Rows.Count == 0) {
                dtRow["savecheck"] = "False";
            } else {
                DataRow row = dtTable.Rows[0];
                dtRow["start_date"] = row["start_date"];
                dtRow["end_date"] = row["end_date"];
                dtRow["dc"] = row["dc"];
                dtRow["nidx"] = row["nidx"];
                dtRow["savecheck"] = row["nidx"];
            }
        }
        #endregion
        
        #region  Grid_CellValueChanged() : 그리드 값 변경시
        /// <summary>
        /// 특가DC 입력,수정
        /// </summary>
        private void Grid_CellValueChanged(object sender, CellValueChangedEventArgs e) {
            if(this.dataGridSpecial.isCellValueChangedNotEvent == true) {
                return;
            }

            // The row is found from the changed row's handle, mapped to its list index, not from
            // the focused row.
            DataRow dtRow = m_dtTable.Rows[dataGridSpecial.GetListIndexByRowHandle(e.RowHandle)];

            bool bInsert = false;
            //변경데이터가 없으면
            if(e.OldValue == e.Value) {
                return;
            }

            // changedRow is used to write the old value back when the user declines or when an
            // update fails.
            DataRowView changedRow = dataGridSpecial.GetRow(e.RowHandle) as DataRowView;

            //수정시에만 체크
            if(chkLock.IsChecked == true) {
                if(MessageBox.Show(Properties.Resources.Str05258 + "\n" + Properties.Resources.Str05259 + e.OldValue.ToString()
                    , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) {
                    changedRow.Row[e.Column.Name] = e.OldValue;
                    return;
                }
            }
            //INSERT/UPDATE
            //dtRow("nidx").ToString() = "" -> INSERT
            //dtRow("nidx").ToString() = "registered" -> UPDATE

            if(dtRow["nidx"].ToString() == "" || dtRow["nidx"].ToString() == string.Empty) {
                bInsert = false;
            } else {
                bInsert = true;
            }

            if(!bInsert) {
                // A blank row has no customer, so an edit there shows a message and resets dc and
                // both dates instead of saving.
                if(dtRow["ccode"].ToString() == "" || dtRow["ccode"].ToString() == string.Empty) {
                    MessageBox.Show(Properties.Resources.Str05421, Properties.Resources.Str01055);
                    dtRow["dc"] = 0;
                    dtRow["start_date"] = DBNull.Value;
                    dtRow["end_date"] = DBNull.Value;
                    return;
                }

                if(!this.AssignData(dtRow)) {
                    return;
                }

                // If the insert fails, the new value stays in the row; only the update branch
                // writes the old value back on failure.
                if(!this.m_dbObject.InsertRow(dtRow)) {
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                    return;
                }
            } else {
                if(dtRow["ccode"].ToString() == "" || dtRow["ccode"].ToString() == string.Empty) {
                    MessageBox.Show(Properties.Resources.Str05421, Properties.Resources.Str01055);
                    dtRow["dc"] = 0;
                    dtRow["start_date"] = DBNull.Value;
                    dtRow["end_date"] = DBNull.Value;
                    return;
                }

                if(!this.AssignData(dtRow)) {
                    return;
                }

                if(!this.m_dbObject.UpdateRow(dtRow)) {
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                    changedRow.Row[e.Column.Name] = e.OldValue;
                    return;
                }
            }
            // After a save, savecheck follows nidx and the row's margin is recomputed from its new
            // dc.
            dtRow["savecheck"] = dtRow["nidx"];

            ///행별 실제할인율계산
            DispRealPercentage(e.RowHandle);

            dataGridSpecial.View.Focus();
        }
        #endregion

        #region AssignData()
        private bool AssignData(DataRow dtRow) {
            // Passes each stored column through TableBase.ChangedAssign with its current value.
            // Empty prices and an empty dc go in as 0, biztype comes from the screen's mode, and
            // creator and updater are both the login user. It returns true on every path.
            TableBase.ChangedAssign(dtRow, "nidx", dtRow["nidx"]);
            TableBase.ChangedAssign(dtRow, "pcode", dtRow["pcode"]);
            TableBase.ChangedAssign(dtRow, "ccode", dtRow["ccode"]);
            TableBase.ChangedAssign(dtRow, "ocode", dtRow["ocode"]);
            TableBase.ChangedAssign(dtRow, "biztype", (int)m_BizMode);
            TableBase.ChangedAssign(dtRow, "norm", dtRow["norm"]);

            #region 매입단가 일경우
            if(dtRow["buyprice"].ToString() == "" || dtRow["buyprice"].ToString() == string.Empty) {
                TableBase.ChangedAssign(dtRow, "buyprice", 0);
            } else {
                TableBase.ChangedAssign(dtRow, "buyprice", dtRow["buyprice"]);
            }
            #endregion

            #region 매출단가 일경우
            if(dtRow["saleprice"].ToString() == "" || dtRow["saleprice"].ToString() == string.Empty) {
                TableBase.ChangedAssign(dtRow, "saleprice", 0);
            } else {
                TableBase.ChangedAssign(dtRow, "saleprice", dtRow["saleprice"]);
            }
            #endregion

            #region DC 변경중일 경우
            if(dtRow["dc"].ToString() == "" || dtRow["dc"].ToString() == string.Empty) {
                TableBase.ChangedAssign(dtRow, "dc", 0);
            } else {
                TableBase.ChangedAssign(dtRow, "dc", dtRow["dc"]);
            }
            #endregion
            
            TableBase.ChangedAssign(dtRow, "start_date", dtRow["start_date"]);
            TableBase.ChangedAssign(dtRow, "end_date", dtRow["end_date"]);
            TableBase.ChangedAssign(dtRow, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);
            return true;
        }
        #endregion

        #region dataview_product_CellValueChanged : 특가DC상품 Update
        private void dataview_product_CellValueChanged(object sender, CellValueChangedEventArgs e) {
            // The row is found by mapping the changed row handle to its list index in the product
            // table.
            DataRow dtRow = m_dtTable_Product.Rows[dataGridProduct.GetListIndexByRowHandle(e.RowHandle)];

            DataRowView changedRow = dataGridProduct.GetRow(e.RowHandle) as DataRowView;

            #region 변경된 데이터가 없으면
            if(e.OldValue == e.Value) {
                return;
            }
            #endregion
            #region 수정시에만 체크
            // Same confirmation as in the discount grid: declining writes the old value back and
            // nothing is saved.
            if(chkLock.IsChecked == true) {
                if(MessageBox.Show(Properties.Resources.Str05258 + "\n" + Properties.Resources.Str05259 + e.OldValue.ToString()
                    , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) {
                    changedRow.Row[e.Column.Name] = e.OldValue;
                    return;
                }
            }
            #endregion
            #region INSERT/UPDATE
            if(dtRow["code"].ToString() != "" || dtRow["code"].ToString() != string.Empty) {
                // AssignData_Product stages the values, and UpdateRow_Product writes them with
                // false as its second argument. A failure shows a message and writes the old value
                // back.
                if(!this.AssignData_Product(dtRow)) {
                    return;
                }
                if(!this.m_dbObject.UpdateRow_Product(dtRow, false)) {
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                    changedRow.Row[e.Column.Name] = e.OldValue;
                    return;
                }

                //행별 실제할인율계산
                DispRealPercentage_Product(e.RowHandle);

                // The discount grid reloads for this product because its rows carry the product's
                // prices from the join, and their margins depend on them.
                m_Pcode = int.Parse(dtRow["code"].ToString());

                Search_Special();
            }
            #endregion
        }
        #endregion

        #region GridView_PreviewKeyDown()
        private void dataview_product_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Tab moves focus to the discount grid only when that grid holds rows.
            if(e.Key == Key.Tab) {
                if(m_dtTable.Rows.Count > 0) {
                    dataGridSpecial.View.Focus();
                }
            }
            // [엔터키] 가 입력되는 경우
            if(e.Key == Key.Return) {
                string fieldName = string.Empty;

                // Enter handling applies only to the name column; it uses the same empty-value
                // toggle as GridView_PreviewKeyDown.
                if(new string[] { "name" }.Contains(this.dataGridProduct.CurrentColumn.FieldName) == false) {
                    return;
                }

                string str1 = string.Empty;
                string str2 = string.Empty;

                if(this.dataGridProduct.GetFocusedValue() != null) {
                    str1 = this.dataGridProduct.GetFocusedValue().ToString();
                }

                if(this.dataGridProduct.View.ActiveEditor != null && this.dataGridProduct.View.ActiveEditor.EditValue != null) {
                    str2 = this.dataGridProduct.View.ActiveEditor.EditValue.ToString();
                }                    

                if(str1 == string.Empty && str2 == string.Empty && this.dataGridProduct.View.ActiveEditor != null) {
                    this.dataGridProduct.View.ActiveEditor.EditValue = 1;
                    this.dataGridProduct.View.ActiveEditor.EditValue = string.Empty;
                }

            }
        }
        #endregion

        #region name_Validate_product() : 상품코드 CellValue 유효성 검사
        /// <summary>
        /// 상품 찾기
        /// </summary>
        private void name_Validate_product(object sender, GridCellValidationEventArgs e) {
            // The row is read through the focused handle, mapped to its list index, so it matches
            // the cell being validated.
            DataRow dtRow = m_dtTable_Product.Rows[dataGridProduct.GetListIndexByRowHandle(dataGridProduct.View.FocusedRowHandle)];
            DataRow sRow = null;
            // PC-level config picks the finder: the first key opens one finder, otherwise the
            // second key chooses between the full and the short finder. Each one searches with the
            // typed text at the selected office and allows adding new products, and bool.Parse
            // throws on stored text other than True or False.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) {
                var findParam = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                findParam.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
                findParam.IsAllowAddNew = true;
                sRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), findParam, Window.GetWindow(this));
            } else if(bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false) { 
                var findParam = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                findParam.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
                findParam.IsAllowAddNew = true;
                sRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), findParam, Window.GetWindow(this));
            }else {
                var findParam = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                findParam.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
                findParam.IsAllowAddNew = true;
                sRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), findParam, Window.GetWindow(this));
            }
            // A null result means nothing was chosen, and the else branch closes the editor.
            if(sRow != null) {
                //중복상품 체크
                if(this.Check_ProductCode(sRow["code"].ToString()) == false) {
                    MessageBox.Show(Properties.Resources.Str05374, Properties.Resources.Str01055);
                    dataGridProduct.View.HideEditor();
                    return;
                }
                // Picking a product into the blank row first appends a new blank row, keeping an
                // empty entry row below.
                if(dtRow["code"].ToString() == "" || dtRow["code"].ToString() == string.Empty) {
                    AddEmptyRow_Product();
                }

                dataGridProduct.View.ActiveEditor.EditValue = sRow["name"];

                // The finder's columns map onto the grid's names: code1 goes to pcode1 and code2
                // to pcode2.
                dtRow["norm"] = sRow["norm"];
                dtRow["buyprice"] = sRow["buyprice"];
                dtRow["saleprice"] = sRow["saleprice"];
                dtRow["code"] = sRow["code"];
                dtRow["name"] = sRow["name"];
                dtRow["ocode"] = sRow["ocode"];
                dtRow["pcode1"] = sRow["code1"];
                dtRow["pcode2"] = sRow["code2"];
                dtRow["pce_bcode1"] = sRow["pce_bcode1"];

                ///행별 실제할인율계산
                DispRealPercentage_Product(dataGridProduct.View.FocusedRowHandle);

                // The chosen product becomes m_Pcode and its customers are loaded, which also
                // fills the product labels.
                m_Pcode = int.Parse(sRow["code"].ToString());
                Search_Special();
            } else {
                dataGridProduct.View.HideEditor();
            }
        }
        #endregion


        #region 상품코드 중복 체크
        private bool Check_ProductCode(string _code) {
            // Returns false at the first product row whose code text equals the given code.
            for(int i = 0; i < m_dtTable_Product.Rows.Count; i++) {
                if(m_dtTable_Product.Rows[i]["code"].ToString() == _code) {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region AssignData_Product()
        private bool AssignData_Product(DataRow dtRow) {
            // The grid's code column is staged as pcode, followed by ocode, norm, the prices
            // (empty as 0) and the login user as updater. The result is true on every path.
            TableBase.ChangedAssign(dtRow, "pcode", dtRow["code"]);
            TableBase.ChangedAssign(dtRow, "ocode", dtRow["ocode"]);
            TableBase.ChangedAssign(dtRow, "norm", dtRow["norm"]);

            #region 매입단가 일경우
            if(dtRow["buyprice"].ToString() == "" || dtRow["buyprice"].ToString() == string.Empty) {
                TableBase.ChangedAssign(dtRow, "buyprice", 0);
            } else {
                TableBase.ChangedAssign(dtRow, "buyprice", dtRow["buyprice"]);
            }
            #endregion

            #region 매출단가 일경우
            if(dtRow["saleprice"].ToString() == "" || dtRow["saleprice"].ToString() == string.Empty) {
                TableBase.ChangedAssign(dtRow, "saleprice", 0);
            } else {
                TableBase.ChangedAssign(dtRow, "saleprice", dtRow["saleprice"]);
            }
            #endregion

            TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);
            return true;
        }
        #endregion

        #region btnDel_Click() : 특가DC 삭제(클릭시)
        /// <summary>
        /// 특가DC 삭제
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e) {
            // Deleting needs DEL rights; without them the method returns before any other check.
            if(!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.DEL, false, true, true)) {
                return;
            }
            // Under the ValriNor add-on only office 1 may delete. Other offices see the message
            // and the screen closes.
            if(GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1 ) {
                MessageBox.Show("해당기능은 본사에서만 가능합니다.", "확인");
                Close();
                return;
            }
            // A negative focused handle means no data row is focused, so a message is shown
            // instead of deleting.
            if(this.dataGridSpecial.View.FocusedRowHandle < 0) {
                MsgBox.ShowInformation(Properties.Resources.Str05422);
                return;
            }
            DataDelete(this.dataGridSpecial.View.FocusedRowHandle);
        }
        #endregion

        #region DataDelete() : 삭제
        /// <summary>
        /// 특가DC 삭제
        /// </summary>
        private bool DataDelete(int _rowHandle) {

            DataRow dtRow = m_dtTable.Rows[dataGridSpecial.GetListIndexByRowHandle(_rowHandle)];

            if(dtRow["nidx"].ToString() != String.Empty || dtRow["nidx"].ToString() != "") {
                //Yes/No여부를 먼저 물어본다.
                if(MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05401) == MessageBoxResult.No) {
                    return false;
                }

                // DeleteRow removes the record by its nidx. If it fails, focus returns to the grid
                // and false is returned.
                if(!this.m_dbObject.DeleteRow(dtRow["nidx"].ToString())) {
                    dataGridSpecial.View.Focus();
                    return false;
                }
                // The row keeps its customer but returns to the unsaved state: no key, dc 0, no
                // dates and savecheck 'False'. A new discount can be entered in it and will take
                // the insert path.
                dtRow["nidx"] = DBNull.Value;
                dtRow["dc"] = 0;
                dtRow["spPercentage"] = DBNull.Value;
                dtRow["start_date"] = DBNull.Value;
                dtRow["end_date"] = DBNull.Value;
                dtRow["savecheck"] = "False";

                // With dc at 0, the recomputed margin equals the product's plain margin.
                DispRealPercentage(_rowHandle);

                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                dataGridSpecial.View.Focus();
            } else {
                MsgBox.ShowInformation(Properties.Resources.Str05423);
                dataGridSpecial.View.Focus();

            }
            return true;
        }
        #endregion

        #region 실제할인율계산함수
        private void DispRealPercentage(int _Row) {
            // The real margin is the sale price minus the buy price and the discount amount, as a
            // percentage of the sale price. Example: sale 10000, buy 7000 and dc 500 give 2500 /
            // 10000 * 100 = 25. A sale price of 0 gives infinity or NaN, which is stored as null.
            DataRow dtRow = m_dtTable.Rows[dataGridSpecial.GetListIndexByRowHandle(_Row)];

            double dBP = 0;
            double dSP = 0;

            if(dtRow["buyprice"].ToString() != "" || dtRow["buyprice"].ToString() != string.Empty) {
                dBP = double.Parse(dtRow["buyprice"].ToString());
            }
            if(dtRow["saleprice"].ToString() != "" || dtRow["saleprice"].ToString() != string.Empty) {
                dSP = double.Parse(dtRow["saleprice"].ToString());
            }

            var dc = double.Parse(dtRow["dc"].ToString());

            double value = ((dSP - dBP - dc) / dSP) * 100;
            if(!Double.IsNaN(value) && !Double.IsInfinity(value)) {
                dtRow["spPercentage"] = value;
            } else {
                dtRow["spPercentage"] = DBNull.Value;
            }
        }

        private void DispRealPercentage_Product(int _Row) {
            // The plain margin has no discount: (sale - buy) / sale * 100. Sale 10000 and buy 7000
            // give 30, and a sale price of 0 stores null.
            DataRow dtRow = m_dtTable_Product.Rows[dataGridProduct.GetListIndexByRowHandle(_Row)];

            double dBP = 0;
            double dSP = 0;

            if(dtRow["buyprice"].ToString() != "" || dtRow["buyprice"].ToString() != string.Empty) {
                dBP = double.Parse(dtRow["buyprice"].ToString());
            }
            if(dtRow["saleprice"].ToString() != "" || dtRow["saleprice"].ToString() != string.Empty) {
                dSP = double.Parse(dtRow["saleprice"].ToString());
            }

            double value = ((dSP - dBP) / dSP) * 100;
            if(!Double.IsNaN(value) && !Double.IsInfinity(value)) {
                dtRow["pPercentage"] = value;
            } else {
                dtRow["pPercentage"] = DBNull.Value;
            }
        }
        #endregion

        #region btnProduct_Click() : 상품찾기
        private void btnProduct_Click(object sender, RoutedEventArgs e) {
            // The category popup's result sets the category box, and the product query runs again.
            var dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dlg.Owner = this.Owner;

            if(dlg.ShowDialog() == true) {
                this.cmbProduct.SelectedValue = dlg.Code2_Sub_Result;
                this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
        #endregion

        #region 실제할인율 타입 지정
        private void setpPercentage(System.Data.DataTable Table) {
            // Adds the margin column and fills each row with the formula of
            // DispRealPercentage_Product. It runs once per new table, because adding a column name
            // the table already has throws.
            Table.Columns.Add("pPercentage", typeof(double));

            for(int i = 0; i < Table.Rows.Count; i++) {
                double dBP = 0;
                double dSP = 0;

                if(Table.Rows[i]["buyprice"].ToString() != string.Empty || Table.Rows[i]["buyprice"].ToString() != "") {
                    dBP = double.Parse(Table.Rows[i]["buyprice"].ToString());
                }
                if(Table.Rows[i]["saleprice"].ToString() != string.Empty || Table.Rows[i]["saleprice"].ToString() != "") {
                    dSP = double.Parse(Table.Rows[i]["saleprice"].ToString());
                }
                double value = ((dSP - dBP) / dSP) * 100;
                if(!Double.IsNaN(value) && !Double.IsInfinity(value)) {
                    Table.Rows[i]["pPercentage"] = value;
                } else {
                    Table.Rows[i]["pPercentage"] = DBNull.Value;
                }
            }
        }

        private void setspPercentage(System.Data.DataTable Table) {
            // Same as setpPercentage for the discount table, but dc is also subtracted; the
            // query's IFNULL gives every loaded row a dc that parses.
            Table.Columns.Add("spPercentage", typeof(double));

            for(int i = 0; i < Table.Rows.Count; i++) {
                double dBP = 0;
                double dSP = 0;

                if(Table.Rows[i]["buyprice"].ToString() != string.Empty || Table.Rows[i]["buyprice"].ToString() != "") {
                    dBP = double.Parse(Table.Rows[i]["buyprice"].ToString());
                }
                if(Table.Rows[i]["saleprice"].ToString() != string.Empty || Table.Rows[i]["saleprice"].ToString() != "") {
                    dSP = double.Parse(Table.Rows[i]["saleprice"].ToString());
                }
                double dc = double.Parse(Table.Rows[i]["dc"].ToString());
                double value = ((dSP - dBP - dc) / dSP) * 100;
                if(!Double.IsNaN(value) && !Double.IsInfinity(value)) {
                    Table.Rows[i]["spPercentage"] = value;
                } else {
                    Table.Rows[i]["spPercentage"] = DBNull.Value;
                }

            }
        }
        #endregion

        #region chkLock_Click() : 수정할때 확인 창
        private void chkLock_Click(object sender, RoutedEventArgs e) {
            // Stores the checkbox state per mode so Window_Loaded restores it next time.
            m_cfgForm.SetValue("chkLock" + m_BizMode.ToString(), chkLock.IsChecked.ToString());
        }
        #endregion

        #region chkPrice_Click() : 특별가격 있음 체크 클릭시
        private void chkPrice_Click(object sender, RoutedEventArgs e) {
            // Stores the state per mode, then reloads the discount grid with or without the
            // saved-discount filter.
            m_cfgForm.SetValue("chkPrice" + m_BizMode.ToString(), chkPrice.IsChecked.ToString());
            Search_Special();
        }
        #endregion

        #region searchManageBox_Query(조회 모듈 이벤트) : 상품명, 지정상품, 규격 조회
        private void searchManageBox_Query(object sender, EventArgs e) {
            // A search from the product search box reruns the product query through the query
            // button.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // No removed item means nothing was selected before, as with the first selection made
            // in Window_Loaded, so no query runs then. The first load comes from
            // Window_ContentRendered.
            if(e.RemovedItems.Count == 0) {
                return;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if(e.RemovedItems.Count == 0) {
                return;
            }

            // The chosen category is stored per mode. With no selection, the value saved under the
            // plain cmbProduct key, or "-1", is stored instead.
            if(cmbProduct.SelectedValue != null) {
                this.m_cfgForm.SetValue("cmbProduct" + m_BizMode.ToString(), cmbProduct.SelectedValue.ToString());
            } else {
                this.m_cfgForm.SetValue("cmbProduct" + m_BizMode.ToString(), m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void dataGridProduct_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e) {
            if(e.RoutedEvent == null) {
                return;
            }

            // A row with a code sets m_Pcode to it. The blank row or no row gives -1, for which
            // Search_Special shows the placeholder labels when nothing comes back.
            var view = e.NewItem as DataRowView;
            if(view != null && view.Row["code"].ToString() != "") {
                m_Pcode = int.Parse(view.Row["code"].ToString());
            } else {
                m_Pcode = -1;
            }

            // The discount grid reloads on every change of the current product row.
            Search_Special();
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e) {
            if(m_dtTable.Rows.Count < 0) {
                MsgBox.ShowInformation(Properties.Resources.Str05419);
                return;
            }

            #region 미저장 된 것은 복사하지 못하게
            // Copying needs at least one row in the current discount table with a saved discount
            // key; otherwise a message is shown.
            bool isSave = false;
            for(int i = 0; i < m_dtTable.Rows.Count; i++) {
                if(m_dtTable.Rows[i]["nidx"].ToString() != null && m_dtTable.Rows[i]["nidx"].ToString() != "") {
                    isSave = true;
                    break;
                }
            }

            if(isSave == false) {
                MsgBox.ShowInformation(Properties.Resources.Str05402);
                return;
            }
            #endregion

            // A focused product row without a code returns without a message.
            if(this.dataGridProduct.GetCellValue(dataGridProduct.View.FocusedRowHandle, "code") == null) {
                return;
            }

            var name = this.dataGridProduct.GetCellValue(dataGridProduct.View.FocusedRowHandle, "name").ToString();
            var pcode = int.Parse(this.dataGridProduct.GetCellValue(dataGridProduct.View.FocusedRowHandle, "code").ToString());
            var ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());

            // The copy window receives the mode, the whole discount table, the product's name and
            // code, and the selected office.
            var newDlg = new SpecialDcProductCopyWindow(m_BizMode, m_dtTable, name, pcode, ocode);
            newDlg.Owner = this.Owner;

            newDlg.ShowDialog();
        }

        private void searchManageBox_Customers_Query(object sender, EventArgs e) {
            this.Search_Special();
        }

        private void dataGridProduct_CustomColumnSort(object sender, CustomColumnSortEventArgs e) {
            // Pins the row at the table's last index to one end. When it is one of the two
            // compared rows, the result is set here and its sign follows the sort order. Every
            // other pair falls back to the grid's normal comparison through Handled false.
            int lastRow = this.m_dtTable_Product.Rows.Count - 1;

            e.Handled = true;

            if(e.ListSourceRowIndex1 == lastRow) {
                e.Result = (e.SortOrder == ColumnSortOrder.Ascending) ? 1 : -1;
            } else if(e.ListSourceRowIndex2 == lastRow) {
                e.Result = (e.SortOrder == ColumnSortOrder.Ascending) ? -1 : 1;
            } else {
                e.Handled = false;
            }
        }

        private void dataGridSpecial_CustomColumnSort(object sender, CustomColumnSortEventArgs e) {
            // Same pinning for the last row of the discount table.
            int lastRow = this.m_dtTable.Rows.Count - 1;

            e.Handled = true;

            if(e.ListSourceRowIndex1 == lastRow) {
                e.Result = (e.SortOrder == ColumnSortOrder.Ascending) ? 1 : -1;
            } else if(e.ListSourceRowIndex2 == lastRow) {
                e.Result = (e.SortOrder == ColumnSortOrder.Ascending) ? -1 : 1;
            } else {
                e.Handled = false;
            }
        }

        private void buyprice_Validate(object sender, GridCellValidationEventArgs e) {
            //매입단가 수정권한
            if(GVar.Auth.IsEditBuyPrice == false) {
                MessageBox.Show("매입가 수정권한이 없습니다.");
                dataGridProduct.isCellValueChangedNotEvent = true;
                this.dataGridProduct.View.HideEditor();
            }
        }
    }
}
#pragma warning restore IDE1006
