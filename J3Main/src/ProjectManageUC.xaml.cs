/*
 * Hosts a two-grid project management screen: a customer list filtered by purchase/sales mode, and
 * a project list built from a joined SQL query. It shows either the projects linked to the focused
 * customer or, when "show all" is on, every project in the office. Loading restores saved filter
 * settings, and after rendering it loads customers first and then projects, because the project
 * query reads the focused customer row. Add, edit, delete and link actions change the database and
 * then update the project table, either by patching rows in place or by reloading it. A running
 * total count is kept alongside the visible row count.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.ComponentModel;
using System.Printing;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;

using J3Main;
using J3Main.Modules;
using J3Main.UserControls;
using J3Main.DbObject;
using J3Main.ZALRORIA;


namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class ProjectManageUC : MdiChildCommon
    {
        /// <summary>
        /// Database helper for the project table, used for row deletion and for inserting
        /// customer-project links and opening balances.
        /// </summary>
        private ProjectTable m_dbObject;
        /// <summary>
        /// Customer rows with columns ccode, code1 and comp_alias; many handlers treat null or zero
        /// rows as "no customers registered" and refuse to continue.
        /// </summary>
        private DataTable m_CustomerTable;
        /// <summary>
        /// Current project result set bound to the right grid; it is replaced on every reload and
        /// patched in place after edits and deletes.
        /// </summary>
        private DataTable m_ProjectTable;
        /// <summary>
        /// Per-form user settings, read on load and written whenever a checkbox or the
        /// business-mode combo changes.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Project finder parameters; CCode is set when a customer is picked so the finder lists
        /// only that customer's projects.
        /// </summary>
        private ProjectFindWindow.Params m_parm;
        /// <summary>
        /// Customer finder parameters, whose BizMode follows the combo box.
        /// </summary>
        private CustomersFindWindow.Params m_parm2;
        private BizMode m_bizmode;
        /// <summary>
        /// Total registered project count shown in the footer; -1 until the window finishes
        /// rendering, then raised or lowered by one on each add, delete or customer move.
        /// </summary>
        private int m_countAll = -1;

        public ProjectManageUC()
        {
            InitializeComponent();

            m_dbObject = new ProjectTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);// 폼마다의 설정을 인스턴스 생성/소멸함과 동시에 DB에서 바로 Read/Write 하고자 할 경우 사용
            // Grid layouts are stored under the form configuration's ID, so the form config must
            // exist before this call.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }


        /// <summary>
        /// Returns early and closes the window if the shared load step fails, so none of the
        /// controls below get configured.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }
            searchLimitBox.Setting(m_cfgForm);

            InitSpread();
            
            // Each search field uses the g. alias, which matches the constrt alias in
            // GetSqlSelect, because the box's SQL is inserted directly into the project WHERE
            // clause.
            ArrayList lstSearchItem = new ArrayList ();
            lstSearchItem.Add(new SearchManageBox.SearchItem("g.code", Properties.Resources.Str00270, true));
            lstSearchItem.Add(new SearchManageBox.SearchItem("g.const_name", Properties.Resources.Str05562, false));
            lstSearchItem.Add(new SearchManageBox.SearchItem("g.cust_charge_name", Properties.Resources.Str02314, false));
            lstSearchItem.Add(new SearchManageBox.SearchItem("g.hpno", Properties.Resources.Str00185, false));
            lstSearchItem.Add(new SearchManageBox.SearchItem("g.faxno", Properties.Resources.Str00189, false));
            lstSearchItem.Add(new SearchManageBox.SearchItem("g.start_date", Properties.Resources.Str02329, false));
            lstSearchItem.Add(new SearchManageBox.SearchItem("g.complete_date", Properties.Resources.Str02330, false));
            lstSearchItem.Add(new SearchManageBox.SearchItem("g.remarks", Properties.Resources.Str00034, false));  

            searchManageBox_Project.Setting(lstSearchItem, 1, m_cfgForm);

            // Both checkbox states are stored as "True"/"False" strings, with false as the default
            // on first use.
            chkShowAllProj.IsChecked = bool.Parse(m_cfgForm.GetValue("프로젝트관리_전체보기", false.ToString()));
            chkHidden.IsChecked = bool.Parse(m_cfgForm.GetValue("프로젝트관리_숨김보기", false.ToString()));

            // In "show all" mode the customer grid is hidden, since projects are not filtered by
            // customer.
            if (chkShowAllProj.IsChecked == true)
            {
                customerGrid.Visibility = Visibility.Hidden;
            }
            else
            {
                customerGrid.Visibility = Visibility.Visible;
            }            

            m_parm = new ProjectFindWindow.Params("");
            m_parm.Ocode = GVar.LoginUser.OfficeCode;
            fbProject.Parms = m_parm;

            // 거래처검색
            m_parm2 = new CustomersFindWindow.Params("");
            // The combo index defaults to 1 (sales) when the saved value is missing or not an
            // integer.
            int index = 0;
            //매입매출 콤보 설정
            if (!int.TryParse(m_cfgForm.GetValue("프로젝트관리_거래처검색", "1"), out index))
            {
                index = 1;
            }
            // Setting the index here fires cmbBizMode_SelectionChanged with no removed items,
            // which that handler ignores, so the mode is mapped again below.
            cmbBizMode.SelectedIndex = index;

            // Index 0 maps to purchase, 1 to sales and 2 to both; the result chooses which
            // customers the finder and the customer grid list.
            switch (cmbBizMode.SelectedIndex)
            {
                case 0:
                    m_bizmode = BizMode.BUY;
                    break;
                case 1:
                    m_bizmode = BizMode.SALE;
                    break;
                case 2:
                    m_bizmode = BizMode.BOTH;
                    break;
            }
            

            m_parm2.BizMode = m_bizmode;

            m_parm2.Ocode = GVar.LoginUser.OfficeCode;
            fbCustomersBuy.Parms = m_parm2;

            // The copy-all button only appears when that add-on service is enabled in the database
            // configuration.
            if (GVar.ConfigDB.AddonJHService)
            {
                btnAllCopy.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Both grids use the read-only view style; the two opening-balance columns are shown as
        /// numbers with thousand separators, using the configured number of amount decimals.
        /// </summary>
        private void InitSpread()
        {
            dataGridCustomer.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW); 

            dataGridProject.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);

            dataGridProject.SetColumnTypeNumber("begin_recvbl", GVar.ConfigDB.OptAmtDecNum, false, false, thousandSeparator: true);
            dataGridProject.SetColumnTypeNumber("begin_arrear", GVar.ConfigDB.OptAmtDecNum, false, false, thousandSeparator: true);
        }

        /// <summary>
        /// The permission check runs after rendering and closes silently when view/use rights are
        /// missing.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, _isShowMsg: false))
            {
                this.Close();
                return;
            }

            // The total is the table's row count minus one; from here on it is adjusted by hand,
            // not re-queried.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, "", false) - 1;


            // Customers are loaded before the query click, because btnQuery does nothing while the
            // customer table is empty.
            this.btnCustRefresh.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }


        /// <summary>
        /// Shared closing logic runs first, then both grids save their column layouts.
        /// </summary>
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGridCustomer.MjSaveLayout();
            dataGridProject.MjSaveLayout();
        }

        /// <summary>
        /// Function keys are mapped to toolbar buttons only when no modifier is held: F2 add, F3
        /// edit, F4 delete, F5 query, F7 print, F8 Excel, F9 link projects, Esc close.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnAdd);
                e.Handled = true;
            }
            else if (e.Key == Key.F3 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnEdit);
                e.Handled = true;
            }
            else if (e.Key == Key.F4 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnDel);
                e.Handled = true;
            }
            else if (e.Key == Key.F5 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                //* 상세보기창에서 ESC키에 의한 창닫힘을 방지
                if (dataGridCustomer.View.ActiveEditor != null)
                    return;

                if (dataGridProject.View.ActiveEditor != null)
                    return;

                // Escape closes the window only when neither grid has an active cell editor and no
                // modifier is pressed.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(this.btnClose);
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.F7 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnPrint);
                e.Handled = true;
            }
            else if (e.Key == Key.F8 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnExcel);
                e.Handled = true;
            }
            else if (e.Key == Key.F9 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnLoad);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Printing requires the print permission flag; output is landscape with the window title
        /// as heading and the office name on the left.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            var printContent = new MjDataGridPrintContent();
            printContent.Header.Title = Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            printContent.IsLandscape = true;

            dataGridProject.PrintDialog(printContent);            
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGridProject, false); 
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Does nothing until at least one customer row is loaded, since the project filter depends
        /// on the focused customer.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (m_CustomerTable != null && m_CustomerTable.Rows.Count != 0)
            {
                this.Cursor = Cursors.Wait;
                Refresh_Sheet_Project();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Builds the customer query from office, visible (hidden = 0) rows and the business type
        /// as an integer, plus one customer code when the finder has a selection. For example,
        /// sales mode with finder code 12 adds "AND code = 12".
        /// </summary>
        private void Refresh_Sheet_Customer()
        {
            String sErrorMsg = string.Empty;

            // The grid is unbound before the table is cleared so it never shows a half-emptied
            // table.
            dataGridCustomer.ItemsSource = null;
            if (m_CustomerTable != null) m_CustomerTable.Clear();

            sErrorMsg = " SELECT code as ccode, code1, comp_alias FROM customers";
            sErrorMsg += " WHERE ocode = " + GVar.LoginUser.OfficeCode;
            sErrorMsg += " AND hidden = 0";
            sErrorMsg += " AND biztype = " + (int) m_bizmode;
                       

            if (fbCustomersBuy.Code != string.Empty) 
            {
                sErrorMsg += " AND code = " + fbCustomersBuy.GetCodeToInt(0);   
            }

            // order
            sErrorMsg += " ORDER BY code1, code, comp_alias";
            try
            {
                m_CustomerTable = GVar.Db.GetDataTable(sErrorMsg, true, false);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }
            // An empty result leaves the grid unbound; callers check the row count to decide
            // whether to send the user to customer management.
            if (m_CustomerTable.Rows.Count == 0) return;

            // A primary key on ccode lets later row lookups and deletes find customers by code.
            GVar.Db.CreateTablePrimaryKey(m_CustomerTable, "ccode");

            dataGridCustomer.ItemsSource = m_CustomerTable;
            dataGridCustomer.Focus();            
        }

        /// <summary>
        /// Reads the focused customer's ccode via the grid's row handle to list index mapping, so
        /// it stays correct when the grid is sorted. CCode stays -1 when no customers are loaded.
        /// </summary>
        private void Refresh_Sheet_Project()
        {
            int CCode = -1;
            if (m_CustomerTable != null)
            {
                if (m_CustomerTable.Rows.Count > 0)
                {
                    CCode = (int)m_CustomerTable.Rows[dataGridCustomer.GetListIndexByRowHandle(dataGridCustomer.View.FocusedRowHandle)]["ccode"];
                }
            }

            String sErrorMsg = string.Empty;

            dataGridProject.ItemsSource = null;
            if (m_ProjectTable != null) m_ProjectTable.Clear();

            // GetSqlSelect supplies only SELECT and FROM, so every filter below is appended after
            // a WHERE that excludes project code 0.
            sErrorMsg = GetSqlSelect();

            sErrorMsg += " WHERE g.code != 0 ";
            if (chkHidden.IsChecked == false)
            {
                sErrorMsg += " AND g.hidden = 0";
            }
            // The customer filter applies only in per-customer mode; in "show all" mode a project
            // linked to several customers appears once per customer.
            if (chkShowAllProj.IsChecked == false)
            {
                sErrorMsg += " AND cg.ccode = " + CCode;
            }                        
            sErrorMsg += " AND g.ocode = " + GVar.LoginUser.OfficeCode;

            // Free-text search conditions are wrapped in parentheses so any OR inside them cannot
            // escape the surrounding AND chain.
            if (! searchManageBox_Project.IsEmpty())
            {
                sErrorMsg += string.Format(" AND ({0})", searchManageBox_Project.GetSQL());
            }

            if (fbEmployees.Code != string.Empty) 
            {
                sErrorMsg += " AND g.charge_code = " + fbEmployees.GetCodeToInt(0);   
            }

            if (fbProject.Code != string.Empty) 
            {
                sErrorMsg += " AND g.code = " + fbProject.GetCodeToInt(0);   
            }       

                       
            // order
            if (chkShowAllProj.IsChecked == true)
            {
                sErrorMsg += " ORDER BY c.comp_name, c.code1, g.const_name, g.code";
            }
            else
            {
                sErrorMsg += " ORDER BY g.const_name, g.code";
            }

            try
            {
                m_ProjectTable = GVar.Db.GetDataTable(sErrorMsg, true, false);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
                return;
            }
            // On an empty result the grid stays unbound and the footer counts are not refreshed.
            if (m_ProjectTable.Rows.Count == 0) return;

            dataGridProject.ItemsSource = m_ProjectTable;
            RefreshDataCount();
        }

        /// <summary>
        /// Requires delete permission and a focused data row (row handle zero or above) before
        /// deleting.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL))
                return;

            if (dataGridProject.View.FocusedRowHandle < 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05422);
                return;
            }

            DataDelete(dataGridProject.View.FocusedRowHandle);
        }

        /// <summary>
        /// Deletes the project-customer pair in the focused row after a yes/no prompt; returns
        /// false on no selection, cancel or a failed database delete.
        /// </summary>
        private bool DataDelete(int _rowHandle)
        {
            //1.
            string sCode = GetRowKey(_rowHandle, 0);
            string sCCode = GetRowKey(_rowHandle, 1);

            if (sCode == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05556) == MessageBoxResult.No)
            {
                return false;
            }

            //2.
            if (!m_dbObject.DeleteRow(sCode, sCCode))
            {
                return false;
            }
           
            //3.
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);

            // In "show all" mode the table is reloaded, because the same project code can occur on
            // several rows. Otherwise code alone is unique, so it becomes the key and the row is
            // removed locally.
            if (chkShowAllProj.IsChecked == true)
            {
                Refresh_Sheet_Project();
            }
            else
            {
                string[] listKey = { "code" };

                GVar.Db.CreateTablePrimaryKey(m_ProjectTable, listKey);
                GVar.Db.DataRowDelete(m_ProjectTable, sCode);

                dataGridProject.View.Focus();
                // The local-removal path lowers the total by one; the reload path leaves the total
                // unchanged.
                m_countAll--;
                RefreshDataCount();
            }

            return true;
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Picking a customer clears the project finder and limits it to that customer, then
        /// reloads both grids in order so the project query sees the new customer list.
        /// </summary>
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            fbProject.ClearTextAndCode();
            m_parm.CCode = fbCustomersBuy.GetCodeToInt(0);
            fbProject.Parms = m_parm;

            Refresh_Sheet_Customer();
            Refresh_Sheet_Project();
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            
        }

        /// <summary>
        /// With no customers loaded, warns and opens customer management instead of the add dialog.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (m_CustomerTable == null || m_CustomerTable.Rows.Count == 0)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str05583, GMod.GetApplicationProductName());

                MdiChildCommon w = new CustomersManageUC();
                MainWindow main = (MainWindow)Application.Current.MainWindow;

                main.MdiChildShow(w);

                return;
            }

            var w2 = new ProjectSaveWindow(SaveMode.ADDNEW);
            w2.IsShowContinue = true; 
            w2.Owner = Window.GetWindow(this);
            // In per-customer mode the new project is pre-assigned to the focused customer; in
            // "show all" mode no customer is passed.
            if (customerGrid.Visibility == Visibility.Visible)
            {
                w2.CCode = m_CustomerTable.Rows[dataGridCustomer.GetListIndexByRowHandle(dataGridCustomer.View.FocusedRowHandle)]["ccode"].ToString();
            }
            // The save dialog reports each saved code through this handler, which patches the
            // grid.
            w2.CallerHandler = SaveWindowHandler;
            w2.ShowDialog();
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, _saveMode);
        }

        /// <summary>
        /// Fetches the single saved project with the shared select and merges it into the local
        /// table before a full reload.
        /// </summary>
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            string sErrorMsg = string.Format("{0} WHERE g.code = {1}", GetSqlSelect(), _code);

            DataRow dr = GVar.Db.GetDataRow(sErrorMsg);
            if (dr == null)
            {
                return;
            }

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    // ImportRow appends a copy of the fetched row, and the new last row is
                    // selected before the count rises by one.
                    m_ProjectTable.ImportRow(dr);
                    dataGridProject.SelectedItem = dataGridProject.GetRowByListIndex(m_ProjectTable.Rows.Count - 1);
                    // 총등록된 건수 변경
                    m_countAll++;
                    Refresh_Sheet_Project();
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    // In "show all" mode an edited project may span several rows, so the whole
                    // table is reloaded instead of patching one row.
                    if (chkShowAllProj.IsChecked == true)
                    {
                        Refresh_Sheet_Project();
                        RefreshDataCount();
                        break;
                    }
                    // A composite key on project code and ccode_p identifies the single row to
                    // overwrite for the focused customer.
                    string[] listKey = { "code", "ccode_p" };

                    GVar.Db.CreateTablePrimaryKey(m_ProjectTable, listKey);
                    GVar.Db.DataRowOverwrite(dr, m_ProjectTable);
                    Refresh_Sheet_Project();
                    break;
            }
        }

        /// <summary>
        /// Both counts use the "#,##0" format, so 12345 is shown as "12,345"; m_ProjectTable must
        /// not be null here.
        /// </summary>
        private void RefreshDataCount()
        {
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_ProjectTable.Rows.Count.ToString("#,##0");
        }

        /// <summary>
        /// Returns the shared SELECT with no WHERE, joining each project to its customer links,
        /// customers, the responsible employee and the opening balance for that customer-project
        /// pair. Left joins keep projects that have no customer or balance row, and DISTINCT
        /// collapses duplicate join rows. The customer code is aliased ccode_p, which GetRowKey and
        /// the row keys depend on.
        /// </summary>
        private string GetSqlSelect()
        {
            String sErrorMsg = string.Empty;

            sErrorMsg = " SELECT distinct g.code as code, g.const_name, e.name as proj_charge_name, g.cust_charge_name, g.hpno, g.faxno, g.start_date, g.complete_date, g.remarks, c.code as ccode_p, c.code1 AS ccode1, c.comp_name, f.begin_arrear, f.begin_recvbl, g.hidden" +
                      ",  g.zipcode, CONCAT(g.addr_m, ' ', g.addr_d) AS addr_m" + 
                      " FROM (((( constrt AS g" + 
                      " LEFT OUTER JOIN customer_x_constrt as cg ON (g.code = cg.gcode))" +
                      " LEFT OUTER JOIN customers AS c ON (c.code = cg.ccode))" +
                      " LEFT OUTER JOIN employees AS e ON (g.charge_code = e.code))" +
                      " LEFT OUTER JOIN constrt_begin_balance AS f ON (c.code = f.ccode AND g.code = f.gcode))";
            return sErrorMsg;
        }

        /// <summary>
        /// Opens the edit dialog for the focused project with its current customer code. Nothing
        /// changes unless the dialog returns true.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            string sCode = GetRowKey(dataGridProject.View.FocusedRowHandle, 0);

            if (sCode == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT, GMod.GetApplicationProductName());
                return;
            }

            var w = new ProjectSaveWindow(SaveMode.EDIT);
            w.IsShowContinue = false; 

            w.Owner = Window.GetWindow(this);
            w.Code = sCode;
            w.CCode = dataGridProject.GetCellValue(dataGridProject.View.FocusedRowHandle, "ccode_p").ToString();
            bool? result = w.ShowDialog();

            if (result == null) { return; }
            if (result == false) { return; }
            // If the dialog kept the same customer, the row is refreshed in place. If the customer
            // changed, the project no longer belongs to the current list, so it is removed locally
            // and the total drops by one.
            if (dataGridProject.GetCellValue(dataGridProject.View.FocusedRowHandle, "ccode_p").ToString() == w.CCode)
            {
                RefreshSheetRow(sCode, SaveMode.EDIT);
            }
            else
            {
                string[] listKey = { "code" };
                GVar.Db.CreateTablePrimaryKey(m_ProjectTable, listKey);
                GVar.Db.DataRowDelete(m_ProjectTable, sCode);
                dataGridProject.View.Focus();
                m_countAll--;
                RefreshDataCount();
            }
        }
                
        /// <summary>
        /// A _iType of 0 returns the project code and any other value returns ccode_p. A negative
        /// row handle returns null, which callers treat as "nothing selected".
        /// </summary>
        private string GetRowKey(int _rowHandle, int _iType = 0)
        {
            if (_rowHandle < 0)
            {
                return null;
            }

            DataRowView drv = dataGridProject.GetRow(_rowHandle) as DataRowView;

            if (_iType == 0)
            {
                return drv.Row["code"].ToString();
            }
            else
            {
                return drv.Row["ccode_p"].ToString();
            }
        }

        /// <summary>
        /// Ignores notifications without a routed event and the first binding, when there is no
        /// previous item. Otherwise it updates the customer labels and reloads that customer's
        /// projects.
        /// </summary>
        private void dataGridCustomer_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            if (e.RoutedEvent == null) { return; };
            if (e.OldItem == null || e.NewItem == null) { return; };

            DataRowView drv = (DataRowView)e.NewItem;

            lab_ccode.Content = Properties.Resources.Str02336 + " " + drv["code1"];
            lab_comp_name.Content = Properties.Resources.Str00517 + " " + drv["comp_alias"];

            Refresh_Sheet_Project();
            RefreshDataCount();
        }

        private void searchManageBox_Project_Query(object sender, EventArgs e)
        {
             
        }

        /// <summary>
        /// Reloads customers with a wait cursor. If none are found, sends the user to customer
        /// management; otherwise reloads projects.
        /// </summary>
        private void btnCustRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;

            Refresh_Sheet_Customer();

            if (m_CustomerTable == null || m_CustomerTable.Rows.Count == 0)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str05583, GMod.GetApplicationProductName());

                MdiChildCommon w = new CustomersManageUC();
                MainWindow main = (MainWindow)Application.Current.MainWindow;

                main.MdiChildShow(w);                
            }
            else
            {
                Refresh_Sheet_Project();
            }

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Toggles the customer grid and info panel, saves the choice and reloads the projects
        /// under the new filter.
        /// </summary>
        private void chkShowAllProj_Click(object sender, RoutedEventArgs e)
        {
            if (chkShowAllProj.IsChecked == true)
            {
                customerGrid.Visibility = Visibility.Hidden;
                pnlCustInfo.Visibility = Visibility.Hidden;
            }
            else
            {
                customerGrid.Visibility = Visibility.Visible;
                pnlCustInfo.Visibility = Visibility.Visible;
            }
            m_cfgForm.SetValue("프로젝트관리_전체보기", chkShowAllProj.IsChecked.ToString());
            Refresh_Sheet_Project();
        }

        /// <summary>
        /// A left double-click on a project row acts as the edit button.
        /// </summary>
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(btnEdit);
        } 
 
        /// <summary>
        /// Saves the hidden-project choice; when checked, the reload drops the "g.hidden = 0"
        /// filter.
        /// </summary>
        private void chkHidden_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("프로젝트관리_숨김보기", chkHidden.IsChecked.ToString());
            Refresh_Sheet_Project();
        }

        /// <summary>
        /// Links existing projects to the focused customer; this only works in per-customer mode
        /// with a visible customer row.
        /// </summary>
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            //거래처토글상태 나타내기
            if (chkShowAllProj.IsChecked == true)
            {
                MessageBox.Show(Properties.Resources.Str05585);
                return;
            }
            //거래처
            if (dataGridCustomer.VisibleRowCount <= 0)
            {
                return;
            }

            // Project codes already linked to the customer are joined with commas and a final "0".
            // Links to 5 and 9 give "5,9,0", and no links give "0", so the list is never empty and
            // has no trailing comma.
            string sProjs = "";
            string sSql = "";
            int iCCode = -1;
            int iProjCode = 0;

            iCCode = (int)dataGridCustomer.GetFocusedRowCellValue("ccode");
            sSql = " SELECT gcode FROM customer_x_constrt WHERE ccode = " + iCCode;
            foreach (DataRow dr in GVar.Db.GetDataTable(sSql, true, false).Rows)
            {
                sProjs += dr["gcode"]?.ToString() + ",";
            }
            sProjs += "0";  // 빈 0 배열추가
            // The finder is opened for all customers (CCode -1) with multi-select, and the
            // already-linked codes are passed as duplicates.
            var w2 = new ProjectFindWindow(new ProjectFindWindow.Params("") { Ocode = GVar.LoginUser.OfficeCode, CCode = -1, IsAllowMultiSelect = true, sDuplicateCodes = sProjs  });
            w2.ShowDialog();
 
            if (w2.DialogResult == true)
            {
                try
                {
                    // Each chosen project is checked for an existing link, then gets a link row
                    // and a zero opening balance, then is added to the grid. Processing stops at
                    // the first duplicate or failure, and projects linked before that point stay
                    // linked.
                    foreach (DataRow dr in w2.GetResultTable().Rows)
                    {
                        iProjCode = (int)dr["code"];

                        //이미 들어있는 프로젝트인지 체크
                        if (GVar.Db.GetRowCount("customer_x_constrt", "gcode = " + iProjCode + " AND ccode = " + iCCode) > 0)
                        {
                            MessageBox.Show(Properties.Resources.Str05557);
                            return;
                        }

                        if (!m_dbObject.InsertCustomer_x_ConstrtTable(iCCode, iProjCode))
                        {
                            MessageBox.Show(Properties.Resources.Str05586);
                            return;
                        }
                        
                        if (!m_dbObject.InsertProjectBeginBalanceTable(iCCode, iProjCode, 0, 0))
                        {
                            MessageBox.Show(Properties.Resources.Str05586);
                            return;
                        }

                        RefreshSheetRow(iProjCode.ToString(), SaveMode.ADDNEW);
                    }
                    FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
                }
                catch (Exception ex)
                {
                    GMod.ExceptionCommon(ex);
                }
            }
        }

        /// <summary>
        /// The initial selection made during loading has no removed items and is skipped, so the
        /// setting is not written back on load.
        /// </summary>
        private void cmbBizMode_SelectionChanged(object sender, SelectionChangedEventArgs e) 
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            switch (cmbBizMode.SelectedIndex)
            {
                case 0:
                    m_bizmode = BizMode.BUY;
                    break;
                case 1:
                    m_bizmode = BizMode.SALE;
                    break;
                case 2:
                    m_bizmode = BizMode.BOTH;
                    break;
            }

            m_parm2.BizMode = m_bizmode;
            // Updates the customer finder's mode and clears its text so a customer from the old
            // mode is not kept; the grids are not reloaded here.
            fbCustomersBuy.Parms = m_parm2;
            fbCustomersBuy.Text = "";

            m_cfgForm.SetValue("프로젝트관리_거래처검색", cmbBizMode.SelectedIndex.ToString());            
        }

        /// <summary>
        /// Opens the project copy dialog, which is only reachable when the add-on button was made
        /// visible on load.
        /// </summary>
        private void btnAllCopy_Click(object sender, RoutedEventArgs e)
        {
            CopyProjectWindow w = new CopyProjectWindow();
            w.ShowDialog();
        }
    }
}
