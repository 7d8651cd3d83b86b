/*
 * Copies one customer's product category assignments to other customers that share its ocode. The
 * constructor receives the source customer and a table of categories. In that table, a regist
 * value of 1 marks a category for copying. btnQuery_Click fills dataGrid1 with candidate
 * customers. btnSave_Click sets m_bCopy, reruns that query limited to the selected customers, and
 * then inserts one customer_x_product_category row for each registered category on each selected
 * customer, skipping pairs that already exist. m_sCCodeList carries the selected customer codes
 * across every requery, so a selection survives a refresh, and filter settings are stored in the
 * form config.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using MjLib;
using MjWpfForms;
using MjWpfControls;

using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;

using J3Main.DbObject;
using System.Linq;
using J3Main.Modules;
using Microsoft.Win32;

namespace J3Main
{
    /// <summary>
    /// CustomerXProductCopyCategoryWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CustomerXProductCopyCategoryWindow : Window
    {
        // data
        private DataTable m_dtTable;

        // form
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        // find
        private BizMode m_BizMode;
        /// <summary>
        /// 0 for BUY, 1 for SALE and 2 for BOTH, set in Window_Loaded. It serves as the biztype
        /// filter in the query and as the biztype that DataAdd writes and DataExist matches.
        /// </summary>
        private int m_BizMode_int;
        /// <summary>
        /// Category rows passed in by the caller. Copy_ProductCategory copies the rows whose regist
        /// equals 1 and uses their code column as prod_cate_code.
        /// </summary>
        private DataTable m_dtSP;

        MjWpfForms.FindSetupWindow m_FindSetupWindow;

        private string m_Title_Name = String.Empty;
        /// <summary>
        /// Code of the source customer. The query always excludes it, so a customer is never
        /// offered as a target of its own copy.
        /// </summary>
        private int m_strPreCode;
        private string m_strPreName;
        /// <summary>
        /// Every listed customer must have this ocode.
        /// </summary>
        private int m_strPreOCode;

        private const string X_TABLE_NAME = "customer_x_product_category";
        private const string X_CODE_NAME = "nidx";
        /// <summary>
        /// Selected customer codes kept across queries. SetCCodeList adds codes, and btnQuery_Click
        /// removes each one it reselects, so codes missing from a result stay for the next query.
        /// InitSpread creates it, so it is null before Window_Loaded runs.
        /// </summary>
        List<string> m_sCCodeList;
        /// <summary>
        /// True only while btnSave_Click runs. It makes btnQuery_Click restrict the rows to the
        /// codes in m_sCCodeList.
        /// </summary>
        bool m_bCopy;

        public CustomerXProductCopyCategoryWindow(BizMode _bizMode, DataTable _dtTable, string _preName, int _preCode, int _preOcode)
        {
            InitializeComponent();

            m_BizMode = _bizMode;
            m_dtSP = _dtTable;
            m_strPreName = _preName;
            m_strPreCode = _preCode;
            m_strPreOCode = _preOcode;

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);

            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

            // Only BUY and SALE set a background and a title name; any other mode leaves
            // m_Title_Name empty.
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
            // If the common load step fails, the window closes before the grid or the find setup
            // is prepared.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            InitSpread();

            // Registers company name and alias as the find fields that GetSQL turns into a
            // condition on txtName in btnQuery_Click.
            m_FindSetupWindow.AddA("a.comp_name", J3Main.Properties.Resources.Str00516, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.comp_alias", J3Main.Properties.Resources.Str00170, FindSetupWindow.OperatorType.EQUAL, false);

            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;
            txtPreName.Content = m_strPreName;

            switch (m_BizMode)
            {
                case BizMode.BUY: m_BizMode_int = 0; break;
                case BizMode.SALE: m_BizMode_int = 1; break;
                case BizMode.BOTH: m_BizMode_int = 2; break;
            }

            // Settings are stored as the text of a bool. Only the exact text of false, which is
            // also the default, leaves the box unchecked; any other stored value checks it.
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
                chkBeforeDelete.IsChecked = false;
            }
            else
            {
                chkBeforeDelete.IsChecked = true;
            }

            // A stored value that is not an integer makes int.Parse throw here.
            cmbCustomerType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbCustomerType", "0"));

            CustomersFindWindow.Params p = new CustomersFindWindow.Params("");
            p.Ocode = m_strPreOCode;
            p.BizMode = m_BizMode;
        }

        private void InitSpread()
        {
            m_sCCodeList = new List<string>();

            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.m_FindSetupWindow.Close();

            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid1.MjSaveLayout();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The first load runs the query once the window has been drawn.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:    //저장  
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:    //조회
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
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
            // Captures the current selection before the grid source is replaced, so it can be
            // restored afterwards.
            SetCCodeList();

            string order = GetSqlSelect();
            string strWhere = string.Empty;

            // This clause is always added, so strWhere is never empty when the WHERE is built.
            strWhere += String.Format(" AND a.ocode = {0}", m_strPreOCode);

            // With the addon on, users without the total customer right see only rows where they
            // are charge_code. Otherwise, users without the view right see rows where they are
            // charge_code or charge_code2.
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                {
                    strWhere += String.Format(" AND a.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE) == false)
                    strWhere += String.Format(" AND (a.charge_code = {0}", GVar.LoginUser.UserCode) + String.Format(" OR a.charge_code2 = {0})", GVar.LoginUser.UserCode);
            }
            if (txtName.Text != String.Empty)
            {
                if (m_FindSetupWindow.SelCount() > 0)
                {
                    strWhere += " AND (" + m_FindSetupWindow.GetSQL(this.txtName.Text, false, false) + ")";
                }
            }
            if (chkHide.IsChecked == false) { strWhere += String.Format(" AND a.hidden = {0}", 0); }


            // For example, BUY (0) hides biztype 1 customers, while SALE (1) or BOTH (2) hide
            // biztype 0, so biztype 2 customers appear in every mode.
            if (m_BizMode_int == 0) strWhere += String.Format(" AND a.biztype <> {0}", 1);
            else strWhere += String.Format(" AND a.biztype <> {0}", 0);

            // Index 1 keeps only biztype 2, index 2 drops biztype 2, and index 0 adds no
            // condition.
            if (cmbCustomerType.SelectedIndex == 1) strWhere += String.Format(" AND a.biztype = {0}", 2);
            else if (cmbCustomerType.SelectedIndex == 2) strWhere += String.Format(" AND a.biztype <> {0}", 2);

            strWhere += string.Format(" AND a.code <> {0}", m_strPreCode);

            string _strCCodeList = string.Empty; //가져 오기

            if ((m_sCCodeList != null) && (m_sCCodeList.Count > 0))
            {

                // Joins the codes with commas; for example, codes 12 and 15 become "12,15".
                foreach (var linestr in m_sCCodeList)
                {
                    if (_strCCodeList != "") _strCCodeList += ",";
                    _strCCodeList += linestr;
                }

                // During a save the result is narrowed to the remembered selection, so the copy
                // acts on exactly those customers.
                if (m_bCopy == true) strWhere += string.Format(" AND a.code IN ({0})", _strCCodeList); //저장 시
            }

            // Substring(4) drops the leading " AND". For example, " AND a.ocode = 3 AND ..."
            // becomes " a.ocode = 3 AND ...".
            if (strWhere != String.Empty)
                order = order + " WHERE" + strWhere.Substring(4);

            order += " ORDER BY a.code";

            // The previous table is disposed before the grid receives the new one.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(order, true);

            dataGrid1.ItemsSource = m_dtTable;

            // Reselects each row whose code is in the list and removes that code. The break leaves
            // the foreach right after Remove, so the list is not enumerated after it changes.
            if (_strCCodeList != string.Empty)
            {
                for (int k = 0; k < m_dtTable.Rows.Count; k++)
                { 
                    foreach (string i in m_sCCodeList)
                    {
                        if (m_dtTable.Rows[k]["code"].ToString().Equals(i.ToString()))
                        {
                            dataGrid1.SelectItem(dataGrid1.GetRowHandleByListIndex(k));
                            m_sCCodeList.Remove(i);

                            break; ;
                        }
                    }
                }
            }

            // An empty result only shows a short floating notice.
            if (m_dtTable.Rows.Count == 0) MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
        }

        private string GetSqlSelect()
        {
            return "select a.code, a.code1, a.cust_cate_code, b.name as cust_cate_name " +
                   ",a.comp_name, a.comp_alias, a.remarks, a.hidden from customers AS a " + 
                   "left join customer_category AS b on (a.cust_cate_code = b.code) ";
        }

        private void SetCCodeList()
        {
            // m_sCCodeList is null until InitSpread runs; before that, nothing is collected.
            if (m_sCCodeList == null) return;

            foreach (var orgrow in this.dataGrid1.SelectedItems)
            {
                // A code is added only if absent, so a code selected across several queries
                // appears once.
                if (m_sCCodeList.IndexOf(((DataRowView)orgrow).Row["code"].ToString()) < 0)
                    m_sCCodeList.Add(((DataRowView)orgrow).Row["code"].ToString());
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;

            // The flag is set before the query so the grid holds only the saved selection, and it
            // is cleared after the copy so later queries show every matching customer again.
            m_bCopy = true;
            ControlsUtil.PerformClick(btnQuery);
            Copy_ProductCategory_Mast();
            m_bCopy = false;

            Cursor = Cursors.Arrow;
        }

        private void Copy_ProductCategory_Mast()
        {
            string strCust_Name;
            bool bSucc = false;
            
            strCust_Name = "";

            // With nothing selected, the user is told and nothing is written.
            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04419);
                return;
            }

            // When full delete is on, the user confirms it before the copy confirmation.
            if (this.chkBeforeDelete.IsChecked == true)
            {
                if (MjLib.MsgBox.ShowYesNo("이전소분류 완전삭제가 체크되어 있습니다. 이전소분류 완전삭제 후 타거래처 복사를 진행하시겠습니까?") == MessageBoxResult.No) return;
            }

            // Builds the label for the confirm message from the first selected row. With several
            // rows selected, it adds the count of the others and stops; for example, 3 selected
            // gives the first name plus 2.
            foreach (System.Data.DataRowView orgrow in this.dataGrid1.SelectedItems)
            {
                strCust_Name = orgrow.Row["comp_name"].ToString();

                if (this.dataGrid1.SelectedItems.Count > 1)
                {
                    strCust_Name = '[' + strCust_Name + Properties.Resources.Str04418 + (this.dataGrid1.SelectedItems.Count - 1).ToString() + Properties.Resources.Str04417;

                    break;
                }
                else
                {
                    strCust_Name = '[' + strCust_Name + ']';
                }
            }

            if ((MjLib.MsgBox.ShowYesNo("정말 거래처 상품소분류지정을 " + strCust_Name + " 거래처에 복사하시겠습니까?", Properties.Resources.Str04415) == MessageBoxResult.No)) return;

            foreach (System.Data.DataRowView orgrow in this.dataGrid1.SelectedItems)
            {
                if (this.chkBeforeDelete.IsChecked == true)
                {
                    string strDel = "";
                    // Deletes every existing assignment of that customer, whatever its biztype,
                    // before copying.
                    strDel = string.Format("DELETE FROM customer_x_product_category WHERE ccode = {0}", orgrow.Row["code"].ToString());
                    GVar.Db.ExecuteNonQuery(strDel);
                }
                // A false result stops the loop and shows the failure message. As shown,
                // Copy_ProductCategory returns true on every path.
                bSucc = Copy_ProductCategory(int.Parse(orgrow.Row["code"].ToString()));
                if (bSucc == false) break;
            }

            if (bSucc == false)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
            }
            else
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            }
        }

        private bool Copy_ProductCategory(int _Code)
        {
            DataRow[] Rows;

            // Only rows with regist = 1 are copied. When none match, nothing is inserted and true
            // is returned.
            Rows = m_dtSP.Select(" regist = 1 ");

            if (Rows.Length > 0)
            {
                MjWpfForms.ProgressDialog pg = new MjWpfForms.ProgressDialog();
                // The progress maximum equals the number of matched rows and advances once per
                // row.
                pg.Show(this.Owner, Properties.Resources.Str04416, double.Parse(Rows.Length.ToString()));

                foreach (DataRow row in Rows)
                {
                    // DataAdd's result is not checked, so a skipped pair or a failed insert does
                    // not stop the remaining categories.
                    if (row["regist"] != DBNull.Value) DataAdd(_Code, int.Parse(row["code"].ToString()));
                    pg.Increase();
                }
                pg.Close();
            }

            return true;
        }

        private bool DataAdd(int _ccode, int _prod_cate_code)
        {
            // A pair that already exists for this customer, category and biztype is skipped by
            // returning false, so repeating a copy adds no second row through this path.
            if (DataExist(true, _ccode, _prod_cate_code) == false) return false;

            // The row takes m_BizMode_int as biztype, the database's NOW() as the creation time
            // and the login user's code as the creator.
            string SQL = "INSERT INTO customer_x_product_category (ccode, prod_cate_code, biztype, data_created, data_creator)  "
                                          + "VALUES ( "
                                          + _ccode.ToString() + ", "
                                          + _prod_cate_code.ToString() + ", "
                                          + m_BizMode_int.ToString() + ", "
                                          + "NOW(), " + GVar.LoginUser.UserCode.ToString()
                                          + " )";

            // An affected count of zero or less is reported as an insert failure.
            if (GVar.Db.ExecuteNonQuery(SQL) <= 0)
            { 
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04448);
                return false;
            }

            return true;
        }

        private bool DataExist(bool _isAdd, int _ccode, int _prod_cate_code)
        {
            // Matches on customer, category and the current biztype.
            string Where = String.Format("ccode = {0} AND prod_cate_code = {1} AND bizType = {2}", _ccode, _prod_cate_code, m_BizMode_int);
            int rowsCount = 0;

            rowsCount = GVar.Db.GetRowCount(X_TABLE_NAME, Where);

            // When _isAdd is true, the result is true only if no matching row exists yet. When it
            // is false, the result is true only if at least one matching row exists.
            if (_isAdd)
            {
                if (rowsCount >= 1)
                    return false;
            }
            else
            {
                if (rowsCount <= 0)
                    return false;
            }
            return true;
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            ControlsUtil.PerformClick(btnQuery);
        }
        
        private void cmbCustomerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change with no previously selected item is ignored, so nothing is saved and no
            // query runs for it.
            if (e.RemovedItems.Count == 0) return;
            m_cfgForm.SetValue("cmbCustomerType", cmbCustomerType.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        // 숨김제외
        private void chkHide_Click(object sender, RoutedEventArgs e)
        {
            // Stores the bool as text, which Window_Loaded reads back.
            m_cfgForm.SetValue("chkHide", chkHide.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnSelectClear_Click(object sender, RoutedEventArgs e)
        {
            // BeginSelection and EndSelection group the unselect into a single selection change.
            dataGrid1.BeginSelection();
            dataGrid1.UnselectAll();
            dataGrid1.EndSelection();
        }

        private void btnSelectBan_Click(object sender, RoutedEventArgs e)
        {
            // Inverts the selection: it remembers the selected codes, selects all rows, then
            // unselects rows whose code was remembered. The array is sized by the table's row
            // count, which no selection can exceed.
            string[] codes = new string[m_dtTable.Rows.Count];
            int i = 0;

            dataGrid1.BeginSelection();
            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                codes[i] = row["code"].ToString();
                ++i;
            }
            dataGrid1.SelectAll();
            for (int j = 0; j < dataGrid1.VisibleRowCount; j++)
            {
                int rowHandle = dataGrid1.GetRowHandleByVisibleIndex(j);

                // Group rows have no code cell and are skipped.
                if (dataGrid1.IsGroupRowHandle(rowHandle))
                    continue;

                int Code = Convert.ToInt32(dataGrid1.GetCellValue(rowHandle, dataGrid1.Columns["code"]));

                for (int k = 0; k < i; k++)
                {
                    if (Code.ToString() == codes[k])
                        dataGrid1.UnselectItem(rowHandle);
                }
            }

            dataGrid1.EndSelection();
        }

        private void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the query.
            if(e.Key == Key.Return)
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }

        private void btnBeforeDelete_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str10177);
        }

        private void chkBeforeDelete_Click(object sender, RoutedEventArgs e)
        {
            // Read back in Window_Loaded; Copy_ProductCategory_Mast checks the box to decide
            // whether to delete existing assignments.
            m_cfgForm.SetValue("chkBeforeDelete", chkBeforeDelete.IsChecked.ToString());
        }
    }
}
