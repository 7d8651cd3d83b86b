/*
 * Lets a user keep per-customer special prices for one product at a time, in buy or sale mode. The
 * upper grid lists the selected office's products with a margin column. Choosing or editing a
 * product sets m_Pcode and reloads the lower grid through Search_Special. The lower grid shows
 * every customer of the mode joined with that product, with any saved special_price row, the
 * customer's multi-price and the margins. Cell edits there insert, update or delete special_price
 * rows straight away. Both grids end with a blank entry row that the sort handlers keep last, and
 * m_cfgForm holds the per-mode options that steer the queries and the saves.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Docking.Base;
namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class SpecialpriceProductManageUC : MdiChildCommon
    {
        /// <summary>
        /// Table object behind every special_price insert, update and delete. It also creates the
        /// lower grid's blank rows and saves product price edits through UpdateRow_Product.
        /// </summary>
        private SpecialpriceTable m_dbObject;
        /// <summary>
        /// Rows of the lower grid, one per customer for the current product. Search_Special
        /// rebuilds the table and disposes the old one first; many handlers index into it by list
        /// index.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Rows of the upper product grid, rebuilt by Search_Product. Its last row is the blank
        /// entry row from AddEmptyRow_Product, which the sort handler keeps at the bottom.
        /// </summary>
        private DataTable m_dtTable_Product;
        /// <summary>
        /// Form settings stored under the type name plus the mode, so BUY and SALE keep separate
        /// values for keys such as chkLock, chkPrice, chkHidden, chkChangeStartDate and cmbProduct.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Layout settings for both grids, found through the id of the form settings and saved back
        /// by MjSaveLayout on closing.
        /// </summary>
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Authority key passed to GVar.Auth for view, input and delete checks. Only the BUY and
        /// SALE branches of the constructor set it.
        /// </summary>
        private string m_Title_Name = string.Empty;
        /// <summary>
        /// Mode whose integer value is written to special_price.biztype and used to filter
        /// customers, multi prices and saved special prices.
        /// </summary>
        private BizMode m_BizMode;
        /// <summary>
        /// Product code whose special prices the lower grid shows. The value -1 means no product;
        /// Search_Special then matches no product row and returns an empty table.
        /// </summary>
        private int m_Pcode;
        /// <summary>
        /// Read once on load from database config, default False. When true, Search_Product adds
        /// c.hidden = 0 to its conditions.
        /// </summary>
        private bool m_bOfficeProdView;
        /// <summary>
        /// Read once on load, default False. When true, GetSqlSelect_Product may add the
        /// office_x_product_category join.
        /// </summary>
        private bool m_bOfficePCategoryView;

        /// <summary>
        /// Builds the view for one mode. The defaulted BOTH mode matches neither switch case, so
        /// title, name, background and authority key stay unset.
        /// </summary>
        public SpecialpriceProductManageUC(BizMode _bizMode = BizMode.BOTH)
        {
            InitializeComponent();

            m_dbObject = new SpecialpriceTable(GVar.Db);

            // Appending the mode to the config name gives the two modes independent settings. The
            // grid config then follows from that form config's id.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + _bizMode.ToString());
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_BizMode = _bizMode;
            m_Pcode = 0;

            // Each case sets the panel background, the title and the Name for its mode, and
            // appends a suffix to the type name to form the authority key.
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    Modules.ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY);
                    Title = Properties.Resources.Str05433;
                    Name = BizMode.BUY.ToString();
                    m_Title_Name = this.GetType().Name + "_BUY";
                    break;
                case BizMode.SALE:
                    Modules.ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE);
                    Title = Properties.Resources.Str05434;
                    Name = BizMode.SALE.ToString();
                    m_Title_Name = this.GetType().Name + "_SALE";
                    break;
            }
        }

        /// <summary>
        /// Fills the office and product category combos and the search boxes, and formats the
        /// grids. It does not query; the first query comes from Window_ContentRendered.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When LoadedCommon fails, the view closes before any control is filled.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            #region 지사, 제품 콤보
            // The add-on flag changes only the second argument to
            // OfficesTable.GetFillComboBoxData, 1 instead of 0, and so changes which offices the
            // combo offers.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.NONE);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE);
            }
            // The office starts at the logged-in user's office. Admins are the only users this
            // method enables the combo for.
            cmbOfficeCategory.SelectedValue = GVar.LoginUser.OfficeCode;
            if (GVar.LoginUser.IsAdmin)
            {
                cmbOfficeCategory.IsEnabled = true;
            }

            // The combo gets an ALL item at the top. Search_Product skips the category filter when
            // index 0 is selected.
            FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);

            // Both options are parsed with bool.Parse, so a stored value other than True or False
            // throws here.
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));
            #endregion

            #region 검색조건
            // The row limit box takes its state from the form settings, and Search_Product and
            // Search_Special both read it.
            searchLimitBox.Setting(m_cfgForm);

            // Columns are formatted here, before the search boxes are set and before the first
            // query binds data.
            InitSpread();

            #region 제품 검색조건
            // The first argument of each item is the SQL column text that searchManageBox builds
            // its condition from. The a. prefix matches the product_m alias in
            // GetSqlSelect_Product, and the barcode item covers six barcode columns at once.
            ArrayList arrSearch_Product = new ArrayList();
            arrSearch_Product.Add(new UserControls.SearchManageBox.SearchItem("a.code1", Properties.Resources.Str00270));
            arrSearch_Product.Add(new UserControls.SearchManageBox.SearchItem("a.name", Properties.Resources.Str00086));
            arrSearch_Product.Add(new UserControls.SearchManageBox.SearchItem("a.norm", Properties.Resources.Str00083));
            arrSearch_Product.Add(new UserControls.SearchManageBox.SearchItem("a.pce_bcode1, a.pce_bcode2, a.pce_bcode3, a.box_bcode1, a.box_bcode2, a.box_bcode3", Properties.Resources.Str00082));
            searchManageBox.Setting(arrSearch_Product, 1, m_cfgForm);
            #endregion

            #region 거래처 검색조건
            // Customer columns carry no alias because Search_Special applies its conditions to the
            // outer derived table, where these names appear directly.
            ArrayList arrSearch_Created = new ArrayList();
            arrSearch_Created.Add(new UserControls.SearchManageBox.SearchItem("code1", Properties.Resources.Str00270));
            arrSearch_Created.Add(new UserControls.SearchManageBox.SearchItem("code2", Properties.Resources.Str00085));
            arrSearch_Created.Add(new UserControls.SearchManageBox.SearchItem("comp_name", Properties.Resources.Str00516));
            arrSearch_Created.Add(new UserControls.SearchManageBox.SearchItem("comp_alias", Properties.Resources.Str01636));
            searchManageBox_Customers.Setting(arrSearch_Created, 1, m_cfgForm);
            #endregion

            #endregion

            // Restores the last category chosen in this mode, or -1 if none was stored. The
            // combo's SelectionChanged handler ignores this first assignment because no item was
            // selected before.
            cmbProduct.SelectedValue = m_cfgForm.GetValue("cmbProduct" + m_BizMode.ToString(), "-1");

            // Runs last so the column editing and styles it changes are already set up by
            // InitSpread.
            WelrarioModeChange();
        }

        /// <summary>
        /// Applies the shared VIEW style to both grids. Price columns get the decimal count from
        /// ConfigDB.OptPriceDecNum, and percentage columns get 2 decimals.
        /// </summary>
        private void InitSpread()
        {
            dataGridProduct.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGridProduct.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
            dataGridProduct.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
            dataGridProduct.SetColumnTypePercent("pPercentage", 2);
            dataGridSpecial.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            dataGridSpecial.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGridSpecial.SetColumnTypePercent("spPercentage", 2);
            dataGridSpecial.SetColumnTypeNumber("mpPrice", GVar.ConfigDB.OptPriceDecNum);
            dataGridSpecial.SetColumnTypePercent("mpPercentage", 2);

            // Without authority to see buy prices, the column is hidden and also removed from the
            // column chooser, so the user cannot show it again.
            if (!GVar.Auth.IsShowBuyPrice)
            {
                dataGridProduct.Columns.GetColumnByFieldName("buyprice").Visible = false;
                dataGridProduct.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;
            }
            // && binds tighter than ||, so lastdate is hidden unless the database user is one of
            // the two names and the mode is not BUY. Only in that case does GetSqlSelect_Special
            // select lastdate.
            if (GVar.Db.DbUser != "selrilix" && GVar.Db.DbUser != "weldazo" || m_BizMode == BizMode.BUY)
            {
                dataGridSpecial.SetColumnHidden("lastdate", true);
            }
        }

        /// <summary>
        /// Checks authority after the view is drawn. Without view authority it closes; without
        /// input authority it makes both grids read-only. It then runs the first product query.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            bool bControl = false;
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT))
            {
                bControl = true;
            }
            // With this add-on, any office other than 1 is treated like a user without input
            // authority.
            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
                bControl = true;
            if (bControl)
            {
                // The editable columns of both grids are switched off one by one. Special prices
                // then cannot be inserted, updated or deleted through cell edits.
                dataGridProduct.Columns["name"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGridProduct.Columns["norm"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGridProduct.Columns["buyprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGridProduct.Columns["saleprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;

                dataGridSpecial.Columns["comp_name"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGridSpecial.Columns["start_date"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGridSpecial.Columns["end_date"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGridSpecial.Columns["price"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;

                // Code and percentage columns take the cell style of a locked column, so all
                // non-editable columns look the same.
                dataGridProduct.Columns["code"].CellStyle = dataGridProduct.Columns["buyprice"].CellStyle;
                dataGridProduct.Columns["pPercentage"].CellStyle = dataGridProduct.Columns["buyprice"].CellStyle;
                dataGridSpecial.Columns["ccode"].CellStyle = dataGridSpecial.Columns["start_date"].CellStyle;
                dataGridSpecial.Columns["spPercentage"].CellStyle = dataGridSpecial.Columns["start_date"].CellStyle;
                dataGridSpecial.Columns["mpPercentage"].CellStyle = dataGridSpecial.Columns["start_date"].CellStyle;
            }

            // Raising Click runs btnQuery_Click exactly as a user click would.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Saves the form settings and both grid layouts.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGridProduct.MjSaveLayout();
            dataGridSpecial.MjSaveLayout();
        }
        private void Window_MdiTabActivated(object sender, DockItemActivatedEventArgs ea)
        {
            BugFixGridFocus(dataGridProduct, cmbOfficeCategory);
        }

        /// <summary>
        /// BeginInvoke delays SelectAll until the editor has finished opening. The whole cell text
        /// is then selected, and typing replaces it.
        /// </summary>
        private void dataview_product_ShownEditor(object sender, EditorEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() => { e.Editor.SelectAll(); }));
        }

        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() => { e.Editor.SelectAll(); }));
        }

        /// <summary>
        /// Shortcut keys without modifiers click the matching buttons: F4 delete, F5 query, F7
        /// print, F8 Excel and Escape close. A handled key goes no further.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    // While either grid has an open editor, Escape is left unhandled so it reaches
                    // the editor instead of closing the view.
                    if (dataGridProduct.View.ActiveEditor != null)
                        return;
                    if (dataGridSpecial.View.ActiveEditor != null)
                        return;

                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #region 상하단버튼
        /// <summary>
        /// Prints the lower grid in landscape, with the view title and the user's office name in
        /// the header. Printing needs the print authority value.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // The flag makes Grid_CellValueChanged return at once while the grid is printed, so
            // value changes during printing save nothing. It is cleared afterwards.
            dataGridSpecial.isCellValueChangedNotEvent = true;
            MjDataGridPrintContent dlg = new MjDataGridPrintContent();
            dlg.Header.Title = Title;
            dlg.Header.LeftText = GVar.LoginUser.OfficeName;
            dlg.IsLandscape = true;
            dataGridSpecial.PrintDialog(dlg);
            dataGridSpecial.isCellValueChangedNotEvent = false;
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Same guard as in printing, so exporting cannot trigger special price saves.
            dataGridSpecial.isCellValueChangedNotEvent = true;
            GMod.ExportToExcel(dataGridSpecial);
            dataGridSpecial.isCellValueChangedNotEvent = false;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region 품목정보 조회 처리
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            Search_Product();
        }

        /// <summary>
        /// Builds the SELECT and FROM for the product grid. product_m is joined with its category
        /// and with product_d, which gives one row per office detail; Search_Product filters those
        /// by c.ocode. Buy and sale prices default to 0 through IFNULL.
        /// </summary>
        private string GetSqlSelect_Product()
        {
            string strSQL = string.Empty;

            strSQL = " SELECT a.name, a.norm, a.code, a.code1 as pcode1, a.code2 as pcode2, a.pce_bcode1, ";
            strSQL += " c.cust_buy_code_d, c.ocode, c.pcode, ";
            strSQL += " IFNULL(c.buyprice,0) AS buyprice, IFNULL(c.saleprice,0) AS saleprice, ";
            strSQL += " b.code2, a.data_updater, a.hidden ";
            strSQL += " ,a.remarks";
            strSQL += " FROM  product_m as a ";
            strSQL += " INNER JOIN product_category as b ON b.code = a.prod_cate_code ";
            // The inner join drops products that have no product_d row.
            strSQL += " INNER JOIN product_d as c ON a.code = c.pcode ";

            #region 지사별지정상품만검색
            // The office category join limits products to categories linked to the selected
            // office. It is added only when GetOfficeXProudctCateogry returns true for that
            // office, so an office without such links is not filtered.
            if (m_bOfficePCategoryView)
            {
                if (ProductCategoryTable.GetOfficeXProudctCateogry(int.Parse(cmbOfficeCategory.SelectedValue.ToString())))
                {
                    strSQL += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + cmbOfficeCategory.SelectedValue;
                }
            }
            #endregion

            return strSQL;
        }

        /// <summary>
        /// Builds the conditions, order and optional limit, reloads m_dtTable_Product and binds it.
        /// It then adds the margin column, moves focus into the grid when there are rows, and
        /// appends the blank entry row.
        /// </summary>
        private void Search_Product()
        {
            string strSQL = GetSqlSelect_Product();

            #region 조건
            // Every condition starts with " AND", and Substring(4) removes the first one. For
            // example " AND a.hidden = 0 AND c.ocode = 3" becomes " WHERE a.hidden = 0 AND c.ocode
            // = 3".
            string strWHERE = string.Empty;

            strWHERE += " AND a.hidden = 0";

            if (cmbOfficeCategory.SelectedIndex > -1)
                strWHERE += string.Format(" AND c.ocode = {0}", cmbOfficeCategory.SelectedValue);

            #region 사업장별지정상품만검색
            if (m_bOfficeProdView)
            {
                strWHERE += "  AND c.hidden = 0";
            }
            #endregion

            // Index 0 is the ALL item. Any other choice keeps categories whose code2 starts with
            // the selected value, so subcategories whose code extends it are included.
            if (cmbProduct.SelectedIndex > 0)
                strWHERE += " AND b.code2 LIKE '" + cmbProduct.SelectedValue.ToString() + "%'";

            // searchManageBox supplies a ready condition, which is wrapped in parentheses so any
            // OR inside it stays grouped under this AND.
            if (!searchManageBox.IsEmpty())
                strWHERE += string.Format(" AND ({0})", searchManageBox.GetSQL());

            strWHERE += string.Format(" AND a.code <> 1"); // 단선없음 상품 검색 배제.
            // The hidden condition is always appended, so this test always passes and a WHERE
            // clause is always added.
            if (strWHERE != string.Empty)
                strSQL += " WHERE" + strWHERE.Substring(4);
            #endregion

            #region 정렬
            strSQL += " ORDER BY a.code";
            #endregion

            #region 행수 제한
            // MakeSqlLimit wraps the finished statement, so the limit applies after ordering.
            if (searchLimitBox.IsChecked)
                strSQL = GVar.Db.MakeSqlLimit(strSQL, searchLimitBox.GetIntValue());
            #endregion

            // 데이터 채우기 - D/B 조회
            if (m_dtTable_Product != null)
                m_dtTable_Product.Dispose();
            m_dtTable_Product = GVar.Db.GetDataTable(strSQL, true);
            // The pPercentage column must exist before the table is bound, because the grid column
            // reads it.
            setpPercentage(m_dtTable_Product);
            dataGridProduct.ItemsSource = m_dtTable_Product;

            // 조회 결과 처리
            if (m_dtTable_Product.Rows.Count == 0 && !searchManageBox.IsEmpty())
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            // 포커스
            if (m_dtTable_Product.Rows.Count > 0)
                dataview_product.Focus();

            // The blank row is appended after the margins are computed and after binding. Its
            // margin stays DBNull.
            AddEmptyRow_Product();
        }

        /// <summary>
        /// Gets a new row for m_dtTable_Product from ProductTable.GetNewRow, clears its margin and
        /// stamps the current user as updater. A row whose code is empty is treated as this entry
        /// row by name_Validate_product, and the sort handler keeps the table's last row at the
        /// bottom.
        /// </summary>
        private void AddEmptyRow_Product()
        {
            ProductTable tableProduct = new ProductTable(GVar.Db);
            DataRow dr = tableProduct.GetNewRow(m_dtTable_Product);
            dr["pPercentage"] = DBNull.Value;
            dr["data_updater"] = GVar.LoginUser.UserCode;
        }
        #endregion

        #region 특별가격 조회 처리
        /// <summary>
        /// Selects every customer, whether or not it has a special price, together with the one
        /// product row for m_Pcode in the selected office. Customer-side data sits in derived table
        /// a and product prices in derived table b; the two are joined without a condition.
        /// Search_Special adds conditions that use the column names exposed by these tables.
        /// </summary>
        private string GetSqlSelect_Special()
        {
            string strSQL = string.Empty;

            strSQL = " SELECT * ";
            // Only in SALE mode and only for two database users, lastdate is added: the newest
            // sale_m.dealdate of that customer and product, limited to the selected office when
            // one is chosen.
            if (m_BizMode == BizMode.SALE)
            {
                if (GVar.Db.DbUser == "selrilix" || GVar.Db.DbUser == "weldazo")
                {
                    strSQL += ", ( SELECT MAX(sm.dealdate) FROM sale_m as sm ";
                    strSQL += " INNER JOIN sale_d AS sd ON sm.midx = sd.midx ";
                    strSQL += " WHERE 1=1 ";
                    if (cmbOfficeCategory.SelectedIndex > -1)
                    {
                        strSQL += string.Format(" AND sm.ocode = {0}", cmbOfficeCategory.SelectedValue);
                    }
                    strSQL += " AND sm.ccode = a.ccode ";
                    strSQL += " AND sd.pcode = b.pcode ";
                    strSQL += " ) AS lastdate ";
                }
            }

            strSQL += " FROM ( ";
            strSQL += " SELECT ";
            // savecheck holds the special price id, or the text False when no special_price row
            // matched. After saves it is set back to nidx to show whether the row is stored.
            strSQL += " ifnull(b.nidx,'False') as savecheck, ";
            strSQL += " a.code as ccode, a.code1, a.code2, a.ocode, a.comp_name, a.comp_alias, a.biztype AS c_biztype, ";
            strSQL += " b.start_date, b.end_date, b.nidx, b.biztype AS biztype, ";
            strSQL += " b.price,";
            strSQL += " b.data_created AS data_created, b.data_creator AS data_creator, b.data_updated AS data_updated, b.data_updater AS data_updater  ";
            strSQL += " , a.hidden ";
            strSQL += " ,mp.price AS mp_price, mp.price_type AS mp_price_type, mp.seq AS mp_seq";
            strSQL += ", a.charge_code AS c_charge_code";
            strSQL += ", e.name AS c_charge_name";
            strSQL += ", IFNULL(b.remarks, '') AS remarks";
            strSQL += " FROM ((customers as a ";
            // The LEFT JOIN keeps customers without a special price. The join matches only rows
            // for the current product and for the mode's biztype.
            strSQL += " LEFT JOIN special_price b ON (a.code = b.ccode AND b.pcode = " + m_Pcode.ToString();
            strSQL += " AND b.biztype = " + ((int)m_BizMode).ToString() + "))";
            // The customer's price number column, sale or buy by mode, is matched to
            // multi_price.seq. This picks the multi-price for the customer's price level, product,
            // mode and office.
            string strPriceNo = m_BizMode == BizMode.SALE ? "sale_price_no" : "buy_price_no";
            strSQL += " LEFT JOIN multi_price mp ON (mp.pcode = " + m_Pcode.ToString() + " AND mp.biztype = " + ((int)m_BizMode).ToString() + " AND mp.ocode = "+ cmbOfficeCategory.SelectedValue + " AND a." + strPriceNo + " = mp.seq))";
            strSQL += " LEFT JOIN employees AS e ON (a.charge_code = e.code)";
            // Table b has no join condition with a, so every customer row is paired with the
            // single product row. If b is empty, the whole result is empty.
            strSQL += " ) as a, ( ";
            strSQL += " SELECT a.code AS pcode, a.name, a.norm, ";
            strSQL += " IFNULL(b.buyprice,0) AS buyprice, ";
            strSQL += " IFNULL(b.saleprice,0) AS saleprice, ";
            strSQL += " IFNULL(b.baseprice,0) AS baseprice ";
            strSQL += " FROM product_m as a ";
            // Table b is limited to m_Pcode and the selected office. With m_Pcode at -1, or with
            // no product_d row for that office, b is empty.
            strSQL += " INNER JOIN product_d as b ON (a.code = b.pcode AND a.code = " + m_Pcode.ToString();
            strSQL += " AND b.ocode = " + cmbOfficeCategory.SelectedValue;
            strSQL += " )) as b ";

            return strSQL;
        }

        /// <summary>
        /// Reloads the lower grid for m_Pcode. It adds the multi-price and margin columns, binds
        /// the table, and then either appends a blank entry row or shows placeholder labels.
        /// </summary>
        private void Search_Special()
        {
            // Clears sorting before the table is replaced, so the new rows appear in the query's
            // ccode order.
            dataGridSpecial.ClearSorting();

            string strSQL = GetSqlSelect_Special();

            #region 조건
            string strWHERE = string.Empty;

            // Keeps customers whose biztype is the mode's number or 2.
            strWHERE += string.Format(" AND (c_biztype = {0} or c_biztype = 2)", (int)m_BizMode);

            if (cmbOfficeCategory.SelectedIndex > -1)
                strWHERE += string.Format(" AND ocode = {0}", cmbOfficeCategory.SelectedValue);

            if (!searchManageBox_Customers.IsEmpty())
                strWHERE += string.Format(" AND ({0})", searchManageBox_Customers.GetSQL());

            // The chkPrice option limits the grid to customers that already have a saved special
            // price.
            if (m_cfgForm.GetValue("chkPrice" + m_BizMode.ToString(), false.ToString()) == true.ToString())
                strWHERE += string.Format(" AND nidx IS NOT NULL");

            // The chkHidden option excludes hidden customers.
            if (m_cfgForm.GetValue("chkHidden" + m_BizMode.ToString(), false.ToString()) == true.ToString())
                strWHERE += string.Format(" AND a.hidden = 0");

            // A chosen employee limits the grid to customers whose charge_code equals that
            // employee's code.
            if (!fbEmployees.Code.Equals(string.Empty) && fbEmployees.Code != null)
                strWHERE += " AND c_charge_code = " + fbEmployees.Code;

            // The first " AND" is removed, as in Search_Product. The biztype condition is always
            // present, so WHERE is always added.
            if (strWHERE != string.Empty)
                strSQL += " WHERE" + strWHERE.Substring(4);
            #endregion

            #region 정렬
            strSQL += " ORDER BY ccode";
            #endregion

            #region 행수 제한
            if (searchLimitBox.IsChecked)
                strSQL = GVar.Db.MakeSqlLimit(strSQL, searchLimitBox.GetIntValue());
            #endregion

            // 데이터 채우기 - D/B 조회
            if (m_dtTable != null)
                m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(strSQL, true);
            // setMultiPrice must run before setspPercentage, which reads the mpPrice column that
            // it creates.
            setMultiPrice(m_dtTable);
            setspPercentage(m_dtTable);
            dataGridSpecial.ItemsSource = m_dtTable;

            // 조회 결과 처리
            if (m_dtTable.Rows.Count == 0)
            {
                // With no product selected, no row can come back, so the labels show placeholder
                // texts instead of product details.
                if (m_Pcode == -1)
                {
                    lab_pcode.Content = Properties.Resources.Str05409;
                    lab_pname.Content = Properties.Resources.Str05410;
                    lab_norm.Content = Properties.Resources.Str05408;
                }
                else
                    AddEmptyRow_Special();
            }
            else
            {
                // When rows exist, a blank entry row is appended. It is also appended for an empty
                // result when a product is selected.
                if (m_dtTable.Rows.Count > 0)
                    AddEmptyRow_Special();
            }
        }

        /// <summary>
        /// Appends a blank row to m_dtTable, prefilled with the current product's code, name, norm,
        /// office and prices, and writes that product's details into the three labels. It takes the
        /// product from the selected row, or else from the focused row handle used as the index
        /// into m_dtTable_Product.
        /// </summary>
        private void AddEmptyRow_Special()
        {
            DataRow dtRow;

            DataRowView drv = dataGridProduct.SelectedItem as DataRowView;

            if (drv == null)
            {
                dtRow = m_dtTable_Product.Rows[dataGridProduct.View.FocusedRowHandle];
            }
            else
            {
                dtRow = drv.Row;
            }

            // m_dbObject.GetNewRow supplies the row for m_dtTable. Only product fields and user
            // stamps are filled in, and the customer stays empty.
            DataRow dr = m_dbObject.GetNewRow(m_dtTable);
            dr["pcode"] = dtRow["code"];
            dr["name"] = dtRow["name"];
            dr["norm"] = dtRow["norm"];
            dr["ocode"] = dtRow["ocode"];
            dr["buyprice"] = dtRow["buyprice"];
            dr["saleprice"] = dtRow["saleprice"];
            // An empty ccode marks the row as unassigned. name_Validate checks it to decide
            // whether a new blank row is needed, and Grid_CellValueChanged refuses to save without
            // it.
            dr["ccode"] = DBNull.Value;
            dr["spPercentage"] = DBNull.Value;
            dr["mpPercentage"] = DBNull.Value;
            dr["data_creator"] = GVar.LoginUser.UserCode;
            dr["data_updater"] = GVar.LoginUser.UserCode;

            // The labels use pcode1 from the product row, which is product_m.code1 under an alias,
            // not the internal code.
            lab_pcode.Content = Properties.Resources.Str02105 + " " + dtRow["pcode1"].ToString();
            lab_pname.Content = Properties.Resources.Str00509 + " " + dtRow["name"].ToString();
            lab_norm.Content = Properties.Resources.Str02106 + " " + dtRow["norm"].ToString();
        }

        /// <summary>
        /// Key handling for the special price grid. Delete empties a date or price cell, and Enter
        /// on an empty customer name still goes through validation.
        /// </summary>
        private void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Only start_date, end_date and price can be emptied with Delete; other columns
                // ignore the key.
                if (dataGridSpecial.CurrentColumn.FieldName.Equals("start_date") || dataGridSpecial.CurrentColumn.FieldName.Equals("end_date"))
                {
                    dataGridSpecial.SetCellValue(dataGridSpecial.View.FocusedRowHandle, dataGridSpecial.CurrentColumn.FieldName, null);
                }
                else if (dataGridSpecial.CurrentColumn.FieldName.Equals("price"))
                {
                    dataGridSpecial.SetCellValue(dataGridSpecial.View.FocusedRowHandle, dataGridSpecial.CurrentColumn.FieldName, null);
                }

            }
            if (e.Key == Key.Return)
            {
                // Everything below applies only to the comp_name column.
                if (!new string[] { "comp_name" }.Contains(dataGridSpecial.CurrentColumn.FieldName))
                    return;

                string pCaption = string.Empty;
                string cCaption = string.Empty;
                if (dataGridSpecial.GetFocusedValue() != null)
                {
                    pCaption = dataGridSpecial.GetFocusedValue().ToString();
                }
                if (dataGridSpecial.View.ActiveEditor != null && dataGridSpecial.View.ActiveEditor.EditValue != null)
                {
                    cCaption = dataGridSpecial.View.ActiveEditor.EditValue.ToString();
                }
                // The cell's stored value and the editor text are both empty. Setting 1 and then
                // the empty string records an edit on the editor without changing its text, so
                // committing still runs name_Validate and its find window.
                if (pCaption == string.Empty && cCaption == string.Empty)
                {
                    if (dataGridSpecial.View.ActiveEditor != null)
                    {
                        dataGridSpecial.View.ActiveEditor.EditValue = 1;
                        dataGridSpecial.View.ActiveEditor.EditValue = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Validation of the customer name cell. It opens the customer find window with the typed
        /// text, rejects a customer already in the grid, copies the chosen customer into the row,
        /// and then saves or looks up that customer's special price.
        /// </summary>
        private void name_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Sorting is cleared before the focused row handle is turned into a list index and
            // before rows may be appended.
            dataGridSpecial.ClearSorting();

            DataRow dr = m_dtTable.Rows[dataGridSpecial.GetListIndexByRowHandle(dataGridSpecial.View.FocusedRowHandle)];

            // A null cell value is passed as the empty string, so the find window opens with no
            // filter text.
            CustomersFindWindow.Params param = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());

            // The search is limited to the selected office and to the current mode, and the window
            // may add a new customer.
            param.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            param.BizMode = m_BizMode;

            param.IsAllowAddNew = true;

            // When no customer comes back, the editor is hidden and the row keeps its values.
            DataRow dtRow = TableBase.ShowFindWindow(new CustomersTable.DataFind(), param, Window.GetWindow(this));

            if (dtRow != null)
            {
                // Each customer may appear only once per product. Selecting a customer already in
                // any row, including this row, is rejected.
                if (!Check_CustomersCode(dtRow["code"].ToString()))
                {
                    MessageBox.Show(Properties.Resources.Str05411, Properties.Resources.Str01055);
                    dataGridSpecial.View.HideEditor();
                    return;
                }

                // Filling the blank entry row uses it up, so a new blank row is appended first.
                if (dr["ccode"].ToString() == "" || dr["ccode"].ToString() == string.Empty)
                {
                    AddEmptyRow_Special();
                }

                if (dataGridSpecial.View.ActiveEditor != null)
                {
                    // The editor value is set as well as the row, because the value in the open
                    // editor would otherwise be committed over dr["comp_name"].
                    dataGridSpecial.View.ActiveEditor.EditValue = dtRow["comp_name"];
                }

                dr["comp_name"] = dtRow["comp_name"];
                dr["ccode"] = dtRow["code"];
                dr["code1"] = dtRow["code1"];
                dr["comp_name"] = dtRow["comp_name"];
                dr["comp_alias"] = dtRow["comp_alias"];
                // A row with a saved id moves its special price to the new customer in the
                // database at once. An unsaved row instead looks up any price already stored for
                // this customer and product.
                if (dr["nidx"].ToString() != "" || dr["nidx"].ToString() != string.Empty)
                {
                    if (!AssignData(dr))
                        return;

                    if (!m_dbObject.UpdateRow(dr, true))
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                        dataGridSpecial.Focus();
                        return;
                    }
                    // savecheck mirrors nidx once the update has succeeded.
                    dr["savecheck"] = dr["nidx"];
                }
                else
                {
                    Search_Specialprice(dr);
                }
            }
            else
            {
                dataGridSpecial.View.HideEditor();
            }

            // The special price margin is recomputed for the focused row, since its price or
            // customer may have changed.
            DispRealPercentage(dataGridSpecial.View.FocusedRowHandle);
        }

        /// <summary>
        /// Returns false when any row of m_dtTable already has this customer code, true otherwise.
        /// The scan is linear and compares as strings, so a code of "5" matches a stored 5.
        /// </summary>
        private bool Check_CustomersCode(string _code)
        {
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                if (m_dtTable.Rows[i]["ccode"].ToString() == _code)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads the stored special price for the row's product and customer in the current mode.
        /// It copies price, dates and id into the row, or marks the row unsaved with savecheck
        /// False. Both codes go through int.Parse, so an empty code throws here.
        /// </summary>
        private void Search_Specialprice(DataRow dtRow)
        {
            string strSQL = " select nidx, price, start_date, end_date from special_price ";
            strSQL += " where pcode = " + int.Parse(dtRow["pcode"].ToString());
            strSQL += " and ccode = " + int.Parse(dtRow["ccode"].ToString());
            strSQL += " and biztype = " + ((int)m_BizMode).ToString();
            DataTable dt = GVar.Db.GetDataTable(strSQL);
            if (dt.Rows.Count == 0)
            {
                dtRow["savecheck"] = "False";
                return;
            }
            // Only the first matching special_price row is used.
            DataRow d = dt.Rows[0];
            dtRow["start_date"] = d["start_date"];
            dtRow["end_date"] = d["end_date"];
            dtRow["price"] = d["price"];
            dtRow["nidx"] = d["nidx"];
            dtRow["savecheck"] = d["nidx"];
        }

        /// <summary>
        /// Saves the special price row after any cell edit. A new row with a customer is inserted;
        /// a saved row is updated, or deleted when its price was emptied. The chkLock and
        /// chkChangeStartDate options apply first.
        /// </summary>
        private void Grid_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Set during printing and export, so those operations save nothing.
            if (dataGridSpecial.isCellValueChangedNotEvent)
                return;

            DataRow dr = m_dtTable.Rows[dataGridSpecial.GetListIndexByRowHandle(e.RowHandle)];

            // Nothing is saved until the row has a price. Editing dates or remarks on a row
            // without a price changes only the grid.
            if (dr["price"] == DBNull.Value)
                return;

            DataRowView drv = dataGridSpecial.GetRow(e.RowHandle) as DataRowView;
            bool isModify = false;

            if (e.OldValue == e.Value)
                return;

            // Remarks alone never create a special price row; they are saved only on rows already
            // stored.
            if (e.Column.FieldName == "remarks" && dr["savecheck"].ToString() == "False")
            {
                return;
            }

            // With chkLock on, every change asks for confirmation and shows the old value.
            // Answering No writes the old value back and skips the save.
            if ((m_cfgForm.GetValue("chkLock" + m_BizMode.ToString(), false.ToString()) == true.ToString()))
            {
                if (MessageBox.Show(Properties.Resources.Str05258 + "\n" + Properties.Resources.Str05259 + e.OldValue.ToString(), Properties.Resources.Str01055,
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    drv.Row[e.Column.Name] = e.OldValue;
                    return;
                }
            }

            // With chkChangeStartDate on, any change except to start_date itself resets the start
            // date to the current time in yyyy-MM-dd HH:mm:ss form.
            if (m_cfgForm.GetValue("chkChangeStartDate" + m_BizMode.ToString(), false.ToString()) == true.ToString())
            {
                if (e.Column.FieldName != "start_date")
                    dr["start_date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }

            // An empty nidx means the row has not been stored yet, so it is inserted rather than
            // updated.
            if (dr["nidx"].ToString() == "" || dr["nidx"].ToString() == string.Empty)
            {
                isModify = false;
            }
            else
            {
                isModify = true;
            }

            if (!isModify) //insert
            {
                // A price without a customer cannot be saved. The message is shown, and the price
                // and dates are cleared so the blank row returns to its empty state.
                if (dr["ccode"].ToString() == "" || dr["ccode"].ToString() == string.Empty)
                {
                    MessageBox.Show(Properties.Resources.Str05421, Properties.Resources.Str01055);
                    dr["price"] = DBNull.Value;
                    dr["start_date"] = DBNull.Value;
                    dr["end_date"] = DBNull.Value;
                    return;
                }
                else
                {
                    // AssignData writes every stored column, with mode and user stamps, before the
                    // insert.
                    if (!AssignData(dr))
                        return;

                    if (!m_dbObject.InsertRow(dr, true))
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                        return;
                    }
                }
            }
            else //update
            {
                if (dr["ccode"].ToString() == "" || dr["ccode"].ToString() == string.Empty)
                {
                    MessageBox.Show(Properties.Resources.Str05421, Properties.Resources.Str01055);
                    dr["price"] = DBNull.Value;
                    dr["start_date"] = DBNull.Value;
                    dr["end_date"] = DBNull.Value;
                    return;
                }

                if (!AssignData(dr))
                    return;

                // Emptying the price of a stored row deletes its special_price record. The row is
                // then reset to the unsaved state: id, price, margins and dates are cleared and
                // savecheck is False.
                if (dr["price"] == DBNull.Value || dr["price"].ToString() == string.Empty)
                {
                    string nIdx = dr["nidx"].ToString();
                    // 거래처 특별가격 DELETE
                    if (!m_dbObject.DeleteRow(nIdx, true))
                    {
                        FloatMsg.Show(Properties.Resources.MSG_DEL_FAIL, this);
                        // If the delete fails, the edited cell gets its old value back.
                        drv.Row[e.Column.Name] = e.OldValue;
                        return;
                    }
                    dr["nidx"] = DBNull.Value;
                    dr["price"] = DBNull.Value;
                    dr["spPercentage"] = DBNull.Value;
                    dr["mpPercentage"] = DBNull.Value;
                    dr["start_date"] = DBNull.Value;
                    dr["end_date"] = DBNull.Value;
                    dr["savecheck"] = "False";
                }
                else
                {
                    if (!m_dbObject.UpdateRow(dr, true))
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                        drv.Row[e.Column.Name] = e.OldValue;
                        return;
                    }
                }
            }

            // After an insert, update or delete, savecheck follows nidx, and the margin is
            // recomputed before focus returns to the grid.
            dr["savecheck"] = dr["nidx"];
            DispRealPercentage(e.RowHandle);
            dataview.Focus();
        }

        /// <summary>
        /// Passes every column that the special price table object stores to
        /// TableBase.ChangedAssign, reusing each column's current value. Biztype comes from the
        /// mode and creator and updater from the logged-in user. The callers act only when it
        /// returns true.
        /// </summary>
        private bool AssignData(DataRow dtRow)
        {
            TableBase.ChangedAssign(dtRow, "nidx", dtRow["nidx"]);
            TableBase.ChangedAssign(dtRow, "pcode", dtRow["pcode"]);
            TableBase.ChangedAssign(dtRow, "ccode", dtRow["ccode"]);
            TableBase.ChangedAssign(dtRow, "ocode", dtRow["ocode"]);
            TableBase.ChangedAssign(dtRow, "biztype", (int)m_BizMode);
            TableBase.ChangedAssign(dtRow, "norm", dtRow["norm"]);
            // Empty buy or sale prices are written as 0.
            if (dtRow["buyprice"].ToString() == "" || dtRow["buyprice"].ToString() == string.Empty)
            {
                TableBase.ChangedAssign(dtRow, "buyprice", 0);
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "buyprice", dtRow["buyprice"]);
            }
            if (dtRow["saleprice"].ToString() == "" || dtRow["saleprice"].ToString() == string.Empty)
            {
                TableBase.ChangedAssign(dtRow, "saleprice", 0);
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "saleprice", dtRow["saleprice"]);
            }
            TableBase.ChangedAssign(dtRow, "price", dtRow["price"]);
            TableBase.ChangedAssign(dtRow, "start_date", dtRow["start_date"]);
            TableBase.ChangedAssign(dtRow, "end_date", dtRow["end_date"]);
            TableBase.ChangedAssign(dtRow, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRow, "remarks", dtRow["remarks"]);

            return true;
        }

        /// <summary>
        /// Saves price edits in the product grid through UpdateRow_Product, recomputes that row's
        /// margin, and reloads the special prices for the product. The second argument to
        /// UpdateRow_Product is false, unlike the special price saves, which pass true.
        /// </summary>
        private void dataview_product_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            DataRow dr = m_dtTable_Product.Rows[dataGridProduct.GetListIndexByRowHandle(e.RowHandle)];
            DataRowView drv = dataGridProduct.GetRow(e.RowHandle) as DataRowView;

            if (e.OldValue == e.Value)
                return;

            // The same chkLock confirmation as in the special price grid; answering No restores
            // the old value and saves nothing.
            if ((m_cfgForm.GetValue("chkLock" + m_BizMode.ToString(), false.ToString()) == true.ToString()))
            {
                if (MessageBox.Show(Properties.Resources.Str05258 + "\n" + Properties.Resources.Str05259 + e.OldValue.ToString(), Properties.Resources.Str01055,
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    drv.Row[e.Column.Name] = e.OldValue;
                    return;
                }
            }

            if (dr["code"].ToString() != "" || dr["code"].ToString() != string.Empty)
            {
                if (!AssignData_Product(dr))
                    return;

                if (!m_dbObject.UpdateRow_Product(dr, false))
                {
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                    drv.Row[e.Column.Name] = e.OldValue;
                    return;
                }

                DispRealPercentage_Product(e.RowHandle);

                // The edited product becomes the current one, so the lower grid shows its special
                // prices with the new base prices.
                m_Pcode = int.Parse(dr["code"].ToString());
                Search_Special();
            }
        }

        /// <summary>
        /// Tab moves focus to the special price grid when it has rows. Enter on an empty product
        /// name forces validation, as in GridView_PreviewKeyDown.
        /// </summary>
        private void dataview_product_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                if (m_dtTable.Rows.Count > 0)
                    dataview.Focus();
            }
            if (e.Key == Key.Return)
            {
                if (!new string[] { "name" }.Contains(dataGridProduct.CurrentColumn.FieldName))
                    return;

                string pCaption = string.Empty;
                string cCaption = string.Empty;
                if (dataGridProduct.GetFocusedValue() != null)
                {
                    pCaption = dataGridProduct.GetFocusedValue().ToString();
                }
                if (dataGridProduct.View.ActiveEditor != null && dataGridProduct.View.ActiveEditor.EditValue != null)
                {
                    cCaption = dataGridProduct.View.ActiveEditor.EditValue.ToString();
                }
                // As in the special price grid, the throwaway value followed by the empty string
                // records an edit, so committing runs name_Validate_product even with nothing
                // typed.
                if (pCaption == string.Empty && cCaption == string.Empty)
                {
                    if (dataGridProduct.View.ActiveEditor != null)
                    {
                        dataGridProduct.View.ActiveEditor.EditValue = 1;
                        dataGridProduct.View.ActiveEditor.EditValue = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Validation of the product name cell. It opens one of three product find windows, rejects
        /// a product already listed, copies the chosen product into the row, and makes it the
        /// current product for the lower grid.
        /// </summary>
        private void name_Validate_product(object sender, GridCellValidationEventArgs e)
        {

            DataRow dr = m_dtTable_Product.Rows[dataGridProduct.GetListIndexByRowHandle(dataGridProduct.View.FocusedRowHandle)];

            DataRow dtRow = null;
            // Two PC settings pick the window. The first flag, when true, selects
            // ProductDalvazoFindWindow; otherwise the second flag picks ProductInformalFindWindow
            // when true and ProductFindWindow when false. Each window gets the typed text and the
            // selected office and may add new products.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
                param.IsAllowAddNew = true;
                dtRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params param = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
                param.IsAllowAddNew = true;
                dtRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
                param.IsAllowAddNew = true;
                
                dtRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
            }

            if (dtRow != null)
            {
                // Each product may appear once in the grid; a product already present in any row
                // is rejected.
                if (!Check_ProductCode(dtRow["code"].ToString()))
                {
                    MessageBox.Show(Properties.Resources.Str05374, Properties.Resources.Str01055);
                    dataGridProduct.View.HideEditor();
                    return;
                }

                // Filling the blank entry row uses it up, so a new blank row is appended first.
                if (dr["code"].ToString() == "" || dr["code"].ToString() == string.Empty)
                {
                    AddEmptyRow_Product();
                }

                // The editor value is set to the product name so the commit does not overwrite the
                // row with the typed text.
                dataGridProduct.View.ActiveEditor.EditValue = dtRow["name"];
                dr["norm"] = dtRow["norm"];
                dr["buyprice"] = dtRow["buyprice"];
                dr["saleprice"] = dtRow["saleprice"];
                dr["code"] = dtRow["code"];
                dr["name"] = dtRow["name"];
                dr["ocode"] = dtRow["ocode"];
                // The find result's code1 and code2 go into pcode1 and pcode2, the aliases the
                // product query uses for product_m.code1 and code2.
                dr["pcode1"] = dtRow["code1"];
                dr["pcode2"] = dtRow["code2"];
                dr["pce_bcode1"] = dtRow["pce_bcode1"];
                DispRealPercentage_Product(dataGridProduct.View.FocusedRowHandle);

                // The chosen product becomes m_Pcode, and the lower grid reloads for it.
                m_Pcode = int.Parse(dtRow["code"].ToString());
                Search_Special();
            }
            else
            {
                this.dataGridProduct.View.HideEditor();
            }
        }

        /// <summary>
        /// Returns false when any product row already has this code, compared as strings over the
        /// whole table.
        /// </summary>
        private bool Check_ProductCode(string _code)
        {
            for (int i = 0; i < m_dtTable_Product.Rows.Count; i++)
            {
                if (m_dtTable_Product.Rows[i]["code"].ToString() == _code)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Prepares a product row for UpdateRow_Product. The grid's code column is written as
        /// pcode, empty buy or sale prices become 0, and the current user is stamped as updater.
        /// </summary>
        private bool AssignData_Product(DataRow dtRow)
        {
            TableBase.ChangedAssign(dtRow, "pcode", dtRow["code"]);
            TableBase.ChangedAssign(dtRow, "ocode", dtRow["ocode"]);
            TableBase.ChangedAssign(dtRow, "norm", dtRow["norm"]);
            if (dtRow["buyprice"].ToString() == "" || dtRow["buyprice"].ToString() == string.Empty)
            {
                TableBase.ChangedAssign(dtRow, "buyprice", 0);
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "buyprice", dtRow["buyprice"]);
            }
            if (dtRow["saleprice"].ToString() == "" || dtRow["saleprice"].ToString() == string.Empty)
            {
                TableBase.ChangedAssign(dtRow, "saleprice", 0);
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "saleprice", dtRow["saleprice"]);
            }
            TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);

            return true;
        }
        #endregion

        #region 특별가격 삭제 처리
        /// <summary>
        /// Deletes the special prices of the selected rows after the delete authority check. The
        /// wait cursor shows while DataDelete runs.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.DEL))
                return;

            // With this add-on, a user from an office other than 1 gets the message and the whole
            // view closes.
            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
            {
                MessageBox.Show("해당기능은 본사에서만 가능합니다.", "확인");
                Close();
                return;
            }

            if (dataGridSpecial.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05398, Properties.Resources.Str01055);
                return;
            }

            Cursor = Cursors.Wait;
            DataDelete();
            dataGridSpecial.View.Focus();
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Counts the selected rows that pass the nidx check to size the progress bar, and asks for
        /// confirmation. It then deletes each such row's special_price record and resets the row to
        /// the unsaved state. The first failed delete stops the loop and shows a failure message.
        /// </summary>
        private void DataDelete()
        {
            bool bSuccess = true; ;
            bool isSelect = false;
            string nIdx = string.Empty;
            double nMaxIdx = 0;

            foreach (DataRowView drv in dataGridSpecial.SelectedItems)
            {
                if (drv.Row["nidx"].ToString() != string.Empty || drv.Row["nidx"].ToString() != "")
                {
                    nMaxIdx++;
                    isSelect = true;
                }
            }

            if (!isSelect)
            {
                FloatMsg.Show(Properties.Resources.Str05400, this);
                return;
            }

            // Answering No leaves all rows and records as they were.
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05425, false) == MessageBoxResult.No)
                return;

            #region 진행률 Dialog 열기
            ProgressDialog pd = new ProgressDialog();
            // The progress bar's maximum is the number of rows counted in the first pass.
            pd.Show(Owner, Properties.Resources.Str05424, nMaxIdx);
            #endregion

            foreach (DataRowView drv in dataGridSpecial.SelectedItems)
            {
                if (drv.Row["nidx"].ToString() != string.Empty || drv.Row["nidx"].ToString() != "")
                {
                    nIdx = drv.Row["nidx"].ToString();

                    pd.Increase();

                    // A failed delete closes the progress dialog and leaves the loop. Rows handled
                    // before the failure stay deleted.
                    if (!m_dbObject.DeleteRow(nIdx, true))
                    {
                        Cursor = Cursors.Arrow;
                        pd.Close();
                        bSuccess = false;
                        break;
                    }

                    // The row stays in the grid with its customer, because every customer is
                    // always listed; only the price data is cleared.
                    drv.Row["nidx"] = DBNull.Value;
                    drv.Row["price"] = DBNull.Value;
                    drv.Row["spPercentage"] = DBNull.Value;
                    drv.Row["mpPercentage"] = DBNull.Value;
                    drv.Row["start_date"] = DBNull.Value;
                    drv.Row["end_date"] = DBNull.Value;
                    drv.Row["savecheck"] = "False";
                }
            }

            #region 진행률 Dialog 닫기
            pd.Close();
            #endregion

            if (bSuccess)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            }
            else
            {
                MessageBox.Show(Properties.Resources.Str05428, Properties.Resources.Str01055);
            }
        }
        #endregion

        /// <summary>
        /// Recomputes spPercentage for one special price row as the margin of the special price
        /// over the buy price.
        /// </summary>
        private void DispRealPercentage(int _Row)
        {
            DataRow dr = m_dtTable.Rows[dataGridSpecial.GetListIndexByRowHandle(_Row)];
            double nBuyPrice = 0;
            double nSalePrice = 0;

            if (dr["buyprice"].ToString() != "" || dr["buyprice"].ToString() != string.Empty)
            {
                nBuyPrice = double.Parse(dr["buyprice"].ToString());
            }
            if (dr["saleprice"].ToString() != "" || dr["saleprice"].ToString() != string.Empty)
            {
                nSalePrice = double.Parse(dr["saleprice"].ToString());
            }

            double conPrice = GMod.ConvertDbToDouble(dr["price"]);

            // Example: price 1250 and buy price 1000 give (1250 - 1000) / 1250 * 100 = 20. A zero
            // price gives NaN or infinity, and the cell is set to DBNull.
            double pPercentage = ((conPrice - nBuyPrice) / conPrice) * 100;
            if (!double.IsNaN(pPercentage) && !double.IsInfinity(pPercentage))
            {
                dr["spPercentage"] = pPercentage;
            }
            else
            {
                dr["spPercentage"] = DBNull.Value;
            }
        }

        #region 제품 검색조건 처리
        /// <summary>
        /// Lets the user pick a product category in a popup. The result's sub code goes into the
        /// category combo, and the product query runs again.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dlg.Owner = Owner;
            if (dlg.ShowDialog() == true)
            {
                cmbProduct.SelectedValue = dlg.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
        #endregion
        #region integrate

        /// <summary>
        /// Adds pPercentage to a freshly loaded product table and fills it with the margin on the
        /// sale price. Calling it again on the same table would throw, because a column with that
        /// name already exists.
        /// </summary>
        private void setpPercentage(DataTable Table)
        {
            Table.Columns.Add("pPercentage", typeof(double));
            for (int i = 0; i < Table.Rows.Count; i++)
            {
                double nBuyPrice = 0;
                double nSalePrice = 0;

                if (Table.Rows[i]["buyprice"].ToString() != string.Empty || Table.Rows[i]["buyprice"].ToString() != "")
                {
                    nBuyPrice = double.Parse(Table.Rows[i]["buyprice"].ToString());
                }
                if (Table.Rows[i]["saleprice"].ToString() != string.Empty || Table.Rows[i]["saleprice"].ToString() != "")
                {
                    nSalePrice = double.Parse(Table.Rows[i]["saleprice"].ToString());
                }
                // Example: sale price 1000 and buy price 800 give (1000 - 800) / 1000 * 100 = 20.
                // A zero sale price makes the result NaN or infinity, which is stored as DBNull.
                double pPercentage = ((nSalePrice - nBuyPrice) / nSalePrice) * 100;
                if (!double.IsNaN(pPercentage) && !double.IsInfinity(pPercentage))
                {
                    Table.Rows[i]["pPercentage"] = pPercentage;
                }
                else
                {
                    Table.Rows[i]["pPercentage"] = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Adds mpPrice to a freshly loaded special price table. The customer's multi-price is
        /// worked out from the multi_price columns and a base price, and the mode's config setting
        /// picks buy, sale or base price as that base.
        /// </summary>
        private void setMultiPrice(DataTable Table)
        {
            Table.Columns.Add("mpPrice", typeof(double));
            for (int i = 0; i < Table.Rows.Count; i++)
            {
                // The value starts as NaN, so a price type that matches none of the three cases
                // leaves it NaN, and the cell becomes DBNull.
                double nMpPrice = double.NaN;
                double nMultiPrice = 0;
                int nMultiPriceType = -1;
                double nBasePrice = 0;

                if (m_BizMode == BizMode.BUY)
                {
                    switch (GVar.ConfigDB.BuyMultiPriceBaseType)
                    {
                        case MultiPriceBaseType.BuyPrice:
                            if (Table.Rows[i]["buyprice"].ToString() != string.Empty || Table.Rows[i]["buyprice"].ToString() != "")
                                nBasePrice = double.Parse(Table.Rows[i]["buyprice"].ToString());
                            break;
                        case MultiPriceBaseType.SalePrice:
                            if (Table.Rows[i]["saleprice"].ToString() != string.Empty || Table.Rows[i]["saleprice"].ToString() != "")
                                nBasePrice = double.Parse(Table.Rows[i]["saleprice"].ToString());
                            break;
                        case MultiPriceBaseType.BasePrice:
                            if (Table.Rows[i]["baseprice"].ToString() != string.Empty || Table.Rows[i]["baseprice"].ToString() != "")
                                nBasePrice = double.Parse(Table.Rows[i]["baseprice"].ToString());
                            break;
                    }
                }
                else
                {
                    switch (GVar.ConfigDB.SaleMultiPriceBaseType)
                    {
                        case MultiPriceBaseType.BuyPrice:
                            if (Table.Rows[i]["buyprice"].ToString() != string.Empty || Table.Rows[i]["buyprice"].ToString() != "")
                                nBasePrice = double.Parse(Table.Rows[i]["buyprice"].ToString());
                            break;
                        case MultiPriceBaseType.SalePrice:
                            if (Table.Rows[i]["saleprice"].ToString() != string.Empty || Table.Rows[i]["saleprice"].ToString() != "")
                                nBasePrice = double.Parse(Table.Rows[i]["saleprice"].ToString());
                            break;
                        case MultiPriceBaseType.BasePrice:
                            if (Table.Rows[i]["baseprice"].ToString() != string.Empty || Table.Rows[i]["baseprice"].ToString() != "")
                                nBasePrice = double.Parse(Table.Rows[i]["baseprice"].ToString());
                            break;
                    }
                }
                if (Table.Rows[i]["mp_price"].ToString() != string.Empty || Table.Rows[i]["mp_price"].ToString() != "")
                {
                    nMultiPrice = double.Parse(Table.Rows[i]["mp_price"].ToString());
                }
                if (Table.Rows[i]["mp_price_type"].ToString() != string.Empty || Table.Rows[i]["mp_price_type"].ToString() != "")
                {
                    nMultiPriceType = int.Parse(Table.Rows[i]["mp_price_type"].ToString());
                }
                // Price takes the multi-price amount as is, DifferentialAmount adds it to the base
                // price, and RatePrice treats it as a percentage of the base price.
                switch (nMultiPriceType)
                {
                    case (int)MultpriceTable.AmountType.Price:
                        nMpPrice = nMultiPrice;
                        break;
                    case (int)MultpriceTable.AmountType.DifferentialAmount:
                        nMpPrice = nBasePrice + nMultiPrice;
                        break;
                    case (int)MultpriceTable.AmountType.RatePrice:
                        // Example with 0 price decimals: base 1000 and rate 95 give 1000 * 0.95 =
                        // 950. Midpoints round away from zero, so 2.5 rounds to 3.
                        nMpPrice = Math.Round(nBasePrice * (nMultiPrice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                        break;
                }
                if (!double.IsNaN(nMpPrice) && !double.IsInfinity(nMpPrice))
                {
                    Table.Rows[i]["mpPrice"] = nMpPrice;
                }
                else
                {
                    Table.Rows[i]["mpPrice"] = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Adds spPercentage and mpPercentage to a freshly loaded special price table. Each is the
        /// margin of the special price or the multi-price over the buy price. It reads mpPrice, so
        /// setMultiPrice must run first.
        /// </summary>
        private void setspPercentage(DataTable Table)
        {
            Table.Columns.Add("spPercentage", typeof(double));
            Table.Columns.Add("mpPercentage", typeof(double));
            for (int i = 0; i < Table.Rows.Count; i++)
            {
                double nBuyPrice = 0;
                double nSalePrice = 0;
                double nMpPrice = 0;

                if (Table.Rows[i]["buyprice"].ToString() != string.Empty || Table.Rows[i]["buyprice"].ToString() != "")
                {
                    nBuyPrice = double.Parse(Table.Rows[i]["buyprice"].ToString());
                }
                if (Table.Rows[i]["saleprice"].ToString() != string.Empty || Table.Rows[i]["saleprice"].ToString() != "")
                {
                    nSalePrice = double.Parse(Table.Rows[i]["saleprice"].ToString());
                }
                if (Table.Rows[i]["mpPrice"].ToString() != string.Empty || Table.Rows[i]["mpPrice"].ToString() != "")
                {
                    nMpPrice = double.Parse(Table.Rows[i]["mpPrice"].ToString());
                }
                double conPrice = GMod.ConvertDbToDouble(Table.Rows[i]["price"]);
                // Example: special price 1200 and buy price 900 give 25; multi-price 1000 gives
                // (1000 - 900) / 1000 * 100 = 10. A zero price yields NaN or infinity, stored as
                // DBNull.
                double pPercentage = ((conPrice - nBuyPrice) / conPrice) * 100;
                double mpPercentage= ((nMpPrice - nBuyPrice) / nMpPrice) * 100;
                if (!double.IsNaN(pPercentage) && !double.IsInfinity(pPercentage))
                {
                    Table.Rows[i]["spPercentage"] = pPercentage;
                }
                else
                {
                    Table.Rows[i]["spPercentage"] = DBNull.Value;
                }
                if (!double.IsNaN(mpPercentage) && !double.IsInfinity(mpPercentage))
                {
                    Table.Rows[i]["mpPercentage"] = mpPercentage;
                }
                else
                {
                    Table.Rows[i]["mpPercentage"] = DBNull.Value;
                }
            }
        }
        #endregion

        #region 검색조건 처리
        /// <summary>
        /// Running a product search from the search box re-queries through the button's Click
        /// handler.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection, made in Window_Loaded, removes no item and is ignored. The
            // initial query runs only from Window_ContentRendered.
            if (e.RemovedItems.Count == 0)
                return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // The choice is stored under the mode's own key. A null selection stores the value of
            // the shared cmbProduct key instead, or -1.
            if (cmbProduct.SelectedValue != null)
                m_cfgForm.SetValue("cmbProduct" + m_BizMode.ToString(), cmbProduct.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProduct" + m_BizMode.ToString(), m_cfgForm.GetValue("cmbProduct", "-1"));

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Moving to another product row makes it the current product and reloads the special
        /// prices.
        /// </summary>
        private void dataGridProduct_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Only calls with a routed event set go on to reload the lower grid.
            if (e.RoutedEvent == null) return;
            DataRowView drv;

            drv = e.NewItem as DataRowView;

            // The blank entry row has an empty code and leads to -1, so the lower grid empties and
            // shows placeholder labels.
            if (drv != null && drv.Row["code"].ToString() != "")
            {
                m_Pcode = int.Parse(drv.Row["code"].ToString());
            }
            else
            {
                m_Pcode = -1;
            }
            Search_Special();
        }

        /// <summary>
        /// Opens the copy window for the current product's special prices. It requires loaded rows,
        /// at least one saved price and a focused product with a code; the window gets the current
        /// table, the product name and code, and the selected office.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            if (m_dtTable.Rows.Count == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05427);
                return;
            }

            bool bCheck = false;
            // The first row with a non-empty nidx is enough; nothing is copied when no special
            // price is stored.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                if (m_dtTable.Rows[i]["nidx"].ToString() != null && m_dtTable.Rows[i]["nidx"].ToString() != "")
                {
                    bCheck = true;
                    break;
                }
            }
            if (!bCheck)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05426);
                return;
            }
            if (dataGridProduct.GetCellValue(dataGridProduct.View.FocusedRowHandle, "code") == null)
                return;
            string Caption = dataGridProduct.GetCellValue(dataGridProduct.View.FocusedRowHandle, "name").ToString();
            int Pcode = int.Parse(dataGridProduct.GetCellValue(dataGridProduct.View.FocusedRowHandle, "code").ToString());
            int Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());

            SpecialpriceProductCopyWindow dlg = new SpecialpriceProductCopyWindow(m_BizMode, m_dtTable, Caption, Pcode, Ocode);
            dlg.Owner = Owner;
            dlg.ShowDialog();
        }
        #endregion
        /// <summary>
        /// Recomputes pPercentage for one product row after its prices changed, with the same
        /// formula as setpPercentage.
        /// </summary>
        private void DispRealPercentage_Product(int _Row)
        {
            DataRow dr = m_dtTable_Product.Rows[dataGridProduct.GetListIndexByRowHandle(_Row)];
            double nBuyPrice = 0;
            double nSalePrice = 0;

            if (dr["buyprice"].ToString() != "" || dr["buyprice"].ToString() != string.Empty)
            {
                nBuyPrice = double.Parse(dr["buyprice"].ToString());
            }
            if (dr["saleprice"].ToString() != "" || dr["saleprice"].ToString() != string.Empty)
            {
                nSalePrice = double.Parse(dr["saleprice"].ToString());
            }

            // Example: sale price 500 and buy price 400 give (500 - 400) / 500 * 100 = 20. A zero
            // sale price stores DBNull.
            double pPercentage = ((nSalePrice - nBuyPrice) / nSalePrice) * 100;
            if (!double.IsNaN(pPercentage) && !double.IsInfinity(pPercentage))
            {
                dr["pPercentage"] = pPercentage;
            }
            else
            {
                dr["pPercentage"] = DBNull.Value;
            }
        }

        /// <summary>
        /// Keeps the product table's last row, the blank entry row, at the bottom whatever column
        /// is sorted. Comparisons that do not involve that row are left to the grid.
        /// </summary>
        private void dataGridProduct_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            int newRowIndex = m_dtTable_Product.Rows.Count - 1;
            e.Handled = true;
            if (e.ListSourceRowIndex1 == newRowIndex)
            {
                // The sign of the result follows the sort order, so the last row sorts after every
                // other row in either direction.
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == newRowIndex)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// The same rule for the special price grid: the last row of m_dtTable, its blank entry
        /// row, stays at the bottom.
        /// </summary>
        private void dataGridSpecial_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            int newRowIndex = m_dtTable.Rows.Count - 1;
            e.Handled = true;
            if (e.ListSourceRowIndex1 == newRowIndex)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == newRowIndex)
            {
                e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// A customer search reloads only the lower grid, keeping the current product.
        /// </summary>
        private void searchManageBox_Customers_Query(object sender, EventArgs e)
        {
            Search_Special();
        }

        #region 대리점 모드

        /// <summary>
        /// When the license flag is set, norm, buy price and sale price cannot be edited in the
        /// product grid. They take pcode1's cell style so they look like the other fixed columns.
        /// </summary>
        private void WelrarioModeChange()
        {
            if (GVar.License.bWelrarioAgencyYn == false)
                return;
            norm.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            buyprice.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            saleprice.AllowEditing = DevExpress.Utils.DefaultBoolean.False;

            dataGridProduct.Columns["norm"].CellStyle = dataGridProduct.Columns["pcode1"].CellStyle;
            dataGridProduct.Columns["buyprice"].CellStyle = dataGridProduct.Columns["pcode1"].CellStyle;
            dataGridProduct.Columns["saleprice"].CellStyle = dataGridProduct.Columns["pcode1"].CellStyle;
        }

        /// <summary>
        /// Without authority to edit buy prices, the user gets a message and the editor closes. The
        /// product grid's isCellValueChangedNotEvent flag is set and this handler does not clear
        /// it.
        /// </summary>
        private void buyprice_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (!GVar.Auth.IsEditBuyPrice)
            {
                MessageBox.Show("매입가 수정권한이 없습니다.");
                dataGridProduct.isCellValueChangedNotEvent = true;
                dataGridProduct.View.HideEditor();
            }
        }

        /// <summary>
        /// Opens the option window on the same form settings and mode. Later queries and saves read
        /// the mode-keyed options it can change.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            SpecialpriceProductOptionWindow win = new SpecialpriceProductOptionWindow(m_cfgForm, m_BizMode);
            win.Owner = Window.GetWindow(this);
            win.ShowDialog();
        }

        /// <summary>
        /// After an employee is chosen, the lower grid reloads with the charge_code filter.
        /// </summary>
        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            Search_Special();
        }

        private void remarks_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (e.Value != null)
            {
                string pPerson = e.Value.ToString();
                // Remarks longer than 100 characters are rejected with a message giving the limit
                // and the actual length, and the editor closes. After Enter, focus stays on the
                // same cell.
                if (pPerson.Length > 100)
                {
                    MsgBox.ShowInformation(string.Format(Properties.Resources.Str03963, Properties.Resources.Str00126, "100", pPerson.Length));
                    dataGridSpecial.View.HideEditor();
                    if (dataGridSpecial.IsEnterKeyPressed)
                    {
                        dataGridSpecial.StayCurrentCell(e);
                    }
                }
            }
            else
            {
                // A null remark is stored as an empty string through the editor.
                if (dataGridSpecial.View.ActiveEditor != null)
                    dataGridSpecial.View.ActiveEditor.EditValue = string.Empty;
            }
        }



        #endregion

    }
}
