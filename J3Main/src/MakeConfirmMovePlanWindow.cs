/*
 * A WPF window that moves production-plan requests between two lists: requests with makefrim_yn =
 * 0, which can be confirmed, and requests with makefrim_yn = 1, whose confirmation can be
 * cancelled. Two radio buttons choose the mode, and the mode is stored in the per-user form
 * config. Set_Form swaps the visible grid row and enables the matching action button. btnQuery
 * reloads only the grid for the checked mode. ConfirmMain and ConfirmDelMain call
 * MakeRequestMstTable for each selected row, then remove the processed rows from the loaded
 * DataTable by midx. Pressing Enter or double-clicking in the confirmed grid returns that row's
 * midx through ResultMasterIdx and DialogResult.
 */
namespace J3Main
{
    using DevExpress.Xpf.Grid;
    using J3Main.DbObject;
    using J3Main.Modules;
    using J3Main.Properties;
    using J3Main.UserControls;
    using MjLib;
    using MjWpfForms;
    using MjWpfControls;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Markup;

    public partial class MakeConfirmMovePlanWindow : Window
    {
        /// <summary>
        /// Office code used in both queries. It starts at -1, and InitControls replaces -1 with the
        /// logged-in user's office code, so a caller can set another office before the window
        /// loads.
        /// </summary>
        public int m_ocode = -1;
        /// <summary>
        /// Rows for the confirm mode, bound to dataGrid_Stand_Main. It is null until the first
        /// RefreshSheet_Stand call and is reset to null at each query.
        /// </summary>
        private DataTable m_dtTable_Stand;
        /// <summary>
        /// Rows for the cancel mode, bound to dataGrid_ConFirm_Main. Its null state is what makes
        /// btnConfirmDel_Click return silently before any query has run.
        /// </summary>
        private DataTable m_dtTable_ConFirm;
        /// <summary>
        /// Form settings keyed by this class's type name. They hold the two radio states as the
        /// strings "True" and "False", and they are passed to the common load and close helpers.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Request-master access used for the per-row MakePlanConfirm and MakePlanConfirmCancel
        /// calls.
        /// </summary>
        private MakeRequestMstTable m_dbMst;
        /// <summary>
        /// Scratch buffer shared by ConfirmMain and ConfirmDelMain. Each of them clears it and then
        /// appends ",midx" for every row whose database call succeeded.
        /// </summary>
        private string m_sMidxNo;

        /// <summary>
        /// midx of the row picked in the confirmed grid. It stays -1 unless DataSelect succeeds.
        /// </summary>
        public int ResultMasterIdx { get; private set; }

        public MakeConfirmMovePlanWindow()
        {
            this.InitializeComponent();

            this.ResultMasterIdx = -1;
            this.m_ocode = -1;
            this.m_dbMst = new MakeRequestMstTable(GVar.Db);
            this.m_cfgForm = GMod.GetUserConfig(base.GetType().Name, 1);
            // The grid config is looked up through the form config's ID, so the constructor must
            // create m_cfgForm first.
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            this.ConfirmMain();
        }

