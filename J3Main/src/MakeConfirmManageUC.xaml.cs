/*
 * Lists production requests that are waiting for confirmation or already confirmed, and lets the
 * user confirm or un-confirm selected requests. Two radio buttons choose the mode: rdoMakeMode1
 * shows the pending grid (dataGrid1_Select, backed by m_dtTable_Select), and rdoMakeMode2 shows
 * the confirmed grid (dataGrid1, backed by m_dtTable). Set_Form hides the other grid and enables
 * only the matching action button. Every filter change ends in btnQuery_Click, which rebuilds the
 * SQL for the current mode and rebinds the grid. Confirming or cancelling updates makerequest_m
 * row by row, then drops the updated rows from the in-memory table by midx.
 */
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.XtraReports.UI;
using DevExpress.XtraScheduler;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MjWpfForms;
using MjWpfControls;
using Properties = J3Main.Properties;
using J3Main.UserControls;



namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class MakeConfirmManageUC : MdiChildCommon
    {
        #region 상수~

        #endregion

        #region 멤버~

        int m_key_code = -1;        //primary키
        /// <summary>
        /// Only its KeyField is read, by GetRowKey, to take the key column from a confirmed-grid
        /// row.
        /// </summary>
        private MakeRequestMstTable m_dbObject;
        /// <summary>
        /// Rows of the confirmed list bound to dataGrid1; its primary key is midx, which
        /// ConfirmDelMain uses to remove cancelled rows.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Rows of the pending list bound to dataGrid1_Select; its primary key is midx, which
        /// ConfirmMain uses to remove confirmed rows.
        /// </summary>
        private DataTable m_dtTable_Select;
        /// <summary>
        /// Per-form settings store that keeps filter, mode and expander state between sessions;
        /// m_cfgGrid is the grid layout store keyed by this store's ID.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;
        private MjLib.IConfigManager m_cfgGrid;
        /// <summary>
        /// Comma-led list of the midx values whose UPDATE touched a row, for example ",12,15". Both
        /// ConfirmMain and ConfirmDelMain reset and rebuild it.
        /// </summary>
        string m_sMidxNo;
        /// <summary>
        /// Search parameters handed to fbCustomers; its Ocode decides which office's customers the
        /// finder offers and is kept in step with cmbOffice.
        /// </summary>
        private CustomersFindWindow.Params m_parm_cust = new CustomersFindWindow.Params("");

        /// <summary>
        /// When not empty, Window_Loaded selects this office code in cmbOffice instead of the login
        /// user's office.
        /// </summary>
        private string m_sOcode = "";
        /// <summary>
        /// Cleared by Set_Form while it sets cmbOffice in code, so cmbOffice_SelectionChanged does
        /// not re-query or reset the customer filter for that change.
        /// </summary>
        private bool m_ChangeOcodeSearchYn = true;

        #endregion

        #region 주요메서드~

        #region MakeConfirmManageUC() - 생성자

        /// <summary>
        /// Only creates the table object and the settings stores; controls are filled later in
        /// Window_Loaded.
        /// </summary>
        public MakeConfirmManageUC()
        {
            InitializeComponent();
            m_dbObject = new MakeRequestMstTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid store is looked up by the form store's ID, so the form store must be
            // created first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        #endregion

        #region Window_Loaded() - 윈도창 로딩시
        /// <summary>
        /// Restores the saved filters and mode, sets default values, and then lays out the form and
        /// grids; no query runs here.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the panel closes before any control is filled.
            if (!LoadedCommon(m_cfgForm)) { Close(); return; }

            // 거래처 조회조건 설정(출고담당 거래처만 검색)
            m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;
            m_parm_cust.BizMode = BizMode.SALE;
            fbCustomers.Parms = m_parm_cust;

            //기본조회기간: 금월 1일 ~ 금일
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // SelectedDate1 has just been moved back to day 1 of its month; for example, the 17th
            // gives AddDays(1 - 17) = AddDays(-16). The range end is today.
            dtpDate.SelectedDate2 = DateTime.Now;

            // 거래처 분류1~3 설정
            FillComboBoxUtil.Fill(cmbGroup1, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("cmbGroup1", "-1"));
            // Each category combo gets back the value its SelectionChanged handler saved, or -1
            // when nothing was saved.
            FillComboBoxUtil.Fill(cmbGroup2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, m_cfgForm.GetValue("cmbGroup2", "-1"));
            FillComboBoxUtil.Fill(cmbGroup3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, m_cfgForm.GetValue("cmbGroup3", "-1"));

            //사업장
            if (m_sOcode != "")
            {
                // The second argument to GetFillComboBoxData is 1 when AddonOfficesDirector is set
                // and 0 otherwise; only the office that is preselected differs between the outer
                // branches.
                if (GVar.ConfigDB.AddonOfficesDirector == true)
                {
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.NONE, m_sOcode);
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE, m_sOcode);
                }
            }
            else
            {
                if (GVar.ConfigDB.AddonOfficesDirector == true)
                {
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                }
                else
                {
                    FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
                }
            }

            // Index 0 makes the employee filter match a.charge_code and index 1 makes it match
            // a.confirm_code; RefreshSheet_Confirm reads it by index, so the order matters.
            List<KeyValuePair<int, string>> keyValueList;
            keyValueList = new List<KeyValuePair<int, string>>();
            keyValueList.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str08164));     //담당자
            keyValueList.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str08165));     //확정자
            CmbUserType.ItemsSource = keyValueList;
            // Restores the saved index; a stored value that is not a number makes int.Parse throw.
            CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("CmbUserType", "0"));


            // rdoMakeMode1 is checked after rdoMakeMode2, so if both were stored as True,
            // rdoMakeMode1 is set last.
            if (m_cfgForm.GetValue("rdoMakeMode2", false.ToString()) == true.ToString())
            {
                rdoMakeMode2.IsChecked = true;
            }

            if (m_cfgForm.GetValue("rdoMakeMode1", false.ToString()) == true.ToString())
            {
                rdoMakeMode1.IsChecked = true;
            }


            // Restores the expander state that expander1_Collapsed and expander1_Expanded save.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));


            // Set_Form must run after the mode radios are restored, because it reads them to
            // choose which grid shows.
            Set_Form();

            InitSpread();
        }

        /// <summary>
        /// Both grids share m_cfgGrid, and their qty column shows as many decimals as OptQtyDecNum
        /// allows.
        /// </summary>
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);

            dataGrid1_Select.SetMjStyle(m_cfgGrid, this);
            dataGrid1_Select.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
        }

        #endregion

        #region Window_ContentRendered() - 윈도창 보여질때
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view check runs once the content has rendered; without the right, the panel
            // closes at once.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE)) { Close(); return; }
            dtpDate.Focus();
        }
        #endregion

        #region Wondow_Closing() - 윈도창 닫기전
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and both grid layouts so the next load restores them.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
            dataGrid1_Select.MjSaveLayout();
        }
        #endregion

        #region Window_PreviewKeyDown() - 단축키 처리
        /// <summary>
        /// Function-key shortcuts go through the buttons' click handlers, so the permission checks
        /// inside those handlers still apply.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any modifier, such as Ctrl+F5, leaves the key to other handlers.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;

            switch (e.Key)
            {
                // F4 cancels confirmation, F5 queries, F7 confirms and F8 exports.
                case Key.F4:
                    ControlsUtil.PerformClick(btnConfirmDel);
                    e.Handled = true;
                    break;
                case Key.F5:
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.F7:
                    ControlsUtil.PerformClick(btnConfirm);
                    e.Handled = true;
                    break;
                case Key.F8:
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;
                // Escape is not marked handled, so it keeps routing after the close click.
                case Key.Escape:
                    ControlsUtil.PerformClick(btnClose);
                    break;
            }
        }
        #endregion

        #endregion

        #region 부가적 메소드~

        #region 버튼 클릭

        /// <summary>
        /// Confirming needs INPUT permission; cancelling needs EDIT.
        /// </summary>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT)) return;

            ConfirmMain();
        }

        /// <summary>
        /// Exports whichever grid the current mode shows: the confirmed grid in rdoMakeMode2,
        /// otherwise the pending grid.
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            if (rdoMakeMode2.IsChecked == true)
            {
                GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
            }
            else
            {
                GMod.ExportToExcel(dataGrid1_Select, false, "", false, false, false, true, false, false, "", "", false, null, false);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnConfirmDel_Click(object sender, RoutedEventArgs e)
        {
            // Returns quietly when nothing has been queried yet; the no-selection message is shown
            // here and again in ConfirmDel_Validate.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.EDIT)) return;
            if (m_dtTable == null) return;

            if (dataGrid1.SelectedItems.Count <= 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08166, Properties.Resources.Str01055);
                return;
            }

            // The wait cursor covers the prompt, the updates and the row removal.
            this.Cursor = Cursors.Wait;
            ConfirmDelMain();
            this.Cursor = Cursors.Arrow;
        }

        #endregion

        #region ConfirmMain() - 확정처리

        /// <summary>
        /// Marks each selected pending request as confirmed by the login user at the database's
        /// NOW(), removes the updated rows from the pending table, then switches to the confirmed
        /// view.
        /// </summary>
        private void ConfirmMain()
        {
            string sSQL = string.Empty;
            string sMidx = string.Empty;
            int i = 0;

            // Stops with a message when there is no pending table or no selected row.
            if (!Confirm_Validate()) return;

            // Answering No leaves the database unchanged.
            if (MsgBox.ShowYesNo("선택된 생산의뢰 " + dataGrid1_Select.SelectedItems.Count.ToString() + "건을 확정처리 하시겠습니까?", "", false) == MessageBoxResult.No) return;

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, Properties.Resources.Str08167, dataGrid1_Select.SelectedItems.Count);

            // Reset so that only rows updated in this run are removed afterwards.
            m_sMidxNo = string.Empty;
            foreach (DataRowView drv in dataGrid1_Select.SelectedItems)
            {
                progress.Increase();
                Thread.Sleep(1);

                sMidx = drv.Row["midx"].ToString();

                // One UPDATE per selected row; the rows are not wrapped in a transaction, so a
                // failure partway leaves the earlier rows confirmed.
                sSQL = "UPDATE makerequest_m AS a SET";
                sSQL += " a.confirm_yn = 1";
                sSQL += " , a.confirm_date = NOW()";
                sSQL += " , a.confirm_code = " + GVar.LoginUser.UserCode.ToString();
                // data_updated and data_updater are assigned their own values, so the statement
                // leaves them as stored.
                sSQL += " , a.data_updated = a.data_updated";
                sSQL += " , a.data_updater = a.data_updater";
                sSQL += " WHERE";
                sSQL += " a.midx = " + sMidx;

                // Only a midx whose UPDATE affected at least one row is collected; any other row
                // stays in the grid.
                if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                {
                    m_sMidxNo += string.Format(",{0}", sMidx);
                }
            }
            progress.Close();

            if (m_sMidxNo != string.Empty)
            {
                // Substring(1) drops the leading comma, so ",12,15" becomes "12,15" and splits
                // into "12" and "15".
                string[] arrMidx = m_sMidxNo.Substring(1).Split(new char[] { ',' });
                for (i = 0; i < arrMidx.Length; i++)
                {
                    GVar.Db.DataRowDelete(m_dtTable_Select, arrMidx[i]);
                }

                // Checking rdoMakeMode2 in code raises no Click, so the mode change is queued on
                // the dispatcher; it then saves the mode, runs Set_Form and re-queries the
                // confirmed list.
                rdoMakeMode2.IsChecked = true;
                this.Dispatcher.BeginInvoke(new Action(rdoMakeModeButtonClick));
            }
        }

        /// <summary>
        /// All three failures show the same message; the checks cover no query yet, no grid and an
        /// empty selection.
        /// </summary>
        private bool Confirm_Validate()
        {
            if (m_dtTable_Select == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08166, Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1_Select == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08166, Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1_Select.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08166, Properties.Resources.Str01055);
                return false;
            }
            return true;
        }

        #endregion

        #region ConfirmDelMain() - 확정취소처리

        /// <summary>
        /// The reverse of ConfirmMain: it clears confirm_yn, confirm_date and confirm_code for the
        /// selected confirmed requests and removes those rows from m_dtTable; the form stays in
        /// confirmed mode.
        /// </summary>
        private void ConfirmDelMain()
        {
            string sSQL = string.Empty;
            string sMidx = string.Empty;
            int i = 0;

            if (!ConfirmDel_Validate()) return;

            if (MsgBox.ShowYesNo("선택된 생산의뢰 확정내역 " + dataGrid1.SelectedItems.Count.ToString() + "건을 확정취소 하시겠습니까?", "", false) == MessageBoxResult.No) return;

            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();
            progress.Show(Owner, Properties.Resources.Str08168, dataGrid1.SelectedItems.Count);

            // The same accumulate-then-split scheme as ConfirmMain, now removing rows from the
            // confirmed table.
            m_sMidxNo = string.Empty;
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                progress.Increase();
                Thread.Sleep(1);

                sMidx = drv.Row["midx"].ToString();

                // confirm_code is set to 0 rather than null; data_updated and data_updater again
                // keep their stored values.
                sSQL = "UPDATE makerequest_m AS a SET";
                sSQL += " a.confirm_yn = 0";
                sSQL += " , a.confirm_date = null";
                sSQL += " , a.confirm_code = 0";
                sSQL += " , a.data_updated = a.data_updated";
                sSQL += " , a.data_updater = a.data_updater";
                sSQL += " WHERE";
                sSQL += " a.midx = " + sMidx;

                if (GVar.Db.ExecuteNonQuery(sSQL) > 0)
                {
                    m_sMidxNo += string.Format(",{0}", sMidx);
                }
            }
            progress.Close();

            if (m_sMidxNo != string.Empty)
            {
                string[] arrMidx = m_sMidxNo.Substring(1).Split(new char[] { ',' });
                for (i = 0; i < arrMidx.Length; i++)
                {
                    // Rows are removed from the DataTable, so the grid updates without another
                    // query.
                    GVar.Db.DataRowDelete(m_dtTable, arrMidx[i]);
                }
            }
        }

        /// <summary>
        /// The same three checks as Confirm_Validate, applied to the confirmed table and grid.
        /// </summary>
        private bool ConfirmDel_Validate()
        {
            if (m_dtTable == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08166, Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1 == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08166, Properties.Resources.Str01055);
                return false;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str08166, Properties.Resources.Str01055);
                return false;
            }
            return true;
        }

        #endregion

        #region Query() - 조회

        /// <summary>
        /// Only the grid of the checked mode is reloaded; the other grid keeps its old rows until
        /// its mode is chosen.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (rdoMakeMode2.IsChecked == true)
            {
                // The old table and grid binding are dropped first, so a query that throws leaves
                // the grid empty rather than stale.
                if (m_dtTable != null) m_dtTable = null;
                dataGrid1.ItemsSource = null;
                dataGrid1.SelectedItems.Clear();

                this.Cursor = Cursors.Wait;
                RefreshSheet_Confirm();
                this.Cursor = Cursors.Arrow;
            }

            if (rdoMakeMode1.IsChecked == true)
            {
                if (m_dtTable_Select != null) m_dtTable_Select = null;
                dataGrid1_Select.ItemsSource = null;
                dataGrid1_Select.SelectedItems.Clear();

                this.Cursor = Cursors.Wait;
                RefreshSheet_Stand();
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Builds and runs the confirmed-list query (confirm_yn = 1, input_mode = 0) with the
        /// current filters and binds the result to dataGrid1.
        /// </summary>
        private void RefreshSheet_Confirm()
        {
            string sSQL = string.Empty;

            #region 쿼리문
            sSQL = "SELECT";
            sSQL += " a.midx,";
            sSQL += " a.makemode,";
            sSQL += " CASE a.makemode WHEN 0 THEN '정생산' ELSE '역생산' END AS makemode_name,";
            sSQL += " a.reqdate, a.reqnum,";
            sSQL += " a.ccode, a.ocode, a.charge_code, a.confirm_yn,";
            // c1.cnt is the number of detail lines minus one. With 3 lines, cnt is 2 and the
            // product name is followed by " 외 2건"; with 1 line, cnt is 0 and the name stands
            // alone.
            sSQL += " CASE c1.cnt WHEN 0 THEN b.pname ELSE CONCAT(b.pname, ' 외 ', c1.cnt, '건') END AS pname,";
            sSQL += " IFNULL(c.code1,'') AS code1, IFNULL(c.comp_name,'') AS comp_name, IFNULL(c.comp_alias,'') AS comp_alias, ";
            sSQL += " e.name AS charge_name, c1.qty,";
            sSQL += " a.confirm_date, a.confirm_code, e1.name AS confirm_code_name";
            // The outer join to makerequest_d gives one row per detail line, and the closing GROUP
            // BY folds them back to one row per midx, so pname comes from one of that request's
            // lines.
            sSQL += " FROM (((((makerequest_m AS a";
            sSQL += " INNER JOIN makerequest_d AS b ON a.midx = b.midx)";
            sSQL += " INNER JOIN";
            // The subquery repeats every outer filter, so its count and summed qty cover the same
            // requests the outer query returns.
            sSQL += " (SELECT a.midx, COUNT(*) -1 AS cnt, sum(b.qty) AS qty";
            sSQL += " FROM ((makerequest_m AS a";
            sSQL += " INNER JOIN makerequest_d AS b ON a.midx = b.midx)";
            sSQL += " LEFT JOIN customers AS c ON a.ccode = c.code)";
            sSQL += " WHERE 1 = 1";
            sSQL += " AND a.input_mode = 0";
            sSQL += " AND a.confirm_yn = 1";
            // With no office selected, requests from every office are included.
            if (cmbOffice.SelectedValue != null)
            {
                sSQL += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);      //사업장
            }
            // BETWEEN includes both ends, so requests dated on either boundary day are listed.
            sSQL += string.Format(" and a.reqdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);
            if (fbCustomers.Code != "" && fbCustomers.Code != null)
                sSQL += string.Format(" AND c.code = {0}", fbCustomers.Code);
            // Index 0 is the top item passed to FillComboBoxUtil.Fill, so only a real category
            // adds a filter.
            if (cmbGroup1.SelectedIndex > 0)
                sSQL += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);         //분류1
            if (cmbGroup2.SelectedIndex > 0)
                sSQL += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);    //분류2
            if (cmbGroup3.SelectedIndex > 0)
                sSQL += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);    //분류3
            // The employee picked in fbEmployees filters on the person in charge or on the
            // confirmer, depending on CmbUserType.
            if (CmbUserType.SelectedIndex == 0)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    sSQL += string.Format(" AND a.charge_code = {0}", fbEmployees.Code);
            }
            else if (CmbUserType.SelectedIndex == 1)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    sSQL += string.Format(" AND a.confirm_code = {0}", fbEmployees.Code);
            }
            // c1 gives one row per midx, holding the line count and the quantity total.
            sSQL += " GROUP BY a.midx) AS c1 ON a.midx = c1.midx)";
            sSQL += " INNER JOIN employees AS e ON a.charge_code = e.code)";
            // Both employee joins are inner joins, so a request whose charge_code or confirm_code
            // has no employees row is not listed.
            sSQL += " INNER JOIN employees AS e1 ON a.confirm_code = e1.code)";
            sSQL += " LEFT JOIN customers AS c ON a.ccode = c.code)";
            sSQL += " WHERE 1 = 1";
            sSQL += " AND a.input_mode = 0";
            sSQL += " AND a.confirm_yn = 1";
            if (cmbOffice.SelectedValue != null)
            {
                sSQL += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);      //사업장
            }
            sSQL += string.Format(" and a.reqdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);
            if (fbCustomers.Code != "" && fbCustomers.Code != null)
                sSQL += string.Format(" AND c.code = {0}", fbCustomers.Code);
            if (cmbGroup1.SelectedIndex > 0)
                sSQL += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);         //분류1
            if (cmbGroup2.SelectedIndex > 0)
                sSQL += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);    //분류2
            if (cmbGroup3.SelectedIndex > 0)
                sSQL += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);    //분류3
            if (CmbUserType.SelectedIndex == 0)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    sSQL += string.Format(" AND a.charge_code = {0}", fbEmployees.Code);
            }
            else if (CmbUserType.SelectedIndex == 1)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    sSQL += string.Format(" AND a.confirm_code = {0}", fbEmployees.Code);
            }
            // The grouping lists every non-aggregated column except pname, which collapses the
            // detail-line rows into one row per request.
            sSQL += " GROUP BY a.midx, a.makemode, a.reqdate, a.reqnum, a.ccode, a.ocode, ";
            sSQL += " IFNULL(c.code1,''), IFNULL(c.comp_name,''), IFNULL(c.comp_alias,''), ";
            sSQL += " a.charge_code, a.confirm_yn, a.confirm_date, a.confirm_code, c1.cnt, c1.qty";
            sSQL += " ORDER BY a.ccode, a.midx";
            #endregion

            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sSQL);
            // Keys the table on midx, the same value ConfirmDelMain passes to DataRowDelete.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "midx" });
            dataGrid1.ItemsSource = m_dtTable;

            // An empty result still binds, so the grid clears, and a floating notice appears.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }

        /// <summary>
        /// Builds and runs the pending-list query (confirm_yn = 0, input_mode = 0) and binds the
        /// result to dataGrid1_Select; it has the same shape as RefreshSheet_Confirm but has no
        /// confirmer columns or join.
        /// </summary>
        private void RefreshSheet_Stand()
        {
            string sSQL = string.Empty;

            #region 쿼리문
            sSQL = "SELECT";
            sSQL += " a.midx,";
            sSQL += " a.makemode,";
            sSQL += " CASE a.makemode WHEN 0 THEN '정생산' ELSE '역생산' END AS makemode_name,";
            sSQL += " a.reqdate, a.reqnum,";
            sSQL += " a.ccode, a.ocode, a.charge_code, a.confirm_yn,";
            sSQL += " CASE c1.cnt WHEN 0 THEN b.pname ELSE CONCAT(b.pname, ' 외 ', c1.cnt, '건') END AS pname,";
            sSQL += " IFNULL(c.code1,'') AS code1, IFNULL(c.comp_name,'') AS comp_name, IFNULL(c.comp_alias,'') AS comp_alias, ";
            sSQL += " e.name AS charge_name, c1.qty";
            sSQL += " FROM ((((makerequest_m AS a";
            sSQL += " INNER JOIN makerequest_d AS b ON a.midx = b.midx)";
            sSQL += " INNER JOIN";
            sSQL += " (SELECT a.midx, COUNT(*) -1 AS cnt, sum(b.qty) AS qty";
            sSQL += " FROM ((makerequest_m AS a";
            sSQL += " INNER JOIN makerequest_d AS b ON a.midx = b.midx)";
            sSQL += " LEFT JOIN customers AS c ON a.ccode = c.code)";
            sSQL += " WHERE 1 = 1";
            sSQL += " AND a.input_mode = 0";
            // Pending requests have no confirmer yet, so this query has no a.confirm_code filter;
            // with CmbUserType at index 1, the employee filter is ignored.
            sSQL += " AND a.confirm_yn = 0";
            if (cmbOffice.SelectedValue != null)
            {
                sSQL += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);      //사업장
            }
            sSQL += string.Format(" and a.reqdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);
            if (fbCustomers.Code != "" && fbCustomers.Code != null)
                sSQL += string.Format(" AND a.ccode = {0}", fbCustomers.Code);
            if (cmbGroup1.SelectedIndex > 0)
                sSQL += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);         //분류1
            if (cmbGroup2.SelectedIndex > 0)
                sSQL += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);    //분류2
            if (cmbGroup3.SelectedIndex > 0)
                sSQL += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);    //분류3
            // The subquery filters the customer on a.ccode, while the outer query uses c.code,
            // which is joined on a.ccode.
            if (CmbUserType.SelectedIndex == 0)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    sSQL += string.Format(" AND a.charge_code = {0}", fbEmployees.Code);
            }
            sSQL += " GROUP BY a.midx) AS c1 ON a.midx = c1.midx)";
            sSQL += " INNER JOIN employees AS e ON a.charge_code = e.code)";
            // Only the charge employee is joined inner here, so requests without a matching
            // employee are left out.
            sSQL += " LEFT JOIN customers AS c ON a.ccode = c.code)";
            sSQL += " WHERE 1 = 1";
            sSQL += " AND a.input_mode = 0";
            sSQL += " AND a.confirm_yn = 0";
            if (cmbOffice.SelectedValue != null)
            {
                sSQL += string.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue);      //사업장
            }
            sSQL += string.Format(" and a.reqdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);
            if (fbCustomers.Code != "" && fbCustomers.Code != null)
                sSQL += string.Format(" AND c.code = {0}", fbCustomers.Code);
            if (cmbGroup1.SelectedIndex > 0)
                sSQL += string.Format(" AND c.cust_cate_code = {0}", cmbGroup1.SelectedValue);         //분류1
            if (cmbGroup2.SelectedIndex > 0)
                sSQL += string.Format(" AND c.cust_cate2_code = {0}", cmbGroup2.SelectedValue);    //분류2
            if (cmbGroup3.SelectedIndex > 0)
                sSQL += string.Format(" AND c.cust_cate3_code = {0}", cmbGroup3.SelectedValue);    //분류3
            if (CmbUserType.SelectedIndex == 0)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    sSQL += string.Format(" AND a.charge_code = {0}", fbEmployees.Code);
            }
            sSQL += " GROUP BY a.midx, a.makemode, a.reqdate, a.reqnum, ";
            sSQL += " IFNULL(c.code1,''), IFNULL(c.comp_name,''), IFNULL(c.comp_alias,''), ";
            sSQL += " a.ccode, a.ocode, a.charge_code, a.confirm_yn, c1.cnt, c1.qty";
            sSQL += " ORDER BY a.ccode, a.midx";
            #endregion

            if (m_dtTable_Select != null) m_dtTable_Select.Dispose();
            m_dtTable_Select = GVar.Db.GetDataTable(sSQL);
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Select, new string[] { "midx" });


            // Both branches bind the table; only an empty result also shows the no-rows notice.
            if (m_dtTable_Select.Rows.Count == 0)
            {
                dataGrid1_Select.ItemsSource = m_dtTable_Select;
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
            else
            {
                dataGrid1_Select.ItemsSource = m_dtTable_Select;
            }
        }

        #endregion

        #region GetRowKey() - 해당row의 키값 반환
        /// <summary>
        /// Reads the key column named by m_dbObject.KeyField from a row of the confirmed grid.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            // A negative handle does not name a data row here and gives null.
            if (_rowHandle < 0)
            {
                return null;
            }
            else
            {
                DataRowView drv = dataGrid1.GetRow(_rowHandle) as DataRowView;
                return drv.Row[m_dbObject.KeyField].ToString();
            }
        }
        #endregion

        /// <summary>
        /// Re-queries only on a real change; the initial selection has no removed item and is
        /// skipped.
        /// </summary>
        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;                //아래 코드들의 무한루프 방지
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }


        /// <summary>
        /// Re-queries whether or not the customer search succeeded, so clearing the customer also
        /// refreshes the list.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Saves the chosen category so Window_Loaded restores it; a null selection keeps the value
        /// already stored.
        /// </summary>
        private void cmbGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbGroup1.Items.Count == 0) return;            //아래 코드들의 무한루프 방지
            // The key "cmbGroup1" must match the key Window_Loaded reads.
            if (cmbGroup1.SelectedValue != null)
                m_cfgForm.SetValue("cmbGroup1", cmbGroup1.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbGroup1", m_cfgForm.GetValue("cmbGroup1", "-1"));

            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));

        }

        /// <summary>
        /// Same as cmbGroup1_SelectionChanged, but stored under "cmbGroup2".
        /// </summary>
        private void cmbGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbGroup2.Items.Count == 0) return;            //아래 코드들의 무한루프 방지

            if (cmbGroup2.SelectedValue != null)
                m_cfgForm.SetValue("cmbGroup2", cmbGroup2.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbGroup2", m_cfgForm.GetValue("cmbGroup2", "-1"));

            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));

        }

        /// <summary>
        /// Same as cmbGroup1_SelectionChanged, but stored under "cmbGroup3".
        /// </summary>
        private void cmbGroup3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbGroup3.Items.Count == 0) return;            //아래 코드들의 무한루프 방지

            if (cmbGroup3.SelectedValue != null)
                m_cfgForm.SetValue("cmbGroup3", cmbGroup3.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbGroup3", m_cfgForm.GetValue("cmbGroup3", "-1"));

            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// A user change of office rescopes the customer finder to that office and re-queries;
        /// changes made by Set_Form in code are skipped through m_ChangeOcodeSearchYn.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbOffice.Items.Count == 0) return;            //아래 코드들의 무한루프 방지
            if (m_ChangeOcodeSearchYn == true)
            {
                // The selected customer is cleared only when the office really differs, because a
                // customer from the old office would no longer match the new scope.
                if (m_parm_cust.Ocode != int.Parse(cmbOffice.SelectedValue.ToString()))
                {
                    m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                    m_parm_cust.BizMode = BizMode.SALE;      // 영업관리
                    fbCustomers.Parms = m_parm_cust;
                    fbCustomers.SetTextCode(DBNull.Value, DBNull.Value);
                }


                btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }



        /// <summary>
        /// Saves the choice between person in charge and confirmer; re-querying is needed only when
        /// an employee is picked, because without one this combo adds no filter.
        /// </summary>
        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;            //아래 코드들의 무한루프 방지

            m_cfgForm.SetValue("CmbUserType", CmbUserType.SelectedIndex.ToString());

            if (fbEmployees.Code != String.Empty)
                btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Re-queries after every employee search, including one that cleared the employee.
        /// </summary>
        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        #region rdoPaymentXXX_Click() - xx 클릭시

        /// <summary>
        /// Saves the mode as two opposite values, so Window_Loaded restores exactly one radio, then
        /// relays out the form and queries the mode just chosen.
        /// </summary>
        private void rdoMakeModeButtonClick()
        {
            m_cfgForm.SetValue("rdoMakeMode2", rdoMakeMode2.IsChecked.ToString());
            if (rdoMakeMode2.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoMakeMode1", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoMakeMode1", "True");
            }

            Set_Form();

            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));

        }
        /// <summary>
        /// Queued on the dispatcher, so rdoMakeModeButtonClick runs after this click handler
        /// returns.
        /// </summary>
        private void rdoMakeMode2_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(rdoMakeModeButtonClick));
        }

        /// <summary>
        /// Mirror of rdoMakeModeButtonClick for rdoMakeMode1, but it runs at once instead of being
        /// queued.
        /// </summary>
        private void rdoMakeMode1_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoMakeMode1", rdoMakeMode1.IsChecked.ToString());
            if (rdoMakeMode1.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoMakeMode2", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoMakeMode2", "True");
            }
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
        }

        //폼세팅
        private void Set_Form()
        {
            // Shows one grid by giving its row 1* and the other row 0. It gives each mode a
            // different panel background and enables only the action button that fits the mode.
            GridLengthConverter glc = new GridLengthConverter();
            if (rdoMakeMode2.IsChecked == true)
            {
                // Confirmed mode allows any office and only cancelling.
                rdf_1.Height = (GridLength)glc.ConvertFromString("1*");
                rdf_2.Height = (GridLength)glc.ConvertFromString("0");
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                cmbOffice.IsEnabled = true;
                btnConfirm.IsEnabled = false;
                btnConfirmDel.IsEnabled = true;
            }
            if (rdoMakeMode1.IsChecked == true)
            {
                // Pending mode pins the office to the login user's office and disables the combo,
                // so requests are confirmed only for one's own office; the flag stops this
                // assignment from re-querying.
                m_ChangeOcodeSearchYn = false;
                cmbOffice.SelectedValue = GVar.LoginUser.OfficeCode;
                m_ChangeOcodeSearchYn = true;
                rdf_1.Height = (GridLength)glc.ConvertFromString("0");
                rdf_2.Height = (GridLength)glc.ConvertFromString("1*");
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                btnConfirm.IsEnabled = true;
                btnConfirmDel.IsEnabled = false;
                cmbOffice.IsEnabled = false;

                // Rescopes the customer finder to the pinned office and clears the chosen customer
                // when the office changed.
                if (m_parm_cust.Ocode != int.Parse(cmbOffice.SelectedValue.ToString()))
                {
                    m_parm_cust.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
                    m_parm_cust.BizMode = BizMode.SALE;      // 영업관리
                    fbCustomers.Parms = m_parm_cust;
                    fbCustomers.SetTextCode(DBNull.Value, DBNull.Value);
                }
            }
        }

        #endregion


        #region --------------------

        private void dataview_select_ShowingEditor(object sender, ShowingEditorEventArgs e) //dataview_select 에디터 표시전
        {
            DataRowView drv = (DataRowView)e.Row;
        }

        private void dataview_select_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            MouseButton btnType = e.ChangedButton;
        }

        #endregion

        #region SendDataChangedMsg() - 생산의뢰 화면 갱신 요청
        /// <summary>
        /// Asks an open production request panel to reload its sheet after this screen changes
        /// data.
        /// </summary>
        private void SendDataChangedMsg()
        {
            string sTagName = string.Format("{0}", "MakeRequestManageUC_");
            // Returns without action when no panel with that tag is open.
            MakeRequestManageUC requestUC = ((MainWindow)System.Windows.Application.Current.MainWindow).GetPanelByTagName(sTagName, true) as MakeRequestManageUC;
            if (requestUC == null) return;

            // The reload runs only when the panel's NeedRefreshState is 0.
            if (requestUC.NeedRefreshState == 0)
            {
                requestUC.DoRefreshSheet();
            }
        }
        #endregion

        #region expander1 - 펼침상태 저장
        /// <summary>
        /// Both expander handlers store the current state under "expander1", which Window_Loaded
        /// reads back.
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }
        #endregion

        #endregion
    }       //end of class
}           //end of namespace
