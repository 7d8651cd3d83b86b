/*
 * Copies the product registrations of one source customer to other customers picked in a grid. The
 * caller passes a table whose rows with regist = 1 supply the product codes. Loading restores
 * options, fills the office combo and builds the search fields, and the first query runs once
 * content is rendered. btnQuery_Click builds the customer SELECT from the filters, and
 * btnSave_Click re-queries with m_bCopy set before Copy_Special_Mast confirms, optionally deletes
 * existing rows and inserts each product through DataAdd. m_sCCodeList carries the selected
 * customer codes across a re-query so the grid selection survives replacing its ItemsSource.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using J3Main.DbObject;
using System.Windows.Interop;
using MjLib;
using MjWpfForms;
using System.Data;
using DevExpress.Xpf.Grid;
using MjWpfControls;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// CustomerXProductCopyWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CustomerXProductCopyWindow : Window
    {
        private string m_Title_Name = string.Empty;
        /// <summary>
        /// Result of the latest query, bound to dataGrid1; it is disposed and replaced on each
        /// query.
        /// </summary>
        private DataTable m_dtTable;				//그리드 출력용 Table
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        private BizMode m_BizMode;
        private int m_BizMode_int;
        /// <summary>
        /// Caller's table; Copy_Special reads its rows where regist = 1 and takes their code column
        /// as product codes.
        /// </summary>
        private DataTable m_dtSP;                   // table
        private FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// Source customer code; the query always excludes it, so a customer is never offered as a
        /// copy target of itself.
        /// </summary>
        private int m_strPreCode;               //이전에 선택된 card의 코드
        private string m_strPreName;
        /// <summary>
        /// Source office code; it also seeds m_searchOcode.
        /// </summary>
        private int m_strPreOCode;

        private string m_preOname;

        /// <summary>
        /// 개별 업무 DB
        /// </summary>
        private const string X_TABLE_NAME = "customer_x_product";

        /// <summary>
        /// 개별 업무 DB의 코드/명칭 필드명
        /// </summary>
        private const string X_CODE_NAME = "nidx";
        /// <summary>
        /// Built in InitSpread, so it is null until Window_Loaded runs and SetCCodeList returns
        /// early before that.
        /// </summary>
        private List<string> m_sCCodeList;                  //현재 견적서의 항목(들어있는 항목을 선택했는지 확인하기 위함)

        /// <summary>
        /// 복사시만 true, 평시에는 false이어야 함. 임시 변수.
        /// </summary>
        private bool m_bCopy;

        /// <summary>
        /// Office filter for the query, starting at the source office and changed by cmbOffice.
        /// </summary>
        private int m_searchOcode;

        public CustomerXProductCopyWindow(BizMode _bizMode, DataTable _dtTable, string _preName, int _preCode, int _preOcode, string _preOname)
        {
            InitializeComponent();

            this.m_BizMode = _bizMode;
            this.m_dtSP = _dtTable;
            this.m_strPreName = _preName;
            this.m_strPreCode = _preCode;
            this.m_strPreOCode = _preOcode;

            this.m_preOname = _preOname;
            this.m_searchOcode = _preOcode;

            // The grid config and the find-setup config both key off the form config's ID, the
            // latter with a "_FindSetup" suffix.
            this.m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            this.m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            this.m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            // BizMode.BOTH has no case here, so the panel keeps its default background and
            // m_Title_Name stays empty.
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                    m_Title_Name = "CustomerXProductCopyWindow_BUY";
                    break;
                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                    m_Title_Name = "CustomerXProductCopyWindow_SALE";
                    break;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any control is initialised.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            InitSpread();

            // Registers company name and alias as LIKE-searchable columns; GetSQL later combines
            // the selected ones with txtName.
            m_FindSetupWindow.AddA("a.comp_name", J3Main.Properties.Resources.Str00516, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.comp_alias", J3Main.Properties.Resources.Str00170, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;
            
            txtPreName.Content = m_preOname + "/" + m_strPreName;

            // The numeric mode is written to the biztype column on insert and used by DataExist
            // and the query's biztype filter.
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    m_BizMode_int = 0;
                    break;
                case BizMode.SALE:
                    m_BizMode_int = 1;
                    break;
                case BizMode.BOTH:
                    m_BizMode_int = 2;
                    break;
            }

            // Options are stored as bool.ToString() text, so any stored value other than "False"
            // leaves the box checked.
            if (m_cfgForm.GetValue("chkHide", false.ToString()) == false.ToString())
            {
                chkHide.IsChecked = false;
            }
            else
            {
                chkHide.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkBeforeDelete", false.ToString()) == false.ToString())
            {
                this.chkBeforeDelete.IsChecked = false;
            }
            else
            {
                this.chkBeforeDelete.IsChecked = true;
            }

            // int.Parse throws if the stored value is not numeric.
            cmbCustomerType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbCustomerType", "0"));

            CustomersFindWindow.Params param = new CustomersFindWindow.Params("");
            param.Ocode = m_strPreOCode;
            param.BizMode = m_BizMode;

            // The second argument to GetFillComboBoxData differs with the AddonOfficesDirector
            // setting, and m_searchOcode is passed as the initial selection.
            if (GVar.ConfigDB.AddonOfficesDirector == true)
                FillComboBoxUtil.Fill(cmbOffice,  OfficesTable.GetFillComboBoxData(false, 1, String.Empty), FillComboBoxUtil.TopItemType.NONE, m_searchOcode);
            else
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, String.Empty), FillComboBoxUtil.TopItemType.NONE, m_searchOcode);

            // Non-admins cannot change office and stay on the source office.
            if (!GVar.LoginUser.IsAdmin)
            {
                this.cmbOffice.IsEnabled = false;
            }
        }

        /// <summary>
        /// spread 초기화
        /// </summary>
        private void InitSpread()
        {
            m_sCCodeList = new List<string>();

            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// 창이 나타나고 한번만 실행(화면이 표시된 후 발생)
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Raising Click directly runs the initial query once the window has been drawn.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 윈도우 키 입력 처리
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each shortcut fires only without modifier keys; with a modifier the key returns
            // unhandled and passes on.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;
                    ControlsUtil.PerformClick(this.btnSave);
                    e.Handled = true;
                    break;
				
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;
                    ControlsUtil.PerformClick(this.btnQuery);
                    e.Handled = true;
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        return;
                    ControlsUtil.PerformClick(this.btnClose);
                    e.Handled = true;
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Selected codes are captured before the grid's source is replaced, because replacing
            // it loses the selection.
            SetCCodeList();
            string strSQL = GetSqlSelect();
            string strWhere = string.Empty;

            // Every clause starts with " AND", so the office clause guarantees strWhere is
            // non-empty and the Substring(4) below strips the first " AND", e.g. " AND a.ocode =
            // 3" becomes " a.ocode = 3".
            strWhere += string.Format(" AND a.ocode = {0}", m_searchOcode);
            
            //영업담당자만 볼수 있게 함
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // Without total-customer authority, only customers whose charge_code is the login
                // user are listed.
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    strWhere += String.Format(" AND a.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                // Here the user may match either charge column, so both conditions are wrapped in
                // parentheses to keep the OR local.
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true))
                {
                    strWhere += String.Format(" AND (a.charge_code = {0}", GVar.LoginUser.UserCode);
                    strWhere += String.Format(" OR a.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }

            // Text search applies only when text is entered and at least one search field is
            // selected.
            if (txtName.Text != string.Empty && this.m_FindSetupWindow.SelCount() > 0)
                strWhere += " AND (" + m_FindSetupWindow.GetSQL(txtName.Text, false, false) + ")";

            if (chkHide.IsChecked == false)
                strWhere += string.Format(" AND a.hidden = {0}", 0);

            // Mode 0 drops customers whose biztype is 1; any other mode drops biztype 0.
            if (m_BizMode_int == 0)
            {
                strWhere += string.Format(" AND a.biztype <> {0}", 1);
            }
            else
            {
                strWhere += string.Format(" AND a.biztype <> {0}", 0);
            }

            // Index 0 adds no filter, 1 keeps only biztype BOTH and 2 removes BOTH.
            if (cmbCustomerType.SelectedIndex == 1)
            {
                strWhere += string.Format(" AND a.biztype = {0}", (int)BizMode.BOTH);
            }
            else if (cmbCustomerType.SelectedIndex == 2)
            {
                strWhere += string.Format(" AND a.biztype <> {0}", (int)BizMode.BOTH);
            }

            strWhere += String.Format(" AND a.code <> {0}", m_strPreCode);

            // Selected codes are joined into an IN list, e.g. "12" and "40" become "12,40".
            string _code = String.Empty;
            if (m_sCCodeList != null)
            {
                if (m_sCCodeList.Count > 0)
                {
                    foreach (string code in m_sCCodeList)
                    {
                        if (_code != "")
                        {
                            _code += ",";
                        }

                        _code += code;
                    }

                    // Only during a save does the query narrow to the previously selected
                    // customers, so the grid then holds just the copy targets.
                    if (m_bCopy)
                    {
                        strWhere += string.Format(" AND a.code IN ({0})", _code);
                    }
                }
            }


            if (strWhere != string.Empty)
                strSQL += " WHERE" + strWhere.Substring(4);

            strSQL += " ORDER BY a.code";

            // The previous table is disposed before it is replaced.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(strSQL, true, false);

            dataGrid1.ItemsSource = m_dtTable;

            // Re-selects rows whose code is in the saved list and removes each matched code; the
            // break right after Remove keeps the foreach valid, and unmatched codes stay in the
            // list for later queries.
            if (_code != string.Empty)
            {
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    
                    foreach (string code in m_sCCodeList)
                    {
                        if (m_dtTable.Rows[i]["code"].ToString().Equals(code))
                        {
                            dataGrid1.SelectItem(dataGrid1.GetRowHandleByListIndex(i));
                            m_sCCodeList.Remove(code);
                            break;
                        }
                    }
                }
            }

            // Shows a short floating notice when no customer matches.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
        }

        /// <summary>
        /// 고객정보 SELECT문을 반환
        /// </summary>
        /// <returns></returns>
        private string GetSqlSelect()
        {
            // The code and comp_name columns are read by the copy and selection code; the trailing
            // space lets " WHERE" be appended directly.
            string strSQL = "select a.code, a.code1, a.cust_cate_code, b.name as cust_cate_name "
                            + ",a.comp_name, a.comp_alias, a.remarks, a.hidden "
                            + "from customers AS a left join customer_category AS b on (a.cust_cate_code = b.code) ";
            return strSQL;
        }

        private void SetCCodeList()
        {
            if (m_sCCodeList == null)
                return;

            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                // A code is added only once, so repeated queries do not duplicate entries.
                if (m_sCCodeList.IndexOf(row.Row["code"].ToString()) < 0)
                    m_sCCodeList.Add(row.Row["code"].ToString());
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            // m_bCopy is true only around this re-query, which narrows the grid to the selected
            // targets and re-selects them before Copy_Special_Mast reads the selection.
            m_bCopy = true;

            ControlsUtil.PerformClick(this.btnQuery);
            Copy_Special_Mast();
           
            m_bCopy = false;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 개별 업무를 복사한다.
        /// </summary>
        private void Copy_Special_Mast()
        {
            bool succ = false;
            string strCust = "";
            strCust = "";
            // Nothing is copied without a selected target.
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04419, "");
                return;
            }

            // With pre-delete on, a separate confirmation comes first and No cancels the whole
            // copy.
            if (this.chkBeforeDelete.IsChecked == true)
            {
                if (MsgBox.ShowYesNo(J3Main.Properties.Resources.Str10178, "",false) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // Builds the confirmation label from the first row only, e.g. one row gives "[name]"
            // and three rows give the first name with the resource texts around the count 2.
            foreach (DataRowView rview in dataGrid1.SelectedItems)
            {
                strCust = rview.Row["comp_name"].ToString();
                if (dataGrid1.SelectedItems.Count > 1)
                {
                    strCust = "[" + strCust + J3Main.Properties.Resources.Str04418 + (dataGrid1.SelectedItems.Count - 1).ToString() + J3Main.Properties.Resources.Str04417;
                    break;
                }
                else
                {
                    strCust = "[" + strCust + "]";
                }
            }

            if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04421, strCust), J3Main.Properties.Resources.Str04415,false) == MessageBoxResult.No)
            {
                return;
            }

            foreach (DataRowView rview in dataGrid1.SelectedItems)
            {
                // The delete removes every customer_x_product row of the target, whatever its
                // biztype, before its copy.
                if (this.chkBeforeDelete.IsChecked == true)
                {
                    string strSQL = "";
                    strSQL = string.Format("DELETE FROM customer_x_product WHERE ccode = {0}", rview.Row["code"].ToString());
                    GVar.Db.ExecuteNonQuery(strSQL);
                }

                // A false result stops the loop and shows the save-failure message instead of the
                // success notice.
                succ = Copy_Special(int.Parse(rview.Row["code"].ToString()));

                if (!succ) break;
            }

            if (!succ)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // The success notice is shown over the Owner window.
            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner,false,1000);
        }

        /// <summary>
        /// 개별 업무를 복사한다.
        /// </summary>
        private bool Copy_Special(int _Code)
        {
            
            // DataTable.Select keeps only rows with regist = 1; with none, nothing is inserted for
            // this target.
            DataRow[] rows = m_dtSP.Select(" regist = 1 ");

            if (rows.Length != 0)
            {
                ProgressDialog p = new ProgressDialog();

                // The progress maximum equals the row count and each row advances it by one.
                p.Show(Owner, J3Main.Properties.Resources.Str04416, double.Parse(rows.Length.ToString()));

                foreach (DataRow row in rows)
                {
                    if (row["regist"] != System.DBNull.Value)
                    {
                        // DataAdd's result is not checked, so skipped duplicates and failed
                        // inserts do not change the true returned below.
                        DataAdd(_Code, int.Parse(row["code"].ToString()));
                    }

                    p.Increase();
                }
                p.Close();
            }

            return true;
        }

        /// <summary>
        /// 해당 자료를 추가함. 같은 자료가 있거나 저장에 실패하면 false를 리턴
        /// </summary>
        /// <param name="pcode">제품마스터 코드(prod_mast.code)</param>
        private bool DataAdd(int _ccode, int pcode)
        {
            // DataExist in add mode returns false when the row already exists, so a duplicate is
            // skipped silently with false.
            if (!DataExist(true, _ccode, pcode))
                return false;

            // Values are concatenated as integers; biztype is the window's numeric mode and the
            // creation time comes from the database's NOW().
            string strSQL = "INSERT INTO customer_x_product (ccode, pcode, biztype, data_created, data_creator) "
                            + " VALUES ( "
                            + _ccode.ToString() + ", " + pcode.ToString() + ", " + this.m_BizMode_int.ToString() + ", NOW(), " + GVar.LoginUser.UserCode.ToString()
                            + " )";
            // Zero affected rows counts as failure and shows a notice.
            if (GVar.Db.ExecuteNonQuery(strSQL) > 0)
            {
                return true;
            }
            else
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04448, "");
                return false;
            }
        }

        /// <summary>
        /// 같은자료 존재여부
        /// </summary>
        /// <param name="_isAdd">추가모드여부</param>
        private bool DataExist(bool _isAdd, int _ccode, int _pcode)
        {
            // A match needs customer, product and biztype, so the same product under another
            // biztype is not a duplicate.
            string strWhere = string.Format("ccode = {0} AND pcode = {1} AND bizType = {2}", _ccode, _pcode, this.m_BizMode_int);
            int intCount = 0;

            intCount = GVar.Db.GetRowCount(X_TABLE_NAME, strWhere, false);

            // The meaning of true flips with the mode, e.g. a count of 1 gives false in add mode
            // (duplicate) but true otherwise (exists).
            if (_isAdd)
            {	// 추가시...
                if (intCount >= 1)
                    return false;
            }
            else
            {
                if (intCount <= 0)
                    return false;
            }
            return true;
        }
        #region 이벤트

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // After a customer find completes, the list is re-queried.
            ControlsUtil.PerformClick(this.btnQuery);
        }

        private void cmbCustomerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when the selection is first set during loading, so restoring
            // the option neither saves nor queries.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("cmbCustomerType", cmbCustomerType.SelectedIndex.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void chkHide_Click(object sender, RoutedEventArgs e)
        {
            // The option is saved and the list re-queried at once.
            m_cfgForm.SetValue("chkHide", chkHide.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
        }

        private void btnSelectClear_Click(object sender, RoutedEventArgs e)
        {
            // Begin/End wrap the change so selection-change handling runs once rather than per
            // row.
            dataGrid1.BeginSelection();                                                             // dev에서 selection event handler 발생을 최적화
            dataGrid1.UnselectAll();
            dataGrid1.EndSelection();
        }

        private void btnSelectBan_Click(object sender, RoutedEventArgs e)
        {
            // Inverts the selection: the array is sized to the table, which bounds the number of
            // selected rows, and is filled with the selected codes before everything is selected.
            string[] code = new string[m_dtTable.Rows.Count];
            int i = 0;

            dataGrid1.BeginSelection();

            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                code[i] = row["code"].ToString();

                i++;
            }

            dataGrid1.SelectAll();

            for (int j = 0; j < dataGrid1.VisibleRowCount; j++)
            {
                int rHandle = dataGrid1.GetRowHandleByVisibleIndex(j);
                // Group rows carry no data and are skipped; the (int) cast needs an integer code
                // column.
                if (!dataGrid1.IsGroupRowHandle(rHandle))
                {
                    int code_v = (int)dataGrid1.GetCellValue(rHandle, dataGrid1.Columns["code"]);

                    for (int k = 0; k < i; k++)
                    {
                        // Rows that were selected before are unselected, leaving the previously
                        // unselected rows selected.
                        if (code_v.ToString() == code[k])
                            dataGrid1.UnselectItem(rHandle);
                    }
                }
            }
            dataGrid1.EndSelection();
        }

        private void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the name box runs the query.
            if (e.Key == Key.Return)
            {
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(this.btnFindSetup, HorizontalAlignment.Center);
        }

        private void btnBeforeDelete_Click(object sender, RoutedEventArgs e)
        {
            // Only shows an explanatory message about the pre-delete option.
            MsgBox.ShowInformation(J3Main.Properties.Resources.Str10177, "");
        }

        private void chkBeforeDelete_Click(object sender, RoutedEventArgs e)
        {
            // The option is only saved; it affects the next copy and triggers no query.
            m_cfgForm.SetValue("chkBeforeDelete", chkBeforeDelete.IsChecked.ToString());
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignoring the initial fill keeps the combo setup in Window_Loaded from starting a
            // query.
            if (e.RemovedItems.Count == 0)
                return;

            m_searchOcode = GMod.ConvertToInt(this.cmbOffice.SelectedValue);

            ControlsUtil.PerformClick(this.btnQuery);
        }
        
        #endregion
    }
}
