/*
 * Edits per-customer, per-product order settings (ord_price and ord_qty) kept in
 * han_customer_x_product, using two tabs. Tab 0 (dataGrid1, m_dtTable_C) lists this office's
 * products for one chosen customer; tab 1 (dataGrid2, m_dtTable_P) lists the customers linked to
 * this office for one chosen product. Each refresh builds a base table by query, adds extra
 * columns, fills them from further queries, accepts changes and binds the table to the grid. Every
 * saved value, whether from a cell edit or a bulk button, goes through SaveTypeFunctoin to choose
 * insert or update on m_dbObject, and the row is rolled back on failure. Most commands branch on
 * myTabCtrl.SelectedIndex, so the active tab decides which grid and table they use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// HanOrderPolicyManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HanOrderPolicyManageUC : MdiChildCommon
    {
        /// <summary>
        /// Performs the row inserts and updates for both tabs; it is built once over GVar.Db and
        /// receives DataRows taken straight from the grid tables.
        /// </summary>
        private HanCustomerXProductTable m_dbObject = null;
        /// <summary>
        /// Product rows for tab 0, keyed by pcode after a refresh. It is null before the first
        /// query and after a refresh that stops at validation, which print, bulk change and copy
        /// all check for.
        /// </summary>
        private DataTable m_dtTable_C = null;
        /// <summary>
        /// Customer rows for tab 1, keyed by ccode after a refresh; the same null rules as the tab
        /// 0 table apply.
        /// </summary>
        private DataTable m_dtTable_P = null;
        /// <summary>
        /// Form-level user settings, loaded here and used by LoadedCommon on load and ClosingCommon
        /// on close.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Layout settings for dataGrid1, handed to SetMjStyle in InitSpread.
        /// </summary>
        private IConfigManager m_cfgGrid1 = null;
        /// <summary>
        /// Layout settings for dataGrid2, handed to SetMjStyle in InitSpread.
        /// </summary>
        private IConfigManager m_cfgGrid2 = null;

        #region HanOrderPolicyManageUC : UserControl
        /// <summary>
        /// 생성자
        /// </summary>
        public HanOrderPolicyManageUC()
        {
            InitializeComponent();
            m_dbObject = new HanCustomerXProductTable(GVar.Db);
            // The form config must exist before the grid configs, because their keys are built
            // from its ID with "_1" and "_2" appended.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");
        }
        #endregion

        #region HanOrderPolicyManageUC_Loaded()
        /// <summary>
        /// 로드 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when LoadedCommon fails, and in that case the
            // control closes instead of showing half-initialised combos.
            if (InitControls() == false)
                Close();

            return;
        }
        #endregion

        #region HanOrderPolicyManageUC_ContentRendered()
        /// <summary>
        /// 콘텐츠 렌더링 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The view permission is checked once the content is rendered. Failing it closes the
            // control before the office check runs.
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }

            // Only users whose office code is 1 may use this screen. Everyone else gets a
            // head-office-only message and the control closes.
            if (GVar.LoginUser.OfficeCode != 1)
            {
                System.Windows.MessageBox.Show("해당메뉴는 본사전용 메뉴입니다.", "확인");
                this.Close();
                return;
            }

            return;
        }
        #endregion

        #region HanOrderPolicyManageUC_Closing()
        /// <summary>
        /// 닫는 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form settings and both grid layouts are saved on every close, whichever tab is
            // active.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
        }
        #endregion

        #region HanOrderPolicyManageUC_PreviewKeyDown()
        /// <summary>
        /// 키다운 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5, F7, F8 and Escape are mapped to the query, print, Excel and close buttons only
            // when no modifier is held. Setting Handled stops the key from also reaching the grid.
            switch (e.Key)
            {
                // F5 runs the query through the button, so the same tab-dependent logic applies as
                // for a click.
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7: //인쇄
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8: //엑셀
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape: //닫기
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }

            return;
        }
        #endregion

        #region Button Events
        /// <summary>
        /// 인쇄 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the separate "(GV)PrintYn" permission on top of view access.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // Only the active tab's grid is printed. Each branch refuses when its table has not
            // been loaded or has no rows.
            if (myTabCtrl.SelectedIndex == 0)
            {
                if (m_dtTable_C == null || m_dtTable_C.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str05210);
                    return;
                }

                // Prints in landscape with the screen title as the header.
                MjDataGridPrintContent printcontent = new MjDataGridPrintContent();
                printcontent.Header.Title = Title;
                printcontent.IsLandscape = true;
                dataGrid1.PrintDialog(printcontent, false, null);
            }
            else
            {
                if (m_dtTable_P == null || m_dtTable_P.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str05210);
                    return;
                }

                // Same print settings as tab 0, applied to dataGrid2.
                MjDataGridPrintContent printcontent = new MjDataGridPrintContent();
                printcontent.Header.Title = Title;
                printcontent.IsLandscape = true;
                dataGrid2.PrintDialog(printcontent, false, null);
            }
        }

        /// <summary>
        /// 엑셀 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the active tab's grid as it stands. Unlike print, there is no check for
            // empty data here.
            if (myTabCtrl.SelectedIndex == 0)
                GMod.ExportToExcel(dataGrid1);
            else
                GMod.ExportToExcel(dataGrid2);
        }

        /// <summary>
        /// 조회 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // A query refreshes only the active tab; the other tab keeps its last table.
            if (myTabCtrl.SelectedIndex == 0)
            {
                RefreshSheet_C();
                return;
            }
            else
            {
                RefreshSheet_P();
                return;
            }
        }

        /// <summary>
        /// 닫기 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region ComboBox Events
        private void cmbAffCcode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when an item is selected for the first time, such as during
            // the initial combo fill. Only a real change from one item to another re-runs the
            // query.
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// The same first-selection guard applies to the category combo, so filling it in
        /// InitControls_C does not start a query.
        /// </summary>
        private void cmbProdCate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region btnProdCate_Click()
        /// <summary>
        /// 상품분류찾기 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnProdCate_Click(object sender, RoutedEventArgs e)
        {
            // The chosen sub-category code is written to cmbProdCate. This can raise its
            // SelectionChanged and so trigger a query.
            ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            window.Owner = this.Owner;
            if (window.ShowDialog() == true)
                cmbProdCate.SelectedValue = window.Code2_Sub_Result;

            return;
        }
        #endregion

        #region FindBox Events
        /// <summary>
        /// A successful product lookup re-runs the query at once; failed or cancelled lookups do
        /// nothing.
        /// </summary>
        private void fbProduct_C_AfterFind(object sender, bool succ)
        {
            if (succ == false)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// On focus, the finder's parameter type is re-checked against the PC setting that picks
        /// the full or the short product finder. The type is compared through ToString, which
        /// returns the nested type's full name, so only a mismatch causes a swap.
        /// </summary>
        private void fbProduct_C_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                if (fbProduct_C.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params(string.Empty);
                    // Tab 0 allows choosing several products. RefreshSheet_C then reads them
                    // through ResultMutiCode rather than Code.
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct_C.Parms = parms;
                }
            }
            else
            {
                if (fbProduct_C.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params(string.Empty);
                    parms.IsAllowMultiSelect = true;
                    parms.IsMultiQtyView = false;
                    fbProduct_C.Parms = parms;
                }
            }
        }

        /// <summary>
        /// The customer filter on tab 1 uses the same first-selection guard as the tab 0 combos.
        /// </summary>
        private void cmbAffCcode_P_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// A successful lookup on tab 1 re-runs the query, which then needs fbProduct_P.Code to be
        /// set.
        /// </summary>
        private void fbProduct_P_AfterFind(object sender, bool succ)
        {
            if (succ == false)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        private void fbProduct_P_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                if (fbProduct_P.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")
                {
                    ProductFindWindow.Params parms = new ProductFindWindow.Params(string.Empty);
                    // Tab 1 allows one product only, because RefreshSheet_P and the save path
                    // parse a single Code.
                    parms.IsAllowMultiSelect = false;
                    parms.IsMultiQtyView = false;
                    fbProduct_P.Parms = parms;
                }
            }
            else
            {
                if (fbProduct_P.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params(string.Empty);
                    parms.IsAllowMultiSelect = false;
                    parms.IsMultiQtyView = false;
                    fbProduct_P.Parms = parms;
                }
            }
        }
        #endregion

        #region InitControls()
        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private bool InitControls()
        {
            // LoadedCommon must succeed before any control is filled; otherwise the caller closes
            // the control.
            if (LoadedCommon(m_cfgForm) == false)
                return false;
            
            // Both tabs are prepared up front, so switching tabs needs no further setup.
            InitControls_C();
            InitControls_P();

            // InitSpread sets the grid styles and number formats. InitBulkOrdPricePanel fills the
            // multi-price combo used by the bulk price button.
            InitSpread();
            InitBulkOrdPricePanel();

            return true;
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copying works only on tab 0, because it reads m_dtTable_C and cmbAffCcode.
            if (myTabCtrl.SelectedIndex == 0)
            {
                ProdCopy();
                return;
            }
            else
            {
                System.Windows.MessageBox.Show("가맹점별 상품탭에서 사용이 가능합니다. ", "확인");
                return;
            }
        }
        #endregion

        #region InitControls_C()
        private void InitControls_C()
        {
            // The customer combo gets a manual top item at index 0, which RefreshSheet_C treats as
            // "no customer chosen".
            FillComboBoxUtil.Fill(cmbAffCcode, OfficesTable.GetFillComboBoxData_ValriNor(), Properties.Resources.Str05313, FillComboBoxUtil.TopItemType.MANUAL);

            // Index 0 of the category combo is the ALL item, meaning no category filter in
            // RefreshSheet_C.
            FillComboBoxUtil.Fill(cmbProdCate, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);
            // The two group combos allow several selections; an empty selection adds no filter.
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"));
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"));

            // The finder type follows the same PC setting that the GotFocus handlers re-check
            // later.
            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                fbProduct_C.Parms = parms;
            }
            else
            {
                ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                fbProduct_C.Parms = parms;
            }

            // Only ord_price and ord_qty are tab stops. Enter navigation on dataGrid1 skips every
            // other column.
            m_gridTabStops_C = "ord_price;ord_qty".Split(';');
        }
        #endregion

        #region InitControls_P()
        private void InitControls_P()
        {
            // Index 0 is the ALL item here, so tab 1 lists every linked customer unless one is
            // chosen.
            FillComboBoxUtil.Fill(cmbAffCcode_P, OfficesTable.GetFillComboBoxData_ValriNor(), FillComboBoxUtil.TopItemType.ALL);

            if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                ProductFindWindow.Params parms = new ProductFindWindow.Params("");
                parms.IsAllowMultiSelect = false;
                parms.IsMultiQtyView = false;
                fbProduct_P.Parms = parms;
            }
            else
            {
                ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params("");
                parms.IsAllowMultiSelect = false;
                parms.IsMultiQtyView = false;
                fbProduct_P.Parms = parms;
            }

            // Tab 1 uses the same two editable columns as tab 0.
            m_gridTabStops_P = "ord_price;ord_qty".Split(';');
        }
        #endregion

        #region InitSpread()
        private void InitSpread()
        {
            // The bulk quantity box uses the same decimal places as the ord_qty columns.
            txtBulkOrdQty.DecimalPlaces = GVar.ConfigDB.OptQtyDecNum;

            // MULTI_SELECT is needed by the bulk buttons and the copy, which all walk
            // SelectedItems.
            dataGrid1.SetMjStyle(m_cfgGrid1, this, MjDataGrid.MjDataGridStyle.MULTI_SELECT);
            // Price columns use the configured price precision and the quantity column the
            // quantity precision, the same for both grids.
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("ord_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("ord_qty", GVar.ConfigDB.OptQtyDecNum);

            dataGrid2.SetMjStyle(m_cfgGrid2, this, MjDataGrid.MjDataGridStyle.MULTI_SELECT);
            dataGrid2.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid2.SetColumnTypeNumber("ord_price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid2.SetColumnTypeNumber("ord_qty", GVar.ConfigDB.OptQtyDecNum);

            return;
        }
        #endregion

        #region RefreshSheet_C()
        /// <summary>
        /// 스프레드 시트 갱신
        /// </summary>
        private void RefreshSheet_C()
        {
            // The table and grid are cleared before validation. If the customer check fails, the
            // grid stays empty and other commands see a null table.
            m_dtTable_C = null;
            dataGrid1.ItemsSource = null;

            // Index 0 is the manual top item, so this rejects a missing customer choice.
            if (cmbAffCcode.SelectedIndex == 0)
            {
                System.Windows.MessageBox.Show("가맹점을 선택하여 주십시오.", "확인");
                return;
            }

            string query = string.Empty;
            query = "SELECT";
            query += " a.code as pcode, a.code1 as pcode1, a.code2 as pcode2, a.prod_cate_code,";
            query += " a.prod_cate_code2, a.prod_cate_code3,";
            query += " a.name as pname, a.norm as pnorm,";
            query += " b.saleprice,";
            query += " a.data_created, a.data_creator, a.data_updated, a.data_updater";
            query += " FROM product_m AS a";
            query += " INNER JOIN product_category AS pc ON a.prod_cate_code = pc.code";
            // The inner join on product_d for the login office keeps only products that have
            // detail rows for this office. Saleprice is that office's price.
            query += " INNER JOIN product_d AS b ON a.code = b.pcode AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            query += " WHERE";
            query += " a.code <> 1"; //벨소리

            // The product filter has a fixed order: multi-select codes, then a positive single
            // code, then a name match. For example, with no multi codes and Code "25" it adds "
            // AND a.code = 25". With no code and Text "milk" it adds a LIKE on '%milk%', with
            // single quotes doubled.
            if (fbProduct_C.ResultMutiCode == "" || fbProduct_C.ResultMutiCode == null)
            {
                if (fbProduct_C.Code != string.Empty && int.Parse(fbProduct_C.Code) > 0)
                {
                    query += " AND a.code = " + int.Parse(fbProduct_C.Code).ToString();
                }
                else
                {
                    if (fbProduct_C.Text != string.Empty)
                        query += " AND a.name LIKE '%" + fbProduct_C.Text.Replace("'", "''") + "%'";
                }
            }
            else
            {
                // ResultMutiCode is placed directly after "a.code", so it must carry its own
                // operator and list.
                query += string.Format(" AND a.code {0}", fbProduct_C.ResultMutiCode);
            }

            // A category choice matches by prefix on pc.code2, so sub-categories whose code starts
            // with the chosen code are included.
            if (cmbProdCate.SelectedIndex > 0)
                query += " AND pc.code2 LIKE '" + (cmbProdCate.SelectedValue?.ToString() ?? string.Empty).Replace("'", "''") + "%'";

            // GetComboBoxEditString supplies the condition text placed after the group column; it
            // is used only when at least one group is ticked.
            if (cmbProductGroup1.SelectedItems.Count > 0)
                query += string.Format(" AND a.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));

            if (cmbProductGroup2.SelectedItems.Count > 0)
                query += string.Format(" AND a.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));

            query += " ORDER BY a.code1, a.name";

            if (m_dtTable_C != null)
                m_dtTable_C.Dispose();

            // The three steps that follow depend on this order: columns are added first, because
            // the two fill steps write into them.
            m_dtTable_C = GVar.Db.GetDataTable(query);

            AddColTable_C();
            SetCategoryDT_C();
            SetCustomer_X_Product_C();

            // AcceptChanges makes the filled values the original version. A later RejectChanges
            // after a failed save then returns a row to what was loaded, not to empty.
            m_dtTable_C.AcceptChanges();
            // pcode becomes the primary key; rows are unique per product for the one customer.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_C, "pcode");

            dataGrid1.ItemsSource = m_dtTable_C;
            // Focusing the view raises dataview1_GotFocus, which opens an editor on the current
            // cell.
            dataGrid1.View.Focus();
        }
        #endregion

        #region Set1Table_C()
        /// <summary>
        /// 기본테이블 공간 만들기
        /// </summary>
        private void AddColTable_C()
        {
            // Adds columns the product query does not return. Category names default to empty
            // text. ord_price, ord_qty and ccode default to DBNull, meaning no setting exists yet.
            DataColumn dataCol = null;

            dataCol = new DataColumn("pclassnm1", typeof(string));
            dataCol.DefaultValue = string.Empty;
            m_dtTable_C.Columns.Add(dataCol);

            dataCol = new DataColumn("pclassnm2", typeof(string));
            dataCol.DefaultValue = string.Empty;
            m_dtTable_C.Columns.Add(dataCol);

            dataCol = new DataColumn("pclassnm3", typeof(string));
            dataCol.DefaultValue = string.Empty;
            m_dtTable_C.Columns.Add(dataCol);

            // A DBNull ord_price is what DbInsert_C and the copy use to tell a row without a saved
            // price.
            dataCol = new DataColumn("ord_price", typeof(double));
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_C.Columns.Add(dataCol);

            dataCol = new DataColumn("ord_qty", typeof(double));
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_C.Columns.Add(dataCol);

            dataCol = new DataColumn("ccode", typeof(int));
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_C.Columns.Add(dataCol);

            return;
        }
        #endregion

        #region SetCategoryDT_C
        /// <summary>
        ///상품분류 재정렬
        /// </summary>
        private void SetCategoryDT_C()
        {
            // Loads every product_category row flattened into three name levels by lv. Level 0
            // puts its own name first; level 1 puts cate1_name and then its own name; level 2
            // gives cate1_name, cate2_name and its own name. For example, a level-2 category X
            // under A and B yields A / B / X.
            string query = string.Empty;
            DataTable dtTemp = new DataTable();

            //상품분류링크 검색
            query = "SELECT CASE lv WHEN 0 THEN name WHEN 1 THEN cate1_name WHEN 2 THEN cate1_name END AS pclassnm1,";
            query += " CASE lv WHEN 0 THEN '' WHEN 1 THEN name WHEN 2 THEN cate2_name END AS pclassnm2,";
            query += " CASE lv WHEN 0 THEN '' WHEN 1 THEN '' WHEN 2 THEN name END AS pclassnm3, code";
            query += " FROM product_category";

            dtTemp = GVar.Db.GetDataTable(query);

            foreach (DataRow dr in m_dtTable_C.Rows)
            {
                // Looks up each product's category code in memory. Products with no matching
                // category keep the empty default names.
                DataRow[] dRows = dtTemp.Select(" code = " + dr["prod_cate_code"].ToString());
                if (dRows.Length != 0)
                {
                    dr["pclassnm1"] = dRows[0]["pclassnm1"];
                    dr["pclassnm2"] = dRows[0]["pclassnm2"];
                    dr["pclassnm3"] = dRows[0]["pclassnm3"];
                }
            }

            return;
        }
        #endregion

        #region SetCustomer_X_Product_C
        /// <summary>
        ///발주정책 재정렬
        /// </summary>
        private void SetCustomer_X_Product_C()
        {
            // Loads all saved settings for the selected customer and merges them into the product
            // rows by pcode.
            string query = string.Empty;
            DataTable dtTemp = new DataTable();

            query = "SELECT";
            query += " a.ccode, a.pcode, a.ord_price, a.ord_qty,";
            query += " a.data_created, a.data_creator, a.data_updated, a.data_updater";
            query += " FROM han_customer_x_product AS a";
            query += " WHERE";
            // cmbAffCcode holds a real customer here, because RefreshSheet_C has already rejected
            // index 0.
            query += " a.ccode = " + cmbAffCcode.SelectedValue.ToString();

            dtTemp = GVar.Db.GetDataTable(query);

            foreach (DataRow dr in m_dtTable_C.Rows)
            {
                // ccode is set on every row, matched or not. A product without a saved setting can
                // then be inserted for this customer on its first edit.
                dr["ccode"] = cmbAffCcode.SelectedValue.ToString();

                DataRow[] dRows = dtTemp.Select(" pcode = " + dr["pcode"].ToString());
                if (dRows.Length != 0)
                {
                    // The audit columns from product_m are replaced by those of the saved setting.
                    // Rows without a setting keep the product's audit values.
                    dr["data_created"] = dRows[0]["data_created"];
                    dr["data_creator"] = dRows[0]["data_creator"];
                    dr["data_updated"] = dRows[0]["data_updated"];
                    dr["data_updater"] = dRows[0]["data_updater"];

                    dr["ord_price"] = dRows[0]["ord_price"];
                    dr["ord_qty"] = dRows[0]["ord_qty"];
                    dr["ccode"] = dRows[0]["ccode"];
                }
            }

            return;
        }
        #endregion

        #region RefreshSheet_P()
        /// <summary>
        /// 스프레드 시트 갱신
        /// </summary>
        private void RefreshSheet_P()
        {
            // Clears first, as on tab 0, so a failed product check leaves tab 1 empty.
            m_dtTable_P = null;
            dataGrid2.ItemsSource = null;

            // A product must be chosen, because the fill steps parse fbProduct_P.Code as an
            // integer.
            if (fbProduct_P.Code == string.Empty)
            {
                System.Windows.MessageBox.Show("상품을 먼저 선택하여 주십시오.", "확인");
                return;
            }

            string query = string.Empty;
            // Rows are the customers linked from the login office through ocustlink, one per
            // ccode.
            query = "SELECT c.code1 AS ccode1, a.ccode, c.comp_name, c.comp_alias,";
            query += " c.data_created, c.data_creator, c.data_updated, c.data_updater";
            query += " FROM ocustlink AS a";
            query += " INNER JOIN customers AS c ON a.ccode = c.code";
            query += " WHERE";
            query += " a.ocode_from = " + GVar.LoginUser.OfficeCode.ToString();

            // Index 0 is ALL; any other choice narrows the list to that one customer.
            if (cmbAffCcode_P.SelectedIndex > 0)
                query += " AND a.ccode = " + cmbAffCcode_P.SelectedValue.ToString();

            query += " ORDER BY c.code1";

            if (m_dtTable_P != null)
                m_dtTable_P.Dispose();

            m_dtTable_P = GVar.Db.GetDataTable(query);

            // Columns are added before the product and setting fills, which write into them.
            AddColTable_P();
            SetProdBase_P();
            SetCustomer_X_Product_P();

            m_dtTable_P.AcceptChanges();
            // ccode becomes the primary key, since each customer appears once for the chosen
            // product.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_P, "ccode");

            dataGrid2.ItemsSource = m_dtTable_P;
            dataGrid2.View.Focus();
        }
        #endregion

        #region AddColTable_P()
        /// <summary>
        /// 기본테이블 공간 만들기
        /// </summary>
        private void AddColTable_P()
        {
            // Gives customer rows the same product and setting column names as tab 0. The save and
            // bulk methods read pcode, saleprice, ord_price and ord_qty by name and so work on
            // either table. Every default is DBNull.
            DataColumn dataCol = null;

            dataCol = new DataColumn("pcode", typeof(int));
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_P.Columns.Add(dataCol);

            dataCol = new DataColumn("pcode1", typeof(string));
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_P.Columns.Add(dataCol);

            dataCol = new DataColumn("pcode2", typeof(string));
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_P.Columns.Add(dataCol);

            dataCol = new DataColumn("prod_cate_code", typeof(int));
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_P.Columns.Add(dataCol);

            dataCol = new DataColumn("prod_cate_code2", typeof(int));
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_P.Columns.Add(dataCol);

            dataCol = new DataColumn("prod_cate_code3", typeof(int));
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_P.Columns.Add(dataCol);

            dataCol = new DataColumn("pname", typeof(string));
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_P.Columns.Add(dataCol);

            dataCol = new DataColumn("pnorm", typeof(string));
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_P.Columns.Add(dataCol);

            dataCol = new DataColumn("saleprice", typeof(double));
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_P.Columns.Add(dataCol);

            dataCol = new DataColumn("ord_price", typeof(double));
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_P.Columns.Add(dataCol);

            dataCol = new DataColumn("ord_qty", typeof(double));
            dataCol.DefaultValue = DBNull.Value;
            m_dtTable_P.Columns.Add(dataCol);

            return;
        }
        #endregion

        #region SetProdBase_P()
        /// <summary>
        ///상품분류 세팅
        /// </summary>
        private void SetProdBase_P()
        {
            // Reads the one chosen product with this office's detail and copies it into every
            // customer row.
            string query = string.Empty;
            DataTable dtTemp = null;

            query = "SELECT";
            query += " a.code, a.code1, a.code2, a.prod_cate_code,";
            query += " a.prod_cate_code2, a.prod_cate_code3,";
            query += " a.name, a.norm,";
            query += " b.saleprice";
            query += " FROM product_m AS a";
            query += " INNER JOIN product_d AS b ON a.code = b.pcode AND b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            query += " WHERE";
            query += " a.code = " + int.Parse(fbProduct_P.Code).ToString();

            dtTemp = GVar.Db.GetDataTable(query);

            // If the product has no detail row for this office, nothing is copied. pcode then
            // stays DBNull in every row.
            if (dtTemp == null)
                return;

            if (dtTemp.Rows.Count == 0)
                return;

            foreach (DataRow dr in m_dtTable_P.Rows)
            {
                dr["pcode"] = dtTemp.Rows[0]["code"];
                dr["pcode1"] = dtTemp.Rows[0]["code1"];
                dr["pcode2"] = dtTemp.Rows[0]["code2"];
                dr["prod_cate_code"] = dtTemp.Rows[0]["prod_cate_code"];
                dr["prod_cate_code2"] = dtTemp.Rows[0]["prod_cate_code2"];
                dr["prod_cate_code3"] = dtTemp.Rows[0]["prod_cate_code3"];
                dr["pname"] = dtTemp.Rows[0]["name"];
                dr["pnorm"] = dtTemp.Rows[0]["norm"];
                dr["saleprice"] = dtTemp.Rows[0]["saleprice"];
            }

            return;
        }
        #endregion

        #region SetCustomer_X_Product_P()
        /// <summary>
        ///발주정책 추가
        /// </summary>
        private void SetCustomer_X_Product_P()
        {
            // Loads the chosen product's settings across all customers and merges each one into
            // the customer row with the same ccode.
            string query = string.Empty;
            DataTable dtTemp = new DataTable();

            query = "SELECT";
            query += " a.ccode, a.pcode, a.ord_price, a.ord_qty,";
            query += " a.data_created, a.data_creator, a.data_updated, a.data_updater";
            query += " FROM han_customer_x_product AS a";
            query += " WHERE";
            query += " a.pcode = " + int.Parse(fbProduct_P.Code).ToString();

            dtTemp = GVar.Db.GetDataTable(query);

            foreach (DataRow dr in m_dtTable_P.Rows)
            {
                DataRow[] dRows = dtTemp.Select(" ccode = " + dr["ccode"].ToString());
                if (dRows.Length != 0)
                {
                    dr["ord_price"] = dRows[0]["ord_price"];
                    dr["ord_qty"] = dRows[0]["ord_qty"];
                    dr["data_created"] = dRows[0]["data_created"];
                    dr["data_creator"] = dRows[0]["data_creator"];
                    dr["data_updated"] = dRows[0]["data_updated"];
                    dr["data_updater"] = dRows[0]["data_updater"];
                }
            }

            return;
        }
        #endregion

        #region Event : CurrentColumnChanged

        /// <summary>
        /// After Enter moves the current column, a column that is not a tab stop is skipped with
        /// MoveNextCell. That move raises this event again while Enter is still registered, so the
        /// focus lands on ord_price or ord_qty.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            // Column changes raised during construction are ignored.
            if (IsInitialized == false)
                return;

            // [Enter] 키로 자료수정했는지 확인
            if ((Keyboard.IsKeyDown(Key.Return) || dataGrid1.IsEnterKeyPressed) == false)
                return;

            if (IsTabStopColumn_C(e.NewColumn.FieldName) == false)
                dataview1.MoveNextCell();
        }
        #endregion

        #region Event : CellValueChanged
        /// <summary>
        /// Validates the edited value, then saves the row at once: insert when no setting exists,
        /// update when exactly one does.
        /// </summary>
        private void dataview1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)
                return;

            bool result = false;
            int saveType = 0; //0:삽입, 1:변경

            DataRowView dv = (DataRowView)dataGrid1.GetRow(e.RowHandle);
            // The row handle is converted to a list index, because the grid's row order can differ
            // from m_dtTable_C after sorting.
            int indexRow = dataGrid1.GetListIndexByRowHandle(e.RowHandle);
            DataRow dt = m_dtTable_C.Rows[indexRow];
            // Both keys are parsed from the row. ccode is always filled on tab 0, because
            // SetCustomer_X_Product_C sets it on every row.
            int nCcode = int.Parse(dt["ccode"].ToString());
            int nPcode = int.Parse(dt["pcode"].ToString());

            if (e.Column.FieldName == "ord_price")
            {
                // A negative price is refused and 0 is allowed. The old value is restored, the
                // first tab-stop column is made current and the row is reselected.
                if (GMod.ConvertToDouble(dv.Row["ord_price"]) < 0)
                {
                    System.Windows.MessageBox.Show("발주단가가 0 이하는 입력 할 수 없습니다.", Properties.Resources.Str01055);
                    dv.Row[e.Column.FieldName] = e.OldValue;
                    dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn_C);
                    dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);

                    return;
                }
            }
            else if (e.Column.FieldName == "ord_qty")
            {
                // Quantities below 1 are refused. For example, typing 0 restores the previous
                // value and keeps the focus in the grid.
                if (GMod.ConvertToDouble(dv.Row["ord_qty"]) < 1)
                {
                    System.Windows.MessageBox.Show("최소발주수량은 0 이상으로 입력하여 주십시오.", Properties.Resources.Str01055);
                    dv.Row[e.Column.FieldName] = e.OldValue;
                    dataGrid1.CurrentColumn = dataGrid1.GetFirstTabColumn(IsTabStopColumn_C);
                    dataGrid1.SelectItem(dataGrid1.View.FocusedRowHandle);
                    return;
                }
            }

            // A pending edit is ended so the proposed value becomes the current one before it is
            // saved.
            if (dt.RowState == DataRowState.Unchanged && dt.HasVersion(DataRowVersion.Proposed))
                dt.EndEdit();

            // The count of existing rows picks the action: 0 inserts and 1 updates. Any other
            // count saves nothing, so result stays false and the row is rolled back.
            saveType = SaveTypeFunctoin(nCcode, nPcode);

            if (saveType == 0)
                result = DbInsert_C(dt);
            else if (saveType == 1)
                result = DbUpdate_C(dt);

            // RejectChanges returns the row to the version from the last AcceptChanges, which is
            // the loaded data.
            if (!result)
                dt.RejectChanges();
        }
        #endregion

        #region Event : DbInsert_C()
        /// <summary>
        /// Fills the fields a new setting needs before inserting. A missing price takes the row's
        /// saleprice and a missing quantity becomes 1. For example, setting only qty 5 on a product
        /// sold at 1200 inserts price 1200 and qty 5.
        /// </summary>
        private bool DbInsert_C(DataRow _dtRow)
        {
            if (_dtRow["ord_price"] == null
                || _dtRow["ord_price"] == DBNull.Value)
            {
                _dtRow["ord_price"] = _dtRow["saleprice"];
            }

            if (_dtRow["ord_qty"] == null
                || _dtRow["ord_qty"] == DBNull.Value)
            {
                _dtRow["ord_qty"] = 1;
            }

            // The creator and updater are both set to the current user. These are row edits too,
            // so a failed save's RejectChanges also undoes them.
            _dtRow["data_creator"] = GVar.LoginUser.UserCode;
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbObject.InsertRow(_dtRow, true))
                return false;

            return true;
        }
        #endregion

        #region Event : DbUpdate_C()
        /// <summary>
        /// Only the updater changes before the update; all other columns are saved as they are in
        /// the row.
        /// </summary>
        private bool DbUpdate_C(DataRow _dtRow)
        {
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            return m_dbObject.UpdateRow(_dtRow, true);
        }
        #endregion

        #region Event : GotFocus
        /// <summary>
        /// When the grid view gains focus with data loaded and no editor open, an editor is opened
        /// on the focused cell. m_bShowEditorNo_C is true only while that call runs.
        /// </summary>
        private void dataview1_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_C != null && m_dtTable_C.Rows.Count >= 1 && dataview1.ActiveEditor == null)
            {
                m_bShowEditorNo_C = true;
                dataview1.ShowEditor();
                m_bShowEditorNo_C = false;
            }
        }
        #endregion

        #region Event : ShownEditor()
        /// <summary>
        /// SelectAll is queued on the dispatcher so it runs after the editor has finished showing;
        /// typing then replaces the whole value.
        /// </summary>
        private void dataview1_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView dv = (DataRowView)e.Row;

            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }
        #endregion

        #region Event : IsTabStopColumn()
        /// <summary>
        /// Filled by InitControls_C. While it is null, every column counts as a tab stop.
        /// </summary>
        private string[] m_gridTabStops_C = null;
        /// <summary>
        /// Set only around the ShowEditor call in dataview1_GotFocus.
        /// </summary>
        private bool m_bShowEditorNo_C = false;

        private void dataview1_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
        }

        /// <summary>
        /// Decides which columns Enter navigation and the validation refocus may land on, by field
        /// name.
        /// </summary>
        private bool IsTabStopColumn_C(string _fieldName)
        {
            if (m_gridTabStops_C == null)
                return true;

            return m_gridTabStops_C.Contains(_fieldName);
        }
        #endregion

        #region Event : CurrentColumnChanged

        /// <summary>
        /// Tab 1 version of the Enter skipping, using dataview2 and the tab 1 stop list.
        /// </summary>
        private void dataGrid2_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (IsInitialized == false)
                return;

            // [Enter] 키로 자료수정했는지 확인
            if ((Keyboard.IsKeyDown(Key.Return) || dataGrid2.IsEnterKeyPressed) == false)
                return;

            if (IsTabStopColumn_P(e.NewColumn.FieldName) == false)
                dataview2.MoveNextCell();
        }
        #endregion

        #region Event : CellValueChanged
        /// <summary>
        /// Tab 1 version of the cell edit save. The rules match tab 0, but ccode comes from the
        /// customer query and pcode from SetProdBase_P.
        /// </summary>
        private void dataview2_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value)
                return;

            bool result = false;
            int saveType = 0; //0:삽입, 1:변경

            DataRowView dv = (DataRowView)dataGrid2.GetRow(e.RowHandle);
            int indexRow = dataGrid2.GetListIndexByRowHandle(e.RowHandle);
            DataRow dt = m_dtTable_P.Rows[indexRow];
            int nCcode = int.Parse(dt["ccode"].ToString());
            // pcode is filled only if SetProdBase_P found the product for this office.
            int nPcode = int.Parse(dt["pcode"].ToString());

            if (e.Column.FieldName == "ord_price")
            {
                // The same negative-price rule as tab 0, restoring the old value and refocusing
                // dataGrid2.
                if (GMod.ConvertToDouble(dv.Row["ord_price"]) < 0)
                {
                    System.Windows.MessageBox.Show("발주단가가 0 이하는 입력 할 수 없습니다.", Properties.Resources.Str01055);
                    dv.Row[e.Column.FieldName] = e.OldValue;
                    dataGrid2.CurrentColumn = dataGrid2.GetFirstTabColumn(IsTabStopColumn_P);
                    dataGrid2.SelectItem(dataGrid2.View.FocusedRowHandle);

                    return;
                }
            }
            else if (e.Column.FieldName == "ord_qty")
            {
                // The same minimum quantity of 1 as tab 0.
                if (GMod.ConvertToDouble(dv.Row["ord_qty"]) < 1)
                {
                    System.Windows.MessageBox.Show("최소발주수량은 0 이상으로 입력하여 주십시오.", Properties.Resources.Str01055);
                    dv.Row[e.Column.FieldName] = e.OldValue;
                    dataGrid2.CurrentColumn = dataGrid2.GetFirstTabColumn(IsTabStopColumn_P);
                    dataGrid2.SelectItem(dataGrid2.View.FocusedRowHandle);
                    return;
                }
            }

            // Commits the pending edit before saving, as on tab 0.
            if (dt.RowState == DataRowState.Unchanged && dt.HasVersion(DataRowVersion.Proposed))
                dt.EndEdit();

            // A count of 0 inserts and 1 updates. Any other count leaves result false and rolls
            // the row back.
            saveType = SaveTypeFunctoin(nCcode, nPcode);

            if (saveType == 0)
                result = DbInsert_P(dt);
            else if (saveType == 1)
                result = DbUpdate_P(dt);

            if (!result)
                dt.RejectChanges();
        }
        #endregion

        #region Event : DbInsert_P()
        /// <summary>
        /// Same defaults as DbInsert_C: a missing price takes saleprice and a missing quantity
        /// becomes 1. saleprice here is the one copied in by SetProdBase_P.
        /// </summary>
        private bool DbInsert_P(DataRow _dtRow)
        {
            if (_dtRow["ord_price"] == null
                || _dtRow["ord_price"] == DBNull.Value)
            {
                _dtRow["ord_price"] = _dtRow["saleprice"];
            }

            if (_dtRow["ord_qty"] == null
                || _dtRow["ord_qty"] == DBNull.Value)
            {
                _dtRow["ord_qty"] = 1;
            }

            _dtRow["data_creator"] = GVar.LoginUser.UserCode;
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbObject.InsertRow(_dtRow, true))
                return false;

            return true;
        }
        #endregion

        #region Event : DbUpdate_P()
        /// <summary>
        /// Stamps the updater and updates the tab 1 row through the shared table object.
        /// </summary>
        private bool DbUpdate_P(DataRow _dtRow)
        {
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            return m_dbObject.UpdateRow(_dtRow, true);
        }
        #endregion

        #region Event : GotFocus
        /// <summary>
        /// Opens an editor when dataview2 gains focus with rows loaded, as on tab 0.
        /// </summary>
        private void dataview2_GotFocus(object sender, RoutedEventArgs e)
        {
            if (m_dtTable_P != null && m_dtTable_P.Rows.Count >= 1 && dataview2.ActiveEditor == null)
            {
                m_bShowEditorNo_P = true;
                dataview2.ShowEditor();
                m_bShowEditorNo_P = false;
            }
        }
        #endregion

        #region Event : ShownEditor()
        /// <summary>
        /// Queues SelectAll for after the editor has shown, so typing replaces the value.
        /// </summary>
        private void dataview2_ShownEditor(object sender, EditorEventArgs e)
        {
            DataRowView dv = (DataRowView)e.Row;

            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }
        #endregion

        #region Event : IsTabStopColumn()
        /// <summary>
        /// Filled by InitControls_P. While null, every column counts as a tab stop.
        /// </summary>
        private string[] m_gridTabStops_P = null;
        private bool m_bShowEditorNo_P = false;

        private void dataview2_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
        }

        /// <summary>
        /// Tab stop test for dataGrid2 navigation and validation refocus.
        /// </summary>
        private bool IsTabStopColumn_P(string _fieldName)
        {
            if (m_gridTabStops_P == null)
                return true;

            return m_gridTabStops_P.Contains(_fieldName);
        }
        #endregion

        /// <summary>
        /// Returns how many han_customer_x_product rows exist for the customer and product pair.
        /// The name suggests a type, but the value is a count, which callers read as 0 meaning
        /// insert.
        /// </summary>
        private int SaveTypeFunctoin(int _iCcode, int _iPcode)
        {
            DataTable dtTemp = null;

            string query = string.Empty;
            query = "SELECT COUNT(*) AS cnt FROM han_customer_x_product";
            query += " WHERE";
            query += string.Format(" ccode = {0} ", _iCcode);
            query += string.Format(" AND pcode = {0}", _iPcode);

            if (dtTemp != null)
                dtTemp.Dispose();

            dtTemp = GVar.Db.GetDataTable(query);

            // COUNT(*) always returns one row, so reading Rows[0] is valid when the query
            // succeeds.
            return int.Parse(dtTemp.Rows[0]["cnt"].ToString());
        }

        #region 일괄변경

        /// <summary>
        /// 일괄변경 패널 초기화
        /// </summary>
        private void InitBulkOrdPricePanel()
        {
            // Fills the multi-price number combo for sale mode; the bulk price button reads its
            // items as KeyValuePair<int, string>.
            MultpriceTable.GetFillComboBoxMultiPrice(cmbMultiPriceSeq, BizMode.SALE);
        }

        private void rdoMultiPrice_Checked(object sender, RoutedEventArgs e)
        {
            // The multi-price combo is enabled only while the multi-price option is checked.
            cmbMultiPriceSeq.IsEnabled = true;
        }

        private void rdoMultiPrice_Unchecked(object sender, RoutedEventArgs e)
        {
            cmbMultiPriceSeq.IsEnabled = false;
        }

        /// <summary>
        /// 발주단가 일괄변경 버튼
        /// </summary>
        private void btnBulkOrdPrice_Click(object sender, RoutedEventArgs e)
        {
            // Sets ord_price for every selected row of the active tab. The price comes from
            // product_d or a multi-price entry, and each changed row is saved on its own.
            bool isMainTab = (myTabCtrl.SelectedIndex == 0);
            MjDataGrid targetGrid = isMainTab ? dataGrid1 : dataGrid2;
            DataTable targetTable = isMainTab ? m_dtTable_C : m_dtTable_P;

            if (targetTable == null || targetTable.Rows.Count == 0)
            {
                MsgBox.ShowInformation("먼저 자료를 조회하여 주십시오.");
                return;
            }

            if (targetGrid.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("일괄변경할 항목을 선택하여 주십시오.");
                return;
            }

            // A multi-price number must be chosen and be positive; 0 stays when another price
            // source is used.
            int multiPriceSeq = 0;
            if (rdoMultiPrice.IsChecked == true)
            {
                if (cmbMultiPriceSeq.SelectedItem == null)
                {
                    MsgBox.ShowInformation("다중단가 번호를 선택하여 주십시오.");
                    return;
                }

                KeyValuePair<int, string> kvp = (KeyValuePair<int, string>)cmbMultiPriceSeq.SelectedItem;
                multiPriceSeq = kvp.Key;
                if (multiPriceSeq <= 0)
                {
                    MsgBox.ShowInformation("다중단가 번호를 선택하여 주십시오.");
                    return;
                }
            }

            // 선택상품 pcode 목록 구성
            var sbPcodes = new System.Text.StringBuilder();
            // Builds a comma list of positive pcodes for an IN clause. For example, selected rows
            // with pcodes 12, 0 and 37 give "12,37". If none is positive, the method returns
            // without a message.
            foreach (var item in targetGrid.SelectedItems)
            {
                DataRow dataRow = ((DataRowView)item).Row;
                int pcode = GMod.ConvertToInt(dataRow["pcode"]);
                if (pcode <= 0) continue;
                if (sbPcodes.Length > 0) sbPcodes.Append(",");
                sbPcodes.Append(pcode);
            }
            if (sbPcodes.Length == 0) return;
            string pcodeList = sbPcodes.ToString();

            // 단가 데이터 미리 조회 (product_d/multi_price에서)
            DataTable dtPriceMap = null;
            // For a multi-price number, the entries for this office, biztype 1 and that number are
            // read together with the product's buy, sale and base prices, which GetMultiPrice
            // needs to work out the final price.
            if (rdoMultiPrice.IsChecked == true)
            {
                // 다중단가: multi_price + product_d(출고매입단가, 부과단가, 공급단가 포함)
                string mpQuery = string.Format(
                    "SELECT mp.pcode, mp.price, mp.price_type, pd.buyprice, pd.saleprice, pd.baseprice " +
                    "FROM multi_price mp " +
                    "INNER JOIN product_d pd ON mp.pcode = pd.pcode AND pd.ocode = {0} " +
                    "WHERE mp.ocode = {0} AND mp.biztype = 1 AND mp.seq = {1} " +
                    "AND mp.pcode IN ({2})",
                    GVar.LoginUser.OfficeCode, multiPriceSeq, pcodeList);
                dtPriceMap = GVar.Db.GetDataTable(mpQuery);
            }
            else
            {
                // 출고매입단가 / 판매단가 / 부과단가(공급가)
                string priceField = "saleprice";
                if (rdoBuyprice.IsChecked == true) priceField = "buyprice";
                else if (rdoBaseprice.IsChecked == true) priceField = "baseprice";
                
                string productQuery = string.Format(
                    "SELECT pcode, {0} AS price FROM product_d WHERE ocode = {1} AND pcode IN ({2})",
                    priceField, GVar.LoginUser.OfficeCode, pcodeList);
                dtPriceMap = GVar.Db.GetDataTable(productQuery);
            }

            if (dtPriceMap == null)
            {
                MsgBox.ShowExclamation("단가 조회 중 오류가 발생했습니다.");
                return;
            }

            int nUpdated = 0;
            int nNotFound = 0;

            // WaitDialog 표시
            MjWpfForms.WaitDialog dlg = new MjWpfForms.WaitDialog(this.Owner, "선택상품 발주단가 일괄변경중...");

            // 루프 처리 (메모리 연산 + 필요한 것만 DB 조회)
            foreach (var item in targetGrid.SelectedItems)
            {
                DataRow dataRow = ((DataRowView)item).Row;
                int pcode = GMod.ConvertToInt(dataRow["pcode"]);

                // 메모리에서 단가 조회
                DataRow[] priceRows = dtPriceMap.Select("pcode = " + pcode);
                if (priceRows.Length == 0)
                {
                    nNotFound++;
                    continue;
                }

                double targetPrice;
                if (rdoMultiPrice.IsChecked == true)
                {
                    double mpPrice = GMod.ConvertToDouble(priceRows[0]["price"]);
                    int mpType = GMod.ConvertToInt(priceRows[0]["price_type"]);
                    double mpBuy = GMod.ConvertToDouble(priceRows[0]["buyprice"]);
                    double mpSale = GMod.ConvertToDouble(priceRows[0]["saleprice"]);
                    double mpBase = GMod.ConvertToDouble(priceRows[0]["baseprice"]);

                    // A result of -1 from GetMultiPrice is treated as "no price", like a missing
                    // entry.
                    targetPrice = DbObject.FnPrice.GetMultiPrice(mpPrice, BizMode.SALE, mpType, mpBuy, mpSale, mpBase);
                    if (targetPrice == -1)
                    {
                        nNotFound++;
                        continue;
                    }
                }
                else
                {
                    targetPrice = GMod.ConvertToDouble(priceRows[0]["price"]);
                }

                // 현재값과 비교 후 변경
                double currentPrice = (dataRow["ord_price"] != DBNull.Value) ? GMod.ConvertToDouble(dataRow["ord_price"]) : -1;
                if (currentPrice != targetPrice)
                {
                    dataRow["ord_price"] = targetPrice;

                    // DB 저장
                    int ccode = GMod.ConvertToInt(dataRow["ccode"]);
                    int pcodeVal = GMod.ConvertToInt(dataRow["pcode"]);
                    // The existence check is repeated for each row. Here a count of 0 inserts and
                    // any other count updates.
                    int saveType = SaveTypeFunctoin(ccode, pcodeVal);

                    bool saveResult;
                    if (saveType == 0)
                        saveResult = isMainTab ? DbInsert_C(dataRow) : DbInsert_P(dataRow);
                    else
                        saveResult = isMainTab ? DbUpdate_C(dataRow) : DbUpdate_P(dataRow);

                    // A failed save rolls that row back to its loaded values, and only successes
                    // are counted.
                    if (saveResult)
                        nUpdated++;
                    else
                        dataRow.RejectChanges();
                }
            }

            if (dlg != null) { dlg.Close(); dlg = null; }

            // The summary gives the number of changed rows and, if any were skipped for lack of a
            // price, that count on a second line.
            string msg = string.Format("{0}건 변경 완료.", nUpdated);
            if (nNotFound > 0) msg += string.Format("\n({0}건은 해당 단가가 없어 변경하지 않았습니다.)", nNotFound);
            MsgBox.ShowInformation(msg);
        }

        /// <summary>
        /// 발주수량 일괄변경 버튼
        /// </summary>
        private void btnBulkOrdQty_Click(object sender, RoutedEventArgs e)
        {
            // Sets ord_qty for every selected row of the active tab to the entered value and saves
            // each changed row.
            bool isMainTab = (myTabCtrl.SelectedIndex == 0);
            MjDataGrid targetGrid = isMainTab ? dataGrid1 : dataGrid2;
            DataTable targetTable = isMainTab ? m_dtTable_C : m_dtTable_P;

            if (targetTable == null || targetTable.Rows.Count == 0)
            {
                MsgBox.ShowInformation("먼저 자료를 조회하여 주십시오.");
                return;
            }

            if (targetGrid.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("일괄변경할 항목을 선택하여 주십시오.");
                return;
            }

            double ordQty;
            // The quantity must parse as a number and be at least 1, the same minimum as a cell
            // edit.
            if (double.TryParse(txtBulkOrdQty.Text.Trim(), out ordQty) == false || ordQty < 1)
            {
                MsgBox.ShowInformation("발주수량은 1 이상의 숫자를 입력하여 주십시오.");
                txtBulkOrdQty.Focus();
                return;
            }

            // WaitDialog 표시
            int nUpdated = 0;
            MjWpfForms.WaitDialog dlg = new MjWpfForms.WaitDialog(this.Owner, Properties.Resources.Str05403);

            foreach (var item in targetGrid.SelectedItems)
            {
                DataRow dataRow = ((DataRowView)item).Row;
                // A DBNull quantity counts as -1, so it always differs from a valid entry. Rows
                // already holding the value are skipped.
                double currentQty = (dataRow["ord_qty"] != DBNull.Value) ? GMod.ConvertToDouble(dataRow["ord_qty"]) : -1;
                if (currentQty != ordQty)
                {
                    dataRow["ord_qty"] = ordQty;

                    // DB 저장
                    int ccode = GMod.ConvertToInt(dataRow["ccode"]);
                    int pcode = GMod.ConvertToInt(dataRow["pcode"]);
                    // As in the bulk price loop, 0 inserts and any other count updates.
                    int saveType = SaveTypeFunctoin(ccode, pcode);

                    bool saveResult;
                    if (saveType == 0)
                        saveResult = isMainTab ? DbInsert_C(dataRow) : DbInsert_P(dataRow);
                    else
                        saveResult = isMainTab ? DbUpdate_C(dataRow) : DbUpdate_P(dataRow);

                    // A failed save reverts the row; nUpdated counts only successful saves.
                    if (saveResult)
                        nUpdated++;
                    else
                        dataRow.RejectChanges();
                }
            }

            if (dlg != null) { dlg.Close(); dlg = null; }

            MsgBox.ShowInformation(string.Format("{0}건 변경 완료.", nUpdated));
        }

        #endregion

        #region ProdCopy()
        /// <summary>
        /// Collects the selected tab 0 rows that hold a price or a quantity into a copy of the
        /// table, and opens HanOrderPolicyCopyWindow with them and the source customer.
        /// </summary>
        private void ProdCopy()
        {

            // ① 변수 선언 및 기본값 설정
            DataTable dtTemp = null;
            string affiliateCocde = string.Empty;
            string affiliateName = string.Empty;

            // ② 복사 대상 데이터 유효성 확인
            if (m_dtTable_C == null)
            {
                MsgBox.ShowInformation("먼저 자료 조회 후 [복사]가능합니다.");
                return;
            }
            if (m_dtTable_C.Rows.Count == 0)
            {
                MsgBox.ShowInformation("먼저 자료 조회 후 [복사]가능합니다.");
                return;
            }

            // ③ 선택된 항목 확인
            if (dataGrid1.SelectedItems.Count <= 0)
            {
                MsgBox.ShowInformation("복사 할 자료를 선택하여 주십시오.");
                return;
            }

            // ④ 데이터 건수 확인
            bool check = false;
            // A pre-check that stops early when none of the selected rows has a saved value.
            foreach (DataRowView drView in dataGrid1.SelectedItems)
            {
                if (drView.Row["ord_price"] != DBNull.Value
                    || drView.Row["ord_qty"] != DBNull.Value)
                {
                    check = true;
                    break;
                }
            }

            if (check == false)
            {
                MsgBox.ShowInformation("복사할 자료가 한건도 없습니다.");
                return;
            }

            // ⑤ 복사 데이터 구성 (WaitDialog 표시)
            dtTemp = m_dtTable_C.Clone();
            MjWpfForms.WaitDialog dlg = new MjWpfForms.WaitDialog(this.Owner, Properties.Resources.Str05403);

            foreach (DataRowView drView in dataGrid1.SelectedItems)
            {
                if (drView.Row["ord_price"] != DBNull.Value
                    || drView.Row["ord_qty"] != DBNull.Value)
                {
                    // DataTable의 DataRow List에 추가
                    DataRow drT = drView.Row;
                    DataRow temp = dtTemp.NewRow();

                    // Values are copied column by column by index, which works because dtTemp has
                    // the same column layout as m_dtTable_C.
                    for (int i = 0; i < m_dtTable_C.Columns.Count; i++)
                    {
                        temp[i] = drT[i];
                    }

                    dtTemp.Rows.Add(temp);
                }
            }

            if (dlg != null) { dlg.Close(); dlg = null; }

            if (dtTemp.Rows.Count <= 0)
            {
                System.Windows.MessageBox.Show("선택된 항목 중 발주단가 또는 발주최소수량이 입력된 내역이 없습니다.\n\n다시 확인하여 주십시오.", Properties.Resources.Str01055);
                return;
            }
            else
            {
                // AcceptChanges marks the copied rows as unchanged before they are passed on.
                dtTemp.AcceptChanges();
            }

            // ⑥ 복사 대상 가맹점 선택 (백오피스랑 다름.)
            affiliateCocde = this.cmbAffCcode.SelectedValue.ToString();
            affiliateName = GVar.Db.ExecuteScalar("SELECT a.comp_name FROM customers AS a WHERE a.code = " + affiliateCocde);

            // The copy window receives the rows, the customer name and the customer code as an
            // integer, and opens modally over this control's owner.
            var winOrdPolCpy = new HanOrderPolicyCopyWindow(dtTemp, affiliateName, int.Parse(affiliateCocde)) { Owner = this.Owner };
            winOrdPolCpy.ShowDialog();

        }
        #endregion
    }
}
