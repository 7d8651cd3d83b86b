/*
 * Lets the user pick customers in a grid and copies a given set of special-price rows from one
 * source customer onto each of them, for the buy or sale side. The constructor only stores the
 * source rows, the source customer and the office, and sets up config objects. Window_Loaded fills
 * the filters and sets the numeric business mode. Window_ContentRendered checks authority, then
 * runs the first query. Saving goes Copy_Special_Mast → Copy_Special per customer →
 * Check_Save_Mode, which refills m_dtTable_Save, → AssignData, then update or insert. Copy_Special
 * reads m_dtTable_Save right after each lookup.
 */
using System;
using DevExpress.Xpf.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// SpecialpriceCopyWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class SpecialpriceCopyWindow : Window
    {
        /// <summary>
        /// Writes copied rows to special_price; built on the shared GVar.Db connection in the
        /// constructor.
        /// </summary>
        SpecialpriceTable m_dbObject;
        /// <summary>
        /// Customers shown in the grid; replaced by each query, and the selection-inversion code
        /// sizes its buffer from it.
        /// </summary>
        DataTable m_dtTable;
        /// <summary>
        /// Result of the latest Check_Save_Mode lookup: its first row is updated, or it provides
        /// the schema for a new row.
        /// </summary>
        DataTable m_dtTable_Save;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        FindSetupWindow m_FindSetupWindow;

        BizMode m_BizMode;
        /// <summary>
        /// Set in Window_Loaded: BUY 0, SALE 1, BOTH 2, and left at 0 for any other mode; used both
        /// as a query filter and as the biztype value written.
        /// </summary>
        int m_BizMode_int;
        /// <summary>
        /// Source rows to copy; Copy_Special reads nidx, pcode, price, start_date and end_date from
        /// them.
        /// </summary>
        System.Data.DataTable m_dtSP;
        /// <summary>
        /// Source customer code; the query excludes it from the candidate list.
        /// </summary>
        int m_strPreCode;
        string m_strPreName;
        /// <summary>
        /// Office code preselected in cmbOffice.
        /// </summary>
        int m_strPreOCode;

        /// <summary>
        /// Authority key checked in Window_ContentRendered; stays empty unless the mode is BUY or
        /// SALE.
        /// </summary>
        private string m_Title_Name = string.Empty;

        /// <summary>
        /// Only stores arguments and builds helpers; no data is read until the window's load and
        /// render events.
        /// </summary>
        public SpecialpriceCopyWindow(BizMode _bizMode, System.Data.DataTable _dtTable, string _preName, int _PreCode, int _PreOcode)
        {
            InitializeComponent();

            m_BizMode = _bizMode;
            m_dtSP = _dtTable;
            m_strPreName = _preName;
            m_strPreCode = _PreCode;
            m_strPreOCode = _PreOcode;

            m_dbObject = new SpecialpriceTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // Grid layout config is keyed by the form config's ID, so both belong to this window
            // type.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The find-setup window keeps its own settings under the form ID plus "_FindSetup".
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));

            switch (m_BizMode)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                    m_Title_Name = "SpecialpriceManageUC_BUY";
                    break;
                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                    m_Title_Name = "SpecialpriceManageUC_SALE";
                    break;
                default:
                    break;
            }

        }



        #region === Window Events ===

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any control is filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitSpread();
            // Registers the two name columns that txtName text can be matched against with LIKE;
            // LoadRecentSetting then restores the user's last column choice.
            m_FindSetupWindow.AddA("a.comp_name", Properties.Resources.Str00516, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.comp_alias", Properties.Resources.Str00170, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.LoadRecentSetting();

            m_FindSetupWindow.Owner = this.Owner;

            txtPreName.Content = m_strPreName;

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

                default:
                    break;
            }

            // The stored value is compared as text with "False"; any other stored string checks
            // the box.
            if (m_cfgForm.GetValue("chkHide", false.ToString()) == false.ToString())
            {
                chkHide.IsChecked = false;
            }
            else
            {
                chkHide.IsChecked = true;
            }

            // The addon flag only switches the argument passed for the office list; both lists get
            // an ALL top item and preselect m_strPreOCode.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, m_strPreOCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, m_strPreOCode);
            }



            cmbOffice.IsEnabled = true;

            // int.Parse throws if the stored value is not a number.
            cmbCustomerType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbCustomerType", "0"));
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The find window is closed together with this one.
            m_FindSetupWindow.Close();
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid1.MjSaveLayout();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

            // Without INPUT authority on m_Title_Name the window closes before any query.
            if (GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true, true)
                 == false)
            {
                Close();
                return;
            }

            //특수 에드온 : 사용 본사에서 가능 하도록 만들어줌.
            if (GVar.ConfigDB.AddonHanForYu)
            {
                // With the HanForYu addon, only users whose office code is 1 may use this window;
                // the message says it is for the head office only.
                if (GVar.LoginUser.OfficeCode != 1)
                {
                    MessageBox.Show("해당기능은 본사에서만 가능합니다.", "확인");
                    Close();
                    return;
                }
            }

            // Runs the first query once the window is drawn, so the grid is filled on open.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Escape closes, F5 queries and F2 saves, each only with no modifier key; marking the key
        /// handled stops the controls from also processing it.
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
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F2: // 저장
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnSave);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each filter is appended as " AND ..."; at the end Substring(4) drops the first " AND" so
        /// it can follow " WHERE". Example: " AND a.code &lt;&gt; 5" becomes " WHERE a.code
        /// &lt;&gt; 5".
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            String strSql = GetSqlSelect();

            string strWhere = string.Empty;

            // SelectedValue is cast to int; values below zero skip the office filter.
            if ((int)cmbOffice.SelectedValue > -1)
            {
                strWhere +=
                    String.Format(" AND a.ocode = {0}", cmbOffice.SelectedValue.ToString());
            }

            //특수 에드온 3관점 설정이 되었을경우 자신이 담당한 거래처만 보이도록 필터링 - 에드온으로 데이터베이스 설정 에디터에서만 관리됨.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                {
                    //관리자가 아니면
                    strWhere +=
                        String.Format(" AND a.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else //기존 3관점 설정 +  
            {
                //(담당자 보기 권한) 최초 설치시는 기본값(Y)
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS",
                                        AuthorityType.VIEW_OR_USE, false, true)
                                     == false)
                {
                    strWhere +=
                        String.Format(" AND (a.charge_code = {0}", GVar.LoginUser.UserCode);
                    strWhere +=
                        String.Format(" OR a.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }

            // Hidden customers are left out only when the box is explicitly unchecked.
            if (chkHide.IsChecked == false)
            {
                strWhere += string.Format
                                    (" AND a.hidden = {0}",
                                     0);
            }

            // Mode 0 excludes SALE-type customers; SALE and BOTH (1 and 2) exclude BUY-type ones.
            if (m_BizMode_int == 0)
            {
                strWhere +=
                    String.Format(" AND a.biztype <> {0}", ((int)BizMode.SALE).ToString());
            }
            else
            {
                strWhere +=
                    String.Format(" AND a.biztype <> {0}", ((int)BizMode.BUY).ToString());
            }

            // cmbCustomerType
            if (cmbCustomerType.SelectedIndex == 1)
            {
                strWhere += string.Format
                                    (" AND a.biztype = {0}",
                                     2);
            }
            else if (cmbCustomerType.SelectedIndex == 2)
            {
                strWhere += string.Format
                                    (" AND a.biztype <> {0}",
                                     2);
            }

            String strSearch = txtName.Text;
            // The text filter is added only when text is entered and at least one search column is
            // selected.
            if (strSearch != string.Empty)
            {
                if (m_FindSetupWindow.SelCount() > 0)
                {
                    strWhere += " AND (" + m_FindSetupWindow.GetSQL(strSearch, false, false) + ")";
                }
            }

            // Always appended, so the WHERE clause is never empty and the source customer never
            // receives its own prices.
            strWhere +=
                String.Format(" AND a.code <> {0}", m_strPreCode);

            if (strWhere != string.Empty)
            {
                strSql = strSql + " WHERE" + strWhere.Substring(4);
            }

            strSql += " ORDER BY a.code";

            // The previous table is disposed before the grid is rebound.
            if (m_dtTable != null) { m_dtTable.Dispose(); }

            m_dtTable = GVar.Db.GetDataTable(strSql);
            dataGrid1.ItemsSource = m_dtTable;

            // An empty result still binds the empty table and shows a floating message.
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(
                        Properties.Resources.MSG_ROWS_ZERO,
                        this);
            }
        }

        /// <summary>
        /// The left join keeps customers that have no category; their cust_cate_name is null.
        /// </summary>
        private String GetSqlSelect()
        {
            string strSql =
              "select a.code, a.code1, a.cust_cate_code, b.name as cust_cate_name " +                //거래처코드.그룹전산번호,거래처분류 
              ",a.comp_name, a.comp_alias, a.remarks, a.hidden " +                              //거래처명,약칭,비고, 숨김
              "from customers as a " +
              "left join customer_category as b on a.cust_cate_code = b.code ";

            return strSql;
        }


        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor covers the synchronous copy.
            this.Cursor = Cursors.Wait;

            Copy_Special_Mast();

            this.Cursor = Cursors.Arrow;
            return;
        }

        /// <summary>
        /// Confirms with the user, then copies the source rows to each selected customer in turn,
        /// showing progress and stopping at the first customer that fails.
        /// </summary>
        private void Copy_Special_Mast()
        {
            int _rCount;
            string _rname;
            Boolean _CheckSP;

            _CheckSP = false;
            _rname = "";
            _rCount = dataGrid1.SelectedItems.Count;

            if (_rCount == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04419, "");
                return;
            }

            // Only the first selected row's name is used. With one selection the label is
            // "[Name]"; with three it is "[" + first name + Str04418 + "2" + Str04417, and the
            // loop breaks.
            foreach (DataRowView _Grid in dataGrid1.SelectedItems)
            {
                _rname = _Grid.Row["comp_name"].ToString();
                if (dataGrid1.SelectedItems.Count > 1)
                {
                    _rname = "[" + _rname + Properties.Resources.Str04418 + (dataGrid1.SelectedItems.Count - 1).ToString() + Properties.Resources.Str04417;
                    break;
                }
                else
                {
                    _rname = "[" + _rname + "]";
                }
            }

            if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str05414,_rname), Properties.Resources.Str05413) == MessageBoxResult.No)
            {
                return;
            }

            ProgressDialog _progressDlg = new ProgressDialog();
            // The progress maximum is the number of selected customers.
            _progressDlg.Show(Owner, Properties.Resources.Str05415, double.Parse(_rCount.ToString()));

            foreach (DataRowView _Grid in dataGrid1.SelectedItems)
            {
                // The customer code is parsed from its text form.
                _CheckSP = Copy_Special(int.Parse(_Grid.Row["code"].ToString()));
                _progressDlg.Increase();
                // On failure the loop stops. Customers copied earlier keep their writes, and later
                // ones are not processed.
                if (_CheckSP == false)
                {
                    _progressDlg.Close();
                    break;
                }
            }
            _progressDlg.Close();

            // _CheckSP holds the last customer's result, so it is false only when a copy failed.
            if (_CheckSP == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
            }
            else
            {
                FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            }

        }

        /// <summary>
        /// Returns false on the first failed assign, update or insert; rows written before that
        /// stay in the database.
        /// </summary>
        private Boolean Copy_Special(int _Code)
        {
            int _RowMax;
            for (_RowMax = 0; _RowMax < m_dtSP.Rows.Count - 1; _RowMax++)
            {

                DataRow dtRow_A = m_dtSP.Rows[_RowMax];
                // Source rows whose nidx is DBNull are not copied.
                if (dtRow_A["nidx"] == System.DBNull.Value)
                {
                    continue;
                }

                // This call refills m_dtTable_Save, which the update or insert branch uses next;
                // the lookup must come first.
                if (Check_Save_Mode(_Code, int.Parse(dtRow_A["pcode"].ToString())))
                {
                    //Update
                    DataRow dtRow = m_dtTable_Save.Rows[0];
                    // Only the first matching row is updated, even if the lookup found several.
                    if (!AssignData(dtRow,dtRow_A, _Code, int.Parse(dtRow_A["pcode"].ToString())))
                    {
                        return false;
                    }

                    if (!m_dbObject.UpdateRow(dtRow))
                    {
                        return false;
                    }
                }
                else
                {
                    // Insert Row
                    DataRow dtRow = m_dbObject.GetNewRow(m_dtTable_Save);
                    // The new row is built from m_dtTable_Save's columns, which here holds no
                    // rows.
                    if (!AssignData(dtRow, dtRow_A, _Code, int.Parse(dtRow_A["pcode"].ToString())))
                    { 
                        return false; 
                    }


                    if (!m_dbObject.InsertRow(dtRow))
                    {
                        return false;
                    }
                    
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when special_price already has a row for this customer, business mode and
        /// product code. As a side effect it replaces m_dtTable_Save with the lookup result.
        /// </summary>
        private Boolean Check_Save_Mode(int _Code, int _Pcode)
        {
            string strSql = " SELECT a.nidx, a.pcode, a.ccode, a.biztype, a.price, a.start_date, a.end_date, a.remarks," +
                        "  a.data_created, a.data_creator, a.data_updated, a.data_updater" +
                        " FROM special_price as a";

            // The filter is built by concatenating int values into the SQL text.
            String strWhere = " WHERE a.ccode = " +  _Code.ToString();
            strWhere +=          " and a.biztype = " + m_BizMode_int.ToString();
            strWhere +=          " and a.pcode = " + _Pcode.ToString();

            if (m_dtTable_Save != null) { m_dtTable.Dispose(); }

            m_dtTable_Save = GVar.Db.GetDataTable(strSql + strWhere);

            if (m_dtTable_Save.Rows.Count > 0)
            {
                return true;
            }

            return false;
            
        }

                
        /// <summary>
        /// Fills the target row with the product code, the target customer, the current biztype,
        /// the source price and dates, and the current user. In this code it always returns true.
        /// </summary>
        private bool AssignData(DataRow dtRow, DataRow dtRow_A, int _Code, int _Pcode)
        {
            

            TableBase.ChangedAssign(dtRow, "nidx", dtRow["nidx"]);
            TableBase.ChangedAssign(dtRow, "pcode", _Pcode);
            TableBase.ChangedAssign(dtRow, "ccode", _Code);
            TableBase.ChangedAssign(dtRow, "biztype", m_BizMode_int);

            // An empty price text, which is also what DBNull gives, is written as 0.
            if (dtRow_A["price"].ToString() == "" || dtRow_A["price"].ToString() == string.Empty)
            {
                TableBase.ChangedAssign(dtRow, "price", 0);
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "price", dtRow_A["price"]);
            }
            
            TableBase.ChangedAssign(dtRow, "start_date", dtRow_A["start_date"]);
            TableBase.ChangedAssign(dtRow, "end_date", dtRow_A["end_date"]);

            // Creator and updater are both set to the current user, on updates as well as inserts.
            TableBase.ChangedAssign(dtRow, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);

            return true;
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Re-runs the query after a find.
            ControlsUtil.PerformClick(btnQuery);

        }

        private void cmbCustomerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips changes where nothing was selected before, such as the index being set in
            // Window_Loaded, so that setting is neither saved again nor queried twice.
            if (e.RemovedItems.Count == 0)
            { return; }

            m_cfgForm.SetValue("cmbCustomerType", cmbCustomerType.SelectedIndex.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void chkHide_Click(object sender, RoutedEventArgs e)
        {
            // Saves the checkbox state, then re-queries with the new hidden filter.
            m_cfgForm.SetValue("chkHide", chkHide.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnSelectClear_Click(object sender, RoutedEventArgs e)
        {
            // BeginSelection/EndSelection group the unselect into a single selection update.
            dataGrid1.BeginSelection();
            dataGrid1.UnselectAll();
            dataGrid1.EndSelection();
        }

        /// <summary>
        /// Inverts the selection: it records the codes of the selected rows, selects all, then
        /// unselects visible data rows whose code was recorded. With rows 1, 2, 3 and only 2
        /// selected, rows 1 and 3 end up selected.
        /// </summary>
        private void btnSelectBan_Click(object sender, RoutedEventArgs e)
        {
            // Sized by the loaded row count, which the selection cannot exceed.
            String[] strLower = new String[m_dtTable.Rows.Count];
            int rCount = 0;

            dataGrid1.BeginSelection();
            
            
            foreach (DataRowView dataRow in dataGrid1.SelectedItems)
            {
                strLower[rCount] = dataRow["code"].ToString();
                rCount++;
            }
            dataGrid1.SelectAll( );

            for(int i = 0;i<dataGrid1.VisibleRowCount; i++)
            {
                var idx = dataGrid1.GetRowHandleByVisibleIndex(i);

                // Group rows have no code cell and are skipped.
                if (dataGrid1.IsGroupRowHandle(idx) == false)
                {
                    // Assumes the code column holds int values.
                    int num = (int)dataGrid1.GetCellValue(idx, dataGrid1.Columns["code"]);
                    for (int j =0; j<rCount; j++)
                    {
                        if (num.ToString() == strLower[j])
                        {
                            dataGrid1.UnselectItem(idx);
                        }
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
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The same guard as the customer-type combo, so only real changes re-query.
            if (e.RemovedItems.Count == 0)
            { return; }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // Opens the search-column dialog centered on the button.
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }
        #endregion = Window Events ===




    }
}
