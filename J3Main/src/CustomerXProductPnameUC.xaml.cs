/*
 * Lists the products of one office for one selected customer, each with a per-customer output
 * product name, and lets the user edit that name directly in the grid. A customer lookup, and a
 * project lookup when that add-on is on, drive DataQuery, which builds a SELECT over the product
 * master, the per-office detail, the customer-product-name relation and the category tables, then
 * binds the result to dataGrid1. Each edit of the out_pname cell is written at once: a non-blank
 * name is saved as a relation row and a blank name deletes it. The lock and ask-before-edit
 * checkboxes gate this editing and are kept in the form config, while the focus and key handlers
 * keep the name editor open as Enter moves down the rows.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using J3Main.DbObject;
using J3Main.UserControls;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;

using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors.Settings;

namespace J3Main
{
    /// <summary>
    /// CustomerXProductPnameUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerXProductPnameUC : MdiChildCommon
    {
#region 멤버 변수

        /// <summary>
        /// Query result bound to the grid; null until the first query, replaced by each DataQuery
        /// and emptied when the customer or office changes.
        /// </summary>
        private System.Data.DataTable m_dtTable;
        /// <summary>
        /// Relation-table helper used by DataSave and DataDelete; it is created in InitControls, so
        /// edits can only be written after a successful load.
        /// </summary>
        private J3Main.DbObject.CustomerXProductPnameTable m_dbObject;

        private const string MASTER_TABLE_NAME = "product_m";
        /// <summary>
        /// Product key column: it becomes the primary key of m_dtTable and supplies the product
        /// code for each save or delete.
        /// </summary>
        private const string MASTER_CODE_NAME = "code";
        private const string DETAIL_TABLE_NAME = "product_d";

        //관계 테이블
        private const string X_TABLE_NAME = "customer_x_product_pname";
        /// <summary>
        /// Used both in the join condition of GetSqlSelect and in every row DataSave writes, so the
        /// grid only shows names stored under this business type.
        /// </summary>
        private const int X_BIZTYPE = 1;  //현재는 판매만

        /// <summary>
        /// The only grid column whose edits are written to the database and the only one the editor
        /// helpers open automatically.
        /// </summary>
        private const string OUT_PNAME_FIELD_NAME = "out_pname";

        //사업장 별로 지정된 상품만 검색 기능
        private static bool m_bOfficeProdView = false;
        #endregion

        /// <summary>
        /// Holds the per-user form settings, including the stored states of cmbHideData,
        /// chkLockOption and chkAskWhenEdit.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Customer search parameters; the office code is refreshed whenever the office combo
        /// changes, so lookups follow the selected office.
        /// </summary>
        private CustomersFindWindow.Params m_parm = new CustomersFindWindow.Params(""); 
        /// <summary>
        /// Project search parameters; they receive the chosen customer's code after each customer
        /// lookup.
        /// </summary>
        private ProjectFindWindow.Params m_parmProject = new ProjectFindWindow.Params("");
        /// <summary>
        /// Built in InitControls; it holds the chosen search fields that turn txtFind text into a
        /// SQL condition in DataQuery.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow = null;
        private string m_CCode; // 해당 UC를 여러 곳에서 호출하는 경우 상대방의 코드를 넘겨 받기 위한 변수

        public CustomerXProductPnameUC()
        {
            InitializeComponent();

            // The configs are loaded in the constructor so InitControls can read the stored
            // checkbox states; the grid config is keyed by the form config's ID.
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

#region 폼 이벤트

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from InitControls, e.g. when LoadedCommon fails, closes the form
            // before any query runs.
            if (!InitControls())
            {
                Close();
            }
        }

        /// <summary>
        /// 폼이 오픈되고 모든 작업이 완료되면 호출 됨
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            //조회 권한 체크
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false))
            {
                Close();
                return; 
            }
        }

        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // Saves the form settings first, then the grid layout, then closes the search-setup
            // popup that belongs to this form.
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
            m_FindSetupWindow.Close();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcut keys without modifiers go through PerformClick, so each one passes the same
            // checks as a mouse click; F5, for example, still refuses to query without a customer.
            switch (e.Key)
            {
                case Key.F5 when e.KeyboardDevice.Modifiers == ModifierKeys.None:
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.F7 when e.KeyboardDevice.Modifiers == ModifierKeys.None:
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;
                case Key.F8 when e.KeyboardDevice.Modifiers == ModifierKeys.None:
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;               
                case Key.Escape when e.KeyboardDevice.Modifiers == ModifierKeys.None:
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }
#endregion

#region 버튼 및 텍스트 박스 이벤트

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs its own print permission on top of view access.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // Stops when no query has run yet or the last query returned no rows.
            if (m_dtTable == null || m_dtTable.Rows.Count == 0)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str05210);
                return;
            }

            //프린트
            MjDataGridPrintContent prtContent = new MjDataGridPrintContent();
            
            prtContent.Header.Title = Title;
            // The print header shows the selected office on the left and the selected customer in
            // the centre.
            prtContent.Header.LeftText = Properties.Resources.Str00404 + " " + cmbOffice.Text;
            prtContent.Header.CenterText = Properties.Resources.Str00032 + " " + fbCustomers.Text;
            prtContent.IsLandscape = true;

            dataGrid1.PrintDialog(prtContent, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // A customer is required because the relation join in GetSqlSelect is keyed by the
            // customer code.
            if (fbCustomers.Code == string.Empty)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05214);
                fbCustomers.Focus();
                return;
            }

            DataQuery();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection made while the combo was being
            // filled, which is ignored so loading does not clear anything.
            if (e.RemovedItems.Count == 0) return;            

            // A customer found under the old office no longer fits the new office, so the customer
            // text and the grid rows are cleared.
            if (fbCustomers.Code != string.Empty)
            {
                fbCustomers.Text = string.Empty;

                if (m_dtTable != null)
                {
                    m_dtTable.Clear();
                }
            }

            // Assumes SelectedValue holds an integer office code; the customer lookup then
            // searches within that office.
            m_parm.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            fbCustomers.Parms = m_parm;
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // With project management on, the project lookup is reset and rebound to the new
            // customer, so no project from a previous customer is carried into the next query.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                fbProject.ClearTextAndCode();
                m_parmProject.CCode = fbCustomers.GetCodeToInt(0);
                fbProject.Parms = m_parmProject;
            }

            // A cleared or failed customer lookup empties the grid instead of querying.
            if (fbCustomers.Code == string.Empty)
            {
                if (m_dtTable != null)
                {
                    m_dtTable.Clear();
                }
            }   
            else
            {
                // The customer code is remembered and the query runs at once, so choosing a
                // customer is enough to fill the grid.
                m_CCode = fbCustomers.Code;
                ControlsUtil.PerformClick(btnQuery);
            }

    	}

        private void fbProject_AfterFind(object sender, bool succ)
        {
            // Choosing a project only re-queries once a customer is chosen.
            if (fbCustomers.Code == string.Empty) return;

            ControlsUtil.PerformClick(btnQuery);
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        /// <summary>
        /// Each category filter re-queries on a real change only, never on its initial fill.
        /// </summary>
        private void cmbProdCate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnProdCate_Click(object sender, RoutedEventArgs e)
        {
            // The popup result is written to cmbProdCate, whose SelectionChanged handler then
            // re-runs the query if the value actually changed.
            ProductCategoryPopUpWindow wnd = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            wnd.Owner = Owner;
            if (wnd.ShowDialog() == true)
            {
                cmbProdCate.SelectedValue = wnd.Code2_Sub_Result;
            }
        }

        private void cmbProdCate2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbProdCate3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The stored index maps onto DataQuery's filter: 0 shows all products, 1 adds hidden =
            // 0 and 2 adds hidden = 1.
            if (e.RemovedItems.Count == 0 || cmbHideData.Items.Count == 0) return;

            if (cmbHideData.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbHideData", cmbHideData.SelectedIndex.ToString());
            }
            else
            {
                // With no selected value, the stored setting is written back unchanged, defaulting
                // to index 0.
                m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbHideData", "0"));
            }

            ControlsUtil.PerformClick(btnQuery);
        }

        private void dataviewSet_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            object newValue = e.Value;
            DataRow row = ((DataRowView)e.Row).Row;

            // A cleared cell gets its column type's non-null value, written back to the row, so
            // later comparisons and saves never see DBNull.
            if (newValue == DBNull.Value)
            {
                newValue = GVar.Db.GetDbNotNullValue(m_dtTable.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = newValue;
            }

            // Unchanged values are ignored; re-typing "ABC" over "ABC" is equal by Equals and
            // causes no write.
            if (e.OldValue == newValue || (e.OldValue != null && e.OldValue.Equals(newValue)))
                return;

            // With the lock on, edits are never written, even if an editor got opened.
            if (chkLockOption.IsChecked == true)
                return;

            if (e.Column.FieldName != OUT_PNAME_FIELD_NAME)
                return;

            // When asking is on and the user answers No, the old value is put back in the row and
            // nothing is written.
            if (chkAskWhenEdit.IsChecked == true &&
                System.Windows.MessageBox.Show(Properties.Resources.Str05258, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                row[e.Column.FieldName] = e.OldValue;
                return;
            }

            // Relation key: customer, project (0 when project management is off, see
            // GetProjectCode) and the product code from the row's code column.
            int ccode = GMod.ConvertToInt(fbCustomers.Code);
            int gcode = GetProjectCode();
            int pcode = GMod.ConvertToInt(row[MASTER_CODE_NAME]);
            String outPname = (newValue == null ? string.Empty : newValue.ToString()).Trim();

            // A name that is blank after trimming, e.g. "  ", removes the relation row instead of
            // saving an empty name.
            if (outPname == string.Empty)
            {
                DataDelete(ccode, gcode, pcode);
                return;
            }

            DataSave(ccode, gcode, pcode, outPname);
        }

        private void dataGridView_ShownEditor(object sender, EditorEventArgs e)
        {   
            // SelectAll is queued on the dispatcher so it runs after ShownEditor returns and the
            // editor holds its value, letting typing replace the whole name.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// Opens the editor only when the names are unlocked, the current column is out_pname and
        /// no editor is already active, so repeated calls never reopen an editor.
        /// </summary>
        private void ShowOutPnameEditor()
        {
            if (chkLockOption.IsChecked == true)
                return;

            if (dataGrid1.CurrentColumn == null)
                return;

            if (dataGrid1.CurrentColumn.FieldName != OUT_PNAME_FIELD_NAME)
                return;

            if (dataGrid1.View.ActiveEditor != null)
                return;

            dataGrid1.View.ShowEditor();
        }

        private void dataGridView_GotFocus(object sender, RoutedEventArgs e)
        {
            // Queued at Input priority so the grid finishes its own focus handling before the
            // editor is opened.
            this.Dispatcher.BeginInvoke(new Action(ShowOutPnameEditor), System.Windows.Threading.DispatcherPriority.Input);
        }

        private void dataGridView_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(ShowOutPnameEditor), System.Windows.Threading.DispatcherPriority.Input);
        }

        private void dataGridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter is only taken over while an out_pname editor is open and the names are
            // unlocked; in every other case the grid handles the key itself.
            if (e.Key != Key.Enter)
                return;

            if (dataGrid1.View.ActiveEditor == null)
                return;

            if (chkLockOption.IsChecked == true)
                return;

            if (dataGrid1.CurrentColumn == null)
                return;

            if (dataGrid1.CurrentColumn.FieldName != OUT_PNAME_FIELD_NAME)
                return;

            // The column name is kept so the same column can be made current again after moving to
            // the next row, and its editor opened there.
            String columnName = dataGrid1.CurrentColumn.FieldName;
            dataGrid1.View.MoveNextRow();
            dataGrid1.CurrentColumn = dataGrid1.Columns[columnName];
            dataGrid1.View.ShowEditor();
            // Marking the key handled keeps the grid from acting on the same Enter a second time.
            e.Handled = true;
        }

        private void chkLockOption_Click(object sender, RoutedEventArgs e)
        {
            // Locking turns off both out_pname editing and the ask option, and the state is stored
            // as the checkbox's ToString text.
            chkAskWhenEdit.IsEnabled = (chkLockOption.IsChecked != true);
            SetOutPnameEditable(chkLockOption.IsChecked != true);

            m_cfgForm.SetValue("chkLockOption", chkLockOption.IsChecked.ToString());
        }

        private void SetOutPnameEditable(bool _isEditable)
        {
            col_out_pname.AllowEditing = _isEditable ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False;
        }

        private void chkAskWhenEdit_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkAskWhenEdit", chkAskWhenEdit.IsChecked.ToString());
        }
#endregion

#region 사용자 정의 함수

        /// <summary>
        /// 컨트롤 초기값 세팅
        /// </summary>
        private bool InitControls()
        {
            // LoadedCommon's failure is passed on so the Loaded handler closes the form.
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            //대상 테이블 개체 생성
            m_dbObject = new CustomerXProductPnameTable(GVar.Db);

            // The search setup keeps its own config under the form ID plus a suffix; its fields
            // are product-master columns named by the query alias a.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.StartsWith, false);
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.StartsWith, false);
            m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str00082);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00106);
            m_FindSetupWindow.AddA("a.unit", Properties.Resources.Str00070);
            // Restores the search fields chosen last time before the user can open the popup.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = Owner;
            
            // The office list is filled with a different filter argument depending on the
            // offices-director add-on; either way it preselects the user's office.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                //사업장 콤보 박스 채움
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                //사업장 콤보 박스 채움
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            //관리자가 아니면 변경 못하도록 함
            if (!GVar.LoginUser.IsAdmin)
            {
                cmbOffice.IsEnabled = false; //관리자가 아니면 변경할 수 없도록 함
            }

            //상품카테고리
            FillComboBoxUtil.Fill(cmbProdCate, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);

            FillComboBoxUtil.Fill(cmbProdCate2, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, null);
            FillComboBoxUtil.Fill(cmbProdCate3, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, null);

            //거래 검색창
            m_parm.IsAllowMultiSelect = false;
            // Ties the customer search to the office preselected above; this needs cmbOffice to
            // hold a selection at this point.
            m_parm.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            m_parm.BizMode = BizMode.SALE;
            fbCustomers.Parms = m_parm;

            //공정 검색창
            if (GVar.ConfigDB.AddonProjectManage)
            {
                // The project search uses the login user's office, not the office combo.
                m_parmProject.Ocode = GVar.LoginUser.OfficeCode;
                fbProject.Parms = m_parmProject;
                dplProject.Visibility = Visibility.Visible;
            }
            else
            {
                dplProject.Visibility = Visibility.Collapsed;
            }

            InitSpread();

            // A missing setting counts as "False"; any stored text other than "False" leaves the
            // option checked.
            if(m_cfgForm.GetValue("chkAskWhenEdit", false.ToString()) == false.ToString())
            {
                chkAskWhenEdit.IsChecked = false;
            }
            else
            {
                chkAskWhenEdit.IsChecked = true;
            }

            // The lock state also sets out_pname editing and whether the ask option is enabled,
            // matching chkLockOption_Click.
            if (m_cfgForm.GetValue("chkLockOption", false.ToString()) == false.ToString())
            {
                chkLockOption.IsChecked = false;
                chkAskWhenEdit.IsEnabled = true;
                SetOutPnameEditable(true);
            }
            else
            {
                chkLockOption.IsChecked = true;
                chkAskWhenEdit.IsEnabled = false;
                SetOutPnameEditable(false);
            }

            //사업장별로 지정된 상품만 검색 기능
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));

            return true;
        }

        /// <summary>
        /// Fp 초기값 세팅
        /// </summary>
        private void InitSpread()
        {
            // Applies the saved grid style and layout from the grid config.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            //매입가 설정
            if (GVar.Auth.IsShowBuyPrice)
            {
                //매입가 보이기
                dataGrid1.SetColumnHidden("buyprice", false);
            }
            else
            {
                //매입가 안보이기
                dataGrid1.SetColumnHidden("buyprice", true);
            }

            // Employee items for the cmbColDataCreator grid editor.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        private int GetProjectCode()
        {
            // Without project management the project key is always 0, both in queries and in saved
            // rows.
            if (GVar.ConfigDB.AddonProjectManage == false) return 0;

            return GMod.ConvertToInt(fbProject.Code);
        }

        private void DataQuery()
        {
            string sql = GetSqlSelect();
            // Product code 1 is always left out of the list.
            sql += " WHERE a.code <> 1";

            if (cmbHideData.SelectedIndex > 0)
            {
                // Turns the combo index into a hidden value: index 1 gives "a.hidden = 0", index 2
                // gives "a.hidden = 1".
                sql += string.Format(" AND a.hidden = {0}", (cmbHideData.SelectedIndex - 1));
            }
            
            //사업장별로 지정된 상품만 검색 기능
            if(m_bOfficeProdView == true)
            {
                // When the office-specific product view is on, products hidden in the office
                // detail row are left out.
                sql += string.Format(" AND b.hidden = {0}", 0);
            }


            // Index 2 lists only products with no name for this customer (c.ccode is null after
            // the LEFT JOIN); index 1 uses an INNER JOIN in GetSqlSelect instead, so only named
            // products remain.
            if (cmbState.SelectedIndex == 2)
            {
                sql += " AND ISNULL(c.ccode) ";
            }    

            //사업장 검색
            sql = sql + " AND b.ocode = " + GMod.ConvertToInt(cmbOffice.SelectedValue);
            
            //분류명 개별 검색
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // The text filter applies only when there is text and at least one search field is
                // selected in the setup popup.
                sql += string.Format(" AND ({0})", m_FindSetupWindow.GetSQL(txtFind.Text, false, false));
            }

            if (cmbProdCate.SelectedIndex > 0)
            {
                // Category codes match by prefix, with quotes doubled for the SQL literal: "01"
                // becomes d.code2 LIKE '01%'.
                sql = sql + " AND d.code2 LIKE '" + Convert.ToString(cmbProdCate.SelectedValue).Replace("'", "''") + "%'";
            }

            if (cmbProdCate2.SelectedIndex > 0)
            {
                sql = sql + " AND a.prod_cate_code2 = " + GMod.ConvertToInt(cmbProdCate2.SelectedValue);
            }

            if (cmbProdCate3.SelectedIndex > 0)
            {
                sql = sql + " AND a.prod_cate_code3 = " + GMod.ConvertToInt(cmbProdCate3.SelectedValue);
            }

            // Grouping on every selected column leaves one row per product and relation row.
            sql += " GROUP BY a.code, a.code1, a.code2, a.pce_bcode1, a.name, a.norm, a.remarks, b.buyprice, b.saleprice, c.ccode, c.out_pname, a.hidden, c.data_created, c.data_creator";
            sql += " ORDER BY a.code1 ";

            if (m_dtTable != null)
            {
                // The previous result is disposed before the new one replaces it as the grid
                // source.
                m_dtTable.Dispose();
            }

            m_dtTable = GVar.Db.GetDataTable(sql);
            // The key on code lets rows be looked up by product code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, MASTER_CODE_NAME);

            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, this);
            // After a non-empty result, focus moves to the grid, which also triggers the automatic
            // opening of the out_pname editor.
            dataGridView.Focus();
        }

        private string GetSqlSelect()
        {
            int clientCode = GMod.ConvertToInt(fbCustomers.Code);
            int gcode =  GetProjectCode();

            // The join type of the relation table follows cmbState (INNER for index 1, LEFT
            // otherwise), and the customer, project and business type sit in the ON clause so a
            // LEFT JOIN keeps products that have no name.
            return "SELECT  a.code, a.code1, a.code2, a.pce_bcode1 AS bcode, a.name AS prod_name, a.norm AS prod_norm, a.remarks AS prod_remarks, " +
                                  " b.buyprice, b.saleprice, c.data_created, c.data_creator " +
                                ", IFNULL(c.out_pname, '') AS out_pname, a.hidden " +
                            " FROM product_m AS a " +
                      " INNER JOIN product_d AS b ON b.pcode = a.code " +
                           ((cmbState.SelectedIndex == 1) ? "INNER" : " LEFT") + " JOIN customer_x_product_pname AS c ON (c.pcode = a.code " +
                                " AND c.ccode = " + clientCode +
                                " AND c.gcode = " + gcode +
                                " AND c.biztype = " + X_BIZTYPE + ")" +
                                " INNER JOIN product_category AS d ON d.code = a.prod_cate_code";
        }

        private bool DataSave(int _ccode, int _gcode, int _pcode, String _outPname)
        {
            // A fresh row from an empty table is filled with the full key and the business type;
            // m_dbObject decides how it is stored.
            DataRow row = m_dbObject.GetNewRow(m_dbObject.GetEmptyDataTable());

            row["ccode"] = _ccode;
            row["gcode"] = _gcode;
            row["pcode"] = _pcode;

            row["biztype"] = X_BIZTYPE;
            row[OUT_PNAME_FIELD_NAME] = _outPname;

            // The current user is recorded as both creator and updater.
            row["data_creator"] = GVar.LoginUser.UserCode;
            row["data_updater"] = GVar.LoginUser.UserCode;            

            // On failure a message is shown and false is returned.
            if (!m_dbObject.SaveRow(row))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04448);
                return false;
            }
            return true;
        }

        private bool DataDelete(int _ccode, int _gcode, int _pcode)
        {
            // Deletes the relation row identified by the three key parts, passed as strings.
            return m_dbObject.DeleteRow(_ccode.ToString(), _gcode.ToString(), _pcode.ToString(), false);
        }
#endregion
    }
}
