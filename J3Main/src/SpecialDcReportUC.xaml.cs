/*
 * Lists special discount entries for one business mode (buy, sale or both) and lets the user
 * filter, print, export and delete them. Window_Loaded fills the filter controls from per-user
 * settings, then InitSpread styles the grid. btnQuery_Click joins GetSqlSelect with AND clauses
 * built from the filters and loads the result into m_dtTable, the grid's source, which DataDelete
 * later trims. Nearly every filter change raises the query button's Click so the grid refreshes at
 * once, and most also save the choice to m_cfgForm under a key ending in the BizMode name, so buy
 * and sale panels keep separate settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using J3Main.Modules;
using J3Main.DbObject;
using MjLib;
using MjWpfForms;
using MjWpfControls;

namespace J3Main
{
    [DesignTimeVisible(false)]          // 디자이노 시 화면에 보이게 할 것인지
    public partial class SpecialDcReportUC : MdiChildCommon
    {
        /// <summary>
        /// Used for DeleteRow and for KeyField, the column GetRowKey reads from each selected grid
        /// row.
        /// </summary>
        private DbObject.SpecialDcTable m_dbObject;
        private string MainTable = string.Empty;

        /// <summary>
        /// Replaced on every query, with the previous table disposed first; deletions remove rows
        /// from it directly so the grid updates without a new query.
        /// </summary>
        private DataTable m_dtTable;                // 화면그리드의 핵심데이타테이블

        /// <summary>
        /// Opened under the type name plus the mode, for example SpecialDcReportUC followed by BUY,
        /// so each mode keeps its own form settings.
        /// </summary>
        private MjLib.IConfigManager m_cfgForm;                         // 화면관련설정
        /// <summary>
        /// Grid layout settings, looked up through the form settings' ID, so it must be created
        /// after m_cfgForm.
        /// </summary>
        private MjLib.IConfigManager m_cfgGrid;
        /// <summary>
        /// Name passed to the permission checks; only the BUY and SALE cases set it, so for
        /// BizMode.BOTH it stays empty.
        /// </summary>
        private string m_Title_Name = string.Empty;

        /// <summary>
        /// Its integer value filters s.biztype in the query and its name suffixes every saved
        /// settings key.
        /// </summary>
        private BizMode m_BizMode = BizMode.BOTH;

        public SpecialDcReportUC(global::J3Main.BizMode _bizMode = BizMode.BOTH)
        {
            InitializeComponent();

            m_dbObject = new J3Main.DbObject.SpecialDcTable(GVar.Db);
            
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + _bizMode.ToString(), 1);
            // Depends on m_cfgForm from the line above.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_BizMode = _bizMode;

            // Only BUY and SALE change the background, title and Name; BOTH keeps what the
            // designer set.
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY);
                    this.Title = Properties.Resources.Str08056;
                    this.Name = BizMode.BUY.ToString();
                    m_Title_Name = this.GetType().Name + "_BUY";
                    break;
                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE);
                    this.Title = Properties.Resources.Str08057;
                    this.Name = BizMode.SALE.ToString();
                    m_Title_Name = this.GetType().Name + "_SALE";
                    break;
            }
        }

        #region 화면제어 ( 상담, 사이징, 종료, 권한, 로드이벤트 )
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails the panel closes before any control is filled.
            if (LoadedCommon(m_cfgForm) == false)
            {
                Close();
                return;
            }

            if (GVar.ConfigDB.AddonOfficesDirector)
            {   // 이사님권한사용이면 본사만 가능
                // The office list is built with argument 1 here and 0 below, and the login user's
                // office is preselected either way.
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {   // 이사님권한 사용 안함
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // Only enables the office combo for admins; nothing here disables it, so for other
            // users its state comes from the markup.
            if (GVar.LoginUser.IsAdmin == true)
            {
                cmbOffice.IsEnabled = true;
            }

            #region 검색창컨트롤 파라메타 설정

            // Multi-select customer finder limited to the user's office and this mode; a multi
            // selection comes back as ResultMutiCode, which btnQuery_Click reads.
            CustomersFindWindow.Params cust_parm = new CustomersFindWindow.Params("");
            cust_parm.IsAllowMultiSelect = true;
            cust_parm.Ocode = GVar.LoginUser.OfficeCode;
            cust_parm.BizMode = m_BizMode;
            fbCustomers.Parms = cust_parm;
            #endregion


            // btnQuery_Click switches on SelectedIndex, not on these keys, so the list order must
            // match the date cases 0 to 3 there.
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            list.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05510)); // 전체
            list.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00374)); // 진행중
            list.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str02521)); // 등록일
            list.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str02607)); // 종료일

            this.cmbType.ItemsSource = list;
            // Restores the saved date type, defaulting to 1; int.Parse throws if the stored value
            // is not an integer.
            cmbType.SelectedIndex = int.Parse(m_cfgForm.GetValue("날짜구분_"+ m_BizMode.ToString(), "1"));

            // Type 0 applies no date filter, so the date range picker is hidden.
            if (cmbType.SelectedIndex == 0)
                dtpDate.Visibility = Visibility.Collapsed;
            else
                dtpDate.Visibility = Visibility.Visible;

            // Picks one of three product finders from PC settings, the first true flag winning;
            // bool.Parse throws on a stored value other than True or False. All three allow
            // multi-select and hide the multi-quantity view.
            if (bool.Parse(J3Main.GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                J3Main.ProductDalvazoFindWindow.Params pkef_parm = new ProductDalvazoFindWindow.Params("");
                pkef_parm.IsAllowMultiSelect = true;
                pkef_parm.IsMultiQtyView = false;
                this.fbProduct.Parms = pkef_parm;
            }
            else if (bool.Parse(J3Main.GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                J3Main.ProductInformalFindWindow.Params pncf_parm = new ProductInformalFindWindow.Params("");
                pncf_parm.IsAllowMultiSelect = true;
                pncf_parm.IsMultiQtyView = false;
                this.fbProduct.Parms = pncf_parm;
            }
            else
            {
                J3Main.ProductFindWindow.Params psf_parm = new ProductFindWindow.Params("");
                psf_parm.IsAllowMultiSelect = true;
                psf_parm.IsMultiQtyView = false;
                this.fbProduct.Parms = psf_parm;
            }

            // Moves the start to day 1 of its month: on day 17 it adds 1 - 17 = -16 days.
            this.dtpDate.SelectedDate1 = this.dtpDate.SelectedDate1.AddDays(1 - this.dtpDate.SelectedDate1.Day);
            // Moves the end to the last day of its month: from day 10, adding a month gives day 10
            // of the next month, and subtracting 10 days lands on the original month's final day.
            this.dtpDate.SelectedDate2 = this.dtpDate.SelectedDate2.AddMonths(1).AddDays(-this.dtpDate.SelectedDate2.AddMonths(1).Day);

            // The three customer category combos get a top item and restore their saved value,
            // default "-1"; btnQuery_Click treats index 0, the top item, as no filter.
            var sSql = DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category");
            FillComboBoxUtil.Fill(this.cmbGroup1, sSql, Properties.Resources.Str01661, m_cfgForm.GetValue("cmbGroup1_"+m_BizMode.ToString(), "-1"));

            sSql = DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category2");
            FillComboBoxUtil.Fill(this.cmbGroup2, sSql, Properties.Resources.Str01663, m_cfgForm.GetValue("cmbGroup2_" + m_BizMode.ToString(), "-1"));

            sSql = DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category3");
            FillComboBoxUtil.Fill(this.cmbGroup3, sSql, Properties.Resources.Str01664, m_cfgForm.GetValue("cmbGroup3_" + m_BizMode.ToString(), "-1"));

            // The ALL top item sits at index 0, which the query likewise treats as no filter.
            FillComboBoxUtil.Fill(cmbProduct, DbObject.ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct_" + m_BizMode.ToString(), "-1"));

            this.expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1_" + m_BizMode.ToString(), false.ToString()));

            // Runs last, after every filter control is filled.
            InitSpread();
        }

        private void InitSpread()
        {
            // Multi-select style lets DataDelete act on several selected rows at once.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.MULTI_SELECT);

            // Shows the dc column as a number with the price decimal places from the database
            // settings.
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptPriceDecNum, true, false, true);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 화면에대한 권한체크
            if (GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.VIEW_OR_USE) == false) 
            {
                this.Close();
                return;
            }

            dtpDate.Focus();
        }

        private void Window_Closing(object sender, global::DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form settings and the grid layout so the next opening restores them.
            ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        } 
        #endregion

        #region 단축키처리
        /// <summary>
        /// Shortcuts act only with no modifier keys held and go through PerformClick, so the
        /// buttons' own handlers and permission checks run; F6 is matched but not handled, so it
        /// passes on.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose); 
                        e.Handled = true;
                    }
                    break;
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
                case Key.F6:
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
            }
        }
        #endregion

        #region 출력, 엑셀, 종료
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the (GV)PrintYn permission; otherwise an information message is shown
            // and nothing prints.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // Landscape print with the panel title as heading and the login office name on the
            // left of the header.
            MjWpfControls.MjDataGridPrintContent settings = new MjWpfControls.MjDataGridPrintContent();
            settings.Header.Title = this.Title;
            settings.Header.LeftText = GVar.LoginUser.OfficeName;
            settings.IsLandscape = true;

            this.dataGrid1.PrintDialog(settings, false, null);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(this.dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        } 
        #endregion

        #region 조회버튼
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Each clause starts with " AND "; the leading " AND" is cut off before " WHERE" is
            // added.
            string sSql = GetSqlSelect();
            string sTemp = string.Empty;

            // Always added, so sTemp is never empty and the query always gets a WHERE.
            sTemp += string.Format(" AND s.biztype = {0}", (int)m_BizMode);

            // The office combo has no top item, so any selection, index 0 included, filters by
            // office.
            if (this.cmbOffice.SelectedIndex > -1)
                sTemp += string.Format(" AND c.ocode = {0}", this.cmbOffice.SelectedValue); 
            // Prefix match on the category code, so a category also matches codes that begin with
            // it; quotes are doubled inside the literal.
            if (cmbProduct.SelectedIndex > 0)
                sTemp += " AND f.code2 LIKE '" + Convert.ToString(cmbProduct.SelectedValue).Replace("'", "''") + "%'";
            if (this.cmbGroup1.SelectedIndex > 0)
                sTemp += string.Format(" AND c.cust_cate_code = {0}", this.cmbGroup1.SelectedValue);
            if (this.cmbGroup2.SelectedIndex > 0)
                sTemp += string.Format(" AND c.cust_cate2_code = {0}", this.cmbGroup2.SelectedValue);
            if (this.cmbGroup3.SelectedIndex > 0)
                sTemp += string.Format(" AND c.cust_cate3_code = {0}", this.cmbGroup3.SelectedValue);

            #region 적용고객
            // A multi selection is appended right after s.ccode, so ResultMutiCode carries its own
            // operator; otherwise a single picked code is compared with =, and an empty one adds
            // nothing.
            if (this.fbCustomers.ResultMutiCode == "" || this.fbCustomers.ResultMutiCode == null)
            {
                if (this.fbCustomers.Code != "" && this.fbCustomers.Code != null)
                    sTemp += string.Format(" AND s.ccode = {0}", this.fbCustomers.Code);
            }
            else
            {
                sTemp += string.Format(" AND s.ccode {0}", this.fbCustomers.ResultMutiCode);
            }
            #endregion

            #region 적용상품
            // Same rule as the customer filter, applied to s.pcode.
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != "" && this.fbProduct.Code != null)
                    sTemp += string.Format(" AND s.pcode = {0}", this.fbProduct.Code);
            }
            else
            {
                sTemp += string.Format(" AND s.pcode {0}", this.fbProduct.ResultMutiCode);
            }
            #endregion
            // Type 1 keeps entries whose period overlaps the range: start on or before the end
            // date, and end null or on or after the start date. Types 2 and 3 keep entries whose
            // start or end date falls in the range; type 0 adds nothing.
            switch (this.cmbType.SelectedIndex)
            {
                case 1: sTemp += string.Format(" AND s.start_date <= '{0}'", this.dtpDate.Text2); sTemp += string.Format(" AND (s.end_date is null OR s.end_date >= '{0}')", this.dtpDate.Text1); break;
                case 2: sTemp += string.Format(" AND s.start_date between '{0}' and '{1}'", this.dtpDate.Text1, this.dtpDate.Text2); break;
                case 3: sTemp += string.Format(" AND s.end_date between '{0}' and '{1}'", this.dtpDate.Text1, this.dtpDate.Text2); break;
            }

            if (sTemp != string.Empty)
                sSql += " WHERE" + sTemp.Substring(4);

            sSql += " ORDER BY p.name, p.norm, p.code, c.comp_alias, c.comp_name, c.code";

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sSql);
            // Sets nidx, the last column in GetSqlSelect, as the table's primary key.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "nidx" });
            this.dataGrid1.ItemsSource = m_dtTable;

            // An empty result keeps the empty table in the grid and shows a floating message.
            if(m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }
        #endregion

        #region 쿼리 + 삭제작업 ======================================================================================
        /// <summary>
        /// Inner joins leave out any discount whose product, customer or product category row does
        /// not match. The aliases s, p, c and f are the ones the filter and ORDER BY clauses in
        /// btnQuery_Click refer to.
        /// </summary>
        private string GetSqlSelect()
        {
            string sSql = string.Empty;

            sSql = " SELECT "
                + " s.pcode, p.code1 AS pcode1, p.code2 AS pcode2, p.name AS pname, p.norm AS pnorm, "
                + " s.ccode, c.comp_name, c.comp_alias, c.code1 AS ccode1, c.code2 AS ccode2, "
                + " s.dc, s.start_date, s.end_date, s.nidx "
                + " FROM special_dc AS s "
                + " INNER JOIN product_m AS p ON s.pcode = p.code "
                + " INNER JOIN customers AS c ON s.ccode = c.code "
                + " INNER JOIN product_category as f ON f.code = p.prod_cate_code"
                ;

            return sSql;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Without delete permission the method returns here with no message of its own.
            if (GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.DEL) == false) { return; }
            DataDelete();
        }

        private bool DataDelete()
        {
            // 선택로우 체크
            int[] rowHandles = this.dataGrid1.GetSelectedRowHandles();
            // Returns false with nothing selected or when the user answers No to the confirmation,
            // which shows the selected row count.
            if (rowHandles.Length == 0)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04311, Properties.Resources.Str00321, rowHandles.Length), Properties.Resources.Str05425) == MessageBoxResult.No)
            {
                return false;
            }

            List<string> list = new List<string>();
            string key = string.Empty;

            // Each row is deleted in the database first and only keys that succeeded are
            // collected; rows whose delete fails stay in the grid.
            foreach (int handle in rowHandles)
            {
                key = GetRowKey(handle);
                // A negative handle gives a null key and that row is skipped.
                if (key != null)
                {
                    if (this.m_dbObject.DeleteRow(key, false))
                    {
                        list.Add(key);
                    }
                }
            }

            // Rows leave m_dtTable only after the loop over handles ends, since removing them
            // earlier would shift the handles still to be read.
            foreach (string s in list)
            {
                GVar.Db.DataRowDelete(m_dtTable, s);
            }

            // Shown, and true returned, even if some of the deletes failed.
            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);

            dataGrid1.View.Focus();

            return true;
        }
        #endregion

        #region 이벤트
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A first selection removes nothing, so it does not trigger a query.
            if (e.RemovedItems.Count == 0) { return; }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) { return; }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private string GetRowKey(int _rowHandle)
        {
            // Negative handles give null; otherwise the cast holds because the grid's source is a
            // DataTable, whose rows are DataRowView.
            return _rowHandle < 0 ? null : (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Queries again whether or not the find succeeded.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection and an empty list; a null selection writes back the value
            // already saved, leaving it unchanged.
            if (e.RemovedItems.Count == 0 || this.cmbGroup1.Items.Count == 0) { return; }

            if (this.cmbGroup1.SelectedValue != null)
                m_cfgForm.SetValue("cmbGroup1_" + m_BizMode.ToString(), this.cmbGroup1.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbGroup1_" + m_BizMode.ToString(), m_cfgForm.GetValue("cmbGroup1_" + m_BizMode.ToString(), "-1"));

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbGroup2.Items.Count == 0) { return; }

            if (this.cmbGroup2.SelectedValue != null)
                m_cfgForm.SetValue("cmbGroup2_" + m_BizMode.ToString(), this.cmbGroup2.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbGroup2_" + m_BizMode.ToString(), m_cfgForm.GetValue("cmbGroup2_" + m_BizMode.ToString(), "-1"));

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbGroup3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbGroup3.Items.Count == 0) { return; }

            if (this.cmbGroup3.SelectedValue != null)
                m_cfgForm.SetValue("cmbGroup3_" + m_BizMode.ToString(), this.cmbGroup3.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbGroup3_" + m_BizMode.ToString(), m_cfgForm.GetValue("cmbGroup3_" + m_BizMode.ToString(), "-1"));

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbOffice.Items.Count == 0) { return; }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Collapsing and expanding both save the current state under the mode's key.
            m_cfgForm.SetValue("expander1_" + m_BizMode.ToString(), this.expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1_" + m_BizMode.ToString(), this.expander1.IsExpanded.ToString());
        }

        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbProduct.Items.Count == 0) { return; }

            // Saves the chosen category code before querying.
            if (this.cmbProduct.SelectedValue != null)
                m_cfgForm.SetValue("cmbProduct_" + m_BizMode.ToString(), this.cmbProduct.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProduct_" + m_BizMode.ToString(), m_cfgForm.GetValue("cmbProduct", "-1"));

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Category picker in search mode, owned by the panel's owner; on OK its
            // Code2_Sub_Result becomes the combo's value and the grid is queried.
            ProductCategoryPopUpWindow frm = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            frm.Owner = this.Owner;

            if (frm.ShowDialog() == true)
            {
                this.cmbProduct.SelectedValue = frm.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Shows or hides the date range picker, saves the new date type, and queries.
            if (e.RemovedItems.Count == 0 || this.cmbType.Items.Count == 0) { return; }

            if (cmbType.SelectedIndex == 0)
                dtpDate.Visibility = Visibility.Collapsed;
            else
                dtpDate.Visibility = Visibility.Visible;

            m_cfgForm.SetValue("날짜구분_" + m_BizMode.ToString(), this.cmbType.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        } 
        #endregion
    }
}
