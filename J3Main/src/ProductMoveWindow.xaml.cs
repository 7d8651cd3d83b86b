/*
 * Moves selected products into a level-2 product category. Loading checks common window setup,
 * fills the category combo, reads two office-view flags and builds a one-row save table. After
 * rendering, an authority check and an office check run, then a query fills the Before grid with
 * products and the After grid with level-2 categories. Focusing a category in the After grid sets
 * m_code and reloads the Move grid with that category's products. The move button writes each
 * selected product into the save row and sends it through UpdateRow_Move. The three grid searches
 * share m_dtTable: each disposes the previous table before assigning a new one.
 */
using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using System.Data;


using DevExpress.Xpf.Grid;
using J3Main.Modules;
using J3Main.DbObject;

using MjLib;
using MjWpfControls;

using MjWpfForms;


namespace J3Main
{
    /// <summary>
    /// ProductMoveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductMoveWindow : Window
    {
        /// <summary>
        /// Database object whose UpdateRow_Move writes each product move.
        /// </summary>
        private ProductTable m_dbObject;

        /// <summary>
        /// Shared by the Before, After and Move searches; it holds whichever result was loaded
        /// last.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// One-row table from GetSqlSelect_Save; its single row is reused as the write buffer for
        /// every move.
        /// </summary>
        private DataTable m_dtTable_Save;

        /// <summary>
        /// Form settings: stores the hide-filter index and category value between sessions.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Grid layout settings, looked up by the form config's ID and applied to all three grids.
        /// </summary>
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Code of the category focused in the After grid, or -1 when none; the Move grid filters
        /// on it.
        /// </summary>
        private int m_code;
        private string m_code_name;

        /// <summary>
        /// When set, Before and Move searches keep only products with d.hidden = 0 for the login
        /// office.
        /// </summary>
        private bool m_bOfficeProdView;
        /// <summary>
        /// When set, and the office has category assignments, both queries inner-join
        /// office_x_product_category to keep only that office's categories.
        /// </summary>
        private bool m_bOfficePCategoryView;

        #region 생성자 소멸자
        /// <summary>
        /// Settings are keyed by this class's type name, so every instance shares one stored
        /// layout.
        /// </summary>
        public ProductMoveWindow()
        {
            InitializeComponent();

            m_dbObject = new ProductTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        #endregion

        #region Window 이벤트 핸들러
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Closes before any state is set if the common load step reports failure.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            m_code = -1;
            m_code_name = "";
            // 그리드 스타일 조정
            InitSpread();

            FillComboBoxUtil.Fill(this.cmbProductCategory,
                ProductCategoryTable.GetFillComboBoxData(true),
                FillComboBoxUtil.TopItemType.ALL, null);
            // bool.Parse throws unless the stored value is "True" or "False" in any letter case.
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            // The save table is built once per load; each move only overwrites its first row.
            string strSelect = GetSqlSelect_Save();


            if (m_dtTable_Save != null) m_dtTable_Save.Dispose();
            m_dtTable_Save = GVar.Db.GetDataTable(strSelect);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Save, "code");

            // 숨김여부
            cmbHideData.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbHideData", "0"));
        }

