/*
 * Lets the user view and edit discount rates stored in product_category_dc, keyed by customer and
 * level-2 product category. In product-category mode it lists the level-2 categories for the
 * customer picked in fbCustomer. In customer mode it lists the chosen office's customers for one
 * category, filtered by hidden state and three customer categories. btnQuery_Click picks the query
 * from m_type, and each query replaces m_dtTable, which the grid is bound to. A cell edit is saved
 * at once: dataview_CellValueChanged copies the focused row into m_dtTable, counts existing rows
 * for the pair, then inserts or updates through m_dbObject.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Properties;
using J3Main.Modules;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// ProductCategoryDcManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ProductCategoryDcManageUC : MdiChildCommon
    {
        /// <summary>
        /// Decides which query btnQuery_Click runs and which title suffix printing uses; only the
        /// two radio button handlers change it after load.
        /// </summary>
        public enum ProductCategoryDCType { Customer, ProdCate };

        #region member
        /// <summary>
        /// Writes edited rows of m_dtTable to product_category_dc through InsertRow and UpdateRow.
        /// </summary>
        private ProductCategoryDcTable m_dbObject;
        /// <summary>
        /// Result of the last query and the grid's ItemsSource; each query disposes and replaces
        /// it, and the edit handlers address its rows by position.
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>
        /// Per-user settings for this form; they hold the chkSaveAuto state and are passed to
        /// LoadedCommon and ClosingCommon.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Search parameters for the customer finder; office code and business mode are refreshed
        /// in Window_Loaded and on every real office change.
        /// </summary>
        CustomersFindWindow.Params Parm = new CustomersFindWindow.Params("");
        #endregion

        public ProductCategoryDcManageUC()
        {
            InitializeComponent();
            m_dbObject = new ProductCategoryDcTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are looked up by the form settings' ID, so the form settings must
            // be obtained first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        ProductCategoryDCType m_type;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts in product-category mode; Window_ContentRendered confirms this by clicking
            // rdoProd, which runs the first query.
            m_type = ProductCategoryDCType.ProdCate;
            // If the common load step fails, the window closes before any combo is filled.
            if ( !this.LoadedCommon(m_cfgForm) ) { this.Close();  return; }

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1));
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0));
            }

            FillComboBoxUtil.Fill(cmbProd_cate_code, ProductTable.GetFillComboBoxData(), Properties.Resources.Str05313, -1);
            // Selecting the office from no previous selection reaches
            // cmbOfficeCategory_SelectionChanged with no removed items, so no query starts here.
            cmbOfficeCategory.SelectedValue = GVar.LoginUser.OfficeCode;

            // Only admins get the office combo enabled here, letting them work on other offices.
            if (GVar.LoginUser.IsAdmin) { cmbOfficeCategory.IsEnabled = true; }

            // Requires the login office to be one of the listed items; otherwise SelectedValue
            // stays null and this parse cannot run.
            Parm.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            Parm.BizMode = BizMode.SALE;
            fbCustomer.Parms = Parm;

            InitSpread();

            // The state is stored as bool text; a missing key defaults to the text of false, so
            // the box starts unchecked, and any other stored text checks it.
            if (m_cfgForm.GetValue("chkSaveAuto", false.ToString()) == false.ToString())
                chkSaveAuto.IsChecked = false;
            else
                chkSaveAuto.IsChecked = true;

            // GetSqlSelect_Customer reads key -1 as no filter, 0 as hidden = 0 and 1 as hidden <>
            // 0.
            List<KeyValuePair<int, string>> items = new List<KeyValuePair<int, string>>();
            items.Add(new KeyValuePair<int, string>(-1, Properties.Resources.Str00428));
            items.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str14144));
            items.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str14145));

            cmbCustHiddenCase.ItemsSource = items;
            cmbCustHiddenCase.SelectedIndex = 0;

            // Each combo gets an ALL item at index 0, which GetSqlSelect_Customer treats as no
            // filter by testing SelectedIndex > 0.
            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), FillComboBoxUtil.TopItemType.ALL);
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), FillComboBoxUtil.TopItemType.ALL);
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), FillComboBoxUtil.TopItemType.ALL);
        }

        private void InitSpread()
        {
            // The dc column is shown as a percent, and ccode is hidden while still being read when
            // saving.
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid1.SetColumnTypePercent("dc");
            dataGrid1.SetColumnHidden("ccode");
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            bool isDisabled = false;

            // Without view permission the window closes before any query runs.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            // 기존 수정 입력권한 - 사용
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
            {
                isDisabled = true;
            }

            // 본사가 아니면 입력 못하도록 막는다.
            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
            {
                isDisabled = true;
            }

            // When input is blocked, dc and remarks are made read-only and take the ccode column's
            // cell style, so they cannot be edited.
            if (isDisabled)
            {
                dataGrid1.Columns["dc"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["dc"].CellStyle = dataGrid1.Columns["ccode"].CellStyle;

                dataGrid1.Columns["remarks"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["remarks"].CellStyle = dataGrid1.Columns["ccode"].CellStyle;
            }

            // Raising Click runs rdoProd_Click, which sets the panels and runs the first query;
            // raising the routed event only runs handlers, so IsChecked is set separately.
            rdoProd.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            rdoProd.IsChecked = true;
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Stores the form settings and the grid layout so the next opening restores them.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        #region control event
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut fires only with no modifier keys held, and marking the key handled
            // keeps it from reaching the focused control.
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
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Any mode other than product category runs the customer query.
            if(m_type == ProductCategoryDCType.ProdCate)
                search_prodcate();
            else
                search_customer();
        }

        private void search_customer()
        {
            string sql = string.Empty;
            sql += GetSqlSelect_Customer();

            // Completes the statement from GetSqlSelect_Customer: the open WHERE of category
            // subquery b gets code = selected category, and the outer WHERE keeps the selected
            // office. Every customer row is paired with that single category row, which supplies
            // the prod_cate_code column saving reads; if the code is not level 2, b is empty and
            // so is the result.
            sql += string.Format(" code = {0}) as b where ", cmbProd_cate_code.SelectedValue);
            sql += string.Format(" ocode = {0} ", cmbOfficeCategory.SelectedValue);
            sql += " ORDER BY ccode ";

            if (m_dtTable != null)
            {
                // The previous table is disposed before the new result replaces it as the grid
                // source.
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sql);
            dataGrid1.ItemsSource = m_dtTable;

            // Reports either an empty result or success, and moves focus into the grid only when
            // there are rows.
            if (m_dtTable.Rows.Count == 0)
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            else
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, this);

            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }

        private void search_prodcate()
        {
            int _ccode;

            // An empty finder code is encoded as customer -1 in the query.
            if (fbCustomer.Code.ToString() == string.Empty)
                _ccode = -1;
            else
                _ccode = int.Parse(fbCustomer.Code.ToString());


            string sql = " select ";
            // ccode and ccode1 fall back to the searched customer, so rows without a saved
            // discount still carry the customer code that saving needs. Example: customer 15 with
            // a dc row only for category 3 still gets ccode 15 on every category row.
            sql += string.Format("ifnull(b.ccode,{0}) as ccode, ", _ccode);
            sql += string.Format("ifnull(c.code1, (SELECT code1 FROM customers WHERE code = {0})) as ccode1, ", _ccode);
            sql += GetSqlSelect_Prodcate();
            // Closes the WHERE left open by GetSqlSelect_Prodcate, so subquery b holds only this
            // customer's rows, while the left joins keep categories that have none.
            sql += string.Format(" ccode = {0}) ", _ccode);
            sql += " b on (a.code = b.prod_cate_code)) ";
            sql += " LEFT JOIN customers AS c ON b.ccode = c.code )";

            sql += " where a.lv =2 ";

            // Only when no customer is chosen. The filter repeats the IFNULL fallback to -1, so it
            // adds no extra restriction.
            if (fbCustomer.Code.ToString() == string.Empty)
            {
                sql = sql + " and ifnull(b.ccode," + _ccode.ToString() + ") = " + _ccode.ToString();
            }

            sql += " ORDER BY a.code";

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sql);
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count == 0)
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            else
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, this);

            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// Returns an unfinished statement. Subquery a lists customers with biztype 1 or 2 and
        /// their dc and remarks for the selected category, defaulting to 0 and empty. A second
        /// subquery over level-2 categories is then opened and left ending in "and ", which
        /// search_customer completes.
        /// </summary>
        private string GetSqlSelect_Customer()
        {
            int _hidden = GMod.ConvertToInt(cmbCustHiddenCase.SelectedValue);
            string _sql = string.Empty;
            _sql = " SELECT * ";
            _sql += " FROM ( ";
            _sql += " SELECT a.code AS ccode, a.comp_name AS name, a.ocode, a.code1 as ccode1, ";
            _sql += " IFNULL(b.dc,0) AS dc, IFNULL(b.remarks,'') AS remarks, ";
            _sql += " b.data_created AS data_created, b.data_creator AS data_creator, b.data_updated AS data_updated, b.data_updater AS data_updater ";
            _sql += ", a.hidden";
            _sql += " FROM (customers as a ";
            // The category test sits in the join's ON clause, so customers without a dc row for
            // that category are kept with null dc fields.
            _sql += " LEFT JOIN product_category_dc as b ON (a.code = b.ccode and b.prod_cate_code = " + cmbProd_cate_code.SelectedValue?.ToString() + "))";
            _sql += " WHERE ";
            _sql += " a.biztype in (1,2) ";

            // Key -1 adds no hidden filter; 0 keeps only visible customers, and 1 keeps only
            // hidden ones.
            if (_hidden != -1)
            {
                if (_hidden == 0)
                {
                    _sql += " AND a.hidden = 0";
                }
                else
                {
                    _sql += " AND a.hidden <> 0";
                }
            }

            // Index 0 is the ALL item, so a category filter is added only for a real selection.
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                _sql += string.Format(" AND a.cust_cate_code = {0}", cmbCustomerCategory.SelectedValue);
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                _sql += string.Format(" AND a.cust_cate2_code = {0}", cmbCustomerCategory2.SelectedValue);
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                _sql += string.Format(" AND a.cust_cate3_code = {0}", cmbCustomerCategory3.SelectedValue);
            }

            _sql += " ) a, (  ";
            _sql += " SELECT a.code AS prod_cate_code  ";
            _sql += " FROM product_category a WHERE lv = 2 and ";

            return _sql;
        }

        /// <summary>
        /// Returns the select list and the start of the join for search_prodcate, ending inside the
        /// dc subquery's WHERE; the caller must append the ccode condition and close the
        /// parentheses.
        /// </summary>
        private string GetSqlSelect_Prodcate()
        {
            string _sql = string.Empty;
            _sql += " a.code as prod_cate_code, ";
            _sql += " a.name as name, ";
            _sql += " ifnull(b.dc,0) as dc, ";
            _sql += " ifnull(b.remarks,'') as remarks, ";
            _sql += " b.data_created, ";
            _sql += " b.data_creator, ";
            _sql += " b.data_updated, ";
            _sql += " b.data_updater ";
            _sql += " from (( product_category as a ";
            _sql += " left join ( ";
            _sql += " select * from product_category_dc ";
            _sql += " where ";
            return _sql;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs its own permission; without it only an information message is shown.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // 기존 그리드 형태로 출력할 경우
            MjDataGridPrintContent content = new MjDataGridPrintContent();

            // The title suffix follows the current mode.
            if (m_type == ProductCategoryDCType.ProdCate)
                content.Header.Title = this.Title + Properties.Resources.Str05315;
            else
                content.Header.Title = this.Title + Properties.Resources.Str05316;

            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;

            dataGrid1.PrintDialog(content);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the rows currently shown in the grid.
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Skips changes the grid marks as programmatic, so only user edits are saved.
            if (dataGrid1.isCellValueChangedNotEvent) return;

            // All later reads use the focused row. They assume the edited cell is in that row; the
            // DataTable index used by AssignData is taken from that row's DataRow.
            int _row = int.Parse( dataGrid1.View.FocusedRowHandle.ToString() );
            DataRowView dr = dataGrid1.GetRow(_row) as DataRowView;
            int _index = m_dtTable.Rows.IndexOf(dr.Row);

            // ccode and prod_cate_code exist in both modes: in product mode ccode comes from the
            // IFNULL fallback, and in customer mode prod_cate_code comes from subquery b. A null
            // value in either would make the parse fail.
            int _ccode = int.Parse(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "ccode").ToString());
            int _prod_cate_code = int.Parse(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "prod_cate_code").ToString());
            double _dc = 0d;

            // An empty dc cell is saved as 0.
            if (dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "dc").ToString() != string.Empty)
                _dc = double.Parse(dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "dc").ToString());

            string _remarks = dataGrid1.GetCellValue(dataGrid1.View.FocusedRowHandle, "remarks").ToString();
            int checkInsertOrUpdate = 0;

            // With chkSaveAuto checked, every edit asks for confirmation and shows the old value;
            // answering No writes the old value back into the row and skips saving.
            if (chkSaveAuto.IsChecked == true)
            {
                string str = e.OldValue.ToString();
                if (MessageBox.Show(Properties.Resources.Str05258 + "\n" + Properties.Resources.Str05259 + str, "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    dr.Row[e.Column.Name] = e.OldValue;
                    return;
                }
            }
            
            // The existing row count picks the operation: 0 inserts and 1 updates. Any other
            // count, such as 2, matches neither branch, leaves result false and shows the
            // save-failure message.
            checkInsertOrUpdate = SaveTypeFunctoin(_ccode, _prod_cate_code);

            // The values must be in the DataTable row before DbInsert or DbUpdate sends that row
            // to the database.
            if (AssignData(_ccode, _prod_cate_code, _dc, _remarks, _index) == false)
            {
                return;
            }

            bool result = false;
            if (checkInsertOrUpdate == 0)   // Insert
            {
                result = DbInsert(_index);
            }
            else if (checkInsertOrUpdate == 1)   // Update
            {
                result = DbUpdate(_index);
            }
            
            if (result == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
        }

        /// <summary>
        /// Writes the key and value columns into the DataTable row at the given position through
        /// TableBase.ChangedAssign; that row is then sent as a whole by DbInsert or DbUpdate.
        /// </summary>
        private bool AssignData(int _Ccode, int _Prod_cate_code, double _Dc, string _Remarks, int _Row)
        {
            DataRow tableRow = m_dtTable.Rows[_Row];

            TableBase.ChangedAssign(tableRow, "ccode", _Ccode);
            TableBase.ChangedAssign(tableRow, "prod_cate_code", _Prod_cate_code);
            TableBase.ChangedAssign(tableRow, "dc", _Dc);
            TableBase.ChangedAssign(tableRow, "remarks", _Remarks);

            return true;
        }

        private bool DbInsert(int _Row)
        {
            // 생성자, 변경자 처리
            m_dtTable.Rows[_Row]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[_Row]["data_updater"] = GVar.LoginUser.UserCode;

            // A failed InsertRow returns false, which the caller reports as a save failure.
            if (!m_dbObject.InsertRow(m_dtTable.Rows[_Row], true)) return false;

            return true;
        }

        private bool DbUpdate(int _Row)
        {
            // 변경자만 무조건 갱신
            m_dtTable.Rows[_Row]["data_updater"] = GVar.LoginUser.UserCode;

            // data_creator is left as loaded, so an update keeps the original creator.
            return m_dbObject.UpdateRow(m_dtTable.Rows[_Row], true);
        }

        /// <summary>
        /// Counts product_category_dc rows for the customer and category pair, and returns the
        /// count read from the first cell of the one-row result.
        /// </summary>
        private int SaveTypeFunctoin(int _Ccode, int _Prod_cate_code)
        {
            DataTable dt = null;

            string _sql = " select count(*) as cnt from product_category_dc where ";
            _sql += string.Format(" ccode = {0} ", _Ccode);
            _sql += string.Format(" and prod_cate_code = {0}", _Prod_cate_code);

            if (dt != null) { dt.Dispose(); }
            dt = GVar.Db.GetDataTable(_sql);

            return int.Parse(dt.Rows[0].ItemArray[0].ToString());
        }

        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            // Requeries after every finder search, whether or not it succeeded.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void chkSaveAuto_Click(object sender, RoutedEventArgs e)
        {
            // Persists the checkbox so Window_Loaded restores it next time.
            m_cfgForm.SetValue("chkSaveAuto", chkSaveAuto.IsChecked.ToString());
        }

        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter in remarks jumps to the next row's dc cell so entry runs row by row; on the
            // last visible row the key is left to the grid. Example: with 5 visible rows, Enter is
            // not handled here when the focused handle is 4.
            if (e.Key == Key.Return
                && dataGrid1.CurrentColumn == dataGrid1.Columns["remarks"]
                && dataGrid1.View.FocusedRowHandle != (dataGrid1.VisibleRowCount - 1))
            {
                dataGrid1.View.MoveNextRow();
                dataGrid1.CurrentColumn = dataGrid1.Columns["dc"];
                e.Handled = true;
            }
        }

        private void DC_Change_Color()
        {
            // Colours each dc cell red when its value is negative and black otherwise; j serves
            // both as the bound taken from m_dtTable and as the grid row handle, and each value
            // must parse as a double.
            for (int i = m_dtTable.Rows.Count, j = 0; j < i; j++)
            {
                //get Cell Editor
                LightweightCellEditor le = dataGrid1.View.GetCellElementByRowHandleAndColumn(j, dataGrid1.Columns["dc"]) as LightweightCellEditor;

                if (double.Parse(dataGrid1.GetCellValue(j, "dc").ToString()) < 0)
                {
                    le.Foreground = System.Windows.Media.Brushes.Red;
                }
                else
                {
                    le.Foreground = System.Windows.Media.Brushes.Black;
                }
            }
        }
        #endregion

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change from no previous selection is ignored; a real office change updates the
            // finder's office, clears fbCustomer.Name and requeries.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            Parm.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            Parm.BizMode = BizMode.SALE;
            fbCustomer.Parms = Parm;

            fbCustomer.Name = "";
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnProd_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category popup in INSERT mode; on OK the returned code is selected and the
            // query reruns.
            ProductCategoryPopUpWindow prodPopup = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.INSERT);
            prodPopup.Owner = this.Owner;

            if (prodPopup.ShowDialog() == true)
            {
                cmbProd_cate_code.SelectedValue = prodPopup.Code_Result;
                ControlsUtil.PerformClick(btnQuery);
            }
        }

        private void rdoCustomer_Click(object sender, RoutedEventArgs e)
        {
            // Customer mode: the category picker replaces the customer finder, the hidden and
            // customer-category filters appear, and the name column header changes before the
            // query runs.
            m_type = ProductCategoryDCType.Customer;
            dck_customer.Visibility = Visibility.Collapsed;
            dck_prod.Visibility = Visibility.Visible;
            dp_cust_hidden.Visibility = Visibility.Visible;
            name.Header = Properties.Resources.Str00516;
            dpCustomerCategory.Visibility = Visibility.Visible;

            ControlsUtil.PerformClick(btnQuery);
        }

        private void rdoProd_Click(object sender, RoutedEventArgs e)
        {
            // Product mode reverses the customer-mode layout: the customer finder returns, and the
            // category picker and customer filters are hidden before querying.
            m_type = ProductCategoryDCType.ProdCate;
            dck_customer.Visibility = Visibility.Visible;
            dck_prod.Visibility = Visibility.Collapsed;
            dp_cust_hidden.Visibility = Visibility.Collapsed;
            name.Header = Properties.Resources.Str00829;
            dpCustomerCategory.Visibility = Visibility.Collapsed;

            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbProd_cate_code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the first selection, which has no removed items, and requeries on later
            // changes.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCustHiddenCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // As with the other combos, only a change away from an earlier selection requeries.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            ControlsUtil.PerformClick(btnQuery);
        }
    }
}
