/*
 * Lists the selected office's products together with each product's storehouse link row, and lets
 * the user assign, change, copy or clear that storehouse in a grid. Loading fills the office,
 * storehouse and category combos and builds the find-setup window, then styles the grid. The query
 * button, F5, Enter in the find box and most combo changes all run DataQuery, which builds one SQL
 * string from the filters, reloads m_dtTable keyed on pcode and rebinds it. Editing a storehouse
 * cell opens a find window, and the resulting scode change is saved as an insert or an update
 * depending on whether the row already has an nidx. Delete removes link rows and blanks their
 * fields in place; copy hands the selected rows to a multi-save window and re-queries after it
 * saves.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// OfficeXStorehouseXProductUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OfficeXStorehouseXProductUC : MdiChildCommon
    {
        /// <summary>
        /// Latest query result bound to dataGrid1. It is null until the first query, and each
        /// DataQuery disposes and replaces it; its pcode primary key is what CopySelectedRows
        /// searches on.
        /// </summary>
        DataTable m_dtTable;

        const string MASTER_TABLE_NAME  = "product_m";
        /// <summary>
        /// Alias given to a.code in GetSqlSelect. It is the primary key column of m_dtTable and the
        /// lookup column when copying rows.
        /// </summary>
        const string MASTER_CODE_NAME   = "pcode";
        const string DETAIL_TABLE_NAME  = "product_d";
        const string X_TABLE_NAME       = "office_x_product_x_storehouse";

        IConfigManager              m_cfgForm;
        IConfigManager              m_cfgGrid;
        /// <summary>
        /// Created in InitControls, not in the constructor. It supplies the find-text condition in
        /// DataQuery and is closed together with the form.
        /// </summary>
        FindSetupWindow             m_FindSetupWindow;

        /// <summary>
        /// Link-table helper over the shared database. The cell-change handler inserts and updates
        /// through it, and DataDelete deletes through it.
        /// </summary>
        DbObject.OfficeXProductXStorehouse  m_dbProdXStore;

        public OfficeXStorehouseXProductUC()
        {
            m_dbProdXStore  = new OfficeXProductXStorehouse(GVar.Db);

            InitializeComponent();

             m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid settings are keyed by the form config's ID, so m_cfgForm must be loaded
            // before this line.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // Close does not return early here, so the permission check below still runs after a
            // failed init.
            if (!InitControls()) Close();

            // Without input permission the whole grid becomes read-only. The cell-change handler
            // also checks input permission again before saving.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT, false, true, false))
            {
                // 입력 권한이 없으면 수정 불가
                dataGridView.AllowEditing = false;
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // View permission is checked only once the content has rendered, and the form closes
            // when it is missing.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {            
            // Saves the form config first, then the grid layout, then closes the separate
            // find-setup window this form created.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            m_FindSetupWindow.Close();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts fire only with no modifier keys. PerformClick goes through the buttons'
            // own handlers, so those handlers' checks still apply, and Handled stops the key from
            // going further.
            switch (e.Key)
            {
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
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                default:
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing is gated by a global print flag, not by this form's own permissions.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // Nothing is printed before a query has run or when it returned no rows.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str05210);
                return;
            }

            var print = new MjDataGridPrintContent();
            print.Header.Title = this.Title;
            // The header's left text joins a label with the office name currently shown in the
            // combo.
            print.Header.LeftText = Properties.Resources.Str00404 + " " + cmbOffice.Text;

            dataGrid1.PrintDialog(print);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            DataQuery();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means this is the first selection made while the combo fills,
            // so that selection is ignored.
            if (e.RemovedItems.Count == 0) return;

            // 점소 선택시 출고창고 초기화
            if (cmbStoreHouses.SelectedValue != null)
            {
                // Clearing the storehouse filter and the loaded rows keeps rows from the previous
                // office off the grid. The rows are cleared only when a storehouse had been
                // chosen.
                cmbStoreHouses.SelectedValue = null;

                if (m_dtTable != null) m_dtTable.Clear();
            }

            // Reloads the storehouses for the new office with an "all" top item. SelectedValue
            // must be a non-null int for this cast.
            FillComboBoxUtil.Fill(cmbStoreHouses
                , StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue)
                , FillComboBoxUtil.TopItemType.ALL);
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        #region [FindSetup]
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // The fields ticked in this dialog are the ones GetSQL searches when DataQuery adds
            // the find text.
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }
        #endregion

        private void cmbProdCate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            // Any real category change re-queries at once. The same pattern applies to the two
            // sub-category combos below.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnProdCate_Click(object sender, RoutedEventArgs e)
        {
            var popup = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            popup.Owner = this.Owner;
            if (popup.ShowDialog() == true)
            {
                // Setting the combo raises SelectionChanged, which re-queries when the value
                // actually changed.
                cmbProdCate.SelectedValue = popup.Code2_Sub_Result;
            }
        }

        private void cmbProdCate2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbProdCate3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also skipped while the combo has no items, as happens during filling.
            if (e.RemovedItems.Count == 0 || cmbHideData.Items.Count == 0) return;

            if (cmbHideData.SelectedValue != null)
            {
                // Stores the selected index in the form config, so the choice comes back next
                // time. DataQuery maps index 0 to no filter and index n to hidden = n - 1; for
                // example, index 2 gives hidden = 1.
                m_cfgForm.SetValue(cmbHideData.Name, cmbHideData.SelectedIndex.ToString());
            }
            else
            {
                // With no selection, the stored value is written back unchanged, falling back to
                // "0".
                m_cfgForm.SetValue(cmbHideData.Name, m_cfgForm.GetValue(cmbHideData.Name, "0"));
            }

            ControlsUtil.PerformClick(btnQuery);
        }

        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm)) return false;

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                    // With the addon flag on, only offices of the director kind are listed. Either
                    // way, the login user's office is preselected.
                    FillComboBoxUtil.Fill(cmbOffice
                        , OfficesTable.GetFillComboBoxData(false, (int)OfficesTable.OfficeKindType.OfficesDirector)
                        , FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                    FillComboBoxUtil.Fill(cmbOffice
                        , OfficesTable.GetFillComboBoxData(false)
                        , FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            if (GVar.LoginUser.IsAdmin == false)
            {
                // Non-admin users stay on their own preselected office.
                cmbOffice.IsEnabled = false;
            }

            // 출고창고
            FillComboBoxUtil.Fill(cmbStoreHouses
                , StoreHousesTable.GetFillComboBoxData((int)cmbOffice.SelectedValue)
                , FillComboBoxUtil.TopItemType.ALL);

            // 상품 분류
            FillComboBoxUtil.Fill(cmbProdCate, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL, null);
            // The two sub-category groups use a resource text as their top item instead of the
            // "all" item.
            FillComboBoxUtil.Fill(cmbProdCate2, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258);
            FillComboBoxUtil.Fill(cmbProdCate3, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259);

            // 찾기 환경설정창
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            // Find fields refer to product_m through alias a, matching GetSqlSelect. The code
            // fields match by prefix and the text fields by LIKE.
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str00082, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
            // Restores the user's last field choices from the config saved under the form ID plus
            // "_FindSetup".
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = Owner;

            // 그리드에 포커스가 날아가지 않도록 itemsSource는 맨 마지막에 설정
            m_dtTable = null;
            // The grid starts empty until the first query.
            dataGrid1.ItemsSource = m_dtTable;

            InitSpread();

            return true;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);

            // Supplies the employee items that the creator column uses to display names.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        private void DataQuery()
        {
            string sql = GetSqlSelect();
            // Rows whose a.code equals 1 are always left out.
            sql += " WHERE a.code <> 1";
            if (cmbHideData.SelectedIndex > 0)
                sql += string.Format(" AND a.hidden = {0}", cmbHideData.SelectedIndex - 1);
            // Limits the product_d rows to the chosen office. The join in GetSqlSelect already
            // limits the link and purchase rows the same way.
            sql += " AND b.ocode = " + cmbOffice.SelectedValue;
            sql += string.Format(" AND b.ocode = " + cmbOffice.SelectedValue);

            // A positive numeric code from the product finder gives an exact match. Otherwise any
            // typed text is used as a LIKE pattern with backslashes and quotes doubled, and no
            // wildcards are added. A non-empty Code must parse as an integer.
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                sql += " AND a.code = " + fbProduct.Code;
            }
            else if (fbProduct.Text != string.Empty)
            {
                sql += " AND a.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
            }

            // 창고를 선택하였으면

            if ((cmbStoreHouses.SelectedIndex > 0))
            {
                // Index 0 is the "all" item, so a storehouse filter applies only to a real
                // storehouse.
                sql += " AND c.scode = " + cmbStoreHouses.SelectedValue;
            }
            // 찾기 문자열
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // The find text is used only when at least one field is ticked. Wrapping it in
                // parentheses keeps whatever GetSQL returns as a single condition in the AND
                // chain.
                sql += string.Format(" AND ({0})", m_FindSetupWindow.GetSQL(txtFind.Text, false, false));
            }

            // 상품형태
            if (cmbProdCate.SelectedIndex > 0)
            {
                // Prefix match on the category's code2, so every category whose code starts with
                // the chosen value is included.
                sql += " AND d.code2 LIKE '" + cmbProdCate.SelectedValue + "%'";
            }

            // 세부분류1
            if (cmbProdCate2.SelectedIndex > 0)
            {
                sql += " AND a.prod_cate_code2 = " + cmbProdCate2.SelectedValue;
            }

            // 세부분류2
            if (cmbProdCate3.SelectedIndex > 0)
            {
                sql += " AND a.prod_cate_code3 = " + cmbProdCate3.SelectedValue;
            }

            // Grouping on every selected column turns any duplicates from the product_d and
            // product_buy joins into one row per product and link row. pcode must be unique for
            // the primary key created next.
            sql += " GROUP BY a.code, a.code1, a.code2, a.pce_bcode1, a.name, a.norm, a.remarks, a.hidden, c.nidx, c.data_created, c.data_creator";
            sql += ", c.scode, s.name, c.ocode";
            sql += ", c.start_date, c.end_date, c.data_updated, c.data_updater ";
            sql += " ORDER BY a.code1 ";

            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(sql);
            // The key on pcode lets CopySelectedRows find rows by the value shown in the grid.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { MASTER_CODE_NAME });
            dataGrid1.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count > 0)
            {
                // Focus moves to the grid only when there are rows to work on.
                dataGrid1.View.Focus();
            }
        }

        private string GetSqlSelect()
        {
            string sql = string.Empty;

            // Alias a is the product and b its detail rows. Alias c is the link row, joined by
            // product and office inside the ON clause so that unlinked products still appear with
            // null storehouse fields. Alias s gives the storehouse name. The inner join to d drops
            // products without a category. Alias e joins purchase rows for the office, though none
            // of its columns are selected.
            sql = "SELECT "
                    + " a.code AS pcode, a.code1, a.code2, a.pce_bcode1 AS bcode, a.name AS pname, a.norm AS pnorm, a.remarks AS prod_remarks, a.hidden"
                    + " , c.nidx, c.data_created, c.data_creator, c.scode, s.name AS sname, c.ocode";
            sql += " , c.start_date, c.end_date "
                    + " , c.data_updated, c.data_updater";
            sql += " FROM "
                    + "product_m AS a "
                    + " INNER JOIN product_d AS b ON b.pcode = a.code "
                    + " LEFT JOIN office_x_product_x_storehouse AS c ON (c.pcode = a.code "
                    + " AND c.ocode = " + cmbOffice.SelectedValue + ")"
                    + "LEFT JOIN storehouses AS s ON (c.scode = s.code )"
                    + " INNER JOIN product_category AS d ON d.code = a.prod_cate_code"
                    + " LEFT JOIN product_buy AS e ON (e.pcode = a.code and e.ocode = " + cmbOffice.SelectedValue + ")";
            return sql;
        }

        private bool DataAdd(DataRow _dataRow)
        {
            string sql              = string.Empty;            

            sql = "INSERT INTO office_x_product_x_storehouse";
            sql += " (pcode, ocode, scode, data_created, data_creator) ";
            // Inserts one link row for the row's product, the combo's office and the row's scode.
            // The creation time comes from the database's NOW().
            sql += " VALUES (" + _dataRow[MASTER_CODE_NAME].ToString()
                    + ", " + ((int)cmbOffice.SelectedValue).ToString() + ", " + _dataRow["scode"].ToString()
                    + ", NOW(), " + GVar.LoginUser.UserCode.ToString()
                    + " )";

            // Zero affected rows shows the save-failure message and returns false. DataUpdate
            // below follows the same rule.
            if (GVar.Db.ExecuteNonQuery(sql) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str10281);
                return false;
            }

            return true;
        }

        private bool DataUpdate(DataRow _dataRow)
        {
            string sql = string.Empty;

            sql = "UPDATE office_x_product_x_storehouse";
            sql += " SET ";
            // Only the storehouse changes. The row is found by its nidx, and the updater stamp
            // uses the login user.
            sql += " scode = " + _dataRow["scode"].ToString();

            sql += ", data_updated = NOW()";
            sql += ", data_updater = " + GVar.LoginUser.UserCode.ToString();

            sql += " WHERE nidx = " + _dataRow["nidx"].ToString();

            if (GVar.Db.ExecuteNonQuery(sql) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str10281);
                return false;
            }

            return true;
        }

        #region Copy

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copying needs input permission, just like editing does.
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT, false, true, true) == false)
            {
                return;
            }
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05271);
                return;
            }

            // Rows follow the grid's sorted selection order.
            DataTable dt = CopySelectedRows();
            if (dt == null || dt.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_NOT_SELECT);
                return;
            }

            var dlg = new StorehouseMultiSaveWindow(dt);
            dlg.Owner = this.Owner;
            // The multi-save window gets the office from the combo, not from the rows.
            dlg.i_Ocode = (int)cmbOffice.SelectedValue;

            if (dlg.ShowDialog() != true) return;


            // Reloads after a successful save so the grid shows the new link rows and their nidx
            // values.
            DataQuery();

        }

        #endregion

        private void dataGridView_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // 에디터가 서서히 나타나는 효과 때문에 즉시 SelectAll 을 호출할 경우 정상 작동하지 않는다.
            // BeginInvoke 를 이용해 에디터가 다 나타난 다음 작동하도록 처리.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        #region [Grid - Select]
        private void GridColumn_Scode_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            // The text typed in the cell becomes the search text. The office comes from the row's
            // own ocode column.
            var findParams = new StoreHousesFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());

            findParams.Ocode = GMod.ConvertToInt(((DataRowView)e.Row).Row["ocode"]);
            DataRow dr = TableBase.ShowFindWindow(new StoreHousesTable.DataFind(), findParams, Window.GetWindow(this));
            if (dr != null)
            {
                ((DataRowView)e.Row).Row["scode"] = dr["code"];
                dataGrid1.View.ActiveEditor.EditValue = dr["name"];
            }
            else
            {
                // On cancel the editor closes. If Enter was pressed, the current cell stays in
                // place.
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }
  
        private void GridColumnSname_Validate(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            var findParams = new StoreHousesFindWindow.Params((e.Value == null) ? string.Empty : e.Value.ToString());

            // Unlike the scode column handler, this one takes the office from the combo and sets
            // scode through the grid, not through the DataRow.
            findParams.Ocode = (int)cmbOffice.SelectedValue;
            DataRow dr = TableBase.ShowFindWindow(new StoreHousesTable.DataFind(), findParams, Window.GetWindow(this));
            if (dr != null)
            {
                dataGrid1.View.ActiveEditor.EditValue = dr["name"];
                dataGrid1.SetFocusedRowCellValue("scode", dr["code"]);
            }
            else
            {
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        #endregion

        #region [Grid - Buttn Click]
        private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
        {
            // Deferred until the button click has finished being handled.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                CellButtonClick();
            }));
        }

        private void CellButtonClick()
        {
            if (dataGrid1.View.ActiveEditor == null) return;
            if (dataGrid1.View.ActiveEditor.EditValue == null || dataGrid1.View.ActiveEditor.EditValue.ToString() == string.Empty)
            {
                // The temporary 1 makes the next assignment of an empty string a real change even
                // when the editor was already empty. Closing and reopening the editor then runs
                // validation on an empty value, which opens the storehouse find window.
                dataGrid1.View.ActiveEditor.EditValue = 1;
            }

            dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            dataGrid1.View.CloseEditor();
            dataGrid1.View.ShowEditor();
        }

        #endregion

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;

            // Enter 눌렀을 때 포커스가 나타나지 않는 현상 처리
            string cellValue = string.Empty;
            string editValue = string.Empty;
            if (dataGrid1.GetFocusedValue() != null)
            {
                cellValue = dataGrid1.GetFocusedValue().ToString();
            }
            if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null)
            {
                editValue = dataGrid1.View.ActiveEditor.EditValue.ToString();
            }

            // 셀 값이 공백이고 편집 값도 공백일 때만 처리 필요
            if (cellValue == string.Empty && editValue == string.Empty && dataGrid1.View.ActiveEditor != null)
            {
                // Uses the same 1-then-empty toggle as CellButtonClick, so Enter is treated as a
                // changed, empty edit.
                dataGrid1.View.ActiveEditor.EditValue = 1;
                dataGrid1.View.ActiveEditor.EditValue = string.Empty;
            }

        }

        #region [CELL VALUE CHANGED 관련]
        private void dataGridView_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {

            // 값의 변화가 없을 때는 체크하지 않음.
            if (e.OldValue == e.Value) return;

            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.INPUT, false, true, true) == false)
            {
                return;
            }

            // Only scode changes are saved. A storehouse name picked through either validate
            // handler ends up here as an scode change.
            DataRow dr = ((DataRowView)e.Row).Row;

            switch (e.Column.FieldName)
            {
                case "scode":
                    // 새로 추가된 데이터라 nidx 가 없을 때는 추가
                    if (dr["nidx"] == null || dr["nidx"].ToString() == "0" || dr["nidx"].ToString() == "")
                    {
                        // The office is stamped from the combo before inserting, because unlinked
                        // rows have no ocode.
                        dr["ocode"] = GMod.ConvertToInt(cmbOffice.SelectedValue);

                        m_dbProdXStore.InsertRow(dr, false);
                    }
                    else
                    {
                        m_dbProdXStore.UpdateRow(dr, false);
                        // AcceptChanges runs only after an update.
                        m_dtTable.AcceptChanges();
                    }
                    break;
            }
        }
        #endregion

        #region [Delete]
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL, false, true, true)) return;

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str05176);
                return;
            }

            // The wait cursor covers the whole delete, including the confirmation prompt.
            this.Cursor = Cursors.Wait;

            DataDelete();

            this.Cursor = Cursors.Arrow;

            dataGrid1.UnselectAll();
            dataGrid1.View.Focus();
        }

        private bool DataDelete()
        {
            // Answering No returns false without changing anything.
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01304, false) == MessageBoxResult.No) return false;

            bool result = true;
            string    nidx_val          = string.Empty;
            double    maxValue;

            // The progress maximum is the number of selected rows, including unlinked rows that
            // are skipped.
            maxValue = double.Parse(dataGrid1.SelectedItems.Count.ToString());

            // 프로그레스바
            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(Owner, "상품별 출고창고 삭제 중...", maxValue);

            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                // 마스터 테이블
                nidx_val = drv.Row["nidx"].ToString();

                dlg.Increase();
                // Only rows that have a link row are deleted. Rows without an nidx just advance
                // the progress.
                if (!string.IsNullOrEmpty(nidx_val))
                {

                    // The loop stops at the first failed delete. Rows deleted before it stay
                    // deleted, and they have already been blanked.
                    if (!m_dbProdXStore.DeleteRow(nidx_val, false))
                    {
                        this.Cursor = Cursors.Arrow;
                        dlg.Close();
                        result = false;
                        break;
                    }

                    // Blanking the link fields makes the row show as unlinked without a re-query.
                    // Its cleared nidx means the next storehouse pick inserts a new link row.
                    drv.Row["scode"] = System.DBNull.Value;
                    drv.Row["sname"] = string.Empty;
                    drv.Row["data_created"] = System.DBNull.Value;
                    drv.Row["data_creator"] = System.DBNull.Value;
                    drv.Row["nidx"] = System.DBNull.Value;
                }
            }

            dlg.Close();

            if (result)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                dataGrid1.View.Focus();
            }
            else
                return false;

            return result;
        }

        #endregion

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Unbinds the grid after a product search so earlier rows are not shown for the new
            // product. m_dtTable itself is kept.
            dataGrid1.ItemsSource = null;
        }
        #region [MISC]
        private DataTable CopySelectedRows()
        {
            // Clone copies the schema, including the pcode key, but no rows. Each selected row is
            // then imported by looking up its pcode.
            DataTable dt = m_dtTable.Clone();

            foreach (DataRowView drv in dataGrid1.SortedSelectedItems)
            {
                dt.ImportRow(m_dtTable.Rows.Find(drv[MASTER_CODE_NAME]));
            }

            return dt;
        }
        #endregion
    }
}