        private void InitSpread()
        {
            dataGrid_Before.SetMjStyle(m_cfgGrid, this);
            dataGrid_After.SetMjStyle(m_cfgGrid, this);
            dataGrid_Move.SetMjStyle(m_cfgGrid, this);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Authority is checked against the category-manage window's key for input rights.
            if (GVar.Auth.CheckAuth("ProductCategoryManageWindow", AuthorityType.INPUT) == false)
            {
                Close();
                return;
            }

            // 애드온 사용 시 소분류추가는 본사에서만 가능하도록 막습니다.
            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
            {
                MessageBox.Show("상품분류 등록/수정은 본사에서만 가능합니다.", "확인");
                Close();
                return;
            }

            // Raising the button's Click event runs the same query path as F5 and the query
            // button.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // 그리드 상태 저장
            dataGrid_Before.MjSaveLayout();
            dataGrid_After.MjSaveLayout();
            dataGrid_Move.MjSaveLayout();
        }
        /// <summary>
        /// Each shortcut fires only with no modifier keys; marking it handled stops the key
        /// reaching the focused control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnSave.PerformClick();
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnQuery.PerformClick();
                        e.Handled = true;
                    }
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        btnClose.PerformClick();
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Selecting from dual returns exactly one row of -1 placeholders whose columns match those
        /// Move_Product and DbUpdate overwrite.
        /// </summary>
        private string GetSqlSelect_Save()
        {
            string strSelect = " select -1 as code, -1 as prod_cate_code, -1 as data_updater from dual";

            return strSelect;
        }

        /// <summary>
        /// Returns no WHERE clause, so callers append one. The constant false "type" column is the
        /// checkbox value the CheckEdit handlers toggle.
        /// </summary>
        private string GetSqlSelect_Before()
        {
            string strSelect = string.Empty;

            strSelect = " SELECT a.code, a.name ";
            strSelect += " , false as type ";
            strSelect += " , a.hidden ";
            strSelect += " , a.code1, a.code2 ";
            strSelect += " , a.pce_bcode1 ";
            strSelect += " , a.norm ";

            strSelect += " from product_m as a ";
            strSelect += " inner join product_d as d on (a.code = d.pcode and d.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            strSelect += " inner join product_category as b on a.prod_cate_code = b.code ";

            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode) == true)
                strSelect += " INNER JOIN office_x_product_category as i ON (a.prod_cate_code = i.prod_cate_code AND i.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            return strSelect;
        }
        /// <summary>
        /// Splits the category name by level: for an lv 2 row name1 = cate1_name, name2 =
        /// cate2_name, name3 = name. code2_sub keeps 3 characters of code2 at lv 0 and 6 at lv 1.
        /// name_test indents the name by two spaces per level.
        /// </summary>
        private string GetSqlSelect_After()
        {
            string strSelect = string.Empty;

            strSelect = "";
            strSelect = " select  ";
            strSelect += " case a.lv ";
            strSelect += " when 0 then a.name ";
            strSelect += " when 1 then a.cate1_name ";
            strSelect += " when 2 then a.cate1_name ";
            strSelect += " end as  name1, ";
            strSelect += " case lv ";
            strSelect += " when 0 then '' ";
            strSelect += " when 1 then a.name ";
            strSelect += " when 2 then a.cate2_name ";
            strSelect += " end as  name2, ";
            strSelect += " case lv ";
            strSelect += " when 0 then '' ";
            strSelect += " when 1 then '' ";
            strSelect += " when 2 then a.name ";
            strSelect += " end as  name3, a.code, a.code2,case a.lv  ";
            strSelect += " when 0 then left(a.code2,3) ";
            strSelect += " when 1 then left(a.code2,6) ";
            strSelect += " when 2 then a.code2 ";
            strSelect += " else ";
            strSelect += " a.code2 ";
            strSelect += " end as code2_sub , lv, ";
            strSelect += " case a.lv  ";
            strSelect += " when 0 then a.name  ";
            strSelect += " when 1 then concat('  ',a.name)  ";
            strSelect += " when 2 then concat('    ',a.name)  ";
            strSelect += " else  ";
            strSelect += " a.name  ";
            strSelect += " end as name_test  ";

            strSelect += " from product_category as a ";

            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode) == true)
                strSelect += " INNER JOIN office_x_product_category i ON (a.code = i.prod_cate_code AND i.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";

            return strSelect;
        }

        /// <summary>
        /// Before is filled before After, then focus goes to the Before grid.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            Search_Before_Grid();
            Search_After_Grid();
            dataGrid_Before.View.Focus();
        }

        /// <summary>
        /// Each condition starts with " AND"; Substring(4) drops the first one, so " AND a.hidden =
        /// 0" becomes " WHERE a.hidden = 0".
        /// </summary>
        private void Search_Before_Grid()
        {
            string strSelect = GetSqlSelect_Before();


            string strWhere = string.Empty;

            // A selected value of -1 means all categories; any other value is matched as a code2
            // prefix.
            if (int.Parse(cmbProductCategory.SelectedValue.ToString()) != -1)
                strWhere += " AND b.code2 like  '" + cmbProductCategory.SelectedValue?.ToString() + "%' ";

            // Index 0 applies no filter; index 1 gives hidden = 0 and index 2 gives hidden = 1.
            if (cmbHideData.SelectedIndex > 0)
                strWhere += string.Format(" AND a.hidden = {0}", cmbHideData.SelectedIndex - 1);
            if (m_bOfficeProdView)
                strWhere += " AND d.hidden = 0";

            if (strWhere != string.Empty)
            {
                strSelect += " WHERE" + strWhere.Substring(4);
            }
            strSelect += " ORDER BY a.code";

            // The row limit wraps the finished query, after ORDER BY.
            if (searchLimitBox.IsChecked)
            {
                strSelect = GVar.Db.MakeSqlLimit(strSelect, searchLimitBox.GetIntValue());
            }

            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(strSelect);

            dataGrid_Before.ItemsSource = m_dtTable;

        }
        /// <summary>
        /// Only lv 2 categories are listed, so products can be moved only into level-2 categories.
        /// </summary>
        private void Search_After_Grid()
        {
            string strSelect = GetSqlSelect_After();

            string strWhere = string.Empty;

            strWhere += string.Format(" AND a.lv = {0}", 2);

            if (strWhere != string.Empty)
            {
                strSelect += " WHERE" + strWhere.Substring(4);
            }

            // Sorts by the 6-character parent prefix of code2, then level, then numeric sort order
            // with an empty sort treated as 999, then characters 7 to 9 of code2.
            strSelect += "  ORDER by  substring(a.code2, 1, 6), a.lv, CAST(case when a.sort='' then 999 ELSE a.sort end AS unsigned), substring(a.code2, 7, 9) ";

            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(strSelect);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid_After.ItemsSource = m_dtTable;
        }
        /// <summary>
        /// Lists products whose category code equals m_code; with m_code at -1 only rows whose
        /// category code is -1 would match.
        /// </summary>
        private void Search_Move_Grid()
        {
            string strSelect = GetSqlSelect_Before();

            string strWhere = string.Empty;

            strWhere += string.Format(" AND b.code = {0}", m_code);
            if (m_bOfficeProdView)
                strWhere += " AND d.hidden = 0";

            if (strWhere != string.Empty)
            {
                strSelect += " WHERE" + strWhere.Substring(4);
            }
            strSelect += " ORDER BY a.code asc";

            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(strSelect);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");

            dataGrid_Move.ItemsSource = m_dtTable;
        }

        /// <summary>
        /// Requires visible Before rows, at least one selected Before row, a focused After row and
        /// a Yes answer. Moves stop at the first failed update; each update is a separate call, so
        /// earlier moves keep their written state.
        /// </summary>
        private void btnv_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid_Before.VisibleRowCount == 0)
                return;

            bool bResult = false;
            // The loop only detects whether any Before row is selected.
            foreach (DataRowView drv in dataGrid_Before.SelectedItems)
            {
                bResult = true;
            }

            if (bResult == false)
            {
                MessageBox.Show(Properties.Resources.Str05933, Properties.Resources.Str01055);
                return;
            }

            if (dataGrid_After.View.FocusedRowHandle < 0)
            {
                MessageBox.Show(Properties.Resources.Str05930);
                return;
            }

            // The prompt shows m_code_name, while the target comes from the focused After row read
            // below.
            if (MessageBox.Show(string.Format(Properties.Resources.Str05932, m_code_name), Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
                return;

            DataRowView drv_after = dataGrid_After.GetRow(dataGrid_After.View.FocusedRowHandle) as DataRowView;

            bool bSaveResult = false;
            foreach (DataRowView drv_before in dataGrid_Before.SelectedItems)
            {
                bSaveResult = Move_Product(int.Parse(drv_before.Row["code"].ToString()), int.Parse(drv_after.Row["code"].ToString()));
                if (bSaveResult == false) break;
            }

            if (bSaveResult == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this);

            // Refreshes the Move grid for the current category, then clears the selection and
            // reloads the Before grid.
            Search_Move_Grid();
            dataGrid_Before.UnselectAll();
            Search_Before_Grid();
        }

        /// <summary>
        /// Writes the product code and target category into the shared save row, then returns
        /// DbUpdate's result.
        /// </summary>
        private bool Move_Product(int _code, int _prod_cate_code)
        {
            DataRow row = m_dtTable_Save.Rows[0];

            TableBase.ChangedAssign(row, "code", _code);
            TableBase.ChangedAssign(row, "prod_cate_code", _prod_cate_code);
            
            if (DbUpdate() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stamps the login user as updater on the shared row before passing it to UpdateRow_Move.
        /// </summary>
        private bool DbUpdate()
        {
            m_dtTable_Save.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            return m_dbObject.UpdateRow_Move(m_dtTable_Save.Rows[0]);
        }

        /// <summary>
        /// A change with no removed items, such as the first selection, neither saves nor
        /// re-queries. Otherwise the new index is stored and the Before grid reloads.
        /// </summary>
        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbHideData.Items.Count == 0)
                return;

            if (cmbHideData.SelectedValue != null)
                m_cfgForm.SetValue("cmbHideData", cmbHideData.SelectedIndex.ToString());
            else
                m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbHideData", "0"));

            Search_Before_Grid();
        }

        /// <summary>
        /// Sets the focused Before row's type column to true; does nothing when no row is focused.
        /// </summary>
        private void CheckEdit_Checked(object sender, RoutedEventArgs e)
        {
            if (dataGrid_Before.View.FocusedRowHandle < 0)
                return;

            var tv = dataGrid_Before.GetRow(dataGrid_Before.View.FocusedRowHandle) as DataRowView;
            if (tv != null)
            {
                tv.Row["type"] = true;
            }
        }

        /// <summary>
        /// Sets the focused Before row's type column back to false.
        /// </summary>
        private void CheckEdit_Unchecked(object sender, RoutedEventArgs e)
        {
            if (dataGrid_Before.View.FocusedRowHandle < 0)
                return;

            var tv = dataGrid_Before.GetRow(dataGrid_Before.View.FocusedRowHandle) as DataRowView;
            if (tv != null)
            {
                tv.Row["type"] = false;
            }
        }

        /// <summary>
        /// Changes without a routed event are ignored. A row with a code sets m_code, the name and
        /// the group header; otherwise m_code returns to -1 with the default header. The Move grid
        /// reloads either way.
        /// </summary>
        private void dataGrid_After_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null)
                return;

            DataRowView TV = e.NewItem as DataRowView;

            if (TV != null && TV.Row["code"].ToString() != "")
            {
                m_code = int.Parse(TV.Row["code"].ToString());
                m_code_name = TV.Row["name3"].ToString();
                grb_MoveGrid.Header = string.Format(Properties.Resources.Str05935, TV.Row["name3"].ToString());
            }
            else
            {
                m_code = -1;
                grb_MoveGrid.Header = Properties.Resources.Str05934;
            }
            Search_Move_Grid();
        }

        /// <summary>
        /// Same pattern as the hide filter: the chosen value is stored, with -1 kept as the
        /// default, and the Before grid reloads.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            if (e.RemovedItems.Count == 0 || this.cmbProductCategory.Items.Count == 0)
                return;

            if (this.cmbProductCategory.SelectedValue != null)
                m_cfgForm.SetValue("cmbProductCategory", this.cmbProductCategory.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProductCategory", m_cfgForm.GetValue("cmbProductCategory", "-1"));

            Search_Before_Grid();
        }

        /// <summary>
        /// The category picker is owned by this window's owner; on OK its code2 prefix becomes the
        /// combo value and the Before grid reloads.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow dialog = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dialog.Owner = Owner;
            if (dialog.ShowDialog() == true)
            {
                this.cmbProductCategory.SelectedValue = dialog.Code2_Sub_Result;
                Search_Before_Grid();
            }
        }

        /// <summary>
        /// Tab moves focus to the After grid; the key is not marked handled.
        /// </summary>
        private void dataview_Before_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                dataGrid_After.View.Focus();
            }
        }
    }
}
