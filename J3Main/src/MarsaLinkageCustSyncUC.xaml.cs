/*
 * Shows the customers of one selected office in a grid and lets the user link each of them to one
 * customer in every other office. Each link is stored as a pair of rows in marsa_linkagecust_sync.
 * A query runs Select_Base to load and bind the office's customers, then SearchOffice_Base to add
 * a name column and a hidden code column per other office, then SetLinkData to fill those columns
 * from existing links. Editing a name cell opens the customer finder for that office, and
 * SaveTotal replaces the old pair with the chosen customer in both directions. Delete removes
 * every link of the selected customers in either direction, then re-queries.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Docking;

using System.Windows.Documents.Serialization;
using J3Main.Modules;
using J3Main.DbObject;


namespace J3Main
{
    /// <summary>
    /// MarsaLinkageCustSyncUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MarsaLinkageCustSyncUC : MdiChildCommon
    {
        /// <summary>
        /// Customers of the selected office, bound to the grid. At query time it gains one
        /// ccodename_/ccode_ column pair per other office, and name_Validate and SaveTotal read and
        /// write it row by row.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Raw link rows from the last SetLinkData, used only while copying them into m_dtTable.
        /// </summary>
        private DataTable m_dtTable_Link;
        /// <summary>
        /// Offices other than the selected one, in code order; each row yields one column pair.
        /// </summary>
        private DataTable m_dtTable_Office;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        int m_iMaxOfficeCnt;

        /// <summary>
        /// Search-field chooser. When the search box is not empty, its GetSQL text is appended to
        /// both the customer query and the link query.
        /// </summary>
        private MjWpfForms.FindSetupWindow m_FindSetupWindow;

        public MarsaLinkageCustSyncUC()
        {
            InitializeComponent();
            
            // Form config is keyed by the type name; the grid config and the find-setup config
            // derive from its ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_iMaxOfficeCnt = 0;

            m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before any combo is filled.
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // The office list is filled with a different argument depending on this setting. In
            // either case the login user's office is preselected.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                cmbOfficeCategory.Fill(J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 1, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                cmbOfficeCategory.Fill(J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // Only admins get the office combo enabled here; for others it keeps the state given
            // by the markup.
            if (GVar.LoginUser.IsAdmin )
            {
                cmbOfficeCategory.IsEnabled = true;
            }

            // 관련 거래처만 표시 >> 관련 사업장적용
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params("");
            // Restricts the customer finder box to the selected office in sale mode.
            // cmbOfficeCategory_SelectionChanged rebuilds these parameters when the office
            // changes.
            parms.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            parms.BizMode = BizMode.SALE;
            fbCustomers.Parms = parms;

            // Each category combo has a labelled top item at index 0, which the queries treat as
            // no filter. Each combo starts on the value saved by its SelectionChanged handler, or
            // -1 by default.
            cmbCustCateCode.Fill(J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("거래처관리_분류변경", "-1"));
            cmbCustCate2Code.Fill(J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, m_cfgForm.GetValue("거래처관리_분류2변경", "-1"));
            cmbCustCate3Code.Fill(J3Main.DbObject.CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, m_cfgForm.GetValue("거래처관리_분류3변경", "-1"));

            searchLimitBox.Setting(m_cfgForm);

            InitSpread();

            // Columns the search text can match, each with a StartsWith operator;
            // LoadRecentSetting then restores the user's last choice.
            m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00270, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            m_FindSetupWindow.AddA("a.comp_name", Properties.Resources.Str00288, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, false);
            m_FindSetupWindow.AddA("a.comp_alias", Properties.Resources.Str01636, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, false);
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Access is checked again after rendering; without view rights the window closes.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true)) { this.Close(); return; }
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Closes the find window, then saves the form settings and the grid layout.
            m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
            BugFixGridFocus(dataGrid1, cmbOfficeCategory);
        }

        //수정 후 바로 수정하는 셀의 값을 블록잡는 처리........
        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            // Queued on the dispatcher so the selection runs after the current event handling
            // finishes and the editor is in place.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        #region 단축키 도움말
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function keys act only without modifiers. Each presses the matching button, so the
            // button's own permission checks still run. F6 is matched but does nothing.
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;
                case Key.Escape:
                    // While a cell editor is open, Escape is left to the grid, so it ends the edit
                    // instead of closing the window.
                    if (dataGrid1.View.ActiveEditor != null) return;
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnClose); e.Handled = true; }
                    break;
                case Key.F6:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    break;
            }
        }
        #endregion

        #region winBtn 인 프린트, 엑셀등
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the (GV)PrintYn right; without it a notice is shown instead.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false)) { MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068); return; }

            MjWpfControls.MjDataGridPrintContent content = new MjWpfControls.MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;	// 가로, 세로 인쇄옵션 추가

            dataGrid1.PrintDialog(content, false, null, true);

        }
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region 검색관련(FindBox + Enter)
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the query.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }
        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }
        #endregion

        #region 조회버튼
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }
        #endregion

        #region 구현로직 Method

        private void RefreshSheet()
        {
            int iWindex = 0;
            MjWpfForms.WaitDialog waitdialog = null;

            // The wait dialog appears before the grid is cleared and is closed only at the end of
            // this method.
            waitdialog = new WaitDialog(Application.Current.MainWindow, " 사업장별 연동거래처 조회중...");

            // The old table is dropped and unbound before its office columns are removed from the
            // grid.
            m_dtTable = null;
            dataGrid1.ItemsSource = null;
            dataview.FormatConditions.Clear();

            this.dataGrid1.Columns.BeginUpdate();

            // The first nine columns (indices 0 to 8) come from the markup; every column after
            // them is an office column from the previous query and is removed. maxColumnIndex
            // keeps the last index from before the removal and is passed on as the first visible
            // index for the new office columns.
            int maxColumnIndex = dataGrid1.Columns.Count - 1;
            for (iWindex = maxColumnIndex; iWindex > 8; iWindex--)
            {
                dataGrid1.Columns.RemoveAt(iWindex);
            }
            this.dataGrid1.Columns.EndUpdate();


            // Order matters: Select_Base creates and binds m_dtTable, SearchOffice_Base adds the
            // office columns to it, and SetLinkData writes into those columns. With no customers,
            // the office columns are not added.
            Select_Base();

            if (m_dtTable != null)
            {
                if (m_dtTable.Rows.Count > 0)
                {
                    SearchOffice_Base(maxColumnIndex);
                    SetLinkData();
                }
            }

            if (waitdialog != null)
            {
                waitdialog.Close();
            }
        }

        // SetLinkData
        private void SetLinkData()
        {
            string sSQL = string.Empty;

            m_dtTable_Link = null;

            // Loads every link whose first side is a customer matching the same filters as
            // Select_Base. Alias c is the linked customer, and its office ocode picks the column
            // pair to fill.
            sSQL = "SELECT b.ccode_a, b.ccode_b, c.ocode, o.comp_name, a.comp_alias as comp_alias_a, c.comp_alias as comp_alias_c";
            sSQL += " FROM customers AS a";
            sSQL += " INNER JOIN marsa_linkagecust_sync AS b ON a.code = b.ccode_a";
            sSQL += " INNER JOIN customers AS c ON b.ccode_b = c.code";
            sSQL += " INNER JOIN offices AS o ON c.ocode = o.code";
            sSQL += " WHERE a.biztype <> 0";
            sSQL += string.Format(" AND a.ocode = {0} ", cmbOfficeCategory.SelectedValue);

            // A finder code that does not parse as a number is replaced by -1 in the filter.
            if (fbCustomers.Code != "" && fbCustomers.Code != null)
            {
                int iCustCode;
                if (!int.TryParse(fbCustomers.Code, out iCustCode)) iCustCode = -1;
                sSQL += string.Format(" AND a.code = {0}", iCustCode);
            }

            if (cmbCustCateCode.SelectedIndex > 0)
            {
                sSQL += string.Format(" AND a.cust_cate_code = {0}", cmbCustCateCode.SelectedValue);
            }

            if (cmbCustCate2Code.SelectedIndex > 0)
            {
                sSQL += string.Format(" AND a.cust_cate2_code = {0}", cmbCustCate2Code.SelectedValue);
            }

            if (cmbCustCate3Code.SelectedIndex > 0)
            {
                sSQL += string.Format(" AND a.cust_cate3_code = {0}", cmbCustCate3Code.SelectedValue);
            }

            // The search text counts only when at least one search field is chosen in the find
            // setup window.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                sSQL += string.Format(" AND ({0})", m_FindSetupWindow.GetSQL(txtFind.Text));
            }

            m_dtTable_Link = GVar.Db.GetDataTable(sSQL, true, false);

            if (m_dtTable_Link == null)
            {
                return;
            }

            string sColName = string.Empty;
            string sColCodeName = string.Empty;

            if (m_dtTable_Link.Rows.Count > 0)
            {
                foreach (DataRow _nRow in m_dtTable_Link.Rows)
                {
                    // Example: a link row with ocode 3, ccode_a 10 and ccode_b 31 writes 31 into
                    // ccode_3 and the linked customer's alias into ccodename_3 of the row whose
                    // code is 10.
                    sColName = "ccode_" + _nRow["ocode"].ToString();
                    sColCodeName = "ccodename_" + _nRow["ocode"].ToString();

                    // code is the primary key set in Select_Base, so at most one row matches.
                    // Links whose first customer is not among the loaded rows, such as rows cut
                    // off by the search limit, are skipped.
                    DataRow[] drwData = m_dtTable.Select(" code = " + _nRow["ccode_a"].ToString());
                    if (drwData.Length == 1)
                    {
                        drwData[0][sColName] = _nRow["ccode_b"].ToString();
                        drwData[0][sColCodeName] = _nRow["comp_alias_c"].ToString();
                    }
                }
            }
        }

        // SearchOffice_Base
        private void SearchOffice_Base(int _maxColumnIndex)
        {
            m_iMaxOfficeCnt = 0;
            m_dtTable_Office = null;

            string sSQL = string.Empty;

            // Every office except the selected one, in code order, gives one column pair.
            sSQL = "SELECT a.code, a.comp_name FROM offices AS a";
            sSQL += " WHERE";
            sSQL += " a.code <> " + cmbOfficeCategory.SelectedValue?.ToString();
            sSQL += " ORDER BY a.code";

            m_dtTable_Office = GVar.Db.GetDataTable(sSQL, true, false);

            if (m_dtTable_Office == null)
            {
                return;
            }

            m_iMaxOfficeCnt = m_dtTable_Office.Rows.Count;
            if (m_iMaxOfficeCnt > 0)
            {
                dataview.FormatConditions.Clear();

                this.dataGrid1.Columns.BeginUpdate();

                // Per office, two columns with matching field names are added to both the grid and
                // m_dtTable. One is a visible string ccodename_<code> the user edits; the other is
                // a hidden int ccode_<code> holding the linked customer code. For office 3 these
                // are ccodename_3 and ccode_3.
                for (int i = 0; i < m_iMaxOfficeCnt; i++)
                {
                    DataRow drwOffice = m_dtTable_Office.Rows[i];

                    var ccodename = new GridColumn();
                    ccodename.Header = drwOffice["comp_name"].ToString();
                    ccodename.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    ccodename.FieldName = "ccodename_" + drwOffice["code"].ToString();
                    ccodename.Name = "ccodename_" + drwOffice["code"].ToString();
                    // Post-increment: the name column takes the current index and the code column
                    // takes the next one.
                    ccodename.VisibleIndex = _maxColumnIndex++;
                    ccodename.Visible = true;
                    ccodename.ShowInColumnChooser = false;
                    ccodename.Width = 100;

                    // Editing goes through name_Validate, which opens the customer finder, and the
                    // editor settings are borrowed from the comp_temp column. Without input rights
                    // the column is read-only.
                    ccodename.Validate += new GridCellValidationEventHandler(name_Validate);
                    ccodename.EditSettings = dataGrid1.Columns["comp_temp"].EditSettings;
                    if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
                    {
                        ccodename.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                    }

                    dataGrid1.Columns.Add(ccodename);
                    m_dtTable.Columns.Add(ccodename.FieldName, typeof(string));


                    var ccode = new GridColumn();
                    ccode.Header = drwOffice["comp_name"].ToString() + "[거래처코드]";
                    ccode.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                    ccode.FieldName = "ccode_" + drwOffice["code"].ToString();
                    ccode.Name = "ccode_" + drwOffice["code"].ToString();
                    ccode.VisibleIndex = _maxColumnIndex++;
                    ccode.Visible = false;
                    ccode.ShowInColumnChooser = false;
                    dataGrid1.Columns.Add(ccode);
                    System.Data.DataColumn dtCol = new DataColumn(ccode.FieldName, typeof(int));
                    // -1 marks no link to that office, and SaveTotal uses it to tell a new link
                    // from a replaced one. Rows already loaded receive this default as the column
                    // is added.
                    dtCol.DefaultValue = -1;
                    m_dtTable.Columns.Add(dtCol);
                }
            }
            this.dataGrid1.Columns.EndUpdate();
        }

        // Select_Base
        private void Select_Base()
        {
            string sSQL = GetSelectSql_Base();
            string sWhere = string.Empty;

            // Only customers of the selected office whose biztype is not 0 are loaded.
            sWhere += " WHERE a.biztype <> 0";
            sWhere += string.Format(" AND a.ocode = {0} ", cmbOfficeCategory.SelectedValue);

            if (fbCustomers.Code != "" && fbCustomers.Code != null)
            {
                int iCustCode;
                if (!int.TryParse(fbCustomers.Code, out iCustCode)) iCustCode = -1;
                sWhere += string.Format(" AND a.code = {0}", iCustCode);
            }

            // Index 0 is the top item added in Window_Loaded, so a category filter applies only
            // from index 1 on.
            if (cmbCustCateCode.SelectedIndex > 0)
            {
                sWhere += string.Format(" AND a.cust_cate_code = {0}", cmbCustCateCode.SelectedValue);
            }

            if (cmbCustCate2Code.SelectedIndex > 0)
            {
                sWhere += string.Format(" AND a.cust_cate2_code = {0}", cmbCustCate2Code.SelectedValue);
            }

            if (cmbCustCate3Code.SelectedIndex > 0)
            {
                sWhere += string.Format(" AND a.cust_cate3_code = {0}", cmbCustCate3Code.SelectedValue);
            }

            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                sWhere += string.Format(" AND ({0})", m_FindSetupWindow.GetSQL(txtFind.Text));
            }

            sSQL += sWhere;

            sSQL += " ORDER BY a.code1, a.comp_alias, a.comp_name ";

            // MakeSqlLimit is applied to the finished statement, after ORDER BY.
            if (searchLimitBox.IsChecked)
            {
                sSQL = GVar.Db.MakeSqlLimit(sSQL, searchLimitBox.GetIntValue());
            }

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(sSQL, true, false);
            
            // SetLinkData's Select lookup relies on this primary key on code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;

            if (m_dtTable.Rows.Count == 0)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this);
                dataGrid1.View.Focus();
            }
        }

        //GetSelectSql_Base
        private string GetSelectSql_Base()
        {
            return "SELECT" +
                            " a.code, a.code1,  a.code2, a.comp_name, a.comp_alias, a.comp_name as comp_temp, " +
                            " b.name AS cust_cate_name, c.name AS cust_cate2_name, d.name AS cust_cate3_name" +
                            " FROM customers AS a" +
                            " INNER JOIN customer_category AS b ON a.cust_cate_code = b.code" +
                            " INNER JOIN customer_category2 AS c ON a.cust_cate2_code = c.code" +
                            " INNER JOIN customer_category3 AS d ON a.cust_cate3_code = d.code"
                            ;
        }

        private void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // On Enter, when both the focused cell value and the editor value are empty, the open
            // editor is set to 1 and then back to empty. Its value thus changes twice and ends
            // empty.
            if (e.Key == Key.Return)
            {
                string val1 = string.Empty;
                string val2 = string.Empty;


                if (dataGrid1.GetFocusedValue() != null)
                {
                    val2 = dataGrid1.GetFocusedValue().ToString();
                }

                if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null)
                {
                    val1 = dataGrid1.View.ActiveEditor.EditValue.ToString();
                }

                if (val2 == string.Empty && val1 == string.Empty)
                {
                    //데이터 없을 시 한번 새로고침 시킴.
                    if (dataGrid1.View.ActiveEditor != null)
                    {
                        dataGrid1.View.ActiveEditor.EditValue = 1;
                        dataGrid1.View.ActiveEditor.EditValue = string.Empty;
                    }
                }
            }
        }

        #region cell_valid
        private void name_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The row is found through the list index of the focused row handle, which maps the
            // grid row to its row in m_dtTable.
            DataRow rowData = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];

            string sColName = e.Column.FieldName;
            string sColCodeName = "ccode_";
            // Field names have the form ccodename_<office>. For ccodename_3 the split gives 3, so
            // the code column is ccode_3 and the finder is limited to office 3. Any other shape
            // shows an error and keeps the focus on the cell.
            string[] sColCodeNameSplit = sColName.Split('_');
            int iOffice_Code = -1;

            if (sColCodeNameSplit.Length == 2)
            {
                sColCodeName += sColCodeNameSplit[1];
                iOffice_Code = int.Parse(sColCodeNameSplit[1]);
            }
            else
            {
                System.Windows.MessageBox.Show("거래처 검색시 오류가 발생하였습니다.", "확인");
                this.dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
                return;
            }


            // The typed text seeds the finder, which is limited to that office and may add a new
            // customer.
            CustomersFindWindow.Params parms = new CustomersFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            parms.Ocode = iOffice_Code;
            parms.IsAllowAddNew = true;

            DataRow __drwData = TableBase.ShowFindWindow(new CustomersTable.DataFind(), parms, Window.GetWindow(this));

            if (__drwData != null)
            {
                // The cell shows the chosen customer's comp_name, whereas SetLinkData fills it
                // with the alias.
                dataGrid1.View.ActiveEditor.EditValue = __drwData["comp_name"];

                // When saving fails, the editor is closed and, if Enter was pressed, the focus
                // stays on the cell.
                if (!SaveTotal(rowData, sColName, sColCodeName, (int)__drwData["code"]))
                {
                    dataGrid1.View.HideEditor();
                    if (dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                        return; // 이걸로 다 끝남.
                    }
                }
            }
            else
            {
                // Cancelling the finder closes the editor; after Enter, the focus stays on the
                // cell.
                this.dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Stores a link as two rows, (base, linked) and (linked, base). Example: base customer 10
        /// with ccode_3 = 25 and a new choice of 31 deletes (10,25) and (25,10), then inserts
        /// (10,31) and (31,10). With ccode_3 = -1, only the inserts run.
        /// </summary>
        private bool SaveTotal(DataRow _nRow, string _sColName, string _sColCodeName, int _iNewCode)
        {
            string sQ = string.Empty;
            string sQ2 = string.Empty;

            int iPCODE = (int)_nRow["code"];
            int iCCODE = (int)_nRow[_sColCodeName];

            //false 신규 true 수정
            bool bState = false;

            if (iCCODE == -1)
            {
                bState = false;
                iCCODE = _iNewCode;
            }
            else
            {
                bState = true;
                //삭제
                RecDel(iPCODE, iCCODE);
                RecDel(iCCODE, iPCODE);

                //다시 등록
                iCCODE = _iNewCode;
            }

            sQ = "";
            sQ += "INSERT INTO marsa_linkagecust_sync(ccode_a, ccode_b) VALUES";
            sQ += " (";
            sQ += " " + iPCODE.ToString();
            sQ += " ," + iCCODE.ToString();
            sQ += " )";
            
            sQ2 = "";
            sQ2 += "INSERT INTO marsa_linkagecust_sync(ccode_a, ccode_b) VALUES";
            sQ2 += " (";
            sQ2 += " " + iCCODE.ToString();
            sQ2 += " ," + iPCODE.ToString();
            sQ2 += " )";


            // A negative result from either insert shows an error and returns false before the
            // cached code is written.
            if (GVar.Db.ExecuteNonQuerySilent(sQ) < 0)
            {
                System.Windows.MessageBox.Show("매핑시 실패하였습니다.", "확인");
                return false;
            }

            if (GVar.Db.ExecuteNonQuerySilent(sQ2) < 0)
            {
                System.Windows.MessageBox.Show("매핑시 실패하였습니다.", "확인");
                return false;
            }

            // The cached code is written for a new link and a changed one alike, so the next
            // change removes this link.
            _nRow[_sColCodeName] = iCCODE;
            return true;
        }

        /// <summary>
        /// Deletes exactly one direction of a pair and returns false when the statement reports a
        /// negative result.
        /// </summary>
        private bool RecDel(int _iCCode_a, int _iCcode_b)
        {
            string sQ = string.Empty;

            sQ = "";
            sQ += "DELETE FROM marsa_linkagecust_sync";
            sQ += " Where";
            sQ += " ccode_a = " + _iCCode_a.ToString();
            sQ += " AND ccode_b = " + _iCcode_b.ToString();

            if (GVar.Db.ExecuteNonQuerySilent(sQ) < 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Needs delete rights and at least one selected row; the wait cursor is shown while
            // DataDelete runs.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
            {
                return;
            }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str05398, Properties.Resources.Str01055);
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;

            DataDelete();

            dataGrid1.View.Focus();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// After a Yes, runs TotalDel for each selected row with one progress step per row and
        /// stops at the first failure. Success shows a message and re-queries so the office columns
        /// no longer show the removed links. Failure shows an error and leaves the grid as it is.
        /// </summary>
        private void DataDelete()
        {
            bool bResult = true;
            string sCcode = string.Empty;
            double dMax = 0.0;

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05401) == MessageBoxResult.No)
            {
                return;
            }

            dMax = double.Parse(dataGrid1.SelectedItems.Count.ToString());

            MjWpfForms.ProgressDialog progressDialog = new MjWpfForms.ProgressDialog();
            progressDialog.Show(Owner, Properties.Resources.Str05399, dMax);

            foreach (DataRowView nSelRow in dataGrid1.SelectedItems)
            {
                DataRow rowData = ((DataRowView)nSelRow).Row;
                sCcode = rowData["code"].ToString();

                progressDialog.Increase();

                if (!TotalDel(sCcode))
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    progressDialog.Close();
                    bResult = false;
                    break;
                }
            }

            progressDialog.Close();

            if (bResult)
            {
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
                RefreshSheet();
            }
            else
            {
                System.Windows.MessageBox.Show("삭제 중 오류가 발생한 항목이 있습니다.\n확인하여 주십시오.", Properties.Resources.Str01055);
            }
        }

        /// <summary>
        /// Finds every link row where the customer is on either side and deletes each one. For
        /// customer 10 linked to 31, both (10,31) and (31,10) are found. Returns false only when
        /// the lookup returns no table.
        /// </summary>
        private bool TotalDel(string _sCcode)
        {
            string sQ = string.Empty;
            DataTable dt = null;

            sQ = "SELECT a.ccode_a, a.ccode_b from marsa_linkagecust_sync AS a";
            sQ += " WHERE";
            sQ += " a.ccode_a = " + _sCcode;
            sQ += " OR a.ccode_b = " + _sCcode;
            sQ += " ORDER BY a.ccode_a";
            dt = GVar.Db.GetDataTable(sQ, true, false);

            if (dt == null)
            {
                return false;
            }

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow nRow = dt.Rows[i];
                    RecDel(int.Parse(nRow["ccode_a"].ToString()), int.Parse(nRow["ccode_b"].ToString()));
                }
            }

            return true;
        }

        #region fb AfterFind
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Picking a customer in the finder box re-runs the query.
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region cmb 관리
        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //최초 초기화에서 발생하는 이벤트는 처리 하지 않음.
            if (e.RemovedItems.Count == 0) return;

            // A customer already chosen in the box belongs to the old office, so the box is
            // cleared and its finder is limited to the new office before re-querying.
            fbCustomers.SetTextCode("", "");

            CustomersFindWindow.Params clipboard = new CustomersFindWindow.Params("");
            clipboard.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            clipboard.BizMode = BizMode.SALE;
            fbCustomers.Parms = clipboard;

            ControlsUtil.PerformClick(btnQuery);
        }

        //수정한 셀에서 바로 + 버튼이 발생 안함. 헤더가 CurrentRow로 바뀐 다음에 + 버튼이 입력되게 됨.
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!this.IsInitialized) return;

            // This acts only when the column change comes from Enter. If the new column is not
            // editable, the focus moves one more cell, so Enter skips read-only columns.
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed) return;
            if (e.NewColumn != null && !IsTabStopColumn(e.NewColumn.FieldName))
                dataview.MoveNextCell();
        }

        private bool IsTabStopColumn(string _fieldName)
        {
            bool bRet = true;

            // A column counts as a stop unless it is missing or its AllowEditing is explicitly
            // False; the default value still counts as editable.
            if (dataGrid1.Columns[_fieldName] == null) return false;

            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(GridColumn.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
                bRet = false;

            return bRet;
        }
        #endregion

        private void cmbCustCateCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // The chosen category is saved under the same key Window_Loaded reads; with no
            // selection, the stored value is written back unchanged. Each change then re-queries.
            if (cmbCustCateCode.SelectedValue != null)
            {
                m_cfgForm.SetValue("거래처관리_분류변경", cmbCustCateCode.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("거래처관리_분류변경", m_cfgForm.GetValue("거래처관리_분류변경", "-1"));
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCustCate2Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Same handling for the second category, under its own key.
            if (cmbCustCate2Code.SelectedValue != null)
            {
                m_cfgForm.SetValue("거래처관리_분류2변경", cmbCustCate2Code.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("거래처관리_분류2변경", m_cfgForm.GetValue("거래처관리_분류2변경", "-1"));
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbCustCate3Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Same handling for the third category, under its own key.
            if (cmbCustCate3Code.SelectedValue != null)
            {
                m_cfgForm.SetValue("거래처관리_분류3변경", cmbCustCate3Code.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("거래처관리_분류3변경", m_cfgForm.GetValue("거래처관리_분류3변경", "-1"));
            }
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion
    }
}