        /// <summary>
        /// Returns without a message when no query has loaded the cancel-mode table. It warns when
        /// nothing is selected and otherwise runs ConfirmDelMain under a wait cursor.
        /// </summary>
        private void btnConfirmDel_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_dtTable_ConFirm == null)
            {
                return;
            }
            if (this.dataGrid_ConFirm_Main.SelectedItems.Count == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str05667);
            }
            else
            {
                base.Cursor = System.Windows.Input.Cursors.Wait;
                this.ConfirmDelMain();
                base.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// The two mode checks are independent, so only the grid whose radio is checked is
        /// reloaded. If neither radio is checked, nothing is queried.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (this.rdoMakeMode2.IsChecked == true)
            {
                if (this.m_dtTable_ConFirm != null)
                {
                    this.m_dtTable_ConFirm = null;
                }
                // The grid is unbound and its selection is cleared before the reload, so it never
                // shows or selects rows from the old table while the new one is built.
                this.dataGrid_ConFirm_Main.ItemsSource = null;
                this.dataGrid_ConFirm_Main.SelectedItems.Clear();
                base.Cursor = System.Windows.Input.Cursors.Wait;
                this.RefreshSheet_Confirm();
                base.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            if (this.rdoMakeMode1.IsChecked == true)
            {
                if (this.m_dtTable_Stand != null)
                {
                    this.m_dtTable_Stand = null;
                }
                this.dataGrid_Stand_Main.ItemsSource = null;
                this.dataGrid_Stand_Main.SelectedItems.Clear();
                base.Cursor = System.Windows.Input.Cursors.Wait;
                this.RefreshSheet_Stand();
                base.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Guard for ConfirmDelMain: it needs a loaded table, the grid, and at least one selected
        /// row. Each failure shows the same message pair and returns false.
        /// </summary>
        private bool ConfirmDel_Validate()
        {
            if (this.m_dtTable_ConFirm == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str08166, J3Main.Properties.Resources.Str01055);
                return false;
            }
            if (this.dataGrid_ConFirm_Main == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str08166, J3Main.Properties.Resources.Str01055);
                return false;
            }
            if (this.dataGrid_ConFirm_Main.SelectedItems.Count == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str08166, J3Main.Properties.Resources.Str01055);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Cancels confirmation for each selected row in the confirmed grid and shows a progress
        /// dialog sized to the selection count. Only rows whose MakePlanConfirmCancel call returned
        /// true are removed from m_dtTable_ConFirm afterwards. Removal waits until the loop ends
        /// because the loop enumerates the grid's SelectedItems, which come from that table.
        /// </summary>
        private void ConfirmDelMain()
        {
            string s = string.Empty;
            if (this.ConfirmDel_Validate())
            {
                ProgressDialog pd = new ProgressDialog();
                pd.Show(this.Owner, "생산계획 처리 취소 진행 중..", this.dataGrid_ConFirm_Main.SelectedItems.Count);
                this.m_sMidxNo = string.Empty;
                foreach (DataRowView drow in this.dataGrid_ConFirm_Main.SelectedItems)
                {
                    pd.Increase();
                    Thread.Sleep(1);
                    s = drow.Row["midx"].ToString();
                    // A false result leaves the row out of m_sMidxNo, so that row stays visible in
                    // the grid.
                    if (this.m_dbMst.MakePlanConfirmCancel(drow.Row))
                    {
                        m_sMidxNo = m_sMidxNo + string.Format(",{0}", s);
                    }
                }
                pd.Close();
                // Example: if midx 12 and 15 succeed, the buffer is ",12,15". Substring(1) drops
                // the leading comma, and Split gives "12" and "15", each passed to DataRowDelete.
                // If nothing succeeds, the buffer stays empty and no row is touched.
                if (m_sMidxNo != string.Empty)
                {
                    string[] ssArry = m_sMidxNo.Substring(1).Split(',');
                    for (int i = 0; i <= ssArry.Length - 1; i++)
                    {
                        GVar.Db.DataRowDelete(m_dtTable_ConFirm, ssArry[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Confirms each selected row in the confirm-mode grid through MakePlanConfirm, with a
        /// progress dialog. It then deletes the successfully confirmed rows from m_dtTable_Stand by
        /// midx, using the same buffer-then-split steps as ConfirmDelMain.
        /// </summary>
        private void ConfirmMain()
        {
            string s = string.Empty;
            if (this.Confirm_Validate())
            {
                ProgressDialog pd = new ProgressDialog();
                pd.Show(this.Owner, "생산계획 처리 진행 중..", this.dataGrid_Stand_Main.SelectedItems.Count);
                this.m_sMidxNo = string.Empty;
                foreach (DataRowView drow in this.dataGrid_Stand_Main.SelectedItems)
                {
                    pd.Increase();
                    Thread.Sleep(1);
                    s = drow.Row["midx"].ToString();
                    if (this.m_dbMst.MakePlanConfirm(drow.Row))
                    {
                        this.m_sMidxNo = this.m_sMidxNo + string.Format(",{0}", s);
                    }
                }
                pd.Close();
                // Rows that failed to confirm stay in the table, so the user can see them and
                // retry.
                if (this.m_sMidxNo != string.Empty)
                {
                    string[] ssArry = this.m_sMidxNo.Substring(1).Split(new char[] { ',' });
                    for (int i = 0; i <= (ssArry.Length - 1); i++)
                    {
                        GVar.Db.DataRowDelete(this.m_dtTable_Stand, ssArry[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Same three checks as ConfirmDel_Validate, applied to the confirm-mode table and grid.
        /// </summary>
        private bool Confirm_Validate()
        {
            if (this.m_dtTable_Stand == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str08166, J3Main.Properties.Resources.Str01055);
                return false;
            }
            if (this.dataGrid_Stand_Main == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str08166, J3Main.Properties.Resources.Str01055);
                return false;
            }
            if (this.dataGrid_Stand_Main.SelectedItems.Count == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str08166, J3Main.Properties.Resources.Str01055);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Enter in the confirmed grid picks the focused row, the same as a left double-click.
        /// </summary>
        private void dataGrid_ConFirm_Main_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.DataSelect();
            }
        }

        /// <summary>
        /// Reads the focused row of the confirmed grid's view, stores its midx, and sets
        /// DialogResult to true. In WPF, setting DialogResult closes a window opened with
        /// ShowDialog. A negative row handle means the focus is not on a data row, so only the
        /// not-selected message is shown.
        /// </summary>
        private void DataSelect()
        {
            int rowhandle = this.dataView_ConFirm_Main.FocusedRowHandle;
            if (rowhandle < 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_NOT_SELECT);
            }
            else
            {
                DataRowView drow = this.dataGrid_ConFirm_Main.GetRow(rowhandle) as DataRowView;
                if (drow == null)
                {
                    MessageBox.Show(J3Main.Properties.Resources.MSG_NOT_SELECT);
                }
                else
                {
                    // The midx column is unboxed straight to int, so the column must come back
                    // from the query as an Int32 value.
                    this.ResultMasterIdx = (int)drow.Row["midx"];
                    base.DialogResult = true;
                }
            }
        }

        private void dataView_ConFirm_Main_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DataSelect();
            }
        }

        /// <summary>
        /// A successful customer lookup re-runs the query at once, so the new customer filter is
        /// applied without pressing the query button.
        /// </summary>
        private void fbCustomer_AfterFind(object sender, bool succ)
        {
            if (succ)
            {
                ControlsUtil.PerformClick(this.btnQuery);
            }
        }

        /// <summary>
        /// Called from Window_Loaded. It sets the date range to today, fixes the office code, and
        /// points the customer finder at sales customers of that office. It then restores the radio
        /// state from config before Set_Form and InitSpread. It always returns true.
        /// </summary>
        private bool InitControls()
        {
            this.termDealdate.ToDay();
            if (this.m_ocode == -1)
            {
                this.m_ocode = GVar.LoginUser.OfficeCode;
            }
            CustomersFindWindow.Params parm = new CustomersFindWindow.Params("");
            parm.Ocode = this.m_ocode;
            parm.BizMode = BizMode.SALE;
            this.fbCustomer.Parms = parm;
            // The stored values are compared to bool.ToString() text. A missing key defaults to
            // "False", which leaves that radio as the markup set it.
            if (this.m_cfgForm.GetValue("rdoMakeMode2", false.ToString()) == true.ToString())
            {
                this.rdoMakeMode2.IsChecked = true;
            }
            if (this.m_cfgForm.GetValue("rdoMakeMode1", false.ToString()) == true.ToString())
            {
                this.rdoMakeMode1.IsChecked = true;
            }
            this.Set_Form();
            this.InitSpread();
            return true;
        }

        /// <summary>
        /// Applies the shared view style and SUM summaries to both grids, and formats their qty
        /// columns with the configured quantity decimal places.
        /// </summary>
        private void InitSpread()
        {
            this.dataGrid_Stand_Main.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM);
            this.dataGrid_Stand_Main.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
            this.dataGrid_ConFirm_Main.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM);
            this.dataGrid_ConFirm_Main.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);
        }

        /// <summary>
        /// Saves this radio's state and the opposite value for the other radio, so the config never
        /// holds both as "True". It then relayouts the form and re-runs the query for the new mode.
        /// </summary>
        private void rdoMakeMode1_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("rdoMakeMode1", this.rdoMakeMode1.IsChecked.ToString());
            if (this.rdoMakeMode1.IsChecked == true)
            {
                this.m_cfgForm.SetValue("rdoMakeMode2", "False");
            }
            else
            {
                this.m_cfgForm.SetValue("rdoMakeMode2", "True");
            }
            this.Set_Form();
            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Mirror of rdoMakeMode1_Click for the cancel mode.
        /// </summary>
        private void rdoMakeMode2_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("rdoMakeMode2", this.rdoMakeMode2.IsChecked.ToString());
            if (this.rdoMakeMode2.IsChecked == true)
            {
                this.m_cfgForm.SetValue("rdoMakeMode1", "False");
            }
            else
            {
                this.m_cfgForm.SetValue("rdoMakeMode1", "True");
            }
            this.Set_Form();
            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Builds and runs the cancel-mode query: requests with input_mode 0, confirm_yn 1 and
        /// makefrim_yn 1, filtered by office and request-date range. Unlike the stand query, it
        /// also returns the make date, make number and production-charge employee. The result
        /// replaces m_dtTable_ConFirm and is keyed on midx.
        /// </summary>
        private void RefreshSheet_Confirm()
        {
            string s = string.Empty;
            long custCode;
            s = "SELECT";
            s = s + " a.midx,";
            s = s + " a.makemode,";
            s = s + " CASE a.makemode WHEN 0 THEN '정생산' ELSE '역생산' END AS makemode_name,";
            s = s + " a.reqdate, a.reqnum,";
            s = s + " a.ccode, a.ocode, a.charge_code, a.confirm_yn,";
            // c1.cnt is the detail count minus one. Example: a request with three detail rows has
            // cnt 2, so pname shows one detail's name followed by the literal suffix with 2. A
            // single-row request has cnt 0 and shows the plain pname.
            s = s + " CASE c1.cnt WHEN 0 THEN b.pname ELSE CONCAT(b.pname, ' 외 ', c1.cnt, '건') END AS pname,";
            s = s + " IFNULL(c.code1,'') AS code1, IFNULL(c.comp_name,'') AS comp_name, IFNULL(c.comp_alias,'') AS comp_alias, ";
            s = s + " e.name AS charge_name, c1.qty,";
            s = s + " a.makedate, a.makenum, a.make_charge_code, e1.name AS make_charge_name";
            s = s + " FROM (((((makerequest_m AS a";
            s = s + " INNER JOIN makerequest_d AS b ON a.midx = b.midx)";
            s = s + " INNER JOIN";
            // The derived table c1 has one row per midx, with the detail count and the summed qty.
            // It applies the same filters as the outer query, so the totals cover only matching
            // requests.
            s = s + " (SELECT a.midx, COUNT(*) -1 AS cnt, sum(b.qty) AS qty";
            s = s + " FROM ((makerequest_m AS a";
            s = s + " INNER JOIN makerequest_d AS b ON a.midx = b.midx)";
            s = s + " LEFT JOIN customers AS c ON a.ccode = c.code)";
            s = s + " WHERE 1 = 1";
            s = s + " AND a.input_mode = 0";
            s = s + " AND a.confirm_yn = 1";
            s = s + " AND a.makefrim_yn = 1";
            s = s + string.Format(" AND a.ocode = {0}", this.m_ocode);
            s = s + string.Format(" and a.reqdate between '{0}' and '{1}'", this.termDealdate.Text1, this.termDealdate.Text2);
            // The customer filter is added only when the finder's code parses as a long. Any other
            // text silently drops the filter and returns every customer.
            if ((this.fbCustomer.Code != "") && (this.fbCustomer.Code != null) && long.TryParse(this.fbCustomer.Code, out custCode))
            {
                s = s + string.Format(" AND c.code = {0}", custCode);
            }
            // The INNER JOIN to c1 also removes outer rows whose midx did not pass the subquery's
            // filters.
            s = s + " GROUP BY a.midx) AS c1 ON a.midx = c1.midx)";
            // The INNER JOIN to employees drops requests whose charge_code has no employee row.
            s = s + " INNER JOIN employees AS e ON a.charge_code = e.code)";
            // Joins the production-charge employee (make_charge_code) for make_charge_name; a LEFT
            // JOIN keeps confirmed rows whose make_charge_code has no employee row.
            s = s + " LEFT JOIN employees AS e1 ON a.make_charge_code = e1.code)";
            s = s + " LEFT JOIN customers AS c ON a.ccode = c.code)";
            s = s + " WHERE 1 = 1";
            s = s + " AND a.input_mode = 0";
            s = s + " AND a.confirm_yn = 1";
            s = s + " AND a.makefrim_yn = 1";
            s = s + string.Format(" AND a.ocode = {0}", this.m_ocode);
            s = s + string.Format(" and a.reqdate between '{0}' and '{1}'", this.termDealdate.Text1, this.termDealdate.Text2);
            if ((this.fbCustomer.Code != "") && (this.fbCustomer.Code != null) && long.TryParse(this.fbCustomer.Code, out custCode))
            {
                s = s + string.Format(" AND c.code = {0}", custCode);
            }
            // Grouping by midx and the non-aggregated columns collapses the joined detail rows
            // back to one row per request.
            s = s + " GROUP BY a.midx, a.makemode, a.reqdate, a.reqnum,";
            s = s + " IFNULL(c.code1,''), IFNULL(c.comp_name,''), IFNULL(c.comp_alias,''), ";
            s = s + " a.ccode, a.ocode, a.charge_code, a.confirm_yn, c1.cnt, c1.qty,";
            s = s + " a.makedate, a.makenum, a.make_charge_code";
            s = s + " ORDER BY a.ccode, a.midx";
            // The previous table is disposed before being replaced. btnQuery_Click has already
            // unbound the grid from it.
            if (this.m_dtTable_ConFirm != null)
            {
                this.m_dtTable_ConFirm.Dispose();
            }
            this.m_dtTable_ConFirm = GVar.Db.GetDataTable(s, true, false);
            // Keys the table on midx, the same value that ConfirmDelMain later passes to
            // DataRowDelete.
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable_ConFirm, new string[] { "midx" });
            this.dataGrid_ConFirm_Main.ItemsSource = this.m_dtTable_ConFirm;
            // An empty result shows a one-second floating message. Otherwise focus moves into the
            // grid so Enter and the arrow keys work at once.
            if (this.m_dtTable_ConFirm.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_FIND_FAIL, false, 1000);
            }
            else
            {
                this.dataGrid_ConFirm_Main.View.Focus();
            }
        }

        /// <summary>
        /// Same query shape as RefreshSheet_Confirm, but for makefrim_yn = 0 and without the
        /// make-date and production-charge columns. It fills m_dtTable_Stand, which feeds
        /// ConfirmMain.
        /// </summary>
        private void RefreshSheet_Stand()
        {
            string s = string.Empty;
            long custCode;
            s = "SELECT";
            s = s + " a.midx,";
            s = s + " a.makemode,";
            s = s + " CASE a.makemode WHEN 0 THEN '정생산' ELSE '역생산' END AS makemode_name,";
            s = s + " a.reqdate, a.reqnum,";
            s = s + " a.ccode, a.ocode, a.charge_code, a.confirm_yn,";
            // Same pname rule as the confirmed query: a single detail shows its name, and more
            // details append the extra count.
            s = s + " CASE c1.cnt WHEN 0 THEN b.pname ELSE CONCAT(b.pname, ' 외 ', c1.cnt, '건') END AS pname,";
            s = s + " IFNULL(c.code1,'') AS code1, IFNULL(c.comp_name,'') AS comp_name, IFNULL(c.comp_alias,'') AS comp_alias, ";
            s = s + " e.name AS charge_name, c1.qty";
            s = s + " FROM ((((makerequest_m AS a";
            s = s + " INNER JOIN makerequest_d AS b ON a.midx = b.midx)";
            s = s + " INNER JOIN";
            s = s + " (SELECT a.midx, COUNT(*) -1 AS cnt, sum(b.qty) AS qty";
            s = s + " FROM ((makerequest_m AS a";
            s = s + " INNER JOIN makerequest_d AS b ON a.midx = b.midx)";
            s = s + " LEFT JOIN customers AS c ON a.ccode = c.code)";
            s = s + " WHERE 1 = 1";
            s = s + " AND a.input_mode = 0";
            s = s + " AND a.confirm_yn = 1";
            s = s + " AND a.makefrim_yn = 0";
            s = s + string.Format(" AND a.ocode = {0}", this.m_ocode);
            s = s + string.Format(" and a.reqdate between '{0}' and '{1}'", this.termDealdate.Text1, this.termDealdate.Text2);
            // Same non-numeric rule as the confirmed query: a customer code that does not parse as
            // a long adds no filter.
            if ((this.fbCustomer.Code != "") && (this.fbCustomer.Code != null) && long.TryParse(this.fbCustomer.Code, out custCode))
            {
                s = s + string.Format(" AND c.code = {0}", custCode);
            }
            s = s + " GROUP BY a.midx) AS c1 ON a.midx = c1.midx)";
            s = s + " INNER JOIN employees AS e ON a.charge_code = e.code)";
            s = s + " LEFT JOIN customers AS c ON a.ccode = c.code)";
            s = s + " WHERE 1 = 1";
            s = s + " AND a.input_mode = 0";
            s = s + " AND a.confirm_yn = 1";
            s = s + " AND a.makefrim_yn = 0";
            s = s + string.Format(" AND a.ocode = {0}", this.m_ocode);
            s = s + string.Format(" and a.reqdate between '{0}' and '{1}'", this.termDealdate.Text1, this.termDealdate.Text2);
            if ((this.fbCustomer.Code != "") && (this.fbCustomer.Code != null) && long.TryParse(this.fbCustomer.Code, out custCode))
            {
                s = s + string.Format(" AND c.code = {0}", custCode);
            }
            s = s + " GROUP BY a.midx, a.makemode, a.reqdate, a.reqnum,";
            s = s + " IFNULL(c.code1,''), IFNULL(c.comp_name,''), IFNULL(c.comp_alias,''), ";
            s = s + " a.ccode, a.ocode, a.charge_code, a.confirm_yn, c1.cnt, c1.qty";
            s = s + " ORDER BY a.ccode, a.midx";
            if (this.m_dtTable_Stand != null)
            {
                this.m_dtTable_Stand.Dispose();
            }
            // The new table is keyed on midx below, which matches the values ConfirmMain collects
            // for DataRowDelete.
            this.m_dtTable_Stand = GVar.Db.GetDataTable(s, true, false);
            GVar.Db.CreateTablePrimaryKey(this.m_dtTable_Stand, new string[] { "midx" });
            this.dataGrid_Stand_Main.ItemsSource = this.m_dtTable_Stand;
            if (this.m_dtTable_Stand.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_FIND_FAIL, false, 1000);
            }
            else
            {
                this.dataGrid_Stand_Main.View.Focus();
            }
        }

        /// <summary>
        /// Shows one grid row at full height and collapses the other to zero. It also colours the
        /// panel by mode and enables only the button that fits: confirm in mode 1, cancel in mode
        /// 2. If neither radio is checked, the layout is left as it was.
        /// </summary>
        private void Set_Form()
        {
            GridLengthConverter gconv = new GridLengthConverter();
            if (this.rdoMakeMode1.IsChecked == true)
            {
                this.rdf_1.Height = (GridLength)gconv.ConvertFromString("0");
                this.rdf_2.Height = (GridLength)gconv.ConvertFromString("1*");
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
                this.btnConfirm.IsEnabled = true;
                this.btnConfirmDel.IsEnabled = false;
            }

            if (this.rdoMakeMode2.IsChecked == true)
            {
                this.rdf_1.Height = (GridLength)gconv.ConvertFromString("1*");
                this.rdf_2.Height = (GridLength)gconv.ConvertFromString("0");
                ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
                this.btnConfirm.IsEnabled = false;
                this.btnConfirmDel.IsEnabled = true;
            }
        }

        /// <summary>
        /// Runs the common closing handler with the form config and saves the layout of
        /// dataGrid_Stand_Main.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, this.m_cfgForm);
            this.dataGrid_Stand_Main.MjSaveLayout();
        }

        /// <summary>
        /// The first query runs only after the content has rendered. By then Window_Loaded has
        /// restored the mode and set up the grids.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Closes the window if the common load step fails. Otherwise it initializes the controls,
        /// and a false result from that step also closes the window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                base.Close();
            }
            else if (!this.InitControls())
            {
                base.Close();
            }
        }

        /// <summary>
        /// Keyboard shortcuts: Esc closes, F4 cancels confirmation, F5 queries, and F7 confirms.
        /// Each acts only with no modifier keys held, and a handled key is marked so it does not
        /// reach the focused control.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    return;

                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnConfirmDel);
                        e.Handled = true;
                    }
                    return;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    return;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnConfirm);
                        e.Handled = true;
                    }
                    return;

                default:
                    return;
            }
        }
    }
}
