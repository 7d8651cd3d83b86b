/*
 * Shows storehouse rows in a DevExpress grid and, beside it, builds a product category tree that
 * feeds the DrbCanvas items control. Loading fills the office combo and the search columns. After
 * rendering, the code checks permission, reads the table's total row count and raises a query
 * click. Each query builds SQL from the office, hidden and search filters, binds the result to
 * m_dtTable keyed by code, and then rebuilds the tree. Add and edit open StoreHouseSaveWindow and
 * re-read only the saved row through RefreshSheetRow. Delete removes the row in the database and
 * in m_dtTable, and m_countAll is adjusted by hand after each add or delete.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// 창고조회 UserControl입니다.
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class BomDesignManageUC : MdiChildCommon
    {
        /// <summary>
        /// Table helper: its TableName drives the total count, its KeyField names the grid key
        /// column and its DeleteRow performs deletes.
        /// </summary>
        private StoreHousesTable m_dbObject;
        /// <summary>
        /// Current grid source, replaced on every query; add, edit and delete patch its rows in
        /// place instead of re-querying.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;  // 그리드에서 사용할 설정관리자
        private FindSetupWindow m_FindSetupWindow;  // 수많은 컬럼 중에서 검색할 컬럼 설정 창
        /// <summary>
        /// Total rows in the storehouse table, -1 until Window_ContentRendered reads it; after that
        /// it is only changed by ++ on add and -- on delete.
        /// </summary>
        private int m_countAll = -1;

        #region 캔버스 변수
        private enum HitType { NONE, BODY, UPPER_LEFT, UPPER_RIGHT, LOWER_RIGHT, LOWER_LEFT, LEFT, RIGHT, TOP, BOTTOM };
        /// <summary>
        /// Hidden root whose Children collection is bound to DrbCanvas; it holds only the single
        /// top node.
        /// </summary>
        private CanvasTreeDataObject _dataRoot;
        /// <summary>
        /// Flat lookup where a node's list position serves as its parent key: index 0 is the top
        /// node and category rows are appended in query order, so CreateAndAddNode finds a parent
        /// with _dataList[parent_code].
        /// </summary>
        private ObservableCollection<CanvasTreeDataObject> _dataList;
        /// <summary>
        /// Id given to the top node; RefreshTree resets it to 0 and bumps it once that node is
        /// added.
        /// </summary>
        private int _currentId = 0;
        private int _self_code;

        private bool isDragging = false;
        private Point lastPoint;
        private HitType hitType = HitType.NONE;
        #endregion
        #region 생성자
        /// <summary>
        /// BomDesignManageUC 생성자
        /// </summary>
        public BomDesignManageUC()
        {
            InitializeComponent();
            m_dbObject = new StoreHousesTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // The find setup window gets its own config key (form config id + "_FindSetup"), so
            // its column choices are saved apart from the form's settings.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }
        #endregion
        #region Window_Loaded
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load fails, the form closes before any combo or grid setup runs.
            if (LoadedCommon(m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            // 본사, 지사 일 경우 사용
            if (GVar.ConfigDB.AddonOfficesDirector == true)
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            // Only admins get the office combo enabled here; other users keep the XAML state, with
            // their login office preselected by the fill above.
            if (GVar.LoginUser.IsAdmin == true)
                cmbOfficeCategory.IsEnabled = true;

            // 그리드 관련 초기화
            this.searchLimitBox.Setting(this.m_cfgForm);
            this.InitSpread();

            // Column names use the alias "a" because GetSQL's output is placed inside the derived
            // table built by GetSqlSelect, where storehouses is aliased a. The boolean is true
            // only for code and name.
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00078, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.telno", "Tel", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.hpno", "HP", FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.addr_m", Properties.Resources.Str05083, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.addr_d", Properties.Resources.Str00296, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, false);
            // Restores the last saved selection after every searchable column has been registered.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = this.Owner;
        }
        #endregion
        #region InitSpread
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.COUNT);
            // Creator and updater columns both get the employee list as combo items, so stored ids
            // can be shown through those combos.
            cmbColDataCreator.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }
        #endregion
        #region Window_ContentRendered
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked here rather than in Window_Loaded; without view rights the
            // form closes before any data is read.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }
            
            // The total count is read once here; later changes go through m_countAll++ and
            // m_countAll-- only.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName);
            // Runs the first query through the same handler the Query button uses.
            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));  // Query
        }
        #endregion
        #region Window_Closing
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The find setup window belongs to this form, so it is closed with it, and the grid
            // layout is saved afterwards.
            m_FindSetupWindow.Close();
            this.ClosingCommon(this.m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        #endregion
        #region Window_PreviewKeyDown
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function keys map to toolbar buttons only when no modifier is held; marking the
            // event handled keeps the key from reaching child controls.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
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
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion
        #region btnPrint_Click
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the separate "(GV)PrintYn" permission; without it an information
            // message is shown and nothing prints.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            printContent.IsLandscape = true;

            // 인쇄 설정 창을 띄운 후 인쇄 수행
            dataGrid1.PrintDialog(printContent);
        }
        #endregion

        #region btnExecl_Click
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // The Excel button (also F8) runs Test instead of an export.
            Test();
        }

        private void Test()
        {
            // Shows the selected canvas node's name and left position; with no node selected,
            // nothing happens.
            CanvasTreeDataObject selectedItem = DrbCanvas.SelectedItem as CanvasTreeDataObject;
            if (selectedItem == null)
                return;
            MessageBox.Show(selectedItem.name.ToString()+" : "+selectedItem.iCLeft.ToString());
        }
        #endregion
        #region btnClose_Click
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
        #region btnQuery_Click
        // 기본 조회
        private void btnQuery_Click(object sender, RoutedEventArgs e) 
        {

            string s = GetSqlSelect();
            string strWhere = string.Empty;

            // SelectedValue must parse as an integer; 0 stands for all offices, and a positive
            // value filters by the office linked through office_x_storehouse.
            if (int.Parse(cmbOfficeCategory.SelectedValue.ToString()) > 0)
                strWhere += string.Format(" AND d.ocode = {0}", cmbOfficeCategory.SelectedValue);

            // Index 0 means no hidden filter. Index 1 gives Convert.ToBoolean(0) = False and index
            // 2 gives True, and that bool text is written into the SQL.
            if (cmbHideData.SelectedIndex > 0)
                strWhere += string.Format(" AND a.hidden = {0}", Convert.ToBoolean(cmbHideData.SelectedIndex - 1));

            // 검색창에 값이 있다면
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                strWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";

            // Every clause starts with " AND", so Substring(4) removes the first one: " AND
            // d.ocode = 3" becomes " WHERE d.ocode = 3". The WHERE lands inside the open derived
            // table, so it can use the inner aliases a and d.
            if (strWhere != string.Empty)
                s += " WHERE" + strWhere.Substring(4);
            
            // Closes the derived table and groups rows, which collapses the duplicates produced
            // when a storehouse is linked to several offices.
            s += GetSqlGroup();
            s += " ORDER BY a.code";

            // 최근 몇건만 가져오기
            if (this.searchLimitBox.IsChecked == true)
                s = GVar.Db.MakeSqlLimit(s, this.searchLimitBox.GetIntValue());

            // The old table is disposed before it is replaced, because the grid is about to rebind
            // to the new one.
            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(s);
            // A primary key on code lets rows be found by code, which the per-row edit and delete
            // paths rely on.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });

            dataGrid1.ItemsSource = m_dtTable;
            RefreshDataCount();

            // The "no rows" notice appears only for searches that return nothing, not for an empty
            // unfiltered list.
            if (m_dtTable.Rows.Count == 0 && this.txtFind.Text != string.Empty)
                MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);

            // The tree is rebuilt on every query. It does not use the storehouse result, only
            // cmbHideData and the login office.
            RefreshTree();
        }

        private string GetSqlSelect()
        {
            string s = string.Empty;
            // The outer SELECT reads from a derived table; the inner SELECT builds addr by joining
            // addr_m and addr_d with a space.
            s = " SELECT a.code, a.name, a.zipcode, a.addr, a.addr_m, a.addr_d, a.telno,";
            s = s + " a.faxno, a.hpno, a.hidden, a.remarks, a.data_created, a.data_creator, a.data_updated " + ", a.data_updater";
            s = s + " FROM";
            s = s + " (select a.code, a.name, a.zipcode, CONCAT(a.addr_m,' ', a.addr_d) as addr, a.addr_m, a.addr_d,";
            s = s + " a.telno, a.faxno, a.hpno, a.hidden, a.remarks, a.data_created, a.data_creator, a.data_updated, a.data_updater";
            s = s + " from";

            // With the director addon, an extra "(" opens so that the office_x_office join can be
            // nested; the "))" below closes both brackets.
            if (GVar.ConfigDB.AddonOfficesDirector == true)
                s = s + " (";

            s = s + " (storehouses as a";
         
            s = s + " inner join office_x_storehouse as d on d.scode = a.code)";   // 지사 센타만 있는 경우

            if (GVar.ConfigDB.AddonOfficesDirector == true)
            {
                // 본사센타 와 지사의 내용이 다를 경우 아래와 같이 수정해 주어야 함.
                s = s + " INNER JOIN office_x_office ox ON (d.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
            }
            // Returns SQL with the derived table still open, so callers must append any WHERE and
            // then GetSqlGroup, in that order.
            return s;
        }

        private string GetSqlGroup()
        {
            // " ) as a" closes the derived table opened by GetSqlSelect, and the GROUP BY lists
            // every selected column so one row per storehouse is left.
            return  " ) as a  GROUP BY a.code, a.name, a.zipcode, a.addr, a.addr_m, a.addr_d, a.telno, a.faxno, a.hpno, a.hidden, a.remarks, a.data_created, a.data_creator, a.data_updated, a.data_updater";
        }
        #endregion
        #region btnEdit_Click
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // A negative focused handle makes GetRowKey return null, which shows the select-first
            // message.
            string code = GetRowKey(dataGrid1.View.FocusedRowHandle);

            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            StoreHouseSaveWindow ssw = new StoreHouseSaveWindow(SaveMode.EDIT);
            ssw.Owner = this.Owner;
            ssw.Code = code;
            bool? ret = ssw.ShowDialog();
            // A cancelled or closed dialog (null or false) leaves the grid unchanged.
            if (ret == null || ret == false)
                return;

            // Only the edited row is re-read, so filters, scroll position and other rows stay as
            // they are.
            RefreshSheetRow(code, SaveMode.EDIT);
        }

        /// <summary>
        /// 보고 있는 form의 정보가 변경됐을 떄 row 갱신
        /// </summary>
        /// <param name="_code"></param>
        /// <param name="_savemode"></param>
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Re-runs the list SQL for one code, inserted unquoted. A null row, for example one
            // outside the login office's join, changes nothing.
            string s = string.Format("{0} WHERE a.code = {1}" + GetSqlGroup(), GetSqlSelect(), _code);
            DataRow row = GVar.Db.GetDataRow(s);

            if (row == null)
                return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    // A new row is appended at the end and selected, and both counters move up by
                    // one.
                    m_dtTable.ImportRow(row);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    // For an edit, the existing row in m_dtTable is overwritten with the fresh
                    // values.
                    GVar.Db.DataRowOverwrite(row, m_dtTable);
                    break;
            }
        }
        #endregion
        #region btnAdd_Click
        // 추가
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            StoreHouseSaveWindow ssw = new StoreHouseSaveWindow(SaveMode.ADDNEW);
            ssw.Owner = this.Owner;
            // In continue mode the dialog can save several records; each save calls
            // SaveWindowHandler, so rows are added there and not after ShowDialog returns.
            ssw.IsShowContinue = true;
            ssw.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);

            // The dialog's office is preset only when a specific office is chosen, because index 0
            // is the "all" item.
            if (cmbOfficeCategory.SelectedIndex > 0)
                ssw.m_ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());

            bool? ret = ssw.ShowDialog();
            if (ret == null || ret == false)
                return;
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, _saveMode);
        }
        #endregion
        #region btnDel_Click
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Delete needs DEL permission for this form; without it the click does nothing
            // further.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL) == false)
                return;

            DataDelete(dataGrid1.View.FocusedRowHandle);
        }

        /// <summary>
        /// Returns false when no row is focused, when the user answers No or when the database
        /// delete fails. Only on success is the local row removed, the grid refocused and
        /// m_countAll lowered.
        /// </summary>
        private bool DataDelete(int _rowHandle)
        {
            string code = GetRowKey(_rowHandle);

            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01310) == MessageBoxResult.No)
                return false;
                        
            if (this.m_dbObject.DeleteRow(code) == false)
                return false;

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            GVar.Db.DataRowDelete(m_dtTable, code);
            this.dataGrid1.View.Focus();
            m_countAll--;
            RefreshDataCount();
            return true;
        }
        #endregion
        #region cmbHideData_SelectionChanged
        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection made while filling the combo has no removed items, so no query
            // runs during loading; later user changes re-query.
            if (e.RemovedItems.Count == 0)
                return;

            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));  // Query
        }
        #endregion
        #region cmbOfficeCategory_SelectionChanged
        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));  // Query
        }
        #endregion
        #region GetRowKey
        private string GetRowKey(int _rowHandle)
        {
            // Negative handles mean there is no data row to read, so null is returned.
            if (_rowHandle < 0)
                return null;

            // The grid is bound to a DataTable, so each row object is a DataRowView.
            DataRow row = ((DataRowView)dataGrid1.GetRow(_rowHandle)).Row;
            return row[m_dbObject.KeyField].ToString();
        }
        #endregion
        #region RefreshDataCount
        private void RefreshDataCount()
        {
            // Formats with thousand separators, for example 12345 shows as "12,345"; before the
            // count is read it shows "-1".
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }
        #endregion

        #region 그리드 및 검색 이벤트
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left double-click opens the edit dialog.
            if (e.ChangedButton != MouseButton.Left) return;            
            ControlsUtil.PerformClick(btnEdit);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the grid opens edit and is marked handled, so it does not also move the
                // focused row.
                e.Handled = true;
                ControlsUtil.PerformClick(btnEdit);
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // Opens the find setup window centred on its button.
            this.m_FindSetupWindow.ShowDialog(this.btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }
        #endregion
        #region RefreshTreeData
        private void RefreshTree()
        {
            _currentId = 0;

            //parent_code => self.code
            _dataRoot = new CanvasTreeDataObject(0, Properties.Resources.Str05871, 0, 0, "", 350, 0, 100, 0, dck_Canvas.ActualWidth, dck_Canvas.ActualHeight,""); ;
            _dataList = new ObservableCollection<CanvasTreeDataObject>();

            // The top node is the only node in both the root's children and _dataList, at index 0,
            // so categories whose parent_code is 0 attach under it.
            CanvasTreeDataObject ctdo = new CanvasTreeDataObject(_currentId, Properties.Resources.Str05871, 0, 0, "", 350, 0, 100, 0, dck_Canvas.ActualWidth, dck_Canvas.ActualHeight,"");

            _dataRoot.Children.Add(ctdo);
            _dataList.Add(ctdo);
            _currentId++;

            // The canvas is bound before category nodes are added beneath the top node.
            DrbCanvas.ItemsSource = _dataRoot.Children;
            CreateAndAddNode();
        }

        private void CreateAndAddNode()
        {
            string s = string.Empty;
            // Subquery a numbers every category from 1 in code2 order using @RN. Each category is
            // joined to its parent's number, so parent_code holds the parent's row number;
            // categories without a matched parent get 0. The result is also ordered by code2, so
            // row k (from 1) ends up at _dataList[k].
            s = "select b.code as code, ifnull(a.num,0) parent_code, b.code2 as code2,";
            s += " b.name, ";
            s += " b.lv as lv  from ";
            s += " (SELECT @RN:=@RN+1 AS NUM, PC.* from ( ";
            s += " SELECT a.code, a.code2 FROM  ";
            s += " (SELECT code, code2 ";
            s += " FROM product_category ";
            s += " where ";
            s += " lv <> 2 ";
            s += " union all  ";
            s += " SELECT a.code, a.code2 ";
            s += " FROM product_category as a ";
            s += " where ";
            s += " a.lv = 2) AS a ";
            s += " order by a.code2 ASC ";
            s += " ) AS PC, (SELECT @RN:=0) AS R ) a  ";
            s += " right join (";
            s += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
            s += " FROM product_category b where ";
            s += " b.lv <> 2 ";
            s += " UNION ALL ";
            s += " SELECT b.code, IFNULL(b.parent_code, 0) AS parent_code, b.code2, b.name, b.lv ";
            s += " FROM product_category b  ";
            s += " where b.lv = 2";
            s += " ) as b on a.code = b.parent_code ";
            s += " order by b.code2 asc ";

            DataTable dt = GVar.Db.GetDataTable(s, false, false);

            // Products for the login office, excluding product code 1, used below to count
            // products per category.
            s = " SELECT p.code, p.prod_cate_code FROM product_m AS p INNER JOIN product_d AS d";
            s += " ON p.code = d.pcode ";
            s += " WHERE p.code <> 1 ";
            s += " AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            // Same hidden filter as the grid, but written as 0 or 1 here instead of False or True.
            if (cmbHideData.SelectedIndex > 0)
                s += string.Format(" AND p.hidden = {0}", cmbHideData.SelectedIndex - 1);

            DataTable dtProd = GVar.Db.GetDataTable(s);

            // If the category query returns null, the tree keeps only the top node.
            if (dt != null)
            {
                int i_parent_code = 0;

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    i_parent_code = 0;
                    DataRow dr = dt.Rows[i];

                    // Only level-2 categories get a count suffix; with 3 matching products "Name"
                    // becomes "Name[3]", and with none it becomes "Name[0]". If no products were
                    // returned at all, no suffix is added.
                    if (GMod.ConvertToInt(dr["lv"].ToString()) == 2)    // 분류2 에만 제품 수 노출
                    {
                        if (dtProd != null && dtProd.Rows.Count > 0)
                        {
                            string data_count = dtProd.Compute("COUNT(code)", " prod_cate_code = " + dr["code"].ToString()).ToString();
                            dr["name"] = dr["name"].ToString() + "[" + data_count + "]";
                        }
                        
                    }

                    // This number is a list position, not a category code; it points at the node
                    // already appended for the parent.
                    i_parent_code = int.Parse(dr["parent_code"].ToString());
                  
                    // The node id is the category code, and every category node gets the same
                    // fixed coordinates.
                    CanvasTreeDataObject ctdo_child = new CanvasTreeDataObject(int.Parse(dr["code"].ToString()), dr["name"].ToString(), int.Parse(dr["lv"].ToString()), i_parent_code, dr["code2"].ToString(), 10, 0, 10, 0, 50, 50, "");
                    
                    // A parent must come before its child in code2 order; otherwise the index can
                    // be beyond the list's end or point at an unrelated node.
                    _dataList[i_parent_code].Children.Add(ctdo_child);
                    _dataList.Add(ctdo_child);
                }
            }
        }
        #endregion
    }
}
