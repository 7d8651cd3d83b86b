/*
 * Lets the user register a customer's products of interest in bulk, working from that customer's
 * sales in a date range. A query needs a customer code. RefreshData first loads the customer's
 * current interest list into dataGridProd, then groups the period's sale lines by product into
 * dataGridSale, flagging products already registered. Saving inserts the unflagged selected sale
 * rows into custprodinterest, and deleting removes the selected interest rows. Sort, filter and
 * Excel-export choices are restored from the per-user form config when the window loads and are
 * written back when they change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using J3Main;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main.UserControls;
using J3Main.Modules;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class BatchCustProdInterestUC : MdiChildCommon
    {
        ProjectTable m_dbObject;

        /// <summary>
        /// One row per product sold to the chosen customer in the period. Replaced by each
        /// RefreshData_Sale and emptied in place when the customer changes or a query is refused.
        /// </summary>
        DataTable m_dtSale;
        /// <summary>
        /// The chosen customer's interest products bound to dataGridProd. Emptied and reloaded the
        /// same way as m_dtSale.
        /// </summary>
        DataTable m_dtProd;
        /// <summary>
        /// Export flags: index 0 exports the sale grid and index 1 the interest grid. They come
        /// from config in InitControls, default to true, and are replaced by the option dialog's
        /// result.
        /// </summary>
        bool[] isChecked = { false, false };

        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;

        public BatchCustProdInterestUC()
        {
            InitializeComponent();

            m_dbObject = new ProjectTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid config is keyed by the form config's ID, so it must be created after
            // m_cfgForm.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load or config restore fails, the window closes before any query can
            // run.
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm)) return false;

            InitSpread();

            searchLimitBox.Setting(m_cfgForm);


            // 정렬
            List<KeyValuePair<int, string>> combo_list = new List<KeyValuePair<int, string>>();
            // Keys 0 to 3 match the cases of the ORDER BY switch in RefreshData_Sale. Key 2 sorts
            // by the number of sale lines and key 3 by the latest sale date.
            combo_list.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05094));
            combo_list.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00908));
            combo_list.Add(new KeyValuePair<int, string>(2, "집계수량"));
            combo_list.Add(new KeyValuePair<int, string>(3, "최근매출일자"));
            cmbOrderBy.ItemsSource = combo_list;
            // Int32.Parse throws if the stored value is not numeric. This first selection has no
            // removed item, so cmbOrderBy_SelectionChanged ignores it and no query runs.
            cmbOrderBy.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("수발주관심상품일괄등록_정렬구분", "0"));

            // Index 0 shows all products, 1 only registered ones and 2 only unregistered ones, as
            // read by RefreshData_Sale.
            cmbInterestData.SelectedIndex = Int32.Parse(m_cfgForm.GetValue("cmbInterestData", "0"));

            // Boolean.Parse accepts only "True" or "False" (any case) and throws on anything else
            // stored under these keys.
            isChecked[0] = Boolean.Parse(m_cfgForm.GetValue("발주퀵관심상품일괄_엑셀_기간내매출내역", "True"));
            isChecked[1] = Boolean.Parse(m_cfgForm.GetValue("발주퀵관심상품일괄_엑셀_검색거래처관심상품", "True"));

            // The first PC flag takes precedence over the second. When the second is false the
            // regular finder is used, otherwise the informal one. Every variant allows
            // multi-select, so the product filter can hold several codes.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                var productParams = new ProductDalvazoFindWindow.Params("");
                productParams.IsAllowMultiSelect = true; // 다중 선택 허용 여부
                productParams.IsMultiQtyView = false; // 상품 화면뷰
                fbProduct.Parms = productParams;
            }
            else if (Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                var productParams = new ProductFindWindow.Params("");
                productParams.IsAllowMultiSelect = true; // 다중 선택 허용 여부
                productParams.IsMultiQtyView = false; // 상품 화면뷰
                fbProduct.Parms = productParams;
            }
            else
            {
                var productParams = new ProductInformalFindWindow.Params("");
                productParams.IsAllowMultiSelect = true; // 다중 선택 허용 여부
                productParams.IsMultiQtyView = false; // 상품 화면뷰
                fbProduct.Parms = productParams;
            }

            return true;
        }

        void InitSpread()
        {
            // 매출내역 그리드
            dataGridSale.SetMjStyle(
                m_cfgGrid,
                this,
                MjDataGrid.MjDataGridStyle.VIEW,
                MjDataGrid.CustomSummaryType.None
                );


            // 관심상품 그리드
            dataGridProd.SetMjStyle(
                m_cfgGrid,
                this,
                MjDataGrid.MjDataGridStyle.VIEW,
                MjDataGrid.CustomSummaryType.None
                );
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs after the window is rendered and closes the window when
            // view or use is denied.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form config is saved before the grid layouts, each through its own config object.
            ClosingCommon(m_cfgForm);

            dataGridSale.MjSaveLayout();
            dataGridProd.MjSaveLayout();
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 queries, Esc closes and F8 exports, each only when no modifier key is held.
            switch (e.Key)
            {
                case Key.F5:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            btnQuery.PerformClick();
                            e.Handled = true;
                        }
                    }
                    break;
                case Key.Escape:
                    {
                        // While a cell editor is open in either grid, Esc is left to the editor,
                        // so it cancels the edit instead of closing the window.
                        if (dataGridSale.View.ActiveEditor != null)
                            break;
                        if (dataGridProd.View.ActiveEditor != null)
                            break;
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            btnClose.PerformClick();
                            e.Handled = true;
                        }

                    }
                    break;
                case Key.F8:
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            btnExcel.PerformClick();
                            e.Handled = true;
                        }
                    }
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // With no customer, both tables are emptied so the bound grids stop showing the
            // previous customer's rows.
            if (fbCustomers.Code == null || fbCustomers.Code == "")
            {
                if (m_dtProd != null) m_dtProd.Clear();
                if (m_dtSale != null) m_dtSale.Clear();
                MessageBox.Show(Properties.Resources.Str05373, Properties.Resources.Str01055);
                fbCustomers.Focus();
                return;
            }

            RefreshData();
        }

        /// <summary>
        /// 거래처코드를 SQL 숫자값으로 변환
        /// </summary>
        string CustCodeSql()
        {
            // A code that parses as a long is returned in canonical form, so " 0042" becomes "42".
            // Anything else gives the SQL literal NULL, and "ccode = NULL" matches no rows.
            long code;
            if (long.TryParse(fbCustomers.Code, out code))
                return code.ToString();
            return "NULL";
        }

        void RefreshData()
        {
            // Both queries filter on the same customer code and are independent. The sale flags
            // come from the database, not from m_dtProd.
            RefreshData_Prod();

            RefreshData_Sale();
        }


        void RefreshData_Sale()
        {
            string sql = string.Empty;
            dataGridSale.ItemsSource = null;

            // total_qty is COUNT(*) of sale detail lines per product, not a summed quantity.
            // interest_yn holds '등록' when the LEFT JOIN finds an interest row, otherwise an empty
            // string. Save and IsValid rely on that empty string.
            sql = "SELECT p.code AS pcode, p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm "
                + " , COUNT(*) AS total_qty, MAX(a.dealdate) AS dealdate "
                + " , CASE WHEN ci.pcode is not null THEN '등록' ELSE '' END AS interest_yn "
                + " FROM sale_m AS a"
                + " INNER JOIN sale_d AS b ON a.midx = b.midx"
                + " INNER JOIN product_m AS p ON b.pcode = p.code"
                + " LEFT JOIN custprodinterest AS ci ON a.ccode = ci.ccode AND b.pcode = ci.pcode"
                + " WHERE a.ccode = " + CustCodeSql();

            // BETWEEN includes both ends of the period.
            sql += string.Format(" AND a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            if (cmbInterestData.SelectedIndex == 1)    // 관심상품만
            {
                sql += " AND ci.pcode is not null ";
            }
            else if (cmbInterestData.SelectedIndex == 2)   // 관심상품제외
            {
                sql += " AND ci.pcode is null ";
            }

            // Hidden products are left out of both grids.
            sql += " AND p.hidden = 0 ";

            sql += " GROUP BY p.code, p.code1, p.name, p.norm ";
            // 정렬
            switch (cmbOrderBy.SelectedIndex)
            {
                case 0: sql += " ORDER BY p.code1, p.name, p.norm "; break;
                case 1: sql += " ORDER BY p.name, p.norm "; break;
                case 2: sql += " ORDER BY COUNT(*) DESC, p.code, p.code1, p.name, p.norm "; break;
                case 3: sql += " ORDER BY MAX(a.dealdate) DESC, p.code, p.code1, p.name, p.norm "; break;
            }

            // The limit wraps the finished query, so it applies to the rows after sorting.
            if (searchLimitBox.IsChecked)
                sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());

            try
            {
                m_dtSale = GVar.Db.GetDataTable(sql);
            }
            catch (Exception ex)
            {
                // On failure the grid stays unbound because ItemsSource was nulled above, while
                // m_dtSale keeps its previous table.
                GMod.ExceptionCommon(ex);
                return;
            }

            // An empty result leaves the grid unbound and shows a floating notice instead.
            if (m_dtSale.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                return;
            }

            dataGridSale.ItemsSource = m_dtSale;
        }

        void RefreshData_Prod()
        {
            string sql = string.Empty;
            dataGridProd.ItemsSource = null;

            // The inner join to customers drops interest rows whose customer code has no customer
            // record.
            sql = "SELECT p.code AS pcode, p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm "
                + " FROM custprodinterest AS i"
                + " INNER JOIN product_m AS p ON i.pcode = p.code"
                + " INNER JOIN customers AS c ON i.ccode = c.code";
            sql += " WHERE i.ccode = " + CustCodeSql();
            sql += " AND p.hidden = 0 ";

            // A multi-selection is appended directly after "p.code", so ResultMutiCode must carry
            // its own operator. A single code is parsed with Int32.Parse, and a code of 0 or less
            // adds no product filter.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != String.Empty && Int32.Parse(fbProduct.Code) > 0) // 상품코드 조건
                    sql += " AND p.code = " + fbProduct.Code;
            }
            else
                sql += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode); // 상품코드 
            sql += " ORDER BY i.ccode, i.pcode, p.name";

            try
            {
                m_dtProd = GVar.Db.GetDataTable(sql);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }

            // Unlike the sale grid, this grid is bound even when the result is empty.
            dataGridProd.ItemsSource = m_dtProd;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // IsValid first deselects rows that are already registered. The count check therefore
            // sees only new products, and a selection made up only of registered rows gets the
            // "nothing selected" message.
            if (!IsValid() || dataGridSale.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("일괄등록 할 상품이 선택되지 않았습니다.", "");
                return;
            }

            if (MessageBox.Show("선택한 상품들을 정말 일괄등록하시겠습니까?", Properties.Resources.Str01055
                , MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            AddProdInterest();

            FloatMsg.Show("선택한 상품이 일괄복사 되었습니다.", this);

            // Re-querying both grids makes the new interest rows show as registered in the sale
            // grid.
            RefreshData();
        }

        /// <summary>
        /// 업체-상품 관심목록 추가
        /// </summary>
        void AddProdInterest()
        {
            string sql = string.Empty;
            foreach (DataRowView drView in dataGridSale.SelectedItems)
            {
                // The flag reflects the last query, so the COUNT check below also skips products
                // registered since then. This keeps a second copy of a pair from being inserted.
                if (string.IsNullOrEmpty(drView["interest_yn"].ToString()))
                {
                    sql = string.Format("SELECT COUNT(*) FROM custprodinterest AS i WHERE i.ccode = {0} AND i.pcode = {1}", CustCodeSql(), drView["pcode"].ToString());
                    // The scalar is converted to int, and the pair is inserted only when no row
                    // exists yet.
                    if (Convert.ToInt32(GVar.Db.ExecuteScalar(sql)) <= 0)
                    {
                        sql = string.Format("INSERT INTO custprodinterest(ccode, pcode) VALUES ({0}, {1});", CustCodeSql(), drView["pcode"].ToString());
                        GVar.Db.ExecuteNonQuery(sql);
                    }
                }
            }
        }

        /// <summary>
        /// 정렬 변경
        /// </summary>
        private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only user changes pass this guard. The new sort is saved, then the Query button's
            // handler runs, which also applies the customer check.
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("수발주관심상품일괄등록_정렬구분", cmbOrderBy.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 업체 선택창
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Emptying the bound tables in place clears both grids without running a new query.
            if (m_dtProd != null) m_dtProd.Clear();
            if (m_dtSale != null) m_dtSale.Clear();
        }

        /// <summary>
        /// 상품 선택창
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Only the interest list is refreshed with the new product filter. The sale grid is
            // not affected.
            if (fbCustomers.Code == null || fbCustomers.Code == "")
                return;

            RefreshData_Prod();
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // This applies the same precedence as InitControls, so a PC setting changed after load
            // takes effect. The Params object is replaced only when its type no longer matches.
            // The check relies on ToString returning the full type name, with nested types joined
            // by '+'.
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    var productParams = new ProductDalvazoFindWindow.Params("");
                    productParams.IsAllowMultiSelect = true; // 다중 선택 허용 여부
                    productParams.IsMultiQtyView = false; // 상품 화면뷰
                    fbProduct.Parms = productParams;
                }
            }
            else if (Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    var productParams = new ProductFindWindow.Params("");
                    productParams.IsAllowMultiSelect = true; // 다중 선택 허용 여부
                    productParams.IsMultiQtyView = false; // 상품 화면뷰
                    fbProduct.Parms = productParams;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    var productParams = new ProductInformalFindWindow.Params("");
                    productParams.IsAllowMultiSelect = true; // 다중 선택 허용 여부
                    productParams.IsMultiQtyView = false; // 상품 화면뷰
                    fbProduct.Parms = productParams;
                }
            }
        }

        private void cmbInterestData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Like the sort combo, this ignores the initial selection and re-queries after saving
            // the choice.
            if (e.RemovedItems.Count == 0 || cmbInterestData.Items.Count == 0) return;

            if (cmbInterestData.SelectedValue != null)
                m_cfgForm.SetValue("cmbInterestData", cmbInterestData.SelectedIndex.ToString());
            else
                m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbInterestData", "0"));

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private bool IsValid()
        {
            // Negative handles are skipped, so only data rows are checked. The method always
            // returns true; its effect is to deselect registered rows.
            int[] rows = dataGridSale.GetSelectedRowHandles();
            foreach (int row in rows)
            {
                if (row >= 0 && !string.IsNullOrEmpty(((dataGridSale.GetRow(row) as DataRowView)["interest_yn"]).ToString()))
                {
                    dataGridSale.UnselectItem(row);
                }
            }

            return true;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new CustProdChangeWindow()
            {
                Owner = this.Owner
            };

            // The lists are re-queried only when the change dialog returns true.
            if (dlg.ShowDialog() != true) return;
            btnQuery.PerformClick();
        }

        private void btnSelectDel_Click(object sender, RoutedEventArgs e)
        {
            // Delete works on the interest grid's selection, not on the sale grid.
            if (dataGridProd.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("삭제할 상품이 선택되지 않았습니다.", "");
                return;
            }

            if (MessageBox.Show("선택한 상품들을 관심상품에서 삭제하시겠습니까?", Properties.Resources.Str01055
                , MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            // Rows are deleted per customer and product pair, and then only the interest grid is
            // reloaded. The sale grid keeps its registered flags until the next full query.
            DelProdInterest();

            RefreshData_Prod();
        }

        void DelProdInterest()
        {
            string sql = string.Empty;
            foreach (DataRowView drView in dataGridProd.SelectedItems)
            {
                sql = string.Format("DELETE FROM custprodinterest WHERE ccode = {0} AND pcode = {1}", CustCodeSql(), drView["pcode"].ToString());
                GVar.Db.ExecuteNonQuery(sql);
            }

            FloatMsg.Show("선택한 상품이 삭제 되었습니다.", this);
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new BatchCustProdInterestOptionWindow(m_cfgForm) { Owner = Window.GetWindow(this) };
            dlg.ShowDialog();

            // The export flags are taken from the dialog, which was given the same form config.
            isChecked = dlg.GetCheckValue();

        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Export needs at least one source. With both flags off the method stops here, so the
            // final else below is reached only when just the interest grid is chosen.
            if (!isChecked[0] && !isChecked[1])
            {
                MsgBox.ShowInformation("환경설정에서 엑셀 내보내기 설정을 하나 이상 선택해야 엑셀 내보내기가 가능합니다.", "");
                return;
            }

            if (isChecked[0] && isChecked[1])
            {
                // An empty sale grid only raises a warning. The two-sheet export still runs after
                // it.
                if (dataGridSale.VisibleRowCount == 0)
                {
                    MessageBox.Show(Properties.Resources.Str06702 + "\n" + Properties.Resources.Str06703, Properties.Resources.Str04134);
                }

                string[] sSheetName = { "기간 내 매출내역", "검색 거래처 관심상품" };
                // Sheet names are matched to the grids by position: sales first, then interest
                // products.
                GMod.ExportToExcel_Multy(new MjDataGrid[] { dataGridSale, dataGridProd }, sSheetName);
            }
            else if(isChecked[0] && !isChecked[1])
            {
                GMod.ExportToExcel(dataGridSale);
            }
            else
            {
                GMod.ExportToExcel(dataGridProd);
            }
            
        }
    }
}
