/*
 * Drives a storehouse list screen. It builds a SELECT over the storehouses table joined to its
 * office links, and optionally to an office hierarchy and a storehouse category table, then loads
 * the result into a DataTable that is bound to the grid. The constructor creates the table object,
 * the form and grid settings and the search-setup window. Window_Loaded fills the office combo,
 * styles the grid and registers the search fields, and Window_ContentRendered checks rights, reads
 * the total row count and runs the first query. Add and edit open a save window and then re-read
 * only the affected row through RefreshSheetRow, while delete removes the row from both the
 * database and the bound table.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfControls;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using System.Windows.Controls.Primitives;

namespace J3Main
{
    /// <summary>
    /// StoreHouseManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class StoreHouseManageUC : MdiChildCommon
    {
        //DB개체
        StoreHousesTable m_dbObject;
        
        //화면 설정계
        IConfigManager m_cfgForm;
        //폼 및 그리드 설정
        IConfigManager m_cfgGrid;

        //조회설정창 인스턴스
        FindSetupWindow m_FindSetupWindow;

        //소스 DataTable
        DataTable m_dtTable;

        //전체 갯수
        int m_countAll = -1;

        //생성자
        public StoreHouseManageUC()
        {
            InitializeComponent();
        
            //객체 생성
            m_dbObject = new StoreHousesTable(GVar.Db);

            //설정개체 생성
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are keyed by the form settings' ID, so the form config must be
            // created first. The search-setup settings below reuse that ID with a suffix.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            //조회설정창 생성
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        //윈도 Loaded 이벤트
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //폼이 로드되면 공통 처리
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close(); //권한 등이 부족해서 폼을 닫아야 하는 경우 여기서 LoadedCommon값이 false를 리턴한다.
                return;
            }

            // 본사모드
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // With the office-hierarchy add-on the combo data is requested with argument 1,
                // and otherwise with 0. In both cases an ALL top item is added and the login
                // user's office is preselected.
                J3Main.Modules.FillComboBoxUtil.Fill(
                    this.cmbOfficeCategory,
                    J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 1, ""),
                    FillComboBoxUtil.TopItemType.ALL,
                    GVar.LoginUser.OfficeCode);
            }
            else
            {
                J3Main.Modules.FillComboBoxUtil.Fill(
                    this.cmbOfficeCategory,
                    J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""),
                    FillComboBoxUtil.TopItemType.ALL,
                    GVar.LoginUser.OfficeCode);
            }

            //관리자 일경우 지점 콤포박스 변경 가능
            if (GVar.LoginUser.IsAdmin)
            {
                // This is the only place the code enables the office combo, and it does so only
                // for admins.
                this.cmbOfficeCategory.IsEnabled = true;
            }

            //조회행수 세팅
            this.searchLimitBox.Setting(m_cfgForm);

            //그리드 초기화
            this.InitSpread();

            //조회설정창 항목 추가
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270);
            // Each entry pairs a SQL column, qualified with the aliases used in GetSqlSelect, with
            // a label. GetSQL later turns txtFind's text into conditions over the selected
            // entries. Name is registered with LIKE and a true flag, unlike the plain AddA
            // entries.
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00078, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.telno", "Tel");
            m_FindSetupWindow.AddA("a.hpno", "HP");
            m_FindSetupWindow.AddA("a.addr_m", Properties.Resources.Str05083); // 주소
            m_FindSetupWindow.AddA("a.addr_d", Properties.Resources.Str00296); // 주소2
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126);// 비고

            // 창고그룹
            if (GVar.ConfigDB.AddonStoreGroup)
            {
                // sc.name exists in the query only when GetSqlSelect adds the category join under
                // this same add-on flag, so this entry must stay behind the same check.
                m_FindSetupWindow.AddA("sc.name", "창고 그룹명", FindSetupWindow.OperatorType.LIKE, false);
            }

            //조회설정값 불러오기
            m_FindSetupWindow.LoadRecentSetting();
            // The setup window gets this control's Owner, the same owner given to the save and
            // category windows.
            m_FindSetupWindow.Owner = this.Owner;
        }

        //데이터 그리드 초기화
        private void InitSpread()
        {
            //그리드 모양 잡기
            this.dataGrid1.SetMjStyle(m_cfgGrid, this);
         
            //그리드 콤보박스 채우기
            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // 제줏프로만 적용 
            if (GVar.ConfigDB.AddonJejoPro)
            {
                // The gubun, keep and store_cate_name columns are offered in the column chooser
                // only under the same add-on flags that make GetSqlSelect select those fields.
                this.dataGrid1.Columns.GetColumnByFieldName("gubun").ShowInColumnChooser = true;
            }

            // MOOTO적용
            if (GVar.ConfigDB.AddonAllalor)
            {
                this.dataGrid1.Columns.GetColumnByFieldName("keep").ShowInColumnChooser = true;
            }

            //창고 그룹
            if (GVar.ConfigDB.AddonStoreGroup)
            {
                // The category group button is shown only with the store-group add-on, and
                // btnCategory_Group_Click opens the window it manages.
                this.btnCategory_Group.Visibility = Visibility.Visible;
                this.dataGrid1.Columns.GetColumnByFieldName("store_cate_name").ShowInColumnChooser = true;
            }
        }

        #region 프로그램 닫기, 키 입력 등
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //권한확인- 창열때 사용가능권한있는지 확인
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }

            // Counts the whole table with an empty condition, ignoring the office, hidden and
            // search filters. The add and delete paths then adjust it by one instead of re-reading
            // it.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, "", false);

            //조회버튼 클릭
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            //조회설정화면 닫기 (닫기전에 먼저 닫아줘야 한다)
            this.m_FindSetupWindow.Close();

            //폼이 닫히면 최종 사이즈와 좌표를 저장
            this.ClosingCommon(m_cfgForm);

            //데이터 그리드 레이아웃 저장
            this.dataGrid1.MjSaveLayout(); 
        }

        /// <summary>
        /// Esc, F2, F3, F4, F5, F7 and F8 pressed without modifiers click close, add, edit, delete,
        /// query, print and Excel. Setting e.Handled keeps the key from reaching the focused
        /// control. When Ctrl, Shift or Alt is held, the key passes through unchanged.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnAdd);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnEdit);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnDel);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnPrint);
                        e.Handled = true;
                    }
                    break;

                case System.Windows.Input.Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnExcel);
                        e.Handled = true;
                    }
                    break;

            }
        }
        #endregion

        #region 타이틀바 버튼 등
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            //권한확인
            if (!GVar.Auth.GetValue("(GV)PrintYn"))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068); // "출력 권한이 없습니다."
                return;
            }

            // The grid is printed in landscape, with the form title and the login user's office
            // name in the header.
            MjDataGridPrintContent option = new MjDataGridPrintContent();
            option.Header.Title = this.Title;
            option.Header.LeftText = GVar.LoginUser.OfficeName;
            option.IsLandscape = true;
            this.dataGrid1.PrintDialog(option);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            string tabName = string.Empty;
            GMod.ExportToExcel(this.dataGrid1, false, tabName);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 조회영역 및 커맨드
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            //조회
            string sql = GetSqlSelect();

            string whereQuery = string.Empty;

            // SelectedValue is parsed as an int, and any value of 0 or below adds no office
            // filter. For example, choosing office 3 appends " AND d.ocode = 3".
            if (int.Parse(this.cmbOfficeCategory.SelectedValue.ToString()) > 0)
            {
                whereQuery = whereQuery + string.Format(" AND d.ocode = {0}",
                    this.cmbOfficeCategory.SelectedValue);
            }

            if (this.cmbHideData.SelectedIndex > 0)
            {
                // Index 0 adds no hidden filter. Index 1 gives Convert.ToBoolean(0), which filters
                // on hidden = False, and index 2 filters on hidden = True.
                whereQuery = whereQuery + string.Format(" AND a.hidden = {0}", Convert.ToBoolean(this.cmbHideData.SelectedIndex - 1));
            }

            // Search text applies only when at least one field is selected in the setup window.
            // The generated conditions are wrapped in parentheses so that any OR among them stays
            // grouped under the AND chain.
            if (this.txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                whereQuery = whereQuery + " AND (" + m_FindSetupWindow.GetSQL(this.txtFind.Text, false) + ")";
            }

            if (whereQuery != string.Empty)
            {
                // Every fragment starts with " AND", so Substring(4) drops the first one and keeps
                // the space after it. For example, " AND d.ocode = 3 AND a.hidden = False" becomes
                // " WHERE d.ocode = 3 AND a.hidden = False".
                sql = sql + " WHERE" + whereQuery.Substring(4);
            }

            // The WHERE falls inside the derived table, because GetSqlGroup opens with ") as a".
            // The outer GROUP BY then merges identical rows, such as one storehouse linked to
            // several offices when no office filter is set.
            sql += GetSqlGroup(); 
            sql += " ORDER BY a.code";

            if (this.searchLimitBox.IsChecked)
            {
                // The limit wraps the complete statement, ORDER BY included, so it keeps the first
                // rows by code.
                sql = GVar.Db.MakeSqlLimit(sql, this.searchLimitBox.GetIntValue());
            }

            // The previous table is disposed before the new result replaces it as the grid source.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            // The key is set on code, the same value that RefreshSheetRow and DataDelete use to
            // find rows.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            this.dataGrid1.ItemsSource = m_dtTable;


            //데이터 건수 갱신
            RefreshDataCount();

            // The no-rows message appears only when a search text was used, not for an empty list
            // under the combo filters alone.
            if (m_dtTable.Rows.Count == 0 && this.txtFind.Text != string.Empty)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }



        /// <summary>
        /// Builds the statement up to where the derived table's WHERE belongs. The inner FROM nests
        /// joins in parentheses: each optional join adds one "(" before the base join and one ")"
        /// after its own ON clause. With both add-ons the text reads "( ( (storehouses as a inner
        /// join ...) INNER JOIN office_x_office ...)) INNER JOIN storehouses_category ...))". The
        /// outer list, the inner list and GetSqlGroup must name the same optional fields under the
        /// same flags.
        /// </summary>
        private string GetSqlSelect()
        {
            string strSQL = string.Empty;

            strSQL = " SELECT a.code, a.name, a.zipcode, a.addr, a.addr_m, a.addr_d, a.telno,";
            strSQL = strSQL + " a.faxno, a.hpno, a.hidden, a.remarks, a.data_created, a.data_creator, a.data_updated , a.data_updater";

            if (GVar.ConfigDB.AddonJejoPro)
            {
                strSQL = strSQL + " , a.gubun";
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                strSQL = strSQL + " , a.keep";
            }

            if (GVar.ConfigDB.AddonStoreGroup)
            {
                strSQL = strSQL + " , a.store_cate_name";
            }

            strSQL = strSQL + " FROM";

            // addr joins addr_m and addr_d with a space. The "(" opened here is closed only by
            // GetSqlGroup, so this method's result is never a complete statement on its own.
            strSQL = strSQL + " (select a.code, a.name, a.zipcode, CONCAT(a.addr_m,' ', a.addr_d) as addr, a.addr_m, a.addr_d,";
            strSQL = strSQL + " a.telno, a.faxno, a.hpno, a.hidden, a.remarks, a.data_created, a.data_creator, a.data_updated, a.data_updater";

            if (GVar.ConfigDB.AddonJejoPro)
            {
                strSQL = strSQL + " , a.gubun";
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                strSQL = strSQL + " , a.keep";
            }

            if (GVar.ConfigDB.AddonStoreGroup)
            {
                strSQL = strSQL + " , sc.name AS store_cate_name";
            }

            strSQL = strSQL + " from";

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                strSQL = strSQL + " (";
            }

            if (GVar.ConfigDB.AddonStoreGroup)
            {
                strSQL = strSQL + " (";
            }

            strSQL = strSQL + " (storehouses as a";
            strSQL = strSQL + " inner join office_x_storehouse as d on d.scode = a.code)";

            

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // Keeps only storehouses whose office appears as a sub office of the login user's
                // office in office_x_office.
                strSQL = strSQL + " INNER JOIN office_x_office ox ON (d.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() +"))";
            }

            if (GVar.ConfigDB.AddonStoreGroup)
            {
                // Because this is an inner join, storehouses whose store_cate_code has no row in
                // storehouses_category drop out of the list while this add-on is on.
                strSQL += " INNER JOIN storehouses_category sc ON (a.store_cate_code = sc.code))";
            }

            return strSQL;
        }

        /// <summary>
        /// Closes the derived table opened in GetSqlSelect and groups by every selected column,
        /// including the optional ones, so the outer SELECT list stays valid under GROUP BY.
        /// </summary>
        private string GetSqlGroup()
        {
            string strSQL = string.Empty;

            strSQL = " ) as a ";
            strSQL = strSQL + " GROUP BY a.code, a.name, a.zipcode, a.addr, a.addr_m, a.addr_d, a.telno,";
            strSQL = strSQL + " a.faxno, a.hpno, a.hidden, a.remarks, a.data_created, a.data_creator, a.data_updated, a.data_updater";
            
            if (GVar.ConfigDB.AddonJejoPro)
            {
                strSQL = strSQL + " , a.gubun";
            }

            if (GVar.ConfigDB.AddonAllalor)
            {
                strSQL = strSQL + " , a.keep";
            }

            if (GVar.ConfigDB.AddonStoreGroup)
            {
                strSQL += " , a.store_cate_name";
            }

            return strSQL;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // A negative FocusedRowHandle means no data row is focused, and GetRowKey turns that
            // into null.
            string code = GetRowKey(this.dataGrid1.View.FocusedRowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            StoreHouseSaveWindow saveWin = new StoreHouseSaveWindow(SaveMode.EDIT);
            saveWin.Owner = this.Owner;
            saveWin.Code = code;

            var r = saveWin.ShowDialog();
            // A false or null dialog result leaves the grid as it is; only a confirmed edit
            // re-reads the row.
            if (r == null || r == false) return;

            RefreshSheetRow(code, SaveMode.EDIT);
        }

        //그리드 업데이트 (refresh)
        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // The code is inserted unquoted at the same point as the list query's WHERE, inside
            // the derived table. For example, code 7 gives "... WHERE a.code = 7 ) as a GROUP BY
            // ...". The office, hidden and search filters are not applied here.
            string query = string.Format(this.GetSqlSelect() + " WHERE a.code = {0}" + GetSqlGroup(), _code);

            DataRow row = GVar.Db.GetDataRow(query);
            // No row comes back when the joins exclude the storehouse, and in that case the grid
            // is left unchanged.
            if (row == null) return;

            switch (_savemode)
            {
                // ImportRow appends the new row, so the last list index selects it. The total
                // count is bumped locally instead of being re-read.
                case SaveMode.ADDNEW:
                    //새로 불러와서 리스트에 추가
                    m_dtTable.ImportRow(row);

                    //신규입력 선택하기
                    this.dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);

                    m_countAll++;
                    RefreshDataCount();
                    break;

                case SaveMode.EDIT:
                    // Replaces the bound row's values with the freshly read row.
                    GVar.Db.DataRowOverwrite(row, m_dtTable);
                    break;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            StoreHouseSaveWindow saveWin = new StoreHouseSaveWindow(SaveMode.ADDNEW);

            saveWin.Owner = this.Owner;
            saveWin.IsShowContinue = true;
            // New rows reach the grid through CallerHandler, which the save window calls with a
            // code and mode. The dialog result below triggers no refresh.
            saveWin.CallerHandler = SaveWindowHandler;

            if (cmbOfficeCategory.SelectedIndex > 0)
            {
                // When a specific office is chosen rather than the top item, the save window
                // receives its code.
                saveWin.m_ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());
            }

            System.Nullable<bool> dialogResult = saveWin.ShowDialog();
            if (dialogResult == null || dialogResult == false) return;
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, _saveMode);
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            //권한확인
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
                return; 

            DataDelete(this.dataGrid1.View.FocusedRowHandle);
        }

        /// <summary>
        /// Returns true only after the database delete succeeds. A missing selection, a No answer
        /// or a failed DeleteRow leaves the grid and both counters unchanged.
        /// </summary>
        private bool DataDelete(int _rowHandle)
        {
            string code = GetRowKey(_rowHandle);
            if (code == null)
            {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            var yn = MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01310); // 삭제 의사 확인, "[창고]"
            if (yn == MessageBoxResult.No) return false;

            if (!this.m_dbObject.DeleteRow(code, false))
                return false;

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);

            //그리드에 반영
            GVar.Db.DataRowDelete(m_dtTable, code);
            this.dataGrid1.View.Focus();

            // Keeps the total in step with the single deleted row without running another count
            // query.
            this.m_countAll--;
            RefreshDataCount();
            return true;
        }

        #endregion

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty on a first selection, so only a change away from an earlier
            // choice re-runs the query. The first query comes from Window_ContentRendered.
            if (e.RemovedItems.Count == 0)
                return;
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule as the hidden-data combo: a first selection does not query.
            if (e.RemovedItems.Count == 0)
                return;
           
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
       
        #region 그리드 유틸
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) return null;

            // Grid row handles are not DataTable indexes, so the row is fetched through the grid.
            // The key is then read from the column named by the table object's KeyField.
            return ((this.dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField].ToString());
        }

        /// <summary>
        /// 데이터 건수를 갱신한다.
        /// </summary>
        private void RefreshDataCount()
        {
            // Shows the table-wide total and the rows currently loaded, both formatted with
            // thousands separators. For example, 12345 is shown as "12,345".
            this.txtDataCntAll.Text = m_countAll.ToString("#,##0");

            this.txtDataCntActive.Text = string.Format("{0}", m_dtTable.Rows.Count.ToString("#,##0"));
        }
        #endregion

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double click opens the edit window.
            if (e.ChangedButton != MouseButton.Left)
                return;

            ControlsUtil.PerformClick(this.btnEdit);
        }

        private void dataGrid1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter in the grid is marked handled, so the grid's own Enter handling does not run,
            // and the edit button is clicked instead.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                e.Handled = true;
                ControlsUtil.PerformClick(this.btnEdit);
            }
        }

        private void btnOfficeStore_Click(object sender, RoutedEventArgs e)
        {
            var win = new Office_X_storehouseWindow();
            // The office link window is owned by the window that contains this control, unlike the
            // other dialogs, which use this.Owner.
            win.Owner = Window.GetWindow(this);
            win.ShowDialog();
        }

        private void txtFind_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Enter in the search box runs the query, the same as F5.
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
                return;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            // The setup window is shown with the setup button passed as its argument.
            m_FindSetupWindow.ShowDialog(this.btnFindSetup);
        }

        private void txtTest_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                string key = string.Empty;

                key = Crypto.EncryptAES128(this.txtTest.Text, GVar.CRYPT_KEY);

                MessageBox.Show(key);

                key = Crypto.DecryptAES128(this.txtTest.Text, GVar.CRYPT_KEY);

                MessageBox.Show(key);
                e.Handled = true;
                return;
            }
        }

        private void btnCategory_Group_Click(object sender, RoutedEventArgs e)
        {
            // Opens the storehouse category group window as a modal dialog. The list is not
            // re-queried after it closes.
            var win = new StorehousesCategoryGroupManageWindow();
            win.Owner = this.Owner;
            win.ShowDialog();
        }
    }
}
