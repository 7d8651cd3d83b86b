/*
 * Lets the user copy a set of per-customer remark rows, handed in as a DataTable by the caller,
 * onto other products chosen in a grid. The query builds a SQL filter from the office code, hidden
 * flags, category combo and name box, and lists every matching product except the source one.
 * Saving walks the grid selection; for each target product Copy_Bigo goes through the source rows,
 * and for each customer code Check_Save_Mode reloads m_dtTable_Save with any row already stored
 * for that product and customer. That reload decides between an update, done only when overwrite
 * is ticked, and an insert, so it must run right before each AssignData call.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class CustomerProductBigoCopyWindow : Window
    {
        /// <summary>
        /// Table object that writes the inserted and updated remark rows.
        /// </summary>
        DbObject.CustomerXProductBigoTable m_dbObject;
        /// <summary>
        /// Current query result bound to the grid; it is disposed and replaced on every query.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Result of the latest Check_Save_Mode lookup; row 0 is the row overwritten, and the table
        /// also supplies the schema for new rows.
        /// </summary>
        DataTable m_dtTable_Save;

        MjLib.IConfigManager m_cfgForm;
        MjLib.IConfigManager m_cfgGrid;
        
        /// <summary>
        /// Source remark rows from the caller; each row with a non-null nidx gives a ccode and
        /// remarks to copy.
        /// </summary>
        DataTable m_dtSP = null;

        /// <summary>
        /// Source product code, which the query excludes; m_strPreOCode is the office code every
        /// query filters on.
        /// </summary>
        int m_strPreCode = 0;
        string m_strPreName = string.Empty;
        int m_strPreOCode = 0;

        bool m_bOfficeProdView = false;
        bool m_bOfficePCategoryView = false;

        string m_Title_Name = string.Empty;

        /// <summary>
        /// The grid config is keyed by the form config's id, so the form config must be created
        /// first.
        /// </summary>
        public CustomerProductBigoCopyWindow(DataTable _dtTable, string _preName, int _preCode, int _preOCode)
        {
            this.InitializeComponent();

            this.m_dtSP = _dtTable;
            this.m_strPreName = _preName;
            this.m_strPreCode = _preCode;
            this.m_strPreOCode = _preOCode;

            this.m_dbObject = new DbObject.CustomerXProductBigoTable(GVar.Db);
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before the combo or grid is set up.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            Modules.FillComboBoxUtil.Fill(this.cmbProduct, DbObject.ProductCategoryTable.GetFillComboBoxData(true, -1), Modules.FillComboBoxUtil.TopItemType.ALL);

            InitSpread();

            this.txtPreName.Content = this.m_strPreName;

            // The setting is stored as the text of a bool, and a missing key defaults to "False",
            // which leaves the box unchecked.
            if (m_cfgForm.GetValue("chkHide", false.ToString()) == false.ToString())
            {
                this.chkHide.IsChecked = false;
            }
            else
            {
                this.chkHide.IsChecked = true;
            }

            // bool.Parse accepts only True or False (any case) and throws on any other stored
            // text.
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));
        }

        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this,
                MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid1.MjSaveLayout();
        }


        private void Window_ContentRendered(object sender, EventArgs e)
        {
            m_Title_Name = "CustomerProductBigoManageUC";

            // The check uses the manage screen's name with input rights; without them the window
            // closes before any query runs.
            if (GVar.Auth.CheckAuth(m_Title_Name, DbObject.AuthorityType.INPUT, false, true, true) == false)
            {
                Close();
                return; 
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                Modules.ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
            else if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                Modules.ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                Modules.ControlsUtil.PerformClick(this.btnClose);
                e.Handled = true;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string strSql = GetSqlSelect();
            string strWhere = string.Empty;

            strWhere += string.Format(" AND b.ocode = {0}", m_strPreOCode);

            if (m_bOfficeProdView == true)
            {
                // When the office-product setting is on, only products not hidden at the office
                // level are listed.
                strWhere += " AND b.hidden = 0";
            }

            if (this.chkHide.IsChecked == false)
            {
                strWhere += " AND a.hidden = 0";
            }

            // Any entry after the first filters by category-code prefix; single quotes are doubled
            // so the value stays inside the SQL literal.
            if (this.cmbProduct.SelectedIndex > 0)
            {
                strWhere = strWhere + " AND c.code2 LIKE '" + this.cmbProduct.SelectedValue?.ToString()?.Replace("'", "''") + "%'";
            }

            if (this.txtName.Text != string.Empty)
            {
                // Matches the typed text anywhere in the product name.
                strWhere += string.Format(" AND a.name LIKE '%{0}%'", this.txtName.Text.Replace("'", "''"));
            }

            // Excludes the source product so its remarks are not copied onto itself.
            strWhere += string.Format(" AND a.code <> {0}", m_strPreCode);

            if (strWhere != string.Empty)
            {
                strSql += " WHERE" + strWhere.Substring(4);
            }

            strSql += " ORDER BY a.code";

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(strSql);

            this.dataGrid1.ItemsSource = m_dtTable;

            // An empty result still replaces the grid source and shows a floating notice.
            if (m_dtTable.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }

        private string GetSqlSelect()
        {
            string strSql = " SELECT a.code, a.code1, a.code2, a.name, a.norm, a.hidden, a.pce_bcode1";
            strSql += " FROM product_m AS a";
            strSql += " INNER JOIN product_d AS b ON a.code = b.pcode";
            strSql += " INNER JOIN product_category AS c ON a.prod_cate_code = c.code";

            // The category join is added only when the setting is on and the lookup for this
            // office returns true.
            if (m_bOfficePCategoryView == true)
            {
                if (DbObject.ProductCategoryTable.GetOfficeXProudctCateogry(m_strPreOCode) == true)
                {
                    strSql = strSql + " INNER JOIN office_x_product_category i ON i.prod_cate_code = a.prod_cate_code AND i.ocode = " + this.m_strPreOCode.ToString();
                }
            }

            return strSql;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Copy_Bigo_Mast also resets the cursor on its own paths; this line covers the early
            // return when nothing is selected.
            this.Cursor = Cursors.Wait;

            this.Copy_Bigo_Mast();

            this.Cursor = Cursors.Arrow;
        }

        private void Copy_Bigo_Mast()
        {
            int nCount = this.dataGrid1.SelectedItems.Count;
            string strName = string.Empty;
            bool bCheck = false;

            if (nCount == 0)
            {
                MjLib.MsgBox.ShowInformation("복사할 대상 상품을 선택해 주세요.", "");
                return;
            }

            // Builds the confirmation label: one selection gives "[name]"; with several, the loop
            // stops at the first item and appends the count of the others, e.g. 3 selected with
            // first "A" gives "[A 외 2건 선택]".
            foreach (DataRowView item in this.dataGrid1.SelectedItems)
            {
                strName = item.Row["name"].ToString();

                if (this.dataGrid1.SelectedItems.Count > 1)
                {
                    strName = "[" + strName + " 외 " + (this.dataGrid1.SelectedItems.Count - 1) + "건 선택]";
                    break;
                }
                else
                {
                    strName = "[" + strName + "]";
                }
            }

            // Answering No returns before anything is written.
            if (MjLib.MsgBox.ShowYesNo(string.Format("정말 {0} 상품에 거래처별 비고를 복사하시겠습니까?", strName), "비고 복사") == MessageBoxResult.No)
            {
                this.Cursor = Cursors.Arrow;
                return;
            }

            MjWpfForms.ProgressDialog dlgProgress = new MjWpfForms.ProgressDialog();
            // The progress maximum is the number of selected products, and each product advances
            // it by one.
            dlgProgress.Show(this.Owner, "비고 복사 중...", double.Parse(nCount.ToString()));

            foreach (DataRowView item in this.dataGrid1.SelectedItems)
            {
                bCheck = this.Copy_Bigo(int.Parse(item.Row["code"].ToString()));
                dlgProgress.Increase();

                // Stops at the first product for which Copy_Bigo returns false; bCheck then picks
                // the failure message.
                if (bCheck == false)
                {
                    break;
                }
            }

            dlgProgress.Close();
            this.Cursor = Cursors.Arrow;

            if (bCheck == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
            }
            else
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            }
        }

        private bool Copy_Bigo(int _targetPcode)
        {
            DataRow dtRow;
            int niNiDx = 0;
            
            for (int i = 0; i < m_dtSP.Rows.Count - 1; i++)
            {
                dtRow = m_dtSP.Rows[i];

                // Source rows with a null nidx carry no remark and are skipped.
                if (dtRow["nidx"] == DBNull.Value)
                {
                    continue;
                }

                // Despite its name, this variable holds the customer code.
                niNiDx = int.Parse(dtRow["ccode"].ToString());

                // An existing row for this product and customer is updated only when overwrite is
                // checked and is otherwise left alone; with no existing row a new one is inserted.
                if (Check_Save_Mode(_targetPcode, niNiDx) == true)
                {
                    if(this.chkOverwrite.IsChecked == true)
                    {
                        // Relies on Check_Save_Mode having just reloaded m_dtTable_Save for this
                        // exact product and customer.
                        DataRow dtRow_A = this.m_dtTable_Save.Rows[0];

                        if (AssignData(dtRow_A, dtRow, _targetPcode, niNiDx) == false) { return false; }
                        if (m_dbObject.UpdateRow(dtRow_A) == false) { return false; }
                    }
                }
                else
                {
                    // The new row takes its schema from the table just loaded by Check_Save_Mode.
                    DataRow dtRow_A = m_dbObject.GetNewRow(m_dtTable_Save);

                    if (AssignData(dtRow_A, dtRow, _targetPcode, niNiDx) == false) { return false; }
                    if (m_dbObject.InsertRow(dtRow_A) == false) { return false; }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when the product already has a remark for this customer; as a side effect
        /// it replaces m_dtTable_Save with that lookup.
        /// </summary>
        private bool Check_Save_Mode(int _targetPcode, int _ccode)
        {
            string strSql = " SELECT a.nidx, a.pcode, a.ccode, a.remarks,";
            strSql += " a.data_created, a.data_creator, a.data_updated, a.data_updater";
            strSql += " FROM customer_x_product_bigo AS a";
            strSql = strSql + " WHERE a.ccode = " + _ccode.ToString();
            strSql = strSql + " AND a.pcode = " + _targetPcode.ToString();

            if (m_dtTable_Save != null)
            {
                m_dtTable_Save.Dispose();
            }
            m_dtTable_Save  = GVar.Db.GetDataTable(strSql);

            if (m_dtTable_Save.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Here dtRow is the row being written and dtRow_A is the source row; the caller passes
        /// them in that order under the opposite names.
        /// </summary>
        private bool AssignData(DataRow dtRow, DataRow dtRow_A , int _targetPcode, int _ccode)
        {
            DbObject.TableBase.ChangedAssign(dtRow, "nidx", dtRow["nidx"]);
            DbObject.TableBase.ChangedAssign(dtRow, "pcode", _targetPcode);
            DbObject.TableBase.ChangedAssign(dtRow, "ccode", _ccode);
            DbObject.TableBase.ChangedAssign(dtRow, "remarks", dtRow_A["remarks"]);

            // Creator and updater are both set to the logged-in user for inserts and updates
            // alike.
            DbObject.TableBase.ChangedAssign(dtRow, "data_creator", GVar.LoginUser.UserCode);
            DbObject.TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);

            return true;
            
        }

        private void chkHide_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state is saved before the query reruns so the next load restores it.
            this.m_cfgForm.SetValue("chkHide", this.chkHide.IsChecked.ToString());

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnSelectClear_Click(object sender, RoutedEventArgs e)
        {
            // Begin and End wrap the unselect so the grid handles it as a single selection change.
            this.dataGrid1.BeginSelection();
            this.dataGrid1.UnselectAll();
            this.dataGrid1.EndSelection();
        }

        private void btnSelectBan_Click(object sender, RoutedEventArgs e)
        {
            // The code snapshot is sized to the whole result table. This is enough because
            // the selection cannot hold more rows than the grid's source holds.
            string[] strTmp = new string[this.m_dtTable.Rows.Count];
            int nCnt = 0;
            this.dataGrid1.BeginSelection();

            foreach (DataRowView item in this.dataGrid1.SelectedItems)
            {
                // Codes are kept as strings and compared as strings against each row's int code.
                strTmp[nCnt] = item["code"].ToString();
                nCnt++;
            }

            this.dataGrid1.SelectAll();

            // Every visible data row is now selected, and each one found in the snapshot of the
            // earlier selection is unselected. Group rows are skipped because they carry no code cell.
            for (int i = 0; i < this.dataGrid1.VisibleRowCount; i++)
            {
                int rowHandle = this.dataGrid1.GetRowHandleByVisibleIndex(i);
                if (this.dataGrid1.IsGroupRowHandle(rowHandle))
                {
                     continue;
                }
                // The code cell is unboxed as int, so the column must hold int values.
                int code = (int)this.dataGrid1.GetCellValue(rowHandle, this.dataGrid1.Columns["code"]);
                for (int j = 0; j < nCnt; j++)
                {
                    if (code.ToString() == strTmp[j])
                    {
                        this.dataGrid1.UnselectItem(rowHandle);
                    }
                }
            }

            this.dataGrid1.EndSelection();
        }

        private void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the name box runs the same query as the button.
            if (e.Key == Key.Return)
            {
                this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with nothing removed, such as the first selection after filling, is
            // ignored, so it neither saves nor queries.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (this.cmbProduct.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("cmbProduct", this.cmbProduct.SelectedValue.ToString());
            }
            else
            {
                // A null selection keeps the stored value, writing "-1" if none was stored.
                this.m_cfgForm.SetValue("cmbProduct", this.m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow cpw = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            cpw.Owner = this.Owner;
            // Setting SelectedValue from the popup result picks that category in the combo before
            // the query runs.
            if (cpw.ShowDialog() == true)
            {
                this.cmbProduct.SelectedValue = cpw.Code2_Sub_Result;
                this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
    }
}
