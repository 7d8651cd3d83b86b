/*
 * Lists pending sales orders from marsa_sale_stay, shows which of them already have invoices, and
 * creates or deletes invoice records for the selected rows. RefreshSheet builds one SQL filter
 * from the search controls and loads the stay rows into m_dtTable. It then fills four client-side
 * columns from the invoice tables and narrows the rows by created status and by customer mapping.
 * The focused stay row drives the invoice grid, and the focused invoice drives the detail-line
 * grid. The creation paths resolve a customer and a product mapping, which may ask the user to
 * choose one, and then write master and detail rows. They and the deletion paths update m_dtTable
 * rows in place, and their failures are gathered in m_dtTable_Err and shown together in one
 * dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.BaseClasses;
using J3Main.UserControls;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MarsaSaleDeilCalManageUC : MdiChildCommon
    {
        /// <summary>
        /// Stay rows bound to dataGrid1, with the four client-side invoice columns added in
        /// RefreshSheet. It is replaced on every query and is null when the query, after filtering,
        /// leaves no rows, so every action that reads it checks for null first.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// Invoice list for the focused stay row, bound to dataGrid2; rebuilt by
        /// RefreshSheet_Invoice and emptied by ClearDetailGrids.
        /// </summary>
        private DataTable m_dtTable_Det_H = null;
        /// <summary>
        /// Detail lines of the focused invoice, bound to dataGrid3; rebuilt by RefreshSheet_Det and
        /// emptied by both clear helpers.
        /// </summary>
        private DataTable m_dtTable_Det_D = null;

        /// <summary>
        /// Error rows gathered during batch actions, with midx and msg columns. It is null until
        /// Window_Loaded copies the empty template, and the batch methods call Clear on it, so they
        /// depend on the load having run.
        /// </summary>
        private DataTable m_dtTable_Err = null;
        
        /// <summary>
        /// Form settings store holding the search options, the splitter sizes and the checkbox
        /// state; read in Window_Loaded and InitSpread_Main and written back on closing and on
        /// selection changes.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid layout stores for the three grids, keyed by the form config ID with a suffix of 1,
        /// 2 or 3.
        /// </summary>
        private IConfigManager m_cfgGrid1 = null;
        private IConfigManager m_cfgGrid2 = null;
        private IConfigManager m_cfgGrid3 = null;

        /// <summary>
        /// Table helper for marsa_sale_stay; InvoiceStayDel uses its KeyField to read each row's
        /// key and DeleteRow to remove it.
        /// </summary>
        private MarsaSaleStayTable m_dbStay;

        /// <summary>
        /// Employee finder settings, created in Window_Loaded and assigned to fbEmployees, whose
        /// selected codes filter data_creator in RefreshSheet.
        /// </summary>
        private EmployeesFindWindow.Params m_employeesParams = null;

        /// <summary>
        /// Customer-mapping tables cached by RefreshSheet_CustMappingFilter; each call disposes the
        /// previous copy and reloads it for the currently selected customers.
        /// </summary>
        private DataTable m_dtMarsaCustSyncTable = null;
        private DataTable m_dtPlayautoCustmapTable = null;

        //-----------------------------------생성자,소멸자-----------------------------------
        public MarsaSaleDeilCalManageUC()
        {
            // The XAML controls must exist before the configuration lines below and the later
            // handlers that reference grids and columns.
            InitializeComponent();

            // The form configuration is keyed by the runtime type name, so a renamed class reads a
            // different set of stored settings.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Grid IDs are built from the form ID; for a form ID "X" the three grids use "X_1",
            // "X_2" and "X_3".
            m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_" + 1.ToString());
            m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_" + 2.ToString());
            m_cfgGrid3 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_" + 3.ToString());

            m_dbStay = new MarsaSaleStayTable(GVar.Db);

            m_dtTable_Err = null;
        }
        
        //-------------------------------------이벤트------------------------------------

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // LoadedCommon returning false closes the panel before any control is set up or any
            // query runs.
            if (LoadedCommon(m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            // The stored date-search type is restored; index 1 searches by data_created and any
            // other index by dealdate, as RefreshSheet shows.
            cmbDateType.SelectedIndex = GMod.ConvertToInt(m_cfgForm.GetValue("대기송장생성관리_날짜검색Type", "0"));
            // Moves the start date to the first of its month; for example the 17th gets AddDays(1
            // - 17), which is minus 16, and becomes the 1st.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Moves the end date to the last day of its month. For January 17, AddMonths(1) gives
            // February 17, and subtracting that day number (17) gives January 31.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);

            // Restores the created/not-created filter; int.Parse here expects the stored setting
            // to be a whole number.
            cmbInvoiceYn.SelectedIndex = int.Parse(m_cfgForm.GetValue("대기송장생성여부", "0"));

            // Each search item pairs a column with its label. The "s." prefix matches the alias in
            // GetSqlSelect and the invoice subqueries, so the box's SQL fits into every query that
            // reuses the where fragment.
            ArrayList alist = new ArrayList();
            alist.Add(new UserControls.SearchManageBox.SearchItem("s.mk_pname", "상품명"));
            alist.Add(new UserControls.SearchManageBox.SearchItem("s.mk_opname", "주문선택사항"));
            alist.Add(new UserControls.SearchManageBox.SearchItem("s.mk_buyname", "구매자명"));
            alist.Add(new UserControls.SearchManageBox.SearchItem("s.mk_receivname", "수령자"));
            alist.Add(new UserControls.SearchManageBox.SearchItem("s.mk_receivtelno", "전화번호"));
            alist.Add(new UserControls.SearchManageBox.SearchItem("s.mk_receivhpno", "휴대폰번호"));
            alist.Add(new UserControls.SearchManageBox.SearchItem("s.mk_deladdr", "주소"));
            alist.Add(new UserControls.SearchManageBox.SearchItem("s.mk_invoice", "송장번호"));
            searchManageBox.Setting(alist, 2, m_cfgForm);

            // The grid's data_creator column shows employee names through this combo source.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            m_employeesParams = new EmployeesFindWindow.Params("");
            // Multi-select lets the finder return ResultMutiCode, which RefreshSheet prefers over
            // the single Code.
            m_employeesParams.IsAllowMultiSelect = true;
            m_employeesParams.Ocode = -1;
            fbEmployees.Parms = m_employeesParams;

            // The checkbox state is stored as "True" or "False" by chkOnlyExcelData_Click and
            // parsed back here.
            chkOnlyExcelData.IsChecked = bool.Parse(m_cfgForm.GetValue("대기송장생성관리_엑셀가져오기_자료만", false.ToString()));

            // Grid setup runs before the first query so column formats and hidden columns are in
            // place when rows arrive.
            InitSpread_Main();

            // DataTable.Copy gives this screen its own error table with the template's columns, so
            // clearing and filling it leaves the template untouched.
            this.m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();

            // Customer finder for the mapping filter; multi-select lets
            // RefreshSheet_CustMappingFilter use ResultMutiCode as well as the single Code.
            CustomersFindWindow.Params custparams = new CustomersFindWindow.Params("");
            custparams.Ocode = GVar.LoginUser.OfficeCode;
            custparams.IsPlayAutoYn = true;
            custparams.IsAllowMultiSelect = true;
            custparams.BizMode = BizMode.SALE;
            fbCustomers.Parms = custparams;
        }

        private void InitSpread_Main()
        {
            InitSpread1();
            InitSpread2();
            InitSpread3();

            // Splitter sizes come from the form config. "-1" marks a size that was never saved,
            // which gets the default of 300 for the height or 1000 for the width; Window_Closing
            // stores the current sizes back.
            GridLengthConverter gcav = new GridLengthConverter();
            if (m_cfgForm.GetValue("cdf_Main_New", "-1") == "-1")
            {
                this.cdf_Main_New.Height = (GridLength)gcav.ConvertFromString("300");
            }
            else
            {
                this.cdf_Main_New.Height = (GridLength)gcav.ConvertFromString(m_cfgForm.GetValue("cdf_Main_New", "0").ToString());
            }
            if (m_cfgForm.GetValue("crf_Main_New", "-1") == "-1")
            {
                this.crf_Main_New.Width = (GridLength)gcav.ConvertFromString("1000");
            }
            else
            {
                this.crf_Main_New.Width = (GridLength)gcav.ConvertFromString(m_cfgForm.GetValue("crf_Main_New", "0").ToString());
            }
        }

        private void InitSpread1()
        {
            // The number columns below use the decimal places from the database configuration, so
            // quantity, price and amount columns round in the same way as the amounts written in
            // ExportToSaleDetail.
            dataGrid1.SetMjStyle(m_cfgGrid1, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.None);

            dataGrid1.SetColumnTypeNumber("mk_qnt", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("mk_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("mk_amount", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid1.SetColumnTypeNumber("mk_total", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
        }

        private void InitSpread2()
        {
            // The invoice list grid only needs the shared style; its columns come from the query
            // in RefreshSheet_Invoice.
            dataGrid2.SetMjStyle(m_cfgGrid2, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.None);
        }

        private void InitSpread3()
        {
            dataGrid3.SetMjStyle(m_cfgGrid3, this, MjWpfControls.MjDataGrid.MjDataGridStyle.VIEW, MjWpfControls.MjDataGrid.CustomSummaryType.None);

            // ExportToSaleDetail writes box_price only when AddonBoxPrice is on, so the column is
            // hidden otherwise and offered in the column chooser only when on.
            if (GVar.ConfigDB.AddonBoxPrice == false)
            {
                dataGrid3.SetColumnHidden("box_price");
            }
            else
            {
                dataGrid3.SetColumnTypeNumber("box_price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
                dataGrid3.Columns.GetColumnByFieldName("box_price").ShowInColumnChooser = true;
            }

            // The pack-count columns are hidden when box or bowl units are off, and only when they
            // are currently visible.
            if (GVar.IsBoxUse == false && col3_packqty.Visible == true)
            {
                dataGrid3.SetColumnHidden("packqty");
            }

            if (GVar.IsBowlUse == false && col3_bowlpackqty.Visible == true)
            {
                dataGrid3.SetColumnHidden("bowlpackqty");
            }

            // Box, bowl and piece quantities follow the same switches; pce_qty is tied to box use
            // because pieces are what remains after whole boxes.
            dataGrid3.SetColumnHidden("box_qty", GVar.IsBoxUse == false);
            dataGrid3.SetColumnHidden("bowl_qty", GVar.IsBowlUse == false);
            dataGrid3.SetColumnHidden("pce_qty", GVar.IsBoxUse == false);

            // Box, bowl and piece counts are formatted with 0 decimal places, while qty uses the
            // configured quantity decimals.
            dataGrid3.SetColumnTypeNumber("box_qty", 0, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("bowl_qty", 0, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("pce_qty", 0, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("sup_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("vat", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("dc", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            dataGrid3.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // View permission is checked after rendering; without it the panel closes at once.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Layouts and splitter sizes are saved here and read back by InitSpread_Main and the
            // grid setup on the next open.
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGrid3.MjSaveLayout();

            m_cfgForm.SetValue("cdf_Main_New", this.cdf_Main_New.Height.ToString());
            m_cfgForm.SetValue("crf_Main_New", this.crf_Main_New.Width.ToString());
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function keys without modifiers go through ControlsUtil.PerformClick rather than
            // calling the actions directly, so each button's permission check still runs: F3
            // deletes stay rows, F4 deletes invoices, F5 queries, F9 combines, F10 creates single
            // invoices, F11 splits by count, F12 splits by pack quantity and Escape closes.
            switch (e.Key)
            {
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnStayDelAll);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDelAll);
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
                case Key.F9:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSumCal);
                        e.Handled = true;
                    }
                    break;
                case Key.F10:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDeilCal);
                        e.Handled = true;
                    }
                    break;
                case Key.F11:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSplitDeilCal);
                        e.Handled = true;
                    }
                    break;
                case Key.F12:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPackQtySplitDeilCal);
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

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // 조회
            this.Cursor = Cursors.Wait;
            // The wait cursor covers the whole query, including the two invoice lookups and the
            // customer filter inside RefreshSheet.
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        private void btnSumCal_Click(object sender, RoutedEventArgs e)
        {
            // Combining creates invoices, so it needs INPUT permission, as do the other creation
            // buttons.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true) == false)
            {
                return;
            }

            InvoiceSumCal();
        }

        private void btnDeilCal_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true) == false)
            {
                return;
            }

            // Called without an argument, this uses a split count of 1, which makes one invoice
            // per order.
            InvoiceDeilCalAuto();
        }

        private void btnStayDelAll_Click(object sender, RoutedEventArgs e)
        {
            // Both delete buttons need DEL permission.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true) == false)
            {
                return;
            }

            InvoiceStayDel();
        }

        private void btnDelAll_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true) == false)
            {
                return;
            }

            InvoiceDel();
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The option window receives the form config, so any options it changes are stored
            // with this screen's settings.
            BramezaSaleImportPSOptionWindow win = new BramezaSaleImportPSOptionWindow(m_cfgForm, true, false);
            win.Owner = this.Owner;
            win.ShowDialog();
        }

        private void cmbInvoiceYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means there was no previous selection, which happens when
            // Window_Loaded sets the index. That case is skipped, so loading does not run a query;
            // a user change is stored and re-runs the query.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("대기송장생성여부", cmbInvoiceYn.SelectedIndex.ToString());

            ControlsUtil.PerformClick(btnQuery);
        }

        //-------------------------------------메소드-------------------------------------

        private string GetSqlSelect()
        {
            // Alias s is relied on by every where fragment in RefreshSheet and by the invoice
            // subqueries that reuse that fragment.
            string sql = string.Empty;
            sql = " SELECT s.* FROM marsa_sale_stay AS s";

            return sql;
        }

        private void RefreshSheet()
        {
            string sql = GetSqlSelect();
            string whr = string.Empty;

            string strWhrInvoice = string.Empty;

            // Date type 1 filters on data_created across whole days, from 00:00:00 to 23:59:59;
            // any other type compares dealdate as a date only.
            if (cmbDateType.SelectedIndex == 1)
            {
                whr += string.Format(" AND s.data_created BETWEEN '{0:yyyy-MM-dd} 00:00:00' AND '{1:yyyy-MM-dd} 23:59:59'",
                                dtpDate.Text1, dtpDate.Text2);
            }
            else
            {
                whr += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'",
                            dtpDate.Text1, dtpDate.Text2);
            }

            if (!(searchManageBox.IsEmpty()))
            {
                // The search box SQL is wrapped in parentheses so any ORs inside it stay grouped
                // under the surrounding AND.
                whr += " AND (" + searchManageBox.GetSQL() + ")";
            }

            if (!string.IsNullOrEmpty(txtMkSite.Text))
            {
                // The site name is a partial match, with the text escaped for a quoted SQL
                // literal.
                whr += " AND s.mk_site LIKE '%" + EscapeSqlValue(txtMkSite.Text) + "%'";
            }

            // The multi-code value is appended straight after the column name, so it must carry
            // its own operator; a single code is compared with "=".
            if (!string.IsNullOrEmpty(fbEmployees.ResultMutiCode))
            {
                whr += " AND s.data_creator " + fbEmployees.ResultMutiCode;
            }
            else if (!string.IsNullOrEmpty(fbEmployees.Code))
            {
                whr += " AND s.data_creator = " + fbEmployees.Code;
            }

            if (chkOnlyExcelData.IsChecked == true)
            {
                // Limits the rows to two input_type values; 127 is also the value that
                // InvoiceDel_Mst's fallback delete accepts.
                whr += string.Format(" AND s.input_type IN ({0}, {1})", 127, 91);
            }

            if (whr != string.Empty)
            {
                // The same fragment string is reused by RefreshSheetInvoice and
                // RefreshSheet_InvoiceNumber, so the invoice lookups are limited to the same stay
                // rows as this query.
                strWhrInvoice = whr;
                // The where clause is built as a run of " AND ..." fragments; Substring(4) drops
                // the leading " AND" so the first condition follows WHERE directly. Every fragment
                // added above must therefore start with " AND".
                sql += " WHERE" + whr.Substring(4, whr.Length - 4);
            }

            // Ordering by midx keeps the grid in stay-row order; the later filters keep this order
            // because they copy or delete rows without resorting.
            sql += " ORDER BY s.midx";

            // The previous table is disposed before the reference is replaced; the grid is rebound
            // further down.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql, true);

            // These four columns exist only on the client side. They are filled in from the
            // invoice tables below and are never written back to marsa_sale_stay.
            DataColumn dataColumn1 = new DataColumn("Invoice_yn", typeof(int));
            // Every row starts as not created; RefreshSheetInvoice sets 1 only for rows that have
            // a link in marsa_sale_invoiceno_sd.
            dataColumn1.DefaultValue = 0;
            m_dtTable.Columns.Add(dataColumn1);

            DataColumn dataColumn2 = new DataColumn("Invoice_midx", typeof(int));
            // Invoice_midx stays DBNull for rows without an invoice, and every action tells
            // created rows from pending ones by that DBNull.
            dataColumn2.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dataColumn2);

            DataColumn dataColumn3 = new DataColumn("Invoice_midx_total", typeof(string));
            dataColumn3.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dataColumn3);

            DataColumn dataColumn4 = new DataColumn("invoice_numbers", typeof(string));
            dataColumn4.DefaultValue = DBNull.Value;
            m_dtTable.Columns.Add(dataColumn4);

            // The primary key on midx is required; RefreshSheetInvoice and
            // RefreshSheet_InvoiceNumber use Rows.Find, which throws when the table has no key.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "midx");

            if (m_dtTable != null)
            {
                // The two lookups must run before the created/not-created filter below, because
                // that filter reads Invoice_yn, which they fill in.
                RefreshSheetInvoice(strWhrInvoice);
            }

            if (m_dtTable != null)
            {
                RefreshSheet_InvoiceNumber(strWhrInvoice);
            }

            if (m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                DataTable dtnew = null;
                string strWhr = string.Empty;
                // Index 1 keeps rows with no invoice and index 2 keeps rows with one; these are
                // DataTable filter expressions, not SQL.
                if (cmbInvoiceYn.SelectedIndex == 1)
                {
                    strWhr = " Invoice_yn = 0";
                }
                else if (cmbInvoiceYn.SelectedIndex == 2)
                {
                    strWhr = " Invoice_yn = 1";
                }

                // With "전체" selected, strWhr stays empty and Select returns every row, so the copy
                // holds the full result.
                DataRow[] rows = m_dtTable.Select(strWhr);
                if (rows.Length > 0)
                {
                    // Clone copies the columns, the primary key and the defaults but no rows; the
                    // loop below copies each selected row's values by column name.
                    dtnew = m_dtTable.Clone();

                    for (int i = 0; i < rows.Length; i++)
                    {
                        DataRow nNewRow = dtnew.NewRow();
                        for (int j = 0; j < m_dtTable.Columns.Count; j++)
                        {
                            nNewRow[m_dtTable.Columns[j].ColumnName] = rows[i][m_dtTable.Columns[j].ColumnName];
                        }

                        dtnew.Rows.Add(nNewRow);
                    }
                }

                // The table is rebuilt from the filtered rows. If nothing matches the
                // created/not-created filter, m_dtTable ends up null rather than empty, and every
                // action validator checks for that null.
                m_dtTable = null;

                if (dtnew != null && dtnew.Rows.Count > 0)
                {
                    // Copy() keeps the midx primary key that Clone() carried over from the source
                    // table, so Rows.Find keeps working on the filtered table.
                    m_dtTable = dtnew.Copy();
                }
            }

            if (!string.IsNullOrEmpty(fbCustomers.ResultMutiCode) || !string.IsNullOrEmpty(fbCustomers.Code))
            {
                // The customer filter runs after the created/not-created filter and deletes rows
                // from m_dtTable in place.
                RefreshSheet_CustMappingFilter();
            }

            // The grid is bound even when m_dtTable is null, which clears rows left over from the
            // previous query.
            dataGrid1.ItemsSource = m_dtTable;

            // A null table and an empty table give the same not-found message; an empty table is
            // possible after the customer filter deletes every row.
            if (m_dtTable == null)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false);
                return;
            }

            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_FIND_FAIL, false);
                return;
            }

            // Focusing the view after a successful query lets keyboard navigation start in the
            // stay grid.
            dataGrid1.View.Focus();
        }

        /// <summary>
        /// Marks which stay rows have invoices. The where fragment from RefreshSheet limits the
        /// stay subquery, and its leading " AND" is removed with Substring(4) in the same way.
        /// </summary>
        private void RefreshSheetInvoice(string _sWHR)
        {
            string strSQL = string.Empty;

            DataTable dtSearchResult = null;
            // GROUP BY on the link table collapses duplicate links, so each invoice and stay pair
            // is applied once.
            strSQL = "SELECT";
            strSQL += " a.midx, a.smidx";
            strSQL += " FROM marsa_sale_invoiceno_sd AS a";
            strSQL += " INNER JOIN";
            strSQL += " (";
            strSQL += " SELECT s.midx FROM marsa_sale_stay AS s";
            if (_sWHR != string.Empty)
            {
                strSQL += " WHERE" + _sWHR.Substring(4, _sWHR.Length - 4);
            }
            strSQL += " GROUP BY s.midx";
            strSQL += " ) AS b ON a.smidx = b.midx";
            strSQL += " GROUP BY a.midx, a.smidx";
            // Rows are ordered by stay midx and then invoice midx descending. Because of that, the
            // last row applied for each stay row, which is the one left in Invoice_midx, is that
            // row's lowest invoice midx. Invoice_midx_total lists every invoice midx in the same
            // descending order, for example "12,11,10".
            strSQL += " ORDER BY a.smidx, a.midx DESC";
            dtSearchResult = GVar.Db.GetDataTable(strSQL, true);

            // A null result leaves every row with Invoice_yn 0.
            if (dtSearchResult == null)
                return;

            foreach (DataRow row in dtSearchResult.Rows)
            {
                // Rows.Find relies on the midx primary key that RefreshSheet creates before
                // calling this method.
                DataRow pRow = m_dtTable.Rows.Find(row["smidx"]);
                if (pRow != null)
                {
                    pRow["Invoice_yn"] = 1;
                    pRow["Invoice_midx"] = row["midx"];

                    // A DBNull value gives "" from ToString(), so the first invoice found starts
                    // the list and later ones are appended after a comma.
                    if (pRow["Invoice_midx_total"].ToString() == "")
                    {
                        pRow["Invoice_midx_total"] = row["midx"];
                    }
                    else
                    {
                        pRow["Invoice_midx_total"] = pRow["Invoice_midx_total"].ToString() + "," + row["midx"].ToString();
                    }
                }
            }

            // AcceptChanges marks these derived values as unchanged, so the grid does not show the
            // rows as edited.
            m_dtTable.AcceptChanges();

            dtSearchResult.Dispose();
        }

        private void RefreshSheet_Det(int _iMidx)
        {
            // The old detail table is disposed before the new query result replaces it.
            if (m_dtTable_Det_D != null)
                m_dtTable_Det_D.Dispose();

            StringBuilder sbQry = new StringBuilder();

            sbQry.Append("SELECT d.*");
            // Product codes, pack counts and unit are joined from product_m for display; the inner
            // join leaves out detail lines whose product is not in product_m.
            sbQry.Append(", p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty, p.bowlpackqty, p.unit");
            sbQry.AppendFormat(" FROM {0} d", "marsa_sale_invoiceno_d");
            sbQry.Append(" INNER JOIN product_m p ON d.pcode=p.code");
            // _iMidx is an int, so it goes into the SQL unquoted.
            sbQry.AppendFormat(" WHERE d.midx = {0}", _iMidx);
            sbQry.Append(" ORDER BY d.seq");

            m_dtTable_Det_D = GVar.Db.GetDataTable(sbQry.ToString(), true);

            dataGrid3.ItemsSource =  m_dtTable_Det_D;
        }

        private void RefreshSheet_Invoice(int _iMidx)
        {
            string strSQL = string.Empty;

            // The previous invoice list is disposed before a new one is loaded.
            if (m_dtTable_Det_H != null)
                m_dtTable_Det_H.Dispose();

            // One row per invoice linked to the stay row: the product summary text from b, the
            // total quantity across all of its lines from c, and the issued number. With A at 5
            // and B at 1, qty is 6.
            strSQL = "SELECT";
            strSQL += " a.midx,";
            strSQL += " b.pname,";
            strSQL += " c.qty,";
            strSQL += " a.invoiceno_det_moto";
            strSQL += " FROM";
            strSQL += " marsa_sale_invoiceno_m AS a";
            strSQL += " INNER JOIN";
            strSQL += " (";
            // This builds a product summary for each invoice. For example, two lines of product A
            // with qty 2 and 3 plus one line of B with qty 1 become "A(5개), B(1개)".
            strSQL += " SELECT a.midx, GROUP_CONCAT(CONCAT(a.pname, '(', a.total_qty, '개)') SEPARATOR ', ') AS pname";
            strSQL += " FROM(";
            strSQL += " SELECT";
            strSQL += " a.midx, p.name AS pname, SUM(a.qty) AS total_qty";
            strSQL += " FROM marsa_sale_invoiceno_d AS a";
            strSQL += " INNER JOIN(SELECT a.midx FROM marsa_sale_invoiceno_sd AS a";
            strSQL += " WHERE";
            strSQL += " a.smidx = " + _iMidx.ToString();
            strSQL += " ) AS b ON a.midx = b.midx";
            strSQL += " INNER JOIN product_m AS p ON a.pcode = p.code";
            strSQL += " GROUP BY a.midx, p.name";
            strSQL += " ) AS a";
            strSQL += " GROUP BY a.midx";
            strSQL += " ) AS b ON a.midx = b.midx";
            strSQL += " INNER JOIN";
            strSQL += " (SELECT a.midx, SUM(a.qty) AS qty";
            strSQL += " FROM marsa_sale_invoiceno_d AS a";
            strSQL += " INNER JOIN (SELECT a.midx FROM marsa_sale_invoiceno_sd AS a";
            strSQL += " WHERE";
            strSQL += " a.smidx = " + _iMidx.ToString();
            strSQL += " ) AS b ON a.midx = b.midx";
            strSQL += " GROUP BY a.midx) AS c ON a.midx = c.midx";
            // This join limits the master rows to the invoices linked to the selected stay row
            // through marsa_sale_invoiceno_sd.
            strSQL += " INNER JOIN";
            strSQL += " (SELECT a.midx FROM marsa_sale_invoiceno_sd AS a";
            strSQL += " WHERE";
            strSQL += " a.smidx = " + _iMidx.ToString();
            strSQL += " ) AS d ON a.midx = d.midx";
            strSQL += " ORDER BY a.midx";

            m_dtTable_Det_H = GVar.Db.GetDataTable(strSQL, true);

            dataGrid2.ItemsSource = m_dtTable_Det_H;
        }

        /// <summary>
        /// Loads the invoice list for the focused stay row. The detail grid is cleared first, so a
        /// stale detail from the previous row is never shown.
        /// </summary>
        private void RefreshSheet2(DataRowView _rowv)
        {
            ClearDetailGrids();

            if (_rowv == null)
                return;

            // The cast requires midx to be an int column, as it is in m_dtTable.
            int iMidx = (int)_rowv["midx"];
            
            RefreshSheet_Invoice(iMidx);
        }

        private void ClearDetailGrids()
        {
            // Clear empties the tables but keeps them bound, so the grids show no rows instead of
            // losing their source.
            if (m_dtTable_Det_H != null)
                m_dtTable_Det_H.Clear();

            if (m_dtTable_Det_D != null)
                m_dtTable_Det_D.Clear();
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // The unbound column is filled only on reads; nothing is written back from it.
            if (e.IsGetData == false) return;

            if (e.Column == col_Invoice_name)
            {
                string sValue = string.Empty;
                // Any Invoice_yn value other than 1 is shown as not created, and a DBNull value
                // gives an empty cell.
                if (e.GetListSourceFieldValue("Invoice_yn") != DBNull.Value)
                {
                    int iYn = Convert.ToInt32(e.GetListSourceFieldValue("Invoice_yn"));
                    if (iYn == 0)
                    {
                        sValue = "미생성";
                    }
                    else if (iYn == 1)
                    {
                        sValue = "생성";
                    }
                    else
                    {
                        sValue = "미생성";
                    }
                }

                e.Value = sValue;
            }
        }

        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // A null item means no row has focus, for example after an empty query, so both detail
            // grids are emptied.
            if (e.NewItem == null)
            {
                ClearDetailGrids();
                return;
            }

            RefreshSheet2(e.NewItem as DataRowView);
        }
        
        private void dataview1_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double click opens the invoice dialog.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            // The row is taken from the focused row handle and passed to SaveInvoice as its
            // underlying DataRow.
            DataRowView rowv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            SaveInvoice(rowv.Row);
        }

        /// <summary>
        /// Opens the invoice dialog for a single stay row. A row with no invoice yet is passed on
        /// as a one-row copy. A row that already has invoices is reloaded together with every stay
        /// row that shares those invoices.
        /// </summary>
        private void SaveInvoice(DataRow _nRow)
        {
            // _bSylla starts false, so a single new order or an invoice tied to one stay row opens
            // the dialog in individual mode.
            int iloop = 0;
            DataTable dtGetSyncProdList = null;

            bool _bSylla = false;

            if (_nRow["Invoice_midx"] == DBNull.Value)
            {
                // Clone keeps the four client-side columns, so the dialog gets the same columns in
                // both branches.
                dtGetSyncProdList = m_dtTable.Clone();

                DataRow nNewRow = dtGetSyncProdList.NewRow();
                
                iloop = 0;
                for (; iloop < m_dtTable.Columns.Count; iloop++)
                {
                    nNewRow[m_dtTable.Columns[iloop].ColumnName] = _nRow[m_dtTable.Columns[iloop].ColumnName];
                }

                dtGetSyncProdList.Rows.Add(nNewRow);
            }
            else
            {
                string strSQL = string.Empty;
                // The stay rows are re-read from the database for every invoice in
                // Invoice_midx_total. GROUP BY smidx returns each stay row once even when it links
                // to several of those invoices.
                strSQL = "SELECT * FROM marsa_sale_stay AS a";
                strSQL += " INNER JOIN (";
                strSQL += " SELECT a.smidx";
                strSQL += " FROM marsa_sale_invoiceno_sd AS a";
                strSQL += " WHERE";
                // Invoice_midx_total is a comma-separated list of integers built in
                // RefreshSheetInvoice, so it fits directly into an IN list.
                strSQL += " a.midx IN (" + _nRow["Invoice_midx_total"].ToString() + ")";
                strSQL += " GROUP BY a.smidx) AS b ON a.midx = b.smidx";
                dtGetSyncProdList = GVar.Db.GetDataTable(strSQL, true);
                if (dtGetSyncProdList == null)
                {
                    // The message says the pending sales data could not be read; it is shown both
                    // for a null result and for an empty one.
                    MessageBox.Show("대기매출자료를 가져오지 못하였습니다.", "확인");
                    return;
                }

                if (dtGetSyncProdList.Rows.Count == 0)
                {
                    MessageBox.Show("대기매출자료를 가져오지 못하였습니다.", "확인");
                    return;
                }

                // The re-read rows lack the client-side columns, so they are added back. Their
                // default values fill every row with the focused row's invoice data, marked as
                // created.
                DataColumn dataColumn1 = new DataColumn("Invoice_yn", typeof(int));
                dataColumn1.DefaultValue = 1;
                dtGetSyncProdList.Columns.Add(dataColumn1);

                DataColumn dataColumn2 = new DataColumn("Invoice_midx", typeof(int));
                // The value is stored as a string, and the DataColumn converts it to int.
                dataColumn2.DefaultValue = _nRow["Invoice_midx"].ToString();
                dtGetSyncProdList.Columns.Add(dataColumn2);

                DataColumn dataColumn3 = new DataColumn("Invoice_midx_total", typeof(string));
                dataColumn3.DefaultValue = _nRow["Invoice_midx_total"].ToString();
                dtGetSyncProdList.Columns.Add(dataColumn3);

                // More than one stay row behind the same invoices means the invoice was made by
                // combining orders, so the dialog is opened in combined mode.
                if (dtGetSyncProdList.Rows.Count > 1)
                {
                    _bSylla = true;
                }
            }

            // The third argument is false here and true in InvoiceSumCal, so the dialog can tell
            // this path from the combining path.
            BramezaProcInvoiceWindow win = new BramezaProcInvoiceWindow(dtGetSyncProdList, _bSylla, false);
            win.Owner = this.Owner;
            bool? bResult = win.ShowDialog();

            // The list is queried again only when the dialog returns true.
            if (bResult == true)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet();
                this.Cursor = Cursors.Arrow;
            }
        }

        private void dataGrid2_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // Unlike the stay grid handler, this empties only the detail lines and keeps the
            // invoice list.
            if (e.NewItem == null)
            {
                ClearDetailGrids_Det();
                return;
            }

            RefreshSheet3(e.NewItem as DataRowView);
        }

        private void RefreshSheet3(DataRowView _rowv)
        {
            // The detail grid is emptied before loading, so a null row leaves it empty rather than
            // showing the previous invoice's lines.
            ClearDetailGrids_Det();

            if (_rowv == null)
                return;

            int iMidx = (int)_rowv["midx"];

            RefreshSheet_Det(iMidx);
        }

        private void ClearDetailGrids_Det()
        {
            if (m_dtTable_Det_D != null)
                m_dtTable_Det_D.Clear();
        }

        private void InvoiceSumCal()
        {
            DataTable dtSumTable;
            // The validator builds the groups table and shows its own messages, so a false result
            // needs no further message here.
            if (InvoiceSumCalValid(out dtSumTable) == false)
                return;

            // Both flags are true: combined mode, and the marker that separates this path from
            // SaveInvoice.
            BramezaProcInvoiceWindow win = new BramezaProcInvoiceWindow(dtSumTable, true, true);
            win.Owner = this.Owner;
            bool? bResult = win.ShowDialog();

            if (bResult == true)
            {
                this.Cursor = Cursors.Wait;
                RefreshSheet();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Groups the selected rows that have no invoice yet by recipient name and address. Only
        /// groups with two or more orders become combined invoices; single orders are skipped. For
        /// example, three selected orders where two share the same recipient and address give one
        /// row whose midx_t is "41,44".
        /// </summary>
        private bool InvoiceSumCalValid(out DataTable _dtSumTable)
        {
            int iloop = 0;
            _dtSumTable = null;

            // A null m_dtTable means the last query found nothing.
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 대기매출자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[합본] 처리할 대기매출자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            string strmk_receivname = string.Empty;
            string strmk_deladdr = string.Empty;
            string strmk_siteordno = string.Empty;
            string strKey = string.Empty;

            // code numbers the groups, key holds the grouping text, and midx_t holds the
            // comma-separated stay midx list of each group.
            _dtSumTable = new DataTable();
            _dtSumTable.Columns.Add("code", typeof(Int32));
            _dtSumTable.Columns.Add("key", typeof(string));
            _dtSumTable.Columns.Add("midx_t", typeof(string));

            // Maps each grouping key to the stay midx values that share it.
            Dictionary<string, List<int>> grp = new Dictionary<string, List<int>>();

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView row in dataGrid1.SelectedItems)
                {
                    DataRow nRow = row.Row;
                    // Rows that already have an invoice are skipped here without a message.
                    if (nRow["Invoice_midx"] == System.DBNull.Value)
                    {
                        strmk_receivname = nRow["mk_receivname"].ToString();
                        strmk_deladdr = nRow["mk_deladdr"].ToString();
                        strmk_siteordno = nRow["mk_siteordno"].ToString();

                        // 오웬푸드의 경우 mk_siteordno(사이트 주문번호) 마다 주문 확인서, 정산서가 따로 나가야 하기 때문에
                        // 주문번호 별로 합본이 되도록 그룹핑 과정 수정
                        string orderSite = nRow["mk_site"].ToString();
                        // The key joins recipient and address with " : ", so both must match
                        // exactly for two orders to be grouped.
                        string key = strmk_receivname + " : " + strmk_deladdr;

                        // For this site, the site order number is added to the key, so orders with
                        // different order numbers are never combined even when the recipient and
                        // address are the same.
                        if (orderSite == "elteria" && !String.IsNullOrEmpty(strmk_siteordno))
                        {
                            key = key + " : " + strmk_siteordno;
                        }

                        if (!grp.ContainsKey(key))
                        {
                            grp[key] = new List<int>();
                        }
                        // midx is converted to int so the join below gives a plain list such as
                        // "41,44".
                        grp[key].Add(Convert.ToInt32(nRow["midx"]));
                    }
                }

                foreach (var loop in grp)
                {
                    // A group with a single order is not a combination and is left for individual
                    // processing.
                    if (loop.Value.Count > 1)
                    {
                        // code counts only qualifying groups, starting from 1.
                        iloop++;
                        string strmidx = string.Join(",", loop.Value);

                        DataRow dataRow1 = _dtSumTable.NewRow();
                        dataRow1["code"] = iloop;
                        dataRow1["key"] = loop.Key;
                        dataRow1["midx_t"] = strmidx;
                        _dtSumTable.Rows.Add(dataRow1);
                    }
                }
            }

            if (_dtSumTable.Rows.Count == 0)
            {
                // The message asks the user to check whether the selected rows share the same
                // recipient and address.
                MessageBox.Show("[합본처리] 할 자료가 없습니다.\n\n※선택자료가 동일한 [수령인/주소] 여부를 확인하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The default of 1 is the individual path; a larger value comes from the split-count box.
        /// </summary>
        private bool InvoiceDeilCalValid(int _splitQnt = 1)
        {
            int iloop = 0;
            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 대기매출자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[개별] 처리할 대기매출자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            // The loop stops at the first row without an invoice, since one such row is enough to
            // go on.
            iloop = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView row in dataGrid1.SelectedItems)
                {
                    DataRow nRow = row.Row;
                    if (nRow["Invoice_midx"] == DBNull.Value)
                    {
                        iloop++;
                        break;
                    }
                }
            }

            // At least one selected row must still have no invoice; rows that already have one are
            // ignored later anyway.
            if (iloop == 0)
            {
                // The message names the individual or the split action depending on the split
                // count.
                if (_splitQnt == 1)
                {
                    MessageBox.Show("[개별처리] 할 자료가 없습니다.", Properties.Resources.Str01055);
                }
                else
                {
                    MessageBox.Show("[분할처리] 할 자료가 없습니다.", Properties.Resources.Str01055);
                }

                return false;
            }

            // The divisibility check below relies on this guard, since it uses a modulo by
            // _splitQnt.
            if (_splitQnt <= 0)
            {
                MessageBox.Show("분할 갯수는 0보다 크게 지정해주세요.", Properties.Resources.Str01055);
                return false;
            }

            // With a split count of 1 a fractional quantity is still rejected; 2.5 % 1 leaves 0.5.
            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                DataRow nRow = row.Row;
                // Each order must divide evenly into the split count. For example, qty 6 split 3
                // ways gives 2 per invoice, while qty 7 split 3 ways is rejected.
                if (nRow["Invoice_midx"] == System.DBNull.Value && (GMod.ConvertToDouble(nRow["mk_qnt"]) % _splitQnt != 0))
                {
                    MessageBox.Show("분할이 불가능한 주문수량이 있습니다.", Properties.Resources.Str01055);
                    return false;
                }
            }

            return true;
        }

        private void InvoiceStayDel()
        {
            int iSuccessCnt;
            int iCnt = 0;
            string[] delKeys;

            // The error table is emptied at the start of each action.
            m_dtTable_Err.Clear();

            if (InvoiceStayDelValid() == false)
            {
                return;
            }

            // Answering No cancels. The note in the message says rows that have already become
            // pending invoices are not deleted.
            if (MessageBoxResult.No == MessageBox.Show("정말 선택한 자료의 대기매출을 삭제 하시겠습니까?"
                + "\n\n※ 이미 대기송장으로 넘어간 자료는 삭제되지 않습니다."
                , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
            {
                return;
            }

            iSuccessCnt = 0;

            // Rows that already have an invoice are counted out here, so only stay rows with no
            // invoice are deleted.
            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                if (row.Row["Invoice_midx"] == System.DBNull.Value)
                {
                    iCnt++;
                }
            }

            // The array is sized by the first pass, so the second pass fills every slot exactly.
            delKeys = new string[iCnt];

            int j = 0;
            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                if (row.Row["Invoice_midx"] == System.DBNull.Value)
                {
                    // The key is read through m_dbStay.KeyField, so DeleteRow gets the key column
                    // that the stay table helper defines.
                    delKeys[j++] = row[m_dbStay.KeyField].ToString();
                }
            }

            ProgressDialog pd = new ProgressDialog();
            // The progress maximum is the number of deletable rows, not the number selected.
            pd.Show(Owner, "대기송장취소중...", iCnt);
            {
                for (int i = 0; i < delKeys.Length; i++)
                {
                    if (m_dbStay.DeleteRow(delKeys[i]))
                    {
                        iSuccessCnt++;
                        // The local row is removed only when the database delete succeeds, so rows
                        // that failed stay visible.
                        GVar.Db.DataRowDelete(m_dtTable, delKeys[i]);
                    }
                    pd.Increase();
                }
            }
            pd.Close();

            // The summary reports how many of the targets were deleted.
            FloatMsg.Show("※ 처리대상 " + iCnt.ToString() + "건 중 " + iSuccessCnt.ToString() + "건 성공", this);

            // The invoice list is reloaded for whichever row has focus after the deletions.
            if (dataGrid1.View.FocusedRowHandle > -1)
            {
                DataRowView row = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
                RefreshSheet2(row);
            }
        }

        private bool InvoiceStayDelValid()
        {
            // Deleting stay rows needs at least one selected row without an invoice; rows with
            // invoices are skipped later.
            int iloop = 0;

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 대기매출자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[대기매출삭제] 처리할 대기매출자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            iloop = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView row in dataGrid1.SelectedItems)
                {
                    DataRow nRow = row.Row;
                    if (nRow["Invoice_midx"] == DBNull.Value)
                    {
                        iloop++;
                        break;
                    }
                }
            }

            if (iloop == 0)
            {
                MessageBox.Show("[대기매출삭제]를 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        private void InvoiceDel()
        {
            int iloop = 0;

            // Clearing the errors first means the report at the end covers only this run.
            m_dtTable_Err.Clear();

            if (InvoiceDelValid() == false)
            {
                return;
            }

            // Answering No cancels. The message warns that printed invoices are not deleted and
            // that combined invoices are cancelled for the selected rows.
            if (MessageBoxResult.No == MessageBox.Show("정말 선택한 자료에 한해 대기송장을 취소하시겠습니까?"
                + "\n\n※ 이미 송장출력한 자료는 삭제가 되지 않으며,"
                + "\n\n합본처리건은 선택한 자료에 한해 일괄 취소됩니다."
                , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
            {
                return;
            }
            // iMstCnt counts distinct invoices, not selected rows.
            int iSuccessMstCnt;
            int iMstCnt = 0;
            // One invoice can be shared by several selected rows that were combined, so the set
            // keeps each invoice midx once before deleting.
            HashSet<object> hashset = new HashSet<object>();

            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView row in dataGrid1.SelectedItems)
                {
                    DataRow nRow = row.Row;

                    // Both columns must be set. RefreshSheetInvoice and the creation methods
                    // always fill them together.
                    if (nRow["Invoice_midx"] != System.DBNull.Value && nRow["Invoice_midx_total"] != System.DBNull.Value)
                    {
                        // Every invoice of a split row is deleted, not only the first one stored
                        // in Invoice_midx.
                        string[] strArray = nRow["Invoice_midx_total"].ToString().Split(',');
                        if (strArray.Length > 0)
                        {
                            iloop = 0;
                            for (; iloop < strArray.Length; iloop++)
                            {
                                // The strings from the list are added to the set, so rows whose
                                // lists are "12,11" and "12" give two deletes, for 12 and 11.
                                hashset.Add(strArray[iloop]);
                            }
                        }
                    }
                }
            }

            // The column is Int32, so each midx string converts to a number when it is assigned.
            DataTable dtInfoDel = new DataTable();
            dtInfoDel.Columns.Add("midx_set", typeof(Int32));

            foreach (var loop in hashset)
            {
                DataRow extrow = dtInfoDel.NewRow();
                extrow["midx_set"] = loop;
                dtInfoDel.Rows.Add(extrow);
            }

            iMstCnt = dtInfoDel.Rows.Count;
            iSuccessMstCnt = 0;

            ProgressDialog pd = new ProgressDialog();
            // The progress bar runs over invoices, so its maximum can differ from the number of
            // selected rows.
            pd.Show(Owner, "대기송장취소중...", iMstCnt);
            foreach (DataRow row in dtInfoDel.Rows)
            {
                if (InvoiceDel_Mst(row))
                {
                    iSuccessMstCnt++;
                }

                pd.Increase();
            }
            pd.Close();

            // InvoiceDel_Mst already accepts each row it changes; this commits any other pending
            // changes in the table.
            m_dtTable.AcceptChanges();

            // Failures open the error dialog with the summary; otherwise only the float message
            // appears.
            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + iMstCnt.ToString() + "건 중 " + iSuccessMstCnt.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + iMstCnt.ToString() + "건 중 " + iSuccessMstCnt.ToString() + "건 성공", this);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + iMstCnt.ToString() + "건 중 " + iSuccessMstCnt.ToString() + "건 성공", this);
            }

            // The invoice list for the focused row is reloaded, so deleted invoices disappear from
            // dataGrid2.
            if (dataGrid1.View.FocusedRowHandle > -1)
            {
                DataRowView rowv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
                RefreshSheet2(rowv);
            }
        }

        private bool InvoiceDelValid()
        {
            // Deleting invoices needs at least one selected row that has an invoice, the reverse
            // of InvoiceStayDelValid.
            int iloop = 0;

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 대기매출자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("[대기송장삭제] 처리할 대기매출자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            iloop = 0;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                foreach (DataRowView row in dataGrid1.SelectedItems)
                {
                    DataRow nRow = row.Row;
                    if (nRow["Invoice_midx"] != DBNull.Value)
                    {
                        iloop++;
                        break;
                    }
                }
            }

            if (iloop == 0)
            {
                MessageBox.Show("[대기송장삭제] 처리할 자료가 없습니다.", Properties.Resources.Str01055);
                return false;
            }

            return true;
        }

        private bool InvoiceDel_Mst(DataRow _nRow)
        {
            string strSQL = string.Empty;

            // The first attempt deletes only invoices that have no issued invoice number, that is,
            // where invoiceno_det_moto is empty.
            strSQL = "DELETE FROM marsa_sale_invoiceno_m WHERE midx = " + _nRow["midx_set"].ToString() + " AND invoiceno_det_moto = ''";
            // ExecuteNonQuerySilent returns the affected row count, and more than 0 means this
            // invoice master was deleted.
            if (GVar.Db.ExecuteNonQuerySilent(strSQL) > 0)
            {
                // Only rows whose first invoice matches are reset here. A split row whose first
                // invoice fails keeps its Invoice_midx, and InvoiceDel then reports the failure
                // through the error table.
                DataRow[] rows = m_dtTable.Select("Invoice_midx = " + _nRow["midx_set"].ToString());
                // Each row is accepted on its own so the cleared values are not shown as edits.
                if (rows.Length > 0)
                {
                    for (int i = 0; i < rows.Length; i++)
                    {
                        rows[i]["Invoice_yn"] = 0;
                        rows[i]["Invoice_midx"] = DBNull.Value;
                        rows[i]["Invoice_midx_total"] = DBNull.Value;
                        rows[i].AcceptChanges();
                    }
                }

                return true;
            }
            else
            {
                // The fallback deletes the invoice even when it already has a number, but only
                // when one of its source stay rows has input_type 127.
                strSQL = "DELETE m FROM marsa_sale_invoiceno_m as m";
                strSQL += " INNER JOIN marsa_sale_invoiceno_sd as sd ON sd.midx = m.midx";
                strSQL += " INNER JOIN marsa_sale_stay as mss ON mss.midx = sd.smidx";
                // midx_set comes from the Int32 column, so the value is a number.
                strSQL += $" WHERE m.midx = {_nRow["midx_set"]}";
                strSQL += " AND mss.input_type = 127";

                if (GVar.Db.ExecuteNonQuerySilent(strSQL) > 0)
                {
                    DataRow[] rows = m_dtTable.Select("Invoice_midx = " + _nRow["midx_set"].ToString());
                    if (rows.Length > 0)
                    {
                        for (int i = 0; i < rows.Length; i++)
                        {
                            rows[i]["Invoice_yn"] = 0;
                            rows[i]["Invoice_midx"] = DBNull.Value;
                            rows[i]["Invoice_midx_total"] = DBNull.Value;
                            rows[i].AcceptChanges();
                        }
                    }

                    return true;
                }

                // The stored midx is the invoice midx, not the stay midx; SetErrDataTable_Add is
                // the one that records the stay midx.
                SetErrDataTable(_nRow, "해당건은 송장번호가 이미 출력되었거나, 삭제 할 수 없는 자료입니다.\n송장번호를 삭제 후 다시 시도하여 주십시오.");
            }

            return false;
        }

        /// <summary>
        /// The message is shown in the error dialog against the invoice midx held in midx_set.
        /// </summary>
        private void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            DataRow nNewRow = m_dtTable_Err.NewRow();

            nNewRow["midx"] = _nRow["midx_set"].ToString();
            nNewRow["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(nNewRow);
        }

        /// <summary>
        /// Used by the creation paths, so each error message is tied to the stay row being
        /// processed.
        /// </summary>
        private void SetErrDataTable_Add(DataRow _nRow, string _sMsg)
        {
            DataRow nNewRow = m_dtTable_Err.NewRow();

            nNewRow["midx"] = _nRow["midx"].ToString();
            nNewRow["msg"] = _sMsg;

            m_dtTable_Err.Rows.Add(nNewRow);
        }

        private void ShowErrDataTable(string _sMsg)
        {
            // 8 selects the pending-invoice mode of the error dialog, as the inline note says.
            SLinkerErrDialog dlg = new SLinkerErrDialog(8); // 8:대기송장전용
            // The dialog gets this screen's error table itself, together with the summary message.
            dlg.m_dtTable = m_dtTable_Err;
            dlg.m_TotalMsg = _sMsg;

            dlg.Owner = this.Owner;
            dlg.ShowDialog();
        }

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            // Does the same as btnDeilCal_Click: an INPUT permission check and then individual
            // invoice creation.
            if (GVar.Auth.CheckAuth(this.GetType().Name,
                AuthorityType.INPUT, false, true, true) == false)
            {
                return;
            }

            InvoiceDeilCalAuto();
        }

        /// <summary>
        /// Creates invoices for the selected rows that have no invoice yet. With _splitQnt 1 this
        /// makes one invoice per order; with a larger value each order is split into that many
        /// invoices. Failures are gathered in m_dtTable_Err and shown together at the end.
        /// </summary>
        private void InvoiceDeilCalAuto(int _splitQnt = 1)
        {
            int iSuccessMstCnt;
            int iMstCnt = 0;

            // Errors from the previous action are cleared before validation, so the report holds
            // only this run.
            m_dtTable_Err.Clear();

            if (InvoiceDeilCalValid(_splitQnt) == false)
            {
                return;
            }

            // Answering No cancels. The message says already converted rows and rows without a
            // mapped customer or product are left out.
            if (MessageBoxResult.No == MessageBox.Show("정말 선택한 자료를 대기송장으로 일괄 처리하시겠습니까?"
                + "\n\n※ 이미 대기송장으로 넘어간 자료 또는"
                + "\n   매핑된 거래처/상품이 없는경우에는 제외됩니다."
                , Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
            {
                return;
            }

            iSuccessMstCnt = 0;
            // The wait cursor covers the whole batch, including any mapping dialogs raised for
            // unmapped sites or products.
            this.Cursor = Cursors.Wait;
            if (dataGrid1.SelectedItems.Count > 0)
            {
                string strProgressMsg = string.Empty;
                if (_splitQnt == 1)
                {
                    strProgressMsg = "일괄개별처리중...";
                }
                else
                {
                    strProgressMsg = "일괄분할처리중...";
                }

                ProgressDialog pd = new ProgressDialog();
                // The progress maximum is the full selection count, since every selected row moves
                // the bar on.
                pd.Show(Owner, strProgressMsg, dataGrid1.SelectedItems.Count);
                foreach (DataRowView row in dataGrid1.SelectedItems)
                {
                    DataRow nRow = row.Row;
                    // Rows that already have an invoice are skipped; the validator has checked
                    // that at least one row qualifies.
                    if (nRow["Invoice_midx"] == System.DBNull.Value)
                    {
                        if (InvoiceDeilCalAuto_Mast(nRow, _splitQnt))
                        {
                            iSuccessMstCnt++;
                        }

                        // Only rows that had no invoice are counted as processing targets, while
                        // the progress bar moves on for every selected row.
                        iMstCnt++;
                    }

                    pd.Increase();
                }
                pd.Close();
            }
            this.Cursor = Cursors.Arrow;

            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + iMstCnt.ToString() + "건 중 " + iSuccessMstCnt.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + iMstCnt.ToString() + "건 중 " + iSuccessMstCnt.ToString() + "건 성공", this);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + iMstCnt.ToString() + "건 중 " + iSuccessMstCnt.ToString() + "건 성공", this);
            }

            // The invoice list is reloaded so the focused row shows any invoices just created.
            if (dataGrid1.View.FocusedRowHandle > -1)
            {
                DataRowView rowv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
                RefreshSheet2(rowv);
            }
        }

        /// <summary>
        /// Creates _splitQnt invoice masters for one stay row. Each master gets the mapped product
        /// lines plus any extra products chosen by weight. The row is marked as having an invoice
        /// only after every master has been written.
        /// </summary>
        private bool InvoiceDeilCalAuto_Mast(DataRow _nRow, int _splitQnt = 1)
        {
            DataRow dbCustRow = null;
            DataRow dbProdRow = null;
            DataTable dbProdChildTable = null;
            int seq = 0;
            int iMidx = -1;
            
            // 거래처 매핑검색
            dbCustRow = SearchPlayAutoCustSync(_nRow["mk_sitecode"].ToString(), _nRow["mk_site_id"].ToString());
            if (dbCustRow == null)
            {
                // 이카운트 거래처 매핑검색
                dbCustRow = SearchSyncCcode(_nRow["mk_site"].ToString());
            }

            if (dbCustRow == null)
            {
                // 입력
                dbCustRow = InsertSyncCust(_nRow["mk_site"].ToString());
            }

            if (dbCustRow == null)
            {
                // 에러메세지
                SetErrDataTable_Add(_nRow, "매핑된 거래처가 없습니다.");
                return false;
            }

            // 거래처의 ocode 로 상품매핑
            dbProdRow = SearchSyncPcode(_nRow, dbCustRow);
            if (dbProdRow == null)
            {
                SetErrDataTable_Add(_nRow, "매핑된 상품이 없습니다.");
                return false;
            }

            // 거래처의 ocode 로 상품아이템별 정보 구하기
            // 1. 단일상품의 경우 상품 1개, 2. 묶음상품의 경우 아이템들
            if ((int)dbProdRow["marsa_prod_part"] == 0)
            {
                // The single product row is copied into a one-row table with the same columns, so
                // the loops below treat single products and bundles alike.
                dbProdChildTable = dbProdRow.Table.Clone();

                DataRow nNewRow = dbProdChildTable.NewRow();
                nNewRow.ItemArray = dbProdRow.ItemArray;
                dbProdChildTable.Rows.Add(nNewRow);
            }
            else
            {
                // A bundle product gives its own row (rowtype 1) followed by its component rows
                // (rowtype 2), each component with its quantity per bundle.
                dbProdChildTable = SearchSyncPcode_Add_Part(dbProdRow, dbCustRow).Copy();
            }

            if (dbProdChildTable == null)
            {
                SetErrDataTable_Add(_nRow, "매핑된 상품이 없습니다.");
                return false;
            }
            if (dbProdChildTable.Rows.Count == 0)
            {
                SetErrDataTable_Add(_nRow, "매핑된 상품이 없습니다.");
                return false;
            }

            // 합포장 제품 검색
            double totalProdWt = GetTotalProdWt(_nRow, dbProdChildTable, _splitQnt);
            // The extra products come from the customer's weight rules whose range contains the
            // total weight.
            DataTable dtProdWtAddProdList = GetProdWtAddProdList(GMod.ConvertToInt(dbCustRow["ccode"]), GMod.ConvertToInt(dbCustRow["ocode"]), totalProdWt);
            string strMidx = string.Empty;
            string strMidxTotal = string.Empty;

            for (int splitQntN = 0; splitQntN < _splitQnt; splitQntN++)
            {
                DataRow dbSaleMstRow = null;
                // Fresh table objects and a new row are made for each split, so each master is
                // inserted as its own row.
                MarsaSaleInvoicenoMstTable dbSaleMstTable = new MarsaSaleInvoicenoMstTable(GVar.Db);
                DataTable dtTable_Mst = GVar.Db.GetEmptyDataTable(dbSaleMstTable.TableName);
                dbSaleMstRow = dbSaleMstTable.GetNewRow(dtTable_Mst);
                iMidx = ExportToSaleMaster(dbSaleMstTable, dbSaleMstRow, _nRow, dbCustRow);
                if (iMidx == -1)
                {
                    // Invoices already created for earlier splits are not removed when a later one
                    // fails, and the row is not marked as having an invoice.
                    return false;
                }

                if (splitQntN == 0)
                {
                    strMidx = iMidx.ToString();
                    strMidxTotal = strMidx;
                }
                else
                {
                    strMidxTotal += string.Format(",{0}", iMidx);
                }

                DataRow nSaleDetailRow = null;
                MarsaSaleInvoicenoDetTable dbSaleDetailTable = new MarsaSaleInvoicenoDetTable(GVar.Db);

                DataTable dtTable_Det = GVar.Db.GetEmptyDataTable(dbSaleDetailTable.TableName);
                nSaleDetailRow = dbSaleDetailTable.GetNewRow(dtTable_Det);

                // seq restarts at 1 for each master. The product lines come first and the extra
                // products continue the numbering.
                seq = 0;
                for (int k = 0; k < dbProdChildTable.Rows.Count; ++k)
                {
                    seq++;
                    // For a bundle, both the bundle row and each component row become detail
                    // lines, with the split count passed through for their quantities.
                    if (ExportToSaleDetail(seq, iMidx, dbSaleMstRow, dbSaleDetailTable, nSaleDetailRow, _nRow, dbProdChildTable.Rows[k], dbCustRow, _splitQnt) == false)
                    {
                        // Only the current master is deleted on failure; masters from earlier
                        // splits remain in the database.
                        dbSaleMstTable.DeleteRow(iMidx.ToString(), true);
                        return false;
                    }
                }

                for (int k = 0; k < dtProdWtAddProdList.Rows.Count; ++k)
                {
                    seq++;
                    // Weight-based extra products use a split of 1 and the standard flag, so their
                    // quantity comes from the weight rule with an amount of 0.
                    if (ExportToSaleDetail(seq, iMidx, dbSaleMstRow, dbSaleDetailTable, nSaleDetailRow, _nRow, dtProdWtAddProdList.Rows[k], dbCustRow, 1, true) == false)
                    {
                        dbSaleMstTable.DeleteRow(iMidx.ToString(), true);
                        return false;
                    }
                }
            }

            _nRow["Invoice_yn"] = 1;
            // Invoice_midx keeps the first master, and Invoice_midx_total keeps every master, in
            // creation order.
            _nRow["Invoice_midx"] = strMidx;
            _nRow["Invoice_midx_total"] = strMidxTotal;
            // AcceptChanges keeps the updated invoice columns from showing as edits in the grid.
            _nRow.AcceptChanges();

            return true;
        }

        /// <summary>
        /// Finds the customer mapped to a sales-site name in marsa_cust_sync. When the name matches
        /// more than one row, the first row returned is used, and null is returned when there is
        /// none.
        /// </summary>
        private DataRow SearchSyncCcode(string _sCname)
        {
            string strSQL = string.Empty;
            DataRow dbCustRow = null;
            DataTable dtSearchResult = null;

            // The columns and aliases match SearchPlayAutoCustSync, including sale_price_no as
            // price_no, so callers read the same names from either source.
            strSQL = "SELECT a.ccode, a.custname, b.ocode, b.comp_name, b.code1, b.vattype, b.sale_price_no as price_no, b.buy_dcrate, b.sale_dcrate FROM marsa_cust_sync AS a";
            strSQL += " INNER JOIN customers AS b ON a.ccode = b.code";
            strSQL += " WHERE";
            // An exact match on the escaped site name.
            strSQL += " a.custname = '" + EscapeSqlValue(_sCname) + "'";

            dtSearchResult = GVar.Db.GetDataTable(strSQL, true);
            if (dtSearchResult == null)
            {
                return dbCustRow;
            }

            if (dtSearchResult.Rows.Count > 0)
            {
                dbCustRow = dtSearchResult.Rows[0];
            }

            return dbCustRow;
        }

        private DataRow SearchSyncPcode(DataRow _nRow, DataRow _nCustRow)
        {
            DataRow dbProdRow = null;
            string strSQL = string.Empty;
            string strpcode = string.Empty;

            // MAX together with IFNULL always returns a single value, which is "" when no mapping
            // exists; that empty value is what triggers the manual product search.
            strSQL = "SELECT IFNULL(MAX(a.pcode),'') AS pcode FROM marsa_prod_stay_sync AS a";
            strSQL += " INNER JOIN product_m AS p ON a.pcode = p.code";
            strSQL += " WHERE";
            strSQL += " a.prodname = '" + EscapeSqlValue(_nRow["mk_pname"].ToString()) + "'";
            strSQL += " AND a.opname = '" + EscapeSqlValue(_nRow["mk_opname"].ToString()) + "'";
            strSQL += " AND p.hidden = 0";

            // ExecuteScalar's result is compared as a string; "" sends the lookup to the manual
            // product search.
            strpcode = GVar.Db.ExecuteScalar(strSQL);

            if (strpcode == "")
            {
                // 상품검색
                strpcode = SearchSyncProd(_nRow);
            }

            if (strpcode != "")
            {
                strSQL = "SELECT";
                // rowtype 1 and qty 1 give this single row the same columns as the bundle row from
                // SearchSyncPcode_Add_Part, so ExportToSaleDetail and GetTotalProdWt can handle
                // either.
                strSQL += " 1 AS rowtype,";
                strSQL += " p.code AS pcode,";
                strSQL += " p.name AS pname, p.norm AS pnorm,";
                strSQL += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty,";
                strSQL += " p.bowlpackqty, p.unit, d.buyprice, d.saleprice, d.baseprice, p.tax_yn, p.marsa_prod_part, 1 AS qty";
                strSQL += " , p.prod_wt";
                strSQL += " FROM product_m AS p";
                // The inner join on product_d for the customer's office means a product with no
                // price row for that office gives null, which is reported as an unmapped product.
                strSQL += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + _nCustRow["ocode"].ToString();
                strSQL += " WHERE";
                // strpcode is a product code from the mapping or the finder and goes into the SQL
                // unquoted.
                strSQL += " p.code = " + strpcode;

                dbProdRow = GVar.Db.GetDataRow(strSQL);
            }

            return dbProdRow;
        }

        /// <summary>
        /// Asks the user to pick a product for an unmapped product name and option, and saves the
        /// choice so the next lookup finds it without asking. Returns "" if the user cancels.
        /// </summary>
        private string SearchSyncProd(DataRow _nRow)
        {
            string strpcodeResult = string.Empty;
            DataRow dbProdRow = null;
            string strmk_pname = _nRow["mk_pname"].ToString();
            string strmk_opname = _nRow["mk_opname"].ToString();
            string strProdDisplayName = string.Empty;
            // The option text is added to the displayed name only when it is non-empty and differs
            // from the product name.
            if (strmk_pname == strmk_opname)
            {
                strProdDisplayName = strmk_pname;
            }
            else if (strmk_opname == "")
            {
                strProdDisplayName = strmk_pname;
            }
            else
            {
                strProdDisplayName = strmk_pname + " " + strmk_opname;
            }

            // The product name is shown before the finder opens, so the user knows which order is
            // being mapped.
            MsgBox.ShowInformation("매핑할 상품명:" + strProdDisplayName);

            // The PC setting chooses between the full and the simple product finder; the value
            // must read "True" or "False" for bool.Parse.
            bool bXPFS200 = bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"));
            if (bXPFS200 == false)
            {
                ProductFindWindow.Params prodparams = new ProductFindWindow.Params("");
                // Only a single existing product can be chosen; adding a new product from the
                // finder is turned off.
                prodparams.IsAllowMultiSelect = false;
                prodparams.IsAllowProdAddNew = false;
                prodparams.MarsaProdTitle = "매핑할 상품명:" + strProdDisplayName;
                prodparams.Ocode = GVar.LoginUser.OfficeCode; // 약식에서 선택안함
                dbProdRow = ProductTable.ShowFindWindow(new ProductTable.DataFind(), prodparams, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params prodparams = new ProductInformalFindWindow.Params("");
                prodparams.IsAllowMultiSelect = false;
                prodparams.IsAllowProdAddNew = false;
                prodparams.BramezaProdTitle = "매핑할 상품명:" + strProdDisplayName;
                prodparams.Ocode = GVar.LoginUser.OfficeCode; // 약식에서 선택안함
                dbProdRow = ProductTable.ShowFindWindow(new ProductTable.DataFind(), prodparams, Window.GetWindow(this));
            }

            if (dbProdRow != null)
            {
                strpcodeResult = dbProdRow["code"].ToString();
            }

            if (strpcodeResult != "")
            {
                // The result of the insert is not checked, so this row still gets the chosen code
                // even if saving the mapping failed.
                InsertImProdMapping(int.Parse(strpcodeResult), strmk_pname, strmk_opname);
            }

            return strpcodeResult;
        }

        private bool InsertImProdMapping(int _iPcode, string _sMk_pname, string _sMk_opname)
        {
            string strSQL = string.Empty;
            // now() is passed unquoted, so the database fills data_created; the user code is
            // quoted in both creator columns.
            strSQL = "INSERT INTO `marsa_prod_stay_sync` (`pcode`, `prodname`, `opname`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            strSQL += string.Format("{0}, '{1}', '{2}', {3}, '{4}', '{5}')",
                _iPcode,
                EscapeSqlValue(_sMk_pname),
                EscapeSqlValue(_sMk_opname),
                "now()",
                GVar.LoginUser.UserCode,
                GVar.LoginUser.UserCode);
            // Returns true when the insert affected at least one row.
            if (GVar.Db.ExecuteNonQuerySilent(strSQL) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The rowtype 1 row is the bundle itself, and the rowtype 2 rows are its components. ORDER
        /// BY 1,2 keeps the bundle row first.
        /// </summary>
        private DataTable SearchSyncPcode_Add_Part(DataRow _nRow, DataRow _nCustRow)
        {
            string strSQL = string.Empty;
            strSQL = "SELECT";
            strSQL += " 1 AS rowtype,";
            strSQL += " p.code AS pcode,";
            strSQL += " p.name AS pname, p.norm AS pnorm,";
            strSQL += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty,";
            strSQL += " p.bowlpackqty, p.unit, d.buyprice, d.saleprice, d.baseprice, p.tax_yn, p.marsa_prod_part, 1 AS qty";
            strSQL += ", p.prod_wt";
            strSQL += " FROM";
            strSQL += " product_m AS p";
            // The bundle row's price also comes from product_d for the customer's office.
            strSQL += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + _nCustRow["ocode"].ToString();
            strSQL += " WHERE";
            // _nRow here is the bundle product row, so its pcode column holds the bundle's own
            // code.
            strSQL += " p.code = " + _nRow["pcode"].ToString();
            strSQL += " UNION ALL";
            strSQL += " SELECT";
            strSQL += " 2 AS rowtype,";
            strSQL += " p.code AS pcode,";
            strSQL += " p.name AS pname, p.norm AS pnorm,";
            strSQL += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty,";
            // b.qty is the quantity of that component in one bundle, used as a multiplier in
            // ExportToSaleDetail and GetTotalProdWt.
            strSQL += " p.bowlpackqty, p.unit, d.buyprice, d.saleprice, d.baseprice, p.tax_yn, p.marsa_prod_part, b.qty";
            strSQL += ", p.prod_wt";
            strSQL += " FROM";
            strSQL += " product_m AS p";
            strSQL += " INNER JOIN";
            strSQL += " (";
            strSQL += " SELECT a.pcode, a.qty FROM marsa_prod_part_d AS a";
            strSQL += " WHERE";
            // The bundle's marsa_prod_part value selects its component list in marsa_prod_part_d.
            strSQL += " a.code = " + _nRow["marsa_prod_part"].ToString();
            strSQL += " ORDER BY a.pcode, a.qty";
            strSQL += " ) AS b ON p.code = b.pcode";
            // Components with no product_d row for the customer's office are left out by this
            // inner join.
            strSQL += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + _nCustRow["ocode"].ToString();
            strSQL += " ORDER BY 1,2";

            return GVar.Db.GetDataTable(strSQL, true);
        }

        /// <summary>
        /// Fills a new invoice master from the stay row's consignee fields and the mapped customer,
        /// then inserts it. It returns the new midx, or -1 after a validation or insert failure.
        /// </summary>
        private int ExportToSaleMaster(MarsaSaleInvoicenoMstTable _dbMst, DataRow _dtRowMst, DataRow _nRow, DataRow _nCustRow)
        {
            // The deal date is always today's date, whatever the order's deal date is.
            _dtRowMst["dealdate"] = System.DateTime.Today;
            _dtRowMst["ccode"] = _nCustRow["ccode"].ToString();
            _dtRowMst["ocode"] = _nCustRow["ocode"].ToString();

            // Consignee name, address parts, phone numbers and delivery message are copied from
            // the stay row as they are.
            _dtRowMst["consignee_name"] = _nRow["mk_receivname"];
            _dtRowMst["consignee_zipcode"] = _nRow["mk_delzip"];
            _dtRowMst["consignee_addr_m"] = _nRow["mk_deladdr_m"];
            _dtRowMst["consignee_addr_d"] = _nRow["mk_deladdr_d"];
            _dtRowMst["consignee_telno"] = _nRow["mk_receivtelno"];
            _dtRowMst["consignee_hpno"] = _nRow["mk_receivhpno"];
            _dtRowMst["transport_msg"] = _nRow["mk_delmsg"];

            _dtRowMst["shipcharge"] = 0;
            // An empty invoiceno_det_moto marks an invoice with no issued number, which is what
            // InvoiceDel_Mst's first delete and RefreshSheet_InvoiceNumber test for.
            _dtRowMst["invoiceno_det_moto"] = "";
            _dtRowMst["invoiceno_frt_dv_cd"] = 3;
            _dtRowMst["invoiceno_box_type_cd"] = 1;

            _dtRowMst["invoiceprinter"] = string.Empty;
            _dtRowMst["shipprinter"] = string.Empty;
            // Print dates, the cancel date and the sale link start empty on a new master.
            _dtRowMst["invoiceprinter_date"] = DBNull.Value;
            _dtRowMst["shipprinter_date"] = DBNull.Value;
            _dtRowMst["invoice_cancel_date"] = DBNull.Value;
            _dtRowMst["inspection_type"] = 0;
            _dtRowMst["delprint_yn"] = 0;
            _dtRowMst["delprint_bundle"] = 0;
            _dtRowMst["delprint_order"] = 0;
            _dtRowMst["p_clsfcd"] = "";
            _dtRowMst["midx_sale"] = DBNull.Value;

            _dtRowMst["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowMst["data_updater"] = GVar.LoginUser.UserCode;

            // A validation failure is recorded against the stay row with the table's own message,
            // or a general resource message when that is empty.
            if (_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst) == false)
            {
                if (_dbMst.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable_Add(_nRow, _dbMst.LastInvalidErrMessage);
                }
                else
                {
                    SetErrDataTable_Add(_nRow, Properties.Resources.Str03985);
                }

                return -1;
            }

            if (_dbMst.InsertRow(_dtRowMst, _nRow, true) == false)
            {
                return -1;
            }

            // The midx is read back from the row after InsertRow, which fills in the generated
            // key.
            return (int)_dtRowMst["midx"];
        }

        /// <summary>
        /// Writes one detail line. Quantity and amount depend on the row type. Standard
        /// (weight-based) lines take qty divided by the split count, with an amount of 0. Rowtype 1
        /// takes the order's qty and total, or the explicit _qty and _total, divided by the split
        /// count. Components take order qty divided by the split count, times the quantity per
        /// bundle, priced at the customer's price.
        /// </summary>
        private bool ExportToSaleDetail(int _iSeq, int _iMidx, DataRow _dtRowMst, MarsaSaleInvoicenoDetTable _dbDet, DataRow _dtRowDet, DataRow _nRow, DataRow _nProdRow, DataRow _nCustRow, int _splitQnt = 1, bool _bIsProdStandard = false, double _qty = 0.0d, double _total = 0.0d)
        {
            double ddbQty = 0.0d;
            double ddbMoneySum = 0.0d;
            // The casts need int values in packqty and bowlpackqty, as product_m supplies through
            // the product queries.
            int packqty = (int)_nProdRow["packqty"];
            int bowlpackqty = (int)_nProdRow["bowlpackqty"];
            double boxQty = 0.0d;
            double bowlQty = 0.0d;
            double pceQty = 0.0d;
            double unitPrice = 0.0d;
            double unitAmt = 0.0d;
            double unitVat = 0.0d;
            double unitBoxPrice = 0.0d;

            if (_bIsProdStandard) // 합포장 판단 하드코딩
            {
                // The extra products are called with a split count of 1, so each one gets its full
                // rule quantity from d.qty.
                ddbQty = GMod.ConvertToDouble(_nProdRow["qty"]) / _splitQnt;
                ddbMoneySum = 0;
            }
            else if (_nProdRow["rowtype"].ToString() == "1")
            {
                // A nonzero _qty comes only from the pack-quantity split, which passes each
                // invoice's quantity and amount.
                if (_qty != 0.0d)
                {
                    ddbQty = _qty / _splitQnt;
                    // For example, a total of 10000 split 3 ways rounds each share to 3333.33 with
                    // 2 decimal places, so the split amounts can differ from the order total by a
                    // rounding remainder.
                    ddbMoneySum = System.Math.Round(_total / _splitQnt, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // The casts need mk_qnt and mk_total to be double columns in the stay row.
                    ddbQty = (double)_nRow["mk_qnt"] / _splitQnt;
                    ddbMoneySum = System.Math.Round((double)_nRow["mk_total"] / _splitQnt, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
            }
            else
            {
                // For example, order qty 4 split 2 ways, with 3 units per bundle, gives 6 units of
                // this component on each invoice.
                ddbQty = (double)_nRow["mk_qnt"] / _splitQnt * double.Parse(_nProdRow["qty"].ToString());
                double[] _prices;
                _prices = ProductTable.GetAllPrices(GVar.Db, int.Parse(_nProdRow["pcode"].ToString()), int.Parse(_nCustRow["ocode"].ToString()));
                double dPrice = 0;
                // The component price is the customer price for the invoice's deal date and the
                // customer's price list number, starting from the product's three base prices.
                dPrice = FnPrice.GetCustPrice(GVar.Db, int.Parse(_nProdRow["pcode"].ToString()), int.Parse(_nCustRow["ccode"].ToString()), BizMode.SALE, int.Parse(_nCustRow["ocode"].ToString()), Convert.ToDateTime(_dtRowMst["dealdate"]), (int)_nCustRow["price_no"], _prices[0], _prices[1], _prices[2], false, false, false);

                ddbMoneySum = ddbQty * dPrice;
            }

            // This breaks the quantity into boxes, bowls and single pieces using the product's
            // pack counts.
            GMod.CalculateQtyToBox(ddbQty, packqty, bowlpackqty, out boxQty, out bowlQty, out pceQty);

            // The tax type comes from the product and the VAT calculation type from the customer.
            // Together they split the line total into unit price, supply amount and VAT.
            TaxType iTaxType = (TaxType)System.Convert.ToSByte(_nProdRow["tax_yn"]);
            TaxCalculateType iTaxCalType = (TaxCalculateType)System.Convert.ToInt32(_nCustRow["vattype"]);
            double curTotAmt = ddbMoneySum;
            // Because extra products have an amount of 0, their unit price, supply amount and VAT
            // come out of this from a zero total.
            FnPrice.GetPriceAmtVatByTotal(curTotAmt, ddbQty, iTaxType, iTaxCalType, out unitPrice, out unitAmt, out unitVat);

            if (GVar.ConfigDB.AddonBoxPrice == true)
            {
                if (packqty > 0)
                {
                    // For example, a unit price of 1000 with 12 per box gives a box price of
                    // 12000, rounded to the amount decimals.
                    unitBoxPrice = System.Math.Round(unitPrice * packqty, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);
                }
                else
                {
                    // With no pack quantity, the box price equals the unit price.
                    unitBoxPrice = unitPrice;
                }
            }

            _dtRowDet["midx"] = _iMidx;
            // seq orders the lines within one master, as RefreshSheet_Det sorts by it.
            _dtRowDet["seq"] = _iSeq;
            _dtRowDet["pcode"] = _nProdRow["pcode"];
            _dtRowDet["pname"] = _nProdRow["pname"];
            _dtRowDet["pnorm"] = _nProdRow["pnorm"];
            _dtRowDet["qty"] = ddbQty;
            _dtRowDet["price"] = unitPrice;
            if (GVar.ConfigDB.AddonBoxPrice == true)
            {
                _dtRowDet["box_price"] = unitBoxPrice;
            }
            _dtRowDet["sup_amt"] = unitAmt;
            _dtRowDet["vat"] = unitVat;
            _dtRowDet["dc"] = 0;
            _dtRowDet["tot_amt"] = ddbMoneySum;
            _dtRowDet["tax_type"] = _nProdRow["tax_yn"];
            // The warehouse comes from the logged-in user's storehouse code.
            _dtRowDet["scode"] = GVar.LoginUser.StoreHouseCode;
            _dtRowDet["box_qty"] = boxQty;
            _dtRowDet["pce_qty"] = pceQty;
            _dtRowDet["bowl_qty"] = bowlQty;
            // Every line is written with the same price type label, "기본단가".
            _dtRowDet["pricetype"] = "기본단가";
            _dtRowDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowDet["data_updater"] = GVar.LoginUser.UserCode;

            // A validation failure is recorded against the stay row, and the caller then deletes
            // the master it just created.
            if (_dbDet.IsValidInput(SaveMode.ADDNEW, _dtRowDet) == false)
            {
                if (_dbDet.LastInvalidErrMessage != string.Empty)
                {
                    SetErrDataTable_Add(_nRow, _dbDet.LastInvalidErrMessage);
                }
                else
                {
                    SetErrDataTable_Add(_nRow, Properties.Resources.Str03985);
                }

                return false;
            }

            // The detail row is inserted with its master row.
            if (_dbDet.InsertRow(_dtRowDet, _dtRowMst, true) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks the user to pick a customer for a sales site and saves the mapping. The result
        /// comes from re-reading the mapping, so a failed insert or a cancelled pick returns null.
        /// </summary>
        private DataRow InsertSyncCust(string _sMk_site)
        {
            int ccode = -1;
            DataRow dbCustRow = null;

            MsgBox.ShowInformation("매핑할 판매사이트 :" + _sMk_site);

            CustomersFindWindow.Params custparams = new CustomersFindWindow.Params("");
            // Only one existing customer can be chosen; adding a new customer from the finder is
            // turned off.
            custparams.IsAllowMultiSelect = false;
            custparams.IsAllowAddNew = false;
            custparams.Ocode = GVar.LoginUser.OfficeCode; 
            custparams.BizMode = BizMode.SALE;
            dbCustRow = CustomersTable.ShowFindWindow(new CustomersTable.DataFind(), custparams, Window.GetWindow(this));

            if (dbCustRow != null)
            {
                ccode = int.Parse(dbCustRow["code"].ToString());
            }

            if (ccode != -1)
            {
                // The mapping ties the chosen customer code to the site name exactly as it appears
                // on the order.
                InsertImCustMapping(ccode, _sMk_site);
            }

            // Reading back through SearchSyncCcode returns the customer with the joined columns
            // that the invoice code needs.
            return SearchSyncCcode(_sMk_site);
        }

        private void InsertImCustMapping(int _iCcode, string _sMk_site)
        {
            string strSQL = string.Empty;
            strSQL = "INSERT INTO `marsa_cust_sync` (`ccode`, `custname`, `data_created`, `data_creator`, `data_updater`) VALUES (";
            strSQL += string.Format("{0}, '{1}', {2}, '{3}', '{4}')",
                _iCcode,
                EscapeSqlValue(_sMk_site),
                "now()",
                GVar.LoginUser.UserCode,
                GVar.LoginUser.UserCode);

            // The result is not checked here; InsertSyncCust's read-back shows whether the mapping
            // now exists.
            GVar.Db.ExecuteNonQuerySilent(strSQL);
        }

        private DataRow SearchPlayAutoCustSync(string _mk_sitecode, string _mk_site_id)
        {
            string strSQL = string.Empty;
            DataRow dbCustRow = null;
            DataTable dtSearchResult = null;

            // The custname column comes from the site name in playauto_code rather than from the
            // mapping table.
            strSQL = "SELECT a.ccode, pc.name AS custname, b.ocode, b.comp_name, b.code1, b.vattype, b.sale_price_no as price_no, b.buy_dcrate, b.sale_dcrate";
            strSQL += " FROM playauto20_custmap AS a";
            strSQL += " INNER JOIN playauto_code as pc ON a.site_code = pc.code AND cate_code = 1"; // 판매처 쇼핑몰#
            strSQL += " INNER JOIN customers AS b ON a.ccode = b.code";
            strSQL += " WHERE";
            // Both the site code and the site id must match; the first matching row is used.
            strSQL += " a.site_code = '" + EscapeSqlValue(_mk_sitecode) + "' AND a.site_id = '" + EscapeSqlValue(_mk_site_id) + "'";

            dtSearchResult = GVar.Db.GetDataTable(strSQL, true);
            if (dtSearchResult == null)
            {
                return dbCustRow;
            }

            if (dtSearchResult.Rows.Count > 0)
            {
                dbCustRow = dtSearchResult.Rows[0];
            }

            return dbCustRow;
        }

        private void btnSplitDeilCal_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name,
                AuthorityType.INPUT, false, true, true) == false)
            {
                return;
            }

            // A non-numeric or empty entry converts to 0 here, and InvoiceDeilCalValid then
            // rejects it.
            int splitQnt = GMod.ConvertToInt(nbSplitQnt.Text);
            InvoiceDeilCalAuto(splitQnt);
        }

        private void RefreshSheet_InvoiceNumber(string _sWHR)
        {
            string strSQL = string.Empty;
            DataTable dtSearchResult = null;
            strSQL = "SELECT";
            // GROUP_CONCAT joins a stay row's issued numbers with commas, for example "A1,A2" for
            // a row split over two numbered invoices.
            strSQL += " mss.midx, GROUP_CONCAT(m.invoiceno_det_moto) AS invoice_numbers";
            strSQL += " FROM marsa_sale_invoiceno_m AS m";
            strSQL += " INNER JOIN marsa_sale_invoiceno_sd AS sd ON m.midx = sd.midx";
            strSQL += " INNER JOIN (";
            strSQL += " SELECT s.midx FROM marsa_sale_stay AS s";
            // The same where fragment from RefreshSheet keeps this lookup on the stay rows of the
            // current query.
            if (_sWHR != string.Empty)
            {
                strSQL += " WHERE" + _sWHR.Substring(4, _sWHR.Length - 4);
            }
            strSQL += " GROUP BY s.midx";
            strSQL += " ) AS mss ON sd.smidx = mss.midx";
            // Only invoices that already have an issued number are listed; the numbers are joined
            // with commas for each stay row.
            strSQL += " WHERE m.invoiceno_det_moto <> ''";
            strSQL += " GROUP BY mss.midx";
            dtSearchResult = GVar.Db.GetDataTable(strSQL, true);

            if (dtSearchResult == null)
                return;

            foreach (DataRow row in dtSearchResult.Rows)
            {
                // Rows.Find needs the midx primary key; stay rows with no numbered invoice keep
                // DBNull in invoice_numbers.
                DataRow pRow = m_dtTable.Rows.Find(row["midx"]);
                if (pRow != null)
                {
                    pRow["invoice_numbers"] = row["invoice_numbers"];
                }
            }

            // AcceptChanges keeps the filled-in numbers from showing as edits.
            m_dtTable.AcceptChanges();

            dtSearchResult.Dispose();
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the stay grid only.
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the setting is stored; the new date type applies on the next query, unlike
            // cmbInvoiceYn, which queries at once.
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("대기송장생성관리_날짜검색Type", cmbDateType.SelectedIndex.ToString());
        }

        private void chkOnlyExcelData_Click(object sender, RoutedEventArgs e)
        {
            // The nullable IsChecked gives "True" or "False" here, which Window_Loaded parses
            // back.
            m_cfgForm.SetValue("대기송장생성관리_엑셀가져오기_자료만", chkOnlyExcelData.IsChecked.ToString());
        }

        /// <summary>
        /// Returns the extra product lines for every weight rule of the customer whose min_wt and
        /// max_wt range contains the total weight, inclusive at both ends. A total of 10 matches a
        /// rule from 5 to 15 and also one from 10 to 20.
        /// </summary>
        private DataTable GetProdWtAddProdList(int _ccode, int _ocode, double _totalProdWt)
        {
            string strSQL = string.Empty;
            strSQL = "SELECT";
            strSQL += " 1 AS rowtype,";
            strSQL += " p.code AS pcode,";
            strSQL += " p.name AS pname, p.norm AS pnorm,";
            strSQL += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.packqty,";
            // d.qty is the rule's quantity for that product, and prices come from product_d for
            // the customer's office.
            strSQL += " p.bowlpackqty, p.unit, pd.buyprice, pd.saleprice, pd.baseprice, p.tax_yn, p.marsa_prod_part, d.qty";
            strSQL += " , p.prod_wt";
            strSQL += " FROM marsa_sale_invoice_prod_wt_add_prod_m AS m";
            strSQL += " INNER JOIN marsa_sale_invoice_prod_wt_add_prod_d AS d ON m.midx = d.midx";
            strSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
            strSQL += " INNER JOIN product_d AS pd ON p.code = pd.pcode";
            strSQL += $" WHERE m.ccode = {_ccode}";
            strSQL += $" AND pd.ocode = {_ocode}";
            strSQL += $" AND m.min_wt <= {_totalProdWt} AND m.max_wt >= {_totalProdWt}";
            // Lines come out in rule order and then line order, which sets their seq numbers after
            // the product lines.
            strSQL += $" ORDER BY d.midx, d.seq";

            return GVar.Db.GetDataTable(strSQL, true);
        }

        /// <summary>
        /// The total product weight for one split invoice is the product weight times the quantity
        /// per invoice, summed over the rows. For example, components with weight 2 and 3 per
        /// bundle, qty 1 each, on an order of 4 split 2 ways give 2×2 + 3×2 = 10.
        /// </summary>
        private double GetTotalProdWt(DataRow _row, DataTable _prodTable, double _splitQnt)
        {
            double sum = 0.0d;
            double qty = 0.0d;
            foreach (DataRow prodWtAddProdRow in _prodTable.Rows)
            {
                // The rowtype 1 row counts as well, so a bundle product's own weight is added to
                // its components' weights.
                if (prodWtAddProdRow["rowtype"].ToString() == "1")
                {
                    qty = (double)_row["mk_qnt"] / _splitQnt;
                }
                else
                {
                    qty = (double)_row["mk_qnt"] / _splitQnt * double.Parse(prodWtAddProdRow["qty"].ToString());
                }

                // Each row adds its weight times the quantity on one invoice.
                sum += GMod.ConvertToDouble(prodWtAddProdRow["prod_wt"]) * qty;
            }

            return sum;
        }

        /// <summary>
        /// This overload starts from an explicit quantity rather than the order's mk_qnt, and is
        /// used when splitting by pack quantity.
        /// </summary>
        private double GetTotalProdWt(double _qty, DataTable _prodTable, double _splitQnt = 1)
        {
            double sum = 0.0d;
            double qty = 0.0d;
            
            foreach (DataRow prodWtAddProdRow in _prodTable.Rows)
            {
                if (prodWtAddProdRow["rowtype"].ToString() == "1")
                {
                    // Called with the default split count of 1, so the quantity is one invoice's
                    // pack or remainder quantity.
                    qty = _qty / _splitQnt;
                }
                else
                {
                    qty = _qty / _splitQnt * double.Parse(prodWtAddProdRow["qty"].ToString());
                }

                sum += GMod.ConvertToDouble(prodWtAddProdRow["prod_wt"]) * qty;
            }

            return sum;
        }

        /// <summary>
        /// Keeps only the stay rows whose site code and id, or site name, map to one of the chosen
        /// customers. Rows are deleted in place, and AcceptChanges then removes them.
        /// </summary>
        private void RefreshSheet_CustMappingFilter()
        {
            // Nothing is filtered when there are no rows or no customer is selected.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0 ||
                (string.IsNullOrEmpty(fbCustomers.ResultMutiCode) && string.IsNullOrEmpty(fbCustomers.Code)))
            {
                return;
            }

            string strSQL = string.Empty;
            strSQL += $"SELECT pcm.*";
            strSQL += $" FROM playauto20_custmap AS pcm";
            strSQL += $" INNER JOIN playauto_code as pc ON pcm.site_code = pc.code AND pc.cate_code = 1";
            strSQL += $" INNER JOIN customers AS c ON pcm.ccode = c.code";
            strSQL += $" WHERE";
            // The multi-code value is appended after the column with its own operator, and a
            // single code is compared with "=", as in the employee filter.
            if (!string.IsNullOrEmpty(fbCustomers.ResultMutiCode))
                strSQL += $" pcm.ccode {fbCustomers.ResultMutiCode}";
            else
                strSQL += $" pcm.ccode = {fbCustomers.Code}";
            if (m_dtPlayautoCustmapTable != null)
                m_dtPlayautoCustmapTable.Dispose();
            m_dtPlayautoCustmapTable = GVar.Db.GetDataTable(strSQL, true);

            strSQL = $"SELECT mcs.*";
            strSQL += $" FROM marsa_cust_sync AS mcs";
            strSQL += $" INNER JOIN customers AS c ON mcs.ccode = c.code";
            strSQL += $" WHERE";
            if (!string.IsNullOrEmpty(fbCustomers.ResultMutiCode))
                strSQL += $" mcs.ccode {fbCustomers.ResultMutiCode}";
            else
                strSQL += $" mcs.ccode = {fbCustomers.Code}";
            if (m_dtMarsaCustSyncTable != null)
                m_dtMarsaCustSyncTable.Dispose();
            m_dtMarsaCustSyncTable = GVar.Db.GetDataTable(strSQL, true);

            // Looping over an array copy lets rows be deleted without changing the collection
            // being enumerated.
            foreach (DataRow row in m_dtTable.Rows.Cast<DataRow>().ToArray())
            {
                // A row stays when it matches either mapping: site code and site id in the
                // PlayAuto map, or the site name in marsa_cust_sync. The values are escaped for
                // the DataTable filter expression.
                if (m_dtPlayautoCustmapTable.Select($"site_code = '{EscapeFilterValue(row["mk_sitecode"].ToString())}' AND site_id = '{EscapeFilterValue(row["mk_site_id"].ToString())}'").Length == 0
                    && m_dtMarsaCustSyncTable.Select($"custname = '{EscapeFilterValue(row["mk_site"].ToString())}'").Length == 0)
                {
                    row.Delete();
                }
            }

            // AcceptChanges removes the deleted rows for good, so the grid and the later actions
            // never see them.
            m_dtTable.AcceptChanges();
        }

        private void btnExcelOverwrite_Click(object sender, RoutedEventArgs e)
        {
            // The overwrite panel needs at least one selected stay row.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation("대기매출을 먼저 선택해주세요.");
                return;
            }

            List<int> selectMidxList = new List<int>();
            foreach (var item in dataGrid1.SelectedItems)
            {
                var row = item as DataRowView;
                // The selected midx values are collected in selection order and passed to the new
                // panel.
                selectMidxList.Add(GMod.ConvertToInt(row.Row["midx"]));
            }

            // Any open overwrite panel is closed first, so the new one starts with the current
            // selection.
            MdiChildCommon win = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName("MarsaSaleStayOverwriteUC", true);
            if (win != null)
            {
                win.Close();
            }

            // The new panel opens as an MDI child of the main window.
            win = new MarsaSaleStayOverwriteUC(selectMidxList.ToArray());
            ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(win);
        }

        private void btnPackQtySplitDeilCal_Click(object sender, RoutedEventArgs e)
        {
            // This path needs INPUT permission but shows no confirmation prompt before creating
            // invoices.
            if (GVar.Auth.CheckAuth(this.GetType().Name,
                AuthorityType.INPUT, false, true, true) == false)
            {
                return;
            }

            if (m_dtTable == null)
            {
                MessageBox.Show("검색된 대기매출자료가 없습니다.", Properties.Resources.Str01055);
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("처리할 대기매출자료를 선택하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            int iSuccessMstCnt = 0;
            int iMstCnt = 0;

            // Errors from the previous action are cleared so the summary covers only this run.
            m_dtTable_Err.Clear();

            this.Cursor = Cursors.Wait;

            ProgressDialog pd = new ProgressDialog();
            pd.Show(Owner, "내품수 분할처리중...", dataGrid1.SelectedItems.Count);

            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                DataRow nRow = row.Row;
                // Rows that already have an invoice are skipped and do not count as targets.
                if (nRow["Invoice_midx"] == System.DBNull.Value)
                {
                    if (InvoiceDeilCalAuto_Mast_Packqty(nRow))
                    {
                        iSuccessMstCnt++;
                    }

                    iMstCnt++;
                }

                pd.Increase();
            }

            pd.Close();
            this.Cursor = Cursors.Arrow;

            if (m_dtTable_Err != null)
            {
                if (m_dtTable_Err.Rows.Count > 0)
                {
                    ShowErrDataTable("※ 처리대상 " + iMstCnt.ToString() + "건 중 " + iSuccessMstCnt.ToString() + "건 성공");
                }
                else
                {
                    FloatMsg.Show("※ 처리대상 " + iMstCnt.ToString() + "건 중 " + iSuccessMstCnt.ToString() + "건 성공", this);
                }
            }
            else
            {
                FloatMsg.Show("※ 처리대상 " + iMstCnt.ToString() + "건 중 " + iSuccessMstCnt.ToString() + "건 성공", this);
            }

            // The invoice list is reloaded so the focused row shows its new pack invoices.
            if (dataGrid1.View.FocusedRowHandle > -1)
            {
                DataRowView rowv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
                RefreshSheet2(rowv);
            }
        }

        /// <summary>
        /// Splits a single-product order into invoices of one pack each, with the remainder on a
        /// last invoice. For example, qty 12 with a pack quantity of 5 gives invoices of 5, 5 and
        /// 2.
        /// </summary>
        private bool InvoiceDeilCalAuto_Mast_Packqty(DataRow _nRow)
        {
            DataRow dbCustRow = null;
            DataRow dbProdRow = null;
            DataTable dbProdChildTable = null;
            int seq = 0;
            int iMidx = -1;

            // 거래처 매핑검색
            dbCustRow = SearchPlayAutoCustSync(_nRow["mk_sitecode"].ToString(), _nRow["mk_site_id"].ToString());
            if (dbCustRow == null)
            {
                // 이카운트 거래처 매핑검색
                dbCustRow = SearchSyncCcode(_nRow["mk_site"].ToString());
            }

            if (dbCustRow == null)
            {
                // 입력
                dbCustRow = InsertSyncCust(_nRow["mk_site"].ToString());
            }

            if (dbCustRow == null)
            {
                // 에러메세지
                SetErrDataTable_Add(_nRow, "매핑된 거래처가 없습니다.");
                return false;
            }

            // 거래처의 ocode 로 상품매핑
            dbProdRow = SearchSyncPcode(_nRow, dbCustRow);
            if (dbProdRow == null)
            {
                SetErrDataTable_Add(_nRow, "매핑된 상품이 없습니다.");
                return false;
            }

            // 거래처의 ocode 로 상품아이템별 정보 구하기
            // 1. 단일상품의 경우 상품 1개, 2. 묶음상품의 경우 아이템들
            if ((int)dbProdRow["marsa_prod_part"] == 0)
            {
                dbProdChildTable = dbProdRow.Table.Clone();

                DataRow nNewRow = dbProdChildTable.NewRow();
                nNewRow.ItemArray = dbProdRow.ItemArray;
                dbProdChildTable.Rows.Add(nNewRow);
            }
            else
            {
                dbProdChildTable = SearchSyncPcode_Add_Part(dbProdRow, dbCustRow).Copy();
            }

            if (dbProdChildTable == null)
            {
                SetErrDataTable_Add(_nRow, "매핑된 상품이 없습니다.");
                return false;
            }
            if (dbProdChildTable.Rows.Count == 0)
            {
                SetErrDataTable_Add(_nRow, "매핑된 상품이 없습니다.");
                return false;
            }
            // Bundles are rejected because the pack quantity is read from a single product row.
            if (dbProdChildTable.Rows.Count != 1)
            {
                SetErrDataTable_Add(_nRow, "단일 상품만 가능합니다.");
                return false;
            }

            // 내품수 분할 주문정보 list
            string strMidx = string.Empty;
            string strMidxTotal = string.Empty;
            List<double> ddbList = new();
            // The pack quantity comes from the single product row; zero or less is rejected
            // because it would leave nothing to divide by.
            double packqty = GMod.ConvertToDouble(dbProdChildTable.Rows[0]["packqty"]);
            if (packqty <= 0)
            {
                SetErrDataTable_Add(_nRow, $"[{dbProdChildTable.Rows[0]["pname"]}] 내품수가 있는 상품만 가능합니다.");
                return false;
            }

            double totalOrderQty = GMod.ConvertToDouble(_nRow["mk_qnt"]);
            // The amount on each invoice is this per-unit price times its quantity. For example, a
            // total of 12000 for 12 units gives 1000 per unit, so 5000, 5000 and 2000.
            double unitPrice = (double)_nRow["mk_total"] / totalOrderQty;
            // The number of full packs; 12 units with a pack of 5 gives 2.
            double fiveQtyOrderCount = Math.Truncate(totalOrderQty / packqty);
            // The remainder is truncated, so any fractional part of a non-integer order qty is
            // dropped and never invoiced.
            double etcQty = Math.Truncate(totalOrderQty % packqty);
            // One list entry per full pack, then one entry for the remainder if it is above zero.
            for (int i = 0; i < fiveQtyOrderCount; i++)
                ddbList.Add(packqty);
            if (etcQty > 0)
                ddbList.Add(etcQty);

            // Each list entry becomes its own invoice master with one product line.
            for (int splitQntN = 0; splitQntN < ddbList.Count; splitQntN++)
            {
                double ddbQty = ddbList[splitQntN];

                DataRow dbSaleMstRow = null;
                MarsaSaleInvoicenoMstTable dbSaleMstTable = new MarsaSaleInvoicenoMstTable(GVar.Db);
                DataTable dtTable_Mst = GVar.Db.GetEmptyDataTable(dbSaleMstTable.TableName);
                dbSaleMstRow = dbSaleMstTable.GetNewRow(dtTable_Mst);
                iMidx = ExportToSaleMaster(dbSaleMstTable, dbSaleMstRow, _nRow, dbCustRow);
                if (iMidx == -1)
                {
                    return false;
                }

                if (splitQntN == 0)
                {
                    strMidx = iMidx.ToString();
                    strMidxTotal = strMidx;
                }
                else
                {
                    strMidxTotal += string.Format(",{0}", iMidx);
                }

                // 합포장 제품 검색
                double totalProdWt = GetTotalProdWt(ddbQty, dbProdChildTable);
                DataTable dtProdWtAddProdList = GetProdWtAddProdList(GMod.ConvertToInt(dbCustRow["ccode"]), GMod.ConvertToInt(dbCustRow["ocode"]), totalProdWt);

                DataRow nSaleDetailRow = null;
                MarsaSaleInvoicenoDetTable dbSaleDetailTable = new MarsaSaleInvoicenoDetTable(GVar.Db);
                DataTable dtTable_Det = GVar.Db.GetEmptyDataTable(dbSaleDetailTable.TableName);
                nSaleDetailRow = dbSaleDetailTable.GetNewRow(dtTable_Det);

                seq = 0;
                seq++;
                // The explicit quantity and amount with a split count of 1 make ExportToSaleDetail
                // use these values rather than the order's totals.
                if (ExportToSaleDetail(seq, iMidx, dbSaleMstRow, dbSaleDetailTable, nSaleDetailRow, _nRow, dbProdChildTable.Rows[0], dbCustRow, 1, false, ddbQty, unitPrice * ddbQty) == false)
                {
                    // Invoices created for earlier packs stay in the database when a later one
                    // fails.
                    dbSaleMstTable.DeleteRow(iMidx.ToString(), true);
                    return false;
                }

                for (int j = 0; j < dtProdWtAddProdList.Rows.Count; ++j)
                {
                    seq++;
                    if (ExportToSaleDetail(seq, iMidx, dbSaleMstRow, dbSaleDetailTable, nSaleDetailRow, _nRow, dtProdWtAddProdList.Rows[j], dbCustRow, 1, true) == false)
                    {
                        dbSaleMstTable.DeleteRow(iMidx.ToString(), true);
                        return false;
                    }
                }
            }

            _nRow["Invoice_yn"] = 1;
            _nRow["Invoice_midx"] = strMidx;
            _nRow["Invoice_midx_total"] = strMidxTotal;
            // The first master and the full list are stored as in the count-based split, so
            // deletion and display treat both split modes the same way.
            _nRow.AcceptChanges();

            return true;
        }

        private static string EscapeSqlValue(string _sValue)
        {
            // Null and empty both give an empty string, so a missing name becomes '' in the SQL.
            if (string.IsNullOrEmpty(_sValue))
                return string.Empty;

            // Backslashes are doubled before quotes, so the quote-doubling step is not undone by
            // an escaped backslash.
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        private static string EscapeFilterValue(string _sValue)
        {
            // Null and empty give an empty string, so the filter compares with ''.
            if (string.IsNullOrEmpty(_sValue))
                return string.Empty;

            // DataTable filter expressions only need quotes doubled; backslash has no special
            // meaning there.
            return _sValue.Replace("'", "''");
        }
    }
}
