/*
 * Shows a date-ranged log of product changes in a grid, filtered by a product picker or by
 * category and group combo boxes. On load, the window picks one of three product search dialogs
 * from PC settings, fills the combos and styles the grid. A query, started by the button, F5 or a
 * finished product lookup, builds SQL from the filters, replaces the cached DataTable and binds it
 * to the grid, grouped by log date. Closing saves the form settings and the grid layout.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using MjLib;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;

namespace J3Main
{
    /// <summary>
    /// ProductLogWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ProductLogWindow : MdiChildCommon
    {
        /// <summary>
        /// Holds the last query result that the grid is bound to; each search disposes it and
        /// replaces it.
        /// </summary>
        private DataTable m_dtTable = null;
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        public ProductLogWindow()
        {
            InitializeComponent();

            // The grid config is keyed by the form config's ID, so the form config must be loaded
            // first.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any pickers, combos or grid
            // are set up.
            if (LoadedCommon(this.m_cfgForm) == false)
            {
                Close();
                return;
            }

            // The first PC flag wins; otherwise the second flag chooses between the full picker
            // (false) and the informal picker (true). All three pickers allow multi-select, hide
            // quantities and are limited to the logged-in user's office. A missing setting
            // defaults to "False".
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
            {
                var parms = new ProductDalvazoFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                parms.Ocode = GVar.LoginUser.OfficeCode;

                this.fbProduct.Parms = parms;
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == false)
            {
                var parms = new ProductFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                parms.Ocode = GVar.LoginUser.OfficeCode;

                this.fbProduct.Parms = parms;
            }
            else
            {
                var parms = new ProductInformalFindWindow.Params("");
                parms.IsAllowMultiSelect = true;
                parms.IsMultiQtyView = false;
                parms.Ocode = GVar.LoginUser.OfficeCode;

                fbProduct.Parms = parms;
            }

            #region 상품분류 FillComboBox
            // Each combo gets a top item, so index 0 means no filter; the SelectedIndex > 0 checks
            // in the search depend on this.
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL);
            FillComboBoxUtil.Fill(cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258);
            FillComboBoxUtil.Fill(cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259);
            #endregion

            InitSpread();
        }

        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL | MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);

            // Supplies employee items for the creator column, so data_creator values can be shown
            // through this lookup.
            this.cmbColDataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(this.m_cfgForm);
            // The grid layout is saved after the common closing step has stored the form settings.
            this.dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Only unmodified F5 and Escape are handled; marking them Handled keeps the key from
        /// reaching the focused control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        #region btnQuery...
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            Search_ByDate();
        }
        #endregion

        #region Search_ByDate
        private void Search_ByDate()
        {
            string strSql = string.Empty;

            #region strSql = GetSqlSelect()
            strSql += GetSqlSelect();
            #endregion

            #region 1. sqlWhere 추가

            string sqlWhere = string.Empty;

            // The date clause is always added and starts with " AND", like every other clause.
            sqlWhere += " AND a.logdate" + " BETWEEN " + "'" + dtpDate.Text1 + "'" + " AND " + "'" + dtpDate.Text2 + "'";



            // Multi-selected codes take priority; category, group and name filters apply only when
            // nothing is multi-selected and no single code is chosen.
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                // A single code is used only when it parses as a positive integer; otherwise the
                // name and category filters are used instead.
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    sqlWhere += " AND b.code = " + this.fbProduct.Code;
                }
                else
                {
                    if (this.fbProduct.Text != string.Empty)
                    {
                        // LIKE is given the text with no wildcards added, so it matches the whole
                        // name unless the user types wildcards; single quotes are doubled.
                        sqlWhere += " AND b.name LIKE " + "'" + (this.fbProduct.Text ?? string.Empty).Replace("'", "''") + "'";
                    }
                    if (this.cmbProductCategory.SelectedIndex > 0)
                    {
                        // Category is a prefix match on code2, so a selected value of 01 also
                        // matches 0103.
                        sqlWhere += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                    }
                    if (this.cmbProductGroup1.SelectedIndex > 0)
                    {
                        sqlWhere += " AND pc2.code = " + cmbProductGroup1.SelectedValue;
                    }
                    if (this.cmbProductGroup2.SelectedIndex > 0)
                    {
                        sqlWhere += " AND pc3.code = " + cmbProductGroup2.SelectedValue;
                    }
                }
            }
            else
            {

                // ResultMutiCode is appended straight after "b.code ", so it must already include
                // its own operator and value list.
                sqlWhere += " AND b.code " + (this.fbProduct.ResultMutiCode);
            }

            // Substring(4) removes the leading " AND" (four characters), so " AND a.logdate ..."
            // becomes "WHERE a.logdate ...".
            if (sqlWhere != string.Empty)
                strSql += " WHERE" + sqlWhere.Substring(4);
            #endregion

            strSql +=
                " ORDER BY a.data_created, b.code "
                ;

            // The earlier table is disposed before the new result replaces it and is bound to the
            // grid.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(strSql, true, false);

            this.dataGrid1.ItemsSource = this.m_dtTable;

            // Grouping by logdate and expanding all groups happens only when rows came back.
            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.Columns["logdate"].GroupIndex = 0;
                dataGrid1.ExpandAllGroups();
            }
        }
        #endregion
        #region private string GetSqlSelect() : SQL문
        /// <summary>
        /// All joins are inner joins, so log rows whose product has no matching category, group 2
        /// or group 3 row are left out.
        /// </summary>
        private string GetSqlSelect()
        {
            string strSql = string.Empty;

            strSql = " SELECT a.logdate, b.code, b.code1, b.code2, b.name, b.norm, a.data_created, a.data_creator, a.logmsg";
            strSql += " FROM product_log_new AS a";
            strSql += " INNER JOIN product_m AS b ON a.code = b.code";
            strSql += " INNER JOIN product_category as pc on b.prod_cate_code = pc.code";
            strSql += " INNER JOIN product_category2 AS pc2 ON b.prod_cate_code2 = pc2.code";
            strSql += " INNER JOIN product_category3 AS pc3 ON b.prod_cate_code3 = pc3.code";

            return strSql;
        }

        #endregion
        #region btnClose_Click(object sender, RoutedEventArgs e) : 닫기
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        /// <summary>
        /// Raises the query button's Click after every lookup, whether or not it succeeded, so the
        /// search runs again through btnQuery_Click.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count < 1) return;
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // The popup is owned by this window's owner, and an OK result selects its code in the
            // category combo.
            ProductCategoryPopUpWindow CategoryPopUp = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            CategoryPopUp.Owner = this.Owner;
            if (CategoryPopUp.ShowDialog() == true)
            {
                this.cmbProductCategory.SelectedValue = CategoryPopUp.Code2_Sub_Result;
            }
        }

        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count < 1) return;
        }

        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count < 1) return;
        }
    }
}
