/*
 * Maintains the links between customers and product categories, kept per business type (buy or
 * sale) as rows of customer_x_product_category, from two tabs. Tab 0 lists level-2 product
 * categories for one or several chosen customers, and tab 1 lists customers for one chosen
 * category. Each tab builds SQL from the filter controls, loads the result into m_dtTable or
 * m_dtTable_C and binds it to dataGrid1 or dataGrid2, where a computed regist column (1 when a
 * link row joined, else 0) shows the link state. Toggling rows by cell edit, double click,
 * rectangle selection or select-all runs INSERT or DELETE statements and then writes the new
 * regist value into the local row, so the grid changes without a re-query. Most methods branch on
 * myTabCtrl.SelectedIndex, so they must run while the intended tab is selected, and every write
 * uses m_BizMode as its biztype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Forms;


using MjLib;
using MjWpfControls;
using MjWpfForms;

using J3Main.UserControls;

using J3Main.DbObject;
using J3Main.Modules;
using System.Data.SqlClient;

using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;

using DevExpress.Xpf.Printing;

using SDialogs = System.Windows.Forms;

namespace J3Main
{
    public partial class CustomerXProductCategoryUC : MdiChildCommon
    {
        /// <summary>cmbState 등록상태의 항목: 전체, 등록(FIRST: 연결된 분류만), 미등록(SECOND: 연결 없는 분류만)</summary>
        private enum DoubleComboType { ALL = 0, FIRST = 1, SECOND = 2 }

        /// <summary>
        /// Result of the tab 0 query, one row per level-2 product category with code, name,
        /// cate1_name, cate2_name and regist; it is disposed and replaced on each DataQuery and
        /// cleared when the customer, office or business type changes.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Result of the tab 1 query, one row per customer with code, code1, comp_name, comp_alias
        /// and regist; it is replaced on each DataQuery_C.
        /// </summary>
        private DataTable m_dtTable_C;
        private const string TABLE_NAME = "product_category";
        /// <summary>
        /// Key column of both result tables: a product category code on tab 0 and a customer code
        /// on tab 1, so the same name serves both tabs in GetRowKeySetTable, GetDataRow and the
        /// row-based writes.
        /// </summary>
        private const string CODE_NAME = "code";
        private const string X_TABLE_NAME = "customer_x_product_category";
        /// <summary>
        /// Column that DataExist and DataExistMutil read from the link table; its value is returned
        /// only when a delete check finds a row.
        /// </summary>
        private const string X_CODE_NAME = "nidx";
        /// <summary>
        /// Computed 0/1 column in both queries; the writers set it to true/false or 1/0 after a
        /// database change so the checkbox follows the database without reloading.
        /// </summary>
        private const string REGIST_FIELD_NAME = "regist";
        private const string TABLE_NAME_C = "customers";
        
        // 검색에 사용될 변수들
        private CustomersFindWindow.Params m_parm = new CustomersFindWindow.Params("");
        /// <summary>
        /// Business type used as the biztype of every INSERT and DELETE; it is set in InitControls
        /// and in both radio handlers, always from rdoBuy, so it is BUY only when rdoBuy is
        /// checked.
        /// </summary>
        private BizMode m_BizMode;

        /// <summary>
        /// Per-user form settings; they persist the rectangle-selection option and are passed to
        /// LoadedCommon and ClosingCommon.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings tied to the form setting's ID and shared by both grids through SetMjStyle.
        /// </summary>
        private MjLib.IConfigManager m_cfgGrid;

        /// <summary>
        /// Customer code of the last lookup that returned a code; fbCustomers_AfterFind compares
        /// against it to reset the select-all checkbox only when the customer really changes.
        /// </summary>
        private string m_CCode;
        /// <summary>
        /// Remembered select-all state of tab 0; the single chkSelectAll checkbox is shared by both
        /// tabs, so myTabCtrl_SelectionChanged restores it from this field.
        /// </summary>
        private bool bSelectAllState_1;
        /// <summary>
        /// Remembered select-all state of tab 1, restored into chkSelectAll when tab 1 becomes
        /// active.
        /// </summary>
        private bool bSelectAllState_2;
                
        public CustomerXProductCategoryUC()
        {
            // The controls must exist before the settings are read; the grid setting is keyed by
            // the form setting's ID, so m_cfgForm has to be loaded first.
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // When initialisation fails the window is asked to close, but the rest of the handler
            // still runs.
            if (!InitControls()) Close();

            // The stored value is a bool's string form; a missing key defaults to "False", so the
            // rectangle selection is off until the user turns it on.
            if (m_cfgForm.GetValue("chkShowRectangle", false.ToString()) == false.ToString())
            {
                chkShowRectangle.IsChecked = false;
                dataGridView.ShowSelectionRectangle = false;
                dataGridView2.ShowSelectionRectangle = false;
            }
            else
            {
                chkShowRectangle.IsChecked = true;
                dataGridView.ShowSelectionRectangle = true;
                dataGridView2.ShowSelectionRectangle = true;
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // Rights are checked after the content renders, so a user without view-or-use rights
            // sees the window briefly before it closes.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form settings and both grid layouts so columns, widths and options come back
            // on the next open.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Shortcuts fire only without modifier keys: F5 queries, F7 prints, F8 exports, Escape
            // closes; each routes through the button's click so the same checks as a mouse click
            // apply, and Handled stops the key from reaching the grid.
            switch (e.Key)
            {
                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.Escape:
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs a separate right; without it an information message is shown and
            // nothing is printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // Tab 0 prints dataGrid1 and tab 1 prints dataGrid2; both use the same landscape
            // header built from the window title, the office text and the customer text, and both
            // refuse when the tab's table is null or empty.
            if (myTabCtrl.SelectedIndex == 0)
            {
                if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str05210);
                    return;
                }
                MjDataGridPrintContent printContent = new MjDataGridPrintContent();
                printContent.Header.Title = this.Title;
                printContent.Header.LeftText = Properties.Resources.Str00404 + " " + cmbOffice.Text;
                printContent.Header.CenterText = Properties.Resources.Str00032 + " " + fbCustomers.Text;
                printContent.IsLandscape = true;
                dataGrid1.PrintDialog(printContent);
            }
            else
            {
                if (m_dtTable_C == null || m_dtTable_C.Rows.Count == 0)
                {
                    MsgBox.ShowExclamation(Properties.Resources.Str05210);
                    return;
                }
                MjDataGridPrintContent printContent = new MjDataGridPrintContent();
                printContent.Header.Title = this.Title;
                printContent.Header.LeftText = Properties.Resources.Str00404 + " " + cmbOffice.Text;
                printContent.Header.CenterText = Properties.Resources.Str00032 + " " + fbCustomers.Text;
                printContent.IsLandscape = true;
                dataGrid2.PrintDialog(printContent);
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid of the active tab; there is no empty-data check here, unlike
            // printing.
            if (myTabCtrl.SelectedIndex == 0)
            {
                GMod.ExportToExcel(dataGrid1);
            }
            else
            {
                GMod.ExportToExcel(dataGrid2);
            }
        }

        #region 조회 조건 Control Event

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Tab 0 needs a customer from the finder; tab 1 needs a real category, because index 0
            // of cmbProd_cate_code is the top item added with value -1 in InitControls.
            if (myTabCtrl.SelectedIndex == 0)
            {
                if (fbCustomers.Code == string.Empty)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05214);
                    fbCustomers.Focus();
                    return;
                }
                DataQuery();
            }
            else
            {
                if (cmbProd_cate_code.SelectedValue == null || cmbProd_cate_code.SelectedIndex == 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05936, Properties.Resources.Str01055);
                    cmbProd_cate_code.Focus();
                    return;
                }

                DataQuery_C();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void rdoBuy_Click(object sender, RoutedEventArgs e)
        {
            // The panel background is set to the buy colour and m_BizMode comes from rdoBuy, so
            // this handler and rdoSale_Click agree on the mode whichever one fires.
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
            m_BizMode = rdoBuy.IsChecked == true ? BizMode.BUY : BizMode.SALE;                                                            
            m_parm.BizMode = m_BizMode;

            if (myTabCtrl.SelectedIndex == 0)
            {
                // The finder's parameters are reassigned only on tab 0, where the finder is used
                // to pick customers.
                fbCustomers.Parms = m_parm;
            }

            // Links are stored per business type, so the chosen customer and the loaded rows stop
            // matching when the mode changes; both are cleared to force a new lookup and query.
            if (fbCustomers.Code != string.Empty)
            {
                fbCustomers.Text = string.Empty;
            }

            if(m_dtTable != null)
            {
                m_dtTable.Clear();
            }
        }

        private void rdoSale_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as rdoBuy_Click with the sale background; the mode is still read from
            // rdoBuy, which is unchecked at this point.
            ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
            m_BizMode = rdoBuy.IsChecked == true ? BizMode.BUY : BizMode.SALE;
            m_parm.BizMode = m_BizMode;

            if (myTabCtrl.SelectedIndex == 0)
            {
                fbCustomers.Parms = m_parm;
            }

            if (fbCustomers.Code != string.Empty)
            {
                fbCustomers.Text = string.Empty;
            }

            if (m_dtTable != null)
            {
                m_dtTable.Clear();
            }
        }

        private void cmbOffice_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // No removed items means the selection was set for the first time, as when the combo
            // is filled in InitControls, so nothing is reset then.
            if (e.RemovedItems.Count == 0) return;

            // A customer chosen under another office no longer fits the finder's office filter, so
            // the customer text and the loaded rows are cleared.
            if (fbCustomers.Code != string.Empty)
            {
                fbCustomers.Text = string.Empty;
                m_dtTable.Clear();
            }
            // The finder is limited to the selected office; SelectedValue must hold an integer
            // string, otherwise int.Parse throws.
            m_parm.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            fbCustomers.Parms = m_parm;
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Only a different customer resets the select-all checkbox to its unchecked label;
            // looking up the same customer again keeps the current state.
            if (fbCustomers.Code != m_CCode)
            {
                chkSelectAll.IsChecked = false;
                chkSelectAll.Content = Properties.Resources.Str00468;
            }
            
            // An empty code means the lookup gave no customer, so the old rows are cleared and no
            // query runs.
            if (fbCustomers.Code == string.Empty)
            {
                if (m_dtTable != null)
                    m_dtTable.Clear();
                return;
            }
            m_CCode = fbCustomers.Code;
            // A found customer is queried at once through the query button, so the same customer
            // check in btnQuery_Click runs.
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion

        #region Control Event

        private void cmbProdCate_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips the first selection made while the combo is filled; later changes re-query tab
            // 0 with the new category prefix.
            if (e.RemovedItems.Count == 0) return;

            ControlsUtil.PerformClick(btnQuery);
            // The checkbox itself stays checked, but the remembered tab 0 state is reset, so
            // switching tabs away and back shows tab 0 unchecked for the new result.
            if(chkSelectAll.IsChecked.Value == true)
                bSelectAllState_1 = false;
        }

        private void btnProdCate_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in search mode; on OK its sub-category result becomes the
            // combo value, which raises cmbProdCate_SelectionChanged and so re-queries when the
            // value changes.
            ProductCategoryPopUpWindow form = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            form.Owner = this.Owner;
            if ((bool)form.ShowDialog())
            {
                cmbProdCate.SelectedValue = form.Code2_Sub_Result;
            }
        }

        private void chkSelectAll_Click(object sender, RoutedEventArgs e)
        {
            DataTable masterDt;

            // The checkbox is shared by both tabs, so the table to act on is chosen by the active
            // tab.
            if (myTabCtrl.SelectedIndex == 0)
                masterDt = m_dtTable;
            else
                masterDt = m_dtTable_C;

            // With no rows the click is undone by flipping IsChecked back, since the click has
            // already toggled it.
            if ((masterDt == null || masterDt.Rows.Count <= 0))
            {
                MsgBox.ShowInformation(Properties.Resources.Str05211);
                chkSelectAll.IsChecked = !chkSelectAll.IsChecked; return;
            }

            // The new state is remembered per tab before the confirmation, so a refused
            // confirmation leaves that remembered value different from the reverted checkbox.
            if (myTabCtrl.SelectedIndex == 0)
                bSelectAllState_1 = (bool)chkSelectAll.IsChecked;
            else
                bSelectAllState_2 = (bool)chkSelectAll.IsChecked;

            this.Cursor = System.Windows.Input.Cursors.Wait;
            // Checked means register every listed row, unchecked means remove every link; on No
            // the checkbox returns to its previous state and the label is left alone.
            if ((bool)chkSelectAll.IsChecked)
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str05216 + "\n\n" + Properties.Resources.Str05213, Properties.Resources.Str00468) == System.Windows.MessageBoxResult.No)
                {
                    chkSelectAll.IsChecked = false;
                    this.Cursor = System.Windows.Input.Cursors.Arrow; return;
                }

                chkSelectAll.Content = Properties.Resources.Str05215;

                DataRegistAll(true);
            }
            else
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str05217 + "\n\n" + Properties.Resources.Str05213, Properties.Resources.Str05215) == System.Windows.MessageBoxResult.No)
                {
                    chkSelectAll.IsChecked = true;
                    this.Cursor = System.Windows.Input.Cursors.Arrow;  return;
                }

                chkSelectAll.Content = Properties.Resources.Str00468;

                DataRegistAll(false);
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void dataviewSet_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Only events that carry a routed event are handled, which skips the raise that does
            // not come from the grid's routing.
            if (e.RoutedEvent == null) return;

            // DataRegist reads the stored regist value, which still holds the state before the
            // edit, and writes the opposite, so editing the checkbox flips the link.
            DataRegist(e.RowHandle);
        }
        #endregion

        private void dataviewSet_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double click toggles the row, through the same DataRegist path as
            // a checkbox edit.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;

            // The focused row handle of the active grid is used rather than the row under the
            // pointer in the event arguments.
            DataRegist(myTabCtrl.SelectedIndex == 0 ? dataGrid1.View.FocusedRowHandle : dataGrid2.View.FocusedRowHandle);
        }

        private bool InitControls()
        {
            // The common loading step must succeed first; a false result makes
            // MdiChildCommon_Loaded close the window.
            if (!LoadedCommon(m_cfgForm)) return false;

            // The office list is built with a different second argument depending on the database
            // option, and the login user's office is preselected in both cases.
            if (GVar.ConfigDB.AddonOfficesDirector)
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);

            // Only admins may change the office; others stay on their own office, which
            // m_parm.Ocode then carries into the finder.
            if (!GVar.LoginUser.IsAdmin)
                cmbOffice.IsEnabled = false;

            // The tab 0 category filter gets an "all" top item at index 0, which DataQuery treats
            // as no filter.
            FillComboBoxUtil.Fill(cmbProdCate, ProductCategoryTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL);
            // The tab 1 category combo gets a top item with value -1; btnQuery_Click refuses index
            // 0, so that -1 never reaches the SQL through the query button.
            FillComboBoxUtil.Fill(cmbProd_cate_code, ProductTable.GetFillComboBoxData(), Properties.Resources.Str05313, -1);

            //거래처 분류
            FillComboBoxUtil.Fill(cmbCustCate, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661);
            FillComboBoxUtil.Fill(cmbCustCate2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663);
            FillComboBoxUtil.Fill(cmbCustCate3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664);

            InitSpread();

            // m_BizMode and the finder parameters are set after the combos are filled, because
            // m_parm.Ocode parses the office that was just selected.
            m_BizMode = rdoBuy.IsChecked == true ? BizMode.BUY : BizMode.SALE;

            // Multi-select lets the finder return several customers; it then fills ResultMutiCode,
            // which switches tab 0 to the multi-customer SQL in every read and write.
            m_parm.IsAllowMultiSelect = true;
            m_parm.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            m_parm.BizMode = m_BizMode;
            fbCustomers.Parms = m_parm;
            return true;
        }
        
        private void InitSpread()
        {
            // Both grids share the same grid setting object, style, sum summary and last flag.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM, true);
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM, true);
        }

        private void DataQuery()
        {
            // In multi-customer mode the user is told how many customers were chosen before the
            // category list loads.
            if (fbCustomers.ResultMutiCode != "" && fbCustomers.ResultMutiCode != null)
            {
                MsgBox.ShowExclamation(string.Format(Properties.Resources.Str05218, fbCustomers.ResultDataTable_Real.Rows.Count), GMod.GetApplicationProductName());
            }

            string query = GetSqlSelect();
            // Only categories whose lv is 2 are listed, and all further conditions are appended
            // with AND.
            query += " WHERE lv = 2 ";                    
            
            //등록상태 구분
            if (cmbState.SelectedIndex == (int)DoubleComboType.SECOND)
                query +=  " AND ISNULL(b.nidx) ";

            // Prefix filter on the category code: with "A1" selected this appends " AND a.code2
            // LIKE 'A1%'"; backslashes are doubled and single quotes doubled before the value goes
            // into the literal.
            if(cmbProdCate.SelectedIndex > 0)
            {
                query += " AND a.code2 LIKE '" + cmbProdCate.SelectedValue?.ToString().Replace("\\", "\\\\").Replace("'", "''") + "%'";
            }
            query += " ORDER BY a.code ";
            
            // The previous table is disposed before being replaced, and the grid is rebound below.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(query);
            // The table is keyed on code so every category appears once; GetDataRow relies on
            // finding exactly one row per code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, CODE_NAME);

            dataGrid1.ItemsSource = m_dtTable;

            // Focus moves to the grid only when rows were found, so keys reach the grid right
            // after a query.
            if (m_dtTable.Rows.Count > 0)
                dataGrid1.View.Focus();
        }

        private string GetSqlSelect()
        {
            string nCCode = string.Empty;
            // In multi-customer mode -1 is joined as the customer code instead of the selected
            // customers, so the regist column and the linked-only filter follow customer -1, not
            // the selection.
            if (fbCustomers.ResultMutiCode != "" && fbCustomers.ResultMutiCode != null)
            {
                nCCode = "-1";
            }
            else
            {
                nCCode = fbCustomers.Code;
            }

            // FIRST uses an INNER JOIN so only linked categories return; ALL and SECOND use a LEFT
            // JOIN and regist is 1 where a link matched. Example: customer 15, buy, state ALL
            // gives "... LEFT JOIN customer_x_product_category AS b ON (b.prod_cate_code = a.code
            // AND b.ccode = 15 AND b.biztype = <(int)BizMode.BUY>)".
            return string.Concat( "SELECT  a.code, a.name, a.cate1_name, a.cate2_name,  IF(ISNULL(b.nidx), 0, 1) AS regist FROM product_category AS a",
                                (cmbState.SelectedIndex == (int)DoubleComboType.FIRST ? " INNER" : " LEFT")
                                , " JOIN " + X_TABLE_NAME
                                , " AS b ON (b.prod_cate_code = a.code " + " AND b.ccode = " + nCCode + " AND b.biztype = " + (rdoBuy.IsChecked == true ? (int)BizMode.BUY : (int)BizMode.SALE) + ")"
                                );
        }

        private void DataQuery_C()
        {
            string query = GetSqlSelect_C();
            // Always-true start so each filter below can simply append " AND ...".
            query += " WHERE 1 = 1 ";
            // Each customer-category filter applies only past index 0, the top item; values are
            // inserted without quotes, e.g. value 3 adds " AND c.cust_cate_code = 3".
            if (cmbCustCate.SelectedIndex > 0)
            {
                query += string.Format(" AND c.cust_cate_code = {0}", cmbCustCate.SelectedValue);
            }
            if (cmbCustCate2.SelectedIndex > 0)
            {
                query += string.Format(" AND c.cust_cate2_code = {0}", cmbCustCate2.SelectedValue);
            }
            if (cmbCustCate3.SelectedIndex > 0)
            {
                query += string.Format(" AND c.cust_cate3_code = {0}", cmbCustCate3.SelectedValue);
            }

            //등록상태 구분
            if (cmbState.SelectedIndex == (int)DoubleComboType.SECOND)
                query += " AND ISNULL(b.nidx) ";
            // Customers are limited to the selected office and to rows with hidden = 0.
            query += " AND c.ocode = " + cmbOffice.SelectedValue?.ToString();
            query += " AND c.hidden = 0";
            
            //매출매입구분
            if (rdoBuy.IsChecked == true)
                query += " AND (c.biztype = " + (int)BizMode.BUY + " OR c.biztype = " + (int)BizMode.BOTH + ")";
            else
                query += " AND (c.biztype = " + (int)BizMode.SALE + " OR c.biztype = " + (int)BizMode.BOTH + ")";

            query += " ORDER BY c.comp_name ";
          
            if (m_dtTable_C != null)
            {
                m_dtTable_C.Dispose();
            }

            // The new result replaces the disposed one and is keyed on code, here the customer
            // code, so each customer appears once.
            m_dtTable_C = GVar.Db.GetDataTable(query);
            
            GVar.Db.CreateTablePrimaryKey(m_dtTable_C, CODE_NAME);

            dataGrid2.ItemsSource = m_dtTable_C;

            if (m_dtTable_C.Rows.Count > 0)
                dataGrid2.View.Focus();
        }

        private string GetSqlSelect_C()
        {
            // Joins the link table on the selected product category and the current mode; FIRST
            // gives an INNER JOIN so only linked customers return, and the other states keep every
            // customer with regist 0 or 1.
            return string.Concat( "SELECT c.code, c.code1, c.comp_name, c.comp_alias,", 
                                " IF(ISNULL(b.nidx), 0, 1) AS regist"
                                , " FROM customers AS c"                            
                                , (cmbState.SelectedIndex == (int)DoubleComboType.FIRST ? " INNER" : " LEFT")
                                , " JOIN customer_x_product_category AS b ON (b.ccode = c.code "
                                , " AND b.prod_cate_code = " + cmbProd_cate_code.SelectedValue?.ToString() + " AND b.biztype = " + (rdoBuy.IsChecked == true ? (int)BizMode.BUY : (int)BizMode.SALE) + ")");
        }

        private void DataRegist(int _rowIndex)
        {
            // The value is read again from the grid of the active tab below, so the decision uses
            // the right grid.
            bool nIsRegist = Convert.ToBoolean(dataGrid1.GetCellValue(_rowIndex, REGIST_FIELD_NAME));
            if (myTabCtrl.SelectedIndex == 0)
            {
                nIsRegist = Convert.ToBoolean(dataGrid1.GetCellValue(_rowIndex, REGIST_FIELD_NAME));
            }
            else
            {
                nIsRegist = Convert.ToBoolean(dataGrid2.GetCellValue(_rowIndex, REGIST_FIELD_NAME));
            }

            // The stored value is the state before the toggle: a linked row is removed, an
            // unlinked row is added.
            if (nIsRegist)
            {
                DataDelete(_rowIndex);
            }
            else
            {
                DataAdd(_rowIndex);
            }
        }

        private void DataRegistAll(bool _isAdd)
        {
            string msginfo = string.Empty;
            // The progress message shows whether links are being added or removed; the progress
            // total is the row count of the active table.
            if (_isAdd)
                msginfo = Properties.Resources.Str05207;
            else
                msginfo = Properties.Resources.Str05206;

            ProgressDialog pDlg = new ProgressDialog();

            if (myTabCtrl.SelectedIndex == 0)
            {
                pDlg.Show(this.Owner, msginfo, m_dtTable.Rows.Count);
                // Rows already in the target state are skipped; regist is changed only when the
                // database call reports success, while progress advances for every row.
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    // On tab 0 each row is one category applied to the chosen customer or
                    // customers; on tab 1 each row is one customer linked to the chosen category.
                    bool nIsRegist = Convert.ToBoolean(m_dtTable.Rows[i][REGIST_FIELD_NAME]);
                    if (_isAdd == true)
                    {
                        if (nIsRegist == false)
                        {
                            if (DataAdd_Row(m_dtTable.Rows[i]))
                                m_dtTable.Rows[i][REGIST_FIELD_NAME] = 1;
                        }
                    }
                    else
                    {
                        if (nIsRegist == true)
                        {
                            if (DataDelete_Row(m_dtTable.Rows[i]))
                                m_dtTable.Rows[i][REGIST_FIELD_NAME] = 0;
                        }
                    }
                    pDlg.Increase();
                }
            }
            else
            {
                pDlg.Show(this.Owner, msginfo, m_dtTable_C.Rows.Count);
                for (int i = 0; i < m_dtTable_C.Rows.Count; i++)
                {
                    // Same loop for tab 1, where the row code is a customer and the category comes
                    // from cmbProd_cate_code.
                    bool nIsRegist = Convert.ToBoolean(m_dtTable_C.Rows[i][REGIST_FIELD_NAME]);
                    if (_isAdd == true)
                    {
                        if (nIsRegist == false)
                        {
                            if (DataAdd_Row(m_dtTable_C.Rows[i]))
                                m_dtTable_C.Rows[i][REGIST_FIELD_NAME] = 1;
                        }
                    }
                    else
                    {
                        if (nIsRegist == true)
                        {
                            if (DataDelete_Row(m_dtTable_C.Rows[i]))
                                m_dtTable_C.Rows[i][REGIST_FIELD_NAME] = 0;
                        }
                    }
                    pDlg.Increase();
                }
            }
            // The dialog closes after the loop; the table's row states are not accepted here,
            // unlike in the single-row path.
            pDlg.Close();
        }

        private bool DataAdd_Row(DataRow nRow)
        {
            string nInsertQuery = string.Empty;
            if (myTabCtrl.SelectedIndex == 0)
            {
                string nProdCode = string.Empty;
                nProdCode = nRow[CODE_NAME].ToString();
                // Multi-customer insert: selects each chosen customer and inserts only where the
                // LEFT JOIN finds no link for this category and mode, so existing pairs are not
                // duplicated. ResultMutiCode is appended right after the column name, so it must
                // begin with its own comparison.
                if(fbCustomers.ResultMutiCode != "" && fbCustomers.ResultMutiCode != null)
                {
                    nInsertQuery = "INSERT INTO " + X_TABLE_NAME + " (ccode, prod_cate_code, biztype, data_created, data_creator) " +
                        " SELECT c.code, " + nProdCode + ", " + (int)m_BizMode + ", NOW(), " + GVar.LoginUser.UserCode + " FROM customers AS c " +
                        " LEFT JOIN customer_x_product_category AS cp ON (c.code = cp.ccode AND cp.prod_cate_code = " + nProdCode + " AND cp.biztype = " + (int)m_BizMode + ")" +
                        " WHERE code "+ fbCustomers.ResultMutiCode +" AND cp.prod_cate_code IS NULL";
                }
                else
                {
                    // Single-customer insert of one link row with the creation time and the login
                    // user as creator.
                    nInsertQuery = "INSERT INTO " + X_TABLE_NAME + " (ccode, prod_cate_code, biztype, data_created, data_creator) " +
                        " VALUES ( " + fbCustomers.Code + ", " + nProdCode + ", " + (int)m_BizMode + ", NOW(), " + GVar.LoginUser.UserCode + " )";
                }
                // Zero affected rows counts as failure only for a single customer; in
                // multi-customer mode it just means every chosen customer was already linked, and
                // true is returned.
                if (GVar.Db.ExecuteNonQuery(nInsertQuery) <= 0)
                {
                    if ((fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null))
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04448);
                        return false;
                    }
                }
            }
            else
            {
                string nCcode = string.Empty;
                nCcode = nRow[CODE_NAME].ToString();

                // Tab 1 inserts one link for this row's customer and the chosen category; zero
                // affected rows is a failure with a message.
                nInsertQuery = "INSERT INTO " + X_TABLE_NAME + " (ccode, prod_cate_code, biztype, data_created, data_creator) " +
                " VALUES ( " + nCcode + ", " + cmbProd_cate_code.SelectedValue?.ToString() + ", " + (int)m_BizMode + ", NOW(), " + GVar.LoginUser.UserCode + " )";
                if (GVar.Db.ExecuteNonQuery(nInsertQuery) <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04448);
                    return false;
                }
            }
            return true;
        }

        private bool DataAdd(int _rowIndex)
        {
            string nInsertQuery = string.Empty;
            if (myTabCtrl.SelectedIndex == 0)
            {
                string nProdCode = string.Empty;
                // The category code comes from the grid row for this handle; it is read a second
                // time for the join in the multi-customer statement.
                nProdCode = GetRowKeySetTable(_rowIndex);
                if (fbCustomers.ResultMutiCode != "" && fbCustomers.ResultMutiCode != null)
                {
                    nInsertQuery = "INSERT INTO " + X_TABLE_NAME + " (ccode, prod_cate_code, biztype, data_created, data_creator) " +
                        " SELECT c.code, " + nProdCode + ", " + (int)m_BizMode + ", NOW(), " + GVar.LoginUser.UserCode + " FROM customers AS c " +
                        " LEFT JOIN customer_x_product_category AS cp ON (c.code = cp.ccode AND cp.prod_cate_code = " + GetRowKeySetTable(_rowIndex) + " AND cp.biztype = " + (int)m_BizMode + ")" +
                        " WHERE code " + fbCustomers.ResultMutiCode + " AND cp.prod_cate_code IS NULL";
                }
                else
                {
                    // For one customer, DataExist returns null and shows a message when the link
                    // already exists, so the insert is skipped and false returned.
                    if (DataExist(true, _rowIndex) == null) return false;
                    nInsertQuery = "INSERT INTO " + X_TABLE_NAME + " (ccode, prod_cate_code, biztype, data_created, data_creator) " +
                        " VALUES ( " + fbCustomers.Code + ", " + nProdCode + ", " + (int)m_BizMode + ", NOW(), " + GVar.LoginUser.UserCode + " )";
                }
                // As in DataAdd_Row, zero affected rows is an error only for a single customer.
                if (GVar.Db.ExecuteNonQuery(nInsertQuery) <= 0)
                {
                    if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04448);
                        return false;
                    }
                }
                // The grid cell and the bound row both get true, and AcceptChanges marks the row
                // unchanged, so the local value counts as the saved state.
                dataGrid1.SetCellValue(_rowIndex, REGIST_FIELD_NAME, true);
                DataRow nRow = GetDataRow(_rowIndex);
                nRow[REGIST_FIELD_NAME] = true;
                nRow.AcceptChanges();
            }
            else
            {
                string nCcode = string.Empty;
                nCcode = GetRowKeySetTable(_rowIndex);

                // Tab 1 always checks for an existing link first, since one customer and one
                // category are fixed.
                if (DataExist(true, _rowIndex) == null) return false;

                nInsertQuery = "INSERT INTO " + X_TABLE_NAME + " (ccode, prod_cate_code, biztype, data_created, data_creator) " +
                  " VALUES ( " + nCcode + ", " + cmbProd_cate_code.SelectedValue?.ToString() + ", " + (int)m_BizMode + ", NOW(), " + GVar.LoginUser.UserCode + " )";

                if (GVar.Db.ExecuteNonQuery(nInsertQuery) <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04448);
                    return false;
                }

                // Same local update as tab 0, on dataGrid2 and m_dtTable_C.
                dataGrid2.SetCellValue(_rowIndex, REGIST_FIELD_NAME, true);
                DataRow nRow = GetDataRow(_rowIndex);
                nRow[REGIST_FIELD_NAME] = true;
                nRow.AcceptChanges();
            }
            
            return true;
        }

        private bool DataDelete_Row(DataRow nRow)
        {
            string nWhere = string.Empty;
            string nDeleteQuery = string.Empty;
            if (myTabCtrl.SelectedIndex == 0)
            {
                // ResultMutiCode, which carries its own comparison, is appended after "ccode" to
                // remove links for all chosen customers; otherwise the single customer code is
                // matched.
                if (fbCustomers.ResultMutiCode != "" && fbCustomers.ResultMutiCode != null)
                {
                    nWhere = "ccode " + fbCustomers.ResultMutiCode;
                }
                else
                {                    
                    nWhere = "ccode = " + fbCustomers.Code;
                }
                // Removes the links for this row's category and the current mode; on tab 1 the
                // row's customer is fixed and the category comes from cmbProd_cate_code.
                nDeleteQuery = "DELETE FROM " + X_TABLE_NAME + " WHERE " + nWhere + " AND prod_cate_code = " + nRow[CODE_NAME] + " AND biztype = " + (int)m_BizMode;
            }
            else
            {
                nDeleteQuery = "DELETE FROM " + X_TABLE_NAME + " WHERE ccode = " + nRow[CODE_NAME] + " AND prod_cate_code = " + cmbProd_cate_code.SelectedValue?.ToString() + " AND biztype = " + (int)m_BizMode;
            }

            // Zero deleted rows counts as failure in every mode, so regist is left unchanged by
            // DataRegistAll.
            if (GVar.Db.ExecuteNonQuery(nDeleteQuery) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05208);
                return false;
            }
            return true;
        }

        private bool DataDelete(int _rowIndex)
        {
            string nWhere = string.Empty;
            string nDeleteQuery = string.Empty;
            if (myTabCtrl.SelectedIndex == 0)
            {
                // In multi-customer mode no existence check runs; the DELETE below still fails
                // when none of the chosen customers had the link.
                if (fbCustomers.ResultMutiCode != "" && fbCustomers.ResultMutiCode != null)
                {
                    nWhere = "ccode " + fbCustomers.ResultMutiCode;
                }
                else
                {
                    // For one customer the link must exist; DataExist returns null and shows a
                    // message if it does not.
                    if (DataExist(false, _rowIndex) == null) return false;
                    nWhere = "ccode = " + fbCustomers.Code;
                }
                nDeleteQuery = "DELETE FROM " + X_TABLE_NAME + " WHERE " + nWhere + " AND prod_cate_code = " + GetRowKeySetTable(_rowIndex) + " AND biztype = " + (int)m_BizMode;
            }
            else
            {
                nDeleteQuery = "DELETE FROM " + X_TABLE_NAME + " WHERE ccode = " + GetRowKeySetTable(_rowIndex) + " AND prod_cate_code = " + cmbProd_cate_code.SelectedValue?.ToString() + " AND biztype = " + (int)m_BizMode;
            }

            // A DELETE that removes nothing shows a message and leaves the row unchanged.
            if (GVar.Db.ExecuteNonQuery(nDeleteQuery) <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05208);
                return false;
            }
            // After a successful delete the grid cell and the bound row are set to false and
            // accepted, as in DataAdd.
            if (myTabCtrl.SelectedIndex == 0)
            {
                dataGrid1.SetCellValue(_rowIndex, REGIST_FIELD_NAME, false);
                DataRow nRow = GetDataRow(_rowIndex);
                nRow[REGIST_FIELD_NAME] = false;
                nRow.AcceptChanges();
            }
            else
            {
                dataGrid2.SetCellValue(_rowIndex, REGIST_FIELD_NAME, false);
                DataRow nRow = GetDataRow(_rowIndex);
                nRow[REGIST_FIELD_NAME] = false;
                nRow.AcceptChanges();
            }
            return true;
        }

        /// <summary>
        /// Checks for an existing link before a single-row write: with _isAdd, null and a message
        /// when the link is already there, otherwise an empty string; without _isAdd, null and a
        /// message when it is missing, otherwise its nidx. Callers only test for null.
        /// </summary>
        private string DataExist(bool _isAdd, int _rowIndex)
        {
            string query = string.Empty;
            if (myTabCtrl.SelectedIndex == 0)
            {
                // Tab 0 checks the chosen customer with this row's category; tab 1 checks this
                // row's customer with the chosen category; the biztype always follows rdoBuy.
                query = " SELECT nidx FROM customer_x_product_category WHERE ccode = " + fbCustomers.Code +
                " AND prod_cate_code = " + GetRowKeySetTable(_rowIndex) + " AND bizType = " + (rdoBuy.IsChecked == true ? (int)BizMode.BUY : (int)BizMode.SALE);
            }
            else
            {
                query = " SELECT nidx FROM customer_x_product_category WHERE ccode = " + GetRowKeySetTable(_rowIndex) +
                " AND prod_cate_code = " + cmbProd_cate_code.SelectedValue?.ToString() + " AND bizType = " + (rdoBuy.IsChecked == true ? (int)BizMode.BUY : (int)BizMode.SALE);
            }
            DataTable nTable = GVar.Db.GetDataTable(query);

            if (_isAdd)
            {
                if (nTable.Rows.Count >= 1)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05209);
                    return null;
                }
                return "";
            }
            else
            {
                if (nTable.Rows.Count <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05231);
                    return null;
                }
                return nTable.Rows[0][X_CODE_NAME].ToString();
            }
        }

        private string GetRowKeySetTable(int _rowHandle)
        {
            // Negative handles, such as group or new-item rows, give null, which then lands as an
            // empty value in the SQL of the caller.
            if (_rowHandle < 0) return null;

            DataRowView rv;
            if (myTabCtrl.SelectedIndex == 0)
            {
                rv = dataGrid1.GetRow(_rowHandle) as DataRowView;
                // When the handle gives no DataRowView the first row is used instead.
                if (rv == null) rv = dataGrid1.GetRow(0) as DataRowView;
            }

            else
            {
                rv = dataGrid2.GetRow(_rowHandle) as DataRowView;
                if (rv == null) rv = dataGrid2.GetRow(0) as DataRowView;
            }
            // Returns the code column as a string: a category code on tab 0, a customer code on
            // tab 1.
            return rv.Row[CODE_NAME].ToString();
        }

        private DataRow GetDataRow(int _rowIndex)
        {
            DataRow nRow = null;
            if (myTabCtrl.SelectedIndex == 0)
            {
                // The row is found again in the source table by code through a DataTable.Select
                // expression; the value is inserted unquoted, so the code is compared as a number,
                // e.g. " code = 105".
                string nCode = dataGrid1.GetCellValue(_rowIndex, CODE_NAME).ToString();
                string nWhere = " code = " + nCode;
                DataRow[] rows = m_dtTable.Select(nWhere);
                // Any result other than exactly one match gives null.
                if (rows.Length == 1)
                {
                    nRow = rows[0];
                }
            }
            else
            {
                string nCode = dataGrid2.GetCellValue(_rowIndex, CODE_NAME).ToString();
                string nWhere = " code = " + nCode;
                DataRow[] rows = m_dtTable_C.Select(nWhere);
                if (rows.Length == 1)
                {
                    nRow = rows[0];
                }
            }
            
            return nRow;
        }

        /// <summary>
        /// Toggles every row chosen with the selection rectangle: each linked row is removed and
        /// each unlinked row added, using the row's own regist value.
        /// </summary>
        private void ChangeMutilRowState()
        {
            MjDataGrid nGridControl;
            if (myTabCtrl.SelectedIndex == 0)
            {
                nGridControl = dataGrid1;
            }
            else
            {
                nGridControl = dataGrid2;
            }

            if (nGridControl == null) return;
            if (nGridControl.SelectedItems == null) return;

            // A single selected row is left to the normal cell edit or double click, so only
            // rectangles of two or more rows act here.
            if (nGridControl.SelectedItems.Count <= 1) return;

            ProgressDialog pDlg = new ProgressDialog();
            pDlg.Show(this.Owner, Properties.Resources.Str05232, (double)nGridControl.SelectedItems.Count);

            // The selection is copied to a list before the loop, because the loop changes the rows
            // it walks over.
            List<DataRowView> objectList = nGridControl.SelectedItems.OfType<DataRowView>().ToList();
            foreach (DataRowView rv in objectList)
            {
                pDlg.Increase();
                // regist is changed after each call whatever the call returned, so a refused write
                // still flips the local value.
                if (Convert.ToBoolean(rv.Row[REGIST_FIELD_NAME]))
                {
                    DataDeleteMutil(rv.Row);
                    rv.Row[REGIST_FIELD_NAME] = 0;
                }
                else
                {
                    DataAddMutil(rv.Row);
                    rv.Row[REGIST_FIELD_NAME] = 1;
                }
            }
            pDlg.Close();
            // Clearing the selection afterwards stops the next mouse-up from applying the same
            // toggle again.
            nGridControl.SelectedItems.Clear();
        }

        /// <summary>
        /// Row-based variant of DataDelete used by rectangle selection; it takes the key from the
        /// DataRow instead of a grid handle and accepts all changes of the active table on success.
        /// </summary>
        private bool DataDeleteMutil(DataRow _nRow)
        {
            string nWhere = string.Empty;
            string nDeleteQuery = string.Empty;
            if (myTabCtrl.SelectedIndex == 0)
            {
                if (fbCustomers.ResultMutiCode != "" && fbCustomers.ResultMutiCode != null)
                {
                    nWhere = "ccode " + fbCustomers.ResultMutiCode;
                }
                else
                {
                    // For one customer the link must exist; DataExistMutil shows a message and
                    // returns null when it does not.
                    if (DataExistMutil(false, _nRow) == null) return false;
                    nWhere = "ccode = " + fbCustomers.Code;
                }
                nDeleteQuery = "DELETE FROM " + X_TABLE_NAME + " WHERE " + nWhere + " AND prod_cate_code = " + _nRow[CODE_NAME] + " AND biztype = " + (int)m_BizMode;
                // A DELETE that removes nothing returns false before the table's changes are
                // accepted.
                if (GVar.Db.ExecuteNonQuery(nDeleteQuery) <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05208);
                    return false;
                }
                m_dtTable.AcceptChanges();
            }
            else
            {
                nDeleteQuery = "DELETE FROM " + X_TABLE_NAME + " WHERE ccode = " + _nRow[CODE_NAME] + " AND prod_cate_code = " + cmbProd_cate_code.SelectedValue?.ToString() + " AND biztype = " + (int)m_BizMode;

                if (GVar.Db.ExecuteNonQuery(nDeleteQuery) <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str05208);
                    return false;
                }
                m_dtTable_C.AcceptChanges();
            }
            return true;
        }

        /// <summary>
        /// Row-based variant of DataAdd; multi-customer mode inserts only the missing customer
        /// pairs, and the other modes check first that the link does not exist.
        /// </summary>
        private bool DataAddMutil(DataRow _nRow)
        {
            string nInsertQuery = string.Empty;
            if (myTabCtrl.SelectedIndex == 0)
            {
                if (fbCustomers.ResultMutiCode != "" && fbCustomers.ResultMutiCode != null)
                {
                    nInsertQuery = "INSERT INTO " + X_TABLE_NAME + " (ccode, prod_cate_code, biztype, data_created, data_creator) " +
                        " SELECT c.code, " + _nRow[CODE_NAME] + ", " + (int)m_BizMode + ", NOW(), " + GVar.LoginUser.UserCode + " FROM customers AS c " +
                        " LEFT JOIN customer_x_product_category AS cp ON (c.code = cp.ccode AND cp.prod_cate_code = " + _nRow[CODE_NAME] + " AND cp.biztype = " + (int)m_BizMode + ")" +
                        " WHERE code " + fbCustomers.ResultMutiCode + " AND cp.prod_cate_code IS NULL";
                }
                else
                {
                    if (DataExistMutil(true, _nRow) == null) return false;

                    nInsertQuery = "INSERT INTO " + X_TABLE_NAME + " (ccode, prod_cate_code, biztype, data_created, data_creator) " +
                        " VALUES ( " + fbCustomers.Code + ", " + _nRow[CODE_NAME] + ", " + (int)m_BizMode + ", NOW(), " + GVar.LoginUser.UserCode + " )";
                }
                // As in DataAdd, zero affected rows is treated as an error only when one customer
                // is chosen.
                if (GVar.Db.ExecuteNonQuery(nInsertQuery) <= 0)
                {
                    if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str04448);
                        return false;
                    }
                }
                // Accepts all pending changes of m_dtTable, not only this row's.
                m_dtTable.AcceptChanges();
            }
            else
            {
                if (DataExistMutil(true, _nRow) == null) return false;

                nInsertQuery = "INSERT INTO " + X_TABLE_NAME + " (ccode, prod_cate_code, biztype, data_created, data_creator) " +
                  " VALUES ( " + _nRow[CODE_NAME] + ", " + cmbProd_cate_code.SelectedValue?.ToString() + ", " + (int)m_BizMode + ", NOW(), " + GVar.LoginUser.UserCode + " )";

                if (GVar.Db.ExecuteNonQuery(nInsertQuery) <= 0)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str04448);
                    return false;
                }

                m_dtTable_C.AcceptChanges();
            }
            return true;
        }

        /// <summary>
        /// Same checks and return values as DataExist, with the key taken from the given DataRow's
        /// code instead of a grid row handle.
        /// </summary>
        private string DataExistMutil(bool _isAdd, DataRow _ExistRow)
        {
            string query = string.Empty;

            if (myTabCtrl.SelectedIndex == 0)
            {
                query = " SELECT nidx FROM customer_x_product_category WHERE ccode = " + fbCustomers.Code +
                " AND prod_cate_code = " + _ExistRow[CODE_NAME] + " AND bizType = " + (rdoBuy.IsChecked == true ? (int)BizMode.BUY : (int)BizMode.SALE);
                   
                DataTable nTable = GVar.Db.GetDataTable(query);

                if (_isAdd)
                {
                    if (nTable.Rows.Count >= 1)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str05209);
                        return null;
                    }
                    return "";
                }
                else
                {
                    if (nTable.Rows.Count <= 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str05231);
                        return null;
                    }
                    return nTable.Rows[0][X_CODE_NAME].ToString();
                }
            }
            else
            {
                query = " SELECT nidx FROM customer_x_product_category WHERE ccode = " + _ExistRow[CODE_NAME] +
                " AND prod_cate_code = " + cmbProd_cate_code.SelectedValue?.ToString() + " AND bizType = " + (rdoBuy.IsChecked == true ? (int)BizMode.BUY : (int)BizMode.SALE);

                DataTable nTable = GVar.Db.GetDataTable(query);

                if (_isAdd)
                {
                    if (nTable.Rows.Count >= 1)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str05209);
                        return null;
                    }
                    return "";
                }
                else
                {
                    if (nTable.Rows.Count <= 0)
                    {
                        MsgBox.ShowInformation(Properties.Resources.Str05231);
                        return null;
                    }
                    return nTable.Rows[0][X_CODE_NAME].ToString();
                }
            }
        }
        #region -- Selection rectangle --        

        private void dataGrid1_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A left-button release with rectangle selection on applies ChangeMutilRowState to
            // whatever the rectangle covered; the wait cursor is shown while the database calls
            // run.
            if (myTabCtrl.SelectedIndex == 0)
            {
                if (dataGridView.ShowSelectionRectangle == true)
                {
                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    ChangeMutilRowState();
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    return;
                }
            }
            else
            {
                if (dataGridView2.ShowSelectionRectangle == true)
                {
                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    ChangeMutilRowState();
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                }
            }
        }

        private void dataGridView_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {            
            // SelectAll is posted to the dispatcher so it runs after the editor has finished
            // showing; called directly, the editor's own setup could reset the selection.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
        {
            if (myTabCtrl.SelectedIndex == 0)
            {
                // The selection is cleared before the mode changes, so rows chosen under the old
                // mode are not toggled on the next mouse-up.
                dataGrid1.SelectedItems.Clear();
                if (chkShowRectangle.IsChecked == false)
                {
                    dataGridView.ShowSelectionRectangle = false;
                }
                else
                {
                    dataGridView.ShowSelectionRectangle = true;
                }
            }
            else
            {
                dataGrid2.SelectedItems.Clear();
                if (chkShowRectangle.IsChecked == false)
                {
                    dataGridView2.ShowSelectionRectangle = false;
                }
                else
                {
                    dataGridView2.ShowSelectionRectangle = true;
                }
            }

            // Stored as "True" or "False"; MdiChildCommon_Loaded reads it back and applies it to
            // both grids, while this handler changes only the grid of the active tab.
            m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());
        }

        private void dataGrid1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (myTabCtrl.SelectedIndex == 0)
            {
                // A press in the regist column turns the rectangle off so the checkbox click edits
                // one row; presses in other columns restore the rectangle from chkShowRectangle.
                if (dataGrid1.CurrentColumn.FieldName == REGIST_FIELD_NAME)
                {
                    dataGridView.ShowSelectionRectangle = false;
                    return;
                }

                if (chkShowRectangle.IsChecked == false)
                {
                    dataGridView.ShowSelectionRectangle = false;
                }
                else
                {
                    dataGridView.ShowSelectionRectangle = true;
                }
            }
            else
            {
                if (dataGrid2.CurrentColumn.FieldName == REGIST_FIELD_NAME)
                {
                    dataGridView2.ShowSelectionRectangle = false;
                    return;
                }

                if (chkShowRectangle.IsChecked == false)
                {
                    dataGridView2.ShowSelectionRectangle = false;
                }
                else
                {
                    dataGridView2.ShowSelectionRectangle = true;
                }
            }
        }

        #endregion

        #region -- 거래처별카테고리 --

        private void myTabCtrl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips the first selection; later tab changes restore the shared select-all checkbox
            // and its label from the state remembered for the new tab.
            if (e.RemovedItems.Count == 0) return;
            if (myTabCtrl.SelectedIndex == 0)
                chkSelectAll.IsChecked = bSelectAllState_1;
            else

                chkSelectAll.IsChecked = bSelectAllState_2;
            if (chkSelectAll.IsChecked == true)
                chkSelectAll.Content = Properties.Resources.Str05215;
            else
                chkSelectAll.Content = Properties.Resources.Str00468;

        }
        
        private void cmbProd_cate_code_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips the first selection; a new category re-queries tab 1.
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
            // As in cmbProdCate_SelectionChanged, only the remembered tab 1 state is reset, not
            // the checkbox itself.
            if (chkSelectAll.IsChecked == true)
                bSelectAllState_2 = false;
        }

        private void btnProd_Click(object sender, RoutedEventArgs e)
        {
            // Opens the category picker in insert mode; its result becomes the tab 1 category and
            // a query runs, and if the value changed the selection handler also raises a query.
            ProductCategoryPopUpWindow form = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.INSERT);
            form.Owner = this.Owner;
            if ((bool)form.ShowDialog())
            {
                cmbProd_cate_code.SelectedValue = form.Code_Result;
                ControlsUtil.PerformClick(btnQuery);
            }
        }

        /// <summary>
        /// Each customer-category filter re-queries tab 1 on change, skipping the first selection
        /// made while filling.
        /// </summary>
        private void cmbCustCate_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCustCate2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCustCate3_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        #endregion

        #region -- 거래처 카테고리 복사 --

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copying works only from tab 0, where one customer's category links are shown.
            if (myTabCtrl.SelectedIndex != 0)
            {
                MsgBox.ShowInformation("거래처 기준에서만 사용가능합니다.");
                return;
            }

            // Without a chosen customer nothing happens and no message is shown.
            if (fbCustomers.Code == string.Empty) return;

            bool bFirst = false;
            // At least one row must be linked; otherwise there is nothing to copy and a message is
            // shown.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                bool nIsRegist = Convert.ToBoolean(m_dtTable.Rows[i][REGIST_FIELD_NAME]);
                if (nIsRegist == true)
                {
                    bFirst = true;
                    break;
                }
            }

            if (bFirst == false)
            {
                MsgBox.ShowInformation("지정된 상품 소분류가 없습니다.");
                return;
            }

            string nCustomerName = string.Empty;
            int nCcode = 0;
            // The office passed to the copy window is the login user's office, not the one
            // selected in cmbOffice.
            int nOcode = GVar.LoginUser.OfficeCode;
            nCustomerName = fbCustomers.Text;
            // The customer code must be an integer string; in multi-customer mode fbCustomers.Code
            // may not hold one.
            nCcode = int.Parse(fbCustomers.Code.ToString());
            // The copy window receives the current mode, the loaded category table with its regist
            // values, and the customer's name and code; nothing here re-queries after it closes.
            CustomerXProductCopyCategoryWindow nForm = new CustomerXProductCopyCategoryWindow(m_BizMode, m_dtTable, nCustomerName, nCcode, nOcode);
            nForm.Owner = this.Owner;
            nForm.ShowDialog();
        }

        #endregion
    }
}
