/*
 * A popup that lets the user search animal categories below the top level by name and pick one,
 * returning the chosen row's codes to the caller. The constructor loads the form and grid
 * settings, and Loaded styles the grid. ContentRendered counts all rows and runs the first search,
 * so the grid fills as the window opens. Each search rebuilds the SQL, replaces m_dtTable and
 * rebinds the grid. Enter or a double-click on a row copies its codes into the result properties,
 * sets DialogResult to true and closes the window. Closing saves the settings and the grid layout.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.Modules;


namespace J3Main
{
    /// <summary>
    /// 세부분류팝업창
    /// </summary>
    public partial class AnimalCategoryPopUpWindow : Window
    {
        //===========================================================
        public enum ProductType
        {
            SEARCH = 0,     //검색후 결과값만 돌려줌
            INSERT,     //새로운 품목 추가함  
        }
        public ProductType m_ProductType { set; get; }
        /// <summary>
        /// Set only by SearchValue, from the chosen row's code1 column, which is the code of the
        /// row's grandparent category.
        /// </summary>
        public int Code_Result { set; get; }
        /// <summary>
        /// The chosen row's parent code (code2), kept as a string.
        /// </summary>
        public string Code2_Result { set; get; }
        /// <summary>
        /// The chosen row's own code (code3), kept as a string.
        /// </summary>
        public string Code2_Sub_Result { set; get; }
        //===========================================================

        private ProductCategoryTable m_dbObject = null;
        /// <summary>
        /// Result of the last search and the grid's ItemsSource. It stays null until the first
        /// search, so RefreshDataCount must only run after one.
        /// </summary>
        DataTable m_dtTable = null;

        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        /// <summary>
        /// 전체 레코드수 (shop_code 없음)
        /// </summary>
        private int m_countAll = -1; // 컨텐츠 랜더링 후, 우측에 표시
        //===========================================================

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_ProductType"></param>
        public AnimalCategoryPopUpWindow(ProductType _ProductType)
        {
            InitializeComponent();

            this.m_ProductType = _ProductType;

            // Only its TableName is used here, for the total row count.
            m_dbObject = new ProductCategoryTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid settings are keyed by the form settings' ID, so m_cfgForm must be loaded
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        /// <summary>
        /// Load 이벤트 핸들러
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common setup fails, the window closes before the grid is styled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitSpread();

            txtName.Focus();
        }

        /// <summary>
        /// 스프레드 초기화
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The total uses an empty filter and is captured once; later searches do not refresh
            // it. Raising Click then runs the first search with whatever is in txtName.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, "", false);
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape and F5 act only with no modifier keys held; Handled stops further
                    // processing of the key.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;

                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;

                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
            }
        }

        //---------------------------------------------------------
        private string GetSqlSelect()
        {
            string sql = string.Empty;

            // Each category a is joined to its parent b. For a row with code 30 whose parent is
            // 20, and whose grandparent is 10, this gives code3=30, code2=20 and code1=10.
            sql +=  " select " +
                        "  a.cate1_name AS name1, a.cate2_name AS name2, a.name AS name3, " +
                        "  b.parent_code AS code1, a.parent_code AS code2, a.code AS code3, a.code2 AS code3_m ";
            sql +=  " from animal_category a ";
            sql +=  " inner join animal_category b on a.parent_code = b.code ";

            return sql;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RefreshDataCount()
        {
            // 화면 우측 상단
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            // Shows the rows returned by the last search, next to the total captured at render
            // time.
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            Search_Grid();
        }

        private void Search_Grid()
        {
            
            string sql = GetSqlSelect();
            string strWhere = string.Empty;
            // Single quotes are doubled so the text stays inside the SQL literal, so a'b becomes
            // a''b.
            string name = (txtName.Text ?? string.Empty).Replace("'", "''");

            // Level 1 rows are left out, so every returned row has a parent to join to.
            strWhere += " a.lv > 1";
                
            // The text is matched anywhere in any of the three names. An empty box gives '%%',
            // which matches any non-null name.
            strWhere += string.Format(" AND (a.cate1_name like '%{0}%' or ", name);
            strWhere += string.Format(" a.cate2_name like '%{0}%' or ", name);
            strWhere += string.Format(" a.name like '%{0}%') ", name);

            if (strWhere != string.Empty)
            {
                sql += " WHERE" + strWhere;
            }

            sql += " order by a.code asc";

            if (m_dtTable != null)
            {
                // The previous table is disposed before the new one replaces it and is bound to
                // the grid.
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sql, true, false);

            dataGrid1.ItemsSource = m_dtTable;
            RefreshDataCount();

            if (m_dtTable.Rows.Count == 0)
            {
                // A floating message tells the user that nothing matched; the grid is still bound
                // to the empty table.
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
        }
        
        private void txtName_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }
        private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            String strName1 = "";
            String strName2 = "";
            String strName3 = "";
            
            // The focused row is read from the grid view rather than from the event args. It is
            // null when no row is focused, for example when the grid is empty.
            DataRowView row = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (row == null) return;

            strName1 = row.Row["name1"].ToString();
            strName2 = row.Row["name2"].ToString();
            strName3 = row.Row["name3"].ToString();
            // Shows the full category path, for example name1 > name2 > name3.
            labPath.Content = strName1 + " > " + strName2 + " > " + strName3;
        }
                
        private void dataGrid1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Handled is not set here, so the grid still receives the Return key.
            if (e.Key == Key.Return)
                SearchValue();
        }

        private void dataGrid1_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SearchValue();
        }

        private void SearchValue()
        {
            DataRowView row = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (row == null) return;

            // code1 is parsed as an integer, while code2 and code3 stay strings. The caller reads
            // these properties once DialogResult is true.
            Code_Result = int.Parse(row.Row["code1"].ToString());
            Code2_Result = row.Row["code2"].ToString();
            Code2_Sub_Result = row.Row["code3"].ToString();
            this.DialogResult = true;
            this.Close();
        }
        //---------------------------------------------------------
    }
}

//===========================================================================
// End of source
//===========================================================================
