/*
 * Maintains lists of similar products. The left grid lists products filtered by category, a
 * configurable text search and a product find box. Choosing a product there loads the right grid
 * with every product linked to it through marsa_prod_similar. The right grid always ends with a
 * blank entry row: picking products into its name cell inserts links through Prod_X_SimilarTable,
 * editing an existing row updates its link, and selected rows can be deleted. The selected code in
 * m_iPcode ties the two grids together, and m_prodFindedTable carries the search result from cell
 * validation to the cell-changed handler that writes it to the database.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// MarsaProdSimilarUC.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 
    [DesignTimeVisible(false)]
    public partial class MarsaProdSimilarUC : MdiChildCommon
    {
        /// <summary>
        /// Database helper for the link table. It validates, inserts, updates and deletes pairs
        /// keyed by pcode_a and pcode_b, and supplies the blank entry row for the right grid.
        /// </summary>
        private Prod_X_SimilarTable m_dbObject = null;
        /// <summary>
        /// Rows bound to the left grid; disposed and replaced on every query.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// Rows bound to the right grid, keyed on pcode_b; the form treats its last row as the
        /// blank entry row.
        /// </summary>
        private DataTable m_dtTable_Prod = null;
        /// <summary>
        /// Products picked in the last name-cell search. Row 0 is written into the edited row by
        /// GridColumn_Pname_Validate, and any further rows are consumed one per following row by
        /// dataview_prod_CellValueChanged.
        /// </summary>
        private DataTable m_prodFindedTable = null;
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        /// <summary>
        /// The two search setups get the same column list but keep separate selections and search
        /// boxes, so the left and right grids filter independently.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow_H = null;
        private FindSetupWindow m_FindSetupWindow_D = null;
        /// <summary>
        /// Set by GridColumn_Pname_Validate when an already filled row gets a product, so
        /// dataview_prod_CellValueChanged still saves it even when the product name is unchanged;
        /// cleared once the change is processed.
        /// </summary>
        private bool m_bForceCellValueChanged = false;

        /// <summary>
        /// Lets dataGrid_prod_CurrentColumnChanged skip columns even when Enter was not pressed;
        /// dataview_prod_GotFocus sets it back to false.
        /// </summary>
        private bool m_bFirstGridFocus = false;

        /// <summary>
        /// -1 means no left-grid row is selected; then the right grid is cleared and gets no entry
        /// row.
        /// </summary>
        private int m_iPcode = -1;    // 선택된 상품코드

        public MarsaProdSimilarUC()
        {
            InitializeComponent();

            m_dbObject = new Prod_X_SimilarTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_iPcode = -1;

            // Both search setups are created from the same stored user config of this form, and
            // Window_Loaded fills their columns.
            m_FindSetupWindow_H = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID(), 1));
            m_FindSetupWindow_D = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID(), 1));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If LoadedCommon fails, the form closes before any grid or combo is set up.
            if (LoadedCommon(m_cfgForm) == false)
            {
                Close();
                return;
            }

            searchLimitBox.Setting(m_cfgForm);
            InitSpread();

            // 상단 상품구분에 기본값(항상 전체) 세팅
            FillComboBoxUtil.Fill(cmbProduct_H, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct_H", ProductCategoryTable.GetCateGoryMinValue()));

            // 하단 상품구분에 기본값(항상 전체) 세팅
            FillComboBoxUtil.Fill(cmbProduct_D, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct_D", ProductCategoryTable.GetCateGoryMinValue()));

            // The PC setting chooses between the full and the informal product search window.
            // Either way the left find box allows several products, whose codes then arrive as
            // ResultMutiCode in RefreshSheet_Main. fbProduct_H_GotFocus repeats this choice, so a
            // changed setting is applied later.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))   //false 면 상품 검색창
            {
                ProductFindWindow.Params findParam_H = new ProductFindWindow.Params("");
                findParam_H.IsAllowMultiSelect = true;
                findParam_H.IsMultiQtyView = false;
                fbProduct_H.Parms = findParam_H;
            }
            else  // 약식 상품검색창
            {
                ProductInformalFindWindow.Params findParam_H = new ProductInformalFindWindow.Params("");
                findParam_H.IsAllowMultiSelect = true;
                findParam_H.IsMultiQtyView = false;
                fbProduct_H.Parms = findParam_H;
            }

            // Every search column carries the alias p, which both GetSqlSelect_Main and
            // GetSqlSelect_Prod give to product_m, so the expression from GetSQL fits either
            // query. code1 matches by prefix, the other columns with LIKE.
            m_FindSetupWindow_H.AddA("p.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow_H.AddA("p.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_H.AddA("p.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_H.AddA("p.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_H.AddA("p.unit", Properties.Resources.Str00070, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_H.AddA("p.pce_bcode1", Properties.Resources.Str00082, FindSetupWindow.OperatorType.LIKE, true);
            // Restores which columns the user last ticked; SelCount in the refresh methods counts
            // them.
            m_FindSetupWindow_H.LoadRecentSetting();
            m_FindSetupWindow_H.Owner = this.Owner;

            m_FindSetupWindow_D.AddA("p.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow_D.AddA("p.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_D.AddA("p.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_D.AddA("p.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_D.AddA("p.unit", Properties.Resources.Str00070, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_D.AddA("p.pce_bcode1", Properties.Resources.Str00082, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_D.LoadRecentSetting();
            m_FindSetupWindow_D.Owner = this.Owner;
        }

        private void InitSpread()
        {
            InitSpread_Main();
            InitSpread_Prod();

            // 컬럼 너비 설정
            double dCol1Width = GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol1Width", "0"));
            double dCol2Width = GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol2Width", "0"));
            // Widths are saved as ActualWidth in pixels but restored as star values, so only their
            // ratio matters: saved widths of 300 and 600 give a 1:2 split. A stored 0, the default
            // when nothing was saved, keeps the width set in the XAML.
            if (dCol1Width != 0) gridcol1.Width = new GridLength(dCol1Width, GridUnitType.Star);
            if (dCol2Width != 0) gridcol2.Width = new GridLength(dCol2Width, GridUnitType.Star);
        }

        private void SaveColumnDefinition()
        {
            // 컬럼 너비 저장
            m_cfgForm.SetValue("gridcol1Width", gridcol1.ActualWidth.ToString());
            m_cfgForm.SetValue("gridcol2Width", gridcol2.ActualWidth.ToString());
        }

        private void InitSpread_Main()
        {
            dataGrid_M.SetMjStyle(m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.VIEW,
                MjDataGrid.CustomSummaryType.None);
            // The creator and updater combo columns of the left grid take their items from the
            // employee list.
            cmbColDataCreator_m.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater_m.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        private void InitSpread_Prod()
        {

            // The right grid uses the NORMAL style, because its name cell is edited to pick
            // products.
            dataGrid_prod.SetMjStyle(m_cfgGrid, this,
                MjDataGrid.MjDataGridStyle.NORMAL,
                MjDataGrid.CustomSummaryType.None);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs after the form is drawn; without view-or-use rights the
            // form closes.
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form config, both grid layouts and the column widths, then closes the two
            // search setup windows together with the form.
            ClosingCommon(m_cfgForm);
            dataGrid_M.MjSaveLayout();
            dataGrid_prod.MjSaveLayout();
            SaveColumnDefinition();
            m_FindSetupWindow_H.Close();
            m_FindSetupWindow_D.Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // F4, F5 and Esc act only without modifier keys, and they click the matching
                // button, so the same handlers run as for a mouse click.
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
                case Key.Escape:
                    // While a cell editor is open in the right grid, Esc is left to the editor
                    // instead of closing the form.
                    if (dataGrid_prod.View.ActiveEditor != null)
                    {
                        return;
                    }

                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet_Main();
        }

        private void RefreshSheet_Main()
        {
            string sSql = GetSqlSelect_Main();

            string sSqlWhere = string.Empty;
            // The filter always starts with this term, so the WHERE clause below is always added.
            sSqlWhere += " AND p.code <> 1";

            // -1 stands for the ALL item. Any other value is matched as a prefix of the product's
            // code2, so a category 01 also takes products whose code2 is 0102.
            if (int.Parse(cmbProduct_H.SelectedValue.ToString()) != -1)
            {
                sSqlWhere += " AND p.code2 like  '" + cmbProduct_H.SelectedValue?.ToString() + "%' ";
            }

            // Text search applies only when there is text and at least one search column is
            // ticked. The expression from GetSQL is wrapped in parentheses so that it joins the
            // other terms as one AND term.
            if (txtFind_H.Text != string.Empty && m_FindSetupWindow_H.SelCount() > 0)
            {
                sSqlWhere += string.Format(" AND ({0})", m_FindSetupWindow_H.GetSQL(txtFind_H.Text));
            }

            //상품검색창 검색조건 적용
            if (fbProduct_H.ResultMutiCode == "" || fbProduct_H.ResultMutiCode == null)
            {
                // Without a multi-selection, a positive code filters on that one product.
                // Otherwise the typed text is compared with LIKE after doubling single quotes; no
                // wildcard is added, so it matches the whole name unless the user typed %
                // themselves.
                if (fbProduct_H.Code != string.Empty && int.Parse(fbProduct_H.Code) > 0)
                {
                    sSqlWhere += " AND p.code = " + fbProduct_H.Code;
                }
                else if (fbProduct_H.Text != string.Empty)
                {
                    sSqlWhere += " AND p.name LIKE '" + fbProduct_H.Text?.Replace("'", "''") + "'";
                }
            }
            else
            {
                // A multi-selection result is appended verbatim after p.code, so ResultMutiCode
                // has to carry its own operator and list.
                sSqlWhere += string.Format(" AND p.code {0}", fbProduct_H.ResultMutiCode);
            }

            // Substring(4) drops the leading " AND": " AND p.code <> 1 AND p.code2 like '01%' "
            // becomes " WHERE p.code <> 1 AND p.code2 like '01%' ".
            if (sSqlWhere != string.Empty) sSql += " WHERE" + sSqlWhere.Substring(4);

            sSql += " ORDER BY p.code";

            // The previous table is disposed before the new one is bound.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(sSql);

            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid_M.ItemsSource = m_dtTable;

            // An empty result is reported by a short floating message; the grid still binds the
            // empty table.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
        }

        private string GetSqlSelect_Main()
        {
            string sSql = string.Empty;

            sSql += "SELECT";
            // The p-prefixed aliases (pcode, pname, pnorm) name the grid columns. The inner join
            // with product_category leaves out products whose prod_cate_code has no category row.
            sSql += " p.code AS pcode, p.code1 AS pcode1, p.code2 AS pcode2,";
            sSql += " p.pce_bcode1, p.name AS pname, p.norm AS pnorm,";
            sSql += " p.data_created, p.data_creator, p.data_updated, p.data_updater";
            sSql += " FROM product_m AS p";
            sSql += " INNER JOIN product_category as c on p.prod_cate_code = c.code";
            return sSql;
        }


        private void fbProduct_H_AfterFind(object sender, bool succ)
        {
            // Any find, successful or not, reruns the left query.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbProduct_H_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns when nothing was deselected, such as the first selection after the combo is
            // filled, so loading neither queries nor rewrites the saved value.
            if (e.RemovedItems.Count == 0 || cmbProduct_H.Items.Count == 0) return;

            if (cmbProduct_H.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProduct_H", cmbProduct_H.SelectedValue.ToString());
            }
            else
            {
                // A null selection writes the stored value back unchanged, falling back to -1 when
                // none is stored.
                m_cfgForm.SetValue("cmbProduct_H", m_cfgForm.GetValue("cmbProduct_H", "-1"));
            }
            RefreshSheet_Main();
        }

        private void cmbProduct_D_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbProduct_D.Items.Count == 0) return;

            if (cmbProduct_D.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProduct_D", cmbProduct_D.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProduct_D", m_cfgForm.GetValue("cmbProduct_D", "-1"));
            }
            // The right category only reloads the right grid.
            RefreshData_Prod();
        }

        private void btnProduct_H_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() == true)
            {
                // When the chosen category differs from the current one, assigning it raises
                // SelectionChanged, which saves it and refreshes the left grid.
                cmbProduct_H.SelectedValue = dlg.Code2_Sub_Result;
            }
        }

        private void btnProduct_D_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dlg.Owner = this.Owner;
            if (dlg.ShowDialog() == true)
            {
                // Same as above for the right grid's category.
                cmbProduct_D.SelectedValue = dlg.Code2_Sub_Result;
            }
        }

        private void dataGrid_M_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Only events that carry a routed event are handled.
            if (e.RoutedEvent == null) return;

            DataRowView drView = e.NewItem as DataRowView;

            // An empty pcode counts as no selection: m_iPcode becomes -1 and the right grid is
            // cleared.
            if (drView != null && drView.Row["pcode"].ToString() != "")
            {
                m_iPcode = int.Parse(drView.Row["pcode"].ToString());
            }
            else
            {
                m_iPcode = -1;
            }

            // Every change of the left row reloads the right grid.
            RefreshData_Prod();
        }

        private void RefreshData_Prod()
        {
            // With no selection an existing table is only cleared. No entry row is added, so
            // nothing can be inserted without a selected product.
            if (m_iPcode == -1 && m_dtTable_Prod != null)
            {
                m_dtTable_Prod.Clear();
            }
            else
            {
                string sSql = GetSqlSelect_Prod();
                // Lists the links whose pcode_a is the selected product. The category filter here
                // uses c.code2 of the category table, while the left grid filters on the product's
                // code2.
                sSql += " WHERE a.pcode_a = " + m_iPcode.ToString();   //선택상품

                if (int.Parse(cmbProduct_D.SelectedValue.ToString()) != -1)
                {
                    sSql += " AND c.code2 like  '" + cmbProduct_D.SelectedValue?.ToString() + "%' ";
                }

                // Same rule as the left search: text plus at least one ticked column.
                if (txtFind_Prod_D.Text != string.Empty && m_FindSetupWindow_D.SelCount() > 0)
                {
                    sSql += string.Format(" AND ({0})", m_FindSetupWindow_D.GetSQL(txtFind_Prod_D.Text));
                }

                sSql += " ORDER BY a.pcode_b";

                if (m_dtTable_Prod != null)
                {
                    m_dtTable_Prod.Dispose();
                }
                m_dtTable_Prod = GVar.Db.GetDataTable(sSql);
                // pcode_b is the key, which DataRowDelete in DeleteDetail uses to remove a row.
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Prod, "pcode_b");
                dataGrid_prod.ItemsSource = m_dtTable_Prod;
            }

            if (m_iPcode == -1)
            {
                return;
            }
            // After every load with a selected product, a blank entry row is added. DeleteDetail
            // and the insert loop rely on the last row being this blank one.
            AddNewRow();
        }

        private DataRow AddNewRow()
        {
            // The new row gets the selected product as pcode_a; pcode_b is filled when a product
            // is picked in its name cell.
            DataRow drNew = m_dbObject.GetNewRow(m_dtTable_Prod);
            drNew["pcode_a"] = m_iPcode;

            return drNew;
        }

        private string GetSqlSelect_Prod()
        {
            string sSql = string.Empty;

            sSql += "SELECT";
            // These column names (pcode_a, pcode_b, pname and the rest) are the ones the
            // validation, insert, update and delete code reads.
            sSql += " a.pcode_a, a.pcode_b, p.code1 AS pcode1, p.code2 AS pcode2,";
            sSql += " p.pce_bcode1, p.name AS pname, p.norm AS pnorm";
            sSql += " FROM";
            sSql += " marsa_prod_similar AS a";
            sSql += " INNER JOIN product_m AS p ON a.pcode_b = p.code";
            sSql += " INNER JOIN product_category as c on p.prod_cate_code = c.code";
            return sSql;
        }

        private void dataGrid_prod_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!this.IsInitialized) return;

            // Column skipping applies only while moving with Enter or on the first grid focus; Tab
            // and mouse moves keep the chosen column.
            if (m_bFirstGridFocus == false && Keyboard.IsKeyDown(Key.Return) == false && dataGrid_prod.IsEnterKeyPressed == false)
            {
                return;
            }

            // Enter moves past every column that is not a stop, so the cursor jumps from one name
            // cell to the next.
            if (!IsTabStopColumn(e.NewColumn.FieldName))
            {
                dataview_prod.MoveNextCell();
            }
        }

        private bool IsTabStopColumn(string _fieldName)
        {
            bool bRet = false;
            // pname is the only stop column.
            if (_fieldName == "pname")
            {
                bRet = true;
            }
            return bRet;
        }

        private void dataGrid_prod_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            dataGrid_prod.RowChangedSelection(e);
        }

        private void dataview_prod_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Acts only on Enter inside an open pname editor.
            if (e.Key != Key.Return)
            {
                return;
            }

            if (dataGrid_prod.View.ActiveEditor == null)
            {
                return;
            }

            if (!(new string[] { "pname" }).Contains(dataGrid_prod.CurrentColumn.FieldName))
            {
                return;
            }

            string sFocusedValue = string.Empty;
            string sActiveEditValue = string.Empty;
            if (dataGrid_prod.GetFocusedValue() != null)
            {
                sFocusedValue = dataGrid_prod.GetFocusedValue().ToString();
            }

            if (dataGrid_prod.View.ActiveEditor != null && dataGrid_prod.View.ActiveEditor.EditValue != null)
            {
                sActiveEditValue = dataGrid_prod.View.ActiveEditor.EditValue.ToString();
            }

            // When both the stored value and the editor are empty, the editor value is set to 1
            // and back to empty, so that the editor counts as changed. Enter then commits it, and
            // GridColumn_Pname_Validate searches with an empty keyword.
            if (sFocusedValue == string.Empty && sActiveEditValue == string.Empty)
            {
                dataGrid_prod.View.ActiveEditor.EditValue = 1;
                dataGrid_prod.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        private void dataview_prod_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object oValue = e.Value;
            DataRow dr = ((DataRowView)e.Row).Row;
            // A DBNull entry is replaced by the column type's non-null default and written to the
            // row before the comparison.
            if (oValue == DBNull.Value)
            {
                oValue = GVar.Db.GetDbNotNullValue(m_dtTable_Prod.Columns[e.Column.FieldName].DataType);
                dr[e.Column.FieldName] = oValue;
            }
            // Unchanged values are ignored unless validation set m_bForceCellValueChanged, which
            // covers a new product with the same name as the old one.
            if (e.OldValue == oValue || e.OldValue.Equals(oValue))
            {
                if (m_bForceCellValueChanged == false)
                {
                    return;
                }
            }

            // Cleared at once, so the next ordinary edit is compared normally.
            m_bForceCellValueChanged = false;

            // nListIndex is the row's position in m_dtTable_Prod; the insert loop advances it to
            // reach the following rows.
            int nListIndex = dataGrid_prod.GetListIndexByRowHandle(e.RowHandle);

            // A new row is saved only when its name changes, because picking a product writes
            // pname last, through the editor.
            if (dr.RowState == DataRowState.Added)
            {
                if (e.Column.FieldName != "pname")
                {
                    return;
                }

                ProgressDialog pd = null;
                // A progress dialog appears only when more than one product was picked.
                if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1)
                {
                    pd = new ProgressDialog();
                    pd.Show(Owner, Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);
                }

                int nAddSucc = 0;

                int nCnt = 0;

                DataRow dt = dr;
                // Each pass validates and inserts one row, then fills the next row with the next
                // pick. Example: three picks in the blank row at index 4 of 5 rows insert row 4
                // and add row 5. Row 5 gets pick 1, is inserted and row 6 is added. Row 6 gets
                // pick 2, is inserted and row 7 is added. The count then reaches 3, and the loop
                // ends with 8 rows, the last one blank.
                while (true)
                {
                    if (m_dbObject.IsValidInput(SaveMode.ADDNEW, dt) == false)
                    {
                        if (m_dbObject.LastInvalidErrMessage != string.Empty)
                        {
                            MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.Str03985);
                        }
                        // On invalid input the cell gets its old value back and the remaining
                        // picks are dropped; rows inserted earlier stay.
                        dt[e.Column.FieldName] = e.OldValue;
                        break;
                    }

                    if (m_dbObject.InsertRow(dt) == false)
                    {
                        break;
                    }

                    nAddSucc++;

                    // 마지막라인에 방금 생성했다면 새라인 하나 추가
                    if (nListIndex == m_dtTable_Prod.Rows.Count - 1)
                    {
                        AddNewRow();
                    }

                    nCnt++;
                    // With no kept search result the loop ends after the first row.
                    if (m_prodFindedTable != null && nCnt < m_prodFindedTable.Rows.Count)
                    {
                        nListIndex++;
                        dt = m_dtTable_Prod.Rows[nListIndex];
                        // Following rows are filled directly rather than through an editor,
                        // because only the first row has an open editor.
                        if (InputProduct(nListIndex, m_prodFindedTable.Rows[nCnt], false) == false)
                        {
                            break;
                        }

                        if (pd != null)
                        {
                            pd.Increase();
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                if (pd != null)
                {
                    pd.Close();
                }
            }
            else
            {
                if (dr.RowState == DataRowState.Unchanged && dr.HasVersion(DataRowVersion.Proposed))
                {
                    // cell edit 도중에 SQL SERVER가 Timeout날 경우  Unchanged 이면서 Proposed 상태로 로우가 남는다. 이 경우 변경 처리해준다.
                    dr.EndEdit();
                }

                // An existing row is updated; if validation or the update fails, the row's edits
                // are rolled back.
                if (!UpdateDetail(dr))
                {
                    dr.RejectChanges();
                }
            }

        }

        private bool UpdateDetail(DataRow _dtRow)
        {
            // The original pcode_b identifies the stored pair, because the current value may
            // already hold the new product.
            int nOldListIndex = (int)_dtRow["pcode_b", DataRowVersion.Original];
            if (m_dbObject.IsValidInput(SaveMode.EDIT, _dtRow) == false)
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            if (!m_dbObject.UpdateRow_New(_dtRow, nOldListIndex))
            {
                return false;
            }
            return true;
        }


        private void dataview_prod_GotFocus(object sender, RoutedEventArgs e)
        {
            // When the right grid holds only the blank entry row, its editor opens as soon as the
            // grid gets focus, so a name can be typed at once.
            if (m_dtTable_Prod != null && m_dtTable_Prod.Rows.Count == 1)
            {
                if (dataview_prod.ActiveEditor == null)
                {
                    dataview_prod.ShowEditor();
                }
            }

            m_bFirstGridFocus = false;
        }

        private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRowView drView = (DataRowView)e.Row;

            int nListIndex = dataGrid_prod.GetListIndexByRowHandle(e.RowHandle);
            // pcode_b above 0 means the row already holds a product. Then only one pick is
            // allowed, since picks after the first fill the rows below, which only the blank last
            // row supports.
            bool bCurRowDataExist = (int)drView["pcode_b"] > 0;

            // The text typed in the cell becomes the search keyword.
            string sKeyword = e.Value == null ? string.Empty : e.Value.ToString();

            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))   //false 면 상품 검색창
            {
                ProductFindWindow.Params findParam = new ProductFindWindow.Params(sKeyword);
                findParam.IsAllowMultiSelect = !bCurRowDataExist;
                findParam.IsAllowProdAddNew = false;
                // Similar_Pcode passes the left-grid product of this row to the search window.
                findParam.Similar_Pcode = (int)drView["pcode_a"];
                findParam.Ocode = GVar.LoginUser.OfficeCode;
                IFindBox dataFind = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dataFind, findParam, Window.GetWindow(this));
            }
            else  // 약식 상품검색창
            {
                ProductInformalFindWindow.Params findParam = new ProductInformalFindWindow.Params(sKeyword);
                findParam.IsAllowMultiSelect = !bCurRowDataExist;
                findParam.IsAllowProdAddNew = false;
                findParam.Similar_Pcode = (int)drView["pcode_a"];
                findParam.Ocode = GVar.LoginUser.OfficeCode;
                IFindBox dataFind = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(dataFind, findParam, Window.GetWindow(this));
            }

            // On a pick, the first product goes into the current row. A filled row also sets the
            // force flag, so the change is saved even when the name is the same.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
            {
                if (bCurRowDataExist)
                {
                    m_bForceCellValueChanged = true;
                }

                if (!InputProduct(nListIndex, m_prodFindedTable.Rows[0], true))
                {
                    dataGrid_prod.View.HideEditor();
                    if (dataGrid_prod.IsEnterKeyPressed)
                    {
                        dataGrid_prod.StayCurrentCell(e);
                    }
                }
            }
            else
            {
                // With no pick, the editor closes without saving the typed text, and after Enter
                // the focus stays on this cell.
                dataGrid_prod.View.HideEditor();
                if (dataGrid_prod.IsEnterKeyPressed)
                {
                    dataGrid_prod.StayCurrentCell(e);
                }
            }
        }

        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
        {
            // _listindex is a position in m_dtTable_Prod, not a grid row handle.
            DataRow drCur = m_dtTable_Prod.Rows[_listindex];

            int nNewPcode = (int)_prodFindedRow["code"];

            drCur["pcode_b"] = nNewPcode;
            drCur["pcode1"] = _prodFindedRow["code1"];
            drCur["pcode2"] = _prodFindedRow["code2"];
            drCur["pce_bcode1"] = _prodFindedRow["pce_bcode1"];

            // In the open editor the name goes through EditValue, so the grid commits it and
            // raises dataview_prod_CellValueChanged. Rows filled by the insert loop get the name
            // written straight into the row.
            if (_isActiveEditor)
            {
                dataGrid_prod.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            }
            else
            {
                drCur["pname"] = _prodFindedRow["name"];
            }

            drCur["pnorm"] = _prodFindedRow["norm"];
            return true;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Shows a wait cursor during the delete, then returns focus to the right grid.
            Cursor = Cursors.Wait;
            if (DeleteDetail(false) > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }
            dataGrid_prod.View.Focus();
            Cursor = Cursors.Arrow;
        }

        private int DeleteDetail(bool _isAllDelete)
        {
            // A table of one row holds only the blank entry row, so there is nothing to delete.
            if (m_dtTable_Prod == null) return 0;

            if (m_dtTable_Prod.Rows.Count <= 1)
            {
                return 0;
            }

            // 반드시 하나는 SelectedItem 돼있어야 됨.
            bool bUnselectAll = false;
            if (!_isAllDelete)
            {
                // With nothing selected, the focused row is selected for this delete, and
                // bUnselectAll clears that selection again on every early exit.
                if (dataGrid_prod.SelectedItems.Count == 0)
                {
                    dataGrid_prod.SelectItem(dataview_prod.FocusedRowHandle);
                    bUnselectAll = true;
                }
            }
            else
            {
                dataGrid_prod.SelectAll();
                bUnselectAll = true;
            }

            // 마지막 row는 선택하지 못하게 선택취소
            int nHandleOfLastListIndex = dataGrid_prod.GetRowHandleByListIndex(m_dtTable_Prod.Rows.Count - 1);

            // If the blank entry row is the only selection, the delete is refused. Otherwise that
            // row is dropped from the selection, so it is never deleted.
            if (dataGrid_prod.SelectedItems.Count == 1 && dataGrid_prod.GetSelectedRowHandles()[0] == nHandleOfLastListIndex)
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW, "");
                if (bUnselectAll)
                {
                    dataGrid_prod.UnselectAll();
                }
                return 0;
            }

            dataGrid_prod.UnselectItem(nHandleOfLastListIndex);

            string sTitle = string.Empty;
            string sMsg = string.Empty;
            if (!_isAllDelete)
            {
                sTitle = Properties.Resources.Str02600;
                // The confirmation shows the number of selected rows, counted after the entry row
                // was unselected.
                sMsg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid_prod.SelectedItems.Count);
            }
            else
            {
                sTitle = Properties.Resources.Str00003;
                sMsg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
            }
            if (MsgBox.ShowYesNo(sMsg, sTitle) == MessageBoxResult.No)
            {
                if (bUnselectAll)
                {
                    dataGrid_prod.UnselectAll();
                }
                return 0;
            }

            string[] asDelCode_A = new string[dataGrid_prod.SelectedItems.Count];
            string[] asDelCode_B = new string[dataGrid_prod.SelectedItems.Count];

            int nIndex = 0;
            int nIndex_Detail = 0;

            // The key pairs are copied into arrays before any row is removed from the table, so
            // the loop below does not read the selection while rows disappear.
            foreach (DataRowView drView in dataGrid_prod.SelectedItems)
            {
                asDelCode_A[nIndex++] = drView["pcode_a"].ToString();
                asDelCode_B[nIndex_Detail++] = drView["pcode_b"].ToString();
            }

            ProgressDialog pd = null;
            if (asDelCode_B.Length > 1)
            {
                pd = new ProgressDialog();
                pd.Show(Owner, Properties.Resources.Str04026, asDelCode_B.Length);
            }

            int nSucc = 0;
            // Pairs are validated and deleted in turn. The first failure stops the loop and
            // returns the count so far, and earlier deletions stay: with three rows selected and
            // the second one refused, the result is 1.
            for (int i = 0; i < asDelCode_B.Length; i++)
            {
                if (m_dbObject.IsValidDelete(asDelCode_A[i], asDelCode_B[i]) == false)
                {
                    if (pd != null)
                    {
                        pd.Close();
                    }
                    if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return nSucc;
                }

                if (m_dbObject.DeleteRow(asDelCode_A[i], asDelCode_B[i]) == false)
                {
                    if (pd != null)
                    {
                        pd.Close();
                    }
                    return nSucc;
                }
                nSucc++;
                // After the database delete, the row is removed from the table by its pcode_b key.
                GVar.Db.DataRowDelete(m_dtTable_Prod, asDelCode_B[i]);
                if (pd != null)
                {
                    pd.Increase();
                }
            }
            if (pd != null)
            {
                pd.Close();
            }

            return nSucc;
        }

        private void txtFind_H_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the left search box reruns the left query.
            if (e.Key == Key.Return)
            {
                RefreshSheet_Main();
                e.Handled = true;
            }
        }

        private void btnFindSetup_H_Click(object sender, RoutedEventArgs e)
        {
            // The setup window opens centered on its button; ticked columns take effect on the
            // next query.
            m_FindSetupWindow_H.ShowDialog(btnFindSetup_H, System.Windows.HorizontalAlignment.Center);
        }

        private void txtFind_Prod_D_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the right search box reloads the right grid.
                RefreshData_Prod();
                e.Handled = true;
            }
        }

        private void btnFindSetup_Prod_D_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow_D.ShowDialog(btnFindSetup_Prod_D, System.Windows.HorizontalAlignment.Center);
        }

        private void fbProduct_H_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))   //false 면 상품 검색창
            {
                // The parameter type is checked by its type name (nested types print as
                // Outer+Inner), and the parameters are replaced only when they no longer match the
                // PC setting. The new object again allows multi-select with quantity view off.
                if (fbProduct_H.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params")
                {
                    ProductFindWindow.Params findParam_H = new ProductFindWindow.Params("");
                    findParam_H.IsAllowMultiSelect = true;
                    findParam_H.IsMultiQtyView = false;
                    fbProduct_H.Parms = findParam_H;
                }
            }
            else  // 약식 상품검색창
            {
                if (fbProduct_H.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    ProductInformalFindWindow.Params findParam_H = new ProductInformalFindWindow.Params("");
                    findParam_H.IsAllowMultiSelect = true;
                    findParam_H.IsMultiQtyView = false;
                    fbProduct_H.Parms = findParam_H;
                }

            }
        }
    }
}
